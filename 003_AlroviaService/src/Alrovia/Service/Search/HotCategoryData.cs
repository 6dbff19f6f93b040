using System.Collections.Generic;

namespace Alrovia.Service.Search
{
    #region HotCategoryData
    /// <summary>
    /// The hot categories kept in hotcategories.bin with the version the server gave them.
    /// </summary>
    public class HotCategoryData
    {
        public string Version { get; set; }
        public List<POICategory> HotCategories { get; set; }

        public HotCategoryData()
        {
            Version = string.Empty;
            HotCategories = new List<POICategory>();
        }
    }
    #endregion
}
