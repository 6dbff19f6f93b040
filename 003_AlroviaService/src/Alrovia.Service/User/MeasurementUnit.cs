namespace Alrovia.Service.User
{
    public enum MeasurementUnit
    {
        Metric = 0, // Metric mode
        Imperial = 1, // Imperial mode
    }
}
