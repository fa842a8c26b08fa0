using System;
using System.IO;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs a program on the device stand-in with a script of host commands.</summary>
    internal static class Device
    {
        public static string Log { get; private set; }

        private static string freshDeviceData;

        public static string Run(NUIApplication app, string script, params string[] args)
        {
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            var output = new StringWriter();
            var log = new StringWriter();
            Console.SetOut(output);
            Console.SetError(log);
            Console.SetIn(new StringReader(script));
            try
            {
                app.Run(args);
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
                Log = log.ToString();
                if (freshDeviceData != null)
                {
                    File.Delete(freshDeviceData);
                    freshDeviceData = null;
                    Environment.SetEnvironmentVariable("TIZEN_DEVICE_DATA", null);
                    SetNativeEnvironment("TIZEN_DEVICE_DATA", "", 1);
                }
            }
            return output.ToString();
        }

        /// <summary>The dump blocks of an output, in order.</summary>
        public static string[] Dumps(string output) =>
            output.Split("Window 0 ").Skip(1).Select(d => "Window 0 " + d).ToArray();

        /// <summary>The dump line of the view at an index path (or with a name or text).</summary>
        public static string Line(string dump, string key) =>
            dump.Split('\n').FirstOrDefault(l => l.Contains(" " + key + " ") || l.Contains("\"" + key + "\"")) ?? "";

        public static View Find(string path) => Host.Find(path);

        [System.Runtime.InteropServices.DllImport("libc.so.6", EntryPoint = "setenv")]
        private static extern int SetNativeEnvironment(string name, string value, int overwrite);

        /// <summary>Points the device stand-ins (managed and native) at a fresh copy of the device data file, for the next run only.</summary>
        public static void UseFreshDeviceData()
        {
            freshDeviceData = Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N") + ".txt");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "device.txt"), freshDeviceData);
            Environment.SetEnvironmentVariable("TIZEN_DEVICE_DATA", freshDeviceData);
            SetNativeEnvironment("TIZEN_DEVICE_DATA", freshDeviceData, 1);
        }
    }
}
