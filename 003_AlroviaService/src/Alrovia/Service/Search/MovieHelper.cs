/*
 * Fetches the movie schedule for one theater POI on a given day and sorts each film's show times
 * into those already past and those still to come. GetMovieInfo builds a protobuf request, and
 * SendRequest serializes it, sends it and blocks the calling thread on a ManualResetEventSlim. The
 * thread resumes when the response handler or the failure handler sets the event. The response
 * path extracts the action id and payload, deserializes the movie list and appends one MovieItem
 * per film to Result. _thatDay carries the requested date from the request to the parser, so
 * GetMovieInfo must run before Result is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using com.alrovia.framework.protocol;
using ProtoBuf;
using Alrovia.Service.Addressing;

namespace Alrovia.Service.Search
{   
    internal class MovieHelper
    {
        /// <summary>
        /// Filled by the handlers. IsSuccessful becomes true only after a non-empty payload is
        /// deserialized, and false on a network failure or a parse exception.
        /// </summary>
        public MovieResult Result { get; private set; }

        public MovieHelper()
        {
            Result = new MovieResult();
            // Default date for pairing show times, used if parsing happens without GetMovieInfo
            // having set the requested day.
            _thatDay = DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Does nothing when poi is null, so Result keeps its constructed state. Otherwise it
        /// returns only after SendRequest has been released by one of the handlers.
        /// </summary>
        internal void GetMovieInfo(POI poi, DateTime whichDay)
        {
            if (poi != null)
            {
                ProtoMovieListReq movieReq = new ProtoMovieListReq();
                ProtoStop stop = StopsHelper.ConvertPOI2ProtoStop(poi);
                movieReq.address = stop;
                movieReq.searchDate = whichDay.ToString("yyyy-MM-dd");
                // Kept so ParseMovieItem joins show times to the requested day rather than to
                // today; a schedule for a later day is then compared against the current clock
                // correctly.
                _thatDay = movieReq.searchDate;
                movieReq.startIndex = 0;
                movieReq.distanceUnit = 0;
                long theaterId = 0;
                // A null or non-numeric Identity leaves theaterId at 0, and the request is still
                // sent.
                long.TryParse(poi.Identity, out theaterId);
                movieReq.theaterId = theaterId;
                SendRequest(movieReq);
            }
        }

        private void SendRequest(ProtoMovieListReq movieReq)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            Serializer.Serialize(stream, movieReq);
            // Starts unsignaled. Only HandleResponsed or HandleError can release the Wait below,
            // and only for a sender whose RequestID matches.
            ManualResetEventSlim done = new ManualResetEventSlim(false);
            HttpCServerRequest request = new HttpCServerRequest();            
            // The serialized request bytes become the payload of the HTTP request.
            request.Context = DataUtil.ExtractContentFromStream(stream);
            request.ActionID = "lookUpMovie";
            // Both handlers compare the sender's RequestID with this value and ignore events that
            // carry a different id.
            request.RequestID = 3014;
            request.Responsed += (sender, e) =>
            {
                HandleResponsed(request, sender, e, done);
            };
            request.Failed += (sender,e)=>{
                HandleError(request, sender, done, e);
            };
            request.Send();
            // Blocks the current thread until a handler calls Set, which is why callers run this
            // inside Task.Run.
            done.Wait();
        }

        /// <summary>
        /// Records the network error, marks the result failed and releases the waiting SendRequest.
        /// </summary>
        private void HandleError(HttpCServerRequest request, object sender, ManualResetEventSlim done, NetworkErrorArgs e)
        {
            HttpCServerRequest _request = sender as HttpCServerRequest;
            if (_request != null && _request.RequestID == request.RequestID)
            {
                this.Result.Error = e.Error;
                this.Result.IsSuccessful = false;
                done.Set();
            }
        }

        /// <summary>
        /// A null e.Result or an unexpected action id still sets done but leaves Result untouched.
        /// Any exception thrown while splitting or parsing the payload marks the result failed
        /// without setting Error.
        /// </summary>
        private void HandleResponsed(HttpCServerRequest request, object sender, NetworkResponseArgs e, ManualResetEventSlim done)
        {
            HttpCServerRequest _request = sender as HttpCServerRequest;
            if (_request != null && _request.RequestID == request.RequestID)
            {
                if (e.Result != null)
                {
                    try
                    {
                        int FirstFlag = 0;
                        // The same FirstFlag is passed by reference to GetActionId and then to
                        // GetProtoData, so this call order lets the first call move the value the
                        // second one reads.
                        string actionID = ProtoBufUtility.GetActionId(e.Result, ref FirstFlag);
                        byte[] protoData = ProtoBufUtility.GetProtoData(e.Result, ref FirstFlag);
                        if (actionID == "lookUpMovie")
                        {
                            ParseDownloadResult(protoData);
                        }
                    }
                    catch (Exception)
                    {
                        Result.IsSuccessful = false;
                    }
                }
                // Signalled on every matching response, whether or not anything was parsed, so the
                // waiting thread is never held past a reply.
                done.Set();
            }
        }

        /// <summary>
        /// An empty or null payload leaves IsSuccessful unchanged. A deserialized response counts
        /// as success even when it contains no movies.
        /// </summary>
        private void ParseDownloadResult(byte[] response)
        {
            if (response != null && response.Count() > 0 )
            { 
                System.IO.MemoryStream stream = new System.IO.MemoryStream(response);
                ProtoMovieListResp movieResp = Serializer.Deserialize<ProtoMovieListResp>(stream);
                if (movieResp.moiveList != null && movieResp.moiveList.Count > 0)
                {
                    ParseMovieItem(movieResp.moiveList);
                }
                Result.IsSuccessful = true;
            }
        }

        /// <summary>
        /// Appends one MovieItem per entry, even when an entry has no name or schedule, so
        /// Result.Result keeps the response's order and count.
        /// </summary>
        private void ParseMovieItem(List<ProtoMovieItem> list)
        {
            if (list != null)
            {
                foreach (var item in list)
                {
                    MovieItem movie = new MovieItem();
                    if (item.name != null)
                    {
                        movie.Name = item.name;
                    }
                    if (item.scheduleItem != null)
                    {
                        // Captured once per film, so all of its show times are compared against
                        // the same instant.
                        DateTime now = DateTime.Now;
                        List<string> scheduleList = item.scheduleItem.showPageTimes;
                        if (scheduleList != null && scheduleList.Count > 0)
                        {
                            foreach(var i in scheduleList)
                            {
                                // For example, a show time of " 19:30" is trimmed and appended
                                // after the stored yyyy-MM-dd date. If TryParse fails, thatDay
                                // stays DateTime.MinValue, which is never later than now, so an
                                // unparsable time is listed as already shown.
                                string tmp = _thatDay + " " + i.Trim();
                                DateTime thatDay;
                                DateTime.TryParse(tmp.Trim(), out thatDay);
                                if (thatDay > now)
                                {
                                    // The original untrimmed string is stored, not the combined
                                    // date and time.
                                    movie.Unshow.Add(i);
                                    continue;
                                }
                                movie.Showed.Add(i);
                            }
                        }                        
                    }                    
                    Result.Result.Add(movie);
                }
            }
        }

        /// <summary>
        /// Requested day in yyyy-MM-dd form, written by the constructor and GetMovieInfo and read
        /// by ParseMovieItem.
        /// </summary>
        private string _thatDay;
    }
}
