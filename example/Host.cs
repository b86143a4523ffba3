// Plays the game's part: loads the module, starts a small campaign, shows the menus and inquiries and reads the player's choices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.GameMenus;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;

namespace Rulership.Example
{
    /// <summary>
    /// All state is static and shared by every method here; start fills the settlement fields and
    /// the starter, and offered and choose work as a pair over the last shown options.
    /// </summary>
    public static class Host
    {
        public static Settlement town;
        public static Settlement village;
        public static Settlement castle;
        public static Settlement other_town;
        public static CampaignGameStarter starter;
        /// <summary>
        /// Snapshot taken by offered; choose indexes it by a 1-based number, so offered must run
        /// before each choose.
        /// </summary>
        private static List<GameMenuOption> shown_options = new List<GameMenuOption>();

        public static MBSubModuleBase load_module()
        {
            // Only the first SubModule element is read; a missing element makes a later access
            // throw.
            XElement sub_module = XElement.Load(BasePath.Name + "Modules/Rulership/SubModule.xml").Element("SubModules").Element("SubModule");
            // The DLL is looked for in the program's own folder, not the module's.
            Assembly dll = Assembly.LoadFrom(AppContext.BaseDirectory + sub_module.Element("DLLName").Attribute("value").Value);
            // An unknown type name makes GetType return null and CreateInstance throw.
            return (MBSubModuleBase)Activator.CreateInstance(dll.GetType(sub_module.Element("SubModuleClassType").Attribute("value").Value));
        }

        public static void start(bool loaded)
        {
            // Made first because its constructor sets Campaign.Current, which the clock and events
            // read.
            Game game = new Game(new Campaign());
            // So CampaignTime.Now starts at 72 hours, not zero, when the module runs.
            Campaign.Current.PassHours(3 * 24);
            starter = new CampaignGameStarter();
            // Replaced rather than kept, so each start begins with 5000 gold.
            Clan.PlayerClan = new Clan { Kingdom = new Kingdom() };
            Hero.MainHero = new Hero { Clan = Clan.PlayerClan, Gold = 5000 };
            MobileParty.MainParty = new MobileParty();
            Settlement.CurrentSettlement = null;
            InformationManager.Inquiry = null;

            // Must exist before add_settlement, which adds an enter option to it; adding an option
            // to a missing menu throws.
            starter.AddGameMenu("map", "You ride across your lands.", null);
            village = add_settlement("your village of Ryibelet", "village", Clan.PlayerClan, null, new Village { Hearth = 300 });
            town = add_settlement("your town of Pravend", "town_keep", Clan.PlayerClan, new Town { Loyalty = 60 }, null);
            // Makes the town's hearth figure 300; the castle has no bound village and shows 0.
            town.BoundVillages.Add(village.Village);
            castle = add_settlement("your castle of Tirby", "castle", Clan.PlayerClan, new Town { IsCastle = true, Loyalty = 60 }, null);
            // Another clan in the player's kingdom: it has the same MapFaction as the player's
            // settlements but a different OwnerClan.
            other_town = add_settlement("Sargot, a town of another clan", "town_keep", new Clan { Kingdom = Clan.PlayerClan.Kingdom }, new Town { Loyalty = 60 }, null);
            starter.AddGameMenuOption("map", "wait", "Wait for half a day.", null, x => Campaign.Current.PassHours(12));
            // Built before the module loads, so the module can add its own options to these menus.
            foreach (string menu in new[] { "town_keep", "village", "castle" })
            {
                starter.AddGameMenu(menu, "You are in the " + menu.Replace("town_keep", "keep") + ".", null);
                starter.AddGameMenuOption(menu, "leave", "Leave for the map.", null, x =>
                {
                    Settlement.CurrentSettlement = null;
                    GameMenu.SwitchToMenu("map");
                });
            }

            MBSubModuleBase sub_module = load_module();
            if (loaded)
            {
                sub_module.OnGameLoaded(game, starter);
            }
            else
            {
                sub_module.OnCampaignStart(game, starter);
            }
            // Registration waits until the module has added its behaviours, and the
            // session-launched event fires only after it, so every listener registered here
            // receives it.
            foreach (CampaignBehaviorBase behaviour in starter.Behaviors)
            {
                behaviour.RegisterEvents();
            }
            CampaignEvents.OnSessionLaunchedEvent.Invoke(starter);
            GameMenu.SwitchToMenu("map");
        }

        private static Settlement add_settlement(string name, string menu, Clan owner, Town town, Village village)
        {
            CultureObject culture = new CultureObject { MeleeMilitiaTroop = new CharacterObject(), RangedMilitiaTroop = new CharacterObject(),
                MeleeEliteMilitiaTroop = new CharacterObject(), RangedEliteMilitiaTroop = new CharacterObject() };
            // Towns and castles start at 4000 prosperity, villages at 300; each settlement's own
            // culture keeps its militia troop objects apart from the others'.
            Settlement settlement = new Settlement { OwnerClan = owner, Town = town, Village = village, Culture = culture,
                MilitaParty = new MobileParty(), Prosperity = village == null ? 4000 : 300 };
            // Two notables at relation 0 make the relation figure start at 0 and keep Average from
            // throwing.
            settlement.Notables.Add(new Hero());
            settlement.Notables.Add(new Hero());
            // Gives 40 militia and 10 elite militia in the figures.
            settlement.MilitaParty.MemberRoster.AddToCounts(culture.MeleeMilitiaTroop, 20);
            settlement.MilitaParty.MemberRoster.AddToCounts(culture.RangedMilitiaTroop, 20);
            settlement.MilitaParty.MemberRoster.AddToCounts(culture.MeleeEliteMilitiaTroop, 5);
            settlement.MilitaParty.MemberRoster.AddToCounts(culture.RangedEliteMilitiaTroop, 5);
            starter.AddGameMenuOption("map", "enter", "Enter " + name + ".", null, x =>
            {
                Settlement.CurrentSettlement = settlement;
                GameMenu.SwitchToMenu(menu);
            });
            return settlement;
        }

        // The answers of the waiting inquiry, else the options of the current menu whose condition holds.
        public static List<string> offered()
        {
            InquiryData inquiry = InformationManager.Inquiry;
            if (inquiry != null)
            {
                // Take(1) drops the negative answer when it is hidden.
                return new[] { inquiry.AffirmativeText, inquiry.NegativeText }.Take(inquiry.IsNegativeOptionShown ? 2 : 1).ToList();
            }
            // Conditions are evaluated afresh on each call; the result is kept for choose.
            shown_options = starter.Menus[GameMenu.CurrentMenuId].Options.Where(o => o.OnCondition == null || o.OnCondition(new MenuCallbackArgs())).ToList();
            // TextObject strips a leading {=id} tag.
            return shown_options.Select(o => new TextObject(o.Text).ToString()).ToList();
        }

        public static void choose(int number)
        {
            InquiryData inquiry = InformationManager.Inquiry;
            if (inquiry == null)
            {
                // A number outside the snapshot's range throws ArgumentOutOfRangeException.
                shown_options[number - 1].OnConsequence(new MenuCallbackArgs());
                return;
            }
            // Cleared before the action runs, so an action that shows a new inquiry leaves it
            // waiting; 1 picks the affirmative action, any other number the negative, and a null
            // action does nothing.
            InformationManager.Inquiry = null;
            (number == 1 ? inquiry.AffirmativeAction : inquiry.NegativeAction)?.Invoke();
        }

        public static Dictionary<string, double> figures()
        {
            // Settlement figures are added only while a settlement is current.
            Dictionary<string, double> figures = new Dictionary<string, double>
            {
                ["gold"] = Hero.MainHero.Gold,
                ["morale"] = MobileParty.MainParty.RecentEventsMorale
            };
            Settlement settlement = Settlement.CurrentSettlement;
            if (settlement != null)
            {
                TroopRoster roster = settlement.MilitaParty.MemberRoster;
                CultureObject culture = settlement.Culture;
                if (settlement.Town != null)
                {
                    // Only towns and castles have a Town; villages show no loyalty.
                    figures["loyalty"] = settlement.Town.Loyalty;
                }
                figures["prosperity"] = settlement.Prosperity;
                // Towns and castles sum their bound villages' hearth instead.
                figures["hearth"] = settlement.IsVillage ? settlement.Village.Hearth : settlement.BoundVillages.Sum(v => v.Hearth);
                figures["militia"] = roster.GetTroopCount(culture.MeleeMilitiaTroop) + roster.GetTroopCount(culture.RangedMilitiaTroop);
                figures["elite militia"] = roster.GetTroopCount(culture.MeleeEliteMilitiaTroop) + roster.GetTroopCount(culture.RangedEliteMilitiaTroop);
                figures["relation"] = settlement.Notables.Average(n => n.GetRelation(Hero.MainHero));
            }
            return figures;
        }

        public static void Main(string[] args)
        {
            // A load argument takes the module's loaded-game path.
            start(args.Contains("load"));
            while (true)
            {
                foreach (InformationMessage message in InformationManager.Messages)
                {
                    Console.WriteLine("* " + message.Information);
                }
                // Each message is printed once; clearing keeps it from repeating next turn.
                InformationManager.Messages.Clear();
                InquiryData inquiry = InformationManager.Inquiry;
                Console.WriteLine(inquiry != null ? "== " + inquiry.TitleText + " ==\n" + inquiry.Text
                    : "== " + new TextObject(starter.Menus[GameMenu.CurrentMenuId].Text) + " ==");
                List<string> options = offered();
                for (int i = 0; i < options.Count; i++)
                {
                    Console.WriteLine((i + 1) + ". " + options[i]);
                }
                string line = Console.ReadLine();
                if (line == null)
                {
                    // End of input ends the program.
                    return;
                }
                Console.WriteLine("> " + line);
                // Anything else chooses nothing, but the figures below are still printed.
                if (int.TryParse(line, out int number) && number >= 1 && number <= options.Count)
                {
                    choose(number);
                }
                // Invariant culture, at most one decimal: 60 prints as 60 and 12.34 as 12.3.
                Console.WriteLine("[" + string.Join(" | ", figures().Select(f => f.Key + " " + f.Value.ToString("0.#", CultureInfo.InvariantCulture))) + "]");
            }
        }
    }
}
