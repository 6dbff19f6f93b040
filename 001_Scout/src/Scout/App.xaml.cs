using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Alrovia.UI;
using Alrovia.UI.Application;
using Scout.Resources;

namespace Scout
{
    public partial class App : AlroviaApplication
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
            : base(ApplicationCode.Scout)
        {
            // Standard XAML initialization
            InitializeComponent();

            // ApplicationName is assigned before the frame is created, so it is in place before
            // the first page navigates.
            ApplicationName = AppResources.ApplicationTitle;

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        private void InitializePhoneApplication()
        {
            // The body runs only once; a second call keeps the existing RootFrame and its
            // handlers.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet: it is shown once it has navigated
            RootFrame = new AlroviaApplicationFrame();
            // The mapper is attached before any navigation, so the first page URI is mapped as
            // well.
            RootFrame.UriMapper = new AppUriMapper();
            // Rendering waits for the first completed navigation; until then RootVisual is not the
            // frame.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// Runs once: after making RootFrame the visual root it detaches itself, so later
        /// navigations leave RootVisual alone.
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
