/*
 * Runs a timed taxi loop. It picks a distant pickup and drop-off, spawns a pedestrian at the
 * pickup and aims the car's arrow at it. Once the car has stopped near the current goal long
 * enough, it either collects the passenger or completes the fare. Update counts down the shared
 * timer, fills the MobileButtons loading bar, meters distance and price during a ride, and ends
 * the game at zero. GetPedestrianPos selects the goal: the pedestrian while it exists, then the
 * drop-off point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PedestrianSystem : MonoBehaviour
{
    public static PedestrianSystem instance;

    /// <summary>
    /// Candidate points; both the pickup and the drop-off are drawn from this list.
    /// </summary>
    public List<Transform> Poss = new List<Transform>();

    public GameObject PedestrianPlacePrefab;

    [Space]
    public Transform PlayerCar;

    private Arrow PlayerCarArrowScript;

    [Space]
    [Header("Pedestrian")]
    public Transform Pedestrian_Target;
    public Transform Pedestrian_Place;
    public Transform Pedestrian_Model;

    private Animator Pedestrian_Animator;

    public List<GameObject> PedestrianModels = new List<GameObject>();

    /// <summary>
    /// Minimum distance in world units between the car and a new pickup, and between that pickup
    /// and its drop-off.
    /// </summary>
    [Space]
    private float optimizeDistance = 90f;

    Transform Pedestrian_Place_Model;

    System.Random rndm = new System.Random();

    bool startLoading = false;
    bool isLoadingFinished = false;

    /// <summary>
    /// Fallback sizes only; Start replaces them with the loading bar's real size.
    /// </summary>
    float loadingBarMaxValueX = 400f;
    float loadingBarMaxValueY = 400f;
    float loadingValue = 0f;

    float loadingFinishedTimer = 0f;

    [HideInInspector]
    public float distanceTravelled = 0;
    [HideInInspector]
    public bool isReverse;

    [HideInInspector]
    public Vector3 lastPosition;
    [HideInInspector]
    public float KM = 0f;
    [HideInInspector]
    public float revenueCoin = 0f;
    [HideInInspector]
    public string kmString = string.Empty;

    float OneMeter = 1f;
    float OneUnit = 2.01f;
    [HideInInspector]
    float TaximeterStartingPrice = 10;

    /// <summary>
    /// Seconds left. It shrinks every frame and grows by CustomerTime for each finished fare.
    /// </summary>
    public float CountdownStarting = 145;
    private int CustomerTime = 30;

    bool isGameOvered = false;

    float TotalTimer = 0f;

    float totalKM = 0f;
    float totalPay = 0f;

    int CustomerCount = 0;

    private void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // The bar's full width is captured so progress can be drawn as a fraction of it.
        loadingBarMaxValueX = MobileButtons.instance.LoadingBar.GetComponent<RectTransform>().sizeDelta.x;
        loadingBarMaxValueY = MobileButtons.instance.LoadingBar.GetComponent<RectTransform>().sizeDelta.y;

        GetTargetAndPlace();
    }

    void GameOver()
    {
        // The current, unfinished ride's distance is added before the totals are shown.
        totalKM += KM;

        MobileButtons.instance.GameOver_Time.text = "Time : <color=orange>" + (int)TotalTimer + "</color>";
        MobileButtons.instance.GameOver_TotalKM.text = "Total KM : <color=orange>" + totalKM.ToString("000.000") + "</color>";
        MobileButtons.instance.GameOver_TotalPay.text = "Total Pay : <color=orange>" + (totalPay).ToString("$0.00") + "</color>";

        MobileButtons.instance.GameOver_CustomerText.text = "Customer : <color=orange>" + CustomerCount.ToString() + "</color>";

        Debug.Log("------------ : " + totalKM);
        // Lifetime totals are kept by adding this session's values to the stored ones.
        ZPlayerPrefs.SetFloat("TotalDrivingDis", ZPlayerPrefs.GetFloat("TotalDrivingDis") + totalKM);
        ZPlayerPrefs.SetInt("TotalPlayTime", ZPlayerPrefs.GetInt("TotalPlayTime") + (int)TotalTimer);
        ZPlayerPrefs.SetInt("TotalCustomer", ZPlayerPrefs.GetInt("TotalCustomer") + CustomerCount);

        MobileButtons.instance.GameOver.SetActive(true);

        isGameOvered = true;

        ADSManager.instance.ShowInter();
    }

    // Update is called once per frame
    void Update()
    {
        CountdownStarting -= Time.deltaTime;
        TotalTimer += Time.deltaTime;

        // Once the timer reaches zero, the display stays at 0. Setting time scale to 0 makes
        // deltaTime 0, so the countdown stops. isGameOvered ensures GameOver runs only once.
        if (CountdownStarting <= 0)
        {
            CountdownStarting = 0;
        }

        MobileButtons.instance.Countdown.text = ((int)CountdownStarting).ToString();

        if (CountdownStarting <= 0)
        {
            MobileButtons.instance.Countdown.text = "0";
            Time.timeScale = 0f;
            if (!isGameOvered)
                GameOver();
        }

        // After a finished load, a 2-second cooldown keeps a new load from starting straight away
        // at the same spot.
        if (isLoadingFinished)
        {
            loadingFinishedTimer += Time.deltaTime;
            if (loadingFinishedTimer > 2f)
            {
                isLoadingFinished = false;
                loadingFinishedTimer = 0f;
            }
        }
        if (startLoading && !isLoadingFinished)
        {
            // The bar fills at one third per second, so a load takes 3 seconds of standing still.
            loadingValue += Time.deltaTime / 3f;
            if (loadingValue <= 1)
            {
                MobileButtons.instance.LoadingBar.GetComponent<RectTransform>().sizeDelta = new Vector2(loadingBarMaxValueX * loadingValue, loadingBarMaxValueY);
            }
            else
            {
                // Pickup: the pedestrian is removed, and the arrow plus a marker move to the
                // drop-off. The meter restarts from the car's current position, so only the ride
                // itself is charged.
                if (GetPedestrianPos() == Pedestrian_Model)
                {
                    Destroy(Pedestrian_Model.gameObject);

                    PlayerCarArrowScript.Target = Pedestrian_Place;
                    GameObject placeModel = Instantiate(PedestrianPlacePrefab, Pedestrian_Place.position, Pedestrian_Place.rotation);

                    lastPosition = PlayerCar.transform.position;
                    Pedestrian_Place_Model = placeModel.transform;
                    isLoadingFinished = true;

                    distanceTravelled = 0f;
                    KM = 0f;
                    revenueCoin = 0f;

                    MobileButtons.instance.Taximeter.SetActive(true);
                }
                else if (GetPedestrianPos() == Pedestrian_Place)
                {
                    // Drop-off: the fare's time and money are banked, and GetTargetAndPlace spawns
                    // the next pedestrian, which becomes the goal again.
                    Destroy(Pedestrian_Place_Model.gameObject);

                    CountdownStarting += CustomerTime;

                    totalKM += KM;
                    totalPay += revenueCoin;

                    StartCoroutine(Displays(CustomerTime, revenueCoin));

                    GetTargetAndPlace();

                    MobileButtons.instance.Taximeter.SetActive(false);

                    CustomerCount++;
                }

                // In both cases loading is closed; startLoading stays false until the car stops
                // near the next goal.
                loadingFinishedTimer = 0f;
                MobileButtons.instance.Loading.SetActive(false);
                loadingValue = 100f;

                startLoading = false;
            }
        }
        // There is nothing to drive toward when both goal transforms are gone.
        if (GetPedestrianPos() == null) return;
        if (Pedestrian_Model != null)
        {
            // Using the pedestrian's own height makes it turn only about the vertical axis toward
            // the car.
            Pedestrian_Model.LookAt(new Vector3(PlayerCar.position.x, Pedestrian_Model.position.y, PlayerCar.position.z));
        }
        float distancePedestrianAndPlayer = Vector3.Distance(GetPedestrianPos().position, PlayerCar.position);

        if (GetPedestrianPos() == Pedestrian_Place)
        {
            // During a ride only, distance is summed frame by frame from the last recorded car
            // position.
            distanceTravelled += Vector3.Distance(PlayerCar.transform.position, lastPosition);
            lastPosition = PlayerCar.transform.position;
            // For example, 402 travelled units give 402 / 2.01 / 100 = 2.00 KM.
            KM = distanceTravelled * OneMeter / OneUnit / 100f;
            MobileButtons.instance.TaximeterKM.GetComponent<Text>().text = "KM: " + KM.ToString("00.00");
            revenueCoin = 61 * KM;
            // The price is 61 per KM, rounded to one decimal, plus the starting price of 10. For
            // example, 0.123 KM gives 7.503, which rounds to 7.5, for a total of 17.50.
            revenueCoin = TaximeterStartingPrice + Mathf.Round(revenueCoin * 10f) / 10f;
            MobileButtons.instance.TaximeterMoney.GetComponent<Text>().text = "Price: " + revenueCoin.ToString("$0.00");
        }

        // Beyond 6 units the waiting pedestrian waves; closer in, it stops waving.
        if (distancePedestrianAndPlayer > 6)
        {
            if (GetPedestrianPos() == Pedestrian_Model)
            {
                if (Pedestrian_Animator.GetBool("isWave") == false)
                    Pedestrian_Animator.SetBool("isWave", true);
            }
        }
        else
        {
            if (GetPedestrianPos() == Pedestrian_Model)
            {
                if (Pedestrian_Animator.GetBool("isWave") == true)
                    Pedestrian_Animator.SetBool("isWave", false);

                // Loading starts only within 3.2 units at a speed under 0.2, and only when the
                // panel is hidden and no cooldown is running. Leaving that range cancels loading
                // and empties the bar.
                if (distancePedestrianAndPlayer < 3.2f && PlayerCar.GetComponent<EVP.VehicleController>().speed < 0.2f)
                {
                    if (MobileButtons.instance.Loading.activeSelf == false && !isLoadingFinished)
                    {
                        MobileButtons.instance.Loading.SetActive(true);
                        loadingValue = 0f;
                        startLoading = true;
                    }
                }
                else
                {
                    MobileButtons.instance.Loading.SetActive(false);
                    loadingValue = 0f;
                    MobileButtons.instance.LoadingBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, loadingBarMaxValueY);
                    startLoading = false;
                }
            }
            else if (GetPedestrianPos() == Pedestrian_Place)
            {
                // The drop-off uses the same stop-and-wait rule, without the animation.
                if (distancePedestrianAndPlayer < 3.2f && PlayerCar.GetComponent<EVP.VehicleController>().speed < 0.2f)
                {
                    if (MobileButtons.instance.Loading.activeSelf == false && !isLoadingFinished)
                    {
                        MobileButtons.instance.Loading.SetActive(true);
                        loadingValue = 0f;
                        startLoading = true;
                    }
                }
                else
                {
                    MobileButtons.instance.Loading.SetActive(false);
                    loadingValue = 0f;
                    MobileButtons.instance.LoadingBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, loadingBarMaxValueY);
                    startLoading = false;
                }
            }
        }
    }

    IEnumerator Displays(int second, float revenue)
    {
        // The added time shows at once and the cash 0.8 seconds later. Stored cash gains only the
        // whole part of the fare, so a fare of 17.5 adds 17.
        DisplayAddSecond(second);
        yield return new WaitForSeconds(0.8f);
        ZPlayerPrefs.SetInt("Cash", ZPlayerPrefs.GetInt("Cash") + (int)revenue);
        DisplayAddCash(revenue);
    }

    void DisplayAddSecond(int second)
    {
        MobileButtons.instance.AddSecondText.GetComponent<Text>().text = "+" + second.ToString() + " S";
        MobileButtons.instance.AddSecondText.SetActive(true);
        StartCoroutine(Deactive(MobileButtons.instance.AddSecondText, 4f));
    }

    void DisplayAddCash(float cash)
    {
        MobileButtons.instance.AddCashText.GetComponent<Text>().text = "+" + cash.ToString("$0.00");
        MobileButtons.instance.AddCashText.SetActive(true);
        StartCoroutine(Deactive(MobileButtons.instance.AddCashText, 4f));
    }

    IEnumerator Deactive(GameObject g, float time)
    {
        // WaitForSeconds runs on scaled time, so popups stay visible while time scale is 0.
        yield return new WaitForSeconds(time);
        g.SetActive(false);
    }

    /*
     * Pedestrian_Model == null but it is dest , return pos of place.
     * if both are null return null.
     */
    Transform GetPedestrianPos()
    {
        // Unity reports destroyed objects as null, so from the frame after the pedestrian is
        // destroyed, this falls through to the drop-off.
        if (Pedestrian_Model != null)
            return Pedestrian_Model;
        if (Pedestrian_Place != null)
            return Pedestrian_Place;
        return null;
    }

    /// <summary>
    /// Resets the meter and picks a random pickup at least optimizeDistance from the car. It then
    /// picks a random drop-off at least that far from the pickup, spawns a random model there and
    /// aims the arrow at it. At least one point must pass each distance filter.
    /// </summary>
    void GetTargetAndPlace()
    {
        distanceTravelled = 0f;
        KM = 0f;
        revenueCoin = 0f;
        List<Transform> farPoss = new List<Transform>();
        for (int i = 0; i < Poss.Count; i++)
        {
            if (Vector3.Distance(PlayerCar.position, Poss[i].position) >= optimizeDistance)
            {
                farPoss.Add(Poss[i]);
            }
        }
        Pedestrian_Target = farPoss[rndm.Next(farPoss.Count)];
        farPoss.Clear();
        for (int i = 0; i < Poss.Count; i++)
        {
            if (Vector3.Distance(Pedestrian_Target.position, Poss[i].position) >= optimizeDistance)
            {
                farPoss.Add(Poss[i]);
            }
        }
        Pedestrian_Place = farPoss[rndm.Next(farPoss.Count)];

        // The spawned model copies the pickup point's rotation.
        GameObject pedestrianModel = Instantiate(PedestrianModels[rndm.Next(PedestrianModels.Count)], Pedestrian_Target.position, Pedestrian_Target.rotation);
        Pedestrian_Model = pedestrianModel.transform;

        Pedestrian_Animator = pedestrianModel.GetComponent<Animator>();

        PlayerCarArrowScript = PlayerCar.GetComponent<EVP.VehicleController>().ArrowScript;
        PlayerCarArrowScript.Target = Pedestrian_Model;
        PlayerCarArrowScript.enabled = true;
    }
}
