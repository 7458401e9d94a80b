// The race program's "Title" scene (SCENES-race.md §2.1, §2.2), in the analysis's creation order (scripts
// start in that order; OptionCanvas before Canvas, G-T5).
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.B;

namespace Host.Scenes
{
    /// <summary>
    /// RaceTitle's own Image and Button helpers take precedence over the statically imported ones
    /// from B. Text still comes from B and returns the TextMeshPro text that roomTexts stores.
    /// </summary>
    static class RaceTitle
    {
        /// <summary>The characters of the option screen: each needs its "Character/name" prefab in the game scenes.</summary>
        static readonly string[] Characters = { "Ordinary", "Athlete" };
        /// <summary>
        /// A mix's position in this array is the int argument its panel's slider and buttons pass
        /// to AudioSetting_Canvas. The same array also goes to the AudioMixer and to mix_name, so
        /// reordering it shifts all three together.
        /// </summary>
        static readonly string[] Mixes = { "Master", "BGM", "SE", "Voice" };

        /// <summary>
        /// Makes a UI child of parent with an Image. The sprite is loaded only when a name is
        /// given; otherwise the Image keeps no sprite.
        /// </summary>
        static Image Image(string name, GameObject parent, string sprite = null)
        {
            var i = B.Go(name, parent, ui: true).AddComponent<Image>();
            if (sprite != null) i.sprite = B.Sprite(sprite);
            return i;
        }

        /// <summary>
        /// Makes a button through B.Button and adds one persistent click listener that calls method
        /// on target with arg. More listeners can be added to the returned button, as footMulti and
        /// the viewer's close button show.
        /// </summary>
        static Button Button(string name, GameObject parent, Object target, string method, object arg = null, bool active = true)
        {
            var b = B.Button(name, parent, active);
            b.onClick.AddPersistent(target, method, arg);
            return b;
        }

        /// <summary>A name-keyboard pad template: an Image and its gaze circle (off).</summary>
        static GameObject Pad(string name, out Image circle)
        {
            // The pad is made with no parent, because the templates are built inside Engine.Asset.
            // Its gaze circle is disabled, so a cloned pad starts with no gaze mark.
            var go = B.Go(name, ui: true);
            go.AddComponent<Image>();
            circle = Image("GazeCircle", go, "gaze_circle");
            circle.enabled = false;
            return go;
        }

        /// <summary>
        /// Builds the whole scene in one pass. Some components are created before the objects their
        /// fields point at, so those fields are filled in the last block, once everything exists.
        /// </summary>
        public static void Build()
        {
            // System objects
            var se = B.Go("SE").AddComponent<AudioSource>();
            se.clip = B.Clip("select", 0.3f);
            var titleBgm = B.Go("TitleBGM").AddComponent<AudioSource>();
            titleBgm.clip = B.Clip("title_bgm", 90);
            titleBgm.loop = true;
            var preview = B.Go("PreviewBGM").AddComponent<AudioSource>();
            preview.clip = B.Clip("default_bgm", 90);
            preview.loop = true;
            // The serial handler's baudRate field is set by name to 115200, a standard serial line
            // speed.
            B.Add<SerialHandler>(B.Go("SerialHandler"), ("baudRate", 115200));
            B.Go("ExeAwake").AddComponent<ExeAwake>();
            B.Add<KeyManager>(B.Go("KeyManager"), ("cursorTexture", new Texture2D(128, 128) { name = "cursor" }));
            // Five room managers share one object. select, joinRoom and watchRoom are kept because
            // the room buttons and the final field block refer to them.
            var roomSystem = B.Go("RoomSystem");
            var select = roomSystem.AddComponent<RoomSelectManager>();
            var joinRoom = roomSystem.AddComponent<JoinRoomManager>();
            var watchRoom = roomSystem.AddComponent<WatchRoom>();
            roomSystem.AddComponent<InPlayRoomManager>();
            roomSystem.AddComponent<InRoomPlayerCounter>();
            B.Go("EventSystem").AddComponent<EventSystem>();

            // OptionCanvas: the character picker (its Start sets OptionUI.Object before TitleUI.Start reads it)
            var optionGo = B.Go("OptionCanvas", ui: true);
            // Only the Canvas component is disabled, not the object. The picker starts hidden, but
            // OptionUI still runs its Start.
            optionGo.AddComponent<Canvas>().enabled = false;
            var option = optionGo.AddComponent<OptionUI>();
            // Each button calls CharacterButton with its character name and gets a child Image
            // whose sprite has that same name. The array keeps the button's own background Image,
            // which is handed to OptionUI as charaButton at the end.
            var charaButtons = Characters.Select(c =>
            {
                var b = Button(c, optionGo, option, "CharacterButton", c);
                Image("Image", b.gameObject, c);
                return b.GetComponent<Image>();
            }).ToArray();
            Button("OptionBack", optionGo, option, "OptionBack");

            // Canvas: the title menus, the name, the heart-rate icons and the name keyboard
            var canvasGo = B.Go("Canvas", ui: true);
            var canvas = canvasGo.AddComponent<Canvas>();
            var title = canvasGo.AddComponent<TitleUI>();
            var names = canvasGo.AddComponent<PlayerNameManager>();
            var wordPad = canvasGo.AddComponent<CreateWordPad>();
            var playerChara = Image("PlayerChara", canvasGo);
            var nameText = Text("PlayerNameText", canvasGo);
            // A Button is added to the name text, so clicking the shown name calls InputNameButton
            // to open the name keyboard.
            nameText.gameObject.AddComponent<Button>().onClick.AddPersistent(title, "InputNameButton");
            var footMulti = Button("FootRaceMultiButton", canvasGo, title, "Multi", "FootRace");
            // This second listener means the foot-race multi button runs Multi and then
            // ClickSound. None of the other menu buttons gets ClickSound here.
            footMulti.onClick.AddPersistent(title, "ClickSound");
            // The six main-menu buttons, in this order, become TitleUI's multioffButton list.
            var menu = new[]
            {
                footMulti,
                Button("TugOfWarMultiButton", canvasGo, title, "Multi", "TugOfWar"),
                Button("FootRaceOfflineButton", canvasGo, title, "Footrace_OffLine_Button", "FootRace"),
                Button("TugOfWarOfflineButton", canvasGo, title, "Offline_CPU_Battle", "TugOfWar"),
                Button("OptionButton", canvasGo, title, "OptionButton"),
                Button("EndButton", canvasGo, title, "EndButton"),
            }.Select(b => b.gameObject).ToArray();
            // The offline sub-menu starts inactive. All three of its buttons pass "FootRace".
            var offline = B.Go("OfflinePanel", canvasGo, false, ui: true);
            Button("VsCPUButton", offline, title, "Offline_CPU_Battle", "FootRace");
            Button("TwoPlayerButton", offline, title, "Offline_TwoPlayerBattle", "FootRace");
            Button("OfflineBackButton", offline, title, "Footrace_Offline_ReturnButton", "FootRace");
            var raceRooms = B.Go("RaceRooms", canvasGo, false, ui: true);
            var tugRooms = B.Go("TugRooms", canvasGo, false, ui: true);
            // Nine room buttons are made. The first six go under RaceRooms and the last three
            // under TugRooms.
            var roomButtons = new GameObject[9];
            var roomTexts = new TextMeshProUGUI[9];
            for (int i = 0; i < 9; i++)
            {
                string room = "Room" + (i + 1);
                // The listener argument is always the global name. The three tug rooms therefore
                // pass Room7, Room8 and Room9 to Select_RoomButton.
                var b = Button(room + "_Button", i < 6 ? raceRooms : tugRooms, select, "Select_RoomButton", room);
                // Every room button starts non-interactable.
                b.interactable = false;
                roomButtons[i] = b.gameObject;
                // The label restarts per list. For i = 6 the label is "Room" + (6 - 5) = Room1,
                // while the button is Room7_Button and passes Room7.
                roomTexts[i] = Text(room + "_Text", b.gameObject, i < 6 ? room : "Room" + (i - 5));
            }
            // Join and Watch start inactive. Both room lists share these two buttons and MultiBack
            // in TitleUI's multi-on arrays.
            var join = Button("JoinButton", canvasGo, select, "Select_JoinButton", active: false);
            var watch = Button("WatchButton", canvasGo, select, "Select_WatchButton", active: false);
            var multiBack = Button("MultiBackButton", canvasGo, title, "MultiBack", active: false).gameObject;
            var com = Text("COMText", canvasGo);
            B.Add<COM_Desplay>(com.gameObject, ("COM_Text", com));
            var heart = Image("HeartIcon", canvasGo, "heart");
            // The title heart is tinted and sized 60 by 60. Heartrate_Title gets this image, the
            // connect icon, its own AudioSource and the heartbeat clip.
            heart.color = new Color(0.5f, 0.25f, 0.5f);
            ((RectTransform)heart.transform).sizeDelta = new Vector2(60, 60);
            var connect = Image("ConnectIcon", canvasGo, "connect");
            var heartSound = heart.gameObject.AddComponent<AudioSource>();
            B.Add<Heartrate_Title>(heart.gameObject, ("image_Heartrate", heart), ("InConnectIcon", connect),
                ("audioSource", heartSound), ("soundEffect", B.Clip("heartbeat", 0.3f)));
            // The online heart has its own AudioSource, but only the image, a BPM text child and
            // the clip are set on Heartrate_Online.
            var online = Image("OnlineHeart", canvasGo, "heart");
            online.gameObject.AddComponent<AudioSource>();
            ((RectTransform)online.transform).sizeDelta = new Vector2(40, 40);
            B.Add<Heartrate_Online>(online.gameObject, ("heartrate_Image", online),
                ("text_BPM_Moniter", Text("BPMText", online.gameObject)), ("audioClip", B.Clip("heartbeat", 0.3f)));
            // The viewer button gets no listener yet. Its ViewerOpen and StartHeartrateViewer
            // listeners are added after the viewer components exist.
            var viewerButton = B.Button("ViewerButton", canvasGo);
            var eye = B.Button("EyeButton", canvasGo);
            eye.gameObject.tag = "exe_awake";
            // The name keyboard background starts inactive. Pads is the parent that the cloned
            // pads go under.
            var keyBoard = B.Go("KeyBoardBackground", canvasGo, false, ui: true);
            keyBoard.AddComponent<Image>();
            var inputName = Text("InputNameText", keyBoard);
            var pads = B.Go("Pads", keyBoard, ui: true);

            // the name keyboard's pad templates, cloned by CreateWordPad.Start
            var letter = Engine.Asset(() =>
            {
                var go = Pad("WordPad", out var circle);
                B.Add<WordPanelController>(go, ("gazeCircle", circle), ("firstWordText", Text("First", go)), ("secondWordText", Text("Second", go)));
                return go;
            });
            var special = Engine.Asset(() =>
            {
                var go = Pad("SpetialPad", out var circle);
                var arrow = Image("ArrowImage", go);
                // This label uses the legacy UnityEngine.UI Text component, not the TextMeshPro
                // text that the Text helper makes elsewhere.
                var label = B.Go("Label", go, ui: true).AddComponent<Text>();
                label.text = "Back";
                B.Add<SpetialPanelController>(go, ("gazeCircle", circle), ("thisWordText", label), ("arrowImage", arrow));
                return go;
            });
            var enter = Engine.Asset(() =>
            {
                var go = Pad("EnterPad", out var circle);
                Image("ArrowImage", go);
                B.Add<EnterPanelController>(go, ("gazeCircle", circle));
                return go;
            });
            B.Set(names, ("playerNameText", nameText), ("InputNameText", inputName), ("KeyBoradPanel", keyBoard));
            B.Set(wordPad, ("wordPadParent", pads), ("wordPad", letter), ("spetialPad", special), ("enterPad", enter),
                ("upArrowImage", B.Sprite("UpArrow")), ("leftArrowImage", B.Sprite("LeftArrow")), ("enterArrowImage", B.Sprite("Enter")));

            // AudioSettingCanvas: the volumes and the BGM per scene. Open at the start: AudioSetting_Canvas.Start
            // and Selected_BGM's first entries find their parts with GetComponent(s)InChildren, which skips
            // inactive objects.
            var audioGo = B.Go("AudioSettingCanvas", ui: true);
            audioGo.AddComponent<Canvas>();
            var audio = audioGo.AddComponent<AudioSetting_Canvas>();
            var bgmSelect = audioGo.AddComponent<Selected_BGM>();
            // The audio-setting button starts inactive. It is handed to both OptionUI and TitleUI
            // as musicButton.
            var audioButton = Button("AudioSettingButton", audioGo, audio, "AudioSettingButton_Push", active: false).gameObject;
            var audioBack = Button("AudioBack", audioGo, audio, "BackButton_Push").gameObject;
            // Audio Back runs BackButton_Push first and then TestBGM_Stop, so leaving the panel
            // also stops the preview.
            audioBack.GetComponent<Button>().onClick.AddPersistent(bgmSelect, "TestBGM_Stop");
            var panel = B.Go("AudioPanel", audioGo, ui: true);
            // Each mix gets a panel whose slider runs from 0 to 100. All its controls pass the
            // mix's index, so the BGM panel passes 1.
            var volumes = Mixes.Select((mix, i) =>
            {
                var p = B.Go(mix + "Panel", panel, ui: true);
                p.AddComponent<Image>();
                Image("Icon", p);
                Text("Label", p, mix);
                Text("Value", p);
                var slider = B.Go("Slider", p, ui: true).AddComponent<Slider>();
                slider.maxValue = 100;
                slider.onValueChanged.AddPersistent(audio, "ValueChange", i);
                Button("Down", p, audio, "ValueDown_Button", i);
                Button("Up", p, audio, "ValueUp_Button", i);
                Button("Mute", p, audio, "MuteButton", i);
                return p;
            }).ToArray();
            var bgmList = B.Go("BGMList", panel, ui: true);
            // A template for one BGM row, a label plus a TMP dropdown whose captionText is set
            // here. It is handed to Selected_BGM as bgmDropdownObj and parented under BGMList.
            var bgmEntry = Engine.Asset(() =>
            {
                var go = B.Go("BGMEntry", ui: true);
                Text("Label", go);
                var drop = B.Go("Dropdown", go, ui: true).AddComponent<TMP_Dropdown>();
                drop.captionText = Text("Caption", drop.gameObject);
                return go;
            });
            // vol_images holds the four sprites volume0 to volume3.
            B.Set(audio, ("backbutton", audioBack), ("audiosettingbutton", audioButton), ("base_panel", panel),
                ("volume_panels", volumes), ("aud_mixer", new AudioMixer(Mixes)),
                ("vol_images", Enumerable.Range(0, 4).Select(i => B.Sprite("volume" + i)).ToArray()), ("mix_name", Mixes));
            // The three arrays are matched by index. Title reuses titleBgm's clip, Game uses
            // race_bgm, and Tug_of_War uses tug_bgm.
            B.Set(bgmSelect, ("sceneBGMEntry", new[] { "Title", "Game", "Tug_of_War" }),
                ("bgmDefaltClip", new[] { titleBgm.clip, B.Clip("race_bgm", 90), B.Clip("tug_bgm", 90) }),
                ("bgmDropdownObj", bgmEntry), ("bgmDropdownObj_Parent", bgmList.transform),
                ("defaltbgm_audiosource", preview), ("titlebgm_audiosource", titleBgm));

            // the licence prompt: LicenceAcseptManager adds the Yes/No listeners itself
            var licence = B.Go("LicenceCanvas", ui: true);
            // The licence canvas gets its Canvas, its Yes and No buttons and the select sound. Yes
            // and No get no listeners in this method.
            B.Add<LicenceAcseptManager>(licence, ("LicenceCanvas", licence.AddComponent<Canvas>()),
                ("Y_Btn", B.Button("Yes", licence)), ("N_Btn", B.Button("No", licence)), ("selectSE", se));

            // ViewerCanvas: the heart-rate viewer and its test mode
            var viewerGo = B.Go("ViewerCanvas", ui: true);
            var viewerCanvas = viewerGo.AddComponent<Canvas>();
            // The viewer canvas starts disabled while its object stays active, so its components
            // still start.
            viewerCanvas.enabled = false;
            var viewerUI = viewerGo.AddComponent<HeartrateViewerUI>();
            var viewer = viewerGo.AddComponent<HeartrateViewer>();
            var chart = viewerGo.AddComponent<Chart_BPM_Transition>();
            var viewerHeart = Image("HeartImage", viewerGo, "heart");
            ((RectTransform)viewerHeart.transform).sizeDelta = new Vector2(100, 100);
            // The finish text is created and then hidden until the viewer's test mode uses it.
            var finish = Text("FinishText", viewerGo, "finish");
            finish.enabled = false;
            // The test-mode panel and its time slider start inactive. EndTestButton sits inside
            // that panel.
            var testPanel = B.Go("Panel_TestMode", viewerGo, false, ui: true);
            var testTime = B.Go("Slider_TestTime", testPanel, ui: true).AddComponent<Slider>();
            B.Set(viewerUI, ("text_BPM", Text("BPMText", viewerGo)), ("text_RRI", Text("RRIText", viewerGo)), ("image_Heart", viewerHeart),
                ("canvas_Viewer", viewerCanvas), ("TestModeButton", Button("TestModeButton", viewerGo, viewer, "Start_TestMode")),
                ("text_FinishTest", finish), ("Panel_TestMode", testPanel), ("Slider_TestTime", testTime));
            Button("EndTestButton", testPanel, viewer, "End_TestMode");
            var close = Button("CloseButton", viewerGo, viewerUI, "ViewerClose");
            // Close runs ViewerClose on the UI and then StopHeartrateViewer on the viewer.
            close.onClick.AddPersistent(viewer, "StopHeartrateViewer");
            B.Set(chart, ("lineChart", B.Go("Chart", viewerGo, ui: true).AddComponent<XCharts.Runtime.LineChart>()));
            viewerButton.onClick.AddPersistent(viewerUI, "ViewerOpen");
            viewerButton.onClick.AddPersistent(viewer, "StartHeartrateViewer");

            // the fields that point at objects made after their components
            B.Set(joinRoom, ("JoinButton", join));
            B.Set(watchRoom, ("WatchButton", watch));
            B.Set(option, ("titleUI", title), ("musicButton", audioButton), ("Canvas", canvas), ("charaButton", charaButtons));
            // Both multi-on lists share the Join, Watch and MultiBack objects, and each adds its
            // own room list first.
            B.Set(title, ("multioffButton", menu),
                ("footRaceMultionButton", new[] { raceRooms, join.gameObject, watch.gameObject, multiBack }),
                ("tugOfWarMultionButton", new[] { tugRooms, join.gameObject, watch.gameObject, multiBack }),
                ("footRaceOfflineButtons", offline), ("keyBoard", keyBoard), ("joinRoomButtons", roomButtons),
                ("roomButtonText", roomTexts), ("playerChara", playerChara), ("SE", se), ("click", B.Clip("click", 0.2f)),
                ("optionCanvas", optionGo), ("musicButton", audioButton), ("gameVersion", "0.2"));
        }
    }
}
