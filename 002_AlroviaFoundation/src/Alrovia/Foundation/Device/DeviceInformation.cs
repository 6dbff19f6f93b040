using System.Windows;

namespace Alrovia.Foundation.Device
{
    /// <summary>
    /// What the device's screen is like
    /// </summary>
    public static class DeviceInformation
    {
        /// <summary>
        /// Physical pixels per view pixel (1 on a WVGA screen)
        /// </summary>
        public static double LogicDpiRatio
        {
            get { return Application.Current.Host.Content.ScaleFactor / 100.0; }
        }
    }
}
