// Stands in for the native navigation engine's messages: the requests the app sends it and the events it answers with.
// Codes the app mirrors in its own enums (turn types, statuses, errors) use the app's numbers.
using System;
using System.Collections.Generic;

namespace Tn.NavSdk.Events.CX
{
    #region Common

    // An answer that may carry the id of the request it answers.
    public class CxEvent
    {
        internal int? RequestId;

        public bool hasRequestId() { return RequestId.HasValue; }
        public int getRequestId() { return RequestId ?? 0; }
    }

    // A failed request: an error number and its text.
    public class CxError : CxEvent
    {
        internal int Error;
        internal string ErrorString;

        internal static T Make<T>(int error, string text, int? requestId = null) where T : CxError, new()
        {
            return new T { Error = error, ErrorString = text, RequestId = requestId };
        }

        public bool hasError() { return true; }
        public int getError() { return Error; }
        public bool hasErrorString() { return ErrorString != null; }
        public string getErrorString() { return ErrorString; }
    }

    #endregion

    #region System, sensors, lifecycle, user, location

    public enum NetworkStatus { Disable = 0, Enable = 1 }
    public enum ProviderType { EPT_UNKNOWN = 0 }

    public class Acceleration
    {
        internal double X, Y, Z;

        public void setX(double value) { X = value; }
        public void setY(double value) { Y = value; }
        public void setZ(double value) { Z = value; }
    }

    public class AccelerometerUpdateRequest
    {
        internal Acceleration Data;

        public void setData(Acceleration value) { Data = value; }
    }

    public class StartAccelerometerUpdate
    {
        internal int Frequency;

        public int getFrequency() { return Frequency; }
    }

    public class StopAccelerometerUpdate { }

    public class BSSIDNotifyRequest
    {
        internal string Bssid = string.Empty;

        public void setBssid(string value) { Bssid = value ?? string.Empty; }
    }

    public class NetworkStatusNotifyRequest
    {
        internal NetworkStatus Status;

        public void setStatus(NetworkStatus value) { Status = value; }
    }

    public class OnNetworkStatusChangedRequest
    {
        internal NetworkStatus Status;
        internal bool NetworkTypeChanged;

        public void setStatus(NetworkStatus value) { Status = value; }
        public void setNetworkTypeChanged(bool value) { NetworkTypeChanged = value; }
    }

    public class ApplicationLifecycletransitionRequest
    {
        internal int Transition;

        // The engine takes the transition's number (1 startup, 2 shutdown, 3 to background, 4 to foreground, ...).
        public void setTransition(Enum value) { Transition = Convert.ToInt32(value); }
    }

    public class Service
    {
        internal string Name, Url;

        public void setName(string value) { Name = value; }
        public void setUrl(string value) { Url = value; }
    }

    public class ServiceLocatorUpdateRequest
    {
        internal readonly List<Service> Services = new List<Service>();

        public void appendServices(Service value) { Services.Add(value); }
    }

    public class UserProfileUpdateRequest
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public void setMin(string value) { Values["min"] = value; }
        public void setUserId(string value) { Values["userId"] = value; }
        public void setPassword(string value) { Values["password"] = value; }
        public void setEqpin(string value) { Values["eqpin"] = value; }
        public void setLocale(string value) { Values["locale"] = value; }
        public void setRegion(string value) { Values["region"] = value; }
        public void setSsoToken(string value) { Values["ssoToken"] = value; }
        public void setGuideTone(string value) { Values["guideTone"] = value; }
        public void setProgramCode(string value) { Values["programCode"] = value; }
        public void setProduct(string value) { Values["product"] = value; }
        public void setPlatform(string value) { Values["platform"] = value; }
        public void setDevice(string value) { Values["device"] = value; }
        public void setVersion(string value) { Values["version"] = value; }
        public void setBuildNumber(string value) { Values["buildNumber"] = value; }
        public void setGpsType(string value) { Values["gpsType"] = value; }
        public void setAudioFormat(string value) { Values["audioFormat"] = value; }
        public void setImageType(string value) { Values["imageType"] = value; }
        public void setAudioLevel(string value) { Values["audioLevel"] = value; }
        public void setDataProcessType(string value) { Values["dataProcessType"] = value; }
        public void setScreenWidth(string value) { Values["screenWidth"] = value; }
        public void setScreenHeight(string value) { Values["screenHeight"] = value; }
        public void setDeviceCarrier(string value) { Values["deviceCarrier"] = value; }
        public void setDeviceId(string value) { Values["deviceId"] = value; }
        public void setMacID(string value) { Values["macID"] = value; }
        public void setOpenUdid(string value) { Values["openUdid"] = value; }
        public void setPtnSource(int value) { Values["ptnSource"] = value.ToString(); }
    }

    public class Position
    {
        internal double Latitude, Longitude, Altitude;
        internal float Heading, HorAccuracy, SpeedInMS;
        internal long Timestamp;

        public void setAltitude(double value) { Altitude = value; }
        public void setLatitude(double value) { Latitude = value; }
        public void setLongitude(double value) { Longitude = value; }
        public void setHeading(float value) { Heading = value; }
        public void setHorAccuracy(float value) { HorAccuracy = value; }
        public void setSpeedInMS(float value) { SpeedInMS = value; }
        public void setTimestamp(long value) { Timestamp = value; }
    }

    public class LocationUpdatedRequest
    {
        internal Position Location;
        internal ProviderType Provider;

        public void setLocation(Position value) { Location = value; }
        public void setProvider(ProviderType value) { Provider = value; }
    }

    #endregion

    #region Audio player and recorder

    public enum AudioPlayState { AUDIO_STATE_1 = 1 }  // 1: the app's player finished what it played

    public class PlayAudio
    {
        internal string FileName;
        internal byte[] ByteStream;

        public bool hasFileName() { return FileName != null; }
        public string getFileName() { return FileName; }
        public bool hasByteStream() { return ByteStream != null; }
        public byte[] getByteStream() { return ByteStream; }
    }

    public class StopPlaying { }

    public class OnPlayerStateChangeRequest
    {
        internal AudioPlayState State;

        public void setState(AudioPlayState value) { State = value; }
    }

    public class SetRecorderProperty
    {
        internal int BufferSize, SampleBit, SampleRate, Source;
        internal string Format;

        public int getBufferSize() { return BufferSize; }
        public string getFormat() { return Format; }
        public int getSampleBit() { return SampleBit; }
        public int getSampleRate() { return SampleRate; }
        public int getSource() { return Source; }
    }

    public class StartRecord { }
    public class StopRecord { }

    public class RecorderBufferReadyRequest
    {
        internal byte[] RecordedBuffer;

        public void setRecordedBuffer(byte[] value) { RecordedBuffer = value; }
    }

    #endregion

    #region Speech recognition

    public enum RecType { FUNC_TYPE_1 = 1 }

    // 1 drive to a place, 2 drive home, 3 drive to work, 9 map of a place, 10 map of home, 11 map of work,
    // 12 map of the current location, 17 resume the trip.
    public enum DsrCommandType
    {
        CMD_TYPE_1 = 1, CMD_TYPE_2 = 2, CMD_TYPE_3 = 3, CMD_TYPE_9 = 9, CMD_TYPE_10 = 10,
        CMD_TYPE_11 = 11, CMD_TYPE_12 = 12, CMD_TYPE_17 = 17
    }

    // 3 network error, 5 not recognised, 6 home not set, 7 work not set, 8 no trip to resume.
    public enum DsrErrorCode { ERR_CODE_3 = 3, ERR_CODE_5 = 5, ERR_CODE_6 = 6, ERR_CODE_7 = 7, ERR_CODE_8 = 8 }

    public class DsrBeginRecordingRequest
    {
        internal RecType Type;
        internal string AudioFileFormat, AudioFilePath, AudioRuleFilePath;

        public void setRecType(RecType value) { Type = value; }
        public void setAudioFileFormat(string value) { AudioFileFormat = value; }
        public void setAudioFilePath(string value) { AudioFilePath = value; }
        public void setAudioRuleFilePath(string value) { AudioRuleFilePath = value; }
    }

    public class DsrCancelRequest { }
    public class DsrReady { }
    public class DsrRecording { }
    public class DsrRecognizing { }
    public class DsrLongSilence { }

    public class DsrAudioLevel
    {
        internal float Level;

        // Fraction (0..1) of the last buffer that held sound.
        public float getAudioLevelAsPercentage() { return Level; }
    }

    public class DsrAudio
    {
        internal byte[] Data;

        public byte[] getData() { return Data; }
    }

    // The prompts the engine plays with a command; it has no recorded prompts, so none.
    public class DsrCommand
    {
        internal DsrCommandType CommandType;
        internal readonly List<DsrAudio> Audios = new List<DsrAudio>();

        public DsrCommandType getCommandType() { return CommandType; }
        public int audiosCount() { return Audios.Count; }
        public DsrAudio getAudios(int index) { return Audios[index]; }
    }

    public class DsrCommandDriveTo : DsrCommand
    {
        internal PointOfInterest DestPoint;

        public PointOfInterest getDestPoint() { return DestPoint; }
    }

    public class DsrCommandShowMap : DsrCommand
    {
        internal PointOfInterest AnchorPoint;

        public PointOfInterest getAnchorPoint() { return AnchorPoint; }
    }

    public class DsrCommandSearch : DsrCommand
    {
        internal PoiSearchRequest Request;

        public PoiSearchRequest getRequest() { return Request; }
    }

    public class DsrError
    {
        internal DsrErrorCode Code;
        internal string ErrorString;

        public DsrErrorCode getCode() { return Code; }
        public void setCode(DsrErrorCode value) { Code = value; }
        public string getErrorString() { return ErrorString; }
    }

    #endregion

    #region Places: points of interest, addresses, search

    public enum SearchType { General = 0, CategorySearch = 1, InAppSuggest = 2, AirportSearch = 3 }
    public enum SearchEntryMode { EntryModeKeyOnly = 0 }
    public enum SortBy { Default = 0, Distance = 1, Rating = 2, Popularity = 3, Relevance = 4, Price = 5 }
    public enum SearchMode { Normal = 0, AlongRouteAhead = 1, AlongRouteFull = 2 }

    public class Location
    {
        internal double Latitude, Longitude, Altitude;

        public double getLatitude() { return Latitude; }
        public void setLatitude(double value) { Latitude = value; }
        public double getLongitude() { return Longitude; }
        public void setLongitude(double value) { Longitude = value; }
        public double getAltitude() { return Altitude; }
        public void setAltitude(double value) { Altitude = value; }
    }

    public class Address
    {
        internal string StreetName, CrossStreetName, FormattedAddress, City, StateCode, Province, County, Country, CountryCode, PostalCode;
        internal float? MatchingScore;

        public bool hasStreetName() { return StreetName != null; }
        public string getStreetName() { return StreetName; }
        public void setStreetName(string value) { StreetName = value; }
        public bool hasCrossStreetName() { return CrossStreetName != null; }
        public string getCrossStreetName() { return CrossStreetName; }
        public bool hasFormattedAddress() { return FormattedAddress != null; }
        public string getFormattedAddress() { return FormattedAddress; }
        public void setFormattedAddress(string value) { FormattedAddress = value; }
        public bool hasCity() { return City != null; }
        public string getCity() { return City; }
        public void setCity(string value) { City = value; }
        public bool hasStateCode() { return StateCode != null; }
        public string getStateCode() { return StateCode; }
        public void setStateCode(string value) { StateCode = value; }
        public bool hasProvince() { return Province != null; }
        public string getProvince() { return Province; }
        public bool hasCounty() { return County != null; }
        public string getCounty() { return County; }
        public void setCounty(string value) { County = value; }
        public bool hasCountry() { return Country != null; }
        public string getCountry() { return Country; }
        public void setCountry(string value) { Country = value; }
        public bool hasCountryCode() { return CountryCode != null; }
        public string getCountryCode() { return CountryCode; }
        public void setCountryCode(string value) { CountryCode = value; }
        public bool hasPostalCode() { return PostalCode != null; }
        public string getPostalCode() { return PostalCode; }
        public void setPostalCode(string value) { PostalCode = value; }
        public bool hasMatchingScore() { return MatchingScore.HasValue; }
        public float getMatchingScore() { return MatchingScore ?? 0; }
    }

    public class StringKeyValuePair
    {
        internal string Key, Value;

        public string getKey() { return Key; }
        public string getValue() { return Value; }
    }

    public class PointOfInterest
    {
        internal long? PoiId;
        internal string AdID, Name, Description, Phone, PoiUrl;
        internal float? Rating;
        internal Address Address;
        internal Location Location;
        internal readonly List<int> CategoryIds = new List<int>();
        internal readonly List<StringKeyValuePair> ExtraAttributes = new List<StringKeyValuePair>();

        public bool hasPoiId() { return PoiId.HasValue; }
        public long getPoiId() { return PoiId ?? 0; }
        public void setPoiId(long value) { PoiId = value; }
        public bool hasAdID() { return AdID != null; }
        public string getAdID() { return AdID; }
        public void setAdID(string value) { AdID = value; }
        public bool hasName() { return Name != null; }
        public string getName() { return Name; }
        public void setName(string value) { Name = value; }
        public bool hasDescription() { return Description != null; }
        public string getDescription() { return Description; }
        public void setDescription(string value) { Description = value; }
        public bool hasPhone() { return Phone != null; }
        public string getPhone() { return Phone; }
        public void setPhone(string value) { Phone = value; }
        public bool hasPoiUrl() { return PoiUrl != null; }
        public string getPoiUrl() { return PoiUrl; }
        public void setPoiUrl(string value) { PoiUrl = value; }
        public bool hasRating() { return Rating.HasValue; }
        public float getRating() { return Rating ?? 0; }
        public void setRating(float value) { Rating = value; }
        public bool hasAddress() { return Address != null; }
        public Address getAddress() { return Address; }
        public void setAddress(Address value) { Address = value; }
        public bool hasLocation() { return Location != null; }
        public Location getLocation() { return Location; }
        public void setLocation(Location value) { Location = value; }
        public int categoryIdsCount() { return CategoryIds.Count; }
        public int getCategoryIds(int index) { return CategoryIds[index]; }
        public void appendCategoryIds(int value) { CategoryIds.Add(value); }
        public int extraAttributesCount() { return ExtraAttributes.Count; }
        public StringKeyValuePair getExtraAttributes(int index) { return ExtraAttributes[index]; }
    }

    public class PoiSearchRequest
    {
        internal int RequestId, CategoryToSearch, FirstResultIndex, MaxNumberOfResults;
        internal SearchType SearchType;
        internal SearchEntryMode SearchEntryMode;
        internal SortBy SortBy;
        internal SearchMode SearchMode;
        internal string QueryString, RelatedTransactionId;
        internal PointOfInterest NearPoi;

        public int getRequestId() { return RequestId; }
        public void setRequestId(int value) { RequestId = value; }
        public SearchType getSearchType() { return SearchType; }
        public void setSearchType(SearchType value) { SearchType = value; }
        public SearchEntryMode getSearchEntryMode() { return SearchEntryMode; }
        public void setSearchEntryMode(SearchEntryMode value) { SearchEntryMode = value; }
        public SortBy getSortBy() { return SortBy; }
        public void setSortBy(SortBy value) { SortBy = value; }
        public SearchMode getSearchMode() { return SearchMode; }
        public void setSearchMode(SearchMode value) { SearchMode = value; }
        public int getCategoryToSearch() { return CategoryToSearch; }
        public void setCategoryToSearch(int value) { CategoryToSearch = value; }
        public int getFirstResultIndex() { return FirstResultIndex; }
        public void setFirstResultIndex(int value) { FirstResultIndex = value; }
        public int getMaxNumberOfResults() { return MaxNumberOfResults; }
        public void setMaxNumberOfResults(int value) { MaxNumberOfResults = value; }
        public string getQueryString() { return QueryString; }
        public void setQueryString(string value) { QueryString = value; }
        public bool hasNearPoi() { return NearPoi != null; }
        public PointOfInterest getNearPoi() { return NearPoi; }
        public void setNearPoi(PointOfInterest value) { NearPoi = value; }
        public string getRelatedTransactionId() { return RelatedTransactionId; }
        public void setRelatedTransactionId(string value) { RelatedTransactionId = value; }
    }

    public class PoiSearchResult
    {
        internal PointOfInterest Poi;

        public bool hasPoi() { return Poi != null; }
        public PointOfInterest getPoi() { return Poi; }
    }

    public class SponsoredResult
    {
        internal PointOfInterest Poi;
        internal string ShortMessage;

        public bool hasPoi() { return Poi != null; }
        public PointOfInterest getPoi() { return Poi; }
        public bool hasShortMessage() { return ShortMessage != null; }
        public string getShortMessage() { return ShortMessage; }
    }

    public class PoiSearchSuggestion
    {
        internal string DisplayLabel;
        internal PoiSearchRequest SearchRequest;

        public string getDisplayLabel() { return DisplayLabel; }
        public bool hasSearchRequest() { return SearchRequest != null; }
        public PoiSearchRequest getSearchRequest() { return SearchRequest; }
    }

    public class PoiSearchResponse : CxEvent
    {
        internal readonly List<PoiSearchResult> Results = new List<PoiSearchResult>();
        internal readonly List<SponsoredResult> SponsoredResults = new List<SponsoredResult>();
        internal readonly List<PoiSearchSuggestion> Suggestions = new List<PoiSearchSuggestion>();
        internal int TotalAvailableResults;

        public int resultsCount() { return Results.Count; }
        public PoiSearchResult getResults(int index) { return Results[index]; }
        public int sponsoredResultsCount() { return SponsoredResults.Count; }
        public SponsoredResult getSponsoredResults(int index) { return SponsoredResults[index]; }
        public int suggestionCount() { return Suggestions.Count; }
        public PoiSearchSuggestion getSuggestion(int index) { return Suggestions[index]; }
        public int getTotalAvailableResults() { return TotalAvailableResults; }
    }

    public class PoiSearchError : CxError { }

    public class SearchSuggestion { }

    public class AutocompleteAddressRequest
    {
        internal Address PartialAddress;
        internal int RequestId;

        public void setPartialAddress(Address value) { PartialAddress = value; }
        public void setRequestId(int value) { RequestId = value; }
    }

    public class AutocompleteAddressResponse : CxEvent
    {
        internal readonly List<PoiSearchResult> Matches = new List<PoiSearchResult>();

        public int matchesCount() { return Matches.Count; }
        public PoiSearchResult getMatches(int index) { return Matches[index]; }
    }

    public class AutocompleteAddressError : CxError { }

    public class ReverseGeocodeRequest
    {
        internal Location Loc;
        internal int RequestId;

        public void setLoc(Location value) { Loc = value; }
        public void setRequestId(int value) { RequestId = value; }
    }

    public class ReverseGeocodeResponse : CxEvent
    {
        internal PointOfInterest Poi;

        public bool hasPoi() { return Poi != null; }
        public PointOfInterest getPoi() { return Poi; }
    }

    public class ReverseGeocodeError : CxError { }

    #endregion

    #region Navigation

    // FASTEST..PEDESTRIAN are other names of the RCM_* modes.
    public enum RouteComputationMode
    {
        RCM_FASTEST = 1, RCM_SHORTEST = 2, RCM_NO_FREEWAY = 3, RCM_PEDESTRIAN = 4,
        FASTEST = RCM_FASTEST, SHORTEST = RCM_SHORTEST, NO_FREEWAY = RCM_NO_FREEWAY, PEDESTRIAN = RCM_PEDESTRIAN
    }

    public enum DistanceUnit { METRIC_UNITS = 0, IMPERIAL_UNITS = 1 }

    // Numbers as the app's NavigationVehicleStatus (2 on route), then 5 destination reached.
    public enum NavigationRouteStatusCode { RSC_ON_ROUTE = 2, RSC_DESTINATION_REACHED = 5 }

    public class NavigationParameters
    {
        internal string AudioFileFormat, AudioFilePath, AudioRuleFilePath;
        internal bool VoicePromptsForDirectionsEnabled, VoicePromptsForTrafficEnabled, AvoidTollRoads, AvoidTraffic, AvoidHovLanes;
        internal bool LaneAssistEnabled, SpeedLimitAlertEnabled, SpeedTrapAlertEnabled, TrafficCameraAlertEnabled, TrafficIncidentAlertEnabled;
        internal bool IsStaticNavigation;
        internal RouteComputationMode ComputationMode = RouteComputationMode.RCM_FASTEST;
        internal DistanceUnit DistanceUnit;
        internal readonly List<int> DestinationTypes = new List<int>();
        internal readonly List<PointOfInterest> Waypoints = new List<PointOfInterest>();

        public void setAudioFileFormat(string value) { AudioFileFormat = value; }
        public void setAudioFilePath(string value) { AudioFilePath = value; }
        public void setAudioRuleFilePath(string value) { AudioRuleFilePath = value; }
        public void setVoicePromptsForDirectionsEnabled(bool value) { VoicePromptsForDirectionsEnabled = value; }
        public void setVoicePromptsForTrafficEnabled(bool value) { VoicePromptsForTrafficEnabled = value; }
        public void setAvoidTollRoads(bool value) { AvoidTollRoads = value; }
        public void setAvoidTraffic(bool value) { AvoidTraffic = value; }
        public void setAvoidHovLanes(bool value) { AvoidHovLanes = value; }
        public void setLaneAssistEnabled(bool value) { LaneAssistEnabled = value; }
        public void setSpeedLimitAlertEnabled(bool value) { SpeedLimitAlertEnabled = value; }
        public void setSpeedTrapAlertEnabled(bool value) { SpeedTrapAlertEnabled = value; }
        public void setTrafficCameraAlertEnabled(bool value) { TrafficCameraAlertEnabled = value; }
        public void setTrafficIncidentAlertEnabled(bool value) { TrafficIncidentAlertEnabled = value; }
        public void setIsStaticNavigation(bool value) { IsStaticNavigation = value; }
        public void setComputationMode(RouteComputationMode value) { ComputationMode = value; }
        public void setDistanceUnit(DistanceUnit value) { DistanceUnit = value; }
        public void appendDestinationType(int value) { DestinationTypes.Add(value); }
        public void appendWaypoints(PointOfInterest value) { Waypoints.Add(value); }
    }

    public class RouteTurn
    {
        internal int TotalLegDistanceInMeters, TurnType;
        internal string DisplayStreetName, ExitName = string.Empty;
        internal int ExitNumber;
        internal bool CurrentLeg;
        internal Location TurnLocation;

        public int getTotalLegDistanceInMeters() { return TotalLegDistanceInMeters; }
        public string getDisplayStreetName() { return DisplayStreetName; }
        // Numbers as the app's TurnType.
        public int getTurnType() { return TurnType; }
        public bool getCurrentLeg() { return CurrentLeg; }
        public Location getTurnLocation() { return TurnLocation; }
        public string getExitName() { return ExitName; }
        public int getExitNumber() { return ExitNumber; }
        public bool hasTurnIsTight() { return false; }
        public bool getTurnIsTight() { return false; }
    }

    public class RouteSummary
    {
        internal string RouteName;
        internal int TotalDistanceInMeters, TotalTimeInSeconds;
        internal readonly List<RouteTurn> Turns = new List<RouteTurn>();

        public string getRouteName() { return RouteName; }
        public int getTotalDistanceInMeters() { return TotalDistanceInMeters; }
        public int getTotalTimeInSeconds() { return TotalTimeInSeconds; }
        public int turnCount() { return Turns.Count; }
        public RouteTurn getTurn(int index) { return Turns[index]; }
    }

    public class RouteChoices
    {
        internal readonly List<RouteSummary> Routes = new List<RouteSummary>();

        public int routesCount() { return Routes.Count; }
        public RouteSummary getRoutes(int index) { return Routes[index]; }
    }

    public class RoutePlanRequest
    {
        internal NavigationParameters Nav;

        public void setNav(NavigationParameters value) { Nav = value; }
    }

    public class RoutePlanResponse
    {
        internal RouteChoices Plan;

        public RouteChoices getPlan() { return Plan; }
    }

    public class NavigateUsingRouteRequest
    {
        internal string RouteName;
        internal bool AcceptNewRoute;

        public void setRouteName(string value) { RouteName = value; }
        public void setAcceptNewRoute(bool value) { AcceptNewRoute = value; }
    }

    public class NavigateUsingRouteResponse
    {
        internal string RouteName;

        public string getRouteName() { return RouteName; }
    }

    public class RouteSummaryRequest
    {
        internal string RouteName;

        public void setRouteName(string value) { RouteName = value; }
    }

    public class RouteSummaryResponse
    {
        internal RouteSummary Summary;

        public bool getIsFinished() { return true; }
        public string getRouteName() { return Summary.RouteName; }
        public RouteSummary getSummary() { return Summary; }
    }

    public class TrafficIncidentInfo
    {
        internal string Incidentdetails;
        internal ulong IncidentId;
        internal int IncidentSeverity, IncidentType, MetersToIncident;

        public string getIncidentdetails() { return Incidentdetails; }
        public int getIncidentSeverity() { return IncidentSeverity; }
        public int getIncidentType() { return IncidentType; }
        public int getMetersToIncident() { return MetersToIncident; }
        public ulong getIncidentId() { return IncidentId; }
    }

    public class TrafficDetail
    {
        internal float LegSpeed, LegFreeFlowSpeed;
        internal int TotalLegDistanceInMeters;
        internal string DisplayStreetName;
        internal bool CurrentLeg;
        internal readonly List<TrafficIncidentInfo> Incidents = new List<TrafficIncidentInfo>();

        // km/h
        public float getLegSpeed() { return LegSpeed; }
        public float getLegFreeFlowSpeed() { return LegFreeFlowSpeed; }
        public int getTotalLegDistanceInMeters() { return TotalLegDistanceInMeters; }
        public string getDisplayStreetName() { return DisplayStreetName; }
        public bool getCurrentLeg() { return CurrentLeg; }
        public int incidentsCount() { return Incidents.Count; }
        public TrafficIncidentInfo getIncidents(int index) { return Incidents[index]; }
    }

    public class TrafficDetailRequest { }

    public class TrafficDetailResponse
    {
        internal uint TrafficDelayInSeconds;
        internal readonly List<TrafficDetail> TrafficDetails = new List<TrafficDetail>();

        public uint getTrafficDelayInSeconds() { return TrafficDelayInSeconds; }
        public int trafficDetailsCount() { return TrafficDetails.Count; }
        public TrafficDetail getTrafficDetails(int index) { return TrafficDetails[index]; }
    }

    public class TrafficIncidentsAhead
    {
        internal readonly List<TrafficIncidentInfo> Incidents = new List<TrafficIncidentInfo>();

        public int incidentsCount() { return Incidents.Count; }
        public TrafficIncidentInfo getIncidents(int index) { return Incidents[index]; }
    }

    public class TrafficInfoRequest
    {
        internal uint RouteLeg;

        public void setRouteLeg(uint value) { RouteLeg = value; }
    }

    public class GuidanceRequest
    {
        internal uint? RouteLeg;

        public void setRouteLeg(uint value) { RouteLeg = value; }
    }

    public class Guidance { }

    public class CheckForBetterRouteRequest
    {
        internal readonly List<uint> SegmentsToAvoid = new List<uint>();

        public void appendSegmentsToAvoid(uint value) { SegmentsToAvoid.Add(value); }
    }

    public class CheckForBetterRouteResponse
    {
        internal RouteChoices PossibleRoutes;

        public RouteChoices getPossibleRoutes() { return PossibleRoutes; }
    }

    public class AvoidIncidentAheadRequest { }

    public class AvoidIncidentAheadResponse
    {
        internal string RouteName;

        public string getRouteName() { return RouteName; }
    }

    public class StopNavigationRequest { }
    public class StopNavigationResponse { }
    public class StartNavigationResponse { }
    public class GetBillBoardAdsResponse { }

    public class RouteEta
    {
        internal int DynamicEta, StaticEta;

        // Seconds.
        public int getDynamicEta() { return DynamicEta; }
        public int getStaticEta() { return StaticEta; }
    }

    public class EtaResponse : CxEvent
    {
        internal readonly List<RouteEta> EtaResults = new List<RouteEta>();

        public int etaResultsCount() { return EtaResults.Count; }
        public RouteEta getEtaResults(int index) { return EtaResults[index]; }
    }

    public class NavigationDeviation
    {
        internal RouteSummary NewRoute;

        public RouteSummary getNewRoute() { return NewRoute; }
    }

    public class NextTurn
    {
        internal int DistanceToTurnInMeters, TurnType;
        internal string DisplayStreetName;

        public int getDistanceToTurnInMeters() { return DistanceToTurnInMeters; }
        public string getDisplayStreetName() { return DisplayStreetName; }
        public int getTurnType() { return TurnType; }
    }

    public class RouteProgress
    {
        internal int NextTurnIndex, SecondsToDestination, MetersToDestination, MetersSinceLastManeuver, MetersToNextManeuver;

        public int getNextTurnIndex() { return NextTurnIndex; }
        public int getSecondsToDestination() { return SecondsToDestination; }
        public int getMetersToDestination() { return MetersToDestination; }
        public int getMetersSinceLastManeuver() { return MetersSinceLastManeuver; }
        public int getMetersToNextManeuver() { return MetersToNextManeuver; }
    }

    public class LaneInfo
    {
        internal int LaneTurnType;
        internal bool LaneIsInRoute;

        public int getLaneTurnType() { return LaneTurnType; }
        public bool getLaneIsInRoute() { return LaneIsInRoute; }
    }

    public class NavigationStatus
    {
        internal NavigationRouteStatusCode Status;
        internal NextTurn NextTurn;
        internal RouteProgress RouteProgress;
        internal string CurrentStreetName;
        internal readonly List<LaneInfo> LaneAssistInfo = new List<LaneInfo>();

        public NavigationRouteStatusCode getStatus() { return Status; }
        public NextTurn getNextTurn() { return NextTurn; }
        public RouteProgress getRouteProgress() { return RouteProgress; }
        // The engine knows no speed limits: 0.
        public int getCurrentSpeedLimit() { return 0; }
        public int getNextSpeedLimit() { return 0; }
        public string getCurrentStreetName() { return CurrentStreetName; }
        public int laneAssistInfoCount() { return LaneAssistInfo.Count; }
        public LaneInfo getLaneAssistInfo(int index) { return LaneAssistInfo[index]; }
    }

    public class VehiclePosition
    {
        internal float Heading, Speed;

        public float getHeading() { return Heading; }
        public float getSpeed() { return Speed; }
    }

    public class VoiceGuidancePlayNotification
    {
        internal int GuidanceType;

        // Numbers as the app's VoiceGuidanceType.
        public int getGuidanceType() { return GuidanceType; }
    }

    public class SpeedLimitExceeded { }
    public class CancelLimitExceeded { }
    public class VehicleDataUpdate { }

    // Error numbers as the app's NavigationErrorCode: 1 route generation failed, 2 no better route, 3 service problem,
    // 6 destination too close, 7 origin invalid, 8 route name invalid.
    public class RoutePlanError : CxError { }
    public class NavigateUsingRouteError : CxError { }
    public class RouteSummaryError : CxError { }
    public class TrafficDetailError : CxError { }
    public class CheckForBetterRouteError : CxError { }
    public class AvoidIncidentAheadError : CxError { }
    public class NavigationDeviationError : CxError { }
    public class StopNavigationError : CxError { }
    public class StartNavigationError : CxError { }
    public class EtaError : CxError { }
    public class GetBillBoardAdsError : CxError { }

    #endregion

    #region Map download

    public enum MapRegionErrorCode { NO_ERROR = 0, UNKNOWN_ERROR_CODE = 1 }

    public class MapRegionInfo
    {
        internal string RegionId, RegionDisplayName, Description;
        internal long RegionSizeInBytes;
        internal bool FullyDownloaded, CurrentlyScheduledForDownload, UpgradeAvailable;
        internal float PercentDownloaded;

        internal MapRegionInfo Copy() { return (MapRegionInfo)MemberwiseClone(); }

        public string getRegionId() { return RegionId; }
        public string getRegionDisplayName() { return RegionDisplayName; }
        public string getDescription() { return Description; }
        public long getRegionSizeInBytes() { return RegionSizeInBytes; }
        public bool getFullyDownloaded() { return FullyDownloaded; }
        public bool getCurrentlyScheduledForDownload() { return CurrentlyScheduledForDownload; }
        public bool getUpgradeAvailable() { return UpgradeAvailable; }
        /// <summary>The part downloaded, from 0 to 1 (kept here in percent).</summary>
        public float getPercentDownloaded() { return PercentDownloaded / 100f; }
    }

    public class DownloadableMapRegionsRequest { }

    public class DownloadableMapRegionsResponse
    {
        internal readonly List<MapRegionInfo> Regions = new List<MapRegionInfo>();

        public int regionsCount() { return Regions.Count; }
        public MapRegionInfo getRegions(int index) { return Regions[index]; }
    }

    public class MapRegionRequest
    {
        internal string RegionId;

        public void setRegionId(string value) { RegionId = value; }
    }

    public class StartMapRegionDownloadRequest : MapRegionRequest { }
    public class PauseMapRegionDownloadRequest : MapRegionRequest { }
    public class CancelMapRegionDownloadRequest : MapRegionRequest { }
    public class DeleteMapRegionRequest : MapRegionRequest { }

    public class MapRegionEvent
    {
        internal string RegionId;

        public string getRegionId() { return RegionId; }
    }

    public class StartMapRegionDownloadStatus : MapRegionEvent { }
    public class PauseMapRegionDownloadStatus : MapRegionEvent { }
    public class CancelMapRegionDownloadStatus : MapRegionEvent { }
    public class DeleteMapRegionStatus : MapRegionEvent { }

    public class MapRegionDownloadProgress : MapRegionEvent
    {
        internal int CurrentBytesPerSecond;
        internal float PercentDownloaded;
        internal MapRegionErrorCode StatusCode;

        public int getCurrentBytesPerSecond() { return CurrentBytesPerSecond; }
        /// <summary>The part downloaded, from 0 to 1 (kept here in percent).</summary>
        public float getPercentDownloaded() { return PercentDownloaded / 100f; }
        public MapRegionErrorCode getStatusCode() { return StatusCode; }
    }

    public class DownloadedMapRegionStatusChangeNotification
    {
        internal Tn.NavSdk.Proto.CX.DownloadedMapRegionStatusChangeCode Status;

        public Tn.NavSdk.Proto.CX.DownloadedMapRegionStatusChangeCode getStatus() { return Status; }
    }

    // Error number 1: unknown error; the engine gives it by its code's name (UNKNOWN_ERROR_CODE, as the app's MapRegionError names it).
    public class MapRegionCxError : CxError
    {
        public new MapRegionErrorCode getError() { return (MapRegionErrorCode)Error; }
    }

    public class DownloadableMapRegionsError : MapRegionCxError { }
    public class StartMapRegionDownloadError : MapRegionCxError { }
    public class PauseMapRegionDownloadError : MapRegionCxError { }
    public class CancelMapRegionDownloadError : MapRegionCxError { }
    public class DeleteMapRegionError : MapRegionCxError { }

    #endregion
}

namespace Tn.NavSdk.Events.APP
{
    // What the engine asks of the app's system side.
    public class DataConnectionStatusUpdate
    {
        internal bool Connected;

        public bool getConnected() { return Connected; }
    }

    public class GetBSSID { }
    public class GetNetworkStatus { }

    public class RegisterNetworkStatusUpdate
    {
        internal bool RegisterForUpdates;

        public bool getRegisterForUpdates() { return RegisterForUpdates; }
    }
}

namespace Tn.NavSdk.Events
{
    public class EtaRequest
    {
        internal int RequestId;
        internal readonly List<Tn.NavSdk.Events.CX.NavigationParameters> Nav = new List<Tn.NavSdk.Events.CX.NavigationParameters>();

        public void setRequestId(int value) { RequestId = value; }
        public void appendNav(Tn.NavSdk.Events.CX.NavigationParameters value) { Nav.Add(value); }
    }
}

namespace Tn.NavSdk.Proto.CX
{
    // Why a downloaded map changed its state (numbers as the app's own DownloadedMapRegionStatusChangeCode).
    public enum DownloadedMapRegionStatusChangeCode { UpdateAvailable = 1, ForceDeleted = 2, IncompatibleData = 3, InstallFailed = 4 }
}
