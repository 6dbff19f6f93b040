using System;

namespace Alrovia.Foundation.Device
{
    /// <summary>
    /// Information about the device's screen
    /// </summary>
    public static class DeviceInformation
    {
        /// <summary>
        /// Logical pixels per design pixel (the screen's scale factor: 100 = WVGA)
        /// </summary>
        public static double LogicDpiRatio
        {
            get { return System.Windows.Application.Current.Host.Content.ScaleFactor / 100.0; }
        }
    }
}
