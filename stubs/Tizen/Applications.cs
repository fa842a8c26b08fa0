// Stand-in for the device: the application framework (current application, its folders, app controls).
using System;
using System.Collections.Generic;

namespace Tizen.Applications
{
    public abstract class Application : IDisposable
    {
        public static Application Current { get; internal set; }

        public DirectoryInfo DirectoryInfo { get; } = new DirectoryInfo();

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

            public bool Exists(string key) => Items.ContainsKey(key);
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
