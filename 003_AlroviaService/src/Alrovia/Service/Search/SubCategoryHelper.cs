/*
 * Returns a POI category tree, preferring the copy cached in the local file and refreshing it from
 * the server. GetSubCategory loads the cache first: if it holds categories they are returned at
 * once and a background task asks the server for a newer tree; otherwise the call blocks on the
 * same network request. The request is a protobuf sync request carrying the cached version, sent
 * through HttpCServerRequest and turned into a blocking call with a ManualResetEventSlim. A
 * successful reply is converted recursively into SubPOICategory objects and written back to the
 * cache. Result and _subCategory are instance state shared by the foreground call and the
 * background refresh.
 */
using System;
using System.IO;
using System.Linq;
using Alrovia.Foundation.IO;
using ProtoBuf;
using System.Threading.Tasks;
using Alrovia.Foundation.Network;
using Alrovia.Foundation;
using System.Threading;
using com.alrovia.framework.protocol;


namespace Alrovia.Service.Search
{
	public class SubCategoryHelper
	{
		/// <summary>
		/// Static, so every helper instance, including one running a background refresh, serialises
		/// its reads and writes of the cache file through the same lock.
		/// </summary>
		private static object _filelock = new object();		

		private const String CATETORY_CACHE_FILE = "category.bin";
		/// <summary>
		/// Bit of ProtoBizCategory.flags that marks a category as popular: flags 12 (8 | 4) sets
		/// IsPopular, while flags 4 leaves it false.
		/// </summary>
		private const int POPULAR_MASK = 8;
		public AsyncOperationResult Result { get; set; }

		SubCategoryData _subCategory = null;
		public SubCategoryHelper ()
		{
			this.Result = new AsyncOperationResult();
			this._subCategory = new SubCategoryData();
		}
		
		public SubCategoryResult GetSubCategory(bool forceUpdate)
		{			
			SubCategoryResult result = new SubCategoryResult();
			// LoadFromLocal never returns null, so _subCategory is non-null from here on, and any
			// state from an earlier call is replaced.
			this._subCategory = this.LoadFromLocal();
			
			if(this._subCategory.SubCategory != null && this._subCategory.SubCategory.SubCategories.Count > 0)
			{
				result.SubCategory = this._subCategory.SubCategory;
				result.IsSuccessful = true;

				//Async 
				GetsubCategoryAsync();
				// The cached tree is returned without waiting; when forceUpdate is true it has no
				// effect on this path, because the background refresh always passes false.
				return result;
			}

			//Sync
			this.GetSubCategoryFromeNetwork(forceUpdate);
			// The network call has completed by now, because MakeRequest blocks; Result was set by
			// HandleResponsed or HandleError, or kept its earlier value if parsing threw.
			result.IsSuccessful = this.Result.IsSuccessful;
			result.Error = this.Result.Error;
			
			// A tree that is still present counts as success even when the request failed, for
			// example a cached tree that has an empty category list.
			if(this._subCategory != null && this._subCategory.SubCategory != null)
			{
				result.SubCategory = this._subCategory.SubCategory;
				result.IsSuccessful = true;
			}
			return result;
		}
		
		private void GetsubCategoryAsync()
		{
			// The task is kept only in this local and is never awaited, so the caller gets no
			// signal when the refresh finishes or fails.
			var publishTask = Task.Run(()=>
			                           {
								GetSubCategoryFromeNetwork(false);                              
							});
		}
		
		/// <summary>
		/// Passing true makes GetVersion send "0" instead of the cached version.
		/// </summary>
		private void GetSubCategoryFromeNetwork(bool update)
		{
			ProtoCombinationSyncResourceReq req = new ProtoCombinationSyncResourceReq();				
			ProtoSyncResourceInfo info = new ProtoSyncResourceInfo();
			info.type = "POI_CATEGORY_TREE";
			info.version.Add(this.GetVersion(update));
			req.syncResourceInfo.Add(info);
			
			MemoryStream ms = new MemoryStream();
			ProtoBuf.Serializer.Serialize<ProtoCombinationSyncResourceReq>(ms, req);			
			this.MakeRequest(DataUtil.ExtractContentFromStream(ms));
		}
	
		private void MakeRequest(byte[] resource)
		{		
			// Turns the event-based request into a blocking call: Wait has no timeout, so the
			// calling thread stays blocked until Responsed or Failed fires for this request.
			var done = new ManualResetEventSlim(false);
			HttpCServerRequest req = new HttpCServerRequest();
			req.Context = resource;
			req.ActionID = "CombinationSyncResource";
			req.RequestID = 3015;				
			req.Responsed += (sender, e) => {
				HttpCServerRequest request = sender as HttpCServerRequest;
				// Only events whose sender carries this request's id are handled; the sender is
				// expected to be an HttpCServerRequest.
				if(request.RequestID == req.RequestID)
				{
					try
					{
						this.HandleResponsed(e.Result);
					}
					catch (Exception ex)
					{
						// A parse failure is logged and swallowed, leaving Result unchanged, and
						// the event is still signalled, so the waiting thread is released.
						ClientLog.GetInstance().AddLog(ex.Message);
					}
					// Signalled only after handling, so Result and _subCategory are already
					// updated when the waiting thread resumes.
					done.Set();
				}			
			};
			req.Failed += (sender, e) => {
				HttpCServerRequest request = sender as HttpCServerRequest;
				if(request.RequestID == req.RequestID)
				{
					this.HandleError(e);
					done.Set();
				}		
			};
			// Both handlers are attached before Send, so a reply that arrives quickly is not
			// missed.
			req.Send();
			done.Wait();
		}
		
		/// <summary>
		/// Handle the faulted result
		/// </summary>
		/// <param name="e"></param>
		private void HandleError(NetworkErrorArgs e)
		{
			this.Result.IsSuccessful = false;
			// With null arguments the call is marked failed, but any earlier Error is kept.
			if(e != null)
			{
				this.Result.Error = e.Error;
			}
		}
		
		/// <summary>
		/// Handle the successed result
		/// </summary>
		/// <param name="result"></param>
		private void HandleResponsed(byte[] result)
		{
			if(result != null)
			{
				int offset  = 0;
				// GetActionId advances offset past the action id, so GetProtoData must come after
				// it to read the payload that follows.
				string actionId = ProtoBufUtility.GetActionId(result, ref offset);
				var protoData = ProtoBufUtility.GetProtoData(result, ref offset);
				
				// A reply with any other action id leaves Result and the cached tree unchanged.
				if(actionId == "CombinationSyncResource")
				{
					this.ParseDownloadResult(protoData);
					this.Result.IsSuccessful = true;
				}
			}
		}
		
		private void ParseDownloadResult(byte[] response)
		{			
			// An empty payload changes nothing, so the previous tree and cache file stay in place.
			if(response.Count() > 0)
			{
				MemoryStream ms = new MemoryStream(response);
				ProtoSyncResourceResp resp = Serializer.Deserialize<ProtoSyncResourceResp>(ms);
				if(resp.bizCategory != null)
				{
					SubPOICategory category = ParseSubCategory(resp.bizCategory);
					if(category != null)
					{
						// The state and the cache file are replaced only when a tree was parsed,
						// and the server's version is stored with it for the next request.
						this._subCategory = new SubCategoryData();
						this._subCategory.Version = resp.bizCategoryVersion;
						this._subCategory.SubCategory = category;
						this.SaveToLocal(this._subCategory);						
					}
				}
			}
		}
		
		/// <summary>
		/// Logs the root's name and id, then one line per direct child with a flag for whether that
		/// child has children of its own; it does not recurse.
		/// </summary>
		private void DumpSubCatory(POICategory root)
		{
			if(root != null)
			{
				ClientLog.GetInstance().AddLog("----------------------------------");
				ClientLog.GetInstance().AddLog(root.Name);
				ClientLog.GetInstance().AddLog(root.Id);
				if(root.SubCategories.Count > 0)
				{
					foreach(POICategory c in root.SubCategories)
					{
						ClientLog.GetInstance().AddLog(c.Name + " " + c.Id + " " + (c.SubCategories.Count > 0));
					}
				}
				ClientLog.GetInstance().AddLog("----------------------------------");
			}
		}
		
		/// <summary>
		/// Converts depth-first and keeps the order of the children; the numeric id becomes a
		/// string, and a null input yields null.
		/// </summary>
		private SubPOICategory ParseSubCategory(ProtoBizCategory subBizCategory)
		{
			SubPOICategory category = null;			
			if(subBizCategory != null)
			{
				category = new SubPOICategory();
				category.Id = subBizCategory.id.ToString();
				category.Name = subBizCategory.name;
				if((subBizCategory.flags & POPULAR_MASK) != 0){
					category.IsPopular = true;
				}					
				if(subBizCategory.category.Count > 0)
				{
					foreach(ProtoBizCategory child in subBizCategory.category)
					{
						var childCategory = ParseSubCategory(child);
						if(childCategory != null)
						{
							category.SubCategories.Add(childCategory);
						}
					}
				}
			}
			return category;
		}

		private String GetVersion(bool update)
		{
			// For example, cached version "12" with update false returns "12", while update true
			// or an empty version returns "0".
			if(this._subCategory.Version.Length > 0 && !update)
			{
				return this._subCategory.Version;
			}
			return "0";
		}	
		
		private SubCategoryData ReadFromFile()
		{
			SubCategoryData result = null;
			// Any read error is swallowed and yields null, which LoadFromLocal replaces with empty
			// data.
			try{
				result = StorageFolders.CurrentLocale.ReadFile<SubCategoryData>(CATETORY_CACHE_FILE) as SubCategoryData;
			}catch{				
			}
			return result;
		}
		
		private void WriteToFile(SubCategoryData result)
		{
			try{
				// Write errors are ignored, so the file can keep an older tree while memory holds
				// the newer one.
				StorageFolders.CurrentLocale.SaveFile(result, CATETORY_CACHE_FILE);
			}catch{
			}
		}	
		
		private SubCategoryData LoadFromLocal()
		{
			SubCategoryData result = null;
			lock(_filelock)
			{
				result = this.ReadFromFile();
			}
			if(result != null)
			{
				return result;
			}
			return new SubCategoryData();
		}
		
		private void SaveToLocal(SubCategoryData result)
		{		
			lock(_filelock)
			{
				this.WriteToFile(result);
			}
		}
	}
}
