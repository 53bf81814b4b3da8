/*
 * Checks that the settings file is written with defaults on first use, and that a changed value
 * reads back from disk. It also checks that a file that fails to load is left untouched when the
 * user declines to recreate it, and that a negative stored window position reads back as zero.
 * Each test gets a fresh temporary folder as XDG_CONFIG_HOME, and config.xml is looked up beneath
 * that folder. The variable is restored and the folder deleted on dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using WinApp = System.Windows.Forms.Application;

namespace OctaneRenderPlugin.Tests
{
    /// <summary>
    /// The environment variable is process-wide, so these tests share a named xUnit collection and
    /// do not run in parallel with each other.
    /// </summary>
    [Collection("Configuration")]
    public class ConfigurationTests : IDisposable
    {
        private readonly string m_Home;
        private readonly string m_OldHome;

        public ConfigurationTests()
        {
            m_OldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // The "N" format gives the GUID as 32 hex digits without hyphens, so every test gets
            // its own folder name.
            m_Home = Path.Combine(Path.GetTempPath(), "cfgtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_Home);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_OldHome);
            Directory.Delete(m_Home, true);
        }

        private string ConfigFile()
        {
            // Searches every subfolder because only the file name is known. Indexing [0] throws if
            // no config.xml has been written yet.
            return Directory.GetFiles(m_Home, "config.xml", SearchOption.AllDirectories)[0];
        }

        [Fact]
        public void FirstUseWritesDefaultsAndAChangedValueReadsBackFromDisk()
        {
            Configuration first = new Configuration();
            Assert.Contains("<RefreshRate>200</RefreshRate>", File.ReadAllText(ConfigFile()));

            first.m_ConfigurationData.RefreshRate = 750;
            first.m_ConfigurationData.OctaneLivePassword = "s3cret";
            first.SaveSettings();

            // The password must not appear in the file as typed, yet a new Configuration must
            // still give it back.
            Assert.DoesNotContain("s3cret", File.ReadAllText(ConfigFile()));
            ConfigurationData read = new Configuration().m_ConfigurationData;
            Assert.Equal(new object[] { 750, "s3cret" }, new object[] { read.RefreshRate, read.OctaneLivePassword });
        }

        [Fact]
        public void AFileThatFailsToLoadIsKeptWhenTheUserDoesNotRecreateIt()
        {
            new Configuration();
            File.WriteAllText(ConfigFile(), "<ConfigurationData><RefreshRate>750</Refre");
            // Runs whenever the UI thread goes idle, including inside the modal prompt the broken
            // file raises. It clicks "No" on the last open form, and does nothing if that form has
            // no such button.
            EventHandler answerNo = (s, e) => AddIn.All(WinApp.OpenForms.Cast<Form>().Last()).OfType<Button>().FirstOrDefault(b => b.Text == "No")?.PerformClick();
            WinApp.Idle += answerNo;
            try
            {
                // A load that fails and is not recreated falls back to the default rate of 200,
                // not the 750 in the damaged file.
                Assert.Equal(200, new Configuration().m_ConfigurationData.RefreshRate);
            }
            finally
            {
                // Removed in finally so that the handler cannot click buttons in later tests.
                WinApp.Idle -= answerNo;
            }
            Assert.Equal("<ConfigurationData><RefreshRate>750</Refre", File.ReadAllText(ConfigFile()));
        }

        [Fact]
        public void NegativeStoredWindowPositionReadsBackAsZero()
        {
            Configuration configuration = new Configuration();
            string xml = File.ReadAllText(ConfigFile());
            // Relies on the value written by the first Configuration appearing in exactly this
            // element form. Otherwise Replace changes nothing and the test reads back the old
            // value.
            xml = xml.Replace("<SetupX>" + configuration.m_ConfigurationData.SetupX + "</SetupX>", "<SetupX>-1200</SetupX>");
            File.WriteAllText(ConfigFile(), xml);

            Assert.Equal(0, new Configuration().m_ConfigurationData.SetupX);
        }
    }
}
