// Stand-in for the device: widget applications. The host acts as the widget viewer: it creates each
// registered widget once, with a window of its own, and prints the content info a widget sends.
using System;
using System.Collections.Generic;

namespace Tizen.NUI
{
    public class NUIWidgetApplication : NUIApplication
    {
        private readonly Dictionary<Type, string> widgetSet;

        public NUIWidgetApplication(Dictionary<Type, string> widgetSet)
        {
            this.widgetSet = widgetSet;
        }

        internal override void OnHostStarted()
        {
            foreach (KeyValuePair<Type, string> entry in widgetSet)
            {
                var widget = (Widget)Activator.CreateInstance(entry.Key, true);
                widget.Id = entry.Value;
                widget.Create(null, new Window(entry.Value, new Size2D(720, 1080)));
            }
        }
    }

    public abstract class Widget
    {
        public string Id { get; internal set; }

        internal void Create(string contentInfo, Window window) => OnCreate(contentInfo, window);

        protected virtual void OnCreate(string contentInfo, Window window)
        {
        }

        public void SetContentInfo(string contentInfo)
        {
            Console.WriteLine("host: content info " + contentInfo);
        }
    }
}
