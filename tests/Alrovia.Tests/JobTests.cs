/*
 * End-to-end tests that drive the app through a separate shell process, one command line at a
 * time, and check what each screen showed. Phone prepares one device: it takes a free loopback
 * port, starts an in-process BackEnd on it unless told not to, and writes a settings file into a
 * fresh isolated-store folder so that the app calls that port. Phone.Run starts the shell with
 * that folder as its home, sends the commands, and splits the echoed output into a dictionary
 * keyed by command. Calling Run again on the same Phone is a restart: the store and the server
 * stay as they were. JobTests checks those texts and, through phone.Server.Store, what the back
 * end kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using AlroviaServer;
using Xunit;

namespace Alrovia.Tests
{
    /// <summary>
    /// A phone running Scout from its start, as a person uses it: the phone shell (stubs/PhoneShell, built beside the
    /// tests) as a child process with its own isolated store, the back-end stand-in in-process on a free loopback port.
    /// </summary>
    internal sealed class Phone : IDisposable
    {
        /// <summary>
        /// The same file is both the program started in Run and the Uri passed to the store-name
        /// method in the constructor, so the folder worked out there is the one the shell opens.
        /// </summary>
        private static readonly string ShellDll = Path.Combine(AppContext.BaseDirectory, "PhoneShell.dll");
        /// <summary>
        /// A GUID in "N" form (32 hex digits, no dashes) gives each Phone its own home, so no two
        /// tests share a store. Dispose deletes it.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "scout-job-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Null when backEndUp is false, which Dispose checks before stopping it.
        /// </summary>
        public BackEnd Server { get; }

        /// <summary>The phone's language (LANG) from the next start on; unset, the machine's.</summary>
        public string Language { get; set; }

        /// <summary>The phone's store (the isolated store's AppFiles folder), where the user keeps the phone's contacts.</summary>
        public string StoreFolder { get; }

        /// <param name="backEndUp">False: nothing listens on the port the phone's settings name.</param>
        public Phone(bool backEndUp = true)
        {
            // Port 0 makes the system pick a free port. The listener is stopped straight away so
            // that BackEnd, or nobody, can bind the port it reported.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            if (backEndUp)
            {
                // The data set is loaded from the "data" folder beside the test binaries.
                Server = new BackEnd(DataSet.Load(Path.Combine(AppContext.BaseDirectory, "data")), Store.Open(null));
                Server.Start(port);
            }

            // The settings changed on the phone, which the app reads after the ones it ships: the back end's port, the share-ETA
            // links' too. On Linux the store is $XDG_DATA_HOME/IsolatedStorage/<any random dir>/<any random dir>/Url.<hash of
            // the program's path>/AppFiles.
            var hash = typeof(IsolatedStorageFile).Assembly.GetType("System.Security.IdentityHelper")
                .GetMethod("GetNormalizedUriHash", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new Uri(ShellDll) });
            // Setting StoreFolder here lets tests place files, such as contacts or extra settings,
            // exactly where the app will read them.
            string store = StoreFolder = Path.Combine(_home, "IsolatedStorage", "aaaaaaaa.aaa", "bbbbbbbb.bbb", "Url." + hash, "AppFiles");
            Directory.CreateDirectory(store);
            // Both entries name the probed port. When backEndUp is false nothing answers there,
            // and the unreachable-server tests depend on that.
            File.WriteAllText(Path.Combine(store, "AppSettings.xml"),
                "<settings><data name=\"AccessServer.Port\"><value>" + port + "</value></data>"
                + "<data name=\"S4AServer.URL\"><value>http://127.0.0.1:" + port + "</value></data></settings>");
        }

        /// <summary>Starts Scout, gives it the commands (one a line; "wait": the phone's own time passes, 3 s from the start
        /// of the command before), then quits. What the phone showed after each command, by command ("back #2" for the
        /// second back; the start's under ""); no command fails and nothing throws on the UI thread. A line is given
        /// through <paramref name="fill"/> when it is sent (what the phone learns meanwhile, such as a code sent to it).
        /// Scout starts at <paramref name="page"/> when given (--page), as a tile or a link opens it.</summary>
        public Dictionary<string, string> Run(string commands, Func<string, string> fill = null, string page = null)
        {
            // Uses the host named in DOTNET_HOST_PATH and falls back to "dotnet" on the PATH.
            // Standard input carries the commands, standard output the screens, and standard error
            // is only drained.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            // Passes the dll, a 30-second timeout and, only when page is given, "--page" with the
            // page. ArgumentList quotes each argument by itself, so an encoded launch URI reaches
            // the shell unchanged.
            foreach (var arg in new[] { ShellDll, "--timeout", "30" }.Concat(page == null ? new string[0] : new[] { "--page", page })) start.ArgumentList.Add(arg);
            // Pointing both HOME and XDG_DATA_HOME at _home puts the shell's isolated store under
            // the folder the constructor prepared.
            start.Environment["XDG_DATA_HOME"] = start.Environment["HOME"] = _home;
            // A fixed position makes the distances, routes and reverse-geocoded street the same on
            // every run.
            start.Environment["ALROVIA_GPS"] = "37.3861,-122.0839";
            // LANG is set only when Language is set, so by default the child inherits the
            // machine's setting.
            if (Language != null) start.Environment["LANG"] = Language;
            var output = new StringBuilder();
            using (var shell = new Process { StartInfo = start })
            {
                // The lock is needed because output events arrive on other threads while Echoed
                // reads the same builder.
                shell.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
                // Standard error is read and discarded so the child never stalls on a full pipe.
                shell.ErrorDataReceived += (s, e) => { };
                shell.Start();
                shell.BeginOutputReadLine();
                shell.BeginErrorReadLine();
                int sent = 0;
                // "quit" is added as the last command. Trim removes a trailing newline, so SignUp
                // on its own becomes "...tap no\nquit" and no empty command is sent. Removing "\r"
                // lets CRLF command text work.
                foreach (var line in (commands.Trim() + "\nquit").Replace("\r", "").Split('\n'))
                {
                    // Only a line that is exactly "wait" is handled here. Lines such as "wait 3"
                    // or "wait 61" are sent to the shell as commands.
                    if (line != "wait")
                    {
                        shell.StandardInput.WriteLine(fill == null ? line : fill(line));
                        shell.StandardInput.Flush();
                        sent++;
                        continue;
                    }
                    // Polls every 50 ms until the shell has echoed as many commands as were sent,
                    // has exited, or two minutes have passed. After that the 3 s pause runs in
                    // real time.
                    for (var until = DateTime.UtcNow.AddMinutes(2); Echoed(output) < sent && !shell.HasExited && DateTime.UtcNow < until;) Thread.Sleep(50);
                    Thread.Sleep(3000);
                }
                // Closing standard input gives the shell end-of-file after "quit".
                shell.StandardInput.Close();
                // Waits up to 240 s. After a timed wait succeeds, the wait with no argument also
                // lets the asynchronous output readers finish, so text is complete. On a timeout
                // the whole process tree is killed.
                if (shell.WaitForExit(240000)) shell.WaitForExit();
                else shell.Kill(true);
                string text;
                lock (output) text = output.ToString();
                // The shell must have exited with code 0. The full output goes into the failure
                // message.
                Assert.True(shell.HasExited && shell.ExitCode == 0, "the shell did not end well:\n" + text);
                // Any line beginning with "!! " or "Unhandled exception" fails the run, whichever
                // command it followed.
                Assert.DoesNotMatch(new Regex("^!! |^Unhandled exception", RegexOptions.Multiline), text);
                var seen = new Dictionary<string, string>();
                // A "\n" is put in front so the output before the first echo becomes a chunk of
                // its own. Each later chunk starts with the echoed command, runs up to its first
                // newline, and keeps everything after it.
                foreach (var step in ("\n" + text).Split("\n> "))
                {
                    int end = step.IndexOf('\n');
                    // The leading chunk, which still begins with "\n", is keyed "" and holds what
                    // the start showed.
                    string command = step.StartsWith("\n") ? "" : step.Substring(0, end < 0 ? step.Length : end);
                    // A repeated command gets a counter. The first "back" is "back"; for the
                    // second, no key yet starts with "back #", so 0 + 2 gives "back #2"; the third
                    // finds one and gives "back #3".
                    seen[seen.ContainsKey(command) ? command + " #" + (seen.Keys.Count(k => k.StartsWith(command + " #")) + 2) : command] = step;
                }
                return seen;
            }
        }

        /// <summary>How many commands the shell has begun (it writes each one before what it gives).</summary>
        private static int Echoed(StringBuilder output)
        {
            // Counts lines that begin with "> ", which is how the shell echoes a command it has
            // begun.
            lock (output) return Regex.Matches(output.ToString(), "^> ", RegexOptions.Multiline).Count;
        }

        public void Dispose()
        {
            // Server is stopped only if it was started.
            if (Server != null) Server.Stop();
            try
            {
                // An IOException while deleting the home folder is swallowed, so clean-up never
                // fails the test.
                Directory.Delete(_home, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>Each job of the app from its start, through the phone shell, as a person does it.</summary>
    public class JobTests
    {
        /// <summary>
        /// Ends with "tap no", the answer to the prompt that follows sign-up. Tests change it to
        /// "tap yes" or "tap ok", or drop it when that prompt never comes.
        /// </summary>
        private const string SignUp = "tap allow\ntap New user\ntype txbBoxEmailAccount bo@example.com\ntype PasswordBox secret1\ntap DoneBtn\ntap no\n";

        /// <summary>
        /// A fresh Phone for a single start, disposed as soon as Run returns. It suits tests that
        /// need neither the back end's store nor a restart.
        /// </summary>
        private static Dictionary<string, string> Run(string commands)
        {
            using (var phone = new Phone()) return phone.Run(commands);
        }

        /// <summary>
        /// "tap deny" answers the location prompt that the start shows. The second "back", keyed
        /// "back #2", returns from the privacy policy to the landing page.
        /// </summary>
        [Fact]
        public void NewUserLandsAndReadsTheTermsAndThePrivacyPolicy()
        {
            var seen = Run("tap deny\ntap Terms and Conditions\nback\ntap privacy policy\nback");
            Assert.Contains("== page: Alrovia.UI.Application.ScoutLandingPage", seen[""]);
            Assert.Contains("message: Allow Scout to use your location?", seen[""]);
            Assert.Contains("== page: Alrovia.UI.Application.TermsPage", seen["tap Terms and Conditions"]);
            Assert.Contains("TextBlock PageTitle: terms and conditions", seen["tap Terms and Conditions"]);
            Assert.Contains("TextBlock PageTitle: privacy policy", seen["tap privacy policy"]);
            Assert.Contains("== page: Alrovia.UI.Application.ScoutLandingPage", seen["back #2"]);
        }

        /// <summary>
        /// The settings still name the probed port, but nothing listens on it.
        /// </summary>
        [Fact]
        public void NewUserWithTheBackEndDownIsToldTheServerCannotBeReached()
        {
            using (var phone = new Phone(backEndUp: false))
            {
                var seen = phone.Run("tap deny\ntap New user");
                Assert.Contains("message: The server cannot be reached. Please try again later.", seen["tap New user"]);
                Assert.Contains("== page: Alrovia.UI.Application.ScoutLandingPage", seen["tap New user"]);
            }
        }

        /// <summary>
        /// The last check looks in the back end's store, not at the screen, to see that the account
        /// was really created.
        /// </summary>
        [Fact]
        public void SignUpCreatesTheAccountAndOpensHome()
        {
            using (var phone = new Phone())
            {
                var seen = phone.Run(SignUp);
                Assert.Contains("== page: Alrovia.UI.Login.CreateAccountPage", seen["tap New user"]);
                Assert.Contains("== page: Alrovia.UI.Home.ScoutHomePage", seen["tap DoneBtn"]);
                Assert.Contains("ListBox lbxCategory [1]: Coffee", seen["tap no"]);
                Assert.Contains(phone.Server.Store.Accounts, account => account.Email == "bo@example.com");
            }
        }

        /// <summary>
        /// The address becomes "bo", and "tap no" is removed because sign-up never gets as far as
        /// the prompt it answers. The store must then hold no account with any e-mail.
        /// </summary>
        [Fact]
        public void SignUpWithoutAValidEmailIsRefused()
        {
            using (var phone = new Phone())
            {
                var seen = phone.Run(SignUp.Replace("bo@example.com", "bo").Replace("tap no\n", ""));
                Assert.Contains("message: Enter a valid e-mail address.", seen["tap DoneBtn"]);
                Assert.Contains("== page: Alrovia.UI.Login.CreateAccountPage", seen["tap DoneBtn"]);
                Assert.DoesNotContain(phone.Server.Store.Accounts, account => account.Email != null);
            }
        }

        /// <summary>
        /// Store.Change takes a lambda that returns a value, hence "return 0". The account is
        /// seeded before the shell starts. "tap DoneBtn" is the wrong password and "tap DoneBtn #2"
        /// the right one.
        /// </summary>
        [Fact]
        public void ExistingUserSignsInWithTheAccountsPassword()
        {
            using (var phone = new Phone())
            {
                phone.Server.Store.Change(() => { phone.Server.Store.Accounts.Add(new Account { UserId = "u1", Email = "ada@example.com", Password = "secret1" }); return 0; });
                var seen = phone.Run("tap allow\ntap Existing user\ntype txbBoxEmailAccount ada@example.com\ntype PasswordBox wrong99\ntap DoneBtn\n"
                    + "tap ok\ntype txbBoxEmailAccount ada@example.com\ntype PasswordBox secret1\ntap DoneBtn");
                Assert.Contains("TextBlock PageTitle: sign in", seen["tap Existing user"]);
                Assert.Contains("message: The password is not this account's", seen["tap DoneBtn"]);
                Assert.Contains("TextBlock tbErrorMessage: The e-mail address or the password is not right.", seen["tap ok"]);
                Assert.Contains("== page: Alrovia.UI.Home.ScoutHomePage", seen["tap DoneBtn #2"]);
            }
        }

        /// <summary>
        /// Route settings is opened twice: the first time shows the default, and "#2" shows the
        /// choice made between the two openings.
        /// </summary>
        [Fact]
        public void RouteStyleChosenInSettingsStays()
        {
            var seen = Run(SignUp + "tap settings\ntap Maps & navigation\ntap Route settings\ntap Walking\nback\ntap Route settings");
            Assert.Contains("ListPickerItem: Fastest (selected)", seen["tap Route settings"]);
            Assert.Contains("ListPickerItem: Walking (selected)", seen["tap Route settings #2"]);
        }

        /// <summary>
        /// "back" is the first of the three backs, leaving Distance units, where the chosen unit
        /// shows. Later, "tap Coffee" shows the distances in miles.
        /// </summary>
        [Fact]
        public void DistanceUnitsChosenInSettingsShowInTheSearchResults()
        {
            var seen = Run(SignUp + "tap settings\ntap Maps & navigation\ntap Distance units\ntap Miles\nback\nback\nback\ntap Coffee");
            Assert.Contains("RadioButton: Kilometers [on]", seen["tap Distance units"]);
            Assert.Contains("TextBlock: Miles", seen["back"]);
            Assert.Contains("| Castro Coffee House | 241 CASTRO ST, MOUNTAIN VIEW, CA 94041 | 0.58mi", seen["tap Coffee"]);
        }

        /// <summary>
        /// Going back with unsaved changes asks first, and "tap ok" confirms. The new name then
        /// shows on the settings page.
        /// </summary>
        [Fact]
        public void ProfileNameIsSavedAndShown()
        {
            var seen = Run(SignUp + "tap settings\ntap Name\ntype 25 Ada\ntype 26 Lovelace\nback\ntap ok");
            Assert.Contains("message: Save your changes?", seen["back"]);
            Assert.Contains("TextBlock: Ada Lovelace", seen["tap ok"]);
        }

        /// <summary>
        /// "select CarIconList 6" picks an item by its index, not by its text.
        /// </summary>
        [Fact]
        public void CarIconChosenIsShownInSettings()
        {
            var seen = Run(SignUp + "tap settings\ntap Car icons\nselect CarIconList 6\nback");
            Assert.Contains("TextBlock: Arrow", seen["tap settings"]);
            Assert.Contains("TextBlock: Monster Truck", seen["back"]);
        }

        /// <summary>
        /// The upgrade line is a constant so that its text and both result keys match. "#2" is the
        /// second opening of the upgrade page, after the refused payment.
        /// </summary>
        [Fact]
        public void PurchaseIsRefused()
        {
            const string upgrade = "tap Get premium features: voice commands, traffic cameras and more.";
            var seen = Run(SignUp + "tap settings\n" + upgrade + "\ntap Voice commands, one month\ntap AcceptBtn\ntap ok\nback\nback\n" + upgrade);
            // the Store holds no licence of the app's products: restoring finds nothing to sync
            Assert.Contains("== page: Alrovia.UI.Purchase.UpsellPage", seen[upgrade]);
            Assert.DoesNotContain("message:", seen[upgrade]);
            Assert.Contains("== page: Alrovia.UI.Purchase.PurchaseConfirmPage", seen["tap Voice commands, one month"]);
            // the offer is billed through the Store, which refuses the payment; the feature stays locked
            Assert.Contains("store: purchase request for SCOUT_VOICE_1M", seen["tap AcceptBtn"]);
            Assert.Contains("message: The payment failed (WP0x001).", seen["tap AcceptBtn"]);
            Assert.Contains("== page: Alrovia.UI.Purchase.UpsellPage", seen[upgrade + " #2"]);
        }

        [Fact]
        public void AccountShowsNoSubscriptions()
        {
            var seen = Run(SignUp + "tap account");
            Assert.Contains("== page: Alrovia.UI.Settings.ScoutAccountDetailPage", seen["tap account"]);
            Assert.Contains("TextBlock SubscriptionDescriptionTxb: You have no subscriptions.", seen["tap account"]);
            Assert.DoesNotContain("message:", seen["tap account"]);
        }

        /// <summary>
        /// "menu 0" picks the first item of the page's menu.
        /// </summary>
        [Fact]
        public void AboutShowsTheAppAndItsMapData()
        {
            var seen = Run(SignUp + "menu 0");
            Assert.Contains("== page: Alrovia.UI.About.AboutPage", seen["menu 0"]);
            Assert.Contains("TextBlock: Scout", seen["menu 0"]);
            Assert.Contains("TextBlock: Map data © the Alrovia stand-in's own small data set Alrovia stand-in data\n", seen["menu 0"]);
        }

        [Fact]
        public void HelpShowsTheSupportInformation()
        {
            var seen = Run(SignUp + "tap settings\ntap Help");
            Assert.Contains("== page: Alrovia.UI.About.SupportInfoPage", seen["tap Help"]);
            // the support information the service holds, its links shown
            Assert.Contains("TextBlock: E-mail:\n  HyperlinkButton: support@scout.example", seen["tap Help"]);
        }

        /// <summary>
        /// The feedback form's check box is ticked and the form is sent from the application bar.
        /// The back end must keep exactly one feedback entry.
        /// </summary>
        [Fact]
        public void FeedbackIsSent()
        {
            using (var phone = new Phone())
            {
                var seen = phone.Run(SignUp + "tap feedback\ntap Search\nappbar 0");
                Assert.Contains("CheckBox: Search [on]", seen["tap Search"]);
                Assert.Contains("message: Thank you for your feedback.", seen["appbar 0"]);
                Assert.Single(phone.Server.Store.Feedback);
            }
        }

        /// <summary>
        /// "menu 1" on the result list and "menu 0" on the place page each open a feedback form
        /// about what they show.
        /// </summary>
        [Fact]
        public void PlaceFeedbackAsksAboutTheSearchAndThePlace()
        {
            var seen = Run(SignUp + "tap Coffee\nmenu 1\nback\ntap Castro Coffee House\nmenu 0");
            Assert.Contains("TextBlock: What was wrong with the results for Coffee?", seen["menu 1"]);
            Assert.Contains("TextBlock: What is wrong with Castro Coffee House?", seen["menu 0"]);
        }

        /// <summary>
        /// The pattern after "back" accepts a percentage or "downloaded", because the download may
        /// or may not have finished during the wait. The second Run on the same Phone is a restart.
        /// </summary>
        [Fact]
        public void MapRegionDownloads()
        {
            using (var phone = new Phone())
            {
                var seen = phone.Run(SignUp + "tap download maps\ntap \"Western US\"\nappbar 0\nwait\nback");
                Assert.Contains("TextBlock: Western US\n  TextBlock: available\n  TextBlock: Central US\n  TextBlock: available\n  TextBlock: Eastern US", seen["tap download maps"]);
                Assert.Contains("TextBlock RegionSize: Download size: 1224M", seen["tap \"Western US\""]);
                Assert.Contains("TextBlock DownloadingStatusTextBlock: Downloading", seen["appbar 0"]);
                Assert.Matches(@"TextBlock: Western US\n  TextBlock: (downloading \d+%|downloaded)\n", seen["back"]);
                // the map stays on the phone: the next start finds it downloaded
                Assert.Contains("TextBlock: Western US\n  TextBlock: downloaded\n", phone.Run("tap download maps")["tap download maps"]);
                // its success log (902) has reached the back end
                Assert.Contains(phone.Server.Store.MisReports.SelectMany(r => r.misReport), log => log.data[log.key.IndexOf(10001)] == "902");
            }
        }

        /// <summary>
        /// Reached through settings, not from the home page.
        /// </summary>
        [Fact]
        public void CommuteReportsNeedThePurchase()
        {
            // the licence check in force: the account's features need a purchase (the data set's), so the upsell shows
            var seen = Run(SignUp + "tap settings\ntap Alerts & warnings\ntap Commute reports");
            Assert.Contains("== page: Alrovia.UI.Purchase.UpsellPage", seen["tap Commute reports"]);
        }

        /// <summary>
        /// The command is the full text of the home page item.
        /// </summary>
        [Fact]
        public void VoiceCommandsNeedThePurchase()
        {
            var seen = Run(SignUp + "tap Turn on voice commands: say where you want to go.");
            Assert.Contains("== page: Alrovia.UI.Purchase.UpsellPage", seen["tap Turn on voice commands: say where you want to go."]);
        }

        /// <summary>
        /// Results are numbered from 1 in order of distance from the fixed position. The nearest
        /// place is 938 m away and comes first, already selected.
        /// </summary>
        [Fact]
        public void CategorySearchListsPlacesByDistanceAndShowsTheirDetail()
        {
            var seen = Run(SignUp + "tap Coffee\ntap Castro Coffee House");
            Assert.Contains("== page: Alrovia.UI.Search.POIListPage", seen["tap Coffee"]);
            Assert.Contains("ListBox POIResultList [0] (selected): 1 | Castro Coffee House | 241 CASTRO ST, MOUNTAIN VIEW, CA 94041 | 938m", seen["tap Coffee"]);
            Assert.Contains("ListBox POIResultList [1]: 2 | Murphy Street Coffee", seen["tap Coffee"]);
            Assert.Contains("== page: Alrovia.UI.Search.POIDetailsMainPage", seen["tap Castro Coffee House"]);
            Assert.Contains("TextBlock PhoneNumber: (650) 555-0141", seen["tap Castro Coffee House"]);
        }

        /// <summary>
        /// "tap OkBtn #2" adds the second number, "appbar 0" is the first send and "appbar 0 #2"
        /// the second. The back end must keep a share to the number it accepted.
        /// </summary>
        [Fact]
        public void AddressIsSharedToAPhoneNumber()
        {
            using (var phone = new Phone())
            {
                // a number the back end refuses is unticked; the share then goes to the others
                var seen = phone.Run(SignUp + "tap Coffee\ntap Castro Coffee House\nappbar 2\ntap Enter phone number\ntype PhoneNo 12345\ntap OkBtn\n"
                    + "tap Enter phone number\ntype PhoneNo 4155551234\ntap OkBtn\nappbar 0\ntap ok\ntap 12345\nappbar 0");
                Assert.Contains("TextBlock PageTitle: share address", seen["appbar 2"]);
                Assert.Contains("ListBox ContactList [0]: (415) 555-1234 [on]", seen["tap OkBtn #2"]);
                Assert.Contains("message: Error: Not a phone number: 12345", seen["appbar 0"]);
                Assert.Contains("ListBox ContactList [1] (selected): 12345 [off]", seen["tap 12345"]);
                Assert.Contains("message: The address has been shared.", seen["appbar 0 #2"]);
                Assert.Contains(phone.Server.Store.Shares, share => share.To == "4155551234");
            }
        }

        /// <summary>
        /// The "look" tap only makes the shell report the screen again after the wait.
        /// </summary>
        [Fact]
        public void HomeAddressIsSetUpAndItsTimeShown()
        {
            using (var phone = new Phone())
            {
                // the time to home comes once the phone's position is read: "wait", then a look (a tap on a label)
                const string look = "tap © the Alrovia stand-in's own small data set";
                var seen = phone.Run(SignUp + "tap set up home\ntype Address 500 Castro St\nappbar 0\nwait\n" + look);
                Assert.Contains("TextBlock: home address", seen["tap set up home"]);
                Assert.Contains("== page: Alrovia.UI.Home.ScoutHomePage", seen["appbar 0"]);
                Assert.Contains("TextBlock: time to home", seen[look]);
                Assert.Contains(phone.Server.Store.Users, user => user.Home != null);
            }
        }

        /// <summary>
        /// After the address is entered, the name box is filled in with that address until it is
        /// renamed.
        /// </summary>
        [Fact]
        public void AddressIsAddedToFavouritesAndShown()
        {
            var seen = Run(SignUp + "tap my faves\nappbar 1\ntap address\ntype Address 500 Castro St\nappbar 0\ntype NameTxb Office\ntap SaveBtn\ntap Office");
            Assert.Contains("TextBox NameTxb: 500 Castro St", seen["appbar 0"]);
            Assert.Contains("ListBox lbxFavorites [0]: Office | 500 Castro St, Mountain View, CA 94041", seen["tap SaveBtn"]);
            Assert.Contains("== page: Alrovia.UI.Addressing.AddressDetailedPage", seen["tap Office"]);
            Assert.Contains("TextBlock: Mountain View, CA 94041", seen["tap Office"]);
            Assert.Contains("TextBlock DeleteTxb: remove from favorites", seen["tap Office"]);
        }

        /// <summary>
        /// The two backs go from the place page to home, where "tap my faves" lists the saved
        /// place.
        /// </summary>
        [Fact]
        public void PlaceIsSavedAsFavourite()
        {
            var seen = Run(SignUp + "tap Coffee\ntap Castro Coffee House\ntap save as favorite\nback\nback\ntap my faves");
            Assert.Contains("TextBlock: remove from favorites", seen["tap save as favorite"]);
            Assert.Contains("ListBox lbxFavorites [0]: Castro Coffee House | 241 Castro St, Mountain View, CA 94041", seen["tap my faves"]);
        }

        /// <summary>
        /// The number of "0.9km" lines is one per route offered for the same distance, so any count
        /// from 1 to 3 is accepted.
        /// </summary>
        [Fact]
        public void RouteToAPlaceIsPlannedAndGuided()
        {
            // the route and the guidance wait for the phone's position (a reading a second): "wait", then a look (a tap on a label)
            var seen = Run(SignUp + "tap Coffee\ntap Castro Coffee House\nappbar 0\nwait\ntap tblMapProvider\ntap drive\nwait\ntap RemainDistTxb");
            Assert.Contains("== page: Alrovia.UI.Navigation.RoutePlanningPage", seen["appbar 0"]);
            Assert.Contains("TextBlock: 241 Castro St, Mountain View, CA 94041", seen["appbar 0"]);
            int routes = Regex.Matches(seen["tap tblMapProvider"], "^  TextBlock: 0.9km$", RegexOptions.Multiline).Count;
            Assert.InRange(routes, 1, 3);
            Assert.Contains("== page: Alrovia.UI.Navigation.DynamicNavigationPage", seen["tap drive"]);
            Assert.Contains("TextBlock: Head to destination", seen["tap RemainDistTxb"]);
            Assert.Contains("TextBlock RemainDistTxb: ", seen["tap RemainDistTxb"]);
            // the distance to the next turn in the user's units: metric by default
            Assert.Matches("TextBlock DistUnitTxb: k?m\n", seen["tap RemainDistTxb"]);
        }

        /// <summary>
        /// "appbar 0 #2" is the second press of the bar's first button, now on the guidance page,
        /// where it starts voice input.
        /// </summary>
        [Fact]
        public void VoiceCommandWhileGuidedSearchesTheWords()
        {
            var seen = Run(SignUp + "tap Coffee\ntap Castro Coffee House\nappbar 0\nwait\ntap drive\nappbar 0\nsay find coffee\nwait\ntap PageIndicator");
            Assert.Contains("TextBlock SayCommandTxb: Say a command", seen["appbar 0 #2"]);
            Assert.Contains("== page: Alrovia.UI.Search.POIListPage", seen["tap PageIndicator"]);
            Assert.Contains("PhoneTextBox SearchBox: coffee", seen["tap PageIndicator"]);
            Assert.Contains("ListBox POIResultList [0] (selected): 1 | Castro Coffee House", seen["tap PageIndicator"]);
        }

        /// <summary>
        /// "gps" moves the phone to a new position during guidance, and the wait lets the app read
        /// it before the search.
        /// </summary>
        [Fact]
        public void GuidedSearchListsThePlacesAlongTheRouteAhead()
        {
            // guided from Mountain View to Palo Alto, the vehicle past Bayline Gas (on the route, now behind it)
            var seen = Run(SignUp + "type SearchBox slice\nenter SearchBox\nappbar 0\nwait\ntap drive\nwait\ngps 37.4045,-122.1066\nwait\nappbar 2\ntap \"Gas Stations\"");
            Assert.Contains("ListBox POIResultList [0] (selected): 1 | California Ave Gas", seen["tap \"Gas Stations\""]);
            Assert.DoesNotContain("Bayline Gas", seen["tap \"Gas Stations\""]);
        }

        /// <summary>
        /// The pattern matches only the file name at the end of the played path, whatever the store
        /// path before it.
        /// </summary>
        [Fact]
        public void GuidanceStartsWithItsPrompt()
        {
            // the engine asks the app to play its start prompt, a static clip the app put in its store at the first start
            var seen = Run(SignUp + "tap Coffee\ntap Castro Coffee House\nappbar 0\nwait\ntap drive\nwait");
            Assert.Matches(@"audio: playing file://.*/application/en_US/audios/1/static/0\.mp3\n", seen["tap drive"]);
        }

        /// <summary>
        /// The first Run only signs up. The second start's search uses the fixed position, with
        /// distances shown in metres and kilometres.
        /// </summary>
        [Fact]
        public void ReturningUserSearchesFromThePhonesPosition()
        {
            using (var phone = new Phone())
            {
                phone.Run(SignUp);
                // the second start on the same phone: the user is signed in, and the position service starts with the app
                var seen = phone.Run("tap Coffee");
                Assert.Contains("ListBox POIResultList [0] (selected): 1 | Castro Coffee House | 241 CASTRO ST, MOUNTAIN VIEW, CA 94041 | 938m", seen["tap Coffee"]);
                Assert.Contains("ListBox POIResultList [1]: 2 | Murphy Street Coffee | 150 S MURPHY AVE, SUNNYVALE, CA 94086 | 4.87km", seen["tap Coffee"]);
                Assert.Contains("ListBox POIResultList [2]: 3 | University Cafe | 271 UNIVERSITY AVE, PALO ALTO, CA 94301 | 9.63km", seen["tap Coffee"]);
            }
        }

        /// <summary>
        /// The search is made in the first run, and the second start only opens the empty search
        /// box.
        /// </summary>
        [Fact]
        public void SearchHistoryLastsToTheNextStart()
        {
            using (var phone = new Phone())
            {
                phone.Run(SignUp + "tap SearchBox\ntype SearchBox pizza\nenter SearchBox");
                // the next start's empty one-box lists the search made before
                Assert.Contains("ListBox SuggestionList [0]: pizza", phone.Run("tap SearchBox")["tap SearchBox"]);
            }
        }

        /// <summary>
        /// "wait 3" is sent to the shell. The page argument hands over the encoded link in the same
        /// way the phone would pass it to the app.
        /// </summary>
        [Fact]
        public void LinkFromOutsidePlansTheRouteToItsDestination()
        {
            using (var phone = new Phone())
            {
                phone.Run(SignUp);
                // a web page's scout:navTo link, as the phone hands it to the app; the route waits for the phone's position
                var seen = phone.Run("wait 3", page: "/Protocol?encodedLaunchUri=scout:navTo%3Fdest%3D37.4436%2C-122.1606%26addr%3D250%20Hamilton%20Ave%2C%20Palo%20Alto");
                Assert.Contains("== page: Alrovia.UI.Navigation.RoutePlanningPage", seen["wait 3"]);
                Assert.Contains("TextBlock: 250 Hamilton Ave, Palo Alto\n", seen["wait 3"]);
                Assert.Contains("TextBlock: 9.3km", seen["wait 3"]);
            }
        }

        /// <summary>
        /// The walk-to link is started twice. The second time LANG names a locale whose decimal
        /// separator is a comma, and the time shown must be the same.
        /// </summary>
        [Fact]
        public void WalkToLaunchPlansAWalkingRoute()
        {
            using (var phone = new Phone())
            {
                phone.Run(SignUp);
                // Maps' "walk to": the engine's one pedestrian route, its time at walking speed
                const string walkTo = "/Protocol?encodedLaunchUri=ms-walk-to%3A%3Fdestination.latitude%3D37.4436%26destination.longitude%3D-122.1606%26destination.name%3D250%20Hamilton%20Ave";
                var seen = phone.Run("wait 3", page: walkTo)["wait 3"];
                Assert.Single(Regex.Matches(seen, "^  TextBlock: 9.3km$", RegexOptions.Multiline));
                Assert.Contains("TextBlock: 01:51\n", seen);
                // Maps writes the coordinates with a dot whatever the phone's language
                phone.Language = "de_DE.UTF-8";
                Assert.Contains("TextBlock: 01:51\n", phone.Run("wait 3", page: walkTo)["wait 3"]);
            }
        }

        /// <summary>
        /// "restart" is taken between the two runs, so a type-850 log timed before it was written
        /// during the first run and only delivered in the second.
        /// </summary>
        [Fact]
        public void UsageLogsReachTheBackEndAndThoseLeftAtQuitGoAtTheNextStart()
        {
            using (var phone = new Phone())
            {
                // each log the back end keeps: its type (attribute 10001) and when the app wrote it (10003, ms since 1970)
                Func<List<(string Type, long Time)>> kept = () => phone.Server.Store.MisReports
                    .SelectMany(r => r.misReport.Select(m => (m.key, m.data)).Concat(r.adsReport.Select(a => (a.key, a.data))))
                    .Select(l => (l.data[l.key.IndexOf(10001)], long.Parse(l.data[l.key.IndexOf(10003)]))).ToList();
                // the first run ends on the dashboard: its house-ad log waits for the next report when the app quits
                phone.Run(SignUp);
                Assert.DoesNotContain(kept(), l => l.Type == "850");
                long restart = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                phone.Run("tap Coffee\ntap Castro Coffee House\nappbar 0\nwait\ntap tblMapProvider\ntap drive\nwait");
                var logs = kept();
                Assert.Contains(logs, l => l.Type == "850" && l.Time < restart);
                // the search (751) and its list (700), the place's details (701), the drive there (703) and its route (730)
                foreach (var type in new[] { "751", "700", "701", "703", "730" }) Assert.Contains(logs, l => l.Type == type);
            }
        }

        /// <summary>
        /// The data set's 68°F shown in the default metric units: (68 − 32) × 5 / 9 = 20, hence
        /// "20°".
        /// </summary>
        [Fact]
        public void DashboardShowsTheStreetCityAndWeatherOfThePosition()
        {
            // the phone's position reverse-geocoded, and the weather of its city (68°F in the data set) in the user's units
            var seen = Run(SignUp + "wait 3");
            Assert.Contains("TextBlock: Mountain View\n  TextBlock: 455 W El Camino Real\n  TextBlock: 20°\n", seen["wait 3"]);
        }

        /// <summary>
        /// The last "wait" gives the rename time to reach the back end before the shell quits.
        /// </summary>
        [Fact]
        public void FavouriteRenamedOnItsPageIsKept()
        {
            using (var phone = new Phone())
            {
                phone.Run(SignUp + "tap my faves\nappbar 1\ntap address\ntype Address 500 Castro St\nappbar 0\ntype NameTxb Office\ntap SaveBtn\n"
                    + "tap Office\ntap edit\ntype NameTxb Studio\ntap SaveBtn\nback\nwait");
                // Scout starts again on the same phone: the list is read from the phone's store and synced with the back end
                var seen = phone.Run("tap my faves");
                Assert.Contains("ListBox lbxFavorites [0]: Studio | 500 Castro St, Mountain View, CA 94041", seen["tap my faves"]);
                Assert.Contains(phone.Server.Store.Users, user => user.Favorites.Any(favorite => favorite.label == "Studio"));
            }
        }

        // guided from Mountain View to Sunnyvale: the line passes the data set's incident on Central Expy
        private const string GuidedToSunnyvale = SignUp + "tap Coffee\ntap Murphy Street Coffee\nappbar 0\nwait\ntap drive\nwait\n";

        /// <summary>
        /// Each gps line moves the phone and each wait lets guidance react. The audio checks look
        /// at the clips played after each move.
        /// </summary>
        [Fact]
        public void LeavingTheRouteReroutesAndGoingOnArrives()
        {
            // the phone is moved near the first turn, 1 km off the line, near the destination, then to it
            var seen = Run(GuidedToSunnyvale + "tap RemainDistTxb\ngps 37.38299,-122.06511\nwait\ngps 37.3906,-122.057\nwait\ntap ArrivalTxb\n"
                + "gps 37.37792,-122.03164\nwait\ngps 37.3772,-122.0302\nwait\ntap DistUnitTxb");
            // the turn ahead is announced before the re-route and on the new route, then the arrival
            Assert.Contains("/static/154.mp3", seen["gps 37.38299,-122.06511"]);
            Assert.Contains("/static/154.mp3", seen["gps 37.37792,-122.03164"]);
            Assert.Contains("/static/126.mp3", seen["gps 37.3772,-122.0302"]);
            Assert.Contains("TextBlock RemainDistTxb: 1.9", seen["tap RemainDistTxb"]);
            Assert.Contains("TextBlockEx: Arrive", seen["tap ArrivalTxb"]);
            Assert.Contains("TextBlock RemainDistTxb: 2.8", seen["tap ArrivalTxb"]);
            Assert.Contains("TextBlock: Murphy Street Coffee", seen["tap DistUnitTxb"]);
            Assert.Contains("menu 1: feedback", seen["tap DistUnitTxb"]);
        }

        /// <summary>
        /// "select TrafficSummaryLbx 1" picks the second traffic row, the slow one, before it is
        /// opened. "appbar 1 #2" shows the summary of the new route.
        /// </summary>
        [Fact]
        public void IncidentOnTheRouteIsAvoidedByTheNewRoute()
        {
            // the stretch near the incident is a slow segment
            var seen = Run(GuidedToSunnyvale + "appbar 1\nselect TrafficSummaryLbx 1\ntap TrafficSummaryLbx\ntap AvoidButton\ntap NewRouteBtn\nwait\nappbar 1");
            Assert.Contains("ListBox TrafficSummaryLbx [1]: 12 | km/h | Head to destination | 0.8km", seen["appbar 1"]);
            Assert.Contains("TextBlock: avg 12 km/h", seen["tap TrafficSummaryLbx"]);
            Assert.Contains("ListBox lbxIncidents [0]: Slow traffic on Central Expy at Moffett Blvd", seen["tap TrafficSummaryLbx"]);
            Assert.Contains("== page: Alrovia.UI.Navigation.RouteSelectionPage", seen["tap AvoidButton"]);
            Assert.Contains("TextBlock: Adds 396m", seen["tap AvoidButton"]);
            Assert.Contains("ListBox RouteSummaryLbx [0]: Head to destination | 5.3km", seen["appbar 1 #2"]);
            Assert.DoesNotContain("12 | km/h", seen["appbar 1 #2"]);
        }

        /// <summary>
        /// "menu 0" and GetRouteBtn open the directions list without starting guidance. The avoid
        /// step then runs from there.
        /// </summary>
        [Fact]
        public void IncidentOnAPlannedRouteIsAvoidedByTheNewRoutesDirections()
        {
            // the directions to Sunnyvale, not guided: avoid goes round the slow segment of the route planned
            var seen = Run(SignUp + "tap Coffee\ntap Murphy Street Coffee\nappbar 0\nwait\nmenu 0\ntap GetRouteBtn\nappbar 1\n"
                + "select TrafficSummaryLbx 1\ntap TrafficSummaryLbx\ntap AvoidButton\ntap NewRouteBtn\nappbar 1");
            Assert.Contains("== page: Alrovia.UI.Navigation.RouteSelectionPage", seen["tap AvoidButton"]);
            Assert.Contains("TextBlock: Adds 396m", seen["tap AvoidButton"]);
            // the new route's directions: round the slow 0.8 km segment
            Assert.Contains("ListBox SegmentInfoList [1]: Go 2.5km Continue on | Head to destination\n  ListBox SegmentInfoList [2]: Go 2.8km Arrive at", seen["tap NewRouteBtn"]);
            // and its traffic, without the segment avoided
            Assert.Contains("ListBox TrafficSummaryLbx [0]: 50 | km/h | Head to destination | 2.5km", seen["appbar 1 #2"]);
            Assert.DoesNotContain("12 | km/h", seen["appbar 1 #2"]);
        }

        /// <summary>
        /// The second search's key, "enter SearchBox #2", must show the new words, not the first
        /// search's.
        /// </summary>
        [Fact]
        public void TypedWordsAreSearchedAndASecondSearchSendsItsOwnWords()
        {
            var seen = Run(SignUp + "type SearchBox coffee\nenter SearchBox\nback\ntype SearchBox pizza\nenter SearchBox");
            Assert.Contains("== page: Alrovia.UI.Search.POIListPage", seen["enter SearchBox"]);
            Assert.Contains("ListBox POIResultList [0] (selected): 1 | Castro Coffee House", seen["enter SearchBox"]);
            Assert.Contains("PhoneTextBox SearchBox: pizza", seen["enter SearchBox #2"]);
            Assert.Contains("ListBox POIResultList [0] (selected): 1 | Blue Door Pizza", seen["enter SearchBox #2"]);
        }

        /// <summary>
        /// "hold" is a long press on the map surface.
        /// </summary>
        [Fact]
        public void LongPressOnTheMapOpensTheAddressThere()
        {
            var seen = Run(SignUp + "hold Surface");
            Assert.Contains("== page: Alrovia.UI.Addressing.AddressDetailedPage", seen["hold Surface"]);
            Assert.Contains("TextBlock: 455 W El Camino Real,", seen["hold Surface"]);
        }

        /// <summary>
        /// The contacts file gets two lines: one with no address and one with an address. Only that
        /// second one may be offered.
        /// </summary>
        [Fact]
        public void ContactsAddressIsChosenFromThePhonesContactsAndPlanned()
        {
            using (var phone = new Phone())
            {
                File.WriteAllText(Path.Combine(phone.StoreFolder, "Contacts.txt"), "Bob Diaz|(408) 555-0199\nCara Wu||241 Castro St|Mountain View, CA 94041\n");
                var seen = phone.Run(SignUp + "tap contacts\nback\ntap contacts\ntap Cara Wu");
                // only the contacts with an address are listed; back leaves the chooser unanswered
                Assert.Contains("ListBox Contacts [0]: Cara Wu", seen["tap contacts"]);
                Assert.DoesNotContain("Bob Diaz", seen["tap contacts"]);
                Assert.Contains("== page: Alrovia.UI.Home.ScoutHomePage", seen["back"]);
                Assert.Contains("== page: Alrovia.UI.Navigation.RoutePlanningPage", seen["tap Cara Wu"]);
                Assert.Contains("TextBlock: 241 Castro St, Mountain View, CA 94041", seen["tap Cara Wu"]);
            }
        }

        /// <summary>
        /// The fill function swaps the "CODE" placeholder for the code the back end holds for the
        /// number, read at the moment that line is sent. The "wait" before it lets the request
        /// reach the back end first.
        /// </summary>
        [Fact]
        public void ExistingUserSignsInByPhoneNumberWithTheCodeSent()
        {
            using (var phone = new Phone())
            {
                // the code the back end "sent by SMS" to the number, when the line typing it is sent
                Func<string, string> fill = line => line == "type txbBoxPin CODE"
                    ? "type txbBoxPin " + phone.Server.Store.Read(() => phone.Server.Store.Codes.First(c => c.key == "4155550123").value) : line;
                var seen = phone.Run("tap allow\ntap Existing user\ntype txbBoxPtn 555123\ntap PtnBtn\ntap ok\ntype txbBoxPtn 4155550123\ntap PtnBtn\n"
                    + "type txbBoxPin 000000\nappbar 0\ntap ok\ntype txbBoxPtn 4155550123\ntap PtnBtn\nwait\ntype txbBoxPin CODE\nappbar 0\ntap no", fill);
                // "tap PtnBtn" is the number that is too short, "#2" the first valid one, and "tap
                // ok #2" dismisses the wrong-PIN message.
                Assert.Contains("message: Enter a phone number of at least 10 digits.", seen["tap PtnBtn"]);
                Assert.Contains("== page: Alrovia.UI.Login.InputVerificationCodePage", seen["tap PtnBtn #2"]);
                Assert.Contains("message: The PIN does not match. Please try again.", seen["appbar 0"]);
                Assert.Contains("TextBlock tbErrorMessage: The PIN does not match. Please try again.", seen["tap ok #2"]);
                Assert.Contains("== page: Alrovia.UI.Home.ScoutHomePage", seen["tap no"]);
                Assert.Contains(phone.Server.Store.Accounts, account => account.Ptn == "4155550123");
                // The start after this one opens straight at home, so the sign-in was kept.
                Assert.Contains("== page: Alrovia.UI.Home.ScoutHomePage", phone.Run("wait")[""]);
            }
        }

        /// <summary>
        /// Uses the same PIN fill as the sign-in test before the account is changed.
        /// </summary>
        [Fact]
        public void ChangeAccountLeavesTheOldAccountAndASignUpMakesANewOne()
        {
            using (var phone = new Phone())
            {
                Func<string, string> fill = line => line == "type txbBoxPin CODE"
                    ? "type txbBoxPin " + phone.Server.Store.Read(() => phone.Server.Store.Codes.First(c => c.key == "4155550123").value) : line;
                phone.Run("tap allow\ntap Existing user\ntype txbBoxPtn 4155550123\ntap PtnBtn\nwait\ntype txbBoxPin CODE\nappbar 0\ntap no\n"
                    + "tap settings\ntap Change account\ntap ok", fill);
                // the next start is a new user's: the sign-up makes a new account, the number's account stays its own
                var seen = phone.Run(SignUp.Replace("tap no\n", ""));
                Assert.Contains("== page: Alrovia.UI.Application.ScoutLandingPage", seen[""]);
                Assert.Null(phone.Server.Store.Accounts.Single(account => account.Ptn == "4155550123").Email);
                Assert.Contains(phone.Server.Store.Accounts, account => account.Email == "bo@example.com");
            }
        }

        /// <summary>
        /// "tap ok" dismisses the taken-address message. At the next start the landing page shows
        /// again, because no account was kept.
        /// </summary>
        [Fact]
        public void SignUpWithATakenEmailReturnsToTheCreatePage()
        {
            using (var phone = new Phone())
            {
                phone.Server.Store.Change(() => { phone.Server.Store.Accounts.Add(new Account { UserId = "u1", Email = "bo@example.com", Password = "other11" }); return 0; });
                var seen = phone.Run(SignUp.Replace("tap no", "tap ok"));
                Assert.Contains("message: There is already an account for bo@example.com", seen["tap DoneBtn"]);
                Assert.Contains("== page: Alrovia.UI.Login.CreateAccountPage", seen["tap ok"]);
                Assert.Contains("== page: Alrovia.UI.Application.ScoutLandingPage", phone.Run("wait")[""]);
            }
        }

        /// <summary>
        /// The newer version is set in the back end's data before either start. The offer shows at
        /// the second start, keyed "".
        /// </summary>
        [Fact]
        public void NewerVersionIsOfferedAtTheNextStartAndCanBeSkipped()
        {
            using (var phone = new Phone())
            {
                phone.Server.Data.Resources.Upgrade.Latest = "1.1.0";
                phone.Server.Data.Resources.Upgrade.Build = "12";
                phone.Run(SignUp);
                var seen = phone.Run("tap SkipBtn");
                Assert.Contains("== page: Alrovia.UI.Application.UpgradePage", seen[""]);
                Assert.Contains("Button SkipBtn: skip", seen[""]);
                Assert.Contains("== page: Alrovia.UI.Home.ScoutHomePage", seen["tap SkipBtn"]);
            }
        }

        /// <summary>
        /// The second start only opens the pages and checks what they show. The last check requires
        /// the back end's stored user to hold the expected property.
        /// </summary>
        [Fact]
        public void SettingsLastAcrossARestart()
        {
            using (var phone = new Phone())
            {
                // notifications turned on at the sign-up; speed limits are the first switch of the alerts
                phone.Run(SignUp.Replace("tap no\n", "tap yes\n") + "tap settings\ntap Maps & navigation\ntap Distance units\ntap Miles\nback\n"
                    + "tap Route settings\ntap Shortest\ntap Tolls\nback\ntap Map color\ntap Night\nback\nback\ntap Alerts & warnings\ntap Off\nback\nback");
                var seen = phone.Run("tap settings\ntap Maps & navigation\ntap Route settings\nback\ntap Map color\nback\nback\ntap Alerts & warnings");
                Assert.Contains("TextBlock: Miles", seen["tap Maps & navigation"]);
                Assert.Contains("ListPickerItem: Shortest (selected)", seen["tap Route settings"]);
                Assert.Contains("CheckBox: Tolls [on]", seen["tap Route settings"]);
                Assert.Contains("RadioButton: Night [on]", seen["tap Map color"]);
                Assert.Contains("ToggleSwitch 104: On [on]", seen["tap Alerts & warnings"]);
                Assert.Contains("ToggleSwitch 133: On [on]", seen["tap Alerts & warnings"]);
                // synced up: another phone of the account gets them
                Assert.Contains(phone.Server.Store.Users, user => user.Properties.Any(p => p.key == "1" && p.value == "1"));
            }
        }

        /// <summary>
        /// The toast must appear exactly once.
        /// </summary>
        [Fact]
        public void CommuteToastShowsOnceAfterSettingsWasLeft()
        {
            // a page left by back stops listening for pushes
            const string toast = "toast Traffic|Slow traffic on 101|/MainPage.xaml?type=CommuteAlert&id=1";
            var seen = Run(SignUp.Replace("tap no", "tap yes") + "tap settings\nback\n" + toast);
            Assert.Single(Regex.Matches(seen[toast], "^toast: Traffic: Slow traffic on 101$", RegexOptions.Multiline));
        }

        /// <summary>
        /// Switches to Spanish and back. The Spanish texts also become the commands that are
        /// tapped, such as "tap configuración" and "tap aceptar".
        /// </summary>
        [Fact]
        public void LanguageChosenInSettingsChangesTheTexts()
        {
            var seen = Run(SignUp + "tap settings\ntap General\ntap Language\ntap Español\nback\ntap ok\ntap configuración\ntap General\ntap Idioma\ntap English\nback\ntap aceptar");
            Assert.Contains("message: Your settings have been saved.", seen["back"]);
            Assert.Contains("ListBox [1]: configuración", seen["tap ok"]);
            Assert.Contains("TextBlock: Mapas y navegación", seen["tap configuración"]);
            Assert.Contains("message: Se guardó su configuración.", seen["back #2"]);
            Assert.Contains("ListBox [1]: settings", seen["tap aceptar"]);
        }

        /// <summary>
        /// "wait 61" goes to the shell as a command, not to Run's own wait, so it covers the 60 s
        /// interval.
        /// </summary>
        [Fact]
        public void BillboardAdShowsWhileGuidedAndItsArrowOpensIt()
        {
            // the back end's ads come every BILLBOARD_AD_POLLING_INTERVAL (60 s) and show for 8 s
            var seen = Run(GuidedToSunnyvale + "wait 61\ntap VBBArrow\ntap VBBInfoBtn");
            Assert.Contains("TextBlock: Castro Coffee House", seen["wait 61"]);
            Assert.Contains("TextBlock: Espresso bar with free WiFi and a patio on Castro Street.", seen["wait 61"]);
            Assert.Contains("== page: Alrovia.UI.Search.POIDetailsMainPage", seen["tap VBBInfoBtn"]);
            Assert.Contains("TextBlock PhoneNumber: (650) 555-0141", seen["tap VBBInfoBtn"]);
        }

        /// <summary>
        /// The page that the shell reports as pinned becomes the --page of the next start, the way
        /// the tile would open it.
        /// </summary>
        [Fact]
        public void PlacePinnedToStartOpensFromItsTile()
        {
            using (var phone = new Phone())
            {
                var pinned = phone.Run(SignUp + "tap Coffee\ntap Castro Coffee House\nappbar 3")["appbar 3"];
                // the tile opens Scout at the page its line names
                var seen = phone.Run("wait", page: Regex.Match(pinned, "tile: pinned (\\S+)").Groups[1].Value)[""];
                Assert.Contains("== page: Alrovia.UI.Search.POIDetailsMainPage", seen);
                Assert.Contains("TextBlock PhoneNumber: (650) 555-0141", seen);
                Assert.Contains("appbar 3: pin to start (disabled)", seen);
            }
        }

        /// <summary>
        /// The place is tapped twice: once in the list and once on its own page. "tap Coffee #2" is
        /// the search from that place, so the place is first at 0m.
        /// </summary>
        [Fact]
        public void SearchNearbyAPlaceListsPlacesByDistanceFromIt()
        {
            var seen = Run(SignUp + "tap Coffee\ntap Murphy Street Coffee\ntap Murphy Street Coffee\ntap NearbyTxb\ntap Coffee");
            Assert.Contains("TextBlock SearchCategory: search nearby", seen["tap NearbyTxb"]);
            Assert.Contains("[0] (selected): 1 | Murphy Street Coffee | 150 S MURPHY AVE, SUNNYVALE, CA 94086 | 0m", seen["tap Coffee #2"]);
            Assert.Contains("[1]: 2 | Castro Coffee House | 241 CASTRO ST, MOUNTAIN VIEW, CA 94041 | 4.68km", seen["tap Coffee #2"]);
        }

        /// <summary>
        /// The second Phone has no back end of its own. It takes the first Phone's settings file,
        /// so both use the same back end and port.
        /// </summary>
        [Fact]
        public void PlaceDrivenToAndAddressSharedToTheAccountsNumberAreInRecents()
        {
            using (var phone = new Phone())
            using (var other = new Phone(backEndUp: false))
            {
                phone.Server.Store.Change(() => { phone.Server.Store.Accounts.Add(new Account { UserId = "u1", Email = "ada@example.com", Password = "secret1", Ptn = "4155550123" }); return 0; });
                // another account's phone, on the same back end, shares a place to the account's number
                File.Copy(Path.Combine(phone.StoreFolder, "AppSettings.xml"), Path.Combine(other.StoreFolder, "AppSettings.xml"), true);
                other.Run(SignUp + "tap Coffee\ntap Castro Coffee House\nappbar 2\ntap Enter phone number\ntype PhoneNo 4155550123\ntap OkBtn\nappbar 0");
                var seen = phone.Run("tap allow\ntap Existing user\ntype txbBoxEmailAccount ada@example.com\ntype PasswordBox secret1\ntap DoneBtn\ntap no\n"
                    + "tap Coffee\ntap Murphy Street Coffee\nappbar 0\nwait\ntap drive\nwait\nback\ntap ok\ntap recents\ntap Castro Coffee House");
                Assert.Contains("ListBox lbxRntPlaces [0]: Murphy Street Coffee", seen["tap recents"]);
                Assert.Contains("ListBox lbxRntPlaces [1]: Castro Coffee House | 241 Castro St, Mountain View, CA 94041", seen["tap recents"]);
                Assert.Contains("TextBlock PhoneNumber: (650) 555-0141", seen["tap Castro Coffee House"]);
            }
        }

        /// <summary>
        /// "appbar 0 #2" sends the two-letter code, which is refused. "#3" sends the full code,
        /// which sets the destination.
        /// </summary>
        [Fact]
        public void AirportCodeIsTheDestinationOfTheRoutePlanned()
        {
            var seen = Run(SignUp + "tap Coffee\nappbar 0\nwait\nmenu 0\ntap Destination\ntap airport\ntype txtAirport sf\nappbar 0\ntap ok\n"
                + "type txtAirport SJC\nappbar 0\ntap GetRouteBtn\nwait\ntap tblMapProvider");
            Assert.Contains("message: Please enter at least 3 letters.", seen["appbar 0 #2"]);
            Assert.Contains("ListBox SettingBox [1]: Destination | 1701 Airport Blvd, San Jose, CA 95110", seen["appbar 0 #3"]);
            Assert.Contains("TextBlock: 1701 Airport Blvd, San Jose, CA 95110\n", seen["tap tblMapProvider"]);
            Assert.Contains("TextBlock: 13.9km", seen["tap tblMapProvider"]);
        }

        /// <summary>
        /// The steps are indexed from 0: the start, then the legs, then the arrival at index 3.
        /// </summary>
        [Fact]
        public void DirectionsListTheRoutesStepsAndItsTotal()
        {
            // the route to Sunnyvale has a leg of its own past the data set's incident
            var seen = Run(SignUp + "tap Coffee\ntap Murphy Street Coffee\nappbar 0\nwait\nmenu 0\ntap GetRouteBtn\nappbar 1");
            Assert.Contains("ListBox SegmentInfoList [0] (selected): Start at | Head to destination", seen["tap GetRouteBtn"]);
            Assert.Contains("ListBox SegmentInfoList [1]: Go 1.9km Continue on", seen["tap GetRouteBtn"]);
            Assert.Contains("ListBox SegmentInfoList [3]: Go 2.2km Arrive at | Arrive", seen["tap GetRouteBtn"]);
            Assert.Contains("ListBox RouteSummaryLbx [0]: Head to destination | 4.9km", seen["appbar 1"]);
        }

        /// <summary>
        /// The link is taken from the text message and fetched with a plain HTTP request from the
        /// back end, as the person who received it would open it.
        /// </summary>
        [Fact]
        public void EtaIsSharedBySmsWithTheTripsLink()
        {
            using (var phone = new Phone())
            {
                var sent = phone.Run(SignUp + "tap Coffee\nappbar 0\nwait\ntap share ETA\ntap Enter phone number\ntype PhoneNo 4155551234\ntap OkBtn\nappbar 0")["appbar 0 #2"];
                Assert.Contains("sms to (415) 555-1234: I am on my way to Castro Coffee House, Mountain View, CA, arriving at ", sent);
                Assert.Contains("== page: Alrovia.UI.Navigation.RoutePlanningPage", sent);
                // the link's page, as the one it was sent to opens it
                string page = new HttpClient().GetStringAsync(Regex.Match(sent, "Follow my trip: (\\S+)").Groups[1].Value).Result;
                Assert.Contains("<h1>Castro Coffee House</h1>", page);
                Assert.Contains("NOT_STARTED", page);
            }
        }

        /// <summary>
        /// The toast's page parameter is opened inside the app's component path, with its query
        /// kept.
        /// </summary>
        [Fact]
        public void ToastShowsAndOpensThePageItsParameterNames()
        {
            using (var phone = new Phone())
            {
                const string toast = "toast Commute|Slow traffic on your way home|/MainPage.xaml?id=1";
                var seen = phone.Run(SignUp.Replace("tap no", "tap yes") + "wait\n" + toast + "\ntap Commute");
                Assert.Contains("TextBlock: Slow traffic on your way home", seen[toast]);
                Assert.Contains("== page: Alrovia.UI.Commute.CommuteReportPage (/Alrovia.UI;component/Commute/CommuteReportPage.xaml?id=1)", seen["tap Commute"]);
                Assert.Contains(phone.Server.Store.Users, user => user.Properties.Any(p => p.key == "REGISTRATION_ID"));
            }
        }

        /// <summary>
        /// Five taps on "account" open the secret settings. There the port is edited on the edit
        /// page and saved, and the next start's search then fails.
        /// </summary>
        [Fact]
        public void PortSavedInTheSecretSettingsIsTheNextStartsServer()
        {
            using (var phone = new Phone())
            {
                // The edit page's save sets the access server. "tap saveButton" shows the main
                // page again with the new port.
                var seen = phone.Run(SignUp + "tap settings\ntap account\ntap account\ntap account\ntap account\ntap account\n"
                    + "tap txbAccessServer\ntype txtPort 1\ntap saveButton");
                Assert.Contains("== page: Alrovia.UI.Settings.Secret.SecretSettingsMainPage", seen["tap account #5"]);
                Assert.Contains("TextBlock txbAccessServer: access 127.0.0.1:1\n", seen["tap saveButton"]);
                // nothing listens on port 1
                Assert.Contains("message: Cannot connect to the service.", phone.Run("tap Coffee")["tap Coffee"]);
            }

            // a server picked from the list is the next start's server too
            using (var phone = new Phone())
            {
                // The extra server is added to the settings file before the first start, so it
                // appears in the server list.
                string settings = Path.Combine(phone.StoreFolder, "AppSettings.xml");
                // Entries are added just before the closing tag, next to the probed port entries
                // already written there.
                File.WriteAllText(settings, File.ReadAllText(settings).Replace("</settings>", "<data name=\"ServerList.0.Name\"><value>spare</value></data>"
                    + "<data name=\"ServerList.0.Address\"><value>127.0.0.1</value></data><data name=\"ServerList.0.Port\"><value>1</value></data></settings>"));
                // The list item is tapped by the text it shows, in the "name address:port" form.
                var seen = phone.Run(SignUp + "tap settings\ntap account\ntap account\ntap account\ntap account\ntap account\ntap spare 127.0.0.1:1\nback");
                Assert.Contains("TextBlock txbAccessServer: spare 127.0.0.1:1\n", seen["tap spare 127.0.0.1:1"]);
                Assert.Contains("message: Cannot connect to the service.", phone.Run("tap Coffee")["tap Coffee"]);
            }
        }
    }
}
