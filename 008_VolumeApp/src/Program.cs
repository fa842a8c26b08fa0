using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using VolumeApp.Common;
using VolumeApp.Core;

namespace VolumeApp
{
    /// <summary>
    /// Application type that keeps one transparent window, shares the two volume keys with other
    /// windows, and owns the ViewManager for the life of the process.
    /// </summary>
    class Program : NUIApplication
    {
        private Window window;
        private ViewManager viewManager;
        private const int KeyVolumeUp = 200;
        private const int KeyVolumeDown = 201;
        /// <summary>
        /// Set by the first app control, which leaves the window hidden; only later app controls
        /// show it.
        /// </summary>
        private bool IsLaunched = false;

        public Program() : base(ThemeOptions.PlatformThemeEnabled)
        {
        }

        /************************************************************************************
         * NUIApplication Lifecycle Methods
         ************************************************************************************/

        protected override void OnCreate()
        {
            Log.Debug(Resources.LogTag, "On Create called ");
            base.OnCreate();
            ThemeUtility.GetInstance().UpdateTheme(ThemeManager.PlatformThemeId);

            window = Window.Instance;
            // With a transparent window and background, only the views drawn on the window are
            // visible.
            window.SetTransparency(true);
            window.BackgroundColor = Tizen.NUI.Color.Transparent;

            ApplyWindowOrientation();

            // Shared mode lets other windows still receive the volume keys; a failed grab is only
            // logged and startup continues.
            GrabKeys();

            viewManager = new ViewManager();

            // Hiding Window by default since service app needs to open fake ui app for first time to become alive.
            window.Hide();
            window.OrientationChanged += OnWindowOrientationChanged;
        }

        protected override void OnTerminate()
        {
            Log.Debug(Resources.LogTag, "On Terminate called");
            base.OnTerminate();

            UnGrabKeys();
            // Unsubscribed before viewManager is disposed and set to null, because the orientation
            // handler uses it without a null check.
            window.OrientationChanged -= OnWindowOrientationChanged;
            viewManager.Dispose();
            viewManager = null;
            ThemeUtility.GetInstance().Clear();
        }

        // NOTE: App Control Handler gets called when App is launched while it is already running.
        protected override void OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e)
        {
            Log.Debug(Resources.LogTag, "On AppControlReceived ");
            base.OnAppControlReceived(e);

            // Since volume-app creates a fake UI app that lasts for only 1 second, MainView already created in onCreate gets disposed.
            // So volume-app needs to create MainView again. This is done by below statement.
            // Also window show is needed since fake UI app is launched when volume-app shows the window.
            if(IsLaunched)
            {
                // The timer is restarted before the window is shown and raised.
                viewManager?.StartTimer();
                window.Show();
                window.Raise();
            }
            IsLaunched = true;
        }

        static void Main(string[] args)
        {
            var app = new Program();
            app.Run(args);
        }

        /************************************************************************************
         * Configurations
         ************************************************************************************/

        // Window orientation should be set to 'Available', since if set to 'Fixed' app layout gets re-calculated which results in unnecessary increase in memory usage.
        private void ApplyWindowOrientation()
        {
            List<Window.WindowOrientation> orientationList = new List<Window.WindowOrientation>
            {
                Window.WindowOrientation.Landscape,
                Window.WindowOrientation.LandscapeInverse,
                Window.WindowOrientation.NoOrientationPreference,
                Window.WindowOrientation.Portrait,
                Window.WindowOrientation.PortraitInverse
            };

            // All five orientations are allowed, including NoOrientationPreference.
            window.SetAvailableOrientations(orientationList);
        }

        private void GrabKeys()
        {
            if (!window.GrabKey(KeyVolumeUp, Window.KeyGrabMode.Shared))
            {
                Log.Error(Resources.LogTag, "Failed to GrabKey " + KeyVolumeUp);
            }
            if (!window.GrabKey(KeyVolumeDown, Window.KeyGrabMode.Shared))
            {
                Log.Error(Resources.LogTag, "Failed to GrabKey " + KeyVolumeDown);
            }
        }

        private void UnGrabKeys()
        {
            if (!window.UngrabKey(KeyVolumeUp))
            {
                Log.Error(Resources.LogTag, "Failed to UnGrabKey " + KeyVolumeUp);
            }
            if (!window.UngrabKey(KeyVolumeDown))
            {
                Log.Error(Resources.LogTag, "Failed to UnGrabKey " + KeyVolumeDown);
            }
        }

        // Event called when device rotation changes.
        private void OnWindowOrientationChanged(object sender, WindowOrientationChangedEventArgs e)
        {
            Log.Debug(Resources.LogTag, "Current orientation is: " + e.WindowOrientation);
            // The pan gesture is reset before the view is positioned for the new screen size.
            viewManager.ResetPanGesture();
            viewManager.UpdateMainView();
        }
    }
}
