/*
 * Drives the game's main menu scene: it seeds first-run save data, shows and hides the menu's
 * dialogs, runs the garage where cars are browsed, bought, selected and recoloured, rewards
 * watched video ads with cash, reports scores to the leaderboard, and fades into an async load of
 * the "Game" scene. Unity buttons call ButtonEvents with an event string, and each case either
 * starts one of the animation coroutines or updates saved values and refreshes the UI. Money,
 * owned cars, selected car, colours and stats live in ZPlayerPrefs, while sound, launch count and
 * the last video time live in plain PlayerPrefs. CurrentCarId is shared by every garage method,
 * and it only points at a valid car after Garage_GetFeaturesOfCar has run through OpenGarage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class MainMenuManager : MonoBehaviour {

    /// <summary>
    /// Static, so it survives scene reloads within one app run: the launch counter below is bumped
    /// only on the first Start of a session, not each time the player returns from the Game scene.
    /// </summary>
    public static int GameCount = 0;

    [SerializeField]
    private Image VideoButton;

    [SerializeField]
    private GameObject RepotingScorePanel;

    [Space, SerializeField]
    private Text CashText;

    [Space, SerializeField]
    private Transform Diaglog_Exit;
    [SerializeField]
    private Transform Diaglog_Settings;
    [SerializeField]
    private Transform Diaglog_Multiplayer;
    [SerializeField]
    private Transform Diaglog_Stats;
    [SerializeField]
    private Transform Diaglog_Garage_Purchase;
    [SerializeField]
    private Transform Diaglog_Garage_NotEnoughCash;
    [SerializeField]
    private Transform Diaglog_Garage_Purchased;
    [SerializeField]
    private GameObject Diglog_Rating;
    [SerializeField]
    private GameObject VersionDiaglog;

    [Space, SerializeField]
    private Image Settings_SoundsButtonImage;
    [SerializeField]
    private Text Settings_SoundsButtonText;
    [SerializeField]
    private Text Settings_GraphicButtonText;

    [Space, SerializeField]
    private Text Stats_TotalCustomerText;
    [SerializeField]
    private Text Stats_TotalDrivingDistanceText;
    [SerializeField]
    private Text Stats_TotalPlayTimeText;

    [Space, SerializeField]
    private Image Loading_Value;
    [SerializeField]
    private CanvasGroup Loading;
    [SerializeField]
    private CanvasGroup Main;
    [SerializeField]
    private GameObject Main_Obstacle;

    [Space, SerializeField]
    private CanvasGroup MainArea_CG;
    [SerializeField]
    private CanvasGroup GarageArea_CG;
    [SerializeField]
    private GameObject GarageModel;
    [SerializeField]
    private Text Features_PowerText;
    [SerializeField]
    private Text Features_WeightText;
    [SerializeField]
    private Text Features_MaxSpeedText;
    [SerializeField]
    private Text PurchaseButtonText;
    [SerializeField]
    private Image PurchaseButtonImage;
    /// <summary>
    /// Indexed with the same id as GameSettingsInstance.instance.Cars, so entry n must be the model
    /// for car n in that list.
    /// </summary>
    [SerializeField]
    private List<Transform> CarModels = new List<Transform>();

    /// <summary>
    /// Material instances of the shown car's body and logo, looked up again by
    /// Garage_GetFeaturesOfCar each time the car changes.
    /// </summary>
    private Material Body; //Body
    private Material Taxi_Logo; //Taxi Logo

    [SerializeField]
    private GameObject ColorPalet;

    /// <summary>
    /// Stays -1 until the garage opens. Garage methods index CarModels and Cars with it.
    /// </summary>
    private int CurrentCarId = -1;

    private void Awake()
    {
        // Must run before any ZPlayerPrefs read or write, so it sits in Awake, ahead of Start and
        // every button handler.
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");

        // On the first run only, the player gets car 0 owned and selected plus 500 cash. The flag
        // then stops this from running again.
        if (ZPlayerPrefs.GetInt("IsFirstEnered") != 1)
        {
            ZPlayerPrefs.SetInt("PurchasedCar0", 1);
            ZPlayerPrefs.SetInt("SelectedCar", 0);
            ZPlayerPrefs.SetInt("IsFirstEnered", 1);
            ZPlayerPrefs.SetInt("Cash", 500);
        }

        // Fades here step by Time.deltaTime, which is scaled, so a time scale left at 0 by the
        // game scene would freeze every menu animation.
        Time.timeScale = 1;
    }

    // Use this for initialization
    void Start () {

        // Resets every panel to its idle state: main menu visible, all dialogs, the loading
        // screen, the garage and its 3D model hidden.
        Diaglog_Exit.gameObject.SetActive(false);
        Diaglog_Settings.gameObject.SetActive(false);
        Diaglog_Multiplayer.gameObject.SetActive(false);
        Diaglog_Stats.gameObject.SetActive(false);

        Loading.gameObject.SetActive(false);
        Main.gameObject.SetActive(true);
        Main_Obstacle.SetActive(false);

        GarageArea_CG.gameObject.SetActive(false);
        MainArea_CG.gameObject.SetActive(true);
        GarageModel.SetActive(false);

        Diaglog_Garage_Purchase.gameObject.SetActive(false);
        Diaglog_Garage_NotEnoughCash.gameObject.SetActive(false);
        Diaglog_Garage_Purchased.gameObject.SetActive(false);

        RepotingScorePanel.SetActive(false);

        Diglog_Rating.SetActive(false);

        VersionDiaglog.SetActive(false);
        // Runs in the background. It opens VersionDiaglog only if the store lists a newer version.
        StartCoroutine(VersionControl());

        //SOUNDS
        if (PlayerPrefs.GetInt("sounds") == 1)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }

        if (MainMenuManager.GameCount == 0)
        {
            //Eğer 3. oynayışsa dialog aç
            int _GameCount = PlayerPrefs.GetInt("GameCount");
            _GameCount += 1;
            PlayerPrefs.SetInt("GameCount", _GameCount);
            if (_GameCount == 3)
            {
                Diglog_Rating.SetActive(true);
            }
            MainMenuManager.GameCount = 1;
        }

        foreach (var item in CarModels)
        {
            item.gameObject.SetActive(false);
        }

        RefreshCash();
        // Polls from the first frame and then every 0.5 s, so the video button follows ad
        // readiness and the two-minute cooldown.
        InvokeRepeating("RefreshVideoAdsStatus", 0f, 0.5f);


        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                                    .Build();
        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = true;

        // Activating Play Games makes it the Social platform, so the Social.localUser and
        // Social.ReportScore calls below go through Google Play Games.
        PlayGamesPlatform.Activate();

    }

    /// <summary>
    /// Single entry point for the menu's UI buttons. EVENT must exactly match one of the case
    /// strings, and an unmatched string does nothing.
    /// </summary>
    public void ButtonEvents(string EVENT)
    {
        switch (EVENT)
        {
            // REQUIRE : VERSİON DİAGLOG SKIP
            case "VersionDiaglog_Skip":
                StartCoroutine(OpenCloseDiaglog(VersionDiaglog.transform, false));
                break;

            // REQUIRE : VERSİON DİAGLOG UPDATE
            case "VersionDiaglog_Update":
                StartCoroutine(OpenCloseDiaglog(VersionDiaglog.transform, false));
                Application.OpenURL("market://details?id=com.example.taxisim");
                break;

            // REQUIRE : RATING DİAGLOG CLOSE
            case "Rating_Close":
                StartCoroutine(OpenCloseDiaglog(Diglog_Rating.transform, false));
                // Pushes the launch count past 3 so the rating prompt in Start never fires again.
                PlayerPrefs.SetInt("GameCount", 20);
                break;

            // REQUIRE : RATING DİAGLOG RATE
            case "Rating_Rate":
                StartCoroutine(OpenCloseDiaglog(Diglog_Rating.transform, false));
                PlayerPrefs.SetInt("GameCount", 20);
                Application.OpenURL("market://details?id=com.example.taxisim");
                break;

            // REQUIRE : RANKING
            case "RankingButton":
                if (PlayGamesPlatform.Instance.IsAuthenticated())
                {
                    ShowLeaderBoard();
                }
                else
                {
                    // Not signed in yet: the leaderboard opens only if sign-in succeeds. A failed
                    // sign-in leaves the menu as it was.
                    Social.localUser.Authenticate((bool success) =>
                    {
                        if (success)
                        {
                            ShowLeaderBoard();
                        }
                    });
                }
                break;

            // REQUIRE : EXIT
            case "Exit":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Exit, true));
                break;
            // REQUIRE : EXIT => YES
            case "ExitDiaglog_Yes":
                Application.Quit();
                break;
            // REQUIRE : EXIT => NO
            case "ExitDiaglog_No":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Exit, false));
                break;

            // REQUIRE : SETTINGS
            case "Settings":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Settings, true));
                SettingsProperties();
                break;
            // REQUIRE : SETTINGS => SOUNDS
            case "Settings_SoundButton":
                // Toggles between 1 (muted) and 0. SettingsProperties then redraws the button and
                // applies the volume.
                PlayerPrefs.SetInt("sounds", PlayerPrefs.GetInt("sounds") == 1 ? 0 : 1);
                SettingsProperties();
                break;
            // REQUIRE : SETTINGS => GRAPHIC
            case "Settings_GraphicButton":
                // Cycles Low to Medium to High and back to Low. The SettingsProperties call after
                // the branch rewrites the label from the new level.
                GraphicType _GraphicType = GameSettingsInstance.instance.GetGraphicLevel();
                
                if (_GraphicType == GraphicType.Low)
                {
                    GameSettingsInstance.instance.ChangeGraphicLevel(GraphicType.Medium);
                }
                else if(_GraphicType == GraphicType.Medium)
                {
                    Settings_GraphicButtonText.text = "Medium";
                    GameSettingsInstance.instance.ChangeGraphicLevel(GraphicType.High);
                }
                else if (_GraphicType == GraphicType.High)
                {
                    Settings_GraphicButtonText.text = "High";
                    GameSettingsInstance.instance.ChangeGraphicLevel(GraphicType.Low);
                }

                SettingsProperties();
                break;
            // REQUIRE : SETTINGS => SAVE & CLOSE
            case "Settings_SaveClose":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Settings, false));
                break;
            // REQUIRE : MULTİPLAYER
            case "Multiplayer":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Multiplayer, true));
                break;
            // REQUIRE : MULTİPLAYER => OKEY
            case "Multiplayer_Okey":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Multiplayer, false));
                break;
            // REQUIRE : STATS
            case "Stats":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Stats, true));
                StatsProperties();
                break;
            // REQUIRE : STATS => OKEY
            case "Stats_Okey":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Stats, false));
                break;
            // REQUIRE : CAREER
            case "Career":
                StartCoroutine(PlayGame());
                break;
            // REQUIRE : GARAGE
            case "Garage":
                StartCoroutine(OpenGarage());
                break;
            // REQUIRE : GARAGE => BACK
            case "Garage_Back":
                StartCoroutine(CloseGarage());
                break;
            // REQUIRE : GARAGE => SCROLL TO LEFT
            case "Garage_Left":
                // Wraps around: stepping left from car 0 lands on the last car (with five cars, id
                // 4), and stepping right from the last one returns to 0.
                CurrentCarId -= 1;
                if (CurrentCarId < 0)
                {
                    CurrentCarId = GameSettingsInstance.instance.Cars.Count - 1;
                }
                Garage_GetFeaturesOfCar(CurrentCarId);
                break;
            // REQUIRE : GARAGE => SCROLL TO RIGHT
            case "Garage_Right":
                CurrentCarId += 1;
                if (CurrentCarId > GameSettingsInstance.instance.Cars.Count-1)
                {
                    CurrentCarId = 0;
                }
                Garage_GetFeaturesOfCar(CurrentCarId);
                break;

            // REQUIRE : GARAGE => PURCHASE
            case "Garage_Purchase":
                // An owned car is only selected, and pressing it again on the selected car does
                // nothing. An unowned car opens the purchase prompt instead.
                if (ZPlayerPrefs.GetInt("PurchasedCar" + CurrentCarId.ToString()) == 1)
                {
                    if (ZPlayerPrefs.GetInt("SelectedCar") != CurrentCarId)
                    {
                        ZPlayerPrefs.SetInt("SelectedCar", CurrentCarId);
                        Garage_GetFeaturesOfCar(CurrentCarId);
                    }
                }
                else
                {
                    StartCoroutine(OpenCloseDiaglog(Diaglog_Garage_Purchase, true));
                    // Hides the headlight children while the dialog is up. Every close path of the
                    // purchase dialogs turns them back on.
                    ActiveOrDeactiveCarLights(false);
                }
                break;

            // REQUIRE : GARAGE => PURCHASE DİAGLOG => NO
            case "Garage_PurchaseDiaglog_No":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Garage_Purchase, false));
                ActiveOrDeactiveCarLights(true);
                break;

            // REQUIRE : GARAGE => PURCHASE DİAGLOG => YES
            case "Garage_PurchaseDiaglog_Yes":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Garage_Purchase, false));
                // Affordability is checked with GameSettingsInstance.GetCash, then the price is
                // deducted from the saved "Cash". For example, 500 cash minus a 300 price saves
                // 200 and marks the car owned.
                if (GameSettingsInstance.GetCash() >= GameSettingsInstance.instance.Cars[CurrentCarId].Price)
                {
                    ZPlayerPrefs.SetInt("Cash", ZPlayerPrefs.GetInt("Cash") - GameSettingsInstance.instance.Cars[CurrentCarId].Price);
                    ZPlayerPrefs.SetInt("PurchasedCar" + CurrentCarId.ToString(), 1);
                    // Redraws the garage so the button reads "Select" and the colour palette
                    // appears for the newly owned car.
                    Garage_GetFeaturesOfCar(CurrentCarId);
                    StartCoroutine(OpenCloseDiaglog(Diaglog_Garage_Purchased, true));
                    RefreshCash();
                }else
                {
                    StartCoroutine(OpenCloseDiaglog(Diaglog_Garage_NotEnoughCash, true));
                }
                break;

            // REQUIRE : GARAGE => PURCHASED SUCCİFULLY - DIAGLOG => OKEY
            case "Garage_PurchasedDiaglog_Okey":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Garage_Purchased, false));
                ActiveOrDeactiveCarLights(true);
                break;

            // REQUIRE : GARAGE => NOT PURCHASED DIAGLOG => OKEY
            case "Garage_NonPurchasedDiaglog_Okey":
                StartCoroutine(OpenCloseDiaglog(Diaglog_Garage_NotEnoughCash, false));
                ActiveOrDeactiveCarLights(true);
                break;

            // REQUIRE : VIDEO 
            case "WatchVideo":
                // The reward of 200 cash is granted when the ad reports "Skipped" or "Finished".
                // The saved timestamp starts the two-minute cooldown checked by
                // RefreshVideoAdsStatus.
                ADSManager.instance.ShowVideo((string s)=> {
                    if (s == "Skipped" || s== "Finished")
                    {
                        ZPlayerPrefs.SetInt("Cash", ZPlayerPrefs.GetInt("Cash") + 200);
                        VideoButton.gameObject.SetActive(false);
                        RefreshCash();
                        // Written in the same "dd.MM.yyyy HH.mm.ss" pattern that
                        // RefreshVideoAdsStatus parses, so the two formats must stay identical.
                        PlayerPrefs.SetString("LastVideoWatchDate", DateTime.Now.ToString("dd.MM.yyyy HH.mm.ss"));
                    }
                });
                break; 
        }
    }
    /// <summary>
    /// Reports total customers first and total play time only after that succeeds. Whatever the
    /// outcome, the panel is hidden and the leaderboard UI opens.
    /// </summary>
    private void ShowLeaderBoard()
    {
        RepotingScorePanel.SetActive(true);
        Social.ReportScore(ZPlayerPrefs.GetInt("TotalCustomer"), "LEADERBOARD_ID_TOTAL_CUSTOMER", (bool success) =>
        {
            if (success)
            {
                Social.ReportScore(ZPlayerPrefs.GetInt("TotalPlayTime"), "LEADERBOARD_ID_TOTAL_PLAY_TIME", (bool playTimeSuccess) =>
                {
                    RepotingScorePanel.SetActive(false);
                    if (playTimeSuccess)
                    {
                        Social.ShowLeaderboardUI();
                    }
                    else
                    {
                        RepotingScorePanel.SetActive(false);
                        Social.ShowLeaderboardUI();
                    }
                });
            }
            else
            {
                RepotingScorePanel.SetActive(false);
                Social.ShowLeaderboardUI();
            }

        });
    }

    /// <summary>
    /// Colour changes are saved per car as the colour's name, and only for owned cars.
    /// Garage_GetFeaturesOfCar maps the name to an RGB value.
    /// </summary>
    public void Garage_ColorClick(string _Color)
    {
        if (ZPlayerPrefs.GetInt("PurchasedCar" + CurrentCarId.ToString()) == 1)
        {
            ZPlayerPrefs.SetString("Color_Car" + CurrentCarId.ToString(), _Color);
            Garage_GetFeaturesOfCar(CurrentCarId);
        }
    }

    /// <summary>
    /// Finds the shown car's children named exactly "FR" or "FL" and switches them on or off.
    /// </summary>
    private void ActiveOrDeactiveCarLights(bool status)
    {
        for (int i = 0; i < CarModels[CurrentCarId].transform.childCount; i++)
        {
            if (CarModels[CurrentCarId].transform.GetChild(i).name == "FR" || CarModels[CurrentCarId].transform.GetChild(i).name == "FL")
            {
                CarModels[CurrentCarId].transform.GetChild(i).gameObject.SetActive(status);
            }

        }
    }

    /// <summary>
    /// When a video was watched under two minutes ago, the button stays hidden whether or not an ad
    /// is ready. A stored date of five characters or fewer skips the cooldown check entirely.
    /// </summary>
    private void RefreshVideoAdsStatus()
    {
        if (PlayerPrefs.GetString("LastVideoWatchDate").Length > 5)
        {
            DateTime lastWatchDate = DateTime.ParseExact(PlayerPrefs.GetString("LastVideoWatchDate"), "dd.MM.yyyy HH.mm.ss", System.Globalization.CultureInfo.InvariantCulture);

            if ((DateTime.Now - lastWatchDate).TotalMinutes < 2)
            {
                VideoButton.gameObject.SetActive(false);
                return;
            }
        }

        if (ADSManager.instance.isVideoReady())
        {
            VideoButton.gameObject.SetActive(true);
        }
        else
        {
            VideoButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads "Cash" with a default of 0 and shows it as, for example, "$500".
    /// </summary>
    private void RefreshCash()
    {
        CashText.text = string.Format("${0}", ZPlayerPrefs.GetInt("Cash", 0, true));
    }

    /// <summary>
    /// Shows car CarId and fills the garage panel from its entry in
    /// GameSettingsInstance.instance.Cars: stats text, the purchase/select button state, the
    /// palette, and the body and logo colours.
    /// </summary>
    private void Garage_GetFeaturesOfCar(int CarId)
    {
        CurrentCarId = CarId;

        foreach (var item in CarModels)
        {
            item.gameObject.SetActive(false);
        }
        CarModels[CurrentCarId].gameObject.SetActive(true);

        Features_PowerText.text = GameSettingsInstance.instance.Cars[CurrentCarId].Power.ToString() + " HP";
        Features_WeightText.text = GameSettingsInstance.instance.Cars[CurrentCarId].Weight.ToString() + " KG";
        Features_MaxSpeedText.text = GameSettingsInstance.instance.Cars[CurrentCarId].MaxSpeed.ToString() + " km/h";

        //Satınalıp - alınmadığı bilgisi
        int WasPurchased = ZPlayerPrefs.GetInt("PurchasedCar" + CurrentCarId.ToString());
        if (WasPurchased == 1)
        {
            if (ZPlayerPrefs.GetInt("SelectedCar") == CurrentCarId)
            {
                PurchaseButtonText.text = "Selected";
                // Grey for the car already in use, darker grey for an owned car that can be
                // selected, and green with a yellow price for an unowned one.
                PurchaseButtonImage.color =new Color32(154, 154, 154, 255);
            }
            else
            {
                PurchaseButtonText.text = "Select";
                PurchaseButtonImage.color = new Color32(60, 60, 60, 255);
            }
            ColorPalet.SetActive(true);
        }
        else
        {
            PurchaseButtonText.text = string.Format("Purchase <color=#FFBF03>${0}</color>", GameSettingsInstance.instance.Cars[CurrentCarId].Price.ToString());
            PurchaseButtonImage.color = new Color32(43, 255, 36, 255);
            ColorPalet.SetActive(false);
        }

        Body = null;
        Taxi_Logo = null;

        // Takes the body material from the child whose name contains "body" in any case. The logo
        // material must sit on a direct child named exactly "Taxi_Logo".
        foreach (Transform item in CarModels[CurrentCarId])
        {
            if (item.gameObject.name.ToLower().Contains("body"))
            {
                Body = item.GetComponent<MeshRenderer>().material; //Recived body
                Taxi_Logo = CarModels[CurrentCarId].FindChild("Taxi_Logo").GetComponent<MeshRenderer>().material;
            }
        }

        // Without a body mesh, nothing is recoloured, and the logo material is never set either.
        if (Body == null)
        {
            Debug.LogError("HATAAAA");
            return;
        }


        // The reflection and specular tint comes from the shared settings on every car, and only
        // "_Color" depends on ownership and the saved choice.
        Body.SetColor("_ReflectColor", GameSettingsInstance.instance.ReflectionColor);
        Body.SetColor("_SpecColor", GameSettingsInstance.instance.SpecularColor);
        Taxi_Logo.SetColor("_ReflectColor", GameSettingsInstance.instance.ReflectionColor);
        Taxi_Logo.SetColor("_SpecColor", GameSettingsInstance.instance.SpecularColor);
        if (WasPurchased == 1)
        {
            string _color = ZPlayerPrefs.GetString("Color_Car" + CurrentCarId);
            // Any saved name longer than two characters is looked up in the table below. A name
            // not in the table leaves the white default, and unowned or uncoloured cars get the
            // main colour.
            if (_color.Length > 2)
            {
                Color32 color = new Color32(255, 255, 255, 255);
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
                Body.SetColor("_Color", color);
                Taxi_Logo.SetColor("_Color", color);
            }
            else
            {
                Body.SetColor("_Color", GameSettingsInstance.instance.GetMainColor());
                Taxi_Logo.SetColor("_Color", GameSettingsInstance.instance.GetMainColor());
            }
        }
        else
        {
            Body.SetColor("_Color", GameSettingsInstance.instance.GetMainColor());
            Taxi_Logo.SetColor("_Color", GameSettingsInstance.instance.GetMainColor());
        }
    }

    /// <summary>
    /// Downloads the store page and pulls out the text between the softwareVersion marker and the
    /// next "&lt;/div&gt;". Spaces and dots are then stripped, so "1.2.3" becomes "123".
    /// </summary>
    private IEnumerator VersionControl()
    {
        string url = "https://play.google.com/store/apps/details?id=com.example.taxisim";
        WWW www = new WWW(url);
        // Waits for the download without blocking the menu.
        yield return www;

        if (www.text.Contains("itemprop=\"softwareVersion\">"))
        {
            try
            {
                string version = www.text;
                int versionStart = version.IndexOf("itemprop=\"softwareVersion\">") + ("itemprop=\"softwareVersion\">").Length;
                int versionLength = version.Substring(versionStart).IndexOf("</div>");
                version = version.Substring(versionStart, versionLength);

                if (version.Contains(" "))
                {
                    version = version.Replace(" ", string.Empty);
                }
                if (version.Contains("."))
                {
                    version = version.Replace(".", string.Empty);
                }

                // A market version that will not convert to three digits is ignored, and so is any
                // exception from parsing, which the empty catch absorbs. In either case no dialog
                // is shown.
                if (version != null && ConvertVersionToInt(version) != -1)
                {
                    int _versionMarket = ConvertVersionToInt(version);
                    // The local version goes through the same stripping and padding, so "1.2"
                    // (120) is below "1.2.1" (121) and the update dialog opens.
                    int _versionUnity = ConvertVersionToInt(Application.version.Replace(" ", string.Empty).Replace(".", string.Empty));
                    if (_versionUnity < _versionMarket)
                    {
                        VersionDiaglog.SetActive(true);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        else
        {
            Debug.Log("sorun war");
        }
    }

    /// <summary>
    /// Right-pads one- or two-digit strings to three digits: "1" gives 100, "12" gives 120, "123"
    /// stays 123. Longer strings return -1. int.Parse throws on non-digit text.
    /// </summary>
    private int ConvertVersionToInt(string _version)
    {
        if (_version != null)
        {
            if (_version.Length == 1 || _version.Length == 2 || _version.Length == 3)
            {
                if (_version.Length == 1)
                {
                    _version = _version + "00";
                }
                else if (_version.Length == 2)
                {
                    _version = _version + "0";
                }

                return int.Parse(_version);
            }
            return -1;
        }
        return -1;
    }

    /// <summary>
    /// The garage is activated at alpha 0 and the selected car loaded before the fade starts. The
    /// cross-fade then runs at 2 alpha per second, about 0.5 s.
    /// </summary>
    private IEnumerator OpenGarage()
    {
        GarageArea_CG.alpha = 0;
        MainArea_CG.alpha = 1;
        GarageArea_CG.gameObject.SetActive(true);
        GarageModel.SetActive(true);
        Garage_GetFeaturesOfCar(ZPlayerPrefs.GetInt("SelectedCar", 0, true));
        float _speed = 2;
        float _alpha = 0;
        // MoveTowards stops exactly on the target, so the exact comparison with 1 does end the
        // loop.
        while (_alpha != 1)
        {
            _alpha = Mathf.MoveTowards(_alpha, 1, Time.deltaTime * _speed);
            GarageArea_CG.alpha = _alpha;
            MainArea_CG.alpha = 1 - _alpha;
            yield return null;
        }
        MainArea_CG.gameObject.SetActive(false);
    }

    private IEnumerator CloseGarage()
    {
        GarageArea_CG.alpha = 1;
        MainArea_CG.alpha = 0;
        MainArea_CG.gameObject.SetActive(true);
        float _desiredSpeed = 2;
        // The speed is scaled by the first frame's delta time: 60 × 2 × deltaTime, so at 60 fps
        // (deltaTime 1/60) it is 2, and each later frame moves deltaTime × speed.
        float _speed = 60 * _desiredSpeed / (1f / Time.deltaTime);
        float _alpha = 0;
        // Also stops once the garage is fully transparent, before the 3D model and panel are
        // switched off.
        while (_alpha != 1 && GarageArea_CG.alpha != 0)
        {
            _alpha = Mathf.MoveTowards(_alpha, 1, Time.deltaTime * _speed);
            MainArea_CG.alpha = _alpha;
            GarageArea_CG.alpha = 1 - _alpha;
            yield return null;
        }
        GarageModel.SetActive(false);
        GarageArea_CG.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the loading screen over the menu, then loads the "Game" scene asynchronously while
    /// filling the progress bar.
    /// </summary>
    private IEnumerator PlayGame()
    {
        float _desiredSpeed = 2;
        float _speed = 60 * _desiredSpeed / (1f / Time.deltaTime);
        Loading.alpha = 0;
        Main.alpha = 1;
        // Switched on for the whole load, before any fade begins.
        Main_Obstacle.SetActive(true);
        Loading.gameObject.SetActive(true);
        Loading_Value.fillAmount = 0;
        float _alpha = 0;
        while (_alpha != 1)
        {
            _alpha = Mathf.MoveTowards(_alpha, 1, Time.deltaTime * _speed);
            Loading.alpha = _alpha;
            Main.alpha = 1 - _alpha;
            yield return null;
        }
        Main.gameObject.SetActive(false);

        AsyncOperation ao = SceneManager.LoadSceneAsync("Game");
        // With activation held back, Unity stops progress at 0.9 until activation is allowed. The
        // bar maps that range to 0–1, so 0.45 shows as half full.
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            // [0, 0.9] > [0, 1]
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            Loading_Value.fillAmount = progress;
            // Loading completed
            if (ao.progress == 0.9f)
            {
                yield return new WaitForSeconds(0.1f);
                Loading_Value.fillAmount = 0.95f;
                yield return new WaitForSeconds(0.1f);
                ao.allowSceneActivation = true;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds: 3725 s gives 1 h, 125 s remaining gives 2
    /// min, and 5 s gives "01:02:05". Distance is padded, so 12.5 shows as "0012.50 KM".
    /// </summary>
    private void StatsProperties()
    {
        int _TotalPlayTime = ZPlayerPrefs.GetInt("TotalPlayTime");
        int _hours = _TotalPlayTime/3600;
        int _minutes = (_TotalPlayTime % 3600) / 60;
        int _seconds = (_TotalPlayTime % 3600) % 60;

        string _dateTimeString = _hours.ToString("00") + ":" + _minutes.ToString("00") + ":" + _seconds.ToString("00");

        Stats_TotalCustomerText.text = string.Format("Total Customer : <color=yellow>{0}</color>", ZPlayerPrefs.GetInt("TotalCustomer"));
        Stats_TotalDrivingDistanceText.text = string.Format("Total Driving Distance : <color=yellow>{0} KM</color>", ZPlayerPrefs.GetFloat("TotalDrivingDis").ToString("0000.00"));
        Stats_TotalPlayTimeText.text = string.Format("Total Play Time : <color=yellow>{0}</color>", _dateTimeString);
    }

    /// <summary>
    /// Redraws the settings dialog from saved values and applies the volume, so it is called after
    /// every settings change as well as on opening.
    /// </summary>
    private void SettingsProperties()
    {
        //Sounds
        if (PlayerPrefs.GetInt("sounds") != 1)
        {
            Settings_SoundsButtonImage.color = new Color32(57, 255, 41, 255);
            Settings_SoundsButtonText.text = "On";
        }
        else//Sounds off
        {
            Settings_SoundsButtonImage.color = new Color32(255, 41, 41, 255);
            Settings_SoundsButtonText.text = "Off";
        }

        if (PlayerPrefs.GetInt("sounds") == 1)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }

        //Grafik
        GraphicType _GraphicType = GameSettingsInstance.instance.GetGraphicLevel();
        if (_GraphicType == GraphicType.Low)
        {
            Settings_GraphicButtonText.text = "Low";
        }
        else if (_GraphicType == GraphicType.Medium)
        {
            Settings_GraphicButtonText.text = "Medium";
        }
        else if (_GraphicType == GraphicType.High)
        {
            Settings_GraphicButtonText.text = "High";
        }
    }
    /// <summary>
    /// Pops a dialog in from zero scale, or shrinks it to zero and then deactivates it. MoveTowards
    /// moves 13 units of vector distance per second, and zero to one is about 1.73, so it takes
    /// roughly 0.13 s.
    /// </summary>
    private IEnumerator OpenCloseDiaglog(Transform t, bool status)
    {
        float _speed = 13;
        if (status == true)
        {
            t.localScale = Vector3.zero;
            t.gameObject.SetActive(true);

            while (t.localScale != Vector3.one)
            {
                t.localScale = Vector3.MoveTowards(t.localScale, Vector3.one, Time.deltaTime * _speed);
                yield return null;
            }
        }
        else
        {
            // Closing always starts from full size, even if an opening animation was still
            // running.
            t.localScale = Vector3.one;
            while (t.localScale != Vector3.zero)
            {
                t.localScale = Vector3.MoveTowards(t.localScale, Vector3.zero, Time.deltaTime * _speed);
                yield return null;
            }
            t.gameObject.SetActive(false);
        }
    }
}
