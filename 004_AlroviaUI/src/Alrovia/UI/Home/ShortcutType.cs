namespace Alrovia.UI.Home
{
    /// <summary>
    /// Defines the type of the shortcut defined in home page.
    /// </summary>
    public enum ShortcutType 
    {
        /// <summary>
        /// Mean it's the MyNav
        /// </summary>
        MyNav = 0,

        /// <summary>
        /// Mean it's the MyPlaces
        /// </summary>
        MyPlace, 

        /// <summary>
        /// Mean it's the MyMaps
        /// </summary>
        MyMaps
    }
}
