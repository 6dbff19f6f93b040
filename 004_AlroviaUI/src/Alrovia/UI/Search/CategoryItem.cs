using System.Collections.Generic;
using System.Windows;
using Alrovia.Service.Search;

namespace Alrovia.UI.Search
{
    /// <summary>
    /// One line of the category list: a category and the level it was opened from
    /// </summary>
    public class CategoryItem
    {
        public string ItemTitle { get; set; }
        public string CategoryName { get; set; }
        public Visibility SubCategoryImageVisible { get; set; }
        public double ItemWidth { get; set; }
        public POICategory Category { get; set; }
        public List<CategoryItem> ParentCategoryList { get; set; }
        public string ParentCategoryName { get; set; }
    }
}
