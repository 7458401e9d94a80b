// The race program's "Tug_of_War" scene (SCENES-race.md §4.1, §4.2): the older classes, offline against
// five CPUs or online in Room7–9, in the analysis's creation order.
using System.Linq;
using Host.Prefabs;
using Photon.Pun;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.B;

namespace Host.Scenes
{
    static class TugOfWar
    {
        /// <summary>
        /// Makes five heart panels, HR0 to HR4, under the given parent. The two calls below make
        /// ten in all, which GameStartUI receives as the A and B heart-rate modules.
        /// </summary>
        static GameObject[] Panels(GameObject parent) =>
            new[] { 0, 1, 2, 3, 4 }.Select(i => Heart("HR" + i, parent).gameObject).ToArray();

        public static void Build()
        {
            // Prefabs and templates
            var move = TugPrefabs.Effect("MoveEffect", 0.3f);
            var push = TugPrefabs.Effect("PushEffect", 0.3f);
            var cracker = TugPrefabs.Effect("PaperCracker", 2f);
            // Registers "Character/Ordinary" and then the OptionUI choice. When OptionUI.Object is
            // null, both passes register "Character/Ordinary", so that path is registered twice.
            foreach (var chara in new[] { "Ordinary", OptionUI.Object ?? "Ordinary" })
                Resources.Register("Character/" + chara, TugPrefabs.Character(chara, move, push, cracker));
            // Only this effect is built with network: true.
            Resources.Register("PullofTugEffect", TugPrefabs.Effect("PullofTugEffect", 0.3f, network: true));
            TugPrefabs.RegisterNameTag();
            // One CPU object; the manager's offlineCPU array below holds this same reference 39
            // times.
            var cpu = TugPrefabs.Cpu(move);

            // System objects
            var camera = B.Go("Main Camera");
            // Tagged so that Camera.main finds it.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var se = B.Go("SE").AddComponent<AudioSource>();
            var bgmGo = B.Go("BGM");
            var bgm = bgmGo.AddComponent<AudioSource>();
            // A looping source that the manager later gets as BGM, together with the tug and
            // result clips.
            bgm.loop = true;
            bgmGo.AddComponent<SetBGM>();
            var managerGo = B.Go("TugManager");
            var manager = managerGo.AddComponent<TugOfWarManager>();
            // The manager, the rope and PhotonManager each carry a PhotonView on their own object.
            managerGo.AddComponent<PhotonView>();
            var rope = B.Go("Rope");
            rope.AddComponent<Model>();
            rope.AddComponent<TugTransformSync>();
            rope.AddComponent<PhotonView>();
            var photonGo = B.Go("PhotonManager");
            var photonMG = photonGo.AddComponent<PhotonManager>();
            photonGo.AddComponent<PhotonView>();
            var data = B.Go("TugData");
            var teams = data.AddComponent<TeamManager>();
            data.AddComponent<JoinPlayerDate>();
            data.AddComponent<InGamePropatySetter>();
            data.AddComponent<Room_Entering_And_Leaving>();
            // WatcherSetup is kept so it can get the start and countdown canvases once they exist.
            var watcher = data.AddComponent<WatcherSetup>();
            var keys = B.Go("KeyManager").AddComponent<KeyManager>();
            var pull = B.Go("PullSound");
            pull.AddComponent<AudioSource>();
            // The pull sound object later gets the back-warning canvas as well.
            var pullSound = B.Add<CharacterSoundEffect>(pull, ("SoundEffectClip", B.Clip("pull", 0.3f)));
            for (int i = 0; i < 2; i++)
            {
                var audience = B.Go("Audience" + (i + 1));
                // i = 0 puts the first audience at x = -20 and i = 1 puts the second at x = 20,
                // both at z = 30. Each is given the manager and the rope.
                audience.transform.position = new Vector3(i * 40 - 20, 0, 30);
                audience.AddComponent<Model>();
                B.Add<AudienceController>(audience, ("tugOfWarManager", manager), ("rope", rope));
            }
            B.Go("EventSystem").AddComponent<EventSystem>();

            // TugHUD: the timer, stage, push button, results and heart panels
            var hud = B.Go("TugHUD", ui: true);
            hud.AddComponent<Canvas>();
            // The HUD's PhotonView goes to TugOfWarUI, and the voice view and recorder go to both
            // TugOfWarUI and GameUI.
            var hudView = hud.AddComponent<PhotonView>();
            var voice = hud.AddComponent<PhotonVoiceView>();
            var recorder = hud.AddComponent<Recorder>();
            var timeText = Text("TimeText", hud);
            var stageText = Text("StageText", hud).gameObject;
            var pushButton = B.Button("PushButton", hud);
            // The push button starts non-interactable; the countdown component and GameStartUI
            // both get it.
            pushButton.interactable = false;
            var pushCon = B.Add<PushButtonCon>(pushButton.gameObject, ("tugOfWarManager", manager), ("btnImage", pushButton.GetComponent<Image>()), ("btn", pushButton));
            // run is assigned directly rather than through a named-field pair, so the member is
            // accessible from here.
            pushCon.run = B.Clip("run", 0.3f);
            pushButton.gameObject.AddComponent<MouseMove.TugofWar_MouseMoveInputManager>();
            pushButton.onClick.AddPersistent(pushCon, "PushClick");
            // The goal panel and the result buttons are made with false and are later given to
            // TugOfWarUI.
            var goal = B.Go("GoalPanel", hud, false, ui: true);
            var goalText = Text("GoalText", goal);
            var resultImage = B.Go("ResultImage", goal, ui: true).AddComponent<Image>();
            var title = B.Button("TitleButton", hud, false);
            var exit = B.Button("ExitButton", hud, false);
            var restart = B.Button("RestartButton", hud, false);
            var next = B.Button("NextButton", hud, false);
            // ReturnButton is held as back: it calls Title like TitleButton and is also GameUI's
            // ReturnButton. BackButton is a separate button that calls tugUI.BackButton.
            var back = B.Button("ReturnButton", hud, false);
            var nextCount = B.Go("NextStageCount", hud, false, ui: true);
            var nextCountText = Text("Text", nextCount);
            var backButton = B.Button("BackButton", hud);
            var voiceButton = B.Button("VoiceButton", hud);
            var mute = B.Sprite("mute");
            // The voice button opens with the mute sprite; TugOfWarUI gets mute and talk for
            // ChangeSprite.
            voiceButton.GetComponent<Image>().sprite = mute;
            // Five push-count texts for each team, A0 to A4 and B0 to B4, each starting at "0".
            // They become TugOfWarUI's ATeamPushNumText and BTeamPushNumText.
            var aCounts = new[] { 0, 1, 2, 3, 4 }.Select(i => Text("A" + i, hud, "0")).ToArray();
            var bCounts = new[] { 0, 1, 2, 3, 4 }.Select(i => Text("B" + i, hud, "0")).ToArray();
            // offlineHR becomes the manager's heartrateUI, and the two panel groups become its
            // Online_HeartrateUIs.
            var offlineHR = Heart("OfflineHR", hud, false);
            var aPanels = B.Go("APanels", hud, ui: true);
            var aHearts = Panels(aPanels);
            var bPanels = B.Go("BPanels", hud, ui: true);
            var bHearts = Panels(bPanels);
            var eye = B.Button("EyeButton", hud).gameObject;
            // Unity throws when a tag is not defined in the project, so "exe_awake" must be in its
            // tag list.
            eye.tag = "exe_awake";

            // StartCanvas: the online lobby (players, teams, OK)
            var start = B.Go("StartCanvas", ui: true);
            var startCanvas = start.AddComponent<Canvas>();
            var startView = start.AddComponent<PhotonView>();
            var roomNum = Text("PlayerCount", start);
            var startCount = Text("StartCount", start);
            var aList = Text("ATeamList", start);
            var bList = Text("BTeamList", start);
            var dialog = B.Go("AttentionDialog", start, false, ui: true);
            Text("Message", dialog, "Select a team");
            var dialogOK = B.Button("OK", dialog);
            // The OK button is made with false, unlike the two team buttons.
            var ok = B.Button("OKButton", start, false);
            var aButton = B.Button("AButton", start);
            var bButton = B.Button("BButton", start);
            var watching = B.Go("WatchingText", start, false, ui: true);
            watching.AddComponent<TextMeshProUGUI>().text = "Watching";
            var joinList = Text("JoinList", start);
            B.Add<JoinPlayerListInterface>(joinList.gameObject, ("playerList_Text", joinList));
            // One click clip is shared by GameStartUI and TugOfWarUI.
            var click = B.Clip("click", 0.2f);
            // The single SE AudioSource is passed as both heartrate_Audio and SE here, and again
            // to the manager, so heartbeats and effects share one source.
            var startUI = B.Add<GameStartUI>(start, ("photonMG", photonMG), ("_photonView", startView),
                ("A_Heartrate_Module", aHearts), ("B_Heartrate_Module", bHearts),
                ("roomNumText", roomNum), ("startCountText", startCount), ("ATeamListText", aList), ("BTeamListText", bList),
                ("AttentionDialog_SlectingTeam", dialog), ("okButton", ok.gameObject), ("pushButton", pushButton.gameObject),
                ("TeamSelectButtons", new[] { aButton, bButton }), ("wachingGameText", watching),
                ("Heartrate_SE", B.Clip("beat", 0.2f)), ("heartrate_Audio", se), ("SE", se));
            startUI.click = click;

            // CountdownCanvas: 3, 2, 1, Start (the count sound lasts past "Start")
            var countdown = B.Go("CountdownCanvas", ui: true);
            var countdownCanvas = countdown.AddComponent<Canvas>();
            var countSE = countdown.AddComponent<AudioSource>();
            // The countdown gets the push button and its own AudioSource, apart from SE.
            var countDown = B.Add<CountDown_TugOfWar>(countdown, ("pushButton", pushButton), ("SE_Count_Light", B.Clip("count", 4f)),
                ("SE_Audiosouce", countSE), ("time_Text", Text("Count", countdown)));

            // BackWarningCanvas: back to the title?
            var warning = B.Go("BackWarningCanvas", null, false, ui: true);
            warning.AddComponent<Canvas>();
            Text("Message", warning, "Return to the title?");
            // Yes and No call BackWarning. The same canvas also goes to TugOfWarUI, GameUI and the
            // pull sound.
            var backWarning = warning.AddComponent<BackWarning>();
            B.Button("YesButton", warning).onClick.AddPersistent(backWarning, "Yes");
            B.Button("NoButton", warning).onClick.AddPersistent(backWarning, "No");

            // The scripts on the HUD, and the fields that point across canvases
            var tugUI = B.Add<TugOfWarUI>(hud, ("tugOfWarManager", manager), ("_voice", voice), ("_recorder", recorder),
                ("goalTextObject", new[] { goal }), ("resultButton", new[] { title.gameObject, exit.gameObject }),
                ("RestartButton", restart.gameObject), ("backWarningCanvas", warning), ("stageText", stageText),
                ("nextButton", next.gameObject), ("goalText", goalText), ("resultImage", resultImage), ("SE", se),
                ("voiceButton", voiceButton.gameObject), ("CountDownObject_NextStage", nextCount), ("text_Countdown", nextCountText));
            // These members are assigned directly, so they must be accessible from here; the rest
            // go through named-field pairs.
            tugUI._photonView = hudView;
            tugUI.ATeamPushNumText = aCounts;
            tugUI.BTeamPushNumText = bCounts;
            tugUI.click = click; tugUI.mute = mute; tugUI.talk = B.Sprite("talk");
            tugUI.win = B.Sprite("win"); tugUI.lose = B.Sprite("lose");
            // GameUI's goalTimeObject is an empty array, and it shares the stage text and warning
            // canvas with TugOfWarUI.
            var gameUI = B.Add<GameUI>(hud, ("_voice", voice), ("_recorder", recorder), ("voiceButton", voiceButton.gameObject),
                ("stageText", stageText), ("goalTimeObject", new GameObject[0]), ("timeText", timeText),
                ("ReturnButton", back.gameObject), ("backWarningCanvas", warning));
            // The manager's fields are set only now, once the HUD, the countdown and TugOfWarUI
            // exist.
            B.Set(manager, ("tugOfWarUI", tugUI), ("rope", rope), ("offlineCPU", Enumerable.Repeat(cpu, 39).ToArray()),
                ("paper_Cracker", cracker), ("Online_HeartrateUIs", new[] { aPanels, bPanels }), ("heartrateUI", offlineHR),
                ("Heartrate_SE", B.Clip("beat", 0.2f)), ("heartrate_Audio", se), ("SE", se), ("BGM", bgm),
                ("AfterGame_BGM", B.Clip("result", 60)), ("countDown", countDown));
            manager.run = B.Clip("run", 0.3f);
            manager.goal = B.Clip("goal", 2);
            manager.tugOfWarBGM = B.Clip("tug", 60);
            // PushButtonCon and GameStartUI were made before TugOfWarUI and GameUI, so their links
            // to them can only be set here.
            B.Set(pushCon, ("tugOfWarUI", tugUI));
            B.Set(startUI, ("gameUI", gameUI), ("tugOfWarUI", tugUI));
            B.Set(watcher, ("StartCanvas", startCanvas), ("Countdown_Canvas", countdownCanvas));
            // The cursor texture is a new 2 × 2 texture named "cursor".
            B.Set(keys, ("tugUI", tugUI), ("tugOfWarManager", manager), ("cursorTexture", new Texture2D(2, 2) { name = "cursor" }));
            B.Set(pullSound, ("BackWarningCanvas", warning));

            // What each button calls (§4.2)
            aButton.onClick.AddPersistent(teams, "SelectTeam", "A");
            aButton.onClick.AddPersistent(startUI, "ClickSound");
            bButton.onClick.AddPersistent(teams, "SelectTeam", "B");
            bButton.onClick.AddPersistent(startUI, "ClickSound");
            ok.onClick.AddPersistent(startUI, "OKButton");
            // The dialog's OK and the lobby's OK call different GameStartUI methods.
            dialogOK.onClick.AddPersistent(startUI, "AttentionDialog_OKButton");
            backButton.onClick.AddPersistent(tugUI, "BackButton");
            // TitleButton and ReturnButton both call Title on TugOfWarUI.
            title.onClick.AddPersistent(tugUI, "Title");
            back.onClick.AddPersistent(tugUI, "Title");
            exit.onClick.AddPersistent(tugUI, "Exit");
            restart.onClick.AddPersistent(tugUI, "Retry");
            next.onClick.AddPersistent(tugUI, "Next");
            // The voice button calls only ChangeSprite on TugOfWarUI.
            voiceButton.onClick.AddPersistent(tugUI, "ChangeSprite");
        }
    }
}
