using System;
using System.Collections.Generic;

namespace Alrovia.Foundation.Network
{
    /// <summary>
    /// This class can be defined by invokers and then sets to the frawork
    /// </summary>
    public abstract class HttpNetworkProxy : NetworkRequest
    {
        /// <summary>
        /// Headers starts out null, since nothing here creates the dictionary; assign one before
        /// adding entries.
        /// </summary>
        public IDictionary<string, string> Headers { get; set; }
        public Uri RequestUri { get; set; }
        public byte[] Context { get; set; }
        public string RequestMethod { get; set; }

        public NetworkRequest SendOject { get; set; }
    }
}
