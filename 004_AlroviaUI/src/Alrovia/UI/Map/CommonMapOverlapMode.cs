namespace Alrovia.UI.Map
{
    /// <summary>
    /// The kinds of common map overlap
    /// </summary>
    public enum CommonMapOverlapMode
    {
        /// <summary>
        /// zoom buttons, map options and traffic layer
        /// </summary>
        Default = 0
    }
}
