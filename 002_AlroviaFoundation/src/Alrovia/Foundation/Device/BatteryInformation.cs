using Windows.Phone.Devices.Power;

namespace Alrovia.Foundation.Device
{
    /// <summary>
    /// the device's battery
    /// </summary>
    public static class BatteryInformation
    {
        /// <summary>
        /// the charge left, in percent
        /// </summary>
        public static int RemainningPercent
        {
            get { return Battery.GetDefault().RemainingChargePercent; }
        }
    }
}
