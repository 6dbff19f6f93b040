/*
 * Plain holders for server details: Server keeps name, address and port as strings, empty by
 * default, and S4AServer pairs an index with a URL and token.
 */
namespace Alrovia.Service
{
    public class Server
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Port { get; set; }

        public Server()
        {
            Address = string.Empty;
            Port = string.Empty;
            Name = string.Empty;
        }
    }

    public class S4AServer
    {
        public int Index { get; set; }
        public string URL { get; set; }
        public string Token { get; set; }
    }
}
