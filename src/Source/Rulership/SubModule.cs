/*
 * Registers the Rulership campaign logic both when a saved game is loaded and when a new campaign
 * starts, using the same steps in each case. For campaign games, ChoiceGrabber.verify_integrity is
 * checked first, then ChoiceGrabber.populate_petitions runs, and only then is a RulershipBehaviour
 * added to the starter. Other game types are ignored.
 */
using System.Timers;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;


namespace Rulership {
    public class SubModule : MBSubModuleBase {

        protected override void OnSubModuleLoad()
        {

        }

        public override void OnGameLoaded(Game game, object initializerObject)
        {
            if (game.GameType is Campaign)
            {
                if (ChoiceGrabber.verify_integrity())
                {
                    ChoiceGrabber.populate_petitions();
                    ((CampaignGameStarter)initializerObject).AddBehavior(new RulershipBehaviour());
                    return; 
                }
                // A failed check adds no behaviour, so only this red message appears.
                InformationManager.DisplayMessage(new InformationMessage(new TextObject("Rulership could not load - missing files").ToString(), Colors.Red));
                return;
            }
        }

        /// <summary>
        /// Repeats the OnGameLoaded steps for a newly started campaign.
        /// </summary>
        public override void OnCampaignStart(Game game, object starterObject)
        {
            if (game.GameType is Campaign) 
            {
                if (ChoiceGrabber.verify_integrity())
                {
                    ChoiceGrabber.populate_petitions();
                    ((CampaignGameStarter)starterObject).AddBehavior(new RulershipBehaviour());
                    return;
                }
                InformationManager.DisplayMessage(new InformationMessage(new TextObject("Rulership could not load - missing files").ToString(), Colors.Red));
                return;
            }
        }
    }
}
