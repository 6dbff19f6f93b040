/*
 * Tests HttpNetworkRequest against a real HttpListener on a free loopback port that each test
 * instance opens. A test scripts a single answer with Answer, attaches Outcome to capture
 * whichever of the Responsed or Failed callbacks fires first, then calls Send. The listener is
 * closed in Dispose after each test.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Alrovia.Foundation.Network;
using Xunit;

namespace Alrovia.Tests
{
    /// <summary>The Foundation's job: sending a request and handing back its answer or its error.</summary>
    public class HttpNetworkRequestTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _prefix;

        public HttpNetworkRequestTests()
        {
            // Port 0 makes the OS pick a free port; the probe is released so HttpListener can take
            // it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _prefix = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(_prefix);
            _listener.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>
        /// Serves exactly one request on a background task. It reads the whole request body before
        /// the optional delay and the answer, then returns that body and the HTTP method for the
        /// assertions.
        /// </summary>
        private Task<(byte[] Body, string Method)> Answer(int status, byte[] body, TimeSpan delay = default)
        {
            return Task.Run(async () =>
            {
                var context = await _listener.GetContextAsync();
                var received = new System.IO.MemoryStream();
                context.Request.InputStream.CopyTo(received);
                await Task.Delay(delay);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(body, 0, body.Length);
                // Close can throw when the client has already gone, as in the abort test, and that
                // is ignored so the task still completes.
                try { context.Response.Close(); } catch (HttpListenerException) { }
                return (received.ToArray(), context.Request.HttpMethod);
            });
        }

        /// <summary>
        /// Both callbacks complete one task with their own argument type, so a test checks the type
        /// to see which one fired.
        /// </summary>
        private static Task<object> Outcome(HttpNetworkRequest request)
        {
            var done = new TaskCompletionSource<object>();
            request.Responsed = (s, e) => done.TrySetResult(e);
            request.Failed = (s, e) => done.TrySetResult(e);
            return done.Task;
        }

        [Fact]
        public async Task PostWithContextRaisesResponsedWithTheBytesAnswered()
        {
            var answer = Answer(200, new byte[] { 1, 2, 3, 250 });
            var request = new HttpNetworkRequest { RequestUri = new Uri(_prefix + "sync"), Context = new byte[] { 9, 8, 7 } };
            // The outcome is attached before Send, so an answer that arrives quickly is not
            // missed.
            var outcome = Outcome(request);

            request.Send();

            var args = Assert.IsType<NetworkResponseArgs>(await outcome.WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, args.Result);
            Assert.Equal(NetworkRequestStatus.Responsed, request.Status);
            var received = await answer;
            Assert.Equal("POST", received.Method);
            // A request with a Context is sent as a POST carrying exactly those bytes.
            Assert.Equal(new byte[] { 9, 8, 7 }, received.Body);
        }

        [Fact]
        public async Task ServerErrorRaisesFailedDisconnected()
        {
            // A 500 status is expected to raise Failed with a NetworkErrorDisconnected error
            // rather than Responsed.
            _ = Answer(500, new byte[0]);
            var request = new HttpNetworkRequest { RequestUri = new Uri(_prefix + "sync"), Context = new byte[] { 1 } };
            var outcome = Outcome(request);

            request.Send();

            var args = Assert.IsType<NetworkErrorArgs>(await outcome.WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.IsType<NetworkErrorDisconnected>(args.Error);
            Assert.Equal(NetworkRequestStatus.Failed, request.Status);
        }

        [Fact]
        public async Task AbortBeforeTheAnswerRaisesFailedAbort()
        {
            // The server waits 5 seconds before answering, while the client aborts after 300 ms,
            // so the abort always comes before the answer.
            _ = Answer(200, new byte[] { 1 }, TimeSpan.FromSeconds(5));
            var request = new HttpNetworkRequest { RequestUri = new Uri(_prefix + "slow") };
            var outcome = Outcome(request);

            request.Send();
            Thread.Sleep(300);
            request.Abort();

            var args = Assert.IsType<NetworkErrorArgs>(await outcome.WaitAsync(TimeSpan.FromSeconds(20)));
            // An abort reports through Failed with a NetworkAbortError, not through Responsed.
            Assert.IsType<NetworkAbortError>(args.Error);
        }
    }
}
