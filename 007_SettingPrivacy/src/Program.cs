/*
 * Hosts the privacy settings as a NUI widget application: Main maps the widget type to its widget
 * id and runs the app, and OnCreate hooks window key events so a Back or Escape press ends the
 * application.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;

namespace SettingPrivacy
{
    public class Program : NUIWidgetApplication
    {
        public Program(Dictionary<Type, string> widgetSet) : base(widgetSet) { }

        /// <summary>
        /// Log tag used by the widget and package item classes.
        /// </summary>
        internal static readonly string LogTag = "SettingPrivacy.App";

        protected override void OnCreate()
        {
            base.OnCreate();
            Window.Instance.KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// Registers the privacy settings widget type with its widget id and runs the application.
        /// </summary>
        private static void Main(string[] args)
        {
            Dictionary<Type, string> widgetSet = new Dictionary<Type, string>
            {
                { typeof(WidgetSettingPrivacy), "privacy@org.tizen.cssetting-privacy" },
            };

            Program program = new Program(widgetSet);
            program.Run(args);
        }

        /// <summary>
        /// This method gets KeyEvent.
        /// </summary>
        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only key-down is handled, so one press triggers Exit once rather than on both down
            // and up.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Escape")
                {
                    Exit();
                }
            }
        }
    }
}
