/*
 * Runs one driving session: Awake picks and configures the player's car from saved preferences and
 * the shared settings object, and Start freezes time and either asks for a steering mode or starts
 * the 3-2-1 countdown. After a first-time choice, SelectControl shows a dialog whose okay button
 * leads through ButtonEvents into Countdown. Countdown sets Time.timeScale to 1 and reveals the
 * controls that fit the saved steer mode. Pause and RefreshPause share the same steer and sound
 * preferences. Update moves a drive/reverse knob toward whichever end matches isReverse.
 */
using UnityEngine;
using VehicleBehaviour;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public enum SteerMode
{
    Steer,
    Button,Tilt
}
public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set to this component in Awake, so it is only valid once this scene's GameManager has woken.
    /// </summary>
    public static GameManager instance;

	public GameObject PlayerCar;
	public GameObject D_R_Object;
    [HideInInspector]
    public float Timer;


	public GameObject Beep1;
	public GameObject Beep2;
	public GameObject Beep3;
    public GameObject GO;
    private float distanceTravelled;
	[HideInInspector]
	public bool isReverse;
	[HideInInspector]
	public Vector3 lastPosition;
	[HideInInspector]
	public float KM;
	[HideInInspector]
	public string kmString = string.Empty;
	[HideInInspector]
	public float revenueCoin;
	private float OneMeter = 1f;
	private float OneUnit = 2.01f;
	public GameObject[] Vehicles;

    private Vector3 brakeFirstPos;
    private Vector3 brakeSecondPos;

	/// <summary>
	/// Drive end, reverse end and the moving knob of the D/R indicator; looked up by child name in
	/// Start and moved each frame in Update.
	/// </summary>
	RectTransform R_D_D;
	RectTransform R_D;
	RectTransform R_D_R;
    public PedestrianSystem PS;
	public MobileButtons MB;
	public GameObject FirstSelectSteerPanel;
	public GameObject PausePanel;
    public Image Pause_Control1;
    public Image Pause_Control2;
    public Image Pause_Control3;
    public Image Pause_Sound;
    public Text Pause_SoundText;
	public Text CountdownText;
	public SteerMode _SteerMode;
	public GameObject Controls;
	public GameObject Control_Right;
	public GameObject Control_Left;
	public GameObject Control_Handbrake;
	public GameObject Control_SteeringWheel; 
	public GameObject FirstDiaglog;
    void Awake()
    {
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");
        Controls.SetActive(false);
        instance = null;
        instance = this;
        isReverse = false;
       
        FirstDiaglog.SetActive(false);

        // Without the persistent settings object no car is configured and the pedestrian system is
        // switched off instead.
        if (GameSettingsInstance.instance != null)
        {
            LoadCar();
        }
        else { GameObject.Find("PedestrianSystem").SetActive(false); }
    }
    void Start()
    {
        // FindChild returns null for a missing child, so the GetComponent call would throw if
        // D_R_Object lacks these children.
        R_D_D = D_R_Object.transform.FindChild("Pos_D").GetComponent<RectTransform>();
        R_D_R = D_R_Object.transform.FindChild("Pos_R").GetComponent<RectTransform>();
        R_D = D_R_Object.transform.FindChild("Knob").GetComponent<RectTransform>();
        brakeFirstPos = MobileButtons.instance.handbrakeButton.GetComponent<RectTransform>().position;
        brakeSecondPos = MobileButtons.instance.leftButton.GetComponent<RectTransform>().position;
       
       ADSManager.instance.ShowOrHideBanner(false);
        lastPosition = PlayerCar.transform.position;
        // The world stays frozen until Countdown reaches "Go!"; everything before that runs with
        // timeScale 0.
        Time.timeScale = 0;
    

        // PlayerPrefs.GetInt returns 0 when the key was never saved, so 0 means no steer mode has
        // been chosen yet and the choice panel is shown instead of the countdown.
        if (PlayerPrefs.GetInt("SteerMode") == 0)
        {
            FirstSelectSteerPanel.SetActive(true);
        }
        else { FirstSelectSteerPanel.SetActive(false);
		    StartCoroutine (Countdown());
        }
		PausePanel.SetActive (false);
    }
	/// <summary>
	/// Shows each beep object and digit in turn, with a pause between steps; Time.timeScale is
	/// still 0 throughout, so game physics stays frozen until the "Go!" step.
	/// </summary>
	IEnumerator Countdown()
	{
		Beep1.SetActive (true);
		CountdownText.text = "3";
        yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1f));
		Beep2.SetActive (true);
		CountdownText.text = "2";
        yield return StartCoroutine ( CoroutineUtilities.WaitForRealTime(1f));
		Beep3.SetActive (true);
		CountdownText.text = "1";
        yield return StartCoroutine ( CoroutineUtilities.WaitForRealTime(1f));
		// "Go!" waits while the pause panel is open.
		while (PausePanel.activeSelf) yield return null;
		CountdownText.text = "Go!";
		GO.SetActive (true);
        // Only here does the first unfreeze happen; UpdateSteerMode then shows the controls, which
        // Awake hid.
        Time.timeScale = 1;
        UpdateSteerMode();
		yield return StartCoroutine (CoroutineUtilities.WaitForRealTime (0.75f));
		CountdownText.text = string.Empty;
		CountdownText.gameObject.SetActive(false);
	}

    /// <summary>
    /// Maps "steer", "button" and "tilt" to saved modes 1, 2 and 3; any other string leaves the
    /// saved mode unchanged but still runs the panel logic below.
    /// </summary>
    public void SelectControl(string _control)
    {
        
        if (_control == "steer")
        {
            PlayerPrefs.SetInt("SteerMode", 1);
        }
        else if (_control == "button")
        {
            PlayerPrefs.SetInt("SteerMode", 2);
        }
        else if (_control == "tilt") { PlayerPrefs.SetInt("SteerMode", 3); }

        PlayerPrefs.Save();

        // From the pause menu only the highlight is redrawn; on first run the selection panel is
        // swapped for the dialog whose okay button starts the countdown.
        if (PausePanel.activeSelf == true) { RefreshPause(); }
        else
        {
            FirstSelectSteerPanel.SetActive(false);
            FirstDiaglog.SetActive(true);
        }
    }
	public void Pause()
	{
		// Blocked during first-run setup, before the countdown has started.
		if (FirstDiaglog.activeSelf == true || FirstSelectSteerPanel.activeSelf == true)
			return;

		// Toggles: opening freezes time and shows the banner; closing hides both the panel and the
		// banner.
		if (PausePanel.activeSelf == false) {
            
            ADSManager.instance.ShowOrHideBanner(true);

            PausePanel.SetActive (true);
			Time.timeScale = 0;
            RefreshPause();
		} else {
            ADSManager.instance.ShowOrHideBanner(false);

			PausePanel.SetActive (false);
			// Before "Go!" the countdown keeps the world frozen and the controls hidden.
			if (GO.activeSelf) {
			Time.timeScale = 1;
            UpdateSteerMode();
			}


            
		}
	}
    /// <summary>
    /// Highlights the button for the saved steer mode in a blue tint and leaves the other two
    /// white; a mode outside 1–3 leaves all three colors as they were.
    /// </summary>
    void RefreshPause()
    {
        int steerMode = PlayerPrefs.GetInt("SteerMode");

        if (steerMode == 1)
        {
            Pause_Control1.color = new Color32(25, 192, 255, 255);
            Pause_Control2.color = Color.white;
            Pause_Control3.color = Color.white;
        }
        else if (steerMode == 2)
        {
            Pause_Control1.color = Color.white;
            Pause_Control2.color = new Color32(25, 192, 255, 255);
            Pause_Control3.color = Color.white;
        } else if (steerMode == 3)
        {
            Pause_Control1.color = Color.white;
            Pause_Control2.color = Color.white;
            Pause_Control3.color = new Color32(25, 192, 255, 255);
        }

        // A saved "sounds" value of 1 means muted: the listener volume is set to 0 and the button
        // reads "Off"; any other value, including the unset default 0, plays sound.
        if (PlayerPrefs.GetInt("sounds") == 1)
        {
            Pause_Sound.color = new Color32(255, 43, 43, 255);
            Pause_SoundText.text = "Off";

            AudioListener.volume = 0;
        }
        else
        {
            Pause_Sound.color = new Color32(9, 255, 42, 255);
            Pause_SoundText.text = "On";
            AudioListener.volume = 1;
        }
    }
    /// <summary>
    /// Controls is always activated, but the individual buttons change only for modes 1–3; with
    /// mode 0 the controls keep whatever visibility they had.
    /// </summary>
    void UpdateSteerMode()
    {
        int steerMode = PlayerPrefs.GetInt("SteerMode");
        Controls.SetActive(true);
        if (steerMode == 1)
        {
            _SteerMode = SteerMode.Steer;
            Control_Right.SetActive(false);
            Control_Left.SetActive(false);
            Control_SteeringWheel.SetActive(true);
            Control_Handbrake.SetActive(true);
            Control_Handbrake.transform.localPosition = new Vector3(388.8f, -338.2f, 0f);
        }
        else if (steerMode == 2)
        {
            _SteerMode = SteerMode.Button;
            Control_Right.SetActive(true);
            Control_Left.SetActive(true);
            Control_SteeringWheel.SetActive(false);
            Control_Handbrake.SetActive(true);
            Control_Handbrake.transform.localPosition = new Vector3(388.8f, -338.2f, 0f);
        }else if (steerMode == 3){
            _SteerMode = SteerMode.Tilt;
            Control_Right.SetActive(false);
            Control_Left.SetActive(false);
            Control_SteeringWheel.SetActive(false);
            Control_Handbrake.SetActive(true);
            Control_Handbrake.transform.localPosition = new Vector3(-508.43f, -338.2f, 0f);
        }
    }
    /// <summary>
    /// Hides every vehicle, then configures and activates only the saved one.
    /// </summary>
    private void LoadCar()
    {
        for (int i = 0; i < Vehicles.Length; i++)
        {
            Vehicles[i].SetActive(false);
        }
        // This index picks from both Vehicles and GameSettingsInstance.Cars, so both lists must be
        // ordered alike and long enough, or the indexer throws.
        int loadCar = ZPlayerPrefs.GetInt("SelectedCar");

        PlayerCar = Vehicles[loadCar];
        PS.PlayerCar = Vehicles[loadCar].transform;
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CarCamera>().playerCar = Vehicles[loadCar].transform;

        MobileButtons.instance.CurrentVehicle = Vehicles[loadCar].GetComponent<EVP.VehicleController>();

        // On the Low graphics setting the car's Projector child is turned off.
        if (GameSettingsInstance.instance.GetGraphicLevel() == GraphicType.Low) {
            Vehicles[loadCar].transform.FindChild("Projector").gameObject.SetActive(false);
        }

        MB.Car_RL_HandBrake_Flare = Vehicles[loadCar].transform.FindChild("Lights/RL_HandBrake").GetComponent<LensFlare>();
        MB.Car_RR_HandBrake_Flare = Vehicles[loadCar].transform.FindChild("Lights/RR_HandBrake").GetComponent<LensFlare>();

        MB.Car_RL_Brake_Flare = Vehicles[loadCar].transform.FindChild("Lights/RL_Brake").GetComponent<LensFlare>();
        MB.Car_RR_Brake_Flare = Vehicles[loadCar].transform.FindChild("Lights/RR_Brake").GetComponent<LensFlare>();

        // Handling values come from the settings table, overriding whatever is set on the prefab.
        Vehicles[loadCar].GetComponent<EVP.VehicleController>().maxSpeedForward = GameSettingsInstance.instance.Cars[loadCar].MaxSpeed;
        Vehicles[loadCar].GetComponent<EVP.VehicleController>().maxDriveForce = GameSettingsInstance.instance.Cars[loadCar].MaxDriveForce;
        Vehicles[loadCar].GetComponent<EVP.VehicleController>().antiRoll = GameSettingsInstance.instance.Cars[loadCar].AntiRoll;
        Vehicles[loadCar].GetComponent<EVP.VehicleController>().tireFriction = GameSettingsInstance.instance.Cars[loadCar].TireFriction;
        Vehicles[loadCar].GetComponent<EVP.VehicleController>().maxBrakeForce = GameSettingsInstance.instance.Cars[loadCar].MaxBrakeForce;
        Vehicles[loadCar].GetComponent<Rigidbody>().mass = GameSettingsInstance.instance.Cars[loadCar].Weight;

        Material ColorBodyMat = Vehicles[loadCar].transform.FindChild("Mesh/Body").GetComponent<MeshRenderer>().material;
        Material ColorBodyMat_Second = Vehicles[loadCar].transform.FindChild("Taxi_Logo").GetComponent<MeshRenderer>().material;
   
        if (ColorBodyMat == null)
        {
            Debug.LogError("HATAAAA");
            return;
        }

        ColorBodyMat.SetColor("_ReflectColor", GameSettingsInstance.instance.ReflectionColor);
        ColorBodyMat.SetColor("_SpecColor", GameSettingsInstance.instance.SpecularColor);
        ColorBodyMat_Second.SetColor("_ReflectColor", GameSettingsInstance.instance.ReflectionColor);
        ColorBodyMat_Second.SetColor("_SpecColor", GameSettingsInstance.instance.SpecularColor);

        // The saved color name is stored per car index, e.g. "Color_Car2" for car 2.
        string _color = ZPlayerPrefs.GetString("Color_Car" + loadCar);

        // Names of three characters or fewer fall back to the default car color.
        if (_color.Length > 2)
        {
            Color color = new Color32(255, 255, 255, 255);
          #region COLORS

            // A name not listed below keeps the white set just above, e.g. "Green" paints the car
            // white.
            switch (_color)
            {
                case "Yellow":
                color = new Color32(255, 248, 0, 255);
                break;
                case "Orange":
                color = new Color32(255, 145, 0, 255);
                break;
                case "Black":
                color = new Color32(0, 0, 0, 255);
                break;
                case "White":
                color = new Color32(255, 255, 255, 255);
                break;
                case "Grey":
                color = new Color32(99, 99, 99, 255);
                break;
                case "Purple":
                color = new Color32(97, 57, 111, 255);
                break;
                case "Blue":
                color = new Color32(0, 50, 191, 255);
                break;
                case "Red":
                color = new Color32(255, 0, 0, 255);
                break;
                case "Open_Yellow":
                color = new Color32(208, 183, 136, 255);
                break;
                case "Pink":
                color = new Color32(255, 0, 216, 255);
                break;
            }

            #endregion COLORS

            ColorBodyMat.SetColor("_Color", color);
            ColorBodyMat_Second.SetColor("_Color", color);
        }
        else
        {
            ColorBodyMat.SetColor("_Color", GameSettingsInstance.instance.Default_CarColor);
            ColorBodyMat_Second.SetColor("_Color", GameSettingsInstance.instance.Default_CarColor);
        }

        // The car is activated last, after its stats and materials are set.
        Vehicles[loadCar].SetActive(true);
     
    }
	/// <summary>
	/// Escape calls Pause, which toggles the menu open or closed.
	/// </summary>
	void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape)){Pause();}

        if (isReverse == true)
        {
            // Time.deltaTime is scaled, so the knob does not move while timeScale is 0; at 60 fps
            // it moves about 350 × 0.0167 ≈ 5.8 units per frame.
            if (R_D.position != R_D_R.position) { R_D.position = Vector3.MoveTowards(R_D.position, R_D_R.position, Time.deltaTime * 350f); }
        }
        else
        {
            if (R_D.position != R_D_D.position) { R_D.position = Vector3.MoveTowards(R_D.position, R_D_D.position, Time.deltaTime * 350f); }
        }
    }

	/// <summary>
	/// Entry point for UI buttons, chosen by the string each button passes.
	/// </summary>
	public void ButtonEvents(string EVENT)
    {
		
		switch (EVENT) {
	
		case "FirstDiaglog_okay":
			FirstDiaglog.SetActive (false);
			StartCoroutine (Countdown ());
			break;
	
		// Flips the stored mute flag between 0 and 1 and reapplies it through RefreshPause.
		case "PauseSound":
			if (PlayerPrefs.GetInt ("sounds") == 1) {
				PlayerPrefs.SetInt ("sounds", 0);
			} else {
				PlayerPrefs.SetInt ("sounds", 1);
			}
			RefreshPause ();
			break;

		case "R_D":
			// Reverse lights the brake flares held by MobileButtons.instance; switching back to
			// drive turns them off.
			isReverse = !isReverse;
			if (isReverse) {
                MobileButtons.instance.Car_RL_Brake_Flare.enabled = true;
                MobileButtons.instance.Car_RR_Brake_Flare.enabled = true;
			} else {
                MobileButtons.instance.Car_RL_Brake_Flare.enabled = false;
                MobileButtons.instance.Car_RR_Brake_Flare.enabled = false;
			}
		break;

		case "MainMenu":
			// Loads the Garage scene by name without resetting Time.timeScale.
			SceneManager.LoadScene ("Garage");
		break;
		}
	}

}
