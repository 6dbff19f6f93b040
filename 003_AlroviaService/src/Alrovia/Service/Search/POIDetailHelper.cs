/*
 * Fetches the detail record for one POI and maps the protobuf response into the section types used
 * by POIDetail. GetPoiDetail builds the request from the POI's ids and DPI-scaled image sizes.
 * SendRequest serializes it and blocks on a ManualResetEventSlim until the response or failure
 * callback sets it. On a response, ParseDownloadResult deserializes the payload and passes each
 * section that is present to its parser, and each parser writes into the shared Result. Deal
 * descriptions and menu text pass through HandleHtmlSymbol, which turns a fixed set of HTML tags
 * into spaces.
 */
using Alrovia.Foundation.Primitives;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Text.RegularExpressions;
using Alrovia.Foundation.Network;
using com.alrovia.framework.protocol;
using ProtoBuf;

namespace Alrovia.Service.Search
{
    /// <summary>
    /// Sections stay null unless the response contained them. For example, Reviews is null when
    /// neither review provider is present.
    /// </summary>
    internal class POIDetailResult : AsyncOperationResult
    {
        public POIDetailMain Main { get; set; }
        public POIDetailMenu Menu { get; set; }
        public List<POIDetailGasPrice> GasPrice { get; set; }
        public List<POIDetailDeal> Deal { get; set; }

        public List<POIDetailReview> Reviews { get; set; }

    }

    //***Background Thread***
    //This is not thread safe class, caller should make sure there will be no concurrent issue
    internal class POIDetailHelper
    {
        public POIDetailResult Result { get; private set; }

        public POIDetailHelper()
        {
            // Starting as failed means a null POI, a null response body, an unexpected action id
            // or an empty payload all return IsSuccessful false.
            Result = new POIDetailResult()
            {
                IsSuccessful = false
            };
        }

        /// <summary>
        /// Regex patterns for self-closing br, b, li, ol and ul tags and for opening and closing b
        /// tags; \s* tolerates spaces inside the brackets. Opening li, ol and ul tags are not
        /// matched.
        /// </summary>
        private string[] _htmlFlagArray = new string[] 
        { 
            "<\\s*br\\s*/\\s*>", 
            "<\\s*b\\s*/\\s*>", 
            "<\\s*b\\s*>",
            "<\\s*/\\s*b\\s*>",
            "<\\s*li\\s*/\\s*>",
            "<\\s*ol\\s*/\\s*>",
            "<\\s*ul\\s*/\\s*>"
            //more can be added here
        };
        /// <summary>
        /// Matched to _htmlFlagArray by index, so both arrays must have the same length;
        /// HandleHtmlSymbol reads entry i from each. Every tag becomes a single space.
        /// </summary>
        private string[] _relacementArray = new string[]
        {
            " ",  //Flag 0
            " ",  //Flag 1
            " ",  //Flag 2
            " ",  //Flag 3
            " ",  //Flag 4
            " ",  //Flag 5
            " ",  //Flag 6
        };

        /// <summary>
        /// Sends nothing for a null poi and returns the still-failed Result. Otherwise it returns
        /// only after the blocking request has finished.
        /// </summary>
        internal POIDetailResult GetPoiDetail(POI poi, POIDetailParam para)
        {
            if (poi != null)
            {
                if(para == null)
                    para = new POIDetailParam();
                // Ids are parsed leniently, so a missing or non-numeric id is sent as 0;
                // categoryId is always 0.
                ProtoPoiDetailReq poiRequest = new ProtoPoiDetailReq() 
                { 
                    poiId = ParseId(poi.Identity), 
                    adsId = ParseId(poi.AdsId),
                    categoryId = 0,
                    menuHeight = para.MenuHeight,
                    menuWidth = para.MenuWidth,
                    logoHeight = para.LogoHeight,
                    logoWidth = para.LogoWidth                  
                };
                SendRequest(poiRequest);
            }
            return this.Result;
        }

        private void SendRequest(ProtoPoiDetailReq poiRequest)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            Serializer.Serialize(stream, poiRequest);
            // Released only by a handler whose sender carries RequestID 3013, which keeps
            // SendRequest blocked until this request ends.
            ManualResetEventSlim done = new ManualResetEventSlim(false);
            HttpCServerRequest request = new HttpCServerRequest();            
            request.Context = DataUtil.ExtractContentFromStream(stream);
            request.ActionID = "PoiDetails20";
            request.RequestID = 3013;
            request.Responsed += (sender, e) =>
            {
                HandleResponsed(request, sender, e, done);
            };
            request.Failed += (sender,e)=>{
                HandleError(request, sender, done, e);
            };
            request.Send();
            // Blocks the calling thread; POIDetail calls this from Task.Run for that reason.
            done.Wait();
        }

        private void HandleError(HttpCServerRequest request, object sender, ManualResetEventSlim done, NetworkErrorArgs e)
        {
            HttpCServerRequest _request = sender as HttpCServerRequest;
            if (_request != null && _request.RequestID == request.RequestID)
            {
                // The network error is stored as is, and IsSuccessful is forced false even if a
                // previous parse had set it.
                this.Result.Error = e.Error;
                this.Result.IsSuccessful = false;
                done.Set();
            }
        }

        private void HandleResponsed(HttpCServerRequest request, object sender, NetworkResponseArgs e, ManualResetEventSlim done)
        {
            HttpCServerRequest _request = sender as HttpCServerRequest;
            if (_request != null && _request.RequestID == request.RequestID)
            {
                // With a null body, done is set without parsing, so IsSuccessful stays false.
                if (e.Result != null)
                {
                    int FirstFlag = 0;
                    string actionID = ProtoBufUtility.GetActionId(e.Result, ref FirstFlag);
                    byte[] protoData = ProtoBufUtility.GetProtoData(e.Result, ref FirstFlag);
                    // A reply for another action is ignored, and the waiter is still released
                    // below with Result unchanged.
                    if (actionID == "PoiDetails20")
                    {
                        try
                        {
                            ParseDownloadResult(protoData);
                        }
                        catch (Exception)
                        {
                            // Sections parsed before the exception stay in Result, but the whole
                            // result is reported as failed.
                            this.Result.IsSuccessful = false;
                        }
                    }
                }
                done.Set();
            }
        }

        private void ParseDownloadResult(byte[] response)
        {
            if (response != null && response.Count() > 0 )
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream(response);
                ProtoPoiDetailResp detailResp = Serializer.Deserialize<ProtoPoiDetailResp>(stream);
                if (detailResp.main != null)
                {
                    ParsePOIMain(detailResp.main);
                }
                if (detailResp.menu != null)
                {
                    ParsePOIMenu(detailResp.menu);
                }
                if (detailResp.review != null)
                {
                    ParsePOIReview(detailResp.review);
                }
                if (detailResp.gasPrice != null && detailResp.gasPrice.Count > 0)
                {
                    ParseGasPrice(detailResp.gasPrice);
                }
                if (detailResp.deal != null && detailResp.deal.Count > 0)
                {
                    ParseDeal(detailResp.deal);
                }  
                // Set after all sections are parsed, so a thrown exception never leaves it true. A
                // server errorMessage below does not change it back to false.
                Result.IsSuccessful = true;
                if (detailResp.errorMessage != null && detailResp.errorMessage.Length > 0)
                {
                    HandleError(detailResp);
                }
            }            
        }

        private void HandleError(ProtoPoiDetailResp detailResp)
        {
            if (detailResp != null && detailResp.errorMessage != null && detailResp.errorMessage.Length > 0)
            {
                // Writes into the existing Error object rather than creating one, while the result
                // still counts as successful.
                Result.Error.Message = detailResp.errorMessage;
            }
        }

        /// <summary>
        /// Builds a new list each time. A deal whose fields are missing or empty keeps the
        /// defaults, with an empty name and description and a null image.
        /// </summary>
        private void ParseDeal(List<ProtoPoiDetailDeal> list)
        {
            if (list != null)
            {
                Result.Deal = new List<POIDetailDeal>();
                foreach (var item in list)
                {
                    POIDetailDeal deal = new POIDetailDeal();
                    if (item.name != null && item.name.Length > 0)
                    {
                        deal.Name = item.name;
                    }
                    if (item.description != null && item.description.Length > 0)
                    {
                        deal.Description = item.description;
                        deal.Description = HandleHtmlSymbol(deal.Description);
                    }
                    // An empty byte array counts as no image, so HasImage stays false.
                    if (item.dealImage != null && item.dealImage.Length > 0)
                    {
                        deal.Image = item.dealImage;
                    }
                    Result.Deal.Add(deal);
                }
            }
        }


        /// <summary>
        /// Missing or empty name and price fields keep the empty-string defaults from
        /// POIDetailGasPrice.
        /// </summary>
        private void ParseGasPrice(List<ProtoPoiDetailGasPrice> list)
        {
            if (list != null)
            {
                Result.GasPrice = new List<POIDetailGasPrice>();
                foreach (var item in list)
                {
                    POIDetailGasPrice price = new POIDetailGasPrice();
                    if (item.name != null && item.name.Length > 0)
                    {
                        price.Name = item.name;
                    }
                    if (item.price != null && item.price.Length > 0)
                    {
                        price.Price = item.price;
                    }
                    Result.GasPrice.Add(price);
                }
            }
        }

        private void ParsePOIReview(ProtoPoiDetailReview poiDetailReview)
        {           
            if (poiDetailReview != null)
            {
                //add the default order:yelp first, then tripadvisor.
                if (poiDetailReview.yelp != null 
                    || poiDetailReview.tripAdvisor != null)
                { 
                    // The list exists only when at least one provider is present; otherwise
                    // Reviews stays null.
                    Result.Reviews = new List<POIDetailReview>();
                }
                if (poiDetailReview.yelp != null)
                {
                    POIDetailReview review = new POIDetailReview() 
                    { Provider = POIReviewProvider.Yelp };                    
                    review.Url = poiDetailReview.yelp.url;
                    review.AverageRating = poiDetailReview.yelp.avgRating;
                    // The count is stored as text. A reviewCount of 42 becomes "42".
                    review.ReviewCount = poiDetailReview.yelp.reviewCount.ToString();
                    Result.Reviews.Add(review);
                }
                if (poiDetailReview.tripAdvisor != null)
                {
                    POIDetailReview review = new POIDetailReview() 
                    { Provider = POIReviewProvider.TripAdvisor };                    
                    review.Url = poiDetailReview.tripAdvisor.url;
                    review.AverageRating = poiDetailReview.tripAdvisor.avgRating;
                    review.ReviewCount = poiDetailReview.tripAdvisor.reviewCount.ToString();
                    Result.Reviews.Add(review);
                }
            }
        }

        /// <summary>
        /// Menu is created whenever the section exists, even if both text and image turn out empty.
        /// </summary>
        private void ParsePOIMenu(ProtoPoiDetailMenu poiDetailMenu)
        {
            if (poiDetailMenu != null)
            {
                Result.Menu = new POIDetailMenu();
                if (poiDetailMenu.menuText != null && poiDetailMenu.menuText.Length > 0)
                {
                    Result.Menu.MenuText = poiDetailMenu.menuText;
                    Result.Menu.MenuText = HandleHtmlSymbol(Result.Menu.MenuText);
                }
                if (poiDetailMenu.menuImage != null && poiDetailMenu.menuImage.Count() > 0)
                {
                    Result.Menu.MenuImage = poiDetailMenu.menuImage;
                }
            }
        }

        private void ParsePOIMain(ProtoPoiDetailMain poiDetailMain)
        {
            if (poiDetailMain != null)
            {
                Result.Main = new POIDetailMain();
                // IsOpen is copied unconditionally, while the text fields below keep their empty
                // defaults when the server sends null or an empty string.
                Result.Main.IsOpen = poiDetailMain.isOpen;
                if (poiDetailMain.description != null
                    && poiDetailMain.description.Length > 0)
                {
                    Result.Main.Description = poiDetailMain.description;
                }
                if (poiDetailMain.businessHours != null
                    && poiDetailMain.businessHours.Length > 0)
                {
                    Result.Main.BusinessHours = poiDetailMain.businessHours;
                }
                if (poiDetailMain.fullBusinessHours != null && poiDetailMain.fullBusinessHours.Count() > 0)
                {
                    // Replaces the empty default list with a copy of the server's entries.
                    Result.Main.FullBusinessHours = new List<string>();
                    foreach (var item in poiDetailMain.fullBusinessHours)
                    {
                        Result.Main.FullBusinessHours.Add(item);
                    }
                }
                if (poiDetailMain.logoImage != null && poiDetailMain.logoImage.Length > 0)
                {
                    Result.Main.Logo = poiDetailMain.logoImage;
                }
                if (poiDetailMain.adSource != null
                    && poiDetailMain.adSource.Length > 0)
                {
                    Result.Main.AdSource = poiDetailMain.adSource;
                }
            }
        }

        /// <summary>
        /// Returns 0 for null, empty, non-numeric or out-of-range input, because TryParse writes 0
        /// on failure. For example, "12345" gives 12345 and "12a" gives 0.
        /// </summary>
        private long ParseId(string poiId)
        {
            long result = 0;
            if (poiId != null && poiId.Length > 0)
            {
                long.TryParse(poiId, out result);
            }
            return result;          
        }

        //handle the HTML label and replace it.
        private string HandleHtmlSymbol(string content)
        {
            if(content != null)
            {
                // Applies the patterns in array order. For example, "Open<br/>daily" becomes "Open
                // daily" and "<b>Lunch</b>" becomes " Lunch ". A null content is returned as null.
                for(int i = 0; i < _htmlFlagArray.Length; i++)
                {
                    content = Regex.Replace(content, _htmlFlagArray[i], _relacementArray[i], RegexOptions.IgnorePatternWhitespace);
                }
            }            
            return content;
        }
     }

    
}
