/*
 * Checks that GameSettingsInstance, with nothing saved, reads the graphic level as Medium and
 * stores "medium", and that choosing Low sets quality index 2 and stores "low".
 */
using UnityEngine;
using Xunit;

// The engine stand-in is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameSettingsTests
{
    [Fact]
    public void GraphicLevelIsSavedAndReadBack()
    {
        EngineHost.Reset();
        // ZPlayerPrefs needs its key before any value is written, so this must run before the
        // settings object is created.
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");
        var settings = new GameObject("GameSettingsInstance").AddComponent<GameSettingsInstance>();

        Assert.Equal(GraphicType.Medium, settings.GetGraphicLevel());
        Assert.Equal("medium", ZPlayerPrefs.GetString("Graphic"));

        settings.ChangeGraphicLevel(GraphicType.Low);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal("low", ZPlayerPrefs.GetString("Graphic"));
        Assert.Equal(GraphicType.Low, settings.GetGraphicLevel());
    }
}
