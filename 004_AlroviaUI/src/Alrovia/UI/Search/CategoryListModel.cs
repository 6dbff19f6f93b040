/*
 * Turns POI category data into display rows held in an observable collection that a bound list can
 * watch. GetCategoryListAsync picks the source of the rows: the service's sub-category result for
 * the root category, the category's own children, or the children of the matching hot category
 * fetched from the service. SearchCategoryAsync fills the same collection from suggestion results
 * instead. Both public loads clear the collection first and share BuildCategoryList, so only the
 * rows of the latest load remain.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using Alrovia.UI;
using Alrovia.Service;
using Alrovia.Service.Search;
using Alrovia.Foundation.Network;

#endregion end of using

namespace Alrovia.UI.Search
{
    public class CategoryListModel
    {
        // Constructor
        public CategoryListModel()
        {
            this.CategoryListResults = new ObservableCollection<CategoryItem>();
        }

        // Method - GetCategoryListAsync
        public async Task<AsyncOperationResult> GetCategoryListAsync(POICategory poicategory)
        {
            // Clearing happens before any await, so the list is empty while a service call is
            // pending and stays empty if that call fails.
            this.CategoryListResults.Clear();

            // get sub category result
            // if: main category has the line item, must use those to build list!
            if (poicategory.Id == "0" && poicategory.SubCategories.Count == 0) 
            {
                // The root category, Id "0", with no children of its own takes its rows from the
                // service's sub-category result.
                SubCategoryResult resutl = await SearchService.GetSubCategoriesAsync(false);
                SubCategoryResult scResult = resutl as SubCategoryResult;

                if (scResult.IsSuccessful)
                {
                    if (null != scResult.SubCategory && null != scResult.SubCategory.SubCategories && scResult.SubCategory.SubCategories.Count > 0)
                    {
                        this.BuildCategoryList(scResult.SubCategory.SubCategories);
                    }
                }
                else
                {
                    // A failed service call yields an unsuccessful result carrying the localized
                    // connection error message.
                    return this.GenericErrorCode(); 
                }
            } 
            else
            {
                // A category that already has children uses them directly, with no service call.
                if (poicategory.SubCategories.Count > 0)
                {
                    this.BuildCategoryList(poicategory.SubCategories);
                } 
                else
                {
                    // A non-root category without children is looked up by Id among the hot
                    // categories; only the first match is used, and if none matches the list stays
                    // empty.
                    HotCategoryResult resutl = await SearchService.GetHotCategoriesAsync(false);
                    HotCategoryResult hotCategoryResult = resutl as HotCategoryResult;
                    if (hotCategoryResult.IsSuccessful) {
                        if (null != hotCategoryResult.HotCategories && hotCategoryResult.HotCategories.Count > 0)
                        {
                            for (int i = 0; i < hotCategoryResult.HotCategories.Count; i++) {
                                if (hotCategoryResult.HotCategories[i].Id == poicategory.Id) {
                                    this.BuildCategoryList(hotCategoryResult.HotCategories[i].SubCategories);
                                    break;
                                }
                            }
                        }
                    } else {
                        return this.GenericErrorCode();
                    }
                }
            }
            
            // Null is returned on every path that did not fail, including those that added no
            // rows.
            return null;
        }

        // Method - GenericErrorCode
        private AsyncOperationResult GenericErrorCode()
        {
            AsyncOperationResult result = new AsyncOperationResult {
                IsSuccessful = false,
                Error = new Error(),
            };
            result.Error.Message = StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR");

            return result;
        }

        // Method - BuildCategoryList
        /*
         * fill in the items with necessary info
         */
        private void BuildCategoryList(IList<POICategory> categorylst)
        {
            for (int i = 0; i < categorylst.Count; ++i)
            {
                CategoryItem item = new CategoryItem();

                // With a null name the item keeps its default title and category name.
                if (null != categorylst[i].Name) {
                    item.ItemTitle = categorylst[i].Name;
                    item.CategoryName = categorylst[i].Name;                    
                }

                // The sub-category image is shown only for categories that have children of their
                // own.
                if (categorylst[i].SubCategories.Count == 0) {
                    item.SubCategoryImageVisible = Visibility.Collapsed;
                    // Width is read at build time, so ListItemWidth should be set before any load;
                    // for example a ListItemWidth of 480 gives items 450 wide.
                    item.ItemWidth = this.ListItemWidth - ITEM_MARGIN;
                }
                else
                {
                    item.SubCategoryImageVisible = Visibility.Visible;
                    item.ItemWidth = this.ListItemWidth - ITEM_MARGIN; 
                }

                // Each row keeps a reference to the category it was built from.
                item.Category = categorylst[i];

                this.CategoryListResults.Add(item);
            }            
        }
     
        // Method - SearchCategoryAsync
        public async Task SearchCategoryAsync(string key)
        {
            this.CategoryListResults.Clear();
            List<POICategory> result = await SearchService.SearchCategorySuggestion(key);
            List<POICategory> sugggestions = result as List<POICategory>;
            // An empty suggestion list leaves the collection cleared.
            if (sugggestions.Count > 0)
            {
                this.BuildCategoryList(sugggestions);
            }
        }

        // Property - CategoryListResults
        public ObservableCollection<CategoryItem> CategoryListResults { get; set; }
        
        public double ListItemWidth { get; set; }
        /// <summary>
        /// Subtracted from ListItemWidth to get each item's width.
        /// </summary>
        private const double ITEM_MARGIN = 30;
    };
}
