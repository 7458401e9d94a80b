// The throwing-ball program's solo scene "ThrowingBallGame_Solo" (SCENES-throwing.md §2.3, §2.4, §3.3), that the
// Title's Solo button loads: the systems, the start canvas (its Start button calls SoloGameApplicationService.GameStart),
// the HUD, the gaze button, the results, effects and dialog, the field as in the online game (the goal where the
// thrown balls fly over the box) and the gaze recorder (GazeView) with its overlays. The characters come from
// Resources, as CharacterFactry_Solo loads them.
using MouseMove;
using ThrowingBall;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.B;

namespace Host.Scenes
{
    static class ThrowingSolo
    {
        public static void Build()
        {
            // the prefabs: balls, the player per model, the NPC
            GameObject red = ThrowingPrefabs.RedBall(), white = ThrowingPrefabs.WhiteBall();
            foreach (var model in ThrowingTitle.Models)
                Resources.Register("OfflineCharacter/Player/" + model, SoloPrefabs.OfflinePlayer(model, red, white));
            Resources.Register("OfflineCharacter/NPC/black_knight", SoloPrefabs.OfflineNPC("black_knight", red, white));

            // systems
            var sys = B.Go("GameSystem");
            var game = B.Add<SoloGameApplicationService>(sys);
            B.Add<CharacterFactry_Solo>(sys, ("NPC_CharacterName", new[] { "black_knight" }));
            B.Add<ScoreManager_Solo>(sys);
            B.Add<TimeCounter_Solo>(sys, ("limitSeconds", 60f));
            B.Add<Heartrate_SoloThrowAction>(sys);
            var buttonSE = sys.AddComponent<AudioSource>();
            buttonSE.clip = B.Clip("button", 0.3f);
            var command = B.Add<SystemCommand>(sys, ("ButtonSE", buttonSE));
            B.Add<SceneTrance>(sys);
            var results = B.Add<SoloResultDisplayController>(sys);

            B.Add<SoloGame_MouseMoveInputManager>(B.Go("MouseInput"), ("threshold", 1000f));

            var bgm = B.Go("BGM");
            bgm.AddComponent<AudioSource>().loop = true;
            B.Add<BGMController>(bgm, ("battleBGM", B.Clip("battle", 120)), ("endBGM", B.Clip("end", 30)));

            // the start canvas: Start, Back, Exit
            var start = UICanvas("StartCanvas", out _);
            start.AddComponent<SoloGame_StartUI>();
            B.Button("StartButton", start).onClick.AddPersistent(game, "GameStart");
            B.Button("BackButton", start).onClick.AddPersistent(command, "Offline_ReturnTitleRequest");
            B.Button("ExitButton", start).onClick.AddPersistent(command, "Offline_ExitRequest");

            // the gaze button: its canvas is tagged, since the player's character gives it its camera
            var eye = UICanvas("EyeTrackButtonCanvas", out _);
            eye.tag = "EyeTrackButtonCanvas";
            var gaze = B.Button("GazeButton", eye);
            B.Add<EyeTrackingButton_Solo>(gaze.gameObject, ("effect_Prefab", B.Add<ParticleSystem>(B.Go("Effect", gaze.gameObject), ("playOnAwake", false))));

            // the HUD: scores, timer, results, winner, end buttons
            var hud = UICanvas("HUDCanvas", out _);
            var winner = Text("Winner", hud);
            winner.enabled = false;
            var endTitle = B.Button("EndTitleButton", hud, false);
            var endExit = B.Button("EndExitButton", hud, false);
            B.Add<UIController>(hud, ("RedScoreText", Text("RedScore", hud, "0 (pt)")), ("WhiteScoreText", Text("WhiteScore", hud, "0 (pt)")),
                ("text_Time", Text("Time", hud)), ("text_ResultRedPoint", Text("RedResult", hud)), ("text_ResultWhitePoint", Text("WhiteResult", hud)),
                ("Buttons_GameEndSystem", new[] { endTitle, endExit }), ("text_Winner", winner), ("eytracking_PushButton", gaze));
            B.Button("HudBackButton", hud).onClick.AddPersistent(command, "Offline_ReturnTitleRequest");
            endTitle.onClick.AddPersistent(command, "Offline_ReturnTitle");
            endExit.onClick.AddPersistent(command, "Offline_ExitRequest");

            // the result tables: three rows a team, a row per member id
            var result = UICanvas("ResultCanvas", out _);
            B.Set(results, ("Red_ResultTable", Table("RedTable", result)), ("White_ResultTable", Table("WhiteTable", result)));

            var cracker = B.Go("Cracker");
            for (int i = 1; i <= 2; i++) B.Add<ParticleSystem>(B.Go("Confetti" + i, cracker), ("playOnAwake", false), ("duration", 3f));
            cracker.AddComponent<CrackerController>();

            var celebration = B.Go("Celebration");
            B.Add<Celebration_Audio>(celebration, ("se_Drum", B.Clip("drum", 1.5f)), ("se_Fanfare", B.Clip("fanfare", 3)),
                ("SE_Audio", celebration.AddComponent<AudioSource>()));

            // the dialog: SystemCommand binds Yes and No itself. The buttons sit beside the panels, not in them: the
            // dialog reads their labels before it opens its panel, and closing hides the panels again.
            var dialog = UICanvas("DialogCanvas", out var dialogCanvas);
            var yesNo = B.Go("Dialog_YESNO", dialog, false, true);
            var yes = B.Button("YesButton", dialog);
            var no = B.Button("NoButton", dialog);
            Text("Text", yes.gameObject);
            Text("Text", no.gameObject);
            var okPanel = B.Go("Dialog_OK", dialog, false, true);
            B.Add<DialogCanvasController>(dialog, ("dialogCanvas", dialogCanvas), ("Dialog_YESNO", yesNo), ("text_YesNoDialogMessage", Text("Message", yesNo)),
                ("yes_Button", yes), ("no_Button", no), ("Dialog_OK", okPanel), ("text_OKDialogMessage", Text("Message", okPanel)));

            // the field, as in the online game: the characters stand round the box; the goal is where the balls pass over it
            var field = B.Go("Field");
            field.transform.position = new Vector3(0, -0.5f, 0);
            B.Add<BoxCollider>(field, ("size", new Vector3(30, 1, 30)));
            var goal = B.Go("Goal", B.Go("Box"));
            goal.transform.localPosition = new Vector3(0, 7, 0);
            B.Add<BoxCollider>(goal, ("size", new Vector3(2, 3, 2)), ("isTrigger", true));
            goal.AddComponent<AudioSource>();
            B.Add<Scorer_Solo>(goal, ("point_SE", B.Clip("point", 0.5f)));

            // the gaze recorder: its start and stop buttons, and the heat-map and scan-path overlays (hidden)
            var recorder = UICanvas("GazeRecorder", out _);
            var view = B.Add<GazeView>(recorder, ("hm_canvas", Overlay("HeatMap", recorder)), ("line_canvas", Overlay("ScanPath", recorder)));
            B.Button("GazeStartButton", recorder).onClick.AddPersistent(view, "StartMethod");
            B.Button("GazeStopButton", recorder).onClick.AddPersistent(view, "ResetMethod");

            var cam = B.Go("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 8, -12);
            cam.AddComponent<Camera>();
            B.Go("EventSystem").AddComponent<EventSystem>();
        }

        /// <summary>An inactive full-screen image that GazeView sizes and fills.</summary>
        static GameObject Overlay(string name, GameObject parent)
        {
            var go = B.Go(name, parent, false, true);
            go.AddComponent<Image>();
            return go;
        }
    }
}
