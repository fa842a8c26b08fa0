/*
 * Reads the quick-access app ids once, one per line, from the resource file. It then builds a
 * quick-access item for each id that is installed, in file order.
 */
using System.Collections.Generic;
using System.IO;
using TaskBar.Common;

namespace TaskBar.ViewModels
{
    /// <summary>
    /// The quick-access apps: the short list the program ships in res/, those installed.
    /// </summary>
    internal class QuickAccessViewModel : AppListViewModel
    {
        private readonly string[] quickAccessApps;

        public QuickAccessViewModel()
        {
            quickAccessApps = File.ReadAllLines(Resources.QuickAccessAppsPath);
            UpdateButtonsInfo();
        }

        protected override IEnumerable<AppItemInfo> CreateItems()
        {
            foreach (string appId in quickAccessApps)
            {
                // Blank lines are skipped and surrounding spaces trimmed. An id that is not
                // installed yields null and is left out.
                AppItemInfo item = string.IsNullOrWhiteSpace(appId) ? null : CreateItem(appId.Trim());
                if (item != null)
                {
                    item.IsQuickAccessApp = true;
                    yield return item;
                }
            }
        }
    }
}
