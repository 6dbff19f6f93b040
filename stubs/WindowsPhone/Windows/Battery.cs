// Stand-in for Windows.Phone.Devices.Power.Battery, the phone's battery: here the machine's own, read
// from /sys/class/power_supply when it has one; a machine on mains power only reads as full.
using System;
using System.IO;

namespace Windows.Phone.Devices.Power
{
    public sealed class Battery
    {
        private static readonly Battery _default = new Battery();

        public static Battery GetDefault()
        {
            return _default;
        }

        public int RemainingChargePercent
        {
            get
            {
                try
                {
                    foreach (string dir in Directory.GetDirectories("/sys/class/power_supply"))
                    {
                        string capacity = Path.Combine(dir, "capacity");
                        int percent;
                        if (File.Exists(capacity) && int.TryParse(File.ReadAllText(capacity).Trim(), out percent))
                        {
                            return percent;
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                return 100;
            }
        }
    }
}
