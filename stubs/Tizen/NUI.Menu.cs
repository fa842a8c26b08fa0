// Stand-in for the device: menus (posted over a scrim on the window) and scroll bars.
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Components
{
    public class MenuItem : Button
    {
        private ColorSelector textColorSelector;

        public MenuItem() { }

        public MenuItem(ButtonStyle style) : base(style) { }

        public ColorSelector TextColorSelector
        {
            get => textColorSelector;
            // Picks Normal or Disabled once, when set; unlike the toolkit, later state changes
            // never update TextColor here.
            set
            {
                textColorSelector = value;
                TextColor = IsEnabled ? value?.Normal : value?.Disabled;
            }
        }

        internal override void DumpExtra(StringBuilder line)
        {
            if (TextColor != null) line.Append(" color=").Append(TextColor);
        }
    }

    public class Menu : Control
    {
        private IEnumerable<MenuItem> items;

        public Menu()
        {
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };
            Scrim = new View { WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.MatchParent, Name = "Scrim" };
            Scrim.TouchEvent += (s, e) =>
            {
                Dismiss();
                return true;
            };
        }

        /// <summary>
        /// The style name is ignored in this stub; the toolkit's Menu applies the theme style
        /// registered under that name.
        /// </summary>
        public Menu(string style) : this() { }

        public Menu(MenuStyle style) : this()
        {
            style?.ApplyTo(this);
            if (style?.MinimumSize != null) WidthSpecification = style.MinimumSize.Width;
        }

        /// <summary>The full-window view behind a posted menu; a touch on it dismisses the menu.</summary>
        public View Scrim { get; }

        public IEnumerable<MenuItem> Items
        {
            get => items;
            set
            {
                foreach (View old in new List<View>(Children)) Remove(old);
                items = value;
                foreach (MenuItem item in value ?? Array.Empty<MenuItem>())
                {
                    item.WidthSpecification = LayoutParamPolicies.MatchParent;
                    Add(item);
                }
            }
        }

        public void Post()
        {
            Window.Instance.Add(Scrim);
            Window.Instance.Add(this);
            Show();
        }

        public void Dismiss()
        {
            if (!IsOnWindow)
            {
                return;
            }
            Window.Instance.Remove(Scrim);
            Window.Instance.Remove(this);
            Hide();
        }
    }

    /// <summary>A track with a thumb on it.</summary>
    public class Scrollbar : Control
    {
        public Scrollbar(ScrollbarStyle style)
        {
            var track = new ImageView { SizeHeight = style?.TrackThickness ?? 6, WidthSpecification = LayoutParamPolicies.MatchParent };
            var thumb = new ImageView { BackgroundColor = style?.ThumbColor, SizeHeight = style?.TrackThickness ?? 6, SizeWidth = 40 };
            Add(track);
            Add(thumb);
            style?.ApplyTo(this);
        }
    }
}
