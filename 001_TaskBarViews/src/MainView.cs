/*
 * MainView is a taskbar strip fixed to the bottom of the display that scrolls horizontally. It
 * holds, from left to right, a spacer, the applications list, an add-pinned-apps button and the
 * quick-access list. Each list is a BaseView bound to its view model's ButtonsInfo. List updates,
 * relayouts and orientation changes all run OnAppListUpdate, which resizes the spacer to centre
 * the content and squares the top corners once the content fills the width. A menu opening
 * anywhere dims the other items and the background through OnMenuUpdated. The add button's
 * long-press menu is built lazily and torn down by DisposeMoreMenu, which UpdateView and Dispose
 * both call.
 */
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using TaskBar.Common;
using TaskBar.ViewModels;
using TaskBar.Core;
using CommonLog = Tizen.Log;

namespace TaskBar.Views
{
    class MainView : ScrollableBase
    {
        private ApplicationsViewModel applicationsViewModel;
        private QuickAccessViewModel quickAccessViewModel;

        private BaseView applicationsView;
        private View addPinnedAppsView;
        private Button addPinnedAppsButton;
        /// <summary>
        /// Null while no menu exists; CreateMoreMenu fills it on long press and DisposeMoreMenu
        /// resets it.
        /// </summary>
        private CustomMenu addButtonMoreMenu;
        private int moreMenuWidth;
        private int moreMenuHeight;
        /// <summary>
        /// Recomputed on every long press from the add button's current screen position.
        /// </summary>
        private int moreMenuPositionX;
        private int moreMenuPositionY;
        private LongPressGestureDetector addAppsLongPressDetector;

        private BaseView quickAccessView;

        /// <summary>
        /// Leading spacer whose width OnAppListUpdate sets to half the free space, pushing the
        /// lists to the right.
        /// </summary>
        private View paddToCenter;

        /// <summary>
        /// In SP; it sizes the add button and its container, and OnAppListUpdate also uses it as
        /// the width of one application button when applying diff.
        /// </summary>
        private const int AddButtonSize = 48;

        public MainView()
        {
            // Display width is already in pixels; the taskbar height is converted from SP.
            WidthSpecification = DeviceInfo.Instance.DisplayWidth;
            HeightSpecification = DeviceInfo.TaskbarHeight.SpToPx();
            // Anchors the bar to the bottom edge.
            Position2D = new Position2D(0, DeviceInfo.Instance.DisplayHeight - DeviceInfo.TaskbarHeight.SpToPx());
            // Only the two top corners are rounded, since the bottom edge meets the screen edge;
            // OnAppListUpdate toggles this.
            CornerRadius = new Vector4(24, 24, 0, 0);

            Layout = new LinearLayout()
            {
                LinearOrientation = LinearLayout.Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                CellPadding = new Size2D(8, 0).SpToPx()
            };

            ScrollingDirection = Direction.Horizontal;
            HideScrollbar = false;
            FadeScrollbar = false;
            // Builds the custom scrollbar after scrolling is enabled on this view.
            setScrollBar();

            // Starts at 16 SP, the same minimum that OnAppListUpdate enforces on the free space.
            paddToCenter = new View
            {
                HeightSpecification = LayoutParamPolicies.MatchParent,
                WidthSpecification = 16.SpToPx()
            };
            // Added first, so it stays to the left of every other child.
            Add(paddToCenter);

            applicationsViewModel = new ApplicationsViewModel();
            applicationsView = new BaseView();
            Add(applicationsView);
            applicationsView.BindingContext = applicationsViewModel;
            applicationsView.MenuUpdated += OnMenuUpdated;
            applicationsView.AppListUpdated += OnAppListUpdate;
            // The list's buttons follow the view model's ButtonsInfo property through this
            // binding.
            applicationsView.SetBinding(BaseView.AppListProperty, "ButtonsInfo");

            // The add button is created and inserted between the two lists, so it follows the
            // pinned applications.
            CreateAddPinnedAppsView();
            Add(addPinnedAppsView);

            quickAccessViewModel = new QuickAccessViewModel();
            quickAccessView = new BaseView();
            Add(quickAccessView);
            quickAccessView.BindingContext = quickAccessViewModel;
            quickAccessView.MenuUpdated += OnMenuUpdated;
            quickAccessView.AppListUpdated += OnAppListUpdate;
            quickAccessView.SetBinding(BaseView.AppListProperty, "ButtonsInfo");

            // Runs after CreateAddPinnedAppsView so the add button gets its themed icon.
            UpdateTheme();
            ThemeManager.ThemeChanged += OnThemeUpdated;
            // Relayout passes diff 0 because the measured sizes already include every button.
            applicationsView.Relayout += (s, e) => OnAppListUpdate(this, 0);
            quickAccessView.Relayout += (s, e) => OnAppListUpdate(this, 0);
            Window.Instance.OrientationChanged += OnOrientationChanged;
        }

        private void OnOrientationChanged(object sender, WindowOrientationChangedEventArgs e) => OnAppListUpdate(this, 0);

        /// <summary>
        /// Starts from the theme's Scrollbar style, overrides its thickness, padding, colour and
        /// opacity, builds the scrollbar and then disposes the style. It then treats the
        /// scrollbar's second child, if that child is an ImageView, as the thumb and restyles it
        /// directly.
        /// </summary>
        private void setScrollBar()
        {
            var style = ThemeManager.GetStyle("Tizen.NUI.Components.Scrollbar") as ScrollbarStyle;
            style.ThumbColor = new Color("#FFFEFE");
            style.TrackPadding = new Extents(0, 0, 0, 3).SpToPx();
            style.Opacity = 0.35f;
            style.TrackThickness = 4.0f;
            style.ThumbColor = new Color("#FFFEFE");
            style.CornerRadius = new Vector4(4, 4, 4, 4);
            Scrollbar = new Scrollbar(style);
            style.Dispose();
            ImageView thumb = Scrollbar.Children.Skip(1).FirstOrDefault() as ImageView;
            if (thumb != null)
            {
                thumb.Opacity = 0.7f;
                thumb.SizeHeight = 2.0f;
                thumb.SizeWidth = 4.0f;
                thumb.CornerRadius = new Vector4(4.5f, 4.5f, 4.5f, 4.5f);
                thumb.BoxShadow = new Shadow(8.0f, new Color(0.0f, 0.0f, 0.0f, 0.16f), new Vector2(0.0f, 2.0f));
            }
        }

        /// <summary>
        /// Uses SP units throughout. diff adds diff × 48 SP to the applications width, so a
        /// positive count makes room for buttons the layout doesn't yet show. Example: a 1280 SP
        /// window with 400 SP of apps, 200 SP of quick access and a 48 SP add view leaves 632, so
        /// the spacer becomes 316 SP. Free space below 16 is raised to 16, giving an 8 SP spacer.
        /// </summary>
        private void OnAppListUpdate(View view, int diff)
        {
            // The AppListUpdated handlers are attached before the add button exists, so early
            // calls return here; calls made after Dispose clears these fields also return.
            if (applicationsView == null || quickAccessView == null || addPinnedAppsButton == null)
            {
                return;
            }

            int displayWidthSp = Window.Instance.WindowSize.Width.PxToSp();
            int applicationsWidth = (int)(applicationsView.SizeWidth.PxToSp() + diff * AddButtonSize);
            int quickAccessWidth = (int)quickAccessView.SizeWidth.PxToSp();
            int addWidth = (int)addPinnedAppsView.SizeWidth.PxToSp();
            int padding = displayWidthSp - applicationsWidth - quickAccessWidth - addWidth;
            if (padding < 16)
                padding = 16;
            // Integer division: a padding of 633 gives a 316 SP spacer.
            paddToCenter.SizeWidth = (padding / 2).SpToPx();


            // True once both lists leave less than the add view plus 16 SP. With a 1280 SP window
            // and a 48 SP add view, that happens when the lists total 1216 SP or more; the corners
            // are then squared.
            bool contentFillsWidth = displayWidthSp - addWidth - 16 <= applicationsWidth + quickAccessWidth;
            CommonLog.Debug("TaskBar", $"flag: {contentFillsWidth}");
            if (contentFillsWidth)
            {
                CornerRadius = new Vector4(0, 0, 0, 0);
            }
            else
            {
                CornerRadius = new Vector4(24, 24, 0, 0);
            }
        }

        /// <summary>
        /// sender is the view whose menu opened or closed, and both lists receive it to adjust
        /// their own opacity. The add view dims to half only when another view owns the menu. The
        /// whole bar switches to the disabled background while any menu is shown.
        /// </summary>
        private void OnMenuUpdated(View sender, bool isMenuAdded)
        {
            applicationsView.UpdateOpacity(sender, isMenuAdded);
            quickAccessView.UpdateOpacity(sender, isMenuAdded);
            if (sender != addPinnedAppsButton)
            {
                addPinnedAppsView.Opacity = isMenuAdded ? 0.5f : 1;
            }

            BackgroundColor = isMenuAdded ? Resources.DisabledTaskbarBackgroundColor : Resources.TaskbarBackgroundColor;
        }

        /// <summary>
        /// Re-reads display geometry and closes the add-button menu, whose position was computed
        /// from the old geometry, before the lists refresh.
        /// </summary>
        public void UpdateView()
        {
            WidthSpecification = DeviceInfo.Instance.DisplayWidth;
            HeightSpecification = DeviceInfo.TaskbarHeight.SpToPx();
            Position2D = new Position2D(0, DeviceInfo.Instance.DisplayHeight - DeviceInfo.TaskbarHeight.SpToPx());
            DisposeMoreMenu();
            quickAccessView.UpdateView();
            applicationsView.UpdateView();
        }

        private void OnThemeUpdated(object sender, ThemeChangedEventArgs e)
        {
            UpdateTheme();
            // The scrollbar is rebuilt because its style is read from the current theme.
            setScrollBar();
        }

        private void UpdateTheme()
        {
            BackgroundColor = Resources.TaskbarBackgroundColor;

            // Skips the icon while the add button doesn't exist.
            if (addPinnedAppsButton != null)
            {
                addPinnedAppsButton.IconURL = Resources.AddButtonIconURL;
            }

            UpdateMenuTheme();
        }

        private void UpdateMenuTheme()
        {
            // Returns when there is no menu or it has no items yet.
            if (addButtonMoreMenu?.Items == null)
            {
                return;
            }

            List<MenuItem> items = addButtonMoreMenu.Items as List<MenuItem>;

            addButtonMoreMenu.BackgroundColor = Resources.MenuBackgroundColor;

            foreach (var item in items)
            {
                // Each item gets a new selector holding the current theme's pressed, disabled and
                // normal text colours.
                ColorSelector selector = new ColorSelector
                {
                    Pressed = Resources.PressedMenuItemTextColor,
                    Disabled = Resources.DisabledMenuItemTextColor,
                    Normal = Resources.NormalMenuItemTextColor,
                };
                item.TextColorSelector = selector;
            }
        }

        /// <summary>
        /// Builds a transparent 48 SP button inside a 48 SP wide, full-height container that uses
        /// RelativeLayout to centre it vertically. A click opens the apps application in pin mode
        /// with the current pinned list. The long-press detector is attached to the container, not
        /// to the button.
        /// </summary>
        private void CreateAddPinnedAppsView()
        {
            var style = new ButtonStyle
            {
                Size = new Size2D(AddButtonSize, AddButtonSize).SpToPx(),
                BackgroundColor = Color.Transparent,
                Icon = new ImageViewStyle
                {
                    Size = new Size2D(AddButtonSize, AddButtonSize).SpToPx(),
                },
                IsSelectable = false,
                IsEnabled = true
            };
            addPinnedAppsButton = new Button(style);
            addPinnedAppsButton.Clicked += (object sender, ClickedEventArgs e) =>
            {
                TaskBarAppsLauncher.LaunchAppsApplicationPinMode(applicationsViewModel.GetPinnedAppsList());
            };

            addPinnedAppsView = new View
            {
                WidthSpecification = AddButtonSize.SpToPx(),
                HeightSpecification = LayoutParamPolicies.MatchParent,
                BackgroundColor = Color.Transparent,
                Layout = new RelativeLayout()
            };
            addPinnedAppsView.Add(addPinnedAppsButton);
            RelativeLayout.SetVerticalAlignment(addPinnedAppsButton, RelativeLayout.Alignment.Center);

            addAppsLongPressDetector = new LongPressGestureDetector();
            addAppsLongPressDetector.Attach(addPinnedAppsView);
            addAppsLongPressDetector.Detected += OnAddAppsLongPressDetected;
        }

        private void OnAddAppsLongPressDetected(object source, LongPressGestureDetector.DetectedEventArgs e)
        {
            CommonLog.Info("TaskBar", "Gesture Detected: longPress");
            // On Started, the menu is built or refreshed and posted, and input is widened to the
            // full display so touches above the bar reach it. The button stays disabled until the
            // gesture reports Finished.
            if (e.LongPressGesture.State == Gesture.StateType.Started)
            {
                CreateMoreMenu();
                addButtonMoreMenu.SetScrimAttributes();
                addButtonMoreMenu.Post();
                DeviceInfo.Instance.SetFullInputRegion();
                addPinnedAppsButton.IsEnabled = false;
            }
            else if (e.LongPressGesture.State == Gesture.StateType.Finished)
            {
                addPinnedAppsButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// The menu's top sits 44 SP above the taskbar at the add button's x position. For example,
        /// a 1080 px display with a 100 px taskbar and a 44 px menu gives Y = 936. A menu that
        /// still exists keeps its handlers and only gets a new position and item.
        /// </summary>
        private void CreateMoreMenu()
        {
            moreMenuWidth = 220.SpToPx();
            moreMenuHeight = 44.SpToPx();
            moreMenuPositionX = (int)addPinnedAppsButton.ScreenPosition.X;
            moreMenuPositionY = DeviceInfo.Instance.DisplayHeight - DeviceInfo.TaskbarHeight.SpToPx() - moreMenuHeight;

            // The menu's handlers are attached only when a new menu is created; DisposeMoreMenu
            // nulls the field, so the next long press creates them afresh.
            if (addButtonMoreMenu == null)
            {
                CommonLog.Info("TaskBar", "Custom Menu");

                var style = new MenuStyle
                {
                    Position = new Position2D(moreMenuPositionX, moreMenuPositionY),
                    MinimumSize = Resources.MinimumMenuSize.SpToPx(),
                    CornerRadius = 8.SpToPx(),
                };
                addButtonMoreMenu = new CustomMenu(style);
                addButtonMoreMenu.AddedToWindow += (object sender, System.EventArgs e) =>
                {
                    OnMenuUpdated(addPinnedAppsButton, true);
                };
                addButtonMoreMenu.RemovedFromWindow += (object sender, System.EventArgs e) =>
                {
                    OnMenuUpdated(addPinnedAppsButton, false);
                };
                // Hiding the menu restores the taskbar-only input region.
                addButtonMoreMenu.VisibilityChanged += (object sender, View.VisibilityChangedEventArgs e) =>
                {
                    if (!e.Visibility)
                    {
                        DeviceInfo.Instance.SetTaskbarInputRegion();
                    }
                };
            }
            // A kept menu moves to where the add button is now.
            addButtonMoreMenu.Position2D = new Position2D(moreMenuPositionX, moreMenuPositionY);

            // The label text comes from the IDS_ADD_APPS translation key, left-aligned at 20 SP.
            var itemStyle = new ButtonStyle
            {
                SizeHeight = 44.SpToPx(),
                Padding = new Extents(10, 10, 0, 0).SpToPx(),
                Text = new TextLabelStyle
                {
                    PixelSize = 20.SpToPx(),
                    FontFamily = "BreezeSans",
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    VerticalAlignment = VerticalAlignment.Center,
                    TranslatableText = "IDS_ADD_APPS"
                },
                IsSelectable = false,
            };
            var item = new MenuItem(itemStyle);
            // Choosing the item does the same as clicking the add button and then closes the menu.
            item.Clicked += (object sender, ClickedEventArgs e) =>
            {
                TaskBarAppsLauncher.LaunchAppsApplicationPinMode(applicationsViewModel.GetPinnedAppsList());
                DisposeMoreMenu();
            };
            // Items is replaced rather than appended to, so the menu always holds exactly one
            // item.
            addButtonMoreMenu.Items = new List<MenuItem> { item };
            // Colours the new item for the current theme.
            UpdateMenuTheme();
        }

        /// <summary>
        /// Disposes and clears the items, dismisses the menu and nulls the field so the next long
        /// press builds a new one; it does nothing when no menu exists.
        /// </summary>
        private void DisposeMoreMenu()
        {
            if (addButtonMoreMenu != null)
            {
                List<MenuItem> items = addButtonMoreMenu.Items as List<MenuItem>;

                if (items != null)
                {
                    foreach (var item in items)
                    {
                        item.Dispose();
                    }
                    items.Clear();
                }

                addButtonMoreMenu.Dismiss();
                addButtonMoreMenu = null;
            }
        }

        /// <summary>
        /// Explicit disposal first unhooks the theme and orientation handlers, then closes the
        /// menu. Each child is then removed, disposed and nulled. The add button leaves its
        /// container before the detector detaches, and the container goes last. A second call
        /// returns at the Disposed check.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                ThemeManager.ThemeChanged -= OnThemeUpdated;
                Window.Instance.OrientationChanged -= OnOrientationChanged;

                DisposeMoreMenu();

                applicationsView.MenuUpdated -= OnMenuUpdated;
                // Clears the binding source before the list is disposed.
                applicationsView.BindingContext = null;
                Remove(applicationsView);
                applicationsView?.Dispose();
                applicationsView = null;

                applicationsViewModel.Dispose();
                applicationsViewModel = null;

                addPinnedAppsView?.Remove(addPinnedAppsButton);
                addPinnedAppsButton?.Dispose();
                addPinnedAppsButton = null;

                addAppsLongPressDetector?.Detach(addPinnedAppsView);
                addAppsLongPressDetector?.Dispose();
                addAppsLongPressDetector = null;

                Remove(addPinnedAppsView);
                addPinnedAppsView?.Dispose();
                addPinnedAppsView = null;

                quickAccessView.MenuUpdated -= OnMenuUpdated;
                quickAccessView.BindingContext = null;
                Remove(quickAccessView);
                quickAccessView?.Dispose();
                quickAccessView = null;

                quickAccessViewModel.Dispose();
                quickAccessViewModel = null;
            }
            CommonLog.Info("TaskBar", "Dispose MainView");

            base.Dispose(type);

        }

    }
}
