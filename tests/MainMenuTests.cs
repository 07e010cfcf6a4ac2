/*
 * Drives the game's start and main menu through scripted player commands and checks the text the
 * player prints back. Each test passes a newline-separated script of commands such as click, wait,
 * type, choose, slide, enter, exit, show and inspect to PlayerRun.Run, then asserts on the
 * returned output, often splitting it at the echoed "> command" lines to see what each show
 * printed. Tests that need saves or settings make a fresh data folder with PlayerRun.NewDataDir,
 * fill it through PlayerRun.Seed and ES2Writer, and pass that same folder to every Run, so state
 * carries from one run to the next.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start and the main menu's jobs, typed into the player.</summary>
    public class MainMenuTests
    {
        [Fact]
        public void PlayerStartsAtTheMainMenuAndItsQuitButtonEndsIt()
        {
            string output = PlayerRun.Run("show\nclick QuitGameButton\nshow\n");
            Assert.Contains("NewGameButtonText: New Game", output);
            Assert.Contains("OptionsButtonText: Options", output);
            // The output ends with the echoed quit click, so the last show never printed anything,
            // which means the click ended the run; carriage returns are stripped so the check
            // holds on either line ending.
            Assert.EndsWith("> click QuitGameButton\n", output.Replace("\r", ""));
        }

        [Fact]
        public void RandomizeFillsTheThreeNames()
        {
            string output = PlayerRun.Run("click NewGameButton\nwait 0.5\nclick RandomizeButton\nshow\n");
            // The god name is two words joined by " the ", and the religion text must contain that
            // same name, escaped so it is matched literally.
            Match god = Regex.Match(output, @"godNameText: (\S+ the \S+)");
            Assert.True(god.Success, output);
            Assert.Matches(@"religionNameText: .*" + Regex.Escape(god.Groups[1].Value), output);
            Assert.Matches(@"townNameText: \S", output);
        }

        [Fact]
        public void StartNeedsEveryNameThenLoadsTheGameWithTheDifficulty()
        {
            string output = PlayerRun.Run(
                "click NewGameButton\nwait 0.5\ntype godNameInputField Zed\nclick StartButton\nshow\n" +
                "click newReturnArrowButton\nwait 0.5\nshow\n" +
                "click NewGameButton\nwait 0.5\nclick RandomizeButton\nchoose DifficultyDropdown 3\nwait 0.1\n" +
                "inspect PersistentDataManager(Clone)\nclick StartButton\nwait 1\nshow\n");
            // Part 0 covers the first attempt, with only the god name typed, where the error must
            // show; part 1 covers the second attempt with every name filled, where it must not.
            string[] parts = output.Split("> click newReturnArrowButton");
            Assert.Contains("InvalidEntryText: Please give a name in every field", parts[0]);
            Assert.DoesNotContain("InvalidEntryText", parts[1]);
            // Option index 3 of the difficulty dropdown is checked to land as Very Hard in the
            // persistent data.
            Assert.Contains("PersistentDataScript.gameDifficulty = Very Hard", output);
            Assert.Contains("showDateAndTime: Morning", output);
        }

        [Fact]
        public void SlotOfAnotherVersionWarnsOnHoverAndDeleteRemovesIt()
        {
            string data = PlayerRun.NewDataDir();
            PlayerRun.Seed(data, () =>
            {
                using ES2Writer w = ES2Writer.Create("0/Game Data Manager");
                // Values are written in the order god, religion, region, city, difficulty and
                // version, and the slot label is built from the first five.
                foreach (string value in new[] { "Zed", "Zedism", "The Dale", "Zedton", "Hard", "0.9" }) w.Write(value);
                w.Save();
            });
            string output = PlayerRun.Run(
                "click LoadGameButton\nwait 0.5\nshow\nenter loadSlotButton(Clone)\nshow\nexit loadSlotButton(Clone)\nshow\n" +
                "click DeleteButton\nwait 0.1\nshow\n", data);
            // Piece 0 is everything before the first show, so pieces 1 to 4 are the four shows:
            // before hover, while hovering, after leaving, after delete.
            string[] shows = output.Split("> show");
            // The verbatim backslash-n is what the output holds, where the label's newline is
            // printed escaped.
            const string label = "SlotText: Zed and Zedism\\nRegion: The Dale | City: Zedton | Hard";
            Assert.Contains(label, shows[1]);
            Assert.Contains("SlotText: THIS SAVE'S VERSION IS DIFFERENT", shows[2]);
            Assert.Contains(label, shows[3]);
            Assert.DoesNotContain("SlotText", shows[4]);
            Assert.False(Directory.Exists(Path.Combine(data, "0")));
        }

        [Fact]
        public void SecondOfTwoSlotsIsReachedByItsNumberAndDeletedAlone()
        {
            string data = PlayerRun.NewDataDir();
            PlayerRun.Seed(data, () =>
            {
                foreach (string slot in new[] { "0", "1" })
                {
                    using ES2Writer w = ES2Writer.Create(slot + "/Game Data Manager");
                    foreach (string value in new[] { "Zed", "Zedism", "The Dale", "Town" + slot, "Hard", "1.0" }) w.Write(value);
                    w.Save();
                }
            });
            // The [2] suffix picks the second object of that name, here slot 1, so inspecting and
            // deleting both act on Town1 only.
            string output = PlayerRun.Run("click LoadGameButton\nwait 0.5\ninspect loadSlotButton(Clone)[2]\nclick DeleteButton[2]\nwait 0.1\nshow\n", data);
            Assert.Contains("LoadSlotScript.cityName = Town1\n", output);
            Assert.Contains("City: Town0", output.Split("> show")[1]);
            Assert.DoesNotContain("City: Town1", output.Split("> show")[1]);
            Assert.Equal(new[] { "0" }, Directory.GetDirectories(data).Select(Path.GetFileName));
        }

        [Fact]
        public void AppliedVolumeIsReadBackOnTheNextStart()
        {
            string data = PlayerRun.NewDataDir();
            // On a first start the slider shows the 0.7 that the game plays at: Apply, untouched, keeps it.
            PlayerRun.Run("click OptionsButton\nwait 0.5\nclick ApplyButton\n", data);
            // Each Run is a new start on the same folder, so this reads back what the earlier
            // Apply stored.
            Assert.Contains("OptionsMenuScript.mainGameVolume = 0.7\n", PlayerRun.Run("wait 0.1\ninspect OptionsMenuBack\n", data));
            PlayerRun.Run("click OptionsButton\nwait 0.5\nslide mainVolumeSlider 0.4\nclick ApplyButton\n", data);
            string output = PlayerRun.Run("wait 0.1\ninspect OptionsMenuBack\n", data);
            Assert.Contains("OptionsMenuScript.mainGameVolume = 0.4", output);
        }
    }
}
