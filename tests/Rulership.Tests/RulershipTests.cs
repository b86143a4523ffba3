/*
 * Plays the mod through Host's menus as a player would. pick finds an option by its text and
 * chooses it, and open enters one of the player's settlements and then its rulership menu. The
 * tests cover the menus added at start, the petition cycle with its petition_time wait, the
 * missing town option in another clan's town, and how far each outcome moves its figure. Dispose
 * clears ConfigLoader.instance because the tests change Config values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rulership.Example;
using TaleWorlds.CampaignSystem.GameMenus;
using TaleWorlds.Core;
using Xunit;

namespace Rulership.Tests
{
    public class RulershipTests : IDisposable
    {
        /// <summary>
        /// Maps each rulership option to the entrance text of the player's settlement of that kind.
        /// </summary>
        private static readonly Dictionary<string, string> entrances = new Dictionary<string, string>
        {
            ["Town Rulership"] = "Enter your town of Pravend.",
            ["Village Rulership"] = "Enter your village of Ryibelet.",
            ["Castle Rulership"] = "Enter your castle of Tirby."
        };

        public void Dispose()
        {
            ConfigLoader.instance = null;
        }

        private static void pick(string text)
        {
            List<string> offered = Host.offered();
            Assert.Contains(text, offered);
            // Host.choose takes a 1-based position, hence IndexOf + 1.
            Host.choose(offered.IndexOf(text) + 1);
        }

        private static void open(string rulership)
        {
            pick(entrances[rulership]);
            pick(rulership);
        }

        [Fact]
        public void session_launch_adds_the_rulership_menus()
        {
            Host.start(false);
            Assert.Contains("rulership_town", Host.starter.Menus.Keys);
            Assert.Contains("rulership_village", Host.starter.Menus.Keys);
            Assert.Contains("rulership_castle", Host.starter.Menus.Keys);
            Assert.Equal("Rulership options are available in player-owned towns!", InformationManager.Messages.Last().Information);
        }

        [Theory]
        [InlineData("Town Rulership", "town_keep")]
        [InlineData("Village Rulership", "village")]
        [InlineData("Castle Rulership", "castle")]
        public void a_petitioner_is_heard_and_answered_once_per_petition_time(string rulership, string menu)
        {
            Host.start(false);
            // With 18 hours, one half-day wait (12 hours) is not enough for the next petitioner,
            // but two waits (24 hours) are. The end of the test checks both cases.
            ConfigLoader.Instance.Config.petition_time = 18;
            open(rulership);
            pick("Listen to the next petitioner...");
            List<Petition> petitions = menu == "town_keep" ? ChoiceGrabber.town_petitions
                : menu == "village" ? ChoiceGrabber.village_petitions : ChoiceGrabber.castle_petitions;
            // The inquiry title identifies which petition was drawn; Single also requires that
            // title to appear only once in the list.
            Petition petition = petitions.Single(p => p.title == InformationManager.Inquiry.TitleText);
            Assert.Equal(new[] { petition.option1, petition.option2 }, Host.offered());
            List<double> before = Host.figures().Values.ToList();
            InformationManager.Messages.Clear();
            // Option 2 must post consequence2 and then benefit2, in that order, and change at
            // least one figure.
            Host.choose(2);
            Assert.Equal(new[] { petition.consequence2, petition.benefit2 }, InformationManager.Messages.Select(m => m.Information));
            Assert.NotEqual(before, Host.figures().Values.ToList());
            Assert.Equal(menu, GameMenu.CurrentMenuId);

            // Reopening the menu in the same visit must no longer offer a petitioner.
            pick(rulership);
            Assert.DoesNotContain("Listen to the next petitioner...", Host.offered());
            pick("Enough for today.");
            Assert.Equal(menu, GameMenu.CurrentMenuId);
            pick("Leave for the map.");
            pick("Wait for half a day.");
            open(rulership);
            Assert.DoesNotContain("Listen to the next petitioner...", Host.offered());
            pick("Enough for today.");
            pick("Leave for the map.");
            pick("Wait for half a day.");
            open(rulership);
            Assert.Contains("Listen to the next petitioner...", Host.offered());
        }

        [Fact]
        public void a_town_of_another_clan_has_no_town_rulership()
        {
            Host.start(false);
            pick("Enter Sargot, a town of another clan.");
            Assert.DoesNotContain("Town Rulership", Host.offered());
        }

        [Theory]
        [InlineData("Town Rulership", "medium_gold_penalty", "gold", -1)]
        [InlineData("Town Rulership", "medium_gold_reward", "gold", 1)]
        [InlineData("Town Rulership", "medium_loyalty_penalty", "loyalty", -1)]
        [InlineData("Village Rulership", "large_loyalty_reward", "relation", 0.2)]
        [InlineData("Castle Rulership", "medium_morale_reward", "morale", 1)]
        [InlineData("Town Rulership", "small_militia_penalty", "militia", -1)]
        [InlineData("Castle Rulership", "medium_elite_militia_reward", "elite militia", 1)]
        [InlineData("Town Rulership", "medium_prosperity_reward", "prosperity", 1)]
        [InlineData("Village Rulership", "medium_prosperity_penalty", "hearth", -1)]
        [InlineData("Village Rulership", "medium_nearby_hearth_reward", "hearth", 1)]
        [InlineData("Town Rulership", "medium_nearby_hearth_penalty", "hearth", -1)]
        public void each_outcome_moves_its_figure_by_half_to_all_of_its_amount(string rulership, string key, string figure, double scale)
        {
            Host.start(false);
            // Gives all three kinds a single petition whose option 1 applies the key as both
            // consequence and benefit, so whichever rulership is opened hears it.
            ChoiceGrabber.town_petitions = ChoiceGrabber.village_petitions = ChoiceGrabber.castle_petitions =
                new List<Petition> { new Petition { consequence1 = key, benefit1 = key } };
            open(rulership);
            pick("Listen to the next petitioner...");
            double before = Host.figures()[figure];
            Host.choose(1);

            // Derives the Config field holding the amount: "medium_nearby_hearth_reward" becomes
            // "medium_hearth_reward" and then "medium_hearth_amount".
            string amount = key.Replace("nearby_", "").Replace("_penalty", "_amount").Replace("_reward", "_amount");
            // Reads that field by reflection. scale is -1 for penalties and 0.2 for the relation
            // figure.
            double full = scale * Convert.ToDouble(typeof(Config).GetField(amount).GetValue(ConfigLoader.Instance.Config));
            double change = Host.figures()[figure] - before;
            Assert.Equal(Math.Sign(full), Math.Sign(change));
            // With full = -10 the change must be negative and between 3 and 10 in size, that is,
            // from half the amount minus 2 up to the whole amount.
            Assert.InRange(Math.Abs(change), Math.Abs(full) / 2 - 2, Math.Abs(full));
        }
    }
}
