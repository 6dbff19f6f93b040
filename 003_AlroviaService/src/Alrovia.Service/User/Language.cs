namespace Alrovia.Service.User
{
    public enum Language
    {
        English_US = 1,
        Spanish_MX = 2
    }
}
