/*
 * End-to-end tests that drive the race program's Title through a scripted `Play` session: each
 * test starts a session, sends text commands (click, point, type, key, wait, peer), then asserts
 * on the returned output, the current screen or files in the session's data folder. Commands run
 * in order within one `Do` call, and each call returns the text printed meanwhile. `Title` and the
 * helpers below wrap the common steps: start and accept the licence, wait for a text, read a saved
 * value, and dwell on a keyboard pad. Tests that check persistence keep `p.Data` from a first
 * session and pass it to a second one.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The race program's Title (SCENES-race.md §2.3, T2–T22; T1, the licence, is in LicenceTests).</summary>
    public class RaceTitleTests
    {
        /// <summary>Starts the race program, the heart-rate sensor plugged in at that rate or not; Yes to a first licence prompt.</summary>
        static Play Title(int? sensor = null, string data = null, bool yes = true)
        {
            // Passing `data` reuses the folder of an earlier session, so no Yes click is sent. The
            // BGM test, whose folder is new, builds its `Play` and clicks Yes itself.
            var p = new Play("race", data, sensor);
            if (data == null && yes) p.Do("click Yes", "wait 0.5");
            return p;
        }

        /// <summary>Waits until the screen shows text (at most 10 s); returns what was printed meanwhile.</summary>
        static string Until(Play p, string text)
        {
            string all = "";
            // The screen is checked before every step, and each step is one "wait 0.2" through
            // `Waits`, so 50 steps give the 10 s limit. Output from all steps is collected so
            // callers can assert on frames that have already passed.
            for (int i = 0; i < 50 && !p.Show().Contains(text); i++) all += Waits(p, 1);
            // This fails the test with the missing text if the limit ran out, rather than
            // returning partial output silently.
            Assert.Contains(text, p.Show());
            return all;
        }

        /// <summary>
        /// Saved values are asserted in quoted form, e.g. "\"a\"" for the name a, and "\"\"" for an
        /// empty name.
        /// </summary>
        static string Saved(Play p, string key) => File.ReadAllText(p.DataFile("persistent/" + key));
        /// <summary>
        /// The capture takes everything between the quotes after PlayerNameText's [text]. If the
        /// screen has no such line, a failed `Match` yields an empty string rather than null.
        /// </summary>
        static string Name(Play p) => Regex.Match(p.Show(), "PlayerNameText: \\[text\\] \"([^\"]*)\"").Groups[1].Value;
        const string Pad_a = "WordPad(Clone)#11", Left = "SpetialPad(Clone)#1", Up = "SpetialPad(Clone)#2", Enter = "EnterPad(Clone)";
        /// <summary>
        /// Returns the output of all three steps. Tests rely on one second of pointing being enough
        /// for a pad to act once.
        /// </summary>
        static string Dwell(Play p, string pad) => p.Do("point " + pad, "wait 1", "unpoint " + pad);
        /// <summary>
        /// Both lines are joined by a newline, so `Contains` only passes when the Join line
        /// directly precedes the Watch line with exactly these two states.
        /// </summary>
        static string Buttons(string join, string watch) =>
            "Canvas/JoinButton: [image] #FFFFFF | [button] " + join + "\nCanvas/WatchButton: [image] #FFFFFF | [button] " + watch;
        /// <summary>
        /// Sends n separate waits and concatenates their output; n = 10 covers 2 s in slices, so
        /// short pulses in between are not missed.
        /// </summary>
        static string Waits(Play p, int n) => string.Concat(Enumerable.Range(0, n).Select(_ => p.Do("wait 0.2")));

        // ---- boot ----

        [Fact]
        public void SensorSearch_SpinsTheIconThenShowsThePort()
        {
            // `yes: false` leaves the licence prompt unanswered, so only the sensor search runs
            // while the screen is watched.
            using var p = Title(sensor: 70, yes: false);
            // `p.Boot` is prepended so that spinning frames printed during startup, before `Until`
            // starts waiting, also count.
            string search = p.Boot + Until(p, "COM : COM3");
            // The first digit must be 1-9, so a frame showing 0° does not satisfy the spin check.
            Assert.Matches("Canvas/ConnectIcon: \\[turned [1-9][0-9]*°\\]", search);
            Assert.Contains("Canvas/ConnectIcon: [image]", p.Show());   // upright again
        }

        [Fact]
        public void SensorSearch_LeavingTheTitleBeforeItEnds_StillOpensThePort()
        {
            using var p = Title(sensor: 70, yes: false);
            // The Title is left for the Game while the port probe is still pending.
            p.Do("click Yes", "click FootRaceOfflineButton", "click VsCPUButton", "wait 1");
            // `Thread.Sleep` blocks the test for 3 s of real time, past the 2 s probe. The
            // following "wait 2" then gives the Game a chance to print beats from the port opened
            // late.
            System.Threading.Thread.Sleep(3000);   // the probe waits 2 s on the wall clock
            string game = p.Do("wait 2");
            Assert.DoesNotContain("Exception", game);
            Assert.Contains("Beat", game);
        }

        [Fact]
        public void SensorSearch_WithoutSensor_ShowsNotFound()
        {
            using var p = Title();
            Until(p, "Canvas/COMText: [text] \"COM : Not Found\"");
            // Once the search has failed, the icon must no longer be shown rotated.
            Assert.DoesNotContain("[turned", p.Show());
            // With no sensor, a further second of play must log no Beat.
            Assert.DoesNotContain("Beat", p.Do("wait 1"));
        }

        [Fact]
        public void Name_FirstRunShowsAnAnimalDefault_LaterTheSavedName()
        {
            string data;
            using (var p = Title())
            {
                // The data folder is kept so the second session below starts from the same saved
                // state.
                data = p.Data;
                // The default is one of ten animal words, an underscore and digits, shown only
                // while no name has been saved.
                Assert.Matches("^(Dog|Cat|Lion|Mouse|Elephant|Rabbit|Penguin|Panda|Giraffe|Hamster)_\\d+$", Name(p));
                // Return closes the name entry and saves the typed name, which the second session
                // must then show.
                p.Do("click PlayerNameText", "type Kei", "key Return");
            }
            using (var p = Title(data: data))
                Assert.Equal("Kei", Name(p));
        }

        [Fact]
        public void EyeButtonAndX_SwitchTheEyeMouseHelper()
        {
            string log;
            using (var p = Title())
            {
                // The log path is taken inside the session but read after disposal, when the
                // helper process has exited.
                log = p.DataFile("EyeMoTMouse/EyeMoTMouse.log");
                Assert.Contains("Canvas/EyeButton: [image] #4C4C4C", p.Show());
                Assert.Contains("+ Canvas/EyeButton: [image] #FFFFFF", p.Do("click EyeButton"));
                Assert.Contains("+ Canvas/EyeButton: [image] #4C4C4C", p.Do("key X"));
            }
            var lines = File.ReadAllLines(log).ToList();   // the helper has read all by the time it exits
            Assert.Equal("exit", lines.Last());
            // `IndexOf` returns -1 when mouse_on is absent, which would make the order test pass
            // on its own. The `Contains` check closes that case, so mouse_on must exist and a
            // mouse_off must follow it.
            Assert.True(lines.LastIndexOf("mouse_off") > lines.IndexOf("mouse_on") && lines.Contains("mouse_on"));
        }

        // ---- name keyboard ----

        [Fact]
        public void NameStrip_OpensTheKeyboard()
        {
            using var p = Title();
            p.Do("click PlayerNameText");
            string screen = p.Show();
            // `Multiline` makes ^ match at every screen line, so each WordPad(Clone) line at the
            // start of a line is counted once; exactly 27 are required.
            Assert.Equal(27, Regex.Matches(screen, "^Canvas/KeyBoardBackground/Pads/WordPad\\(Clone\\): ", RegexOptions.Multiline).Count);
            // Besides the letters, the keyboard must show the Left, Up and Enter pads with their
            // arrow images.
            foreach (var pad in new[] { "SpetialPad(Clone)/ArrowImage: [image] #FFFFFF LeftArrow", "SpetialPad(Clone)/ArrowImage: [image] #FFFFFF UpArrow",
                "EnterPad(Clone)/ArrowImage: [image] #FFFFFF Enter" })
                Assert.Contains(pad, screen);
        }

        [Fact]
        public void Pads_DwellTypes_UpArrowSwapsCase_LeftArrowDeletes()
        {
            using var p = Title();
            p.Do("click PlayerNameText");
            // Typing needs only the dwell; the select sound must play with it.
            string typed = Dwell(p, Pad_a);
            Assert.Contains("InputNameText: [text] \"a\"", typed);
            Assert.Contains("SE: playing select", typed);
            // The Up dwell relabels the letter pads, shown here by the first pad's label turning
            // into "A".
            Assert.Contains("+ Canvas/KeyBoardBackground/Pads/WordPad(Clone)/First: [text] \"A\"", Dwell(p, Up));
            // With the case swapped, the same pad now adds "A", giving "aA".
            Assert.Contains("InputNameText: [text] \"aA\"", Dwell(p, Pad_a));
            // The Left dwell removes the last character: "aA" becomes "a".
            Assert.Contains("+ Canvas/KeyBoardBackground/InputNameText: [text] \"a\"", Dwell(p, Left));
            // Pointing at the pad without unpointing types twice within 3.1 s, both times in upper
            // case, which is still active: "a" becomes "aAA".
            Assert.Contains("InputNameText: [text] \"aAA\"", p.Do("point " + Pad_a, "wait 3.1"));   // staying repeats every 2 s
        }

        [Fact]
        public void EnterPad_SavesShowsTheNameAndCloses()
        {
            using var p = Title();
            p.Do("click PlayerNameText");
            Dwell(p, Pad_a);
            // Enter acts after the dwell even without an unpoint.
            string after = p.Do("point " + Enter, "wait 1");
            Assert.Contains("+ Canvas/PlayerNameText: [text] \"a\"", after);
            Assert.Contains("- Canvas/KeyBoardBackground: ", after);
            Assert.Contains("- AudioSettingCanvas/AudioPanel/MasterPanel: ", after);   // the audio panel closes too
            // The name is written to persistent/PlayerName at the moment of Enter.
            Assert.Equal("\"a\"", Saved(p, "PlayerName"));
        }

        [Fact]
        public void EmptyName_ByEnterPadOrReturn_ShowsTheDefaultAndSavesEmpty()
        {
            using var p = Title();
            // The default is read before any typing, to compare against after an empty entry.
            string defaultName = Name(p);
            // "x" is typed from the computer keyboard and then removed with the Left pad, so Enter
            // confirms an empty name.
            p.Do("click PlayerNameText", "type x");
            Dwell(p, Left);
            p.Do("point " + Enter, "wait 1");
            // An empty name puts the default back on screen while the saved value stays empty.
            Assert.Equal(defaultName, Name(p));
            Assert.Equal("\"\"", Saved(p, "PlayerName"));
            // Same outcome through keys only: x, then Backspace to empty, then Return.
            p.Do("click PlayerNameText", "type x", "key Backspace", "key Return");
            Assert.Equal(defaultName, Name(p));
            Assert.Equal("\"\"", Saved(p, "PlayerName"));
            // After either route the keyboard is gone from the screen.
            Assert.DoesNotContain("KeyBoardBackground", p.Show());
        }

        [Fact]
        public void Keys_TypeBackspaceShiftReturn_NameShownAndUsedOnline()
        {
            using var p = Title();
            // Two `type` commands append: the input reads "Bob" before Backspace turns it into
            // "Bo".
            p.Do("click PlayerNameText", "type Bo", "type b");
            Assert.Contains("InputNameText: [text] \"Bo\"", p.Do("key Backspace"));
            // LeftShift swaps case like the Up pad, relabelling the first pad "A".
            Assert.Contains("First: [text] \"A\"", p.Do("key LeftShift"));
            string closed = p.Do("key Return");
            Assert.Contains("+ Canvas/PlayerNameText: [text] \"Bo\"", closed);
            Assert.Contains("- Canvas/KeyBoardBackground: ", closed);
            Assert.Equal("\"Bo\"", Saved(p, "PlayerName"));
            // Joining Room1 online must list the saved name as player 1.
            p.Do("click FootRaceMultiButton", "click Room1_Button", "click JoinButton", "wait 0.2");
            // In C# the "\\n" is a backslash followed by n, which is how the screen prints a line
            // break inside a text.
            Assert.Contains("Player List\\n1. Bo", p.Show());
        }

        // ---- options and audio ----

        [Fact]
        public void Options_PickACharacter_KeptAtTheNextStart()
        {
            string data;
            using (var p = Title())
            {
                data = p.Data;
                // Opening options hides the main Canvas, and Ordinary starts as the highlighted
                // choice.
                string open = p.Do("click OptionButton");
                Assert.Contains("- Canvas: [canvas]", open);
                Assert.Contains("OptionCanvas/Ordinary: [image] #00FFFF", open);
                string picked = p.Do("click Athlete");
                Assert.Contains("+ OptionCanvas/Athlete: [image] #00FFFF", picked);
                // The picked and the unpicked character swap highlight colours.
                Assert.Contains("+ OptionCanvas/Ordinary: [image] #7F7F7F", picked);
                Assert.Contains("+ Canvas/PlayerChara: [image] #FFFFFF Athlete", p.Do("click OptionBack"));
                // Back from options also brings back the audio settings button.
                Assert.Contains("AudioSettingCanvas/AudioSettingButton", p.Show());
                Assert.Equal("\"Athlete\"", Saved(p, "Chara"));
            }
            // A second session from the same data must start with Athlete on the Title and
            // highlighted in options.
            using (var p = Title(data: data))
            {
                Assert.Contains("Canvas/PlayerChara: [image] #FFFFFF Athlete", p.Show());
                Assert.Contains("OptionCanvas/Athlete: [image] #00FFFF", p.Do("click OptionButton"));
            }
        }

        [Fact]
        public void Volumes_UpDownMute_SavedAndLoadedAtTheNextStart()
        {
            string data;
            using (var p = Title())
            {
                data = p.Data;
                string up = p.Do("click MasterPanel/Up");
                Assert.Contains("MasterPanel/Value: [text] \"60\"", up);
                // The mixer receives the value on a 0-1 scale: 60 becomes 0.6.
                Assert.Contains("log: set_value0.6", up);   // the mixer follows
                // After two Downs, BGM reads 30 in the second session, which the volume1 icon
                // reflects here.
                p.Do("click BGMPanel/Down", "click BGMPanel/Down");
                Assert.Contains("BGMPanel/Icon: [image] #FFFFFF volume1", p.Show());
                string muted = p.Do("click SEPanel/Mute");
                // Muting moves the SE slider to 0 within its 0..100 range.
                Assert.Contains("SEPanel/Slider: [slider] 0 (0..100)", muted);
                Assert.Contains("SEPanel/Icon: [image] #FFFFFF volume0", muted);
                // The mute flag is saved as JSON under the SE profile key at once, before leaving
                // the panel.
                Assert.Contains("\"mixer_mute\":true", Saved(p, "AUDIO_PROFILE_SE"));
                // AudioBack hides the panel and AudioSettingButton shows it again; both are
                // checked by their first row.
                Assert.Contains("- AudioSettingCanvas/AudioPanel/MasterPanel: ", p.Do("click AudioBack"));
                Assert.Contains("+ AudioSettingCanvas/AudioPanel/MasterPanel: ", p.Do("click AudioSettingButton"));
            }
            // The reload must show 60, 30 and 0 as they were saved.
            using (var p = Title(data: data))
            {
                string screen = p.Show();
                Assert.Contains("MasterPanel/Value: [text] \"60\"", screen);
                Assert.Contains("BGMPanel/Value: [text] \"30\"", screen);
                Assert.Contains("SEPanel/Value: [text] \"0\"", screen);
                // one press unmutes, back to the kept volume (G-T7)
                Assert.Contains("SEPanel/Value: [text] \"50\"", p.Do("click SEPanel/Mute"));
            }
        }

        [Fact]
        public void BgmDropdowns_OfferTheFolder_PreviewAndSaveTheChoicePerScene()
        {
            // A fresh GUID folder in "N" form (hex digits without hyphens) keeps this test's files
            // apart from other runs.
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            // On Windows path rules the ".." cancels Game_Data, so the wav lands in the data
            // folder's YOUR_RESOURCES\BGM.
            string folder = Path.Combine(data, "Game_Data\\..\\YOUR_RESOURCES\\BGM\\");
            Directory.CreateDirectory(folder);
            // Each value is written by its type: strings as raw chars with no length prefix, ints
            // as 4 bytes, shorts as 2, and the byte array as is.
            using (var w = new BinaryWriter(File.Create(Path.Combine(folder, "march.wav"))))   // 1 s of 8 kHz 16-bit mono silence
                foreach (object v in new object[] { "RIFF", 16036, "WAVEfmt ", 16, (short)1, (short)1, 8000, 16000, (short)2, (short)16, "data", 16000, new byte[16000] })
                    if (v is string t) w.Write(t.ToCharArray()); else if (v is int i) w.Write(i); else if (v is short h) w.Write(h); else w.Write((byte[])v);
            using var p = new Play("race", data);
            p.Do("click Yes", "wait 0.5");
            // The list offers Defalt_BGM first and then each file without its extension, so
            // march.wav appears as "march".
            Assert.Contains("Dropdown: [dropdown] 0 of [Defalt_BGM, march]", p.Show());
            Assert.Contains("Dropdown List/Item 1: march: [toggle] off", p.Do("click Dropdown#2"));   // the Game's entry
            // Choosing the item previews it in place of the title music, and saves the choice
            // under the Game's key.
            string chosen = p.Do("click Item 1: march", "wait 0.1");
            Assert.Contains("+ PreviewBGM: playing march", chosen);
            Assert.Contains("- TitleBGM: playing title_bgm", chosen);
            Assert.Equal("\"march\"", Saved(p, "bgm_name_dataGame"));
            // Leaving the audio settings restarts the title music.
            Assert.Contains("+ TitleBGM: playing title_bgm", p.Do("click AudioBack"));
        }

        // ---- offline ----

        [Fact]
        public void OfflineRace_VsCpuLoadsGameHalfASecondLater_BackRestoresTheMenu()
        {
            using var p = Title();
            Assert.Contains("+ Canvas/OfflinePanel/VsCPUButton", p.Do("click FootRaceOfflineButton"));
            Assert.Contains("+ Canvas/FootRaceOfflineButton", p.Do("click OfflineBackButton"));
            // After 0.4 s the Title is still loaded; the next 0.1 s brings the Game, pinning the
            // half-second delay.
            p.Do("click FootRaceOfflineButton", "click VsCPUButton", "wait 0.4");
            Assert.Contains("scene: Title", p.Show());
            Assert.Contains("+ scene: Game", p.Do("wait 0.1"));
        }

        [Fact]
        public void OfflineRace_TwoPlayersLoadsGame()
        {
            using var p = Title();
            Assert.Contains("+ scene: Game", p.Do("click FootRaceOfflineButton", "click TwoPlayerButton", "wait 0.5"));
        }

        [Fact]
        public void OfflineTug_LoadsTugOfWar()
        {
            using var p = Title();
            Assert.Contains("+ scene: Tug_of_War", p.Do("click TugOfWarOfflineButton", "wait 0.5"));
        }

        // ---- online ----

        [Fact]
        public void Multi_ConnectsAndEnablesTheRoomsInTheLobby()
        {
            using var p = Title();
            string race = p.Do("click FootRaceMultiButton");
            Assert.Contains("- Canvas/FootRaceOfflineButton", race);
            // The lobby connection leaves room buttons clickable; Room6 stands for the race rooms.
            Assert.Contains("+ Canvas/RaceRooms/Room6_Button: [image] #E7E7E7 | [button] interactable", race);
            Assert.Contains("+ Canvas/MultiBackButton", race);
            Assert.Contains("+ SE: playing click", race);
            p.Do("click MultiBackButton");
            Assert.Contains("+ Canvas/TugRooms/Room9_Button: [image] #E7E7E7 | [button] interactable", p.Do("click TugOfWarMultiButton"));
            // The tug button named Room9 is labelled "Room3" on screen.
            Assert.Contains("TugRooms/Room9_Button/Room9_Text: [text] \"Room3\"", p.Show());
        }

        [Fact]
        public void Lobby_ShowsEachOccupiedRoomsCountAndColour()
        {
            using var p = Title();
            Assert.Contains("the local player is in no room", p.Do("peer join Bob"));   // a command error; the session goes on
            // A remote peer joins Room8, which is then given 3 players.
            p.Do("peer join Bob Room8", "peer room Room8 JoinPlayerCount 3");
            string lobby = p.Do("click TugOfWarMultiButton");
            // An occupied room turns #00FF00 and shows "count / 10", while empty Room7 keeps
            // #E7E7E7.
            Assert.Contains("TugRooms/Room8_Button: [image] #00FF00", lobby);
            Assert.Contains("TugRooms/Room8_Button/Room8_Text: [text] \"Room2\\n3 / 10\"", lobby);
            Assert.Contains("TugRooms/Room7_Button: [image] #E7E7E7", lobby);
            // Dropping to 0 restores the empty colour, but the "0 / 10" count stays on the label.
            string left = p.Do("peer room Room8 JoinPlayerCount 0");
            Assert.Contains("+ Canvas/TugRooms/Room8_Button: [image] #E7E7E7", left);
            Assert.Contains("Room8_Text: [text] \"Room2\\n0 / 10\"", left);
        }

        [Fact]
        public void RoomPick_EnablesJoin_AndWatchWhereSomeoneIs()
        {
            using var p = Title();
            p.Do("peer join Bob Room1", "peer room Room1 JoinPlayerCount 1", "click FootRaceMultiButton");
            p.Do("click Room1_Button");
            // Room1 has one player: both Join and Watch are open.
            Assert.Contains(Buttons("interactable", "interactable"), p.Show());
            p.Do("click Room4_Button");
            // Room4 is empty, so only Watch locks.
            Assert.Contains(Buttons("interactable", "locked"), p.Show());
        }

        [Fact]
        public void RoomPick_FullOrInPlay_LocksJoin_WatchStaysOpen()
        {
            using var p = Title();
            // Room2 is full at 2 of 2, and Room3 has a player but is in play.
            p.Do("peer join Bob Room2", "peer room Room2 JoinPlayerCount 2", "peer join Dan Room3", "peer room Room3 JoinPlayerCount 1",
                "peer room Room3 InPlay true", "click FootRaceMultiButton");
            foreach (var room in new[] { "Room2_Button", "Room3_Button" })
            {
                // Picking Room4 first makes every pick a change of room, so the button states come
                // from the room being checked rather than from a previous pick.
                p.Do("click Room4_Button", "click " + room);
                Assert.Contains(Buttons("locked", "interactable"), p.Show());
            }
            Assert.Contains("Room2_Text: [text] \"Room2\\n2 / 2\"", p.Show());
        }

        [Fact]
        public void JoinLoadsTheRace_WatchATugRoomLoadsTheTug()
        {
            using (var p = Title())
            {
                p.Do("click FootRaceMultiButton", "click Room1_Button");
                // Join needs no occupant: an empty Room1 loads the Game within 0.2 s.
                Assert.Contains("+ scene: Game", p.Do("click JoinButton", "wait 0.2"));
            }
            using (var p = Title())
            {
                // Watching needs someone in the room, hence Bob in Room7 first.
                p.Do("peer join Bob Room7", "peer room Room7 JoinPlayerCount 1", "click TugOfWarMultiButton", "click Room7_Button");
                Assert.Contains("+ scene: Tug_of_War", p.Do("click WatchButton", "wait 0.2"));
                Assert.DoesNotContain("TugHUD/PushButton", p.Show());   // a watcher gets no push button (G-T4)
            }
        }

        [Fact]
        public void MultiBack_DisconnectsAndRestoresTheMenu()
        {
            using var p = Title();
            p.Do("click FootRaceMultiButton");
            string back = p.Do("click MultiBackButton");
            Assert.Contains("+ Canvas/FootRaceMultiButton", back);
            Assert.Contains("- Canvas/RaceRooms/Room1_Button", back);
            Assert.Contains("- Canvas/JoinButton", back);
            // A second press must connect again without errors and enable the rooms.
            string again = p.Do("click FootRaceMultiButton");   // a fresh connection: the lobby enables the rooms again
            Assert.DoesNotContain("failed", again);
            Assert.Contains("Canvas/RaceRooms/Room1_Button: [image] #E7E7E7 | [button] interactable", again);
        }

        // ---- heart rate ----

        [Fact]
        public void Viewer_OpensAndCloses()
        {
            using var p = Title();
            string open = p.Do("click ViewerButton");
            Assert.Contains("+ ViewerCanvas: [canvas]", open);
            // With no sensor data, the chart opens empty.
            Assert.Contains("+ ViewerCanvas/Chart: [chart] serie0: 0 points", open);
            Assert.Contains("- ViewerCanvas: [canvas]", p.Do("click CloseButton"));
        }

        [Fact]
        public void TestMode_RecordsEachLine_ShowsBpmRriAndChart_ThenFinishes()
        {
            using var p = Title(sensor: 75);
            // Test mode is started only after the port is open, so lines are recorded.
            Until(p, "COM : COM3");
            p.Do("click ViewerButton", "click TestModeButton");
            Assert.Contains("ViewerCanvas/Panel_TestMode/EndTestButton", p.Show());
            p.Do("wait 2");
            Assert.Contains("ViewerCanvas/BPMText: [text] \"BPM : 75\"", p.Show());
            // RRI is 60 / BPM in seconds: 60 / 75 = 0.8.
            Assert.Contains("ViewerCanvas/RRIText: [text] \"RRI : 0.8(s)\"", p.Show());
            // `Single` fails if the recording made zero files or several.
            var csv = Directory.GetFiles(p.DataFile("YOUR_RECORD/BPM_FOLDER"), "*.csv").Single();   // the folder is made (G-T6)
            // The file name ends in the current player name, which is the default animal name
            // here.
            Assert.EndsWith("_" + Name(p) + ".csv", csv);
            var rows = File.ReadAllLines(csv);
            Assert.Equal("Time,BPM,RRI", rows[0]);
            Assert.True(rows.Length >= 2);
            Assert.All(rows.Skip(1), r => Assert.EndsWith(",75,0.8", r));
            // The chart holds one point per data row without the header: 3 rows give 2 points, the
            // last at 75.
            Assert.Matches("ViewerCanvas/Chart: \\[chart\\] serie0: " + (rows.Length - 1) + " points, last \\([0-9.]+, 75\\)", p.Show());
            string end = p.Do("click EndTestButton");
            Assert.Contains("+ ViewerCanvas/FinishText: [text] \"finish\"", end);
            Assert.Contains("- ViewerCanvas/Panel_TestMode/EndTestButton", end);
            // The finish text is gone within 4 s, while the recording has already stopped.
            Assert.Contains("- ViewerCanvas/FinishText", p.Do("wait 4"));
            Assert.Equal(rows.Length, File.ReadAllLines(csv).Length);   // no more rows
        }

        [Fact]
        public void TestMode_LeavingTheTitle_StopsTheRecord()
        {
            using var p = Title(sensor: 70);
            Until(p, "COM : COM3");
            p.Do("click ViewerButton", "click TestModeButton", "wait 1");
            // Leaving for the Game with test mode still running.
            Assert.Contains("+ scene: Game", p.Do("click FootRaceOfflineButton", "click TwoPlayerButton", "wait 0.5"));
            var csv = Directory.GetFiles(p.DataFile("YOUR_RECORD/BPM_FOLDER"), "*.csv").Single();
            int rows = File.ReadAllLines(csv).Length;
            // Two more seconds must add no rows to the file.
            p.Do("wait 2");
            Assert.Equal(rows, File.ReadAllLines(csv).Length);   // the viewer went with the Title
        }

        [Fact]
        public void SensorLines_PulseTheHeartWithItsSound_OnlineAlsoShowTheBpm()
        {
            using var p = Title(sensor: 70);
            Until(p, "COM : COM3");
            // Ten 0.2 s steps catch both the bright pulse with its sound and the dim colour after
            // it.
            string beats = Waits(p, 10);
            Assert.Contains("log: Beat", beats);
            Assert.Contains("Canvas/HeartIcon: [image] #FF80FF heart | playing heartbeat", beats);
            Assert.Contains("Canvas/HeartIcon: [image] #804080 heart", beats);
            // On the Title the BPM number is not shown.
            Assert.DoesNotContain("BPM70", beats);
            // In the lobby, the online heart shows the number and pulses too.
            beats = p.Do("click FootRaceMultiButton") + Waits(p, 10);
            Assert.Contains("Canvas/OnlineHeart/BPMText: [text] \"BPM70\"", beats);
            Assert.Matches("Canvas/OnlineHeart: \\[image\\] #[0-9A-F]+ heart \\| playing heartbeat", beats);   // its pulse is 8 frames
            Assert.Contains("Canvas/OnlineHeart: [image] #804080 heart", beats);
        }

        [Fact]
        public void SensorLines_AfterJoining_ReachNoTitleHeart()
        {
            using var p = Title(sensor: 70);
            Until(p, "COM : COM3");
            p.Do("click FootRaceMultiButton", "click Room1_Button");
            // After joining, the Title's online heart must no longer receive sensor lines.
            Assert.Contains("+ scene: Game", p.Do("click JoinButton", "wait 0.2"));
            Assert.DoesNotContain("Heartrate_Online", p.Do("wait 2"));
        }

        // ---- exit ----

        [Fact]
        public void EndButtonOrEscape_Quits()
        {
            foreach (var quit in new[] { "click EndButton", "key Escape" })
            {
                // Each quit route gets its own session, disposed at the end of its loop pass.
                using var p = Title();
                p.Do(quit);
                Assert.True(p.Ended);
            }
        }
    }
}
