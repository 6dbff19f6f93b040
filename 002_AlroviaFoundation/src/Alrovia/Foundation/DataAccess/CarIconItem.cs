namespace Alrovia.Foundation.DataAccess
{
    /// <summary>
    /// one car icon of the car icon configuration file (CarIcon_[locale].xml)
    /// </summary>
    public class CarIconItem
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// the icon's image path in the application
        /// </summary>
        public string IconSource { get; set; }

        public bool ItemSelected { get; set; }
    }
}
