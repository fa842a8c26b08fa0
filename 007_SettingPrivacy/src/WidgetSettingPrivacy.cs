/*
 * Builds the widget's two-page privacy settings UI on the window's default navigator. The first
 * page lists each privacy group by its display label. Clicking one pushes a second page that lists
 * the packages using that group, each with a switch wired to
 * PrivacyPackageItemContent.UpdateStatus. The _privacySelected flag lets only one second page be
 * pushed until that page's back button clears the flag and pops it. The user id read in the
 * constructor is kept in a static field so the static package-list helper can use it.
 */
using System.Collections.Generic;
using System.Linq;
using SettingPrivacy.API;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingPrivacy
{
    class WidgetSettingPrivacy : Tizen.NUI.Widget
    {
        private Navigator _navigator;
        /// <summary>
        /// Static so the static GetPrivacyPackageItemContents can pass it on; each new widget
        /// instance overwrites it.
        /// </summary>
        private static uint s_uid;
        /// <summary>
        /// True while a second page is on the navigator; blocks repeated clicks from pushing more
        /// pages.
        /// </summary>
        private bool _privacySelected;

        public WidgetSettingPrivacy()
        {
            s_uid = Libc.Getuid();
        }

        protected override void OnCreate(string contentInfo, Tizen.NUI.Window window)
        {
            Tizen.Log.Debug(Program.LogTag, "onCreate");

            // Reset on each create so the first click on a privacy item opens its page.
            _privacySelected = false;
            window.BackgroundColor = Tizen.NUI.Color.Transparent;

            _navigator = window.GetDefaultNavigator();
            _navigator.Push(CreateFirstPage());
        }

        private ContentPage CreateFirstPage()
        {
            ScrollableBase content = CreateScrollableBase();

            List<PrivacyItemContent> privacyItemContents = GetPrivacyItemContents();
            foreach (PrivacyItemContent privacyItemContent in privacyItemContents)
            {
                content.Add(CreatePrivacyLinearItem(privacyItemContent));
            }

            // On the first page the back button does not pop the navigator; it encodes a bundle
            // with WIDGET_ACTION set to POP and publishes it as the widget's content info.
            Button backButton = new Button(((AppBarStyle)ThemeManager.GetStyle(typeof(AppBar).FullName ?? "")).BackButton);
            backButton.Clicked += (o, e) =>
            {
                Bundle bundle = new Bundle();
                bundle.AddItem("WIDGET_ACTION", "POP");
                SetContentInfo(bundle.Encode());
            };

            AppBar appBar = new AppBar()
            {
                Title = res.locale.Resources.IDS_ST_HEADER_PRIVACY_SETTINGS_ABB,
                AutoNavigationContent = false,
                NavigationContent = backButton
            };

            return CreateContentPage(appBar, content);
        }

        private List<PrivacyItemContent> GetPrivacyItemContents()
        {
            List<PrivacyItemContent> privacyItemContents = new List<PrivacyItemContent>();

            GListHandle listHandle = PrivilegeChecker.GetPrivacyList();
            // The query casts each element of Data to string and builds one item per privacy, each
            // looking up its label; AddRange enumerates it fully before Free.
            privacyItemContents.AddRange(from string privacy in listHandle.Data select new PrivacyItemContent(privacy));
            listHandle.Free();

            return privacyItemContents;
        }

        private View CreatePrivacyLinearItem(PrivacyItemContent content)
        {
            var item = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = content.Label,
                IsSelectable = false
            };

            item.Clicked += (o, e) =>
            {
                Tizen.Log.Debug(Program.LogTag, "selected o: " + o.ToString() + ", content.Label: " + content.Label + ", content.Privacy: " + content.Privacy);

                if (_privacySelected == false)
                {
                    _privacySelected = true;
                    _navigator.Push(CreateSecondPage(content.Label, content.Privacy));
                }
            };

            return item;
        }

        private ContentPage CreateSecondPage(string title, string privacy)
        {
            Tizen.Log.Debug(Program.LogTag, "CreateSecondPage with selected Privacy: " + privacy);

            ScrollableBase content = CreateScrollableBase();

            List<PrivacyPackageItemContent> privacyPackageItemContents = GetPrivacyPackageItemContents(privacy);
            // With no packages for the group, two centered labels replace the list, and the second
            // formats the group title into its message.
            if (privacyPackageItemContents.Count == 0)
            {
                content.Add(new TextLabel()
                {
                    Margin = new Extents(0, 0, 100, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    Text = res.locale.Resources.IDS_ST_NPBODY_NO_APPS,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    TextColor = new Color("#090E2180"),
                });
                content.Add(new TextLabel()
                {
                    Margin = new Extents(0, 0, 24, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    Text = string.Format(res.locale.Resources.IDS_ST_BODY_AFTER_YOU_DOWNLOAD_APPS_THAT_USE_PS_THEY_WILL_BE_SHOWN_HERE, title),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    TextColor = new Color("#090E2180"),
                });
            }
            else
            {
                // Disabled, non-selectable header row shown above the package rows.
                content.Add(new DefaultLinearItem()
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    Text = res.locale.Resources.IDS_ST_BODY_THE_SELECTED_APPS_SHOWN_BELOW_HAVE_ACCESS_TO_THIS_SERVICE,
                    IsSelectable = false,
                    IsEnabled = false
                });

                foreach (PrivacyPackageItemContent privacyPackageItemContent in privacyPackageItemContents)
                {
                    content.Add(CreatePrivacyPackageLinearItem(privacyPackageItemContent));
                }
            }

            Button backButton = new Button(((AppBarStyle)ThemeManager.GetStyle(typeof(AppBar).FullName ?? "")).BackButton);
            backButton.Clicked += (o, e) =>
            {
                // Clearing the flag before Pop lets the first page open a second page again.
                _privacySelected = false;
                _navigator.Pop();
            };

            AppBar appBar = new AppBar()
            {
                Title = title,
                AutoNavigationContent = false,
                NavigationContent = backButton
            };

            return CreateContentPage(appBar, content);
        }

        private static List<PrivacyPackageItemContent> GetPrivacyPackageItemContents(string privacy)
        {
            List<PrivacyPackageItemContent> privacyPackageItemContents = new List<PrivacyPackageItemContent>();

            GListHandle listHandle = PrivilegeChecker.GetPackageListByPrivacy(s_uid, privacy);
            // Each package entry queries the package manager, its privilege list and its current
            // policies in its constructor, so building this page makes those calls once per
            // package.
            privacyPackageItemContents.AddRange(from string pkgid in listHandle.Data select new PrivacyPackageItemContent(privacy, pkgid, s_uid));
            listHandle.Free();

            return privacyPackageItemContents;
        }

        private static View CreatePrivacyPackageLinearItem(PrivacyPackageItemContent content)
        {
            var item = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = content.Label,
                IsSelectable = false,
                Icon = new ImageView(content.Icon)
                {
                    Size2D = new Size2D(32, 32)
                }
            };

            // The switch starts from the policy status read when the entry was built.
            var status = new Switch()
            {
                IsSelected = content.Status
            };

            status.SelectedChanged += (o, e) =>
            {
                Tizen.Log.Debug(Program.LogTag, "selected o = " + o.ToString() + ", content.Label = " + content.Label);

                // Each toggle writes the new policy immediately; turning it off also terminates
                // the package's running apps.
                content.UpdateStatus(e.IsSelected);
            };

            item.Extra = status;

            return item;
        }

        private ContentPage CreateContentPage(AppBar appBar, ScrollableBase content)
        {
            Tizen.Log.Debug(Program.LogTag, "CreateContentPage with title: " + appBar.Title);

            return new ContentPage()
            {
                AppBar = appBar,
                Content = content
            };
        }

        /// <summary>
        /// Vertical scroll container with a vertical linear layout filling the page, used as the
        /// content of both pages.
        /// </summary>
        private ScrollableBase CreateScrollableBase()
        {
            var scrollableBase = new ScrollableBase()
            {
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                HideScrollbar = false,
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical
                }
            };
            return scrollableBase;
        }
    }
}
