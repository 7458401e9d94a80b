// The throwing-ball program's "Title" scene (SCENES-throwing.md §2.1, §3.1): the licence prompt, the title
// canvas with the heart icon and COM label, the room select with its join panel, the character picker, the
// heart-rate viewer and the title NPC. Only this program's title classes: no race title class.
// The room buttons are made before TitleUIController, so their Start runs first (G-T4); SerialHandler is
// made only on the first load, since the first one lives on (G-T10).
using ThrowingBall;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XCharts.Runtime;
using static Host.Scenes.B;

namespace Host.Scenes
{
    /// <summary>
    /// Build lays out the whole scene in one pass. The fields it fills and the methods it binds are
    /// named by strings, so renaming a member in one of these classes means changing the matching
    /// string here too.
    /// </summary>
    static class ThrowingTitle
    {
        /// <summary>The models the character picker offers; the game scenes' character prefabs are named by them.</summary>
        public static readonly string[] Models = { "police", "m2", "m3", "m4", "m5" };

        public static void Build()
        {
            var cam = B.Go("Main Camera");
            // Tagged so that Camera.main finds it.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            B.Go("EventSystem").AddComponent<EventSystem>();

            // the licence prompt: LicenceAcseptManager adds the Yes/No listeners itself
            var se = B.Go("SE").AddComponent<AudioSource>();
            se.clip = B.Clip("select", 0.3f);
            var licence = B.Go("LicenceCanvas", ui: true);
            var licenceCanvas = licence.AddComponent<Canvas>();
            // The manager adds its own listeners, so neither licence button gets an AddPersistent
            // call further down.
            B.Add<LicenceAcseptManager>(licence, ("LicenceCanvas", licenceCanvas), ("Y_Btn", B.Button("Yes", licence)), ("N_Btn", B.Button("No", licence)), ("selectSE", se));

            // systems
            var sys = B.Go("PhotonSystem");
            // PlayerPropatyUIController finds PhotonSystemManager, MatchmakingView and
            // JoinTypeSetter with FindObjectOfType, so the join panel reads the ones on this
            // object.
            var photon = B.Add<PhotonSystemManager>(sys);
            B.Add<TitleApplicationService>(sys);
            var matchmaking = B.Add<MatchmakingView>(sys);
            B.Add<PropatyDomainService>(sys);
            var joinType = B.Add<JoinTypeSetter>(sys);
            // photon, matchmaking, joinType and trance are kept for the bindings further down. The
            // other components here get no fields or bindings in this method.
            var trance = B.Add<SceneTrance>(sys);
            B.Add<MyCharacterModel>(sys);
            B.Add<PhotonInfomation>(sys);
            // alone on its root object: a later copy destroys its whole object
            if (Object.FindObjectOfType<SerialHandler>() == null) B.Add<SerialHandler>(B.Go("SerialHandler"));

            // the title canvas, its heart icon and COM label
            var title = UICanvas("TitleCanvas", true, out var titleCanvas);
            // The five title buttons get no listeners yet; they are bound together at the end of
            // Build.
            var online = B.Button("OnlineButton", title);
            var solo = B.Button("SoloButton", title);
            var character = B.Button("CharacterButton", title);
            var heartRate = B.Button("HeartRateButton", title);
            var exit = B.Button("ExitButton", title);
            var heart = B.Go("HeartIcon", title, ui: true);
            var heartImage = heart.AddComponent<Image>();
            heartImage.sprite = B.Sprite("heart");
            // Parented under the heart, so it moves and hides with it. Heartrate_Title gets both
            // images, an AudioSource on the heart object and the heartbeat clip.
            var searchIcon = B.Go("SearchIcon", heart, ui: true).AddComponent<Image>();
            searchIcon.sprite = B.Sprite("search");
            B.Add<Heartrate_Title>(heart, ("image_Heartrate", heartImage), ("InConnectIcon", searchIcon),
                ("audioSource", heart.AddComponent<AudioSource>()), ("soundEffect", B.Clip("heartbeat", 0.3f)));
            var com = B.Go("COMLabel", title, ui: true);
            // The label's TextMeshProUGUI sits on the same object as COM_Desplay.
            B.Add<COM_Desplay>(com, ("COM_Text", com.AddComponent<TextMeshProUGUI>()));

            // the room select: the room buttons come before TitleUIController
            var select = UICanvas("RoomSelectCanvas", false, out var selectCanvas);
            // Three rooms: for i = 0 the button is "RoomButton1" with roomName "ThrowRoom1", up to
            // "RoomButton3" and "ThrowRoom3".
            var rooms = new RoomSelectButton[3];
            for (int i = 0; i < rooms.Length; i++)
            {
                var b = B.Button("RoomButton" + (i + 1), select);
                Text("Text", b.gameObject);
                rooms[i] = B.Add<RoomSelectButton>(b.gameObject, ("roomName", "ThrowRoom" + (i + 1)));
                // Each room button calls ButtonEvent on its own RoomSelectButton, not on a shared
                // one.
                b.onClick.AddPersistent(rooms[i], "ButtonEvent");
            }
            // MatchmakingView and TitleUIController get the same array, so both act on the same
            // three components.
            B.Set(matchmaking, ("selectButtons", rooms));
            var playerType = B.Button("PlayerTypeButton", select);
            var watcherType = B.Button("WatcherTypeButton", select);
            // Marks returns the check icon at index 0 and the colour line at index 1, the order
            // the CheckIcon_ and background_ fields of TitleUIController are given.
            Image[] player = Marks(playerType), watcher = Marks(watcherType);
            // Only the player button shows its marks at the start, so the screen opens with Player
            // as the marked join type.
            watcher[0].enabled = watcher[1].enabled = false;
            playerType.onClick.AddPersistent(joinType, "Set_PlayerType");
            watcherType.onClick.AddPersistent(joinType, "Set_WhatcerType");
            var back = B.Button("BackButton", select);
            var info = B.Go("InfoPanel", select, ui: true);
            B.Add<PhotonInfomationUserInterface>(info, ("text_GameVertion", Text("GameVersion", info)), ("text_AppVertion", Text("AppVersion", info)),
                ("text_Server", Text("Server", info)), ("text_ServerID", Text("ServerAddress", info)), ("text_Lobby", Text("Lobby", info)));
            var connectPanel = B.Go("ConnectPanel", select, ui: true);
            var wait = B.Go("Wait", connectPanel, false, true);
            // Wait, a child of the connect panel with its own Text, is the panel the Online button
            // passes true to through Display_InConectPanel.
            var connect = B.Add<ConnectPanelInterface>(connectPanel, ("InConectPanel", wait), ("text_InConect", Text("Text", wait)));

            var titleUI = B.Add<TitleUIController>(B.Go("TitleUI"), ("Title_Canvas", titleCanvas), ("RoomSelect_Canvas", selectCanvas),
                ("roomSelectButtons", rooms), ("CheckIcon_Player", player[0]), ("background_Player", player[1]),
                ("CheckIcon_Whatcher", watcher[0]), ("background_Whatcher", watcher[1]), ("buttons_JoinType", new[] { playerType, watcherType }));

            // the join panel for the room picked
            var join = UICanvas("JoinPanelCanvas", false, out var joinCanvas);
            var roomName = Text("RoomName", join);
            var roomState = Text("RoomState", join);
            var joinButton = B.Button("JoinButton", join);
            // The canvas given as panelCanvas is also the panel's open flag: StateUpdate does
            // nothing while it is disabled, and Close only disables it. For a watcher, Join stays
            // interactable even when the room is in play or full; for a player, either one turns
            // it off.
            var panel = B.Add<PlayerPropatyUIController>(join, ("panelCanvas", joinCanvas), ("text_RoomName", roomName), ("text_RoomState", roomState), ("button_Join", joinButton));
            // Join asks PhotonSystemManager to join the room and then closes the panel.
            joinButton.onClick.AddPersistent(panel, "Join");
            B.Button("CancelButton", join).onClick.AddPersistent(panel, "Close");

            // the character picker: its model buttons are wired in code
            var picker = UICanvas("CharacterSelectCanvas", false, out _);
            // One button for each entry in Models, named by its model.
            var models = new Button[Models.Length];
            for (int i = 0; i < models.Length; i++)
            {
                models[i] = B.Button(Models[i], picker);
                models[i].GetComponent<Image>().sprite = B.Sprite(Models[i] + "_portrait");
            }
            var portrait = B.Go("Portrait", picker, ui: true).AddComponent<Image>();
            // Models is readonly only as a reference and its elements can still be written, so the
            // controller gets its own copy.
            var characterSelect = B.Add<CharacterSelectController>(picker, ("selectButtons", models), ("modelNames", (string[])Models.Clone()), ("character_Display", portrait));
            // Canvas_SetActive opens the picker with true from the title's CharacterButton and
            // closes it with false here.
            B.Button("CloseButton", picker).onClick.AddPersistent(characterSelect, "Canvas_SetActive", false);

            // the heart-rate viewer
            var hv = UICanvas("HeartrateViewerCanvas", false, out var viewerCanvas);
            var bpm = Text("BPM", hv);
            var rri = Text("RRI", hv);
            var viewerHeart = B.Go("Heart", hv, ui: true).AddComponent<Image>();
            viewerHeart.sprite = B.Sprite("heart");
            var chart = B.Go("Chart", hv, ui: true).AddComponent<LineChart>();
            var finish = Text("FinishText", hv);
            // The finish text starts disabled; HeartrateViewerUI receives it as text_FinishTest.
            finish.text = "テスト終了";
            finish.enabled = false;
            var close = B.Button("CloseButton", hv);
            var test = B.Button("TestButton", hv);
            // The test panel holds the test-time slider and the end button, which is bound to
            // End_TestMode at the end.
            var testPanel = B.Go("TestPanel", hv, false, true);
            var testTime = B.Go("TestTime", testPanel, ui: true).AddComponent<Slider>();
            var endTest = B.Button("EndTestButton", testPanel);
            var viewerUI = B.Add<HeartrateViewerUI>(hv, ("text_BPM", bpm), ("text_RRI", rri), ("image_Heart", viewerHeart), ("canvas_Viewer", viewerCanvas),
                ("TestModeButton", test), ("text_FinishTest", finish), ("Panel_TestMode", testPanel), ("Slider_TestTime", testTime));
            // HeartrateViewer gets no fields here; the chart component takes the LineChart made
            // above.
            var viewer = B.Add<HeartrateViewer>(hv);
            B.Add<Chart_BPM_Transition>(hv, ("lineChart", chart));

            // decoration: the NPC, facing the box, throws at it and hops on the field
            var field = B.Go("Field");
            // The field sits at y = -0.5 and its collider is 1 unit tall, so its top is at y = 0.
            // The box's unit collider at y = 0.5 spans y = 0 to 1 and rests on it.
            field.transform.position = new Vector3(0, -0.5f, 0);
            B.Add<BoxCollider>(field, ("size", new Vector3(30, 1, 30)));
            var box = B.Go("Box");
            box.transform.position = new Vector3(0, 0.5f, 0);
            box.AddComponent<BoxCollider>();
            var npc = B.Go("TitleNPC");
            // The NPC stands 4 units in front of the box on z. Its Rigidbody puts it under physics
            // against the field's collider.
            npc.transform.position = new Vector3(0, 1, -4);
            npc.AddComponent<Rigidbody>();
            npc.AddComponent<CapsuleCollider>();
            // BallThrow gets both ball prefabs, with is_BigTrail set to true.
            B.Add<BallThrow>(npc, ("RedBall", ThrowingPrefabs.RedBall()), ("WhiteBall", ThrowingPrefabs.WhiteBall()), ("is_BigTrail", true));
            npc.AddComponent<TitleNPCController>();

            // the buttons, as the scene binds them (§3.1)
            online.onClick.AddPersistent(titleUI, "Set_RoomSelectCanvas");
            online.onClick.AddPersistent(photon, "ConnectPhoton");
            online.onClick.AddPersistent(connect, "Display_InConectPanel", true);
            // Solo goes straight to the "ThrowingBallGame_Solo" scene through SceneTrance, with no
            // Photon call.
            solo.onClick.AddPersistent(trance, "Trance", "ThrowingBallGame_Solo");
            character.onClick.AddPersistent(characterSelect, "Canvas_SetActive", true);
            // Opening binds the UI call first and then starts the viewer; closing stops the viewer
            // first and then closes the UI.
            heartRate.onClick.AddPersistent(viewerUI, "ViewerOpen");
            heartRate.onClick.AddPersistent(viewer, "StartHeartrateViewer");
            exit.onClick.AddPersistent(trance, "ExitGame");
            // Back disconnects before it returns to the title canvas.
            back.onClick.AddPersistent(photon, "DisConnectPhoton");
            back.onClick.AddPersistent(titleUI, "Set_TitleCanvas");
            close.onClick.AddPersistent(viewer, "StopHeartrateViewer");
            close.onClick.AddPersistent(viewerUI, "ViewerClose");
            // The test button starts test mode, and the end button inside the test panel ends it.
            test.onClick.AddPersistent(viewer, "Start_TestMode");
            endTest.onClick.AddPersistent(viewer, "End_TestMode");
        }

        /// <summary>A join-type button's check icon and colour line.</summary>
        static Image[] Marks(Button b)
        {
            // Both marks are children of the button, so they are made per button and returned as a
            // pair.
            var check = B.Go("Check", b.gameObject, ui: true).AddComponent<Image>();
            check.sprite = B.Sprite("check");
            var line = B.Go("Line", b.gameObject, ui: true).AddComponent<Image>();
            line.sprite = B.Sprite("line");
            return new[] { check, line };
        }
    }
}
