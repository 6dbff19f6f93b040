using System;
using System.Diagnostics;

namespace Alrovia.Foundation.IO
{
    /// <summary>
    /// the client's log: every component adds its lines here
    /// </summary>
    public class ClientLog
    {
        private static readonly ClientLog _instance = new ClientLog();

        private ClientLog()
        {
        }

        public static ClientLog GetInstance()
        {
            return _instance;
        }

        public void AddLog(string log)
        {
            Debug.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + log);
        }
    }
}
