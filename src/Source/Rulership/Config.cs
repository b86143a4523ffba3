/*
 * Loads the mod's petition and reward settings once from an XML file and exposes them through a
 * lazily created ConfigLoader. The first read of ConfigLoader.Instance builds the loader, and its
 * constructor deserializes Settings.xml into a Config. Later reads return that same object, so
 * changes to the file are not picked up by an existing loader. If reading or parsing fails, a red
 * in-game message is shown and a hard-coded Config is used instead.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.CampaignSystem;

namespace Rulership
{
    /// <summary>
    /// The public field initializers act as defaults: XmlSerializer runs the parameterless
    /// constructor first, so any element missing from Settings.xml keeps the value written here.
    /// </summary>
    public class Config
    {
        public float petition_chance = 1.00f;
        public float petition_time = 6.00f; // Number of hours between petitions

        // Config File for Reward (gold, prosperity, etc.).
        public int  small_gold_amount = 100;
        public int  medium_gold_amount = 500;
        public int  large_gold_amount = 1000;
        public float  small_loyalty_amount = 10.00f;
        public float  medium_loyalty_amount = 25.00f;
        public float  large_loyalty_amount = 50.00f;
        public float  small_morale_amount = 5.00f;
        public float  medium_morale_amount = 15.00f;
        public float  large_morale_amount = 25.00f;
        public float  small_prosperity_amount = 200.00f;
        public float  medium_prosperity_amount = 500.00f;
        public float  large_prosperity_amount = 1000.00f;
        public float  small_hearth_amount = 100.00f;
        public float  medium_hearth_amount = 250.00f;
        public float  large_hearth_amount = 500.00f;
        public int  small_militia_amount = 25;
        public int  medium_militia_amount = 50;
        public int  large_militia_amount = 100;
        public int  small_elite_militia_amount = 10;
        public int  medium_elite_militia_amount = 25;
        public int  large_elite_militia_amount = 50;
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the object before it
        /// fills in the fields.
        /// </summary>
        public Config()
        {

        }
    }

    // Singleton.
    public class ConfigLoader
    {
        public static ConfigLoader instance;

        public static ConfigLoader Instance
        {
            get
            {
                // The loader is created on first access rather than when the type loads, so the
                // settings file is read only when something first asks for the config.
                if (instance == null)
                {
                    instance = new ConfigLoader();
                }
                return instance;
            }
        }

        // Constructor that opens the config file or creates a default one.
        private ConfigLoader()
        {
            // The path is built from BasePath.Name followed by Modules, Rulership and
            // Settings.xml.
            this.Config = getConfig(System.IO.Path.Combine(BasePath.Name, "Modules", "Rulership", "Settings.xml"));
        }

        /// <summary>
        /// Only the constructor assigns this, so the loaded settings stay fixed for the life of the
        /// loader.
        /// </summary>
        public Config Config { get; private set; }

        // Actual configuration load method.
        private Config getConfig(string filePath)
        {
            try
            {
                using (StreamReader streamReader = new StreamReader(filePath))
                {
                    // The serializer matches XML element names to Config's public field names, so
                    // element names in Settings.xml must match them exactly.
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Config));
                    return (Config)xmlSerializer.Deserialize(streamReader);
                }
            }
            catch (Exception e)
            {
                // Any exception lands here, whether the file is missing or unreadable or the XML
                // is malformed; the player sees the exception message, and the load is not
                // retried.
                InformationManager.DisplayMessage(new InformationMessage("Failed to load config, using default native values due to: " + e.Message, Colors.Red));
                // Every field is set explicitly here, so on failure these values apply rather than
                // the field initializers in Config.
                return new Config()
                {
                    petition_chance = 1.00f,
                    petition_time = 6.00f,
                    small_gold_amount = 100,
                    medium_gold_amount = 500,
                    large_gold_amount = 2000,
                    small_loyalty_amount = 10.00f,
                    medium_loyalty_amount = 25.00f,
                    large_loyalty_amount = 50.00f,
                    small_morale_amount = 5.00f,
                    medium_morale_amount = 15.00f,
                    large_morale_amount = 25.00f,
                    small_prosperity_amount = 200.00f,
                    medium_prosperity_amount = 500.00f,
                    large_prosperity_amount = 1000.00f,
                    small_hearth_amount = 100.00f,
                    medium_hearth_amount = 250.00f,
                    large_hearth_amount = 500.00f,
                    small_militia_amount = 25,
                    medium_militia_amount = 50,
                    large_militia_amount = 100,
                    small_elite_militia_amount = 10,
                    medium_elite_militia_amount = 25,
                    large_elite_militia_amount = 50
                };
            }
        }
    }
}
