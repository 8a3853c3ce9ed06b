using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests
{
    [Fact]
    public void introSwapsToARisingTitleWithSoundThenLoadsMenu()
    {
        // The intro is checked at fixed moments: at 2.1 s the logo is gone and the title's sound
        // plays, at 3.6 s the title is partway up, at 5.6 s it has reached y = 2 (to 3 decimals),
        // and by 6.1 s the menu has loaded.
        load("Intro");
        Engine.run(2.1f);
        Transform title = find("Title");
        Assert.Null(GameObject.Find("Logo"));
        Assert.True(title.GetComponent<AudioSource>().isPlaying);
        Engine.run(1.5f);
        Assert.InRange(title.position.y, 0.1f, 1.9f);
        Engine.run(2.0f);
        Assert.Equal(2.0f, title.position.y, 3);
        Engine.run(0.5f);
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void menuSetsTheVolumesTogglesItsPanelsStartsRoundsAndQuits()
    {
        load("Menu");
        Engine.frame();
        MenuButtons menu = Object.FindObjectsOfType<MenuButtons>()[0];
        Assert.False(menu.settingsToggleObject.activeSelf);
        // The volumes are set while the settings panel is hidden; opening it should show them on
        // the sliders, with -79.999 read back as exactly -80.
        menu.setEffectVolume(-20.0f);
        menu.setMusicVolume(-79.999f);
        menu.toggleSettings();
        Assert.True(menu.settingsToggleObject.activeSelf);
        Assert.Equal(-20.0f, menu.effectSlider.value);
        Assert.Equal(-80.0f, menu.musicSlider.value);
        menu.toggleCredits();
        Assert.True(menu.creditsToggleObject.activeSelf);
        menu.toggleCredits();
        Assert.False(menu.creditsToggleObject.activeSelf);

        // LoadScene only takes effect at the end of a frame, so one frame must run before
        // sceneName changes.
        menu.startSinglePlayer();
        Engine.frame();
        Assert.Equal("Game", Engine.sceneName);
        Assert.Null(GameObject.Find("Player2"));
        // Reloading the menu gives a new MenuButtons, so it is looked up again rather than reused.
        load("Menu");
        Object.FindObjectsOfType<MenuButtons>()[0].startMultiPlayer();
        Engine.frame();
        Assert.NotNull(GameObject.Find("Player1"));
        Assert.NotNull(GameObject.Find("Player2"));

        load("Menu");
        Object.FindObjectsOfType<MenuButtons>()[0].quit();
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void waterWaitsRisesALevelAtATimeAndFallsStraight()
    {
        GameHandler handler = game();
        // A dino on the hill top keeps the round from being lost while the water cycles.
        Boid.getAll()[0].transform.position = new Vector3(5.0f, 3.0f, 5.0f);
        // A rest is the water standing still for 3 s; every wait is 4 s or more.
        List<float> rests = new List<float>();
        // Capped at 5000 frames (100 s), and it stops once four rests are found.
        for (int i = 0, still = 0; i < 5000 && rests.Count < 4; i++)
        {
            float before = handler.waterObject.position.y;
            Engine.frame();
            // still counts unchanged frames in a row. At exactly 150 (3 s at 0.02 s a frame) the
            // level is recorded once; later still frames push the count past 150, and any movement
            // resets it to 0.
            still = handler.waterObject.position.y == before ? still + 1 : 0;
            if (still == 150)
                rests.Add(before);
        }
        // After 4.5 the water goes straight back to -1.0 with no rest at 2.5 on the way down.
        Assert.Equal(new[] { -1.0f, 2.5f, 4.5f, -1.0f }, rests);
    }

    [Fact]
    public void eggsAppearAsTheWaterFallsAreLostToFloodsOrHatchedOnceGathered()
    {
        GameHandler handler = game();
        // A dino on the hill top keeps the round from being lost while the water cycles.
        Boid.getAll()[0].transform.position = new Vector3(5.0f, 3.0f, 5.0f);
        // Waits for the top level, then for the first frame of the fall, when the two eggs should
        // be out.
        until(() => handler.waterObject.position.y == 4.5f);
        until(() => handler.waterObject.position.y < 4.5f);
        GameObject[] eggs = GameObject.FindGameObjectsWithTag("Egg");
        Assert.Equal(2, eggs.Length);

        until(() => handler.waterObject.position.y == -1.0f);
        EggHatchery hatchery = Object.FindObjectsOfType<EggHatchery>()[0];
        // Moving Player1 onto the first egg for one frame gathers it.
        find("Player1").position = eggs[0].transform.position;
        Engine.frame();
        // A destroyed egg is still a live reference, so Assert.Null would fail; the overloaded ==
        // treats destroyed objects as null.
        Assert.True(eggs[0] == null);
        Assert.Equal(1, hatchery.count());
        // The egg that was not gathered should be lost once the water reaches 2.5, with 0.1 s
        // allowed for that to happen.
        until(() => handler.waterObject.position.y == 2.5f);
        Engine.run(0.1f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Egg"));

        Engine.run(hatchery.hatchTime);
        Assert.Equal(0, hatchery.count());
        // The hatched dino is the last one in Boid.getAll() and should appear at the hatchery.
        near(hatchery.transform.position, Boid.getAll().Last().transform.position);

        // Setting gameTime to zero ends the round on the next frame, and the end screen then shows
        // the egg counts.
        handler.gameTime = 0.0f;
        Engine.frame();
        Assert.Equal("1", handler.gameEndEggGatherCountText.text);
        Assert.Equal("1", handler.gameEndEggLostCountText.text);
        Assert.Equal("1", handler.gameEndEggHatchCountText.text);
    }

    [Fact]
    public void drownedDinosGoAndDrownedPlayersRespawnAtTheirPoints()
    {
        GameHandler handler = game(2);
        Engine.frame();
        // The dino and both players are put at y = -5, under the water's lowest level.
        Boid.getAll()[0].transform.position = new Vector3(-18.0f, -5.0f, 0.0f);
        find("Player1").position = new Vector3(-22.0f, -5.0f, 0.0f);
        Transform player2 = find("Player2");
        player2.position = new Vector3(-22.0f, -5.0f, -4.0f);
        Engine.run(0.1f);
        Assert.Equal(5, Boid.getAll().Count);
        Assert.False(player2.gameObject.activeSelf);
        // Three splashes, one for the dino and one for each player. They are counted through their
        // Transforms because each object has exactly one, and Instantiate names the copies
        // "Splash(Clone)".
        Assert.Equal(3, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Splash(Clone)"));

        Engine.run(handler.playerRespawnTime);
        // Each player has its own respawn point, two units either side of z = 0.
        near(new Vector3(5.0f, 3.0f, -2.0f), find("Player1").position);
        near(new Vector3(5.0f, 3.0f, 2.0f), player2.position);
        handler.gameTime = 0.0f;
        Engine.frame();
        Assert.Equal("1", handler.gameEndDinoLostCountText.text);
    }

    [Fact]
    public void whenTimeIsUpTheEndScreenCountsDownToMenu()
    {
        GameHandler handler = game();
        handler.gameTime = 3.0f;
        Engine.frame();
        // One of the six dinos is removed, so the end screen should show 5 survived and 1 lost.
        Object.Destroy(Boid.getAll()[0].gameObject);
        Engine.run(3.0f);
        Assert.True(handler.gameEndEnable.activeSelf);
        string[] counts = { "5", "0", "0", "0", "1" };
        Text[] texts = { handler.gameEndDinoSurviveCountText, handler.gameEndEggGatherCountText, handler.gameEndEggLostCountText, handler.gameEndEggHatchCountText, handler.gameEndDinoLostCountText };
        Assert.Equal(counts, texts.Select(t => t.text));
        // The menu counter starts at 10 and drops by one a second (6 after 4 s); 6.1 s more
        // reaches the menu.
        Assert.Equal("10", handler.menuReturnCounterTextWin.text);
        Engine.run(4.0f);
        Assert.Equal("6", handler.menuReturnCounterTextWin.text);
        Engine.run(6.1f);
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void withNoDinosAndNoEggHatchingTheRoundIsLost()
    {
        GameHandler handler = game();
        handler.gameTime = 12.0f;
        Engine.frame();
        Object.Instantiate(handler.eggPrefab, find("Player1").position, Quaternion.identity);
        foreach (Boid boid in Boid.getAll())
            Object.Destroy(boid.gameObject);
        // While the egg is in play, removing every dino does not lose the round within a second.
        Engine.run(1.0f);
        Assert.False(handler.gameLoseEnable.activeSelf);

        Engine.run(Object.FindObjectsOfType<EggHatchery>()[0].hatchTime);
        // After the hatch, the only dino left is the one the egg gave.
        Object.Destroy(Boid.getAll()[0].gameObject);
        Engine.run(1.0f);
        Assert.True(handler.gameLoseEnable.activeSelf);
        Engine.run(2.0f);
        // Time is up by now, but a lost round shows no end screen.
        Assert.False(handler.gameEndEnable.activeSelf);
        // The lose screen's counter reads 2 two seconds after the loss, and the menu loads 2.1 s
        // after that.
        Assert.Equal("2", handler.menuReturnCounterTextLose.text);
        Engine.run(2.1f);
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void hudShowsTheTimeLeftAndTheDinoCount()
    {
        GameHandler handler = game();
        handler.gameTime = 125.0f;
        Engine.frame();
        // 125 s is shown as minutes and zero-padded seconds.
        Assert.Equal("2:05", handler.gameTimeText.text);
        Object.Destroy(Boid.getAll()[0].gameObject);
        Engine.run(5.0f);
        Assert.Equal("2:00", handler.gameTimeText.text);
        Assert.Equal("5", handler.dinoCountText.text);
    }

    [Fact]
    public void playerWalksClimbsStaysOnTheGroundShoutsOnceAndEscapes()
    {
        game();
        Player player = Player.getAll().Last(p => p.playerNum == 1);
        // Walking +x climbs onto the raised ground at y = 1.5 and turns the player to face +x.
        hold(2.5f, "p1_horizontal=1");
        near(new Vector3(-9.5f, 1.5f, 0.0f), player.transform.position);
        Vector3 facing = player.rotTransform.rotation * new Vector3(0.0f, 0.0f, 1.0f);
        Assert.True(facing.x > 0.99f);
        // Three seconds of input is more than enough to reach z = -10, so ending exactly there
        // shows the player is held at that edge.
        hold(3.0f, "p1_vertical=-1");
        Assert.Equal(-10.0f, player.transform.position.z, 3);

        hold(0.5f, "p1_action");
        Assert.Equal(1.0f, player.shoutAnimator.parameters["Wave"]);
        Assert.Single(player.shoutSounds, s => s.isPlaying);
        // hold releases everything afterwards, so this is a new press; Input treats a button as
        // down only on the first frame it is held.
        hold(0.6f, "p1_action");
        Assert.Equal(2.0f, player.shoutAnimator.parameters["Wave"]);
        Assert.DoesNotContain(player.shoutSounds, s => s.isPlaying);

        // One frame is enough, since a key is down on its first held frame; GetKeyDown looks the
        // key up by its enum name, "Escape".
        hold(0.02f, "Escape");
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void aShoutSendsNearDinosRunningAndTheirNeighboursAlong()
    {
        game();
        Boid[] boids = Boid.getAll().ToArray();
        hold(0.5f, "p1_action");
        // The dinos are copied into an array first so their order stays fixed. The two nearest
        // should run, the third only move, and the other three stay idle.
        Assert.Equal(new[] { BoidState.Running, BoidState.Running, BoidState.Moving, BoidState.Idle, BoidState.Idle, BoidState.Idle }, boids.Select(b => b.state));
        Assert.True(boids[0].transform.position.x > -18.0f);
        Engine.run(4.0f);
        Assert.All(boids, b => Assert.Equal(BoidState.Idle, b.state));
        Assert.True(boids[0].transform.position.x > 0.0f);
    }

    [Fact]
    public void cameraOverviewsWhileHeldAndItsPivotFollowsPlayerOne()
    {
        game();
        Transform camera = find("Camera");
        Transform pivot = find("Pivot");
        hold(5.0f, "OverviewCamera");
        near(find("HoldView").position, camera.position);
        find("Player1").position = new Vector3(5.0f, 3.0f, 0.0f);
        Engine.run(5.0f);
        near(find("DefaultView").position, camera.position);
        near(new Vector3(5.0f, 3.0f, 0.0f), pivot.position);

        GameObject parent = new GameObject("Parent");
        // Setting parent keeps the pivot's world pose, so only its local values change under the
        // parent rotated toward +x.
        parent.transform.rotation = Quaternion.LookRotation(new Vector3(1.0f, 0.0f, 0.0f), Vector3.up);
        pivot.parent = parent.transform;
        pivot.GetComponent<DampToTransform>().setLocalSpace = true;
        find("Player1").position = new Vector3(-5.0f, 1.5f, 0.0f);
        Engine.run(5.0f);
        near(new Vector3(-5.0f, 1.5f, 0.0f), pivot.position);

        // With position following switched off, the pivot should stay where it is and only turn to
        // the player's rotation, toward +x.
        pivot.GetComponent<DampToTransform>().position = false;
        find("Player1").rotation = parent.transform.rotation;
        find("Player1").position = new Vector3(5.0f, 3.0f, 0.0f);
        Engine.run(5.0f);
        near(new Vector3(-5.0f, 1.5f, 0.0f), pivot.position);
        near(new Vector3(1.0f, 0.0f, 0.0f), pivot.rotation * new Vector3(0.0f, 0.0f, 1.0f));
    }

    [Fact]
    public void keepUniqueNameAndInactiveOnStart()
    {
        load("Menu");
        Engine.frame();
        // A second "Music" with KeepUniqueName is added to the menu; after 0.1 s only one such
        // object should remain.
        new GameObject("Music").AddComponent<KeepUniqueName>();
        Engine.run(0.1f);
        Assert.Single(Object.FindObjectsOfType<KeepUniqueName>());
        Assert.NotNull(GameObject.Find("Music"));

        game();
        // EditorMarker is still there right after load and should be gone after the first frame.
        Assert.NotNull(GameObject.Find("EditorMarker"));
        Engine.frame();
        Assert.Null(GameObject.Find("EditorMarker"));
    }

    [Fact]
    public void levelPreviewDrawsACubeALevelOnlyWhenOn()
    {
        GameHandler handler = game();
        // drawGizmos returns the drawn lines, one cube per level here; with the preview off
        // nothing at all is drawn.
        Assert.Equal(3, Engine.drawGizmos().Count(line => line.StartsWith("cube")));
        handler.previewLevels = false;
        Assert.Empty(Engine.drawGizmos());
    }

    [Fact]
    public void dampTakesTwoHalfStepsToOneFullStep()
    {
        Vector3 full = Tools.damp(Vector3.zero, new Vector3(10.0f, 0.0f, 0.0f), 0.95f, 0.04f);
        Vector3 half = Tools.damp(Vector3.zero, new Vector3(10.0f, 0.0f, 0.0f), 0.95f, 0.02f);
        // Two 0.02 s steps should land where one 0.04 s step does (to 4 decimals), so the
        // smoothing does not depend on frame length.
        Assert.Equal(full.x, Tools.damp(half, new Vector3(10.0f, 0.0f, 0.0f), 0.95f, 0.02f).x, 4);
        Assert.InRange(half.x, 0.5f, 0.6f);
    }
}
