// The throwing-ball program's online "ThrowingBallGame" scene (SCENES-throwing.md §2.2, §3.2): the systems, the
// start canvas (team, time limit, OK), the countdown, the HUD and gaze button, the results, effects and dialog,
// and the field: a box at the origin whose goal trigger sits where the thrown balls fly over it. The
// characters come from Resources through PhotonNetwork.Instantiate.
using MouseMove;
using ThrowingBall;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.B;

namespace Host.Scenes
{
    static class ThrowingGame
    {
        public static void Build()
        {
            // the prefabs: balls, a character per model, the NPC
            GameObject red = ThrowingPrefabs.RedBall(), white = ThrowingPrefabs.WhiteBall();
            foreach (var model in ThrowingTitle.Models)
                Resources.Register("OnlineCharacter/Hero/" + model, ThrowingPrefabs.OnlineHero(model, red, white));
            Resources.Register("OnlineCharacter/NPC/black_knight", ThrowingPrefabs.OnlineNPC("black_knight", red, white));

            // systems
            var sys = B.Go("GameSystem");
            B.Add<ThrowingBallGameAplicationService>(sys);
            B.Add<CharacterFactry>(sys);
            B.Add<ThrowingBall.TeamManager>(sys);
            B.Add<InternetObjectManager>(sys);
            B.Add<JoinTypeCounter>(sys);
            B.Add<OKPropatyManager>(sys);
            B.Add<ScoreManager>(sys);
            B.Add<TimeCounter>(sys);
            B.Add<PhotonSystemManager>(sys);
            B.Add<SceneTrance>(sys);
            B.Add<HeartrateController_PlayScene>(sys);
            B.Add<Heartrate_ThrowAction>(sys);
            var buttonSE = sys.AddComponent<AudioSource>();
            buttonSE.clip = B.Clip("button", 0.3f);
            var command = B.Add<SystemCommand>(sys, ("ButtonSE", buttonSE));
            B.Add<RoomInfomation>(sys);

            // mouse travel: its own object, since a watcher's is turned off
            B.Add<MultiGame_MouseMoveInputManager>(B.Go("MouseInput"), ("threshold", 1000f));

            var bgm = B.Go("BGM");
            bgm.AddComponent<AudioSource>().loop = true;
            B.Add<BGMController>(bgm, ("battleBGM", B.Clip("battle", 120)), ("endBGM", B.Clip("end", 30)));

            // the start canvas: team and OK (hidden for a watcher), the time limit, back, and an exit (Online_ExitRequest
            // leaves at once only before the match, so the scene has an exit button there)
            var start = UICanvas("StartCanvas", true, out var startCanvas);
            var teams = B.Add<TeamSelectButton>(start);
            var time = B.Add<TimeCountDomainService>(start);
            var redButton = B.Button("RedButton", start);
            var whiteButton = B.Button("WhiteButton", start);
            var ok = B.Button("OKButton", start);
            var startUI = B.Add<StartUI>(start, ("startCanvas", startCanvas), ("selectButtons", new[] { redButton.gameObject, whiteButton.gameObject, ok.gameObject }),
                ("button_OK", ok), ("text_State", Text("State", start)));
            redButton.onClick.AddPersistent(teams, "SelectRed");
            whiteButton.onClick.AddPersistent(teams, "SelectWhite");
            ok.onClick.AddPersistent(startUI, "ReadyOK");
            B.Button("TimeUpButton", start).onClick.AddPersistent(time, "TimeLimitUp");
            B.Button("TimeDownButton", start).onClick.AddPersistent(time, "TimeLimitDown");
            B.Button("BackButton", start).onClick.AddPersistent(command, "Online_ReturnTitleRequest");
            B.Button("ExitButton", start).onClick.AddPersistent(command, "Online_ExitRequest");

            // the 3-2-1 count
            var count = UICanvas("CountdownCanvas", false, out _);
            count.AddComponent<AudioSource>();
            B.Add<ThrowingBall.Countdown>(count, ("text_Count", Text("Count", count)), ("se_CountSound", B.Clip("count", 0.5f)), ("se_Buzzer", B.Clip("buzzer", 0.8f)));

            // the gaze button: its own object, since a watcher's is turned off
            var eye = UICanvas("EyeTrackCanvas", true, out _);
            var gaze = B.Button("GazeButton", eye);
            gaze.gameObject.AddComponent<EyeTrackingButton>();

            // the HUD: scores, timer, results, winner, end buttons
            var hud = UICanvas("HUDCanvas", true, out _);
            var redScore = Text("RedScore", hud, "0 (pt)");
            var whiteScore = Text("WhiteScore", hud, "0 (pt)");
            var timer = Text("Time", hud);
            var redResult = Text("RedResult", hud);
            var whiteResult = Text("WhiteResult", hud);
            var winner = Text("Winner", hud);
            winner.enabled = false;
            var endTitle = B.Button("EndTitleButton", hud, false);
            var endExit = B.Button("EndExitButton", hud, false);
            B.Add<UIController>(hud, ("RedScoreText", redScore), ("WhiteScoreText", whiteScore), ("text_Time", timer),
                ("text_ResultRedPoint", redResult), ("text_ResultWhitePoint", whiteResult), ("Buttons_GameEndSystem", new[] { endTitle, endExit }),
                ("text_Winner", winner), ("eytracking_PushButton", gaze));
            B.Button("HudBackButton", hud).onClick.AddPersistent(command, "Online_ReturnTitleRequest");
            endTitle.onClick.AddPersistent(command, "Online_ReturnTitleRequest");
            endExit.onClick.AddPersistent(command, "Online_ExitRequest");

            // the result tables: three rows a team
            var result = UICanvas("ResultCanvas", true, out _);
            B.Add<ResultDisplayController>(result, ("Red_ResultTable", Table("RedTable", result)), ("White_ResultTable", Table("WhiteTable", result)));

            B.Go("CharacterContainer").AddComponent<CharacterContainer>();

            var cracker = B.Go("Cracker");
            for (int i = 1; i <= 2; i++) B.Add<ParticleSystem>(B.Go("Confetti" + i, cracker), ("playOnAwake", false), ("duration", 3f));
            cracker.AddComponent<CrackerController>();

            var celebration = B.Go("Celebration");
            B.Add<Celebration_Audio>(celebration, ("se_Drum", B.Clip("drum", 1.5f)), ("se_Fanfare", B.Clip("fanfare", 3)),
                ("SE_Audio", celebration.AddComponent<AudioSource>()));

            // the dialog: SystemCommand binds Yes and No itself. The buttons sit beside the panels, not in them: the
            // dialog reads their labels before it opens its panel, and closing hides the panels again.
            var dialog = UICanvas("DialogCanvas", false, out var dialogCanvas);
            var yesNo = B.Go("Dialog_YESNO", dialog, false, true);
            var yes = B.Button("YesButton", dialog);
            var no = B.Button("NoButton", dialog);
            Text("Text", yes.gameObject);
            Text("Text", no.gameObject);
            var okPanel = B.Go("Dialog_OK", dialog, false, true);
            B.Add<DialogCanvasController>(dialog, ("dialogCanvas", dialogCanvas), ("Dialog_YESNO", yesNo), ("text_YesNoDialogMessage", Text("Message", yesNo)),
                ("yes_Button", yes), ("no_Button", no), ("Dialog_OK", okPanel), ("text_OKDialogMessage", Text("Message", okPanel)));

            // the field: the characters stand on it round the box; the goal is where the balls pass over the box
            var field = B.Go("Field");
            field.transform.position = new Vector3(0, -0.5f, 0);
            B.Add<BoxCollider>(field, ("size", new Vector3(30, 1, 30)));
            var box = B.Go("Box");
            box.tag = "PointBox";
            var goal = B.Go("Goal", box);
            goal.transform.localPosition = new Vector3(0, 7, 0);
            B.Add<BoxCollider>(goal, ("size", new Vector3(2, 3, 2)), ("isTrigger", true));
            goal.AddComponent<AudioSource>();
            B.Add<Scorer>(goal, ("PointCountMode", true), ("point_SE", B.Clip("point", 0.5f)));

            var label = B.Go("RoomLabel", ui: true);
            B.Add<RoomInfomationUserInterface>(label, ("text_RoomName", label.AddComponent<TextMeshProUGUI>()));

            var cam = B.Go("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 8, -12);
            cam.AddComponent<Camera>();
            B.Go("EventSystem").AddComponent<EventSystem>();
        }

    }
}
