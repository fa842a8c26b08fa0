// Stand-in for the device: the display toolkit's layouts (absolute, linear, relative), computed by the host.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public static class LayoutParamPolicies
    {
        public const int MatchParent = -1;
        public const int WrapContent = -2;
    }

    public class LayoutItem
    {
        public Extents Padding { get; set; }

        /// <summary>Measures the children in the owner's inner box and gives the size they take.</summary>
        internal virtual Size MeasureChildren(View owner, float innerWidth, float innerHeight)
        {
            float w = 0, h = 0;
            foreach (View child in owner.children)
            {
                Host.Measure(child, innerWidth, innerHeight);
                w = Math.Max(w, child.x + child.width + child.Margin.Start + child.Margin.End);
                h = Math.Max(h, child.y + child.height + child.Margin.Top + child.Margin.Bottom);
            }
            return new Size(w, h);
        }

        /// <summary>Places the measured children in the owner's inner box.</summary>
        internal virtual void Arrange(View owner, float innerWidth, float innerHeight)
        {
        }
    }

    public class LayoutGroup : LayoutItem
    {
    }

    public class AbsoluteLayout : LayoutGroup
    {
    }

    public class LinearLayout : LayoutGroup
    {
        public enum Orientation { Horizontal, Vertical }

        public enum Alignment { Begin, End, CenterHorizontal, Top, Bottom, CenterVertical, Center }

        public Orientation LinearOrientation { get; set; } = Orientation.Horizontal;
        public Alignment LinearAlignment { get; set; } = Alignment.Top;
        public Size2D CellPadding { get; set; } = new Size2D(0, 0);

        private bool Horizontal => LinearOrientation == Orientation.Horizontal;

        /// <summary>
        /// Only Center has an effect here, and it centres on both axes; the toolkit centres
        /// horizontally only and also applies Begin and End.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { set => LinearAlignment = value == HorizontalAlignment.Center ? Alignment.Center : LinearAlignment; }
        /// <summary>
        /// Only Center has an effect here, and it centres on both axes; the toolkit centres
        /// vertically only and also applies Top and Bottom.
        /// </summary>
        public VerticalAlignment VerticalAlignment { set => LinearAlignment = value == VerticalAlignment.Center ? Alignment.Center : LinearAlignment; }

        private static List<View> Laid(View owner) => owner.children.FindAll(c => !c.ExcludeLayouting);

        internal override Size MeasureChildren(View owner, float innerWidth, float innerHeight)
        {
            float main = Horizontal ? innerWidth : innerHeight;
            float cross = Horizontal ? innerHeight : innerWidth;
            float used = 0, most = 0;
            var filling = new List<View>();
            List<View> children = Laid(owner);
            foreach (View child in children)
            {
                int? spec = Horizontal ? child.widthSpec : child.heightSpec;
                if (spec == LayoutParamPolicies.MatchParent)
                {
                    filling.Add(child);
                    continue;
                }
                Host.Measure(child, innerWidth, innerHeight);
                used += MainSize(child);
            }
            float gaps = Math.Max(0, children.Count - 1) * (Horizontal ? CellPadding.Width : CellPadding.Height);
            foreach (View child in filling)
            {
                float share = Math.Max(0, (main - used - gaps) / filling.Count - MainMargins(child));
                if (Horizontal) Host.Measure(child, share, innerHeight); else Host.Measure(child, innerWidth, share);
                used += MainSize(child);
            }
            foreach (View child in children)
            {
                most = Math.Max(most, Horizontal ? child.height + child.Margin.Top + child.Margin.Bottom : child.width + child.Margin.Start + child.Margin.End);
            }
            used += gaps;
            return Horizontal ? new Size(used, most) : new Size(most, used);
        }

        private float MainMargins(View child) => Horizontal ? child.Margin.Start + child.Margin.End : child.Margin.Top + child.Margin.Bottom;

        private float MainSize(View child) => (Horizontal ? child.width : child.height) + MainMargins(child);

        internal override void Arrange(View owner, float innerWidth, float innerHeight)
        {
            float main = Horizontal ? innerWidth : innerHeight;
            float cross = Horizontal ? innerHeight : innerWidth;
            float used = 0;
            List<View> children = Laid(owner);
            foreach (View child in children) used += MainSize(child);
            float gap = Horizontal ? CellPadding.Width : CellPadding.Height;
            used += Math.Max(0, children.Count - 1) * gap;

            Alignment a = LinearAlignment;
            // A scrolling view's content is as long as its children: no room to align them in.
            bool scrolls = owner is Components.ScrollableBase;
            bool mainCenter = !scrolls && (a == Alignment.Center || a == (Horizontal ? Alignment.CenterHorizontal : Alignment.CenterVertical));
            bool mainEnd = !scrolls && a == (Horizontal ? Alignment.End : Alignment.Bottom);
            bool crossCenter = a == Alignment.Center || a == (Horizontal ? Alignment.CenterVertical : Alignment.CenterHorizontal);
            bool crossEnd = a == (Horizontal ? Alignment.Bottom : Alignment.End);

            float pos = mainCenter ? (main - used) / 2 : mainEnd ? main - used : 0;
            foreach (View child in children)
            {
                Extents m = child.Margin;
                float size = Horizontal ? child.height : child.width;
                float before = Horizontal ? m.Top : m.Start, after = Horizontal ? m.Bottom : m.End;
                float c = crossCenter ? (cross - size - before - after) / 2 + before : crossEnd ? cross - size - after : before;
                if (Horizontal)
                {
                    child.x = pos + m.Start; child.y = c;
                }
                else
                {
                    child.y = pos + m.Top; child.x = c;
                }
                pos += MainSize(child) + gap;
            }
        }
    }

    public class RelativeLayout : LayoutGroup
    {
        public enum Alignment { Start, Center, End }

        public static void SetBottomTarget(View view, View target) => view.attached["BottomTarget"] = target;
        public static void SetBottomRelativeOffset(View view, float offset) => view.attached["BottomOffset"] = offset;
        public static void SetHorizontalAlignment(View view, Alignment alignment) => view.attached["HAlign"] = alignment;
        public static void SetVerticalAlignment(View view, Alignment alignment) => view.attached["VAlign"] = alignment;
        public static void SetFillVertical(View view, bool fill) => view.attached["VFill"] = fill;

        private static T Get<T>(View view, string key, T otherwise) => view.attached.TryGetValue(key, out object v) ? (T)v : otherwise;

        internal override void Arrange(View owner, float innerWidth, float innerHeight)
        {
            var done = new HashSet<View>();
            foreach (View child in owner.children)
            {
                Place(owner, child, innerWidth, innerHeight, done);
            }
        }

        // An edge of the box a child sits in: a fraction of its target (the parent's inner box when none).
        private static float Edge(View owner, View child, string side, float fallback, bool horizontal, float parentSize, HashSet<View> done, float innerWidth, float innerHeight)
        {
            View target = Get<View>(child, side + "Target", null);
            float offset = Get(child, side + "Offset", fallback);
            if (target == null || target.parent != owner)
            {
                return offset * parentSize;
            }
            Place(owner, target, innerWidth, innerHeight, done);
            return horizontal ? target.x + offset * target.width : target.y + offset * target.height;
        }

        private static void Place(View owner, View child, float innerWidth, float innerHeight, HashSet<View> done)
        {
            if (!done.Add(child))
            {
                return;
            }
            Extents m = child.Margin;
            float left = Edge(owner, child, "Left", 0, true, innerWidth, done, innerWidth, innerHeight) + m.Start;
            float right = Edge(owner, child, "Right", 1, true, innerWidth, done, innerWidth, innerHeight) - m.End;
            float top = Edge(owner, child, "Top", 0, false, innerHeight, done, innerWidth, innerHeight) + m.Top;
            float bottom = Edge(owner, child, "Bottom", 1, false, innerHeight, done, innerWidth, innerHeight) - m.Bottom;
            if (Get(child, "VFill", false)) child.height = Math.Max(0, bottom - top);
            child.x = Align(Get(child, "HAlign", Alignment.Start), left, right, child.width);
            child.y = Align(Get(child, "VAlign", Alignment.Start), top, bottom, child.height);
        }

        private static float Align(Alignment alignment, float start, float end, float size) =>
            alignment == Alignment.Center ? start + (end - start - size) / 2 : alignment == Alignment.End ? end - size : start;
    }
}
