/*
 * ON is 0, so a default Switch value reads as ON.
 */
namespace Alrovia.Service.User
{
    public enum Switch
    {
        ON = 0, 
        OFF = 1,
    }
}
