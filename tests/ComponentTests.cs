/*
 * Checks single game components through the Play driver: the settings object surviving scene loads
 * and turning a saved graphic name into a quality level, particles rising, a point tracking a car,
 * NavMesh help labels, and mesh combining. Each test starts a scene, drives frames or fields with
 * Play.Run commands, and then reads back positions, text, flags or the hierarchy.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void OneSettingsObjectLivesThroughSceneLoadsAndAppliesTheSavedLevel()
    {
        Play.Start();
        GameSettingsInstance first = GameSettingsInstance.instance;
        // Goes to the career scene and back to the menu: the instance must be the same one, and no
        // second GameSettingsInstance may appear.
        Play.Run("MainMenuManager ButtonEvents Career", "wait 3", "GameManager ButtonEvents MainMenu", "wait 0.1");
        Assert.Same(first, Play.Get<GameSettingsInstance>("GameSettingsInstance"));
        Assert.Single(EngineHost.Objects, g => g.name == "GameSettingsInstance");

        // Each saved name is paired with the quality index expected after a restart; "ultra" is
        // not one of the three names and expects index 1, the same as "medium".
        foreach (var (saved, level) in new[] { ("low", 2), ("high", 0), ("medium", 1), ("ultra", 1) })
        {
            ZPlayerPrefs.SetString("Graphic", saved);
            Play.Restart();
            Assert.Equal(level, QualitySettings.GetQualityLevel());
        }

        Play.Run("GameSettingsInstance PlayButtonSound");
        Assert.Equal(1, Play.Get<AudioSource>("GameSettingsInstance").plays);
    }

    [Fact]
    public void ParticlesRiseAndWrapPast500()
    {
        Play.Start();
        float y = Play.Find("Particle0").transform.localPosition.y;
        Play.Run("wait 1");
        // One second of rise adds 100 to the local y, compared to two decimals.
        Assert.Equal(y + 100, Play.Find("Particle0").transform.localPosition.y, 2);
        Play.Run("wait 2.2");
        float wrapped = Play.Find("Particle2").transform.localPosition.y;
        // After 3.2 s in all, Particle2 must lie between -550 and -500, which the test takes as
        // having wrapped past 500.
        Assert.True(wrapped > -550 && wrapped < -500);
    }

    [Fact]
    public void PointFollowsItsTargetWhileReady()
    {
        Play.Start("Game");
        Transform car = Play.Find("Taxi0").transform;
        car.position = new Vector3(5, 0, 7);
        Play.Run("wait 0.02");
        // The point sits 3 above the car; Assert.Equal goes through Vector3.Equals, which accepts
        // a gap under 1e-5.
        Assert.Equal(new Vector3(5, 3, 7), Play.Find("Point").transform.position);
        Play.Run("set Point isReady false");
        car.position = new Vector3(9, 0, 9);
        Play.Run("wait 0.1");
        Assert.Equal(new Vector3(5, 3, 7), Play.Find("Point").transform.position);
    }

    [Fact]
    public void NavMeshLabelsAreDrawnOnEveryFrame()
    {
        Play.Start("Game");
        Play.Run("wait 0.1", "show");
        Assert.Equal(new[] { "GUI: Basic Animator Controller, with NavMesh", "GUI: Press Left mouse button to select a destination" },
            Play.Out.Where(l => l.StartsWith("GUI")));
    }

    [Fact]
    public void MeshCombineMergesThePiecesAndHidesTheOldOnes()
    {
        Play.Start("Game");
        Material first = Play.Get<MeshRenderer>("Piece0").material;
        Play.Run("set MeshCombine isStart true", "wait 0.1");
        Mesh mesh = Play.Get<MeshFilter>("CombinedMesh").sharedMesh;
        // Three pieces of three vertices each, in world positions; each piece's triangle indices
        // are shifted by the vertices that come before it, so the second piece starts at 3 and the
        // third at 6.
        Assert.Equal("vertices [(60.00, 0.00, 60.00), (61.00, 0.00, 60.00), (60.00, 1.00, 60.00), (62.00, 0.00, 60.00), (63.00, 0.00, 60.00), "
            + "(62.00, 1.00, 60.00), (64.00, 0.00, 60.00), (65.00, 0.00, 60.00), (64.00, 1.00, 60.00)], triangles [0, 1, 2, 3, 4, 5, 6, 7, 8]", mesh.ToString());
        Assert.Same(first, Play.Get<MeshRenderer>("CombinedMesh").material);
        Assert.Equal("MeshCombine", Play.Find("CombinedMesh").transform.parent.name);
        Assert.False(Play.Find("OldMeshs").activeSelf);
        Assert.Equal(3, Play.Find("OldMeshs").transform.childCount);
        Assert.False(Play.Get<MeshCombine>("MeshCombine").isStart);

        Play.Run("set MeshCombine ForColliders true", "wait 0.1");
        Assert.All(Play.Find("OldMeshs").transform.Cast<Transform>(), t => Assert.False(t.GetComponent<MeshRenderer>().enabled));
        Assert.False(Play.Get<MeshCombine>("MeshCombine").ForColliders);
    }
}
