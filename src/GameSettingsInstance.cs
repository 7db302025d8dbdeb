/*
 * Keeps one settings object alive across scene loads: the car stat table and body colors read by
 * GameManager.LoadCar, plus the saved graphics level. The "Graphic" preference holds "low",
 * "medium" or "high", mapped to quality levels 2, 1 and 0.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
public class GameSettingsInstance : MonoBehaviour {

	/// <summary>
	/// Serialized, so the stats are filled in the inspector; each entry's position is the car index
	/// GameManager uses.
	/// </summary>
	public List<Car_Features> Cars = new List<Car_Features>();
    AudioSource _audioSource;
    static GameSettingsInstance _instance;

	[HideInInspector]
	public Color ReflectionColor = new Color32 (54, 54, 54, 255);
	[HideInInspector]
	public Color SpecularColor = new Color32 (215, 229, 175, 255);
	[HideInInspector]
	public Color Default_CarColor = new Color32 (255, 248, 0, 255);

	public Color32 GetMainColor(){
		return Default_CarColor;
	}

	[System.Serializable]
	public class Car_Features{

		public int id = 0;
		public int Power = 0;
		public int Weight = 0;
		public int MaxSpeed;
		public int Price;
		public int MaxDriveForce;
		/// <summary>
		/// These Range attributes limit the inspector sliders to 0–1 for AntiRoll and 0–3 for
		/// TireFriction.
		/// </summary>
		[Range(0, 1)]
		public float AntiRoll;
		[Range(0, 3)]
		public float TireFriction;
		public int MaxBrakeForce;
	}

    public static GameSettingsInstance instance {
        get
        {
            if (_instance == null)
            {
                
            }
            return _instance;
        }
    }
    /// <summary>
    /// _audioSource is assigned in Start, so this needs Start to have run first.
    /// </summary>
    public void PlayButtonSound()
    {
        _audioSource.Play();
    }
	// Use this for initialization
	void Start () {
        // Reapplies the saved level at startup, only when it differs from the current one; any
        // other saved value leaves quality unchanged.
        string Gr = ZPlayerPrefs.GetString("Graphic");
		
		_audioSource = GetComponent<AudioSource>();

        if (Gr == "low")
        {
            if (QualitySettings.GetQualityLevel() != 2)
            {
                QualitySettings.SetQualityLevel(2);
            }
        }
        else if(Gr=="medium")
        {
            if (QualitySettings.GetQualityLevel() != 1)
            {
                QualitySettings.SetQualityLevel(1);
            }
        }
        else if (Gr == "high")
        {
            if (QualitySettings.GetQualityLevel() != 0)
            {
                QualitySettings.SetQualityLevel(0);
            }
        }
       
    }
	public static int GetCash(){
		return ZPlayerPrefs.GetInt ("Cash");
	}
public void ChangeGraphicLevel(GraphicType GT)
{
    if (GT == GraphicType.High)
    {
        QualitySettings.SetQualityLevel(0);
    }
    else if (GT == GraphicType.Medium)
    {
        QualitySettings.SetQualityLevel(1);
    }
    else if (GT == GraphicType.Low)
    {
        QualitySettings.SetQualityLevel(2);
    }

    // Saves the lowercased enum name, e.g. GraphicType.Medium becomes "medium", matching the
    // strings read back.
    ZPlayerPrefs.SetString("Graphic", GT.ToString().ToLower());
}
public GraphicType GetGraphicLevel()
{
    string Gr = ZPlayerPrefs.GetString("Graphic");

    if (Gr == "low")
    {
        return GraphicType.Low;
    }
    else if (Gr == "medium")
    {
        return GraphicType.Medium;
    }
    else if (Gr == "high")
    {
        return GraphicType.High;
    }

    // Any value other than the three names is overwritten with "medium", so the second call
    // returns Medium.
    ZPlayerPrefs.SetString("Graphic", GraphicType.Medium.ToString().ToLower());
    
    return GetGraphicLevel();
}
    void Awake()
    {
        // The first instance to wake becomes the shared one; a later copy from a reloaded scene
        // removes itself.
        if (_instance == null)
        {
            _instance = this;//eğer boş ise, kendiside ile doldur
            DontDestroyOnLoad(transform);//kendisi ile dolu olan değişkeni sahneler geçtiğinde yok etme.
        }
        else if(_instance != this)
        {
            Destroy(gameObject);//komple objeye ait her şeyi sahneden sil
        }
    }
}
