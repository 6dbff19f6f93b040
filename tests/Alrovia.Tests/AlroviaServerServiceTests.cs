// Needs the Service part's internals (ServiceLocators, FavoriteRecentHelper): <InternalsVisibleTo Include="Alrovia.Tests" />
// in 003_AlroviaService/Alrovia.Service.csproj.
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.Service.Commute;
using Alrovia.Service.Help;
using Alrovia.Service.Misc;
using Alrovia.Service.Search;
using Alrovia.Service.Share;
using Alrovia.Service.User;
using Xunit;

namespace Alrovia.Tests
{
    /// <summary>The app's own service classes against the back-end stand-in, reached through the access server setting.</summary>
    [Collection("AlroviaService")]
    public class AlroviaServerServiceTests : IClassFixture<BackEndFixture>
    {
        private const double Lat = 37.3861, Lon = -122.0839;
        private readonly BackEndFixture _fixture;

        public AlroviaServerServiceTests(BackEndFixture fixture)
        {
            _fixture = fixture;
            var url = new Uri(fixture.Server.BaseUrl);
            StorageFolders.Locale = "en_US";
            AlroviaService.AccessServer = new Server { Address = url.Host, Port = url.Port.ToString() };
            AlroviaService.UserProfile = new UserProfile();
            AlroviaService.ServiceLocators = new ServiceMapping();
            AlroviaService.Sdps = new ServerDrivenParameter();
            User.Current = new User();
            // Blocks on the sync. If it fails, the constructor fails, so every test stops at setup
            // instead of running with locators that were never filled.
            Assert.True(AlroviaService.SyncupServiceLocatorAsync().Result.IsSuccessful);
            AlroviaService.UpdateServiceLocatorToSDK();
        }

        /// <summary>
        /// A POI carrying only a name and a coordinate, which is all these services read from it.
        /// </summary>
        private static POI Place(string name, double lat, double lon) =>
            new POI { Name = name, Address = new Address { Location = new GeoCoordinate(lat, lon) } };

        [Fact]
        public void ServiceLocatorSyncFillsTheLocatorWithTheServersUrls()
        {
            var locator = AlroviaService.ServiceLocators.ServiceLocator;
            foreach (var action in new[] { "CombinationSyncResource", "Login", "SyncNewStops", "PoiDetails20", "PoiSearch", "Geocoding" })
                Assert.StartsWith(_fixture.Server.BaseUrl, locator[action].OriginalString);
            Assert.StartsWith(_fixture.Server.BaseUrl, AlroviaService.ForgotPasswordUrl.OriginalString);
            Assert.StartsWith(_fixture.Server.BaseUrl, AlroviaService.TermsAndConditionsUrl);
        }

        [Fact]
        public void CreateAccountThenLogIn()
        {
            // CreateAccountAsync and LoginWithEmailAsync read the credential from the shared
            // User.Current.
            User.Current.Credential.Username = "bo@example.com";
            User.Current.Credential.Password = "secret";
            Assert.True(User.Current.CreateAccountAsync().Result.IsSuccessful);
            string userId = AlroviaService.UserProfile.UserId;
            Assert.False(string.IsNullOrEmpty(userId));

            // A wrong password must fail, and the right one must then log in to the same user id.
            User.Current.Credential.Password = "wrong";
            Assert.False(User.Current.LoginWithEmailAsync().Result.IsSuccessful);
            User.Current.Credential.Password = "secret";
            Assert.True(User.Current.LoginWithEmailAsync().Result.IsSuccessful);
            Assert.Equal(userId, AlroviaService.UserProfile.UserId);
        }

        [Fact]
        public void PoiSearchForAWordNearAPointFindsTheMatchesNearestFirst()
        {
            var here = new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, new GeoCoordinate(Lat, Lon));
            var coffee = new SearchService { Key = "coffee", Location = here }.SearchAsync().Result;
            // The names come back in distance order from the Lat, Lon point.
            Assert.Equal(new[] { "Castro Coffee House", "Murphy Street Coffee", "University Cafe" }, coffee.Content.Select(p => p.Name));
            Assert.Empty(new SearchService { Key = "zebra", Location = here }.SearchAsync().Result.Content);
        }

        [Fact]
        public void GeocodingAndReverseGeocoding()
        {
            var found = new Geocoder().GeoCodingAsync(new Address { Street = "500 Castro Street", City = "Mountain View" }).Result;
            Assert.Equal("500 Castro St", found.Result[0].Street);
            Assert.Equal("250 Hamilton Ave", new Geocoder().ReverseGeocodingAsync(new GeoCoordinate(37.44362, -122.16065)).Result.Result.Street);
        }

        [Fact]
        public void FavouriteSyncedUpComesBackOnTheNextFetch()
        {
            // A user id of its own, because the fixture's store is shared by all tests of the
            // class.
            AlroviaService.UserProfile.UserId = "fav-service-user";
            var helper = new FavoriteRecentHelper();
            var pizza = Place("Blue Door Pizza", 37.39405, -122.0785);
            pizza.AppendCategory("Favorite");
            // Status New marks the item to be uploaded by the sync that follows.
            helper.FavoriteList[0].Items.Add(new SyncableItem { Content = pizza, Status = SyncableStatus.New });
            helper.SyncFavoriteRecents();
            Assert.True(helper.ResultStatus.IsSuccessful);

            // A fresh helper, so the favourite must come from the server and not from the first
            // helper's lists.
            var fetch = new FavoriteRecentHelper();
            fetch.FetchAllStops();
            Assert.Contains(fetch.FavoriteList[0].Items, i => ((POI)i.Content).Name == "Blue Door Pizza");
        }

        [Fact]
        public void FirstHomeUpdateSendsTheHomeAfterTheFullFetch()
        {
            AlroviaService.UserProfile.UserId = "home-service-user";
            // Clears the full-fetch flag before the home update; the fetch that follows checks
            // that the home reached the server.
            new FavoriteRecentHelper().SetFetchAllStopsFlag(false);
            User.Current.Home = Place("800 California St", 37.3876, -122.0834);
            Assert.True(User.Current.UpdateHomeAsync().Result.IsSuccessful);
            var fetch = new FavoriteRecentHelper();
            fetch.FetchAllStops();
            // Compared to three decimal places.
            Assert.Equal(37.3876, fetch.HomeAddress.Address.Location.Latitude, 3);
        }

        [Fact]
        public void ShareFeedbackWeatherCommuteAndDetailsAnswerFromTheDataSet()
        {
            Assert.True(ShareService.SharePoiAsync(new List<string> { "4085550123" }, Place("Jade Garden", 37.3926, -122.07945)).Result.IsSuccessful);

            var feedback = new GenericFeedbackSubmitParams { Feedback = new List<FeedbackItem> { new FeedbackItem { ID = "1", Label = "Comment", Type = "TEXTBOX", Value = "Nice" } } };
            Assert.True(HelpService.SubmitFeedbackAsync(feedback).Result.IsSuccessful);

            // 68 is the temperature the data set gives for the Lat, Lon point.
            Assert.Equal(68f, new WeatherServices().GetWeatherAsync(new GeoCoordinate(Lat, Lon)).Result.Weather.Temperature);

            var commute = new CommuteService();
            Assert.True(commute.RetrieveSettingsAsync().Result.IsSuccessful);
            Assert.NotNull(commute.HomeToWork);

            // Only Identity and Name are set, and the details are loaded by that identity.
            var detail = new POIDetail(new POI { Identity = "1005", Name = "Bayline Gas" });
            Assert.True(detail.LoadAsync().Result.IsSuccessful);
            Assert.Equal("4.59", detail.GasPrice.Single(p => p.Name == "Regular").Price);
            Assert.Equal("Wash and save", detail.Deal.Single().Name);
        }
    }
}
