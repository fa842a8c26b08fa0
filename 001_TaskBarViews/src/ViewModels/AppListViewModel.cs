using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.Applications;
using Tizen.NUI.Binding;
using TaskBar.Core;

namespace TaskBar.ViewModels
{
    /// <summary>
    /// A list of app buttons that follows the device's running and installed apps. ButtonsInfo is a new list on
    /// every change, since BaseView rebuilds its buttons only when the list changes.
    /// </summary>
    internal abstract class AppListViewModel : INotifyPropertyChanged, IDisposable
    {
        private List<object> buttonsInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        protected AppListViewModel()
        {
            ApplicationManager.ApplicationLaunched += OnApplicationLaunched;
            ApplicationManager.ApplicationTerminated += OnApplicationTerminated;
            PackageManager.UninstallProgressChanged += OnUninstallProgressChanged;
        }

        public List<object> ButtonsInfo
        {
            get => buttonsInfo;
            private set
            {
                buttonsInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ButtonsInfo)));
            }
        }

        /// <summary>The items to show now.</summary>
        protected abstract IEnumerable<AppItemInfo> CreateItems();

        protected void UpdateButtonsInfo()
        {
            ButtonsInfo = new List<object>(CreateItems());
        }

        /// <summary>An item for an installed app, or null when the app is not installed.</summary>
        protected static AppItemInfo CreateItem(string appId)
        {
            ApplicationInfo app;
            try
            {
                app = ApplicationManager.GetInstalledApplication(appId);
            }
            catch (ArgumentException)
            {
                return null;
            }
            return new AppItemInfo
            {
                IconUrl = app.IconPath,
                IsRunning = ApplicationManager.IsRunning(appId),
                AppSelectCommand = new Command(() => TaskBarAppsLauncher.LaunchApp(appId)),
                MoreMenuItems = new List<string>(),
            };
        }

        private void OnApplicationLaunched(object sender, ApplicationLaunchedEventArgs e) => UpdateButtonsInfo();

        private void OnApplicationTerminated(object sender, ApplicationTerminatedEventArgs e) => UpdateButtonsInfo();

        private void OnUninstallProgressChanged(object sender, PackageManagerEventArgs e) => UpdateButtonsInfo();

        public void Dispose()
        {
            ApplicationManager.ApplicationLaunched -= OnApplicationLaunched;
            ApplicationManager.ApplicationTerminated -= OnApplicationTerminated;
            PackageManager.UninstallProgressChanged -= OnUninstallProgressChanged;
        }
    }
}
