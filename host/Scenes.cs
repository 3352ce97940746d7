// The start's scenes: what the engine's scene files would hold, built in code on the engine stand-in.
// There is no art here: sprites, textures and meshes are named placeholders.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the builders that Boot registers with Engine.scenes: one for the map screen and one shared
/// by every map name. It also holds the helpers Make, Text, Button and MakeCamera that each builder
/// uses to put up named objects.
/// </summary>
public static class Scenes
{
    /// <summary>The maps on the map screen; each is also the name of its game scene.</summary>
    public static readonly string[] maps = { "Grassland", "Desert", "Snowfield" };

    /// <summary>Where a game scene's camera rests, looking straight down.</summary>
    public static readonly Vector3 gameCamera = new Vector3(0, 100, 0);

    /// <summary>
    /// Every base gets one child renderer for each name, in this order, all passed to
    /// BaseMeshManager.baseMeshes. Program.Show prints the name of the first enabled one as the
    /// base's look.
    /// </summary>
    private static readonly string[] baseMeshes =
    {
        "DefaultPlayer1", "DefaultOther", "Cost10Player1", "Cost10Player2", "Cost10Neutral", "Cost15Player1", "Cost15Player2", "Cost15Neutral"
    };

    /// <summary>Registers the scenes, builds the object kept across scenes and loads the map screen.</summary>
    public static void Boot()
    {
        // Application.LoadLevel looks a scene up by this key. Every map name points at the same
        // GameScene builder, so the three maps build identical fields.
        Engine.scenes["MainMenu"] = MainMenuScene;
        foreach (string map in maps)
            Engine.scenes[map] = GameScene;
        // Built before the first load so that GameDataManager.instance exists when the map
        // screen's RecordButton reads it in Start. GameDataManager and Yielder call
        // DontDestroyOnLoad on this object.
        Engine.Build(KeptObject);
        Application.LoadLevel("MainMenu");
        // The frame that loads the map screen, then its first frame.
        Engine.Step();
        Engine.Step();
    }

    private static void KeptObject()
    {
        GameObject data = Make("GameData", null, Vector3.zero);
        data.AddComponent<GameDataManager>();
        data.AddComponent<Yielder>();
        data.AddComponent<AdsWrapper>();
        data.AddComponent<AmazonGameCircleWrapper>();
        data.AddComponent<AmazonIAPWrapper>();
        data.AddComponent<EveryplayWrapper>();
        data.AddComponent<PlayServiceWrapper>();
        data.AddComponent<SoomlaTwitterWrapper>();
        data.AddComponent<IABWrapper>();
        MonetizationManager monetization = data.AddComponent<MonetizationManager>();

        Transform panel = Make("MonetizationPanel", data.transform, Vector3.zero).transform;
        monetization.overlay = Make("Overlay", panel, Vector3.zero);
        // The overlay has no sprite, so Show prints it as blank with alpha 0.80.
        monetization.overlay.AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.8f);
        monetization.playsLeftTM = Text("PlaysLeft", panel, new Vector3(0, 6, 0), "Your free plays are used up");
        monetization.watchAdButton = Button<MonetizeButtons>("WatchAdsButton", panel, new Vector3(0, 0, 0), "Watch an ad to play");
        monetization.buyGameButton = Button<MonetizeButtons>("BuyGameButton", panel, new Vector3(0, -3, 0), "Buy the game");
        monetization.nevermindButton = Button<MonetizeButtons>("NevermindButton", panel, new Vector3(0, -7, 0), "Nevermind");
    }

    private static void MainMenuScene()
    {
        GameObject camera = MakeCamera(new Vector3(0, 50, 0));
        MapScroller scroller = camera.AddComponent<MapScroller>();
        // The view moves twice as fast as the pointer (60 units of ground over 480 pixels), so that a
        // drag's release falls off the pressed map and is no tap.
        scroller.scrollSpeed = 0.25f;
        scroller.globalLight = Make("Light", null, new Vector3(0, 80, 0)).AddComponent<Light>();
        foreach (string part in new[] { "Ground", "Mountains", "Trees" })
            scroller.materials.Add(new Material { name = part });
        // Three settings for the three maps, written on a 0 to 255 scale rather than Color's 0 to
        // 1.
        scroller.lightSettings.AddRange(new[] { new Vector3(255, 244, 214), new Vector3(255, 196, 128), new Vector3(196, 220, 255) });

        MainMenu menu = Make("MainMenu", null, Vector3.zero).AddComponent<MainMenu>();
        menu.progressBarBG = Make("ProgressBarBG", menu.transform, new Vector3(0, 10, -20));
        menu.progressBarBG.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "progress background" };
        // Both progress sprites start inactive, and Show lists only active objects, so neither
        // appears until a script turns it on.
        menu.progressBarBG.SetActive(false);
        menu.progressBar = Make("ProgressBar", menu.transform, new Vector3(0, 11, -20));
        menu.progressBar.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "progress" };
        menu.progressBar.SetActive(false);
        // The label reads Off only until RecordButton.Start rewrites it from
        // GameDataManager.isRecording.
        menu.recordButton = Button<RecordButton>("RecordButton", menu.transform, new Vector3(0, 10, -25), "Recording: Off").gameObject;

        // Each list is appended to once per pass, so index i in mapScrollItems, the locked and
        // unlocked sprites and the ground, mountain and tree textures all belong to maps[i].
        foreach (string map in maps)
        {
            // The item carries its map's name, so a typed "click Desert" reaches it through
            // Program.Find.
            GameObject item = Make(map, null, Vector3.zero);
            // No sprite is set here; Show prints the item as blank until one is assigned.
            item.AddComponent<SpriteRenderer>();
            // The collider is 8 by 8 across x and z and 1 thick.
            item.AddComponent<BoxCollider>().size = new Vector3(8, 1, 8);
            item.AddComponent<MapLoader>();
            scroller.mapScrollItems.Add(item);
            menu.lockedMapSprites.Add(new Sprite { name = map + " locked" });
            menu.unLockedMapSprites.Add(new Sprite { name = map });
            scroller.ground.Add(new Texture { name = map + " ground" });
            scroller.mountains.Add(new Texture { name = map + " mountains" });
            scroller.trees.Add(new Texture { name = map + " trees" });
        }
    }

    private static void GameScene()
    {
        MakeCamera(gameCamera);
        // The box is 10 thick around y -45.5, so its top lies at -40.5, just under the bases at y
        // -39. Its 200 by 200 span matches the area Show searches for bombs and drops.
        GameObject ground = Make("Ground", null, new Vector3(0, -45.5f, 0));
        ground.tag = "Ground";
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 10, 200);

        // Nine bases on a 3 by 3 grid, 20 apart, each with its row and column neighbours.
        BaseGameObjectManager baseManager = Make("BaseGameObjectManager", null, Vector3.zero).AddComponent<BaseGameObjectManager>();
        List<Base> bases = new List<Base>();
        for (int i = 0; i < 9; i++)
        {
            // Column i % 3 and row i / 3 give x of -20, 0 or 20 and z of 20, 0 or -20. For
            // example, Base5 is at (20, -39, 0) and Base0 at (-20, -39, 20).
            GameObject go = Make("Base" + i, null, new Vector3((i % 3 - 1) * 20, -39, (1 - i / 3) * 20));
            Text("UnitCount", go.transform, new Vector3(0, 3, 0), "0");
            // A unit detects its arrival when it enters this trigger, because Unit.OnTriggerEnter
            // compares the collider's object with newBase.
            BoxCollider collider = go.AddComponent<BoxCollider>();
            collider.size = new Vector3(4, 2, 4);
            collider.isTrigger = true;
            BaseMeshManager meshes = go.AddComponent<BaseMeshManager>();
            foreach (string mesh in baseMeshes)
                meshes.baseMeshes.Add(Make(mesh, go.transform, Vector3.zero).AddComponent<MeshRenderer>());
            bases.Add(go.AddComponent<Base>());
            baseManager.baseGOs.Add(go);
        }
        // The steps i±3 always stay in the same column. For i±1 the test keeps only neighbours in
        // the same row: for i = 2, j = 3 is dropped because the row and column both differ. Base4
        // gets 1, 3, 5 and 7, while Base0 gets only 1 and 3.
        for (int i = 0; i < 9; i++)
            foreach (int j in new[] { i - 3, i - 1, i + 1, i + 3 })
                if (j >= 0 && j < 9 && (j / 3 == i / 3 || j % 3 == i % 3))
                    bases[i].AdjecentBaseList.Add(bases[j]);

        Player player1 = Make("Player1", null, Vector3.zero).AddComponent<Player>();
        AI player2 = Make("Player2", null, Vector3.zero).AddComponent<AI>();

        GameObject unit = Make("Unit", null, Vector3.zero);
        // Show skips everything tagged Unit and reports moving or thrown units through
        // MainGame.units instead.
        unit.tag = "Unit";
        Unit unitScript = unit.AddComponent<Unit>();
        unit.AddComponent<LookAt>();
        unit.AddComponent<BoxCollider>();
        // The order must follow Team (Player1, Player2, None), because Unit.ChangeMesh enables the
        // renderer whose index equals the team's value.
        foreach (string team in new[] { "Player1Mesh", "Player2Mesh", "NeutralMesh" })
            unitScript.teamMeshes.Add(Make(team, unit.transform, Vector3.zero).AddComponent<MeshRenderer>());
        Engine.MakePrefab(unit);

        // The bomb is placed far outside Show's 200 by 200 window, so an unused bomb is not
        // listed. Show calls an object a bomb by its AudioSource and its Explosion child, reported
        // off while inactive.
        GameObject bomb = Make("Bomb", null, new Vector3(2000, 2000, 2000));
        bomb.AddComponent<AudioSource>();
        Make("Explosion", bomb.transform, Vector3.zero).SetActive(false);
        Make("Bomb", bomb.transform, Vector3.zero);
        Engine.MakePrefab(bomb);

        // The name has to start with Speed, because that prefix is how Unit.OnTriggerEnter
        // recognises the pickup. The pickup sits at x 1000, off the field.
        GameObject speed = Make("Speed", null, new Vector3(1000, 0, 0));
        speed.AddComponent<FallingGOHandler>();
        BoxCollider speedCollider = speed.AddComponent<BoxCollider>();
        speedCollider.size = new Vector3(2, 2, 2);
        speedCollider.isTrigger = true;
        // A unit has no Rigidbody unless a bomb gives it one, so the pickup carries a kinematic
        // one that gravity leaves in place, letting trigger contacts register as in Unity.
        speed.AddComponent<Rigidbody>().isKinematic = true;
        Make("Parachute", speed.transform, Vector3.zero).SetActive(false);
        Engine.MakePrefab(speed);

        PowerupManager powerups = Make("PowerupManager", null, Vector3.zero).AddComponent<PowerupManager>();
        powerups.bomb = bomb;
        powerups.speedPrefab = speed;

        // The screen's texts and buttons stand aside from the field, out of the pointer's way.
        GameObject ui = Make("UI", null, new Vector3(500, 0, 0));
        UITextManager texts = ui.AddComponent<UITextManager>();
        texts.roundNumber = Text("RoundNumber", ui.transform, new Vector3(0, 0, 25), string.Empty);
        texts.p1BasesText = Text("Player1Bases", ui.transform, new Vector3(-30, 0, 25), string.Empty);
        texts.p2BasesText = Text("Player2Bases", ui.transform, new Vector3(30, 0, 25), string.Empty);

        MainGame game = Make("MainGame", null, Vector3.zero).AddComponent<MainGame>();
        game.player1 = player1;
        game.player2 = player2;
        game.unitPrefab = unit;
        // The bomb count is a child of the bomb button, so its path is UI/BombButton/BombCount.
        game.bombText = Text("BombCount", Button<BombButton>("BombButton", ui.transform, new Vector3(-40, 0, -25), "Bomb").transform, new Vector3(0, 0, -2), string.Empty);

        UIAnimation animation = ui.AddComponent<UIAnimation>();
        animation.overlay = Make("Overlay", ui.transform, new Vector3(0, 5, 0)).AddComponent<SpriteRenderer>();
        animation.overlay.color = new Color(0, 0, 0, 0.8f);
        animation.overlay.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 1, 60);
        Transform pause = Make("Pause", ui.transform, new Vector3(40, 0, 25)).transform;
        Button<RoundCompleteButtons>("PauseButton", pause, Vector3.zero, "Pause");
        animation.pauseUI = Make("PauseUI", ui.transform, Vector3.zero);
        // Several round buttons share the name Button and the script RoundCompleteButtons, so only
        // the parent tells them apart: click them as Play/Button, NextRound/Button and so on.
        Button<RoundCompleteButtons>("Button", Make("Play", animation.pauseUI.transform, Vector3.zero).transform, Vector3.zero, "Play");
        animation.pauseUI.SetActive(false);

        animation.roundCompleteUI = Make("RoundCompleteUI", ui.transform, Vector3.zero);
        Transform round = animation.roundCompleteUI.transform;
        animation.greenHouse = Make("GreenHouse", round, new Vector3(-50, 0, 0));
        animation.redHouse = Make("RedHouse", round, new Vector3(50, 0, 0));
        animation.youWin = Make("YouWin", round, new Vector3(0, 0, 10));
        animation.youWinText = Text("YouWinText", animation.youWin.transform, Vector3.zero, string.Empty);
        animation.flags = Make("Flags", round, new Vector3(0, 0, 15));
        animation.greenFlag = Make("GreenFlag", animation.flags.transform, Vector3.zero);
        animation.redFlag = Make("RedFlag", animation.flags.transform, Vector3.zero);
        animation.playerBasesText = Text("PlayerBases", round, new Vector3(-15, 0, 5), string.Empty);
        animation.aiBasesText = Text("AIBases", round, new Vector3(15, 0, 5), string.Empty);
        animation.highScoreParent = Make("HighScore", round, new Vector3(0, 0, 0));
        animation.highScore = Text("HighScoreText", animation.highScoreParent.transform, Vector3.zero, string.Empty);
        animation.nextRound = Make("NextRound", round, new Vector3(15, 0, -10));
        Button<RoundCompleteButtons>("Button", animation.nextRound.transform, Vector3.zero, "Next round");
        animation.quit = Make("Quit", round, new Vector3(-15, 0, -10));
        Button<RoundCompleteButtons>("Button", animation.quit.transform, Vector3.zero, "Quit");
        animation.twitter = Make("Twitter", round, new Vector3(15, 0, -10));
        // Button returns the collider, and the TextMesh on the same object is the Share label.
        game.twitterButtonText = Button<RoundCompleteButtons>("Button", animation.twitter.transform, Vector3.zero, "Share").GetComponent<TextMesh>();
        // RoundCompleteUI is switched off last, after its children. Each child listed here is
        // switched off on its own, so turning the panel on later still leaves it hidden until it
        // is switched on too.
        foreach (GameObject hidden in new[] { animation.greenFlag, animation.redFlag, animation.highScoreParent, animation.nextRound, animation.quit, animation.twitter, animation.roundCompleteUI })
            hidden.SetActive(false);
    }

    /// <summary>
    /// The MainCamera tag is what lets Camera.main, which Show reads, find this camera.
    /// </summary>
    private static GameObject MakeCamera(Vector3 at)
    {
        GameObject camera = Make("MainCamera", null, at);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// The parent is set before localPosition, so `at` is relative to the parent; with a null
    /// parent it is a world position.
    /// </summary>
    private static GameObject Make(string name, Transform parent, Vector3 at)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = at;
        return go;
    }

    private static TextMesh Text(string name, Transform parent, Vector3 at, string text)
    {
        GameObject go = Make(name, parent, at);
        go.AddComponent<MeshRenderer>();
        TextMesh mesh = go.AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    /// <summary>A text with a collider and the script that takes its taps.</summary>
    private static BoxCollider Button<T>(string name, Transform parent, Vector3 at, string text) where T : MonoBehaviour, new()
    {
        GameObject go = Text(name, parent, at, text).gameObject;
        go.AddComponent<T>();
        BoxCollider collider = go.AddComponent<BoxCollider>();
        collider.size = new Vector3(8, 1, 2);
        return collider;
    }
}
