// Stand-in for the device: the application framework (current application, its folders, app controls).
using System;
using System.Collections.Generic;

namespace Tizen.Applications
{
    public abstract class Application : IDisposable
    {
        public static Application Current { get; internal set; }

        public DirectoryInfo DirectoryInfo { get; } = new DirectoryInfo();

        /// <summary>
        /// Does nothing in this stub, unlike Tizen, where Exit ends the application's main loop.
        /// </summary>
        public virtual void Exit()
        {
        }

        public void Dispose()
        {
        }
    }

    public class DirectoryInfo
    {
        /// <summary>The program's res/ folder beside its binary, ending in '/'.</summary>
        public string Resource => System.IO.Path.Combine(AppContext.BaseDirectory, "res") + "/";
    }

    public class AppControl
    {
        public ExtraDataCollection ExtraData { get; } = new ExtraDataCollection();
        public string ApplicationId { get; set; }

        /// <summary>The device launches the application: it is running from then on.</summary>
        public static void SendLaunchRequest(AppControl launchRequest)
        {
            ApplicationInfo app = Device.Apps.Find(a => a.ApplicationId == launchRequest.ApplicationId)
                ?? throw new InvalidOperationException("no application " + launchRequest.ApplicationId);
            var extra = new List<string>();
            foreach (var item in launchRequest.ExtraData.Items)
            {
                extra.Add(item.Key + "=" + (item.Value is IEnumerable<string> list && !(item.Value is string) ? string.Join(",", list) : item.Value));
            }
            Console.WriteLine(("host: launch " + app.ApplicationId + " " + string.Join(" ", extra)).TrimEnd());
            ApplicationManager.SetRunning(app, true);
        }

        public class ExtraDataCollection
        {
            internal readonly Dictionary<string, object> Items = new Dictionary<string, object>();

            public void Add(string key, string value) => Items[key] = value;

            public void Add(string key, IEnumerable<string> value) => Items[key] = new List<string>(value);

            public T Get<T>(string key)
            {
                if (!Items.TryGetValue(key, out object value))
                {
                    throw new KeyNotFoundException("No extra data for key " + key);
                }
                return (T)value;
            }
        }
    }

    public class ReceivedAppControl : AppControl
    {
    }

    public class AppControlReceivedEventArgs : EventArgs
    {
        public AppControlReceivedEventArgs(ReceivedAppControl appControl)
        {
            ReceivedAppControl = appControl;
        }

        public ReceivedAppControl ReceivedAppControl { get; }
    }
}
