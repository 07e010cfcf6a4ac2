using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A new game typed into the player: the generated map, the start ring and the plaza, and the
    /// town that grows around it (houses, settlers, the HUD, the clock, food and followers).
    /// </summary>
    public class GameSceneTests
    {
        const string NewGame = "click NewGameButton\nwait 0.5\nclick RandomizeButton\nclick StartButton\nwait 2\n";

        /// <summary>
        /// Releases the button with the start ring at spots 20 units apart (placed only on free
        /// ground there), then along two lines in small steps: the map is random and often all
        /// forest, and a step that leaves a tree without touching a new one clears the ring too.
        /// The mouse stays off the screen edges, where the camera pans.
        /// </summary>
        static string PlacePlaza()
        {
            StringBuilder s = new StringBuilder();
            foreach (int y in new[] { 360, 180, 540 })
            {
                foreach (int x in new[] { 640, 460, 820, 280, 1000, 100, 1180 }) s.Append($"mouse {x} {y}\npress 0\n");
            }
            foreach (int y in new[] { 360, 300 })
            {
                for (int x = 640; x < 1120; x += 12) s.Append($"mouse {x} {y}\npress 0\n");
            }
            return s.ToString();
        }

        /// <summary>Moves a build ghost over a grid of spots, pressing at each, until one is free.</summary>
        static string PlaceGhost()
        {
            StringBuilder s = new StringBuilder();
            foreach (int y in new[] { 200, 520, 440, 280, 600, 160 })
            {
                for (int x = 200; x < 1100; x += 60) s.Append($"mouse {x} {y}\npress 0\n");
            }
            return s.ToString();
        }

        /// <summary>The output of the command that starts with the given text, up to the next command.</summary>
        static string Section(string output, string command, int occurrence = 0)
        {
            string[] parts = output.Replace("\r", "").Split("\n> ");
            return parts.Where(p => p.StartsWith(command)).ElementAt(occurrence);
        }

        /// <summary>Houses, shops and temples in the first `list Building`, or 0 where there is none.</summary>
        static int Structures(string output) => output.Contains("\n> list Building")
            ? Regex.Matches(Section(output, "list Building"), @"\n(home[123]|shop[12]|smallTemple1) \(").Count : 0;

        static int ListCount(string inspect, string field)
        {
            string list = Regex.Match(inspect, field + @" = \[(.*)\]").Groups[1].Value;
            return list.Length == 0 ? 0 : list.Split(", ").Length;
        }

        /// <summary>The x and z of the Transform.position line of an inspect.</summary>
        static Vector2 Position(string inspect)
        {
            Match m = Regex.Match(inspect, @"Transform.position = \(([-\d.]+), [-\d.]+, ([-\d.]+)\)");
            return new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
        }

        static float Number(string show, string name) =>
            float.Parse(Regex.Match(show, name + @": ([\d,.]+)").Groups[1].Value.Replace(",", ""), CultureInfo.InvariantCulture);

        [Fact]
        public void NewMapRegistersItsPiecesAndTheRingPlacesThePlazaOnlyOnFreeGroundInsideTheMap()
        {
            string output = PlayerRun.Run(NewGame +
                "list Tree\nlist Stone\nlist Ore\nlist Mountain\ninspect EntityManager\n" +
                "inspect mainPlazaCollisionChecker(Clone)\nshow\n" +
                // Zoomed out over the whole map, the camera a little down and left so that no spot
                // inside the map is at a screen edge (which would pan and slide the ring): over a
                // tree, then past the map edge, the ring is red and nothing lands.
                "hold S 0.5\nscroll -0.75\npoint trees1\nwait 0.1\ninspect mainPlazaCollisionChecker(Clone)\npress 0\n" +
                "mouse 1260 360\nwait 0.1\ninspect Main Camera\ninspect mainPlazaCollisionChecker(Clone)\npress 0\nlist Building\nscroll 0.75\n" +
                PlacePlaza() + "wait 0.5\nlist Building\ninspect EntityManager\ninspect mainPlazaCollisionChecker(Clone)\nshow\n");

            Assert.DoesNotContain("Exception", output);
            string entities = Section(output, "inspect EntityManager");
            foreach ((string tag, string field) in new[] { ("Tree", "AllTrees"), ("Stone", "AllStone"), ("Ore", "AllOre"), ("Mountain", "AllMountains") })
            {
                int listed = Section(output, "list " + tag).Split('\n').Count(l => Regex.IsMatch(l, @"^\w+\d \("));
                Assert.True(listed > 0, tag + ": " + output);
                Assert.Equal(listed, ListCount(entities, field));
            }
            Assert.InRange(ListCount(entities, "AllGroundTextures"), 40, 80);
            Assert.Equal(0, ListCount(entities, "AllPlazas"));
            Assert.Contains("landerIndicatorCode.startingBuilding = mainPlaza", output);
            Assert.Contains("showWillpowerGain: 0.0", Section(output, "show"));

            // The ring turns red over the tree, and follows the mouse past the edge (620 pixels right
            // of the camera at 200/720 units a pixel; a tree in the bottom 10 pixels, where the
            // camera pans, may have moved it off x = z = -10), red there too.
            Assert.Contains("SpriteRenderer.color = RGBA(1.000, 0.000, 0.000, 1.000)", Section(output, "inspect mainPlazaCollisionChecker(Clone)", 1));
            string pastEdge = Section(output, "inspect mainPlazaCollisionChecker(Clone)", 2);
            Assert.True(Vector2.Distance(Position(Section(output, "inspect Main Camera")) + new Vector2(172.22f, 0), Position(pastEdge)) < 0.05f, pastEdge);
            Assert.Contains("SpriteRenderer.color = RGBA(1.000, 0.000, 0.000, 1.000)", pastEdge);
            Assert.DoesNotContain("mainPlaza", Section(output, "list Building"));
            Assert.Contains("\nmainPlaza (", Section(output, "list Building", 1));
            Assert.Equal(1, ListCount(Section(output, "inspect EntityManager", 1), "AllPlazas"));
            Assert.Contains("? no active object named mainPlazaCollisionChecker(Clone)", output);
            // The plaza's CityCore adds one willpower a second (followers may already add theirs).
            Assert.True(Number(Section(output, "show", 1), "showWillpowerGain") >= 1, output);
        }

        [Fact]
        public void TownGrowsAndItsSettlersWanderChatEatBelieveWhileTheClockRuns()
        {
            string script = NewGame + "show\n" + PlacePlaza() + "press 1\n" +
                "click HousingButton\nclick HouseButton\n" + PlaceGhost() +
                "wait 95\nlist Building\nlist Person\nshow\ninspect settler1\nenter showFood\nshow\n" +
                "wait 10\nlist Person\nshow\ninspect settler1\nwait 0.1\ninspect settler1\n";
            // Deep in a forest every probe of the plaza may meet a tree for 95 s: then again on a new map.
            string output = "";
            for (int i = 0; i < 3 && Structures(output) < 2; i++) output = PlayerRun.Run(script);

            Assert.DoesNotContain("Exception", output);
            string start = Section(output, "show");
            Assert.Contains("showFood: 2,000.0", start);
            Assert.Contains("showDateAndTime: Morning — 1 of Floreo — Year 1", start);
            Assert.Contains("[sound] buildingPoof", output);

            // The placed house plus at least one structure of the plaza's own growth.
            Assert.True(Structures(output) >= 2, Section(output, "list Building"));

            // Two or three settlers per house, counted on the HUD; they eat, and the clock has run past a minute.
            string people = Section(output, "list Person");
            List<string> before = people.Split('\n').Where(l => l.StartsWith("settler1 (")).ToList();
            Assert.True(before.Count >= 2, people);
            string later = Section(output, "show", 1);
            Assert.Contains($"showGlobalPop: {before.Count} SOULS", later);
            Assert.True(Number(later, "showFood") < 2000, later);
            Assert.Contains("showDateAndTime: Daytime — 1 of Floreo — Year 1", later);
            Match rate = Regex.Match(Section(output, "show", 2), @"globalInfoSubText: Consuming ([\d.]+) Food/Sec");
            Assert.True(rate.Success && float.Parse(rate.Groups[1].Value, CultureInfo.InvariantCulture) > 0, output);
            Assert.True(Number(Section(output, "show", 3), "showFood") < Number(later, "showFood"), output);

            // Believers of the player's god are followers and add their faith to the willpower gain.
            Match followers = Regex.Match(later, @"showFollowers: (\d*) FOLLOWERS");
            int count = followers.Groups[1].Value.Length == 0 ? 0 : int.Parse(followers.Groups[1].Value);
            float gain = Number(later, "showWillpowerGain");
            if (count == 0) Assert.Equal(1.0f, gain);
            else Assert.InRange(gain, 0.95f + 0.1f * count, 1.05f + 0.9f * count);
            Assert.True(Number(later, "showInfluenceNumber") >= Number(start, "showInfluenceNumber") + 50, output);

            // A settler: a name, a god, a home and clothes; it has chatted and it wanders.
            string settler = Section(output, "inspect settler1");
            Assert.Matches(@"SettlerCore.settlerName = \S+ \S+", settler);
            Assert.Matches(@"SettlerCore.whichGod = (The Main God|Inim|Neutras)\n", settler);
            Assert.Matches(@"SettlerCore.myHome = home[123]\n", settler);
            Assert.Matches(@"SettlerCore.startClothes = \[(settlerShirt \(Instance\)|shirtRed|shirtBlue|shirtGreen), settlerSkin \(Instance\), (settlerPants \(Instance\)|pantsBrown|pantsGrey|pantsBlack)\]", settler);
            Assert.Contains("ChattingCode.chatIcon = chatIcon(Clone)", settler);
            List<string> after = Section(output, "list Person", 1).Split('\n').Where(l => l.StartsWith("settler1 (")).ToList();
            Assert.Contains(before.Zip(after), p => p.First != p.Second);
            // It stands turned -90 about x, as spawned buildings are, and holds it frame after frame.
            Assert.Contains("eulerAngles = (270.00, 0.00, 0.00)", Section(output, "inspect settler1", 1));
            Assert.Contains("eulerAngles = (270.00, 0.00, 0.00)", Section(output, "inspect settler1", 2));
        }
    }
}
