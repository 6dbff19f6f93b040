/*
 * Base result for asynchronous calls: it starts unsuccessful with a non-null Error, so success
 * must be set explicitly.
 */
using Alrovia.Foundation.Network;

namespace Alrovia.Service
{
    public class AsyncOperationResult
    {
        public bool IsSuccessful { get; set; }
        public Error Error { get; set; }

        public AsyncOperationResult()
        {
            IsSuccessful = false;
            Error = new Error();
        }
    }
}
