/*
 * Lists the pinned apps first, in stored order, then the running apps that are not pinned. Pinned
 * apps get an Unpin and Delete menu; the others get Delete alone. Pinned ids are kept in the
 * program's preference as one space-separated string, read at construction and rewritten on each
 * unpin. A menu choice arrives as the item's name through MenuItemSelectCommand. Delete opens a
 * confirmation view, and only its UninstallConfirmed event uninstalls the package and unpins the
 * app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI.Binding;
using TaskBar.Views;

namespace TaskBar.ViewModels
{
    /// <summary>
    /// The pinned apps, kept as the program's preference, then the other running apps. A pinned
    /// app can be unpinned; any app can be deleted from the device after a confirmation.
    /// </summary>
    internal class ApplicationsViewModel : AppListViewModel
    {
        private const string PinnedAppsKey = "PinnedApps";
        private const string UnpinItem = "Unpin";
        private const string DeleteItem = "Delete";

        private readonly List<string> pinnedApps;

        public ApplicationsViewModel()
        {
            // A missing key gives an empty list. RemoveEmptyEntries drops extra spaces, so "a  b"
            // yields the two ids a and b.
            pinnedApps = Preference.Contains(PinnedAppsKey)
                ? Preference.Get<string>(PinnedAppsKey).Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList()
                : new List<string>();
            UpdateButtonsInfo();
        }

        /// <summary>
        /// Returns a copy, so a caller's changes never reach the stored list.
        /// </summary>
        public List<string> GetPinnedAppsList() => new List<string>(pinnedApps);

        protected override IEnumerable<AppItemInfo> CreateItems()
        {
            var running = ApplicationManager.GetAllRunningApplicationsAsync().Result.Select(context => context.ApplicationId);
            // Except takes pinned ids out of the running ones, so a pinned app that is running
            // appears once. CreateItem returns null for ids no longer installed.
            foreach (string appId in pinnedApps.Concat(running.Except(pinnedApps)))
            {
                AppItemInfo item = CreateItem(appId);
                if (item != null)
                {
                    item.MoreMenuItems = pinnedApps.Contains(appId) ? new List<string> { UnpinItem, DeleteItem } : new List<string> { DeleteItem };
                    item.MenuItemSelectCommand = new Command(name => OnMenuItemSelected(appId, name as string));
                    yield return item;
                }
            }
        }

        private void OnMenuItemSelected(string appId, string name)
        {
            if (name == UnpinItem)
            {
                Unpin(appId);
            }
            else if (name == DeleteItem)
            {
                string packageId = ApplicationManager.GetInstalledApplication(appId).PackageId;
                var confirmation = new UninstallConfirmationView();
                confirmation.UninstallConfirmed += () =>
                {
                    PackageManager.Uninstall(packageId);
                    Unpin(appId);
                };
            }
        }

        private void Unpin(string appId)
        {
            pinnedApps.Remove(appId);
            // Joined with single spaces, the format the constructor splits.
            Preference.Set(PinnedAppsKey, string.Join(" ", pinnedApps));
            UpdateButtonsInfo();
        }
    }
}
