/*
 * Builds one bar entry from an icon button, a thin running indicator pinned to its bottom centre,
 * and a long-press menu. ShowIndicator toggles the indicator's opacity, and
 * BackgroundChangeRequired swaps in the quick-access background. The menu names and select command
 * are read only when a long press starts. While the menu is posted, the window takes input over
 * the whole display. When the menu leaves the window, the field is cleared, the bar's strip
 * becomes the input region again, and MoreMenuRemoved fires. Theme changes recolour the indicator,
 * the background and any open menu in place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using TaskBar.Common;

namespace TaskBar.Views
{
    /// <summary>
    /// One app of the bar: its icon, a running indicator under it, and a more-options menu that a
    /// long press posts with the bound item names. A chosen name goes to the bound select command.
    /// </summary>
    internal class AppItemView : View
    {
        /// <summary>
        /// The indicator is never removed; only its opacity switches, 1 for true and 0 for false.
        /// </summary>
        public static readonly BindableProperty ShowIndicatorProperty =
            BindableProperty.Create(nameof(ShowIndicator), typeof(bool), typeof(AppItemView), false,
                propertyChanged: (bindable, oldValue, newValue) => ((AppItemView)bindable).indicator.Opacity = (bool)newValue ? 1f : 0f);

        public static readonly BindableProperty MenuItemNamesProperty =
            BindableProperty.Create(nameof(MenuItemNames), typeof(IEnumerable<string>), typeof(AppItemView), null);

        public static readonly BindableProperty MenuItemSelectCommandProperty =
            BindableProperty.Create(nameof(MenuItemSelectCommand), typeof(ICommand), typeof(AppItemView), null);

        /// <summary>
        /// False returns a transparent background. OnThemeUpdated re-reads the quick-access colour
        /// only while this is true.
        /// </summary>
        public static readonly BindableProperty BackgroundChangeRequiredProperty =
            BindableProperty.Create(nameof(BackgroundChangeRequired), typeof(bool), typeof(AppItemView), false,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((AppItemView)bindable).BackgroundColor = (bool)newValue ? Resources.QuickAccessBackgroundColor : Color.Transparent);

        /// <summary>
        /// Raised when the menu joins and when it leaves the window, passing this item so a
        /// listener can tell whose menu it is.
        /// </summary>
        public event Action<AppItemView> MoreMenuAdded;
        public event Action<AppItemView> MoreMenuRemoved;

        private readonly View indicator;
        private readonly LongPressGestureDetector longPressDetector;
        /// <summary>
        /// Non-null while a menu is alive, which blocks a second menu. The menu's RemovedFromWindow
        /// handler sets it back to null.
        /// </summary>
        private CustomMenu moreMenu;

        public AppItemView() : base()
        {
            Size2D = new Size2D(48, 48).SpToPx();
            CornerRadius = new Vector4(12, 12, 12, 12);
            // RelativeLayout lets the indicator below be aligned to the bottom centre over the
            // icon's area.
            Layout = new RelativeLayout();

            AppIcon = new AppIconView();
            Add(AppIcon);

            indicator = new View
            {
                Size2D = new Size2D(8, 2).SpToPx(),
                BackgroundColor = Resources.RunningIndicatorColor,
                Opacity = 0f,
            };
            Add(indicator);
            RelativeLayout.SetHorizontalAlignment(indicator, RelativeLayout.Alignment.Center);
            RelativeLayout.SetVerticalAlignment(indicator, RelativeLayout.Alignment.End);

            // Kept in a field so that Dispose can detach and dispose the detector.
            longPressDetector = new LongPressGestureDetector();
            longPressDetector.Attach(this);
            longPressDetector.Detected += OnLongPressDetected;
            // A static event holds this view until Dispose removes the handler.
            ThemeManager.ThemeChanged += OnThemeUpdated;
        }

        public AppIconView AppIcon { get; }

        public bool ShowIndicator
        {
            get => (bool)GetValue(ShowIndicatorProperty);
            set => SetValue(ShowIndicatorProperty, value);
        }

        public IEnumerable<string> MenuItemNames
        {
            get => GetValue(MenuItemNamesProperty) as IEnumerable<string>;
            set => SetValue(MenuItemNamesProperty, value);
        }

        public ICommand MenuItemSelectCommand
        {
            get => GetValue(MenuItemSelectCommandProperty) as ICommand;
            set => SetValue(MenuItemSelectCommandProperty, value);
        }

        public bool BackgroundChangeRequired
        {
            get => (bool)GetValue(BackgroundChangeRequiredProperty);
            set => SetValue(BackgroundChangeRequiredProperty, value);
        }

        /// <summary>
        /// The display changed: an open menu is dismissed, since it was placed for the old size.
        /// </summary>
        public void UpdateView()
        {
            moreMenu?.Dismiss();
        }

        /// <summary>
        /// Builds a new selector on each call, so every item gets the colours of the theme in force
        /// when it is built or recoloured.
        /// </summary>
        private static ColorSelector MenuItemTextColors() => new ColorSelector
        {
            Pressed = Resources.PressedMenuItemTextColor,
            Disabled = Resources.DisabledMenuItemTextColor,
            Normal = Resources.NormalMenuItemTextColor,
        };

        private void OnThemeUpdated(object sender, ThemeChangedEventArgs e)
        {
            indicator.BackgroundColor = Resources.RunningIndicatorColor;
            if (BackgroundChangeRequired)
            {
                BackgroundColor = Resources.QuickAccessBackgroundColor;
            }
            if (moreMenu != null)
            {
                moreMenu.BackgroundColor = Resources.MenuBackgroundColor;
                foreach (MenuItem item in moreMenu.Items)
                {
                    item.TextColorSelector = MenuItemTextColors();
                }
            }
        }

        private void OnLongPressDetected(object source, LongPressGestureDetector.DetectedEventArgs e)
        {
            // Only the Started state opens a menu, so later states of the same press post nothing.
            // An open menu or unbound names also stop it.
            if (e.LongPressGesture.State != Gesture.StateType.Started || moreMenu != null || MenuItemNames == null)
            {
                return;
            }

            var items = new List<MenuItem>();
            foreach (string name in MenuItemNames)
            {
                // Each item is 44 sp high, the same height used below to place the menu.
                var item = new MenuItem(new ButtonStyle { SizeHeight = 44.SpToPx() })
                {
                    Text = name,
                    TextColorSelector = MenuItemTextColors(),
                };
                // The handler captures this iteration's name, so each item passes its own text to
                // the command.
                item.Clicked += (sender, args) =>
                {
                    // Dismissed first, so what the command opens keeps the input region it sets.
                    moreMenu?.Dismiss();
                    MenuItemSelectCommand?.Execute(name);
                };
                items.Add(item);
            }
            // An empty name list, as CreateItem gives an app without a menu, posts nothing.
            if (items.Count == 0)
            {
                return;
            }

            var style = new MenuStyle
            {
                Position = new Position2D((int)ScreenPosition.X, DeviceInfo.Instance.DisplayHeight - DeviceInfo.TaskbarHeight.SpToPx() - items.Count * 44.SpToPx()),
                MinimumSize = Resources.MinimumMenuSize.SpToPx(),
                CornerRadius = 8.SpToPx(),
                BackgroundColor = Resources.MenuBackgroundColor,
            };
            moreMenu = new CustomMenu(style);
            moreMenu.AddedToWindow += (sender, args) => MoreMenuAdded?.Invoke(this);
            moreMenu.RemovedFromWindow += (sender, args) =>
            {
                // Cleared in this handler, on removal from the window, rather than at each Dismiss
                // call, so the next long press can open a new menu.
                moreMenu = null;
                // Input returns to the bar's strip only once the menu is gone.
                DeviceInfo.Instance.SetTaskbarInputRegion();
                MoreMenuRemoved?.Invoke(this);
            };
            moreMenu.Items = items;
            moreMenu.SetScrimAttributes();
            moreMenu.Post();
            // The whole display takes input while the menu is up, so touches outside the bar reach
            // the window.
            DeviceInfo.Instance.SetFullInputRegion();
        }

        /// <summary>
        /// The Disposed check stops a second pass. Explicit disposal dismisses the menu, then
        /// releases the static theme handler and the gesture detector before base disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                moreMenu?.Dismiss();
                ThemeManager.ThemeChanged -= OnThemeUpdated;
                longPressDetector.Detected -= OnLongPressDetected;
                longPressDetector.Detach(this);
                longPressDetector.Dispose();
            }
            base.Dispose(type);
        }
    }
}
