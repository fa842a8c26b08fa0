/*
 * Starts the taskbar: it creates the main view, adds it to the window and narrows the window's
 * input region to the bar's strip at the bottom. Each resize asks the main view to update and
 * recomputes the strip from the new height. Termination unhooks the resize handler before it
 * removes and disposes the view.
 */
using Tizen.NUI;
using TaskBar.Common;
using TaskBar.Views;

namespace TaskBar
{
    /// <summary>
    /// The taskbar program: the bar at the bottom of the display, taking input in its strip only.
    /// </summary>
    internal class Program : NUIApplication
    {
        private MainView mainView;

        protected override void OnCreate()
        {
            base.OnCreate();
            MultilingualResourceManager = TextResources.Resources.ResourceManager;

            mainView = new MainView();
            Window.Instance.Add(mainView);
            // Without this region, the window would take touches over the whole display.
            DeviceInfo.Instance.SetTaskbarInputRegion();
            Window.Instance.Resized += OnWindowResized;
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            mainView.UpdateView();
            DeviceInfo.Instance.SetTaskbarInputRegion();
        }

        protected override void OnTerminate()
        {
            // Unhooked first, so no resize event reaches a view that is being disposed.
            Window.Instance.Resized -= OnWindowResized;
            Window.Instance.Remove(mainView);
            mainView.Dispose();
            mainView = null;
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            new Program().Run(args);
        }
    }
}
