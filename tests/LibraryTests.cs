/*
 * Checks two MultiResourceManager classes for text lookup and fallback, and checks SettingView
 * through a small NUIApplication. The test app builds two setting rows; the test dumps their
 * visuals and flips a switch, and the handler logs each change to Log.
 */
using System;
using System.Globalization;
using System.Resources;
using SettingKeyboard;
using Tizen.NUI;
using Xunit;
using static Tests.Device;
using KeyboardText = SettingKeyboard.Resource.Resources;

namespace Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Both parts go through the same theory, each with its own MultiResourceManager.
        /// </summary>
        public static TheoryData<string> Parts => new TheoryData<string> { "Notifications", "Apps" };

        /// <summary>
        /// The base name picks a resource set in this test assembly, and "Apps" is the only value
        /// that selects the Apps manager.
        /// </summary>
        private static ResourceManager Manager(string part, string baseName) => part == "Apps"
            ? new Apps.Common.MultiResourceManager(baseName, typeof(LibraryTests).Assembly)
            : new Notifications.Common.MultiResourceManager(baseName, typeof(LibraryTests).Assembly);

        [Theory]
        [MemberData(nameof(Parts))]
        public void OwnNameWinsAndMissingOneComesFromSharedText(string part)
        {
            var culture = new CultureInfo("en-US");
            // A name in the set wins, a name the set lacks comes from the shared text,
            // Tests.Override replaces the shared wording, and an unknown name gives null.
            Assert.Equal("Own text", Manager(part, "Tests.Strings").GetString("IDS_OWN"));
            Assert.Equal("Add apps", Manager(part, "Tests.Strings").GetString("IDS_ADD_APPS", culture));
            Assert.Equal("Pin apps", Manager(part, "Tests.Override").GetString("IDS_ADD_APPS", culture));
            Assert.Null(Manager(part, "Tests.Strings").GetString("IDS_NONE"));
        }

        /// <summary>The README's example of SettingView.</summary>
        private class KeyboardSettings : NUIApplication
        {
            protected override void OnCreate()
            {
                base.OnCreate();
                // The row takes a title and a subtitle. ID and DisplayName are what the switch
                // handler later writes to the log.
                var row = new SettingView(new Size(720, 120), KeyboardText.IDS_IME_BODY_KEYBOARD_SETTINGS, KeyboardText.IDS_IME_BODY_KEYBOARD_TYPE)
                {
                    ID = "keyboard",
                    DisplayName = "Keyboard",
                };
                row.CreateSwitch(false);
                // The handler writes through Tizen.Log, which lands in Log as "I/KEYBOARD: ..."
                // lines.
                row.SetSwitchEventHandler((sender, e) => Tizen.Log.Info("KEYBOARD", $"{e.Name} {e.DisplayName} {e.Value}"));
                Window.Instance.Add(row);

                // A null subtitle gives a single-title row, placed at y 120 just under the first
                // 120-high row.
                var plain = new SettingView(new Size(720, 120), KeyboardText.IDS_IME_BODY_KEYBOARD_TYPE, null) { Position = new Position(0, 120) };
                // A channel of 0.9 * 255 = 229.5 shows in the dump as E6, giving #E6E6E6FF.
                plain.ChangeBackgroundColor(new Vector4(0.9f, 0.9f, 0.9f, 1.0f));
                Window.Instance.Add(plain);
            }
        }

        [Fact]
        public void SettingRowDrawsTitlesAndPassesSwitchFlipsToHandlers()
        {
            // Selecting the switch true and then false fires the handler twice, once per flip.
            var dumps = Dumps(Run(new KeyboardSettings(), "dump\nselect 0/0/0 true\nselect 0/0/0 false\ndump\n"));
            string row = Line(dumps[0], "0/0"), plain = Line(dumps[0], "0/1");
            Assert.Contains("visuals=[color(#FFFFFFFF), text(\"Keyboard settings\" #000000FF 11pt), text(\"Keyboard type\" #595959FF 7pt multiline)]", row);
            Assert.Contains("visuals=[color(#FFFFFFFF), text(\"Keyboard type\" #000000FF 11pt), color(#E6E6E6FF)]", plain);
            Assert.Contains("Switch 0/0/0 size=84x40 pos=636,40", dumps[0]);
            // Removing carriage returns lets the two log lines match with a plain newline on any
            // platform.
            Assert.Contains("I/KEYBOARD: keyboard Keyboard True\nI/KEYBOARD: keyboard Keyboard False", Log.Replace("\r", ""));
            Assert.Contains("selected=False", Line(dumps[1], "0/0/0"));
        }

        [Fact]
        public void KeyboardStringsComeFromResources()
        {
            Assert.Equal("Keyboard settings", KeyboardText.IDS_IME_BODY_KEYBOARD_SETTINGS);
            Assert.Equal("Unable to recognise your voice. Please try again.", KeyboardText.IDS_VOICE_TPOP_RECOGNITION_FAILED_ABB);
            // Every string property of the resource class must resolve to non-empty text; a
            // failure names the property.
            foreach (var property in typeof(KeyboardText).GetProperties())
            {
                if (property.PropertyType == typeof(string))
                {
                    Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
                }
            }
        }
    }
}
