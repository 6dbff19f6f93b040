namespace Alrovia.Service.User
{
    /// <summary>
    /// Aliases share values. ToString on a shared value may return any of its names.
    /// </summary>
    public enum MapColorMode
    {
        Daytime = 1, 
        Nighttime = 2,
        Auto = 3, // Same as Check Time auto mode in white client.
        // Names the pages use for the same modes
        Day = Daytime,
        DayColor = Daytime,
        DAY_COLOR = Daytime,
        NightColor = Nighttime,
        NIGHT_COLOR = Nighttime,
    }
}
