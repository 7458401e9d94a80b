/*
 * Runs the race program three times on one data folder to check the licence prompt. Declining
 * quits the game and writes No as the first line of LicenceAccept.txt. Accepting writes OK,
 * followed by lines for the date, user, host and system values, and goes on to the select music.
 * From then on the prompt no longer shows.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class LicenceTests
    {
        static string LicenceFile(Play p) => p.DataFile("Game_Data/StreamingAssets\\LicenceAccept.txt");

        [Fact]
        public void NoQuitsAndAsksAgain_YesRecordsAndHidesThePrompt()
        {
            string data;
            using (var p = new Play("race"))
            {
                data = p.Data;
                Assert.Contains("LicenceCanvas/Yes", p.Show());
                p.Do("click No");
                Assert.True(p.Ended);
                Assert.Equal("No", File.ReadAllLines(LicenceFile(p))[0]);
            }
            // Passing the first run's data folder makes this the next start on the same data, so
            // the recorded No brings the prompt back.
            using (var p = new Play("race", data))
            {
                Assert.Contains("LicenceCanvas/No", p.Show());
                string after = p.Do("click Yes");
                Assert.Contains("playing select", after);
                Assert.DoesNotContain("LicenceCanvas/Yes", p.Show());
                var lines = File.ReadAllLines(LicenceFile(p));
                Assert.Equal("OK", lines[0]);
                foreach (var key in new[] { "Date:", "UserName:", "Host:", "OS:", "CPU:", "GPU:", "GPU_API:", "Memory:" })
                    Assert.Contains(lines, l => l.StartsWith(key));
            }
            using (var p = new Play("race", data))
                Assert.DoesNotContain("LicenceCanvas", p.Show());
        }
    }
}
