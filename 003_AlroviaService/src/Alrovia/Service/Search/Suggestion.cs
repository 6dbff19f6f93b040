/*
 * Produces up to ten search suggestions for a typed key. An empty key returns the recorded search
 * history. Otherwise a static per-key cache is checked first. After that, favorites, recents,
 * home, work and airports are matched by case-insensitive substring. If the key has at least three
 * characters and fewer than ten local hits were found, a network suggest request fills the
 * remaining slots. The network path bridges the parser's SearchCompleted event to a Task through a
 * TaskCompletionSource, and uses _lastRequestTicks to drop replies from requests that a newer call
 * has overtaken. All static state is shared by every Suggestion instance.
 */
using System;
using System.Collections.Generic;
using Alrovia.Service.Addressing;
using Alrovia.Service.User;
using Alrovia.Foundation.Primitives;
using System.Device.Location;
using System.Threading.Tasks;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Alrovia.Service.Search 
{
	/// <summary>
	/// Local matches set NearPOI and the POI name, with no SearchRequest; history entries set
	/// SearchRequest and the recorded key, with no NearPOI.
	/// </summary>
	public class SuggestionItem
	{
		public string DisplayLabel { get; set; }
		public POI NearPOI { get; set; }
		public object SearchRequest{ get; set; }		
		public SuggestionItem()
		{
			this.DisplayLabel = String.Empty;
			this.NearPOI = null;
			this.SearchRequest = null;
		}
	}
	
	public class SuggestionResult : AsyncOperationResult
	{
		public string Key { get; set; }
		/// <summary>
		/// The DateTime.Now.Ticks value at which the network request for this result was sent;
		/// HandleResult compares it with _lastRequestTicks.
		/// </summary>
		public long RequestFiredTicks{get; set;}
		public IList<SuggestionItem> Contents{ get; set; }			
		public SuggestionResult()
		{
			this.Key = null;
			this.RequestFiredTicks = 0;
			this.Contents = new List<SuggestionItem>();		
		}
	}

	public class Suggestion
	{
		const int MAX_SUGGESTION_COUNT = 10;				
		/// <summary>
		/// -1 means no search is outstanding, so the next id is 0, which becomes search id 3100.
		/// </summary>
		static int _searchId = -1;
		/// <summary>
		/// Key and value are always equal, so the dictionary works as the set of outstanding search
		/// indexes.
		/// </summary>
		static IDictionary<int, int> _searchIdList = new Dictionary<int, int>();				
		static object _locker = new object();	
		/// <summary>
		/// These flags make each favorites, home and work download start at most once per process,
		/// however many Suggestion objects are built.
		/// </summary>
		static bool _isInitializeFav = false;
		static bool _isInitializeWork = false;
		static bool _isInitializeHome = false;
		/// <summary>
		/// Cache keyed by the trimmed, case-sensitive key; an entry can be the same object a
		/// network request is still filling.
		/// </summary>
		static IDictionary<string, SuggestionResult> histories = new Dictionary<string, SuggestionResult>();
		/// <summary>
		/// Kept per instance, so staleness is judged only against later requests made by the same
		/// Suggestion.
		/// </summary>
		long _lastRequestTicks;

		public GeoPosition<GeoCoordinate> Location{ get; set; }
		public string TransactionId{set; get;}		
		public Suggestion(){
			this.TransactionId = String.Empty;
			PrepareAllLocalData();
		}
		
		/// <summary>
		/// Pre-download all local data
		/// </summary>
		private static void PrepareAllLocalData()
		{
			IList<FavoriteCategory> favs = User.User.Current.Favorites;
			// Favorites are synced when either favorites or recents are missing, and only once.
			if( favs == null || favs.IsEmpty() || User.User.Current.Recents == null || User.User.Current.Recents.Count == 0)
			{
				//Download Favorites
				if(!_isInitializeFav)
				{
					User.User.Current.SyncupFavoritesAsync(false);
					_isInitializeFav = true;
				}
			}
			
			if(!_isInitializeHome && User.User.Current.Home != null)
			{
				User.User.Current.UpdateHomeAsync();
				_isInitializeHome = true;
			}
			
			if(!_isInitializeWork && User.User.Current.Work != null)
			{
				User.User.Current.UpdateWorkAsync();
				_isInitializeWork = true;
			}
			
			IList<POI> airports = SearchService.Airports;
			// Unlike the other sources, airports have no once-only flag, so each new Suggestion
			// starts another request until airports are loaded.
			if(airports == null || airports.Count == 0)
			{
				SearchService.GetAirportsAsync(null);
			}			
		}
		
		public static void ClearupHistories()
		{
			histories.Clear();
		}
		
		public Task<SuggestionResult> LookupAsync(string key){
			return this.SearchSuggestion(key);
		}					
		
		private async Task<SuggestionResult> SearchSuggestion(string key)
		{
			// Null counts as empty, and trimming makes " abc " and "abc" share one cache entry.
			key = key??"";
			key = key.Trim();
			
			var result = default(SuggestionResult);
			if(string.IsNullOrEmpty(key))
			{
				result = this.LoadSearchQueryHistories();
				return result;
			}

			// Every local lookup stores its result in the cache, even an empty one, so the network
			// is consulted at most once per key until the entry is cleared or removed as stale.
			result = this.SearchFromHistories(key);
			if(result != null)
			{
				return result;
			}

			result = this.SearchResultFromLocal(key);
			// For example, "ai" with 3 local hits returns them without a network call, "air" with
			// 10 hits also returns, and "air" with 4 hits goes to the network for up to 6 more.
			if(key.Length < 3 || result.Contents.Count >= Suggestion.MAX_SUGGESTION_COUNT)
			{
				return result;
			}
			
						
			result = await this.SearchSuggestionFromNetWork(key, result);
			return result;
		}
		
		private SuggestionResult LoadSearchQueryHistories()
		{
			SuggestionResult SuggestionResult = new SuggestionResult();
			var items = SearchHistoryRecorder.Default.GetAllSearchHisrories();
			// With no history, an empty result is returned and IsSuccessful is left at its
			// default.
			if(items != null  && items.Count > 0)
			{
				var results = new List<SuggestionItem>();
				for(int i = 0; i < items.Count; i ++)
				{
					SuggestionItem item = new SuggestionItem();
					item.DisplayLabel = items[i].Key;
					item.SearchRequest = items[i].SearchRequest;
					results.Add(item);
				}
				SuggestionResult.Contents = results;
				SuggestionResult.IsSuccessful = true;
			}
			return SuggestionResult;
		}
		private SuggestionResult SearchFromHistories(string key)
		{
			SuggestionResult result = null;
			// Locked because network callbacks may read and write the cache from other threads.
			lock(histories)
			{
				histories.TryGetValue(key, out result);
			}		
			return result;
		}
		
		private Task<SuggestionResult> SearchSuggestionFromNetWork(string key, SuggestionResult local)
		{
			// Stamped before the request is sent, so any later network call on this instance makes
			// this one stale.
			this._lastRequestTicks = DateTime.Now.Ticks;
			if(local == null)
			{
				local = new SuggestionResult();	
			}
			var completionSource = new TaskCompletionSource<SuggestionResult>();			
			local.Key = key;
			local.RequestFiredTicks = this._lastRequestTicks;			
			PointOfInterestParser parser = new PointOfInterestParser();
			int searchIndex = this.IncreaseSearchIndex();						
			// The search id is 3100 plus the index, and HandleResult subtracts 3100 to release
			// that index.
			SearchParameter searchParam = PointOfInterestParser.MakeSuggestParameter(this, 3100 + searchIndex, key);
			searchParam.StartIndex = 0;
			searchParam.MaxNumber = Suggestion.MAX_SUGGESTION_COUNT;
			// The task completes with the local result even when the reply is stale; if
			// SearchCompleted never fires, the task never completes.
			parser.SearchCompleted += (sender, e) => 
			{
				this.HandleResult(local, sender);
				completionSource.TrySetResult(local);
			};
			parser.SendSearchRequest(searchParam);
			return completionSource.Task;
		}
		
		private void HandleResult(SuggestionResult result, object sender)
		{
			// For a stale reply, the cache entry is removed only if it is still this same object,
			// so a newer result for the key is kept; this path returns before the index is
			// released.
			if(result.RequestFiredTicks < this._lastRequestTicks)
			{
				lock(histories)
				{
					SuggestionResult cached;
					if(result.Key != null && histories.TryGetValue(result.Key, out cached) && cached == result)
					{
						histories.Remove(result.Key);
					}
				}
				return;
			}
			
			PointOfInterestParser parser = sender as PointOfInterestParser;
			// Failure details are copied only when there are no local hits, so a result with local
			// items stays successful even if the network fails.
			if(result.Contents.Count == 0)
			{
				result.IsSuccessful = parser.SearchAsyncResult.IsSuccessful;
				result.Error = parser.SearchAsyncResult.Error;
			}
			
			// For example, 4 local items and 9 network suggestions leave 6 free slots, and the
			// first 6 suggestions are appended.
			int remaining = Suggestion.MAX_SUGGESTION_COUNT - result.Contents.Count;
			if(remaining > 0)
			{
				int max = parser.SearchSuggestion.Count < remaining ? parser.SearchSuggestion.Count : remaining;
				for(int i = 0; i < max; i ++)
				{
					result.Contents.Add(parser.SearchSuggestion[i]);
				}
			}
			this.DecreaseSearchIndex(parser.SearchId - 3100);			
			// Contents is always set by the SuggestionResult constructor, so the merged result is
			// always cached.
			if(result.Contents != null)
			{
				this.RecordSearchResultToHistories(result.Key, result);
			}
		}
		
		private int IncreaseSearchIndex()
		{
			int id = 0;
			lock(_locker)
			{ 
				// Indexes keep growing while any search is outstanding, and restart from 0 only
				// after all have been released.
				_searchId ++;
				id = _searchId;
				_searchIdList[id] = id;
			}
			return id;
		}
		
		private void DecreaseSearchIndex(int index)
		{
			lock(_locker)
			{
				_searchIdList.Remove(index);
				if(_searchIdList.Count == 0)
				{
					_searchId = -1;
				}				
			}
		}
		
		private void RecordSearchResultToHistories(String key, SuggestionResult result)
		{
			lock(histories)
			{
				histories[key] = result;
			}
		}
		
		private SuggestionResult SearchResultFromLocal(String key)
		{
			// Sources are searched in priority order, and max is passed by ref so that all of them
			// share one budget of ten.
			SuggestionResult suggestionResult = new SuggestionResult();
			suggestionResult.IsSuccessful = false;
			var localResult = new List<SuggestionItem>();
			int max = Suggestion.MAX_SUGGESTION_COUNT;
			//Search from favorite first
			this.SearchFromFavorite(key, localResult, ref max);
			//Not enough result items yet
			if(localResult.Count < Suggestion.MAX_SUGGESTION_COUNT)
			{
				//Then search from recent
				this.SearchFromRecent(key, localResult, ref max);				
				//Not enough result items yet
				if(localResult.Count < Suggestion.MAX_SUGGESTION_COUNT)
				{
					//Then search from our home and work.
					this.SearchFromHomeAndWork(key, localResult, ref max);
					//Not enough result items yet
					if(localResult.Count < Suggestion.MAX_SUGGESTION_COUNT)
					{
						//Last, search from known POI such as airports.
						this.SearchFromAirport(key, localResult, ref max);	
					}
				}
			}			
			// Trimming from the end keeps items from the earlier sources.
			Suggestion.CutRedundance(localResult);						
			if(localResult.Count > 0)
			{
				suggestionResult.IsSuccessful = true;
				suggestionResult.Contents = localResult;
			}
			// Always true, because the constructor sets Contents, so even an empty local result is
			// cached.
			if(suggestionResult.Contents != null)
			{
				this.RecordSearchResultToHistories(key, suggestionResult);
			}
			return suggestionResult;
		}
		
		private static void CutRedundance(List<SuggestionItem> localResult)
		{
			if(localResult.Count > Suggestion.MAX_SUGGESTION_COUNT)
			{
				int redundance = localResult.Count - Suggestion.MAX_SUGGESTION_COUNT;
				if(redundance > 0)
				{
					for(int i = 0; i < redundance; i ++)
					{
						localResult.RemoveAt(localResult.Count - 1);
					}
				}
			}		
		}
		
		private void SearchFromFavorite(String key, List<SuggestionItem> localResult, ref int max)
		{
			IList<FavoriteCategory> favorites = User.User.Current.Favorites;
			// Deleted items are skipped, and both loops stop as soon as the shared budget reaches
			// zero.
			if(favorites != null && favorites.Count > 0 && max > 0)
			{
				foreach(FavoriteCategory favCategory in favorites)
				{
					foreach(SyncableItem item in favCategory.Items)
					{
						if(item.Status == SyncableStatus.Delete)
						{
							continue;
						}
						POI poi = item.Content as POI;
						if(this.SearchSuggestionWithKey(poi, key))
						{
							Suggestion.AddLocalSuggestionToResult(localResult, poi);
							max = max -1 ;
							if(max <= 0)
							{
								break;
							}
						}
					}
					if(max <= 0)
					{
						break;
					}
				}					
			}
		}	
		
		private static void AddLocalSuggestionToResult(List<SuggestionItem> localResult, POI item)
		{
			localResult.Add(new SuggestionItem(){NearPOI = item, DisplayLabel = item.Name, SearchRequest = null});
		}
		
		private void SearchFromRecent(String key, List<SuggestionItem> localResult, ref int max)
		{
			IList<SyncableItem> recentList = User.User.Current.Recents;
			if(recentList != null && recentList.Count > 0 && max > 0)
			{
				foreach(SyncableItem item in recentList)
				{
					if(item.Status == SyncableStatus.Delete)
					{
						continue;
					}
					POI poi = item.Content as POI;
					if(this.SearchSuggestionWithKey(poi, key))
					{
						Suggestion.AddLocalSuggestionToResult(localResult, poi);
						max = max -1 ;
						if(max <= 0)
						{
							break;
						}
					}
				}				
			}
		}
		
		private void SearchFromHomeAndWork(String key, List<SuggestionItem> localResult, ref int max)
		{
			// Home is checked before Work, and Work is skipped once Home has used the last slot.
			if(User.User.Current.Home != null && max > 0 && this.SearchSuggestionWithKey(User.User.Current.Home, key))
			{
				AddLocalSuggestionToResult(localResult, User.User.Current.Home);
				max = max -1 ;
				if(max <= 0)
				{
					return;
				}		
			}
			if(User.User.Current.Work != null  && max > 0 && this.SearchSuggestionWithKey(User.User.Current.Work, key))
			{
				Suggestion.AddLocalSuggestionToResult(localResult, User.User.Current.Work);
				max = max -1 ;
			}
		}
		
		private void SearchFromAirport(String key, List<SuggestionItem> localResult, ref int max)
		{
			IList<POI> airports = SearchService.Airports;
			if(airports != null && airports.Count > 0 && max > 0)
			{
				foreach(POI airport in airports)
				{
					if(this.SearchSuggestionWithKey(airport, key))
					{
						Suggestion.AddLocalSuggestionToResult(localResult, airport);
						max = max -1 ;
						if(max <= 0)
						{
							break;
						}
					}
				}				
			}			
		}
		
		private bool SearchSuggestionWithKey(POI poi, String key)
		{
			bool result = false;
			if(poi != null)
			{
				// An empty key matches every POI, and items whose content is not a POI become null
				// and never match; for example, "air" matches "Fairview Airport".
				if(String.IsNullOrEmpty(key) || poi.Name.ToUpper().Contains(key.ToUpper()))
				{
					result = true;
				}
			}
			return result;
		}
	}
}
