/*
 * Drives the game player with text scripts of clicks, keys, mouse moves and waits, then checks the
 * printed output. The tests cover the pause menu, saving to slot 0 and reading it back, and
 * loading a slot seeded from outside the game. Each "> command" echo precedes what that command
 * printed. Splitting on "> show" therefore gives one chunk per show, and each chunk also holds the
 * commands that follow it up to the next show. Regexes then pull single fields out of these chunks
 * or out of the whole output.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game scene's pause menu: pause, UI toggle, save, load, back to the menu and quit, typed into the player.</summary>
    public class SaveLoadTests
    {
        /// <summary>
        /// Starts a new game on randomized settings and waits two seconds so the scene is up before
        /// the following commands run.
        /// </summary>
        const string NewGame = "click NewGameButton\nwait 0.5\nclick RandomizeButton\nclick StartButton\nwait 2\n";

        /// <summary>Moves the mouse over a grid of the map, pressing at each spot: places a ghost or the start ring where it is free.</summary>
        static string Grid(int step)
        {
            StringBuilder script = new StringBuilder();
            // Both bounds are inclusive. With step 100, x takes 11 values (140 to 1140) and y
            // takes 6 (160 to 660), so 66 mouse-and-press pairs are written before the closing
            // press 1.
            for (int x = 140; x <= 1140; x += step)
                for (int y = 160; y <= 660; y += step)
                    script.Append("mouse ").Append(x).Append(' ').Append(y).Append("\npress 0\n");
            return script.Append("press 1\n").ToString();
        }

        /// <summary>
        /// Takes the nth match counting from zero. Only the leading digits are captured, so a value
        /// like 12.5 reads as 12. Asking for a match beyond the number of printed inspects throws.
        /// </summary>
        static int CurrentTime(string output, int nth) =>
            int.Parse(Regex.Matches(output, @"EventGenerator\.currentTime = (\d+)")[nth].Groups[1].Value);

        /// <summary>
        /// Uses only the first match. '.' stops at a line feed, so the value runs to the end of
        /// that line.
        /// </summary>
        static string Field(string output, string name) => Regex.Match(output, Regex.Escape(name) + " = (.*)").Groups[1].Value;

        [Fact]
        public void EscapeSlowsTimeBehindThePauseMenuResumeAndF7RestoreTheUiAndTheMenuButtonsLeave()
        {
            // Shows 1 to 7 are, in order: paused, resumed, reopened and closed, UI hidden by F7,
            // UI restored, main menu, and after quitting. The two inspects while paused and the
            // one after resuming give the three timer readings.
            string output = PlayerRun.Run(NewGame +
                "key Escape\nshow\ninspect Core Controller\nwait 3\ninspect Core Controller\n" +
                "click ResumeButton\nshow\nwait 3\ninspect Core Controller\n" +
                "key Escape\nkey Escape\nshow\nkey F7\nshow\nkey F7\nshow\n" +
                "key Escape\nclick MainMenuButton\nwait 0.5\nshow\n" +
                NewGame + "key Escape\nclick QuitGameButton\nshow\n");
            string[] shows = output.Split("> show");
            // The menu-open sound must print right after the Escape echo. Carriage returns are
            // dropped so the check holds with either line ending.
            Assert.Contains("> key Escape\n[sound] menuOpen1", output.Replace("\r", ""));
            Assert.Contains("SaveGameButtonText: Save Game", shows[1]);
            // The gold readout is hidden while the pause menu is up and comes back with Resume.
            Assert.DoesNotContain("showGold:", shows[1]);
            // A tenth of the speed: three seconds paused count at most one event-timer second, unpaused three.
            Assert.InRange(CurrentTime(output, 1) - CurrentTime(output, 0), 0, 1);
            Assert.Contains("showGold: 5,000", shows[2]);
            Assert.DoesNotContain("SaveGameButtonText:", shows[2]);
            // Three unpaused seconds may read as 2 to 4, allowing for whole-second truncation at
            // both readings.
            Assert.InRange(CurrentTime(output, 2) - CurrentTime(output, 1), 2, 4);
            Assert.Contains("showGold: 5,000", shows[3]);
            // With the UI hidden, the show prints nothing, so the only text left in the chunk is
            // the echo of the second F7.
            Assert.Equal("", shows[4].Replace("> key F7", "").Trim());
            Assert.Contains("showGold: 5,000", shows[5]);
            Assert.Contains("NewGameButtonText: New Game", shows[6]);
            // Quitting ends the run before the final show is echoed, so the output stops at the
            // quit click.
            Assert.EndsWith("> click QuitGameButton\n", output.Replace("\r", ""));
        }

        [Fact]
        public void SaveWritesTheSlotThatThePauseMenuListsAndLoadsBack()
        {
            // Uses a fresh data directory so slot 0 and its two files can only come from this
            // run's save.
            string data = PlayerRun.NewDataDir();
            // The start ring is placed first, then a house. W is held so the camera leaves its
            // start. State is listed before pausing, then the script saves, opens the load list,
            // returns, and loads the slot.
            string output = PlayerRun.Run(NewGame + Grid(100) + "click HousingButton\nclick HouseButton\n" + Grid(100) +
                "hold W 0.5\ninspect PersistentDataManager(Clone)\nshow\nlist Building\nlist MainCamera\n" +
                "key Escape\nclick SaveGameButton\nwait 2\nclick LoadGameButton\nwait 0.2\nshow\n" +
                "click LoadReturnButton\nwait 0.2\nshow\nclick LoadGameButton\nclick loadSlotButton(Clone)\nwait 0.5\n" +
                "show\nlist Building\nlist MainCamera\n", data);
            Assert.Contains("TO SAVE WAS TRUE, SO SAVING", output);
            Assert.True(File.Exists(Path.Combine(data, "0", "Game Data Manager")), output);
            Assert.True(File.Exists(Path.Combine(data, "0", "Entity Manager")), output);
            Assert.DoesNotContain("Exception", output);

            // The script presses Escape once, so parts[1] is everything after pausing. Its show
            // chunks are the load list, the pause menu after returning, and the state after
            // loading.
            string[] parts = output.Split("> key Escape");
            string before = parts[0], after = parts[1].Split("> click loadSlotButton(Clone)")[1];
            string[] shows = parts[1].Split("> show");
            // In the printed slot text the line break appears as a backslash followed by n, which
            // is why the expected label has an escaped backslash.
            string label = "SlotText: " + Field(before, "godName") + " and " + Field(before, "religionName") + "\\nRegion: " +
                Field(before, "regionName") + " | City: " + Field(before, "cityName") + " | " + Field(before, "gameDifficulty");
            Assert.Contains(label, shows[1]);
            Assert.DoesNotContain("SaveGameButtonText:", shows[1]);
            Assert.Contains("SaveGameButtonText: Save Game", shows[2]);
            Assert.DoesNotContain("SlotText", shows[2]);

            // Wood and stone paid for the house come back as saved, and so do the camera and every building.
            foreach (string label2 in new[] { "showWood", "showStone", "showGold" })
            {
                string value = Regex.Match(before, label2 + ": (.*)").Groups[1].Value;
                // The values are compared as printed strings, so the number formatting must also
                // match after loading.
                Assert.Equal(value, Regex.Match(after, label2 + ": (.*)").Groups[1].Value);
            }
            // A fixed wood amount shows the house was really paid for, so the equality above is
            // not comparing an untouched stock.
            Assert.Matches(@"showWood: 1,950\.0", before);
            string camera = Regex.Match(before, @"Main Camera \(.*\)").Value;
            // A camera still at its start position would make the check after loading prove
            // nothing.
            Assert.NotEqual("Main Camera (0.00, 100.00, 0.00)", camera);
            Assert.Contains(camera, after);
            // Captures the name and the x and z coordinates, and ignores y. Multiline lets ^ match
            // at each listed line.
            Regex building = new Regex(@"^(\w+) \(([-\d.]+), [-\d.]+, ([-\d.]+)\)", RegexOptions.Multiline);
            string[] saved = building.Matches(before.Split("> list Building")[1].Split("> list MainCamera")[0]).Select(m => m.Value).ToArray();
            // Loaded buildings become keys with no separator. For example, home1 at -10.00 and
            // 15.00 becomes "home1-10.0015.00", and each saved line is turned into the same key
            // below.
            string[] loaded = building.Matches(after.Split("> list Building")[1]).Select(m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value).ToArray();
            // The main plaza from the start ring and the placed house must both be among the saved
            // buildings.
            Assert.Contains(saved, b => b.StartsWith("mainPlaza"));
            Assert.Contains(saved, b => b.StartsWith("home"));
            foreach (string b in saved)
            {
                Match m = building.Match(b);
                Assert.Contains(m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, loaded);
            }
        }

        [Fact]
        public void LoadingASlotFromTheMainMenuBringsBackTheTownThatCarriesOnAndSavesToTheSameSlot()
        {
            string data = PlayerRun.NewDataDir();
            // Writes slot 0 ahead of the run. The values are read back in the sequence written, so
            // every assertion below depends on this order.
            PlayerRun.Seed(data, () =>
            {
                // The seeded buildings use this rotation, and the settlers use the identity.
                Quaternion standing = Quaternion.Euler(-90, 0, 0);
                using (ES2Writer w = ES2Writer.Create("0/Game Data Manager"))
                {
                    // God, religion, region, city, difficulty and the version string, in that
                    // order.
                    foreach (string value in new[] { "Zed", "Zedism", "The Dale", "Zedton", "Hard", "1.0" }) w.Write(value);
                    // food, gold, wood, stone, metal, science, willpower, food rate (the two settlers' appetites), camera
                    foreach (float value in new[] { 1234f, 4321f, 876f, 654f, 32f, 21f, 1500f, 0.15f }) w.Write(value);
                    w.Write(new Vector3(12, 100, -7));
                    w.Write(Quaternion.Euler(90, 0, 0));
                    w.Save();
                }
                using (ES2Writer w = ES2Writer.Create("0/Entity Manager"))
                {
                    for (int i = 0; i < 8; i++) w.Write(0); // ground, trees, ore, stone, mountains, roads, plazas, wells
                    // A count of one, then the house's name, position, rotation and scale. The
                    // settlersSpawned check below expects 2.
                    w.Write(1);
                    w.Write("home2"); w.Write(new Vector3(-10, 0, 15)); w.Write(standing); w.Write(Vector3.one);
                    w.Write(2); w.Write(2); w.Write(new Vector3(-12, 0, 13));
                    w.Write(1);
                    w.Write("farm1"); w.Write(new Vector3(20, 0, 10)); w.Write(standing); w.Write(Vector3.one);
                    // The trailing 40 is expected back as percentGrown, which may rise to 50
                    // during the run's waits.
                    w.Write(3); w.Write(1); w.Write(0.1f); w.Write(40f);
                    w.Write(1);
                    w.Write("lumberyard1"); w.Write(new Vector3(-25, 0, -20)); w.Write(standing); w.Write(Vector3.one);
                    w.Write(3); w.Write(1); w.Write(0.1f); w.Write(20f);
                    for (int i = 0; i < 4; i++) w.Write(0); // mines, quarries, shops, markets
                    w.Write(1);
                    w.Write("smallTemple1"); w.Write(new Vector3(25, 0, -25)); w.Write(standing); w.Write(Vector3.one);
                    w.Write(3); w.Write(1); w.Write(0.1f);
                    // Three settlers, each with a position, rotation, name, job, faith, god and
                    // one more float.
                    w.Write(3);
                    w.Write(new Vector3(-20, 0, -18)); w.Write(Quaternion.identity); w.Write("Ada Stone"); w.Write("Forester");
                    w.Write(0.5f); w.Write("The Main God"); w.Write(0.07f);
                    w.Write(new Vector3(18, 0, 8)); w.Write(Quaternion.identity); w.Write("Bo Field"); w.Write("Farmer");
                    w.Write(0.3f); w.Write("Neutras"); w.Write(0.08f);
                    w.Write(new Vector3(23, 0, -23)); w.Write(Quaternion.identity); w.Write("Cy Hymn"); w.Write("Priest");
                    w.Write(0.6f); w.Write("Neutras"); w.Write(0.07f);
                    w.Save();
                }
            });
            // Kept so the test can later show the save rewrote this file rather than leaving it as
            // seeded.
            byte[] seeded = File.ReadAllBytes(Path.Combine(data, "0", "Game Data Manager"));

            // After loading, the town is saved again and the player returns to the main menu. The
            // load list is shown, then the slot button is entered and shown.
            string output = PlayerRun.Run(
                "click LoadGameButton\nwait 0.5\nclick loadSlotButton(Clone)\nwait 1\nenter showFood\nwait 0.3\n" +
                "show\nlist MainCamera\nlist Building\ninspect PersistentDataManager(Clone)\ninspect EntityManager\n" +
                "inspect home2\ninspect farm1\ninspect lumberyard1\ninspect settler1\ninspect settler1[3]\n" +
                "key Escape\nclick SaveGameButton\nwait 2\nclick MainMenuButton\nwait 0.5\nclick LoadGameButton\nwait 0.5\nshow\n" +
                "enter loadSlotButton(Clone)\nshow\n", data);
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("showGold: 4,321", output);
            Assert.Contains("showWood: 876.0", output);
            Assert.Contains("showStone: 654.0", output);
            Assert.Contains("showMetal: 32.0", output);
            Assert.Contains("showScience: 21.0", output);
            // These ranges allow the small changes from the few seconds of play between loading
            // and the show.
            Assert.Matches(@"showFood: 1,23[34]\.\d", output);
            Assert.Matches(@"showInfluenceNumber: 1,50[01]\.\d", output);
            Assert.Contains("Main Camera (12.00, 100.00, -7.00)", output);
            Assert.Contains("PersistentDataScript.godName = Zed", output);
            Assert.Contains("PersistentDataScript.cityName = Zedton", output);
            Assert.Contains("PersistentDataScript.gameDifficulty = Hard", output);

            // Every entity comes back where it was, with its saved state.
            Assert.Contains("home2 (-10.00, 0.00, 15.00)", output);
            Assert.Contains("farm1 (20.00, 0.00, 10.00)", output);
            Assert.Contains("lumberyard1 (-25.00, 0.00, -20.00)", output);
            // All three loaded settlers carry the same object name.
            Assert.Contains("EntityManagementScript.AllSettlers = [settler1, settler1, settler1]", output);
            Assert.Contains("HouseCode.settlersSpawned = 2", output);
            Assert.Contains("LumberyardCode.JobsOpen = 1", output);
            Assert.Contains("LumberyardCode.JobsFull = 1", output);
            Assert.Contains("FarmCode.JobsFull = 1", output);
            // Each loaded worker is hired again: the work rates are what one worker gives, as saved.
            Assert.Contains("LumberyardCode.workRate = 0.1\n", output);
            Assert.Contains("FarmCode.workRate = 0.1\n", output);
            // Invariant culture keeps the decimal point readable on any system locale.
            Assert.InRange(float.Parse(Field(output, "FarmCode.percentGrown"), CultureInfo.InvariantCulture), 40f, 50f);
            Assert.Contains("SettlerCore.settlerName = Ada Stone", output);
            Assert.Contains("SettlerCore.currentJob = Forester", output);
            Assert.Contains("SettlerCore.workPlace = lumberyard1", output);
            Assert.Contains("SettlerCore.whichGod = The Main God", output);
            Assert.Contains("SettlerCore.faith = 0.5", output);
            // The loaded priest is taken back with the faith he was saved with, already multiplied at his hire.
            Assert.Contains("SettlerCore.currentJob = Priest", output);
            // The line feed again pins the value, so 0.6 is told apart from a value like 0.66.
            Assert.Contains("SettlerCore.faith = 0.6\n", output);
            // Only Ada follows the player's god; the loaded settlers' appetite is not added to the saved rate again.
            Assert.Contains("showFollowers: 1 FOLLOWERS", output);
            Assert.Contains("showWillpowerGain: 0.5", output);
            Assert.Contains("globalInfoSubText: Consuming 0.3 Food/Sec", output);

            // Saving again writes the same slot, with the running version: still one slot, its file rewritten.
            Assert.Contains("TO SAVE WAS TRUE, SO SAVING", output);
            string[] shows = output.Split("> show");
            // The second-to-last chunk is the main-menu load list, and the last chunk is what
            // printed after entering the slot button.
            string list = shows[^2];
            Assert.DoesNotContain("VERSION IS DIFFERENT", shows[^1]);
            Assert.Single(Regex.Matches(list, "SlotText: "));
            Assert.Contains("SlotText: Zed and Zedism\\nRegion: The Dale | City: Zedton | Hard", list);
            // Only the directory "0" exists, so the second save reused its slot instead of adding
            // another.
            Assert.Equal(new[] { "0" }, Directory.GetDirectories(data).Select(Path.GetFileName));
            // The slot's data file must differ from the seeded bytes, which shows the save rewrote
            // it.
            Assert.NotEqual(seeded, File.ReadAllBytes(Path.Combine(data, "0", "Game Data Manager")));
        }
    }
}
