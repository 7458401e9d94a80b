/*
 * Drives the online throwing-ball scene through a scripted Play session and checks the text it
 * returns. Enter goes from the Title to ThrowRoom1, optionally as a watcher and after simulated
 * peers are already in the room. Start then lowers the time limit three steps, picks a team,
 * presses OK and waits past the countdown. Each test sends commands to Do and searches either its
 * returned text, whose lines marked "+" or "-" the tests read as things shown or removed, or the
 * whole screen from Show. Steps, Row and Logs split long waits and pull single values out of that
 * text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The online throwing-ball game (SCENES-throwing.md §4.2, G1–G14), reached from its Title and played through the host.</summary>
    public class ThrowingGameTests
    {
        /// <summary>
        /// Counter ends with the text tag and a space, so tests append the quoted "(n)" value
        /// straight after it.
        /// </summary>
        const string Name = "CharacterContainer/police(Clone)/Label/Name", Counter = "CharacterContainer/police(Clone)/Label/Counter: [text] ";
        /// <summary>
        /// The Winner line this client is expected to show when both teams end level.
        /// </summary>
        const string Draw = "HUDCanvas/Winner: [text] \"引き分け！！\"";

        /// <summary>From the Title into ThrowRoom1, as a player or a watcher; the peers given are there first (the first made the room).</summary>
        static Play Enter(bool watcher = false, params string[] peers)
        {
            // Each call builds a fresh session; every test disposes it through using.
            var p = new Play("throwingball");
            // The one-second wait lets the room list appear before peers join or a room is
            // clicked.
            p.Do("click Yes", "click OnlineButton", "wait 1");
            // Peers join before this client clicks a room, so they are already members when it
            // arrives; with none given, this client is the first in ThrowRoom1.
            foreach (var peer in peers) p.Do("peer join " + peer + " ThrowRoom1");
            // The watcher choice has to come before the room is joined, since it decides the role
            // taken on entry.
            if (watcher) p.Do("click WatcherTypeButton");
            p.Do("click RoomButton1", "click JoinButton", "wait 1");
            return p;
        }

        /// <summary>A 30 s match on that team, started by OK; back at the start of play (the count takes 4 s).</summary>
        static string Start(Play p, string team = "Red") =>
            p.Do("click TimeDownButton", "click TimeDownButton", "click TimeDownButton", "click " + team + "Button", "click OKButton", "wait 4.5");

        /// <summary>Runs in short steps, so that what shows only for a moment is in the output too.</summary>
        static string Steps(Play p, double seconds) =>
            string.Concat(Enumerable.Range(0, (int)(seconds / 0.25)).Select(_ => p.Do("wait 0.25")));

        /// <summary>
        /// Returns the quoted text of one result cell, or "" when no such line exists, because a
        /// failed Match yields an empty group; e.g. a line ResultCanvas/RedTable/Row1/Points:
        /// [text] "1 / 1" gives "1 / 1".
        /// </summary>
        static string Row(string show, string table, int row, string column) =>
            Regex.Match(show, $"ResultCanvas/{table}/Row{row}/{column}: \\[text\\] \"([^\"]*)\"").Groups[1].Value;

        /// <summary>
        /// Before any team or OK, every start button is usable and no character has been made yet.
        /// </summary>
        [Fact]
        public void G1_APlayerEntersAtTheStartCanvas()
        {
            using var p = Enter();
            string show = p.Show();
            Assert.Contains("scene: ThrowingBallGame", show);
            foreach (var b in new[] { "RedButton", "WhiteButton", "OKButton", "TimeUpButton", "TimeDownButton", "BackButton", "ExitButton" })
                Assert.Contains("StartCanvas/" + b + ": [image] #FFFFFF | [button] interactable", show);
            Assert.Contains("RoomLabel: [text] \"ThrowRoom1\"", show);
            Assert.DoesNotContain("CharacterContainer/", show);
        }

        [Fact]
        public void G2_AWatcherHasNoTeamOrOKAndNoCharacter()
        {
            // A watcher keeps the time buttons but gets no team or OK buttons.
            using var p = Enter(watcher: true);
            string show = p.Show();
            Assert.Contains("StartCanvas/TimeUpButton", show);
            Assert.DoesNotContain("RedButton", show);
            Assert.DoesNotContain("WhiteButton", show);
            Assert.DoesNotContain("OKButton", show);
            // the one player gets ready: the match starts without a character of the watcher's own
            p.Do("peer join Bob", "peer set Bob Team 0", "peer set Bob OKPropaty true", "wait 4.5");
            // Bob is the only player, and his OK alone starts the match; the watcher is not waited
            // for.
            show = p.Show();
            Assert.Contains("BGM: playing battle", show);
            // NPCs appear as black_knight clones labelled CPU, while the watcher gets neither a
            // police character nor a gaze button.
            Assert.Contains("CharacterContainer/black_knight(Clone)/Label/Name: [text] \"CPU\"", show);
            Assert.DoesNotContain("police", show);
            Assert.DoesNotContain("GazeButton", show);
        }

        [Fact]
        public void G3_AFullTeamIsRefusedAndTheChosenTeamPlays()
        {
            using var p = Enter();
            // Three members on Team 0 fill the red side, which is the side the red button then
            // fails to join.
            p.Do("peer join A", "peer join B", "peer join C", "peer set A Team 0", "peer set B Team 0", "peer set C Team 0");
            // The refusal shows the prompt in State and leaves OK usable, so the player can choose
            // again.
            Assert.Contains("+ StartCanvas/State: [text] \"チームを選んでください\"", p.Do("click RedButton", "click OKButton"));
            Assert.Contains("StartCanvas/OKButton: [image] #FFFFFF | [button] interactable", p.Show());
            // Choosing the white side is accepted: OK locks and the prompt is cleared.
            string ok = p.Do("click WhiteButton", "click OKButton");
            Assert.Contains("+ StartCanvas/OKButton: [image] #FFFFFF | [button] locked", ok);
            Assert.Contains("+ StartCanvas/State: [text] \"\"", ok);
            p.Do("peer set A OKPropaty true", "peer set B OKPropaty true", "peer set C OKPropaty true", "wait 4.5");
            // the player's balls are white, and the red slots are the members' (no red NPC)
            Assert.Contains("+ ThrowingBall_White(Clone): playing throw", p.Do("key Space"));
            Assert.Equal(3, Regex.Matches(p.Show(), "Label/Name: ").Count);
        }

        [Fact]
        public void G4_TheTimeLimitMovesBy10WithinItsBounds()
        {
            using var p = Enter();
            // From the default limit each click adds 10; the fourteenth click logs 190 again, so
            // the value stops at its upper bound.
            string up = string.Concat(Enumerable.Range(0, 14).Select(_ => p.Do("click TimeUpButton")));
            Assert.Equal("70 80 90 100 110 120 130 140 150 160 170 180 190 190", Logs(up));
            string down = string.Concat(Enumerable.Range(0, 17).Select(_ => p.Do("click TimeDownButton")));
            // The sequence ends on two 20s, so further clicks stop at the lower bound.
            Assert.Equal("170 160 150 140 130 120 110 100 90 80 70 60 50 40 30 20 20", Logs(down));
            Assert.Contains("+ HUDCanvas/Time: [text] \"30\"", p.Do("click RedButton", "click OKButton", "wait 4.5"));
        }

        /// <summary>
        /// Joins every number logged as "log: N", in order and space-separated; logs without a
        /// number are left out by the pattern.
        /// </summary>
        static string Logs(string output) => string.Join(" ", Regex.Matches(output, @"log: (\d+)").Select(m => m.Groups[1].Value));

        [Fact]
        public void G5_OKWithATeamCountsDown_WithoutOneItAsksForATeam()
        {
            using var p = Enter();
            // OK with no team only shows the prompt; two seconds later no countdown has begun.
            string refused = p.Do("click OKButton", "wait 2");
            Assert.Contains("+ StartCanvas/State: [text] \"チームを選んでください\"", refused);
            Assert.DoesNotContain("Countdown", refused);
            // With a team, OK swaps the start canvas for the countdown, which reads 3, 2 and 1 one
            // second apart, then the start text with a buzzer, and is gone after a fourth second;
            // this is why Start waits 4.5 s.
            string ok = p.Do("click RedButton", "click OKButton");
            Assert.Contains("- StartCanvas: [canvas]", ok);
            Assert.Contains("+ CountdownCanvas: [canvas] | playing count", ok);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", ok);
            Assert.Contains("+ CountdownCanvas/Count: [text] \"2\"", p.Do("wait 1"));
            Assert.Contains("+ CountdownCanvas/Count: [text] \"1\"", p.Do("wait 1"));
            string go = p.Do("wait 1");
            Assert.Contains("+ CountdownCanvas/Count: [text] \"スタート!\"", go);
            Assert.Contains("playing buzzer", go);
            Assert.Contains("- CountdownCanvas: [canvas]", p.Do("wait 1"));
        }

        [Fact]
        public void ReadyCheck_EveryPlayerButNoWatcherMustBeOK()
        {
            using var p = Enter();
            // Carol is marked as a watcher through JoinPropaty and Bob is a player on Team 1.
            p.Do("peer join Bob", "peer join Carol", "peer set Carol JoinPropaty 1", "peer set Bob Team 1");
            // This client's OK is not enough while Bob has not set his.
            Assert.DoesNotContain("Countdown", p.Do("click RedButton", "click OKButton", "wait 2"));
            // Bob's OK starts the countdown at once, although the watcher Carol never sets one.
            Assert.Contains("+ CountdownCanvas/Count: [text] \"3\"", p.Do("peer set Bob OKPropaty true"));
        }

        [Fact]
        public void G6_TheMatchStartsWithThePlayerNPCsTimerAndMusic()
        {
            using var p = Enter();
            string start = Start(p);
            // The player's own name label is coloured #FFEB04; the same colour marks the player's
            // result row in later tests.
            Assert.Contains("+ " + Name + ": [text] \"Player\" #FFEB04", start);
            Assert.Contains("+ HUDCanvas/Time: [text] \"30\"", start);
            Assert.Contains("+ BGM: playing battle", start);
            string show = p.Show();
            // Five CPU characters join the player, filling six places, the three rows each result
            // table has.
            Assert.Equal(5, Regex.Matches(show, "black_knight\\(Clone\\)/Label/Name: \\[text\\] \"CPU\"").Count);
            Assert.Contains("HUDCanvas/RedScore: [text] \"0 (pt)\"", show);
            Assert.DoesNotContain("StartCanvas", show);
            // Three seconds into a 30 s match the clock reads 27.
            Assert.Contains("HUDCanvas/Time: [text] \"27\"", p.Do("wait 3"));
            // no sensor: no BPM log
            Assert.False(Directory.Exists(p.DataFile("YOUR_RECORD/BPM_FOLDER")));
        }

        [Fact]
        public void G7_SpaceThrows_MoreThanTenTapsASecondAreIgnored()
        {
            using var p = Enter();
            Start(p);
            string one = p.Do("key Space");
            // One Space press plays the throw animation, spawns a red ball and sets the counter to
            // (1).
            Assert.Contains("+ CharacterContainer/police(Clone): [animator] Throw x1", one);
            Assert.Contains("+ ThrowingBall_Red(Clone): playing throw", one);
            Assert.Contains("+ " + Counter + "\"(1)\"", one);
            // 24 taps in 0.8 s: at most two windows of a second, 11 taps each, after the first throw
            for (int i = 0; i < 24; i++) p.Do("key Space");
            // Reads the counter number straight from the screen.
            int count = int.Parse(Regex.Match(p.Show(), Regex.Escape(Counter) + "\"\\((\\d+)\\)\"").Groups[1].Value);
            // The bounds follow from the first throw plus 11 taps per window: 1 + 11 = 12 at least
            // and 1 + 22 = 23 at most.
            Assert.InRange(count, 12, 23);
        }

        [Fact]
        public void G8_JoystickClickGazeAndMouseTravelThrow()
        {
            using var p = Enter();
            Start(p);
            // Each input type adds exactly one to the counter.
            Assert.Contains(Counter + "\"(1)\"", p.Do("key JoystickButton0"));
            Assert.Contains(Counter + "\"(2)\"", p.Do("mouse 0"));
            Assert.Contains(Counter + "\"(3)\"", p.Do("point GazeButton", "unpoint GazeButton"));
            // A move of 500 along x alone does not throw; the following move to 500,600 does.
            Assert.DoesNotContain(Counter, p.Do("move 500 0"));
            Assert.Contains(Counter + "\"(4)\"", p.Do("move 500 600"));
            // The animator has by then counted all four throws.
            Assert.Contains("[animator] Throw x4", p.Do("wait 0.1"));
        }

        [Fact]
        public void G9_NPCsThrowByThemselves()
        {
            using var p = Enter();
            Start(p);
            // Six seconds in quarter-second steps, so the short-lived NPC throw lines are caught.
            string play = Steps(p, 6);
            Assert.Contains("+ ThrowingBall_White(Clone): playing throw", play);
            // The player's counter never changes, so every throw seen came from an NPC.
            Assert.DoesNotContain(Counter, play);
        }

        [Fact]
        public void G10_ABallThroughTheGoalScoresForItsThrowersTeam()
        {
            using var p = Enter();
            Start(p);
            // A single Space throw reaches the goal within 2.5 s and plays the point sound.
            p.Do("key Space");
            Assert.Contains("+ Box/Goal: playing point", Steps(p, 2.5));
            // 33 s carries the run past the 30 s limit and the result count-up.
            p.Do("wait 33");
            string show = p.Show();
            // Points reads as goals / throws, so one goal from one throw gives a rate of 100.0.
            Assert.Equal("1 / 1", Row(show, "RedTable", 1, "Points"));
            Assert.Equal("100.0", Row(show, "RedTable", 1, "Rate"));
        }

        [Fact]
        public void Scoring_ABallAfterTheTimeLimitScoresNothing()
        {
            using var p = Enter();
            Start(p);
            // At 28.6 s the clock shows 1, so the throw that follows lands after the limit.
            Assert.Contains("HUDCanvas/Time: [text] \"1\"", p.Do("wait 28.6"));
            p.Do("key Space", "wait 5.5");   // the ball goes through the goal after the limit
            // The late throw is still counted as thrown, but earns no goal.
            Assert.Equal("0 / 1", Row(p.Show(), "RedTable", 1, "Points"));
        }

        [Fact]
        public void G11_TimeUpCountsTheTotalsThenShowsTheWinnerAndResults()
        {
            using var p = Enter();
            Start(p);
            // The last second and eight seconds after it are stepped, so the count-up and the end
            // show are all captured.
            p.Do("wait 29");
            string end = Steps(p, 8);
            foreach (var line in new[] { "+ HUDCanvas/Time: [text] \"0\"", "+ BGM: playing end", "- EyeTrackCanvas/GazeButton", "+ Celebration: playing drum",
                "+ Celebration: playing fanfare", "+ HUDCanvas/Winner: ", "+ Cracker/Confetti1: [particles] playing", "+ Cracker/Confetti2: [particles] playing", "+ HUDCanvas/EndTitleButton", "+ HUDCanvas/EndExitButton" })
                Assert.Contains(line, end);
            // The drum comes before the fanfare.
            Assert.True(end.IndexOf("+ Celebration: playing drum") < end.IndexOf("+ Celebration: playing fanfare"));
            // the totals count up: more than one value shows before the last
            Assert.True(Regex.Matches(end, @"\+ HUDCanvas/RedResult: ").Count > 1);
            string show = p.Show();
            // The player takes the first red row; NPCs fill the rest, and a player with no throws
            // shows 0 / 0 in yellow.
            Assert.Equal("Player", Row(show, "RedTable", 1, "Name"));
            Assert.Equal("NPC", Row(show, "RedTable", 2, "Name"));
            Assert.Equal("NPC", Row(show, "WhiteTable", 3, "Name"));
            Assert.Contains("ResultCanvas/RedTable/Row1/Points: [text] \"0 / 0\" #FFEB04", show);
            // throws stop
            Assert.DoesNotContain("playing throw", Steps(p, 6));
        }

        [Fact]
        public void Results_ADrawWithOnlyThePlayersRows()
        {
            // the room is the peer's, so this client makes no NPCs: nobody throws, 0 to 0
            using var p = Enter(false, "Bob");
            // Bob is a ready player on Team 1, so this client's OK in Start is the last one
            // needed.
            p.Do("peer set Bob Team 1", "peer set Bob OKPropaty true");
            Start(p);
            Assert.DoesNotContain("black_knight", p.Show());
            // Past the 30 s limit with no throws the score is 0 to 0 and the draw text shows.
            string end = p.Do("wait 31");
            Assert.Contains("+ " + Draw, end);
            Assert.Equal("0 / 0", Row(end, "RedTable", 1, "Points"));
            // A rate with no throws is written as 0.0, still in the player's colour.
            Assert.Equal("0.0", Row(end, "RedTable", 1, "Rate"));
            Assert.Contains("ResultCanvas/RedTable/Row1/Rate: [text] \"0.0\" #FFEB04", end);
            // Rows without a member have no text, so Row returns "".
            Assert.Equal("", Row(end, "RedTable", 2, "Name"));
            Assert.Equal("", Row(end, "WhiteTable", 1, "Points"));
        }

        [Fact]
        public void G8_G12_WithTheSensorEachBeatThrowsAndTwoMinutesOfBPMAreLogged()
        {
            // The simulated sensor beats at 60 per minute, one beat a second.
            using (var p = new Play("throwingball", sensor: 60))
            {
                // The extra three seconds let the sensor connection appear on the Title.
                p.Do("click Yes", "wait 3");
                Assert.Contains("COM : COM3", p.Show());
                Assert.DoesNotContain("Exception", p.Do("click OnlineButton", "wait 1", "click RoomButton1", "click JoinButton", "wait 1"));   // beats before the match are not used
                Start(p);
                // TryParse leaves 0 when no counter is shown yet, before the first beat throw.
                int.TryParse(Regex.Match(p.Show(), Regex.Escape(Counter) + "\"\\((\\d+)\\)\"").Groups[1].Value, out int before);
                p.Do("wait 3.5");
                int.TryParse(Regex.Match(p.Show(), Regex.Escape(Counter) + "\"\\((\\d+)\\)\"").Groups[1].Value, out int after);
                Assert.InRange(after, before + 3, before + 4);   // 3.5 s hold three or four beats
                // Exactly one CSV file is written for the match.
                string csv = Directory.GetFiles(p.DataFile("YOUR_RECORD/BPM_FOLDER"), "*.csv").Single();
                var lines = File.ReadAllLines(csv);
                // A header line, then at least three rows, each ending in a BPM of 60 and an
                // interval of 1000 ms, which is 60 000 / 60.
                Assert.Equal("Time,BPM,RRI", lines[0]);
                Assert.True(lines.Length >= 4);
                Assert.All(lines.Skip(1), l => Assert.EndsWith(",60,1000", l));
            }
        }

        /// <summary>
        /// Before the match, Back and Exit act at once; during and after it, a yes/no dialog
        /// appears first.
        /// </summary>
        [Fact]
        public void G13_BackAndExitLeaveAtOnceBeforeTheMatch_AfterItADialogAsks()
        {
            using (var p = Enter())
            {
                Assert.Contains("+ scene: Title", p.Do("click BackButton"));
                Assert.Contains("TitleCanvas/OnlineButton", p.Show());
            }
            using (var p = Enter())
            {
                p.Do("click ExitButton");
                Assert.True(p.Ended);
            }
            using (var p = Enter())
            {
                Start(p);
                string ask = p.Do("click HudBackButton");
                Assert.Contains("+ DialogCanvas/Dialog_YESNO/Message: [text] \"タイトルに戻りますか？\"", ask);
                Assert.Contains("+ DialogCanvas/YesButton/Text: [text] \"戻る\"", ask);
                Assert.Contains("+ DialogCanvas/NoButton/Text: [text] \"キャンセル\"", ask);
                // No closes the dialog and leaves the match running.
                Assert.Contains("- DialogCanvas: [canvas]", p.Do("click NoButton"));
                Assert.Contains("scene: ThrowingBallGame", p.Show());
                // 35 s runs past the 30 s match, so the end buttons are there.
                p.Do("wait 35");
                Assert.Contains("+ DialogCanvas/Dialog_YESNO/Message: [text] \"ゲームを終了しますか？\"", p.Do("click EndExitButton"));
                p.Do("click YesButton");
                Assert.True(p.Ended);
            }
        }

        /// <summary>
        /// A watcher joining a room already in play skips the start canvas and the countdown.
        /// </summary>
        [Fact]
        public void G14_AWatcherEnteringARoomInPlayGoesStraightIntoTheMatch()
        {
            var p = new Play("throwingball");
            using (p)
            {
                // Bob creates ThrowRoom2 and marks it as in play before this client chooses it.
                p.Do("click Yes", "click OnlineButton", "wait 1", "peer join Bob ThrowRoom2", "peer set Bob Team 0", "peer room ThrowRoom2 InPlayGame true");
                p.Do("click WatcherTypeButton", "click RoomButton2", "click JoinButton", "wait 1");
                string show = p.Show();
                Assert.Contains("scene: ThrowingBallGame", show);
                Assert.DoesNotContain("StartCanvas", show);
                Assert.Contains("BGM: playing battle", show);
                // The clock is already running, showing 59, and ten seconds later 49; no gaze
                // button is given to a watcher.
                Assert.Contains("HUDCanvas/Time: [text] \"59\"", show);
                Assert.DoesNotContain("GazeButton", show);
                Assert.Contains("HUDCanvas/Time: [text] \"49\"", p.Do("wait 10"));
            }
        }
    }
}
