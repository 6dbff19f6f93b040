namespace Alrovia.Service.User
{
    /// <summary>
    /// Metric is 0 and so the default. The aliases map to one of two values.
    /// </summary>
    public enum MeasurementUnit
    {
        Metric = 0, // Metric mode
        Imperial = 1, // Imperial mode
        // Names the pages use for the same modes
        Meter = Metric,
        Kilometer = Metric,
        Miles = Imperial,
        Feet = Imperial,
        English = Imperial,
    }
}
