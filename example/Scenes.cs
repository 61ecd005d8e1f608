/*
 * Builds the two scenes in code and hands each builder to Host by name. Each builder creates
 * GameObjects, adds components and fills their fields in the order the later steps need. Small
 * helpers each make one kind of object and nest into one another, so a Button is an Image on a Ui,
 * with Button and UI_Button added. Set writes private fields by reflection, and the two Wire
 * overloads add click listeners. Panel collects the main menu's panels into MenuPanels in the
 * order they are built.
 */
using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using NorviLia;
using ObraBex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds "MainMenu" and "Gameplay" as the engine would load them from their scene
/// files (GameObjects, components, the Inspector's references and values), with blank placeholders for
/// the missing art and audio. No game logic lives here.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // This must run before the first LoadScene, as it does in Program, since each scene name
        // is tied to its builder here.
        Host.RegisterScene("MainMenu", BuildMainMenu);
        Host.RegisterScene("Gameplay", BuildGameplay);
    }

    static void BuildMainMenu()
    {
        var gameManager = new GameObject("GameManager");
        // The two managers share the GameManager object and are also handed to it through its
        // fields.
        var gm = gameManager.AddComponent<GameManager>();
        gm.countryManager = gameManager.AddComponent<CountryManager>();
        gm.statsManager = gameManager.AddComponent<StatsManager>();

        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.volume = 1;
        // Each clip is silent and sized by its seconds; see Clip.
        sound.clips.AddRange(new[] { Clip("menu intro", 60), Clip("menu music", 120), Clip("crowd sounds", 60),
            Clip("click2", 0.2f), Clip("goal score", 3), Clip("ball kick", 0.3f), Clip("ball bounce", 0.3f) });

        new GameObject("LanguageManager").AddComponent<LanguageManager>();
        var connect = new GameObject("KickItConnect").AddComponent<KickItConnect>();
        // Set reaches these fields by their exact names; both panels hang under KickItConnect's
        // own transform.
        Set(connect, "UI_ConnectPanel", Ui("ConnectPanel", connect.transform).gameObject);
        Set(connect, "UI_ReconnectPanel", Ui("ReconnectPanel", connect.transform).gameObject);
        new GameObject("GPGSManager").AddComponent<GPGSManager>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        new GameObject("SocialSystem").AddComponent<SocialSystem>();
        EventSystem();

        var canvas = Canvas();
        // MainMenuManager sits on the canvas object itself, and each Panel below adds itself to
        // its MenuPanels.
        var mm = canvas.gameObject.AddComponent<MainMenuManager>();
        mm.SlideEaseIn = Ease.OutQuad;
        mm.SlideEaseOut = Ease.InQuad;

        var main = Panel(mm, "Main", canvas);
        // A key gives the button a Label child whose text and translation key are both the key,
        // here Play.
        Button("Play", main, "Play").AddComponent<UI_PlayMain>().Wire(c => c.OnClick);
        Button("Help", main, "Help").Wire(mm.SwitchToHelp);
        // The toggle gets the button's own Image to swap, plus two blank sprites, SoundOn and
        // SoundOff.
        var soundToggle = Button("Sound", main).AddComponent<UI_SoundToggle>();
        soundToggle.image = soundToggle.GetComponent<Image>();
        soundToggle.soundOn = Blank("SoundOn");
        soundToggle.soundOff = Blank("SoundOff");
        soundToggle.Wire(c => c.OnClick);
        var language = Ui("Language", main);
        // Dropdown goes on first, so it already exists when UILanguageDropdown is added;
        // AddComponent runs Awake at once on an active object.
        language.gameObject.AddComponent<Dropdown>();
        language.gameObject.AddComponent<UILanguageDropdown>();
        Button("MoreApps", main).AddComponent<MoreApps>().Wire(c => c.OnClick);
        Button("Rate", main).AddComponent<RateButtonWrapper>();
        Button("Ads", main).AddComponent<UI_AdsButton>().Wire(c => c.OnClick);
        Image("Glow", main).gameObject.AddComponent<UI_Glow>();

        var playMode = Panel(mm, "PlayMode", canvas);
        Button("QuickGame", playMode, "Quick Game").AddComponent<UI_QuickGame>().Wire(c => c.OnClick);
        Button("Hotseat", playMode, "Hotseat").AddComponent<UI_HotSeat>().Wire(c => c.OnClick);
        var multiplayer = Button("Multiplayer", playMode, "Online").AddComponent<UI_Multiplayer>();
        var spinner = Image("Loading", multiplayer.transform);
        spinner.gameObject.AddComponent<UI_Rotator>();
        // loadingImage and button are reached by reflection, so these strings must match the field
        // names exactly.
        Set(multiplayer, "loadingImage", spinner);
        Set(multiplayer, "button", multiplayer.GetComponent<Button>());
        multiplayer.Wire(c => c.OnClick);
        var championship = Button("Championship", playMode).AddComponent<UI_Championship>();
        championship.Wire(c => c.OnClick);
        Image("Cup", championship.transform).gameObject.AddComponent<UI_Glow_Cup>();
        Button("Leaderboards", playMode).AddComponent<UI_BtnLeaderboardsPage>().Wire(c => c.OnClick);

        var single = Panel(mm, "SinglePlayer", canvas);
        mm.CountrySP = Country("CountrySP", single);
        SelectCountry("SelectCountrySP", single, 1);
        var difficulty = Ui("Difficulty", single).gameObject.AddComponent<UI_Difficulty>();
        // These are plain labels with no translation key, listed in the order Easy, Medium, Hard.
        foreach (string level in new[] { "Easy", "Medium", "Hard" })
            difficulty.difs.Add(Label(level, difficulty.transform, level).gameObject);
        Button("DifficultyLeft", single).Wire(difficulty.ButtonLeft);
        Button("DifficultyRight", single).Wire(difficulty.ButtonRight);
        // Loads Gameplay, whose builder is registered above.
        LevelLoader("PlaySP", single);

        var hotseat = Panel(mm, "Hotseat", canvas);
        mm.CountryP1 = Country("CountryP1", hotseat);
        mm.CountryP2 = Country("CountryP2", hotseat);
        SelectCountry("SelectCountryP1", hotseat, 1);
        // The player number tells the select buttons apart: 1 and 2 on the hotseat panel, 1 on the
        // single-player and online panels.
        SelectCountry("SelectCountryP2", hotseat, 2);
        LevelLoader("PlayHotseat", hotseat);

        var online = Panel(mm, "Online", canvas);
        Field("Nickname", online).gameObject.AddComponent<UI_NicknameInput>();
        mm.CountryMP = Country("CountryMP", online);
        SelectCountry("SelectCountryMP", online, 1);
        Button("FindMatch", online, "Find Match").AddComponent<UI_BtnFindAMatch>();
        Button("PlayWithFriend", online).AddComponent<UI_BtnPlayWithFriend>();

        var onlinePrivate = Panel(mm, "OnlinePrivate", canvas);
        Field("RoomName", onlinePrivate).gameObject.AddComponent<UI_RoomNameInput>();
        Button("PlayPrivate", onlinePrivate).AddComponent<UI_BtnPlayPrivateOnline>();

        var select = Panel(mm, "SelectCountry", canvas);
        mm.countrySelect = select.gameObject.AddComponent<UI_CountrySelect>();
        // A rectangle 1000 wide and zero high that holds the country entries.
        mm.countrySelect.CountryGrid = Ui("Grid", select, 1000, 0).gameObject;
        mm.countrySelect.CountryPrefab = CountryPrefab();
        Button("Back", select).Wire(mm.countrySelect.BackClick);

        Panel(mm, "Leaderboards", canvas);
        Panel(mm, "Championship", canvas);

        mm.helpMenu = Help(canvas);
        Button("NextSlide", mm.helpMenu.transform).Wire(mm.helpMenu.NextSlide);
        Button("CloseHelp", mm.helpMenu.transform).Wire(mm.helpMenu.CloseHelp);
    }

    static void BuildGameplay()
    {
        var pm = new GameObject("PlayManager").AddComponent<PlayManager>();
        // Nine by eleven; the pitch offset below is derived from these.
        pm.sizeX = 9;
        pm.sizeY = 11;
        // BackTracker finds PlayManager with GetComponent, so both must share this object.
        pm.gameObject.AddComponent<BackTracker>();

        var draw = new GameObject("DrawScript").AddComponent<DrawScript>();
        pm.drawScript = draw;
        draw.MapParent = new GameObject("Map");
        // DrawScript places the ball in grid coordinates, so it sits under the grid's offset, as Points does.
        var pitch = new GameObject("Pitch").transform;
        pitch.SetParent(draw.MapParent.transform);
        // Integer halves: 9 / 2 is 4 and 11 / 2 is 5, so the pitch sits at (-4, -5, 0).
        pitch.localPosition = new Vector3(-pm.sizeX / 2, -pm.sizeY / 2, 0);
        draw.ball = Sprite("Ball", pitch).gameObject;
        draw.linePrefab = Prefab("Line", typeof(LineRenderer));
        draw.shootPrefab = Prefab("Shoot", typeof(LineRenderer));
        // With no parent the circle stays a root object, and it gets its Score text child before
        // MarkPrefab.
        draw.circlePrefab = Sprite("Circle", null).gameObject;
        new GameObject("Score", typeof(TextMesh)).transform.SetParent(draw.circlePrefab.transform);
        Host.MarkPrefab(draw.circlePrefab);
        // Each line material is named, so screen shows which one a line uses.
        draw.lineNone = Material("LineNone");
        draw.linePlayer1 = Material("LinePlayer1");
        draw.linePlayer2 = Material("LinePlayer2");
        draw.lineBkt1 = Material("LineBkt1");
        draw.lineBkt2 = Material("LineBkt2");

        var multiplayer = new GameObject("KickItMultiplayer");
        // KickItMultiplayer is built with a PhotonView beside it and left disabled.
        multiplayer.AddComponent<PhotonView>();
        pm.kickitMultiplayer = multiplayer.AddComponent<KickItMultiplayer>();
        pm.kickitMultiplayer.enabled = false;

        // Each flag field gets the inner sprite, not its highlight frame; see Flag.
        pm.flag1 = Flag("Flag1");
        pm.flag2 = Flag("Flag2");
        pm.Score1 = new GameObject("Score1").AddComponent<TextMesh>();
        pm.Score2 = new GameObject("Score2").AddComponent<TextMesh>();

        var canvas = Canvas();
        pm.Player1Name = Label("Player1Name", canvas, "");
        pm.Player2Name = Label("Player2Name", canvas, "");
        // A 200 by 200 image instead of the default 100 by 100.
        pm.TimerUI = Image("Timer", canvas, 200, 200).gameObject.AddComponent<UI_Timer>();
        pm.TurnTimer1 = TurnTimer("TurnTimer1", canvas);
        pm.TurnTimer2 = TurnTimer("TurnTimer2", canvas);

        var end = Ui("EndGame", canvas);
        pm.EndGamePanel = end.gameObject.AddComponent<UI_EndGame>();
        pm.winFlag = Image("WinFlag", end).gameObject;
        // TranstatedText goes on the WinText label object.
        pm.winText = Label("WinText", end, "").gameObject.AddComponent<TranstatedText>();
        Button("PlayAgain", end, "Play Again").AddComponent<UI_PlayAgainButton>().Wire(c => c.OnClick);
        Button("BackToMenu", end, "Menu").AddComponent<UI_BackToMainMenu>().Wire(c => c.OnClick);

        pm.DisconnectedPanel = Ui("Disconnected", canvas);
        pm.DisconnectedPanel.gameObject.AddComponent<UI_Disconnected>();
        pm.WaitForOtherPlayer = Ui("WaitForOtherPlayer", canvas);

        pm.askForReviewPanel = Ui("AskForReview", canvas).gameObject;
        var rate = pm.askForReviewPanel.AddComponent<UI_ButtonRateAsk>();
        // Each answer button runs the rating method first and then hides the panel, since the two
        // listeners are added in that order.
        Button("RateYes", pm.askForReviewPanel.transform).Wire(rate.Yes).Wire(() => pm.askForReviewPanel.SetActive(false));
        Button("RateNo", pm.askForReviewPanel.transform).Wire(rate.No).Wire(() => pm.askForReviewPanel.SetActive(false));
        // The panel is hidden only after its buttons exist; while it is hidden, GameObject.Find,
        // and so the click command, cannot reach RateYes or RateNo.
        pm.askForReviewPanel.SetActive(false);

        // The two undo buttons call PlayManager's UndoOne and UndoFull directly.
        pm.undoButton = Ui("UndoButtons", canvas).gameObject;
        Button("Undo", pm.undoButton.transform).Wire(pm.UndoOne);
        Button("UndoTurn", pm.undoButton.transform).Wire(pm.UndoFull);

        pm.uiHelp = Help(canvas);
        Button("NextSlide", pm.uiHelp.transform).Wire(pm.uiHelp.NextSlide);
        Button("CloseHelp", pm.uiHelp.transform).Wire(pm.uiHelp.CloseHelp);
        // The in-game help starts hidden and is opened through the HelpGame button.
        pm.uiHelp.gameObject.SetActive(false);
        Button("HelpGame", canvas).Wire(pm.uiHelp.ShowHelp);

        new GameObject("DirectionInput").AddComponent<DirectionInput>();
        EventSystem();
    }

    static AudioClip Clip(string name, float seconds)
    {
        // 44100 samples a second per channel, two channels, not streamed: 0.2 seconds is 8820
        // samples and 60 seconds is 2,646,000.
        return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
    }

    static Sprite Blank(string name)
    {
        // A fresh 100 by 100 texture, all of it used, with the pivot in the centre; the name is
        // what screen prints for the sprite.
        var sprite = UnityEngine.Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static Material Material(string name)
    {
        // Sprites/Default is a built-in shader; the name is what screen prints for a line.
        return new Material(Shader.Find("Sprites/Default")) { name = name };
    }

    /// <summary>Sets a field as the Inspector does, private [SerializeField] ones included.</summary>
    static void Set(object target, string field, object value)
    {
        // GetField returns null for a name it does not find, and SetValue then throws, so a
        // misspelt name stops the build; private fields declared on a base class are not found
        // this way.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>A persistent onClick listener, as wired in the Inspector.</summary>
    static GameObject Wire(this GameObject button, UnityAction action)
    {
        // The object must carry a Button; it is returned so that calls chain, as with RateYes.
        button.GetComponent<Button>().onClick.AddListener(action);
        return button;
    }

    static void Wire<T>(this T script, Func<T, UnityAction> method) where T : Component
    {
        // The method is bound to this script instance, and the listener goes on the Button of the
        // script's own object.
        script.gameObject.Wire(method(script));
    }

    static RectTransform Ui(string name, Transform parent, float width = 0, float height = 0)
    {
        // Naming RectTransform at creation gives the object a RectTransform, so the cast holds.
        var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rt.SetParent(parent);
        // Without a size the rectangle is 0 by 0.
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    static Image Image(string name, Transform parent, float width = 100, float height = 100)
    {
        var image = Ui(name, parent, width, height).gameObject.AddComponent<Image>();
        // Each image gets a blank sprite with its own name, which is what screen prints.
        image.sprite = Blank(name);
        return image;
    }

    static Text Label(string name, Transform parent, string text, string key = null)
    {
        var label = Ui(name, parent).gameObject.AddComponent<Text>();
        label.text = text;
        // Only a key adds TranslatedTextSocial; without one the text stays as given.
        if (key != null)
            label.gameObject.AddComponent<TranslatedTextSocial>().key = key;
        return label;
    }

    /// <summary>Every button plays the click sound; a key gives it a translated label.</summary>
    static GameObject Button(string name, Transform parent, string key = null)
    {
        // Buttons are 300 by 100.
        var go = Image(name, parent, 300, 100).gameObject;
        go.AddComponent<Button>();
        go.AddComponent<UI_Button>();
        if (key != null)
            Label("Label", go.transform, key, key);
        return go;
    }

    static InputField Field(string name, Transform parent)
    {
        // Fields are 600 by 100 and get an empty child label named Text.
        var field = Image(name, parent, 600, 100).gameObject.AddComponent<InputField>();
        Label("Text", field.transform, "");
        return field;
    }

    static RectTransform Canvas()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return (RectTransform)canvas.transform;
    }

    static void EventSystem()
    {
        var es = new GameObject("EventSystem");
        es.AddComponent<EventSystem>();
        // Each scene builds its own EventSystem, with PhysicalDragThreshold beside it.
        es.AddComponent<PhysicalDragThreshold>();
    }

    static Transform Panel(MainMenuManager mm, string name, Transform canvas)
    {
        var panel = Ui(name, canvas).gameObject.AddComponent<UI_MenuScreen>();
        // Panels are listed in the order they are built, starting with Main.
        mm.MenuPanels.Add(panel);
        return panel.transform;
    }

    static UI_Country Country(string name, Transform parent)
    {
        var country = Ui(name, parent).gameObject.AddComponent<UI_Country>();
        country.flag = Image("Flag", country.transform);
        country.text = Label("Name", country.transform, "");
        return country;
    }

    static void SelectCountry(string name, Transform parent, int player)
    {
        Button(name, parent).AddComponent<UI_BtnSelectCountry>().Player = player;
    }

    static void LevelLoader(string name, Transform parent)
    {
        var loader = Button(name, parent).AddComponent<UI_LevelLoader>();
        loader.level = "Gameplay";
        // c.LoadLevel binds to this loader, whose level is set just above.
        loader.Wire(c => c.LoadLevel);
    }

    /// <summary>A grid entry: background, flag and name; its click goes to its own UI_CountryClick.</summary>
    static GameObject CountryPrefab()
    {
        // A null parent leaves the prefab at the root, outside any canvas.
        var prefab = Button("Country", null);
        prefab.AddComponent<UI_CountryClick>().Wire(c => c.OnClick);
        Image("Flag", prefab.transform);
        Label("Name", prefab.transform, "");
        Host.MarkPrefab(prefab);
        return prefab;
    }

    static UI_Help Help(Transform canvas)
    {
        var help = Ui("HelpMenu", canvas).gameObject.AddComponent<UI_Help>();
        // Slide1 to Slide3, held in that order in Slides.
        help.Slides = Enumerable.Range(1, 3).Select(i => Image("Slide" + i, help.transform).gameObject).ToArray();
        return help;
    }

    static SpriteRenderer Sprite(string name, Transform parent)
    {
        var renderer = new GameObject(name).AddComponent<SpriteRenderer>();
        // A null parent, as for the circle and the flag frames, leaves the sprite at the root.
        renderer.transform.SetParent(parent);
        renderer.sprite = Blank(name);
        return renderer;
    }

    static GameObject Prefab(string name, Type component)
    {
        var prefab = new GameObject(name, component);
        Host.MarkPrefab(prefab);
        return prefab;
    }

    /// <summary>The frame is the highlight around the flag and glows; the flag is its child.</summary>
    static SpriteRenderer Flag(string name)
    {
        var frame = Sprite(name + "Frame", null);
        var highlight = frame.gameObject.AddComponent<RectHighlight>();
        frame.gameObject.AddComponent<UI_Glow_Flag>();
        // For Flag1 the frame is Flag1Frame, and the returned sprite is Flag1, its child.
        highlight.Highlighted = Sprite(name, frame.transform);
        return highlight.Highlighted;
    }

    static UI_TurnTimer TurnTimer(string name, Transform canvas)
    {
        var timer = Image(name, canvas).gameObject.AddComponent<UI_TurnTimer>();
        // Both images reach private fields by name: timerImage is the timer's own Image, and
        // timerImageFill is its child named Fill.
        Set(timer, "timerImage", timer.GetComponent<Image>());
        Set(timer, "timerImageFill", Image("Fill", timer.transform));
        timer.safeColor = Color.green;
        timer.mediumColor = Color.yellow;
        timer.dangerColor = Color.red;
        return timer;
    }
}
