// The host's scenes, built in code with just the objects and fields that the game's scripts look up;
// art is left out (blank placeholders). Each builder runs when the engine stand-in loads its scene.
using System;
using System.Linq;
using ObraNor;
using Lean;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    /// <summary>
    /// Three world scene names share the one World builder, so all three worlds get identical
    /// content. Each level name gets its own closure, so Level is told which number it is building.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Title", Title);
        Engine.AddScene("Menu", Menu);
        // The name is GameManager.SceneWorld with the world number appended. The number changes
        // nothing in what World builds.
        for (int i = 1; i <= 3; i++) Engine.AddScene(GameManager.SceneWorld + i, World);
        Engine.AddScene(GameManager.SceneWorldShared, WorldShared);
        for (int i = 1; i <= GameManager.levelCount; i++)
        {
            // Copying the counter is needed. A C# for loop has a single variable i, so a lambda
            // that captured i directly would see levelCount + 1 for every level once the loop has
            // ended.
            int number = i;
            Engine.AddScene(GameManager.SceneLevel + i, () => Level(number));
        }
        Engine.AddScene(GameManager.SceneLevelShared, LevelShared);
        Engine.AddScene("AdMobExample", AdMobExample);
    }

    // HELPERS

    static GameObject Make(string name, Transform parent = null, Vector3 position = default, params Type[] types)
    {
        // The components in types are attached as the object is made, before anything is parented
        // or positioned.
        GameObject go = new GameObject(name, types);
        // Passing false keeps the given position local to the parent. With a null parent the
        // object stays at the root, so local and world position are the same.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Makes an object carrying one component and hands back the component. Callers reach the
    /// object through its transform or gameObject.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component =>
        Make(name, parent, position).AddComponent<T>();

    /// <summary>
    /// Because the object starts inactive, Unity holds back Awake and Start of any component later
    /// added to it until something activates it.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A button whose onClick holds the listeners in order, as a scene's serialized onClick does.</summary>
    static Button Btn(string name, Transform parent, params UnityAction[] listeners) =>
        Listen(Make(name, parent, default, typeof(RectTransform)).AddComponent<Button>(), listeners);

    /// <summary>A button on the canvas's panel: the canvas's click sound, then the handlers.</summary>
    static Button Btn(string name, CanvasBase canvas, params UnityAction[] handlers) =>
        Btn(name, Panel(canvas), handlers.Prepend(canvas.PlayClickSfx).ToArray());

    /// <summary>
    /// Listeners are added in array order, and onClick calls its runtime listeners in the order
    /// they were added. The canvas overload of Btn relies on this to play the click sound before
    /// its handlers.
    /// </summary>
    static Button Listen(Button button, params UnityAction[] listeners)
    {
        foreach (UnityAction listener in listeners) button.onClick.AddListener(listener);
        return button;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Hidden(name, null);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    /// <summary>
    /// The MainCamera tag is what Camera.main looks for. Extra component types are attached first,
    /// then ScreenColorTransition, and the Camera comes last.
    /// </summary>
    static Camera MainCamera(Vector3 position, Vector3 euler, params Type[] components)
    {
        GameObject go = Make("Main Camera", null, position, components);
        go.tag = "MainCamera";
        go.transform.eulerAngles = euler;
        go.AddComponent<ScreenColorTransition>();
        return go.AddComponent<Camera>();
    }

    /// <summary>
    /// landing and quit may be null, as in Title. Every element passed in ends up as a child of the
    /// manager's object, which also carries a CanvasGroup.
    /// </summary>
    static NavigationManager Navigation(string landing, string quit, params NavigationElement[] elements)
    {
        NavigationManager nm = Make("NavigationManager", null, default, typeof(CanvasGroup)).AddComponent<NavigationManager>();
        nm.windowNameLanding = landing;
        nm.dialogNameQuit = quit;
        nm.navigationElements = elements;
        // Reparenting with false keeps each element's local position, and it leaves each element's
        // active state as it was. Canvases made by Canvas<T> therefore stay hidden under the
        // manager.
        foreach (NavigationElement element in elements) element.transform.SetParent(nm.transform, false);
        return nm;
    }

    /// <summary>A hidden canvas named as its navigation tag, whose first child is the panel CanvasBase
    /// animates; level canvases hold a "PanelBlur" as that panel's first child.</summary>
    static T Canvas<T>(bool blur = false, bool hidden = true) where T : CanvasBase
    {
        // The object's name is the canvas type's name, for example CanvasWorld. WorldShared passes
        // that name back to Navigation through canvas.name.
        GameObject go = Make(typeof(T).Name, null, default, typeof(GraphicRaycaster), typeof(CanvasScaler));
        Transform panel = Make("Panel", go.transform, default, typeof(RectTransform)).transform;
        // PanelBlur is made before anything else is put on the panel, so it stays the panel's
        // first child even after labels and buttons are added.
        if (blur) Make("PanelBlur", panel, default, typeof(RectTransform), typeof(Image));
        // The object is deactivated before the canvas script is added, so that script's Awake
        // waits until navigation shows it. hidden: false, as CanvasShared uses, lets it wake at
        // once.
        if (hidden) go.SetActive(false);
        T canvas = go.AddComponent<T>();
        // The click node is the canvas's second child, after Panel. GetChild(0) therefore still
        // finds the panel.
        canvas.audioClick = Add<InAudioNode>("Click", go.transform);
        return canvas;
    }

    /// <summary>
    /// Only valid for objects built by Canvas&lt;T&gt;, whose first child is always Panel.
    /// </summary>
    static Transform Panel(Component canvas) => canvas.transform.GetChild(0);

    static InMusicGroup Music(string name) => Add<InMusicGroup>(name);

    /// <summary>
    /// The layer is looked up by its name, so scripts that test layers see Platform, End,
    /// Activator, Zone or Portal. trigger chooses between a box that blocks and one that only
    /// reports overlaps.
    /// </summary>
    static GameObject Solid(string name, string layer, Vector3 position, Vector3 size, bool trigger, Transform parent = null)
    {
        GameObject go = Make(name, parent, position);
        go.layer = LayerMask.NameToLayer(layer);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    // SCENES

    static void Title()
    {
        // The title scene registers only its own canvas, with null for both the landing window and
        // the quit dialog. TitleController is given that manager.
        MainCamera(new Vector3(0, 1, -10), Vector3.zero);
        Add<GS_AdMobHelper>("GS_AdMobHelper");
        Add<GlobalizationManager>("GlobalizationManager");
        CanvasTitle canvas = Canvas<CanvasTitle>();
        Label("LabelTap", Panel(canvas), "Get ready");
        NavigationManager nm = Navigation(null, null, canvas);
        TitleController title = Add<TitleController>("TitleController");
        title.navigationManager = nm;
    }

    static void Menu()
    {
        Camera camera = MainCamera(new Vector3(0, 1, -10), Vector3.zero);
        camera.gameObject.AddComponent<GraphicsManager>();

        // MenuController is made first because the settings, gifts and worlds canvases below each
        // keep a reference to it.
        MenuController menu = Make("MenuController").AddComponent<MenuController>();
        // The menu ball is an empty parent object with a child named Ball.
        menu.ball = Make("MenuBall");
        Make("Ball", menu.ball.transform);
        menu.videoAdManager = Add<VideoAdManager>("VideoAdManager");
        menu.backgroundMusic = Music("MenuMusic");
        Add<IAPManager>("IAPManager");

        CanvasMenu canvasMenu = Canvas<CanvasMenu>();
        Transform p = Panel(canvasMenu);
        canvasMenu.menuController = menu;
        canvasMenu.buttonPremium = Btn("ButtonPremium", canvasMenu, canvasMenu.OnPremiumClick).gameObject;
        canvasMenu.buttonGifts = Btn("ButtonGifts", canvasMenu, canvasMenu.OnGiftsClick).gameObject;
        // ButtonDeals is put straight on the panel with no listeners at all, not even the click
        // sound that every other menu button plays.
        canvasMenu.buttonDeals = Btn("ButtonDeals", p).gameObject;
        Btn("ButtonSettings", canvasMenu, canvasMenu.OnSettingsClick);
        Btn("ButtonAbout", canvasMenu, canvasMenu.OnAboutClick);
        Btn("ButtonMore", canvasMenu, canvasMenu.OnMoreClick);
        Btn("ButtonPlay", canvasMenu, canvasMenu.OnActionClick);
        Btn("ButtonQuit", canvasMenu, canvasMenu.OnQuitClick);
        PromoButton promo = Add<PromoButton>("PromoButton", p);
        promo.IdAndroid = "com.studio.example.othergame";
        // The promo button is wired by hand because its handler lives on the PromoButton
        // component. It keeps the usual order: the menu's click sound, then OnClick.
        Listen(promo.gameObject.AddComponent<Button>(), canvasMenu.PlayClickSfx, promo.OnClick);
        canvasMenu.giftsIndicator = Make("GiftsIndicator", p);
        canvasMenu.labelGifts = Label("LabelGifts", canvasMenu.giftsIndicator.transform);

        CanvasPremium canvasPremium = Canvas<CanvasPremium>();
        canvasPremium.labelPrice = Label("LabelPrice", Panel(canvasPremium), "-");
        // The premium canvas is given the menu's premium button object; it has no button of its
        // own.
        canvasPremium.buttonPremium = canvasMenu.buttonPremium;
        Btn("ButtonBuy", canvasPremium, canvasPremium.OnBuyClick);
        Btn("ButtonBack", canvasPremium, canvasPremium.GoBack);

        CanvasSettings canvasSettings = Canvas<CanvasSettings>();
        canvasSettings.menuController = menu;
        // A single click on a toggle runs three listeners in order: the settings click sound, the
        // toggle's own OnToggle, then the settings handler. Three images hang under each toggle,
        // for example ButtonMusicLevel1 to ButtonMusicLevel3.
        ToggleButton Toggle(string name, UnityAction handler)
        {
            ToggleButton toggle = Add<ToggleButton>(name, Panel(canvasSettings));
            Listen(toggle.gameObject.AddComponent<Button>(), canvasSettings.PlayClickSfx, toggle.OnToggle, handler);
            toggle.levelImages = Enumerable.Range(1, 3).Select(i => Add<Image>(name + "Level" + i, toggle.transform)).ToArray();
            return toggle;
        }
        canvasSettings.buttonMusic = Toggle("ButtonMusic", canvasSettings.OnMusicClick);
        canvasSettings.buttonSound = Toggle("ButtonSound", canvasSettings.OnSoundClick);
        canvasSettings.buttonGraphics = Toggle("ButtonGraphics", canvasSettings.OnGraphicsClick);
        Btn("ButtonBack", canvasSettings, canvasSettings.GoBack);

        CanvasAbout canvasAbout = Canvas<CanvasAbout>();
        canvasAbout.labelVersion = Label("LabelVersion", Panel(canvasAbout));
        Btn("ButtonWebsite", canvasAbout, canvasAbout.OnWebsiteClick);
        Btn("ButtonFacebook", canvasAbout, canvasAbout.OnFacebookClick);
        Btn("ButtonTwitter", canvasAbout, canvasAbout.OnTwitterClick);
        Btn("ButtonGames", canvasAbout, canvasAbout.OnGamesClick);
        Btn("ButtonBack", canvasAbout, canvasAbout.GoBack);

        CanvasMore canvasMore = Canvas<CanvasMore>();
        Btn("ButtonPrivacy", canvasMore, canvasMore.OnPrivacyClick);
        Btn("ButtonFeedback", canvasMore, canvasMore.OnFeedbackClick);
        Btn("ButtonFeatureRequest", canvasMore, canvasMore.OnFeatureRequestClick);
        Btn("ButtonBack", canvasMore, canvasMore.GoBack);

        CanvasGifts canvasGifts = Canvas<CanvasGifts>();
        canvasGifts.menuController = menu;
        p = Panel(canvasGifts);
        canvasGifts.rewardRate = Make("RewardRate", p);
        canvasGifts.rewardFacebook = Make("RewardFacebook", p);
        canvasGifts.rewardTwitter = Make("RewardTwitter", p);
        canvasGifts.rewardGooglePlus = Make("RewardGooglePlus", p);
        canvasGifts.buttonVideo = Btn("ButtonVideo", canvasGifts, canvasGifts.OnVideoClick).gameObject;
        Btn("ButtonRate", canvasGifts, canvasGifts.OnRateClick);
        Btn("ButtonFacebook", canvasGifts, canvasGifts.OnFacebookClick);
        Btn("ButtonTwitter", canvasGifts, canvasGifts.OnTwitterClick);
        Btn("ButtonGooglePlus", canvasGifts, canvasGifts.OnGooglePlusClick);
        Btn("ButtonBack", canvasGifts, canvasGifts.GoBack);

        CanvasWorlds canvasWorlds = Canvas<CanvasWorlds>();
        p = Panel(canvasWorlds);
        canvasWorlds.menuController = menu;
        canvasWorlds.buttonPrev = Btn("ButtonPrev", canvasWorlds, canvasWorlds.OnPrevClick);
        canvasWorlds.buttonNext = Btn("ButtonNext", canvasWorlds, canvasWorlds.OnNextClick);
        canvasWorlds.buttonStart = Btn("ButtonStart", canvasWorlds, canvasWorlds.OnStartClick);
        Btn("ButtonBack", canvasWorlds, canvasWorlds.GoBack);
        canvasWorlds.labelWorld = Label("LabelWorld", p);
        canvasWorlds.labelCrystals = Label("LabelCrystals", p);
        canvasWorlds.imageWorld = Add<Image>("ImageWorld", p);
        canvasWorlds.panelLocked = Make("PanelLocked", p);
        canvasWorlds.labelRequirement = Label("LabelRequirement", canvasWorlds.panelLocked.transform);
        canvasWorlds.panelUnlocked = Make("PanelUnlocked", p);
        // The sprites are made in code and named World1 to World3, one for each world scene that
        // Register adds.
        canvasWorlds.worldSprites = Enumerable.Range(1, 3).Select(i => new Sprite { name = "World" + i }).ToArray();

        CanvasQuit canvasQuit = Canvas<CanvasQuit>();
        Btn("ButtonYes", canvasQuit, canvasQuit.OnYesClick);
        Btn("ButtonNo", canvasQuit, canvasQuit.GoBack);
        // Navigation is built after every menu canvas so that it can reparent them all.
        // CanvasMenu.Tag names the landing window and CanvasQuit.Tag the quit dialog.
        menu.navigationManager = Navigation(CanvasMenu.Tag, CanvasQuit.Tag,
            canvasMenu, canvasPremium, canvasSettings, canvasAbout, canvasMore, canvasGifts, canvasWorlds, canvasQuit);

        // CanvasShared is left active and kept out of Navigation, so it is not one of the windows
        // the manager switches between.
        CanvasShared canvasShared = Canvas<CanvasShared>(hidden: false);
        canvasShared.labelCrystals = Label("LabelTotalCrystals", Panel(canvasShared));
    }

    static void World()
    {
        // No camera, player or canvas is made here; WorldShared builds those. World adds only the
        // controller and its level items.
        WorldController world = Make("WorldController").AddComponent<WorldController>();
        world.gameObject.tag = "GameController";
        world.backgroundMusic = Music("WorldMusic");
        // One item is made per level, 2 units apart along x: Item01 at x = 2, Item02 at x = 4, and
        // so on. D2 pads the number, so item 7 is named Item07.
        world.items = Enumerable.Range(1, GameManager.levelsPerWorld).Select(i =>
        {
            WorldItem item = Add<WorldItem>("Item" + i.ToString("D2"), null, new Vector3(i * 2, 0, 0));
            item.gameObject.AddComponent<BoxCollider>();
            item.label = Add<TextMesh>("Label" + i.ToString("D2"), item.transform);
            item.glow = Make("Glow", item.transform);
            // Each item gets three empty crystal children, Crystal1 to Crystal3.
            item.crystals = Enumerable.Range(1, 3).Select(c => Make("Crystal" + c, item.transform)).ToArray();
            return item;
        }).ToArray();
    }

    static void WorldShared()
    {
        MainCamera(new Vector3(0, 10, -10), new Vector3(45, 0, 0));
        GameObject ball = Make("Player");
        ball.tag = "Player";
        Make("Ball", ball.transform);

        // Leg i leads from item i - 1 (the start for leg 0) to item i, one waypoint at each end.
        Transform path = Make("Path").transform;
        // The loop runs levelsPerWorld + 1 legs, from 0 to levelsPerWorld inclusive. Leg 0 runs
        // from x = 0 to x = 2, where Item01 sits, and leg 3 runs from x = 6 (Item03) to x = 8.
        for (int leg = 0; leg <= GameManager.levelsPerWorld; leg++)
        {
            Transform t = Make("Leg" + leg.ToString("D2"), path).transform;
            Make("From", t, new Vector3(leg * 2, 0, 0));
            Make("To", t, new Vector3(leg * 2 + 2, 0, 0));
        }

        CanvasWorld canvas = Canvas<CanvasWorld>();
        Transform p = Panel(canvas);
        canvas.labelLevel = Label("LabelLevel", p);
        canvas.labelWorld = Label("LabelWorld", p);
        canvas.labelCrystals = Label("LabelCrystals", p);
        canvas.buttonPrev = Btn("ButtonPrev", canvas, canvas.OnPrevClick);
        canvas.buttonNext = Btn("ButtonNext", canvas, canvas.OnNextClick);
        Btn("ButtonStart", canvas, canvas.OnStartClick);
        Btn("ButtonMenu", canvas, canvas.OnMenuClick);
        // The world canvas is its own landing window, named by its object name, CanvasWorld. There
        // is no quit dialog.
        Navigation(canvas.name, null, canvas);

        CanvasShared canvasShared = Canvas<CanvasShared>(hidden: false);
        canvasShared.labelCrystals = Label("LabelTotalCrystals", Panel(canvasShared));
    }

    static void Level(int number)
    {
        GameController game = Make("GameController").AddComponent<GameController>();
        game.gameObject.tag = "GameController";
        game.backgroundMusic = Music("LevelMusic");
        // Only level 1 is given tutorial text. Every other level leaves those fields as they are.
        if (number == 1)
        {
            game.tutorialTitle = "How to play";
            game.tutorialTouch = "Swipe to roll the ball, tap to jump.";
            game.tutorialKeyboard = "Roll the ball with the arrow keys, jump with space.";
        }

        Make("Respawn", null, new Vector3(0, 0.5f, 0)).tag = "Respawn";
        // The floor box is centred at y = -0.5 and is 1 high, so its top is at y = 0. It spans x
        // from -5 to 5 and z from -6 to 14, which covers the respawn point, the crystals and the
        // flag at z = 12.
        Solid("Floor", "Platform", new Vector3(0, -0.5f, 4), new Vector3(10, 1, 20), false);

        for (int i = 1; i <= 3; i++)
        {
            // The crystals sit at x = -2, 0 and 2, at z = 4, half a unit above the floor.
            CrystalController crystal = Add<CrystalController>("Crystal" + i, null, new Vector3(i * 2 - 4, 0.5f, 4));
            GameObject mesh = Make("Mesh", crystal.transform);
            // The Crystal layer and the trigger collider are on the Mesh child, not on the object
            // that carries CrystalController.
            mesh.layer = LayerMask.NameToLayer("Crystal");
            mesh.AddComponent<MeshCollider>().isTrigger = true;
            Add<ParticleSystem>("FireFlies", crystal.transform);
            crystal.glow = Make("Glow", crystal.transform).transform;
        }

        FlagController flag = Add<FlagController>("Flag", null, new Vector3(0, 0, 12));
        flag.cloth = Make("Cloth", flag.transform, new Vector3(0, 0.75f, 0)).transform;
        // The pole is a 1 by 3 by 1 trigger on the End layer, sitting at the flag's origin.
        Solid("Pole", "End", Vector3.zero, new Vector3(1, 3, 1), true, flag.transform);

        LiftController lift = Add<LiftController>("Lift", null, new Vector3(6, 0, 0));
        // autoStart is turned off. The only thing in the scene that refers to the lift is the
        // activator's list, set below.
        lift.autoStart = false;
        Solid("LiftPlatform", "Platform", Vector3.zero, new Vector3(2, 0.5f, 2), false, lift.transform);
        Make("LiftBottom", lift.transform);
        // LiftBottom is at the lift's origin and LiftTop is 3 units above it.
        Make("LiftTop", lift.transform, new Vector3(0, 3, 0));

        // The activator is a unit trigger at x = 3. Its mesh child sits 0.475 below it.
        ActivatorController activator = Solid("Activator", "Activator", new Vector3(3, 0, 0), Vector3.one, true).AddComponent<ActivatorController>();
        Make("ActivatorMesh", activator.transform, new Vector3(0, -0.475f, 0));
        activator.activatableObjects = new ActivatableObject[] { lift };

        ZoneController zone = Solid("JumpZone", "Zone", new Vector3(-3, 0, 2), Vector3.one, true).AddComponent<ZoneController>();
        zone.type = ZoneType.Jump;
        // The jump zone is a unit trigger at (-3, 0, 2) whose force points straight up with
        // strength 8.
        zone.force = new Vector3(0, 8, 0);

        PortalController blue = Solid("PortalBlue", "Portal", new Vector3(-3, 0.5f, 6), Vector3.one, true).AddComponent<PortalController>();
        PortalController yellow = Solid("PortalYellow", "Portal", new Vector3(3, 0.5f, 10), Vector3.one, true).AddComponent<PortalController>();
        // Each portal's destination is the other one, so the pair is linked both ways. Only the
        // blue portal sets isBlue.
        blue.isBlue = true;
        blue.destination = yellow.transform;
        yellow.destination = blue.transform;

        Add<Light>("Light", null, new Vector3(0, 5, 0)).gameObject.AddComponent<lightScript>();
        // The effect's chosenEffect is an inactive prefab-like object, placed at the flag's
        // position.
        Add<loopScript>("Effect", null, new Vector3(0, 0, 12)).chosenEffect = Prefab("EffectPrefab");
    }

    static void LevelShared()
    {
        // The image-effect types are attached as the camera object is created. GraphicsManager is
        // added after the Camera.
        MainCamera(new Vector3(0, 10, -6), new Vector3(45, 0, 0), typeof(ColorCorrectionCurves), typeof(Kirnu.MarvelousBloom),
            typeof(Smaa.SMAA), typeof(BlurBehind), typeof(ScreenTextureBlend)).gameObject.AddComponent<GraphicsManager>();

        GameObject player = Make("Player", null, new Vector3(0, 0.5f, 0), typeof(Rigidbody), typeof(SphereCollider));
        player.tag = "Player";
        BallController ball = player.AddComponent<BallController>();
        ball.audioSourceSfx = player.AddComponent<AudioSource>();
        ball.audioSourceRoll = player.AddComponent<AudioSource>();
        ball.audioSourceRoll.clip = new AudioClip { name = "Roll" };
        // Reflection gives every public AudioClip field of BallController a named clip. Cutting
        // the first five characters turns a field such as audioJump into a clip named Jump.
        foreach (var field in typeof(BallController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(ball, new AudioClip { name = field.Name.Substring("audio".Length) });
        ball.prefabSparks = Prefab("Sparks");
        ball.prefabImpact = Prefab("Impact");
        ball.prefabCollision = Prefab("Collision");
        ball.prefabJump = Prefab("Jump");
        ball.prefabDisappear = Prefab("Disappear");
        ball.prefabTeleportBlue = Prefab("TeleportBlue");
        ball.prefabTeleportYellow = Prefab("TeleportYellow");

        ShadowProjector shadow = Add<ShadowProjector>("Shadow");
        shadow.shadowCaster = player.transform;
        // Both shadow updates are set to Continuous, and the projector follows the player's
        // transform.
        shadow.heightUpdate = shadow.sizeUpdate = ShadowUpdateMode.Continuous;
        Add<MeshRenderer>("ShadowMesh", shadow.transform);

        Add<VideoAdManager>("VideoAdManager");
        Add<GameMonitor>("GameMonitor");
        Add<LeanTouch>("LeanTouch");

        CanvasScreenshot screenshot = Add<CanvasScreenshot>("CanvasScreenshot");
        // The screenshot's labels sit under a Content child that starts inactive.
        GameObject content = Hidden("Content", screenshot.transform);
        screenshot.labelTime = Add<TextMesh>("LabelScreenshotTime", content.transform);
        screenshot.labelCrystals = Add<TextMesh>("LabelScreenshotCrystals", content.transform);

        // Passing true gives this canvas, and the three after it, a PanelBlur as the first child
        // of the panel.
        CanvasGame canvasGame = Canvas<CanvasGame>(true);
        Transform p = Panel(canvasGame);
        canvasGame.ball = ball;
        // The labels start with the texts for a fresh run: 0 of 3 crystals and a level time of
        // 000.
        canvasGame.labelCrystals = Label("LabelCrystals", p, "0 / 3");
        canvasGame.labelLevelTime = Label("LabelLevelTime", p, "000");
        canvasGame.labelBestTime = Label("LabelBestTime", p);
        canvasGame.panelLevel = Make("PanelLevel", p, default, typeof(Image));
        canvasGame.labelLevel = Make("LabelLevel", p, default, typeof(Text));
        canvasGame.panelTutorial = Hidden("PanelTutorial", p);
        canvasGame.labelTutorialTitle = Label("LabelTutorialTitle", canvasGame.panelTutorial.transform);
        canvasGame.labelTutorialDescription = Label("LabelTutorialDescription", canvasGame.panelTutorial.transform);
        // ButtonMinimize goes on the tutorial panel, not the canvas panel, so it is built with the
        // plain Btn. The click sound is passed in first by hand.
        Btn("ButtonMinimize", canvasGame.panelTutorial.transform, canvasGame.PlayClickSfx, canvasGame.OnMinimizeClick);
        canvasGame.buttonTutorial = Btn("ButtonTutorial", canvasGame, canvasGame.OnTutorialClick).gameObject;
        // The tutorial button starts inactive. The tutorial panel above is inactive too.
        canvasGame.buttonTutorial.SetActive(false);
        Btn("ButtonPause", canvasGame, canvasGame.OnPauseClick);

        CanvasPause canvasPause = Canvas<CanvasPause>(true);
        Btn("ButtonResume", canvasPause, canvasPause.OnResumeClick);
        Btn("ButtonRestart", canvasPause, canvasPause.OnRestartClick);
        Btn("ButtonMenu", canvasPause, canvasPause.OnMenuClick);

        CanvasComplete canvasComplete = Canvas<CanvasComplete>(true);
        p = Panel(canvasComplete);
        canvasComplete.buttonNext = Btn("ButtonNext", canvasComplete, canvasComplete.OnNextClick);
        canvasComplete.buttonVideo = Btn("ButtonVideo", canvasComplete, canvasComplete.OnVideoClick).gameObject;
        canvasComplete.buttonShare = Btn("ButtonShare", canvasComplete, canvasComplete.OnShareClick).gameObject;
        Btn("ButtonRestart", canvasComplete, canvasComplete.OnRestartClick);
        Btn("ButtonMenu", canvasComplete, canvasComplete.OnMenuClick);
        canvasComplete.imageScreenshot = Add<RawImage>("ImageScreenshot", p);
        // panels holds just the one buttons panel.
        canvasComplete.panels = new[] { (RectTransform)Make("PanelButtons", p, default, typeof(RectTransform)).transform };
        canvasComplete.starImages = Enumerable.Range(1, 3).Select(i => Add<Image>("Star" + i, p)).ToArray();

        CanvasRating canvasRating = Canvas<CanvasRating>(true);
        p = Panel(canvasRating);
        // The canvas's buttonLater field gets ButtonRate's transform. The cast is valid because
        // Btn makes every button with a RectTransform.
        canvasRating.buttonLater = (RectTransform)Btn("ButtonRate", canvasRating, canvasRating.OnRateClick).transform;
        canvasRating.buttonNoThanks = (RectTransform)Btn("ButtonNoThanks", canvasRating, canvasRating.OnNoThanksClick).transform;
        Btn("ButtonBack", canvasRating, canvasRating.OnBackClick);

        // The game canvas is the landing window, and there is no quit dialog.
        Navigation(CanvasGame.Tag, null, canvasGame, canvasPause, canvasComplete, canvasRating);
    }

    static void AdMobExample()
    {
        // The helper is made before the example. The example's buttons sit right under it and play
        // no click sound.
        Add<GS_AdMobHelper>("GS_AdMobHelper");
        GS_AdMobHelperExample example = Add<GS_AdMobHelperExample>("GS_AdMobHelperExample");
        example.statusTxt = Label("StatusText", example.transform);
        Btn("ButtonCache", example.transform, example.CacheInterstitial);
        Btn("ButtonShow", example.transform, example.ShowInterstitial);
        Btn("ButtonBanner", example.transform, example.ShowBanner);
        Btn("ButtonHide", example.transform, example.HideBanner);
        Btn("ButtonSupport", example.transform, example.Support);
    }
}
