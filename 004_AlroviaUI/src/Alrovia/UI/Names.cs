namespace Alrovia.UI
{
    /// <summary>
    /// The target device.
    /// </summary>
    public enum TargetDevice
    {   
        /// <summary>
        /// Mean it's on the phone.
        /// </summary>
        Phone,

        /// <summary>
        /// Mean it's on the tablet.
        /// </summary>
        Tablet
    }

    /// <summary>
    /// Indicate the revision type, where the user will be involved to upgrade the app if it's force or optional.
    /// </summary>
    public enum UpgradeType
    {
        /// <summary>
        /// None upgrade.
        /// </summary>
        NoneUpgrade = 0,
        /// <summary>
        /// Force to upgrade.
        /// </summary>
        ForceUpgrade = 1,
        /// <summary>
        /// Optional to upgrade.
        /// </summary>
        OptionalUpgrade = 2
    }

    /// <summary>
    /// All available applications.
    /// </summary>
    public enum ApplicationCode
    {
        /// <summary>
        /// The scout application.
        /// </summary>
        Scout = 0,

        /// <summary>
        /// A carrier edition of the scout.
        /// </summary>
        ATT,

        /// <summary>
        /// Another carrier edition of the scout.
        /// </summary>
        YND
    }
}
