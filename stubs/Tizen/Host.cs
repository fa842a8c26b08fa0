// Stand-in for the device: the host that runs a program and drives it by host commands on standard
// input (see shared/HOST.md): user actions, the clock, the theme, the display size, device events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    internal static class Host
    {
        internal static long Clock;
        internal static readonly List<Window> Windows = new List<Window>();
        internal static readonly List<Timer> Timers = new List<Timer>();
        internal static readonly List<GestureDetector> Detectors = new List<GestureDetector>();
        internal static bool ExitRequested;

        internal static event Action Resetting;

        internal static void Reset()
        {
            Clock = 0;
            Windows.Clear();
            Timers.Clear();
            Detectors.Clear();
            ExitRequested = false;
            Window.Instance = new Window("main", new Size2D(1920, 1080));
            ThemeManager.Reset();
            NUIGadgetManager.Reset();
            Tizen.Applications.Device.Load();
            Tizen.Multimedia.Camera.Reset();
            Resetting?.Invoke();
        }

        internal static void Loop(NUIApplication app)
        {
            string line;
            Layout();
            while (!ExitRequested && (line = Console.In.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                try
                {
                    Execute(app, words);
                }
                catch (HostCommandException e)
                {
                    Console.Error.WriteLine("host: " + e.Message);
                }
                Layout();
            }
        }

        private static void Execute(NUIApplication app, string[] w)
        {
            string Arg(int i) => i < w.Length ? w[i] : throw new HostCommandException("missing argument for " + w[0]);
            // A PATH may hold spaces (a text): it is all the words between the command and its last arguments.
            string Path(int after) => w.Length > 1 + after ? string.Join(" ", w[1..^after]) : throw new HostCommandException("missing argument for " + w[0]);
            switch (w[0])
            {
                case "dump":
                    Dump();
                    break;
                case "key":
                    Window.Instance.RaiseKey(new Key(Arg(1), Arg(2) == "up" ? Key.StateType.Up : Key.StateType.Down));
                    break;
                case "touch":
                    Touch(Path(1), w[^1] == "up" ? PointStateType.Up : PointStateType.Down);
                    break;
                case "click":
                    Click(Find(Path(0)));
                    break;
                case "longpress":
                    {
                        View view = Find(Path(1));
                        var state = w[^1] == "finished" ? Gesture.StateType.Finished : Gesture.StateType.Started;
                        foreach (var d in Detectors.OfType<LongPressGestureDetector>().Where(d => d.views.Contains(view)).ToList())
                        {
                            d.Raise(view, new LongPressGesture { State = state });
                        }
                        break;
                    }
                case "pan":
                    {
                        View view = Find(Path(2));
                        var gesture = new PanGesture { State = Gesture.StateType.Continuing, ScreenDisplacement = new Vector2(Number(w[^2]), Number(w[^1])) };
                        foreach (var d in Detectors.OfType<PanGestureDetector>().Where(d => d.views.Contains(view)).ToList())
                        {
                            d.Raise(view, gesture);
                        }
                        break;
                    }
                case "select":
                    (Find(Path(1)) as IHostUserInput ?? throw new HostCommandException(w[1] + " cannot be selected")).Select(w[^1] == "true");
                    break;
                case "slide":
                    (Find(Path(1)) as IHostUserInput ?? throw new HostCommandException(w[1] + " cannot slide")).Slide(Number(w[^1]));
                    break;
                case "appcontrol":
                    app.ReceiveAppControl(w.Skip(1));
                    break;
                case "wait":
                    Wait(long.Parse(Arg(1), CultureInfo.InvariantCulture));
                    break;
                case "theme":
                    ThemeManager.ChangePlatformTheme(Arg(1));
                    break;
                case "resize":
                    Window.Instance.ChangeSize((int)Number(Arg(1)), (int)Number(Arg(2)));
                    break;
                case "volume":
                    Tizen.Multimedia.AudioManager.VolumeController.Set(Enum.Parse<Tizen.Multimedia.AudioVolumeType>(Arg(1), true), (int)Number(Arg(2)));
                    break;
                case "pause":
                    app.HostPause();
                    break;
                case "resume":
                    app.HostResume();
                    break;
                case "frame":
                    Tizen.Multimedia.Camera.DeliverFrame(Path(0));
                    break;
                default:
                    throw new HostCommandException("unknown command " + w[0]);
            }
        }

        internal static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        private static void Touch(string path, PointStateType state)
        {
            if (path == "window")
            {
                Window.Instance.RaiseTouch(new Touch(state));
                return;
            }
            View view = Find(path);
            var touch = new Touch(state);
            for (View v = view; v != null; v = v.parent)
            {
                if (v.RaiseTouch(touch) || !v.DispatchParentTouchEvents)
                {
                    return;
                }
            }
            view.FindWindow()?.RaiseTouch(touch);
        }

        private static void Click(View view)
        {
            if (!(view is IHostUserInput input))
            {
                throw new HostCommandException(view.GetType().Name + " cannot be clicked");
            }
            if (!Shown(view))
            {
                throw new HostCommandException(view.GetType().Name + " is not shown");
            }
            if (view.IsEnabled)
            {
                input.Click();
            }
        }

        private static void Wait(long ms)
        {
            // Time moves only through wait commands, unlike NUI, where timers follow the real
            // clock. Due timers fire in due order, and the clock lands on the end even when none
            // fire.
            long end = Clock + ms;
            while (true)
            {
                Timer next = Timers.Where(t => t.due <= end).OrderBy(t => t.due).FirstOrDefault();
                if (next == null)
                {
                    break;
                }
                Clock = Math.Max(Clock, next.due);
                next.Fire();
            }
            Clock = end;
        }

        // Finding views

        internal static IEnumerable<(View view, string path, int depth)> Walk()
        {
            for (int i = 0; i < Windows.Count; i++)
            {
                foreach (var item in Walk(Windows[i].Root, i.ToString(CultureInfo.InvariantCulture), 1))
                {
                    yield return item;
                }
            }
        }

        private static IEnumerable<(View, string, int)> Walk(View view, string path, int depth)
        {
            for (int i = 0; i < view.children.Count; i++)
            {
                View child = view.children[i];
                string p = path + "/" + i;
                yield return (child, p, depth);
                foreach (var item in Walk(child, p, depth + 1))
                {
                    yield return item;
                }
            }
        }

        internal static bool Shown(View view)
        {
            for (View v = view; v != null; v = v.parent)
            {
                if (!v.Visible) return false;
            }
            return true;
        }

        /// <summary>The view at an index path, else the first shown one with that name, text or title, else a hidden one.</summary>
        internal static View Find(string path)
        {
            var all = Walk().OrderBy(e => Shown(e.view) ? 0 : 1).ToList();
            var hit = all.FirstOrDefault(e => e.path == path).view
                ?? all.FirstOrDefault(e => e.view.Name == path).view
                ?? all.FirstOrDefault(e => e.view.HostText == path).view;
            return hit ?? throw new HostCommandException("no view " + path);
        }

        // Layout

        /// <summary>Lays out again, after what the Relayout handlers change, until no size changes (at most five passes).</summary>
        internal static void Layout()
        {
            for (int pass = 0; pass < 5; pass++)
            {
                var before = Walk().ToDictionary(e => e.view, e => (e.view.width, e.view.height));
                foreach (Window window in Windows)
                {
                    window.Root.width = window.Size.Width;
                    window.Root.height = window.Size.Height;
                    Arrange(window.Root);
                }
                var changed = Walk().Where(e => !before.TryGetValue(e.view, out var size) || size != (e.view.width, e.view.height)).ToList();
                if (changed.Count == 0)
                {
                    return;
                }
                changed.ForEach(e => e.view.RaiseRelayout());
            }
        }

        private static float Resolve(int? spec, float available, Func<float> natural)
        {
            if (spec >= 0) return spec.Value;
            if (spec == LayoutParamPolicies.MatchParent) return available;
            return natural();
        }

        /// <summary>Works out a view's size in the space its parent offers.</summary>
        internal static void Measure(View view, float availableWidth, float availableHeight)
        {
            Extents m = view.Margin, p = view.Padding;
            float aw = Math.Max(0, availableWidth - m.Start - m.End), ah = Math.Max(0, availableHeight - m.Top - m.Bottom);
            Size content = null;
            Size Content()
            {
                if (content == null)
                {
                    float iw = (view.widthSpec >= 0 ? view.widthSpec.Value : aw) - p.Start - p.End;
                    float ih = (view.heightSpec >= 0 ? view.heightSpec.Value : ah) - p.Top - p.Bottom;
                    Size children = (view.Layout ?? new LayoutItem()).MeasureChildren(view, iw, ih);
                    Size own = view.NaturalSize(iw);
                    content = new Size(Math.Max(children.Width, own.Width) + p.Start + p.End, Math.Max(children.Height, own.Height) + p.Top + p.Bottom);
                }
                return content;
            }
            view.width = Resolve(view.widthSpec, aw, () => Content().Width);
            view.height = Resolve(view.heightSpec, ah, () => Content().Height);
        }

        /// <summary>Places a view's children inside its computed size, then theirs.</summary>
        internal static void Arrange(View view)
        {
            Extents p = view.Padding;
            float iw = Math.Max(0, view.width - p.Start - p.End), ih = Math.Max(0, view.height - p.Top - p.Bottom);
            LayoutItem layout = view.Layout ?? new LayoutItem();
            layout.MeasureChildren(view, iw, ih);
            layout.Arrange(view, iw, ih);
            foreach (View child in view.children.ToList())
            {
                if (view.Layout != null && !(view.Layout is AbsoluteLayout))
                {
                    child.x += p.Start;
                    child.y += p.Top;
                    child.ax = child.x;
                    child.ay = child.y;
                }
                else
                {
                    float pivotX = child.PositionUsesPivotPoint ? (child.PivotPoint?.X ?? 0.5f) : 0, pivotY = child.PositionUsesPivotPoint ? (child.PivotPoint?.Y ?? 0.5f) : 0;
                    child.ax = child.x + (child.ParentOrigin?.X ?? 0) * view.width - pivotX * child.width;
                    child.ay = child.y + (child.ParentOrigin?.Y ?? 0) * view.height - pivotY * child.height;
                }
                Arrange(child);
            }
        }

        internal static Size TextSize(string text, float pixelSize, bool multiLine, float availableWidth)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new Size(0, 0);
            }
            // Text is sized by a fixed estimate, not by font metrics as in NUI. Each character is
            // half the pixel size wide and a line is 1.25 times it high, so 10 characters at 20
            // give 100 by 25.
            float width = (float)Math.Ceiling(text.Length * pixelSize * 0.5f);
            int lines = 1;
            if (multiLine && availableWidth > 0 && width > availableWidth)
            {
                lines = (int)Math.Ceiling(width / availableWidth);
                width = availableWidth;
            }
            return new Size(width, (float)Math.Ceiling(lines * pixelSize * 1.25f));
        }

        // Dump

        private static void Dump()
        {
            Layout();
            for (int i = 0; i < Windows.Count; i++)
            {
                Window w = Windows[i];
                Console.WriteLine($"Window {i} name=\"{w.Name}\" size={w.Size.Width}x{w.Size.Height} visible={w.Visible} raised={w.Raised} transparent={w.Transparent} bg={w.BackgroundColor}");
                foreach (var (view, path, depth) in Walk().Where(e => e.path.Split('/')[0] == i.ToString(CultureInfo.InvariantCulture)))
                {
                    var line = new StringBuilder(new string(' ', depth * 2));
                    line.Append(view.GetType().Name).Append(' ').Append(path);
                    if (view.Name != null) line.Append(" name=\"").Append(view.Name).Append('"');
                    if (view.HostText != null) line.Append(" text=\"").Append(view.HostText).Append('"');
                    line.Append(FormattableString.Invariant($" size={view.width}x{view.height} pos={view.ax},{view.ay}"));
                    if (view.Opacity != 1.0f) line.Append(" opacity=").Append(view.Opacity.ToString(CultureInfo.InvariantCulture));
                    if (view.BackgroundColor != null) line.Append(" bg=").Append(view.BackgroundColor);
                    if (view.CornerRadius is Vector4 r) line.Append(FormattableString.Invariant($" radius={r.X},{r.Y},{r.Z},{r.W}"));
                    if (!view.Visible) line.Append(" visible=False");
                    if (!view.IsEnabled) line.Append(" enabled=False");
                    view.DumpExtra(line);
                    Console.WriteLine(line.ToString());
                }
            }
        }
    }

    internal class HostCommandException : Exception
    {
        public HostCommandException(string message) : base(message) { }
    }

    /// <summary>What a user can do to a control through the host.</summary>
    internal interface IHostUserInput
    {
        void Click() => throw new HostCommandException("not clickable");
        void Select(bool selected) => throw new HostCommandException("not selectable");
        void Slide(float value) => throw new HostCommandException("not a slider");
    }
}
