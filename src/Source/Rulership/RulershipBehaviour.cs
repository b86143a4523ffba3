/*
 * Adds a "rulership" screen to the keep of player-owned towns, to villages and to castles, where
 * the player can hear petitions that change the settlement, the main party or the player's gold.
 * Each screen has a leave option and a "next petitioner" option, which shows only when a random
 * roll passes and enough campaign hours have gone by since the last petition. Picking a petition
 * draws a random entry from the ChoiceGrabber list for that settlement type and shows a two-button
 * inquiry. Each answer displays its consequence and benefit keys, maps them through the finders to
 * configured amounts, and applies them through the change helpers, which scale every amount by a
 * random factor. The static rand and last_petition are shared by all these methods and are only
 * set when a session launches.
 */
using System;
using System.Linq;
using Helpers;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.Actions;
using TaleWorlds.CampaignSystem.GameMenus;
using System.IO;
using TaleWorlds.MountAndBlade;
using TaleWorlds.Library;
using System.Security;
using Path = System.IO.Path;

namespace Rulership
{
    /// <summary>
    /// Campaign behaviour that registers only the session-launch listener and saves no data of its
    /// own.
    /// </summary>
    class RulershipBehaviour : CampaignBehaviorBase
    {
        /// <summary>
        /// Holds the most recently built inquiry; each petition overwrites it.
        /// </summary>
        public static InquiryData next_petition;
        /// <summary>
        /// Shared generator for the petition roll, the petition pick and every scaling factor; it
        /// stays null until OnSessionLaunched assigns it.
        /// </summary>
        public static System.Random rand;
        /// <summary>
        /// Campaign time of the last petition drawn; it starts at Zero each session, so the first
        /// cooldown check measures hours since the campaign's zero time.
        /// </summary>
        public static CampaignTime last_petition;

        /// <summary>
        /// Registers the three menu sets, then resets the generator and the cooldown, and tells the
        /// player where to find the feature.
        /// </summary>
        private void OnSessionLaunched(CampaignGameStarter starter)
        {
            // Any exception here is caught and shown as a message, so a failed menu registration
            // does not stop the session from loading.
            try
            {
                add_rulership_town_menus(starter);
                add_rulership_village_menus(starter);
                add_rulership_castle_menus(starter);
                // Because this runs on every session launch, loading a save restarts the petition
                // cooldown.
                rand = new Random();
                last_petition = CampaignTime.Zero;
                InformationManager.DisplayMessage(new InformationMessage(new TextObject("Rulership options are available in player-owned towns!").ToString(), Colors.Red));




            }

            catch (Exception e)
            {
                // Shows the full exception text in red in the message log.
                InformationManager.DisplayMessage(new InformationMessage(new TextObject(e.ToString()).ToString(), Colors.Red));
            }
        }

        /// <summary>
        /// The listener is non-serialized, so it is added again on each call rather than stored
        /// with the save.
        /// </summary>
        public override void RegisterEvents()
        {
            CampaignEvents.OnSessionLaunchedEvent.AddNonSerializedListener(this, OnSessionLaunched);

        }

        /// <summary>
        /// Nothing is written to or read from the save, so last_petition and next_petition live
        /// only for the current session.
        /// </summary>
        public override void SyncData(IDataStore dataStore)
        {
        }

        /// <summary>
        /// Adds an entry point in the town keep menu, plus a rulership_town menu with a leave
        /// option and a petition option.
        /// </summary>
        public void add_rulership_town_menus(CampaignGameStarter starter)
        {
            starter.AddGameMenuOption("town_keep", "rulership_town_opt", "{=QazTA60M}Town Rulership",
                new GameMenuOption.OnConditionDelegate(rulership_menu_town_condition),
                new GameMenuOption.OnConsequenceDelegate(x => GameMenu.SwitchToMenu("rulership_town")));

            // The init delegate is empty; the menu only needs its text and options.
            starter.AddGameMenu("rulership_town",
                "As you sit upon your throne, you signal to your men-at-arms to allow the petitioners through.",
                new OnInitDelegate((MenuCallbackArgs args) =>
                {
                }));

            starter.AddGameMenuOption("rulership_town", "leave", "Enough for today.",
                new GameMenuOption.OnConditionDelegate(back_on_condition),
                new GameMenuOption.OnConsequenceDelegate(x => GameMenu.SwitchToMenu("town_keep")));

            // enough_time_passed rolls the random chance on every evaluation, so this option can
            // appear or disappear each time the menu re-checks its options.
            starter.AddGameMenuOption("rulership_town", "next_petitioner", "Listen to the next petitioner...",
                new GameMenuOption.OnConditionDelegate(RulershipBehaviour.enough_time_passed),
                new GameMenuOption.OnConsequenceDelegate(RulershipBehaviour.get_petition_town));

        }

        /// <summary>
        /// Same layout as the town menus, hooked into the village menu and returning there.
        /// </summary>
        public void add_rulership_village_menus(CampaignGameStarter starter)
        {
            starter.AddGameMenuOption("village", "rulership_village_opt", "{=QazTA60M}Village Rulership",
                new GameMenuOption.OnConditionDelegate(rulership_menu_village_condition),
                new GameMenuOption.OnConsequenceDelegate(x => GameMenu.SwitchToMenu("rulership_village")));

            starter.AddGameMenu("rulership_village",
                "As you sit in your grand tent, you signal your men to let petitioners through.",
                new OnInitDelegate((MenuCallbackArgs args) =>
                {
                }));

            starter.AddGameMenuOption("rulership_village", "leave", "Enough for today.",
                new GameMenuOption.OnConditionDelegate(back_on_condition),
                new GameMenuOption.OnConsequenceDelegate(x => GameMenu.SwitchToMenu("village")));

            starter.AddGameMenuOption("rulership_village", "next_petitioner", "Listen to the next petitioner...",
                new GameMenuOption.OnConditionDelegate(RulershipBehaviour.enough_time_passed),
                new GameMenuOption.OnConsequenceDelegate(RulershipBehaviour.get_petition_village));

        }

        /// <summary>
        /// Same layout as the town menus, hooked into the castle menu and returning there.
        /// </summary>
        public void add_rulership_castle_menus(CampaignGameStarter starter)
        {
            starter.AddGameMenuOption("castle", "rulership_castle_opt", "{=QazTA60M}Castle Rulership",
                new GameMenuOption.OnConditionDelegate(rulership_menu_castle_condition),
                new GameMenuOption.OnConsequenceDelegate(x => GameMenu.SwitchToMenu("rulership_castle")));

            starter.AddGameMenu("rulership_castle",
                "As you sit on your chair, you signal to your men-at-arms to allow the petitioners through.",
                new OnInitDelegate((MenuCallbackArgs args) =>
                {
                }));

            starter.AddGameMenuOption("rulership_castle", "leave", "Enough for today.",
                new GameMenuOption.OnConditionDelegate(back_on_condition),
                new GameMenuOption.OnConsequenceDelegate(x => GameMenu.SwitchToMenu("castle")));

            starter.AddGameMenuOption("rulership_castle", "next_petitioner", "Listen to the next petitioner...",
                new GameMenuOption.OnConditionDelegate(RulershipBehaviour.enough_time_passed),
                new GameMenuOption.OnConsequenceDelegate(RulershipBehaviour.get_petition_castle));

        }

        /// <summary>
        /// Always shows the option and marks it with the leave style.
        /// </summary>
        private static bool back_on_condition(MenuCallbackArgs args)
        {
            args.optionLeaveType = GameMenuOption.LeaveType.Leave;
            return true;
        }

        /// <summary>
        /// Both tests run on every call, so the random roll is used up even when the cooldown has
        /// not passed. Example: with petition_chance 0.3 and petition_time 24, at hour 100 with the
        /// last petition at hour 80, the gap of 20 is not above 24, so the result is false whatever
        /// the roll gives.
        /// </summary>
        private static bool enough_time_passed(MenuCallbackArgs args)
        {
            bool prob_pass = rand.NextDouble() < ConfigLoader.Instance.Config.petition_chance;
            // Strictly greater: a gap exactly equal to petition_time still fails.
            bool time_pass = (CampaignTime.Now.ToHours - last_petition.ToHours) > ConfigLoader.Instance.Config.petition_time;
            return prob_pass && time_pass;
            
        }

        /// <summary>
        /// Shows the entry point only when the player's clan owns the current settlement, the
        /// settlement's map faction matches the main hero's, and it is a town; the option is styled
        /// as a manage action.
        /// </summary>
        private static bool rulership_menu_town_condition(MenuCallbackArgs args)
        {
            args.optionLeaveType = GameMenuOption.LeaveType.Manage;
            Settlement own = Settlement.CurrentSettlement;
            return (own.OwnerClan == Clan.PlayerClan && own.MapFaction == Hero.MainHero.MapFaction && own.IsTown);
        }

        /// <summary>
        /// Village version of the same ownership, faction and type test.
        /// </summary>
        private static bool rulership_menu_village_condition(MenuCallbackArgs args)
        {
            args.optionLeaveType = GameMenuOption.LeaveType.Manage;
            Settlement own = Settlement.CurrentSettlement;
            return (own.OwnerClan == Clan.PlayerClan && own.MapFaction == Hero.MainHero.MapFaction && own.IsVillage);
        }

        /// <summary>
        /// Castle version of the same ownership, faction and type test.
        /// </summary>
        private static bool rulership_menu_castle_condition(MenuCallbackArgs args)
        {
            args.optionLeaveType = GameMenuOption.LeaveType.Manage;
            Settlement own = Settlement.CurrentSettlement;
            return (own.OwnerClan == Clan.PlayerClan && own.MapFaction == Hero.MainHero.MapFaction && own.IsCastle);
        }

        /// <summary>
        /// Picks a uniformly random town petition; Next(Count) returns an index from 0 to Count
        /// minus 1, and an empty list makes the index lookup throw.
        /// </summary>
        private static void get_petition_town(MenuCallbackArgs args)
        {
            Petition next_p = ChoiceGrabber.town_petitions[rand.Next(ChoiceGrabber.town_petitions.Count)];
            // The cooldown starts when the petition is drawn, before the player answers.
            last_petition = CampaignTime.Now;

            // Builds a two-button inquiry from the petition's title, text and option labels. The
            // first action handles option1 and the second handles option2, and each lambda
            // captures next_p for when it runs.
            next_petition = new InquiryData(next_p.title,
                next_p.text,
                true,
                true,
                next_p.option1,
                next_p.option2,
                () =>
                {
                    // The raw consequence and benefit keys are shown as messages before their
                    // effects are applied, consequence first.
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.consequence1).ToString(), Colors.Red));
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.benefit1).ToString(), Colors.Red));
                    consequence_finder(next_p.consequence1);
                    benefit_finder(next_p.benefit1);
                },
                () =>
                {
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.consequence2).ToString(), Colors.Red));
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.benefit2).ToString(), Colors.Red));
                    consequence_finder(next_p.consequence2);
                    benefit_finder(next_p.benefit2);
                },
                "");
            // The inquiry is shown now, but its button actions run only when the player clicks.
            InformationManager.ShowInquiry(next_petition, true);
            // Returns to the town keep straight away. The chosen action later reads
            // Settlement.CurrentSettlement, which is the settlement the player is in at that
            // moment.
            GameMenu.SwitchToMenu("town_keep");


        }

        /// <summary>
        /// Castle version of get_petition_town, drawing from the castle list and returning to the
        /// castle menu.
        /// </summary>
        private static void get_petition_castle(MenuCallbackArgs args)
        {
            Petition next_p = ChoiceGrabber.castle_petitions[rand.Next(ChoiceGrabber.castle_petitions.Count)];
            last_petition = CampaignTime.Now;

            next_petition = new InquiryData(next_p.title,
                next_p.text,
                true,
                true,
                next_p.option1,
                next_p.option2,
                () =>
                {
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.consequence1).ToString(), Colors.Red));
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.benefit1).ToString(), Colors.Red));
                    consequence_finder(next_p.consequence1);
                    benefit_finder(next_p.benefit1);
                },
                () =>
                {
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.consequence2).ToString(), Colors.Red));
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.benefit2).ToString(), Colors.Red));
                    consequence_finder(next_p.consequence2);
                    benefit_finder(next_p.benefit2);
                },
                "");
            InformationManager.ShowInquiry(next_petition, true);
            GameMenu.SwitchToMenu("castle");


        }

        /// <summary>
        /// Village version of get_petition_town, drawing from the village list and returning to the
        /// village menu.
        /// </summary>
        private static void get_petition_village(MenuCallbackArgs args)
        {
            Petition next_p = ChoiceGrabber.village_petitions[rand.Next(ChoiceGrabber.village_petitions.Count)];
            last_petition = CampaignTime.Now;

            next_petition = new InquiryData(next_p.title,
                next_p.text,
                true,
                true,
                next_p.option1,
                next_p.option2,
                () =>
                {
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.consequence1).ToString(), Colors.Red));
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.benefit1).ToString(), Colors.Red));
                    consequence_finder(next_p.consequence1);
                    benefit_finder(next_p.benefit1);
                },
                () =>
                {
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.consequence2).ToString(), Colors.Red));
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(next_p.benefit2).ToString(), Colors.Red));
                    consequence_finder(next_p.consequence2);
                    benefit_finder(next_p.benefit2);
                },
                "");
            InformationManager.ShowInquiry(next_petition, true);
            GameMenu.SwitchToMenu("village");


        }

        /// <summary>
        /// Switches to the petition_town menu, then lowers the current town's loyalty by one; other
        /// settlement types keep their loyalty.
        /// </summary>
        private static void no_response_petition_town(MenuCallbackArgs args)
        {
            GameMenu.SwitchToMenu("petition_town");
            Settlement own = Settlement.CurrentSettlement;
            if (own.IsTown)
            {
                own.Town.Loyalty -= 1;
            }
        }

        /// <summary>
        /// Maps a penalty key to the negated configured amount and passes it to the matching change
        /// helper. Keys that match no case, including an empty key, do nothing. Example:
        /// "medium_gold_penalty" with medium_gold_amount 500 calls gold_change(-500), which then
        /// scales the amount.
        /// </summary>
        public static void consequence_finder(string cons)
        {
            switch (cons)
            {
                case "small_loyalty_penalty":
                    loyalty_change(-1 * ConfigLoader.Instance.Config.small_loyalty_amount);
                    break;
                case "medium_loyalty_penalty":
                    loyalty_change(-1 * ConfigLoader.Instance.Config.medium_loyalty_amount);
                    break;
                case "large_loyalty_penalty":
                    loyalty_change(-1 * ConfigLoader.Instance.Config.large_loyalty_amount);
                    break;
                case "small_gold_penalty":
                    gold_change(-1 * ConfigLoader.Instance.Config.small_gold_amount);
                    break;
                case "medium_gold_penalty":
                    gold_change(-1 * ConfigLoader.Instance.Config.medium_gold_amount);
                    break;
                case "large_gold_penalty":
                    gold_change(-1 * ConfigLoader.Instance.Config.large_gold_amount);
                    break;
                case "small_morale_penalty":
                    // The -1F multiplier makes the morale amounts floats before they reach
                    // morale_change.
                    morale_change(-1F * ConfigLoader.Instance.Config.small_morale_amount);
                    break;
                case "medium_morale_penalty":
                    morale_change(-1F * ConfigLoader.Instance.Config.medium_morale_amount);
                    break;
                case "large_morale_penalty":
                    morale_change(-1F * ConfigLoader.Instance.Config.large_morale_amount);
                    break;
                case "small_militia_penalty":
                    militia_change(-1 * ConfigLoader.Instance.Config.small_militia_amount);
                    break;
                case "medium_militia_penalty":
                    militia_change(-1 * ConfigLoader.Instance.Config.medium_militia_amount);
                    break;
                case "large_militia_penalty":
                    militia_change(-1 * ConfigLoader.Instance.Config.large_militia_amount);
                    break;
                case "small_prosperity_penalty":
                    prosperity_change(-1F * ConfigLoader.Instance.Config.small_prosperity_amount);
                    break;
                case "medium_prosperity_penalty":
                    prosperity_change(-1F * ConfigLoader.Instance.Config.medium_prosperity_amount);
                    break;
                case "large_prosperity_penalty":
                    prosperity_change(-1F * ConfigLoader.Instance.Config.large_prosperity_amount);
                    break;
                case "small_elite_militia_penalty":
                    elite_militia_change(-1 * ConfigLoader.Instance.Config.small_elite_militia_amount);
                    break;
                case "medium_elite_militia_penalty":
                    elite_militia_change(-1 * ConfigLoader.Instance.Config.medium_elite_militia_amount);
                    break;
                case "large_elite_militia_penalty":
                    elite_militia_change(-1 * ConfigLoader.Instance.Config.large_elite_militia_amount);
                    break;
                // The hearth keys go to nearby_village_productivity, which changes the current
                // village or the villages bound to the current town or castle.
                case "small_nearby_hearth_penalty":
                    nearby_village_productivity(-1F * ConfigLoader.Instance.Config.small_hearth_amount);
                    break;
                case "medium_nearby_hearth_penalty":
                    nearby_village_productivity(-1F * ConfigLoader.Instance.Config.medium_hearth_amount);
                    break;
                case "large_nearby_hearth_penalty":
                    nearby_village_productivity(-1F * ConfigLoader.Instance.Config.large_hearth_amount);
                    break;
            }
        }

        /// <summary>
        /// Mirror of consequence_finder: each reward key passes the same configured amount,
        /// unnegated, to the same helper; unmatched keys do nothing.
        /// </summary>
        public static void benefit_finder(string benefit)
        {
            switch (benefit)
            {
                case "small_loyalty_reward":
                    loyalty_change(ConfigLoader.Instance.Config.small_loyalty_amount);
                    break;
                case "medium_loyalty_reward":
                    loyalty_change(ConfigLoader.Instance.Config.medium_loyalty_amount);
                    break;
                case "large_loyalty_reward":
                    loyalty_change(ConfigLoader.Instance.Config.large_loyalty_amount);
                    break;
                case "small_gold_reward":
                    gold_change(ConfigLoader.Instance.Config.small_gold_amount);
                    break;
                case "medium_gold_reward":
                    gold_change(ConfigLoader.Instance.Config.medium_gold_amount);
                    break;
                case "large_gold_reward":
                    gold_change(ConfigLoader.Instance.Config.large_gold_amount);
                    break;
                case "small_morale_reward":
                    morale_change(ConfigLoader.Instance.Config.small_morale_amount);
                    break;
                case "medium_morale_reward":
                    morale_change(ConfigLoader.Instance.Config.medium_morale_amount);
                    break;
                case "large_morale_reward":
                    morale_change(ConfigLoader.Instance.Config.large_morale_amount);
                    break;
                case "small_militia_reward":
                    militia_change(ConfigLoader.Instance.Config.small_militia_amount);
                    break;
                case "medium_militia_reward":
                    militia_change(ConfigLoader.Instance.Config.medium_militia_amount);
                    break;
                case "large_militia_reward":
                    militia_change(ConfigLoader.Instance.Config.large_militia_amount);
                    break;
                case "small_prosperity_reward":
                    prosperity_change(ConfigLoader.Instance.Config.small_prosperity_amount);
                    break;
                case "medium_prosperity_reward":
                    prosperity_change(ConfigLoader.Instance.Config.medium_prosperity_amount);
                    break;
                case "large_prosperity_reward":
                    prosperity_change(ConfigLoader.Instance.Config.large_prosperity_amount);
                    break;
                case "small_elite_militia_reward":
                    elite_militia_change(ConfigLoader.Instance.Config.small_elite_militia_amount);
                    break;
                case "medium_elite_militia_reward":
                    elite_militia_change(ConfigLoader.Instance.Config.medium_elite_militia_amount);
                    break;
                case "large_elite_militia_reward":
                    elite_militia_change(ConfigLoader.Instance.Config.large_elite_militia_amount);
                    break;
                case "small_nearby_hearth_reward":
                    nearby_village_productivity(ConfigLoader.Instance.Config.small_hearth_amount);
                    break;
                case "medium_nearby_hearth_reward":
                    nearby_village_productivity(ConfigLoader.Instance.Config.medium_hearth_amount);
                    break;
                case "large_nearby_hearth_reward":
                    nearby_village_productivity(ConfigLoader.Instance.Config.large_hearth_amount);
                    break;
            }
        }

        /// <summary>
        /// Scales d by a factor from 0.5 up to, but not including, 1.0, then truncates toward zero.
        /// Example: d = -500 and NextDouble 0.4 give a factor of 0.7 and d = -350, so the hero pays
        /// 350 gold to the settlement. A zero result falls into the gain branch with 0 gold.
        /// </summary>
        public static void gold_change(int d)
        {
            d = (int)((0.5 * rand.NextDouble() + 0.5) * d);
            // The action calls take a positive amount, so the loss branch flips the sign and picks
            // the hero-to-settlement direction.
            if (d < 0)
            {
                //Lose gold
                GiveGoldAction.ApplyForCharacterToSettlement(Hero.MainHero, Settlement.CurrentSettlement, -1 * d);
            }
            else
            {
                //Gain gold
                GiveGoldAction.ApplyForSettlementToCharacter(Settlement.CurrentSettlement, Hero.MainHero, d);
            }
        }

        /// <summary>
        /// The factor is drawn again here, independent of any earlier roll. Towns add d to Loyalty.
        /// Villages instead change the player's relation with each notable by a fifth of d,
        /// truncated. Castles get no change. Example: d = 10 with factor 0.75 gives 7.5, so each
        /// village notable changes by (int)1.5 = 1.
        /// </summary>
        public static void loyalty_change(float d)
        {
            d = (float)((0.5 * rand.NextDouble() + 0.5) * d);
            if (Settlement.CurrentSettlement.IsTown)
            {
                Settlement.CurrentSettlement.Town.Loyalty += d;
            }
            else if (Settlement.CurrentSettlement.IsVillage)
            {
                foreach (Hero n in Settlement.CurrentSettlement.Notables)
                {
                    // A scaled d below 5 in size truncates to zero relation change for every
                    // notable.
                    ChangeRelationAction.ApplyPlayerRelation(n, (int)(0.2 * d), true, true);
                }
            }

        }

        /// <summary>
        /// Morale always goes to the main party's recent-events morale, whatever settlement the
        /// player is in.
        /// </summary>
        public static void morale_change(float d)
        {
            d = (float)((0.50 * rand.NextDouble() + 0.5) * d);
            MobileParty.MainParty.RecentEventsMorale += d;
        }

        /// <summary>
        /// Scales d, then adds half of it, truncated, to the culture's melee militia and half to
        /// its ranged militia. Example: a scaled d of 7 adds 3 of each, 6 in all; a scaled d of 1
        /// adds none. Negative d removes troops in the same split.
        /// </summary>
        public static void militia_change(int d)
        {
            d = (int)((0.5 * rand.NextDouble() + 0.5) * d);
            Settlement.CurrentSettlement.MilitaParty.MemberRoster.AddToCounts(Settlement.CurrentSettlement.Culture.MeleeMilitiaTroop, (int)(0.5 * d));
            Settlement.CurrentSettlement.MilitaParty.MemberRoster.AddToCounts(Settlement.CurrentSettlement.Culture.RangedMilitiaTroop, (int)(0.5 * d));
            // Clears roster entries whose count has dropped to zero after the adjustment.
            Settlement.CurrentSettlement.MilitaParty.MemberRoster.RemoveZeroCounts();
        }

        /// <summary>
        /// Same split and truncation as militia_change, applied to the culture's elite melee and
        /// elite ranged militia troops.
        /// </summary>
        public static void elite_militia_change(int d)
        {
            d = (int)((0.5 * rand.NextDouble() + 0.5) * d);
            Settlement.CurrentSettlement.MilitaParty.MemberRoster.AddToCounts(Settlement.CurrentSettlement.Culture.MeleeEliteMilitiaTroop, (int)(0.50 * d));
            Settlement.CurrentSettlement.MilitaParty.MemberRoster.AddToCounts(Settlement.CurrentSettlement.Culture.RangedEliteMilitiaTroop, (int)(0.50 * d));
            Settlement.CurrentSettlement.MilitaParty.MemberRoster.RemoveZeroCounts();
        }

        /// <summary>
        /// Adds the scaled d to the settlement's prosperity, and for a village adds the same d to
        /// its hearth as well.
        /// </summary>
        public static void prosperity_change(float d)
        {
            d = (float)(0.5 * rand.NextDouble() + 0.5) * d;
            Settlement.CurrentSettlement.Prosperity += d;
            if (Settlement.CurrentSettlement.IsVillage)
            {
                Settlement.CurrentSettlement.Village.Hearth += d;
            }
        }

        /// <summary>
        /// For a village, scales d and adds it to that village's hearth. For a town or castle, adds
        /// the same scaled d to every bound village, so one roll applies to all of them.
        /// </summary>
        public static void nearby_village_productivity(float d)
        {
            d = (float)(0.5 * rand.NextDouble() + 0.5) * d;
            if (Settlement.CurrentSettlement.IsVillage)
            {
                Settlement.CurrentSettlement.Village.Hearth += d;
            }
            else
            {
                foreach (Village v in Settlement.CurrentSettlement.BoundVillages)
                {
                    v.Hearth += d;
                }
            }
        }

    }
}
