// Stand-in for the device: the display toolkit's styles, which components take when they are made.
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.NUI.BaseComponents
{
    public class ViewStyle : IDisposable
    {
        public Size Size { get; set; }
        public float? SizeHeight { get; set; }
        public Position Position { get; set; }
        public Size2D MinimumSize { get; set; }
        public Color BackgroundColor { get; set; }
        public Vector4 CornerRadius { get; set; }
        public Extents Padding { get; set; }
        public float? Opacity { get; set; }

        /// <summary>
        /// MinimumSize is not applied here, unlike the toolkit, which applies each property set on
        /// a style; Menu's constructor turns it into a width instead.
        /// </summary>
        internal void ApplyTo(View view)
        {
            if (Size != null) view.Size = Size;
            if (SizeHeight != null) view.SizeHeight = SizeHeight.Value;
            if (Position != null) view.Position = Position;
            if (BackgroundColor != null) view.BackgroundColor = BackgroundColor;
            if (CornerRadius != null) view.CornerRadius = CornerRadius;
            if (Padding != null) view.Padding = Padding;
            if (Opacity != null) view.Opacity = Opacity.Value;
        }

        public void Dispose()
        {
        }
    }

    public class ImageViewStyle : ViewStyle
    {
    }

    public class TextLabelStyle : ViewStyle
    {
        public float? PixelSize { get; set; }
        public string FontFamily { get; set; }
        public HorizontalAlignment? HorizontalAlignment { get; set; }
        public VerticalAlignment? VerticalAlignment { get; set; }
        public string TranslatableText { get; set; }

        internal void ApplyTo(TextLabel label)
        {
            base.ApplyTo(label);
            if (PixelSize != null) label.PixelSize = PixelSize.Value;
            if (FontFamily != null) label.FontFamily = FontFamily;
            if (HorizontalAlignment != null) label.HorizontalAlignment = HorizontalAlignment.Value;
            if (VerticalAlignment != null) label.VerticalAlignment = VerticalAlignment.Value;
            if (TranslatableText != null) label.TranslatableText = TranslatableText;
        }
    }

    /// <summary>A colour for each control state.</summary>
    public class ColorSelector
    {
        public Color Normal { get; set; }
        public Color Pressed { get; set; }
        public Color Disabled { get; set; }
    }
}

namespace Tizen.NUI.Components
{
    public class ButtonStyle : ViewStyle
    {
        public ImageViewStyle Icon { get; set; }
        public TextLabelStyle Text { get; set; }
        public bool? IsSelectable { get; set; }
        public bool? IsEnabled { get; set; }

        internal void ApplyTo(Button button)
        {
            base.ApplyTo(button);
            // Only the icon style's Size is applied in this stub; the toolkit applies the whole
            // icon style.
            if (Icon?.Size != null) button.Icon.Size = Icon.Size;
            Text?.ApplyTo(button.TextLabel);
            if (IsSelectable != null) button.IsSelectable = IsSelectable.Value;
            if (IsEnabled != null) button.IsEnabled = IsEnabled.Value;
        }
    }

    public class AppBarStyle : ViewStyle
    {
        public ButtonStyle BackButton { get; set; } = new ButtonStyle { Size = new Size(48, 48) };
    }

    public class MenuStyle : ViewStyle
    {
    }

    public class ScrollbarStyle : ViewStyle
    {
        public Color ThumbColor { get; set; }
        public Extents TrackPadding { get; set; }
        public float? TrackThickness { get; set; }
    }
}
