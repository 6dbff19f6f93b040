/*
 * Fetches the current weather for a coordinate as a blocking call. GetWeather builds the request
 * from the user's locale, a carrier-based Canadian flag and integer coordinates. SendRequest then
 * sends it with action I18NWeather and blocks the calling thread until the Responsed or Failed
 * handler signals. The response is unpacked, checked for OK status and reduced to a weather code
 * and temperature. Result is the instance's only output: the handlers fill it, and it is returned
 * after the wait.
 */
using System;
using System.Device.Location;
using System.IO;
using System.Threading;
using ProtoBuf;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Locationing;
using com.alrovia.framework.protocol;

namespace Alrovia.Service.Misc
{
    class WeatherHelper
    {
        public WeatherResult Result { get; set; }
        /// <summary>
        /// Carriers are matched with a case-sensitive String.Compare, so "Rogers" sets the Canadian
        /// flag and "rogers" does not.
        /// </summary>
        private string[] canadianCarrier = {"Rogers", "Fido", "BellMob", "VMC"};
        public WeatherHelper()
        {
            this.Result = new WeatherResult();
        }

        public WeatherResult GetWeather(GeoCoordinate location)
        {
            // A null or unknown location sends nothing and returns Result as constructed, with
            // Weather null.
            if (location != null && !location.IsUnknown)
            {
                ProtoWeatherReq weatherReq = new ProtoWeatherReq();
                bool isCanadaAcccount = false;

                // Without a user profile, locale stays unset and the Canadian flag stays false.
                if (AlroviaService.UserProfile != null)
                {
                    weatherReq.locale = AlroviaService.UserProfile.Locale;
                  
                    for (int i = 0; i < canadianCarrier.Length; i++ )
                    {
                        if (String.Compare(AlroviaService.UserProfile.DeviceCarrier, canadianCarrier[i]) == 0)
                        {
                            isCanadaAcccount = true;
                            break;   
                        }
                    }
                }
                weatherReq.isCanadianCarrier = isCanadaAcccount; 
                weatherReq.location = new ProtoStop();
                weatherReq.location.lat = BasicGeoMath.ConvertCoordinate2Int(location.Latitude);
                weatherReq.location.lon = BasicGeoMath.ConvertCoordinate2Int(location.Longitude);
           
                SendRequest(weatherReq);   
            }
            return this.Result;
        }

        private void SendRequest(ProtoWeatherReq weatherReq)
        {
            HttpCServerRequest request = new HttpCServerRequest();
            MemoryStream ms = new MemoryStream();
            Serializer.Serialize(ms, weatherReq);
            request.Context = DataUtil.ExtractContentFromStream(ms);
            request.ActionID = "I18NWeather";
            // The handlers compare the sender's RequestID with this value, so events from requests
            // with other IDs are ignored.
            request.RequestID = 111;

            // Send returns before completion, so each handler must call Set to release the Wait
            // below.
            ManualResetEventSlim done = new ManualResetEventSlim(false);
            request.Responsed += (sender, e) =>
            {
                HttpCServerRequest tempRequest = sender as HttpCServerRequest;
                if (tempRequest != null && tempRequest.RequestID == request.RequestID)
                {
                    // A parse exception is logged, and Set still runs so the caller is released.
                    // Result then reports failure, because ParseWeatherData marks it unsuccessful
                    // before parsing.
                    try
                    {
                        ParseWeatherData(e.Result);
                    }
                    catch (Exception ex)
                    {
                        ClientLog.GetInstance().AddLog(ex.Message);
                    }
                    done.Set();
                }
            };
            request.Failed += (sender, e) =>
            {
                HttpCServerRequest tempRequest = sender as HttpCServerRequest;
                if (tempRequest != null && tempRequest.RequestID == request.RequestID)
                {
                    // A network failure copies the transport error into Result instead of parsing
                    // anything.
                    this.Result.IsSuccessful = false;
                    this.Result.Error = e.Error;
                    done.Set();
                }
            };
            
            request.Send();

            // make UI web operation synchronous inside thread
            done.Wait();
        }
        
        private void ParseWeatherData(byte[] result)
        { 
            // Failure is the default, so an empty payload, a different action ID or nothing
            // deserialized all report unsuccessful; only ParseWeather sets success.
            this.Result.IsSuccessful = false;
            if (result != null && result.Length > 0)
            {
                int startIndex = 0;
                // startIndex is advanced by reference: the action ID is read first, then the
                // protobuf payload that follows it.
                string actionID = ProtoBufUtility.GetActionId(result, ref startIndex);
                byte[] protoBuffer = ProtoBufUtility.GetProtoData(result, ref startIndex);
                if (actionID == "I18NWeather" &&
                    protoBuffer != null && protoBuffer.Length > 0)
                {
                    MemoryStream ms = new MemoryStream(protoBuffer);
                    ProtoWeatherResp detailResp = Serializer.Deserialize<ProtoWeatherResp>(ms);

                    if (detailResp != null)
                    { 
                        this.ParseWeather(detailResp);
                    }
                }
            }
        }

        private void ParseWeather(ProtoWeatherResp detailResp)
        {
            // A non-OK status copies the server error and leaves IsSuccessful false. An OK status
            // with no view still succeeds, with Weather left null.
            if (detailResp.status != ProtoWeatherResp.Status.OK)
            {
                this.HandleServerError(detailResp);
                return; 
            }

            if (null != detailResp.view)
            {
                this.ParseCurrentWeather(detailResp.view);
            }

            this.Result.IsSuccessful = true;
        }

        private void ParseCurrentWeather(ProtoWeatherView protoWeatherView)
        {
            if (null != protoWeatherView.currentWeatherInfo)
            {
                WeatherData wd = new WeatherData();
                wd.WeatherCondition = protoWeatherView.currentWeatherInfo.weatherCode;                
                float temp = 0;
                // The temperature arrives as text. For example, "21.5" gives 21.5, while an
                // unparseable value leaves 0.
                float.TryParse(protoWeatherView.currentWeatherInfo.temp, out temp);                
                wd.Temperature = temp;
                this.Result.Weather = wd;
            }
        }

        private void HandleServerError(ProtoWeatherResp detailResp)
        {
            this.Result.IsSuccessful = false;
            this.Result.Error.Message = detailResp.errorMessage;
            // Id holds the name of the status enum value.
            this.Result.Error.Id = detailResp.status.ToString();
        }
    }
}
