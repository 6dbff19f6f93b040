namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// An error the navigation engine reported for a request
    /// </summary>
    public class NavigationError
    {
        public NavigationErrorCode ErrorCode { get; set; }
        public string ErrorString { get; set; }
        public int RequestId { get; set; }
    }
}
