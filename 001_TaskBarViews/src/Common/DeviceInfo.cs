using Tizen.NUI;

namespace TaskBar.Common
{
    /// <summary>
    /// The display's size and the window's input region: the bar's strip at the bottom, or the
    /// whole display while a menu or popup needs touches outside the bar.
    /// </summary>
    internal class DeviceInfo
    {
        public const int TaskbarHeight = 64;

        public static DeviceInfo Instance { get; } = new DeviceInfo();

        public int DisplayWidth => Window.Instance.WindowSize.Width;

        public int DisplayHeight => Window.Instance.WindowSize.Height;

        public void SetFullInputRegion()
        {
            Window.Instance.SetInputRegion(new Rectangle(0, 0, DisplayWidth, DisplayHeight));
        }

        public void SetTaskbarInputRegion()
        {
            Window.Instance.SetInputRegion(new Rectangle(0, DisplayHeight - TaskbarHeight.SpToPx(), DisplayWidth, TaskbarHeight.SpToPx()));
        }
    }
}
