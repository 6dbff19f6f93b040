namespace Alrovia.UI.Map
{
    /// <summary>
    /// How the common map overlap is laid out
    /// </summary>
    public enum CommonMapOverlapMode
    {
        Default = 0,
    }
}
