/*
 * Builds each scene's objects in code for the build index the engine asks for, and registers the
 * prefabs and placeholder art with Resources. Build clears the roots list and then runs the boot
 * or the stage builder. Every root object goes through Root, and the last step of BuildStage reads
 * that list to gather every CanvasScaler. Components get their members through Wiring's Set,
 * usually followed by Fill, while Make adds child objects. Prefabs are built once and kept in a
 * cache that outlives scene builds.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using static Wiring;

/// <summary>
/// The scenes and prefabs that Unity would load from files, built in code. Build index 0 boots the
/// game; 1 and 2 are the stages. Placement follows the race track of the run states (straights at
/// x = ±4.6 between y = -2.7 and 3.2, half circles of radius 4.6); slots, the race drop zone and
/// the sell area don't overlap.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Fifteen slots, laid out as five rows of three by SlotPosition.
    /// </summary>
    public const int SlotCount = 15;
    public const int FootPrintCount = 10;
    /// <summary>
    /// Roots of the scene being built, in the order they were created. Cleared at the start of
    /// every Build.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Set to the Blanks root at the start of each stage build, and passed to Fill for the slots.
    /// </summary>
    static Transform blanks;

    public static void Build(int index)
    {
        roots.Clear();
        if (index == 0)
        {
            BuildBoot();
        }
        else
        {
            BuildStage(index);
        }
    }

    /// <summary>A scene root; the engine holds Awake back until the whole scene is built.</summary>
    static GameObject Root(string name, params Type[] components)
    {
        // Every root gets a RectTransform, so OnScreen, ScreenOf and Popup can treat any root as
        // one.
        var go = new GameObject(name, typeof(RectTransform));
        foreach (var type in components) go.AddComponent(type);
        roots.Add(go);
        return go;
    }

    static Vector3 SlotPosition(int i)
    {
        // Columns fall at x = -3.4, -0.6 and 2.2, and rows run from y = 2.6 down in steps of 2 to
        // -5.4. For example, slot 7 is column 1, row 2, at (-0.6, -1.4).
        return new Vector3((i % 3 - 1) * 2.8f - 0.6f, 2.6f - (i / 3) * 2f, 0f);
    }

    #region Boot scene

    static void BuildBoot()
    {
        // The boot scene holds AwakeSystem, the music system, TestMode and the save error popup.
        Root("AwakeSystem", typeof(AwakeSystem));

        var music = Root("MusicSystem", typeof(MusicSystem)).GetComponent<MusicSystem>();
        Set(music, "BGM", Make("BGM", music.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        Set(music, "Sound", Make("Sound", music.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        var bgms = new List<BGMData>();
        // Every BGM name except None gets a blank clip named after it; sounds below get the same
        // treatment.
        foreach (BGMName name in Enum.GetValues(typeof(BGMName)))
        {
            if (name != BGMName.None) bgms.Add(new BGMData { Name = name, AudioClip = Blank<AudioClip>(name.ToString()) });
        }
        Set(music, "ListBGM", bgms.ToArray());
        var sounds = new List<SoundData>();
        foreach (SoundName name in Enum.GetValues(typeof(SoundName)))
        {
            if (name != SoundName.None) sounds.Add(new SoundData { Name = name, AudioClip = Blank<AudioClip>(name.ToString()) });
        }
        Set(music, "ListSound", sounds.ToArray());

        Root("TestMode", typeof(TestMode)).GetComponent<TestMode>().IsUseAdMob = true;

        var error = Root("PopupError", typeof(PopupError)).GetComponent<PopupError>();
        Fill(error);
        // The error text is added as a child after Fill has run on the popup.
        Make("TextError", error.transform, typeof(Text)).GetComponent<Text>().text = "Save data error";
    }

    #endregion

    #region Stage scenes

    static void BuildStage(int stage)
    {
        // Blanks comes first because the slots built later are filled with it.
        blanks = Root("Blanks").transform;

        var cameraObject = Root("Main Camera", typeof(Camera));
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        var camera = cameraObject.GetComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 9.6 shows 19.2 world units of height. The HUD rows at y = -9.2
        // and 8.8 sit just inside that view.
        camera.orthographicSize = 9.6f;

        var canvas = Root("Canvas", typeof(Canvas), typeof(CanvasScaler));
        Root("UpdateSystem", typeof(UpdateSystem));

        // The money texts stand on a canvas of their own, placed in canvas units.
        var value = Root("ValueSystem", typeof(ValueSystem), typeof(Canvas), typeof(CanvasScaler)).GetComponent<ValueSystem>();
        Fill(value);
        ((RectTransform)value.transform.Find("TextMoney")).anchoredPosition = new Vector2(0f, 860f);

        // The speed-up button from BuildHud carries the Image and Animator that GameSystem's
        // speed-up members are wired to.
        var speedUp = BuildHud(canvas);
        var game = Root("GameSystem", typeof(TutorialSystem), typeof(GameSystem));
        var gameSystem = game.GetComponent<GameSystem>();
        Set(gameSystem, "SpritesButtonSpeedUP", new[] { Blank<Sprite>("SpeedUp"), Blank<Sprite>("SpeedUpOn") });
        Set(gameSystem, "ImageButtonSpeedUp", speedUp.GetComponent<Image>());
        Set(gameSystem, "AnimatorSpeedUpGruop", speedUp.GetComponent<Animator>());
        Set(gameSystem, "TextSpeedUpTime", Make("TextSpeedUpTime", speedUp.transform, typeof(Text)).GetComponent<Text>());
        Fill(gameSystem);
        // The finger starts inactive, so Show leaves it out until the tutorial turns it on.
        var finger = Make("Finger", game.transform, typeof(UnityArmatureComponent));
        finger.SetActive(false);
        Set(game.GetComponent<TutorialSystem>(), "TransformFinger", finger.transform);

        BuildPlaces();
        BuildFootPrints(canvas);
        // The finish line sits on the left straight at x = -4.6. Its trigger is 2 units across the
        // track and 0.4 along it.
        var finish = Root("FinishLine", typeof(BoxCollider2D));
        finish.transform.position = new Vector3(-4.6f, 0f, 0f);
        var finishCollider = finish.GetComponent<BoxCollider2D>();
        finishCollider.size = new Vector2(2f, 0.4f);
        finishCollider.isTrigger = true;

        var rabbit = BuildRabbit();
        // The rabbit's money texts go under the main canvas.
        Set(rabbit, "RectTransformGetMoneyGroup", canvas.transform);
        var clone = Root("CloneSystem", typeof(CloneSystem)).GetComponent<CloneSystem>();
        Set(clone, "PrefabDoge", Prefab("Doge"));
        Set(clone, "Rabbit", rabbit);

        var dpi = Root("DpiSystem", typeof(DpiSystem)).GetComponent<DpiSystem>();
        Set(dpi, "CameraMain", camera);
        Set(dpi, "RectTransformTextMoney", value.transform.Find("TextMoney"));

        Fill(Root("AdsSystem", typeof(AdsSystem)).GetComponent<AdsSystem>());
        Root("NotificationSystem", typeof(NotificationSystem));
        Root("IAPSystem", typeof(IAPSystem));
        Fill(Root("SwitchStageObject", typeof(SwitchStageObject)).GetComponent<SwitchStageObject>());
        var cheater = Root("Cheater", typeof(Cheater));
        cheater.transform.position = new Vector3(-4.4f, 7f, 0f);
        Fill(cheater.GetComponent<Cheater>());

        BuildPopups(canvas);
        // This runs after every root exists, so the array holds the main canvas, ValueSystem and
        // every popup's scaler.
        Set(dpi, "CanvasScalersAll", roots.ConvertAll(r => r.GetComponent<CanvasScaler>()).FindAll(s => s != null).ToArray());
    }

    static void BuildPlaces()
    {
        var place = Root("PlaceSystem", typeof(PlaceSystem)).GetComponent<PlaceSystem>();
        var slots = new List<Transform>();
        for (int i = 0; i < SlotCount; i++)
        {
            // Each slot is a child of PlaceSystem, named Slot plus its index, so
            // 'PlaceSystem/Slot4' reaches it.
            var slot = Make("Slot" + i, place.transform, typeof(DogePlace), typeof(SpriteRenderer));
            slot.transform.position = SlotPosition(i);
            // A slot holds one child of its own; a second child is the dog standing in it.
            var mark = Make("Mark", slot.transform, typeof(SpriteRenderer));
            var dogePlace = slot.GetComponent<DogePlace>();
            dogePlace.TransformThis = slot.transform;
            Set(dogePlace, "SpriteRendererDogePlace", slot.GetComponent<SpriteRenderer>());
            Set(dogePlace, "SpriteRendererBackTips", mark.GetComponent<SpriteRenderer>());
            // SpritesLevel is given an empty array.
            Set(dogePlace, "SpritesLevel", new Sprite[0]);
            Fill(dogePlace, blanks);
            slots.Add(slot.transform);
        }
        // The list order is the slot index that Show reports.
        place.TransformsDogePlaces = slots;
    }

    static void BuildFootPrints(GameObject canvas)
    {
        var group = Root("FootPrintGroup", typeof(FootPrintGroup), typeof(BoxCollider2D)).GetComponent<FootPrintGroup>();
        // The race drop zone over the right straight, beside the board at the slots' height: a dog
        // let go over it starts to run.
        group.transform.position = new Vector3(4.4f, -2.2f, 0f);
        var zone = group.GetComponent<BoxCollider2D>();
        // Centred at (4.4, -2.2), the zone spans x 3.1 to 5.7 and y -7.6 to 3.2. That keeps it 0.9
        // clear of the rightmost slot column at x = 2.2.
        zone.size = new Vector2(2.6f, 10.8f);
        group.Collider2DThis = zone;
        var feet = new SpriteRenderer[FootPrintCount];
        var hollow = Blank<Sprite>("FootHollow");
        for (int i = 0; i < FootPrintCount; i++)
        {
            feet[i] = Make("Foot" + i, group.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // Ten footprints in a row at y = 7.2, from x = -2.25 to 2.25 in steps of 0.5. They
            // start fully transparent.
            feet[i].transform.position = new Vector3(-2.25f + i * 0.5f, 7.2f, 0f);
            feet[i].sprite = hollow;
            feet[i].color = Color.clear;
        }
        Set(group, "SpriteRenderersFootPrint", feet);
        // Index 0 is the hollow sprite that every foot starts with; index 1 is the full one.
        Set(group, "SpritesFootPrintState", new[] { hollow, Blank<Sprite>("FootFull") });
        Set(group, "RectTransformCanvasMain", canvas.transform);
        var pose = Make("TransformNowOnRacePose", group.transform);
        // The pose marker sits at (0, 6.4), just below the footprint row.
        pose.transform.position = new Vector3(0f, 6.4f, 0f);
        Set(group, "TransformNowOnRacePose", pose.transform);
        // The counter and the bonus mark are canvas texts placed over the track.
        var counter = Make("GameObjectTextNowPlace", canvas.transform);
        Set(group, "GameObjectTextNowPlace", counter);
        var text = Make("TextNowPlace", counter.transform, typeof(Text));
        Set(group, "TextNowPlace", text.GetComponent<Text>());
        Set(group, "RectTransformTextNowPlace", text.transform);
        var bonus = Make("GameObjectAdd10Per", canvas.transform);
        Set(group, "GameObjectAdd10Per", bonus);
        Set(group, "RectTransformAdd10Per", bonus.transform);
        Make("TextAdd10Per", bonus.transform, typeof(Text)).GetComponent<Text>().text = "x1.1";
        Fill(group);
    }

    static Rabbit BuildRabbit()
    {
        var go = Root("Rabbit", typeof(Rabbit), typeof(BoxCollider2D));
        // At the bottom of the right straight, where the track's straights begin.
        go.transform.position = new Vector3(4.6f, -2.7f, 0f);
        // It waits, inactive, until the clone timer calls it.
        go.SetActive(false);
        var rabbit = go.GetComponent<Rabbit>();
        rabbit.TransformRabbit = go.transform;
        Set(rabbit, "PrefabGetMoneyUI", Prefab("GetMoneyUI"));
        Set(rabbit, "PrefabParticleRabbitMoney", Prefab("Particle"));
        // One Particle prefab serves for all three effects.
        Set(rabbit, "PrefabParticleRabbitMoneyLast", Prefab("Particle"));
        Set(rabbit, "PrefabShowSmoke", Prefab("Particle"));
        Fill(rabbit);
        return rabbit;
    }

    /// <summary>The heads-up display: its buttons, the sell area and where the tutorial finger points.</summary>
    static GameObject BuildHud(GameObject canvas)
    {
        var ui = Root("UISystem", typeof(UISystem)).GetComponent<UISystem>();
        // Makes a child of UISystem at a world position and stores it in the UISystem member of
        // the same name. The object's name therefore equals the field name, so a path like
        // 'UISystem/GameObjectButtonBuy' finds it.
        GameObject Button(string field, float x, float y, params Type[] components)
        {
            var button = Make(field, ui.transform, components);
            button.transform.position = new Vector3(x, y, 0f);
            Set(ui, field, button);
            return button;
        }
        // The bottom row sits at y = -9.2, from x = -4.4 to 4.4 in steps of 2.2; the option and
        // IAP buttons take the top corners at y = 8.8.
        var buy = Button("GameObjectButtonBuy", 0f, -9.2f);
        Set(ui, "TextBuyCost", Make("TextBuyCost", buy.transform, typeof(Text)).GetComponent<Text>());
        Set(ui, "TransformFingerOnButtonBuy", buy.transform);
        var shop = Button("GameObjectButtonShop", -2.2f, -9.2f);
        Set(ui, "GameObjectShopTips", Make("GameObjectShopTips", shop.transform));
        Set(ui, "TransformFingerOnButtonShop", shop.transform);
        Button("GameObjectButtonAlbum", 2.2f, -9.2f);
        Button("GameObjectButtonOption", 4.4f, 8.8f);
        Button("GameObjectButtonIAP", -4.4f, 8.8f);
        var speedUp = Button("GameObjectButtonSpeedUp", 4.4f, -9.2f, typeof(Image), typeof(Animator));
        Set(ui, "GameObjectSpeedVedioIcon", Make("GameObjectSpeedVedioIcon", speedUp.transform));
        var change = Button("GameObjectButtonSwitchStage", -4.4f, -9.2f);
        Set(ui, "GameObjectOfflineFullTips", Make("GameObjectOfflineFullTips", change.transform));
        Set(ui, "TransformFingerOnButtonSwitch", change.transform);
        // The sell area, in the world below the bottom row of slots.
        var sell = Button("GameObjectRemoveDoge", 0f, -8.2f, typeof(BoxCollider2D));
        var sellCollider = sell.GetComponent<BoxCollider2D>();
        // At 3 by 1.2 centred at (0, -8.2), it spans x -1.5 to 1.5 and y -8.8 to -7.6. That lies
        // between the lowest slot row at -5.4 and the buttons at -9.2.
        sellCollider.size = new Vector2(3f, 1.2f);
        Set(ui, "BoxCollider2DRemoveDoge", sellCollider);
        Set(ui, "RectTransformGetMoneyUIGroup", canvas.transform);
        Fill(ui);
        return speedUp;
    }

    #endregion

    #region Popups

    static GUIBase Popup(Type type)
    {
        // Each popup is a root of its own, named after its type and with its own Canvas and
        // CanvasScaler. That root name is what OpenPanels reports and Covered compares.
        var go = Root(type.Name, type, typeof(Canvas), typeof(CanvasScaler));
        // Popups wait off screen until shown, as laid out in the scene.
        ((RectTransform)go.transform).anchoredPosition = Vector2.right * 10000f;
        return (GUIBase)go.GetComponent(type);
    }

    static void BuildPopups(GameObject canvas)
    {
        // These popups need no wiring beyond what Fill provides.
        foreach (var type in new[] { typeof(PopupIAP), typeof(PopupOption), typeof(PopupQuit), typeof(PopupRate), typeof(PopupNoSpace),
                     typeof(PopupSpeedUp), typeof(TipsLevelUp), typeof(TipsNewDoge), typeof(TipsNewStage), typeof(TipsAdsUpgrade) })
        {
            Fill(Popup(type));
        }
        Fill(Popup(typeof(TipsOffline)));

        var shop = Popup(typeof(PopupShop));
        var shopScroll = Make("ScrollRectShop", shop.transform, typeof(ScrollRect));
        // The scroll content is assigned before the ScrollRect is handed to the popup.
        shopScroll.GetComponent<ScrollRect>().content = (RectTransform)Make("Content", shopScroll.transform).transform;
        Set(shop, "ScrollRectShop", shopScroll.GetComponent<ScrollRect>());
        // The row template is a child of the popup itself, not a cached Prefab.
        Set(shop, "PrefabShopElement", ShopRowTemplate(shop.transform));
        Fill(shop);

        var album = Popup(typeof(PopupAlbum));
        var albumScroll = Make("ScrollRectAlbum", album.transform, typeof(ScrollRect));
        albumScroll.GetComponent<ScrollRect>().content = (RectTransform)Make("Content", albumScroll.transform).transform;
        Set(album, "ScrollRectAlbum", albumScroll.GetComponent<ScrollRect>());
        Set(album, "MyScrollSnap", albumScroll.AddComponent<MyScrollSnap>());
        Set(album, "PrefabAlbumGroupElement", AlbumPageTemplate(album.transform));
        // The page dot list gets two null entries.
        Set(album, "ImagesPageDot", new List<Image> { null, null });
        Fill(album);

        var share = Popup(typeof(PopupShare));
        // One blank sprite for each ShareBackground value, in enum order.
        Set(share, "SpritesPhoto", Array.ConvertAll((ShareBackground[])Enum.GetValues(typeof(ShareBackground)), b => Blank<Sprite>(b.ToString())));
        Set(share, "CanvasMain", canvas.GetComponent<Canvas>());
        Fill(share);
        ((GameObject)Get(share, "GameObjectImageLogo")).SetActive(false);
    }

    /// <summary>
    /// Each button calls a ShopElement method by name through a persistent listener, the way an
    /// OnClick entry saved in a scene would.
    /// </summary>
    static GameObject ShopRowTemplate(Transform parent)
    {
        var row = Make("ShopElement", parent, typeof(ShopElement));
        var element = row.GetComponent<ShopElement>();
        var buy = Make("ButtonBuy", row.transform, typeof(Button));
        buy.GetComponent<Button>().onClick.AddPersistentListener(element, "BuyDoge");
        Set(element, "ButtonBuy", buy.GetComponent<Button>());
        Set(element, "RectTransformButtonBuy", buy.transform);
        var free = Make("ButtonFree", row.transform, typeof(Button));
        free.GetComponent<Button>().onClick.AddPersistentListener(element, "WatchAdsForFree");
        Set(element, "RectTransformButtonFree", free.transform);
        var off = Make("Button10Per", row.transform, typeof(Button));
        off.GetComponent<Button>().onClick.AddPersistentListener(element, "WatchAdsFor10Per");
        Set(element, "RectTransformButton10Per", off.transform);
        Set(element, "RectTransformLockButton", Make("Lock", row.transform).transform);
        Fill(element);
        return row;
    }

    static GameObject AlbumPageTemplate(Transform parent)
    {
        var page = Make("AlbumGroupElement", parent, typeof(AlbumGroupElement));
        var entry = Make("AlbumElement", page.transform, typeof(AlbumElement), typeof(Button));
        // The album entry's button calls ShowShare on its own AlbumElement, and the entry is
        // filled before it becomes the page's element prefab.
        entry.GetComponent<Button>().onClick.AddPersistentListener(entry.GetComponent<AlbumElement>(), "ShowShare");
        Fill(entry.GetComponent<AlbumElement>());
        Set(page.GetComponent<AlbumGroupElement>(), "PrefabAlbumElement", entry);
        Fill(page.GetComponent<AlbumGroupElement>());
        return page;
    }

    #endregion

    #region Prefabs and art

    /// <summary>
    /// Build clears only roots, so this cache lives across scene builds. A cached prefab that was
    /// destroyed fails the null check below and is built again.
    /// </summary>
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    /// <summary>Prefabs live outside every scene, as assets do.</summary>
    public static GameObject Prefab(string name)
    {
        GameObject prefab;
        if (prefabs.TryGetValue(name, out prefab) && prefab != null)
        {
            return prefab;
        }
        // The prefab is kept inactive while its components are added and wired, and is activated
        // only at the end. It is registered under 'Prefabs/' plus its name before the build, and
        // cached only after it.
        prefab = new GameObject(name, typeof(RectTransform));
        prefab.SetActive(false);
        Resources.Register("Prefabs/" + name, prefab);
        switch (name)
        {
            case "Doge": DogePrefab(prefab); break;
            case "DogeRun": DogeRunPrefab(prefab); break;
            case "GetMoneyUI": GetMoneyUIPrefab(prefab); break;
            // Any name other than Doge, DogeRun and GetMoneyUI becomes a particle object with
            // AutoDestroy.
            default: prefab.AddComponent<ParticleSystem>(); prefab.AddComponent<AutoDestroy>(); break;
        }
        prefab.SetActive(true);
        prefabs[name] = prefab;
        return prefab;
    }

    static void DogePrefab(GameObject go)
    {
        var doge = go.AddComponent<Doge>();
        var collider = go.AddComponent<BoxCollider2D>();
        // Around the dog's body, which stands 1.4 below the dog's own origin.
        collider.offset = new Vector2(0f, -1f);
        collider.size = new Vector2(1.6f, 1.6f);
        // Building Doge builds DogeRun, which in turn builds GetMoneyUI, unless they are already
        // cached.
        Set(doge, "PrefabDogeRun", Prefab("DogeRun"));
        // All five particle members get the same Particle prefab.
        foreach (var particle in new[] { "PrefabParticleOpenBox", "PrefabParicleFuse", "PrefabParicleRemove", "PrefabParicleShowSmokeBox", "PrefabParicleShowSmokeFuse" })
        {
            Set(doge, particle, Prefab("Particle"));
        }
        Fill(doge, null, "UnityArmatureComponentDoge", "TransformDogeAnimate");
        // The stay and fuse sprite renderers start fully transparent.
        foreach (var sprite in new[] { "SpriteRendererStay", "SpriteRendererFuseLeft", "SpriteRendererFuseRight" })
        {
            ((SpriteRenderer)Get(doge, sprite)).color = Color.clear;
        }
    }

    static void DogeRunPrefab(GameObject go)
    {
        var run = go.AddComponent<DogeRun>();
        // The runner gets a 0.6 square collider, against the standing dog's 1.6.
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        run.TransformDogeRun = go.transform;
        run.PrefabGetMoneyUI = Prefab("GetMoneyUI");
        Fill(run, null, "TransformDogeRunAnimate", "UnityArmatureComponentDogeRun");
    }

    static void GetMoneyUIPrefab(GameObject go)
    {
        var ui = go.AddComponent<GetMoneyUI>();
        var text = Make("TextMoney", go.transform, typeof(Text));
        Set(ui, "TextMoney", text.GetComponent<Text>());
        Set(ui, "RectTransformTextMoney", text.transform);
        Fill(ui);
    }

    /// <summary>Placeholder art for every dog of the DogeTable and every box colour.</summary>
    public static void RegisterArt()
    {
        // For every ID in the DogeTable, an armature is registered under Doge/, DogeRun/ (the name
        // plus '_Run') and Share/, and a blank sprite under DogeSprite/ and Album/. Doge and Share
        // each get their own armature object with the same name. Every eBoxType value then gets an
        // armature under Box/.
        var table = TableStation.Load<DogeTable>();
        foreach (var id in table.ListID)
        {
            var name = table.Name(id);
            Resources.Register("Doge/" + name, Armature(name));
            Resources.Register("DogeRun/" + name + "_Run", Armature(name + "_Run"));
            Resources.Register("Share/" + name, Armature(name));
            Resources.Register("DogeSprite/" + name, Blank<Sprite>(name));
            Resources.Register("Album/" + name, Blank<Sprite>(name));
        }
        foreach (eBoxType box in Enum.GetValues(typeof(eBoxType)))
        {
            Resources.Register("Box/" + box, Armature(box.ToString()));
        }
    }

    static GameObject Armature(string name)
    {
        // Built inactive so the armature component is added before activation. It is also
        // registered under 'Art/' plus its name.
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        Resources.Register("Art/" + name, go);
        go.AddComponent<UnityArmatureComponent>();
        go.SetActive(true);
        return go;
    }

    #endregion
}

/// <summary>A particle effect's object goes away once it has played, as its prefab is set to.</summary>
public class AutoDestroy : MonoBehaviour
{
    void Start()
    {
        // Asks Unity to destroy the object 3 seconds after Start.
        Destroy(gameObject, 3f);
    }
}
