namespace Alrovia.Service.User
{
    /// <summary>
    /// This enum defines Upgrade Types 
    /// </summary>
    public enum UpgradeType 
    {
        /// <summary>
        /// Client does not need to be upgraded
        /// </summary>
        No = 0,
        /// <summary>
        /// Client is optionally upgradable - Client can be used, but should be upgraded later
        /// </summary>
        Optional = 1,
        /// <summary>
        /// Client has been force-upgraded - Client should not be used until downloaded
        /// </summary>
        Forced = 2,
        /// <summary>
        /// None equals No, so a check like Type != UpgradeType.None also excludes No. A
        /// default-initialised value is No.
        /// </summary>
        None = No,
    }
}
