using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace TaskBar.Core
{
    /// <summary>
    /// Launches applications for the bar: an app by its id, and the Apps application in pin mode.
    /// </summary>
    internal static class TaskBarAppsLauncher
    {
        private const string AppsApplicationId = "org.tizen.apps";

        public static void LaunchApp(string appId)
        {
            Launch(new AppControl { ApplicationId = appId });
        }

        /// <summary>
        /// Asks the Apps application to open in pin mode, with the apps that are pinned now.
        /// </summary>
        public static void LaunchAppsApplicationPinMode(List<string> pinnedApps)
        {
            var appControl = new AppControl { ApplicationId = AppsApplicationId };
            appControl.ExtraData.Add("Mode", "Pin");
            appControl.ExtraData.Add("PinnedApps", pinnedApps);
            Launch(appControl);
        }

        private static void Launch(AppControl appControl)
        {
            try
            {
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e) when (e is InvalidOperationException || e is ArgumentException)
            {
                Tizen.Log.Error("TaskBar", "Launch of " + appControl.ApplicationId + " failed: " + e.Message);
            }
        }
    }
}
