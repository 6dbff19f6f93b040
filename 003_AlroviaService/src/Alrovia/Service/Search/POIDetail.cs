/*
 * Holds the loaded details of one POI, split into main info, menu, deals, gas prices, reviews and
 * movies, together with the request that fills them. LoadAsync runs on a thread-pool task because
 * POIDetailHelper and MovieHelper block while they wait for the network. GetDetail copies the
 * returned sections into the properties. For POIs in the "Movie" category, today's schedule is
 * also fetched into Movies. LoadMovie fetches a chosen day's schedule and returns it without
 * storing it. The Has methods tell which sections arrived, since every section starts null.
 */
using Alrovia.Foundation.Primitives;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Alrovia.Service.Search
{
    public class POIDetailMain
    {
        //default demension:80*80
        public byte[] Logo { get; set; }
        public string Description { get; set; }
        public string BusinessHours { get; set; }
        public List<string> FullBusinessHours { get; set; }
        public string AdSource { get; set; }
        public bool IsOpen { get; set; }

        /// <summary>
        /// Logo is left null, so HasLogo is false until image bytes are assigned.
        /// </summary>
        public POIDetailMain()
        {
            this.Description = String.Empty;
            this.BusinessHours = String.Empty;
            this.FullBusinessHours = new List<string>();
            this.AdSource = String.Empty;            
            this.IsOpen = false;
        }

        public bool HasLogo()
        {
            return (this.Logo != null);
        }

        public bool HasBusinessHours()
        {
            // Both null and empty count as having no hours.
            return !string.IsNullOrEmpty(this.BusinessHours);
        }
    }

    #region POIDetailDeal
    public class POIDetailMenu
    {
        public string MenuText { get; set; }
        public byte[] MenuImage { get; set; }


        public POIDetailMenu()
        {
            this.MenuText = String.Empty;
            this.MenuImage = null;
        }

        public bool HasImage()
        {
            return (this.MenuImage != null);
        }
    }

    public class POIDetailDeal
    {
        public String Name { get; set; }
        public String Description { get; set; }
        public byte[] Image { get; set; }
        

        public POIDetailDeal()
        {
            this.Name = String.Empty;
            this.Description = String.Empty;
            this.Image = null;
        }

        public bool HasImage()
        {
            return (this.Image != null);
        }

    }

    #endregion

    #region POIDetailGasPrice

    public class POIDetailGasPrice
    {
        public String Name { get; set; }
        public String Price { get; set; }


        public POIDetailGasPrice()
        {
            this.Name = String.Empty;
            this.Price = String.Empty;
        }
    }

    #endregion

    #region POIDetailReview


    public class POIDetailReview
    {
        public POIReviewProvider Provider { get; set; }
        public double AverageRating { get; set; }
        public string ReviewCount { get; set; }
        public string Url { get; set; }

        public POIDetailReview()
        {
            this.Provider= POIReviewProvider.Yelp;
            this.AverageRating = 0.0;
            this.ReviewCount = String.Empty;
            this.Url = String.Empty;
        }

    }

    #endregion

    #region POIDetailParam
    public class POIDetailParam
    {      
        public int MenuWidth { get; set; }
        public int MenuHeight { get; set; }
        public int LogoWidth { get; set; }
        public int LogoHeight { get; set; }

        private static double _screenRatio ;

        static POIDetailParam()
        {
            // Logical DPI divided by the 96 DPI baseline, computed once per process. At 96 DPI the
            // ratio is 1, and at 144 DPI it is 1.5.
            _screenRatio = Windows.Graphics.Display.DisplayProperties.LogicalDpi / 96f;
        }

        public POIDetailParam()
        {
            // The casts truncate. At a ratio of 1.5 the menu is 676.8 → 676 by 604.8 → 604, and
            // the logo is 120 by 120.
            MenuWidth = (int)(451.2 * _screenRatio);
            MenuHeight = (int)(403.2 * _screenRatio);
            LogoWidth = (int)(80.0 * _screenRatio);
            LogoHeight = (int)(80.0 * _screenRatio);
        }     
    }

    #endregion

    #region MovieItem
    public class MovieItem
    {
        public MovieItem()
        {
            // Both time lists start empty rather than null, so MovieHelper can add to them
            // directly.
            this.Showed = new List<string>();
            this.Unshow = new List<string>();
            this.Name = string.Empty;
        }

        public string Name { get; set; }
        public List<string> Showed { get; set; }
        public List<string> Unshow { get; set; }
    }
    #endregion

    /// <summary>
    /// POI detail information
    /// </summary>
    public class POIDetail
    {
        public POIDetailMain Main { get; set; }

        public POIDetailMenu Menu { get; set; }

        public List<POIDetailGasPrice> GasPrice { get; set; }

        public List<POIDetailDeal> Deal { get; set; }

        public List<POIDetailReview> Reviews { get; set; }

        public List<MovieItem> Movies { get; set; }

        /// <summary>
        /// All sections start null, so every Has method returns false until LoadAsync succeeds. poi
        /// may be null, and then the helper sends no request.
        /// </summary>
        public POIDetail(POI poi)
        {
            this.Main = null;
            this.Reviews = null;
            this.Deal = null;
            this.Menu = null;
            this.GasPrice = null;
            this.Movies = null;
            this._currentPOI = poi;
        }
        /// <summary>
        /// The returned result reflects only the detail request. A movie lookup that fails leaves
        /// Movies unchanged and does not affect success. A null para makes the helper build a
        /// default DPI-scaled POIDetailParam.
        /// </summary>
        public async Task<AsyncOperationResult> LoadAsync(POIDetailParam para = null)
        {
            return await Task<AsyncOperationResult>.Run(() =>
            {
                AsyncOperationResult result = GetDetail(para);
                if (IsMoviePOI(_currentPOI))
                {
                    // Runs after GetDetail on the same background thread, so the two requests are
                    // made one after the other.
                    GetMovieInfo(_currentPOI);
                }
                return result;
            });
        }

        /// <summary>
        /// Returns a new, empty MovieResult when there is no POI or it is not a movie POI. The
        /// fetched schedule is returned to the caller and not written to Movies.
        /// </summary>
        public async Task<MovieResult> LoadMovie(DateTime what)
        {
            MovieResult result = new MovieResult();
            if (_currentPOI != null && IsMoviePOI(_currentPOI))
            {
                result = await Task<MovieResult>.Run(() =>
                {
                    // A fresh helper per call, because MovieHelper appends to its Result and would
                    // otherwise mix days.
                    MovieHelper movieHelper = new MovieHelper();
                    movieHelper.GetMovieInfo(_currentPOI, what);
                    return movieHelper.Result;
                });
            }
            return result;
        }

        public bool HasMain()
        {
            return (this.Main != null);
        }

        public bool HasMenu()
        {
            return (this.Menu != null);
        }

        public bool HasDeal()
        {
            return (this.Deal != null && this.Deal.Count > 0);
        }

        public bool HasGasPrice()
        {
            return (this.GasPrice != null && this.GasPrice.Count > 0);
        }

        public bool HasReview()
        {
            return (this.Reviews != null && this.Reviews.Count > 0);
        }

        public bool HasMovie()
        {
            return (this.Movies != null && this.Movies.Count > 0);
        }

        /// <summary>
        /// Copies the error only on failure. On success it takes the sections by reference from the
        /// helper's result, so an absent section overwrites any earlier value with null.
        /// </summary>
        private AsyncOperationResult GetDetail(POIDetailParam para)
        {
            AsyncOperationResult result = new AsyncOperationResult();
            POIDetailHelper helper = new POIDetailHelper();
            POIDetailResult _result = helper.GetPoiDetail(_currentPOI, para);
            if (!_result.IsSuccessful)
            {
                result.Error = _result.Error;
            }
            result.IsSuccessful = _result.IsSuccessful;
            if (_result.IsSuccessful)
            {
                this.Main = _result.Main;
                this.Reviews = _result.Reviews;
                // For lodging POIs only the first Yelp entry is removed. The loop breaks right
                // after RemoveAt, so the index shift from the removal never affects the next
                // iteration.
                if (IsLodgingPOI(_currentPOI) && HasReview())
                {
                    for (int i = 0; i < Reviews.Count; i++)
                    {
                        if (Reviews[i] != null && Reviews[i].Provider == POIReviewProvider.Yelp)
                        {
                            Reviews.RemoveAt(i);
                            break;
                        }
                    }
                }
                this.Deal = _result.Deal;
                this.Menu = _result.Menu;
                this.GasPrice = _result.GasPrice;
            }
            return result;
        }

        private void GetMovieInfo(POI poi)
        {
            MovieHelper movieHelper = new MovieHelper();
            // Uses the current date. Movies is assigned only when the lookup succeeded, otherwise
            // it keeps its previous value.
            movieHelper.GetMovieInfo(poi, DateTime.Now);
            if (movieHelper.Result.IsSuccessful)
            {
                Movies = movieHelper.Result.Result;              
            }           
        }

        private bool IsMoviePOI(POI poi)
        {
            // A null POI is treated as not a movie theater.
            if (poi != null && poi.HasCategory("Movie"))
            {
                return true;
            }
            return false;
        }

        private bool IsLodgingPOI(POI poi)
        {
            // Same null handling as IsMoviePOI, checking for the "Lodging" category.
            if (poi != null && poi.HasCategory("Lodging"))
            {
                return true;
            }
            return false;
        }

        private POI _currentPOI;
    }
}
