/*
 * Registers three scene builders with Engine under the names Intro, Menu and Game, and
 * Engine.loadScene clears the old scene before calling one of them. Each builder makes plain
 * objects through make, adds components and wires them up by setting their fields straight after
 * AddComponent. That order works because Engine sends no Awake or OnEnable while a builder runs,
 * only once every object exists. Objects passed to Engine.prefab leave the scene and serve only as
 * originals for Instantiate.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The editor's part: the scenes Intro, Menu and Game, built from the project's classes, with blank
/// placeholders (empty objects, silent sounds, animators) where Unity holds art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before Engine.loadScene, which indexes its builder dictionary by name and so throws
    /// for a name never added; adding a name twice keeps the later builder.
    /// </summary>
    public static void register()
    {
        Engine.addScene("Intro", intro);
        Engine.addScene("Menu", menu);
        Engine.addScene("Game", game);
    }

    static GameObject make(string name, float x = 0.0f, float y = 0.0f, float z = 0.0f, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    static Text text(string name, GameObject parent, string value = "")
    {
        Text text = make(name, 0.0f, 0.0f, 0.0f, parent).AddComponent<Text>();
        text.text = value;
        return text;
    }

    /// <summary>
    /// Program.show looks panels up by this tag and prints each one it finds, so every screen
    /// region made here shows in its output by name.
    /// </summary>
    static GameObject panel(string name)
    {
        GameObject panel = make(name);
        panel.tag = "Panel";
        return panel;
    }

    static AudioSource sound(GameObject owner, float length)
    {
        AudioSource sound = owner.AddComponent<AudioSource>();
        sound.clipLength = length;
        return sound;
    }

    static void intro()
    {
        GameObject logo = text("Logo", null, "Logo").gameObject;
        GameObject title = text("Title", null, "Title").gameObject;
        // Title starts inactive, so loadScene gives its PlaySoundOnEnable and RaiseSlowly no Awake
        // or OnEnable until the title is activated.
        title.SetActive(false);
        title.AddComponent<PlaySoundOnEnable>().randSounds = new[] { sound(title, 2.0f) };
        RaiseSlowly raise = title.AddComponent<RaiseSlowly>();
        raise.goalOffset = 2.0f;
        raise.raiseTime = 3.0f;
        raise.raiseCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

        // The Director is given a swap with initial logo, target title and delay 2, and a scene
        // switch to Menu with delay 6.
        GameObject director = make("Director");
        SwapGameObjectsAfterDelay swap = director.AddComponent<SwapGameObjectsAfterDelay>();
        swap.initial = new[] { logo };
        swap.target = new[] { title };
        swap.delay = 2.0f;
        SwitchSceneAfterDelay switcher = director.AddComponent<SwitchSceneAfterDelay>();
        switcher.scene = "Menu";
        switcher.delay = 6.0f;
    }

    static void menu()
    {
        MenuButtons buttons = make("Menu").AddComponent<MenuButtons>();
        buttons.gameSceneName = "Game";
        buttons.mixer = new AudioMixer("EffectVol", "MusicVol");
        buttons.settingsToggleObject = panel("Settings");
        buttons.effectSlider = slider("EffectSlider", buttons.settingsToggleObject);
        buttons.musicSlider = slider("MusicSlider", buttons.settingsToggleObject);
        buttons.creditsToggleObject = panel("Credits");
        text("CreditsText", buttons.creditsToggleObject, "Credits");

        GameObject music = make("Music");
        music.AddComponent<KeepUniqueName>();
        sound(music, 60.0f);
    }

    static Slider slider(string name, GameObject parent)
    {
        // The range -80 to 0 is the span of an audio mixer volume in decibels, from silent to
        // unchanged; Program.show prints the value with no decimals.
        Slider slider = make(name, 0.0f, 0.0f, 0.0f, parent).AddComponent<Slider>();
        slider.minValue = -80.0f;
        slider.maxValue = 0.0f;
        return slider;
    }

    /// <summary>
    /// Along x: a low shore, a middle step and a hill top, each 1.5 units above the last. The levels
    /// flood the shore, then the step, never the top.
    /// </summary>
    static void game()
    {
        // Three strips side by side along x, from -30 to -10, -10 to 0 and 0 to 10, at heights 0,
        // 1.5 and 3.
        NavMesh.addArea(-30.0f, -10.0f, -10.0f, 10.0f, 0.0f);
        NavMesh.addArea(-10.0f, -10.0f, 0.0f, 10.0f, 1.5f);
        NavMesh.addArea(0.0f, -10.0f, 10.0f, 10.0f, 3.0f);

        // Both prefabs leave the scene before loadScene sends Awake, so they never act themselves;
        // the egg's tag is set after prefab, and Engine.copy passes the tag on to each clone.
        GameObject splash = Engine.prefab(make("Splash"));
        GameObject egg = Engine.prefab(make("Egg"));
        egg.tag = "Egg";

        GameHandler handler = make("GameHandler").AddComponent<GameHandler>();
        handler.previewLevels = true;
        handler.levels = new[] { level(-1.0f), level(2.5f), level(4.5f) };
        handler.waterObject = make("Water", 0.0f, -1.0f).transform;
        handler.eggPrefab = egg;
        // One egg station on the shore at height 0 and one on the step at 1.5, matching the strips
        // below them.
        handler.eggSpawnPositions = new[] { make("EggStation", -20.0f, 0.0f, 6.0f).transform, make("EggStation", -5.0f, 1.5f, 6.0f).transform };
        handler.playerRespawnPoints = new[] { make("Respawn1", 5.0f, 3.0f, -2.0f).transform, make("Respawn2", 5.0f, 3.0f, 2.0f).transform };

        Player player1 = player(1, -22.0f, 0.0f, splash);
        player(2, -22.0f, -4.0f, splash);

        // Pairs of x and z, so the array must hold an even count. Height is 0 for x below -10 (the
        // shore) and 1.5 otherwise (the step), so (-26, 6) stands at y 0 and (-5, 3) at y 1.5.
        float[] boidPlaces = { -18.0f, 1.0f, -18.0f, -1.0f, -14.0f, 0.0f, -26.0f, 6.0f, -5.0f, 3.0f, -5.0f, -3.0f };
        for (int i = 0; i < boidPlaces.Length; i += 2)
            boid(make("Dino", boidPlaces[i], boidPlaces[i] < -10.0f ? 0.0f : 1.5f, boidPlaces[i + 1]), splash);

        EggHatchery hatchery = make("Hatchery", 5.0f, 3.0f, 0.0f).AddComponent<EggHatchery>();
        // This dino is removed from the scene before loadScene wakes objects, so its Boid never
        // runs Awake and never joins Boid.getAll.
        hatchery.dinoPrefab = Engine.prefab(boid(make("Dino"), splash));

        // Pivot starts at player 1's start, and DefaultView is made 10 up and 10 toward -z from it
        // before becoming its child.
        GameObject pivot = make("Pivot", -22.0f, 0.0f, 0.0f);
        DampToTransform follow = pivot.AddComponent<DampToTransform>();
        follow.targetTransform = player1.transform;
        SmartCamera smartCamera = make("CameraRig").AddComponent<SmartCamera>();
        smartCamera.defaultView = make("DefaultView", -22.0f, 10.0f, -10.0f, pivot).transform;
        smartCamera.holdView = make("HoldView", -10.0f, 40.0f, -30.0f).transform;
        smartCamera.cameraObject = make("Camera").transform;

        GameObject hud = panel("Hud");
        // End and Lose each hold a text named MenuIn, so Program.show prints the same name for
        // either one.
        handler.gameTimeText = text("Time", hud);
        handler.dinoCountText = text("Dinos", hud);
        handler.gameEndEnable = panel("End");
        handler.gameEndDinoSurviveCountText = text("Survived", handler.gameEndEnable);
        handler.gameEndEggGatherCountText = text("EggsGathered", handler.gameEndEnable);
        handler.gameEndEggLostCountText = text("EggsLost", handler.gameEndEnable);
        handler.gameEndEggHatchCountText = text("Hatched", handler.gameEndEnable);
        handler.gameEndDinoLostCountText = text("DinosLost", handler.gameEndEnable);
        handler.menuReturnCounterTextWin = text("MenuIn", handler.gameEndEnable);
        handler.gameLoseEnable = panel("Lose");
        handler.menuReturnCounterTextLose = text("MenuIn", handler.gameLoseEnable);

        make("EditorMarker").AddComponent<InactiveOnStart>();
    }

    static GameHandler.WaterLevel level(float height)
    {
        GameHandler.WaterLevel level = new GameHandler.WaterLevel();
        level.height = height;
        level.waitTime = new Vector2(4.0f, 8.0f);
        return level;
    }

    static Player player(int playerNum, float x, float z, GameObject splash)
    {
        GameObject go = make("Player" + playerNum, x, 0.0f, z);
        GameObject body = make("Body", x, 0.0f, z, go);
        Player player = go.AddComponent<Player>();
        player.playerNum = playerNum;
        player.moveSpeed = 0.1f;
        player.rotTransform = body.transform;
        player.animators = new[] { body.AddComponent<Animator>() };
        player.shoutAnimator = make("Wave", x, 0.0f, z, go).AddComponent<Animator>();
        player.shoutSounds = new[] { sound(go, 1.0f), sound(go, 1.0f) };
        go.AddComponent<CreateOnPosition>().prefab = splash;
        return player;
    }

    static GameObject boid(GameObject dino, GameObject splash)
    {
        // The dino is returned so that the hatchery builder can hand it to Engine.prefab.
        dino.AddComponent<Boid>();
        dino.AddComponent<CreateOnDestroy>().prefab = splash;
        return dino;
    }
}
