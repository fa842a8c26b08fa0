// Stand-in for the device: the display toolkit's view tree, text and image views, keys and touches.
using System;
using System.Collections.Generic;
using System.Text;

namespace Tizen.NUI
{
    public class Disposable : Binding.BindableObject, IDisposable
    {
        protected internal bool Disposed { get; private set; }

        public void Dispose()
        {
            Dispose(DisposeTypes.Explicit);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Here disposing only sets Disposed, while NUI's Disposable also releases the native
        /// object behind the handle.
        /// </summary>
        protected virtual void Dispose(DisposeTypes type)
        {
            Disposed = true;
        }
    }

    public class BaseHandle : Disposable
    {
    }

    public class Key
    {
        public enum StateType { Down, Up, Unknown }

        public Key(string name, StateType state) { KeyPressedName = name; State = state; }
        public string KeyPressedName { get; }
        public StateType State { get; }
    }

    public class Touch
    {
        private readonly PointStateType state;

        internal Touch(PointStateType state) { this.state = state; }
        /// <summary>
        /// The point index is ignored, so every point reports the one state given at construction,
        /// while NUI's Touch returns the state of the point at that index.
        /// </summary>
        public PointStateType GetState(uint point) => state;
    }
}

namespace Tizen.NUI.BaseComponents
{
    public class View : BaseHandle
    {
        internal View parent;
        internal readonly List<View> children = new List<View>();
        internal readonly Dictionary<string, object> attached = new Dictionary<string, object>();
        internal int? widthSpec, heightSpec;
        internal float width, height, x, y;
        // The position the host's layout computed, relative to the parent.
        internal float ax, ay;
        private LayoutItem layout;

        public View()
        {
        }

        public string Name { get; set; }
        public IList<View> Children => children;
        public uint ChildCount => (uint)children.Count;
        public View GetParent() => parent;

        public virtual void Add(View child)
        {
            child.parent?.Remove(child);
            children.Add(child);
            child.parent = this;
            child.ApplyBindings();
            if (child.IsOnWindow) child.AddedToWindow?.Invoke(child, EventArgs.Empty);
        }

        /// <summary>Puts a view in a slot of this view: the old one leaves, the new one is added, first among the children when asked.</summary>
        internal void Place<T>(ref T slot, T view, bool first) where T : View
        {
            if (slot != null) Remove(slot);
            slot = view;
            if (view == null) return;
            Add(view);
            if (first)
            {
                children.Remove(view);
                children.Insert(0, view);
            }
        }

        public virtual void Remove(View child)
        {
            bool wasOnWindow = child.IsOnWindow;
            if (children.Remove(child))
            {
                child.parent = null;
                if (wasOnWindow) child.RemovedFromWindow?.Invoke(child, EventArgs.Empty);
            }
        }

        internal override Binding.BindableObject BindingParent => parent;
        internal override IEnumerable<Binding.BindableObject> BindingChildren => children.ToArray();

        public event EventHandler AddedToWindow;
        public event EventHandler RemovedFromWindow;
        public event EventHandler<VisibilityChangedEventArgs> VisibilityChanged;

        public class VisibilityChangedEventArgs : EventArgs
        {
            public bool Visibility { get; internal set; }
        }

        public void Unparent() => parent?.Remove(this);

        public bool IsOnWindow => FindWindow() != null;

        internal Window FindWindow()
        {
            View v = this;
            while (v.parent != null) v = v.parent;
            return (v as Layer)?.window;
        }

        // Geometry
        public int WidthSpecification
        {
            get => widthSpec ?? LayoutParamPolicies.WrapContent;
            set { widthSpec = value; if (value >= 0) width = value; }
        }

        public int HeightSpecification
        {
            get => heightSpec ?? LayoutParamPolicies.WrapContent;
            set { heightSpec = value; if (value >= 0) height = value; }
        }

        public ResizePolicyType WidthResizePolicy
        {
            set => widthSpec = value == ResizePolicyType.FillToParent ? LayoutParamPolicies.MatchParent : value == ResizePolicyType.FitToChildren ? LayoutParamPolicies.WrapContent : widthSpec;
        }

        public ResizePolicyType HeightResizePolicy
        {
            set => heightSpec = value == ResizePolicyType.FillToParent ? LayoutParamPolicies.MatchParent : value == ResizePolicyType.FitToChildren ? LayoutParamPolicies.WrapContent : heightSpec;
        }

        public float SizeWidth { get => width; set => WidthSpecification = (int)value; }
        public float SizeHeight { get => height; set => HeightSpecification = (int)value; }

        public Size Size
        {
            get => new Size(width, height);
            set { SizeWidth = value.Width; SizeHeight = value.Height; }
        }

        public Size2D Size2D
        {
            get => new Size2D((int)width, (int)height);
            set { SizeWidth = value.Width; SizeHeight = value.Height; }
        }

        public Position Position
        {
            get => new Position(x, y);
            set { x = value.X; y = value.Y; }
        }

        public Position2D Position2D
        {
            get => new Position2D((int)x, (int)y);
            set { x = value.X; y = value.Y; }
        }

        public Position ScreenPosition
        {
            get
            {
                float sx = 0, sy = 0;
                for (View v = this; v != null; v = v.parent) { sx += v.ax; sy += v.ay; }
                return new Position(sx, sy);
            }
        }

        public Position ParentOrigin { get; set; }
        public Position PivotPoint { get; set; }
        public bool PositionUsesPivotPoint { get; set; }
        public int SiblingOrder { get; set; }
        public ControlState PropagatableControlStates { get; set; }

        public Extents Margin { get; set; } = new Extents(0, 0, 0, 0);
        private Extents padding;
        public Extents Padding { get => padding ?? layout?.Padding ?? new Extents(0, 0, 0, 0); set => padding = value; }

        public LayoutItem Layout
        {
            get => layout;
            set => layout = value;
        }

        // Looks
        public Color BackgroundColor { get; set; }
        public Vector4 CornerRadius { get; set; }
        public Shadow BoxShadow { get; set; }
        public float BorderlineWidth { get; set; }
        public Color BorderlineColor { get; set; }
        public float Opacity { get; set; } = 1.0f;
        public bool Visible { get; private set; } = true;
        public void Show() => SetVisible(true);
        public void Hide() => SetVisible(false);

        private void SetVisible(bool visible)
        {
            Visible = visible;
            VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { Visibility = visible });
        }

        public bool AllowOnlyOwnTouch { get; set; }
        public bool ExcludeLayouting { get; set; }
        public virtual bool IsEnabled { get; set; } = true;
        public bool DispatchParentTouchEvents { get; set; } = true;
        public bool ThemeChangeSensitive { get; set; }

        // Events
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;
        public event EventHandler Relayout;

        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; internal set; }
        }

        internal bool RaiseTouch(Touch touch)
        {
            bool consumed = false;
            foreach (EventHandlerWithReturnType<object, TouchEventArgs, bool> h in TouchEvent?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                consumed |= h(this, new TouchEventArgs { Touch = touch });
            }
            return consumed;
        }

        internal void RaiseRelayout() => Relayout?.Invoke(this, EventArgs.Empty);

        protected virtual void OnThemeChanged(object sender, ThemeChangedEventArgs e)
        {
        }

        internal void ThemeChangedByHost(ThemeChangedEventArgs e) => OnThemeChanged(this, e);

        // What dump shows of this view, and what a host command's PATH may name.
        internal virtual string HostText => null;

        internal virtual void DumpExtra(StringBuilder line)
        {
        }

        // The natural size of the view's own content (text, image), without children.
        internal virtual Size NaturalSize(float availableWidth) => new Size(0, 0);

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            // The children are left to whoever holds them.
            if (type == DisposeTypes.Explicit)
            {
                Unparent();
            }
            base.Dispose(type);
        }
    }

    public class ControlState
    {
        private readonly string name;

        private ControlState(string name) { this.name = name; }

        public static readonly ControlState Normal = new ControlState("Normal");
        public static readonly ControlState Pressed = new ControlState("Pressed");
        public static readonly ControlState Disabled = new ControlState("Disabled");

        public override string ToString() => name;
    }

    public class ImageView : View
    {
        public static readonly Binding.BindableProperty ResourceUrlProperty = Binding.BindableProperty.Create(nameof(ResourceUrl), typeof(string), typeof(ImageView));

        public ImageView() { }
        public ImageView(string url) { ResourceUrl = url; }

        public string ResourceUrl { get => (string)GetValue(ResourceUrlProperty); set => SetValue(ResourceUrlProperty, value); }

        internal override void DumpExtra(StringBuilder line)
        {
            if (ResourceUrl != null) line.Append(" url=").Append(ResourceUrl);
        }
    }

    public class TextLabel : View
    {
        public TextLabel() { }
        public TextLabel(string text) { Text = text; }

        private string translatableText;

        public string Text { get; set; }

        /// <summary>An id looked up through NUIApplication.MultilingualResourceManager.</summary>
        public string TranslatableText
        {
            get => translatableText;
            set
            {
                translatableText = value;
                // Text is looked up once, here, against CurrentUICulture at the time of the call,
                // and becomes the id itself when there is no manager or it returns null; NUI's
                // TextLabel also looks the id up again when the system language changes.
                Text = NUIApplication.MultilingualResourceManager?.GetString(value, System.Globalization.CultureInfo.CurrentUICulture) ?? value;
            }
        }

        public Color TextColor { get; set; }
        public float PixelSize { get; set; } = 20;
        /// <summary>
        /// PointSize is the same number as PixelSize in this stub, so setting 12 points gives a
        /// PixelSize of 12, while in NUI points and pixels are separate properties.
        /// </summary>
        public float PointSize { get => PixelSize; set => PixelSize = value; }
        public string FontFamily { get; set; }
        public bool MultiLine { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        internal override string HostText => Text;

        internal override void DumpExtra(StringBuilder line)
        {
            if (TextColor != null) line.Append(" color=").Append(TextColor);
        }

        internal override Size NaturalSize(float availableWidth) => Host.TextSize(Text, PixelSize, MultiLine, availableWidth);
    }
}
