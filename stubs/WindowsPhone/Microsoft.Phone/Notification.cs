// Stand-in for Microsoft.Phone.Notification, the phone's push notification channels. A channel that
// opens gets its URI from the phone's push client (ChannelUriUpdated, on the context it was opened on);
// the shell's `toast` is the push service delivering a toast to the open channels bound to toasts
// (ShellToastNotificationReceived, wp:Text1, wp:Text2 and wp:Param, on the shell's thread: off the UI
// thread, as on the phone).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Microsoft.Phone.Notification
{
    public enum ChannelConnectionStatus { Disconnected, Connected }
    public enum ChannelErrorType { Unknown, ChannelOpenFailed, MessageBadContent, NotificationRateTooHigh, PayloadFormatError, PowerLevelChanged }

    public class NotificationChannelUriEventArgs : EventArgs
    {
        public Uri ChannelUri { get; internal set; }
    }

    public class NotificationChannelErrorEventArgs : EventArgs
    {
        public ChannelErrorType ErrorType { get; internal set; }
        public string Message { get; internal set; }
        public int ErrorCode { get; internal set; }
        public int ErrorAdditionalData { get; internal set; }
    }

    public class NotificationEventArgs : EventArgs
    {
        public IDictionary<string, string> Collection { get; internal set; }
    }

    public class HttpNotificationChannel : IDisposable
    {
        private static readonly Dictionary<string, HttpNotificationChannel> _open = new Dictionary<string, HttpNotificationChannel>();

        public HttpNotificationChannel(string channelName)
        {
            ChannelName = channelName;
        }

        public event EventHandler<NotificationChannelUriEventArgs> ChannelUriUpdated;
        public event EventHandler<NotificationChannelErrorEventArgs> ErrorOccurred;
        public event EventHandler<NotificationEventArgs> ShellToastNotificationReceived;

        public string ChannelName { get; private set; }
        public Uri ChannelUri { get; private set; }
        public ChannelConnectionStatus ConnectionStatus { get { return ChannelConnectionStatus.Disconnected; } }
        public bool IsShellTileBound { get; private set; }
        public bool IsShellToastBound { get; private set; }

        /// <summary>The channel opened earlier under that name, or null.</summary>
        public static HttpNotificationChannel Find(string channelName)
        {
            lock (_open)
            {
                HttpNotificationChannel channel;
                return _open.TryGetValue(channelName, out channel) ? channel : null;
            }
        }

        public void Open()
        {
            lock (_open) _open[ChannelName] = this;
            ChannelUri = new Uri("http://push.phone.example/channels/" + Uri.EscapeDataString(ChannelName));
            var args = new NotificationChannelUriEventArgs { ChannelUri = ChannelUri };
            var context = SynchronizationContext.Current;
            SendOrPostCallback raise = _ =>
            {
                var handler = ChannelUriUpdated;
                if (handler != null) handler(this, args);
            };
            if (context != null) context.Post(raise, null); else raise(null);
        }

        /// <summary>The push service delivers a toast to the open channels bound to toasts, raising their
        /// ShellToastNotificationReceived on the caller's thread; false when there is none. Stand-in's own:
        /// the shell's `toast`, called off the UI thread.</summary>
        public static bool DeliverToast(string title, string text, string param)
        {
            List<HttpNotificationChannel> channels;
            lock (_open) channels = _open.Values.Where(c => c.IsShellToastBound).ToList();
            foreach (var channel in channels)
            {
                var args = new NotificationEventArgs
                {
                    Collection = new Dictionary<string, string> { { "wp:Text1", title }, { "wp:Text2", text }, { "wp:Param", param } }
                };
                var handler = channel.ShellToastNotificationReceived;
                if (handler != null) handler(channel, args);
            }
            return channels.Count > 0;
        }

        public void BindToShellTile() { IsShellTileBound = true; }
        public void BindToShellToast() { IsShellToastBound = true; }

        public void Close()
        {
            lock (_open) _open.Remove(ChannelName);
            IsShellTileBound = false;
            IsShellToastBound = false;
        }

        public void Dispose() { Close(); }
    }
}
