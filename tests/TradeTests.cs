using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The trade window of a market or shop typed into the player: the trade button, opening and
    /// closing, the sell and buy tooltips, and trades that go through or are refused.
    /// </summary>
    public class TradeTests
    {
        const string NewGame = "click NewGameButton\nwait 0.5\nclick RandomizeButton\nclick StartButton\nwait 2\n";

        /// <summary>
        /// The start ring along a line in small steps: the map is mostly forest, and the ring frees
        /// itself whenever it leaves a tree without touching a new one.
        /// </summary>
        static readonly string Plaza = string.Concat(Enumerable.Range(0, 30).Select(i => $"mouse {400 + 12 * i} 360\npress 0\n"));

        /// <summary>
        /// Picks the build item and presses at one screen spot after another (a fixed shuffle of a
        /// grid inside the build limit and away from the panning edges) until a free one takes the
        /// ghost; the right click at the end clears whatever a later press selected.
        /// </summary>
        static string Build(string category, string item, int count)
        {
            Random random = new Random(1);
            var spots = (from x in Enumerable.Range(0, 47) from y in Enumerable.Range(0, 23) select (x: 80 + 24 * x, y: 130 + 24 * y))
                .OrderBy(s => random.Next()).Take(count);
            StringBuilder s = new StringBuilder($"click {category}\nclick {item}\n");
            foreach ((int x, int y) in spots) s.Append($"mouse {x} {y}\npress 0\n");
            return s.Append("press 1\nlist Building\n").ToString();
        }

        /// <summary>Runs the script again on a new map (at most three times) while the building could not be placed.</summary>
        static string RunWith(string building, string script)
        {
            string output = "";
            for (int i = 0; i < 3 && !Regex.IsMatch(Section(output, "list Building"), "(?m)^" + building + " \\("); i++)
            {
                output = PlayerRun.Run(script);
            }
            return output;
        }

        /// <summary>What the n-th command starting with the given text printed, up to the next command.</summary>
        static string Section(string output, string command, int occurrence = 0)
        {
            return output.Replace("\r", "").Split("\n> ").Where(p => p.StartsWith(command)).Select(p => p + "\n").ElementAtOrDefault(occurrence) ?? "";
        }

        static float Number(string screen, string name)
        {
            Match m = Regex.Match(screen, "(?m)^" + name + @": ([\d,.]+)$");
            Assert.True(m.Success, name + " not in: " + screen);
            return float.Parse(m.Groups[1].Value.Replace(",", ""), CultureInfo.InvariantCulture);
        }

        /// <summary>A trade row's storage label "stored / cap".</summary>
        static (int stored, int cap) Storage(string screen, string good)
        {
            Match m = Regex.Match(screen, "(?m)^Trade" + good + @"CapacityText: (\d+) / (\d+)$");
            Assert.True(m.Success, good + " storage not in: " + screen);
            return (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
        }

        [Fact]
        public void SelectedShopOpensTheTradeWindowWithPricesAndStockShowsTooltipsAndCloses()
        {
            string output = RunWith("shop[12]", NewGame + Plaza + Build("CommerceButton", "ShopButton", 40) +
                // Nothing selected: the trade button does nothing.
                "click tradeButton\nwait 0.1\nshow\n" +
                "point shop1\npoint shop2\npress 0\nwait 0.1\nshow\n" +
                "click tradeButton\nwait 0.1\nshow\n" +
                "enter FoodSellButton\nwait 0.1\nshow\n" +
                "type StoneInputField 7\nenter StoneBuyButton\nwait 0.1\nshow\n" +
                "type StoneInputField 9\nwait 0.3\nshow\n" +
                "exit StoneBuyButton\nshow\n" +
                "click CloseTradeButton\nwait 0.1\nshow\n");

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("TradeFoodPrice", Section(output, "show"));

            // Selected: the shop's panel, still no trade window.
            string selected = Section(output, "show", 1);
            Assert.Contains("globalInfoMainText: Shop\n", selected);
            Assert.DoesNotContain("TradeFoodPrice", selected);

            // The trade button (hovered, so the click keeps the shop selected) opens it: "sell / buy" and "stored / cap".
            string open = Section(output, "show", 2);
            Assert.Contains("globalInfoMainText: Shop\n", open);
            Assert.Contains("TradeFoodPrice: 4 / 8\n", open);
            Assert.Contains("TradeWoodPrice: 3 / 5\n", open);
            Assert.Contains("TradeStonePrice: 6 / 10\n", open);
            Assert.Contains("TradeMetalPrice: 10 / 15\n", open);
            foreach (string good in new[] { "Food", "Wood", "Stone", "Metal" })
            {
                (int stored, int cap) = Storage(open, good);
                Assert.InRange(stored, 0, 50);
                Assert.Equal(50, cap);
            }

            // The tooltips: an empty field asks for a quantity; a quantity gives gold and price, refreshed while hovered.
            Assert.Contains("mouseHoverInfoText: Please enter a quantity to sell\n", Section(output, "show", 3));
            Assert.Contains(@"mouseHoverInfoText: -- BUY --\n7 Stone >> 70 Gold\n@ 10.0 Gold / 1 Stone" + "\n", Section(output, "show", 4));
            Assert.Contains(@"mouseHoverInfoText: -- BUY --\n9 Stone >> 90 Gold\n@ 10.0 Gold / 1 Stone" + "\n", Section(output, "show", 5));
            string left = Section(output, "show", 6);
            Assert.DoesNotContain("mouseHoverInfoText", left);
            Assert.Contains("TradeFoodPrice: 4 / 8\n", left);

            // Closed: the window is gone, the shop stays selected.
            string closed = Section(output, "show", 7);
            Assert.DoesNotContain("TradeFoodPrice", closed);
            Assert.Contains("globalInfoMainText: Shop\n", closed);
        }

        /// <summary>Types the quantity, then clicks: "show" right before and right after the trade.</summary>
        static string Trade(string good, string button, int quantity) =>
            $"type {good}InputField {quantity}\nshow\nclick {good}{button}Button\nshow\n";

        [Fact]
        public void MarketSellsAndBuysAtItsPricesAndRefusesWhatNeitherSideCanCover()
        {
            string output = RunWith("market1", NewGame + Plaza + Build("CommerceButton", "MarketButton", 60) +
                "point market1\npress 0\nclick tradeButton\nwait 0.1\n" +
                Trade("Stone", "Sell", 10) +
                // More than the market stores (150), more metal than the player has (60).
                Trade("Wood", "Sell", 151) + Trade("Metal", "Sell", 61) +
                Trade("Wood", "Buy", 12) +
                // More than the market can hold.
                Trade("Metal", "Buy", 151));

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(150, Storage(Section(output, "show"), "Stone").cap);

            // Sold: 10 stone at 6 gold move into the market, with the sale sound.
            string before = Section(output, "show"), after = Section(output, "show", 1);
            Assert.Contains("[sound] sale", Section(output, "click StoneSellButton"));
            Assert.Equal(Number(before, "showStone") - 10, Number(after, "showStone"));
            Assert.Equal(Number(before, "showGold") + 60, Number(after, "showGold"));
            Assert.Equal(Storage(before, "Stone").stored + 10, Storage(after, "Stone").stored);

            // Refused, with the refusal sound and nothing moved: overfilling the market, selling metal the player lacks.
            before = Section(output, "show", 2);
            after = Section(output, "show", 3);
            Assert.Contains("[sound] jobsClosed", Section(output, "click WoodSellButton"));
            Assert.DoesNotContain("[sound] sale", Section(output, "click WoodSellButton"));
            Assert.Equal(Number(before, "showWood"), Number(after, "showWood"));
            Assert.Equal(Number(before, "showGold"), Number(after, "showGold"));
            Assert.Equal(Storage(before, "Wood"), Storage(after, "Wood"));
            before = Section(output, "show", 4);
            after = Section(output, "show", 5);
            Assert.Contains("[sound] jobsClosed", Section(output, "click MetalSellButton"));
            Assert.Equal(60, Number(after, "showMetal"));
            Assert.Equal(Number(before, "showGold"), Number(after, "showGold"));
            Assert.Equal(Storage(before, "Metal"), Storage(after, "Metal"));

            // Bought: 12 wood at 5 gold leave the market.
            before = Section(output, "show", 6);
            after = Section(output, "show", 7);
            Assert.Contains("[sound] sale", Section(output, "click WoodBuyButton"));
            Assert.Equal(Number(before, "showWood") + 12, Number(after, "showWood"));
            Assert.Equal(Number(before, "showGold") - 60, Number(after, "showGold"));
            Assert.Equal(Storage(before, "Wood").stored - 12, Storage(after, "Wood").stored);

            // Refused: buying more metal than the market holds.
            before = Section(output, "show", 8);
            after = Section(output, "show", 9);
            Assert.Contains("[sound] jobsClosed", Section(output, "click MetalBuyButton"));
            Assert.Equal(60, Number(after, "showMetal"));
            Assert.Equal(Number(before, "showGold"), Number(after, "showGold"));
            Assert.Equal(Storage(before, "Metal"), Storage(after, "Metal"));
        }

        [Fact]
        public void ShopTradesAgainstItsOwnStockAndSmallerStorage()
        {
            string output = RunWith("shop[12]", NewGame + Plaza + Build("CommerceButton", "ShopButton", 40) +
                "point shop1\npoint shop2\npress 0\nclick tradeButton\nwait 0.1\n" +
                // The shop stores at most 50 of each good.
                Trade("Stone", "Sell", 5) + Trade("Wood", "Sell", 51) + Trade("Metal", "Buy", 3) + Trade("Food", "Buy", 51));

            Assert.DoesNotContain("Exception", output);

            string before = Section(output, "show"), after = Section(output, "show", 1);
            Assert.Contains("[sound] sale", Section(output, "click StoneSellButton"));
            Assert.Equal(Number(before, "showStone") - 5, Number(after, "showStone"));
            Assert.Equal(Number(before, "showGold") + 30, Number(after, "showGold"));
            Assert.Equal(Storage(before, "Stone").stored + 5, Storage(after, "Stone").stored);

            before = Section(output, "show", 2);
            after = Section(output, "show", 3);
            Assert.Contains("[sound] jobsClosed", Section(output, "click WoodSellButton"));
            Assert.Equal(Number(before, "showWood"), Number(after, "showWood"));
            Assert.Equal(Storage(before, "Wood"), Storage(after, "Wood"));

            before = Section(output, "show", 4);
            after = Section(output, "show", 5);
            Assert.Contains("[sound] sale", Section(output, "click MetalBuyButton"));
            Assert.Equal(63, Number(after, "showMetal"));
            Assert.Equal(Number(before, "showGold") - 45, Number(after, "showGold"));
            Assert.Equal(Storage(before, "Metal").stored - 3, Storage(after, "Metal").stored);

            before = Section(output, "show", 6);
            after = Section(output, "show", 7);
            Assert.Contains("[sound] jobsClosed", Section(output, "click FoodBuyButton"));
            Assert.Equal(Number(before, "showGold"), Number(after, "showGold"));
            Assert.Equal(Storage(before, "Food"), Storage(after, "Food"));
        }

        [Fact]
        public void RefusedTradeFlashesTheStorageLabelRedForAQuarterSecond()
        {
            string output = RunWith("shop[12]", NewGame + Plaza + Build("CommerceButton", "ShopButton", 40) +
                "point shop1\npoint shop2\npress 0\nclick tradeButton\nwait 0.1\ninspect TradeWoodCapacityText\n" +
                "type WoodInputField 51\nclick WoodSellButton\ninspect TradeWoodCapacityText\nwait 0.3\ninspect TradeWoodCapacityText\n" +
                // No quantity typed: refused the same way.
                "type WoodInputField\nclick WoodSellButton\ninspect TradeWoodCapacityText\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("[sound] jobsClosed", Section(output, "click WoodSellButton"));
            Assert.Contains("Text.color = RGBA(1.000, 1.000, 1.000, 1.000)", Section(output, "inspect TradeWoodCapacityText"));
            Assert.Contains("Text.color = RGBA(1.000, 0.000, 0.000, 1.000)", Section(output, "inspect TradeWoodCapacityText", 1));
            Assert.Contains("Text.color = RGBA(1.000, 1.000, 1.000, 1.000)", Section(output, "inspect TradeWoodCapacityText", 2));
            Assert.Contains("[sound] jobsClosed", Section(output, "click WoodSellButton", 1));
            Assert.Contains("Text.color = RGBA(1.000, 0.000, 0.000, 1.000)", Section(output, "inspect TradeWoodCapacityText", 3));
        }
    }
}
