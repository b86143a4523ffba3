using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.GameMenus;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;

namespace Rulership
{
    /// <summary>
    /// Loads the petition pools for towns, villages and castles from three XML files in the module
    /// folder. verify_integrity must run before populate_petitions, because it creates the lists
    /// that the loader appends to.
    /// </summary>
    public static class ChoiceGrabber
    {
        public static string base_path = BasePath.Name + "Modules/Rulership/rulership_choices/";
        public static string town_path = base_path + "town.xml";
        public static string village_path = base_path + "village.xml";
        public static string castle_path = base_path + "castle.xml";
        public static List<Petition> town_petitions;
        public static List<Petition> village_petitions;
        public static List<Petition> castle_petitions;
        public static bool verify_integrity()
        {
            // The paths are rebuilt on each call, so they use BasePath.Name as it is when the
            // check runs, not as it was when the class was first touched.
            ChoiceGrabber.base_path = BasePath.Name + "Modules/Rulership/rulership_choices/";
            ChoiceGrabber.town_path = ChoiceGrabber.base_path + "town.xml";
            ChoiceGrabber.village_path = ChoiceGrabber.base_path + "village.xml";
            ChoiceGrabber.castle_path = ChoiceGrabber.base_path + "castle.xml";
            // The lists are replaced before any file check, so a false return still leaves three
            // empty lists that are not null. Calling this again discards any petitions loaded
            // earlier.
            ChoiceGrabber.town_petitions = new List<Petition>();
            ChoiceGrabber.village_petitions = new List<Petition>();
            ChoiceGrabber.castle_petitions = new List<Petition>();
            
            // If any one of the three files is missing, the whole check fails. Only existence is
            // tested here; the contents are not parsed.
            if (!File.Exists(ChoiceGrabber.town_path))
            {
                return false;
            }
            if (!File.Exists(ChoiceGrabber.village_path))
            {
                return false;
            }
            if (!File.Exists(ChoiceGrabber.castle_path))
            {
                return false;
            }
            InformationManager.DisplayMessage(new InformationMessage(new TextObject(ChoiceGrabber.town_path).ToString(), Colors.Red));
            return true;
        }
        public static void populate_petitions()
        {
            try
            {
                // Each file loads in its own try block, so a broken town file does not stop
                // villages and castles from loading.
                var xmlTown = XElement.Load(ChoiceGrabber.town_path);
                // Only direct <petition> children of the root are read. Each must have all eight
                // child elements. A missing one makes Element return null, .Value throws, and the
                // catch ends this file's loop; petitions added before the bad one stay in the
                // list.
                var petitionsTown = xmlTown.Elements("petition");
                foreach (var e in petitionsTown)
                {
                    Petition petition = new Petition();
                    petition.title = e.Element("title").Value;
                    petition.text = e.Element("text").Value;
                    petition.option1 = e.Element("option1").Value;
                    petition.option2 = e.Element("option2").Value;
                    petition.consequence1 = e.Element("consequence1").Value;
                    petition.consequence2 = e.Element("consequence2").Value;
                    petition.benefit1 = e.Element("benefit1").Value;
                    petition.benefit2 = e.Element("benefit2").Value;
                    ChoiceGrabber.town_petitions.Add(petition);
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(petition.title).ToString(), Colors.Red));
                }
            }
            catch (Exception e)
            {
                // The failure is shown as a dialog with the full exception text instead of being
                // rethrown, so the game keeps running with a partial or empty pool.
                InformationManager.ShowInquiry(
                    new InquiryData(new TextObject("{=EWD4Op6d}Exception Thrown in town-path").ToString(), new TextObject(e.ToString() + "\n\nPlease attach as a screenshot to any bug reports.").ToString(),
                    true, false, new TextObject("{=yS7PvrTD}OK").ToString(), null, null, null, ""), false);
            }
            try
            {
                var xmlVillage = XElement.Load(ChoiceGrabber.village_path);
                var petitionsVillage = xmlVillage.Elements("petition");
                foreach (var e in petitionsVillage)
                {
                    Petition petition = new Petition();
                    petition.title = e.Element("title").Value;
                    petition.text = e.Element("text").Value;
                    petition.option1 = e.Element("option1").Value;
                    petition.option2 = e.Element("option2").Value;
                    petition.consequence1 = e.Element("consequence1").Value;
                    petition.consequence2 = e.Element("consequence2").Value;
                    petition.benefit1 = e.Element("benefit1").Value;
                    petition.benefit2 = e.Element("benefit2").Value;
                    ChoiceGrabber.village_petitions.Add(petition);
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(petition.title).ToString(), Colors.Red));
                }
            }
            catch (Exception e)
            {
                InformationManager.ShowInquiry(
                    new InquiryData(new TextObject("{=EWD4Op6d}Exception Thrown in village-path").ToString(), new TextObject(e.ToString() + "\n\nPlease attach as a screenshot to any bug reports.").ToString(),
                    true, false, new TextObject("{=yS7PvrTD}OK").ToString(), null, null, null, ""), false);
            }
            try
            {
                var xmlCastle = XElement.Load(ChoiceGrabber.castle_path);
                var petitionsCastle = xmlCastle.Elements("petition");
                foreach (var e in petitionsCastle)
                {
                    Petition petition = new Petition();
                    petition.title = e.Element("title").Value;
                    petition.text = e.Element("text").Value;
                    petition.option1 = e.Element("option1").Value;
                    petition.option2 = e.Element("option2").Value;
                    petition.consequence1 = e.Element("consequence1").Value;
                    petition.consequence2 = e.Element("consequence2").Value;
                    petition.benefit1 = e.Element("benefit1").Value;
                    petition.benefit2 = e.Element("benefit2").Value;
                    ChoiceGrabber.castle_petitions.Add(petition);
                    InformationManager.DisplayMessage(new InformationMessage(new TextObject(petition.title).ToString(), Colors.Red));
                }
            }
            catch (Exception e)
            {
                InformationManager.ShowInquiry(
                    new InquiryData(new TextObject("{=EWD4Op6d}Exception Thrown in castle-path").ToString(), new TextObject(e.ToString() + "\n\nPlease attach as a screenshot to any bug reports.").ToString(),
                    true, false, new TextObject("{=yS7PvrTD}OK").ToString(), null, null, null, ""), false);
            }
        }
    }
}
