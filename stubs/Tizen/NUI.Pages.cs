// Stand-in for the device: the display toolkit's pages, app bars, list items, scrolling and styles.
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.NUI.Components
{
    public class ScrollableBase : Control
    {
        public enum Direction { Horizontal, Vertical }

        private Scrollbar scrollbar;

        /// <summary>
        /// These three are only stored. Nothing here scrolls, hides or fades the scrollbar, while
        /// NUI acts on each of them.
        /// </summary>
        public Direction ScrollingDirection { get; set; } = Direction.Vertical;
        public bool HideScrollbar { get; set; }
        public bool FadeScrollbar { get; set; }

        /// <summary>Shown over the content, outside its layout.</summary>
        public Scrollbar Scrollbar
        {
            get => scrollbar;
            set
            {
                if (value != null) value.ExcludeLayouting = true;
                Place(ref scrollbar, value, true);
            }
        }
    }

    /// <summary>A list row: icon, text and an extra view side by side.</summary>
    public class DefaultLinearItem : Button
    {
        private View icon, extra;

        public DefaultLinearItem()
        {
            HeightSpecification = 108;
            Layout = new LinearLayout { LinearAlignment = LinearLayout.Alignment.CenterVertical };
            TextLabel.HeightSpecification = LayoutParamPolicies.WrapContent;
        }

        public new View Icon { get => icon; set => Place(ref icon, value, true); }
        public View Extra { get => extra; set => Place(ref extra, value, false); }
    }

    public class AppBar : Control
    {
        private View navigationContent;

        public AppBar()
        {
            HeightSpecification = 120;
            WidthSpecification = LayoutParamPolicies.MatchParent;
            Layout = new LinearLayout { LinearAlignment = LinearLayout.Alignment.CenterVertical };
            TitleContent = new TextLabel();
            Add(TitleContent);
        }

        public TextLabel TitleContent { get; }
        public string Title { get => TitleContent.Text; set => TitleContent.Text = value; }
        public bool AutoNavigationContent { get; set; } = true;

        public View NavigationContent { get => navigationContent; set => Place(ref navigationContent, value, true); }

        internal override string HostText => Title;
    }

    public class Page : Control
    {
        public Navigator Navigator => GetParent() as Navigator;
    }

    public class ContentPage : Page
    {
        private AppBar appBar;
        private View content;

        public ContentPage()
        {
            WidthSpecification = LayoutParamPolicies.MatchParent;
            HeightSpecification = LayoutParamPolicies.MatchParent;
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };
        }

        public AppBar AppBar { get => appBar; set => Place(ref appBar, value, true); }
        public View Content { get => content; set => Place(ref content, value, false); }
    }

    /// <summary>A stack of pages; all pushed pages stay children, the last on top.</summary>
    public class Navigator : Control
    {
        public Navigator()
        {
            WidthSpecification = LayoutParamPolicies.MatchParent;
            HeightSpecification = LayoutParamPolicies.MatchParent;
        }

        public int PageCount => children.Count;

        public Page Peek() => children.Count > 0 ? (Page)children[children.Count - 1] : null;

        public void Push(Page page) => Add(page);

        public Page Pop()
        {
            Page top = Peek() ?? throw new InvalidOperationException("no page to pop");
            Remove(top);
            return top;
        }
    }
}
