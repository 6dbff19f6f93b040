// Stand-in for Microsoft.Phone.Notification, the phone's push notification channels. There is no
// push service here: a channel opens and binds, but never gets a URI and never receives anything.
using System;
using System.Collections.Generic;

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
