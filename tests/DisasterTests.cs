using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Disasters and god powers typed into the player: the fire (F8) and its warning, burning and
    /// spreading; the locust swarms (F9); the meteor and the rain, each bought with willpower.
    /// </summary>
    public class DisasterTests
    {
        /// <summary>A new game, zoomed out to orthographic size 80 so that the screen holds the whole map.</summary>
        const string NewGame = "click NewGameButton\nwait 0.5\nclick RandomizeButton\nclick StartButton\nwait 0.5\nscroll -0.5\n";

        /// <summary>
        /// Moves the start ring along two lines in small steps, releasing the button at each: the map
        /// is random and mostly forest, and the ring places the plaza at the first step it may.
        /// </summary>
        static string PlacePlaza()
        {
            StringBuilder s = new StringBuilder();
            foreach (int y in new[] { 360, 300 })
            {
                for (int x = 640; x < 990; x += 12) s.Append($"mouse {x} {y}\npress 0\n");
            }
            return s.ToString();
        }

        /// <summary>
        /// Opens the category, picks the item and presses on one spot of a grid over the whole map
        /// after another (in a fixed shuffled order; rows where the camera pans are left out): the
        /// ghost builds on the first free one. The right clicks clear anything a press selected.
        /// </summary>
        static string Place(string category, string item)
        {
            List<(int x, int y)> spots = new List<(int x, int y)>();
            for (int x = 294; x <= 986; x += 50)
            {
                for (int y = 114; y <= 606; y += 50) spots.Add((x, y));
            }
            System.Random order = new System.Random(3);
            StringBuilder s = new StringBuilder($"press 1\nclick {category}\nclick {item}\n");
            foreach ((int x, int y) in spots.OrderBy(p => order.Next()).Take(120)) s.Append($"mouse {x} {y}\npress 0\n");
            return s.Append("press 1\n").ToString();
        }

        /// <summary>
        /// A god power's button; the mouse goes mid-map first, since a target that appears past the
        /// map edge (where the last press left the mouse) stays blocked until it leaves a collider.
        /// </summary>
        static string Power(string button) => $"mouse 640 360\nclick {button}\n";

        /// <summary>The output of the n-th command that starts with the given text, up to the next command.</summary>
        static string Section(string output, string command, int occurrence = 0)
        {
            string[] parts = output.Replace("\r", "").Split("\n> ");
            return parts.Where(p => p.StartsWith(command)).ElementAt(occurrence);
        }

        /// <summary>Everything printed after the first command that starts with the given text.</summary>
        static string After(string output, string command) => output.Substring(output.IndexOf("\n> " + command, StringComparison.Ordinal));

        static string Dump(string script, [System.Runtime.CompilerServices.CallerMemberName] string name = "") { string o = PlayerRun.Run(script); System.IO.File.WriteAllText("/tmp/v10/dump_" + name + "_" + DateTime.Now.Ticks + ".txt", script + "\n=====\n" + o); return o; } // DEBUG

        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        static float Number(string text, string name) =>
            float.Parse(Regex.Match(text, Regex.Escape(name) + @" ?[:=] (-?[\d,.E-]+)").Groups[1].Value.Replace(",", ""), CultureInfo.InvariantCulture);

        /// <summary>The objects of a `list` section as "name (x, z)", height left out (a demolished building sinks).</summary>
        static HashSet<string> Listed(string list) =>
            Regex.Matches(list, @"(?m)^(\w+) \((-?[\d.]+), -?[\d.]+, (-?[\d.]+)\)").Select(m => $"{m.Groups[1]} ({m.Groups[2]}, {m.Groups[3]})").ToHashSet();

        [Fact]
        public void TheRandomDisasterTimerTakesItsIntervalFromTheDifficultyAndCountsSeconds()
        {
            string output = Dump("click NewGameButton\nwait 0.5\nchoose DifficultyDropdown 3\nclick RandomizeButton\nclick StartButton\n" +
                "wait 1.5\ninspect Core Controller\nwait 2\ninspect Core Controller\n");

            Assert.DoesNotContain("Exception", output);
            string first = Section(output, "inspect Core Controller");
            Assert.Contains("EventGenerator.currentDifficulty = Very Hard", first);
            Assert.Contains("EventGenerator.minSecondsToWait = 120", first);
            Assert.Contains("EventGenerator.maxSecondsToWait = 420", first);
            Assert.InRange(Number(first, "EventGenerator.secondsToWait"), 120, 419);
            Assert.Contains("EventGenerator.AllEvents = [Fire, Locust Swarm]", first);
            Assert.Equal(Number(first, "EventGenerator.currentTime") + 2, Number(Section(output, "inspect Core Controller", 1), "EventGenerator.currentTime"));
        }

        [Fact]
        public void FireLandsOnABuildingWithWarningTextIconAndSound_RainPutsItOutTheWarningClearsAndTheRainFades()
        {
            string output = Dump(NewGame + PlacePlaza() +
                "show\ninspect warningIcon\n" +
                // Swarms with no farm to fly to die at once: no warning.
                "key F9\nwait 0.5\nshow\ninspect EventManager\ninspect locustSwarm(Clone)\n" +
                "list Building\nkey F8\nwait 0.5\nshow\ninspect warningIcon\ninspect fire(Clone)\n" +
                // Two rains (800 willpower each) on the fire.
                Power("RainButton") + "point fire(Clone)\npress 0\n" + Power("RainButton") + "point fire(Clone)\npress 0\n" +
                "show\nlist IgnoreOutsideCollisions\nwait 5\ninspect fire(Clone)\n" +
                "wait 15.5\ninspect EventManager\nshow\ninspect warningIcon\ninspect rain(Clone)\nwait 3\ninspect rain(Clone)\n");

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("showEvents", Section(output, "show"));
            Assert.Contains("? no active object named warningIcon", Section(output, "inspect warningIcon"));
            Assert.DoesNotContain("showEvents", Section(output, "show", 1));
            Assert.Contains("AllLocusts = []", Section(output, "inspect EventManager"));
            Assert.Contains("? no active object named locustSwarm(Clone)", Section(output, "inspect locustSwarm(Clone)"));

            // The fire burns one of the buildings; the warning shows, with its icon and one sound.
            string target = Regex.Match(Section(output, "inspect fire(Clone)"), @"burnTarget = (\w+)").Groups[1].Value;
            Assert.Contains("\n" + target + " (", Section(output, "list Building"));
            Assert.Equal(1, Count(output, "[sound] warningNotification"));
            Assert.Equal(1, Count(After(output, "key F8"), "[sound] warningNotification"));
            Assert.Contains("showEvents: There's a fire on the map!", Section(output, "show", 2));
            Assert.DoesNotContain("no active object", Section(output, "inspect warningIcon", 1));

            // Both rains were bought and fall; together they take 4 fire hp every 0.3 s.
            Assert.Equal(Number(Section(output, "show", 2), "showInfluenceNumber") - 1600, Number(Section(output, "show", 3), "showInfluenceNumber"), 3f);
            Assert.Equal(2, Count(Section(output, "list IgnoreOutsideCollisions"), "\nrain(Clone) ("));
            Assert.InRange(Number(Section(output, "inspect fire(Clone)", 1), "fireHp"), 1, 50);

            // Out, and the warning with it; after its 20 s the rain fades and removes itself.
            Assert.Contains("AllFires = []", Section(output, "inspect EventManager", 1));
            Assert.DoesNotContain("showEvents", Section(output, "show", 4));
            Assert.Contains("? no active object named warningIcon", Section(output, "inspect warningIcon", 2));
            Assert.Contains("rainPowerCode.rainDurationTimer = 20", Section(output, "inspect rain(Clone)"));
            Assert.Contains("? no active object named rain(Clone)", Section(output, "inspect rain(Clone)", 1));
        }

        /// <summary>
        /// A farm (burns) and a market (never burns, so its fires last), then fires on random
        /// buildings, more every 5 s.
        /// </summary>
        static readonly string Fires = NewGame + PlacePlaza() + Place("ResourcesButton", "FarmButton") +
            Place("CommerceButton", "MarketButton") + "list Building\n" + string.Concat(Enumerable.Repeat("key F8\nwait 0.3\n", 12)) +
            string.Concat(Enumerable.Repeat("wait 5\ninspect EventManager\nkey F8\nkey F8\n", 9)) + "list Building\n";

        [Fact]
        public void FireBurnsItsBuildingDownAndSpreadsToBuildingsAround()
        {
            string output = Dump(Fires);

            Assert.DoesNotContain("Exception", output);
            // Burnt to 0 hp, a building demolishes itself (nobody else demolishes here) and is gone.
            Assert.Contains("[sound] demolish", After(output, "key F8"));
            HashSet<string> before = Listed(Section(output, "list Building"));
            Assert.NotEmpty(before.Except(Listed(Section(output, "list Building", 1))));

            // A spread fire is a copy of a live fire: "fire(Clone)(Clone)". Every 3 s a fire has a
            // 2 in 9 chance to pick one collider around it, which must be a building: about one
            // spread in 20 s here, so a second town is tried when the first shows none.
            if (!output.Contains("fire(Clone)(Clone)")) output = Dump(Fires);
            Assert.Contains("fire(Clone)(Clone)", output);
        }

        [Fact]
        public void SwarmsFlyToTheFarmAndEatItsCrop_WithAFireToo_TheWarningSaysMultipleDisasters()
        {
            // The swarms start up to 300 units out and fly about 4.4 units a second: of 40 starts,
            // one is near enough to arrive within the 30 s.
            string output = Dump(NewGame + PlacePlaza() + Place("ResourcesButton", "FarmButton") +
                "list Building\ninspect farm1\n" + string.Concat(Enumerable.Repeat("key F9\n", 40)) +
                "wait 0.5\nshow\ninspect locustSwarm(Clone)\nwait 30\ninspect farm1\n" +
                "key F8\nwait 0.5\nshow\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("\nfarm1 (", Section(output, "list Building"));
            Assert.Equal(0, Number(Section(output, "inspect farm1"), "percentGrown"));
            Assert.Equal(1, Count(After(output, "key F9"), "[sound] warningNotification"));
            Assert.Contains("showEvents: Swarms of Locusts are nearing your farms!", Section(output, "show"));
            Assert.Contains("farmTarget = farm1", Section(output, "inspect locustSwarm(Clone)"));
            // No farmer grows this crop: only a bite takes it below 0.
            Assert.True(Number(Section(output, "inspect farm1", 1), "percentGrown") < 0);
            Assert.Contains("showEvents: There are multiple disasters on the map!", Section(output, "show", 1));
        }

        [Fact]
        public void MeteorCosts2000AndFallsWhereTheMouseAims_ItsBlastDamagesTheBuilding_LeftWithLessNeitherPowerDoesAnything()
        {
            string output = Dump(NewGame + PlacePlaza() + Place("ResourcesButton", "FarmButton") +
                "mouse 640 360\nshow\nclick MeteorButton\nshow\ninspect meteorTarget(Clone)\n" +
                "mouse 300 300\npoint farm1\npress 0\ninspect meteorTarget(Clone)\ninspect meteor(Clone)\n" +
                "wait 8\ninspect meteorExplosion(Clone)\ninspect farm1\n" +
                "mouse 640 360\nshow\nclick MeteorButton\nclick RainButton\nshow\ninspect meteorTarget(Clone)\ninspect rainTarget(Clone)\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(Number(Section(output, "show"), "showInfluenceNumber") - 2000, Number(Section(output, "show", 1), "showInfluenceNumber"), 3f);
            Assert.Contains("meteorTargetIndicator.meteorToSpawn = meteor", Section(output, "inspect meteorTarget(Clone)"));
            // The release drops the meteor from the target, which is gone.
            Assert.Contains("? no active object named meteorTarget(Clone)", Section(output, "inspect meteorTarget(Clone)", 1));
            Assert.Contains("meteorScript.meteorExplosion = meteorExplosion", Section(output, "inspect meteor(Clone)"));
            // It fell on the farm: 50 of its 100 hp.
            Assert.Contains("meteorExplosion.blastRadius = 15", Section(output, "inspect meteorExplosion(Clone)"));
            Assert.Equal(50, Number(Section(output, "inspect farm1"), "FarmCode.hp"));

            // Below 2000 (and 800) willpower: nothing spent, no target.
            float left = Number(Section(output, "show", 2), "showInfluenceNumber");
            Assert.True(left < 800);
            Assert.Equal(left, Number(Section(output, "show", 3), "showInfluenceNumber"), 3f);
            Assert.Contains("? no active object named meteorTarget(Clone)", Section(output, "inspect meteorTarget(Clone)", 2));
            Assert.Contains("? no active object named rainTarget(Clone)", Section(output, "inspect rainTarget(Clone)"));
        }

        [Fact]
        public void MeteorBlastHurtsTheSettlerItFallsOn()
        {
            string output = Dump(NewGame + PlacePlaza() + Place("HousingButton", "HouseButton") +
                "wait 6\ninspect settler1\n" + Power("MeteorButton") + "point settler1\npress 0\nwait 8\ninspect settler1\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(100, Number(Section(output, "inspect settler1"), "SettlerCore.hp"));
            Assert.Equal(50, Number(Section(output, "inspect settler1", 1), "SettlerCore.hp"));
        }

        [Fact]
        public void RainCosts800AndGrowsTheFarmBeneathIt_TheMeteorThenCostsMoreThanIsLeft()
        {
            string output = Dump(NewGame + PlacePlaza() + Place("ResourcesButton", "FarmButton") +
                "inspect farm1\nmouse 640 360\nshow\nclick RainButton\nshow\ninspect rainTarget(Clone)\n" +
                "point farm1\npress 0\ninspect rainTarget(Clone)\nwait 3\ninspect farm1\n" +
                "mouse 640 360\nshow\nclick MeteorButton\nshow\ninspect meteorTarget(Clone)\n");

            Assert.DoesNotContain("Exception", output);
            float willpower = Number(Section(output, "show"), "showInfluenceNumber");
            Assert.Equal(willpower - 800, Number(Section(output, "show", 1), "showInfluenceNumber"), 3f);
            Assert.Contains("rainTargetIndicator.rainToSpawn = rain", Section(output, "inspect rainTarget(Clone)"));
            Assert.Contains("? no active object named rainTarget(Clone)", Section(output, "inspect rainTarget(Clone)", 1));
            // No farmer works it: the crop grows only under the rain, 0.7 every 0.3 s.
            Assert.Equal(0, Number(Section(output, "inspect farm1"), "percentGrown"));
            Assert.InRange(Number(Section(output, "inspect farm1", 1), "percentGrown"), 4, 10);

            // About 1200 left: the meteor takes nothing and shows no target.
            Assert.Equal(Number(Section(output, "show", 2), "showInfluenceNumber"), Number(Section(output, "show", 3), "showInfluenceNumber"), 3f);
            Assert.Contains("? no active object named meteorTarget(Clone)", Section(output, "inspect meteorTarget(Clone)"));
        }
    }
}
