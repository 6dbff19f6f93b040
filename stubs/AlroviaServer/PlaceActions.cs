// Stands in for the back end's place services: PoiDetails20 (hours, description, menu, reviews, gas prices and
// deals of one POI), lookUpMovie (a cinema's shows on a date), I18NWeather (the weather of the nearest city)
// CsvrAdJuggler (the house ads of the types asked) and BillBoardAds (the billboard ads of a navigation session).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    internal static class PlaceActions
    {
        private const long LODGING = 595;
        private const double WEATHER_RADIUS_KM = 100;
        private const double THEATER_RADIUS_M = 500;

        public static void Register(BackEnd server)
        {
            server.Add<ProtoPoiDetailReq>("PoiDetails20", PoiDetails);
            server.Add<ProtoMovieListReq>("lookUpMovie", LookUpMovie);
            server.Add<ProtoWeatherReq>("I18NWeather", Weather);
            server.Add<ProtoAdjugglerReq>("CsvrAdJuggler", AdJuggler);
            server.Add<ProtoBillBoardAdsReq>("BillBoardAds", BillBoardAds);
        }

        private static object PoiDetails(Call call, ProtoPoiDetailReq req)
        {
            ProtoPoiDetailResp resp = new ProtoPoiDetailResp();
            Place poi = call.Data.FindPoi(req.poiId);
            if (poi == null)
            {
                resp.errorMessage = "No details for POI " + req.poiId;
                return resp;
            }

            resp.main = new ProtoPoiDetailMain();
            resp.main.isOpen = IsOpen(poi, DateTime.Now.TimeOfDay);
            resp.main.description = poi.Description ?? string.Empty;
            resp.main.businessHours = Hours(poi);
            foreach (string day in CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedDayNames)
            {
                resp.main.fullBusinessHours.Add(day + " " + Hours(poi));
            }
            if (poi.Menu != null)
            {
                resp.menu = new ProtoPoiDetailMenu { menuText = poi.Menu };
            }
            if (poi.Reviews.Count > 0)
            {
                // the review site's page is this server's page of the POI's reviews
                ProtoPoiReviewDetail detail = new ProtoPoiReviewDetail
                {
                    url = call.Server.BaseUrl + "pages/reviews/" + poi.Id,
                    avgRating = poi.Rating,
                    reviewCount = poi.Reviews.Count
                };
                resp.review = new ProtoPoiDetailReview();
                if (call.Data.InCategory(poi, LODGING))
                {
                    resp.review.tripAdvisor = detail;
                }
                else
                {
                    resp.review.yelp = detail;
                }
            }
            foreach (GasPrice price in poi.GasPrices)
            {
                resp.gasPrice.Add(new ProtoPoiDetailGasPrice { name = price.Name, price = price.Price });
            }
            if (poi.Deal != null)
            {
                resp.deal.Add(new ProtoPoiDetailDeal { name = poi.Deal.Name, description = poi.Deal.Description });
            }
            return resp;
        }

        public static bool IsOpen(Place poi, TimeSpan now)
        {
            TimeSpan open, close;
            if (!TryTime(poi.Open, out open) || !TryTime(poi.Close, out close))
            {
                return false;
            }
            return close > open ? now >= open && now < close : now >= open || now < close;
        }

        private static string Hours(Place poi)
        {
            if (poi.Open == null || poi.Close == null)
            {
                return string.Empty;
            }
            return poi.Open == "00:00" && poi.Close == "24:00" ? "Open 24 hours" : poi.Open + " - " + poi.Close;
        }

        private static bool TryTime(string text, out TimeSpan time)
        {
            time = TimeSpan.Zero;
            string[] parts = (text ?? string.Empty).Split(':');
            int hours, minutes;
            if (parts.Length != 2 || !int.TryParse(parts[0], out hours) || !int.TryParse(parts[1], out minutes))
            {
                return false;
            }
            time = new TimeSpan(hours, minutes, 0);
            return true;
        }

        /// <summary>
        /// The shows of the cinema asked for (by id, else the cinema at the address) on the date asked, from startIndex.
        /// </summary>
        private static object LookUpMovie(Call call, ProtoMovieListReq req)
        {
            ProtoMovieListResp resp = new ProtoMovieListResp();
            Place theater = call.Data.FindPoi(req.theaterId);
            if ((theater == null || theater.Shows.Count == 0) && req.address != null)
            {
                double lat = Geo.Degrees(req.address.lat), lon = Geo.Degrees(req.address.lon);
                theater = call.Data.Pois.Where(p => p.Shows.Count > 0 && p.MetersTo(lat, lon) <= THEATER_RADIUS_M)
                    .OrderBy(p => p.MetersTo(lat, lon)).FirstOrDefault();
            }
            DateTime date;
            if (theater == null || !DateTime.TryParseExact(req.searchDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return resp;
            }
            string day = ((int)date.DayOfWeek).ToString();
            foreach (Show show in theater.Shows.Where(s => s.Days == null || s.Days.Contains(day)).Skip(Math.Max(0, req.startIndex)))
            {
                ProtoMovieItem movie = new ProtoMovieItem { name = show.Name, scheduleItem = new ProtoMovieScheduleItem() };
                movie.scheduleItem.showPageTimes.AddRange(show.Times);
                resp.moiveList.Add(movie);
            }
            return resp;
        }

        /// <summary>
        /// The current weather of the nearest city within 100 km (temperature in Fahrenheit, as the app converts it).
        /// </summary>
        private static object Weather(Call call, ProtoWeatherReq req)
        {
            ProtoWeatherResp resp = new ProtoWeatherResp();
            Place city = null;
            if (req.location != null)
            {
                double lat = Geo.Degrees(req.location.lat), lon = Geo.Degrees(req.location.lon);
                city = call.Data.Cities.Where(c => c.Weather != null && c.MetersTo(lat, lon) <= WEATHER_RADIUS_KM * 1000)
                    .OrderBy(c => c.MetersTo(lat, lon)).FirstOrDefault();
            }
            if (city == null)
            {
                resp.errorMessage = "No weather for this place";
                return resp;
            }
            resp.view = new ProtoWeatherView();
            resp.view.currentWeatherInfo = new ProtoWeatherInfo { weatherCode = city.Weather.Code, temp = city.Weather.Temp };
            return resp;
        }

        /// <summary>
        /// The ads of each type asked for; an empty type asks for all.
        /// </summary>
        private static object AdJuggler(Call call, ProtoAdjugglerReq req)
        {
            ProtoAdjugglerResp resp = new ProtoAdjugglerResp();
            foreach (Ad ad in call.Data.Resources.Ads)
            {
                if (req.AdsType.Any(t => string.IsNullOrEmpty(t.type) || string.Equals(t.type, ad.Type, StringComparison.OrdinalIgnoreCase)))
                {
                    resp.result.Add(new ProtoAdsResult { type = ad.Type, value = ad.Value });
                }
            }
            return resp;
        }

        /// <summary>
        /// The next billboard ad of the data set that the navigation session (navSessionID, else routeId) has not
        /// had yet, with its place (the POI it names: name, address, phone, and its description as the ad's message);
        /// none once it has had them all. The request's points are not matched: ProtoPoint carries no
        /// coordinates in this protocol, and the app sends none.
        /// </summary>
        private static object BillBoardAds(Call call, ProtoBillBoardAdsReq req)
        {
            ProtoBillBoardAdsResp resp = new ProtoBillBoardAdsResp();
            string session = !string.IsNullOrEmpty(req.navSessionID) ? req.navSessionID : req.routeId != 0 ? req.routeId.ToString() : null;
            if (session == null)
            {
                resp.status = 1;
                resp.errorMessage = "No navigation session";
                return resp;
            }
            string key = call.UserKey + " " + session;
            return call.Store.Change(() =>
            {
                ProtoProperty shown = call.Store.AdSessions.FirstOrDefault(p => p.key == key);
                if (shown == null)
                {
                    shown = new ProtoProperty { key = key, value = "0" };
                    call.Store.AdSessions.Add(shown);
                }
                int count = int.Parse(shown.value);
                if (count < call.Data.Resources.BillBoardAds.Count)
                {
                    ProtoBillBoardAds ad = call.Data.Resources.BillBoardAds[count];
                    Place place = call.Data.FindPoi(ad.poi.poiId);
                    resp.billBoardAds.Add(new ProtoBillBoardAds
                    {
                        adsId = ad.adsId,
                        initialViewTime = ad.initialViewTime,
                        detailViewTime = ad.detailViewTime,
                        poiViewTime = ad.poiViewTime,
                        expirationTime = ad.expirationTime,
                        adsUrl = ad.adsUrl.Replace("{base}", call.Server.BaseUrl),
                        adsSource = ad.adsSource,
                        poi = new ProtoBasePoi
                        {
                            poiId = place.Id,
                            bizPoi = new ProtoBizPoi { brand = place.Name, phoneNumber = place.Phone, address = place.ToStop() },
                            basePoiExtraInfo = new ProtoBasePoiExtraInfo { message = place.Description, sourceAdId = ad.adsId.ToString() }
                        }
                    });
                    shown.value = (count + 1).ToString();
                }
                return resp;
            });
        }
    }
}
