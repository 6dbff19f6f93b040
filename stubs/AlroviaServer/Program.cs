// Stands in for the Alrovia back-end servers, which can't be had: a console program listening on
// http://127.0.0.1:PORT/ (PORT the first argument, default 8765) that answers what the app's code and the
// navigation engine stand-in send, computed from each request and the small data set in data/.
using System;
using System.IO;
using System.Threading;

namespace AlroviaServer
{
    public static class Program
    {
        public const int DefaultPort = 8765;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port <= 0 || port > 65535))
            {
                Console.Error.WriteLine("usage: AlroviaServer [PORT]   (default " + DefaultPort + ")");
                return 2;
            }

            string data = Path.Combine(AppContext.BaseDirectory, "data");
            BackEnd server = new BackEnd(DataSet.Load(data), Store.Open(Path.Combine(data, "store.bin")));
            server.Start(port);
            Console.WriteLine("Alrovia back-end stand-in listening on " + server.BaseUrl + " (data: " + data + ")");

            ManualResetEventSlim quit = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                quit.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
            quit.Wait();
            server.Stop();
            return 0;
        }
    }
}
