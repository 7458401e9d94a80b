// The race program's "Game" scene, the foot race (SCENES-race.md §3.1, §3.2): the newer race classes only,
// offline against the CPU or online in Room1–6, in the analysis's creation order (scripts start in that order).
using System.Linq;
using Countdown;
using Host.Prefabs;
using MouseMove;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes.B;

namespace Host.Scenes
{
    static class RaceGame
    {
        /// <summary>A course: the ground, and a world canvas per lane where the BPM graph is drawn.</summary>
        static Canvas[] Course(GameObject course, int lanes) =>
            Enumerable.Range(0, lanes).Select(i => B.Go("Lane" + i, course, ui: true).AddComponent<Canvas>()).ToArray();

        /// <summary>The marker of the player's own lane on a course (hidden until the race sets it).</summary>
        static GameObject MyLane(GameObject course, out GameObject text)
        {
            var floor = B.Go("MyLane", course, false, ui: true);
            floor.AddComponent<Image>().sprite = B.Sprite("my_lane");
            text = Text("MyLaneText", floor, "YOU").gameObject;
            return floor;
        }

        public static void Build()
        {
            // Prefabs and templates (§3.1 "Resources and templates")
            var runEffect = TugPrefabs.Effect("RunEffect", 0.3f);
            var pushEffect = TugPrefabs.Effect("PushEffect", 0.3f);
            var clacker = TugPrefabs.Effect("Clacker", 2f);
            // The default character is always registered, with the picked one beside it. With no
            // pick, OptionUI.Object is null and "Ordinary" comes twice.
            foreach (var chara in new[] { "Ordinary", OptionUI.Object ?? "Ordinary" })
                Resources.Register("Character/" + chara, TugPrefabs.Character(chara, runEffect, pushEffect, clacker));
            // A separate networked RunEffect is registered under its own name. The characters and
            // the CPU keep the local one made above.
            Resources.Register("RunEffect", TugPrefabs.Effect("RunEffect", 0.3f, network: true));
            var cpu = TugPrefabs.Cpu(runEffect);
            var point = Engine.Asset(() =>
            {
                var go = B.Go("Point", ui: true);
                go.AddComponent<Image>().sprite = B.Sprite("point");
                return go;
            });

            // World: the two courses with their lane canvases and own-lane markers
            var course2 = B.Go("Course_2P");
            var lanes2 = Course(course2, 2);
            var myLane2 = MyLane(course2, out var myLaneText2);
            var course6 = B.Go("Course_6P");
            var lanes6 = Course(course6, 6);
            var myLane6 = MyLane(course6, out var myLaneText6);

            // System objects
            var se = B.Go("SE").AddComponent<AudioSource>();
            var bgmGo = B.Go("BGM");
            var bgm = bgmGo.AddComponent<AudioSource>();
            bgm.loop = true;
            bgmGo.AddComponent<SetBGM>();
            var system = B.Go("GameSystem");
            system.AddComponent<AudioSource>();
            // The AudioSource goes on GameSystem before its manager, so the object already has one
            // when the manager's Awake runs inside AddComponent.
            var systemManager = B.Add<SystemManager_GameScene>(system, ("SE_Clip", B.Clip("select", 0.3f)));
            B.Add<GameProgressionService>(B.Go("Progression"), ("BGM_Audio", bgm), ("BeforGame_BGM", B.Clip("pre", 60)),
                ("InGame_BGM", B.Clip("race", 60)), ("AfterGame_BGM", B.Clip("result", 60)));
            var heartGo = B.Go("HeartrateService");
            B.Add<LinePainter>(heartGo, ("point_Image_Prefab", point));
            heartGo.AddComponent<LineRenderer>();
            // Each online-facing component here gets a PhotonView on its own object rather than a
            // shared one: the heart service, GameEndOnline and UIGameEnd.
            heartGo.AddComponent<PhotonView>();
            var heartService = heartGo.AddComponent<HeartrateApplicationService>();
            var settings = B.Go("Settings");
            // Offline and online variants of each setting controller sit side by side, and both
            // exist whichever mode is played.
            settings.AddComponent<LimitTimeController_Offline>();
            settings.AddComponent<LimitTimeController_Online>();
            settings.AddComponent<StepNumber_ToGoal_Offline>();
            settings.AddComponent<StepNumber_ToGoal_Online>();
            var limitDisplay = settings.AddComponent<LimitTimeDisplay>();
            var stepDisplay = settings.AddComponent<StepDisplay>();
            var limitUI = settings.AddComponent<UI_LimitTime>();
            var stepUI = settings.AddComponent<UI_StepNumber_ToGoal>();
            var data = B.Go("PlayerData");
            data.AddComponent<JoinPlayerDate>();
            data.AddComponent<Room_Entering_And_Leaving>();
            var factories = B.Go("Factories");
            // The offline factory gets a one-element CPU array built from the CPU template.
            B.Add<RunnerFactry_Offline>(factories, ("offlineCPU", new[] { cpu }));
            factories.AddComponent<RunnerFactry_Online>();
            var services = B.Go("RaceServices");
            var offline = services.AddComponent<OfflineRaceGameApplicationService>();
            var online = services.AddComponent<OnlineRaceGameApplicationService>();
            var endOffline = B.Go("GameEndOffline").AddComponent<RaceGameEndService_Offline>();
            var endOnlineGo = B.Go("GameEndOnline");
            endOnlineGo.AddComponent<PhotonView>();
            var endOnline = endOnlineGo.AddComponent<RaceGameEndService_Online>();
            var uiEndGo = B.Go("UIGameEnd");
            uiEndGo.AddComponent<PhotonView>();
            var uiEnd = uiEndGo.AddComponent<UI_GameEnd>();
            var playTime = B.Go("PlayTime").AddComponent<PlayTimeKepper>();
            B.Go("EventSystem").AddComponent<EventSystem>();

            // StartCanvas: steps and limit, the player list, OK
            var start = B.Go("StartCanvas", ui: true);
            var startCanvas = start.AddComponent<Canvas>();
            var ok = B.Button("OKButton", start);
            var joinList = Text("JoinList", start);
            var playerCount = Text("PlayerCount", start);
            var limitPanel = B.Go("LimitPanel", start, ui: true);
            var limitText = Text("LimitText", limitPanel);
            var limitUp = B.Button("LimitUp", limitPanel);
            var limitDown = B.Button("LimitDown", limitPanel);
            var stepsPanel = B.Go("StepsPanel", start, ui: true);
            var stepsText = Text("StepsText", stepsPanel);
            var stepsUp = B.Button("StepsUp", stepsPanel);
            var stepsDown = B.Button("StepsDown", stepsPanel);
            var uiSetup = start.AddComponent<RaceGameUISetup>();
            B.Add<JoinPlayerListInterface>(joinList.gameObject, ("playerList_Text", joinList));

            // CountdownCanvas: 3, 2, 1, Start (the count sound lasts past "Start")
            var countdown = B.Go("CountdownCanvas", ui: true);
            var countdownCanvas = countdown.AddComponent<Canvas>();
            var countSE = countdown.AddComponent<AudioSource>();
            var countDown = B.Add<CountDown>(countdown, ("Text_Count", Text("Count", countdown)), ("BGM_Audio", bgm),
                ("Se_Audio", countSE), ("Se_Clip", B.Clip("count", 4f)));

            // HUD: the stage (shown through every stage, as the old HUD did), time, limit, the push button, results, ranks, next-stage count, heart panels
            var hud = B.Go("HUD", ui: true);
            hud.AddComponent<Canvas>();
            var stageText = Text("StageText", hud);
            var timeText = Text("TimeText", hud, "0.00");
            var limitResident = Text("LimitResident", hud);
            var push = B.Button("PushButton", hud);
            // Starts disabled. The builder hands it to CountDown, RaceGameUISetup and both end
            // services, and nothing here turns it on.
            push.interactable = false;
            push.gameObject.AddComponent<RunnerPushButton>();
            push.gameObject.AddComponent<RunGame_MouseMoveAction>();
            // Title, End and Next start hidden, and their clicks go to the system manager below.
            var title = B.Button("TitleButton", hud, false);
            var end = B.Button("EndButton", hud, false);
            var next = B.Button("NextButton", hud, false);
            var goal = B.Go("GoalDisplay", hud, false, ui: true);
            var goalText = Text("GoalText", goal);
            // Six rank texts, one per lane of the largest course.
            var ranks = Enumerable.Range(0, 6).Select(i => Text("Rank" + i, hud)).ToArray();
            var goalTime = Text("GoalTimeText", hud);
            var nextCount = B.Go("NextStageCount", hud, false, ui: true);
            var nextCountText = Text("Text", nextCount);
            // Two and six heart panels in lane order, matching lanes2 and lanes6 index for index.
            var hr2 = new[] { Heart("HR2P_0", hud), Heart("HR2P_1", hud) };
            var hr6 = Enumerable.Range(0, 6).Select(i => Heart("HR6P_" + i, hud)).ToArray();
            var eye = B.Button("EyeButton", hud).gameObject;
            // The tag, not the name, marks this button, and the title scene's EyeButton carries
            // the same tag.
            eye.tag = "exe_awake";

            // The fields that point across objects
            B.Set(heartService, ("Canvas_2PLayer", lanes2), ("Canvas_6Player", lanes6), ("heartrateUI_2P", hr2), ("heartrateUI_6P", hr6));
            B.Set(limitDisplay, ("Text_LimitTime", limitText), ("Text_LimitTime_Resident", limitResident));
            B.Set(stepDisplay, ("Text_StepNumber", stepsText));
            // Both race services get the same objects under the same field names, so neither lacks
            // a field the other has.
            foreach (object service in new object[] { offline, online })
                B.Set(service, ("List_JoinPlayer", joinList.gameObject), ("Display_PlayerCount", playerCount.gameObject),
                    ("Course_2P", course2), ("Course_6P", course6), ("StartCanvas", startCanvas), ("OK_Button", ok),
                    ("Text_StageNumber", stageText));
            foreach (object service in new object[] { endOffline, endOnline })
                B.Set(service, ("TitleButton", title), ("EndButton", end), ("NextButton", next), ("PushButton", push),
                    ("Clacker_Prefab", clacker), ("GoalDisplay", goal), ("text_Goal", goalText), ("audioSource", se),
                    ("Audience_SE", B.Clip("cheer", 3)));
            B.Set(uiEnd, ("rankTexts", ranks), ("goalTimeText", goalTime), ("NextStage_CountObject", nextCount),
                ("text_Countdown_Nextstage", nextCountText));
            B.Set(playTime, ("TimeText", timeText), ("BGM_Audio", bgm));
            // Both own-lane markers go in, with the 2P and 6P pairs kept separate.
            B.Set(uiSetup, ("canvas_StartUI", startCanvas), ("canvas_Countdown", countdownCanvas), ("PushButton", push),
                ("myLaneFloorObject2P", myLane2), ("myLaneFloorObject6P", myLane6),
                ("myLaneTextObject2P", myLaneText2), ("myLaneTextObject6P", myLaneText6));
            B.Set(countDown, ("Push_Button", push));

            // What each button calls (§3.2); OK gets its listener from the race service in code
            stepsUp.onClick.AddPersistent(stepUI, "StepupButton");
            stepsDown.onClick.AddPersistent(stepUI, "StepdownButton");
            limitUp.onClick.AddPersistent(limitUI, "Add_Button");
            limitDown.onClick.AddPersistent(limitUI, "Down_Button");
            title.onClick.AddPersistent(systemManager, "ReturnToTitle");
            end.onClick.AddPersistent(systemManager, "GameEnd");
            next.onClick.AddPersistent(systemManager, "NextStage");
        }
    }
}
