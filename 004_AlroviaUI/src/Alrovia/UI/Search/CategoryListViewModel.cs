/*
 * Keeps two category lists for display, a browsable category tree and a list of search hits, and
 * fills them from CategoryListModel. LoadItems and SearchCategory await a model fetch and then
 * copy the model's CategoryListResults into one of the two lists. SelectListItem drills one level
 * down: it fetches the chosen category's children and stores the previous level's list and title
 * on the first new item. BackToLastLayer uses that stored data to step back up one level. Each
 * copy reads the model's shared CategoryListResults, so it must run only after the fetch that
 * filled it has completed.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Alrovia.Service.Search;
using Alrovia.UI.Application;


namespace Alrovia.UI.Search
{
    public class CategoryListViewModel : ViewModel
    {
        /// <summary>
        /// Does the fetching; every list change here copies from its CategoryListResults after an
        /// awaited call.
        /// </summary>
        private CategoryListModel _model;

        private List<CategoryItem> _categoryTreeItems;
       
        private List<CategoryItem> _searchedCategoryItems;

        /// <summary>
        /// Remembered by SelectListItem so UpdateList can read the chosen item's CategoryName once
        /// the fetch has finished.
        /// </summary>
        private CategoryItem _currentSelectedItem;

        private int  _currentSelectedIndex;

        private string _currentCategoryName;

        public event EventHandler<ResultErrorArgs> GetResultError;

        public List<CategoryItem> CategoryTreeItems
        {
            get { return _categoryTreeItems; }

            set
            {
                _categoryTreeItems = value;

                OnPropertyChanged("CategoryTreeItems");
            }
        }

        /// <summary>
        /// Write-only; the width is forwarded to the model and not kept here.
        /// </summary>
        public double ListItemWidth
        {
            set { _model.ListItemWidth = value; }
        }

        public List<CategoryItem> SearchedCategoryItems
        {
            get
            {
                return _searchedCategoryItems;

            }
            set
            {
                _searchedCategoryItems = value;

                OnPropertyChanged("SearchedCategoryItems");

            }
        }

        public string CurrentCategoryName
        {
            get { return _currentCategoryName; }

            set
            {
                _currentCategoryName = value;

                OnPropertyChanged("CurrentCategoryName");
            }

        }

        public bool IsPinToStart { get; set; }
         

        /// <summary>
        /// Both lists start empty rather than null, so UpdateList can read Count on them before any
        /// load.
        /// </summary>
        public CategoryListViewModel()
        {
            _model = new CategoryListModel();
            _currentSelectedItem = new CategoryItem();
            CategoryTreeItems = new List<CategoryItem>();
            SearchedCategoryItems = new List<CategoryItem>();
            IsPinToStart = false;
        }

        /// <summary>
        /// Passes an error on to subscribers with this view model as sender, and does nothing when
        /// there are none.
        /// </summary>
        private void OnGetResultError(object sender, ResultErrorArgs e)
        {
            if (GetResultError != null)
            {
                GetResultError(this, e);
            }
        }

        /// <summary>
        /// Returns the model's operation result unchanged after the fetched items have been copied
        /// into the tree list.
        /// </summary>
        public async Task<Service.AsyncOperationResult> LoadItems(Service.Search.POICategory category)
        {
            var r = await _model.GetCategoryListAsync(category);
            LoadCategoryList(true);
            return r;
        }

        /// <summary>
        /// Fills only SearchedCategoryItems; the tree list is left as it was.
        /// </summary>
        public async Task SearchCategory(string key)
        {
            await _model.SearchCategoryAsync(key);
            LoadCategoryList(false);
        }

        /// <summary>
        /// The selection is stored before the await because UpdateList needs it afterwards; the
        /// flag picks which list receives the child categories.
        /// </summary>
        public async void SelectListItem(CategoryItem selectedItem, int selectedIndex, bool bIsCategoryTree)
        {
            _currentSelectedIndex = selectedIndex;
            _currentSelectedItem = selectedItem;

            if (!bIsCategoryTree)
            {
                await _model.GetCategoryListAsync(_currentSelectedItem.Category);
                UpdateList(false);
              
            }
            else
            {
                await _model.GetCategoryListAsync(_currentSelectedItem.Category);
                UpdateList(true);
               
            }
        }

        /// <summary>
        /// Builds a new list instead of editing the current one, so the property setter hands bound
        /// views a new reference and raises its change notification.
        /// </summary>
        private void LoadCategoryList(bool bIsLoadCategoryTree)
        {
            List<CategoryItem> items = new List<CategoryItem>();

            for (int i = 0; i < _model.CategoryListResults.Count; i++)
            {
                items.Add(_model.CategoryListResults[i]);
            }


            if (bIsLoadCategoryTree)
            {
                // The tree list is replaced only when it is not null, which the constructor
                // ensures.
                if (CategoryTreeItems != null)
                {

                    CategoryTreeItems = items;
                }
                
            }

            else
            {
                if (SearchedCategoryItems == null)
                {
                    SearchedCategoryItems = new List<CategoryItem>();
                }
                SearchedCategoryItems = items;

                OnPropertyChanged("CategoryTreeItems");

            }

        }

        /// <summary>
        /// Drills one level down. Example: at "Food" showing [Chinese, Italian], tapping Chinese
        /// returns [Dumplings, Noodles]; Dumplings then gets ParentCategoryList [Chinese, Italian]
        /// and ParentCategoryName "Food", and CurrentCategoryName becomes "Chinese".
        /// </summary>
        private void UpdateList(bool bIsCategoryTree)
        {
            List<CategoryItem> updateItems = new List<CategoryItem>();
            // Copy of the list currently shown, taken before it is replaced, so the level can be
            // restored later.
            List<CategoryItem> lastItems = new List<CategoryItem>();

            if (bIsCategoryTree)
            {
                for (int i = 0; i < CategoryTreeItems.Count; ++i)
                {
                    lastItems.Add(CategoryTreeItems[i]);
                }


            }
            else
            {
                for (int i = 0; i < SearchedCategoryItems.Count; i++)
                {
                    lastItems.Add(SearchedCategoryItems[i]);
                }
                             
            }

            if (_model.CategoryListResults.Count > 0)
            {
                for (int i = 0; i < _model.CategoryListResults.Count; i++)
                {
                    updateItems.Add(_model.CategoryListResults[i]);
                }

                // Only the first item carries the parent data, and BackToLastLayer reads it from
                // index 0.
                updateItems[0].ParentCategoryList = lastItems;
                // Must run before CurrentCategoryName is overwritten on the next line, otherwise
                // the parent name would be the child's own name.
                updateItems[0].ParentCategoryName = CurrentCategoryName;
                CurrentCategoryName = _currentSelectedItem.CategoryName;
 
            }

            // When the fetch returns nothing, the shown list and title stay unchanged, so the user
            // stays on the current level.
            if (updateItems.Count == 0)
            {
                return;
            }

            if (bIsCategoryTree)
            {
                CategoryTreeItems = updateItems;
            }
            else
            {
                SearchedCategoryItems = updateItems;
            }
        }

        /// <summary>
        /// Returns true after restoring the previous level, and false at the top level, where the
        /// first item has no parent list or an empty one. Continuing the example, going back shows
        /// [Chinese, Italian] again under the title "Food".
        /// </summary>
        public bool BackToLastLayer(bool bIsCategoryTree)
        {
            
            List<CategoryItem> updateItems = new List<CategoryItem>();
            if (bIsCategoryTree)
            {
                if (CategoryTreeItems.Count > 0 && CategoryTreeItems[0].ParentCategoryList != null
                    && CategoryTreeItems[0].ParentCategoryList.Count > 0)
                {

                    for (int i = 0; i < CategoryTreeItems[0].ParentCategoryList.Count; i++)
                    {
                        updateItems.Add(CategoryTreeItems[0].ParentCategoryList[i]);
                    }

                    // The title is restored from the first item before the list is replaced,
                    // because the replacement removes that item.
                    CurrentCategoryName = CategoryTreeItems[0].ParentCategoryName;

                    CategoryTreeItems = updateItems;
                    return true; ;
                }
            }

            else
            {
                if (SearchedCategoryItems != null && SearchedCategoryItems.Count > 0
                    && SearchedCategoryItems[0].ParentCategoryList != null && SearchedCategoryItems[0].ParentCategoryList.Count > 0)
                {

                    for (int i = 0; i < SearchedCategoryItems[0].ParentCategoryList.Count; i++)
                    {
                        updateItems.Add(SearchedCategoryItems[0].ParentCategoryList[i]);
                    }

                    CurrentCategoryName = SearchedCategoryItems[0].ParentCategoryName;

                    SearchedCategoryItems = updateItems;
                    return true;
                }
            }
            
            return false;
        }
    }
}
