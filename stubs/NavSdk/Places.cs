// Stands in for the native navigation engine's place services: POI search, address geocoding and reverse geocoding,
// each asked of the back end (ServerClient) and answered through the listeners.
using System;
using System.Collections.Generic;
using Tn.NavSdk.Events.CX;

namespace Tn.NavSdk.Services.CX
{
    public interface PointOfInterestListener
    {
        void onAutocompleteAddressError(AutocompleteAddressError cxEvent);
        void onAutocompleteAddressResponse(AutocompleteAddressResponse cxEvent);
        void onPoiSearchError(PoiSearchError cxEvent);
        void onPoiSearchResponse(PoiSearchResponse cxEvent);
        void onReverseGeocodeError(ReverseGeocodeError cxEvent);
        void onReverseGeocodeResponse(ReverseGeocodeResponse cxEvent);
        void onSearchSuggestion(SearchSuggestion cxEvent);
    }

    public static class PointOfInterestServiceProxy
    {
        // Error numbers: 3 the back end could not be asked, 5 nothing found.
        private const int ServiceProblem = 3, NotFound = 5;

        private static readonly Listeners<PointOfInterestListener> _listeners = new Listeners<PointOfInterestListener>();

        public static void addListener(PointOfInterestListener listener)
        {
            _listeners.Add(listener);
        }

        public static void removeListener(PointOfInterestListener listener)
        {
            _listeners.Remove(listener);
        }

        // A suggestion search answers, besides the places, their distinct names as suggestions.
        public static void poiSearch(PoiSearchRequest request)
        {
            int id = request.RequestId;
            Engine.Background(() =>
            {
                int total;
                List<PointOfInterest> pois;
                try
                {
                    pois = ServerClient.SearchPois(request, out total);
                    if (pois.Count == 0 && request.SearchType == SearchType.General && !string.IsNullOrEmpty(request.QueryString))
                    {
                        // a one-box search that names no place may name an address: the addresses it fits
                        pois = ServerClient.Geocode(new Address { FormattedAddress = request.QueryString });
                        total = pois.Count;
                    }
                }
                catch (Exception e)
                {
                    _listeners.Raise(l => l.onPoiSearchError(CxError.Make<PoiSearchError>(ServiceProblem, e.Message, id)));
                    return;
                }
                PoiSearchResponse response = new PoiSearchResponse { RequestId = id, TotalAvailableResults = total };
                List<string> labels = new List<string>();
                foreach (PointOfInterest poi in pois)
                {
                    response.Results.Add(new PoiSearchResult { Poi = poi });
                    if (request.SearchType == SearchType.InAppSuggest && poi.Name != null && !labels.Contains(poi.Name))
                    {
                        labels.Add(poi.Name);
                        PoiSearchRequest search = new PoiSearchRequest { QueryString = poi.Name, NearPoi = request.NearPoi, MaxNumberOfResults = request.MaxNumberOfResults };
                        response.Suggestions.Add(new PoiSearchSuggestion { DisplayLabel = poi.Name, SearchRequest = search });
                    }
                }
                _listeners.Raise(l => l.onPoiSearchResponse(response));
            });
        }

        public static void autocompleteAddress(AutocompleteAddressRequest request)
        {
            int id = request.RequestId;
            Engine.Background(() =>
            {
                AutocompleteAddressResponse response = new AutocompleteAddressResponse { RequestId = id };
                try
                {
                    foreach (PointOfInterest match in ServerClient.Geocode(request.PartialAddress ?? new Address()))
                    {
                        response.Matches.Add(new PoiSearchResult { Poi = match });
                    }
                }
                catch (Exception e)
                {
                    _listeners.Raise(l => l.onAutocompleteAddressError(CxError.Make<AutocompleteAddressError>(ServiceProblem, e.Message, id)));
                    return;
                }
                _listeners.Raise(l => l.onAutocompleteAddressResponse(response));
            });
        }

        public static void reverseGeocode(ReverseGeocodeRequest request)
        {
            int id = request.RequestId;
            Location location = request.Loc ?? new Location();
            Engine.Background(() =>
            {
                List<PointOfInterest> addresses;
                try
                {
                    addresses = ServerClient.ReverseGeocode(location.Latitude, location.Longitude);
                }
                catch (Exception e)
                {
                    _listeners.Raise(l => l.onReverseGeocodeError(CxError.Make<ReverseGeocodeError>(ServiceProblem, e.Message, id)));
                    return;
                }
                if (addresses.Count == 0)
                {
                    _listeners.Raise(l => l.onReverseGeocodeError(CxError.Make<ReverseGeocodeError>(NotFound, "No address near this point", id)));
                    return;
                }
                PointOfInterest poi = addresses[0];
                if (poi.Location == null)
                {
                    poi.Location = new Location { Latitude = location.Latitude, Longitude = location.Longitude };
                }
                _listeners.Raise(l => l.onReverseGeocodeResponse(new ReverseGeocodeResponse { RequestId = id, Poi = poi }));
            });
        }

        // Engine side: the first match of a one-line address, for the speech commands; null when none.
        internal static PointOfInterest Geocode(string text)
        {
            List<PointOfInterest> matches = ServerClient.Geocode(new Address { FormattedAddress = text });
            return matches.Count > 0 ? matches[0] : null;
        }
    }
}
