// Stand-in for System.Windows.Application: the running app (Current), its resources over the
// phone's theme resources, its root visual, its lifetime events, LoadComponent (builds a .xaml
// embedded in the component's assembly onto the component) and GetResourceStream (a file the app
// ships, or a resource embedded in its assembly).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class StartupEventArgs : EventArgs
    {
        public IDictionary<string, string> InitParams { get; private set; } = new Dictionary<string, string>();
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);
        void StopService();
    }

    public interface IApplicationLifetimeAware
    {
        void Starting();
        void Started();
        void Exiting();
        void Exited();
    }

    public class ApplicationServiceContext
    {
        public Dictionary<string, string> ApplicationInitParams { get; private set; } = new Dictionary<string, string>();
    }

    /// <summary>The phone's screen: 480 x 800 view pixels at scale 100 (WVGA).</summary>
    public sealed class Content
    {
        public double ActualWidth { get { return 480; } }
        public double ActualHeight { get { return 800; } }
        public int ScaleFactor { get { return 100; } }
        public bool IsFullScreen { get { return true; } }
    }

    public sealed class SilverlightHost
    {
        public Content Content { get; private set; } = new Content();
        public Uri Source { get; internal set; }
    }

    public class Application
    {
        private static Application _current;
        private ResourceDictionary _resources;
        private UIElement _rootVisual;

        public Application()
        {
            if (_current != null) Dispatcher.UnhandledException -= _current.OnDispatcherUnhandledException;
            _current = this;
            _resources = new ResourceDictionary { Fallback = Theme };
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
        }

        public static Application Current { get { return _current; } }

        public ResourceDictionary Resources
        {
            get { return _resources; }
            set
            {
                _resources = value ?? new ResourceDictionary();
                _resources.Fallback = Theme;
            }
        }

        /// <summary>The element the phone shows: setting it shows it (Loaded is raised through it).</summary>
        public UIElement RootVisual
        {
            get { return _rootVisual; }
            set
            {
                _rootVisual = value;
                // Setting RootVisual raises Loaded at once, here in the setter, and it can be set
                // any number of times, unlike Silverlight on the phone, which lets it be set only
                // once from code and raises Loaded after layout.
                if (value != null) value.RaiseLoaded();
            }
        }

        public SilverlightHost Host { get; private set; } = new SilverlightHost();
        public IList ApplicationLifetimeObjects { get; private set; } = new List<object>();

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        private void OnDispatcherUnhandledException(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(e, false);
            if (UnhandledException != null) UnhandledException(this, args);
            // An exception left unhandled is only written to the error stream and the app keeps
            // running, unlike the phone, which ends the app when UnhandledException leaves it
            // unhandled.
            if (!args.Handled) Console.Error.WriteLine("Unhandled exception on the UI thread: " + e);
        }

        /// <summary>The phone starts the app: its lifetime objects start (PhoneApplicationService raises
        /// Launching), then Startup is raised. Stand-in's own: called by the phone shell on the UI thread.</summary>
        public void Launch()
        {
            var context = new ApplicationServiceContext();
            foreach (var service in ApplicationLifetimeObjects.OfType<IApplicationService>()) service.StartService(context);
            foreach (var aware in ApplicationLifetimeObjects.OfType<IApplicationLifetimeAware>()) aware.Starting();
            if (Startup != null) Startup(this, new StartupEventArgs());
            foreach (var aware in ApplicationLifetimeObjects.OfType<IApplicationLifetimeAware>()) aware.Started();
        }

        /// <summary>Ends the app: lifetime objects are told (PhoneApplicationService raises Closing),
        /// then Exit is raised. The shell ends the process on Exit.</summary>
        public void Terminate()
        {
            foreach (var aware in ApplicationLifetimeObjects.OfType<IApplicationLifetimeAware>()) aware.Exiting();
            if (Exit != null) Exit(this, EventArgs.Empty);
            foreach (var aware in ApplicationLifetimeObjects.OfType<IApplicationLifetimeAware>()) aware.Exited();
            foreach (var service in ApplicationLifetimeObjects.OfType<IApplicationService>()) service.StopService();
        }

        /// <summary>Builds the .xaml named by the URI, found among the resources embedded in the
        /// component's assembly by its file name (ignoring case), onto the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        /// <summary>A file the app ships (beside the program, by the URI's path) or a resource embedded
        /// in the assembly the pack URI names (by file name); null when there is none.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = uriResource.IsAbsoluteUri ? uriResource.AbsolutePath : uriResource.OriginalString;
            int query = path.IndexOf('?');
            if (query >= 0) path = path.Substring(0, query);
            string assemblyName;
            path = XamlLoader.SplitPackPath(path, out assemblyName);
            string file = Path.Combine(AppContext.BaseDirectory, path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
            if (File.Exists(file)) return new StreamResourceInfo(File.OpenRead(file), null);
            foreach (var assembly in XamlLoader.CandidateAssemblies(assemblyName, null))
            {
                string name = XamlLoader.FindResourceName(assembly, path);
                if (name != null) return new StreamResourceInfo(assembly.GetManifestResourceStream(name), null);
            }
            return null;
        }

        public static StreamResourceInfo GetResourceStream(StreamResourceInfo zipPackageStreamResourceInfo, Uri uriResource)
        {
            // Always gives null here, whatever the package or URI, unlike Silverlight, which reads
            // the named file out of the zip package stream.
            return null;
        }

        #region The phone's theme resources (dark theme, blue accent)

        private static readonly ResourceDictionary Theme = MakeTheme();

        private static ResourceDictionary MakeTheme()
        {
            var theme = new ResourceDictionary();
            var foreground = Colors.White;
            var background = Colors.Black;
            var accent = Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2);
            var disabled = Color.FromArgb(0x66, 0xFF, 0xFF, 0xFF);
            var subtle = Color.FromArgb(0x99, 0xFF, 0xFF, 0xFF);
            var chrome = Color.FromArgb(0xFF, 0x1F, 0x1F, 0x1F);
            theme["PhoneForegroundColor"] = foreground;
            theme["PhoneBackgroundColor"] = background;
            theme["PhoneAccentColor"] = accent;
            theme["PhoneDisabledColor"] = disabled;
            theme["PhoneSubtleColor"] = subtle;
            theme["PhoneChromeColor"] = chrome;
            theme["PhoneContrastBackgroundColor"] = foreground;
            theme["PhoneForegroundBrush"] = new SolidColorBrush(foreground);
            theme["PhoneBackgroundBrush"] = new SolidColorBrush(background);
            theme["PhoneAccentBrush"] = new SolidColorBrush(accent);
            theme["PhoneDisabledBrush"] = new SolidColorBrush(disabled);
            theme["PhoneSubtleBrush"] = new SolidColorBrush(subtle);
            theme["PhoneChromeBrush"] = new SolidColorBrush(chrome);
            theme["PhoneContrastBackgroundBrush"] = new SolidColorBrush(foreground);
            theme["PhoneTextBoxBrush"] = new SolidColorBrush(Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF));
            theme["PhoneBorderBrush"] = new SolidColorBrush(Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF));
            theme["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            theme["PhoneFontFamilyLight"] = new FontFamily("Segoe WP Light");
            theme["PhoneFontFamilySemiLight"] = new FontFamily("Segoe WP SemiLight");
            theme["PhoneFontFamilySemiBold"] = new FontFamily("Segoe WP Semibold");
            theme["PhoneFontSizeSmall"] = 18.667;
            theme["PhoneFontSizeNormal"] = 20.0;
            theme["PhoneFontSizeMedium"] = 22.667;
            theme["PhoneFontSizeMediumLarge"] = 25.333;
            theme["PhoneFontSizeLarge"] = 32.0;
            theme["PhoneFontSizeExtraLarge"] = 42.667;
            theme["PhoneFontSizeExtraExtraLarge"] = 72.0;
            theme["PhoneFontSizeHuge"] = 186.667;
            foreach (var style in new[] { "PhoneTextNormalStyle", "PhoneTextTitle1Style", "PhoneTextTitle2Style", "PhoneTextTitle3Style",
                "PhoneTextLargeStyle", "PhoneTextExtraLargeStyle", "PhoneTextSmallStyle", "PhoneTextSubtleStyle", "PhoneTextAccentStyle" })
            {
                // Each of these theme text styles is an empty Style with no setters, unlike the
                // phone's, whose styles set the font family, font size and foreground.
                theme[style] = new Style(typeof(Controls.TextBlock));
            }
            theme["PhoneTextBoxStyle"] = new Style(typeof(Controls.TextBox));
            return theme;
        }

        #endregion
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
            ContentType = contentType;
        }

        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}
