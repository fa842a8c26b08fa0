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

        internal static void Load()
        {
            Packages.Clear();
            Apps.Clear();
            string path = Environment.GetEnvironmentVariable("TIZEN_DEVICE_DATA");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "device.txt");
            foreach (string line in File.ReadLines(path))
            {
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string Rest(int from) => string.Join(" ", w.Skip(from));
                if (w.Length >= 6 && w[0] == "package")
                {
                    Packages.Add(new Package(w[1], w[2] == "1", w[4], Rest(5)));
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
        internal Package(string id, bool preloaded, string iconPath, string label)
        {
            Id = id; IsPreloaded = preloaded; IconPath = iconPath; Label = label;
        }

        public string Id { get; }
        public string Label { get; }
        public string IconPath { get; }
        public bool IsPreloaded { get; }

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

    public static class PackageManager
    {
        public static Package GetPackage(string packageId) =>
            Device.Packages.FirstOrDefault(p => p.Id == packageId) ?? throw new ArgumentException("no package " + packageId);
    }

    public class ApplicationRunningContext
    {
        private readonly ApplicationInfo app;

        internal ApplicationRunningContext(ApplicationInfo app) { this.app = app; }

        public string ApplicationId => app.ApplicationId;
        public string PackageId => app.PackageId;
        public bool IsTerminated => !app.Running;

        public void Terminate()
        {
            app.Running = false;
            Console.WriteLine("host: app terminated " + app.ApplicationId);
        }
    }

    public static class ApplicationManager
    {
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
