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
    /// Buildings and their jobs typed into the player: the build menu and its ghosts, placement and
    /// costs, selection, E/Q jobs at every workplace, production, demolish, the follower highlight,
    /// the farm's crop and the well's firefighters.
    /// </summary>
    public class BuildingTests
    {
        /// <summary>A new game, zoomed out to orthographic size 80 so that the screen holds the whole map.</summary>
        const string NewGame = "click NewGameButton\nwait 0.5\nclick RandomizeButton\nclick StartButton\nwait 2\nscroll -0.5\n";

        /// <summary>
        /// Screen spots on a square grid around the centre (at size 80 a pixel is 2/9 unit, so a
        /// half width of 346 pixels spans the ±77 units inside the build limit), in a fixed shuffled
        /// order, then the same again on a grid shifted by half a step; rows near the screen's bottom
        /// and top edges are left out, since there the camera pans. A test that builds several
        /// things starts each one at another place in the order.
        /// </summary>
        static List<(int x, int y)> Spots(int half = 346, int step = 50)
        {
            System.Random random = new System.Random(7);
            List<(int x, int y)> spots = new List<(int x, int y)>();
            foreach (int shift in new[] { 0, step / 2 })
            {
                List<(int x, int y)> grid = new List<(int x, int y)>();
                for (int x = 640 - half + shift; x <= 640 + half; x += step)
                {
                    for (int y = 360 - half + shift; y <= 360 + half; y += step)
                    {
                        if (y > 112 && y < 698) grid.Add((x, y));
                    }
                }
                spots.AddRange(grid.OrderBy(s => random.Next()));
            }
            return spots;
        }

        /// <summary>
        /// Opens the category, picks the item and presses at one spot after another: the map is
        /// random and mostly forest, and the ghost builds at the first free spot. A later press
        /// may land on a settler, which the camera then follows: a press on bare ground past the
        /// map's edge stops that, and a right click clears anything that a press selected. The
        /// camera stays where the settler took it: W up to the pan limits (100, 100), then S for
        /// 5 s bring it back to the centre. The ghost appears past the edge, where the last
        /// press left the mouse: a second passes inside before any press, since its
        /// once-a-second edge check clears its red without looking at what it stands on.
        /// </summary>
        static string Place(string category, string item, int count, int from = 0, int half = 346, int step = 50)
        {
            StringBuilder s = new StringBuilder($"click {category}\nclick {item}\nmouse 640 360\nwait 1.1\n");
            List<(int x, int y)> spots = Spots(half, step);
            foreach ((int x, int y) in spots.Skip(from).Concat(spots.Take(from)).Take(count)) s.Append($"mouse {x} {y}\npress 0\n");
            return s.Append("mouse 1250 400\npress 0\npress 1\nhold W 10.1\nhold S 5\n").ToString();
        }

        /// <summary>
        /// A dirt road first: the start ring, which follows the mouse too, lands the plaza on the
        /// road's spot, so it never covers a building that a test clicks later.
        /// </summary>
        static readonly string RoadAndPlaza = Place("RoadsButton", "RoadStraightButton", 40);

        /// <summary>The output of the n-th command that starts with the given text, up to the next command.</summary>
        static string Section(string output, string command, int occurrence = 0)
        {
            string[] parts = output.Replace("\r", "").Split("\n> ");
            return parts.Where(p => p.StartsWith(command)).ElementAt(occurrence);
        }

        /// <summary>Everything printed before the n-th command that starts with the given text.</summary>
        static string Before(string output, string command, int occurrence = 0)
        {
            int at = -1;
            for (int i = 0; i <= occurrence; i++) at = output.IndexOf("\n> " + command, at + 1, StringComparison.Ordinal);
            return output.Substring(0, at);
        }

        /// <summary>What is printed from the first command that starts with one text to the next that starts with the other.</summary>
        static string Between(string output, string from, string to)
        {
            int start = output.IndexOf("\n> " + from, StringComparison.Ordinal);
            return output.Substring(start, output.IndexOf("\n> " + to, start + 1, StringComparison.Ordinal) - start);
        }

        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        /// <summary>Runs the script, and again on a new map (up to three in all) while that map leaves it unfit.</summary>
        static string Run(string script, Func<string, bool> unfit)
        {
            string output = PlayerRun.Run(script);
            for (int i = 0; i < 2 && unfit(output); i++) output = PlayerRun.Run(script);
            return output;
        }

        static float Number(string text, string name) =>
            float.Parse(Regex.Match(text, Regex.Escape(name) + @" ?[:=] (-?[\d,.E-]+)").Groups[1].Value.Replace(",", ""), CultureInfo.InvariantCulture);

        static int ListCount(string inspect, string field)
        {
            string list = Regex.Match(inspect, Regex.Escape(field) + @" = \[(.*)\]").Groups[1].Value;
            return list.Length == 0 ? 0 : list.Split(", ").Length;
        }

        /// <summary>Position (x, y, z) of the first listed object with that name.</summary>
        static float[] Position(string list, string name)
        {
            Match m = Regex.Match(list, "(?m)^" + Regex.Escape(name) + @" \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
            Assert.True(m.Success, name + " not in: " + list);
            return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        static float Distance(float[] a, float[] b) => MathF.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[2] - b[2]) * (a[2] - b[2]));

        [Fact]
        public void BuildMenuGhostPlacesWhereFreeForItsCostAndAClickSelectsTheBuilding()
        {
            string output = PlayerRun.Run(NewGame +
                // A category button opens and closes its menu; a right-button release closes it too.
                "click ResourcesButton\ninspect FarmButton\nclick ResourcesButton\ninspect FarmButton\n" +
                "click ResourcesButton\npress 1\ninspect FarmButton\n" +
                RoadAndPlaza + "list Road\nlist Building\nshow\n" +
                // The well's ghost turns with E and Q; past the map edge it builds nothing, then on the first free spot.
                "click ServicesButton\nclick WellButton\ninspect WellButton\ninspect smallWell1Ghost(Clone)\nshow\n" +
                "hold E 0.5\ninspect smallWell1Ghost(Clone)\nhold Q 0.2\ninspect smallWell1Ghost(Clone)\nmouse 1150 360\npress 0\nlist Building\n" +
                // Back inside, a second passes before any press: the ghost's once-a-second edge
                // check clears its red without looking at what it stands on.
                "mouse 640 360\nwait 1.1\n" +
                Place("ServicesButton", "WellButton", 100).Substring("click ServicesButton\nclick WellButton\n".Length) +
                "list Building\nshow\ninspect smallWell1\n" +
                // Selected: its panel; Q with no job open does nothing; a left click elsewhere clears
                // it, and so does a right click; E unselected does nothing.
                "point smallWell1\npress 0\nshow\nkey Q\nwait 0.2\nmouse 1250 400\npress 0\nshow\n" +
                "point smallWell1\npress 0\nshow\npress 1\nshow\nkey E\nwait 0.2\n" +
                // A house ghost over the well stays put; it then builds on a free spot.
                "click HousingButton\nclick HouseButton\npoint smallWell1\npress 0\nlist Building\n" +
                Place("HousingButton", "HouseButton", 60).Substring("click HousingButton\nclick HouseButton\n".Length) +
                "list Building\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("SpawnCollisionChecker.collisionChecker1 = farm1Ghost", Section(output, "inspect FarmButton"));
            Assert.Contains("? no active object named FarmButton", Section(output, "inspect FarmButton", 1));
            Assert.Contains("? no active object named FarmButton", Section(output, "inspect FarmButton", 2));
            Assert.Contains("\nroadStraight (", Section(output, "list Road"));

            // The ghost of the well, with its costs and the panel; the menu closed behind it.
            Assert.Contains("? no active object named WellButton", Section(output, "inspect WellButton"));
            string ghost = Section(output, "inspect smallWell1Ghost(Clone)");
            Assert.Contains("placeStartPlazaCode.buildingToPlace = smallWell1", ghost);
            Assert.Contains("placeStartPlazaCode.woodCost = 40", ghost);
            Assert.Matches("globalInfoMainText: .*Well", Section(output, "show", 1));
            Assert.DoesNotContain("smallWell1 (", Section(output, "list Building", 1));
            string[] turns = Enumerable.Range(0, 3).Select(i => Regex.Match(Section(output, "inspect smallWell1Ghost(Clone)", i), @"eulerAngles = \([^)]*\)").Value).ToArray();
            Assert.Equal(3, turns.Distinct().Count());

            // Built once, with its puff sound, for 40 wood and 60 stone.
            string start = Section(output, "show");
            string built = Section(output, "show", 2);
            Assert.Equal(1, Count(Section(output, "list Building", 2), "\nsmallWell1 ("));
            Assert.Equal(2, Count(Before(output, "point smallWell1"), "[sound] buildingPoof"));
            Assert.Equal(Number(start, "showWood") - 40, Number(built, "showWood"));
            Assert.Equal(Number(start, "showStone") - 60, Number(built, "showStone"));

            // The well keeps the ghost's last turn.
            Assert.Contains(turns[2], Section(output, "inspect smallWell1\n"));

            foreach (int i in new[] { 3, 5 })
            {
                string selected = Section(output, "show", i);
                Assert.Contains("globalInfoMainText: Small Well\n", selected);
                Assert.Contains("JOBS OPEN: 0 / 3", selected);
                Assert.Contains("TOTAL WORKERS: 0", selected);
                Assert.DoesNotContain("globalInfoMainText", Section(output, "show", i + 1));
            }
            Assert.DoesNotContain("[sound] jobs", output);

            Assert.Equal(3, Count(output, "[sound] buildingPoof"));
            Assert.Equal(2, Count(Before(output, "list Building", 3), "[sound] buildingPoof"));
            Assert.Matches(@"\nhome[123] \(", Section(output, "list Building", 4));
        }

        /// <summary>The house that a click after pointing at home3, home2 and home1 is for: the first listed of the last name found.</summary>
        static string Clicked(string list) => new[] { "home1", "home2", "home3" }.First(n => list.Contains("\n" + n + " ("));

        /// <summary>Whether another listed building stands within 6 units on both axes of the clicked house, and so may lie over it.</summary>
        static bool Overlapped(string list)
        {
            float[] house = Position(list, Clicked(list));
            return Regex.Matches(list, @"\n\w+ \((-?[\d.]+), -?[\d.]+, (-?[\d.]+)\)").Count(m =>
                Math.Abs(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) - house[0]) < 6 &&
                Math.Abs(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) - house[2]) < 6) > 1;
        }

        [Fact]
        public void DemolishedHouseSinksRefundsAThirdOnceAndLeavesTheEntityManager()
        {
            string script = NewGame + RoadAndPlaza + Place("HousingButton", "HouseButton", 60) +
                // At the start's zoom, where the clicks' ray 25 pixels below the cursor still meets the house.
                "list Building\nshow\nscroll 0.5\nclick DemolishButton\npoint home3\npoint home2\npoint home1\npress 0\n" +
                // Demolish again on the house that is already sinking.
                "click DemolishButton\npoint home3\npoint home2\npoint home1\npress 0\nmouse 640 360\nwait 0.5\nlist Building\nshow\n" +
                // Then the build menu gives a ghost again, and behind the pause menu a click on a house selects nothing.
                "wait 8\nlist Building\ninspect EntityManager\nscroll -0.5\n" + Place("HousingButton", "HouseButton", 60, 30) +
                "scroll 0.5\nkey Escape\npoint home3\npoint home2\npoint home1\npress 0\ninspect home1\ninspect home2\ninspect home3\n";
            // Two of the city's probes that test the same ground at once both build there, and the click
            // on a house that an earlier building overlaps reaches that one: such a town is tried again.
            string output = Run(script, o => Overlapped(Section(o, "list Building")));

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("Clicked onhome", output);
            Assert.Equal(1, Count(output.Substring(output.IndexOf("\n> inspect EntityManager", StringComparison.Ordinal)), "[sound] buildingPoof"));
            Assert.DoesNotContain("isSelected = True", output.Substring(output.IndexOf("\n> key Escape", StringComparison.Ordinal)));
            Assert.Equal(1, Count(output, "[sound] demolish"));
            Assert.Contains("[sound] demolish", Between(output, "click DemolishButton", "wait 0.5"));
            string before = Section(output, "list Building");
            string name = Clicked(before);
            float[] house = Position(before, name);
            string at = $@"\n{name} \({house[0]:F2}, (-?[\d.]+), {house[2]:F2}\)";
            // Sinking, and refunded once, though clicked twice: a third of the house's 50 wood and 20 stone.
            Assert.InRange(float.Parse(Regex.Match(Section(output, "list Building", 1), at).Groups[1].Value, CultureInfo.InvariantCulture), -2f, -0.3f);
            Assert.Equal(Number(Section(output, "show"), "showWood") + 50f / 3, Number(Section(output, "show", 1), "showWood"), 1);
            Assert.Equal(Number(Section(output, "show"), "showStone") + 20f / 3, Number(Section(output, "show", 1), "showStone"), 1);
            // Gone after its eight seconds of sinking, from the scene and from the save list.
            string after = Section(output, "list Building", 2);
            Assert.DoesNotMatch(at, after);
            string entities = Section(output, "inspect EntityManager");
            Assert.DoesNotContain("null", Regex.Match(entities, @"AllHouses = .*").Value);
            Assert.Equal(Regex.Matches(after, @"\nhome[123] \(").Count, ListCount(entities, "AllHouses"));
        }

        /// <summary>Each workplace, its Resources name (the shop may be either model) and the job it gives.</summary>
        static readonly (string category, string item, string[] names, string job, int spots)[] Workplaces =
        {
            ("ResourcesButton", "LumberyardButton", new[] { "lumberyard1" }, "Forester", 110),
            ("ResourcesButton", "MetalMineButton", new[] { "metalMine1" }, "Miner", 110),
            ("ResourcesButton", "StoneQuarryButton", new[] { "StoneQuarry" }, "Stonemason", 300),
            ("CommerceButton", "ShopButton", new[] { "shop2", "shop1" }, "Shopkeeper", 60),
            ("CommerceButton", "MarketButton", new[] { "market1" }, "Merchant", 300),
            ("ReligionButton", "TempleButton", new[] { "smallTemple1" }, "Priest", 110),
        };

        [Fact]
        public void EveryWorkplaceHiresTheFirstVillagerOnEAndLetsHimGoOnQ()
        {
            StringBuilder script = new StringBuilder(NewGame + RoadAndPlaza +
                Place("HousingButton", "HouseButton", 40, 14) + Place("HousingButton", "HouseButton", 40, 70));
            for (int i = 0; i < Workplaces.Length; i++) script.Append(Place(Workplaces[i].category, Workplaces[i].item, Workplaces[i].spots, 28 * i));
            script.Append("list Building\n");
            // One job at a time: the first settler takes it, and Q sends him back for the next one.
            foreach (var w in Workplaces)
            {
                foreach (string name in w.names) script.Append($"point {name}\n");
                script.Append("press 0\nkey E\nwait 0.7\ninspect settler1\nkey Q\nwait 0.7\ninspect settler1\n");
            }
            // Production: two foresters and a merchant, and the follower highlight until a right click.
            script.Append("point lumberyard1\npress 0\nkey E\nwait 0.2\nkey E\npoint market1\npress 0\nkey E\npress 1\n" +
                "wait 1\nlist Tree\nshow\nwait 6\nshow\ninspect lumberyard1\ninspect market1\n" +
                "click HighlightButton\nwait 0.3\ninspect settler1\npress 1\nwait 0.3\ninspect settler1\n");
            // Forests may leave no room for a workplace, whose ghost then stays and takes every later
            // click: then again on a new map.
            string output = Run(script.ToString(), o => Count(Before(o, "list Building"), "[sound] buildingPoof") < Workplaces.Length + 3);

            Assert.DoesNotContain("Exception", output);
            string buildings = Section(output, "list Building");
            for (int i = 0; i < Workplaces.Length; i++)
            {
                var w = Workplaces[i];
                Assert.Contains(w.names, n => buildings.Contains("\n" + n + " ("));
                string hired = Section(output, "inspect settler1", 2 * i);
                Assert.Contains($"SettlerCore.currentJob = {w.job}\n", hired);
                Assert.Matches($@"SettlerCore.workPlace = ({string.Join("|", w.names)})\n", hired);
                string released = Section(output, "inspect settler1", 2 * i + 1);
                Assert.Contains("SettlerCore.currentJob = Villager\n", released);
                Assert.Contains("SettlerCore.workPlace = null\n", released);
            }
            Assert.Equal(Workplaces.Length + 3, Count(output, "[sound] jobsOpened"));
            Assert.Equal(Workplaces.Length, Count(output, "[sound] jobsClosed"));

            // Two foresters take workRate / 3 = 0.067 wood a second from each tree within the
            // lumberyard's radius of 20 (a tree's collider reaches up to 2 units past its centre),
            // in the 6 s between the two readings; the merchant earns 3 gold every 2 s.
            string lumberyard = Section(output, "inspect lumberyard1");
            Assert.Contains("LumberyardCode.JobsFull = 2\n", lumberyard);
            Assert.Equal(0.2f, Number(lumberyard, "LumberyardCode.workRate"), 3);
            Assert.Contains("MarketCode.JobsFull = 1\n", Section(output, "inspect market1"));
            float[] yard = Position(buildings, "lumberyard1");
            List<float> trees = Regex.Matches(Section(output, "list Tree"), @"\ntrees\d \((-?[\d.]+), -?[\d.]+, (-?[\d.]+)\)")
                .Select(m => Distance(yard, new[] { float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0, float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) }))
                .ToList();
            string first = Section(output, "show"), last = Section(output, "show", 1);
            float wood = Number(last, "showWood") - Number(first, "showWood");
            Assert.InRange(wood, 5 * 0.2f / 3 * trees.Count(d => d < 20) - 0.1f, 7 * 0.2f / 3 * trees.Count(d => d < 22.5f) + 0.1f);
            float gold = Number(last, "showGold") - Number(first, "showGold");
            Assert.True(gold >= 6 && gold <= 12 && gold % 3 == 0, first + last);

            Assert.Contains("SettlerCore.isHighlighted = True", Section(output, "inspect settler1", 2 * Workplaces.Length));
            Assert.Contains("SettlerCore.isHighlighted = False", Section(output, "inspect settler1", 2 * Workplaces.Length + 1));
        }

        [Fact]
        public void FarmHiresFarmersWhoseCropGrowsThreePercentASecondAndIsHarvestedIntoFood()
        {
            StringBuilder script = new StringBuilder(NewGame + RoadAndPlaza + Place("HousingButton", "HouseButton", 40, 14) +
                Place("HousingButton", "HouseButton", 40, 70) + Place("ResourcesButton", "FarmButton", 300, 28) +
                "point farm1\npress 0\nkey E\nwait 0.2\nkey E\nwait 1\nshow\ninspect farm1\ninspect settler1\nlist Person\n" +
                // A third job, and a fourth E that finds them all open.
                "key E\nwait 0.2\nkey E\nwait 0.5\n");
            for (int i = 0; i < 36; i++) script.Append("wait 1\nshow\n");
            script.Append("list Building\nlist Person\ninspect farm1\nkey Q\nwait 1\ninspect farm1\n" +
                "click DemolishButton\npoint farm1\npress 0\nwait 1.5\nshow\ninspect farm1\ninspect settler1\nwait 8\ninspect EntityManager\n");
            // Forests may leave no room for the farm: then again on a new map.
            string output = Run(script.ToString(), o => Count(Before(o, "point farm1"), "[sound] buildingPoof") < 4);

            Assert.DoesNotContain("Exception", output);
            // Two jobs: the first two villagers become Farmers, in the farmer's clothes, at 0.1 workRate each.
            Assert.Contains("JOBS OPEN: 2 / 3\t TOTAL WORKERS: 2\\nCROP GROWN: ", Section(output, "show"));
            string farm = Section(output, "inspect farm1");
            Assert.Contains("FarmCode.JobsFull = 2\n", farm);
            Assert.Equal(0.2f, Number(farm, "FarmCode.workRate"), 3);
            Assert.Equal(2, ListCount(farm, "FarmCode.workers"));
            string farmer = Section(output, "inspect settler1");
            Assert.Contains("SettlerCore.currentJob = Farmer\n", farmer);
            Assert.Contains("SettlerCore.workPlace = farm1\n", farmer);
            Assert.Matches(@"SettlerCore.startClothes = \[.*, farmerHat\]", farmer);
            Assert.Equal(3, Count(Before(output, "list Building"), "[sound] jobsOpened"));

            // With three farmers the panel's crop rises 3 a second; at 100 the harvest adds
            // 100 × harvestYieldPercent food (less a second of eating) and the crop starts over.
            List<(float food, float crop)> samples = Enumerable.Range(1, 36).Select(i => Section(output, "show", i))
                .Select(t => (Number(t, "showFood"), float.Parse(Regex.Match(t, @"CROP GROWN: (\d+)%").Groups[1].Value))).ToList();
            Assert.True(samples.Zip(samples.Skip(1)).Count(p => p.Second.crop - p.First.crop == 3) >= 25, output);
            int harvest = Enumerable.Range(1, samples.Count - 1).First(i => samples[i].crop < samples[i - 1].crop);
            Assert.InRange(samples[harvest - 1].crop, 97, 99);
            Assert.InRange(samples[harvest].crop, 0, 3);
            float yield = Number(Section(output, "inspect farm1", 1), "FarmCode.harvestYieldPercent");
            Assert.InRange(yield, 0.5f, 1.1f);
            Assert.InRange(samples[harvest].food - samples[harvest - 1].food, 100 * yield - 5, 100 * yield + 0.1f);

            // The first farmer walks to the farm, from wherever he was (his wandering, which his job
            // leaves on, tugs him back home now and then).
            float[] field = Position(Section(output, "list Building"), "farm1");
            float end = Distance(Position(Section(output, "list Person", 1), "settler1"), field);
            Assert.True(end < 10 || end < Distance(Position(Section(output, "list Person"), "settler1"), field) - 20, output);

            // Q lets the last farmer go.
            Assert.Contains("[sound] jobsClosed", Section(output, "key Q"));
            farm = Section(output, "inspect farm1", 2);
            Assert.Contains("FarmCode.JobsOpen = 2\n", farm);
            Assert.Contains("FarmCode.JobsFull = 2\n", farm);
            Assert.Equal(2, ListCount(farm, "FarmCode.workers"));

            // Demolished: a third of 60 wood and 10 stone back, the farmers are villagers again and the farm leaves the save list.
            Assert.Equal(1, Count(output, "[sound] demolish"));
            Assert.Equal(Number(Section(output, "show", 36), "showWood") + 20, Number(Section(output, "show", 37), "showWood"), 1);
            Assert.Equal(Number(Section(output, "show", 36), "showStone") + 10f / 3, Number(Section(output, "show", 37), "showStone"), 1);
            Assert.Contains("FarmCode.workers = []", Section(output, "inspect farm1", 3));
            Assert.Contains("SettlerCore.currentJob = Villager\n", Section(output, "inspect settler1", 1));
            Assert.Contains("EntityManagementScript.AllFarms = []", Section(output, "inspect EntityManager"));
        }

        [Fact]
        public void WellWorkersWalkToAFireAndHoseItOut()
        {
            // Everything within 20 units of the centre, so that the workers are never far from the fire.
            StringBuilder script = new StringBuilder(NewGame + Place("HousingButton", "HouseButton", 120, 0, 90, 20) +
                Place("HousingButton", "HouseButton", 120, 50, 90, 20) + Place("ServicesButton", "WellButton", 120, 25, 90, 20) +
                "point smallWell1\npress 0\nkey E\nwait 0.2\nkey E\nwait 1\nshow\ninspect smallWell1\ninspect settler1\n" +
                "key E\nwait 0.2\nkey E\nwait 1\nshow\npress 1\nkey F8\nwait 0.5\nshow\n");
            for (int i = 0; i < 25; i++) script.Append("wait 1\ninspect fire(Clone)\ninspect hoseEffect1(Clone)\n");
            script.Append("inspect EventManager\ninspect settler1\ninspect settler1[2]\ninspect settler1[3]\nshow\n");
            // Trees or the plaza may leave too little free ground there for both houses and the well, and
            // fires spread onto a far building may burn it down before the workers arrive: then again on a new map.
            Func<string, List<int>> hosed = o => Enumerable.Range(0, 25).Where(i => Section(o, "inspect hoseEffect1(Clone)", i).Contains("HoseSprayCode.fireTarget = fire(Clone)")).ToList();
            string output = Run(script.ToString(), o => Count(Before(o, "point smallWell1"), "[sound] buildingPoof") < 3 || hosed(o).Count == 0);

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("JOBS OPEN: 2 / 3\t TOTAL WORKERS: 2", Section(output, "show"));
            string well = Section(output, "inspect smallWell1");
            Assert.Contains("wellCode.JobsFull = 2\n", well);
            Assert.Equal(0.2f, Number(well, "wellCode.workRate"), 3);
            Assert.Equal(2, ListCount(well, "wellCode.workers"));
            string worker = Section(output, "inspect settler1");
            Assert.Contains("SettlerCore.currentJob = Well Worker\n", worker);
            Assert.Contains("SettlerCore.workPlace = smallWell1\n", worker);
            // E opens no more than the three jobs.
            Assert.Contains("JOBS OPEN: 3 / 3\t TOTAL WORKERS: 3", Section(output, "show", 1));
            Assert.Equal(3, Count(output, "[sound] jobsOpened"));

            // F8: a fire on a building, with its warning.
            Assert.Contains("[sound] warningNotification", output);
            Assert.Contains("showEvents: There's a fire on the map!", Section(output, "show", 2));
            Assert.Matches(@"fireControllerScript.burnTarget = \w+\n", Section(output, "inspect fire(Clone)"));
            // The workers reach it: the hose shows, aimed at the fire, whose hp only they take
            // down, and the fire goes out. (A building burns down in 10 to 25 s; a fire that
            // outlasts it ends with it, so whether it stands is left to the race.)
            List<int> hosing = hosed(output);
            Assert.NotEmpty(hosing);
            Assert.True(hosing.Select(i => Section(output, "inspect fire(Clone)", i)).Any(f => f.Contains("fireHp") && Number(f, "fireControllerScript.fireHp") < 100), output);
            Assert.Contains("? no active object named hoseEffect1(Clone)", Section(output, "inspect hoseEffect1(Clone)", 24));
            Assert.Contains("EventManagerScript.AllFires = []", Section(output, "inspect EventManager"));
            // One of the three workers, the first three settlers: the nearer ones may put the fire out before the others arrive.
            Assert.Contains(Enumerable.Range(1, 3), i => Section(output, "inspect settler1", i).Contains("WellWorkerScript.createdWaterSpray = True"));
            Assert.DoesNotContain("showEvents", Section(output, "show", 3));
        }
    }
}
