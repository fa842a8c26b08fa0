/*
 * Reads the current size of the main window on every access, so the values follow rotation and
 * resizing.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace VolumeApp.Common
{
    public static class ScreenSizeUtils
    {
        public static bool IsPortrait
        {
            get
            {
                // Height must be strictly greater than width. A square window therefore counts as
                // landscape.
                return Window.Instance.Size.Height > Window.Instance.Size.Width ? true : false;
            }
        }

        public static int Height
        {
            get
            {
                return Window.Instance.Size.Height;
            }
        }

        public static int Width
        {
            get
            {
                return Window.Instance.Size.Width;
            }
        }
    }
}
