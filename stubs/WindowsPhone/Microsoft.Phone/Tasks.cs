// Stand-in for Microsoft.Phone.Tasks, the phone's launchers and choosers: what the phone would do
// is one line on standard output, and the app is left and comes back to its page. The address and
// phone-number choosers list the phone's contacts, which the user keeps in the phone's store
// (Contacts.txt, one a line: NAME|PHONE NUMBER|ADDRESS LINE|ADDRESS LINE...), as a page the user
// selects from; the back key cancels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class TaskEventArgs : EventArgs
    {
        public TaskEventArgs() { }
        public TaskEventArgs(TaskResult taskResult) { TaskResult = taskResult; }

        public TaskResult TaskResult { get; set; }
        public Exception Error { get; set; }
    }

    public class PhoneNumberResult : TaskEventArgs
    {
        public PhoneNumberResult() { }
        public PhoneNumberResult(TaskResult taskResult) : base(taskResult) { }

        public string PhoneNumber { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class AddressResult : TaskEventArgs
    {
        public AddressResult() { }
        public AddressResult(TaskResult taskResult) : base(taskResult) { }

        public string Address { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show() { Console.WriteLine("browser: " + Uri); TaskHost.Launch(); }
    }

    public sealed class PhoneCallTask
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }

        public void Show() { Console.WriteLine("phone call: " + PhoneNumber); TaskHost.Launch(); }
    }

    public sealed class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }

        public void Show() { Console.WriteLine("sms to " + To + ": " + Body); TaskHost.Launch(); }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show() { Console.WriteLine("marketplace: review this application"); TaskHost.Launch(); }
    }

    public sealed class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show() { Console.WriteLine("marketplace: details of " + (ContentIdentifier ?? "this application")); TaskHost.Launch(); }
    }

    public sealed class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;

        /// <summary>Lists the contacts that have a phone number; completes with the one chosen, or Cancel.</summary>
        public void Show()
        {
            var contacts = TaskHost.Contacts().Where(c => c.Length > 1 && c[1].Length > 0).ToList();
            TaskHost.Choose("choose a phone number", contacts, chosen =>
            {
                var handler = Completed;
                if (handler == null) return;
                if (chosen == null) handler(this, new PhoneNumberResult(TaskResult.Cancel));
                else handler(this, new PhoneNumberResult(TaskResult.OK) { DisplayName = chosen[0], PhoneNumber = chosen[1] });
            });
        }
    }

    public sealed class AddressChooserTask
    {
        public event EventHandler<AddressResult> Completed;

        /// <summary>Lists the contacts that have an address; completes with the one chosen (its lines), or Cancel.</summary>
        public void Show()
        {
            var contacts = TaskHost.Contacts().Where(c => c.Skip(2).Any(line => line.Length > 0)).ToList();
            TaskHost.Choose("choose a contact's address", contacts, chosen =>
            {
                var handler = Completed;
                if (handler == null) return;
                if (chosen == null) handler(this, new AddressResult(TaskResult.Cancel));
                else handler(this, new AddressResult(TaskResult.OK) { DisplayName = chosen[0], Address = string.Join("\r\n", chosen.Skip(2)) });
            });
        }
    }

    /// <summary>The phone leaving the app for a task and coming back to it (through the app's root frame).</summary>
    internal static class TaskHost
    {
        private const string ContactsFile = "Contacts.txt";

        private static PhoneApplicationFrame Frame
        {
            get { return Application.Current != null ? Application.Current.RootVisual as PhoneApplicationFrame : null; }
        }

        /// <summary>A launcher: once the caller is done, the app is left, then comes back when the phone has done the task.</summary>
        internal static void Launch()
        {
            var frame = Frame;
            if (frame == null) return;
            frame.Dispatcher.BeginInvoke(new Action(() => frame.LeaveForTask(null)));
            frame.Dispatcher.BeginInvoke(new Action(() => frame.ReturnFromTask(null)));
        }

        /// <summary>A chooser: the app is left for a page listing the contacts by name; the app comes back
        /// with the contact tapped, or null when the user pressed back.</summary>
        internal static void Choose(string title, List<string[]> contacts, Action<string[]> answer)
        {
            var frame = Frame;
            if (frame == null)
            {
                answer(null);
                return;
            }
            var list = new ListBox { Name = "Contacts" };
            foreach (var contact in contacts) list.Items.Add(contact[0]);
            var page = new ChooserPage { Content = new StackPanel { Children = { new TextBlock { Text = title }, list } } };
            Action<string[]> done = chosen => frame.Dispatcher.BeginInvoke(new Action(() => frame.ReturnFromTask(() => answer(chosen))));
            list.SelectionChanged += (sender, e) => done(contacts[list.SelectedIndex]);
            page.BackKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                done(null);
            };
            frame.Dispatcher.BeginInvoke(new Action(() => frame.LeaveForTask(page)));
        }

        /// <summary>The phone's contacts, each its fields: name, phone number, then its address's lines.</summary>
        internal static List<string[]> Contacts()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(ContactsFile)) return new List<string[]>();
                using (var reader = new StreamReader(store.OpenFile(ContactsFile, FileMode.Open, FileAccess.Read)))
                {
                    return reader.ReadToEnd().Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0)
                        .Select(line => line.Split('|').Select(field => field.Trim()).ToArray()).ToList();
                }
            }
        }
    }

    /// <summary>The phone's chooser, shown in the app's place while the user chooses.</summary>
    internal sealed class ChooserPage : PhoneApplicationPage
    {
    }
}
