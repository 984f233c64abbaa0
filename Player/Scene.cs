// The one scene, composed in code as the editor's scene file would hold it: built inactive, wired, then
// activated, so Awake and OnEnable see their fields set. Art and sound are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Creates a named object under parent, or as a root when parent is null, at local (x, y) with
    /// a rect size of w×h. The cast to RectTransform requires every new object's transform to be
    /// one.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent?.transform, false);
        g.transform.localPosition = new Vector3(x, y);
        ((RectTransform)g.transform).sizeDelta = new Vector2(w, h);
        return g;
    }
    /// <summary>
    /// Each component lands on a new child object of its own, at the parent's origin and 100×100,
    /// not on parent itself.
    /// </summary>
    static T Add<T>(GameObject parent, string name) where T : Component => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// Builds a w×h texture that is white where opaque(x, y) holds and clear elsewhere, or all
    /// white when opaque is null. Flat index i maps to x = i % w and y = i / w, so with w = 16, i =
    /// 20 gives (4, 1). The sprite covers the whole texture with its pivot in the middle.
    /// </summary>
    static Sprite Art(string name, int w = 8, int h = 8, System.Func<int, int, bool> opaque = null)
    {
        var t = new Texture2D(w, h) { name = name };
        t.SetPixels(Enumerable.Range(0, w * h).Select(i => opaque == null || opaque(i % w, i / w) ? Color.white : Color.clear).ToArray());
        t.Apply();
        return Sprite.Create(t, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
    }
    /// <summary>
    /// Each image gets a fresh 8×8 white sprite named after its object.
    /// </summary>
    static Image Img(GameObject parent, string name) { var i = Add<Image>(parent, name); i.sprite = Art(name); return i; }
    static Text Txt(GameObject parent, string name, string text) { var t = Add<Text>(parent, name); t.text = text; return t; }
    /// <summary>
    /// The Button joins the Image on the same new child, and a listener is added only when one is
    /// given.
    /// </summary>
    static Button Btn(GameObject parent, string name, UnityAction onClick = null)
    {
        var b = Img(parent, name).gameObject.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }
    /// <summary>
    /// Marks a button with a child image named lock.
    /// </summary>
    static void Locked(Button b) => Img(b.gameObject, "lock");
    /// <summary>
    /// The tag goes on the sound's own object. playOnAwake is off so activating the scene plays
    /// nothing, and the clip is 44100 samples of one channel at 44100 Hz, one second long.
    /// </summary>
    static AudioSource Sound(GameObject parent, string name, string tag = "Untagged")
    {
        var a = Add<AudioSource>(parent, name);
        a.tag = tag;
        a.playOnAwake = false;
        a.clip = AudioClip.Create(name, 44100, 1, 44100, false);
        return a;
    }
    /// <summary>
    /// Three sources named name0, name1 and name2, each on its own child.
    /// </summary>
    static AudioSource[] Sounds(GameObject parent, string name) => Enumerable.Range(0, 3).Select(i => Sound(parent, name + i)).ToArray();
    /// <summary>
    /// Alpha and active state are set together, so a hidden screen is both transparent and
    /// inactive, and components under it do not run until it is activated.
    /// </summary>
    static CanvasGroup Screen(GameObject canvas, string name, bool shown)
    {
        var g = Add<CanvasGroup>(canvas, name);
        g.alpha = shown ? 1 : 0;
        g.gameObject.SetActive(shown);
        return g;
    }

    public static void Load()
    {
        var scene = new GameObject("Scene");
        scene.SetActive(false);

        var camera = Add<Camera>(scene, "MainCamera");
        camera.orthographicSize = 13;
        // TrackCamera is a second camera under MainCamera; its TrackParentCamera gets a child Quad
        // carrying both a mesh filter and a renderer.
        var track = Add<Camera>(camera.gameObject, "TrackCamera").gameObject.AddComponent<TrackParentCamera>();
        track.quadFilter = Add<MeshFilter>(track.gameObject, "Quad");
        track.quadFilter.gameObject.AddComponent<MeshRenderer>();

        var sounds = Make("Sounds", scene);
        // Only the two click sounds get VSound; SyropIn carries just its tag.
        Sound(sounds, "click_menu", "Click").gameObject.AddComponent<VSound>();
        Sound(sounds, "click_back", "BackClick").gameObject.AddComponent<VSound>();
        Sound(sounds, "SyropIn", "SyropIn");

        // Physics: the manager, the drink's spawners above the glass, the clean fixture and the fruit container.
        var liquid = Make("Liquid", scene);
        // Liquid stays inactive when the scene turns on at the end, so its manager, controller and
        // spawners wait until something activates it; GameMode receives it as liquidPhysicsObj.
        liquid.SetActive(false);
        var lp = liquid.AddComponent<LPManager>();
        var particles = Add<LPParticleSystem>(liquid, "Particles");
        // One particle system is shared by the drink spawners here and the syrop spawners built
        // with the game screen.
        lp.ParticleSystems = new[] { particles };
        var lc = liquid.AddComponent<LiquidController>();
        lc.lpManager = lp;
        for (int i = 0; i < 2; i++)
        {
            // i - 0.5f puts the two spawners at x = -0.5 and 0.5, both at y = 5.
            var s = Make("Spawner" + i, liquid, i - 0.5f, 5);
            s.tag = "ParticleSpawner";
            s.AddComponent<LPParticleGroup>();
            var spawner = s.AddComponent<LPParticleSpawner>();
            spawner.system = particles;
            spawner.rate = 60;
            lc.particleSpawnerL.Add(spawner);
        }
        lc.cleanFixture = Add<LPFixture>(liquid, "Clean");
        // Fruits sits at (0, 2) inside Liquid, so it is inactive along with it.
        var fruitTrans = Make("Fruits", liquid, 0, 2).transform;

        var main = Make("Main", scene);
        var game = main.AddComponent<Game>();
        main.AddComponent<Share>();
        main.AddComponent<AndroidExtras>();
        game.preferences = main.AddComponent<VSharedPreferences>();
        game.urlMoreGames = "https://example.com/more-games";
        game.urlPolicy = "https://example.com/privacy-policy";

        // DataBase sits on its own child of the scene, not on Main, and Game reaches it through
        // game.db.
        var db = game.db = Add<DataBase>(scene, "DataBase");
        // The drink order matters: the lock flags below and the choose buttons are built in this
        // same order.
        db.drinks = new List<DataBase.Drink> {
            new DataBase.Drink { name = "Cola", color = new Color(0.35f, 0.1f, 0.05f), fruitID = "0,1", fruitCount = 2 },
            new DataBase.Drink { name = "Orange", color = new Color(1, 0.6f, 0), fruitID = "1,2", fruitCount = 3 },
            new DataBase.Drink { name = "Milk", color = Color.white, fruitID = "0", fruitCount = 2 },
            new DataBase.Drink { name = "Mojito", color = new Color(0.6f, 0.9f, 0.5f), fruitID = "1,3", fruitCount = 4 },
        };
        // One entry per drink in list order: Cola and Orange get false, Milk and Mojito get true,
        // each with an empty int list.
        game.dataSave = new DataSave { drinkLockList = new[] { false, false, true, true }.Select(l => new DataSave.DrinkLock(l, new List<int>())).ToList() };
        // Prefabs lie under an inactive holder, so only their copies take part.
        var prefabs = Make("Prefabs", scene);
        prefabs.SetActive(false);
        // Four fruits with costs 0, 0, 20 and 50, each with a one-object prefab list. The fruit
        // pad later gets one button per entry, so adding a fruit here adds a button.
        foreach (var (name, cost) in new[] { ("Ice", 0), ("Lemon", 0), ("Cherry", 20), ("Mint", 50) })
        {
            var prefab = Make(name, prefabs);
            prefab.AddComponent<LPBody>();
            prefab.AddComponent<FruitParticle>().coin = 1;
            db.fruit.Add(new DataBase.Fruit { name = name, cost = cost, prefabObjList = new List<GameObject> { prefab } });
        }
        // The liquid drop prefab gets its rigidbody, renderer and own transform wired to itself,
        // plus a child sprite.
        var drop = Add<LiquidParticle>(prefabs, "LiquidParticle");
        drop.rigid = drop.gameObject.AddComponent<Rigidbody2D>();
        drop.renderer = drop.gameObject.AddComponent<MeshRenderer>();
        drop.particleTrans = drop.transform;
        drop.sprite = Add<SpriteRenderer>(drop.gameObject, "LiquidSprite");

        // The canvas sits at half its 1080×1920 size, (540, 960).
        var canvas = Make("Canvas", scene, 540, 960, 1080, 1920);
        canvas.AddComponent<Canvas>();

        // Menu
        var menu = game.menuCanvasGroup = Screen(canvas, "Menu", true);
        var m = menu.gameObject;
        var title = Txt(m, "Title", "Pour a drink!");
        title.gameObject.AddComponent<LocalizeText>().text_ru = "Налей[enter]напиток!";
        Btn(m, "btnPlay", game.btnPlay);
        Btn(m, "btnMoreGames", game.btnMoreGames);
        Btn(m, "btnPolicy", game.btnPolicy);
        Btn(m, "btnLicension", game.btnLicension);
        Btn(m, "btnSound", game.btnSound);
        Btn(m, "btnVibro", game.btnVibro);
        // SwitchSound gets two sprites, off then on; SwitchVibro below gets only its type.
        var switchSound = Btn(m, "SwitchSound").gameObject.AddComponent<VButtonSwitch>();
        switchSound.type = VButtonSwitch.ButtonType.sound;
        switchSound.spriteList = new List<Sprite> { Art("sound_off"), Art("sound_on") };
        Btn(m, "SwitchVibro").gameObject.AddComponent<VButtonSwitch>().type = VButtonSwitch.ButtonType.vibro;
        var anim = Make("Anim", m).AddComponent<Anim>();
        anim.Open = Art("eyes_open");
        anim.Close = Art("eyes_closed");
        anim.Eyes = Img(anim.gameObject, "Eyes");
        // The eyes start on the open sprite.
        anim.Eyes.sprite = anim.Open;
        anim.Hand = (RectTransform)Img(anim.gameObject, "Hand").transform;
        anim.Sun = (RectTransform)Img(anim.gameObject, "Sun").transform;
        for (int i = 0; i < 2; i++) Img(m, "LED" + i).gameObject.AddComponent<LEDanimation>();
        // Glares rise over every screen: were they hidden with one, their end would kill every tween.
        var glare = Make("Glare", canvas).AddComponent<Glare>();
        glare.canvas = canvas.GetComponent<Canvas>();
        glare.interval = 1000;
        // The min and max pairs bound colour, alpha, size and duration; the three Glare-tagged
        // images below are its children.
        glare.colorMin = 200; glare.colorMax = 255; glare.alphaMin = 100; glare.alphaMax = 200;
        glare.sizeMin = 50; glare.sizeMax = 200; glare.durationMin = 0.5f; glare.durationMax = 3;
        for (int i = 0; i < 3; i++) Img(glare.gameObject, "Glare" + i).tag = "Glare";

        // Choice of drink
        var choose = game.chooseCanvasGroup = Screen(canvas, "Choose", false);
        var c = choose.gameObject;
        Btn(c, "btnBack2", game.btnBack2);
        Btn(c, "btnShowAds", game.btnShowAds);
        game.coinText = Txt(c, "ChooseCoins", "0");
        // One button per drink, named after it and in db.drinks order, with no listener attached
        // here; each then gets a lock image.
        foreach (var drink in db.drinks) game.btnChooseL.Add(Btn(c, drink.name));
        game.btnChooseL.ForEach(Locked);

        // Game
        var gameScreen = game.gameCanvasGroup = Screen(canvas, "Game", false);
        var g = gameScreen.gameObject;
        // GameMode sits on the Game screen's object, which Screen left inactive, so it first runs
        // when that screen is activated.
        var mode = game.gameMode = g.AddComponent<GameMode>();
        mode.game = game;
        mode.canvasRect = (RectTransform)canvas.transform;
        // The webcam view takes the whole canvas size and starts inactive.
        var web = Make("WebCamera", g, 0, 0, 1080, 1920);
        web.SetActive(false);
        web.AddComponent<RawImage>();
        mode.webCam = web.AddComponent<WebCamera>();
        mode.sclaleObjTransList.Add(Img(g, "Back").transform);
        mode.distortionObjList = new List<GameObject> { Img(g, "Distortion0").gameObject, Img(g, "Distortion1").gameObject };
        mode.testObjList.Add(Make("TestObj", g));
        Btn(g, "btnBack", game.btnBack);
        mode.coinText = Txt(g, "GameCoins", "0");
        mode.whyText = Txt(g, "WhyText", "Shake the phone to pour again");
        // The bottle's 8×8 sprite from Btn is swapped for 16×32 art whose columns 4 to 11 are
        // opaque and the rest clear; the button calls lc.OnPour.
        Btn(g, "Bottle", lc.OnPour).gameObject.AddComponent<CustomShapeButton>().GetComponent<Image>().sprite =
            Art("bottle", 16, 32, (x, y) => x >= 4 && x < 12);
        mode.liquidController = lc;
        mode.liquidPhysicsObj = liquid;
        mode.fruitTrans = fruitTrans;
        // The two add buttons get no listener here.
        mode.addFruitBtn = Btn(g, "btnAddFruit");
        mode.addSyropBtn = Btn(g, "btnAddSyrop");
        mode.addFruitSpriteL = new List<Sprite> { Art("fruit_closed"), Art("fruit_open") };
        mode.addSyropSpriteL = new List<Sprite> { Art("syrop_closed"), Art("syrop_open") };
        // FruitPad and SyropPad share the same place, (0, -600), and the same size, 405×150.
        mode.fruitsPadRect = (RectTransform)Make("FruitPad", g, 0, -600, 405, 150).transform;
        // One pad button per fruit, four with the list above, each marked with a lock image.
        for (int i = 0; i < db.fruit.Count; i++) mode.fruitPadItemBtnL.Add(Btn(mode.fruitsPadRect.gameObject, "Fruit" + i));
        mode.fruitPadItemBtnL.ForEach(Locked);
        mode.syropPadRect = (RectTransform)Make("SyropPad", g, 0, -600, 405, 150).transform;
        var syropColors = new[] { new Color(1, 0, 0), new Color(0, 0.4f, 1), new Color(1, 0.8f, 0) };
        for (int i = 0; i < syropColors.Length; i++)
        {
            var syrop = Btn(mode.syropPadRect.gameObject, "Syrop" + i).gameObject.AddComponent<Syrop>();
            syrop.button = syrop.GetComponent<Button>();
            syrop.color = syropColors[i];
            syrop._lock = Img(syrop.gameObject, "Syrop" + i + "Lock");
            // Only Syrop0 has its lock hidden; i > 0 keeps it shown for the other two.
            syrop._lock.gameObject.SetActive(i > 0);
            // Each syrop gets its own spawner under Liquid at (0, 5), using LPParticleGroupBox and
            // the shared system at rate 40, against the drink spawners' 60.
            var s = Make("SyropSpawner" + i, liquid, 0, 5);
            s.AddComponent<LPParticleGroupBox>();
            syrop.spawner = s.AddComponent<LPParticleSpawner>();
            syrop.spawner.system = particles;
            syrop.spawner.rate = 40;
        }
        var switchCamera = Btn(g, "SwitchCamera").gameObject.AddComponent<VButtonSwitch>();
        switchCamera.type = VButtonSwitch.ButtonType.camera;
        switchCamera.spriteList = new List<Sprite> { Art("camera_off"), Art("camera_on") };
        // SwitchLight, like SwitchVibro, gets no sprites.
        Btn(g, "SwitchLight").gameObject.AddComponent<VButtonSwitch>().type = VButtonSwitch.ButtonType.light;
        var gs = Make("GameSounds", g);
        mode.In = Sound(gs, "In"); mode.Out = Sound(gs, "Out"); mode.Shake = Sound(gs, "Shake");
        // Splash, IceEmpty and AnyEmpty are arrays of three sources each.
        mode.Splash = Sounds(gs, "Splash"); mode.IceEmpty = Sounds(gs, "IceEmpty"); mode.AnyEmpty = Sounds(gs, "AnyEmpty");
        mode.ShowPad = Sound(gs, "ShowPad"); mode.HidePad = Sound(gs, "HidePad");
        Btn(g, "btnShare", game.btnShare);
        Btn(g, "btnSaveImage", game.btnSaveImage);
        // The share group lives inside the Game screen and keeps Add's defaults, apart from the
        // 540×540 rect below.
        game.shareCanvasGroup = Add<CanvasGroup>(g, "Share");
        game.shareRect = (RectTransform)Img(game.shareCanvasGroup.gameObject, "ShareRect").transform;
        game.shareRect.sizeDelta = new Vector2(540, 540);

        // Over every screen: the popup, the licence image and the log console.
        var popup = game.rxPopup = Add<RxPopup>(canvas, "Popup");
        popup.messageText = Txt(popup.gameObject, "PopupMessage", "");
        popup.yesText = Txt(Btn(popup.gameObject, "Yes", popup.OnOkPopupButton).gameObject, "YesText", "YES");
        popup.noText = Txt(Btn(popup.gameObject, "No", popup.OnClosePopupButton).gameObject, "NoText", "NO");
        // The popup is turned off only after its texts and buttons are wired.
        popup.gameObject.SetActive(false);
        game.licensionImage = Img(canvas, "Licension");
        game.licensionImage.gameObject.SetActive(false);
        var log = Add<VLog>(canvas, "Log");
        log.canvasGroup = log.gameObject.AddComponent<CanvasGroup>();
        log.text = Txt(log.gameObject, "LogText", "");
        log.fpsText = Txt(log.gameObject, "Fps", "");
        log.slider = Add<Slider>(log.gameObject, "LogSize");
        // LogButton hangs from the canvas rather than the log object, while LogClean sits inside
        // the log.
        log.logBtn = Btn(canvas, "LogButton");
        log.cleanBtn = Btn(log.gameObject, "LogClean");

        Make("Banner", scene).AddComponent<AdsBannerDestroy>();
        // Test shares the liquid's LPManager.
        Make("Test", scene).AddComponent<Test>().lpManager = lp;

        // Liquid, Prefabs, the popup, the licence image, the webcam and the hidden screens stay
        // inactive after this, since each was switched off itself.
        scene.SetActive(true);
    }
}
