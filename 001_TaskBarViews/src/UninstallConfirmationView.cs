/*
 * UninstallConfirmationView shows, as soon as it is constructed, a window-sized overlay with an
 * AlertDialog that offers Cancel and Delete. Delete raises UninstallConfirmed and then closes the
 * popup. Cancel and any touch on the overlay close it without raising the event. While shown, the
 * overlay follows orientation and theme changes, and input covers the full display.
 * RemoveConfirmationPopup undoes all of this and restores the taskbar input region, after which
 * the instance has nothing left to show.
 */
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using TaskBar.Common;
using CommonLog = Tizen.Log;

namespace TaskBar.Views
{
    class UninstallConfirmationView
    {
        private View baseView;
        private AlertDialog confirmationPopup;

        /// <summary>
        /// Raised without arguments before the popup is torn down; subscribers must attach after
        /// construction, because the popup is already visible by then.
        /// </summary>
        public event System.Action UninstallConfirmed;

        public UninstallConfirmationView()
        {
            CommonLog.Info("TaskBar", "Popup Added");

            baseView = new View()
            {
                AllowOnlyOwnTouch = true,
            };
            Window.Instance.Add(baseView);

            var cancelButton = new Button()
            {
                Size2D = Resources.PopupButtonSize.SpToPx(),
                BackgroundColor = Color.Transparent,
                BorderlineWidth = 2.SpToPx(),
            };
            cancelButton.TextLabel.PixelSize = 24.SpToPx();
            cancelButton.TextLabel.Text = "Cancel";
            var deleteButton = new Button()
            {
                Size2D = Resources.PopupButtonSize.SpToPx(),
            };
            deleteButton.TextLabel.PixelSize = 24.SpToPx();
            deleteButton.TextLabel.Text = "Delete";
            // Actions are ordered Cancel then Delete, and UpdateTheme styles them by that index.
            confirmationPopup = new AlertDialog()
            {
                Title = "Delete App from the Device",
                Message = "Do you want to delete this app from the device?",
                Actions = new List<Button>() { cancelButton, deleteButton }
            };

            TextLabel title = confirmationPopup.TitleContent as TextLabel;
            title.PixelSize = 24.SpToPx();
            title.FontFamily = "BreezeSans";

            TextLabel content = confirmationPopup.Content as TextLabel;
            content.PixelSize = 24.SpToPx();
            content.FontFamily = "BreezeSans";

            baseView.Add(confirmationPopup);

            // Sizes the overlay, raises the dialog to the top and widens input before the colours
            // are applied.
            UpdatePopup();
            UpdateTheme();

            baseView.TouchEvent += OnBaseViewTouched;
            Window.Instance.OrientationChanged += OnOrientationChanged;
            ThemeManager.ThemeChanged += OnConfirmationPopupThemeChanged;

            cancelButton.Clicked += (object sender, ClickedEventArgs e) => RemoveConfirmationPopup();
            deleteButton.Clicked += (object sender, ClickedEventArgs e) =>
            {
                UninstallConfirmed?.Invoke();
                RemoveConfirmationPopup();
            };
        }

        private void OnConfirmationPopupThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            UpdateTheme();
        }

        private void UpdateTheme()
        {
            if (confirmationPopup == null)
            {
                return;
            } 
                    
            TextLabel title = confirmationPopup.TitleContent as TextLabel;
            TextLabel content = confirmationPopup.Content as TextLabel;
            List<Button> actions = confirmationPopup.Actions as List<Button>;

            confirmationPopup.BackgroundColor = Resources.PopupBackgroundColor;
            title.TextColor = Resources.TaskbarTextColor;
            content.TextColor = Resources.TaskbarTextColor;

            // Index 0 (Cancel) gets the outlined look and index 1 (Delete) the filled look; any
            // other action count is left unstyled.
            if (actions.Count == 2)
            {
                actions[0].BorderlineColor = Resources.FillButtonColor;
                actions[0].TextColor = Resources.FillButtonColor;
                actions[1].BackgroundColor = Resources.FillButtonColor;
                actions[1].TextColor = Resources.FillButtonTextColor;
            }
        }

        /// <summary>
        /// Every touch event reaches here, but RemoveConfirmationPopup ignores calls after the
        /// first, so a gesture's later events do nothing.
        /// </summary>
        private bool OnBaseViewTouched(object source, View.TouchEventArgs e)
        {
            RemoveConfirmationPopup();
            return true; // To prevent further event handlers from receiving the touch event
        }

        private void OnOrientationChanged(object sender, WindowOrientationChangedEventArgs e)
        {
            UpdatePopup();
        }

        private void UpdatePopup()
        {
            if (baseView == null)
            {
                return;
            }
            // Resized to the current window so the overlay still covers everything after rotation.
            baseView.Size2D = Window.Instance.Size;
            // re-adding to be above all other views
            baseView.Remove(confirmationPopup);
            baseView.Add(confirmationPopup);
            DeviceInfo.Instance.SetFullInputRegion();
        }

        /// <summary>
        /// Returns early once the dialog is gone, which makes repeated calls harmless. It removes
        /// the theme handler, disposes the dialog and then the overlay, removes the orientation
        /// handler and restores the taskbar input region that UpdatePopup widened.
        /// </summary>
        private void RemoveConfirmationPopup()
        {
            if (confirmationPopup == null)
            {
                return;
            } 
            ThemeManager.ThemeChanged -= OnConfirmationPopupThemeChanged;

            baseView?.Remove(confirmationPopup);
            confirmationPopup.Dispose();
            confirmationPopup = null;

            Window.Instance.Remove(baseView);
            baseView?.Dispose();
            baseView = null;

            Window.Instance.OrientationChanged -= OnOrientationChanged;
            DeviceInfo.Instance.SetTaskbarInputRegion();
        }
    }
}
