/*
 * Drives the career game through Play commands and checks loading the chosen car, the first
 * control choice and the countdown, pausing, gears, a full taxi ride with its fare, game over and
 * stats, the camera views, resetting the car and two trigger areas. Career starts the app and
 * reaches the Game scene. Car looks up the Player-tagged object again on each use, so it follows
 * whichever car is current. Move shifts that car by a fixed step and then runs one frame of
 * Program.FrameLength, so trigger areas see it arrive frame by frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Starts the app, saves a control mode and goes from the menu into the Game scene; with a mode
    /// saved, it waits there until the countdown is over.
    /// </summary>
    static void Career(int steerMode = 2)
    {
        Play.Start();
        PlayerPrefs.SetInt("SteerMode", steerMode);
        // A mode of 0 stands for no choice made: 3 s only reaches the Game scene, where the
        // selection panel waits, while any other mode waits 6.5 s to get past the countdown.
        Play.Run("MainMenuManager ButtonEvents Career", steerMode == 0 ? "wait 3" : "wait 6.5");
    }

    static Transform Car => GameObject.FindGameObjectWithTag("Player").transform;

    static void Move(Vector3 step, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Car.position += step;
            EngineHost.Frame(Program.FrameLength);
        }
    }

    [Fact]
    public void TheSelectedCarIsLoadedWithItsTuningAndColour()
    {
        Play.Start();
        ZPlayerPrefs.SetInt("PurchasedCar1", 1);
        ZPlayerPrefs.SetInt("SelectedCar", 1);
        ZPlayerPrefs.SetString("Color_Car1", "Red");
        GameSettingsInstance.instance.ChangeGraphicLevel(GraphicType.Low);
        Play.Run("MainMenuManager ButtonEvents Career", "wait 3");

        // Only the selected car may be active among the vehicles, and it must be the player's car.
        Assert.Equal(new[] { "Taxi1" }, GameManager.instance.Vehicles.Where(v => v.activeSelf).Select(v => v.name));
        Assert.Equal("Taxi1", GameManager.instance.PlayerCar.name);
        var car = Play.Get<EVP.VehicleController>("Taxi1");
        var tuning = GameSettingsInstance.instance.Cars[1];
        // The car's float values are truncated to int before the comparison, so a max speed of
        // 120.9 would still match a tuning of 120.
        Assert.Equal((tuning.MaxSpeed, tuning.MaxDriveForce, tuning.AntiRoll, tuning.TireFriction, tuning.MaxBrakeForce, tuning.Weight),
            ((int)car.maxSpeedForward, (int)car.maxDriveForce, car.antiRoll, car.tireFriction, (int)car.maxBrakeForce, (int)car.GetComponent<Rigidbody>().mass));
        foreach (string part in new[] { "Mesh/Body", "Taxi_Logo" })
            Assert.Equal("RGBA(255, 0, 0, 255)", car.transform.FindChild(part).GetComponent<MeshRenderer>().material.GetColor("_Color").ToString());
        Assert.Same(car.transform.FindChild("Lights/RL_Brake").GetComponent<LensFlare>(), MobileButtons.instance.Car_RL_Brake_Flare);
        Assert.False(car.transform.FindChild("Projector").gameObject.activeSelf);
        Assert.Equal(car, MobileButtons.instance.CurrentVehicle);
    }

    [Fact]
    public void WithoutTheSettingsObjectPedestriansAreOffAndTheCarKeepsItsYellow()
    {
        // Starting the Game scene directly skips the menu, so the settings object is missing and
        // the pedestrian system stays inactive.
        Play.Start("Game");
        Assert.False(Play.Active("PedestrianSystem"));

        Play.Start();
        Play.Run("MainMenuManager ButtonEvents Career", "wait 3");
        Assert.Equal("RGBA(255, 248, 0, 255)", Car.FindChild("Mesh/Body").GetComponent<MeshRenderer>().material.GetColor("_Color").ToString());
    }

    [Fact]
    public void FirstControlChoiceRunsTheCountdownOnRealTime()
    {
        Career(0);
        Assert.True(Play.Active("FirstSelectSteerPanel"));
        Assert.Equal(0, Time.timeScale);
        Play.Run("key Escape");
        Assert.False(Play.Active("PausePanel"));

        Play.Run("GameManager SelectControl button");
        Assert.True(Play.Active("FirstDiaglog"));
        Play.Run("GameManager ButtonEvents FirstDiaglog_okay");
        foreach (string count in new[] { "3", "2", "1" })
        {
            Assert.Equal(count, Play.Text("CountdownText"));
            Assert.Equal(0, Time.timeScale);
            // Each step waits 1.05 s while the time scale is 0, so the countdown must advance on
            // real time, taking 3.15 s for all three steps.
            Play.Run("wait 1.05");
        }
        Assert.Equal("Go!", Play.Text("CountdownText"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Play.Active("Control_Left") && Play.Active("Control_Right"));
        Assert.False(Play.Active("Control_SteeringWheel"));
    }

    [Fact]
    public void PauseStopsTimeAndResumesWithTheNewControls()
    {
        Career(2);
        Play.Run("key Escape");
        Assert.True(Play.Active("PausePanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(AdService.BannerShown);
        Assert.Equal("RGBA(25, 192, 255, 255)", Play.Get<UnityEngine.UI.Image>("Pause_Control2").color.ToString());

        Play.Run("GameManager ButtonEvents PauseSound");
        Assert.Equal("Off", Play.Text("Pause_SoundText"));
        Assert.Equal(0, AudioListener.volume);
        // Choosing tilt while paused highlights Pause_Control3, and Control_Left shows at once
        // even though the pause panel is still open.
        Play.Run("GameManager SelectControl tilt");
        Assert.Equal("RGBA(25, 192, 255, 255)", Play.Get<UnityEngine.UI.Image>("Pause_Control3").color.ToString());
        Assert.True(Play.Active("Control_Left"));

        Play.Run("GameManager Pause");
        Assert.False(Play.Active("PausePanel"));
        Assert.False(AdService.BannerShown);
        Assert.Equal(1, Time.timeScale);
        // After resuming in tilt mode, neither the side buttons nor the wheel show, and the
        // handbrake's x is compared exactly with -508.43.
        Assert.False(Play.Active("Control_Left") || Play.Active("Control_SteeringWheel"));
        Assert.Equal(-508.43f, Play.Find("Control_Handbrake").transform.localPosition.x);
    }

    [Fact]
    public void PauseDuringTheCountdownKeepsTheWorldFrozenUntilGo()
    {
        Career(0);
        Play.Run("GameManager SelectControl button", "GameManager ButtonEvents FirstDiaglog_okay", "key Escape", "key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Active("Controls"));

        // A third Escape and 4 s bring the countdown only to "1", with time still at 0 and the
        // controls hidden; after a fourth Escape, Go! shows within 0.1 s and time runs again.
        Play.Run("key Escape", "wait 4");
        Assert.Equal("1", Play.Text("CountdownText"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Active("Controls"));
        Play.Run("key Escape", "wait 0.1");
        Assert.Equal("Go!", Play.Text("CountdownText"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Play.Active("Control_Left"));
    }

    [Fact]
    public void ReverseLightsTheBrakesAndSlidesTheKnob()
    {
        Career();
        // R_D toggles the gear; each toggle is given 0.5 s for the knob to reach Pos_R or Pos_D,
        // and in reverse both rear brake flares must light.
        Play.Run("GameManager ButtonEvents R_D", "wait 0.5");
        Assert.True(MobileButtons.instance.Car_RL_Brake_Flare.enabled && MobileButtons.instance.Car_RR_Brake_Flare.enabled);
        Assert.Equal(Play.Find("Pos_R").transform.position, Play.Find("Knob").transform.position);
        Play.Run("GameManager ButtonEvents R_D", "wait 0.5");
        Assert.False(MobileButtons.instance.Car_RL_Brake_Flare.enabled || MobileButtons.instance.Car_RR_Brake_Flare.enabled);
        Assert.Equal(Play.Find("Pos_D").transform.position, Play.Find("Knob").transform.position);
    }

    [Fact]
    public void ARidePaysItsFareAndTheMenuShowsTheCash()
    {
        Career();
        Transform passenger = Play.Find("Pedestrian(Clone)").transform;
        Assert.True(Vector3.Distance(passenger.position, Car.position) >= 90);
        Assert.True(passenger.GetComponent<Animator>().GetBool("isWave"));
        Vector3 toPassenger = passenger.position - Car.position;
        // The arrow's forward is compared with the unit vector to the passenger; a dot product
        // above 0.999 allows an error of about 2.6 degrees.
        Assert.True(Vector3.Dot(Car.FindChild("Arrow").forward, toPassenger * (1 / toPassenger.magnitude)) > 0.999f);

        Play.Run("goto Pedestrian(Clone)", "wait 1");
        Assert.False(passenger.GetComponent<Animator>().GetBool("isWave"));
        Assert.True(Play.Active("Loading"));
        // Moving the car one unit during pickup must hide the loading indicator and drop its bar
        // width to 0.
        Move(new Vector3(0, 0, 1), 1);
        Assert.False(Play.Active("Loading"));
        Assert.Equal(0, Play.Get<RectTransform>("LoadingBar").sizeDelta.x);

        Move(new Vector3(0, 0, -1), 1);
        // Back on the spot and left still for 3.2 s, the passenger is gone, and a drop-off place
        // appears at least 90 units away, with the taximeter on and the arrow aimed at it.
        Play.Run("wait 3.2");
        Assert.Null(Play.Find("Pedestrian(Clone)"));
        Transform place = Play.Find("PedestrianPlace(Clone)").transform;
        Assert.True(Vector3.Distance(place.position, Car.position) >= 90);
        Assert.True(Play.Active("Taximeter"));
        Assert.Equal(place, Car.FindChild("Arrow").GetComponent<Arrow>().Target);

        // The distance divided by 201 gives the taximeter's KM, measured while the car is still at
        // the pickup spot.
        float km = Vector3.Distance(place.position, Car.position) / 201f;
        Play.Run("wait 2", "goto PedestrianPlace(Clone)");
        Assert.Equal("KM: " + km.ToString("00.00"), Play.Text("TaximeterKM"));
        // The fare is 10 plus 61 per km, rounded to a tenth: km 1.5 gives 61*1.5*10 = 915, so 91.5
        // and a fare of $101.50. Mathf.Round rounds halves to even.
        float fare = 10 + Mathf.Round(61 * km * 10) / 10;
        Assert.Equal("Price: " + fare.ToString("$0.00"), Play.Text("TaximeterMoney"));
        Play.Run("wait 3.1");
        Assert.Equal("+30 S", Play.Text("AddSecondText"));
        Assert.True(PedestrianSystem.instance.CountdownStarting > 160);
        Play.Run("wait 0.8");
        Assert.Equal("+" + fare.ToString("$0.00"), Play.Text("AddCashText"));
        Assert.False(Play.Active("Taximeter"));
        Assert.NotNull(Play.Find("Pedestrian(Clone)"));

        Play.Run("GameManager ButtonEvents MainMenu", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        // The menu cash is 500 plus the fare truncated to whole dollars, so a fare of $101.50
        // gives $601.
        Assert.Equal("$" + (500 + (int)fare), Play.Text("CashText"));
    }

    [Fact]
    public void GameOverSavesTheTotalsOnceAndTheStatsShowThem()
    {
        Career();
        // A countdown of 1 runs out within the 2 s wait, which ends the game with no customers
        // delivered.
        Play.Run("set PedestrianSystem CountdownStarting 1", "wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Active("GameOver"));
        Assert.Equal("Customer : <color=orange>0</color>", Play.Text("GameOver_CustomerText"));
        Assert.Single(Play.Out, l => l == "Ad: interstitial");
        int playTime = ZPlayerPrefs.GetInt("TotalPlayTime");
        Assert.Equal("Time : <color=orange>" + playTime + "</color>", Play.Text("GameOver_Time"));

        Play.Run("GameManager ButtonEvents MainMenu", "wait 0.1", "MainMenuManager ButtonEvents Stats");
        // The expected text adds a single leading 0, so it fits only a play time under 10; for
        // example, 7 gives 00:00:07.
        Assert.Equal("Total Play Time : <color=yellow>00:00:0" + playTime + "</color>", Play.Text("Stats_TotalPlayTimeText"));
    }

    [Fact]
    public void CameraStepsThroughTheViewsAndBackToFollowing()
    {
        Career();
        var camera = Play.Find("MainCamera");
        // The views are listed in press order with their near clip planes; each press must place
        // the camera at CamPos/<view> on the car, with CarCamera off.
        foreach (var (view, near) in new[] { ("Top", 1.5f), ("Left", 0.01f), ("Front", 0.01f) })
        {
            Play.Run("MobileButtons ChangeCamera");
            Assert.Equal(Car.FindChild("CamPos/" + view).position, camera.transform.position);
            Assert.Equal(Car, camera.transform.parent);
            Assert.False(camera.GetComponent<CarCamera>().enabled);
            Assert.Equal(near, camera.GetComponent<Camera>().nearClipPlane);
        }
        // The fourth press unparents the camera and turns CarCamera back on; one frame later the
        // camera must sit at an offset of (0, 3, -6) from the car.
        Play.Run("MobileButtons ChangeCamera");
        Assert.Null(camera.transform.parent);
        Assert.True(camera.GetComponent<CarCamera>().enabled);
        Assert.Equal(1.5f, camera.GetComponent<Camera>().nearClipPlane);
        Move(new Vector3(0, 0, 10), 1);
        Assert.Equal(Car.position + new Vector3(0, 3, -6), camera.transform.position);
    }

    [Fact]
    public void ResetPutsATippedCarUprightOnItsHeading()
    {
        Career();
        // Rolled 180 about forward and then turned 90 about up, the car lies upside down, with up
        // at (0, -1, 0) and heading along +x; the reset must turn it upright, keep that heading
        // and stop it.
        Car.rotation = Quaternion.AngleAxis(90, Vector3.up) * Quaternion.AngleAxis(180, Vector3.forward);
        Play.Run("MobileButtons ResetCar");
        Assert.Equal(new Vector3(0, 1, 0), Car.rotation * Vector3.up);
        Assert.Equal(new Vector3(1, 0, 0), Car.forward);
        Assert.Equal(0, Car.GetComponent<EVP.VehicleController>().speed);
    }

    [Fact]
    public void PetrolAreaFiresOnceTheCarHasSlowedInside()
    {
        Career();
        var petrol = Play.Get<PetrolArea>("PetrolArea");
        // 28 frames of one unit each carry the car 28 units along +z into the area; once the car
        // has stood still for 0.1 s, the flag clears again.
        Move(new Vector3(0, 0, 1), 28);
        Assert.True(petrol.carIn);
        Play.Run("wait 0.1");
        Assert.False(petrol.carIn);
    }

    [Fact]
    public void PlaceOfPedestrianTracksOnlyThePlayerCar()
    {
        Career();
        var place = Play.Get<PlaceOfPedestrian>("PlaceOfPedestrian");
        var box = new GameObject("Box");
        // A box collider placed on the spot must not count as the car; only the player's car
        // driven there sets the flag, and moving it to the petrol area clears the flag.
        box.AddComponent<BoxCollider>();
        box.transform.position = place.transform.position;
        Play.Run("wait 0.1");
        Assert.False(place.carIn);
        Play.Run("goto PlaceOfPedestrian");
        Assert.True(place.carIn);
        Play.Run("goto PetrolArea");
        Assert.False(place.carIn);
    }
}
