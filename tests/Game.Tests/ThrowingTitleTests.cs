/*
 * Drives the throwing-ball Title through the Play host with scripted steps such as click, wait,
 * sensor and peer, then checks the screen text that Show and Do return. Each test begins with
 * Start, which builds a Play and accepts the licence. StartWithSensor adds a simulated sensor at
 * 70 and waits out the port search, and Online clicks OnlineButton to reach the room list. The
 * assertions read a '+ ' line in Do's output as something that appeared or changed, and a '- '
 * line as something that went away. A bare path only checks that the line shows somewhere. Every
 * test disposes its Play, and T11 hands one run's Data to a second Play to check what carries
 * over.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The throwing-ball program's Title (SCENES-throwing.md §4.1, T1–T16), played through the host.</summary>
    public class ThrowingTitleTests
    {
        /// <summary>
        /// Prefixes of a room button's screen line in the 'path: content' format, so a test can
        /// append the expected colour and button state.
        /// </summary>
        const string Room1 = "RoomSelectCanvas/RoomButton1: ", Room2 = "RoomSelectCanvas/RoomButton2: ";

        /// <summary>
        /// The optional value sets up a simulated sensor; with 70, T15 and T16 read BPM 70.
        /// Clicking Yes accepts the licence, which every test needs before the Title responds.
        /// </summary>
        static Play Start(int? sensor = null)
        {
            var p = new Play("throwingball", sensor: sensor);
            p.Do("click Yes");
            return p;
        }

        /// <summary>A start with the sensor plugged in at 70 BPM, once the search (2 s of probing) has found it.</summary>
        static Play StartWithSensor() => StartWithSensor(out _);

        /// <summary>
        /// Returns the combined output of both waits, so T2 can find the turning search icon and
        /// the port label in whichever step they appear.
        /// </summary>
        static Play StartWithSensor(out string search)
        {
            var p = Start(70);
            search = p.Do("wait 1", "wait 2");
            return p;
        }

        /// <summary>
        /// T1 and T4 show that this click hides the Title canvas and brings up the room buttons
        /// with their counts.
        /// </summary>
        static Play Online()
        {
            var p = Start();
            p.Do("click OnlineButton");
            return p;
        }

        [Fact]
        public void T1_BootShowsTheTitle_RoomButtonsShowTheirCountsBehindOnline()
        {
            using var p = Start();
            // p.Boot is the output from before Yes, so the licence button must be listed there as
            // interactable and no exception text may appear.
            Assert.Contains("+ LicenceCanvas/Yes: [image] #FFFFFF | [button] interactable", p.Boot);
            Assert.DoesNotContain("Exception", p.Boot);
            string screen = p.Show();
            Assert.Contains("scene: Title", screen);
            // Show lists the whole screen, so after Yes nothing of the licence canvas may remain.
            Assert.DoesNotContain("LicenceCanvas", screen);
            foreach (var b in new[] { "Online", "Solo", "Character", "HeartRate", "Exit" })
                Assert.Contains($"TitleCanvas/{b}Button: [image] #FFFFFF | [button] interactable", screen);
            // The room list only shows after OnlineButton.
            Assert.DoesNotContain("RoomSelectCanvas", screen);
            string online = p.Do("click OnlineButton");
            // With no peers, each of the three buttons reads its room name and '0 / 6'. The
            // doubled backslash matches the backslash-n that the host prints for a newline.
            for (int i = 1; i <= 3; i++) Assert.Contains($"RoomButton{i}/Text: [text] \"ThrowRoom{i}\\n0 / 6\"", online);
            // In the same step, the Title canvas must be reported as gone.
            Assert.Contains("- TitleCanvas: [canvas]", online);
        }

        [Fact]
        public void T2_SensorSearch_NotFoundWithoutASensor_PortWithOne()
        {
            // Without a sensor, the search ends with the port label reporting nothing found.
            using (var p = Start())
                Assert.Contains("TitleCanvas/COMLabel: [text] \"COM : Not Found\"", p.Show());
            using (var p = StartWithSensor(out string search))
            {
                // The icon turns while probing, so any angle is accepted.
                Assert.Matches(@"\+ TitleCanvas/HeartIcon/SearchIcon: \[turned \d+°\]", search);
                Assert.Contains("+ TitleCanvas/HeartIcon/SearchIcon: [image] #FFFFFF search", search);
                Assert.Contains("+ TitleCanvas/COMLabel: [text] \"COM : COM3\"", search);
            }
        }

        [Fact]
        public void T3_EachSensorLinePulsesTheHeartWithItsSound()
        {
            using var p = StartWithSensor();
            // Sets the simulated rate to 40, which is one beat every 1.5 s. Over forty 0.1 s steps
            // (4 s), at least two bright pulses with their sound must appear, and the dim #804080
            // colour must appear between them.
            p.Do("sensor 40");
            // Short steps with their outputs joined let each brief pulse be seen as its own
            // change.
            string beats = string.Concat(Enumerable.Range(0, 40).Select(_ => p.Do("wait 0.1")));
            Assert.True(Regex.Matches(beats, @"\+ TitleCanvas/HeartIcon: \[image\] #FF80FF heart \| playing heartbeat").Count >= 2, beats);
            Assert.Contains("+ TitleCanvas/HeartIcon: [image] #804080 heart", beats);
        }

        [Fact]
        public void BackAtTheTitle_TheFirstSensorHandlerStillShowsThePortAndPulsesTheHeart()
        {
            // After going to Solo and back, the port is shown again as the Title reloads, with no
            // new search.
            using var p = StartWithSensor();
            p.Do("click SoloButton");
            string back = p.Do("click BackButton");
            Assert.Contains("+ scene: Title", back);
            Assert.Contains("+ TitleCanvas/COMLabel: [text] \"COM : COM3\"", back);
            // At 70 per minute a beat comes every 60 / 70 ≈ 0.857 s, so 1.2 s of 0.1 s steps must
            // contain a pulse.
            string beat = string.Concat(Enumerable.Range(0, 12).Select(_ => p.Do("wait 0.1")));
            Assert.Contains("+ TitleCanvas/HeartIcon: [image] #FF80FF heart | playing heartbeat", beat);
        }

        [Fact]
        public void T4_OnlineConnects_ShowsTheServer_UnlocksRoomsAndJoinTypes()
        {
            using var p = Start();
            string online = p.Do("click OnlineButton");
            // The info panel lists the server, the game version, the address (in-process:master)
            // and the default lobby.
            Assert.Contains("+ RoomSelectCanvas/InfoPanel/Server: [text] \"接続サーバー: MasterServer\"", online);
            Assert.Contains("ゲームバージョン: ", online);
            Assert.Contains("サーバーアドレス: in-process:master", online);
            Assert.Contains("RoomSelectCanvas/InfoPanel/Lobby: [text] \"lobby ''[Default]\"", online);
            Assert.Contains(Room1 + "[image] #FFFFFF | [button] interactable", online);
            Assert.Contains("RoomSelectCanvas/PlayerTypeButton: [image] #FFFFFF | [button] interactable", online);
            Assert.Contains("RoomSelectCanvas/WatcherTypeButton: [image] #FFFFFF | [button] interactable", online);
            // Player is the join type chosen on connecting, so its check shows, and the connect
            // panel's wait indicator must be gone by the end of the step.
            Assert.Contains("RoomSelectCanvas/PlayerTypeButton/Check: [image] #FFFFFF check", online);
            Assert.DoesNotContain("RoomSelectCanvas/ConnectPanel/Wait", online);
        }

        [Fact]
        public void T5_LobbyListShowsEachRoomsCountAndColour()
        {
            using var p = Online();
            // A peer must join the room before its properties can be set. With PlayerCount 2 the
            // button turns green and reads '2 / 6', and setting the count back to 0 restores
            // white.
            p.Do("peer join Bob ThrowRoom1");
            string count = p.Do("peer room ThrowRoom1 PlayerCount 2");
            Assert.Contains("+ " + Room1 + "[image] #00FF00 | [button] interactable", count);
            Assert.Contains("+ RoomSelectCanvas/RoomButton1/Text: [text] \"ThrowRoom1\\n2 / 6\"", count);
            string empty = p.Do("peer room ThrowRoom1 PlayerCount 0");
            Assert.Contains("+ " + Room1 + "[image] #FFFFFF | [button] interactable", empty);
            Assert.Contains("\"ThrowRoom1\\n0 / 6\"", empty);
        }

        [Fact]
        public void FullOrRunningRoom_IsLockedForAPlayer_OpenForAWatcher()
        {
            using var p = Online();
            // ThrowRoom1 is made full at 6 of 6 and ThrowRoom2 running with 2 players, which
            // covers both reasons to lock a room for a player. RoomButton3 stays empty and open as
            // a control.
            p.Do("peer join Bob ThrowRoom1", "peer room ThrowRoom1 PlayerCount 6", "peer join Ann ThrowRoom2", "peer room ThrowRoom2 PlayerCount 2");
            string running = p.Do("peer room ThrowRoom2 InPlayGame true");
            Assert.Contains(Room2 + "[image] #00FF00 | [button] locked", running);
            string screen = p.Show();
            Assert.Contains(Room1 + "[image] #00FF00 | [button] locked", screen);
            Assert.Contains("RoomSelectCanvas/RoomButton3: [image] #FFFFFF | [button] interactable", screen);
            // Clicking either locked button must not open the join panel.
            Assert.DoesNotContain("JoinPanelCanvas", p.Do("click RoomButton1", "click RoomButton2"));

            // Switching to watcher unlocks both rooms, and the join panel lets a watcher into the
            // full room.
            string watcher = p.Do("click WatcherTypeButton");
            Assert.Contains("+ " + Room1 + "[image] #00FF00 | [button] interactable", watcher);
            Assert.Contains("+ " + Room2 + "[image] #00FF00 | [button] interactable", watcher);
            string panel = p.Do("click RoomButton1");
            Assert.Contains("JoinPanelCanvas/RoomState: [text] \"6 / 6\"", panel);
            Assert.Contains("JoinPanelCanvas/JoinButton: [image] #FFFFFF | [button] interactable", panel);

            // Cancelling and switching back to player locks both rooms again, so the lock follows
            // the join type in both directions.
            string player = p.Do("click CancelButton", "click PlayerTypeButton");
            Assert.Contains("+ " + Room1 + "[image] #00FF00 | [button] locked", player);
            Assert.Contains("+ " + Room2 + "[image] #00FF00 | [button] locked", player);
        }

        [Fact]
        public void T6_JoinTypeButtonsShowTheChoice()
        {
            using var p = Online();
            string watcher = p.Do("click WatcherTypeButton");
            // Choosing watcher moves both the check and the underline from the player button to
            // the watcher button in one step.
            Assert.Contains("- RoomSelectCanvas/PlayerTypeButton/Check: [image] #FFFFFF check", watcher);
            Assert.Contains("- RoomSelectCanvas/PlayerTypeButton/Line: [image] #FFFFFF line", watcher);
            Assert.Contains("+ RoomSelectCanvas/WatcherTypeButton/Check: [image] #FFFFFF check", watcher);
            Assert.Contains("+ RoomSelectCanvas/WatcherTypeButton/Line: [image] #FFFFFF line", watcher);
            string player = p.Do("click PlayerTypeButton");
            Assert.Contains("+ RoomSelectCanvas/PlayerTypeButton/Check: [image] #FFFFFF check", player);
            Assert.Contains("- RoomSelectCanvas/WatcherTypeButton/Check: [image] #FFFFFF check", player);
        }

        [Fact]
        public void T7_PickingARoomOpensItsJoinPanel_CancelClosesIt()
        {
            using var p = Online();
            p.Do("peer join Bob ThrowRoom2", "peer room ThrowRoom2 PlayerCount 3");
            string panel = p.Do("click RoomButton2");
            Assert.Contains("+ JoinPanelCanvas/RoomName: [text] \"ThrowRoom2\"", panel);
            Assert.Contains("+ JoinPanelCanvas/RoomState: [text] \"3 / 6\"", panel);
            Assert.Contains("+ JoinPanelCanvas/JoinButton: [image] #FFFFFF | [button] interactable", panel);
            // Cancel removes the panel. Opening another room then shows that room's own count of
            // 0, not ThrowRoom2's 3.
            Assert.Contains("- JoinPanelCanvas: [canvas]", p.Do("click CancelButton"));
            Assert.Contains("JoinPanelCanvas/RoomState: [text] \"0 / 6\"", p.Do("click RoomButton3"));
        }

        [Fact]
        public void JoinPanel_RoomStartingOrFillingWhileOpen_LocksJoinForAPlayer()
        {
            using var p = Online();
            p.Do("peer join Bob ThrowRoom2", "peer room ThrowRoom2 PlayerCount 3", "click RoomButton2");
            // While the panel is open, the room starting adds a marker after the count and locks
            // Join, and a click on the locked Join must not load the game.
            string running = p.Do("peer room ThrowRoom2 InPlayGame true");
            Assert.Contains("+ JoinPanelCanvas/RoomState: [text] \"3 / 6 試合中\"", running);
            Assert.Contains("+ JoinPanelCanvas/JoinButton: [image] #FFFFFF | [button] locked", running);
            Assert.DoesNotContain("scene: ThrowingBallGame", p.Do("click JoinButton"));
            // InPlayGame is cleared first so that the full-room case is checked alone, with the
            // plain '6 / 6'.
            p.Do("peer room ThrowRoom2 InPlayGame false");
            string full = p.Do("peer room ThrowRoom2 PlayerCount 6");
            Assert.Contains("+ JoinPanelCanvas/RoomState: [text] \"6 / 6\"", full);
            Assert.Contains("+ JoinPanelCanvas/JoinButton: [image] #FFFFFF | [button] locked", full);
        }

        [Fact]
        public void T8_JoinEntersTheRoomAndLoadsTheGame()
        {
            using var p = Online();
            p.Do("peer join Bob ThrowRoom1", "peer room ThrowRoom1 PlayerCount 1", "click RoomButton1");
            string join = p.Do("click JoinButton");
            // The join logs the room name in the same step that the game scene loads.
            Assert.Contains("log: ThrowRoom1", join);
            Assert.Contains("+ scene: ThrowingBallGame", join);
        }

        [Fact]
        public void T9_BackDisconnectsAndShowsTheTitle_OnlineConnectsAgain()
        {
            using var p = Online();
            string back = p.Do("click BackButton");
            Assert.Contains("- RoomSelectCanvas: [canvas]", back);
            Assert.Contains("+ TitleCanvas: [canvas]", back);
            string again = p.Do("click OnlineButton");
            // Connecting again after Back must not report a failure, and the room list must come
            // back unlocked.
            Assert.DoesNotContain("failed", again);
            Assert.Contains("接続サーバー: MasterServer", again);
            Assert.Contains(Room1 + "[image] #FFFFFF | [button] interactable", again);
        }

        [Fact]
        public void T11_ThePickedCharacterIsHighlighted_ShownAndKeptForTheNextStart()
        {
            string data;
            using (var p = Start())
            {
                // Data is taken before the pick, yet the second run shows m3 chosen, so the pick
                // is written to the storage that Data names.
                data = p.Data;
                string open = p.Do("click CharacterButton");
                Assert.Contains("+ CharacterSelectCanvas/police: [image] #FFFFFF police_portrait", open);
                Assert.Contains("+ CharacterSelectCanvas/Portrait: [image] #FFFFFF police_portrait", open);
                string pick = p.Do("click CharacterSelectCanvas/m3");
                Assert.Contains("+ CharacterSelectCanvas/m3: [image] #FFFFFF m3_portrait", pick);
                // Picking m3 dims the former pick, police, to #4C4C4C and puts m3 in the large
                // portrait.
                Assert.Contains("+ CharacterSelectCanvas/police: [image] #4C4C4C police_portrait", pick);
                Assert.Contains("+ CharacterSelectCanvas/Portrait: [image] #FFFFFF m3_portrait", pick);
                Assert.Contains("- CharacterSelectCanvas: [canvas]", p.Do("click CharacterSelectCanvas/CloseButton"));
            }
            // The second run gets the first run's data and opens the character panel without
            // clicking Yes first.
            using (var p = new Play("throwingball", data))
            {
                string open = p.Do("click CharacterButton");
                Assert.Contains("+ CharacterSelectCanvas/m3: [image] #FFFFFF m3_portrait", open);
                Assert.Contains("+ CharacterSelectCanvas/police: [image] #4C4C4C police_portrait", open);
                Assert.Contains("+ CharacterSelectCanvas/Portrait: [image] #FFFFFF m3_portrait", open);
            }
        }

        [Fact]
        public void T12_SoloLoadsTheSoloGame()
        {
            using var p = Start();
            Assert.Contains("+ scene: ThrowingBallGame_Solo", p.Do("click SoloButton"));
        }

        [Fact]
        public void T13_ExitQuits()
        {
            using var p = Start();
            p.Do("click ExitButton");
            // Ended reports that the program has quit.
            Assert.True(p.Ended);
        }

        [Fact]
        public void T14_TheTitleNPCThrowsRedBallsByItself()
        {
            using var p = Start();
            // Forty 0.25 s steps give 10 s with no input, in which at least three red ball clones
            // must play a throw.
            string seen = string.Concat(Enumerable.Range(0, 40).Select(_ => p.Do("wait 0.25")));
            Assert.True(Regex.Matches(seen, @"\+ ThrowingBall_Red\(Clone\): playing throw").Count >= 3, seen);
        }

        [Fact]
        public void T15_TheViewerShowsEachLineWhileStarted_IgnoresLinesOtherwise()
        {
            using var p = StartWithSensor();
            // Two more seconds of readings arrive before the viewer opens. The new viewer must
            // still show an empty BPM and no chart points.
            p.Do("wait 2");
            string open = p.Do("click HeartRateButton");
            Assert.Contains("+ HeartrateViewerCanvas/BPM: [text] \"\"", open);
            Assert.Contains("+ HeartrateViewerCanvas/Chart: [chart] serie0: 0 points", open);
            string live = p.Do("wait 2");
            Assert.Contains("+ HeartrateViewerCanvas/BPM: [text] \"BPM : 70\"", live);
            // RRI is the beat interval in seconds: 60 / 70 ≈ 0.857.
            Assert.Contains("+ HeartrateViewerCanvas/RRI: [text] \"RRI : 0.857(s)\"", live);
            // Two seconds add one to nine points, and the last point's value must be 70.
            Assert.Matches(@"Chart: \[chart\] serie0: [1-9] points, last \([0-9.]+, 70\)", live);
            Assert.Contains("- HeartrateViewerCanvas: [canvas]", p.Do("click HeartrateViewerCanvas/CloseButton"));
            // Keeps the chart line without its '+ ' prefix. After more waiting, turning the sensor
            // off and reopening the viewer, that same line must come back, so the chart was
            // neither cleared nor extended while closed.
            string shown = Regex.Match(live, @"\+ HeartrateViewerCanvas/Chart: .*").Value.Substring(2);
            Assert.Contains(shown, p.Do("wait 2", "sensor off", "wait 0.5", "click HeartRateButton"));
        }

        [Fact]
        public void T16_TestModeRecordsEachLineToACsv_EndShowsFinishedFor4s()
        {
            using var p = StartWithSensor();
            p.Do("click HeartRateButton");
            string test = p.Do("click TestButton");
            Assert.Contains("+ HeartrateViewerCanvas/TestPanel/TestTime: [slider]", test);
            Assert.Contains("+ HeartrateViewerCanvas/TestPanel/EndTestButton", test);
            p.Do("wait 2");
            // The recording goes under YOUR_RECORD/BPM_FOLDER in the data folder. Single fails
            // unless exactly one CSV exists, and its name is fourteen digits followed by
            // _Player.csv.
            string csv = Directory.GetFiles(p.DataFile("YOUR_RECORD/BPM_FOLDER"), "*.csv").Single();
            Assert.Matches(@"^\d{14}_Player\.csv$", Path.GetFileName(csv));
            var rows = File.ReadAllLines(csv);
            Assert.Equal("Time,BPM,RRI", rows[0]);
            // A header plus one to three rows for 2 s of lines about 0.857 s apart, each row
            // holding a time, 70 and 0.857.
            Assert.InRange(rows.Length, 2, 4);
            Assert.All(rows.Skip(1), r => Assert.Matches(@"^[0-9.]+,70,0\.857$", r));

            string end = p.Do("click EndTestButton");
            Assert.Contains("- HeartrateViewerCanvas/TestPanel/EndTestButton", end);
            Assert.Contains("+ HeartrateViewerCanvas/FinishText: [text] \"テスト終了\"", end);
            // The finish text stays for about 4 s: it is still there after 3.5 s and reported gone
            // 1 s later.
            Assert.DoesNotContain("FinishText", p.Do("wait 3.5"));
            Assert.Contains("- HeartrateViewerCanvas/FinishText", p.Do("wait 1"));
            p.Do("wait 2");
            // Recording stops at End, so 2 s more leaves the row count unchanged.
            Assert.Equal(rows.Length, File.ReadAllLines(csv).Length);
        }
    }
}
