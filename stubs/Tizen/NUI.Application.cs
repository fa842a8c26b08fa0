// Stand-in for the device: the application lifecycle (NUIApplication and its host loop) and the
// platform theme.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Xaml;

namespace Tizen.NUI
{
    public enum ThemeOptions { PlatformThemeEnabled = 1 }

    public class NUIApplication : Application
    {
        private bool paused = true;

        public NUIApplication()
        {
        }

        /// <summary>
        /// The option is ignored, so no platform theme is loaded.
        /// </summary>
        public NUIApplication(ThemeOptions option)
        {
        }

        public static System.Resources.ResourceManager MultilingualResourceManager { get; set; }

        /// <summary>Runs the program on the host: create, launch app control, resume, host commands, pause, terminate.</summary>
        public void Run(string[] args)
        {
            Host.Reset();
            Current = this;
            OnCreate();
            OnHostStarted();
            ReceiveAppControl(args ?? Array.Empty<string>());
            HostResume();
            Host.Loop(this);
            HostPause();
            OnTerminate();
        }

        internal virtual void OnHostStarted()
        {
        }

        internal void ReceiveAppControl(IEnumerable<string> pairs)
        {
            var appControl = new ReceivedAppControl();
            foreach (string pair in pairs)
            {
                // Here the command-line arguments stand for the launch request, each key=value
                // pair one extra-data entry; a pair with no '=', or with '=' first, is skipped.
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    appControl.ExtraData.Add(pair.Substring(0, eq), pair.Substring(eq + 1));
                }
            }
            OnAppControlReceived(new AppControlReceivedEventArgs(appControl));
        }

        internal void HostPause()
        {
            if (!paused)
            {
                paused = true;
                OnPause();
            }
        }

        internal void HostResume()
        {
            if (paused)
            {
                paused = false;
                OnResume();
            }
        }

        public override void Exit()
        {
            Host.ExitRequested = true;
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnTerminate()
        {
        }
    }

    public class ThemeChangedEventArgs : EventArgs
    {
        public ThemeChangedEventArgs(string themeId, string platformThemeId, bool isPlatformThemeChanged)
        {
            ThemeId = themeId;
            PlatformThemeId = platformThemeId;
            IsPlatformThemeChanged = isPlatformThemeChanged;
        }

        public string ThemeId { get; }
        public string PlatformThemeId { get; }
        public bool IsPlatformThemeChanged { get; }
    }

    /// <summary>A theme read from a XAML file: its root's Id and the styles it holds.</summary>
    public class Theme
    {
        public Theme(string xamlFile)
        {
            if (xamlFile == null) throw new ArgumentNullException(nameof(xamlFile));
            var document = new XmlDocument();
            try
            {
                document.Load(xamlFile);
            }
            catch (XmlException e)
            {
                throw new XamlParseException(e.Message, new XmlLineInfo(e.LineNumber, e.LinePosition));
            }
            Id = document.DocumentElement.GetAttribute("Id");
            // Only the root's Id and each child element's x:Key are kept; no style object is
            // built.
            Styles = document.DocumentElement.ChildNodes.OfType<XmlElement>().Select(e => e.GetAttribute("x:Key")).ToList();
        }

        public string Id { get; }
        internal List<string> Styles { get; private set; }

        public void Clear() => Styles.Clear();
    }

    public static class ThemeManager
    {
        public static string PlatformThemeId { get; private set; }
        internal static Theme Current { get; private set; }

        public static event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        /// <summary>
        /// Applying only stores the theme, and no view is restyled.
        /// </summary>
        public static void ApplyTheme(Theme theme) => Current = theme;

        /// <summary>The platform's default style of a component type.</summary>
        public static ViewStyle GetStyle(string styleName) =>
            styleName == typeof(Components.AppBar).FullName ? new Components.AppBarStyle()
            : styleName == typeof(Components.Scrollbar).FullName ? new Components.ScrollbarStyle { ThumbColor = new Color("#000000"), TrackThickness = 6 }
            : null;

        internal static void Reset()
        {
            // After each host reset, the platform theme is this fixed light theme, no theme is
            // applied and ThemeChanged has no handlers.
            PlatformThemeId = "org.tizen.default-light-theme";
            Current = null;
            ThemeChanged = null;
        }

        internal static void ChangePlatformTheme(string id)
        {
            PlatformThemeId = id;
            var args = new ThemeChangedEventArgs(Current?.Id, id, true);
            ThemeChanged?.Invoke(null, args);
            foreach (var e in Host.Walk().Where(e => e.view.ThemeChangeSensitive).ToList())
            {
                e.view.ThemeChangedByHost(args);
            }
        }
    }
}

namespace Tizen.NUI.Xaml
{
    public class XmlLineInfo : System.Xml.IXmlLineInfo
    {
        public XmlLineInfo(int line, int position) { LineNumber = line; LinePosition = position; }
        public int LineNumber { get; }
        public int LinePosition { get; }
        public bool HasLineInfo() => LineNumber > 0;
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, System.Xml.IXmlLineInfo xmlInfo) : base(message) { XmlInfo = xmlInfo; }
        public System.Xml.IXmlLineInfo XmlInfo { get; }
    }
}
