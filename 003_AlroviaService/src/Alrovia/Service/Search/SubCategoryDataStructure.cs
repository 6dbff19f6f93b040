/*
 * Data types for subcategory trees: a category node with a popular flag, a versioned container for
 * a root node, and an operation result carrying the root category.
 */
using System;
using System.Xml.Serialization;
namespace Alrovia.Service.Search
{
    [XmlInclude(typeof(POICategory))]
    public class SubPOICategory : POICategory
    {
        /// <summary>
        /// Lets SearchSubCategory match an entry whose id equals its parent's id.
        /// </summary>
        public bool IsPopular { get; set; }

        public SubPOICategory()
        {
            IsPopular = false;
        }
    }

    #region SubCategoryData
    public class SubCategoryData
    {
        public string Version { get; set; }
        public SubPOICategory SubCategory { get; set; }

        public SubCategoryData()
        {
            Version = "0";
            SubCategory = null;
        }
    }
    #endregion

    #region SubCategoryResult
    public class SubCategoryResult : AsyncOperationResult
    {
        public POICategory SubCategory { get; set; }

        public SubCategoryResult()
        {
            SubCategory = null;
        }
    }
    #endregion
}
