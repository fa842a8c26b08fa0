/*
 * Runs TaskBar.Program against fresh device data and checks the bar's layout, app launches and pin
 * lists. It also covers the more menu and delete dialog, input regions, theme changes and screen
 * resizes. Host lines in the output carry launches, uninstalls and input regions. A probe subclass
 * keeps references to compare across a theme change.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.Components;
using Xunit;
using static Tests.Device;

namespace Tests
{
    public class TaskBarTests
    {
        /// <summary>
        /// Index paths of the app list, the add view and the add button inside it.
        /// </summary>
        private const string Apps = "0/0/2", AddView = "0/0/3", AddButton = "0/0/3/0";

        /// <summary>
        /// Keeps the bar and the scrollbar it had right after creation, so a later test can see
        /// whether the scrollbar was replaced.
        /// </summary>
        private class ProbeProgram : TaskBar.Program
        {
            public ScrollableBase Bar;
            public Scrollbar FirstScrollbar;

            protected override void OnCreate()
            {
                base.OnCreate();
                Bar = (ScrollableBase)Find("0/0");
                FirstScrollbar = Bar.Scrollbar;
            }
        }

        private static string Run(string script)
        {
            // Unpinning and deleting change the device data, so each run starts from its own copy.
            UseFreshDeviceData();
            return Device.Run(new TaskBar.Program(), script);
        }

        [Fact]
        public void BarAtBottomWithSpacerListsAndCorners()
        {
            // At 1080 high the 64-high bar sits at y 1016. Between parts there is an 8-pixel gap:
            // the spacer ends at 776, the app list starts at 784, the add view at 784 + 216 + 8 =
            // 1008, and the second list at 1064. At 360 wide the corners square off and the spacer
            // shrinks to 8.
            var dumps = Dumps(Run("dump\nresize 360 1080\ndump\n"));
            Assert.Contains("MainView 0/0 size=1920x64 pos=0,1016 bg=#FAFAFAFF radius=24,24,0,0", dumps[0]);
            Assert.Contains("View 0/0/1 size=776x64 pos=0,0", dumps[0]);
            Assert.Contains("BaseView 0/0/2 name=\"BaseView\" size=216x64 pos=784,0", dumps[0]);
            Assert.Contains("View 0/0/3 size=48x64 pos=1008,0", dumps[0]);
            Assert.Contains("BaseView 0/0/4 name=\"BaseView\" size=104x64 pos=1064,0", dumps[0]);
            Assert.Contains("url=/usr/share/icons/notes.png", Line(dumps[0], "0/0/2/0/0/0"));
            Assert.Contains("radius=0,0,0,0", Line(dumps[1], "0/0"));
            Assert.Contains("View 0/0/1 size=8x64", dumps[1]);
        }

        [Fact]
        public void AppListReplacedOrClearedKeepsTheListsAndButtons()
        {
            // BaseView is built directly. Its list is set, replaced and then set to null, and the
            // caller's list must stay unchanged while the view keeps two children.
            var view = new TaskBar.Views.BaseView();
            var item = new TaskBar.ViewModels.AppItemInfo { IconUrl = "a.png", MoreMenuItems = new List<string>() };
            var first = new List<TaskBar.ViewModels.AppItemInfo> { item };
            view.AppList = first;
            view.AppList = new List<TaskBar.ViewModels.AppItemInfo> { item, item };
            view.AppList = null;
            Assert.Single(first);
            Assert.Equal(2u, view.ChildCount);
        }

        [Fact]
        public void TapLaunchesAppAndShowsItsIndicator()
        {
            // Tapping the first app launches it and makes its indicator visible. The second app's
            // indicator is already not at 0 opacity.
            string output = Run("dump\nclick 0/0/2/0/0\ndump\n");
            Assert.Contains("host: launch org.example.notes", output);
            var dumps = Dumps(output);
            Assert.Contains("opacity=0 ", Line(dumps[0], "0/0/2/0/1"));
            Assert.DoesNotContain("opacity=0 ", Line(dumps[1], "0/0/2/0/1"));
            Assert.DoesNotContain("opacity=0 ", Line(dumps[0], "0/0/2/1/1"));
        }

        [Fact]
        public void MoreMenuDimsOthersAndUnpins()
        {
            // A long press on the second app opens Unpin and Delete, dims the other app and greys
            // the bar. Unpin closes the menu, so the add button then pins only notes.
            string output = Run("longpress 0/0/2/1 started\ndump\nclick Unpin\ndump\nclick " + AddButton + "\n");
            var dumps = Dumps(output);
            Assert.Contains("MenuItem 0/2/0 text=\"Unpin\"", dumps[0]);
            Assert.Contains("MenuItem 0/2/1 text=\"Delete\"", dumps[0]);
            Assert.Contains("opacity=0.5", Line(dumps[0], "0/0/2/0"));
            Assert.DoesNotContain("opacity", Line(dumps[0], "0/0/2/1"));
            Assert.Contains("bg=#C8C8C8FF", Line(dumps[0], "0/0"));
            Assert.DoesNotContain("Menu", dumps[1]);
            Assert.Contains("bg=#FAFAFAFF", Line(dumps[1], "0/0"));
            Assert.Contains("host: launch org.tizen.apps Mode=Pin PinnedApps=org.example.notes\n", output.Replace("\r", ""));
        }

        [Fact]
        public void DeleteConfirmationCancelDeleteOrTouchOutside()
        {
            // Four rounds of the delete dialog: Cancel, a touch outside, then two confirmed
            // deletes. The fourth round first clicks 0/0/4/0/0 and then deletes the entry at
            // 0/0/2/3, which the assertions expect to be contacts.
            string output = Run("longpress 0/0/2/0 started\nclick Delete\ndump\nclick Cancel\ndump\n"
                + "longpress 0/0/2/0 started\nclick Delete\ntouch 0/1 down\ndump\n"
                + "longpress 0/0/2/0 started\nclick Delete\nclick Delete\ndump\n"
                + "click 0/0/4/0/0\nlongpress 0/0/2/3 started\nclick Delete\nclick Delete\ndump\n");
            var dumps = Dumps(output);
            Assert.Contains("text=\"Delete App from the Device\"", dumps[0]);
            Assert.DoesNotContain("AlertDialog", dumps[1]);
            Assert.DoesNotContain("AlertDialog", dumps[2]);
            Assert.Contains("notes.png", dumps[2]);
            Assert.Contains("host: package uninstalled org.example.notes", output);
            Assert.DoesNotContain("notes.png", dumps[3]);
            Assert.Contains("host: package uninstalled org.example.contacts", output);
            Assert.DoesNotContain("contacts.png", dumps[4]);
            // Each input-region line counts as "full" when it covers the whole 1920x1080 screen,
            // and as "bar" otherwise. The expected sequence alternates, starting and ending on the
            // bar.
            var regions = output.Split('\n').Where(l => l.StartsWith("host: input region")).Select(l => l.Contains("0,0 1920x1080") ? "full" : "bar");
            Assert.Equal("bar full bar full bar full bar full bar full bar full bar full bar full bar", string.Join(" ", regions));
        }

        [Fact]
        public void AddButtonLaunchesAppsInPinMode()
        {
            // The pinned package ids are passed to the launch joined by commas.
            string output = Run("click " + AddButton + "\n");
            Assert.Contains("host: launch org.tizen.apps Mode=Pin PinnedApps=org.example.notes,org.example.maps", output);
        }

        [Fact]
        public void LongPressOnAddPostsAddAppsMenu()
        {
            // The add menu opens at x 1008, the add view's x. Add apps launches the pin mode and
            // returns the input region to the bar at 0,1016. After the click on 0/0/4/0/0, the
            // same long press opens the menu at x 1064.
            string output = Run("longpress " + AddView + " started\ndump\nclick Add apps\ndump\n"
                + "longpress " + AddView + " started\ntouch Scrim down\nclick 0/0/4/0/0\nlongpress " + AddView + " started\ndump\n");
            var dumps = Dumps(output);
            Assert.Contains("MenuItem 0/2/0 text=\"Add apps\"", dumps[0]);
            Assert.Contains("pos=1008,972", Line(dumps[0], "0/2"));
            Assert.Contains("host: input region 0,0 1920x1080", output);
            Assert.Contains("host: launch org.tizen.apps Mode=Pin", output);
            Assert.DoesNotContain("Menu", dumps[1]);
            Assert.Contains("PinnedApps=org.example.notes,org.example.maps\nhost: input region 0,1016 1920x64", output.Replace("\r", ""));
            Assert.Contains("pos=1064,972", Line(dumps[2], "0/2"));
        }

        [Fact]
        public void ThemeChangeRecoloursAndRebuildsScrollbar()
        {
            // Device.Run is called directly, so fresh device data must be set up here, just before
            // it.
            var app = new ProbeProgram();
            UseFreshDeviceData();
            // The theme is switched while the add menu is open, while the app menu is open and
            // after Delete opens the dialog.
            var dumps = Dumps(Device.Run(app, "longpress " + AddView + " started\ntheme org.tizen.default-dark-theme\ndump\n"
                + "touch Scrim down\nlongpress 0/0/2/1 started\ntheme org.tizen.default-light-theme\ndump\n"
                + "click Delete\ntheme org.tizen.default-dark-theme\ndump\n"));
            Assert.Contains("bg=#1D1A21FF", Line(dumps[0], "0/2"));
            Assert.Contains("color=#FDFDFDFF", Line(dumps[0], "0/2/0"));
            Assert.Contains("bg=#2B2730FF", Line(dumps[0], "0/0/4/0"));
            Assert.Contains("bg=#FF8A00FF", Line(dumps[0], "0/0/2/1/1"));
            Assert.Contains("bg=#FFFFFFFF", Line(dumps[1], "0/2"));
            Assert.Contains("color=#090E21FF", Line(dumps[1], "0/2/0"));
            Assert.Contains("bg=#EEEEEEFF", Line(dumps[1], "0/0/4/0"));
            Assert.Contains("bg=#FF6200FF", Line(dumps[1], "0/0/2/1/1"));
            Assert.Contains("bg=#FAFAFAFF", Line(dumps[1], "0/0"));
            Assert.Contains("bg=#16131AFF", Line(dumps[2], "0/1/0"));
            // The scrollbar kept at creation is no longer the bar's scrollbar, and the final dump
            // shows only one Scrollbar.
            Assert.NotSame(app.FirstScrollbar, app.Bar.Scrollbar);
            Assert.Single(dumps[2].Split("Scrollbar").Skip(1));
        }

        [Fact]
        public void DisplaySizeChangeRebuildsGeometry()
        {
            // A resize closes an open menu and moves the bar to y 720 - 64 = 656 at the new width,
            // with the input region following.
            string output = Run("longpress " + AddView + " started\nresize 1280 720\ndump\n");
            string dump = Dumps(output)[0];
            Assert.Contains("MainView 0/0 size=1280x64 pos=0,656", dump);
            Assert.DoesNotContain("Menu", dump);
            Assert.Contains("host: input region 0,656 1280x64", output);
        }
    }
}
