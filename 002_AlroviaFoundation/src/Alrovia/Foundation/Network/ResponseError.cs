/*
 * Error types passed in NetworkErrorArgs. Each subclass sets both Id and Message to the name of
 * one NetworkRequestError value, so callers can tell errors apart by Id or by type. ToString
 * returns an empty string for all of them, so Message is what shows the error.
 */
namespace Alrovia.Foundation.Network
{
    public class Error
    {
        public string Id { get; set; }
        public string Message { get; set; }

        public Error()
        {
            Id = string.Empty;
            Message = string.Empty;
        }

        public override string ToString()
        {
            // Every subclass calls this override, so none gives a readable string.
            return string.Empty;
        }
    }

    /// <summary>
    /// this is a internal error, when it will happens? like a server side error
    /// </summary>
    public class NetworkErrorDisconnected : Error
    {
        public NetworkErrorDisconnected()
        {
            Id = NetworkRequestError.Disconnected.ToString();
            Message = NetworkRequestError.Disconnected.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    public class NetworkErrorTimeOut : Error
    {
        public NetworkErrorTimeOut()
        {
            Id = NetworkRequestError.TimedOut.ToString();
            Message = NetworkRequestError.TimedOut.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }

    }

    /// <summary>
    /// this is a internal response error, where when the external users abort the request.
    /// </summary>
    public class NetworkAbortError : Error
    {
        public NetworkAbortError()
        {
            Id = NetworkRequestError.Abort.ToString();
            Message = NetworkRequestError.Abort.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    public class NetworkResponseArgs
    {
        public byte[] Result { get; set; }
    }


    public class NetworkErrorArgs
    {
        public Error Error { get; set; }

        public NetworkErrorArgs()
        {
            // Error defaults to a plain Error with empty Id and Message, so handlers never see
            // null unless a caller sets it.
            this.Error = new Error();
        }
    }

}
