/*
 * Numbers PTN sources from 0 to 2, with FromServer as the default.
 */
namespace Alrovia.Service.User
{
    public enum PtnSource
    {
        FromServer = 0,
        ReadSim = 1,
        UserTyped = 2,
    }
}
