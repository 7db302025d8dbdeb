/*
 * Drives the main menu through Play, which starts a fresh engine scene and sends button commands,
 * then checks the visible texts, active dialogs, saved prefs and printed output. Each test begins
 * with Play.Start, so prefs and objects from earlier tests do not carry over. Play.Restart keeps
 * the prefs, so tests that count starts or reload settings use it. Network checks read a one-shot
 * local HTTP server whose address reaches the game through the WWW_HOST variable.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstStartOwnsAndSelectsCarZeroWith500Cash()
    {
        Play.Start();
        Assert.Equal("$500", Play.Text("CashText"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("PurchasedCar0"));
        Play.Menu("Garage");
        Assert.Equal("Selected", Play.Text("PurchaseButtonText"));
    }

    [Fact]
    public void RatingShowsOnTheThirdStartOnly()
    {
        Play.Start();
        Play.Restart();
        // The second start still shows no rating dialog, so the dialog first appears on the third
        // start.
        Assert.False(Play.Active("Diglog_Rating"));
        Play.Restart();
        Assert.True(Play.Active("Diglog_Rating"));
        Play.Menu("Rating_Close");
        Assert.False(Play.Active("Diglog_Rating"));
        // After the dialog is closed, the saved count reads 20.
        Assert.Equal(20, PlayerPrefs.GetInt("GameCount"));

        // Setting the count back to 2 makes the next restart the third start again, so the Rate
        // button can be tested.
        PlayerPrefs.SetInt("GameCount", 2);
        Play.Restart();
        Play.Menu("Rating_Rate");
        Assert.False(Play.Active("Diglog_Rating"));
        Assert.Contains("OpenURL: market://details?id=com.example.taxisim", Play.Out);
        // After Rate, the following start shows no dialog.
        Play.Restart();
        Assert.False(Play.Active("Diglog_Rating"));
    }

    [Theory]
    [InlineData("<div itemprop=\"softwareVersion\">1.2</div>", true)]
    [InlineData("<div itemprop=\"softwareVersion\">1.0</div>", false)]
    [InlineData("<div>no version here</div>", false)]
    public void VersionCheckReadsTheStorePage(string page, bool shown)
    {
        // Binding port 0 lets the system pick a free port; the listener is stopped so HttpListener
        // can take that port.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string host = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add(host);
        server.Start();
        // The server answers one request with the given page, then closes the response.
        Task.Run(async () =>
        {
            HttpListenerContext c = await server.GetContextAsync();
            byte[] body = Encoding.UTF8.GetBytes(page);
            c.Response.OutputStream.Write(body);
            c.Response.Close();
        });

        Play.Start("Garage", host);
        // The short wait lets the store request finish before the dialog is checked.
        Play.Run("wait 0.1");
        Assert.Equal(shown, Play.Active("VersionDiaglog"));
        // "sorun war" is printed only for the page that has no itemprop marker, the third case.
        Assert.Equal(!page.Contains("itemprop"), Play.Out.Contains("sorun war"));
        if (shown)
        {
            Play.Menu("VersionDiaglog_Update");
            Assert.False(Play.Active("VersionDiaglog"));
            Assert.Contains("OpenURL: market://details?id=com.example.taxisim", Play.Out);
        }
    }

    [Fact]
    public void SettingsToggleSoundAndStepTheGraphicLevel()
    {
        Play.Start();
        Play.Menu("Settings");
        Assert.True(Play.Active("Diaglog_Settings"));
        Assert.Equal("On", Play.Text("Settings_SoundsButtonText"));
        Assert.Equal("Medium", Play.Text("Settings_GraphicButtonText"));

        Play.Menu("Settings_SoundButton");
        Assert.Equal("Off", Play.Text("Settings_SoundsButtonText"));
        Assert.Equal(0, AudioListener.volume);

        // Each click steps the level in the order Medium, High (0), Low (2), Medium (1), so three
        // clicks end on the starting level.
        foreach (var (label, level) in new[] { ("High", 0), ("Low", 2), ("Medium", 1) })
        {
            Play.Menu("Settings_GraphicButton");
            Assert.Equal(label, Play.Text("Settings_GraphicButtonText"));
            Assert.Equal(level, QualitySettings.GetQualityLevel());
        }
        Play.Menu("Settings_SaveClose");
        Assert.False(Play.Active("Diaglog_Settings"));

        // Resetting the volume by hand shows that the restart reapplies the saved Off setting
        // rather than keeping the current volume.
        AudioListener.volume = 1;
        Play.Restart();
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void StatsShowTheSavedTotals()
    {
        Play.Start();
        ZPlayerPrefs.SetInt("TotalCustomer", 7);
        ZPlayerPrefs.SetFloat("TotalDrivingDis", 12.5f);
        ZPlayerPrefs.SetInt("TotalPlayTime", 3725);
        Play.Menu("Stats");
        Assert.Equal("Total Customer : <color=yellow>7</color>", Play.Text("Stats_TotalCustomerText"));
        // 12.5 is shown with four integer digits and two decimals: 0012.50.
        Assert.Equal("Total Driving Distance : <color=yellow>0012.50 KM</color>", Play.Text("Stats_TotalDrivingDistanceText"));
        // 3725 seconds is 1 hour, 2 minutes and 5 seconds, so the text is 01:02:05.
        Assert.Equal("Total Play Time : <color=yellow>01:02:05</color>", Play.Text("Stats_TotalPlayTimeText"));
        Play.Menu("Stats_Okey");
        Assert.False(Play.Active("Diaglog_Stats"));
    }

    [Fact]
    public void GarageStepsThroughTheCarsBuysSelectsAndPaints()
    {
        Play.Start();
        Play.Menu("Garage", "Garage_Left");
        Assert.Equal("250 HP", Play.Text("Features_PowerText"));
        // Left moves off car 0, and the two Right clicks step back through car 0 to car 1, whose
        // keys the later checks read.
        Play.Menu("Garage_Right", "Garage_Right");
        Assert.Equal("1300 KG", Play.Text("Features_WeightText"));
        Assert.Equal("180 km/h", Play.Text("Features_MaxSpeedText"));
        Assert.Equal("Purchase <color=#FFBF03>$1500</color>", Play.Text("PurchaseButtonText"));
        Assert.False(Play.Active("ColorPalet"));

        // Car 1 is not owned yet, so choosing a colour saves nothing for it.
        Play.Run("MainMenuManager Garage_ColorClick Red");
        Assert.Equal("", ZPlayerPrefs.GetString("Color_Car1"));

        Play.Menu("Garage_Purchase");
        Assert.True(Play.Active("Diaglog_Garage_Purchase"));
        // The FR object stays hidden while the purchase flow is open and returns once the
        // not-enough-cash dialog is closed.
        Assert.False(Play.Find("CarModel1/FR").activeSelf);
        Play.Menu("Garage_PurchaseDiaglog_Yes");
        Assert.True(Play.Active("Diaglog_Garage_NotEnoughCash"));
        // A $500 balance is below the $1500 price, so the cash stays unchanged.
        Assert.Equal(500, GameSettingsInstance.GetCash());
        Play.Menu("Garage_NonPurchasedDiaglog_Okey");
        Assert.True(Play.Find("CarModel1/FR").activeSelf);

        ZPlayerPrefs.SetInt("Cash", 2000);
        Play.Menu("Garage_Purchase", "Garage_PurchaseDiaglog_Yes");
        Assert.True(Play.Active("Diaglog_Garage_Purchased"));
        // 2000 minus the 1500 price leaves $500.
        Assert.Equal("$500", Play.Text("CashText"));
        Assert.Equal("Select", Play.Text("PurchaseButtonText"));
        Play.Menu("Garage_PurchasedDiaglog_Okey", "Garage_Purchase");
        Assert.Equal("Selected", Play.Text("PurchaseButtonText"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("SelectedCar"));

        // Once car 1 is owned, the colour is saved and applied to its body material.
        Play.Run("MainMenuManager Garage_ColorClick Red");
        Assert.Equal("Red", ZPlayerPrefs.GetString("Color_Car1"));
        Color32 red = Play.Get<MeshRenderer>("CarModel1/Body").material.GetColor("_Color");
        Assert.Equal((255, 0, 0), (red.r, red.g, red.b));
        Play.Menu("Garage_Back");
        Assert.False(Play.Active("GarageModel"));
    }

    [Fact]
    public void WatchingAVideoPays200AndHidesTheButtonForTwoMinutes()
    {
        Play.Start();
        Assert.True(Play.Active("VideoButton"));
        Play.Menu("WatchVideo");
        // The reward adds 200 to the starting 500.
        Assert.Equal("$700", Play.Text("CashText"));
        Assert.False(Play.Active("VideoButton"));

        // The last watch time is moved two minutes back, in the format the game reads, so the next
        // update shows the button again.
        PlayerPrefs.SetString("LastVideoWatchDate", DateTime.Now.AddMinutes(-2).ToString("dd.MM.yyyy HH.mm.ss"));
        Play.Run("wait 0.5");
        Assert.True(Play.Active("VideoButton"));
    }

    [Fact]
    public void RankingReportsBothTotalsAndShowsTheBoards()
    {
        Play.Start();
        ZPlayerPrefs.SetInt("TotalCustomer", 4);
        ZPlayerPrefs.SetInt("TotalPlayTime", 300);
        Play.Menu("RankingButton");
        // The reports arrive in Out because Play.Start routes EngineHost.Print into that list.
        Assert.Contains("Leaderboard LEADERBOARD_ID_TOTAL_CUSTOMER: 4", Play.Out);
        Assert.Contains("Leaderboard LEADERBOARD_ID_TOTAL_PLAY_TIME: 300", Play.Out);
        Assert.False(Play.Active("RepotingScorePanel"));
    }

    [Fact]
    public void ExitAndMultiplayerDialogsOpenAndClose()
    {
        Play.Start();
        Play.Menu("Multiplayer");
        Assert.True(Play.Active("Diaglog_Multiplayer"));
        Play.Menu("Multiplayer_Okey", "Exit");
        Assert.False(Play.Active("Diaglog_Multiplayer"));
        Assert.True(Play.Active("Diaglog_Exit"));
        Play.Menu("ExitDiaglog_No");
        Assert.False(Play.Active("Diaglog_Exit"));
        Play.Menu("ExitDiaglog_Yes");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void CareerLoadsTheGameSceneWithOneSettingsObject()
    {
        Play.Start();
        // After 0.3 seconds the loading screen is up; the extra second lets the game scene replace
        // the menu.
        Play.Run("MainMenuManager ButtonEvents Career", "wait 0.3");
        Assert.True(Play.Active("Loading"));
        Play.Run("wait 1");
        Assert.NotNull(Play.Find("GameManager"));
        Assert.Null(Play.Find("MainMenuManager"));
        // Only one GameSettingsInstance may remain after the scene change.
        Assert.Single(EngineHost.Objects, g => g.name == "GameSettingsInstance");
    }
}
