/*
 * Ranks severity as 1 to 3 from Minor to Major; zero is unnamed.
 */
namespace Alrovia.Service.Navigation
{
    public enum IncidentSeverity
    {
        Minor = 1,
        Medium = 2,
        Major = 3
    }
}
