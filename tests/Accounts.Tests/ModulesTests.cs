/*
 * Checks that Modules saves and reloads the two flags and removes the startup shortcut. For each
 * test, XDG_DATA_HOME points at the temporary folder, and it is put back afterwards.
 */
using System;
using System.IO;
using BraviLix;
using Xunit;

namespace Accounts.Tests
{
    /// <summary>
    /// The settings and shortcuts of Modules, with the data folder under a temporary folder.
    /// </summary>
    public class ModulesTests : TempFolder
    {
        /// <summary>
        /// Read during construction, before the constructor body replaces it, so Dispose can
        /// restore it. Restoring a null value removes the variable.
        /// </summary>
        private readonly string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public ModulesTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path);
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            base.Dispose();
        }

        [Fact]
        public void SettingsAreSavedAndLoadedWithDefaultsWhenMissing()
        {
            ConfigInfo defaults = Modules.LoadConfig();
            // With no config.ini yet, both flags load as true.
            Assert.True(defaults._startup && defaults._desktop);

            Modules.SaveConfig(new ConfigInfo { _startup = false, _desktop = true });
            // The file is JSON, kept under Accounts in the data folder.
            Assert.Contains("\"_startup\":false", File.ReadAllText(Path + "/Accounts/config.ini"));
            ConfigInfo loaded = Modules.LoadConfig();
            Assert.False(loaded._startup);
            Assert.True(loaded._desktop);
        }

        [Fact]
        public void DeleteStartupLnkRemovesTheStartupShortcut()
        {
            string shortcut = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\精诚财务.lnk";
            Modules.CreateStartupLnk();
            Assert.True(File.Exists(shortcut));
            Modules.DeleteStartupLnk();
            Assert.False(File.Exists(shortcut));
        }
    }
}
