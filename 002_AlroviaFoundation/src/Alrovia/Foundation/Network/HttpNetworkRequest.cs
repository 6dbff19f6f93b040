/*
 * Sends one HTTP request and reports the result through the Responsed and Failed delegates
 * inherited from NetworkRequest. When the static HttpNetworkProxy is set, every request is handed
 * to it. Otherwise SendRequest builds an HttpWebRequest: it uses GET when Context is null, and
 * POST when it is not, with the body written in StreamCallback. Both paths end in
 * ResponseCallback. A one-shot timer armed at send aborts the request after TimeoutSpan, and
 * _isTimeOut lets the callbacks report that abort as a timeout. ExtractResponse buffers a 200 OK
 * body and raises Responsed; every other outcome raises Failed.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections.Generic;

namespace Alrovia.Foundation.Network
{       
    /// <summary>
    /// this is a http network request entity class
    /// </summary>
    public class HttpNetworkRequest : NetworkRequest, IDisposable
    {
        #region private members
        private const string HTTP_METHOD_GET = "GET";
        private const string HTTP_METHOD_POST = "POST";

        /// <summary>
        /// The request last sent directly, kept so Abort can cancel it.
        /// </summary>
        private HttpWebRequest _httpWebRequest = null;
        /// <summary>
        /// Created disabled in the constructor and armed only by StartTimer.
        /// </summary>
        private Timer _requestTimer = null;
        /// <summary>
        /// Set only by Timeout_Tick and cleared by StartTimer; the callbacks read it to report a
        /// timeout instead of an abort.
        /// </summary>
        private bool _isTimeOut = false;

        #endregion


        #region public members

        /// <summary>
        /// just used for windows phone msgId:20 060603
        /// </summary>
        public bool IsCellularConnectionPreferred { get; set; }        
        public Uri RequestUri { get; set; }        
        public IDictionary<string, string> Headers { get; set; }        
        public byte[] Context { get; set; }
        
        /// <summary>
        /// If you wanted to connect to the network with specified network proxy, you can assign this static
        /// variable with a network proxy instance
        /// </summary>
        public static HttpNetworkProxy HttpNetworkProxy { get; set; }

        #endregion
        
        /// <summary>
        /// http entity ctor
        /// </summary>
        public HttpNetworkRequest()
        {                        
            IsCellularConnectionPreferred = false;
            RequestUri = null;
            Headers = new Dictionary<string, string>();
            Context = null;
            
            _isTimeOut = false;
            _httpWebRequest = null;
            // Due time Infinite keeps the timer from firing until Send arms it.
            _requestTimer = new Timer(Timeout_Tick, null, Timeout.Infinite, Timeout.Infinite);
        }
        
        #region timer operation

        private void StartTimer()
        {
            _isTimeOut = false;
            // One shot of TimeoutSpan in milliseconds, for example 60000 for the default 60
            // seconds; fractions of a millisecond are truncated by the cast.
            _requestTimer.Change((int)TimeoutSpan.TotalMilliseconds, Timeout.Infinite);
        }

        private void StopTimer()
        {
            _requestTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void Timeout_Tick(object state)
        {
            // The flag is set before Abort so the cancellation the callbacks then see is reported
            // as a timeout.
            _isTimeOut = true;
            Abort();
        }
        #endregion

        #region internal functions

        public override void Send()
        {
            // The proxy is static, so once set it handles the requests of every instance.
            if (HttpNetworkRequest.HttpNetworkProxy != null)
            {
                SendRequestWithProxy();
            }
            else
            {
                SendRequest();
            }
        }

        private void SendRequestWithProxy()
        {
            // The shared proxy takes this request's delegates and headers, and SendOject points
            // back at this request.
            HttpNetworkProxy.Failed = this.Failed;
            HttpNetworkProxy.Responsed = this.Responsed;            

            HttpNetworkProxy.Headers = this.Headers;
            HttpNetworkProxy.Context = null;
            HttpNetworkProxy.RequestMethod = HTTP_METHOD_GET;
            HttpNetworkProxy.SendOject = this;

            // Like the direct path, a non-null Context makes the proxy send a POST with that body;
            // otherwise it sends a GET.
            if (this.Context != null)
            {
                HttpNetworkProxy.Context = this.Context;
                HttpNetworkProxy.RequestMethod = HTTP_METHOD_POST;
            }

            this.Status = NetworkRequestStatus.Sent;
            HttpNetworkProxy.Send();
        }

        private void SetNetworkSelectionCharacteristics(HttpWebRequest request)
        {
            // Cellular is requested only when this request prefers it and cellular data is on;
            // otherwise the platform's default selection is used.
            if (IsCellularConnectionPreferred &&
                Microsoft.Phone.Net.NetworkInformation
                .DeviceNetworkInformation.IsCellularDataEnabled)
            {

                Microsoft.Phone.Net.NetworkInformation.WebRequestExtensions.SetNetworkPreference(
                request, Microsoft.Phone.Net.NetworkInformation.NetworkSelectionCharacteristics.Cellular);
            }
        }

        private void SendRequest()
        {
            // Without a Uri nothing is sent, no delegate is raised and Status stays as it was.
            if (this.RequestUri == null) return;
            
            HttpWebRequest webRequest = WebRequest.CreateHttp(this.RequestUri);            
            this._httpWebRequest = webRequest;

            SetNetworkSelectionCharacteristics(this._httpWebRequest);

            if (this.Headers != null)
            {
                foreach (var item in this.Headers)
                {
                    // The indexer sets each header, so a later value for a key replaces an earlier
                    // one.
                    this._httpWebRequest.Headers[item.Key] = item.Value;
                }
            }

            if (this.Context == null)
            {
                this._httpWebRequest.Method = HTTP_METHOD_GET;
                this._httpWebRequest.BeginGetResponse(this.ResponseCallback, this._httpWebRequest);
            }
            else
            {
                this._httpWebRequest.Method = HTTP_METHOD_POST;
                this._httpWebRequest.BeginGetRequestStream(this.StreamCallback, this._httpWebRequest);
            }

            this.Status = NetworkRequestStatus.Sent;
            // The timer is armed after the asynchronous call begins, and it covers both the body
            // upload and the response.
            StartTimer();
        }

        public override void Abort()
        {
            if (HttpNetworkRequest.HttpNetworkProxy != null)
            {
                // With a proxy set, the abort goes to the shared proxy instead of this request.
                HttpNetworkRequest.HttpNetworkProxy.Abort();
            }
            else
            {  
                // Disarming first keeps a user abort from being reported as a timeout; aborting
                // the web request makes the pending callback see RequestCanceled.
                _requestTimer.Change(Timeout.Infinite, Timeout.Infinite);

                if (this._httpWebRequest != null)
                {
                    this._httpWebRequest.Abort();
                }
            }
        }

        #endregion

        #region callback

        private void ResponseCallback(IAsyncResult ar)
        {
            HttpWebRequest request = ar.AsyncState as HttpWebRequest;
            HttpWebResponse response = null;

            // The timer is stopped before the result is read, so a late tick cannot abort a
            // finished request.
            StopTimer();
            try
            {
                response = request.EndGetResponse(ar) as HttpWebResponse;
            }
            catch (WebException e)
            {
                // A cancelled request reports NetworkAbortError, or NetworkErrorTimeOut when the
                // timer caused it. Any other failure goes through ExtractResponse with null, which
                // reports NetworkErrorDisconnected.
                if (e.Status == WebExceptionStatus.RequestCanceled)
                {
                    this.Status = NetworkRequestStatus.Failed;
                    NetworkErrorArgs ee = new NetworkErrorArgs();
                    ee.Error = new NetworkAbortError();
                    if (this._isTimeOut)
                    {
                        ee.Error = new NetworkErrorTimeOut();
                    }

                    if (this.Failed != null)
                        this.Failed(this, ee);
                }
                else
                {
                    ExtractResponse(null);
                }
                return ;
            }
            catch
            {
                ExtractResponse(null);
                return;
            }
            ExtractResponse(response);
    
            // The response is closed only after Responsed or Failed has returned.
            response.Close();

        }

        private void ExtractResponse(object state)
        {
            this._requestTimer.Change(Timeout.Infinite, Timeout.Infinite);

            HttpWebResponse response = state as HttpWebResponse;
            // Only a 200 response is read; any other status, or a null response, raises Failed
            // with NetworkErrorDisconnected.
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                    using (Stream resStream = response.GetResponseStream())
                    {
                        using (BinaryReader br = new BinaryReader(resStream))
                        {
                            MemoryStream ms = new MemoryStream();
                            // The body is copied in 1024-byte reads until a read returns nothing.
                            // For example, 2500 bytes arrive as 1024, 1024 and 452 bytes, then an
                            // empty read ends the loop.
                            byte[] bytes = br.ReadBytes(1024);
                            while (bytes != null && bytes.Length > 0)
                            {
                                ms.Write(bytes, 0, bytes.Length);
                                bytes = br.ReadBytes(1024);
                            }
                            ms.Position = 0;

                            using (BinaryReader rms = new BinaryReader(ms))
                            {
                                // The whole buffered body is passed as one array in Result.
                                int count = (int)rms.BaseStream.Length;
                                byte[] rbuffer = rms.ReadBytes(count);

                                this.Status = NetworkRequestStatus.Responsed;
                                if (this.Responsed != null)
                                {
                                    this.Responsed(this, new NetworkResponseArgs()
                                    {
                                        Result = rbuffer
                                    });
                                }

                                rms.Close();
                            }

                            br.Close();
                        }

                        resStream.Close();
                    }
            }
            else
            {
                this.Status = NetworkRequestStatus.Failed;
                if (this.Failed != null)
                {
                    NetworkErrorArgs e = new NetworkErrorArgs();
                    e.Error = new NetworkErrorDisconnected();
                    this.Failed(this, e);
                }
            }
        }

        private void StreamCallback(IAsyncResult ar)
        {
            HttpWebRequest request = ar.AsyncState as HttpWebRequest;
            // The body length is stored in a header named ContentLength before the body is
            // written.
            request.Headers["ContentLength"] = this.Context.Length.ToString();
            try
            {
                using (var requestBody = request.EndGetRequestStream(ar))
                {
                    var data = this.Context;
                    requestBody.Write(data, 0, data.Length);
                }

                // After the body is written, the response is awaited through the same
                // ResponseCallback as a GET.
                request.BeginGetResponse(ResponseCallback, request);
            }
            catch (Exception e)
            {
                StopTimer();
                this.Status = NetworkRequestStatus.Failed;
                NetworkErrorArgs ee = new NetworkErrorArgs();
                ee.Error = new NetworkErrorDisconnected();
                // The error is chosen by precedence: a timeout overrides an abort, which overrides
                // the default disconnected error.
                if (e is WebException && ((WebException)e).Status == WebExceptionStatus.RequestCanceled)
                {
                    ee.Error = new NetworkAbortError();
                }
                if (this._isTimeOut)
                {
                    ee.Error = new NetworkErrorTimeOut();
                }

                if (this.Failed != null)
                    this.Failed(this, ee);
            }
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            // Only the timer is disposed; the web request is not aborted here.
            if (_requestTimer != null)
                _requestTimer.Dispose();            
        }

        #endregion
    }
}
