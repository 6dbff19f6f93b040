/*
 * Manages one static push notification channel and keeps the server informed of its URI. Turning
 * on first resends any URI left in storage by an earlier undelivered attempt. It then finds or
 * creates the named channel and subscribes to its events; a new channel is also opened and bound
 * to tile and toast. Each channel URI goes to the server as a protobuf SyncPreference request.
 * When the device is offline or the request fails, the URI is written to a storage file, and a
 * later response deletes that file. Toast fields are forwarded to OnUpdateCompleted on the UI
 * dispatcher, but only while the service is turned on.
 */
using System;
using System.Device.Location;
using System.Globalization;
using System.IO;
using System.Windows;
using Microsoft.Phone.Notification;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Locationing;
using System.Collections.Generic;
using ProtoBuf;

using com.alrovia.framework.protocol;

namespace Alrovia.Service.Misc
{
    public class PushNotificationServices
    {
        public delegate void UpdatePushInfo(string pushUri, string alertContent, string alertTitle);
        /// <summary>
        /// Raised with the toast's wp:Param value as pushUri, wp:Text2 as alertContent and wp:Text1
        /// as alertTitle.
        /// </summary>
        public static event UpdatePushInfo OnUpdateCompleted;

        private const string PUSH_REGISTRATION_ID = "REGISTRATION_ID";
        /// <summary>
        /// Storage file that holds a channel URI the server has not yet acknowledged; it exists
        /// only between an offline or failed send and the next response.
        /// </summary>
        private const string PUSH_CHANNELURI = "PushChannelUri.bin";

        private static HttpNotificationChannel _pushChannel;
        /// <summary>
        /// The name is read when the channel is set up, so changing it affects only later setups.
        /// </summary>
        private static string _channelName = "AlroViaNotificationChannel";

        /// <summary>
        /// Stops a second setup while already on, and gates toast forwarding at dispatch time.
        /// </summary>
        private static bool _isTurnOn = false;

        /// <summary>
        /// Serializes the read of the pending-URI file at setup with the write made after a failed
        /// request.
        /// </summary>
        private static object _pushNotificationLock = new object();

        public static string ChannelName
        {
            get { return PushNotificationServices._channelName; }
            set { PushNotificationServices._channelName = value; }
        }

        public static void TurnOnPushNotification()
        {
            if (!_isTurnOn)
            {
                SetUpNotificationChannel();
                _isTurnOn = true;
            }
        }

        public static void TurnOffPushNotification()
        {
            // Clearing the flag also drops any toast already queued on the dispatcher, because the
            // handler checks _isTurnOn when it runs.
            ClosePushNotificationChannel();
            _isTurnOn = false;
        }

        private static void SetUpNotificationChannel()
        {
            // The stored URI goes out before the channel lookup, so a URI saved while offline is
            // delivered even if the channel reports no new one.
            LoadUriFromIsolatedStorage();

            _pushChannel = HttpNotificationChannel.Find(PushNotificationServices.ChannelName);
            // For a new channel, the URI arrives later through ChannelUriUpdated, which is why
            // events are subscribed before Open. An existing channel's current URI is sent
            // directly, and a null URI is ignored by SendPushChannelUriRequest.
            if (_pushChannel == null)
            {
                _pushChannel = new HttpNotificationChannel(PushNotificationServices.ChannelName);
                SubscribeChannelEvent(_pushChannel);
                _pushChannel.Open();
                BoundTileAndToast();
            }
            else
            {
                SubscribeChannelEvent(_pushChannel);
                SendPushChannelUriRequest(_pushChannel.ChannelUri);
            }
        }

        private static void LoadUriFromIsolatedStorage()
        {
            lock (_pushNotificationLock)
            {
                try
                {
                    // A missing or empty value sends nothing; read errors are logged so setup
                    // still continues.
                    var pushStorageUri = StorageFolders.Service.ReadFile<string>(PUSH_CHANNELURI) as string;
                    if (!string.IsNullOrEmpty(pushStorageUri))
                    {
                        SendPushChannelUriRequest(new Uri(pushStorageUri));
                    }
                }
                catch (Exception exception)
                {
                    ClientLog.GetInstance().AddLog(exception.Message);
                }
            }
        }

        private static void BoundTileAndToast()
        {
            // Each binding is made only when it is missing, so repeated opens do not bind twice.
            if (!_pushChannel.IsShellTileBound) _pushChannel.BindToShellTile();
            if (!_pushChannel.IsShellToastBound) _pushChannel.BindToShellToast();
        }

        public static void OpenPushNotificationChannel()
        {
            // Only a disconnected channel is reopened. If reopening throws, a full setup finds or
            // recreates the channel instead.
            if (_pushChannel != null && _pushChannel.ConnectionStatus == ChannelConnectionStatus.Disconnected)
            {
                try { 
                    _pushChannel.Open();
                    BoundTileAndToast(); 
                }
                catch (Exception e) { 
                    e.ToString();
                    SetUpNotificationChannel(); 
                }
            }
        }

        private static void ClosePushNotificationChannel()
        {
            // Guards against turning off before any channel was set up.
            if (_pushChannel != null) { _pushChannel.Close(); }
        }

        private static void SubscribeChannelEvent(HttpNotificationChannel pushChannel)
        {
            pushChannel.ChannelUriUpdated += new EventHandler<NotificationChannelUriEventArgs>(OnPushChannel_ChannelUriUpdated);
            pushChannel.ErrorOccurred += new EventHandler<NotificationChannelErrorEventArgs>(OnPushChannel_ErrorOccurred);
            pushChannel.ShellToastNotificationReceived += new EventHandler<NotificationEventArgs>(OnPushChannel_ShellToastNotificationReceived);
        }

        private static void OnPushChannel_ChannelUriUpdated(object sender, NotificationChannelUriEventArgs e)
        {
            // When offline, the URI is stored for the next setup to send. When online, it is sent
            // now, and a failed send stores it as well.
            if (NetworkInformation.IsNetworkEnabled)
            {
                PushNotificationServices.SendPushChannelUriRequest(e.ChannelUri);
            }
            else
            {
                StorageFolders.Service.SaveFile(e.ChannelUri.ToString(), PUSH_CHANNELURI);
            }
        }

        private static void OnPushChannel_ShellToastNotificationReceived(object sender, NotificationEventArgs e)
        {
            var alertMessage = string.Empty;
            var relativeUri = string.Empty;
            var alertTitle = string.Empty;
            // Keys are matched ignoring case, and any missing key leaves its field empty. For
            // example, a collection holding only wp:Text1 = "Hi" yields title "Hi" with an empty
            // message and URI. A null collection raises nothing.
            if (e.Collection != null)
            {
                Dictionary<string, string> dictionary = (Dictionary<string, string>)e.Collection;
                foreach (var key in dictionary.Keys)
                {
                    if (string.Compare(key, "wp:Param", CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0)
                        relativeUri = e.Collection[key];
                    if (string.Compare(key, "wp:Text1", CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0)
                        alertTitle = e.Collection[key];
                    if (string.Compare(key, "wp:Text2", CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0)
                        alertMessage = e.Collection[key];
                }

                // The flag and the subscriber are checked on the UI thread at the moment the
                // callback runs, not when the toast arrived.
                Deployment.Current.Dispatcher.BeginInvoke(() => {
                    if(OnUpdateCompleted != null && _isTurnOn)
                        OnUpdateCompleted(relativeUri, alertMessage, alertTitle);
                });
            }
        }

        public static void SendPushChannelUriRequest(Uri uri)
        {
            // For example, an existing channel that has no URI yet sends no request.
            if (uri == null)
            {
                return;
            }

            ClientLog.GetInstance().AddLog(uri.ToString());

            // Request type 1 with both address-update flags false, carrying only the URI as a
            // property keyed REGISTRATION_ID.
            com.alrovia.framework.protocol.ProtoSyncPreferenceReq protoSyncPreference = new com.alrovia.framework.protocol.ProtoSyncPreferenceReq();
            protoSyncPreference.type = 1;
            protoSyncPreference.needUpdateHomeAddress = false;
            protoSyncPreference.needUpdateOfficeAddress = false;

            com.alrovia.framework.protocol.ProtoProperty pushUri = new ProtoProperty();
            pushUri.key = PushNotificationServices.PUSH_REGISTRATION_ID;
            pushUri.value = uri.ToString();
            protoSyncPreference.userInformation.Add(pushUri);

            MemoryStream ms = new MemoryStream();
            // The serialized message is passed through DataUtil.ExtractContentFromStream to form
            // the request body.
            Serializer.Serialize(ms, protoSyncPreference);

            HttpCServerRequest syncPreferenceRequest = new HttpCServerRequest();
            syncPreferenceRequest.Context = DataUtil.ExtractContentFromStream(ms);
            syncPreferenceRequest.ActionID = "SyncPreference";
            syncPreferenceRequest.RequestID = 100;
            // Any response, whatever its content, counts as delivery and deletes the pending-URI
            // file.
            syncPreferenceRequest.Responsed += delegate(object sender, NetworkResponseArgs e)
            {
                if (StorageFolders.Service.IsFileExist(PUSH_CHANNELURI))
                {
                    StorageFolders.Service.RemoveStoragedFile(PUSH_CHANNELURI);
                }
            };
            syncPreferenceRequest.Failed += delegate(object sender, NetworkErrorArgs e)
            {
                // save to the storage to remind us, until we send message to server successfully.
                lock (_pushNotificationLock)
                {
                    try
                    {
                        // Overwrites any earlier pending URI with this one; storage errors are
                        // only logged.
                        StorageFolders.Service.SaveFile(uri.ToString(), PUSH_CHANNELURI);
                    }
                    catch (Exception exception)
                    {
                        ClientLog.GetInstance().AddLog(exception.Message);
                    }
                }
            };
            syncPreferenceRequest.Send();
        }

        private static void OnPushChannel_ErrorOccurred(object sender, NotificationChannelErrorEventArgs e)
        {
            // The error type, message, code and additional data are shown in a message box on the
            // UI thread.
            string message = string.Format("A push notification {0} error occurred.  {1} ({2}) {3}",
                e.ErrorType, e.Message, e.ErrorCode, e.ErrorAdditionalData);
            Deployment.Current.Dispatcher.BeginInvoke(() => MessageBox.Show(message));
        }
    }
}
