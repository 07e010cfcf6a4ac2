using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The camera and the information shown in the game, typed into the player: panning and zoom,
    /// following a clicked settler, the settler's info panel and the hover texts.
    /// </summary>
    public class CameraInfoTests
    {
        static string NewGame(string god = null) =>
            "click NewGameButton\nwait 0.5\nclick RandomizeButton\n" + (god == null ? "" : $"type godNameInputField {god}\n") + "click StartButton\nwait 2\n";

        /// <summary>
        /// The start ring along a screen row in small steps: the map is mostly forest, and the ring
        /// frees itself whenever it leaves a tree without touching a new one.
        /// </summary>
        static string Plaza(int y, int count = 30) => string.Concat(Enumerable.Range(0, count).Select(i => $"mouse {400 + 12 * i} {y}\npress 0\n"));

        /// <summary>
        /// A house: presses at one screen spot after another (a fixed shuffle of a grid inside the
        /// build limit and away from the panning edges) until a free one takes the ghost; the right
        /// click at the end clears whatever a later press selected.
        /// </summary>
        static string House(int left, int right, int top, int bottom, int step, int count)
        {
            Random random = new Random(2);
            var spots = (from x in Enumerable.Range(0, (right - left) / step + 1) from y in Enumerable.Range(0, (bottom - top) / step + 1)
                         select (x: left + step * x, y: top + step * y)).OrderBy(s => random.Next()).Take(count);
            StringBuilder s = new StringBuilder("click HousingButton\nclick HouseButton\n");
            foreach ((int x, int y) in spots) s.Append($"mouse {x} {y}\npress 0\n");
            return s.Append("press 1\nlist Building\n").ToString();
        }

        /// <summary>What the n-th command starting with the given text printed, up to the next command.</summary>
        static string Section(string output, string command, int occurrence = 0)
        {
            return output.Replace("\r", "").Split("\n> ").Where(p => p.StartsWith(command)).Select(p => p + "\n").ElementAtOrDefault(occurrence) ?? "";
        }

        /// <summary>x and z of the first listed object with that name.</summary>
        static (float x, float z) Position(string list, string name)
        {
            Match m = Regex.Match(list, "(?m)^" + Regex.Escape(name) + @" \((-?[\d.]+), -?[\d.]+, (-?[\d.]+)\)");
            Assert.True(m.Success, name + " not in: " + list);
            return (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void KeysAndScreenEdgesPanTheCameraUpToPanLimitAndTheWheelZoomsOutToMaxZoom()
        {
            string output = PlayerRun.Run(NewGame() +
                // Zoomed out past maxZoom (100): the ring 140 pixels above the centre lands 140 × 200/720 units off.
                "scroll -1\n" + Plaza(500) + "list Building\n" +
                "mouse 640 360\nlist MainCamera\n" +
                "hold W 1\nlist MainCamera\nhold D 0.5\nlist MainCamera\n" +
                // The mouse at the bottom edge; then at the right edge with W held (+x twice, z still), up to the limit.
                "mouse 640 5\nwait 0.5\nlist MainCamera\nmouse 1275 360\nhold W 2\nlist MainCamera\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(38.89f, Position(Section(output, "list Building"), "mainPlaza").z);

            // W moves +x+z and D +x-z, 20 units a second; the bottom edge pans as S (26 frames here).
            Assert.Contains("Main Camera (0.00, 100.00, 0.00)", Section(output, "list MainCamera"));
            Assert.Contains("Main Camera (20.00, 100.00, 20.00)", Section(output, "list MainCamera", 1));
            Assert.Contains("Main Camera (30.00, 100.00, 10.00)", Section(output, "list MainCamera", 2));
            Assert.Contains("Main Camera (19.60, 100.00, -0.40)", Section(output, "list MainCamera", 3));
            // x stops at the pan limit of 100, plus the one step taken after the clamp; z moved only
            // in the frames with the right edge alone.
            Assert.Contains("Main Camera (100.40, 100.00, -1.20)", Section(output, "list MainCamera", 4));
        }

        [Fact]
        public void ClickedSettlerShowsItsNameHpJobAndGodAndTheCameraFollowsItUntilAClickElsewhere()
        {
            string script = NewGame("Zeus") + "scroll -1\n" + Plaza(360) +
                // Zoomed out, the whole map is on screen: no settler sits in the panning edges.
                House(370, 910, 200, 560, 20, 60) + "wait 6\n" +
                "point settler1\npress 0\nwait 0.1\nshow\n" +
                // W pans, but the camera stays on the settler.
                "hold W 0.5\nlist MainCamera\nlist Person\n" +
                "mouse 1260 650\npress 0\nwait 0.1\nshow\nlist MainCamera\nhold W 0.5\nlist MainCamera\n";
            // A settler standing in its house or by a rock is not the first thing under the mouse: then again on a new map.
            string output = "";
            for (int i = 0; i < 4 && !Section(output, "show").Contains("| Believer of "); i++) output = PlayerRun.Run(script);

            Assert.DoesNotContain("Exception", output);
            string selected = Section(output, "show");
            Assert.Matches(@"(?m)^globalInfoMainText: \S+ \S+$", selected);
            // The player's god goes by the name typed at the start; half the settlers believe in one of the two others.
            Assert.Matches(@"(?m)^globalInfoSubText: HP: 100 \| \w+ \| Believer of (Zeus|Inim|Neutras)$", selected);

            (float x, float z) camera = Position(Section(output, "list MainCamera"), "Main Camera");
            string people = Section(output, "list Person");
            Assert.Contains(people.Split('\n').Where(l => l.StartsWith("settler1 (")), l => Position(l, "settler1") == camera);

            // A click on the ground: the panel clears and W pans again.
            Assert.DoesNotContain("globalInfoMainText", Section(output, "show", 1));
            (float x, float z) left = Position(Section(output, "list MainCamera", 1), "Main Camera");
            (float x, float z) panned = Position(Section(output, "list MainCamera", 2), "Main Camera");
            Assert.Equal(left.x + 10, panned.x, 2);
            Assert.Equal(left.z + 10, panned.z, 2);
        }

        [Fact]
        public void HoveredElementsShowTheirTextsAndTheFoodFigureItsConsumptionWhileHovered()
        {
            string output = PlayerRun.Run(NewGame() +
                "enter HousingButton\nshow\nexit HousingButton\nshow\n" +
                Plaza(360) + House(80, 1184, 130, 610, 24, 60) +
                // The house's settlers arrive 2 to 5 seconds apart, each eating.
                "enter showFood\nwait 0.1\nshow\nwait 6.5\nshow\nexit showFood\nshow\n");

            Assert.DoesNotContain("Exception", output);
            string hovered = Section(output, "show");
            Assert.Contains("globalInfoMainText: Housing\n", hovered);
            Assert.Contains("globalInfoSubText: Homes for your settlers.\n", hovered);
            Assert.DoesNotContain("globalInfo", Section(output, "show", 1));

            string food = Section(output, "show", 2);
            string later = Section(output, "show", 3);
            Assert.Contains("globalInfoMainText: Food\n", food);
            string rate = Regex.Match(food, @"(?m)^globalInfoSubText: Consuming [\d.]+ Food/Sec$").Value;
            string laterRate = Regex.Match(later, @"(?m)^globalInfoSubText: Consuming [\d.]+ Food/Sec$").Value;
            Assert.NotEqual("", rate);
            Assert.NotEqual("", laterRate);
            Assert.NotEqual(rate, laterRate);
            Assert.DoesNotContain("globalInfo", Section(output, "show", 4));
        }

        [Fact]
        public void PitchButtonsZoomLimitsTooltipAndIconsFollowTheCameraAndMouse()
        {
            string output = PlayerRun.Run(NewGame() + Plaza(360) + House(80, 1184, 130, 610, 24, 60) +
                // A selected house shows its icon, turned toward the camera, which W up to the pan limits
                // and S for 5 s bring back over the map centre, wherever a press on a settler took it.
                "point home1\npoint home2\npoint home3\npress 0\nmouse 640 360\nhold W 10.1\nhold S 5\nwait 0.1\ninspect selectionIcon(Clone)\n" +
                "inspect Main Camera\nscroll -1\nscroll -1\ninspect Main Camera\nscroll 1\nscroll 1\ninspect Main Camera\n" +
                "click Pitch45Button\ninspect Main Camera\nclick Pitch90Button\ninspect Main Camera\n" +
                "mouse 300 200\ninspect mouseHoverInfo\nmouse 700 400\ninspect mouseHoverInfo\n");

            Assert.DoesNotContain("Exception", output);
            Match icon = Regex.Match(Section(output, "inspect selectionIcon"),
                @"Transform.position = \((-?[\d.]+), -?[\d.]+, (-?[\d.]+)\), eulerAngles = \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
            Assert.True(icon.Success, output);
            float[] v = Enumerable.Range(1, 5).Select(i => float.Parse(icon.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
            // Upright, facing the camera above the map centre.
            Assert.Equal(0, v[2], 1);
            Assert.Equal(0, v[4], 1);
            // x and z print to two decimals, which alone turns the angle by up to 0.41 / distance degrees.
            double toCamera = Math.Atan2(-v[0], -v[1]) * 180 / Math.PI;
            Assert.InRange(Math.Abs(Math.IEEERemainder(v[3] - toCamera, 360)), 0, 0.05 + 0.41 / Math.Sqrt(v[0] * v[0] + v[1] * v[1]));

            // The wheel zooms between 10 and 100; the two buttons set the pitch.
            Assert.Contains("Camera.orthographicSize = 40\n", Section(output, "inspect Main Camera"));
            Assert.Contains("Camera.orthographicSize = 100\n", Section(output, "inspect Main Camera", 1));
            Assert.Contains("Camera.orthographicSize = 10\n", Section(output, "inspect Main Camera", 2));
            Assert.Contains("eulerAngles = (45.00, 0.00, 0.00)", Section(output, "inspect Main Camera", 3));
            Assert.Matches(@"eulerAngles = \(90.00, -?0.00, 0.00\)", Section(output, "inspect Main Camera", 4));
            Assert.Contains("Camera.orthographicSize = 10\n", Section(output, "inspect Main Camera", 4));

            // The tooltip keeps 15 pixels right of and below the mouse.
            Assert.Contains("Transform.position = (315.00, 185.00, 0.00)", Section(output, "inspect mouseHoverInfo"));
            Assert.Contains("Transform.position = (715.00, 385.00, 0.00)", Section(output, "inspect mouseHoverInfo", 1));
        }
    }
}
