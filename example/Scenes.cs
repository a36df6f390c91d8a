// Builds each scene's objects in code as its Unity scene file would: objects, the project's
// components, inspector values, EventPoints wired with the project's own actions, prefabs and
// blank placeholder art (a sprite with no picture, a collider box of the art's size).
using System;
using System.Collections.Generic;
using ND.ClientServer;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Maps each scene name from the command line to its builder; Program checks a name against
    /// these keys before Build and lists them in its usage line.
    /// </summary>
    public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
    {
        { "menu", Menu },
        { "scene-02", Scene02 },
        { "keys", Keys },
        { "scene-03", Scene03 },
        { "scene-04", Scene04 },
        { "scene-05", Scene05 },
        { "scene-06", Scene06 },
        { "scene-07", Scene07 },
        { "scene-09", Scene09 },
        { "scene-11", Scene11 },
        { "puzzle-bird", PuzzleBird },
    };

    // What the player sees that no script prints itself, or "" for nothing (read after each frame).
    public static Func<string> Report;
    /// <summary>
    /// s_seen holds the previous frame's Report text and s_shown the last text printed; both are
    /// null after Build.
    /// </summary>
    private static string s_seen, s_shown;

    // Prints the Report once it has changed and held for a frame, so never while it moves.
    public static void Look()
    {
        // A missing Report reads as "". Text prints only when it equals last frame's text and
        // differs from the last printed text: "A" then "A" prints on the second frame and not
        // again, while "A", "B", "C" prints nothing. A held "" prints nothing but resets s_shown,
        // so a returning "A" is printed again.
        var now = Report == null ? "" : Report();
        if (now == s_seen && now != s_shown)
        {
            if (now != "")
            {
                Console.WriteLine(now);
            }
            s_shown = now;
        }
        s_seen = now;
    }

    public static void Build(string name)
    {
        // Engine state is reset before any object of the new scene is made.
        Engine.Reset();
        // A fixed seed gives the same random sequence, and so the same run, for the same commands.
        UnityEngine.Random.InitState(7);
        Report = null;
        // Report and the print state are cleared so no earlier text carries over.
        s_seen = s_shown = null;
        // Level 0 for the menu and 1 for any other scene.
        Application.loadedLevel = name == "menu" ? 0 : 1;
        // The network starts reachable, and the network command changes it.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        var cam = Obj("Main Camera", 0, 0);
        // The MainCamera tag lets Camera.main find this camera, which Host.ScreenOf relies on; at
        // z -10 it stands in front of objects at z 0.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        Obj("Input", 0, 0).AddComponent<TouchInput>();
        // Program has already checked the name, so the lookup finds a builder.
        Builders[name]();
    }

    public static GameObject Obj(string name, float x, float y, GameObject parent = null)
    {
        // Parenting comes first, so x and y are world coordinates even for a child, and z starts
        // at 0.
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    // Blank art: a sprite of w x h pixels with its collider.
    public static GameObject Sprite(string name, float x, float y, float w, float h, GameObject parent = null)
    {
        var go = Obj(name, x, y, parent);
        go.AddComponent<exSprite>();
        // The collider box matches the art's w by h, with depth 1, centred on the object.
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
        return go;
    }

    // An action component on `on`, attached to `point`.
    public static T Act<T>(EventPoint point, GameObject on, Action<T> set = null) where T : ActionBase
    {
        // The setter runs right away, before the action is attached, so lambdas read their
        // captured variables at build time; each call appends one more action to the point.
        var action = on.AddComponent<T>();
        if (set != null)
        {
            set(action);
        }
        point.AttachedActions.Add(action);
        return action;
    }

    public static ActionUnityMessage Message(EventPoint point, GameObject on, GameObject target, string method)
    {
        // A null target is passed through unchanged.
        return Act<ActionUnityMessage>(point, on, a => { a.TargetObject = target; a.MethodName = method; });
    }

    public static ActionPlaySound2 PlaySound(EventPoint point, GameObject on, string sound)
    {
        // Sounds play on the Default channel. Each scene's names here also appear in its Page
        // call, which creates a sound source for each name.
        return Act<ActionPlaySound2>(point, on, a => { a.Sound = sound; a.Channel = "Default"; });
    }

    public static SoundSource2 Sound(string clip, string channel = "Default")
    {
        // Each sound is its own object named after the clip and holds an AudioClip of that name;
        // the channel defaults to Default.
        var source = Obj("Sound " + clip, 0, 0).AddComponent<SoundSource2>();
        source.Clip = new AudioClip { name = clip };
        source.Channel = channel;
        return source;
    }

    // What every game scene has: the page with its opening teller, the progress, the teller icon and the sounds.
    public static GameObject Page(float tellerTime, int total, params string[] sounds)
    {
        var page = Obj("Page", 0, 0);
        // TellerTime and the progress Total come straight from the arguments.
        page.AddComponent<Page>().TellerTime = tellerTime;
        page.AddComponent<ProgressTextHelper>().Total = total;
        var teller = page.AddComponent<TellerIcon>();
        // Both icons sit at (400, 300) and start inactive.
        teller.GoodIcon = Obj("Good icon", 400, 300, page);
        teller.WrongIcon = Obj("Wrong icon", 400, 300, page);
        teller.GoodIcon.SetActive(false);
        teller.WrongIcon.SetActive(false);
        // The teller sounds use the Speech channel, and the extra names use the Default channel.
        teller.GoodSound = Sound("TellerGood", "Speech");
        teller.WrongSound = Sound("TellerWrong", "Speech");
        foreach (var s in sounds)
        {
            Sound(s);
        }
        return page;
    }

    // The help hand of scenes that show help, moving between two points.
    public static HelpPointData Help()
    {
        // Both help points start at the origin and the hand starts inactive; HelperLogic on the
        // same object holds the points that are returned.
        var help = Obj("Help", 0, 0);
        var points = help.AddComponent<HelpPointData>();
        points.Points = new[] { Obj("Help point 1", 0, 0, help).transform, Obj("Help point 2", 0, 0, help).transform };
        var logic = help.AddComponent<HelperLogic>();
        logic.Points = points;
        logic.Hand = Obj("Hand", 0, 0, help);
        logic.Hand.SetActive(false);
        return points;
    }

    static void Menu()
    {
        var ui = Obj("UI Root", 0, 0);
        var root = ui.AddComponent<UIRoot>();
        ui.AddComponent<AdjustUI>();
        var uiCamera = Obj("UI Camera", 0, 0);
        uiCamera.transform.position = new Vector3(0, 0, -10);
        // The UI camera renders only the Gui 2D layer, through a one-bit mask.
        uiCamera.AddComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Gui 2D");
        uiCamera.AddComponent<UICamera>();

        var server = Environment.GetEnvironmentVariable("GAME_SERVER");
        // An empty or unset GAME_SERVER throws ArgumentException, which Program prints before
        // exiting with 1.
        if (string.IsNullOrEmpty(server))
        {
            throw new ArgumentException("GAME_SERVER is not set: serve the game-server stand-in first (see README)");
        }
        Obj("Server", 0, 0).AddComponent<ServerInteraction>().ServerUrl = server;
        Obj("Main menu", 0, 0).AddComponent<MainMenuController>();
        Obj("App launch", 0, 0).AddComponent<AppLaunchState>();
        Obj("Game info", 0, 0).AddComponent<GameInfo>();
        var rate = Sprite("Rate", 400, -320, 120, 60);
        rate.AddComponent<ButtonDoRate>();

        var data = Obj("Other games data", 0, 0).AddComponent<OtherGamesDataProvider2>();
        data.Games = new List<OtherGamesDataProvider2.GameEntry>();
        // Sixteen entries, game1 to game16, with titles and icon names numbered alike.
        for (var i = 1; i <= 16; i++)
        {
            data.Games.Add(new OtherGamesDataProvider2.GameEntry
            {
                Uid = "game" + i, Title = "Game " + i, Icon = new Texture { name = "icon" + i }
            });
        }

        var panelObj = Obj("Other games", 0, 0);
        var panel = panelObj.AddComponent<OtherGamesPanel2>();
        var uiPanel = Obj("Panel", 0, 0, panelObj);
        var background = Sprite("Background", 0, 0, 900, 500, uiPanel);
        // Moved to z 5, so the buttons at z -1 stand nearer the camera at z -10.
        background.transform.position = new Vector3(0, 0, 5);
        var icons = Obj("Icons", -255, 0, uiPanel);
        icons.AddComponent<UIOtherGamesPanel>().Scrollbar = Obj("Scrollbar", 0, -220, uiPanel).AddComponent<UIScrollBar>();
        var prefab = Sprite("Icon", 0, 80, 150, 150, panelObj);
        prefab.AddComponent<Renderer>();
        prefab.AddComponent<OtherGameIcon2>();
        prefab.AddComponent<UIOtherGameIcon>().IsEnabled = true;
        panel.GameIconsRoot = icons.transform;
        panel.OtherGameIconPrefab = prefab;
        panel.DefaultIconTexture = new Texture { name = "default icon" };
        panel.Panel = uiPanel.AddComponent<UIPanel>();
        panel.Background = background;
        panel.FadeHelper = panelObj.AddComponent<FadeUiHelper>();
        panel.WorkCamera = uiCamera.GetComponent<Camera>();
        foreach (var button in new[] { "Next", "Prev" })
        {
            // Next goes at x 400 and Prev at -400; a tap on either sends ScrollNext or ScrollPrev
            // to the panel object.
            var go = Sprite(button, button == "Next" ? 400 : -400, -200, 60, 60, uiPanel);
            go.transform.position = new Vector3(go.transform.position.x, -200, -1);
            Message(go.AddComponent<CTouchable>().OnTouch, go, panelObj, "Scroll" + button);
        }

        // A change in the panel state, the icon count, the scroll x, the rate button's collider or
        // the UI's manual height yields a new line once it holds for a frame.
        Report = () => Logs.Fmt("menu: other games panel {0}, {1} icons, scroll {2}, rate button {3}, ui height {4}",
            panel.IsOpened ? "open" : "closed", icons.transform.childCount, icons.transform.localPosition.x,
            rate.GetComponent<Collider>().enabled ? "enabled" : "disabled", root.manualHeight);
    }

    /// <summary>
    /// A cat that collects Fish and Milk, and three foods, Fish, Carrot and Milk, at x -350, -200
    /// and -50. OnPositive's ActionSetTransform targets the happy transform, 10 higher and scaled
    /// 1.2, and plays Purr. OnNegative targets the calm one and plays Meow.
    /// </summary>
    static void Scene03()
    {
        Page(3, 2, "Take", "Right", "Wrong", "Purr", "Meow");
        var cat = Sprite("Cat", 250, 0, 200, 200);
        cat.AddComponent<CItemsCollector>().Items = new[] { "Fish", "Milk" };
        var logic = cat.AddComponent<LogicConstructorS3>();
        var happy = Obj("Cat happy", 250, 10);
        happy.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        var calm = Obj("Cat calm", 250, 0);
        Act<ActionSetTransform>(logic.OnPositive, cat, a => a.Target = happy.transform);
        PlaySound(logic.OnPositive, cat, "Purr");
        Act<ActionSetTransform>(logic.OnNegative, cat, a => a.Target = calm.transform);
        PlaySound(logic.OnNegative, cat, "Meow");
        var foods = new List<LogicConstructorS3.EatObjectData>();
        var x = -350;
        foreach (var food in new[] { "Fish", "Carrot", "Milk" })
        {
            foods.Add(new LogicConstructorS3.EatObjectData { UID = food, Obj = Sprite(food, x, -250, 100, 100) });
            x += 150;
        }
        logic.EatObjects = foods.ToArray();
    }

    static void PuzzleBird()
    {
        // Teller time 0, progress total 3 and no scene sounds.
        Page(0, 3);
        var game = Obj("Game", 0, 0).AddComponent<Game01>();
        game.TouchBirdSound = Sound("BirdTouch");
        game.GoodBirdsSound = Sound("BirdsGood");
        game.WrongBirdsSound = Sound("BirdsWrong");
        game.BubblesPrefabs = new List<GameObject>();
        foreach (var name in new[] { "Apple", "Pear", "Cherry" })
        {
            // Three bubble templates, Apple, Pear and Cherry, each with its name on its Bubble01.
            var bubble = Obj(name, 0, 0);
            bubble.AddComponent<Bubble01>().Name = name;
            bubble.AddComponent<exSprite>();
            Engine.MarkPrefab(bubble);
            game.BubblesPrefabs.Add(bubble);
        }
        var birds = new List<GameObject>();
        for (var i = 0; i < 6; i++)
        {
            // Six birds from x -375 to 375, 150 apart, each with a bubble point 100 above it.
            var bird = Sprite("Bird" + (i + 1), -375 + i * 150, -100, 120, 120);
            bird.AddComponent<SmoothMoves.BoneAnimation>();
            bird.AddComponent<Bird01>().BubblePoint = Obj("Bubble point", -375 + i * 150, 0, bird).transform;
            birds.Add(bird);
        }
        Report = () =>
        {
            var shown = new List<string>();
            // Unity's == null is true for destroyed objects, so destroyed birds drop out. For each
            // remaining bird, the first Bubble01 in its hierarchy counts if it is visible, for
            // example "bubbles: Bird2 Pear".
            foreach (var bird in birds.FindAll(b => b != null))
            {
                var bubble = bird.GetComponentInChildren<Bubble01>();
                if (bubble != null && bubble.GetComponent<exSprite>().color.a > 0.5f)
                {
                    shown.Add(bird.name + " " + bubble.Name);
                }
            }
            return "bubbles: " + (shown.Count > 0 ? string.Join(", ", shown) : "none");
        };
    }
}
