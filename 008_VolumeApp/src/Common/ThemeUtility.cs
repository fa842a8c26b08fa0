using System;
using Tizen.NUI;
using Tizen.NUI.Xaml;
using Log = Tizen.Log;

namespace VolumeApp.Common
{
    /// <summary>
    /// ThemeUtility applies the app style matching the platform theme.
    /// </summary>
    internal class ThemeUtility
    {
        /// <summary>
        /// Theme.
        /// </summary>
        private Theme theme;

        /// <summary>
        /// Instance of this class.
        /// </summary>
        private static ThemeUtility instance;

        private ThemeUtility()
        {
            // Subscribing here ties the handler to the single instance; Clear() must unsubscribe
            // before the instance is dropped, or the static event keeps calling the old object.
            ThemeManager.ThemeChanged += OnThemeChanged;
        }

        /// <summary>
        /// Gets ThemeUtility singleton instance
        /// If there is no instance yet, create a new instance and return that else return existing instance.
        /// </summary>
        /// <returns>The ThemeUtility instance.</returns>
        public static ThemeUtility GetInstance()
        {
            // Not thread-safe: two threads arriving at once could each create an instance and each
            // subscribe to ThemeChanged.
            if (instance == null)
            {
                instance = new ThemeUtility();
            }

            return instance;
        }

        /// <summary>
        /// Update theme with latest platform theme id.
        /// </summary>
        /// <param name="platformThemeId">platformthemeid as a string</param>
        /// <seealso cref="ThemeManager.PlatformThemeId"/>
        public void UpdateTheme(string platformThemeId)
        {
            // A null id is only logged, and any id other than the two known themes is ignored, so
            // the current style stays applied in both cases.
            if (platformThemeId == null)
            {
                Log.Error(Resources.LogTag, "Platform theme id is null");
            }
            else if (platformThemeId.Equals(Resources.LightPlatformThemeId))
            {
                SetTheme(Resources.GetThemePath() + "light.xaml");
            }
            else if (platformThemeId.Equals(Resources.DarkPlatformThemeId))
            {
                SetTheme(Resources.GetThemePath() + "dark.xaml");
            }
        }

        /// <summary>
        /// Stops listening to theme changes, clears the current theme and releases the instance.
        /// </summary>
        public void Clear()
        {
            // Unsubscribing first prevents a theme change from re-applying a style while the
            // current theme is being cleared.
            ThemeManager.ThemeChanged -= OnThemeChanged;
            theme?.Clear();

            // A later GetInstance() creates a fresh instance that subscribes again.
            instance = null;
        }

        private void SetTheme(string path)
        {
            try
            {
                // The field is assigned before ApplyTheme, so if applying throws, Clear() still
                // clears the unapplied theme.
                theme = new Theme(path);
                ThemeManager.ApplyTheme(theme);
            }
            catch (ArgumentNullException e)
            {
                Log.Error(Resources.LogTag, "ArgumentNullException: " + e.ParamName);
            }
            catch (System.IO.IOException e)
            {
                Log.Error(Resources.LogTag, "IOException: " + e.Message);
            }
            catch (XamlParseException e)
            {
                Log.Error(Resources.LogTag, "XamlParseException: " + e.Message);

                // XmlInfo can be null, so line details are logged only when present.
                if (e.XmlInfo != null)
                {
                    Log.Error(Resources.LogTag, "XamlParseException, LineNo." + e.XmlInfo.LineNumber + " Pos: " + e.XmlInfo.LinePosition + " HasInfo: " + e.XmlInfo.HasLineInfo());
                }
            }
        }

        /// <summary>
        /// Event Handler function for ThemeChanged event of Tizen.NUI.ThemeManager 
        /// Invokes whenever platform theme will change
        /// </summary>
        private void OnThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            // Only platform theme changes trigger a reload, so changes that are not platform
            // changes do not reload the style.
            if (e.IsPlatformThemeChanged)
            {
                Log.Info(Resources.LogTag, "Theme Changed: " + e.ThemeId);
                UpdateTheme(ThemeManager.PlatformThemeId);
            }
        }
    }
}
