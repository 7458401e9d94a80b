/*
 * Drives the solo throwing-ball scene and its gaze recorder through Play sessions and checks
 * screen text, logs and written files. Solo reaches the scene from the Title, waiting longer when
 * a heart-rate sensor is simulated, and Match also presses Start. Throws, Line and Gaze read
 * values back: the player's throw counter, one whole screen line, and the recorder's files in the
 * data folder. PlayToTheEnd waits out the 60 s clock, then polls in tenths of a second until the
 * winner appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The solo throwing-ball game and the gaze recorder (SCENES-throwing.md §4.3, S1–S8), from the Title.</summary>
    public class ThrowingSoloTests
    {
        /// <summary>
        /// Both paths end in ": ", so tests append the "[text] ..." part themselves; they match
        /// with or without the container prefix.
        /// </summary>
        const string Name = "police(Clone)/Label/Name: ", Counter = "police(Clone)/Label/Counter: ";

        static Play Solo(int? sensor = null)
        {
            // sensor null means no sensor; a number is the simulated beat rate.
            var p = new Play("throwingball", sensor: sensor);
            // With a sensor the three-second wait gives the connection time before Solo is
            // clicked.
            p.Do("click Yes", sensor == null ? "wait 0.1" : "wait 3", "click SoloButton");
            return p;
        }

        static Play Match()
        {
            var p = Solo();
            p.Do("click StartButton");
            return p;
        }

        /// <summary>The player's throws: the "(n)" over its head.</summary>
        static int Throws(Play p)
        {
            var m = Regex.Match(p.Show(), Regex.Escape(Counter) + @"\[text\] ""\((\d+)\)""");
            // Gives 0 while no counter label exists, before the first throw.
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }

        /// <summary>
        /// Returns the whole line that starts with the path, such as
        /// ResultCanvas/RedTable/Row1/Name: [text] "Player" #FFEB04, or "" if there is none;
        /// Multiline makes ^ and $ match at each line.
        /// </summary>
        static string Line(string screen, string path) => Regex.Match(screen, "^" + Regex.Escape(path) + ": .*$", RegexOptions.Multiline).Value;

        /// <summary>Plays to the end of the count-up: the winner shown.</summary>
        static string PlayToTheEnd(Play p, float seconds = 60.1f)
        {
            // Invariant culture writes 60.1f as "wait 60.1" with a dot, whatever the machine's
            // culture.
            string all = p.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // At most 150 polls of 0.1 s, 15 s more, stopping as soon as the Winner line appears;
            // the whole output is returned.
            for (int i = 0; i < 150 && !all.Contains("+ HUDCanvas/Winner"); i++) all += p.Do("wait 0.1");
            return all;
        }

        /// <summary>
        /// Keeps files in the data folder whose name starts with the record prefix and ends with
        /// the suffix, e.g. ".csv" or "_HM.png".
        /// </summary>
        static string[] Gaze(Play p, string suffix) =>
            Directory.GetFiles(p.Data).Where(f => Path.GetFileName(f).StartsWith(".\\YOUR_RECORD\\") && f.EndsWith(suffix)).ToArray();

        [Fact]
        public void S1_EnteringShowsTheStartCanvas_BackAndExitBeforeStartLeaveAtOnce()
        {
            using (var p = Solo())
            {
                // Before Start, Back returns to the Title with no dialog, and Exit ends the
                // session.
                string screen = p.Show();
                Assert.Contains("scene: ThrowingBallGame_Solo", screen);
                foreach (var b in new[] { "Start", "Back", "Exit" })
                    Assert.Contains($"StartCanvas/{b}Button: [image] #FFFFFF | [button] interactable", screen);
                Assert.DoesNotContain("DialogCanvas", screen);
                string back = p.Do("click BackButton");
                Assert.Contains("+ scene: Title", back);
                Assert.DoesNotContain("Dialog", back);
                p.Do("click SoloButton", "click ExitButton");
                Assert.True(p.Ended);
            }
        }

        [Fact]
        public void S2_StartSpawnsThePlayerAndFiveNPCs_HidesTheStartCanvas_StartsTheClockAndBattleMusic()
        {
            using var p = Solo();
            // Start removes the start canvas and starts the 60 s clock and the battle music, and
            // the player's label appears in yellow.
            string start = p.Do("click StartButton");
            Assert.Contains("- StartCanvas: [canvas]", start);
            Assert.Contains("+ BGM: playing battle", start);
            Assert.Contains("+ HUDCanvas/Time: [text] \"60\"", start);
            Assert.Contains("+ " + Name + "[text] \"Player\" #FFEB04", start);
            // Five CPU characters join the player.
            Assert.Equal(5, Regex.Matches(p.Show(), @"black_knight\(Clone\)/Label/Name: .*\[text\] ""CPU""").Count);
            Assert.Contains("+ HUDCanvas/Time: [text] \"59\"", p.Do("wait 1"));
            Assert.DoesNotContain("StartCanvas", p.Show());
        }

        [Fact]
        public void S3_SpaceJoystickClickGazeMouseTravelAndEachHeartbeatThrow()
        {
            using var p = Solo(70);
            // Beats are switched off so only the listed inputs throw; move 0 0 sets the pointer's
            // starting point.
            p.Do("sensor off", "wait 1", "click StartButton", "move 0 0");
            foreach (var input in new[] { "key Space", "key JoystickButton0", "mouse 0", "point GazeButton", "move 1200 0" })
            {
                int before = Throws(p);
                string thrown = p.Do(input);
                // Each input must add exactly one throw.
                Assert.Contains($"+ {Counter}[text] \"({before + 1})\"", thrown);
                Assert.Contains("ThrowingBall_Red(Clone): playing throw", p.Show());
                if (input == "point GazeButton") Assert.Contains("+ EyeTrackButtonCanvas/GazeButton/Effect: [particles] playing", thrown);
                // Releasing the gaze button each round lets a later point count afresh.
                p.Do("unpoint GazeButton");
            }
            int beats = Throws(p);
            // At 60 beats a minute, 2.1 s contains two beats, so exactly two more throws.
            p.Do("sensor 60", "wait 2.1");
            Assert.Equal(beats + 2, Throws(p));
        }

        [Fact]
        public void S4_TheNPCsThrowAfterOneSecond_ThenEveryThreeToFiveSeconds()
        {
            using var p = Match();
            // NPC throws are logged as a slot from 0 to 2 and a team.
            var npcThrow = new Regex(@"^log: [0-2], (Red|White)$", RegexOptions.Multiline);
            Assert.Empty(npcThrow.Matches(p.Do("wait 0.9")));
            string first = p.Do("wait 0.2");
            // All five NPCs throw at about 1 s: red slots 1 and 2, since the player holds red slot
            // 0, and white 0 to 2; Substring(5) drops "log: ".
            Assert.Equal(new[] { "1, Red", "2, Red", "0, White", "1, White", "2, White" }, npcThrow.Matches(first).Select(m => m.Value.Substring(5)));
            Assert.Contains("ThrowingBall_White(Clone): playing throw", first);
            // Nothing more up to 3.9 s, before the earliest next throw at 4 s.
            Assert.Empty(npcThrow.Matches(p.Do("wait 2.8")));
            // By 6.4 s, past the latest at 6 s, each of the five has thrown again.
            Assert.Equal(5, npcThrow.Matches(p.Do("wait 2.5")).Count);
        }

        [Fact]
        public void S5_ABallThroughTheGoalScoresForItsTeam_ShownAtOnce()
        {
            using var p = Match();
            p.Do("key Space");
            string frame = "";
            // Up to 120 frames of 1/60 s, about 2 s, until the goal sound.
            for (int i = 0; i < 120 && !frame.Contains("+ Box/Goal: playing point"); i++) frame = p.Do("wait 0.0167");
            // The red score changes in the very frame of the goal, while the white score is still
            // unchanged.
            Assert.Matches(@"\+ HUDCanvas/RedScore: \[text\] ""[12] \(pt\)""", frame);
            Assert.DoesNotContain("WhiteScore", frame);
            // White scores within three more seconds.
            Assert.Matches(@"\+ HUDCanvas/WhiteScore: \[text\] ""[1-3] \(pt\)""", p.Do("wait 3"));
        }

        [Fact]
        public void S6_TimeUp_EndMusic_ThrowsStop_TotalsCountUp_WinnerRowsConfettiFanfareAndEndButtons()
        {
            using var p = Match();
            string finish = p.Do("wait 60.05");
            Assert.Contains("+ BGM: playing end", finish);
            Assert.Contains("+ HUDCanvas/Time: [text] \"0\"", finish);
            int thrown = Throws(p);
            // Inputs after time-up leave the throw count as it was.
            string after = p.Do("key Space", "mouse 0");
            Assert.Equal(thrown, Throws(p));
            for (int i = 0; i < 150 && !after.Contains("+ HUDCanvas/Winner"); i++) after += p.Do("wait 0.1");
            // NPCs stop throwing once time is up.
            Assert.DoesNotContain("log: 0, White", after);
            string count = finish + after;
            // In this run the totals count up to 1 and 2 and the white team wins.
            Assert.Contains("+ HUDCanvas/RedResult: [text] \"1\"", count);
            Assert.Contains("+ HUDCanvas/WhiteResult: [text] \"2\"", count);
            Assert.Contains("+ HUDCanvas/Winner: [text] \"<color=#ffffff>白チーム</color> <color=#ffff00>勝利!!</color>\"", count);
            Assert.Contains("+ ResultCanvas/RedTable/Row1/Name", count);
            Assert.Contains("+ ResultCanvas/WhiteTable/Row3/Rate", count);
            Assert.Contains("+ Cracker/Confetti1: [particles] playing", count);
            Assert.Contains("+ Celebration: playing drum", count);
            Assert.Contains("+ HUDCanvas/EndTitleButton: [image] #FFFFFF | [button] interactable", count);
            Assert.Contains("+ HUDCanvas/EndExitButton: [image] #FFFFFF | [button] interactable", count);
            Assert.Contains("- EyeTrackButtonCanvas/GazeButton", count);
            // The fanfare comes within 1.6 s after the count-up ends.
            Assert.Contains("+ Celebration: playing fanfare", p.Do("wait 1.6"));
        }

        [Fact]
        public void S7_BackDuringTheMatchAsksFirst_CancelCloses_ExitAfterAsks_EndTitleReturnsAtOnce()
        {
            using (var p = Match())
            {
                string ask = p.Do("click HudBackButton");
                Assert.Contains("+ DialogCanvas/Dialog_YESNO/Message: [text] \"タイトルに戻りますか？\"", ask);
                Assert.Contains("+ DialogCanvas/YesButton/Text: [text] \"戻る\"", ask);
                Assert.Contains("+ DialogCanvas/NoButton/Text: [text] \"キャンセル\"", ask);
                string cancel = p.Do("click NoButton");
                Assert.Contains("- DialogCanvas: [canvas]", cancel);
                Assert.Contains("+ DialogCanvas/YesButton/Text: [text] \"戻る\"", p.Do("click HudBackButton"));   // it asks again after a Cancel
                p.Do("click NoButton");
                Assert.Contains("scene: ThrowingBallGame_Solo", p.Show());
                // After the count-up, EndTitleButton goes back at once, without a dialog.
                PlayToTheEnd(p);
                Assert.Contains("+ scene: Title", p.Do("click EndTitleButton"));
            }
            using (var p = Match())
            {
                PlayToTheEnd(p);
                string ask = p.Do("click EndExitButton");
                Assert.Contains("+ DialogCanvas/Dialog_YESNO/Message: [text] \"ゲームを終了しますか？\"", ask);
                Assert.Contains("+ DialogCanvas/YesButton/Text: [text] \"終了\"", ask);
                // The session only ends once Yes is clicked.
                Assert.False(p.Ended);
                p.Do("click YesButton");
                Assert.True(p.Ended);
            }
        }

        [Fact]
        public void S8_SpaceBeforeStartRecords_SAfterTheResultWritesCsvAndPngsShownOverTheScreen_StopHidesThem()
        {
            using var p = Solo();
            // Space before Start begins gaze recording.
            Assert.Contains("log: HeatMap_Start", p.Do("move 200 100", "key Space"));
            p.Do("click StartButton");
            PlayToTheEnd(p);
            // No CSV is written until S is pressed.
            Assert.Empty(Gaze(p, ".csv"));
            string shown = p.Do("key S", "wait 2");
            Assert.Contains("log: HeatMap_End", shown);
            Assert.Contains("+ GazeRecorder/HeatMap: [image]", shown);
            Assert.Contains("+ GazeRecorder/ScanPath: [image]", shown);
            var csv = File.ReadAllLines(Gaze(p, ".csv").Single());
            // The sixth line holds the 1920 by 1080 screen size and a four-digit sample count.
            Assert.Equal("#Screen_X,Screen_Y,GazeDataCount", csv[4]);
            Assert.Matches(@"^1920,1080,\d{4}$", csv[5]);
            foreach (var png in new[] { "_HM.png", "_Line.png" })
            {
                var bytes = File.ReadAllBytes(Gaze(p, png).Single());
                // Both images begin with the PNG signature bytes.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4));
            }
            // The stop button removes both overlay images.
            string stop = p.Do("click GazeStopButton");
            Assert.Contains("- GazeRecorder/HeatMap", stop);
            Assert.Contains("- GazeRecorder/ScanPath", stop);
        }

        [Fact]
        public void Clock_StartsAtStartNotAtLoad_ShowsTheSecondsLeftRoundedUp_FinishesAtTheLimit()
        {
            using var p = Solo();
            // Five seconds of waiting before Start leave the clock text empty.
            p.Do("wait 5");
            Assert.Contains("HUDCanvas/Time: [text] \"\"", p.Show());
            Assert.Contains("+ HUDCanvas/Time: [text] \"60\"", p.Do("click StartButton"));
            // The text rounds the seconds left up, so at 59.5 s left it still reads 60 and no
            // change is reported.
            Assert.DoesNotContain("Time", p.Do("wait 0.5"));
            Assert.Contains("+ HUDCanvas/Time: [text] \"30\"", p.Do("wait 29.5"));
            // 0.1 s before the limit the clock still reads 1, and the end music has not started.
            string last = p.Do("wait 29.9");
            Assert.Contains("+ HUDCanvas/Time: [text] \"1\"", last);
            Assert.DoesNotContain("BGM", last);
            // At the limit it reads 0 and the end music plays; after that the clock text no longer
            // changes.
            string finish = p.Do("wait 0.1");
            Assert.Contains("+ BGM: playing end", finish);
            Assert.Contains("+ HUDCanvas/Time: [text] \"0\"", finish);
            Assert.DoesNotContain("HUDCanvas/Time", p.Do("wait 2"));
        }

        [Fact]
        public void Scoring_EachTeamsHudScoreIsItsMembersPoints_TheTotalsCountUpToTheScoresAtTimeUp_TheHigherWins()
        {
            using (var p = Match())
            {
                p.Do("wait 59.9");
                // Steps up to 30 frames of 1/60 s until the end music, so end holds the scores at
                // time-up.
                for (int i = 0; i < 30 && !p.Do("wait 0.0167").Contains("+ BGM: playing end"); i++) { }
                string end = p.Show();
                // A zero wait makes this only poll until the winner shows.
                PlayToTheEnd(p, 0);
                string screen = p.Show();
                foreach (var (team, table) in new[] { ("Red", "RedTable"), ("White", "WhiteTable") })
                {
                    // Adds the goals of the three rows of one table.
                    int points = Enumerable.Range(1, 3).Sum(r => int.Parse(Regex.Match(Line(screen, $"ResultCanvas/{table}/Row{r}/Points"), @"""(\d+) /").Groups[1].Value));
                    // The HUD score equals that sum, and the counted-up total equals the HUD score
                    // at time-up.
                    Assert.Contains($"HUDCanvas/{team}Score: [text] \"{points} (pt)\"", screen);
                    int total = int.Parse(Regex.Match(Line(screen, $"HUDCanvas/{team}Result"), @"""(\d+)""").Groups[1].Value);
                    Assert.Contains($"HUDCanvas/{team}Score: [text] \"{total} (pt)\"", end);
                }
                // With no player throws, white wins.
                Assert.Contains("白チーム</color> <color=#ffff00>勝利!!", screen);
            }
            using (var p = Match())
            {
                // 100 throws, one every 0.5 s for 50 s, give red the win.
                for (int i = 0; i < 100; i++) p.Do("key Space", "wait 0.5");
                Assert.Contains("赤チーム</color> <color=#ffff00>勝利!!", PlayToTheEnd(p));
            }
        }

        [Fact]
        public void ResultRows_NamePointsPushesAndRateByMember_ThePlayersRowYellow()
        {
            using var p = Match();
            p.Do("key Space", "key Space", "key Space");
            int thrown = Throws(p);
            PlayToTheEnd(p);
            string screen = p.Show();
            var names = new[] { ("RedTable", 2, "NPC1"), ("RedTable", 3, "NPC2"), ("WhiteTable", 1, "NPC1"), ("WhiteTable", 2, "NPC2"), ("WhiteTable", 3, "NPC3") };
            foreach (var (table, row, name) in names)
                Assert.Equal($"ResultCanvas/{table}/Row{row}/Name: [text] \"{name}\"", Line(screen, $"ResultCanvas/{table}/Row{row}/Name"));
            Assert.Equal("ResultCanvas/RedTable/Row1/Name: [text] \"Player\" #FFEB04", Line(screen, "ResultCanvas/RedTable/Row1/Name"));
            var player = Regex.Match(Line(screen, "ResultCanvas/RedTable/Row1/Points"), @"""(\d+) / (\d+)"" #FFEB04");
            // The throws column of the player's row equals the counter.
            Assert.Equal(thrown, int.Parse(player.Groups[2].Value));
            foreach (var table in new[] { "RedTable", "WhiteTable" })
                for (int r = 1; r <= 3; r++)
                {
                    var m = Regex.Match(Line(screen, $"ResultCanvas/{table}/Row{r}/Points"), @"""(\d+) / (\d+)""");
                    // Rate is goals / throws × 100, shown with one decimal; e.g. 2 / 3 gives 66.7.
                    float rate = float.Parse(m.Groups[1].Value) / float.Parse(m.Groups[2].Value) * 100;
                    Assert.StartsWith($"ResultCanvas/{table}/Row{r}/Rate: [text] \"{rate.ToString("f1", System.Globalization.CultureInfo.InvariantCulture)}\"",
                        Line(screen, $"ResultCanvas/{table}/Row{r}/Rate"));
                }
        }

        [Fact]
        public void GazeCsv_AHeaderThenARowPerSample_TimePointerXY_TheLastSampleToo()
        {
            using var p = Solo();
            // Recording starts with the pointer at 10,20, which then moves to 30,40 before S
            // saves.
            p.Do("move 10 20", "click GazeStartButton", "wait 0.1", "move 30 40", "wait 0.1", "key S", "wait 2");
            var csv = File.ReadAllLines(Gaze(p, ".csv").Single());
            Assert.Equal(new[] { "#Date", "#", "", "#Screen_X,Screen_Y,GazeDataCount", "#GameTime,Gaze_X,Gaze_Y" }, new[] { csv[0], csv[2], csv[3], csv[4], csv[6] });
            Assert.Matches(@"^\d{8}_\d{6}$", csv[1]);
            var rows = csv.Skip(7).ToArray();
            // The count on the sixth line equals the number of data rows.
            Assert.Equal($"1920,1080,{rows.Length}", csv[5]);
            // The first row holds time 0.020 and the starting position; the last holds the final
            // position.
            Assert.Equal("0.020,10,20", rows[0]);
            Assert.Equal("30,40", rows[^1].Substring(rows[^1].IndexOf(',') + 1));
            for (int i = 1; i < rows.Length; i++)
                Assert.Equal((0.02 * (i + 1)).ToString("f3", System.Globalization.CultureInfo.InvariantCulture), rows[i].Split(',')[0]);
        }
    }
}
