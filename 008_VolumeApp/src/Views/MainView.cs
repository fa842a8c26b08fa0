/*
 * Builds a floating volume panel: a vertical slider and an icon tied to the media volume level,
 * sized and placed from screen-size ratios. Moving the slider writes the media level and picks the
 * icon, while system volume changes move the slider, with volumeInternallyChanged toggled between
 * the two handlers. When the panel opened at or below 90% of the maximum, a move above that point
 * is clamped back, the slider is locked and an alert dialog is added to the window; Increase turns
 * the check off and Cancel only closes the dialog. Owners follow drag and dialog state through
 * four Action events, and explicit disposal detaches every handler and releases the child views.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using VolumeApp.Common;
using TizenAudioManager = Tizen.Multimedia.AudioManager;

namespace VolumeApp.Views
{
    internal class MainView : View
    {
        /// <summary>
        /// Highest media volume level, read once at construction; the safety threshold, the icon
        /// bands and the slider range are all derived from it.
        /// </summary>
        private float MaxVolume;

        private Slider slider;
        private ImageView volumeIcon;
        private AlertDialog safeVolumeLevelPopup;
        private Button cancelButton;
        private Button increaseButton;
        /// <summary>
        /// True when the view opened at or below 90% of MaxVolume; while set, moving the slider
        /// above that point triggers the safety dialog. It is assigned only in the constructor and
        /// cleared only by the Increase button.
        /// </summary>
        private bool safetyModeEnabled;
        /// <summary>
        /// Set whenever the slider handler writes the media level; a media Changed event arriving
        /// while it is set only clears it instead of moving the slider.
        /// </summary>
        private bool volumeInternallyChanged;

        /// <summary>
        /// Raised for the owner when a drag begins and ends, and when the safety dialog goes on or
        /// off the window.
        /// </summary>
        public event Action SliderSlidingStarted;
        public event Action SliderSlidingFinished;
        public event Action SafeVolumeLevelPopupAdded;
        public event Action SafeVolumeLevelPopupRemoved;

        public MainView()
        {
            MaxVolume = TizenAudioManager.VolumeController.MaxLevel[Tizen.Multimedia.AudioVolumeType.Media];
            Log.Debug(Resources.LogTag, $"Screen Resolution : {ScreenSizeUtils.Width}x{ScreenSizeUtils.Height}");

            // Set View Attributes
            WidthSpecification = (int)(ScreenSizeUtils.Width * AppCommon.mainViewWidthRatio);
            HeightSpecification = (ScreenSizeUtils.IsPortrait ? ScreenSizeUtils.Width : ScreenSizeUtils.Height) / 2;    // 1/2 is size of main view height in both portrait and landscape mode of device.
            BoxShadow = ThemeColor.PopupBoxShadow;
            DispatchParentTouchEvents = false;  // Setting false to mIsDecisive flag
            Position2D = UpdatePosition();

            // Padding, corner radius, icon, thumb and slider sizes are all fractions of screen
            // width, so the panel scales with the display; the padding is cast to ushort because
            // Extents takes ushort values.
            var padding = (ushort)(AppCommon.mainViewPaddingRatio * ScreenSizeUtils.Width);
            Layout = new RelativeLayout() { Padding = new Extents(padding, padding, padding, padding).SpToPx() };

            float cornerRadius = AppCommon.mainViewCornerRadiusRatio * ScreenSizeUtils.Width;
            CornerRadius = new Vector4(cornerRadius, cornerRadius, cornerRadius, cornerRadius);

            // Creating Icon
            var iconSize = (int)(AppCommon.iconSizeRatio * ScreenSizeUtils.Width);

            volumeIcon = new ImageView
            {
                Margin = new Extents(0, 0, (ushort)(AppCommon.volumeIconMarginRatio * ScreenSizeUtils.Width), 0).SpToPx(),
                Size2D = new Size2D(iconSize, iconSize).SpToPx(),
                BackgroundColor = Color.Transparent,
            };
            Add(volumeIcon);
            // The icon sits centred on the bottom edge, and the slider is anchored above it.
            RelativeLayout.SetHorizontalAlignment(volumeIcon, RelativeLayout.Alignment.Center);
            RelativeLayout.SetVerticalAlignment(volumeIcon, RelativeLayout.Alignment.End);

            // Creating Slider
            float cornerRadiusSlider = AppCommon.sliderCornerRadiusRatio * ScreenSizeUtils.Width;
            var thumbSize = (int)(AppCommon.sliderThumbSizeNormalRatio * ScreenSizeUtils.Width);
            slider = new Slider
            {
                ThemeChangeSensitive = true,
                WidthSpecification = (int)(AppCommon.sliderWidthRatio * ScreenSizeUtils.Width),
                Direction = Slider.DirectionType.Vertical,
                CornerRadius = new Vector4(cornerRadiusSlider, cornerRadiusSlider, cornerRadiusSlider, cornerRadiusSlider),
                ThumbSize = new Size2D(thumbSize, thumbSize).SpToPx(),
                MinValue = 0,
                MaxValue = MaxVolume,
                CurrentValue = TizenAudioManager.VolumeController.Level[Tizen.Multimedia.AudioVolumeType.Media]
            };

            // Example: with MaxVolume 15 the threshold is 13.5, so a starting level of 13 turns
            // the safety check on, while 14 or 15 leaves it off.
            safetyModeEnabled = slider.CurrentValue <= (0.90f * MaxVolume);
            volumeIcon.ResourceUrl = SetVolumeIcon(slider.CurrentValue);
            volumeInternallyChanged = false;

            Add(slider);
            // The slider's bottom is bound to the icon with zero offset, and filling vertically
            // stretches it over the height the icon leaves free.
            RelativeLayout.SetBottomTarget(slider, volumeIcon);
            RelativeLayout.SetBottomRelativeOffset(slider, 0.0f);
            RelativeLayout.SetVerticalAlignment(slider, RelativeLayout.Alignment.Start);
            RelativeLayout.SetHorizontalAlignment(slider, RelativeLayout.Alignment.Center);
            RelativeLayout.SetFillVertical(slider, true);

            // Only background, thumb and shadow are styled here, since the dialog does not exist
            // yet.
            UpdateTheme();

            // Register Event Handlers
            slider.SlidingStarted += OnSlidingStarted;
            slider.ValueChanged += OnSliderValueChanged;
            slider.SlidingFinished += OnSlidingFinished;
            ThemeManager.ThemeChanged += OnThemeChanged;
            TizenAudioManager.VolumeController.Changed += OnAudioVolumeChanged;
        }

        public void IncreaseSliderValue()
        {
            // The IsEnabled check blocks steps while the safety dialog has the slider locked, and
            // the range check keeps the value within 0..MaxVolume; a step above 90% still goes
            // through the safety check in OnSliderValueChanged.
            if (slider.IsEnabled && slider.CurrentValue < MaxVolume)
            {
                slider.CurrentValue += 1;
            }
        }

        public void DecreaseSliderValue()
        {
            if (slider.IsEnabled && slider.CurrentValue > 0)
            {
                slider.CurrentValue -= 1;
            }
        }

        public bool IsAlertPopupShown()
        {
            // Being non-null is not enough; the dialog only counts as shown while it is attached
            // to the window.
            return (safeVolumeLevelPopup != null && safeVolumeLevelPopup.IsOnWindow);
        }

        public void UpdateMainView()
        {
            // Update Position
            UpdateAlertPopUp();
            // Recomputes the position from the current screen size, after the dialog has been
            // re-added so it stays on top.
            Position2D = UpdatePosition();
        }

        public void RemoveSafeVolumeLevelPopup()
        {
            if (safeVolumeLevelPopup != null)
            {
                // Undoes the lock set by the safety branch: the slider is enabled again and its
                // thumb is set back to the normal size.
                slider.IsEnabled = true;
                var thumbSize = (int)(AppCommon.sliderThumbSizeNormalRatio * ScreenSizeUtils.Width);
                slider.ThumbSize = new Size2D(thumbSize, thumbSize).SpToPx();
                Window.Instance.Remove(safeVolumeLevelPopup);
                // The event fires after the dialog leaves the window but before it is disposed;
                // nulling the field makes the next safety trigger build a new dialog, while the
                // buttons are reused.
                SafeVolumeLevelPopupRemoved?.Invoke();
                safeVolumeLevelPopup?.Dispose();
                safeVolumeLevelPopup = null;
            }
        }

        // Event Handlers
        private void OnAudioVolumeChanged(object sender, Tizen.Multimedia.VolumeChangedEventArgs e)
        {
            if (e.Type == Tizen.Multimedia.AudioVolumeType.Media)
            {
                // An external change (flag false) sets the flag and moves the slider to the new
                // level; a change that arrives while the flag is set is taken as the echo of the
                // slider's own write and only clears the flag.
                if (volumeInternallyChanged == false)
                {
                    volumeInternallyChanged = true;
                    slider.CurrentValue = e.Level;
                }
                else
                {
                    volumeInternallyChanged = false;
                }
            }
        }

        // Update the Main View Position according to device rotation
        private Position2D UpdatePosition()
        {
            // Right-aligns the panel. Example with Width 1080, a padding ratio of 0.05 and a width
            // ratio of 0.1: posX = 1080 - (int)162 = 918, so the 108-wide panel ends 54 px before
            // the right edge. The landscape ratio changes only that gap.
            var posX = ScreenSizeUtils.IsPortrait ? (ScreenSizeUtils.Width - (int)(ScreenSizeUtils.Width * (AppCommon.sliderPaddingRatioPortrait + AppCommon.mainViewWidthRatio))) :
                                                    (ScreenSizeUtils.Width - (int)(ScreenSizeUtils.Width * (AppCommon.sliderPaddingRatioLandscape + AppCommon.mainViewWidthRatio)));
            // Centres the panel vertically, using the view's current height and splitting the
            // space above and below it equally.
            var posY = ((ScreenSizeUtils.Height - (int)SizeHeight) / 2);
            return new Position2D(posX, posY);
        }

        private void OnSlidingStarted(object sender, SliderSlidingStartedEventArgs e)
        {
            SliderSlidingStarted?.Invoke();
            // The thumb grows to its pressed size for the drag and returns to normal in
            // OnSlidingFinished; the owner's event is raised before the resize.
            var thumbSize = (int)(AppCommon.sliderThumbSizePressedRatio * ScreenSizeUtils.Width);
            slider.ThumbSize = new Size2D(thumbSize, thumbSize).SpToPx();
        }

        private void OnSlidingFinished(object sender, SliderSlidingFinishedEventArgs e)
        {
            SliderSlidingFinished?.Invoke();
            var thumbSize = (int)(AppCommon.sliderThumbSizeNormalRatio * ScreenSizeUtils.Width);
            slider.ThumbSize = new Size2D(thumbSize, thumbSize).SpToPx();
        }

        // OnSliderValueChanged event handler gets called when Volume is changed from outside the app or by slider in volume-app.
        // Maintaining (volumeInternallyChanged) flag to detect whether volume is changed by itself to avoid multiple events.
        private void OnSliderValueChanged(object sender, SliderValueChangedEventArgs e)
        {
            // Set on every slider change, including the clamped write below, so the matching media
            // Changed event is swallowed.
            volumeInternallyChanged = true;

            // NOTE: Safety volume level security popup
            if (e.CurrentValue > 0.90f * MaxVolume && safetyModeEnabled == true)
            {
                var volume = (int)(0.90f * MaxVolume);
                slider.CurrentValue = volume;
                slider.IsEnabled = false;
                TizenAudioManager.VolumeController.Level[Tizen.Multimedia.AudioVolumeType.Media] = volume;

                AddSafeLevelVolumePopup();
            }
            else
            {
                try
                {
                    // The slider value is truncated to an int level; a failed write is only
                    // logged, and the icon is still updated below.
                    TizenAudioManager.VolumeController.Level[Tizen.Multimedia.AudioVolumeType.Media] = (int)e.CurrentValue;
                }
                catch (Exception exception)
                {
                    Log.Error(Resources.LogTag, "Exception thrown is : " + exception.Message);
                }
                volumeIcon.ResourceUrl = SetVolumeIcon(e.CurrentValue);
            }
        }

        // Volume Icon update only in main view, not called when popup is created.
        private string SetVolumeIcon(float currentVolume)
        {
            // Example with MaxVolume 15: 0 shows mute, 1 to 4 fall under 4.95, 5 to 9 under 9.9,
            // and 10 to 15 use the top icon; the final else gives any value above MaxVolume that
            // same top icon.
            if (currentVolume == 0)
            {
                return Resources.MuteIconPath;
            }
            else if (currentVolume <= (0.33 * MaxVolume))
            {
                return Resources.Volume1_33IconPath;
            }
            else if (currentVolume <= (0.66 * MaxVolume))
            {
                return Resources.Volume34_66IconPath;
            }
            else if (currentVolume <= (MaxVolume))
            {
                return Resources.Volume67_100IconPath;
            }
            else
            {
                // For higher volumes, This icon will be displayed.
                return Resources.Volume67_100IconPath;
            }
        }

        // Adds Safety Level Volume Popup
        private void AddSafeLevelVolumePopup()
        {
            // Button size comes from screen width and height ratios; the label size is at least 18
            // sp before conversion to pixels, even on small screens.
            var cancelIncreaseButtonSize = new Size2D((int)(AppCommon.buttonWidthRatio * ScreenSizeUtils.Width), (int)(AppCommon.buttonHeightRatio * ScreenSizeUtils.Height)).SpToPx();
            float cancelIncreaseButtonCornerRadius = AppCommon.buttonCornerRadiusRatio * ScreenSizeUtils.Width;
            var labelPixelSize = Tizen.NUI.GraphicsTypeExtensions.SpToPx(System.Math.Max((int)(AppCommon.textLabelPixelSizeRatio * ScreenSizeUtils.Width), 18));

            // Initialize Views if not initialized
            if (cancelButton == null)
            {
                // Both buttons are created on the first trigger only and then kept, so any size or
                // style set on them carries over to later dialogs.
                cancelButton = new Button
                {
                    Name = "CancelButton",
                    ThemeChangeSensitive = true,
                    Size2D = cancelIncreaseButtonSize,
                    BorderlineWidth = AppCommon.borderLineWidth,
                    Text = "Cancel",
                    BackgroundColor = Color.Transparent,
                };
                cancelButton.TextLabel.FontFamily = "BreezeSans";
                cancelButton.TextLabel.PixelSize = labelPixelSize;
            }
            if (increaseButton == null)
            {
                increaseButton = new Button
                {
                    Size2D = cancelIncreaseButtonSize,
                    Text = "Increase",
                    CornerRadius = new Vector4(cancelIncreaseButtonCornerRadius, cancelIncreaseButtonCornerRadius, cancelIncreaseButtonCornerRadius, cancelIncreaseButtonCornerRadius),
                };
                increaseButton.TextLabel.PixelSize = labelPixelSize;
            }
            if (safeVolumeLevelPopup == null)
            {
                // Dialog width is 36% of Height in portrait and 36% of Width in landscape.
                safeVolumeLevelPopup = new AlertDialog()
                {
                    WidthSpecification = (int)((ScreenSizeUtils.IsPortrait ? ScreenSizeUtils.Height : ScreenSizeUtils.Width) * 0.36f),
                    Title = "Increase media volume",
                    Message = "Listening at a high volume for a long time may damage your hearing. The volume will be increased above safe levels.",
                    Actions = new List<Button> { cancelButton, increaseButton },
                    DispatchParentTouchEvents = false, // Setting false to mIsDecisive flag
                };
                (safeVolumeLevelPopup.TitleContent as TextLabel).FontFamily = "BreezeSans";
                (safeVolumeLevelPopup.TitleContent as TextLabel).PixelSize = labelPixelSize;
                (safeVolumeLevelPopup.Content as TextLabel).FontFamily = "BreezeSans";
                (safeVolumeLevelPopup.Content as TextLabel).PixelSize = labelPixelSize;
            }

            // Dynamic Cancel and Increase button Width (Content and Actions are not visible and have width of zero.)
            safeVolumeLevelPopup.Content.WidthSpecification = -1;
            safeVolumeLevelPopup.ActionContent.WidthSpecification = -1;
            // Only the Cancel width is compared, and then both buttons are set to half the dialog
            // width minus 40 sp. Example: a 691 px dialog gives 345 (integer division) minus the
            // pixel value of 40 sp for each button.
            if (cancelButton.SizeWidth > (safeVolumeLevelPopup.WidthSpecification / 2 - 40.SpToPx()))
            {
                cancelButton.SizeWidth = (safeVolumeLevelPopup.WidthSpecification / 2 - 40.SpToPx());
                increaseButton.SizeWidth = (safeVolumeLevelPopup.WidthSpecification / 2 - 40.SpToPx());
            }
            // Update
            UpdateAlertPopupTheme();

            // The dialog is attached to the window, not to this view, and the window is raised so
            // the dialog appears in front.
            Window.Instance.Add(safeVolumeLevelPopup);
            Window.Instance.Raise();
            SafeVolumeLevelPopupAdded?.Invoke();

            // Register Event Handlers, once: the buttons are kept for the next popup
            cancelButton.Clicked -= OnCancelButtonClicked;
            cancelButton.Clicked += OnCancelButtonClicked;
            increaseButton.Clicked -= OnIncreaseButtonClicked;
            increaseButton.Clicked += OnIncreaseButtonClicked;
        }

        // Theme Event Handler
        protected override void OnThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            Log.Debug(Resources.LogTag, "theme is: " + ThemeManager.PlatformThemeId);
            UpdateTheme();
        }

        // Update theme for MainView
        private void UpdateTheme()
        {
            // Update Background, Slider and Icon based on system theme
            UpdateSliderAndBackground();

            // If popup is null, return
            if (safeVolumeLevelPopup == null)
            {
                return;
            }

            // Update AlertDialog Theme
            UpdateAlertPopupTheme();
        }

        // Background, Slider and Icon update
        private void UpdateSliderAndBackground()
        {
            BackgroundColor = ThemeColor.AppBackgroundColor;
            slider.ThumbImageUrl = ThemeColor.SliderThumbURL;
            BoxShadow = ThemeColor.PopupBoxShadow;
        }

        // Alert Dialog update
        private void UpdateAlertPopupTheme()
        {
            // Update SafeVolumeLevelPopup
            safeVolumeLevelPopup.BackgroundColor = ThemeColor.AppBackgroundColor;
            safeVolumeLevelPopup.BoxShadow = ThemeColor.PopupBoxShadow;
            (safeVolumeLevelPopup.TitleContent as TextLabel).TextColor = ThemeColor.AlertDialogTextLabelColor;
            (safeVolumeLevelPopup.Content as TextLabel).TextColor = ThemeColor.AlertDialogTextLabelColor;

            // Update Cancel and Increase button
            cancelButton.TextLabel.TextColor = ThemeColor.CancelTextColor;
            cancelButton.BorderlineColor = ThemeColor.BorderLineColor;
            increaseButton.BackgroundColor = ThemeColor.BorderLineColor;
            increaseButton.TextLabel.TextColor = ThemeColor.IncreaseTextLabelColor;
        }

        // Update Alert Pop-up
        private void UpdateAlertPopUp()
        {
            if (IsAlertPopupShown())
            {
                // Remove and add the popup, so that it comes on the top of FakeUIApp while app is minimized.
                Window.Instance.Remove(safeVolumeLevelPopup);
                Window.Instance.Add(safeVolumeLevelPopup);
            }
        }

        private void OnIncreaseButtonClicked(object sender, ClickedEventArgs e)
        {
            // Turns the safety check off for the rest of this view's life, unlocks the slider and
            // writes the clamped slider value again; the user must move the slider once more to go
            // above the threshold.
            safetyModeEnabled = false;
            RemoveSafeVolumeLevelPopup();
            TizenAudioManager.VolumeController.Level[Tizen.Multimedia.AudioVolumeType.Media] = (int)(slider.CurrentValue);
        }

        private void OnCancelButtonClicked(object sender, ClickedEventArgs e)
        {
            // Cancel leaves the volume at the clamped level with the safety check still on, so the
            // next move above the threshold shows the dialog again.
            RemoveSafeVolumeLevelPopup();
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Checking whether the object is already disposed
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                // Unregister Events
                SliderSlidingStarted = null;
                SliderSlidingFinished = null;
                SafeVolumeLevelPopupAdded = null;
                SafeVolumeLevelPopupRemoved = null;
                slider.SlidingStarted -= OnSlidingStarted;
                slider.ValueChanged -= OnSliderValueChanged;
                slider.SlidingFinished -= OnSlidingFinished;

                Remove(slider);
                slider?.Dispose();

                Remove(volumeIcon);
                volumeIcon?.Dispose();

                // The dialog lives on the window rather than inside this view, so it has to be
                // removed from the window separately.
                if (safeVolumeLevelPopup != null)
                {
                    Window.Instance.Remove(safeVolumeLevelPopup);
                    safeVolumeLevelPopup?.Dispose();
                }

                // The buttons outlive each popup, so they are released here.
                if (cancelButton != null)
                {
                    // Unregister Event Handlers
                    cancelButton.Clicked -= OnCancelButtonClicked;
                    increaseButton.Clicked -= OnIncreaseButtonClicked;
                    cancelButton.Dispose();
                    increaseButton.Dispose();
                }

                // The volume controller and theme manager events outlive this view; if they were
                // not unhooked, they would keep the disposed view reachable and keep calling into
                // it.
                TizenAudioManager.VolumeController.Changed -= OnAudioVolumeChanged;
                ThemeManager.ThemeChanged -= OnThemeChanged;
            }

            //Call the base class Dispose(type)
            base.Dispose(type);
        }
    }
}
