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
        /// after another, the ghost building on the first free one (rows where the camera pans are
        /// left out). The spots go in a fixed shuffled order, or nearest the middle first. The
        /// right clicks clear anything a press selected.
        /// </summary>
        static string Place(string category, string item, bool nearestFirst = false)
        {
            List<(int x, int y)> spots = new List<(int x, int y)>();
            for (int x = 294; x <= 986; x += 50)
            {
                for (int y = 114; y <= 606; y += 50) spots.Add((x, y));
            }
            System.Random order = new System.Random(3);
            spots = nearestFirst ? spots.OrderBy(p => (p.x - 640) * (p.x - 640) + (p.y - 360) * (p.y - 360)).ToList() : spots.OrderBy(p => order.Next()).ToList();
            StringBuilder s = new StringBuilder($"press 1\nclick {category}\nclick {item}\n");
            foreach ((int x, int y) in spots.Take(120)) s.Append($"mouse {x} {y}\npress 0\n");
            return s.Append("press 1\n").ToString();
        }

        /// <summary>
        /// Runs the script. A random map may have no free spot left for a building that the script
        /// places (fewer build sounds before its first `list Building`): then it runs on another map,
        /// up to three in all.
        /// </summary>
        static string Run(string script, int placed)
        {
            string output = PlayerRun.Run(script);
            for (int i = 0; i < 2 && Count(output.Substring(0, output.IndexOf("\n> list Building", StringComparison.Ordinal)), "[sound] buildingPoof") < placed; i++)
            {
                output = PlayerRun.Run(script);
            }
            return output;
        }

        /// <summary>
        /// A god power's button; the mouse goes mid-map first, since a target that appears past the
        /// map edge (where the last press left the mouse) stays blocked until it leaves a collider.
        /// </summary>
        static string Power(string button) => $"mouse 640 360\nclick {button}\n";

        /// <summary>The output of each command that starts with the given text, up to the next command.</summary>
        static IEnumerable<string> Sections(string output, string command) =>
            output.Replace("\r", "").Split("\n> ").Where(p => p.StartsWith(command));

        static string Section(string output, string command, int occurrence = 0) => Sections(output, command).ElementAt(occurrence);

        /// <summary>Everything printed after the first command that starts with the given text.</summary>
        static string After(string output, string command) => output.Substring(output.IndexOf("\n> " + command, StringComparison.Ordinal));

        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        static float Number(string text, string name) =>
            float.Parse(Regex.Match(text, Regex.Escape(name) + @" ?[:=] (-?[\d,.E-]+)").Groups[1].Value.Replace(",", ""), CultureInfo.InvariantCulture);

        /// <summary>The position printed after the text (an inspected transform, or a listed object): x, y, z.</summary>
        static float[] Position(string text, string before)
        {
            Match m = Regex.Match(text, Regex.Escape(before) + @"\((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
            Assert.True(m.Success, before + " not in: " + text);
            return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>Distance on the ground (x and z).</summary>
        static float Apart(float[] a, float[] b) => MathF.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[2] - b[2]) * (a[2] - b[2]));

        /// <summary>The objects of a `list` section as "name (x, z)", height left out (a demolished building sinks).</summary>
        static HashSet<string> Listed(string list) =>
            Regex.Matches(list, @"(?m)^(\w+) \((-?[\d.]+), -?[\d.]+, (-?[\d.]+)\)").Select(m => $"{m.Groups[1]} ({m.Groups[2]}, {m.Groups[3]})").ToHashSet();

        [Fact]
        public void TheRandomDisasterTimerTakesItsIntervalFromTheDifficultyAndCountsSeconds()
        {
            string output = PlayerRun.Run("click NewGameButton\nwait 0.5\nchoose DifficultyDropdown 3\nclick RandomizeButton\nclick StartButton\n" +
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
            string output = PlayerRun.Run(NewGame + PlacePlaza() +
                "show\ninspect warningIcon\n" +
                // Swarms with no farm to fly to die at once: no warning.
                "key F9\nwait 0.5\nshow\ninspect EventManager\ninspect locustSwarm(Clone)\n" +
                "list Building\nkey F8\nwait 0.5\nshow\ninspect warningIcon\ninspect fire(Clone)\n" +
                // Two rains (800 willpower each) aimed at the fire.
                Power("RainButton") + "point fire(Clone)\npress 0\n" + Power("RainButton") + "point fire(Clone)\npress 0\n" +
                "show\nlist IgnoreOutsideCollisions\nwait 5\ninspect fire(Clone)\n" +
                "wait 15.5\ninspect EventManager\nshow\ninspect warningIcon\ninspect rain(Clone)\nwait 3\ninspect rain(Clone)\n");

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("showEvents", Section(output, "show"));
            Assert.Contains("? no active object named warningIcon", Section(output, "inspect warningIcon"));
            Assert.DoesNotContain("showEvents", Section(output, "show", 1));
            Assert.Contains("AllLocusts = []", Section(output, "inspect EventManager"));
            Assert.Contains("? no active object named locustSwarm(Clone)", Section(output, "inspect locustSwarm(Clone)"));

            // The fire burns one of the buildings, on top of it; the warning shows, with its icon and one sound.
            string fire = Section(output, "inspect fire(Clone)");
            string target = Regex.Match(fire, @"burnTarget = (\w+)").Groups[1].Value;
            float[] at = Position(fire, "Transform.position = ");
            Assert.True(Apart(at, Position(Section(output, "list Building"), "\n" + target + " ")) < 16, fire);
            Assert.True(at[1] > 2, fire);
            Assert.Equal(1, Count(output, "[sound] warningNotification"));
            Assert.Equal(1, Count(After(output, "key F8"), "[sound] warningNotification"));
            Assert.Contains("showEvents: There's a fire on the map!", Section(output, "show", 2));
            Assert.DoesNotContain("no active object", Section(output, "inspect warningIcon", 1));

            // Both rains were bought and fall where aimed; together they take 4 fire hp every 0.3 s.
            Assert.Equal(Number(Section(output, "show", 2), "showInfluenceNumber") - 1600, Number(Section(output, "show", 3), "showInfluenceNumber"), 3f);
            string rains = Section(output, "list IgnoreOutsideCollisions");
            Assert.Equal(2, Count(rains, "\nrain(Clone) ("));
            Assert.True(Apart(at, Position(rains, "\nrain(Clone) ")) < 0.1f, rains);
            Assert.InRange(Number(Section(output, "inspect fire(Clone)", 1), "fireHp"), 1, 50);

            // Out, and the warning with it; after its 20 s the rain fades and removes itself.
            Assert.Contains("AllFires = []", Section(output, "inspect EventManager", 1));
            Assert.DoesNotContain("showEvents", Section(output, "show", 4));
            Assert.Contains("? no active object named warningIcon", Section(output, "inspect warningIcon", 2));
            Assert.Contains("rainPowerCode.rainDurationTimer = 20", Section(output, "inspect rain(Clone)"));
            Assert.Contains("? no active object named rain(Clone)", Section(output, "inspect rain(Clone)", 1));
        }

        /// <summary>
        /// A farm (it burns) and a market (it never burns, so its fires last), then fires on random
        /// buildings, two more every 5 s; then 9 s more, so that a building that burnt down while
        /// they were set has sunk (8 s) and is gone at the last list.
        /// </summary>
        static readonly string Fires = NewGame + PlacePlaza() + Place("ResourcesButton", "FarmButton") +
            Place("CommerceButton", "MarketButton") + "list Building\n" + string.Concat(Enumerable.Repeat("key F8\nwait 0.3\n", 12)) +
            string.Concat(Enumerable.Repeat("wait 5\ninspect EventManager\nlist Building\nkey F8\nkey F8\n", 9)) + "wait 9\nlist Building\n";

        /// <summary>Whether a building burnt down while the fires were set, before the last 9 s.</summary>
        static bool BurntDown(string output)
        {
            string fires = After(output, "key F8");
            return fires.Substring(0, fires.LastIndexOf("\n> wait 9", StringComparison.Ordinal)).Contains("[sound] demolish");
        }

        [Fact]
        public void FireBurnsItsBuildingDownAndSpreadsToBuildingsAround()
        {
            // A fire on the farm whose sphere also meets the market or the plaza next to it may burn
            // that one instead, which never burns out: where no building burns down, a second town is tried.
            string output = Run(Fires, 2);
            if (!BurntDown(output)) output = Run(Fires, 2);

            Assert.DoesNotContain("Exception", output);
            // Burnt to 0 hp, a building demolishes itself (nobody else demolishes here), sinks and is gone.
            Assert.Contains("[sound] demolish", After(output, "key F8"));
            List<string> lists = Sections(output, "list Building").ToList();
            Assert.NotEmpty(lists.SelectMany(Listed).Except(Listed(lists.Last())));

            // A spread fire is a copy of a live fire: "fire(Clone)(Clone)". Every 3 s a fire has a
            // 2 in 9 chance to pick one collider around it, which must be a building: about one
            // spread in 20 s here, so a second town is tried when the first shows none.
            if (!output.Contains("fire(Clone)(Clone)")) output = Run(Fires, 2);
            Assert.Contains("fire(Clone)(Clone)", output);
        }

        [Fact]
        public void SwarmsFlyToTheFarmAndEatItsCrop_WithAFireToo_TheWarningSaysMultipleDisasters()
        {
            // The swarms start up to 300 units out and fly 35 units a second, so they arrive within
            // the 30 s.
            string output = Run(NewGame + PlacePlaza() + Place("ResourcesButton", "FarmButton") +
                "list Building\ninspect farm1\n" + string.Concat(Enumerable.Repeat("key F9\n", 40)) +
                "wait 0.5\nshow\ninspect locustSwarm(Clone)\nwait 5\ninspect locustSwarm(Clone)\nwait 25\ninspect farm1\n" +
                "key F8\nwait 0.5\nshow\n", 1);

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(0, Number(Section(output, "inspect farm1"), "percentGrown"));
            Assert.Equal(1, Count(After(output, "key F9"), "[sound] warningNotification"));
            Assert.Contains("showEvents: Swarms of Locusts are nearing your farms!", Section(output, "show"));
            // A swarm makes for the farm.
            float[] farm = Position(Section(output, "list Building"), "\nfarm1 ");
            string swarm = Section(output, "inspect locustSwarm(Clone)");
            Assert.Contains("farmTarget = farm1", swarm);
            float from = Apart(farm, Position(swarm, "Transform.position = "));
            float later = Apart(farm, Position(Section(output, "inspect locustSwarm(Clone)", 1), "Transform.position = "));
            Assert.True(later < 6 || later < from - 15, swarm);
            // No farmer grows this crop: only a bite takes it below 0.
            Assert.True(Number(Section(output, "inspect farm1", 1), "percentGrown") < 0);
            Assert.Contains("showEvents: There are multiple disasters on the map!", Section(output, "show", 1));
        }

        [Fact]
        public void MeteorCosts2000AndFallsWhereItsTargetFollowsTheMouse_ItsBlastDamagesTheBuilding_WithLessNeitherPowerActs()
        {
            string output = Run(NewGame + PlacePlaza() + Place("ResourcesButton", "FarmButton") + "list Building\n" +
                "mouse 640 360\nshow\nclick MeteorButton\nshow\nmouse 985 150\nwait 0.1\nmouse 1220 150\nwait 0.1\npress 0\ninspect meteor(Clone)\nmouse 400 300\ninspect meteorTarget(Clone)\n" +
                "point farm1\ninspect meteorTarget(Clone)\npress 0\ninspect meteorTarget(Clone)\ninspect meteor(Clone)\n" +
                "wait 8\ninspect meteorExplosion(Clone)\ninspect farm1\n" +
                "mouse 640 360\nshow\nclick MeteorButton\nclick RainButton\nshow\ninspect meteorTarget(Clone)\ninspect rainTarget(Clone)\n", 1);

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(Number(Section(output, "show"), "showInfluenceNumber") - 2000, Number(Section(output, "show", 1), "showInfluenceNumber"), 3f);
            // From just inside the map edge to past it (129 units out): there a release drops nothing.
            Assert.Contains("? no active object named meteor(Clone)", Section(output, "inspect meteor(Clone)"));
            // The target follows the mouse over the ground (a pixel is 2/9 of a unit at this zoom).
            string target = Section(output, "inspect meteorTarget(Clone)");
            Assert.Contains("meteorTargetIndicator.meteorToSpawn = meteor", target);
            float[] aim = Position(target, "Transform.position = ");
            Assert.Equal(-240 * 2 / 9f, aim[0], 0.1f);
            Assert.Equal(-60 * 2 / 9f, aim[2], 0.1f);
            float[] farm = Position(Section(output, "list Building"), "\nfarm1 ");
            Assert.True(Apart(farm, Position(Section(output, "inspect meteorTarget(Clone)", 1), "Transform.position = ")) < 0.1f);
            // The release drops the meteor from high above the target, which is gone.
            Assert.Contains("? no active object named meteorTarget(Clone)", Section(output, "inspect meteorTarget(Clone)", 2));
            string meteor = Section(output, "inspect meteor(Clone)", 1);
            Assert.Contains("meteorScript.meteorExplosion = meteorExplosion", meteor);
            float[] drop = Position(meteor, "Transform.position = ");
            Assert.True(Apart(farm, drop) < 0.1f && drop[1] > 150, meteor);
            // It fell on the farm: 50 of its 100 hp.
            Assert.Contains("meteorExplosion.blastRadius = 15", Section(output, "inspect meteorExplosion(Clone)"));
            Assert.Equal(50, Number(Section(output, "inspect farm1"), "FarmCode.hp"));

            // Below 2000 (and 800) willpower: nothing spent, no target.
            float left = Number(Section(output, "show", 2), "showInfluenceNumber");
            Assert.True(left < 800);
            Assert.Equal(left, Number(Section(output, "show", 3), "showInfluenceNumber"), 3f);
            Assert.Contains("? no active object named meteorTarget(Clone)", Section(output, "inspect meteorTarget(Clone)", 3));
            Assert.Contains("? no active object named rainTarget(Clone)", Section(output, "inspect rainTarget(Clone)"));
        }

        /// <summary>
        /// The house is built first, before the town can build any (the start ring, which follows the
        /// mouse too, may land the plaza on it), so its settlers make it their home and stay around
        /// it: when the meteor lands, about 6.4 s after the release, the first of them is still near
        /// where it was aimed. A meteor that touches two colliders in the same step (the ground and
        /// the settler) explodes twice, and the settler then dies: it is looked at before its death
        /// clip ends.
        /// </summary>
        [Fact]
        public void MeteorBlastHurtsTheSettlerItFallsOn()
        {
            string script = NewGame + Place("HousingButton", "HouseButton", nearestFirst: true) + PlacePlaza() + "list Building\n" +
                "wait 3\ninspect settler1\n" + Power("MeteorButton") + "point settler1\npress 0\nwait 7\ninspect settler1\n";
            string output = Run(script, 1);
            // A settler that wanders past the blast's 15 units before the meteor lands is not hurt: then again on a new map.
            for (int i = 0; i < 2 && Apart(Position(Section(output, "inspect settler1"), "Transform.position = "),
                Position(Section(output, "inspect settler1", 1), "Transform.position = ")) > 14; i++) output = Run(script, 1);

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(100, Number(Section(output, "inspect settler1"), "SettlerCore.hp"));
            Assert.InRange(Number(Section(output, "inspect settler1", 1), "SettlerCore.hp"), -100, 50);
        }

        [Fact]
        public void RainCosts800AndGrowsTheFarmBeneathIt_TheMeteorThenCostsMoreThanIsLeft()
        {
            string output = Run(NewGame + PlacePlaza() + Place("ResourcesButton", "FarmButton") + "list Building\n" +
                "inspect farm1\nmouse 640 360\nshow\nclick RainButton\nshow\ninspect rainTarget(Clone)\n" +
                "point farm1\npress 0\ninspect rainTarget(Clone)\nlist IgnoreOutsideCollisions\nwait 3\ninspect farm1\n" +
                "mouse 640 360\nshow\nclick MeteorButton\nshow\ninspect meteorTarget(Clone)\n", 1);

            Assert.DoesNotContain("Exception", output);
            float willpower = Number(Section(output, "show"), "showInfluenceNumber");
            Assert.Equal(willpower - 800, Number(Section(output, "show", 1), "showInfluenceNumber"), 3f);
            Assert.Contains("rainTargetIndicator.rainToSpawn = rain", Section(output, "inspect rainTarget(Clone)"));
            // The rain falls over the farm, where it was aimed.
            Assert.Contains("? no active object named rainTarget(Clone)", Section(output, "inspect rainTarget(Clone)", 1));
            float[] farm = Position(Section(output, "list Building"), "\nfarm1 ");
            Assert.True(Apart(farm, Position(Section(output, "list IgnoreOutsideCollisions"), "\nrain(Clone) ")) < 0.1f);
            // No farmer works it: the crop grows only under the rain, 0.7 every 0.3 s.
            Assert.Equal(0, Number(Section(output, "inspect farm1"), "percentGrown"));
            Assert.InRange(Number(Section(output, "inspect farm1", 1), "percentGrown"), 4, 10);

            // About 1200 left: the meteor takes nothing and shows no target.
            Assert.Equal(Number(Section(output, "show", 2), "showInfluenceNumber"), Number(Section(output, "show", 3), "showInfluenceNumber"), 3f);
            Assert.Contains("? no active object named meteorTarget(Clone)", Section(output, "inspect meteorTarget(Clone)"));
        }
    }
}
