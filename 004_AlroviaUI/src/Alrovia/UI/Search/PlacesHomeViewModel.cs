/*
 * Holds the header text, header brush and a bindable list of hot-category items built from
 * SearchService's category list. LoadHotCategoriesAsync fills Items from the categories already
 * loaded locally when there are any, and otherwise from an awaited fetch. Each item gets its
 * index, title, an image path from CdnResourceManager and the page it links to. When selectedItem
 * is set, PintoStart adds a Start tile for that category or removes the existing one and logs an
 * analytics event, and the menu helpers supply the matching label and visibility.
 * UpdateSecondaryTile rewrites every tile already pinned for the current Items.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Alrovia.UI.Application;
using Alrovia.Service;
using Alrovia.Service.Search;
using Microsoft.Phone.Shell;
using KontagentLib;
using Alrovia.Foundation;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Primitives;

namespace Alrovia.UI.Search
{
    public class PlacesHomeViewModel : ViewModel
    {
        private string _searchCategory;
        private string _headerName;
        private POI _nearbyAddress;
        private Brush _headerTextBrush;
        public ObservableCollection<HotCategoryItem> Items { get; set; }
        public string SearchCategory
        {
            get
            {
                return _searchCategory;
            }

            set
            {
                _searchCategory = value;
                OnPropertyChanged("SearchCategory");
            }
        }

        public POI NearByAddress
        {
            get
            {
                return _nearbyAddress;
            }
        }
        /// <summary>
        /// The item the pin commands act on; when it is null, PintoStart does nothing, the menu
        /// shows the pin label, and the menu stays visible.
        /// </summary>
        public HotCategoryItem selectedItem { get; set; }

        public string HeaderName
        {
            get
            {
                return _headerName;
            }

            set
            {
                _headerName = value;
                OnPropertyChanged("HeaderName");
            }
        }
        public Brush HeaderTextBrush
        {
            get
            {
                return _headerTextBrush;
            }

            set
            {
                _headerTextBrush = value;
                OnPropertyChanged("HeaderTextBrush");
            }
        }

        /// <summary>
        /// The header text depends on the app mode: scout mode uses the lower-cased nearby string,
        /// and otherwise the places string is used.
        /// </summary>
        public PlacesHomeViewModel()
        {

            Items = new ObservableCollection<HotCategoryItem>();
            if (!AlroviaApplication.Current.IsScout)
            {
                HeaderName = StringResource.GetString("IDS_PLACES_LOWCASE");
            }
            else
            {
                HeaderName = StringResource.GetString("IDS_NEARBY").ToLower();
            }
            _nearbyAddress = null;

            // Takes the theme foreground brush from application resources; the cast yields null if
            // that resource is not a SolidColorBrush.
            HeaderTextBrush = System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as
                    SolidColorBrush;
        }

        /// <summary>
        /// This method is async void, so callers cannot await it, and Items fills in later, once
        /// the fetch completes.
        /// </summary>
        public async void LoadHotCategoriesAsync()
        {
            SearchService searchService = new SearchService();
            // Loads the locally stored categories into the static SearchService.HotCategory list,
            // which is checked next.
            searchService.LoadHotCategoryItems();
            if (SearchService.HotCategory.Count > 0)
            {
                // Shows the local list at once, then starts a refresh without awaiting it; its
                // result is not used here, so Items is not rebuilt from the refreshed data.
                BuildHotCategoryList(SearchService.HotCategory);
                SearchService.GetHotCategoriesAsync(false);
            }
            else
            {
                // With nothing local, the fetch is awaited; if it returns no categories, Items
                // keeps its previous contents.
                HotCategoryResult hotCategoryResult = await SearchService.GetHotCategoriesAsync(false);
                if (hotCategoryResult.HotCategories.Count > 0)
                {
                    BuildHotCategoryList(hotCategoryResult.HotCategories);
                }
            }
        }

        /// <summary>
        /// Rebuilds Items from scratch; a null list leaves Items empty.
        /// </summary>
        private void BuildHotCategoryList(IList<POICategory> list)
        {
            Items.Clear();
            if (null!=list)
            {
                // Starts at -1 so the first category gets index 0.
                int i=-1;
                foreach (POICategory category in list)
                {
                    i++;
                    HotCategoryItem item=new HotCategoryItem();
                    // The item's position in the list, as a string, is stored in Notification.
                    item.Notification = i.ToString();
                    item.Title = category.Name;
                    // The image file name is the lower-cased FocusImage with slashes turned into
                    // underscores plus ".png", so "Food/Coffee" becomes "food_coffee.png".
                    item.ImageSource = CdnResourceManager.GetFilePath(category.FocusImage.ToLower().Replace('/', '_') + ".png");
                    item.Category = category;
                    // Categories that have subcategories open the category list page; scout mode
                    // uses its own version of that page.
                    if (null != category.SubCategories && category.SubCategories.Count > 0)
                    {
                        if (Alrovia.UI.Application.AlroviaApplication.Current.IsScout)
                        {
                            item.LinkedPageName = PageUri.ScoutCategoryListPage;
                        }
                        else
                        {
                            item.LinkedPageName = PageUri.CategoryListpage;
                        }
                    }
                    else if (i == 11)
                    {
                        if (Alrovia.UI.Application.AlroviaApplication.Current.IsScout)
                        {
                            item.LinkedPageName = PageUri.ScoutCategoryListPage;
                        }
                        else
                        {
                            item.LinkedPageName = PageUri.CategoryListpage;
                        }
                    }
                    else
                    {
                        // Every other item opens the POI list page directly.
                        item.LinkedPageName = PageUri.POIListPage;
                    }
                    Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Toggles the Start tile for selectedItem: it pins when no tile exists yet and unpins when
        /// one does. Either way it sends an analytics event tagged with the product mode.
        /// </summary>
        internal void PintoStart()
        {
            if (selectedItem != null)
            {
                string productType = Alrovia.UI.Application.AlroviaApplication.Current.IsScout ? "Nearby" : "Places";
                // Tile id is the linked page plus "?Id=" and the category id, for example page P
                // and id 241 give "P?Id=241"; isFindPinToStart and UpdateSecondaryTile build the
                // same string.
                string tileId = selectedItem.LinkedPageName + "?Id=" + selectedItem.Category.Id;

                // The navigation path also carries the title; the whole path is URL-encoded as one
                // string when the tile URI is made.
                string navigationPath = selectedItem.LinkedPageName + "?Id=" + selectedItem.Category.Id + "&Title=" + selectedItem.Category.Name;

                if (!isFindPinToStart())
                {
                    string url = TilesHelper.MakeTileUri("HotCategory", EncoderHelper.UrlEncode(navigationPath));
                    // The small, medium and large tile images are all derived from the base name
                    // of the item's image file.
                    string imageBasePath = GetImageBasePath(selectedItem.ImageSource);
                    FlipTileData pintoStartData = TilesHelper.MakeFlipTileData(
                       TilesHelper.MakePinToStartSmallImage(imageBasePath),
                       TilesHelper.MakePinToStartMediumImage(imageBasePath),
                       selectedItem.Title,
                       string.Empty,
                       TilesHelper.MakePinToStartLargeImage(imageBasePath),
                       string.Empty,
                       string.Empty);
                    TilesHelper.CreateOrUpdateSecondaryTile(pintoStartData, url, tileId);
                    // Only the fixed set of category ids below sends a pin event; any other id
                    // pins silently.
                    switch (selectedItem.Category.Id)
                    {
                        case "374":
                            Kontagent.CustomEvent("ATM_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "2041":
                            Kontagent.CustomEvent("Food_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "241":
                            Kontagent.CustomEvent("Coffee_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "50500":
                            Kontagent.CustomEvent("Gas_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "221":
                            Kontagent.CustomEvent("Grocery_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "595":
                            Kontagent.CustomEvent("Lodging_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "181":
                            Kontagent.CustomEvent("Movies_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "900163":
                            Kontagent.CustomEvent("Nightlife_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "600":
                            Kontagent.CustomEvent("Parking_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "904090":
                            Kontagent.CustomEvent("Shopping_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "601":
                            Kontagent.CustomEvent("Transport_Pin_to_Start_Clicked", productType, 1);
                            break;
                        case "730":
                            Kontagent.CustomEvent("WiFi_Pin_to_Start_Clicked", productType, 1);
                            break;
                    }
                }
                else
                {
                    // The tile is looked up by the URL-encoded id, the same form isFindPinToStart
                    // checks.
                    TilesHelper.DeleteTile(EncoderHelper.UrlEncode(tileId));

                    // The unpin events use the same set of ids as the pin events; other ids send
                    // none.
                    switch (selectedItem.Category.Id)
                    {
                        case "374":
                            Kontagent.CustomEvent("ATM_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "2041":
                            Kontagent.CustomEvent("Food_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "241":
                            Kontagent.CustomEvent("Coffee_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "50500":
                            Kontagent.CustomEvent("Gas_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "221":
                            Kontagent.CustomEvent("Grocery_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "595":
                            Kontagent.CustomEvent("Lodging_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "181":
                            Kontagent.CustomEvent("Movies_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "900163":
                            Kontagent.CustomEvent("Nightlife_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "600":
                            Kontagent.CustomEvent("Parking_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "904090":
                            Kontagent.CustomEvent("Shopping_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "601":
                            Kontagent.CustomEvent("Transport_Unpin_to_Start_Clicked", productType, 1);
                            break;
                        case "730":
                            Kontagent.CustomEvent("WiFi_Unpin_to_Start_Clicked", productType, 1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the tiles already pinned for the current Items so that their title, images and
        /// navigation path match the latest category data. Items with no pinned tile are skipped,
        /// so this never creates new tiles.
        /// </summary>
        public void UpdateSecondaryTile()
        {
            if(null != Items && Items.Count > 0)
            {
                foreach (var item in Items)
                {
                    string tileId = item.LinkedPageName + "?Id=" + item.Category.Id;
                    string navigationPath = item.LinkedPageName + "?Id=" + item.Category.Id + "&Title=" + item.Category.Name;
                    if (TilesHelper.IsTileExist(EncoderHelper.UrlEncode(tileId)))
                    {
                        string url = TilesHelper.MakeTileUri("HotCategory", EncoderHelper.UrlEncode(navigationPath));
                        string imageBasePath = GetImageBasePath(item.ImageSource);
                        FlipTileData pintoStartData = TilesHelper.MakeFlipTileData(
                           TilesHelper.MakePinToStartSmallImage(imageBasePath),
                           TilesHelper.MakePinToStartMediumImage(imageBasePath),
                           item.Title,
                           string.Empty,
                           TilesHelper.MakePinToStartLargeImage(imageBasePath),
                           string.Empty,
                           string.Empty);
                        TilesHelper.CreateOrUpdateSecondaryTile(pintoStartData, url, EncoderHelper.UrlEncode(tileId));
                    }
                }
            }
        }

        #region Function

        /// <summary>
        /// Returns the file name after the last '/' cut at its first dot; for example
        /// "a/b/food_coffee.png" gives "food_coffee" and "a/x.y.png" gives "x". A null path, a path
        /// with no '/', or a path ending in '/' gives an empty string.
        /// </summary>
        private string GetImageBasePath(string path)
        {
            string imageBasePath = "";
            if (path != null)
            {
                int lastIndex = path.LastIndexOf('/');
                if (lastIndex != -1)
                {
                    string endStr = path.Substring(lastIndex + 1, path.Length - lastIndex - 1);
                    string[] splitArr = endStr.Split(new char[] { '.' });
                    imageBasePath = splitArr[0];
                }
            }

            return imageBasePath;
        }

        /// <summary>
        /// Reports whether a Start tile exists for selectedItem, using the same id as PintoStart,
        /// URL-encoded; it returns false when nothing is selected.
        /// </summary>
        private bool isFindPinToStart()
        {
            bool isFind = false;
            if (selectedItem != null)
            {
                string tileId = selectedItem.LinkedPageName + "?Id=" + selectedItem.Category.Id;
                isFind = TilesHelper.IsTileExist(EncoderHelper.UrlEncode(tileId));
            }

            return isFind;
        }
        #endregion


        /// <summary>
        /// Get the pin menu text for the selected item
        /// </summary>
        internal string GetPinToStartMenuText()
        {
            // Defaults to the pin label and switches to the unpin label when the selected item
            // already has a tile, so the menu text matches what PintoStart will do.
            string ret = StringResource.GetString("IDS_PIN_TO_START");
            if (isFindPinToStart())
            {
                ret = StringResource.GetString("IDS_UNPIN_TO_START");
            }
            return ret;
        }

        /// <summary>
        /// Judge whether the pin menu's status should be visible
        /// </summary>
        internal bool JudgePinMenuVisible()
        {
            // Defaults to visible when nothing is selected; only a selected category whose id is
            // "0" hides the menu.
            bool isVisible = true;
            if (selectedItem != null)
            {
                isVisible = (selectedItem.Category.Id != "0");
            }
            return isVisible;
        }
    }
}
