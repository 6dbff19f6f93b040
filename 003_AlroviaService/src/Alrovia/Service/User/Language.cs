namespace Alrovia.Service.User
{
    /// <summary>
    /// Aliases share one value. ToString on a shared value may return any of its names.
    /// </summary>
    public enum Language
    {
        English_US = 1,
        Spanish_MX = 2,
        FRENCH = 3,
        // Names the pages use for the same languages
        EN_US = English_US,
        English = English_US,
        ENGLISH = English_US,
        Language_EnUs = English_US,
        en_US = English_US,
        SPANISH = Spanish_MX
    }
}
