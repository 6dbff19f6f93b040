namespace Alrovia.Service.User
{
    public enum MapColorMode
    {
        Daytime = 1, 
        Nighttime = 2,
        Auto = 3, // Same as Check Time auto mode in white client.
    }
}
