/*
 * Plays the race scene through Play as a player would, reaching the Game scene from the Title
 * either offline against the CPU or online in a room. Each test then asserts on the text the host
 * returns. Do gives the lines that changed during its commands, marked + for what appeared or
 * changed and - for what went away, while Show lists the whole screen. Runner positions are the
 * model's x on a course from -46 to 40, so a stride is 86 divided by the steps setting: 4.3 for
 * the default 20, 8.6 for 10.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The foot race, the "Game" scene (SCENES-race.md §3.3, G1–G14), reached through the Title's buttons.
    /// The offline race time and the next-stage count follow the wall clock (the code reads DateTime.Now), so
    /// the tests that wait for them sleep.
    /// </summary>
    public class RaceGameTests
    {
        /// <summary>
        /// Each model line ends in its x position with one decimal, so assertions append the
        /// expected x to these prefixes.
        /// </summary>
        const string Runner = "Ordinary(Clone): [model] x ", Cpu = "CPU(Clone): [model] x ";
        const string Win = "GoalText: [text] \"<color=#FFFF00>You Win</color>\"";
        const string Count = "wait 4.1";   // 3, 2, 1, Start and the count's sound

        /// <summary>
        /// Accepts the licence, picks the offline race against the CPU and waits a second for the
        /// Game scene. Any exception in that output fails the test at once.
        /// </summary>
        static Play Offline()
        {
            var p = new Play("race");
            Assert.DoesNotContain("Exception", p.Do("click Yes", "click FootRaceOfflineButton", "click VsCPUButton", "wait 1"));
            return p;
        }

        /// <summary>Online in a room, joined or watching; other players come first as data (peer commands).</summary>
        static Play Online(string room = "Room1", string how = "JoinButton", params string[] peers)
        {
            var p = new Play("race");
            p.Do("click Yes", "click FootRaceMultiButton", "wait 0.5");
            // The peer commands run before a room is picked, so the other players and room
            // properties are already in the lobby's data when the player joins or watches.
            p.Do(peers);
            p.Do("wait 0.2", "click " + room + "_Button", "click " + how, "wait 1");
            return p;
        }

        /// <summary>
        /// One click takes the default 20 steps down to 10, making each stride 8.6.
        /// </summary>
        static string Steps10(Play p) => p.Do("click StepsDown");
        /// <summary>
        /// Each push is a Space key followed by 0.3 s, repeated n times in one Do call, so the
        /// returned text covers all of them.
        /// </summary>
        static string Push(Play p, int n = 1) => p.Do(Enumerable.Repeat(new[] { "key Space", "wait 0.3" }, n).SelectMany(c => c).ToArray());
        /// <summary>
        /// Counts the screen's lines that contain part, for objects that appear more than once.
        /// </summary>
        static int Lines(string screen, string part) => screen.Split('\n').Count(l => l.Contains(part));

        [Fact] // G1
        public void OfflineStart_ShowsStageOneTheTwoLaneCourseStepsAndLimit()
        {
            using var p = Offline();
            string s = p.Show();
            Assert.Contains("scene: Game", s);
            // An offline race begins at stage 1 of 5 on the two-lane course, without the online
            // join list or player count.
            Assert.Contains("HUD/StageText: [text] \"Stage: 1/5\"", s);
            Assert.Contains("Course_2P/Lane1: [canvas]", s);
            Assert.DoesNotContain("Course_6P", s);
            Assert.DoesNotContain("JoinList", s);
            Assert.DoesNotContain("PlayerCount", s);
            Assert.Contains("StepsText: [text] \"Steps\\n20\"", s);
            Assert.Contains("LimitText: [text] \"Limit Time\\n180\"", s);
            Assert.Contains("HUD/LimitResident: [text] \"Limit: 180(s)\"", s);
        }

        [Fact] // G2
        public void StepsAndLimitButtons_StepByTen_WithinTenToFiftyAndTenToNineHundredNinety()
        {
            using var p = Offline();
            Assert.Contains("+ StartCanvas/StepsPanel/StepsText: [text] \"Steps\\n30\"", p.Do("click StepsUp"));
            p.Do("click StepsUp", "click StepsUp");
            // From 20, three clicks reach 50. A fourth changes nothing, so its output has no Steps
            // line. Going down works the same way: four clicks reach 10 and a fifth is ignored.
            Assert.DoesNotContain("Steps", p.Do("click StepsUp"));
            Assert.Contains("\"Steps\\n50\"", p.Show());
            p.Do("click StepsDown", "click StepsDown", "click StepsDown", "click StepsDown");
            Assert.DoesNotContain("Steps", p.Do("click StepsDown"));
            Assert.Contains("\"Steps\\n10\"", p.Show());

            string o = p.Do("click LimitUp");
            Assert.Contains("+ StartCanvas/LimitPanel/LimitText: [text] \"Limit Time\\n190\"", o);
            Assert.Contains("+ HUD/LimitResident: [text] \"Limit: 190(s)\"", o);
            // From 190, eighty more clicks of 10 reach the top value of 990. Ninety-nine clicks
            // down would give 0, but the value stops at 10.
            p.Do(Enumerable.Repeat("click LimitUp", 80).ToArray());
            Assert.Contains("\"Limit: 990(s)\"", p.Show());
            p.Do(Enumerable.Repeat("click LimitDown", 99).ToArray());
            Assert.Contains("\"Limit: 10(s)\"", p.Show());
        }

        [Fact] // G3
        public void Ok_HidesTheStart_Counts321Start_SpawnsRunnerAndCpu_ThenTheRaceRuns()
        {
            using var p = Offline();
            string o = p.Do("click OKButton");
            Assert.Contains("- StartCanvas: [canvas]", o);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", o);
            Assert.Contains("+ " + Runner + "-46.0", o);
            Assert.Contains("+ " + Cpu + "-46.0", o);
            // The button's line may be in the change output or only on the screen, so both are
            // searched.
            Assert.Contains("HUD/PushButton: [image] #FFFFFF | [button] locked", o + p.Show());
            // After 0.5 s, each further second shows the next count. At 3.5 s Start shows, and at
            // 4.1 s the countdown is gone and the race music starts.
            p.Do("wait 0.5");
            Assert.Contains("\"2\"", p.Do("wait 1"));
            Assert.Contains("\"1\"", p.Do("wait 1"));
            Assert.Contains("\"Start\"", p.Do("wait 1"));
            o = p.Do("wait 0.6");
            Assert.Contains("- CountdownCanvas: [canvas]", o);
            Assert.Contains("+ BGM: playing race", o);
            Assert.Contains("+ HUD/PushButton: [image] #FFFFFF | [button] interactable", o);
            Thread.Sleep(300);   // the race time is the wall clock's
            // The HUD time has two decimals. After 300 ms of real sleep it must read at least
            // 0.30.
            var time = Regex.Match(p.Do("wait 0.1"), @"\+ HUD/TimeText: \[text\] ""(\d+\.\d\d)""");
            Assert.True(time.Success && float.Parse(time.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) >= 0.3f);
        }

        [Fact] // G4
        public void SpaceClickPointingAndMouseTravel_EachPushAStride_NotBeforeTheStart()
        {
            using var p = Offline();
            p.Do("click OKButton", "wait 1");
            // This push comes 1.3 s after OK, still in the countdown, so the runner must not move.
            Assert.DoesNotContain(Runner, Push(p));
            // The next push lands 1 + 3 + 0.3 = 4.3 s after OK, past the 4.1 s countdown, so it
            // counts.
            p.Do("wait 3");
            string o = Push(p);
            Assert.Contains("+ " + Runner + "-41.7", o);   // (40 - -46) / 20 steps
            Assert.Contains("+ SE: playing run", o);
            Assert.Contains("+ RunEffect(Clone): [particles] playing", o);
            Assert.Contains("+ PushEffect(Clone): [particles] playing", o);
            // A left mouse click makes the second stride (-41.7 + 4.3 = -37.4). Pointing at the
            // push button makes the third (-33.1) and darkens the button to #646464.
            Assert.Contains("+ " + Runner + "-37.4", p.Do("mouse 0", "wait 0.3"));
            o = p.Do("point PushButton", "wait 0.3");
            Assert.Contains("+ " + Runner + "-33.1", o);
            Assert.Contains("+ HUD/PushButton: [image] #646464", o);
            p.Do("unpoint PushButton");
            Assert.Contains("+ " + Runner + "-28.8", p.Do("move 600 800", "wait 0.3"));   // 1000 pixels of travel
            // A further 300 pixels of travel gives no stride, so the runner's line does not
            // change.
            Assert.DoesNotContain(Runner, p.Do("move 900 800", "wait 0.3"));
        }

        [Fact] // G5, and the stride and goal: with 10 steps the 10th stride of 8.6 reaches x 40
        public void Goal_YouWinConfettiCheer_EndButtons_NextStageCount_NoPushAfter()
        {
            using var p = Offline();
            Steps10(p);
            p.Do("click OKButton", Count);
            // Nine strides of 8.6 take the runner to -46 + 77.4 = 31.4.
            Assert.Contains("+ " + Runner + "31.4", Push(p, 9));
            string o = Push(p);
            Assert.Contains("+ " + Runner + "40.0", o);
            Assert.Contains(Win, o);
            Assert.Contains("+ SE: playing cheer", o);
            Assert.Contains("+ BGM: playing result", o);
            Assert.Contains("- HUD/PushButton", o);
            foreach (var b in new[] { "TitleButton", "EndButton", "NextButton" })
                Assert.Contains("+ HUD/" + b + ": [image] #FFFFFF | [button] interactable", o);
            // The next-stage count starts at 20 as soon as the goal is reached.
            Assert.Contains("+ HUD/NextStageCount/Text: [text] \"20\"", o);
            Assert.Equal(2, Lines(p.Show(), "Clacker(Clone): [particles] playing"));
            // Once the race has ended, pushes no longer move the runner.
            Assert.DoesNotContain(Runner, Push(p));
        }

        [Fact] // G6: the CPU steps 87 / Steps after random delays and wins by reaching x 40 first
        public void CpuReachingTheGoalFirst_YouLose()
        {
            using var p = Offline();
            Steps10(p);
            // With 10 steps the CPU's stride is 8.7, so its first step, already taken 0.2 s after
            // the countdown, gives -46 + 8.7 = -37.3. Ten strides bring it to 41.0.
            Assert.Contains("+ " + Cpu + "-37.3", p.Do("click OKButton", Count, "wait 0.2"));
            // 50 s covers the CPU's ten random delays, while the player never pushes.
            string o = p.Do("wait 50");
            Assert.Contains("+ " + Cpu + "41.0", o);
            Assert.Contains("GoalText: [text] \"<color=#007FFF>You Lose</color>\"", o);
            Assert.Contains("+ HUD/TitleButton", o);
            Assert.DoesNotContain(Runner, Push(p));
        }

        [Fact] // G7
        public void TimeLimit_EndsTheRaceWithNoWinner_MusicFasterInTheLastTenSeconds()
        {
            using var p = Offline();
            // Sixteen clicks of 10 take the default 180 down to 20 s.
            p.Do(Enumerable.Repeat("click LimitDown", 16).ToArray());
            Assert.Contains("\"Limit: 20(s)\"", p.Show());
            // The trailing newline pins this line to plain race music, with no pitch suffix yet.
            Assert.Contains("+ BGM: playing race\n", p.Do("click OKButton", Count));
            // 10.5 s of real time into a 20 s race falls inside the last ten seconds, so the music
            // plays at pitch 1.5. Another 10 s passes the limit.
            Thread.Sleep(10500);
            Assert.Contains("+ BGM: playing race at pitch 1.5", p.Do("wait 0.1"));
            Thread.Sleep(10000);
            string o = p.Do("wait 0.1");
            Assert.Contains("+ BGM: playing result\n", o);   // at pitch 1
            Assert.Contains("+ HUD/TitleButton", o);
            Assert.Contains("- HUD/PushButton", o);
            // A time-out shows no goal text, unlike a win or a loss.
            Assert.DoesNotContain("GoalText", p.Show());
        }

        [Fact] // G8
        public void TitleButtonEscAndT_BackToTitle_EndButtonAndE_Quit()
        {
            using (var p = Offline())
            {
                Steps10(p);
                p.Do("click OKButton", Count);
                Push(p, 10);
                // The Title button's own output already has GameSystem playing select, and the
                // Title scene follows within 0.5 s.
                Assert.Contains("+ GameSystem: playing select", p.Do("click TitleButton"));
                Assert.Contains("+ scene: Title", p.Do("wait 0.5"));
                // Escape and T return to the Title from a fresh offline race, with no goal needed
                // first.
                foreach (var key in new[] { "Escape", "T" })
                {
                    p.Do("click FootRaceOfflineButton", "click VsCPUButton", "wait 1");
                    Assert.Contains("+ scene: Title", p.Do("key " + key, "wait 0.5"));
                }
                // E quits from a race that has not started, shown by the host's Ended flag.
                p.Do("click FootRaceOfflineButton", "click VsCPUButton", "wait 1", "key E", "wait 0.5");
                Assert.True(p.Ended);
            }
            using (var p = Offline())
            {
                Steps10(p);
                p.Do("click OKButton", Count);
                Push(p, 10);
                // The End button quits in the same way after a finished race.
                p.Do("click EndButton", "wait 0.5");
                Assert.True(p.Ended);
            }
        }

        [Fact] // G8, and the stage count: Next and → raise the stage, which then starts by itself, up to 5
        public void NextButtonAndRight_NextStageStartsByItself_WithTheSameSteps_NoNextAtStageFive()
        {
            using var p = Offline();
            Steps10(p);
            p.Do("click OKButton", Count);
            Push(p, 10);
            // Next goes straight to stage 2's countdown, with no start panel to confirm.
            string o = p.Do("click NextButton", "wait 0.5");
            Assert.Contains("+ HUD/StageText: [text] \"Stage: 2/5\"", o);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", o);
            Assert.DoesNotContain("StartCanvas", p.Show());
            p.Do(Count);
            Assert.Contains("+ " + Runner + "-37.4", Push(p));   // still 10 steps
            // Each → press raises the stage by one, here while a race is running.
            foreach (var stage in new[] { 3, 4, 5 })
                Assert.Contains("+ HUD/StageText: [text] \"Stage: " + stage + "/5\"", p.Do("key RightArrow", "wait 0.5"));
            o = p.Do(Count, "wait 12");   // at stage 5 the CPU steps every 0.2–1 s
            Assert.Contains("You Lose", o);
            Assert.Contains("+ HUD/TitleButton", o);
            // Stage 5 is the last, so its end shows no Next button and no next-stage count.
            Assert.DoesNotContain("NextButton", o);
            Assert.DoesNotContain("NextStageCount", o);
            Assert.DoesNotContain("StageText", p.Do("key RightArrow", "wait 0.5"));   // → stops at stage 5 too
            Assert.Contains("HUD/StageText: [text] \"Stage: 5/5\"", p.Show());
        }

        [Fact] // G5: the next stage 20 s after the end (wall clock)
        public void AfterTheEnd_TwentySecondsCountDown_ThenTheNextStageStartsByItself()
        {
            using var p = Offline();
            Steps10(p);
            p.Do("click OKButton", Count);
            Push(p, 10);
            // 10 s of real time into the 20 s count shows 10 or 9, depending on how the sleep and
            // the frame line up. After 10.2 s more plus 0.6 s of frames, the count is over and
            // stage 2 starts its countdown.
            Thread.Sleep(10000);
            Assert.Matches(@"\+ HUD/NextStageCount/Text: \[text\] ""(10|9)""", p.Do("wait 0.1"));
            Thread.Sleep(10200);
            string o = p.Do("wait 0.6");
            Assert.Contains("+ HUD/StageText: [text] \"Stage: 2/5\"", o);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", o);
        }

        [Fact] // G9
        public void OnlineStart_CourseByRoom_PlayerList_StepsAndLimitSharedAsRoomProperties()
        {
            // Room1 uses the two-lane course, and an online game shows the join list instead of a
            // stage.
            using (var p = Online("Room1"))
            {
                string s = p.Show();
                Assert.Contains("Course_2P/Lane1: [canvas]", s);
                Assert.DoesNotContain("Course_6P", s);
                Assert.DoesNotContain("StageText", s);
                Assert.Matches(@"StartCanvas/JoinList: \[text\] ""Player List\\n1\. \w+\\n""", s);
                // A steps or limit change made here is shared as a room property. A peer's change
                // to StepsToGoal comes back as a new Steps value.
                Assert.Contains("+ StartCanvas/StepsPanel/StepsText: [text] \"Steps\\n30\"", p.Do("click StepsUp"));
                Assert.Contains("+ HUD/LimitResident: [text] \"Limit: 190(s)\"", p.Do("click LimitUp"));
                p.Do("peer join Bob", "peer set Bob Player_Propaty Player");
                Assert.Matches(@"JoinList: \[text\] ""Player List\\n1\. \w+\\n2\. Bob\\n""", p.Show());
                Assert.Contains("+ StartCanvas/StepsPanel/StepsText: [text] \"Steps\\n40\"", p.Do("peer room Room1 StepsToGoal 40"));
            }
            // The peers join Room4 and set its StepsToGoal before the player arrives, so the start
            // panel shows 40 at once. Room4 shows the six-lane course.
            using (var p = Online("Room4", "JoinButton", "peer join Bob Room4", "peer room Room4 StepsToGoal 40"))
            {
                string s = p.Show();
                Assert.Contains("Course_6P/Lane5: [canvas]", s);
                Assert.DoesNotContain("Course_2P", s);
                Assert.Contains("StepsText: [text] \"Steps\\n40\"", s);   // the room's value at the start
            }
        }

        [Fact] // G10, and the ready check: every joined player's "IsSetupOK", watchers not waited for
        public void OnlineOk_SetsTheReadyFlag_RaceStartsWhenEveryJoinedPlayerIsReady()
        {
            using var p = Online("Room1", "JoinButton");
            // Bob is a joined player who is not yet ready. Ann only watches.
            p.Do("peer join Bob", "peer set Bob Player_Propaty Player", "peer set Bob IsSetupOK false",
                 "peer join Ann", "peer set Ann Player_Propaty Watcher");
            // OK removes the OK button but the countdown does not start, because Bob is not ready.
            string o = p.Do("click OKButton", "wait 0.2");
            Assert.Contains("- StartCanvas/OKButton", o);
            Assert.DoesNotContain("CountdownCanvas", o);
            // Once Bob is ready, every joined player is and the race starts. Ann is not waited
            // for, and no CPU is spawned online.
            o = p.Do("peer set Bob IsSetupOK true", "wait 0.2");
            Assert.Contains("- StartCanvas: [canvas]", o);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", o);
            Assert.Contains("+ " + Runner + "-46.0", o);
            Assert.Contains("+ Course_2P/MyLane: [image] #FFFFFF my_lane", o);
            Assert.DoesNotContain(Cpu, p.Show());
            Assert.Contains("+ HUD/PushButton: [image] #FFFFFF | [button] interactable", p.Do(Count));
        }

        [Fact] // G11
        public void OnlineGoal_RankAndTime_YouWin_ResultsWhenEveryoneHasFinished()
        {
            using var p = Online("Room1");
            Steps10(p);
            // With no peers in Room1, ten strides of 8.6 reach the goal first and get rank 1.
            p.Do("wait 0.2", "click OKButton", "wait 0.2", Count);
            string o = Push(p, 10);
            Assert.Contains("+ HUD/Rank0: [text] \"1\"", o);
            // The goal time list has the rank, a time with one decimal and s, the player's name,
            // two spaces and an asterisk.
            Assert.Matches(@"\+ HUD/GoalTimeText: \[text\] ""Time\\n1: \d\.\ds \w+  \*\\n""", o);
            Assert.Contains(Win, o);
            Assert.Contains("+ SE: playing cheer", o);
            Assert.Contains("+ HUD/TitleButton", o);
            Assert.Contains("+ HUD/EndButton", o);
            Assert.Contains("- HUD/PushButton", o);
            // Online there is no next stage.
            Assert.DoesNotContain("NextButton", p.Show());
        }

        [Fact] // G12
        public void OnlineTimeLimit_EndsTheRace_NextIgnored_TitleLeavesTheRoom()
        {
            using var p = Online("Room1");
            p.Do("peer join Bob", "peer set Bob Player_Propaty Player", "peer set Bob IsSetupOK true");
            // Seventeen clicks take the limit from 180 to 10 s. Here 10 s of host waits end the
            // race, with no Thread.Sleep.
            p.Do(Enumerable.Repeat("click LimitDown", 17).ToArray());
            p.Do("wait 0.2", "click OKButton", "wait 0.2", Count);
            Assert.Contains("+ " + Runner + "-41.7", Push(p));
            string o = p.Do("wait 10");
            Assert.Contains("+ BGM: playing result\n", o);
            Assert.Contains("+ HUD/TitleButton", o);
            Assert.Contains("- HUD/PushButton", o);
            Assert.DoesNotContain("NextButton", p.Show());
            // → changes no scene online.
            Assert.DoesNotContain("scene:", p.Do("key RightArrow", "wait 1"));
            Assert.Contains("+ scene: Title", p.Do("click TitleButton", "wait 1"));
            Assert.Contains("+ Canvas/RaceRooms/Room1_Button/Room1_Text: [text] \"Room1\\n", p.Do("click FootRaceMultiButton", "wait 0.5"));   // a new connection's lobby
        }

        [Fact] // G12: a change of master sends the player back to the Title
        public void OnlineMasterLeaving_BackToTitle()
        {
            // Bob is already in Room1 as a player before this player joins it.
            using var p = Online("Room1", "JoinButton", "peer join Bob Room1", "peer set Bob Player_Propaty Player", "peer room Room1 JoinPlayerCount 1");
            Assert.Contains("scene: Game", p.Show());
            Assert.Contains("+ scene: Title", p.Do("peer leave Bob", "wait 1"));
        }

        [Fact] // G13
        public void Watcher_GetsNoRunner_SeesTheRaceStartWhenThePlayersAreReady()
        {
            // Watching Room1 with Bob as its only player, the list names just Bob.
            using var p = Online("Room1", "WatchButton", "peer join Bob Room1", "peer set Bob Player_Propaty Player", "peer room Room1 JoinPlayerCount 1");
            Assert.Contains("JoinList: [text] \"Player List\\n1. Bob\\n\"", p.Show());
            string o = p.Do("peer set Bob IsSetupOK true", "wait 0.2");
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", o);
            // A watcher gets no runner or CPU clone and no lane of its own, and Space moves
            // nothing.
            Assert.DoesNotContain("(Clone)", o);
            Assert.DoesNotContain("MyLane", o);
            Assert.Contains("+ BGM: playing race", p.Do(Count));
            Assert.DoesNotContain(Runner, p.Do("key Space", "wait 0.3"));
        }

        [Fact] // G14
        public void HeartRate_EachLinePushes_ShowsBpmAndName_DrawsTheLine()
        {
            // The host starts with the sensor beating at 60 bpm. It is switched off while on the
            // Title.
            using (var p = new Play("race", sensor: 60))
            {
                p.Do("wait 3", "sensor off", "click Yes");
                // The player's name is read from the Title screen so it can be checked on the race
                // HUD.
                string name = Regex.Match(p.Show(), @"Canvas/PlayerNameText: \[text\] ""(\w+)""").Groups[1].Value;
                p.Do("click FootRaceOfflineButton", "click VsCPUButton", "wait 1");
                Assert.DoesNotContain("Exception", p.Do("sensor 60", "wait 1.3", "sensor off", "wait 0.5"));   // beats before the start are not used
                p.Do("click OKButton", Count);
                Assert.Contains("HUD/HR2P_0/PlayerName: [text] \"" + name + "\"", p.Show());
                // At 60 bpm, 1.3 s holds one beat. That beat pushes one stride of 4.3 (default 20
                // steps) to -41.7, shows BPM:60 and adds a point to the lane and the heart-rate
                // line.
                string o = p.Do("sensor 60", "wait 1.3");
                Assert.Contains("+ " + Runner + "-41.7", o);
                Assert.Contains("+ HUD/HR2P_0/BPMValue: [text] \"BPM:60\"", o);
                Assert.Contains("+ Course_2P/Lane0/Point(Clone): [image] #FFFFFF point", o);
                Assert.Contains("+ HeartrateService: [line] 1 points", o);
                // One more second brings the second beat: the runner reaches -37.4 and the line
                // has two points.
                Assert.Contains("+ " + Runner + "-37.4", p.Do("wait 1"));
                Assert.Contains("[line] 2 points", p.Show());
            }
        }
    }
}
