/*
 * Holds the platform theme ids, the log tag and the resource paths. The paths are built from the
 * application's resource directory, so Application.Current must exist before this class is first
 * used.
 */
using Tizen.Applications;

namespace VolumeApp.Common
{
    public static class Resources
    {
        public const string LightPlatformThemeId = "org.tizen.default-light-theme";
        public const string DarkPlatformThemeId = "org.tizen.default-dark-theme";
        public const string LogTag = "VOLUME_APP";
        public static string GetThemePath()
        {
            // This is built again on every call, unlike ImageDir, which is built once when the
            // class is initialized.
            return Application.Current.DirectoryInfo.Resource + "themes/";
        }
        /// <summary>
        /// Static initializers run in the order they are written. ImageDir must stay above the icon
        /// paths, or they would be built before it is set.
        /// </summary>
        public static string ImageDir = Application.Current.DirectoryInfo.Resource + "Images/";
        public static string MuteIconPath = ImageDir + "Mute_icon.png";
        public static string Volume1_33IconPath = ImageDir + "Volume_1-33.png";
        public static string Volume34_66IconPath = ImageDir + "Volume_34-66.png";
        public static string Volume67_100IconPath = ImageDir + "Volume_67-100.png";
    }
}
