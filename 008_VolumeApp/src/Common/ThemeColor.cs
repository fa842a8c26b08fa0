/*
 * Picks colors, the popup shadow and the slider thumb image from the active platform theme. Each
 * getter checks the theme again when it is read, so values follow a theme change. Each Color
 * getter returns a new instance on every call.
 */
using Tizen.NUI;

namespace VolumeApp.Common
{
    /// <summary>
    /// Theme color provider
    /// </summary>
    public static class ThemeColor
    {
        static bool IsLightTheme
        {
            // Only an exact match with the light theme id counts as light. Any other id, including
            // the dark id, gives the dark values.
            get { return ThemeManager.PlatformThemeId == Resources.LightPlatformThemeId ? true : false; }
        }

        public static Shadow PopupBoxShadow
        {
            get => IsLightTheme ? AppCommon.mainViewLightBoxShadow : AppCommon.mainViewDarkBoxShadow;
        }

        public static Color AppBackgroundColor
        {
            get => IsLightTheme ? new Color("#FAFAFA") : new Color("#16131A");
        }

        public static Color AlertDialogTextLabelColor
        {
            get => IsLightTheme ? new Color("#090E21") : new Color("#FDFDFD");
        }


        public static Color IncreaseTextLabelColor
        {
            get => IsLightTheme ? new Color("#FDFDFD") : new Color("#16131A");
        }

        public static string SliderThumbURL
        {
            // These paths use the *Resource* prefix, not the absolute ImageDir path from
            // Resources.
            get => IsLightTheme ? "*Resource*/Images/light/thumb_light.svg" : "*Resource*/Images/dark/thumb_dark.svg";
        }

        public static Color CancelTextColor
        {
            get => IsLightTheme ? new Color("#FF6200") : new Color("#FF8A00");
        }

        public static Color BorderLineColor
        {
            get => IsLightTheme ? new Color("#FF6200") : new Color("#FF8A00");
        }


    }
}
