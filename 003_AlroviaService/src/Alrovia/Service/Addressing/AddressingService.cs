/*
 * Runs address lookups off the caller's thread and returns tasks for three things: a list of
 * nearby cities, an AC template and an ETA for a POI. CacheCityHelper keeps the city list in
 * static state that every instance shares. The list is first filled from a local file. It is
 * refreshed from the server when it is empty or when the query point lies more than 100 km from
 * the location the list was built for. During a refresh the worker thread blocks on a static
 * ManualResetEventSlim until the response or failure handler sets it or 80 seconds pass, and any
 * call arriving meanwhile gets the current list back. A good reply replaces the list, and its raw
 * bytes are saved together with the location so the next start can load them.
 */
namespace Alrovia.Service.Addressing
{
    using System;
    using System.Collections.Generic;
    using System.Device.Location;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Alrovia.Foundation.Primitives;
    using Alrovia.Foundation.IO;
    using Alrovia.Service;

    /// <summary>
    /// Result of GetEtaAsync; its EtaTime and DelayTime come from the ETA helper's Result, and both
    /// stay 0 when no POI is given.
    /// </summary>
    public class ETAResult : AsyncOperationResult
    {
        public long EtaTime { get; set; }
        public long DelayTime { get; set; }
    }

    public class AcTemplateResult : AsyncOperationResult
    {
        public ACE40Template AcTemplate { get; set; }
    }

    public class AddressingService
    {
        /// <summary>
        /// Builds a cold task and starts it, so the city lookup, which may block up to 80 seconds
        /// waiting for the server, runs inside the task and not on the caller's thread.
        /// </summary>
        public Task<IList<Address>> GetCitiesCacheAsync(GeoCoordinate location)
        {
            Task<IList<Address>> task = new Task<IList<Address>>(() =>
                {
                    CacheCityHelper cityHelper = new CacheCityHelper();
                    IList<Address> result = cityHelper.GetCityCache(location);
                    return result;
                });
            task.Start();
            return task;
        }

        /// <summary>
        /// Runs the template fetch inside a started task; isForceUpdate is passed straight to
        /// GetACTemplate.
        /// </summary>
        public Task<AcTemplateResult> GetAcTemplateAsync(bool isForceUpdate = false)
        {
            Task<AcTemplateResult> task = new Task<AcTemplateResult>(() =>
                {
                    AcTemplateHelper ac = new AcTemplateHelper();
                    return ac.GetACTemplate(isForceUpdate);
                });
            task.Start();
            return task;
        }

        /// <summary>
        /// Wraps the ETA helper's completion event in a TaskCompletionSource. A null poi completes
        /// the task at once with an empty ETAResult; otherwise the task completes only when
        /// EtaCalculationCompleted fires.
        /// </summary>
        public Task<ETAResult> GetEtaAsync(int id, POI poi)
        {
            TaskCompletionSource<ETAResult> taskSource = new TaskCompletionSource<ETAResult>();
            
            ETAResult result = new ETAResult();
            
            if (poi != null)
            {
                NavSDKETAHelper eta = new NavSDKETAHelper();
                // The handler is attached before SendEtaRequest, so a completion raised during the
                // send still reaches the task source.
                eta.EtaCalculationCompleted += (sender, e) =>
                {
                    NavSDKETAHelper s = sender as NavSDKETAHelper;
                    result = s.Result;
                    // TrySetResult means a second completion event is ignored and does not throw.
                    taskSource.TrySetResult(result);
                };

                eta.SendEtaRequest(id, null, poi);
            }
            else
            {
                taskSource.TrySetResult(result);
            }
            return taskSource.Task;
        }
    }
    internal class CacheCityHelper
    {
        /// <summary>
        /// Compared in kilometres, because GetDistanceTo returns metres and GetCityCache divides by
        /// 1000.
        /// </summary>
        private const double CITY_DISTANCE_THRESHOLD = 100.0;
        /// <summary>
        /// A set event means no server request is in flight; SendCityCacheRequest resets it for the
        /// length of one request.
        /// </summary>
        private static ManualResetEventSlim _done = new ManualResetEventSlim(true);
        private const String CITY_FILE = "city.bin";
        /// <summary>
        /// Fallback coordinates that ValidateLocation uses when no known last location exists.
        /// </summary>
        private const double DEFAULT_LAT = 34.05348;
        private const double DEFAULT_LON = -118.24532;

        /// <summary>
        /// Guards creation of the shared cache and the reading and writing of the cache file.
        /// </summary>
        private static object _locker = new object();

        public static GeoCoordinate LastLocation { get; private set; }
        public static IList<Address> CityCache { get; private set; }
        /// <summary>
        /// Creates the shared list only once. LastLocation starts as an unknown GeoCoordinate,
        /// which ValidateLocation later replaces with the fallback coordinates.
        /// </summary>
        public CacheCityHelper()
        {
            lock (_locker)
            {
                if (CityCache == null)
                {
                    CityCache = new List<Address>();
                    CacheCityHelper.LastLocation = new GeoCoordinate();
                }
            }

        }

        /// <summary>
        /// Example: the list was built around a point, and the query is 150 km away, so 150 &gt;
        /// 100 and a blocking refresh runs before the list is returned. With a null or unknown
        /// query, location becomes LastLocation, the distance is 0, and a refresh happens only if
        /// the list is still empty.
        /// </summary>
        public IList<Address> GetCityCache(GeoCoordinate location)
        {
            // Another call's request is still in flight, so this call returns the current,
            // possibly empty, list without waiting.
            if (CacheCityHelper._done.IsSet == false)
                return CityCache;

            if (CityCache.Count == 0)
            {
                // Loading the file may also restore LastLocation, which is then the reference
                // point for the distance check.
                Load();
            }
            
            // GetDistanceTo needs known coordinates on both sides, so an unknown last location is
            // first replaced with the fallback point.
            CacheCityHelper.LastLocation = this.ValidateLocation(CacheCityHelper.LastLocation);

            if (location == null || location.IsUnknown)
            {
                location = LastLocation;
            }
            double distance = location.GetDistanceTo(LastLocation) / 1000;

            if (CityCache.Count == 0 || distance > CITY_DISTANCE_THRESHOLD)
            {
                SendCityCacheRequest(location);
            }
            return CityCache;
        }

        private GeoCoordinate ValidateLocation(GeoCoordinate location)
        {
            if (location == null || location.IsUnknown)
            {
                location = new GeoCoordinate();
                location.Latitude = DEFAULT_LAT;
                location.Longitude = DEFAULT_LON;
            }
            return location;
        }

        /// <summary>
        /// Sends the query point as integer-converted coordinates in protobuf and blocks the
        /// current thread until a handler sets _done or the wait times out.
        /// </summary>
        private void SendCityCacheRequest(GeoCoordinate location)
        {
            HttpCServerRequest request = new HttpCServerRequest();
            com.alrovia.framework.protocol.ProtoCacheCitiesReq req = new com.alrovia.framework.protocol.ProtoCacheCitiesReq();
            req.lat = Foundation.Locationing.BasicGeoMath.ConvertCoordinate2Int(location.Latitude).ToString();
            req.lon = Foundation.Locationing.BasicGeoMath.ConvertCoordinate2Int(location.Longitude).ToString();

            MemoryStream ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, req);
            request.Context = DataUtil.ExtractContentFromStream(ms);
            request.ActionID = "CacheCities";
            request.RequestID = 3006; //'CacheCities'

            request.Responsed += (sender, e) =>
                {
                    HandleResponsed(location, request, sender, e);
                };
            
            request.Failed += (sender, e) =>
                {
                    HandleError(request, sender);
                };

            // Reset happens before Send, so a Set from a fast response is not overwritten, and
            // concurrent callers see a request in flight.
            _done.Reset(); // reset to begin a new task sequence
            request.Send();

            // Wait till set, done will not be set till data came back
            _done.Wait(new TimeSpan(0, 0, 80));
            // Set again after the wait so that a request that timed out does not leave every later
            // call returning early.
            _done.Set();
        }

        /// <summary>
        /// Only a failure for this request's ID releases the waiter; the cache is left unchanged.
        /// </summary>
        private static void HandleError(HttpCServerRequest request, object sender)
        {
            HttpCServerRequest s = sender as HttpCServerRequest;
            if (s != null && s.RequestID == request.RequestID)
            {
                _done.Set();
            }
        }

        /// <summary>
        /// Parses before setting _done, so the woken caller already sees the new list.
        /// </summary>
        private void HandleResponsed(GeoCoordinate location, HttpCServerRequest request, object sender, Foundation.Network.NetworkResponseArgs e)
        {
            HttpCServerRequest s = sender as HttpCServerRequest;
            if (s != null && s.RequestID == request.RequestID)
            {
                this.ExtractCityData(e.Result, location);
                _done.Set();
            }
        }

        /// <summary>
        /// The reply is read in order: the action id first, then the protobuf payload, with pos
        /// advancing past each. The list and LastLocation are replaced only when at least one city
        /// parses, so an empty or bad reply keeps the old cache.
        /// </summary>
        private void ExtractCityData(byte[] result, GeoCoordinate location)
        {
            if (result != null)
            {
                int pos = 0;

                String actionid = ProtoBufUtility.GetActionId(result, ref pos);

                byte[] content = ProtoBufUtility.GetProtoData(result, ref pos);


                if (actionid == "CacheCities" && content != null)
                {
                    MemoryStream ms = new MemoryStream(content);

                    com.alrovia.framework.protocol.ProtoCacheCitiesResp detailResp = ProtoBuf.Serializer.Deserialize<com.alrovia.framework.protocol.ProtoCacheCitiesResp>(ms);
                    if (detailResp.cityData != null && detailResp.cityData.Length > 0)
                    {
                        IList<Address> cache = ParseCitiesCache(detailResp.cityData);
                        if (cache.Count > 0)
                        {
                            // LastLocation is set before Save because Serialize writes
                            // LastLocation into the file header.
                            CacheCityHelper.LastLocation = location;
                            Save(detailResp.cityData);
                            CityCache = cache;
                        }
                    }
                }

            }
        }

        private void Load()
        {
            lock (_locker)
            {
                ReadFromFile();
            }
        }

        /// <summary>
        /// Any read or parse exception is swallowed, and GetCityCache continues with whatever was
        /// loaded; an empty list then leads to a server request.
        /// </summary>
        private void ReadFromFile()
        {
            try
            {
                Stream stream = null;
                using (stream = StorageFolders.Service.ReadFile<MemoryStream>(CITY_FILE) as MemoryStream)
                {
                    if (stream != null)
                    {
                        using (BinaryReader reader = new BinaryReader(stream))
                        {
                            Deserialize(reader);
                            reader.Close();
                        }
                        stream.Close();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the whole file image in memory, then writes it under _locker so it cannot
        /// interleave with Load.
        /// </summary>
        private void Save(byte[] cityData)
        {
            if (cityData != null)
            {
                MemoryStream ms = new MemoryStream();
                using (BinaryWriter writer = new BinaryWriter(ms))
                {

                    Serialize(writer, cityData);

                    lock (_locker)
                    {
                        WriteToFile(ms);
                    }

                    writer.Close();
                }
            }
        }

        private static void WriteToFile(MemoryStream stream)
        {
            try
            {
                StorageFolders.Service.SaveFile<MemoryStream>(stream, CITY_FILE);
            }
            catch
            {
                // nothing to to, its a cache
            }
        }

        /// <summary>
        /// File layout: an Int32 length, the UTF-8 text "lat,lon", an Int32 length, then the raw
        /// city bytes. For example, location 12.5,-3.25 writes 10, then the 10 text bytes, then the
        /// city length and data.
        /// </summary>
        private void Serialize(BinaryWriter writer, byte[] cityData)
        {
            StringBuilder content = new StringBuilder();
            content.Append(LastLocation.Latitude);
            content.Append(",");
            content.Append(LastLocation.Longitude);


            byte[] locationData = UTF8Encoding.UTF8.GetBytes(content.ToString().ToCharArray());
            Int32 locationDataLen = locationData.Length;
            writer.Write(locationDataLen);
            writer.Write(locationData, 0, locationDataLen);

            Int32 cityDataLen = 0;
            if (cityData != null)
            {
                cityDataLen = cityData.Length;
            }
            writer.Write(cityDataLen);
            if (cityDataLen != 0)
            {
                writer.Write(cityData, 0, cityDataLen);
            }
        }

        /// <summary>
        /// Reads back the layout written by Serialize. The coordinates are applied only when the
        /// text splits into exactly two fields, and a field that fails to parse becomes 0. The list
        /// is replaced only when city bytes follow.
        /// </summary>
        private void Deserialize(BinaryReader reader)
        {
            int size = reader.ReadInt32();
            byte[] data = reader.ReadBytes(size);
            String content = System.Text.Encoding.UTF8.GetString(data, 0, size);
            String[] location = content.Split(',');
            if(location.Length == 2)
            {
                double value = 0;
                double.TryParse(location[0], out value);
                LastLocation.Latitude = value;

                value = 0;
                double.TryParse(location[1], out value);
                LastLocation.Longitude = value;
            }

            size = reader.ReadInt32();
            if (size > 0)
            {
                byte[] cityData = reader.ReadBytes(size);
                
                if(cityData != null && cityData.Length > 0)
                {
                    CityCache = ParseCitiesCache(cityData);
                }
            }
        }


        /// <summary>
        /// Each record holds country, state and zip, each as a one-byte length followed by UTF-8
        /// text (at most 255 bytes each). Then come latitude and longitude as 4-byte integers
        /// converted to degrees, then the city as another length-prefixed string. Parsing stops at
        /// the first field that runs past the end, and that partial record is dropped while earlier
        /// records are kept. An empty array returns an empty list.
        /// </summary>
        private static IList<Address> ParseCitiesCache(byte[] citydata)
        {
            IList<Address> cache = new List<Address>();
            int pos = 0;
            do
            {
                Address city = new Address();

                // country
                if (!HasBytes(citydata, pos, 1))
                {
                    break;
                }
                // Reads the length byte and moves pos past it. For example, bytes 02 'U' 'S' give
                // Country "US" and leave pos at 3.
                int len = citydata[pos++];
                if (!HasBytes(citydata, pos, len))
                {
                    break;
                }
                byte[] temp = new byte[len];
                DataUtil.ByteCopy(citydata, pos, temp, 0, len);
                city.Country = System.Text.Encoding.UTF8.GetString(temp, 0, len);

                ClientLog.GetInstance().AddLog("Country is :" + city.Country);
                pos += len;

                // state
                if (!HasBytes(citydata, pos, 1))
                {
                    break;
                }
                len = citydata[pos++];
                if (!HasBytes(citydata, pos, len))
                {
                    break;
                }
                temp = new byte[len];
                DataUtil.ByteCopy(citydata, pos, temp, 0, len);
                city.State = System.Text.Encoding.UTF8.GetString(temp, 0, len);

                ClientLog.GetInstance().AddLog("state is :" + city.State);
                pos += len;

                 //zip
                if (!HasBytes(citydata, pos, 1))
                {
                    break;
                }
                len = citydata[pos++];
                if (!HasBytes(citydata, pos, len))
                {
                    break;
                }
                temp = new byte[len];
                DataUtil.ByteCopy(citydata, pos, temp, 0, len);
                city.Zip = System.Text.Encoding.UTF8.GetString(temp, 0, len);

                ClientLog.GetInstance().AddLog("zip is :" + city.Zip);
                pos += len;

                 //latitude
                len = 4;
                if (!HasBytes(citydata, pos, len))
                {
                    break;
                }
                temp = new byte[len];
                DataUtil.ByteCopy(citydata, pos, temp, 0, len);
                int latitude = DataUtil.readInt(temp, 0);
                city.Location.Latitude = Alrovia.Foundation.Locationing.BasicGeoMath.ConvertCoordinate2Double(latitude);

                ClientLog.GetInstance().AddLog("lat is :" + city.Location.Latitude);
                pos += len;


                 //longitude
                len = 4;
                if (!HasBytes(citydata, pos, len))
                {
                    break;
                }
                temp = new byte[len];
                DataUtil.ByteCopy(citydata, pos, temp, 0, len);
                int longitude = DataUtil.readInt(temp, 0);
                city.Location.Longitude = Alrovia.Foundation.Locationing.BasicGeoMath.ConvertCoordinate2Double(longitude);

                ClientLog.GetInstance().AddLog("lon is :" + city.Location.Longitude);
                pos += len;


                // city
                if (!HasBytes(citydata, pos, 1))
                {
                    break;
                }
                len = citydata[pos++];
                if (!HasBytes(citydata, pos, len))
                {
                    break;
                }
                temp = new byte[len];
                DataUtil.ByteCopy(citydata, pos, temp, 0, len);
                city.City = System.Text.Encoding.UTF8.GetString(temp, 0, len);

                ClientLog.GetInstance().AddLog("City is :" + city.City);
                pos += len;

                // Only fully parsed records reach the list.
                cache.Add(city);

            } while (pos < citydata.Length); 
            return cache;
        }

        /// <summary>
        /// Written as a subtraction so that a large count cannot overflow pos + count. Example:
        /// Length 10, pos 8, count 4 gives 2 &lt; 4, so false.
        /// </summary>
        private static bool HasBytes(byte[] data, int pos, int count)
        {
            return pos >= 0 && count >= 0 && data.Length - pos >= count;
        }
    }
}
