/*
 * Tests how the Rulership module loads, using a private copy of the installed module XML files so
 * that a test can delete or rewrite them without touching the originals. The constructor copies
 * every .xml under Modules into a random temp folder, points BasePath.Name at it, and clears the
 * ConfigLoader singleton and the message list. Dispose puts the path back, clears the singleton
 * again and deletes the copy. BasePath.Name, ConfigLoader.instance and InformationManager.Messages
 * are static and shared by all tests, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Rulership.Example;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Library;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rulership.Tests
{
    // Each test works on its own copy of the module's files.
    public class LoadingTests : IDisposable
    {
        /// <summary>
        /// Ends in "/" to match BasePath.Name's trailing-slash form, so paths can be built by plain
        /// concatenation such as module_copy + "Modules/...".
        /// </summary>
        private readonly string module_copy = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        /// <summary>
        /// Read before the constructor overwrites BasePath.Name, so that Dispose can restore it.
        /// </summary>
        private readonly string installed = BasePath.Name;

        public LoadingTests()
        {
            foreach (string file in Directory.GetFiles(installed + "Modules", "*.xml", SearchOption.AllDirectories))
            {
                // Keeps the path relative to the install folder, so
                // "<installed>Modules/Rulership/Settings.xml" becomes
                // "<module_copy>Modules/Rulership/Settings.xml".
                string copy = module_copy + Path.GetRelativePath(installed, file);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            BasePath.Name = module_copy;
            // Forces the next ConfigLoader.Instance to read Settings.xml from the copy, instead of
            // reusing a config loaded by an earlier test.
            ConfigLoader.instance = null;
            InformationManager.Messages.Clear();
        }

        public void Dispose()
        {
            BasePath.Name = installed;
            ConfigLoader.instance = null;
            Directory.Delete(module_copy, true);
        }

        private static string[] titles(string kind)
        {
            // Lists the petition titles in file order, to compare them with the ChoiceGrabber
            // lists.
            return XElement.Load(BasePath.Name + "Modules/Rulership/rulership_choices/" + kind + ".xml").Elements("petition").Select(p => p.Element("title").Value).ToArray();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void loading_the_mod_adds_the_behaviour_with_every_petition_or_nothing(bool loaded)
        {
            Host.start(loaded);
            Assert.Equal("RulershipBehaviour", Host.starter.Behaviors.Single().GetType().Name);
            Assert.Equal(titles("town"), ChoiceGrabber.town_petitions.Select(p => p.title));
            Assert.Equal(titles("village"), ChoiceGrabber.village_petitions.Select(p => p.title));
            Assert.Equal(titles("castle"), ChoiceGrabber.castle_petitions.Select(p => p.title));

            // A game whose type is a plain GameType rather than a Campaign must get no behaviour
            // from either hook.
            CampaignGameStarter starter = new CampaignGameStarter();
            new SubModule().OnGameLoaded(new Game(new GameType()), starter);
            new SubModule().OnCampaignStart(new Game(new GameType()), starter);
            Assert.Empty(starter.Behaviors);

            // With castle.xml gone, the two hooks on a Campaign game add nothing, and each hook
            // posts one "missing files" message, which is why exactly 2 messages are expected.
            File.Delete(module_copy + "Modules/Rulership/rulership_choices/castle.xml");
            InformationManager.Messages.Clear();
            new SubModule().OnGameLoaded(new Game(new Campaign()), starter);
            new SubModule().OnCampaignStart(new Game(new Campaign()), starter);
            Assert.Empty(starter.Behaviors);
            Assert.All(InformationManager.Messages, m => Assert.Equal("Rulership could not load - missing files", m.Information));
            Assert.Equal(2, InformationManager.Messages.Count);
        }

        [Fact]
        public void settings_come_from_the_file_or_the_fallback()
        {
            string settings = module_copy + "Modules/Rulership/Settings.xml";
            // Changes petition_time from 6 to 9. The constructor cleared the singleton, so the
            // first Instance access reads this edited file; large_gold_amount keeps its file value
            // of 1000.
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("<petition_time>6</petition_time>", "<petition_time>9</petition_time>"));
            Assert.Equal(9f, ConfigLoader.Instance.Config.petition_time);
            Assert.Equal(1000, ConfigLoader.Instance.Config.large_gold_amount);

            // Truncated XML cannot be parsed. The expected 2000 differs from the file's 1000,
            // which shows the built-in fallback values are used, and exactly one error message is
            // posted.
            File.WriteAllText(settings, "<Config><petition_time>");
            ConfigLoader.instance = null;
            Assert.Equal(6f, ConfigLoader.Instance.Config.petition_time);
            Assert.Equal(2000, ConfigLoader.Instance.Config.large_gold_amount);
            Assert.StartsWith("Failed to load config, ", InformationManager.Messages.Single().Information);
        }
    }
}
