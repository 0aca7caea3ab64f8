/*
 * Builds in code the whole scene the game scripts expect, then starts it. Build creates the
 * managers, the canvas UI, the score board, the tutorial, hint and label panels, the cameras and
 * waypoints, calls BuildPlanets for the world bodies, and adds the background. It then wires the
 * UI events and hands over to Engine to start and run the first second. Slides is shared state:
 * Build fills it, and Commands reads it to tell which panels are off screen. Small helpers (Make,
 * Ui, Place, MakeText, MakeButton, MakeSlider, SetField) make each object and set its values, and
 * BuildPlanets reads the Bodies, Stations and Pads tables.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Landing aims (level: thrust, rotation), found by flying this scene from each level's pad; each
// lands whatever the frame it is launched on:
//   1: 14, -24    2: 14, 3    3: 14, -53    4: 16, 21    5: 21, 16
//   6: 21, 29     7: 20, 18 (Pluto's station, then Haumea's)    8: 10, 32    9: 13, 72    10: 17, -64
// Level 9's wormhole: 14, 20. The black hole: level 1, 14, 20.

/// <summary>
/// Builds in code the scene that Unity would load: the objects the scripts look up (by child
/// index, name or type), their inspector values, and the UI events wired as the scene wires them.
/// Objects are made in the order their Starts should run.
/// </summary>
public static class Scene
{
    // Bodies: name, parent body (null: the Planets object), position, radius, mass.
    static readonly (string name, string parent, float x, float y, float radius, float mass)[] Bodies =
    {
        ("Earth", null, 0, 0, 4, 4),
        ("Moon", null, -12, 34, 1.5f, 3),
        ("Mars", null, 20, 75, 2.5f, 2),
        ("Venus", null, 30, 45, 3, 3),
        ("Sun", null, 62, 15, 8, 25),
        ("Mercury", null, 85, 40, 1.5f, 0.8f),
        ("Jupiter", null, 100, 95, 6, 12),
        ("Saturn", null, 130, 150, 5, 10),
        ("Uranus", null, 175, 195, 4, 6),
        ("Pluto", null, 205, 250, 1.5f, 2),
        ("Europa", "Jupiter", 112, 101, 1, 0.3f),
        ("Titan", "Saturn", 120, 158, 1, 0.3f),
        ("Neptune", "Uranus", 185, 205, 1.5f, 1),
        ("Haumea", "Pluto", 207, 260.4f, 1, 0.3f),
    };

    // Stations: the body they sit on and their position, where a flight with the aim above passes.
    static readonly (string body, float x, float y)[] Stations =
    {
        ("Earth", 4.7f, -0.7f), ("Moon", -11.9f, 32.1f), ("Mars", 18.5f, 72.2f), ("Venus", 32, 41.9f),
        ("Mercury", 84.1f, 38), ("Jupiter", 96.2f, 89.5f), ("Saturn", 127.7f, 145.3f), ("Uranus", 171.8f, 191.6f),
        ("Pluto", 203, 251.6f), ("Haumea", 208.5f, 259.3f),
    };

    // Pad k is where level k + 1 starts, each beside a body whose pull bends the flight.
    static readonly Vector2[] Pads =
    {
        new Vector2(-4.5f, 0), new Vector2(-14, 34), new Vector2(53, 15), new Vector2(54, 24), new Vector2(93.5f, 95),
        new Vector2(124, 150), new Vector2(169.5f, 195), new Vector2(198, 248), new Vector2(71, 12), new Vector2(90, 10),
    };

    // The wormhole lies on level 9's flight with thrust 14, rotation 20; the black hole on level
    // 1's with thrust 14, rotation 20.
    static readonly Vector2 WormHolePos = new Vector2(58, 32);
    static readonly Vector2 BlackHolePos = new Vector2(16, 23);

    /// <summary>
    /// One line per level, in order: level k's SceneInfos text is Missions[k - 1].
    /// </summary>
    static readonly string[] Missions =
    {
        "Mission 1: land on the Moon's station.",
        "Mission 2: fly on to the station on Mars.",
        "Mission 3: reach Venus, close to the Sun.",
        "Mission 4: reach Jupiter's station.",
        "Mission 5: Saturn's station waits past Jupiter.",
        "Mission 6: land on Uranus.",
        "Mission 7: land on Pluto and on Haumea in one flight.",
        "Mission 8: back to Haumea's station.",
        "Mission 9: Mercury's station, or the wormhole.",
        "Mission 10: home to Earth.",
    };

    // The panels the scripts slide, with the anchored positions they compute for them from the
    // heights set below: shown, then hidden.
    public static readonly List<(RectTransform panel, Vector2 shown, Vector2 hidden)> Slides = new List<(RectTransform, Vector2, Vector2)>();

    public static void Build()
    {
        // Engine and Slides start empty, so building twice leaves no stale objects or panels.
        Engine.Reset();
        Slides.Clear();

        GameManager gameManager = Make("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
        AudioManager audioManager = Make("AudioManager", null, typeof(AudioManager)).GetComponent<AudioManager>();
        // soundList may be private, so it is set by reflection.
        SetField(audioManager, "soundList", Sounds());
        // This is the only EventSystem the build makes; Commands moves the pointer through
        // EventSystem.current.
        Make("EventSystem", null, typeof(EventSystem));

        // Canvas: 0 ControlPanel, 1 Menu, then hintsContainer.
        Transform canvas = Ui("Canvas", null, typeof(Canvas), typeof(CanvasManager)).transform;
        CanvasManager canvasManager = canvas.GetComponent<CanvasManager>();
        Transform panel = Ui("ControlPanel", canvas, typeof(DirectionRenderer)).transform;
        // Thrust runs from 5 to 30 and starts at 15. Its input field and meter are its children.
        Slider thrust = MakeSlider("Thrust", panel, 5, 30, 15);
        InputField thrustInput = Ui("ThrustInput", thrust.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        Ui("ThrustMeter", thrust.transform, typeof(Image));
        // Rotation runs from -90 to 90 and starts at 0.
        Slider rotation = MakeSlider("Rotation", panel, -90, 90, 0);
        InputField rotationInput = Ui("RotationInput", rotation.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        Transform pointer = Ui("RotationPointer", rotation.transform, typeof(Image)).transform;
        Ui("PointerArrow", pointer, typeof(Image));
        Button launch = MakeButton("Launch", panel);
        Button retry = MakeButton("Retry", panel);
        Button howTo = MakeButton("HowTo", panel);
        Button learnMore = MakeButton("LearnMore", panel);
        Button missionText = MakeButton("MissionText", panel);
        Button hints = MakeButton("Hints", panel);
        Button skip = MakeButton("Skip", panel);

        GameObject menu = Ui("Menu", canvas);
        // A small height: the panels ease toward their spots and must get there within float precision.
        ((RectTransform)menu.transform).sizeDelta = new Vector2(400, 5);
        Transform menuItems = Ui("MenuItems", menu.transform).transform;
        Button start = MakeButton("Start", menuItems);
        Button options = MakeButton("Options", menuItems);
        Button quit = MakeButton("Quit", menuItems);
        Transform optionList = Ui("OptionList", menu.transform).transform;
        // The option toggle takes the name "Tutorial", which is why the tutorial object gets a
        // different name below.
        Toggle tutorialToggle = Ui("Tutorial", optionList, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        GameObject volume = Ui("Volume", optionList, typeof(VolControl));
        // The slider sits under Volume, which holds the VolControl its listener calls.
        Slider volumeSlider = MakeSlider("VolumeSlider", volume.transform, 0, 1, 0.5f);
        // This is one of two objects named "Back"; the other is under Labels. Find picks between
        // them by whether their panels are on screen.
        Button optionsBack = MakeButton("Back", optionList);

        Transform hintsContainer = Ui("hintsContainer", canvas).transform;
        Button fieldLinesHint = MakeButton("FieldLinesHint", hintsContainer);
        Button trajectoryHint = MakeButton("TrajectoryHint", hintsContainer);
        // Both hint buttons start unusable, so clicking them prints that they can't be clicked
        // now.
        fieldLinesHint.interactable = false;
        trajectoryHint.interactable = false;

        // ScoreBoard: 0 Timer, 1 MissionCompleted (six texts), 2 Experience.
        Transform scoreBoard = Ui("ScoreBoard", null, typeof(ScoreBoard)).transform;
        MakeText("Timer", scoreBoard, "0");
        Transform completed = MakeText("MissionCompleted", scoreBoard, "Mission completed!").transform;
        // These six texts are the children of MissionCompleted, in this order, and start empty.
        foreach (string name in new[] { "XP", "Time", "Score", "HighScore", "BestTime", "CurrentXP" })
        {
            MakeText(name, completed, "");
        }
        MakeText("Experience", scoreBoard, "XP: 0");

        // Tutorial: 0 SceneInfos, 1 ClickInfo, then the how-to and learn-more panels.
        // Not named "Tutorial": that name is the option toggle's.
        Tutorial tutorial = Ui("TutorialPlayer", null, typeof(Tutorial)).GetComponent<Tutorial>();
        Transform sceneInfos = Ui("SceneInfos", tutorial.transform).transform;
        var continues = new List<Button>();
        // Every Continue button has the same name, so "click Continue" reaches the one whose info
        // is usable and on screen.
        for (int k = 1; k <= 10; k++)
        {
            Text info = MakeText("Info" + k, sceneInfos, Missions[k - 1]);
            continues.Add(MakeButton("Continue", info.transform));
        }
        Transform clickInfo = Ui("ClickInfo", tutorial.transform).transform;
        MakeText("ClickEarth", clickInfo, "Click on Earth to look at it closely.");
        MakeText("ClickAgain", clickInfo, "Click Earth again, or Back, to return.");
        GameObject howToContainer = Ui("HowToContainer", tutorial.transform);
        ((RectTransform)howToContainer.transform).sizeDelta = new Vector2(400, 1);
        HowToAnim howToAnim = Ui("HowToAnim", howToContainer.transform, typeof(Image), typeof(HowToAnim)).GetComponent<HowToAnim>();
        // frames may be private, so four named sprites are set by reflection.
        SetField(howToAnim, "frames", new[] { Sprite.Create("HowTo1"), Sprite.Create("HowTo2"), Sprite.Create("HowTo3"), Sprite.Create("HowTo4") });
        Button closeHowTo = MakeButton("CloseHowTo", howToContainer.transform);
        GameObject learnMoreContainer = Ui("LearnMoreContainer", tutorial.transform);
        ((RectTransform)learnMoreContainer.transform).sizeDelta = new Vector2(400, 1);
        MakeText("LearnMoreText", learnMoreContainer.transform, "Gravity pulls harder the closer and heavier a planet is.");
        Button closeLearnMore = MakeButton("CloseLearnMore", learnMoreContainer.transform);
        // Heights are read after the sizes are set, so the slide positions follow from them. With
        // heights of 5 and 1, the menu hides at (0,5) and the control panel at (0,-5).
        float menuHeight = ((RectTransform)menu.transform).rect.height, infoHeight = ((RectTransform)howToContainer.transform).rect.height;
        Slides.Add(((RectTransform)menu.transform, Vector2.zero, new Vector2(0, menuHeight)));
        Slides.Add(((RectTransform)panel, Vector2.zero, new Vector2(0, -menuHeight)));
        // With a menu height of 5, the hints container is shown at (0,50) and hidden at (0,-45).
        Slides.Add(((RectTransform)hintsContainer, new Vector2(0, 50), new Vector2(0, menuHeight - 50)));
        Slides.Add(((RectTransform)howToContainer.transform, Vector2.zero, new Vector2(0, -infoHeight)));
        Slides.Add(((RectTransform)learnMoreContainer.transform, Vector2.zero, new Vector2(0, -infoHeight)));

        GameObject fadePanel = Make("FadePanel", null, typeof(SpriteRenderer));
        // The fade panel starts fully transparent, so Show does not list it, and it is sorted
        // above order 0.
        fadePanel.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        fadePanel.GetComponent<SpriteRenderer>().sortingOrder = 1;

        Hint hint = Ui("Hint", null, typeof(Hint)).GetComponent<Hint>();
        Transform hintMessages = Ui("HintMessages", hint.transform).transform;
        MakeText("NeedMoreXP", hintMessages, "You need more XP for this hint.");

        // Labels: 0 Back, then one group per focusable planet.
        Labels labels = Ui("Labels", null, typeof(Labels)).GetComponent<Labels>();
        Button labelsBack = MakeButton("Back", labels.transform);
        Ui("BackIcon", labelsBack.transform, typeof(Image));
        // The first ten Bodies are the ten without a parent, so each root body gets a label group.
        for (int i = 0; i < 10; i++)
        {
            string name = Bodies[i].name;
            // This reads, for example, "Earth: radius 4, mass 4.". The description, its separator
            // and its Facts start transparent, and Show skips them until they are made visible.
            Text description = MakeText(name + "Info", labels.transform, name + ": radius " + Bodies[i].radius + ", mass " + Bodies[i].mass + ".");
            description.color = new Color(1, 1, 1, 0);
            Text label = MakeText(name, description.transform, name);
            Ui("Separator", label.transform, typeof(Image)).GetComponent<Image>().color = new Color(1, 1, 1, 0);
            MakeText("Facts", label.transform, "Click to focus").color = new Color(1, 1, 1, 0);
        }

        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraActions));
        // The tag makes this camera Unity's Camera.main, which Show reports on its own line and
        // Draw leaves out.
        camera.tag = "MainCamera";
        Transform waypoints = Make("Waypoints", null, typeof(Waypoints)).transform;
        Place(Make("Waypoint0", waypoints), 0, 0, -40);
        for (int k = 1; k <= 10; k++)
        {
            // Between the level's pad and its first station.
            Vector2 pad = Pads[k - 1];
            Vector2 target = StationOf(k);
            // Each waypoint sits halfway between its pad and its station. For level 1, pad
            // (-4.5,0) and the Moon's station (-11.9,32.1) give (-8.2,16.05,-80).
            Place(Make("Waypoint" + k, waypoints), (pad.x + target.x) / 2, (pad.y + target.y) / 2, -80);
        }

        BuildPlanets();

        SpaceManager space = Make("Space", null, typeof(SpaceManager)).GetComponent<SpaceManager>();
        space.scrollDirection = ScrollDirection.LeftToRight;
        // The background camera is a child of Space, placed at z -100.
        Place(Make("BackgroundCamera", space.transform, typeof(Camera), typeof(CameraMovement)), 0, 0, -100);
        Sprite[] starSprites = { Sprite.Create("StarSmall"), Sprite.Create("StarBig"), Sprite.Create("StarCross") };
        Color[] starColors = { Color.white, new Color(1, 0.9f, 0.6f), new Color(0.6f, 0.8f, 1) };
        for (int i = 0; i < 6; i++)
        {
            GameObject star = Make("Star" + i, space.transform, typeof(SpriteRenderer), typeof(RandomColor), typeof(RandomSize), typeof(RandomSprite), typeof(RandomRotation));
            // The stars sit at z 50 in two rows of three spots. For example, star 0 is at
            // (-60,100), star 1 at (10,20), star 2 at (80,-60) and star 3 at (150,100).
            Place(star, -60 + i * 70, 100 - (i % 3) * 80, 50);
            star.GetComponent<RandomColor>().colors = starColors;
            star.GetComponent<RandomSprite>().sprites = starSprites;
        }
        GameObject arrow = Make("Arrow", null, typeof(SpriteRenderer), typeof(RepeatFromCode), typeof(Billboard));
        arrow.GetComponent<SpriteRenderer>().sprite = Sprite.Create("Arrow");

        // The scene's UI events.
        launch.onClick.AddListener(gameManager.LaunchRocket);
        // Retry has two listeners, and both run on each click.
        retry.onClick.AddListener(gameManager.Retry);
        retry.onClick.AddListener(canvasManager.TurnOffRetryHighlight);
        // The slider's value is dropped; only an index is passed, 0 for thrust and 1 for rotation,
        // and the same indices are used for the input fields.
        thrust.onValueChanged.AddListener(value => canvasManager.SetTextFromSlider(0));
        rotation.onValueChanged.AddListener(value => canvasManager.SetTextFromSlider(1));
        thrustInput.onEndEdit.AddListener(text => canvasManager.SetSliderValueFromText(0));
        rotationInput.onEndEdit.AddListener(text => canvasManager.SetSliderValueFromText(1));
        howTo.onClick.AddListener(() => gameManager.ToggleHowTo(true));
        closeHowTo.onClick.AddListener(() => gameManager.ToggleHowTo(false));
        learnMore.onClick.AddListener(() => gameManager.ToggleLearnMore(true));
        closeLearnMore.onClick.AddListener(() => gameManager.ToggleLearnMore(false));
        missionText.onClick.AddListener(gameManager.ActivateMissionText);
        hints.onClick.AddListener(gameManager.ToggleHint);
        skip.onClick.AddListener(gameManager.SkipLevel);
        start.onClick.AddListener(gameManager.StartGame);
        options.onClick.AddListener(() => gameManager.Options(true));
        optionsBack.onClick.AddListener(() => gameManager.Options(false));
        quit.onClick.AddListener(gameManager.Quit);
        // The toggle's new value is dropped; ToggleTutorial is called on every change.
        tutorialToggle.onValueChanged.AddListener(on => gameManager.ToggleTutorial());
        volumeSlider.onValueChanged.AddListener(value => volume.GetComponent<VolControl>().ChangeVol());
        fieldLinesHint.onClick.AddListener(hint.ToggleFieldLine);
        trajectoryHint.onClick.AddListener(hint.SetTrajectory);
        labelsBack.onClick.AddListener(labels.LoseFocus);
        for (int k = 1; k <= 10; k++)
        {
            // A copy is needed because C# shares one loop variable across the for loop's
            // iterations. Without it, every Continue button would pass 11.
            int level = k;
            continues[k - 1].onClick.AddListener(() => tutorial.EndIntro(level));
        }

        // Starting comes after every object and listener exists, so no Start sees a half-built
        // scene.
        Engine.StartScene();
        // The first second (the Starts, the menu sliding in) runs before a person can do anything.
        Engine.Run(1);
    }

    // Planets, moons, stations, field lines, the wormhole, the black hole, the pads and the rocket.
    static void BuildPlanets()
    {
        // PlanetsController sits on the root of the bodies, wormhole, black hole and pads.
        Transform planets = Make("Planets", null, typeof(PlanetsController)).transform;
        // A body is found here by its parent's name, so every parent must come before its children
        // in Bodies. Europa, for example, follows Jupiter.
        var made = new Dictionary<string, GameObject>();
        foreach (var body in Bodies)
        {
            bool isPlanet = body.parent == null;
            // A parent listed after its child is not yet in the dictionary, and the lookup throws.
            Transform parent = isPlanet ? planets : made[body.parent].transform;
            GameObject go = Make(body.name, parent, typeof(SpriteRenderer), typeof(Rigidbody), typeof(SphereCollider), typeof(Attractor));
            Place(go, body.x, body.y, 0);
            made[body.name] = go;
            go.GetComponent<SpriteRenderer>().sprite = Sprite.Create(body.name);
            // Bodies are kinematic, so physics never moves them.
            go.GetComponent<Rigidbody>().isKinematic = true;
            go.GetComponent<Rigidbody>().mass = body.mass;
            go.GetComponent<SphereCollider>().radius = body.radius;
            if (isPlanet)
            {
                go.AddComponent<FocusOnPlanet>();
                // Only root bodies get focusing and a focal point, placed farther back for bigger
                // bodies: z = -10 - 4 × radius, so -26 for Earth and -42 for the Sun.
                Place(Make("CamFocalPoint", go.transform, typeof(CamFocalPoint)), body.x, body.y, -10 - 4 * body.radius);
            }
            if (body.name == "Earth")
            {
                go.AddComponent<ClickOnEarth>();
            }
            foreach (var station in Stations)
            {
                if (station.body == body.name)
                {
                    GameObject s = Make("Station", go.transform, typeof(SpriteRenderer), typeof(SphereCollider), typeof(Station));
                    // Place sets the world position after parenting, so every table coordinate is
                    // a world position, including those of moons and their stations.
                    Place(s, station.x, station.y, 0);
                    s.GetComponent<SpriteRenderer>().sprite = Sprite.Create("Station");
                    // Stations are 1.5-radius triggers, so the rocket passes into them rather than
                    // bouncing off.
                    s.GetComponent<SphereCollider>().isTrigger = true;
                    s.GetComponent<SphereCollider>().radius = 1.5f;
                }
            }
            // Field lines: a source left of the body and a sink right of it (no line leaves along
            // the axis, so every line reaches the sink).
            GameObject lines = Make("FLines", go.transform, typeof(FLines));
            Place(lines, body.x, body.y, 0);
            FLines fLines = lines.GetComponent<FLines>();
            // For Earth, at (0,0) with radius 4, the source is (-4,0,0), the sink is (4,0,0),
            // nextX is (-4,0.3,0) and nextY is (4,-0.3,0).
            fLines.sources = new[] { new Vector3(body.x - body.radius, body.y, 0) };
            fLines.sinks = new[] { new Vector3(body.x + body.radius, body.y, 0) };
            SetField(fLines, "nextX", new Vector3(body.x - body.radius, body.y + 0.3f, 0));
            SetField(fLines, "nextY", new Vector3(body.x + body.radius, body.y - 0.3f, 0));
            // Field lines start inactive, so Draw and Show skip them until something activates
            // them.
            lines.SetActive(false);
        }

        // The wormhole and black hole are 2-radius triggers under Planets, placed at the positions
        // set above.
        GameObject wormHole = Make("WormHole", planets, typeof(SpriteRenderer), typeof(SphereCollider), typeof(Wornhole));
        Place(wormHole, WormHolePos.x, WormHolePos.y, 0);
        wormHole.GetComponent<SphereCollider>().isTrigger = true;
        wormHole.GetComponent<SphereCollider>().radius = 2;
        wormHole.GetComponent<SpriteRenderer>().sprite = Sprite.Create("WormHole");
        GameObject blackHole = Make("BlackHole", planets, typeof(SpriteRenderer), typeof(SphereCollider), typeof(BlackHole));
        Place(blackHole, BlackHolePos.x, BlackHolePos.y, 0);
        blackHole.GetComponent<SphereCollider>().isTrigger = true;
        blackHole.GetComponent<SphereCollider>().radius = 2;
        blackHole.GetComponent<SpriteRenderer>().sprite = Sprite.Create("BlackHole");

        Transform launchPads = Make("LaunchPads", planets).transform;
        var pads = new List<Transform>();
        // Pad k is named "Pad" + k and placed from Pads[k], so Pad0 is level 1's pad.
        for (int k = 0; k < Pads.Length; k++)
        {
            GameObject pad = Make("Pad" + k, launchPads, typeof(Launchpad));
            Place(pad, Pads[k].x, Pads[k].y, 0);
            pads.Add(pad.transform);
        }

        // The rocket: 0 Messages, the direction line (in its own space), the trail.
        GameObject rocket = Make("Rocket", pads[0], typeof(SpriteRenderer), typeof(Rigidbody), typeof(SphereCollider), typeof(Rocket));
        Place(rocket, Pads[0].x, Pads[0].y, 0);
        rocket.GetComponent<SpriteRenderer>().sprite = Sprite.Create("Rocket");
        rocket.GetComponent<Rigidbody>().isKinematic = true;
        Make("Messages", rocket.transform);
        LineRenderer line = Make("DirectionLine", rocket.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
        // The direction line is in the rocket's own space, so it moves and turns with the rocket;
        // Draw turns its points into world coordinates.
        line.useWorldSpace = false;
        line.SetPosition(0, Vector3.zero);
        line.SetPosition(1, new Vector3(0, 15 * 15, 0));
        Make("Trail", rocket.transform, typeof(TrailRenderer));

        // Every root body but Earth is deactivated last, which also hides its moons, stations and
        // field lines. The children were made while their parents were still active.
        foreach (var body in Bodies)
        {
            if (body.parent == null && body.name != "Earth")
            {
                made[body.name].SetActive(false);
            }
        }
        // The wormhole starts inactive too; the black hole stays active.
        wormHole.SetActive(false);
    }

    /// <summary>
    /// Maps level k to its target body and returns that body's first station. For example, level 10
    /// gives Earth's (4.7,-0.7), and a body with no station gives zero. Levels outside 1 to 10
    /// throw.
    /// </summary>
    static Vector2 StationOf(int level)
    {
        string[] targets = { "Moon", "Mars", "Venus", "Jupiter", "Saturn", "Uranus", "Pluto", "Haumea", "Mercury", "Earth" };
        foreach (var station in Stations)
        {
            if (station.body == targets[level - 1])
            {
                return new Vector2(station.x, station.y);
            }
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Makes nine stereo 44100 Hz clips, each as many samples long as its seconds. Click, for
    /// example, gets 0.3 × 44100 = 13230 samples. Only the first sound, Ambient, loops.
    /// </summary>
    static Sound[] Sounds()
    {
        string[] names = { "Ambient", "Music1", "Music2", "Radio", "Completed", "Transition", "Click", "Launch", "Respawn" };
        float[] seconds = { 20, 45, 38, 4, 3, 2, 0.3f, 3, 1.5f };
        var sounds = new Sound[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            sounds[i] = new Sound
            {
                name = names[i],
                clip = AudioClip.Create(names[i], (int)(seconds[i] * 44100), 2, 44100, false),
                loop = i == 0,
                pitch = 1,
                pitchVariance = 0.1f,
            };
        }
        return sounds;
    }

    /// <summary>
    /// A null parent leaves the object at the root. SetParent with false keeps its local transform,
    /// so positions are set afterwards with Place.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// The RectTransform always comes first. Commands takes it as the sign of a UI object.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var types = new List<Type> { typeof(RectTransform) };
        types.AddRange(components);
        return Make(name, parent, types.ToArray());
    }

    /// <summary>
    /// This sets the world position, so it is called after parenting.
    /// </summary>
    static void Place(GameObject go, float x, float y, float z)
    {
        go.transform.position = new Vector3(x, y, z);
    }

    static Text MakeText(string name, Transform parent, string text)
    {
        Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Each button also carries an Image, which Show reports with the button.
    /// </summary>
    static Button MakeButton(string name, Transform parent)
    {
        return Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
    }

    static Slider MakeSlider(string name, Transform parent, float min, float max, float value)
    {
        Slider slider = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
        // The range is set before the value so that Unity's Slider does not clamp the value to its
        // default range of 0 to 1. Otherwise a start of 15 on Thrust would become 1.
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return slider;
    }

    // Sets a field as the inspector would, private [SerializeField] ones too.
    static void SetField(object target, string field, object value)
    {
        // A misspelled field name makes GetField return null, and the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
