using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Alrovia.Foundation.Network;
using AlroviaServer;
using com.alrovia.framework.protocol;
using ProtoBuf;
using Tn.NavSdk.Events.CX;
using Tn.NavSdk.Services.CX;
using Xunit;

namespace Alrovia.Tests
{
    /// <summary>The back-end stand-in, started in-process on a free loopback port, memory store.</summary>
    public class BackEndFixture : IDisposable
    {
        public BackEnd Server { get; }

        public BackEndFixture()
        {
            // Binding port 0 lets the OS pick a free loopback port; the probe is stopped once the
            // port is read, so the back-end can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The data set is read from the data folder beside the test binaries.
            Server = new BackEnd(DataSet.Load(Path.Combine(AppContext.BaseDirectory, "data")), Store.Open(null));
            Server.Start(port);
        }

        /// <summary>
        /// Runs after the last test of the class that shares this fixture.
        /// </summary>
        public void Dispose() => Server.Stop();
    }

    /// <summary>
    /// Each request family of the app and the engine, against the stand-in: the C-server requests framed as the app's
    /// HttpCServerRequest frames them (profile frame, then the request frame) and sent with the Foundation's
    /// HttpNetworkRequest; the engine's calls as its JSON GETs.
    /// </summary>
    public class AlroviaServerTests : IClassFixture<BackEndFixture>
    {
        private const double Lat = 37.3861, Lon = -122.0839; // downtown Mountain View
        private readonly BackEnd _server;

        public AlroviaServerTests(BackEndFixture fixture) => _server = fixture.Server;

        /// <summary>
        /// Each frame is a 4-byte big-endian length of the UTF-8 action id, the id bytes, a 4-byte
        /// length of the protobuf body, then the body. For example, "Login" starts 00 00 00 05
        /// followed by its five bytes.
        /// </summary>
        private static byte[] Frame(string action, object message)
        {
            var stream = new MemoryStream();
            // The non-generic serializer is used because the message arrives typed as object, so
            // protobuf-net serializes it by its runtime type.
            Serializer.NonGeneric.Serialize(stream, message);
            byte[] id = Encoding.UTF8.GetBytes(action), content = stream.ToArray();
            return Int(id.Length).Concat(id).Concat(Int(content.Length)).Concat(content).ToArray();
        }

        /// <summary>
        /// Big-endian, most significant byte first; each cast keeps the low 8 bits. For example,
        /// 300 gives 00 00 01 2C.
        /// </summary>
        private static byte[] Int(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        /// <summary>The answer's frames: action id and proto bytes.</summary>
        private List<(string Action, byte[] Content)> Post(string action, object request, ProtoUserProfile profile = null)
        {
            // Bridges the request's callbacks to a blocking wait, so tests can read the answer
            // synchronously.
            var done = new TaskCompletionSource<byte[]>();
            var http = new HttpNetworkRequest
            {
                RequestUri = new Uri(_server.BaseUrl + "user"),
                Context = Frame("profile", profile ?? new ProtoUserProfile()).Concat(Frame(action, request)).ToArray(),
                Responsed = (s, e) => done.TrySetResult(e.Result),
                Failed = (s, e) => done.TrySetException(new Exception(action + " failed: " + e.Error.Message))
            };
            http.Send();
            // Gives up after 20 seconds with a TimeoutException named by the action; a Failed
            // callback surfaces through Result as an exception.
            byte[] body = done.Task.Wait(TimeSpan.FromSeconds(20)) ? done.Task.Result : throw new TimeoutException(action);
            var frames = new List<(string, byte[])>();
            // Reads frames back in the layout Frame writes until the body is used up; an empty
            // body gives an empty list.
            for (int offset = 0; offset < body.Length;)
            {
                // Shifts bind tighter than |, so the four bytes reassemble into one big-endian
                // int.
                int idLength = body[offset] << 24 | body[offset + 1] << 16 | body[offset + 2] << 8 | body[offset + 3];
                string id = Encoding.UTF8.GetString(body, offset + 4, idLength);
                offset += 4 + idLength;
                int length = body[offset] << 24 | body[offset + 1] << 16 | body[offset + 2] << 8 | body[offset + 3];
                frames.Add((id, body.Skip(offset + 4).Take(length).ToArray()));
                offset += 4 + length;
            }
            return frames;
        }

        /// <summary>
        /// The answer's first frame must carry the request's own action id; frames[0] throws if the
        /// server answered nothing.
        /// </summary>
        private T Send<T>(string action, object request, ProtoUserProfile profile = null)
        {
            var frames = Post(action, request, profile);
            Assert.Equal(action, frames[0].Action);
            return Serializer.Deserialize<T>(new MemoryStream(frames[0].Content));
        }

        /// <summary>
        /// Coordinates go over the wire in integer units of 1e-5 degree, for example 37.39405
        /// becomes 3739405. Rounding before the cast keeps a value just under a whole unit from
        /// being truncated down.
        /// </summary>
        private static ProtoStop Stop(double lat, double lon, string label) =>
            new ProtoStop { lat = (int)Math.Round(lat * 1e5), lon = (int)Math.Round(lon * 1e5), label = label };

        /// <summary>
        /// One resource type with one version. These tests send "0" to receive a resource and the
        /// server's own version to receive nothing.
        /// </summary>
        private static ProtoSyncResourceInfo Info(string type, string version) { var i = new ProtoSyncResourceInfo { type = type }; i.version.Add(version); return i; }

        [Fact]
        public void ResourceSyncGivesTheLocatorOnThisServerAndOnlyWhatIsNew()
        {
            var req = new ProtoCombinationSyncResourceReq();
            foreach (var type in new[] { "SERVICE_LOCATOR", "SERVER_DRIVEN_PARAMETER", "RESOURCE_FORMAT", "HOT_POI_CATEGORY", "POI_CATEGORY_TREE", "ACE40_TEMPLATE", "FEEDBACK" })
                req.syncResourceInfo.Add(Info(type, "0"));
            // The audio format in the profile frame should come back in the response.
            var resp = Send<ProtoSyncResourceResp>("CombinationSyncResource", req, new ProtoUserProfile { audioFormat = "wav" });

            // as AlroviaService.ParseServiceMapping reads it: action -> urlItem[0] + serviceDomainName
            var urls = resp.serviceMapping.serviceItems.SelectMany(i => i.actions.Select(a => (a, i.urlItem[0] + i.serviceDomainName))).ToDictionary(p => p.a, p => p.Item2);
            // The server's own actions plus the ones the engine calls must all point at this
            // server.
            foreach (var action in _server.Actions.Concat(new[] { "PoiSearch", "Geocoding", "ReverseGeocoding", "MapRegions" }))
                Assert.StartsWith(_server.BaseUrl, urls[action]);
            Assert.Contains("TERMS_AND_CONDITIONS_URL=" + _server.BaseUrl + "pages/terms", resp.sdp.commonKeyValue);
            Assert.Equal("wav", resp.audioFormat);
            Assert.Contains(resp.hotCategory.hotCategories, c => c.id == 50500 && c.name == "Gas Stations");
            Assert.Contains(resp.bizCategory.category.Single(c => c.name == "Food").category, c => c.name == "Pizza");
            // the two-box address form: street on line 0, city/state/zip on line 1; a feedback form of each type
            Assert.Equal(new[] { "0 HOUSE_NUMBER,STREET", "1 CITY,STATE,POSTAL_CODE" }, resp.ace40Template.field.Where(f => f.region == "US").Select(f => f.line + " " + f.name));
            Assert.Equal(new[] { "generic", "poilist", "poidetail", "rateme" }, resp.feedback.feedback.Where(f => f.items.Count > 0).Select(f => f.type));

            // Sends back the versions just received, so the server should leave each of those
            // resources out of its answer.
            var again = new ProtoCombinationSyncResourceReq();
            again.syncResourceInfo.Add(Info("SERVICE_LOCATOR", resp.serviceMapping.serviceVersion));
            again.syncResourceInfo.Add(Info("POI_CATEGORY_TREE", resp.bizCategoryVersion));
            again.syncResourceInfo.Add(Info("ACE40_TEMPLATE", resp.ace40Template.version));
            again.syncResourceInfo.Add(Info("FEEDBACK", resp.feedback.version));
            var upToDate = Send<ProtoSyncResourceResp>("CombinationSyncResource", again);
            Assert.Null(upToDate.serviceMapping);
            Assert.Null(upToDate.bizCategory);
            Assert.Null(upToDate.ace40Template);
            Assert.Null(upToDate.feedback);

            // Coordinates are strings in 1e-5 degree units, for example 37.3861 becomes "3738610".
            var cities = Send<ProtoCacheCitiesResp>("CacheCities", new ProtoCacheCitiesReq { lat = "3738610", lon = "-12208390" });
            Assert.Equal((byte)2, cities.cityData[0]); // the nearest city first: "US" ...
            Assert.Equal("Mountain View", Encoding.UTF8.GetString(cities.cityData, 3 + 3 + 6 + 8 + 1, 13));
        }

        [Fact]
        public void AdsComeFromTheDataSetAndEachBillboardOncePerNavigation()
        {
            // Asks only for TIP ads; the data set holds two of them.
            var tips = new ProtoAdjugglerReq();
            tips.AdsType.Add(new ProtoAdsType { type = "TIP" });
            Assert.Equal(2, Send<ProtoAdjugglerResp>("CsvrAdJuggler", tips).result.Count);

            // Billboards are tracked per navigation session id. In this session the first call
            // gives the review-page ad, the second gives 7002, and the third gives none.
            var route = new ProtoBillBoardAdsReq { navSessionID = "route1-1" };
            var first = Send<ProtoBillBoardAdsResp>("BillBoardAds", route).billBoardAds.Single();
            Assert.Equal(_server.BaseUrl + "pages/reviews/1001", first.adsUrl);
            Assert.Equal(7002, Send<ProtoBillBoardAdsResp>("BillBoardAds", route).billBoardAds.Single().adsId);
            // none left: the answer is status 0 alone, written out (field 1, value 0)
            Assert.Equal(new byte[] { 0x08, 0x00 }, Post("BillBoardAds", route)[0].Content);
            // A new session gets 7001 again, which shows that the once-per-navigation rule resets
            // with the session id.
            Assert.Equal(7001, Send<ProtoBillBoardAdsResp>("BillBoardAds", new ProtoBillBoardAdsReq { navSessionID = "route2-1" }).billBoardAds.Single().adsId);
            // Without a session id the server answers status 1.
            Assert.Equal(1, Send<ProtoBillBoardAdsResp>("BillBoardAds", new ProtoBillBoardAdsReq()).status);
        }

        [Fact]
        public void CreateAccountThenLogIn()
        {
            // Post is used instead of Send because CreateAccount answers two frames: the account
            // status first and the profile carrying the new user id second.
            var create = Post("CreateAccount", new ProtoUserProfile { credentialType = "EMAIL", credentialID = "ann@example.com", credentialPassword = "secret", deviceID = "dev-1" });
            string userId = Serializer.Deserialize<ProtoUserProfile>(new MemoryStream(create[1].Content)).userId;
            Assert.Equal("profile", create[1].Action);
            Assert.Equal("New", Serializer.Deserialize<ProtoSyncPurchasedResp>(new MemoryStream(create[0].Content)).accountStatus);
            // The same address in different case counts as an existing account, so the e-mail
            // comparison ignores case.
            Assert.Equal("EmailAccountExist", Send<ProtoSyncPurchasedResp>("CreateAccount", new ProtoUserProfile { credentialType = "EMAIL", credentialID = "ANN@example.com", credentialPassword = "other" }).accountStatus);

            Assert.Equal("EmailPasswordError", Send<ProtoSyncPurchasedResp>("Login", new ProtoUserProfile { credentialType = "EMAIL", credentialID = "ann@example.com", credentialPassword = "wrong" }).accountStatus);
            // A successful login also returns two frames, and the profile must carry the id
            // created above.
            var login = Post("Login", new ProtoUserProfile { credentialType = "EMAIL", credentialID = "ann@example.com", credentialPassword = "secret" });
            var purchased = Serializer.Deserialize<ProtoSyncPurchasedResp>(new MemoryStream(login[0].Content));
            Assert.Equal("Normal", purchased.accountStatus);
            Assert.Contains(purchased.featureList, f => f.key == "FE_DSR" && f.value == "NeedPurchase");
            Assert.Equal(userId, Serializer.Deserialize<ProtoUserProfile>(new MemoryStream(login[1].Content)).userId);

            // a purchase is never granted
            Assert.Equal(17, Send<ProtoPurchaseResp>("Purchase", new ProtoPurchaseReq { offerCode = "SCOUT_VOICE_1M" }, new ProtoUserProfile { userId = userId }).status);
        }

        /// <summary>The engine stand-in's listener: the first answer or error of each kind.</summary>
        private class Places : PointOfInterestListener
        {
            /// <summary>
            /// Errors and responses complete the same source, so Wait's type check tells them
            /// apart.
            /// </summary>
            public readonly TaskCompletionSource<CxEvent> Search = new(), Address = new(), Reverse = new();
            public void onPoiSearchResponse(PoiSearchResponse e) => Search.TrySetResult(e);
            public void onPoiSearchError(PoiSearchError e) => Search.TrySetResult(e);
            public void onAutocompleteAddressResponse(AutocompleteAddressResponse e) => Address.TrySetResult(e);
            public void onAutocompleteAddressError(AutocompleteAddressError e) => Address.TrySetResult(e);
            public void onReverseGeocodeResponse(ReverseGeocodeResponse e) => Reverse.TrySetResult(e);
            public void onReverseGeocodeError(ReverseGeocodeError e) => Reverse.TrySetResult(e);
            /// <summary>
            /// Suggestions are not awaited by any test.
            /// </summary>
            public void onSearchSuggestion(SearchSuggestion e) { }
        }

        /// <summary>Hands the engine the locator this server gives, as AlroviaService.UpdateServiceLocatorToSDK does, and listens.</summary>
        private Places Engine()
        {
            // Only the locator is requested, at version 0, so it always comes back.
            var req = new ProtoCombinationSyncResourceReq();
            req.syncResourceInfo.Add(Info("SERVICE_LOCATOR", "0"));
            var update = new ServiceLocatorUpdateRequest();
            foreach (var item in Send<ProtoSyncResourceResp>("CombinationSyncResource", req).serviceMapping.serviceItems)
                foreach (var action in item.actions)
                {
                    // One engine Service per action, with its URL built the same way the resource
                    // test builds it.
                    var service = new Tn.NavSdk.Events.CX.Service();
                    service.setName(action);
                    service.setUrl(item.urlItem[0] + item.serviceDomainName);
                    update.appendServices(service);
                }
            UserManagementServiceProxy.serviceLocatorUpdate(update);
            var places = new Places();
            // The listener stays registered until the caller removes it.
            PointOfInterestServiceProxy.addListener(places);
            return places;
        }

        /// <summary>
        /// WaitAsync throws after 20 seconds. IsType fails when the error event of that kind
        /// arrived instead of the expected response.
        /// </summary>
        private static T Wait<T>(TaskCompletionSource<CxEvent> answer) => Assert.IsType<T>(answer.Task.WaitAsync(TimeSpan.FromSeconds(20)).Result);

        /// <summary>
        /// Each call registers its own listener and removes it after the first search answer.
        /// Category 0 makes a general search; any other value searches that category id.
        /// </summary>
        private static List<string> Search(string words, int category, SortBy sort)
        {
            var places = new Places();
            PointOfInterestServiceProxy.addListener(places);
            var near = new PointOfInterest();
            var location = new Location();
            location.setLatitude(Lat);
            location.setLongitude(Lon);
            near.setLocation(location);
            var request = new PoiSearchRequest();
            request.setQueryString(words);
            request.setCategoryToSearch(category);
            request.setSearchType(category == 0 ? SearchType.General : SearchType.CategorySearch);
            request.setSortBy(sort);
            request.setMaxNumberOfResults(10);
            request.setNearPoi(near);
            PointOfInterestServiceProxy.poiSearch(request);
            var found = Wait<PoiSearchResponse>(places.Search);
            PointOfInterestServiceProxy.removeListener(places);
            // Names are returned in the order the server sent them, which is what the sort
            // assertions check.
            return Enumerable.Range(0, found.resultsCount()).Select(i => found.getResults(i).getPoi().getName()).ToList();
        }

        [Fact]
        public void EngineSearchAndGeocodingAskTheServerAtTheLocatorUrls()
        {
            // Engine is called here only to push the locator; its listener is removed at once,
            // because Search adds its own.
            PointOfInterestServiceProxy.removeListener(Engine());
            // a word near a point: the matching places, nearest first; a word matching nothing: none
            Assert.Equal(new[] { "Castro Coffee House", "Murphy Street Coffee", "University Cafe" }, Search("coffee", 0, SortBy.Distance));
            Assert.Empty(Search("zebra", 0, SortBy.Default));
            // Category 50500 is the gas category, with results sorted by price.
            Assert.Equal(new[] { "Sunnyvale Fuel Stop", "Valley Fuel", "Bayline Gas", "California Ave Gas" }, Search("Gas Stations", 50500, SortBy.Price));
            Assert.Equal(new[] { "PAO - Palo Alto Airport", "SJC - San Jose International Airport", "SFO - San Francisco International Airport",
                "OAK - Oakland International Airport" }, Search("Airports", 602, SortBy.Distance));

            // This listener is kept for the autocomplete and reverse-geocode answers and removed
            // at the end.
            var places = Engine();
            var typed = new Tn.NavSdk.Events.CX.Address();
            typed.setFormattedAddress("500 Castro Street, Mountain View");
            var partial = new AutocompleteAddressRequest();
            partial.setPartialAddress(typed);
            PointOfInterestServiceProxy.autocompleteAddress(partial);
            // The typed "Street" comes back as "St", the street form the data set stores.
            Assert.Equal("500 Castro St", Wait<AutocompleteAddressResponse>(places.Address).getMatches(0).getPoi().getAddress().getStreetName());

            var point = new Location();
            point.setLatitude(37.44362);
            point.setLongitude(-122.16065);
            var reverse = new ReverseGeocodeRequest();
            reverse.setLoc(point);
            PointOfInterestServiceProxy.reverseGeocode(reverse);
            Assert.Equal("250 Hamilton Ave", Wait<ReverseGeocodeResponse>(places.Reverse).getPoi().getAddress().getStreetName());
            PointOfInterestServiceProxy.removeListener(places);
        }

        [Fact]
        public void FavouriteAndHomeSyncedUpComeBackOnTheNextFetch()
        {
            // The user id in the profile frame is what the server files the stops under.
            var profile = new ProtoUserProfile { userId = "fav-user" };
            var sync = new ProtoSyncNewStopsReq();
            // Id -1 marks a new favourite; the server answers with the id it assigned, which the
            // fetch is matched against.
            sync.addedFavorites.Add(new ProtoStopPoiWrapper { id = -1, label = "Blue Door Pizza", stop = Stop(37.39405, -122.0785, "Blue Door Pizza") });
            long id = Send<ProtoSyncNewStopsResp>("SyncNewStops", sync, profile).syncNewStops.addedFavorites.Single().id;
            var home = new ProtoSyncPreferenceReq { type = 1, needUpdateHomeAddress = true, homeAddress = Stop(37.3899, -122.0812, "Home") };
            Send<ProtoSyncPreferenceResp>("SyncPreference", home, profile);

            var all = Send<ProtoFetchAllStopsResp>("FetchAllStops", new ProtoFetchAllStopsReq(), profile);
            Assert.Equal("Blue Door Pizza", all.favoriteStops.Single(f => f.id == id).label);
            Assert.Equal("Home", all.homeStops.label);
            // A different user id sees none of these favourites, so stops are kept per user.
            Assert.Empty(Send<ProtoFetchAllStopsResp>("FetchAllStops", new ProtoFetchAllStopsReq(), new ProtoUserProfile { userId = "someone-else" }).favoriteStops);
        }

        [Fact]
        public void ShareEtaShortLinkShowsTheLatestEta()
        {
            var http = new System.Net.Http.HttpClient();
            // The answer to the tinyurl call is the short link itself; its last path segment is
            // used as the session for the ETA update.
            string link = http.GetStringAsync(_server.BaseUrl + "v1/tinyurl?token=&dt=" + Uri.EscapeDataString("1 Main St@37.39,-122.08") + "&name=Home&context=shareETA&timestamps=1").Result;
            // An eta of 600 seconds should show on the link's page as 10 minutes.
            http.GetStringAsync(_server.BaseUrl + "v1/shareETA?session=" + link.Substring(link.LastIndexOf('/') + 1) + "&name=Friend&status=DRIVING&eta=600&lat=37.38&lon=-122.08").Wait();
            Assert.Contains("Friend: DRIVING, arriving in 10 min", http.GetStringAsync(link).Result);
        }

        [Fact]
        public void ShareFeedbackWeatherCommuteAndDetailsAnswerFromTheDataSet()
        {
            // The contact is given in formatted form; the fetch below uses only its digits as the
            // profile's min and still finds the shared stop.
            var share = new ProtoShareAddressReq { label = "Lunch", stop = Stop(37.3926, -122.07945, "Jade Garden") };
            share.contactList.Add(new ProtoContactInfo { ptn = "(408) 555-0199" });
            Assert.Equal(0, Send<ProtoShareAddressResp>("ShareAddress", share).status);
            var received = Send<ProtoFetchAllStopsResp>("FetchAllStops", new ProtoFetchAllStopsReq(), new ProtoUserProfile { min = "4085550199" });
            Assert.Contains(received.favoriteStops, f => f.label == "Lunch" && f.categories.Contains("Received Addresses"));

            var feedback = new ProtoFeedbackSaveReq { poiDetailFeedBack = new ProtoPoiDetailFeedback { poiID = "1002", feedback = new ProtoFeedback { type = "POIDETAIL" } } };
            feedback.poiDetailFeedBack.feedback.items.Add(new ProtoFeedbackItem { id = "1", label = "Wrong phone", value = "true" });
            Assert.Equal(0, Send<ProtoFeedbackResp>("FeedbackSave", feedback).status);
            // An unknown poi id makes the same feedback fail with status 1.
            feedback.poiDetailFeedBack.poiID = "77";
            Assert.Equal(1, Send<ProtoFeedbackResp>("FeedbackSave", feedback).status);

            var weather = Send<ProtoWeatherResp>("I18NWeather", new ProtoWeatherReq { location = Stop(37.369, -122.036, null) });
            Assert.Equal("70", weather.view.currentWeatherInfo.temp); // Sunnyvale's
            // A point outside the data set's area gets no weather view.
            Assert.Null(Send<ProtoWeatherResp>("I18NWeather", new ProtoWeatherReq { location = Stop(40.71, -74.0, null) }).view);

            var commuter = new ProtoUserProfile { userId = "commuter" };
            // Home and work are set in one preference sync; the alerts, the summary and the ETA
            // below are all computed from this pair.
            Send<ProtoSyncPreferenceResp>("SyncPreference", new ProtoSyncPreferenceReq { type = 1, needUpdateHomeAddress = true, homeAddress = Stop(37.4048, -122.0878, "Home"),
                needUpdateOfficeAddress = true, officeAddress = Stop(37.4142, -122.0602, "Work") }, commuter);
            var alerts = Send<ProtoGetAlertsResp>("CsvrGetAlerts", new ProtoGetAlertsReq(), commuter).commuteAlertInfo;
            Assert.Equal(new[] { "1", "2" }, alerts.Select(a => a.alertType));
            // The alert id is a wider integer type in the response, so it is cast to fit the
            // request field.
            var summary = Send<ProtoCommuteAlertTrafficSummaryResp>("CsvrTrafficSummary", new ProtoCommuteAlertTrafficSummaryReq { alertId = (int)alerts[0].id }, commuter);
            Assert.Equal("Work", summary.destinationStop.label);
            Assert.Contains(summary.trafficSummary.trafficSegments.SelectMany(s => s.incidents), i => i.msg.Contains("US-101"));
            // 420 seconds of delay. The ETA request below uses the same home and work points in
            // 1e-5 units, and its dynamic minus static ETA must match.
            Assert.Equal(420, summary.trafficSummary.totalDelay);
            var eta = new ProtoETAReq();
            eta.etaReqItems.Add(new ProtoETAReqItem { originLat = 3740480, originLon = -12208780, destLat = 3741420, destLon = -12206020, routeStyle = 1 });
            var times = Send<ProtoETAResp>("GET_ETA", eta).etaResults.Single();
            Assert.Equal(420, times.dynamicEta - times.staticEta);
            // A speed trap reported on the commute route must then show up in the next summary for
            // the same alert.
            Assert.Equal(0, Send<ProtoTrafficIncidentReportResp>("Traffic_Incident_Report", new ProtoTrafficIncidentReportReq { lat = 3741000, lon = -12207000, incidentType = "1" }).status);
            summary = Send<ProtoCommuteAlertTrafficSummaryResp>("CsvrTrafficSummary", new ProtoCommuteAlertTrafficSummaryReq { alertId = (int)alerts[0].id }, commuter);
            Assert.Contains(summary.trafficSummary.trafficSegments.SelectMany(s => s.incidents), i => i.msg == "Speed trap reported");

            var gas = Send<ProtoPoiDetailResp>("PoiDetails20", new ProtoPoiDetailReq { poiId = 1005 });
            Assert.Equal("4.59", gas.gasPrice.Single(p => p.name == "Regular").price);
            Assert.Equal("Wash and save", gas.deal.Single().name);
            // Poi 1005 carries gas prices and a deal, and 1009 carries reviews; the unknown 4242
            // gets an error message instead of details.
            Assert.Equal(2, Send<ProtoPoiDetailResp>("PoiDetails20", new ProtoPoiDetailReq { poiId = 1009 }).review.tripAdvisor.reviewCount);
            Assert.NotEmpty(Send<ProtoPoiDetailResp>("PoiDetails20", new ProtoPoiDetailReq { poiId = 4242 }).errorMessage);

            // The same theater on two search dates, so the listing must depend on the date.
            var saturday = Send<ProtoMovieListResp>("lookUpMovie", new ProtoMovieListReq { theaterId = 1008, searchDate = "2024-06-01" });
            var monday = Send<ProtoMovieListResp>("lookUpMovie", new ProtoMovieListReq { theaterId = 1008, searchDate = "2024-06-03" });
            Assert.Contains(saturday.moiveList, m => m.name == "Paper Moons");
            Assert.DoesNotContain(monday.moiveList, m => m.name == "Paper Moons");
        }
    }
}
