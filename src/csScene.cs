/*
 * Builds the whole playable scene in code, in a fixed order: placeholder sounds and materials and
 * the prefab originals go into Resources first, then the scripted objects, then the canvas.
 * csMain's fields, the managers and the UI panels are wired by hand here. Each button's onClick
 * calls a csCanvas or csHintManager method, and host/Program.cs later finds these buttons by their
 * label text. AddComponent on an active object runs that script's Awake at once, so Awake runs
 * before the fields set after it are in place. Start, which comes with the first frame, sees them
 * all.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The start: builds in code the scene the engine would load, every script's fields wired, the
/// prefabs Slot, Ball and BoardTile, and blank placeholders for the sounds and materials. The first
/// frame after Build runs csMain.Start, which opens the main menu.
/// </summary>
public static class csScene
{
    public static void Build()
    {
        AddPlaceholderArt();
        AddPrefabs();

        // csMain's Awake runs on this line, while board, cursor, camera and canvas are still
        // unset; they are all assigned before the first frame runs its Start.
        csMain main = new GameObject("Main").AddComponent<csMain>();

        main.board = new GameObject("Board");
        main.board.AddComponent<csBoard>();
        main.cursor = new GameObject("Cursor");
        main.cursor.AddComponent<csCursor>();
        main.levelContainer = new GameObject("LevelContainer");
        main.lightIndicator = new GameObject("LightIndicator");

        // The start pose looks down over the stage map from behind row 0.
        main.camera = new GameObject("Camera");
        // The camera is 40 up and 90 behind, aimed at (0, 0, 60), so it looks along (0, -40, 150):
        // about 15 degrees below level, toward the far rows.
        main.camera.transform.position = new Vector3(0, 40, -90);
        main.camera.transform.LookAt(new Vector3(0, 0, 60));
        main.camera.AddComponent<Camera>();
        main.camera.AddComponent<AudioSource>();
        main.camera.AddComponent<csCamera>().cameraPlaceholder = new GameObject("CameraPlaceholder");

        main.shardStorm1 = ShardStorm("ShardStorm1", true);
        main.shardStorm2 = ShardStorm("ShardStorm2", false);

        GameObject managers = new GameObject("Managers");
        managers.AddComponent<csGameManager>();
        // Set after AddComponent, so csGameProgress's Awake has already run with the field's own
        // default, not 1.
        managers.AddComponent<csGameProgress>().Retries_PerStage = 1;
        managers.AddComponent<csLevelLoader>();
        managers.AddComponent<csStageManager>();
        managers.AddComponent<csOptions>();
        managers.AddComponent<csInput>();
        managers.AddComponent<csTouchInput>();

        main.canvas = new GameObject("Canvas", typeof(RectTransform));
        BuildCanvas(main.canvas.AddComponent<csCanvas>());
    }

    static GameObject ShardStorm(string name, bool rotClock)
    {
        GameObject go = new GameObject(name);
        // The clockwise storm stands at z 20 and the other at z 40, both 20 up.
        go.transform.position = new Vector3(0, 20, rotClock ? 20 : 40);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<csShardStorm>().rotClock = rotClock;
        return go;
    }

    static void BuildCanvas(csCanvas canvas)
    {
        Transform root = canvas.transform;

        canvas.panelMain = Ui("panelMain", root);
        // The title is a plain Text with csTextAnim added beside it.
        Label(canvas.panelMain.transform, "Title", "Puzzle").AddComponent<csTextAnim>();
        Button(canvas.panelMain.transform, "New Game", canvas.PressNewGame);
        Button(canvas.panelMain.transform, "Continue", canvas.PressContinue);
        Button(canvas.panelMain.transform, "Options", canvas.PressGotoOptions);

        canvas.panelGame = Ui("panelGame", root);
        Button(canvas.panelGame.transform, "Quit", canvas.PressQuit);

        canvas.panelStage = Ui("panelStage", root);
        csPanel_Stage stage = canvas.panelStage.AddComponent<csPanel_Stage>();
        // These texts start empty, and Print skips empty Text, so they show nothing until the
        // stage panel script fills them.
        stage.textStageNumber = Label(canvas.panelStage.transform, "textStageNumber", "");
        stage.textRetries = Label(canvas.panelStage.transform, "textRetries", "");
        stage.textBonusDescription = Label(canvas.panelStage.transform, "textBonusDescription", "");
        stage.buttonSelectLevel = Button(canvas.panelStage.transform, "Select", canvas.PressSelectRound);
        Button(canvas.panelStage.transform, "Quit", canvas.PressQuit);

        canvas.panelWinLevel = Ui("panelWinLevel", root);
        csPanel_WinLevel winLevel = canvas.panelWinLevel.AddComponent<csPanel_WinLevel>();
        Label(canvas.panelWinLevel.transform, "Text", "Level complete!");
        winLevel.textWinBonusMessage = Label(canvas.panelWinLevel.transform, "textWinBonusMessage", "");
        Button(canvas.panelWinLevel.transform, "Next", canvas.PressNext);

        canvas.panelLoseRound = Ui("panelLoseRound", root);
        Label(canvas.panelLoseRound.transform, "Text", "Level failed");
        Button(canvas.panelLoseRound.transform, "Retry", canvas.PressRetry);
        Button(canvas.panelLoseRound.transform, "Next", canvas.PressNext);

        canvas.panelWinStage = Ui("panelWinStage", root);
        Label(canvas.panelWinStage.transform, "Text", "Stage complete!");

        canvas.panelOptions = Ui("panelOptions", root);
        canvas.buttonMute = Button(canvas.panelOptions.transform, "Mute", canvas.PressToggleMute);
        Button(canvas.panelOptions.transform, "Back", canvas.PressBackToMain);

        // Active at first, so that the hint manager's Start runs and hides it.
        canvas.panelHints = Ui("panelHints", root);
        // panelHints itself stays active, so its manager's Start runs on the first frame; each
        // hint panel is hidden as soon as it is built.
        csHintManager hintManager = canvas.panelHints.AddComponent<csHintManager>();
        foreach (csHintManager.HintNames hint in System.Enum.GetValues(typeof(csHintManager.HintNames)))
        {
            GameObject panel = Ui("hintPanel_" + hint, canvas.panelHints.transform);
            Label(panel.transform, "Text", "Hint: " + hint);
            Button(panel.transform, "Close", hintManager.HideHintPanel);
            panel.SetActive(false);
            // Each panel is stored by reflection in the public csHintManager field named like it,
            // for example hintPanel_X for hint X. A HintNames value with no such field makes
            // GetField return null and Build throw.
            typeof(csHintManager).GetField(panel.name).SetValue(hintManager, panel);
        }
    }

    /// <summary>
    /// Every UI object gets a RectTransform, as the GameObject constructor takes that type to
    /// replace the plain Transform.
    /// </summary>
    static GameObject Ui(string name, Transform parent) => Prefab(name, parent, typeof(RectTransform));

    static GameObject Label(Transform parent, string name, string text)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Text>().text = text;
        return go;
    }

    static GameObject Button(Transform parent, string label, UnityAction onClick)
    {
        // The object name drops spaces from the label: "New Game" becomes buttonNewGame. The child
        // named Text below carries the label that Program's Label and Click match on.
        GameObject go = Ui("button" + label.Replace(" ", ""), parent);
        go.AddComponent<Button>().onClick.AddListener(onClick);
        Label(go.transform, "Text", label);
        return go;
    }

    static void AddPlaceholderArt()
    {
        // Eight clips, ping1 to ping8 inclusive.
        for (int i = 1; i <= 8; i++)
        {
            Resources.Add("Sounds/ping" + i, new AudioClip { name = "ping" + i });
        }
        foreach (string sound in new[] { "BeepBad", "LongHighPing", "BuzzerBad", "LittlePing" })
        {
            Resources.Add("Sounds/" + sound, new AudioClip { name = sound });
        }
        foreach (string material in new[] { "MatBoard", "MatBoard_Completed", "MatBoard_Locked", "MatBoard_Failed" })
        {
            // These names are the ones Program's Letter compares a tile's material against.
            Resources.Add("Materials/" + material, new Material { name = material });
        }
    }

    /// <summary>
    /// Prefab originals lie under an inactive holder, so that they take no part in the frame loop;
    /// their copies do.
    /// </summary>
    static void AddPrefabs()
    {
        Transform prefabs = new GameObject("Prefabs").transform;
        // The originals keep activeSelf true, yet none is active in the hierarchy, so AddComponent
        // on them never runs Awake. Copies made under an active parent are active and do wake.
        prefabs.gameObject.SetActive(false);

        GameObject slot = Prefab("Slot", prefabs);
        slot.AddComponent<csSlot>();

        // A flat disc; AddBalls scales it to 0.1 high.
        GameObject ball = Prefab("Ball", prefabs);
        ball.AddComponent<csBall>();
        ball.AddComponent<Renderer>();
        ball.AddComponent<AudioSource>();
        ball.AddComponent<BoxCollider>();

        // The tile's top is at its own height, so the board laid over it keeps its balls in view.
        GameObject tile = Prefab("BoardTile", prefabs);
        csLevelTile levelTile = tile.AddComponent<csLevelTile>();
        tile.AddComponent<AudioSource>();
        BoxCollider box = tile.AddComponent<BoxCollider>();
        // A 1-high box centred at -0.5 spans y -1 to 0, so its top lies at the tile's own height,
        // over a 9 by 9 footprint.
        box.center = new Vector3(0, -0.5f, 0);
        box.size = new Vector3(9, 1, 9);
        levelTile.GoBody = Prefab("GoBody", tile.transform);
        GameObject top = Prefab("Top", levelTile.GoBody.transform);
        // The visible top takes the collider's 9 by 1 by 9 size.
        top.transform.localScale = box.size;
        top.AddComponent<Renderer>();
        levelTile.GoFail = Prefab("GoFail", tile.transform);
        levelTile.GoBonus_Retry = Prefab("GoBonus_Retry", tile.transform);
        levelTile.GoBonus_RetryMax = Prefab("GoBonus_RetryMax", tile.transform);
        // All three markers start hidden; Letter in Program reads their activeSelf to print R or
        // M.
        levelTile.GoFail.SetActive(false);
        levelTile.GoBonus_Retry.SetActive(false);
        levelTile.GoBonus_RetryMax.SetActive(false);

        Resources.Add("Prefabs/Slot", slot);
        Resources.Add("Prefabs/Ball", ball);
        Resources.Add("Prefabs/BoardTile", tile);
    }

    static GameObject Prefab(string name, Transform parent, params System.Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // worldPositionStays false keeps the new object's local values as they are, under the new
        // parent.
        go.transform.SetParent(parent, false);
        return go;
    }
}
