// Placeholder layouts for the game's scenes ("NovelScene" and "GameScene00"-"GameScene13"), whose
// scene files are not part of this source, and the start that loads them as Unity would.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;
using static Layout;

/// <summary>
/// Scene names are registered with builder methods; Boot then loads NovelScene and opens its Title,
/// and each room scene is built by RoomScene through a Rooms.EpN method.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Product IDs that IapButton assigns to the store's remove-ads and extra-chapter buttons.
    /// </summary>
    public const string RemoveAdsId = "game.remove_ads";
    public const string ExChapterId = "game.release_story";

    /// <summary>Starts the game: loads NovelScene and opens the title, as Utage's boot does.</summary>
    public static void Boot()
    {
        Loop.Quit();
        // NovelScene is registered under its scene name together with the method that builds its
        // objects.
        SceneManager.Register("NovelScene", NovelScene);
        // Rooms.EpN is looked up by name for n from 0 to 13, and only the methods that are found
        // get registered; for example, n = 1 gives "GameScene01" through the {0:00} format.
        for (int n = 0; n <= 13; n++)
        {
            MethodInfo room = typeof(Rooms).GetMethod("Ep" + n);
            // The loop variable of a for statement is shared by all iterations, so each lambda
            // captures its own copy; capturing n directly would give every scene the value 14.
            int chapter = n;
            if (room != null) SceneManager.Register(string.Format("GameScene{0:00}", n), () => RoomScene(chapter, room));
        }
        SceneManager.LoadScene("NovelScene");
        Loop.Frames(1);
        // Title is created hidden, and GameObject.Find only finds active objects, so the lookup
        // goes through the active Canvas and Transform.Find, which also reaches inactive children.
        GameObject.Find("Canvas").transform.Find("Title").GetComponent<Title>().Open();
        Loop.Frames(1);
    }

    /// <summary>
    /// Builds the NovelScene objects in dependency order: the store before the menu that references
    /// it, and the title's links after the chapter select, store and menu exist; Fill runs last.
    /// </summary>
    static void NovelScene()
    {
        var gm = Add<GameManager>("GameManager");
        // These fields may be private, so they are written by reflection through Set.
        Set(gm, "androidProductId", "com.example.escapegame");
        Set(gm, "shareUrl", "https://example.com/");
        Set(gm, "shareImageFile", "shareimage.png");
        Add<SaveManager>("SaveManager");
        Add<AudioManager>("AudioManager");
        var fade = Add<FadeScreen>("FadeScreen");
        Add<Camera>("Camera", fade);
        var ads = Add<AdsManager>("AdsManager");
        // The reward utility is added to the AdsManager's own object and linked directly.
        ads.AdfurikunRewardUtility = ads.gameObject.AddComponent<AdfurikunMovieRewardUtility>();
        ads.AdMobNativeRect = new Rect(0, 0, 300, 250);
        var engine = Add<AdvEngine>("AdvEngine");
        var advUi = Add<AdvUguiManager>("UI", engine);
        Hidden(Obj("NextButton", advUi, typeof(Image), typeof(Button)));
        Add<UtageResieveMessage>("UtageResieveMessage");
        var systemUi = Add<SystemUi>("SystemUi");
        systemUi.dialog1Button = Dialog1("Dialog1Button", systemUi);
        systemUi.dialog2Button = Hidden(Obj("Dialog2Button", systemUi, typeof(SystemUiDialog2Button))).GetComponent<SystemUiDialog2Button>();

        var canvas = Add<Canvas>("Canvas");
        var title = Hidden(Obj("Title", canvas, typeof(Title))).GetComponent<Title>();
        // MainGame holds both UtageUguiMainGame and MainGameEx on one hidden object, tagged so
        // that it can be found by tag.
        var main = Hidden(Obj("MainGame", canvas, typeof(UtageUguiMainGame), typeof(MainGameEx)));
        main.tag = "MainGame";
        var mainGame = main.GetComponent<UtageUguiMainGame>();
        main.GetComponent<MainGameEx>().SkipPanel = Hidden(Obj("SkipPanel", main));
        var skip = Add<UtageUguiSkipButtonState>("SkipToggle", main);
        // The Toggle is added to the skip button's own object, and every change in its value is
        // passed to MainGameEx.OnTapSkip.
        skip.target = skip.gameObject.AddComponent<Toggle>();
        skip.target.onValueChanged.AddListener(main.GetComponent<MainGameEx>().OnTapSkip);
        var chapter = Hidden(Obj("ChapterSelect", canvas, typeof(ChapterSelect), typeof(CanvasGroup))).GetComponent<ChapterSelect>();
        chapter.title = title;
        chapter.chapterContents = Obj("ChapterContents", chapter);
        // Ten chapter buttons, Button01 to Button10, under ChapterContents; i = 1 gives
        // "Button01".
        for (int i = 1; i <= 10; i++) Obj(string.Format("Button{0:00}", i), chapter.chapterContents.transform, typeof(Button));
        var epilogue = Obj("Epilogue", chapter.chapterContents.transform);
        foreach (var name in new[] { "ButtonEpilogue", "ButtonNormal", "ButtonTrue" }) Obj(name, epilogue, typeof(Button));
        // The store must exist before Menu, which stores it in the menu's storeWindow field.
        var store = Store(canvas);
        var menu = Menu(canvas, store);
        Set(menu, "title", title);
        var volume = Add<AudioChangeVolume>("Volume", menu);
        volume.BgmSlider = Obj("BgmSlider", volume, typeof(Slider));
        volume.SeSlider = Obj("SeSlider", volume, typeof(Slider));
        // Both sliders start at 1, and each change calls setVolume, which does not receive the
        // slider value.
        foreach (var slider in new[] { volume.BgmSlider, volume.SeSlider })
        {
            slider.GetComponent<Slider>().value = 1f;
            slider.GetComponent<Slider>().onValueChanged.AddListener(value => volume.setVolume());
        }

        title.chapter = chapter;
        title.store = store;
        title.mainGame = mainGame;
        title.config = menu;
        title.firstButton = Obj("FirstButton", title, typeof(Button));
        // The start and continue buttons sit under the Menu CanvasGroup, and the continue button
        // starts hidden.
        title.menuObject = Add<CanvasGroup>("Menu", title);
        title.startButton = Obj("StartButton", title.menuObject, typeof(Button));
        title.continueButton = Hidden(Obj("ContinueButton", title.menuObject, typeof(Button)));
        mainGame.title = title;
        mainGame.config = menu;
        // Fill comes last so that it only fills fields left unset above; SaveManager, AudioManager
        // and UtageResieveMessage are separate roots that are not in this list, so their fields
        // are not filled.
        foreach (var root in new Component[] { gm, fade, ads, engine, systemUi, canvas }) Fill(root.gameObject);
    }

    /// <summary>
    /// A hidden one-button dialog, used by SystemUi and by the store's dialogOk.
    /// </summary>
    static SystemUiDialog1Button Dialog1(string name, UnityEngine.Object parent) =>
        Hidden(Obj(name, parent, typeof(SystemUiDialog1Button))).GetComponent<SystemUiDialog1Button>();

    /// <summary>The store window; its IAPButtons report purchases to it.</summary>
    static StoreWindow Store(UnityEngine.Object parent)
    {
        // The store window starts hidden; its wait screen is created active.
        var store = Hidden(Obj("StoreWindow", parent, typeof(StoreWindow))).GetComponent<StoreWindow>();
        store.dialogOk = Dialog1("dialogOk", store).gameObject;
        store.WaitScreen = Obj("WaitScreen", store);
        store.RemoveAdsButton = IapButton("RemoveAdsButton", store, RemoveAdsId);
        store.ExChapterButton = IapButton("ExChapterButton", store, ExChapterId);
        store.RestoreButton = Add<Button>("RestoreButton", store);
        return store;
    }

    static Button IapButton(string name, StoreWindow store, string productId)
    {
        // The IAPButton shares its object with a Button, and its purchase results are sent to the
        // store's handlers.
        var iap = Obj(name, store, typeof(Button), typeof(IAPButton)).GetComponent<IAPButton>();
        iap.productId = productId;
        iap.onPurchaseComplete.AddListener(store.OnPurchaseCompleted);
        iap.onPurchaseFailed.AddListener(store.OnPurchaseFailed);
        // The store keeps the Button on the same object as the IAPButton.
        return iap.GetComponent<Button>();
    }

    static MenuWindow Menu(UnityEngine.Object parent, StoreWindow store)
    {
        // The menu starts hidden; its store and wait-screen fields are set by reflection because
        // they may be private.
        var menu = Hidden(Obj("MenuWindow", parent, typeof(MenuWindow))).GetComponent<MenuWindow>();
        Set(menu, "storeWindow", store);
        Set(menu, "waitScreen", Hidden(Obj("WaitScreen", menu)));
        return menu;
    }

    /// <summary>
    /// Builds one GameSceneNN: the game canvas with its GameScene, a separate dialog canvas with
    /// its own menu and store, then the room layout, then the placeholders.
    /// </summary>
    static void RoomScene(int chapter, MethodInfo room)
    {
        var canvas = Obj("Canvas-GameUI", null, typeof(Canvas), typeof(GameScene));
        // A camera-space canvas: one world unit is a hundred canvas units.
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        var scene = canvas.GetComponent<GameScene>();
        scene.chapterNum = chapter;
        // Panel-novel must exist before the room method runs, because Room.NovelPanel looks it up
        // by name and both frameworks assign it.
        Obj("Panel-novel", canvas, typeof(EventTrigger));
        var dialog = Obj("Canvas-GameDialog", null, typeof(Canvas));
        scene.menuWindow = Menu(dialog.transform, Store(dialog.transform));
        var test = Obj("TestManageres");
        // EpN is static, so Invoke gets a null target and one Room that wraps the game canvas.
        room.Invoke(null, new object[] { new Room(canvas) });
        // Filling after the room method keeps every field the room set, and only gives
        // placeholders to the fields it left unset.
        foreach (var root in new[] { canvas, dialog, test }) Fill(root);
    }

    /// <summary>Sets an inspector field, private ones included.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}

/// <summary>A room scene's "Canvas-GameUI", with the room frameworks that rooms are built on.</summary>
public class Room
{
    /// <summary>
    /// The root that every room object is built under.
    /// </summary>
    public readonly GameObject Canvas;
    /// <summary>
    /// The panel is looked up by name on each access, so it throws if Panel-novel is missing.
    /// </summary>
    public GameObject NovelPanel => Canvas.transform.Find("Panel-novel").gameObject;

    public Room(GameObject canvas) { Canvas = canvas; }

    /// <summary>The room's own component, on an object named after its class.</summary>
    public T Add<T>() where T : MonoBehaviour => Layout.Add<T>(typeof(T).Name, Canvas.transform);

    /// <summary>EscapeMain: a 1920-wide background scrolled by walking, six item slots, panels.</summary>
    public EscapeMain EscapeMain()
    {
        // EscapeMain uses one background image of 1920 by 1136 canvas units, which the walking
        // buttons scroll.
        var em = Add<EscapeMain>();
        em.backGroundPanel = Obj("backGroundPanel", em);
        em.backGroundImage = Obj("backGroundImage", em.backGroundPanel.transform, typeof(Image));
        ((RectTransform)em.backGroundImage.transform).sizeDelta = new Vector2(1920, 1136);
        em.character = Obj("character", em, typeof(Animator));
        em.leftBtn = Obj("leftBtn", em, typeof(Button));
        em.rightBtn = Obj("rightBtn", em, typeof(Button));
        em.textLabel = Obj("textLabel", em, typeof(Text));
        // Slots fills the component's own itemBtn array in place, so its length (six) comes from
        // that array, which must not be null.
        Slots(em.itemBtn, em);
        em.bigItemPanel = Hidden(Obj("bigItemPanel", em));
        em.bigItemImage = Obj("bigItemImage", em.bigItemPanel.transform, typeof(Image), typeof(Button));
        em.kakudaiPanel = Hidden(Obj("kakudaiPanel", em));
        em.kakudaiImage = Obj("kakudaiImage", em.kakudaiPanel.transform);
        em.novelPanel = NovelPanel;
        return em;
    }

    /// <summary>EscapeReal: four 640-wide walls turned by the arrows, six item slots, panels.</summary>
    public EscapeReal EscapeReal()
    {
        // EscapeReal has four background images, one per wall, instead of one wide image.
        var er = Add<EscapeReal>();
        er.backGroundPanel = Obj("backGroundPanel", er);
        er.backGroundImage1 = Obj("backGroundImage1", er.backGroundPanel.transform, typeof(Image));
        er.backGroundImage2 = Obj("backGroundImage2", er.backGroundPanel.transform, typeof(Image));
        er.backGroundImage3 = Obj("backGroundImage3", er.backGroundPanel.transform, typeof(Image));
        er.backGroundImage4 = Obj("backGroundImage4", er.backGroundPanel.transform, typeof(Image));
        er.leftBtn = Obj("leftBtn", er, typeof(Button));
        er.rightBtn = Obj("rightBtn", er, typeof(Button));
        // Unlike EscapeMain, this label is assigned as its Text component and not as its
        // GameObject.
        er.textLabel = Layout.Add<Text>("textLabel", er);
        Slots(er.itemBtn, er);
        er.bigItemPanel = Hidden(Obj("bigItemPanel", er));
        er.bigItemImage = Obj("bigItemImage", er.bigItemPanel.transform, typeof(Image), typeof(Button));
        er.kakudaiPanel = Hidden(Obj("kakudaiPanel", er));
        er.kakudaiImage = Obj("kakudaiImage", er.kakudaiPanel.transform);
        er.novelPanel = NovelPanel;
        // The touch screen starts hidden.
        er.touchScreen = Hidden(Obj("touchScreen", er));
        return er;
    }

    /// <summary>
    /// Each slot is a Button with two hidden child images named Image-Item and Image-Select.
    /// </summary>
    static void Slots(GameObject[] itemBtn, Component parent)
    {
        for (int i = 0; i < itemBtn.Length; i++)
        {
            itemBtn[i] = Obj("itemBtn" + i, parent, typeof(Button));
            Hidden(Obj("Image-Item", itemBtn[i].transform, typeof(Image)));
            Hidden(Obj("Image-Select", itemBtn[i].transform, typeof(Image)));
        }
    }

    /// <summary>
    /// Forwards to Layout.Obj, with the parent always passed explicitly.
    /// </summary>
    static GameObject Obj(string name, UnityEngine.Object parent, params Type[] components) => Layout.Obj(name, parent, components);
}

/// <summary>The room layouts, one file each under Rooms/: Rooms.EpN(Room) builds GameSceneNN.</summary>
public static partial class Rooms { }
