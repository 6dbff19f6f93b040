// Stand-in for Microsoft.Phone.Tasks, the phone's launchers and choosers: what the phone would do
// is one line on standard output. No one is there to choose, so a chooser completes with Cancel.
using System;
using System.Threading;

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

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show() { Console.WriteLine("browser: " + Uri); }
    }

    public sealed class PhoneCallTask
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }

        public void Show() { Console.WriteLine("phone call: " + PhoneNumber); }
    }

    public sealed class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }

        public void Show() { Console.WriteLine("sms to " + To + ": " + Body); }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show() { Console.WriteLine("marketplace: review this application"); }
    }

    public sealed class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show() { Console.WriteLine("marketplace: details of " + (ContentIdentifier ?? "this application")); }
    }

    public sealed class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;

        /// <summary>Completes with Cancel, through the caller's synchronization context as the phone does when the app returns.</summary>
        public void Show()
        {
            Console.WriteLine("choose a phone number: cancelled");
            var context = SynchronizationContext.Current;
            SendOrPostCallback complete = _ =>
            {
                var handler = Completed;
                if (handler != null) handler(this, new PhoneNumberResult(TaskResult.Cancel));
            };
            if (context != null) context.Post(complete, null); else complete(null);
        }
    }
}
