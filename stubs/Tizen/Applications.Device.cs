// Stand-in for the device: the package and application managers over the device data file
// (stubs/device.txt beside the program, or the file that TIZEN_DEVICE_DATA names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Tizen.Applications
{
    internal static class Device
    {
        internal static readonly List<Package> Packages = new List<Package>();
        internal static readonly List<ApplicationInfo> Apps = new List<ApplicationInfo>();
        internal static readonly Dictionary<string, string> Preferences = new Dictionary<string, string>();

        internal static void Load()
        {
            Packages.Clear();
            Apps.Clear();
            Preferences.Clear();
            ApplicationManager.Reset();
            PackageManager.Reset();
            string path = Environment.GetEnvironmentVariable("TIZEN_DEVICE_DATA");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "device.txt");
            foreach (string line in File.ReadLines(path))
            {
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string Rest(int from) => string.Join(" ", w.Skip(from));
                if (w.Length >= 6 && w[0] == "package")
                {
                    Packages.Add(new Package(w[1], w[4], Rest(5)));
                }
                else if (w.Length >= 2 && w[0] == "preference")
                {
                    Preferences[w[1]] = Rest(2);
                }
                else if (w.Length >= 6 && w[0] == "app")
                {
                    Apps.Add(new ApplicationInfo(w[1], w[2], w[4], Rest(5)) { Running = w[3] == "1" });
                }
            }
        }
    }

    public class Package
    {
        internal Package(string id, string iconPath, string label)
        {
            Id = id; IconPath = iconPath; Label = label;
        }

        public string Id { get; }
        public string Label { get; }
        public string IconPath { get; }

        public IEnumerable<ApplicationInfo> GetApplications() => Device.Apps.Where(a => a.PackageId == Id).ToList();
    }

    public class ApplicationInfo
    {
        internal ApplicationInfo(string id, string packageId, string iconPath, string label)
        {
            ApplicationId = id; PackageId = packageId; IconPath = iconPath; Label = label;
        }

        internal bool Running;

        public string ApplicationId { get; }
        public string PackageId { get; }
        public string IconPath { get; }
        public string Label { get; }
    }

    public class PackageManagerEventArgs : EventArgs
    {
    }

    public static class PackageManager
    {
        /// <summary>Raised once an uninstall has completed.</summary>
        public static event EventHandler<PackageManagerEventArgs> UninstallProgressChanged;

        internal static void Reset() => UninstallProgressChanged = null;

        public static Package GetPackage(string packageId) =>
            Device.Packages.FirstOrDefault(p => p.Id == packageId) ?? throw new ArgumentException("no package " + packageId);

        /// <summary>Removes the package and its applications from the device.</summary>
        public static bool Uninstall(string packageId)
        {
            Package package = Device.Packages.FirstOrDefault(p => p.Id == packageId);
            if (package == null)
            {
                return false;
            }
            foreach (ApplicationInfo app in package.GetApplications())
            {
                Device.Apps.Remove(app);
                ApplicationManager.SetRunning(app, false);
            }
            Device.Packages.Remove(package);
            Console.WriteLine("host: package uninstalled " + packageId);
            // Raised once, synchronously, with empty arguments, unlike Tizen, whose uninstall
            // events report progress in several steps and carry the package id and state.
            UninstallProgressChanged?.Invoke(null, new PackageManagerEventArgs());
            return true;
        }
    }

    /// <summary>The program's own key and value store, starting from the device data's preference lines.</summary>
    public static class Preference
    {
        public static bool Contains(string key) => Device.Preferences.ContainsKey(key);

        /// <summary>
        /// Values are kept as strings, so only Get&lt;string&gt; or Get&lt;object&gt; succeed here
        /// and other types throw InvalidCastException; Tizen stores int, double, bool and string
        /// values and returns them typed.
        /// </summary>
        public static T Get<T>(string key) =>
            Device.Preferences.TryGetValue(key, out string value) ? (T)(object)value : throw new KeyNotFoundException("no preference " + key);

        /// <summary>
        /// Stores value.ToString(), so typed values come back only as text.
        /// </summary>
        public static void Set(string key, object value) => Device.Preferences[key] = value?.ToString();
    }

    public class ApplicationRunningContext
    {
        private readonly ApplicationInfo app;

        internal ApplicationRunningContext(ApplicationInfo app) { this.app = app; }

        public string ApplicationId => app.ApplicationId;
        public string PackageId => app.PackageId;
        public bool IsTerminated => !app.Running;

        public void Terminate() => ApplicationManager.SetRunning(app, false);
    }

    public class ApplicationLaunchedEventArgs : EventArgs
    {
        public ApplicationRunningContext ApplicationRunningContext { get; internal set; }
    }

    public class ApplicationTerminatedEventArgs : EventArgs
    {
        public ApplicationRunningContext ApplicationRunningContext { get; internal set; }
    }

    public static class ApplicationManager
    {
        public static event EventHandler<ApplicationLaunchedEventArgs> ApplicationLaunched;
        public static event EventHandler<ApplicationTerminatedEventArgs> ApplicationTerminated;

        internal static void Reset()
        {
            ApplicationLaunched = null;
            ApplicationTerminated = null;
        }

        internal static void SetRunning(ApplicationInfo app, bool running)
        {
            if (app.Running == running)
            {
                return;
            }
            app.Running = running;
            var context = new ApplicationRunningContext(app);
            if (running)
            {
                ApplicationLaunched?.Invoke(null, new ApplicationLaunchedEventArgs { ApplicationRunningContext = context });
            }
            else
            {
                Console.WriteLine("host: app terminated " + app.ApplicationId);
                ApplicationTerminated?.Invoke(null, new ApplicationTerminatedEventArgs { ApplicationRunningContext = context });
            }
        }

        public static ApplicationInfo GetInstalledApplication(string applicationId) =>
            Device.Apps.FirstOrDefault(a => a.ApplicationId == applicationId) ?? throw new ArgumentException("no application " + applicationId);

        public static bool IsRunning(string applicationId) => Device.Apps.Any(a => a.ApplicationId == applicationId && a.Running);

        public static Task<IEnumerable<ApplicationRunningContext>> GetAllRunningApplicationsAsync() =>
            Task.FromResult<IEnumerable<ApplicationRunningContext>>(Device.Apps.Where(a => a.Running).Select(a => new ApplicationRunningContext(a)).ToList());
    }

    public class Bundle
    {
        private readonly List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

        public void AddItem(string key, string value) => items.Add(new KeyValuePair<string, string>(key, value));

        /// <summary>The items as "KEY=VALUE" pairs joined by '&amp;'.</summary>
        public string Encode() => string.Join("&", items.Select(i => i.Key + "=" + i.Value));
    }
}
