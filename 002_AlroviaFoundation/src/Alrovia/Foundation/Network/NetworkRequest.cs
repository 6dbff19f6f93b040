/*
 * Base for network requests: each starts in Standby with a 60-second timeout. Responsed and Failed
 * are plain delegate properties, so assigning one replaces any handler set before.
 */
using System;

namespace Alrovia.Foundation.Network
{
    /// <summary>
    /// Network request abstract class
    /// </summary>
    public abstract class NetworkRequest
    {        
        public NetworkRequestStatus Status { get; protected set; }
        public TimeSpan TimeoutSpan { get; set; }
        public EventHandler<NetworkResponseArgs> Responsed { get; set; }
        public EventHandler<NetworkErrorArgs> Failed { get; set; }

        public NetworkRequest()
        {
            Status = NetworkRequestStatus.Standby;
            TimeoutSpan = TimeSpan.FromSeconds(60);
        }

        public abstract void Send();
        public abstract void Abort();
    }
}
