using System;
using System.IO;
using Alrovia.Foundation.Network;

namespace Alrovia.Service
{
    /// <summary>
    /// A request to the C-server: the serialized proto request (Context) for an action (ActionID),
    /// POSTed over HTTP. The body is the user profile then the request, each framed as
    /// ProtoBufUtility.Serialize frames them; the answer is the action id then the proto answer,
    /// framed the same way. RequestID stays on the client: it tells the caller which request answered.
    /// The URL is the service locator's entry for the ActionID; before the locator knows it, the access server.
    /// The resources (the service locator among them) always come from the access server, which names the others.
    /// </summary>
    public class HttpCServerRequest : NetworkRequest
    {
        #region Properties

        public string ActionID { get; set; }
        public int RequestID { get; set; }
        public byte[] Context { get; set; }

        #endregion

        private HttpNetworkRequest _httpRequest = null;
        private const string SYNC_RESOURCE_ACTION = "CombinationSyncResource";

        public HttpCServerRequest()
        {
            ActionID = string.Empty;
            RequestID = 0;
            Context = null;
        }

        #region NetworkRequest

        public override void Send()
        {
            Uri uri = GetRequestUri();
            if (uri == null)
            {
                this.Status = NetworkRequestStatus.Failed;
                if (this.Failed != null)
                {
                    NetworkErrorArgs e = new NetworkErrorArgs();
                    e.Error = new NetworkErrorDisconnected();
                    this.Failed(this, e);
                }
                return;
            }

            HttpNetworkRequest request = new HttpNetworkRequest();
            request.RequestUri = uri;
            request.TimeoutSpan = this.TimeoutSpan;
            request.Context = GetBody();
            request.Responsed = (sender, e) =>
            {
                this.Status = NetworkRequestStatus.Responsed;
                request.Dispose();
                if (this.Responsed != null)
                {
                    this.Responsed(this, e);
                }
            };
            request.Failed = (sender, e) =>
            {
                this.Status = NetworkRequestStatus.Failed;
                request.Dispose();
                if (this.Failed != null)
                {
                    this.Failed(this, e);
                }
            };

            _httpRequest = request;
            this.Status = NetworkRequestStatus.Sent;
            request.Send();
        }

        public override void Abort()
        {
            if (_httpRequest != null)
            {
                _httpRequest.Abort();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// [profile frame][request frame], each frame: [int length][action id, UTF-8][int length][proto bytes]
        /// </summary>
        private byte[] GetBody()
        {
            UserProfile profile = AlroviaService.UserProfile ?? new UserProfile();
            byte[] profileFrame = profile.GetUserProfileContext();

            MemoryStream stream = new MemoryStream();
            if (this.Context != null)
            {
                stream.Write(this.Context, 0, this.Context.Length);
            }
            byte[] requestFrame = ProtoBufUtility.Serialize(this.ActionID, stream);

            byte[] body = new byte[profileFrame.Length + requestFrame.Length];
            Buffer.BlockCopy(profileFrame, 0, body, 0, profileFrame.Length);
            Buffer.BlockCopy(requestFrame, 0, body, profileFrame.Length, requestFrame.Length);
            return body;
        }

        private Uri GetRequestUri()
        {
            Uri uri = null;
            if (AlroviaService.ServiceLocators != null && this.ActionID != SYNC_RESOURCE_ACTION)
            {
                uri = AlroviaService.ServiceLocators.GetUri(this.ActionID);
            }
            if (uri == null)
            {
                uri = GetAccessServerUri(AlroviaService.AccessServer);
            }
            return uri;
        }

        /// <summary>
        /// http://Address[:Port]/ (an Address that already names its scheme is kept as it is)
        /// </summary>
        private static Uri GetAccessServerUri(Server server)
        {
            if (server == null || string.IsNullOrEmpty(server.Address))
            {
                return null;
            }

            string address = server.Address;
            if (address.IndexOf("://") < 0)
            {
                address = "http://" + address;
            }
            UriBuilder builder = new UriBuilder(address);
            int port;
            if (int.TryParse(server.Port, out port))
            {
                builder.Port = port;
            }
            return builder.Uri;
        }

        #endregion
    }
}
