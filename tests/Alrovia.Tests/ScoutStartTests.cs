using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Alrovia.Foundation.IO;
using Alrovia.Service;
using Alrovia.UI;
using Alrovia.UI.Application;
using Scout;
using Xunit;

// The app's start sets process-wide state (Application.Current, AlroviaService, User.Current): no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alrovia.Tests
{
    /// <summary>Scout's start (J1): App, its root frame and MainPage against the back end started in-process.</summary>
    [Collection("AlroviaService")]
    public class ScoutStartTests : IClassFixture<BackEndFixture>
    {
        private readonly BackEndFixture _fixture;

        public ScoutStartTests(BackEndFixture fixture) => _fixture = fixture;

        // as the phone shell waits: the UI thread idle, and no async method begun on it still awaiting its work
        private static void Settle()
        {
            var dispatcher = Deployment.Current.Dispatcher;
            // The 20 s deadline only ends the loop. It does not fail the test. Each pass must
            // still go idle within 20 s.
            var deadline = DateTime.UtcNow.AddSeconds(20);
            do
            {
                Assert.True(dispatcher.WaitUntilIdle(TimeSpan.FromSeconds(20)));
                // This gives work running off the UI thread, such as back-end replies, time to
                // post its continuations before the next check.
                System.Threading.Thread.Sleep(100);
            }
            while ((dispatcher.PendingOperations > 0 || !dispatcher.WaitUntilIdle(TimeSpan.Zero)) && DateTime.UtcNow < deadline);
        }

        [Fact]
        public void NewUserLandsOnTheScoutLandingPageWithTheServiceLocatorLoaded()
        {
            // a new user: nothing kept on the phone but the settings changed on it, naming the back end's port
            ClearStore();
            var url = new Uri(_fixture.Server.BaseUrl);
            // Only the port is stored. The address must come from the settings file the app ships.
            IsolatedStorageFileEx.SaveBufferToFile("AppSettings.xml", Encoding.UTF8.GetBytes(
                "<settings><data name=\"AccessServer.Port\"><value>" + url.Port + "</value></data></settings>"));

            App app = null;
            // The app and its pages are made on the dispatcher thread. The test thread reads "app"
            // only after Settle.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                app = new App();
                app.Launch();
                App.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            });
            Settle();

            // the settings file the app ships, with the phone's change; the licence check ran (the store answers unpaid)
            Assert.Equal("127.0.0.1", app.Settings.AccessServer.Address);
            Assert.Equal(url.Port.ToString(), app.Settings.AccessServer.Port);
            Assert.True(app.InitializeLicensingTask.IsCompleted);
            Assert.DoesNotContain(StorePurchase.IAPLicense.ProductLicenses.Values, license => license.IsActive);

            // the service locator comes from the back end
            Assert.True(AlroviaService.WaitSyncupServiceLocatorTaskAsync().Result.IsSuccessful);
            Assert.StartsWith(_fixture.Server.BaseUrl, AlroviaService.ServiceLocators.GetUri("CombinationSyncResource").OriginalString);

            // a new user lands on the Scout landing page, its texts from the strings
            Assert.True(Alrovia.Service.User.User.Current.IsFreshLogin);
            var landing = Assert.IsType<ScoutLandingPage>(App.RootFrame.Content);
            Assert.Same(App.RootFrame, app.RootVisual);
            Assert.Equal(StringResource.GetString("IDS_MESSAGE_LOGIN_CAUTION_SCOUT"), ((TextBlock)landing.FindName("txtLoginCaution")).Text);
            Assert.Contains(((StackPanel)landing.FindName("ContentStackPanel")).Children.OfType<Button>(),
                button => (string)button.Content == StringResource.GetString("IDS_NEW_USER"));
            // The landing page is the first journal entry, so there is nothing to go back to.
            Assert.False(App.RootFrame.CanGoBack);

            // it asks the new user for the location; the popup is closed and the app ends
            Assert.True(landing.IsMessagePopupShowing());
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                landing.HideMessagePopup();
                app.Terminate();
            });
            Settle();
            // The store is emptied again so the next test starts as a new user.
            ClearStore();
        }

        /// <summary>Empties the phone's store (its files; the store itself stays, the app's storage helpers hold it).</summary>
        private static void ClearStore()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                Clear(store, "");
            }
        }

        private static void Clear(IsolatedStorageFile store, string dir)
        {
            // Files go first because IsolatedStorageFile.DeleteDirectory needs an empty directory.
            // Paths are relative, with "/" as the separator. "" is the root.
            foreach (string file in store.GetFileNames(dir + "*")) store.DeleteFile(dir + file);
            foreach (string sub in store.GetDirectoryNames(dir + "*"))
            {
                // The recursion empties the subdirectory before it is deleted.
                Clear(store, dir + sub + "/");
                store.DeleteDirectory(dir + sub);
            }
        }
    }
}
