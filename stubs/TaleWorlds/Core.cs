// Stand-in for the API of Mount & Blade II: Bannerlord (TaleWorlds.Core, TaleWorlds.MountAndBlade).
using System;
using System.Collections.Generic;
using TaleWorlds.Library;

namespace TaleWorlds.Core
{
    public class GameType
    {
    }

    public class Game
    {
        public Game(GameType gameType)
        {
            GameType = gameType;
        }

        public GameType GameType { get; }
    }

    public class InformationMessage
    {
        /// <summary>
        /// The colour is ignored, unlike the game's coloured message.
        /// </summary>
        public InformationMessage(string information, Color color)
        {
            Information = information;
        }

        public string Information { get; }
    }

    public class InquiryData
    {
        public InquiryData(string titleText, string text, bool isAffirmativeOptionShown, bool isNegativeOptionShown,
            string affirmativeText, string negativeText, Action affirmativeAction, Action negativeAction, string soundEventPath)
        {
            TitleText = titleText;
            Text = text;
            IsNegativeOptionShown = isNegativeOptionShown;
            AffirmativeText = affirmativeText;
            NegativeText = negativeText;
            AffirmativeAction = affirmativeAction;
            NegativeAction = negativeAction;
        }

        public string TitleText { get; }
        public string Text { get; }
        public bool IsNegativeOptionShown { get; }
        public string AffirmativeText { get; }
        public string NegativeText { get; }
        public Action AffirmativeAction { get; }
        public Action NegativeAction { get; }
    }

    // Keeps the messages shown and the inquiry waiting for an answer, for the host to show and answer.
    public static class InformationManager
    {
        public static List<InformationMessage> Messages { get; } = new List<InformationMessage>();

        public static InquiryData Inquiry { get; set; }

        public static void DisplayMessage(InformationMessage message)
        {
            Messages.Add(message);
        }

        /// <summary>
        /// The pause flag is ignored and the inquiry is only stored for the host to answer; the
        /// game shows it as a popup.
        /// </summary>
        public static void ShowInquiry(InquiryData data, bool pauseGameActiveState = false)
        {
            Inquiry = data;
        }
    }
}

namespace TaleWorlds.MountAndBlade
{
    using TaleWorlds.Core;

    public abstract class MBSubModuleBase
    {
        protected virtual void OnSubModuleLoad()
        {
        }

        public virtual void OnGameLoaded(Game game, object initializerObject)
        {
        }

        public virtual void OnCampaignStart(Game game, object starterObject)
        {
        }
    }
}
