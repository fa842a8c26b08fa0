/*
 * Runs SettingPrivacy.Program against a fresh copy of the device data, mapping its widget type to
 * an id. The tests click through the category list and an app's package page and flip privacy
 * switches. They then check the dumps of window 1, the host lines in the output and the policy
 * changes in Log.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static Tests.Device;

namespace Tests
{
    public class SettingPrivacyTests
    {
        /// <summary>
        /// Index paths of the back buttons on the first and second pages, and of the switches on
        /// items 1 and 2 of the package list.
        /// </summary>
        private const string FirstBack = "1/0/0/0/0", SecondBack = "1/0/1/0/0", PhotosSwitch = "1/0/1/1/1/2", MapsSwitch = "1/0/1/1/2/2";

        private static string Run(string script)
        {
            // A fresh copy for each run keeps policy changes made by one test out of the next.
            UseFreshDeviceData();
            var widgets = new Dictionary<Type, string> { { typeof(SettingPrivacy.WidgetSettingPrivacy), "privacy@org.tizen.cssetting-privacy" } };
            return Device.Run(new SettingPrivacy.Program(widgets), script);
        }

        /// <summary>
        /// Hides Device.Dumps because these dumps begin with "Window 1 ". Taking [1..] drops the
        /// text before the first block.
        /// </summary>
        private static string[] Dumps(string output) => output.Split("Window 1 ")[1..];

        [Fact]
        public void ListsCategoriesUnderTitleAndBackSendsPop()
        {
            string output = Run("dump\nclick " + FirstBack + "\n");
            string dump = Dumps(output)[0];
            Assert.Contains("AppBar 1/0/0/0 text=\"Privacy settings\"", dump);
            // Comparing positions checks that the categories appear in order, and accounts > 0
            // also requires that Accounts is found.
            int accounts = dump.IndexOf("text=\"Accounts\""), camera = dump.IndexOf("text=\"Camera\""), calendar = dump.IndexOf("text=\"Calendar\"");
            Assert.True(accounts > 0 && camera > accounts && calendar > camera);
            // Back on the first page sends the host a POP action instead of closing the app.
            Assert.Contains("host: content info WIDGET_ACTION=POP", output);
            Assert.Throws<ArgumentException>(() => SettingPrivacy.API.PrivilegeChecker.GetPrivacyDisplay("http://tizen.org/privacy/none"));
        }

        [Fact]
        public void CategoryOpensItsPackagesOnceUntilBack()
        {
            // Clicking Location twice must open only one page, so no 1/0/2 appears. Calendar has
            // no packages and shows the empty-list texts.
            var dumps = Dumps(Run("click Location\nclick Location\ndump\nclick " + SecondBack + "\nclick Calendar\ndump\n"));
            Assert.Contains("AppBar 1/0/1/0 text=\"Location\"", dumps[0]);
            Assert.DoesNotContain("1/0/2", dumps[0]);
            Assert.Contains("DefaultLinearItem 1/0/1/1/1 text=\"Photos\"", dumps[0]);
            Assert.Contains("url=/usr/share/icons/photos.png", dumps[0]);
            Assert.Contains("selected=False", Line(dumps[0], PhotosSwitch));
            Assert.Contains("DefaultLinearItem 1/0/1/1/2 text=\"Maps\"", dumps[0]);
            Assert.Contains("AppBar 1/0/1/0 text=\"Calendar\"", dumps[1]);
            Assert.Contains("text=\"No apps\"", dumps[1]);
            Assert.Contains("text=\"After you download apps that use Calendar, they will be shown here.\"", dumps[1]);
        }

        [Fact]
        public void SwitchSetsEveryPairAndEndsRunningApps()
        {
            // Photos is switched off, then the Camera page is reopened to show it off, then
            // switched back on. Maps is switched on and then off, and Camera is reopened again to
            // show Photos on. Each switch logs the new policy and terminates every running app of
            // the package, both photos apps included.
            string output = Run("click Camera\nselect " + PhotosSwitch + " false\nclick " + SecondBack + "\nclick Camera\ndump\n"
                + "select " + PhotosSwitch + " true\nclick " + SecondBack + "\nclick Location\nselect " + MapsSwitch + " true\nselect " + MapsSwitch + " false\nclick " + SecondBack + "\nclick Camera\ndump\n");
            var dumps = Dumps(output);
            Assert.Contains("org.example.photos has been updated with a new policy: Ask user", Log);
            Assert.Contains("host: app terminated org.example.photos.main", output);
            Assert.Contains("host: app terminated org.example.photos.viewer", output);
            Assert.Contains("selected=False", Line(dumps[0], PhotosSwitch));
            Assert.Contains("org.example.photos has been updated with a new policy: Allow", Log);
            Assert.Contains("org.example.maps has been updated with a new policy: Deny", Log);
            Assert.Contains("host: app terminated org.example.maps", output);
            Assert.Contains("selected=True", Line(dumps[1], PhotosSwitch));
            // A filter for an application with no policy entries gives null. The entry is freed
            // once the check is done.
            IntPtr filter = SettingPrivacy.API.SecurityManager.PolicyEntryNew();
            SettingPrivacy.API.SecurityManager.PolicyEntrySetApplication(filter, "org.example.none");
            Assert.Null(SettingPrivacy.API.SecurityManager.GetPolicy(filter));
            SettingPrivacy.API.SecurityManager.PolicyEntryFree(filter);
        }

        [Fact]
        public void BackExits()
        {
            // Back key down exits, so only the dump before it appears.
            Assert.Single(Dumps(Run("dump\nkey XF86Back down\ndump\n")));
        }
    }
}
