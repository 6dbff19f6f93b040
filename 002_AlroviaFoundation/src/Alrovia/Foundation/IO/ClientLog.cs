using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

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

        /// <summary>
        /// adds a line; the caller's member, file and line come with it
        /// </summary>
        public void AddLog(string log, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            Debug.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + log + " [" + memberName + "]");
        }
    }
}
