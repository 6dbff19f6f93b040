using System;

namespace Alrovia.UI
{
    /// <summary>
    /// Event Args of upgrade event
    /// </summary>
    public class UpgradeEventArgs : EventArgs
    {
        /// <summary>
        /// The upgrade type
        /// </summary>
        public UpgradeType UpgradeType { get; set; }
    }
}
