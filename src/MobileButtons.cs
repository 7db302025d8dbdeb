/*
 * Holds scene references to the driving HUD (controls, loading bar, taximeter, countdown,
 * game-over texts, popups and brake flares) behind a static instance that PedestrianSystem reads
 * and writes. It also cycles the main camera through four views. In view 0, CarCamera drives the
 * camera unparented. Views 1 to 3 disable CarCamera and parent the camera to the player car at a
 * fixed anchor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MobileButtons : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so other scripts should read it from their Start onward. If several objects
    /// carry this script, the last one to wake owns the slot.
    /// </summary>
    public static MobileButtons instance;

    public GameObject MainCamera;
    public GameObject gasButton;
    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject steeringWheel;
    public GameObject handbrakeButton;

    public GameObject Loading;
    public GameObject LoadingBar;

    public GameObject Taximeter;

    public GameObject TaximeterKM;
    public GameObject TaximeterMoney;

    public GameObject MissionCompleted;
    public GameObject GameOver;

    public Text GameOver_TotalKM;
    public Text GameOver_TotalPay;
    public Text GameOver_Time;

    public Text Countdown;

    public GameObject AddSecondText;
    public GameObject AddCashText;

    public LensFlare Car_RL_HandBrake_Flare;
    public LensFlare Car_RR_HandBrake_Flare;

    public LensFlare Car_RL_Brake_Flare;
    public LensFlare Car_RR_Brake_Flare;

    public Text GameOver_CustomerText;

    /// <summary>
    /// Must be assigned before ResetCar is called, because ResetCar uses it directly.
    /// </summary>
    [HideInInspector]
    public EVP.VehicleController CurrentVehicle;

    int currentCamPosIndex = 0;

    void Awake()
    {
        instance = null;
        instance = this;
    }

    public void ResetCar()
    {
        CurrentVehicle.ResetVehicle();
    }

    public void ChangeCamera()
    {
        // The index wraps after view 3: from 3 it becomes 4, which resets to 0.
        currentCamPosIndex++;
        if (currentCamPosIndex > 3)
            currentCamPosIndex = 0;
        // Views 0 and 1 clip at 1.5 units and views 2 and 3 at 0.01. The setting is applied to the
        // camera found by the MainCamera tag, which is not necessarily the MainCamera field.
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().nearClipPlane = (currentCamPosIndex == 0 || currentCamPosIndex == 1) ? 1.5f : 0.01f;
        switch (currentCamPosIndex)
        {
            case 0:
                // Detaching from the car and re-enabling CarCamera returns to the free view.
                MainCamera.transform.parent = null;
                MainCamera.GetComponent<CarCamera>().enabled = true;
                break;
            case 1:
                MainCamera.GetComponent<CarCamera>().enabled = false;
                // Parenting before copying the anchor's pose makes the camera move with the car
                // afterward. Each fixed view needs a CamPos child under playerCar holding Top,
                // Left and Front children.
                MainCamera.transform.parent = MainCamera.GetComponent<CarCamera>().playerCar;
                MainCamera.transform.position = MainCamera.GetComponent<CarCamera>().playerCar.FindChild("CamPos").FindChild("Top").position;
                MainCamera.transform.rotation = MainCamera.GetComponent<CarCamera>().playerCar.FindChild("CamPos").FindChild("Top").rotation;
                break;
            case 2:
                MainCamera.GetComponent<CarCamera>().enabled = false;
                MainCamera.transform.parent = MainCamera.GetComponent<CarCamera>().playerCar;
                MainCamera.transform.position = MainCamera.GetComponent<CarCamera>().playerCar.FindChild("CamPos").FindChild("Left").position;
                MainCamera.transform.rotation = MainCamera.GetComponent<CarCamera>().playerCar.FindChild("CamPos").FindChild("Left").rotation;
                break;
            case 3:
                MainCamera.GetComponent<CarCamera>().enabled = false;
                MainCamera.transform.parent = MainCamera.GetComponent<CarCamera>().playerCar;
                MainCamera.transform.position = MainCamera.GetComponent<CarCamera>().playerCar.FindChild("CamPos").FindChild("Front").position;
                MainCamera.transform.rotation = MainCamera.GetComponent<CarCamera>().playerCar.FindChild("CamPos").FindChild("Front").rotation;
                break;
        }
    }
}
