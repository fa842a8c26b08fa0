// Stand-in for the device: the gadget framework. A gadget is a NUIGadget class in an assembly
// "<resource type>.dll", found in the program's folder or in the folder named by NUI_GADGET_PATH.
using System;
using System.IO;
using System.Reflection;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum NUIGadgetLifecycleState { Initialized, Created, Resumed, Paused, Destroyed }

    public class NUIGadgetInfo
    {
        internal NUIGadgetInfo(string resourceType) { ResourceType = resourceType; }
        public string ResourceType { get; }
    }

    public abstract class NUIGadget
    {
        public NUIGadgetInfo NUIGadgetInfo { get; internal set; }
        public View MainView { get; internal set; }
        public NUIGadgetLifecycleState State { get; internal set; } = NUIGadgetLifecycleState.Initialized;

        protected virtual View OnCreate() => null;
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }

        internal View Create() => OnCreate();
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void Destroy() => OnDestroy();
    }

    public class NUIGadgetLifecycleChangedEventArgs : EventArgs
    {
        public NUIGadget Gadget { get; internal set; }
        public NUIGadgetLifecycleState State { get; internal set; }
    }

    public static class NUIGadgetManager
    {
        public static event EventHandler<NUIGadgetLifecycleChangedEventArgs> NUIGadgetLifecycleChanged;

        /// <summary>
        /// The toolkit finds gadgets among the device's installed resource packages; this stub
        /// loads an assembly file from a folder.
        /// </summary>
        public static NUIGadget Add(string resourceType, string className)
        {
            string folder = Environment.GetEnvironmentVariable("NUI_GADGET_PATH") ?? AppContext.BaseDirectory;
            string path = Path.Combine(folder, resourceType + ".dll");
            if (!File.Exists(path))
            {
                throw new ArgumentException("no gadget of resource type " + resourceType, nameof(resourceType));
            }
            Type type = Assembly.LoadFrom(path).GetType(className);
            if (type == null || !typeof(NUIGadget).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("no gadget class " + className + " in " + resourceType, nameof(className));
            }
            NUIGadget gadget;
            try
            {
                gadget = (NUIGadget)Activator.CreateInstance(type);
                gadget.NUIGadgetInfo = new NUIGadgetInfo(resourceType);
                gadget.MainView = gadget.Create();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("failed to create gadget " + className + ": " + (e.InnerException ?? e).Message, e);
            }
            Change(gadget, NUIGadgetLifecycleState.Created);
            return gadget;
        }

        public static void Resume(NUIGadget gadget)
        {
            if (gadget.State == NUIGadgetLifecycleState.Created || gadget.State == NUIGadgetLifecycleState.Paused)
            {
                gadget.Resume();
                Change(gadget, NUIGadgetLifecycleState.Resumed);
            }
        }

        public static void Pause(NUIGadget gadget)
        {
            if (gadget.State == NUIGadgetLifecycleState.Resumed)
            {
                gadget.Pause();
                Change(gadget, NUIGadgetLifecycleState.Paused);
            }
        }

        public static void Remove(NUIGadget gadget)
        {
            Pause(gadget);
            gadget.Destroy();
            Change(gadget, NUIGadgetLifecycleState.Destroyed);
        }

        private static void Change(NUIGadget gadget, NUIGadgetLifecycleState state)
        {
            gadget.State = state;
            NUIGadgetLifecycleChanged?.Invoke(null, new NUIGadgetLifecycleChangedEventArgs { Gadget = gadget, State = state });
        }

        internal static void Reset() => NUIGadgetLifecycleChanged = null;
    }
}
