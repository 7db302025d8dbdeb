/*
 * Starts the menu, checks that the show command prints the cash text, and opens the stats dialog
 * with one button command.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheMenuStartsAndTakesAButtonCommand()
    {
        Play.Start();
        Play.Run("show");
        Assert.Contains("CashText: $500", Play.Out);

        Play.Run("MainMenuManager ButtonEvents Stats", "wait 0.2");
        Assert.True(Play.Find("Diaglog_Stats").activeSelf);
        Assert.Equal("Total Customer : <color=yellow>0</color>", Play.Text("Stats_TotalCustomerText"));
    }
}
