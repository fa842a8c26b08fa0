/*
 * Hosts at most one NUI gadget in a full-window viewer, driven by app control requests. OnCreate
 * draws a centered title label, hooks the window key handler and subscribes to gadget lifecycle
 * changes. Each app control carries a command string under "__K_CMD", which ProcessCommand
 * dispatches. The _gadget field is the shared state: ADD fills it and shows the gadget's main view
 * on the default layer, while REMOVE and OnTerminate clear it. The PAUSE and RESUME commands and
 * the app pause and resume callbacks act on it only while it is set.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.Window;

namespace NUIGadgetViewer
{
    /// <summary>
    /// Each method forwards to Tizen.Log with one fixed tag. The caller attributes fill in file,
    /// member and line at the call site, so callers pass only the message.
    /// </summary>
    internal class Log
    {
        static string LogTag = "NUIGadgetViewer";

        public static void Error(string message,
            [System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(LogTag, message, file, func, line);
        }
        public static void Warn(string message,
            [System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Warn(LogTag, message, file, func, line);
        }
        public static void Info(string message,
            [System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, message, file, func, line);
        }

        public static void Debug(string message,
            [System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string func = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(LogTag, message, file, func, line);
        }
    }

    class Program : NUIApplication
    {
        /// <summary>
        /// The one hosted gadget, or null when none is loaded; AddGadget refuses a second one while
        /// this is set.
        /// </summary>
        NUIGadget _gadget = null;

        void Initialize()
        {
            Window.Instance.KeyEvent += OnKeyEvent;

            var label = new TextLabel("NUIGadgetViewer");
            label.HorizontalAlignment = HorizontalAlignment.Center;
            label.VerticalAlignment = VerticalAlignment.Center;
            label.TextColor = Color.White;
            label.PointSize = 12.0f;
            // With both resize policies set to FillToParent, the label spans the whole layer, so
            // the center alignments put the text in the middle of the window.
            label.HeightResizePolicy = ResizePolicyType.FillToParent;
            label.WidthResizePolicy = ResizePolicyType.FillToParent;
            Window.Instance.GetDefaultLayer().Add(label);
        }

        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only the key-down state counts, so one press and release exits once; either the back
            // key or Escape ends the app.
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Escape"))
            {
                Exit();
            }
        }

        void OnNUIGadgetLifecycleStateChanged(object sender, NUIGadgetLifecycleChangedEventArgs args)
        {
            // Runs for every lifecycle change the manager reports, logging the gadget's resource
            // type and its new state.
            Log.Info($"LifecycleState of {args.Gadget.NUIGadgetInfo.ResourceType} is changed. {args.State.ToString()}");
        }

        protected override void OnCreate()
        {
            Log.Info("[OnCreate]");
            base.OnCreate();
            Initialize();
            // Subscribed after the window is set up; OnTerminate removes this handler again.
            NUIGadgetManager.NUIGadgetLifecycleChanged += OnNUIGadgetLifecycleStateChanged;
        }

        protected override void OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e)
        {
            Log.Info("[OnAppControlReceived]");
            base.OnAppControlReceived(e);

            try
            {
                // Get throws KeyNotFoundException when the key is absent, and the catch below
                // turns that into a warning, so a request without a command is ignored.
                var cmd = e.ReceivedAppControl.ExtraData.Get<string>("__K_CMD");
                ProcessCommand(cmd, e.ReceivedAppControl.ExtraData);
            }
            catch (KeyNotFoundException ex)
            {
                Log.Warn($"KeyNotFoundException: {ex.Message}");
            }
        }

        void ProcessCommand(string cmd, Tizen.Applications.AppControl.ExtraDataCollection extra)
        {
            Log.Info($"Command: {cmd}");

            // Commands are matched by exact, case-sensitive string comparison; any other value
            // falls through to the final warning.
            if (cmd == "ADD")
            {
                try
                {
                    // If either key is missing, Get throws before AddGadget runs, so nothing is
                    // created.
                    var resourceType = extra.Get<string>("__K_RES_TYPE");
                    var className = extra.Get<string>("__K_CLASS_NAME");

                    Log.Info($"Resource Type: {resourceType}, Class Name: {className}");
                    AddGadget(resourceType, className);
                }
                catch (KeyNotFoundException ex)
                {
                    Log.Warn($"KeyNotFoundException: {ex.Message}");
                }
            }
            else if (cmd == "REMOVE")
            {
                if (_gadget != null)
                {
                    // Its view leaves the default layer it was added to. The field is cleared after
                    // removal so that later PAUSE, RESUME and lifecycle calls skip the removed
                    // gadget and a new ADD is allowed.
                    Window.Instance.GetDefaultLayer().Remove(_gadget.MainView);
                    NUIGadgetManager.Remove(_gadget);
                    _gadget = null;
                }
            }
            else if (cmd == "RESUME")
            {
                if (_gadget != null)
                {
                    NUIGadgetManager.Resume(_gadget);
                }
            }
            else if (cmd == "PAUSE")
            {
                if (_gadget != null)
                {
                    NUIGadgetManager.Pause(_gadget);
                }
            }
            else if (cmd == "EXIT")
            {
                Exit();
            }
            else
            {
                Log.Warn("Not supported");
            }
        }

        void AddGadget(string resourceType, string className)
        {
            // A second ADD is logged and ignored while the first gadget remains.
            if (_gadget != null)
            {
                Log.Error("Already exists");
                return;
            }

            try
            {
                // If Add throws, the assignment never happens and _gadget stays null; a null
                // return likewise leaves nothing shown.
                _gadget = NUIGadgetManager.Add(resourceType, className);
                if (_gadget != null)
                {
                    // The view is shown and the gadget is resumed at once, so ADD leaves it
                    // visible and running without a separate RESUME command.
                    Window.Instance.GetDefaultLayer().Add(_gadget.MainView);
                    NUIGadgetManager.Resume(_gadget);
                    Log.Info("NUIGadget added");
                }
            }
            catch (ArgumentException ex)
            {
                Log.Error($"ArgumentException: {ex.Message}");
            }
            catch (InvalidOperationException ex)
            {
                Log.Error($"InvalidOperationException: {ex.Message}");
            }
        }

        protected override void OnResume()
        {
            Log.Info("[OnResume]");
            base.OnResume();

            if (_gadget != null)
            {
                // App-level resume and pause are passed on to the hosted gadget, keeping its state
                // in step with the app's.
                NUIGadgetManager.Resume(_gadget);
            }
        }

        protected override void OnPause()
        {
            Log.Info("[OnPause]");
            base.OnPause();

            if (_gadget != null)
            {
                NUIGadgetManager.Pause(_gadget);
            }
        }

        protected override void OnTerminate()
        {
            Log.Info("[OnTerminate]");
            base.OnTerminate();

            if (_gadget != null)
            {
                // The same teardown as REMOVE, run at termination so the view and the gadget are
                // released before exit.
                Window.Instance.GetDefaultLayer().Remove(_gadget.MainView);
                NUIGadgetManager.Remove(_gadget);
                _gadget = null;
            }

            // Undoes the subscription made in OnCreate.
            NUIGadgetManager.NUIGadgetLifecycleChanged -= OnNUIGadgetLifecycleStateChanged;
        }

        static void Main(string[] args)
        {
            var app = new Program();
            app.Run(args);
        }
    }
}
