// Stand-in for the device: the window system (windows, layers, key grabs, orientation), timers on the
// host clock and gesture detectors.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Layer : View
    {
        internal Window window;
    }

    public class WindowOrientationChangedEventArgs : EventArgs
    {
        public Window.WindowOrientation WindowOrientation { get; internal set; }
    }

    public class Window : BaseHandle
    {
        public enum WindowOrientation { Portrait = 0, Landscape = 90, PortraitInverse = 180, LandscapeInverse = 270, NoOrientationPreference = -1 }

        public enum KeyGrabMode { Shared }

        private readonly Layer layer;
        private Size2D size;

        internal Window(string name, Size2D size)
        {
            Name = name;
            this.size = size;
            layer = new Layer { window = this };
            Host.Windows.Add(this);
        }

        public static Window Instance { get; internal set; }

        public string Name { get; }
        internal bool Visible { get; private set; } = true;
        internal bool Raised { get; private set; } = true;
        internal Layer Root => layer;

        public Size2D Size => new Size2D(size.Width, size.Height);
        public Size2D WindowSize => Size;
        public Color BackgroundColor { get; set; } = Color.White;

        public Layer GetDefaultLayer() => layer;

        private Components.Navigator navigator;

        public Components.Navigator GetDefaultNavigator()
        {
            if (navigator == null)
            {
                navigator = new Components.Navigator();
                Add(navigator);
            }
            return navigator;
        }
        public void Add(View view) => layer.Add(view);
        public void Remove(View view) => layer.Remove(view);
        public void Show() => Visible = true;
        public void Hide() => Visible = false;
        public void Raise() => Raised = true;
        public void Lower() => Raised = false;

        internal bool Transparent { get; private set; }

        public void SetTransparency(bool transparent) => Transparent = transparent;

        /// <summary>
        /// The region is only printed and nothing is kept, while NUI limits where the window
        /// receives input.
        /// </summary>
        public void SetInputRegion(Rectangle region) =>
            Console.WriteLine($"host: input region {region.X},{region.Y} {region.Width}x{region.Height}");

        /// <summary>
        /// The list is ignored and nothing is kept, while NUI passes the allowed orientations on to
        /// the window system.
        /// </summary>
        public void SetAvailableOrientations(List<WindowOrientation> orientations)
        {
        }

        /// <summary>
        /// The grab is only printed and always reported as successful, while NUI returns false when
        /// the window system refuses it.
        /// </summary>
        public bool GrabKey(int deviceKey, KeyGrabMode grabMode)
        {
            Console.WriteLine($"host: key grabbed {deviceKey} {grabMode}");
            return true;
        }

        public bool UngrabKey(int deviceKey)
        {
            Console.WriteLine($"host: key ungrabbed {deviceKey}");
            return true;
        }

        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<TouchEventArgs> TouchEvent;
        public event EventHandler<WindowOrientationChangedEventArgs> OrientationChanged;
        public event EventHandler<ResizedEventArgs> Resized;

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; internal set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; internal set; }
        }

        public class ResizedEventArgs : EventArgs
        {
            public Size2D WindowSize { get; internal set; }
        }

        internal void RaiseKey(Key key) => KeyEvent?.Invoke(this, new KeyEventArgs { Key = key });

        internal void RaiseTouch(Touch touch) => TouchEvent?.Invoke(this, new TouchEventArgs { Touch = touch });

        internal void ChangeSize(int width, int height)
        {
            size = new Size2D(width, height);
            Resized?.Invoke(this, new ResizedEventArgs { WindowSize = Size });
            // The orientation is worked out from the new size rather than from a rotation:
            // 1080x720 and a square 720x720 both give Landscape, and 720x1080 gives Portrait. In
            // NUI this event follows the display's rotation.
            var orientation = width >= height ? WindowOrientation.Landscape : WindowOrientation.Portrait;
            OrientationChanged?.Invoke(this, new WindowOrientationChangedEventArgs { WindowOrientation = orientation });
        }
    }

    /// <summary>A repeating timer on the host clock; the host's "wait" command makes it tick.</summary>
    public class Timer : BaseHandle
    {
        internal long due;

        public Timer(uint milliSec)
        {
            Interval = milliSec;
        }

        public uint Interval { get; set; }

        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        public class TickEventArgs : EventArgs
        {
        }

        public void Start()
        {
            due = Host.Clock + Interval;
            if (!Host.Timers.Contains(this))
            {
                Host.Timers.Add(this);
            }
        }

        public void Stop()
        {
            Host.Timers.Remove(this);
        }

        internal void Fire()
        {
            due += Interval;
            bool again = true;
            foreach (EventHandlerWithReturnType<object, TickEventArgs, bool> h in Tick?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                again &= h(this, new TickEventArgs());
            }
            if (!again)
            {
                Stop();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            Stop();
            base.Dispose(type);
        }
    }

    public class Gesture
    {
        public enum StateType { Started, Continuing, Finished }

        public StateType State { get; internal set; }
    }

    public class GestureDetector : BaseHandle
    {
        internal readonly List<View> views = new List<View>();

        public GestureDetector()
        {
            Host.Detectors.Add(this);
        }

        public void Attach(View view) => views.Add(view);
        public void Detach(View view) => views.Remove(view);
    }

    public class PanGesture : Gesture
    {
        public Vector2 ScreenDisplacement { get; internal set; }
    }

    public class PanGestureDetector : GestureDetector
    {
        public event EventHandler<DetectedEventArgs> Detected;

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; internal set; }
            public PanGesture PanGesture { get; internal set; }
        }

        internal void Raise(View view, PanGesture gesture) => Detected?.Invoke(this, new DetectedEventArgs { View = view, PanGesture = gesture });
    }

    public class LongPressGesture : Gesture
    {
    }

    public class LongPressGestureDetector : GestureDetector
    {
        public event EventHandler<DetectedEventArgs> Detected;

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; internal set; }
            public LongPressGesture LongPressGesture { get; internal set; }
        }

        internal void Raise(View view, LongPressGesture gesture) => Detected?.Invoke(this, new DetectedEventArgs { View = view, LongPressGesture = gesture });
    }
}
