namespace Alrovia.UI.Application
{
    /// <summary>
    /// Indicate the destination type.
    /// </summary>
    public enum DestinationType
    {
        /// <summary>
        /// Zero value, so an unset DestinationType reads as Addresss.
        /// </summary>
        Addresss = 0,
        /// <summary>
        /// This is home address
        /// </summary>
        Home,
        /// <summary>
        /// This is work address.
        /// </summary>
        Work
    }

    /// <summary>
    /// Indicate the application mode.
    /// </summary>
    public enum ApplicationMode
    {
        /// <summary>
        /// Normal mode.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Turn by turn mode.
        /// </summary>
        TurnbyTurn,

        /// <summary>
        /// Download map mode.
        /// </summary>
        DownloadMap
    }

    /// <summary>
    /// Defines opened feature - sections on a the favorites/recent list page
    /// </summary>
    public enum OpenFeature
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their numbers.
        /// </summary>
        Favorites = 0,
        Recents = 1,
    }


    internal enum LinkType
    {
        /// <summary>
        /// -1 lies outside the real link values and marks that no link is set.
        /// </summary>
        NULL = -1,
        TermsLink = 0x00,
        PrivacyLink = 0x01
    }

    /// <summary>
    /// Page Transition type
    /// </summary>
    public enum PageTransitionStyle
    {
        /// <summary>
        /// No explicit values: member order fixes the numbers, starting at 0.
        /// </summary>
        SlideLeftRight,
        SlideUpDown,
        Swivel,
        Rotate,
        Turnstile
    }
}
