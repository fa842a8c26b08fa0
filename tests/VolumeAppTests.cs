/*
 * Runs VolumeApp.Program with key, slide, touch, pan, theme and host volume commands, then reads
 * the dumped window line and slider. The tests follow a window that shows on activity and lowers
 * after a timeout, a slider tied to the media volume level, and a warning dialog that guards high
 * levels. A probe subclass watches the thumb while sliding.
 */
using System.Linq;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.Components;
using Xunit;
using static Tests.Device;

namespace Tests
{
    public class VolumeAppTests
    {
        /// <summary>
        /// Index path of the volume slider.
        /// </summary>
        private const string Slider = "0/0/1";

        /// <summary>
        /// Reads the media level straight from AudioManager, so a test can check the level outside
        /// the dumps once the run has ended.
        /// </summary>
        private static int MediaLevel => AudioManager.VolumeController.Level[AudioVolumeType.Media];

        /// <summary>
        /// The dump only shows the thumb after sliding has ended, so the probe records its size
        /// inside ValueChanged.
        /// </summary>
        private class ProbeProgram : VolumeApp.Program
        {
            public Tizen.NUI.Size ThumbWhileSliding;

            protected override void OnCreate()
            {
                base.OnCreate();
                var slider = (Slider)Find(Slider);
                // Each value change overwrites the field, so it ends up holding the thumb size
                // from the last change.
                slider.ValueChanged += (s, e) => ThumbWhileSliding = slider.ThumbSize;
            }
        }

        [Fact]
        public void StartsHiddenWithKeysGrabbedSliderAtMediaLevelAndThemeApplied()
        {
            // The window starts hidden and transparent. Both keys are grabbed shared, the slider
            // starts at media level 7 with the middle icon, and the light theme is applied.
            string output = Run(new VolumeApp.Program(), "dump\n");
            string dump = Dumps(output)[0];
            Assert.Contains("host: key grabbed 200 Shared", output);
            Assert.Contains("host: key grabbed 201 Shared", output);
            // The first line of a dump block is the window's own line.
            Assert.Contains("visible=False", dump.Split('\n')[0]);
            Assert.Contains("transparent=True", dump.Split('\n')[0]);
            Assert.Contains("value=7 ", Line(dump, Slider));
            Assert.EndsWith("Volume_34-66.png", Line(dump, "0/0/0").Trim());
            Assert.Equal("VolumeAppLight", ThemeManager.Current.Id);
        }

        [Fact]
        public void LaterAppControlShowsRaisesAndRestartsTimer()
        {
            // The window lowers between 3000 and 4000 ms after the appcontrol, not 4000 ms after
            // the start, so the appcontrol restarts the timer.
            var dumps = Dumps(Run(new VolumeApp.Program(), "wait 3000\nappcontrol\nwait 3000\ndump\nwait 1000\ndump\n"));
            Assert.Contains("visible=True raised=True", dumps[0]);
            Assert.Contains("raised=False", dumps[1]);
        }

        [Fact]
        public void VolumeKeyStepsSliderAndHoldsWindowUntilKeyUp()
        {
            // A held Raise key keeps the window raised for 5000 ms and steps the level from 7 to
            // 8, which is written to the host. After key up, 4000 ms lowers the window, and a
            // Lower key down steps the level back to 7.
            string output = Run(new VolumeApp.Program(),
                "wait 4000\nkey XF86AudioRaiseVolume down\nwait 5000\ndump\nkey XF86AudioRaiseVolume up\nwait 4000\ndump\nkey XF86AudioLowerVolume down\ndump\n");
            var dumps = Dumps(output);
            Assert.Contains("visible=True raised=True", dumps[0]);
            Assert.Contains("value=8 ", Line(dumps[0], Slider));
            Assert.Contains("host: volume media 8", output);
            Assert.EndsWith("Volume_34-66.png", Line(dumps[0], "0/0/0").Trim());
            Assert.Contains("raised=False", dumps[1]);
            Assert.Contains("value=7 ", Line(dumps[2], Slider));
        }

        [Fact]
        public void SlidingWritesLevelIconAndThumbAndRestartsTimer()
        {
            var app = new ProbeProgram();
            // After a slide to 12, the window is still raised at 3999 ms and lowered at 4000 ms,
            // so the timeout counts from the slide.
            var dumps = Dumps(Run(app, "wait 3000\nslide 0/0/1 12\nwait 3999\ndump\nwait 1\ndump\n"));
            Assert.Equal(12, MediaLevel);
            Assert.EndsWith("Volume_67-100.png", Line(dumps[0], "0/0/0").Trim());
            // The thumb is 40 wide while sliding and 24x24 once the slide ends.
            Assert.Equal(40, app.ThumbWhileSliding.Width);
            Assert.Contains("thumb=24x24", Line(dumps[0], Slider));
            Assert.Contains("raised=True", dumps[0].Split('\n')[0]);
            Assert.Contains("raised=False", dumps[1].Split('\n')[0]);
        }

        [Fact]
        public void WarningHoldsAt90PercentUntilIncrease()
        {
            // A slide to 15 stops the slider at 13 and shows the warning. After Cancel, a slide to
            // 14 is still held at 13 with the warning shown again. Only Increase lets a slide
            // reach 15 and set the media level.
            var dumps = Dumps(Run(new VolumeApp.Program(),
                "slide 0/0/1 15\ndump\nclick Cancel\nslide 0/0/1 14\ndump\nclick Increase\nslide 0/0/1 15\ndump\n"));
            Assert.Contains("enabled=False value=13 ", Line(dumps[0], Slider));
            Assert.Contains("AlertDialog", dumps[0]);
            Assert.Contains("TextLabel 0/1/2/0/0 text=\"Cancel\"", dumps[1]);
            Assert.Contains("TextLabel 0/1/2/1/0 text=\"Increase\"", dumps[1]);
            Assert.Contains("value=13 ", Line(dumps[1], Slider));
            Assert.DoesNotContain("AlertDialog", dumps[2]);
            Assert.Contains("value=15 ", Line(dumps[2], Slider));
            Assert.Equal(15, MediaLevel);
        }

        [Fact]
        public void TouchOutsideRemovesWarningAndLowersWindow()
        {
            // A touch inside the dialog at 0/1 keeps it open. A touch on the window removes it,
            // lowers the window and re-enables the slider.
            var dumps = Dumps(Run(new VolumeApp.Program(), "appcontrol\nslide 0/0/1 15\ntouch 0/1 down\ndump\ntouch window down\ndump\n"));
            Assert.Contains("AlertDialog", dumps[0]);
            Assert.Contains("raised=True", dumps[0].Split('\n')[0]);
            Assert.DoesNotContain("AlertDialog", dumps[1]);
            Assert.Contains("raised=False", dumps[1].Split('\n')[0]);
            Assert.DoesNotContain("enabled=False", Line(dumps[1], Slider));
        }

        [Fact]
        public void OutsideVolumeChangeMovesSlider()
        {
            // Volume changes made by the host move the slider without any slide.
            var dumps = Dumps(Run(new VolumeApp.Program(), "volume media 3\ndump\nvolume media 10\ndump\n"));
            Assert.Contains("value=3 ", Line(dumps[0], Slider));
            Assert.Contains("value=10 ", Line(dumps[1], Slider));
        }

        [Fact]
        public void PanDragsPanelAndOrientationChangePlacesItAgain()
        {
            // Panning moves the panel, and a resize to portrait places it again at a new position.
            var dumps = Dumps(Run(new VolumeApp.Program(), "pan 0/0 -10 5\ndump\nresize 1080 1920\ndump\n"));
            Assert.Contains("pos=1662,275 ", Line(dumps[0], "0/0"));
            Assert.Contains("pos=958,690 ", Line(dumps[1], "0/0"));
        }

        [Fact]
        public void ThemeChangeRecoloursPanelThumbAndWarning()
        {
            // The dark theme recolours the panel, the slider thumb and the open warning, and
            // switches the theme id.
            var dumps = Dumps(Run(new VolumeApp.Program(), "slide 0/0/1 15\ntheme org.tizen.default-dark-theme\ndump\n"));
            Assert.Contains("bg=#16131AFF", Line(dumps[0], "0/0"));
            Assert.Contains("dark/thumb_dark.svg", Line(dumps[0], Slider));
            Assert.Contains("bg=#16131AFF", Line(dumps[0], "0/1"));
            Assert.Contains("border=#FF8A00FF", Line(dumps[0], "CancelButton"));
            Assert.Equal("VolumeAppDark", ThemeManager.Current.Id);
        }

        [Fact]
        public void TerminateReleasesKeysAndViews()
        {
            // Terminating at the end of the run ungrabs both keys and leaves the default layer
            // empty, even with the warning open.
            string output = Run(new VolumeApp.Program(), "slide 0/0/1 15\n");
            Assert.Contains("host: key ungrabbed 200", output);
            Assert.Contains("host: key ungrabbed 201", output);
            Assert.Equal(0u, Window.Instance.GetDefaultLayer().ChildCount);
        }
    }
}
