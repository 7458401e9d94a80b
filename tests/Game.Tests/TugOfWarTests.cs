/*
 * Plays the race program's tug of war through the Play host, both offline against CPUs and online
 * in Room7 with simulated peers. It checks the rope position, the per-slot pull counters, the
 * timer, the stages and the result panels. Offline leads into the offline match and Started waits
 * until pulling is open. Online and Room7 join Room7 as a player or a watcher. Line, X and Text
 * pick single values out of the screen text with regular expressions, so tests can compare numbers
 * such as the rope's x. One test also sleeps on the real clock, because one countdown runs on it.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its own race Play and disposes it. Every pull moves the rope by 2: down for
    /// team A, the player's side offline, and up for team B.
    /// </summary>
    public class TugOfWarTests
    {
        // The count shows "3" at the load and "Start" 3.5 s later; the pull opens as the 4 s count sound ends;
        // the CPUs pull at once, then every 4 to 5 s. So 5 s after the load, the first CPU pulls have ended
        // and the next are 3 s away.
        static string Offline(Play p) => p.Do("click Yes", "click TugOfWarOfflineButton", "wait 0.6");
        /// <summary>
        /// Only the final wait's output is returned, and in it the CPU counters first read 1.
        /// </summary>
        static string Started(Play p) { Offline(p); return p.Do("wait 4.5"); }

        /// <summary>
        /// The licence is accepted separately so that W11, which has already clicked Yes, can call
        /// Room7 alone.
        /// </summary>
        static string Online(Play p, string button = "JoinButton") => p.Do("click Yes") + Room7(p, button);
        /// <summary>
        /// button is JoinButton for a player or WatchButton for a watcher.
        /// </summary>
        static string Room7(Play p, string button) =>
            p.Do("click TugOfWarMultiButton", "wait 0.5", "click Room7_Button", "click " + button, "wait 0.5");

        /// <summary>An object's line on the whole screen ("" if it shows nothing).</summary>
        static string Line(string screen, string path) =>
            Regex.Match(screen, "^" + Regex.Escape(path) + ": (.*)$", RegexOptions.Multiline).Groups[1].Value;

        /// <summary>
        /// Parses with the invariant culture so that '-15.0' reads the same on any locale. A path
        /// with no model line gives an empty string, and float.Parse throws on it.
        /// </summary>
        static float X(string screen, string path) =>
            float.Parse(Regex.Match(Line(screen, path), @"\[model\] x (\S+)").Groups[1].Value, CultureInfo.InvariantCulture);
        static float X(Play p, string path) => X(p.Show(), path);

        /// <summary>
        /// The captured text keeps the host's escapes, so a newline reads as a backslash followed
        /// by n.
        /// </summary>
        static string Text(Play p, string path) => Regex.Match(Line(p.Show(), path), "\\[text\\] \"(.*)\"").Groups[1].Value;

        /// <summary>
        /// Each press is its own step. For example, 50 presses are worth up to 100 of rope travel.
        /// </summary>
        static void Pulls(Play p, int n) { for (int i = 0; i < n; i++) p.Do("key Space"); }

        [Fact]
        public void W1_OfflineStartsWithThePlayerFiveCpusAndTheCount()
        {
            using var p = new Play("race");
            Offline(p);
            string s = p.Show();
            Assert.Contains("scene: Tug_of_War", s);
            Assert.DoesNotContain("StartCanvas", s);
            // The player's model is at -15 with CPUs at -30 and -45 on its side and at 15, 30 and
            // 45 opposite, and the push button is locked during the count.
            foreach (var x in new[] { "Ordinary(Clone): [model] x -15.0", "CPU(Clone): [model] x -30.0", "CPU(Clone): [model] x -45.0",
                "CPU(Clone): [model] x 15.0", "CPU(Clone): [model] x 30.0", "CPU(Clone): [model] x 45.0", "MyNameText(Clone): [text] \"You\"",
                "TugHUD/StageText: [text] \"Stage: 1/5\"", "TugHUD/TimeText: [text] \"30.00\"", "CountdownCanvas/Count: [text] \"3\"",
                "TugHUD/PushButton: [image] #FFFFFF | [button] locked" })
                Assert.Contains(x, s);
            // The waits give a worked timeline. At 0.6 + 1.4 = 2.0 s the count reads 2, at 3.0 s
            // it reads 1, and at 4.1 s it reads Start. At 4.6 s the count is gone, the button is
            // open and the match music plays.
            Assert.Contains("Count: [text] \"2\"", p.Do("wait 1.4"));
            Assert.Contains("Count: [text] \"1\"", p.Do("wait 1"));
            Assert.Contains("Count: [text] \"Start\"", p.Do("wait 1.1"));
            string go = p.Do("wait 0.5");
            Assert.Contains("- CountdownCanvas: [canvas]", go);
            Assert.Contains("+ TugHUD/PushButton: [image] #FFFFFF | [button] interactable", go);
            Assert.Contains("+ BGM: playing tug", go);
        }

        [Fact]
        public void W2_SpaceAndAClickPullTheRopeCountAndSound_TheCpusPullByThemselves()
        {
            using var p = new Play("race");
            string start = Started(p);
            foreach (var cpu in new[] { "A1", "A2", "B0", "B1", "B2" }) Assert.Contains("TugHUD/" + cpu + ": [text] \"1\"", start);
            float x = X(p, "Rope");
            // One Space raises the player's counter A0 to 1 and plays the pull and run sounds.
            string pull = p.Do("key Space");
            Assert.Contains("+ TugHUD/A0: [text] \"1\"", pull);
            Assert.Contains("+ PullSound: playing pull", pull);
            Assert.Contains("+ SE: playing run", pull);
            p.Do("wait 0.5");
            // The precision argument compares after rounding to one decimal place.
            Assert.Equal(x - 2, X(p, "Rope"), 1);
            // 'mouse 0' counts as a pull like Space, so the rope ends 4 below where it began.
            p.Do("mouse 0", "wait 0.5");
            Assert.Equal("2", Text(p, "TugHUD/A0"));
            Assert.Equal(x - 4, X(p, "Rope"), 1);
            float time = float.Parse(Text(p, "TugHUD/TimeText"), CultureInfo.InvariantCulture);
            // Roughly a second of the 30 s match has passed.
            Assert.InRange(time, 28, 30);
            string later = p.Do("wait 5");
            // Within 5 s the CPUs pull again without the player, so B2 reaches 2.
            Assert.Contains("+ TugHUD/B2: [text] \"2\"", later);
        }

        [Fact]
        public void W3_PointingAtThePushButtonAndMouseTravelPull()
        {
            using var p = new Play("race");
            Started(p);
            float x = X(p, "Rope");
            // Pointing at the button pulls once, and staying on it adds nothing. Leaving and
            // pointing again pulls a second time.
            Assert.Contains("+ TugHUD/A0: [text] \"1\"", p.Do("point TugHUD/PushButton"));
            p.Do("wait 0.4");
            Assert.Equal("1", Text(p, "TugHUD/A0"));
            Assert.Contains("+ TugHUD/A0: [text] \"2\"", p.Do("unpoint TugHUD/PushButton", "point TugHUD/PushButton", "unpoint TugHUD/PushButton", "wait 0.4"));
            // 'move 600 0' leaves the count at 2, while the next 'move 600 400' raises it to 3,
            // three pulls or 6 of rope in all.
            p.Do("move 600 0", "wait 0.4");
            Assert.Equal("2", Text(p, "TugHUD/A0"));
            p.Do("move 600 400", "wait 0.4");
            Assert.Equal("3", Text(p, "TugHUD/A0"));
            Assert.Equal(x - 6, X(p, "Rope"), 1);
        }

        [Fact]
        public void W4_AtTheEndTheResultTheButtonsAndTheCountdownToTheNextStage()
        {
            using var p = new Play("race");
            Started(p);
            // With no player pulls, the three B CPUs win. At the 30 s end the result, all four
            // buttons, a next-stage count of 20 and the result music appear, and the push button
            // goes.
            string end = p.Do("wait 30");
            foreach (var x in new[] { "+ TugHUD/GoalPanel/GoalText: [text] \"<color=#007FFF>You Lose...</color>\"", "+ TugHUD/GoalPanel/ResultImage: [image] #FFFFFF lose",
                "+ TugHUD/TitleButton", "+ TugHUD/ExitButton", "+ TugHUD/RestartButton", "+ TugHUD/NextButton",
                "+ TugHUD/NextStageCount/Text: [text] \"20\"", "+ BGM: playing result", "- TugHUD/PushButton", "+ TugHUD/TimeText: [text] \"0.00\"" })
                Assert.Contains(x, end);
            Thread.Sleep(1500); // the next stage's count runs on the wall clock
            // After 1.5 s of real time the count has left 20, which a 0.1 s host wait alone would
            // not cover.
            Assert.Contains("- TugHUD/NextStageCount/Text: [text] \"20\"", p.Do("wait 0.1"));
            string next = p.Do("click NextButton");
            Assert.Contains("+ TugHUD/StageText: [text] \"Stage: 2/5\"", next);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", next);
        }

        [Fact]
        public void W4_NoNextAfterTheFifthStage()
        {
            using var p = new Play("race");
            Offline(p);
            // Each stage needs about 35 s of waits (the count plus the 30 s match) before
            // NextButton works. The loop walks through stages 2 to 5.
            for (int stage = 2; stage <= 5; stage++)
                Assert.Contains($"Stage: {stage}/5", p.Do("wait 35", "click NextButton"));
            string end = p.Do("wait 35");
            Assert.Contains("+ TugHUD/RestartButton", end);
            // After stage 5 there is no next button or next count, and RightArrow changes nothing.
            Assert.DoesNotContain("NextButton", end);
            Assert.DoesNotContain("NextStageCount", end);
            Assert.DoesNotContain("StageText", p.Do("key RightArrow", "wait 0.5"));   // → stops at stage 5 too
            Assert.Contains("TugHUD/StageText: [text] \"Stage: 5/5\"", p.Show());
        }

        [Fact]
        public void W5_EscapeOpensTheBackWarning_NoResumes_YesGoesToTheTitle()
        {
            using var p = new Play("race");
            Started(p);
            string warn = p.Do("key Escape");
            Assert.Contains("+ BackWarningCanvas/YesButton", warn);
            // The time text is read while the warning is open. It is unchanged 2 s later, so the
            // match is paused, and it moves again after No.
            string time = Text(p, "TugHUD/TimeText");
            p.Do("wait 2");
            Assert.Equal(time, Text(p, "TugHUD/TimeText"));
            Assert.Contains("- BackWarningCanvas/NoButton", p.Do("click NoButton"));
            Assert.NotEqual(time, Text(p, "TugHUD/TimeText"));
            // BackButton opens the same warning, and Yes there goes to the Title.
            Assert.Contains("+ BackWarningCanvas", p.Do("click BackButton"));
            Assert.Contains("+ scene: Title", p.Do("click YesButton"));
        }

        [Fact]
        public void W5_AfterTheEndTRAndRightArrowActAsTheButtons_EQuits()
        {
            using var p = new Play("race");
            Started(p);
            // During the match, T, R and RightArrow do nothing.
            Assert.DoesNotContain("scene: Title", p.Do("key T", "key R", "key RightArrow"));
            p.Do("wait 31");
            // After the end, R restarts stage 1 with a fresh count, RightArrow moves on to stage
            // 2, T goes to the Title and E quits. Each 35 or 36 s wait covers a whole stage.
            string retry = p.Do("key R");
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", retry);
            Assert.Contains("Stage: 1/5", p.Show());
            Assert.Contains("+ TugHUD/StageText: [text] \"Stage: 2/5\"", p.Do("wait 35", "key RightArrow"));
            Assert.Contains("+ scene: Title", p.Do("wait 35", "key T"));
            p.Do("click TugOfWarOfflineButton", "wait 36", "key E");
            Assert.True(p.Ended);
        }

        [Fact]
        public void W6_TheOnlineLobbyShowsThePlayersAndTheTeams()
        {
            using var p = new Play("race");
            Online(p);
            string s = p.Show();
            Assert.Contains("scene: Tug_of_War", s);
            // Alone in Room7, the count shows 1 of 10 players and the start timer reads 120.
            // OKButton is not shown at first.
            Assert.Contains("StartCanvas/PlayerCount: [text] \"Player\\n1/ 10\"", s);
            Assert.Contains("StartCanvas/StartCount: [text] \"120\"", s);
            Assert.Contains("StartCanvas/ATeamList: [text] \"\"", s);
            Assert.DoesNotContain("OKButton", s);
            // The local nickname is not fixed, so it is read from the first join-list entry and
            // then expected in team A's list.
            string nick = Regex.Match(Text(p, "StartCanvas/JoinList"), @"1\. (.*)\\n").Groups[1].Value;
            Assert.Contains($"+ StartCanvas/ATeamList: [text] \"1:{nick}\\n\"", p.Do("click AButton"));
            // bob becomes a player on team B, which lists him under B, shows OK and raises the
            // count to 2.
            string two = p.Do("peer join bob", "peer set bob Player_Propaty Player", "peer set bob Team B");
            Assert.Contains("+ StartCanvas/OKButton", two);
            Assert.Contains("+ StartCanvas/BTeamList: [text] \"1:bob\\n\"", two);
            Assert.Contains("Player\\n2/ 10", p.Show());
        }

        [Fact]
        public void W7_OkWhenAllAreReadyStartsTheMatch()
        {
            using var p = new Play("race");
            Online(p);
            // bob is ready before the local OK, so once it is pressed every player is ready and
            // the match starts within 0.1 s.
            p.Do("peer join bob", "peer set bob Player_Propaty Player", "peer set bob Team B", "peer set bob IsSetupOK true");
            string start = p.Do("click AButton", "click OKButton", "wait 0.1");
            Assert.Contains("- StartCanvas", start);
            Assert.Contains("+ Ordinary(Clone): [model] x -15.0", start);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", start);
            string go = p.Do("wait 4");
            Assert.Contains("+ BGM: playing tug", go);
            Assert.Contains("+ TugHUD/PushButton: [image] #FFFFFF | [button] interactable", go);
            Assert.InRange(float.Parse(Text(p, "TugHUD/TimeText"), CultureInfo.InvariantCulture), 29, 30);
        }

        [Fact]
        public void W7_APlayerLeavingWhenAllOthersAreReady_StartsTheMatchOnAClientThatIsNotTheMaster()
        {
            using var p = new Play("race");
            // bob and carol are in the room before the local join, and the room's join count is
            // set to 2.
            p.Do("peer join bob Room7", "peer set bob Player_Propaty Player", "peer join carol Room7", "peer set carol Player_Propaty Player", "peer room Room7 JoinPlayerCount 2");
            Online(p);   // bob made the room: he is its master
            // While carol is not ready nothing starts. Once she leaves, everyone remaining is
            // ready and this client, though not the master, starts the match.
            Assert.DoesNotContain("Ordinary(Clone)", p.Do("click AButton", "click OKButton", "peer set bob IsSetupOK true", "wait 0.2"));
            string start = p.Do("peer leave carol", "wait 0.2");
            Assert.Contains("+ Ordinary(Clone): [model] x -15.0", start);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", start);
        }

        [Fact]
        public void W8_OnlinePullsMoveTheRopeThroughTheMasterAndCountPerSlot()
        {
            using var p = new Play("race");
            Online(p);
            // After the 4 s count, a Space moves the rope to -2 through the master, raises A0 and
            // plays the pull effect.
            p.Do("click AButton", "key Alpha0", "click OKButton", "wait 4");
            string pull = p.Do("key Space", "wait 0.5");
            Assert.Contains("+ TugHUD/A0: [text] \"1\"", pull);
            Assert.Contains("+ PullofTugEffect(Clone): [particles] playing", pull);
            Assert.Equal(-2, X(p, "Rope"), 1);
            p.Do("point TugHUD/PushButton", "wait 0.5");
            Assert.Equal("2", Text(p, "TugHUD/A0"));
            Assert.Equal(-4, X(p, "Rope"), 1);
        }

        [Fact]
        public void W9_TheTeamResult_TheAudienceBounces_TheMastersRetryReloads()
        {
            using var p = new Play("race");
            Online(p);
            // alone in team B, no pulls: the rope ends at 0, which counts for B
            string end = p.Do("click BButton", "key Alpha0", "click OKButton", "wait 33");
            var audience = new System.Collections.Generic.List<float>();
            // Takes thirty samples 0.05 s apart and adds both Show and Do output to end. Audience1
            // rests at -20 and must rise above it, but never past -18.
            for (int i = 0; i < 30; i++) { string s = p.Show(); end += s; audience.Add(X(s, "Audience1")); end += p.Do("wait 0.05"); }
            Assert.Contains("+ TugHUD/GoalPanel/GoalText: [text] \"<color=#FFFF00>You Win!!</color>\"", end);
            Assert.Contains("+ PaperCracker(Clone): [particles] playing", end);
            foreach (var b in new[] { "TitleButton", "ExitButton", "ReturnButton" }) Assert.Contains("+ TugHUD/" + b, end);
            Assert.DoesNotContain("NextButton", end);
            // With no pulls and no CPUs online, the rope stays exactly at 0.
            Assert.Equal(0, X(p, "Rope"));
            Assert.Contains(audience, x => x > -20);
            Assert.All(audience, x => Assert.InRange(x, -20, -18));
            // A little over a second later, the bounce is back at rest at -20.
            p.Do("wait 1.1");
            Assert.Equal(-20, X(p, "Audience1"));
            // The master's R reloads the start screen rather than a countdown, and the old result
            // text goes.
            string retry = p.Do("key R");
            Assert.Contains("+ StartCanvas/BButton", retry);
            Assert.Contains("- TugHUD/GoalPanel/GoalText", retry);
            // On team A with no pulls the rematch is lost, because 0 counts for B.
            Assert.Contains("You Lose...", p.Do("click AButton", "key Alpha0", "click OKButton", "wait 34.5"));
            // ReturnButton goes to the Title without logging an exception.
            string title = p.Do("click ReturnButton", "wait 0.1");
            Assert.Contains("+ scene: Title", title);
            Assert.DoesNotContain("Exception", title);
        }

        [Fact]
        public void W10_AWatcherHasNoTeamNorOkButtonsAndCannotPull()
        {
            using var p = new Play("race");
            // bob is the only player in the room when the local watcher arrives.
            p.Do("peer join bob Room7", "peer set bob Player_Propaty Player", "peer room Room7 JoinPlayerCount 1");
            Online(p, "WatchButton");
            string s = p.Show();
            Assert.Contains("scene: Tug_of_War", s);
            Assert.Contains("StartCanvas/JoinList: [text] \"Player List\\n1. bob\\n\"", s);
            Assert.DoesNotContain("AButton", s);
            Assert.DoesNotContain("OKButton", p.Do("key Alpha0"));
            // A watcher gets no team or OK controls, and its count starts when the room is set in
            // play.
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", p.Do("peer room Room7 InPlay true"));
            p.Do("wait 4", "key Space", "wait 0.5");
            // A watcher's Space neither moves the rope nor counts.
            Assert.Equal(0, X(p, "Rope"));
            Assert.Equal("0", Text(p, "TugHUD/A0"));
        }

        [Fact]
        public void W10_AWatcherJoiningAMatchSkipsTheStartScreen()
        {
            using var p = new Play("race");
            // Because the room is already in play with a start time set, the watcher goes straight
            // to the HUD at 30.00.
            p.Do("peer join bob Room7", "peer set bob Player_Propaty Player", "peer room Room7 JoinPlayerCount 1", "peer room Room7 StartTime 1000", "peer room Room7 InPlay true");
            Online(p, "WatchButton");
            string s = p.Show();
            Assert.DoesNotContain("StartCanvas", s);
            Assert.DoesNotContain("CountdownCanvas", s);
            Assert.Contains("TugHUD/TimeText: [text] \"30.00\"", s);
        }

        [Fact]
        public void W11_EachHeartBeatPullsTheRope_OfflineLeft_OnlineByTheTeam()
        {
            using (var p = new Play("race", sensor: 60))  // plugged in before the game starts
            {
                // the Title finds the sensor while it starts
                Assert.Contains("+ Canvas/COMText: [text] \"COM : COM3\"", p.Do("click Yes", "wait 5"));
                // At 0.6 + 2 s the heart rate reads 60 but A0 is still 0, because pulling has not
                // opened.
                p.Do("click TugOfWarOfflineButton", "wait 0.6", "wait 2");
                Assert.Equal("BPM:60", Text(p, "TugHUD/OfflineHR/BPMValue"));
                Assert.Equal("0", Text(p, "TugHUD/A0"));
                p.Do("wait 2");
                float x = X(p, "Rope");
                int n = int.Parse(Text(p, "TugHUD/A0"));
                // At 60 per minute there is one beat a second, so 2.5 s add 2 or 3 pulls and move
                // the rope at least 2 lower.
                p.Do("wait 2.5");
                Assert.InRange(int.Parse(Text(p, "TugHUD/A0")) - n, 2, 3);
                Assert.True(X(p, "Rope") <= x - 2);
            }
            using (var p = new Play("race", sensor: 60))
            {
                p.Do("click Yes", "wait 5");
                Room7(p, "JoinButton");
                // Online on team B, heartbeats count on the player's B0 slot and move the rope up.
                p.Do("click BButton", "key Alpha0", "click OKButton", "wait 6");
                string s = p.Show();
                Assert.Contains("MyNameText(Clone): [text] \"You\"", s);
                Assert.Contains("TugHUD/BPanels/HR0/BPMValue: [text] \"BPM:60\"", s);
                Assert.NotEqual("0", Text(p, "TugHUD/B0"));
                Assert.True(X(p, "Rope") >= 2);
            }
        }

        [Fact]
        public void Rule_AtTheTimeLimitTheRopeSideWins()
        {
            using var p = new Play("race");
            Started(p);
            // no pulls: the three B CPUs outpull the two A CPUs, so the rope ends right of 0
            Assert.Contains("You Lose...", p.Do("wait 30"));
            Assert.True(X(p, "Rope") > 0);
            p.Do("click RestartButton", "wait 4");
            // Thirty pulls (60 down) outweigh the CPUs, so the rope ends below 0 and the player
            // wins when time runs out.
            Pulls(p, 30);
            string end = p.Do("wait 30");
            Assert.Contains("+ TugHUD/GoalPanel/GoalText: [text] \"<color=#FFFF00>You Win!!</color>\"", end);
            Assert.Contains("+ PaperCracker(Clone): [particles] playing", end);
            Assert.Contains("+ TugHUD/TimeText: [text] \"0.00\"", end);
            Assert.True(X(p, "Rope") < 0);
        }

        [Fact]
        public void Rule_TheRopesLimitEndsTheMatchEarly()
        {
            using (var p = new Play("race"))
            {
                Started(p);
                // Fifty pulls end the match once the rope is at or below -85, with more than 20 s
                // still left.
                Pulls(p, 50);
                p.Do("wait 0.5");
                Assert.Contains("You Win!!", p.Show());
                Assert.True(X(p, "Rope") <= -85);
                Assert.True(float.Parse(Text(p, "TugHUD/TimeText"), CultureInfo.InvariantCulture) > 20);
            }
            using (var p = new Play("race"))
            {
                Online(p);
                p.Do("click BButton", "key Alpha0", "click OKButton", "wait 4");
                // Online there are no CPUs pulling back, so 43 pulls on team B (86 up) pass 85.
                Pulls(p, 43);
                p.Do("wait 0.5");
                Assert.Contains("You Win!!", p.Show());
                Assert.True(X(p, "Rope") >= 85);
            }
        }

        [Fact]
        public void Rule_TheTeamChoice_AFullTeamRefuses_OkWithoutATeamAsksForOne()
        {
            using var p = new Play("race");
            Online(p);
            // Five peers fill team A, so the local AButton is refused and A's list does not
            // change.
            for (int i = 1; i <= 5; i++) p.Do($"peer join a{i}", $"peer set a{i} Player_Propaty Player", $"peer set a{i} Team A");
            Assert.Contains("ATeamList: [text] \"1:a1\\n2:a2\\n3:a3\\n4:a4\\n5:a5\\n\"", p.Show());
            string full = p.Do("click AButton", "wait 0.1");
            Assert.DoesNotContain("ATeamList", full);
            // OK without a team opens the attention dialog. After choosing B, OK is accepted and
            // hides itself without the dialog.
            string ok = p.Do("click OKButton");
            Assert.Contains("+ StartCanvas/AttentionDialog/OK", ok);
            Assert.Contains("- StartCanvas/AttentionDialog/OK", p.Do("click AttentionDialog/OK"));
            string b = p.Do("click BButton");
            Assert.Contains("+ StartCanvas/BTeamList: [text] \"1:", b);
            string ready = p.Do("click OKButton");
            Assert.Contains("- StartCanvas/OKButton", ready);
            Assert.DoesNotContain("AttentionDialog", ready);
        }

        [Fact]
        public void Rule_TheMatchWaitsUntilEveryPlayerIsReady()
        {
            using var p = new Play("race");
            Online(p);
            p.Do("peer join bob", "peer set bob Player_Propaty Player", "peer set bob Team B");
            // With bob not ready, the local OK only hides the button: the start canvas stays and
            // no player model appears.
            string wait = p.Do("click AButton", "click OKButton", "wait 1");
            Assert.Contains("- StartCanvas/OKButton", wait);
            Assert.DoesNotContain("- StartCanvas:", wait);
            Assert.DoesNotContain("Ordinary(Clone)", p.Show());
            // bob readies last: his client finds everyone ready and marks the room in play
            string start = p.Do("peer set bob IsSetupOK true", "peer room Room7 InPlay true", "wait 0.1");
            Assert.Contains("- StartCanvas", start);
            Assert.Contains("+ Ordinary(Clone): [model] x -15.0", start);
        }
    }
}
