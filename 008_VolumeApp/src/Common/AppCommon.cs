/*
 * Shared layout constants for the volume app. Most sizes come twice: once as a ratio of a design
 * size to a 1920 reference width (1080 height for buttonHeightRatio), and once as a fixed size
 * converted with SpToPx. For example, 104 / 1920 is about 0.054, and multiplied by a 1920 width it
 * gives back 104. All values are set once, when the class is first used.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace VolumeApp.Common
{
    /// <summary>
    /// Common constants
    /// </summary>
    internal static class AppCommon
    {
        public static float mainViewCornerRadiusRatio = 12.0f / 1920.0f;
        public static Vector4 mainViewCornerRadius = new Vector4(12.0f, 12.0f, 12.0f, 12.0f);
        public static float mainViewPaddingRatio = 20.0f / 1920.0f;
        public static Extents mainViewPadding = new Extents(20, 20, 20, 20).SpToPx();
        /// <summary>
        /// The light shadow is black at 16% alpha with blur 8 and offset (0, 2). The dark shadow
        /// below is white at 16% alpha with blur 6 and offset (0, 1), so it still shows on a dark
        /// background.
        /// </summary>
        public static Shadow mainViewLightBoxShadow = new Shadow(8, new Color(0.0f, 0.0f, 0.0f, 0.16f), new Vector2(0.0f, 2.0f));
        public static Shadow mainViewDarkBoxShadow = new Shadow(6, new Color(1.0f, 1.0f, 1.0f, 0.16f), new Vector2(0.0f, 1.0f));

        public static float mainViewWidthRatio = 104f / 1920.0f;
        public static int mainViewWidth = 104.SpToPx();
        public static int mainViewHeight = 540.SpToPx();

        public static float textLabelPixelSizeRatio = 24.0f / 1920.0f;
        public static int textLabelPixelSize = 24.SpToPx();

        public static int borderLineWidth = 2.SpToPx();

        public static int sliderCornerRadius = 8.SpToPx();
        public static float sliderCornerRadiusRatio = 8.0f / 1920.0f;

        public static float sliderThumbSizeNormalRatio = 24.0f / 1920.0f;
        public static float sliderThumbSizePressedRatio = 40.0f / 1920.0f;
        public static Size2D sliderThumbSizeNormal = new Size2D(24, 24).SpToPx();
        public static Size2D sliderThumbSizePressed = new Size2D(40, 40).SpToPx();

        public static float sliderWidthRatio = 24.0f / 1920.0f;
        public static int sliderWidth = 24.SpToPx();

        /// <summary>
        /// These two are plain fractions, not design sizes divided by 1920. Portrait uses 0.059 and
        /// landscape uses 0.075.
        /// </summary>
        public static float sliderPaddingRatioPortrait = 0.059f;
        public static float sliderPaddingRatioLandscape = 0.075f;

        public static float iconSizeRatio = 48.0f / 1920.0f;
        public static float volumeIconMarginRatio = 20.0f / 1920.0f;
        /// <summary>
        /// Only the top margin is set, to 20 before SpToPx conversion. Start, end and bottom stay
        /// 0.
        /// </summary>
        public static Extents volumeIconMargin = new Extents(0, 0, 20, 0).SpToPx();
        public static Size2D iconSize = new Size2D(48, 48).SpToPx();

        public static float buttonWidthRatio = 252f / 1920.0f;
        public static float buttonHeightRatio = 48.0f / 1080.0f;
        public static Size2D buttonSize = new Size2D(252, 48).SpToPx();
        public static float buttonCornerRadiusRatio = 12.0f / 1920.0f;
        public static Vector4 buttonCornerRadius = new Vector4(12.0f, 12.0f, 12.0f, 12.0f);

    }
}
