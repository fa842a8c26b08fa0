/*
 * Shows a horizontal row of AppItemView buttons, one for each entry of the bound AppList.
 * Assigning a different AppList rebuilds every button, binds each button to its entry by property
 * name, and reports how much the button count changed. Each button's more-menu open and close
 * events are passed on through MenuUpdated, so a listener can call UpdateOpacity to dim the other
 * buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;

namespace TaskBar.Views
{
    internal class BaseView : View
    {
        /// <summary>
        /// Raised with the button and true when its more-menu is added, and with false when it is
        /// removed.
        /// </summary>
        public event Action<AppItemView, bool> MenuUpdated;
        /// <summary>
        /// Carries the number of buttons after a rebuild minus the number before, so the value can
        /// be negative.
        /// </summary>
        public event Action<BaseView, int> AppListUpdated;

        public static readonly BindableProperty AppListProperty =
            BindableProperty.Create("AppList", typeof(IEnumerable), typeof(BaseView), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    BaseView view = bindable as BaseView;
                    // Assigning the same instance again skips the rebuild.
                    if (oldValue != newValue)
                    {
                        // The old list is left to its owner. A null new value keeps the previous
                        // appList, and the buttons are rebuilt from it.
                        if (newValue != null)
                            view.appList = newValue as IEnumerable;

                        view.UpdateApps();
                    }
                },

                defaultValueCreator: bindable => (bindable as BaseView).appList
            );

        /// <summary>
        /// Buttons in display order. Explicit disposal sets this to null, after which UpdateApps
        /// and UpdateOpacity return without doing anything.
        /// </summary>
        protected List<AppItemView> apps;
        private IEnumerable appList;

        public BaseView() : base()
        {
            Name = "BaseView";
            WidthResizePolicy = ResizePolicyType.FitToChildren;
            HeightSpecification = LayoutParamPolicies.MatchParent;
            // Buttons are laid out left to right, centred, and 8 sp apart. The view's width
            // follows its children.
            Layout = new LinearLayout()
            {
                LinearOrientation = LinearLayout.Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                CellPadding = new Size2D(8, 0).SpToPx()
            };

            apps = new List<AppItemView>();
            Tizen.Log.Info("TaskBar", "BaseView");
        }

        public void UpdateView()
        {
            // Asks each child button to refresh itself.
            foreach (AppItemView item in Children)
                item?.UpdateView();
        }

        /// <summary>
        /// Dims every button except selectedItem while a menu is shown, and restores full opacity
        /// when it is not.
        /// </summary>
        public void UpdateOpacity(View selectedItem, bool isMenuAdded)
        {
            if (apps == null) return;

            foreach (var app in apps)
            {
                if (selectedItem == app) continue;
                // For example, with three buttons and the second one's menu added, the first and
                // third go to 0.5 and the second keeps its current opacity.
                app.Opacity = isMenuAdded ? .5f : 1f;
            }
        }

        public IEnumerable AppList
        {
            get => GetValue(AppListProperty) as IEnumerable;
            set => SetValue(AppListProperty, value);
        }

        private void UpdateApps()
        {
            if (apps == null) return;

            int previousCount = apps.Count;

            //Remove existing buttons
            foreach (AppItemView btn in apps)
            {
                // The binding is cut before the button is removed and disposed, so the old entry
                // no longer drives a disposed view.
                btn.BindingContext = null;
                Remove(btn);
                btn.Dispose();
            }
            apps.Clear();

            // The kept appList, since a null AppList leaves the previous list in place.
            foreach (var item in appList)
            {
                var appButton = new AppItemView();
                Add(appButton);
                apps.Add(appButton);

                // The context is set first so that each binding below resolves against this
                // entry's IconUrl, AppSelectCommand and other named properties.
                appButton.BindingContext = item;
                appButton.AppIcon.Icon.SetBinding(ImageView.ResourceUrlProperty, "IconUrl");
                appButton.AppIcon.SetBinding(AppIconView.CommandProperty, "AppSelectCommand");
                appButton.SetBinding(AppItemView.ShowIndicatorProperty, "IsRunning");
                appButton.SetBinding(AppItemView.MenuItemNamesProperty, "MoreMenuItems");
                appButton.SetBinding(AppItemView.MenuItemSelectCommandProperty, "MenuItemSelectCommand");
                appButton.SetBinding(AppItemView.BackgroundChangeRequiredProperty, "IsQuickAccessApp");
                appButton.MoreMenuAdded += sender =>
                {
                    MenuUpdated?.Invoke(sender, true);
                };
                appButton.MoreMenuRemoved += sender =>
                {
                    MenuUpdated?.Invoke(sender, false);
                };
            }

            // For example, going from 3 buttons to 5 reports 2, and going from 3 to 1 reports -2.
            AppListUpdated?.Invoke(this, apps.Count - previousCount);

            Tizen.Log.Info("TaskBar", "Buttons Added");
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Keeps the cleanup from running twice.
            if (Disposed)
                return;

            // Buttons are unbound and disposed only on explicit disposal. Other disposal types go
            // straight to the base class.
            if (type == DisposeTypes.Explicit)
            {
                if (apps != null)
                {
                    foreach (AppItemView btn in apps)
                    {
                        btn.BindingContext = null;
                        Remove(btn);
                        btn.Dispose();
                    }
                    apps.Clear();
                    apps = null;
                }

            }

            Tizen.Log.Info("TaskBar", "Dispose BaseView");
            base.Dispose(type);
        }
    }
}
