// Stand-in for the API of Mount & Blade II: Bannerlord (TaleWorlds.CampaignSystem).
using System;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.CampaignSystem.GameMenus;
using TaleWorlds.Core;

namespace TaleWorlds.CampaignSystem
{
    // A campaign holds its own clock and events; the last one made is the current one.
    public class Campaign : GameType
    {
        internal double Hours;
        internal readonly MbEvent<CampaignGameStarter> SessionLaunched = new MbEvent<CampaignGameStarter>();

        public Campaign()
        {
            Current = this;
        }

        public static Campaign Current { get; private set; }

        public void PassHours(double hours)
        {
            Hours += hours;
        }
    }

    public struct CampaignTime
    {
        private readonly double _hours;

        private CampaignTime(double hours)
        {
            _hours = hours;
        }

        public static CampaignTime Zero => new CampaignTime(0);

        public static CampaignTime Now => new CampaignTime(Campaign.Current.Hours);

        public double ToHours => _hours;
    }

    public class MbEvent<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();

        /// <summary>
        /// The owner is dropped, so listeners can't be cleared by owner as the game allows; each
        /// action is just kept in order.
        /// </summary>
        public void AddNonSerializedListener(object owner, Action<T> action)
        {
            _listeners.Add(action);
        }

        public void Invoke(T t)
        {
            foreach (Action<T> listener in _listeners.ToList())
            {
                listener(t);
            }
        }
    }

    public static class CampaignEvents
    {
        public static MbEvent<CampaignGameStarter> OnSessionLaunchedEvent => Campaign.Current.SessionLaunched;
    }

    public interface IDataStore
    {
    }

    public abstract class CampaignBehaviorBase
    {
        public abstract void RegisterEvents();

        public abstract void SyncData(IDataStore dataStore);
    }

    // Keeps the behaviours it is given and the menus with their options.
    public class CampaignGameStarter
    {
        public List<CampaignBehaviorBase> Behaviors { get; } = new List<CampaignBehaviorBase>();

        public Dictionary<string, GameMenu> Menus { get; } = new Dictionary<string, GameMenu>();

        public void AddBehavior(CampaignBehaviorBase campaignBehavior)
        {
            Behaviors.Add(campaignBehavior);
        }

        /// <summary>
        /// The init delegate is never stored or run, unlike the game, which calls it when the menu
        /// is opened.
        /// </summary>
        public void AddGameMenu(string menuId, string menuText, OnInitDelegate initDelegate)
        {
            Menus[menuId] = new GameMenu(menuText);
        }

        public void AddGameMenuOption(string menuId, string optionId, string optionText,
            GameMenuOption.OnConditionDelegate condition, GameMenuOption.OnConsequenceDelegate consequence)
        {
            Menus[menuId].Options.Add(new GameMenuOption(optionText, condition, consequence));
        }
    }

    public interface IFaction
    {
    }

    public class Kingdom : IFaction
    {
    }

    public class Clan : IFaction
    {
        public static Clan PlayerClan { get; set; }

        public Kingdom Kingdom { get; set; }

        public IFaction MapFaction => Kingdom != null ? (IFaction)Kingdom : this;
    }

    public class Hero
    {
        private readonly Dictionary<Hero, int> _relations = new Dictionary<Hero, int>();

        public static Hero MainHero { get; set; }

        public Clan Clan { get; set; }

        public IFaction MapFaction => Clan?.MapFaction;

        public int Gold { get; set; }

        public int GetRelation(Hero otherHero)
        {
            return _relations.TryGetValue(otherHero, out int relation) ? relation : 0;
        }

        internal void ChangeRelation(Hero otherHero, int change)
        {
            _relations[otherHero] = otherHero._relations[this] = GetRelation(otherHero) + change;
        }
    }

    public class CharacterObject
    {
    }

    public class CultureObject
    {
        public CharacterObject MeleeMilitiaTroop { get; set; }
        public CharacterObject RangedMilitiaTroop { get; set; }
        public CharacterObject MeleeEliteMilitiaTroop { get; set; }
        public CharacterObject RangedEliteMilitiaTroop { get; set; }
    }

    // Counts the troops of each kind; a count never goes below none.
    public class TroopRoster
    {
        private readonly Dictionary<CharacterObject, int> _counts = new Dictionary<CharacterObject, int>();

        public int GetTroopCount(CharacterObject troop)
        {
            return _counts.TryGetValue(troop, out int count) ? count : 0;
        }

        public void AddToCounts(CharacterObject character, int count)
        {
            _counts[character] = Math.Max(0, GetTroopCount(character) + count);
        }

        public void RemoveZeroCounts()
        {
            foreach (CharacterObject troop in _counts.Where(c => c.Value == 0).Select(c => c.Key).ToList())
            {
                _counts.Remove(troop);
            }
        }
    }

    public class MobileParty
    {
        public static MobileParty MainParty { get; set; }

        public float RecentEventsMorale { get; set; }

        public TroopRoster MemberRoster { get; } = new TroopRoster();
    }

    public class Town
    {
        public bool IsCastle { get; set; }

        public float Loyalty { get; set; }
    }

    public class Village
    {
        public float Hearth { get; set; }
    }

    public class Settlement
    {
        public static Settlement CurrentSettlement { get; set; }

        public Clan OwnerClan { get; set; }

        public IFaction MapFaction => OwnerClan?.MapFaction;

        public Town Town { get; set; }

        public Village Village { get; set; }

        public bool IsTown => Town != null && !Town.IsCastle;

        public bool IsCastle => Town != null && Town.IsCastle;

        public bool IsVillage => Village != null;

        public List<Hero> Notables { get; } = new List<Hero>();

        public MobileParty MilitaParty { get; set; }

        public CultureObject Culture { get; set; }

        public float Prosperity { get; set; }

        public List<Village> BoundVillages { get; } = new List<Village>();
    }
}

namespace TaleWorlds.CampaignSystem.GameMenus
{
    public delegate void OnInitDelegate(MenuCallbackArgs args);

    public class MenuCallbackArgs
    {
        public GameMenuOption.LeaveType optionLeaveType;
    }

    public class GameMenuOption
    {
        public enum LeaveType
        {
            Leave,
            Manage
        }

        public delegate bool OnConditionDelegate(MenuCallbackArgs args);

        public delegate void OnConsequenceDelegate(MenuCallbackArgs args);

        public GameMenuOption(string text, OnConditionDelegate onCondition, OnConsequenceDelegate onConsequence)
        {
            Text = text;
            OnCondition = onCondition;
            OnConsequence = onConsequence;
        }

        public string Text { get; }
        public OnConditionDelegate OnCondition { get; }
        public OnConsequenceDelegate OnConsequence { get; }
    }

    public class GameMenu
    {
        public GameMenu(string text)
        {
            Text = text;
        }

        public static string CurrentMenuId { get; private set; }

        public string Text { get; }
        public List<GameMenuOption> Options { get; } = new List<GameMenuOption>();

        /// <summary>
        /// Only the id changes; the game also opens the menu and runs its init delegate.
        /// </summary>
        public static void SwitchToMenu(string menuId)
        {
            CurrentMenuId = menuId;
        }
    }
}

namespace TaleWorlds.CampaignSystem.Actions
{
    public static class GiveGoldAction
    {
        /// <summary>
        /// Only the hero loses gold here; in the game the settlement's side receives it.
        /// </summary>
        public static void ApplyForCharacterToSettlement(Hero giverHero, Settlement settlement, int goldAmount)
        {
            giverHero.Gold -= goldAmount;
        }

        public static void ApplyForSettlementToCharacter(Settlement giverSettlement, Hero hero, int goldAmount)
        {
            hero.Gold += goldAmount;
        }
    }

    public static class ChangeRelationAction
    {
        /// <summary>
        /// affectRelatives and showQuickNotification are ignored, so no relative changes and no
        /// notification appears, as the game does when they are true.
        /// </summary>
        public static void ApplyPlayerRelation(Hero gainedRelationWith, int relation, bool affectRelatives, bool showQuickNotification)
        {
            gainedRelationWith.ChangeRelation(Hero.MainHero, relation);
        }
    }
}
