using Tizen.NUI;

namespace TaskBar.Common
{
    /// <summary>
    /// Colours, sizes and URLs of the bar, its menus and its popup. Each colour getter reads the
    /// platform theme again, so a caller sees a theme change the next time it reads.
    /// </summary>
    internal static class Resources
    {
        public const string LightPlatformThemeId = "org.tizen.default-light-theme";

        private static bool IsLightTheme => ThemeManager.PlatformThemeId == LightPlatformThemeId;

        private static Color Pick(string light, string dark) => new Color(IsLightTheme ? light : dark);

        public static Color TaskbarBackgroundColor => Pick("#FAFAFA", "#16131A");
        /// <summary>The bar's colour while a menu is open, darker than TaskbarBackgroundColor.</summary>
        public static Color DisabledTaskbarBackgroundColor => Pick("#C8C8C8", "#0B090D");
        public static Color TaskbarTextColor => Pick("#090E21", "#FDFDFD");
        public static Color MenuBackgroundColor => Pick("#FFFFFF", "#1D1A21");
        public static Color NormalMenuItemTextColor => Pick("#090E21", "#FDFDFD");
        public static Color PressedMenuItemTextColor => Pick("#FF6200", "#FF8A00");
        public static Color DisabledMenuItemTextColor => Pick("#CACACA", "#5C5C5C");
        public static Color PopupBackgroundColor => Pick("#FAFAFA", "#16131A");
        public static Color FillButtonColor => Pick("#FF6200", "#FF8A00");
        public static Color FillButtonTextColor => Pick("#FDFDFD", "#16131A");
        public static Color RunningIndicatorColor => Pick("#FF6200", "#FF8A00");
        public static Color QuickAccessBackgroundColor => Pick("#EEEEEE", "#2B2730");

        public static string AddButtonIconURL =>
            Tizen.Applications.Application.Current.DirectoryInfo.Resource + (IsLightTheme ? "images/light/add_apps.png" : "images/dark/add_apps.png");

        public static string QuickAccessAppsPath => Tizen.Applications.Application.Current.DirectoryInfo.Resource + "quick_access_apps.txt";

        public static Size2D MinimumMenuSize => new Size2D(220, 44);
        public static Size2D PopupButtonSize => new Size2D(252, 48);
    }
}
