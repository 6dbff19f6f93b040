/*
 * Holds the current user's account state (credentials, subscription, preferences, favorites,
 * recents, home and work places) behind a static Current instance, and wraps UserHelper,
 * FavoriteRecentHelper and HomeWorkHelper calls in tasks so their blocking work runs off the
 * caller's thread. The login methods store their task in _loginTask, and FetchAllStopData waits on
 * it before the one-time fetch of all stops that every favorites, recents, home and work path runs
 * first. Favorites and recents syncs are serialized by _syncEvent: a sync resets it, and it is set
 * again on failure, after a synchronous full sync, or when the background sync has merged its
 * results on the dispatcher. Results computed on pool threads reach the UI through the captured
 * SynchronizationContext or the application dispatcher. Completion events call late subscribers at
 * once when the state they announce is already reached.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Alrovia.Service.User;
using System.Threading.Tasks;
using System.Threading;

using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.IO;

using Windows.Storage;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Alrovia.Service.User
{
    /// <summary>
    /// Most code here reads User.Current rather than this, so an instance only behaves as expected
    /// once it has been assigned to Current.
    /// </summary>
    public class User : IDisposable
    {
        #region Private member variable
        /// <summary>
        /// Last task returned by CreateAccount or one of the login methods. FetchAllStopData blocks
        /// on it and then clears it, so the all-stops fetch never starts before the login request
        /// has finished.
        /// </summary>
        private Task<AsyncOperationResult> _loginTask = null;
        /// <summary>
        /// Backing field for Home; assigning through the property instead also tags the POI with
        /// its category.
        /// </summary>
        private POI _home = null;
        private POI _work = null;
        /// <summary>
        /// Static, so the all-stops fetch is serialized across every User instance, not just this
        /// one.
        /// </summary>
        private static object _fetchAllStopLock = new object();
        /// <summary>
        /// UI context captured by RecordUIThreadContext on the first call made from a thread that
        /// has one; later calls never replace it. UpdateAllStopsData uses it to run
        /// UpdateRecentFavorite synchronously on that context.
        /// </summary>
        private SynchronizationContext _uiThread = null;
        /// <summary>
        /// Gate for favorites and recents syncs: set means no sync is running. It starts set;
        /// SyncupFavoritesAsync and SyncupRecentsAsync reset it, and calls arriving while it is
        /// reset only wait for it and report success without syncing.
        /// </summary>
        private ManualResetEventSlim _syncEvent;
        /// <summary>
        /// Handlers for SyncupPreferenceCompleted added before preferences were ready;
        /// LoadAllUserInfo invokes them for a returning login and SyncupPreferenceAsync for a fresh
        /// one.
        /// </summary>
        private event EventHandler _syncupPreferenceCompleted;
        /// <summary>
        /// True once preferences are known to be loaded; from then on SyncupPreferenceCompleted
        /// calls new handlers at once instead of storing them. Only the constructor sets it back to
        /// false.
        /// </summary>
        private bool _bInitializePreferenceCompleted = false;
        private event EventHandler _syncupFavoriteRecentsCompleted;
        /// <summary>
        /// Set by NotitySyncupCompleted and never cleared in this class; once true, every new
        /// SyncupFavoriteRecentsCompleted handler is called on subscription as well as stored.
        /// </summary>
        private bool _isSyncupFavoriteRecentsCompleted = false;
        /// <summary>
        /// Raised only when NotitySyncupCompleted gets true, which marks a sync that actually
        /// exchanged data with the server.
        /// </summary>
        private event EventHandler _syncupFavoriteRecentsWithSeverCompleted;
        #endregion Private member variable
        #region Public member property
        public string Id
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public string GlobalAccount
        {
            get;
            set;
        }

        public string GlobalPassword
        {
            get;
            set;
        }

        /// <summary>
        /// This flag and the two below are set by LoadAllUserInfo from the saved credential's
        /// LoginType; only the constructor resets them to false.
        /// </summary>
        public bool isLoginWithEmail
        {
            get;
            set;
        }

        public bool isLoginWithPtn
        {
            get;
            set;
        }

        public bool isLoginWithDeviceId
        {
            get;
            set;
        }

        public UserInformation UserInfo
        {
            get;
            set;
        }

        public Credential Credential
        {
            get;
            set;
        }

        public SubscriptionInformation SubscriptionInfo
        {
            get;
            set;
        }

        public IList<FavoriteCategory> Favorites
        {
            get;
            set;
        }

        public IList<SyncableItem> Recents
        {
            get;
            set;
        }

        public UserPreference Preferences
        {
            get;
            set;
        }

        /// <summary>
        /// Created empty in the constructor; nothing in this class reads or fills it.
        /// </summary>
        public SyncResourceVersions resourceVersions
        {
            get;
            set;
        }

        /// <summary>
        /// Cache for GetPurchaseOptionsAsync, which reuses it only while its first entry's
        /// OptionLan matches the current language.
        /// </summary>
        public IList<PurchaseOption> PurchaseOptions
        {
            get;
            set;
        }

        /// <summary>
        /// The category is appended on every assignment of a non-null POI, including those made by
        /// UpdateAllStopsData, SyncUpHomeWorkAddress and LoadHomeWorkAddress; assigning null just
        /// clears the field.
        /// </summary>
        public POI Home
        {
            get
            {
                return this._home;
            }
            set
            {
                _home = value;
                if (_home != null)
                {
                    // save home category to send to CRV.
                    _home.AppendCategory("Home");
                }
            }
        }

        /// <summary>
        /// Mirrors Home: each non-null assignment appends the Work category to the POI being
        /// stored.
        /// </summary>
        public POI Work
        {
            get
            {
                return this._work;
            }
            set
            {
                _work = value;
                if (_work != null)
                {
                    // save work category to send to CRV.
                    _work.AppendCategory("Work");
                }
            }
        }
        #endregion Public member property
        #region public singleton Current
        /// <summary>
        /// Not created lazily: it stays null until a caller assigns Current, and every member that
        /// reads User.Current depends on that assignment.
        /// </summary>
        private static User s_Current;
        public static User Current
        {
            get
            {
                return s_Current;
            }
            set
            {
                s_Current= value;
            }

        }
        #endregion public singleton
        #region event SyncupFavoriteRecents
        /// <summary>
        /// A handler added after a completion has already happened is invoked right away on the
        /// subscribing thread with null event args, and is still added so that later completions
        /// reach it too.
        /// </summary>
        public event EventHandler SyncupFavoriteRecentsCompleted
        {
            add
            {
                // If there are already event listenser and has synced up favorites and recents
                if (value != null)
                {
                    if (_isSyncupFavoriteRecentsCompleted == true)
                    {
                        value.Invoke(this, null);
                    }
                }

                _syncupFavoriteRecentsCompleted += value; 
            }
            remove
            {
                _syncupFavoriteRecentsCompleted -= value;
            }
        }
        #endregion event SyncupFavoriteRecents
        #region SyncupPreferenceCompleted
        /// <summary>
        /// Unlike SyncupFavoriteRecentsCompleted, a handler added once preferences are ready is
        /// called a single time and never stored, so it sees no later completions and removing it
        /// has no effect.
        /// </summary>
        public event EventHandler SyncupPreferenceCompleted
        {
            add
            {
                // Has syncup preference, when this event has been added
                if (value != null && this._bInitializePreferenceCompleted == true)
                {
                    value.Invoke(this, null);
                }
                else
                {
                    _syncupPreferenceCompleted += value;
                }
            }
            remove
            {
                _syncupPreferenceCompleted -= value;
            }
        }

        #endregion

        #region Add for Home and Work Address with server side completed event
        /// <summary>
        /// Plain pass-through to the field with no replay for late subscribers; it only hears
        /// completions raised after it is added.
        /// </summary>
        public event EventHandler SyncupFavoriteRecentsWithSeverCompleted
        {
            add
            {
                _syncupFavoriteRecentsWithSeverCompleted += value;
            }
            remove
            {
                _syncupFavoriteRecentsWithSeverCompleted -= value;
            }
        }
        #endregion
        /// <summary>
        /// Starts in a logged-out state: empty identifiers, empty lists and IsFreshLogin true until
        /// LoadAllUserInfo finds a valid saved credential.
        /// </summary>
        public User()
        {
            this.Id = string.Empty;
            this.Password = string.Empty;

            this.GlobalAccount = string.Empty;
            this.GlobalPassword = string.Empty;

            this.isLoginWithEmail = false;
            this.isLoginWithPtn = false;
            this.isLoginWithDeviceId = false;

            this.UserInfo = new UserInformation();
            this.Credential = new Credential();
            this.SubscriptionInfo = new SubscriptionInformation();
            this.Preferences = new UserPreference();
            this.resourceVersions = new SyncResourceVersions();
            this.PurchaseOptions = new List<PurchaseOption>();

            this.Favorites = new List<FavoriteCategory>();
            this.Recents = new List<SyncableItem>();

            this._home = null;
            this._work = null;
            this.IsFreshLogin = true;
            this.IsInAppLogin = false;
            this.IsPurchasedSuccess = false;

            if (this._loginTask != null)
            {
                this._loginTask = null;
            }

            // The gate starts set so the first favorites or recents sync proceeds; constructing
            // the user on the UI thread also captures that thread's context for later callbacks.
            if (this._syncEvent == null)
            {
                _syncEvent = new ManualResetEventSlim(true);
                _uiThread = null;
                _bInitializePreferenceCompleted = false;
                RecordUIThreadContext();
            }
        }

        /// <summary>
        /// Loads credential, upgrade, product, preference and subscription data from local storage
        /// through UserHelper, then decides from User.Current's credential whether this is a
        /// returning login. Flags are written to this instance while the credential is read from
        /// Current, so it is meant to be called on Current.
        /// </summary>
        public void LoadAllUserInfo() 
        {
            UserHelper.LoadCredential();
            UserHelper.LoadUpgradeInfo();
            UserHelper.LoadProductInfo();

            UserHelper.LoadPreference();
            UserHelper.LoadPreferenceData();
            UserHelper.LoadPreferenceUserInfoData();

            UserHelper.LoadSubscriptionInfo();

            // A valid saved credential means a returning user: IsFreshLogin becomes false,
            // preferences count as ready, and the commute report warning is suppressed. Otherwise
            // IsFreshLogin stays true and SyncupPreferenceAsync becomes the step that marks
            // preferences ready.
            if (User.Current.Credential != null && User.Current.Credential.isValid() == true)
            {
                this.IsFreshLogin = false;
                this.NeedShowCommuteReportWarningMessage = false;
                // Exactly one of the three login flags is set to match the type; a LoginType
                // matching none of them leaves all three as they were.
                if (Current.Credential.LoginType == LoginType.LoginWithEmail)
                {
                    this.isLoginWithEmail = true;
                }
                else if (Current.Credential.LoginType == LoginType.LoginWithPtn)
                {
                    this.isLoginWithPtn = true;
                }
                else if (Current.Credential.LoginType == LoginType.LoginWithDeviceId)
                {
                    this.isLoginWithDeviceId = true;
                }
            }
            else
            {
                this.IsFreshLogin = true;
                this.NeedShowCommuteReportWarningMessage = true;
            }

            if (this.IsFreshLogin == false)
            {
                // Once set, SyncupPreferenceCompleted handlers added later are called immediately
                // on subscription.
                this._bInitializePreferenceCompleted = true;
            }

            // Stored handlers are invoked here but not removed; SyncupPreferenceAsync won't invoke
            // them again for this login, because it does so only while IsFreshLogin is true.
            if (this._syncupPreferenceCompleted != null && this.IsFreshLogin == false)
            {
                this._syncupPreferenceCompleted.Invoke(this,null);
            }
            // Runs last, after the upgrade and product information above has been loaded.
            this.SetUpgradeFlag();
        }

        /// <summary>
        /// The task is created cold and then started, so the blocking UserHelper call runs on the
        /// current task scheduler (the thread pool unless called from inside another scheduler);
        /// the other wrappers below follow the same pattern.
        /// </summary>
        public Task<GetPtnResult> GetPtnAsync() 
        {
            Task<GetPtnResult> task = new Task<GetPtnResult>(() =>
            {
                GetPtnResult result = UserHelper.GetPtn();
                return result;
            });
            task.Start();
            return task;
        }

        public Task<GetVerificationCodeResult> GetVerificationCodeSMSAsync() 
        {
            Task<GetVerificationCodeResult> task = new Task<GetVerificationCodeResult>(() =>
            {
                GetVerificationCodeResult result = UserHelper.GetVerificationCodeRequest();
                return result;
            });
            task.Start();
            return task;
        }

        public Task<SearchCarrierResult> GetCarrierAsync()
        {
            Task<SearchCarrierResult> task = new Task<SearchCarrierResult>(() =>
            {
                SearchCarrierResult result = UserHelper.GetCarrier();
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// The login type is saved before the request, so the stored credential says Email even if
        /// account creation fails.
        /// </summary>
        public async Task<AsyncOperationResult> CreateAccountAsync()
        {
            User.Current.Credential.LoginType = LoginType.LoginWithEmail;
            UserHelper.SaveCredential();

            AsyncOperationResult result = await this.CreateAccount();

            return result;
        }

        /// <summary>
        /// On success the all-stops flag is written false, the opposite of the value
        /// FetchAllStopData writes after a successful fetch.
        /// </summary>
        public async Task<AsyncOperationResult> LoginWithEmailAsync() 
        {
            User.Current.Credential.LoginType = LoginType.LoginWithEmail;
            UserHelper.SaveCredential();

            AsyncOperationResult result = await this.LoginWithEmail();
            if (result.IsSuccessful)
            {
                FavoriteRecentHelper helper = new FavoriteRecentHelper();
                helper.SetFetchAllStopsFlag(false);
            }
            return result;
        }

        /// <summary>
        /// PTN and device-id logins call the same UserHelper method; the only difference here is
        /// the LoginType saved beforehand.
        /// </summary>
        public async Task<AsyncOperationResult> LoginWithPtnAsync() 
        {
            User.Current.Credential.LoginType = LoginType.LoginWithPtn;
            UserHelper.SaveCredential();

            AsyncOperationResult result = await LoginWithPtn();
            return result;
        }

        public async Task<AsyncOperationResult> LoginWithDeviceIdAsync()
        {
            User.Current.Credential.LoginType = LoginType.LoginWithDeviceId;
            UserHelper.SaveCredential();

            AsyncOperationResult result = await LoginWithDeviceId();
            
            return result;
        }

        /// <summary>
        /// Get the home address and do the sync if needed.
        /// </summary>
        /// <returns></returns>
        public Task<AsyncOperationResult> UpdateHomeAsync() 
        {
            // Captured before the task starts, while still on the caller's thread; inside the task
            // SynchronizationContext.Current would be the pool thread's.
            RecordUIThreadContext();
            // PreferFairness asks the scheduler to run this roughly in queue order with other fair
            // tasks; the body blocks a pool thread on the login wait, the fetch and the server
            // sync.
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                // Force a sync if needed.
                FavoriteRecentHelper helper;
                // Waits for any pending login, then runs the one-time fetch of all stops; helper
                // comes back non-null only when this very call fetched successfully.
                AsyncOperationResult taskResult = FetchAllStopData(out helper);
                if (!taskResult.IsSuccessful)
                {
                    return taskResult;
                }
                // only need return sync all result.
                if (helper != null && Home == null)
                {
                    // A fresh fetch that brought no home ends here with the fetch status, because
                    // UpdateAllStopsData only sets Home when the server returned one. If the fetch
                    // did bring a home, the code goes on to compare and sync it.
                    return helper.ResultStatus;
                }
                bool isSame = false;
                // If it's null, get from local file.
                HomeWorkHelper homeWorkHelper = new HomeWorkHelper();
                // The saved copy decides the path: with no Home in memory it restores Home from
                // the file, and with one it compares the two addresses.
                SyncableItem item = homeWorkHelper.LoadHomeAddress();
                // If Home is null and no usable saved POI exists, control falls through to the
                // final sync call with the item as loaded.
                if (Home == null)
                {
                    if (item != null)
                    {
                        // Restoring goes through the Home setter, and the server sync is started
                        // in the background without waiting, so the caller gets success even if
                        // that sync later fails.
                        Home = item.Content as POI;
                        if (Home != null)
                        {
                            SyncUpHomeWorkAddressAsync(item, null);
                            return new AsyncOperationResult() { IsSuccessful = true };
                        }
                    }
                }
                else
                {
                    POI poi;
                    if (item != null)
                    {
                        poi = item.Content as POI;
                        if (poi != null)
                        {
                            // Only Address is compared. Equal address strings leave the file alone
                            // and the loaded item is synced as is; a missing saved item or one
                            // without a POI leaves isSame false and forces a save.
                            isSame = (poi.Address == Home.Address);
                        }
                    }
                    // If the home differs from the saved one, save it
                    if (isSame == false)
                    {
                        // Status Update marks the item as changed locally; this same item is what
                        // the sync call below sends.
                        item = new SyncableItem() { Content = Home, Status = SyncableStatus.Update };
                        homeWorkHelper.SaveHomeAddress(item);
                    }
                }
                // Do the home/work sync up to server
                return SyncUpHomeWorkAddress(item, null);
            }, TaskCreationOptions.PreferFairness);
            task.Start();
            return task;
        }

        /// <summary>
        /// Get the work address and do the sync if needed.
        /// </summary>
        /// <returns></returns>
        public Task<AsyncOperationResult> UpdateWorkAsync()
        {
            // Same flow as UpdateHomeAsync but with Work, LoadWorkAddress, SaveWorkAddress and the
            // work argument of the sync; keep the two methods in step when changing either.
            RecordUIThreadContext();
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                FavoriteRecentHelper helper;
                AsyncOperationResult taskResult = FetchAllStopData(out helper);
                if (!taskResult.IsSuccessful)
                {
                    return taskResult;
                }
                // only need return sync all result.
                if (helper != null && Work == null)
                {
                    // A fresh fetch that returned no office address ends here with the fetch
                    // status.
                    return helper.ResultStatus;
                }
                bool isSame = false;
                // If it's null, get from local file.
                HomeWorkHelper homeWorkHelper = new HomeWorkHelper();
                SyncableItem item = homeWorkHelper.LoadWorkAddress();
                if (Work == null)
                {
                    // Set the syncablle to UserInformation.Work
                    if (item != null)
                    {
                        Work = item.Content as POI;
                        if (Work != null)
                        {
                            // The home argument is null, so the background sync only sends the
                            // work item.
                            SyncUpHomeWorkAddressAsync(null,item);
                            return new AsyncOperationResult() { IsSuccessful = true };
                        }
                    }
                }
                else
                {
                    POI poi;
                    if (item != null)
                    {
                        poi = item.Content as POI;
                        if (poi != null)
                        {
                            // Only the address text decides whether the saved work item is
                            // replaced with an Update item.
                            isSame = (Work.Address == poi.Address);
                        }
                    }
                    // If work differs from the saved one, save it
                    if (isSame == false)
                    {
                        item = new SyncableItem() { Content = Work, Status = SyncableStatus.Update };
                        homeWorkHelper.SaveWorkAddress(item);
                    }
                }
                // Do the home/work sync up to server
                return SyncUpHomeWorkAddress(null, item);
            }, TaskCreationOptions.PreferFairness);
            task.Start();
            return task;
        }

        public Task<AsyncOperationResult> ClearCachesAsync()
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                // The clearing runs on the task scheduler and its result is returned unchanged.
                AsyncOperationResult result = UserHelper.DoClearCaches();
                return result;
            });
            task.Start();
            return task;
        }

        public void RemoveCredentialFile()
        {
            UserHelper.RemoveCredentialFile();
        }

        public void RemoveUserFiles()
        {
            UserHelper.RemoveUserFiles();
        }

        /// <summary>
        /// The locale is passed straight through to choose which version file UserHelper removes.
        /// </summary>
        public void RemoveResourceVersionFile(string newLocale)
        {
            UserHelper.RemoveResourceVersionFile(newLocale);
        }

        /// <summary>
        /// Callers overlapping a running sync don't start a second one: they wait on a pool thread
        /// until _syncEvent is set and get IsSuccessful true with no categories.
        /// </summary>
        public async Task<FavoritesResult> SyncupFavoritesAsync(bool forceSyncup = false)
        {
            if (!_syncEvent.IsSet)
            {
                return await Task.Run<FavoritesResult>(() =>
                    {
                        _syncEvent.Wait();
                        return new FavoritesResult() { IsSuccessful = true };
                    });
            }
            // Reset before any await, so calls arriving during this sync take the waiting path
            // above.
            _syncEvent.Reset();
            RecordUIThreadContext();
            // Snapshots of the lists go to the pool thread, so the background sync doesn't walk
            // the live collections that UI code and the merge below change; the items themselves
            // are shared, not copied.
            List<FavoriteCategory> favlist= CopyList<FavoriteCategory>(Favorites);
            List<SyncableItem> recents=CopyList<SyncableItem>(Recents);
            // SyncRecentsAndFavorites blocks on the login wait, the fetch and possibly the server
            // exchange; running it through Task.Run keeps that off the caller's thread, and the
            // await resumes on the caller's context for the merge.
            FavoriteRecentHelper helper = await Task.Run<FavoriteRecentHelper>(() =>
            {
                return this.SyncRecentsAndFavorites(favlist, recents, forceSyncup);
            });
            var result = new FavoritesResult();
            result.IsSuccessful = helper.ResultStatus.IsSuccessful;
            result.Error = helper.ResultStatus.Error;
            if (result.IsSuccessful)
            {
                // The merge writes the helper's results into the live lists, which are then
                // returned. On failure Favorites and Recents stay untouched and FavoriteCategories
                // is left unset.
                FavoriteRecentHelper.MergeFavorite(Favorites, helper);
                FavoriteRecentHelper.MergeRecent(Recents, helper);
                result.FavoriteCategories = Favorites;
            }
            // SyncRecentsAndFavorites sets CheckFlag only after a synchronous full sync, so the
            // gate reopens here in that case; otherwise it was reopened by the failure path or
            // will be by the background sync's dispatcher callback.
            if (helper.CheckFlag)
            {
                _syncEvent.Set();
                // True raises the with-server event in addition to the general completion event.
                NotitySyncupCompleted(true);
            }
            NotitySyncupCompleted();
            return result;
        }

        /// <summary>
        /// Same gate and sync as SyncupFavoritesAsync; it returns Recents instead, and after a
        /// synchronous full sync it raises only the general completion event, not the with-server
        /// one.
        /// </summary>
        public async Task<RecentsResult> SyncupRecentsAsync(bool forceSyncup = false)
        {
            if (!_syncEvent.IsSet)
            {
                return await Task.Run<RecentsResult>(() =>
                {
                    _syncEvent.Wait();
                    return new RecentsResult() { IsSuccessful = true };
                });
            }
            _syncEvent.Reset();
            RecordUIThreadContext();
            List<FavoriteCategory> favlist = CopyList<FavoriteCategory>(Favorites);
            List<SyncableItem> recents = CopyList<SyncableItem>(Recents);
            FavoriteRecentHelper helper = await Task.Run<FavoriteRecentHelper>(() =>
            {
                return this.SyncRecentsAndFavorites(favlist, recents, forceSyncup);
            });
            var result = new RecentsResult();
            result.IsSuccessful = helper.ResultStatus.IsSuccessful;
            result.Error = helper.ResultStatus.Error;
            if (result.IsSuccessful)
            {
                FavoriteRecentHelper.MergeFavorite(Favorites, helper);
                FavoriteRecentHelper.MergeRecent(Recents, helper);
                result.Recents = Recents;
            }
            if (helper.CheckFlag)
            {
                _syncEvent.Set();
            }
            NotitySyncupCompleted();
            return result;
        }

        public Task<PurchaseOptionsResult> GetPurchaseOptionsAsync() 
        {
            Task<PurchaseOptionsResult> task = new Task<PurchaseOptionsResult>(() =>
            {
                PurchaseOptionsResult result = null;
                // The cache is reused only when it is non-empty, its first entry is non-null and
                // its OptionLan equals the current Language's integer value. Options cached for
                // one language after the preference switched to another trigger a new request, and
                // the cache is replaced only if that request succeeds.
                if (this.PurchaseOptions.Count > 0 &&
                    this.PurchaseOptions[0] != null &&
                    this.PurchaseOptions[0].OptionLan == (int)User.Current.Preferences.Language)
                {
                    result = new PurchaseOptionsResult();
                    result.IsSuccessful = true;
                    result.PurchaseOptions = this.PurchaseOptions;
                }
                else
                {
                    result = UserHelper.GetPurchaseOptionsRequest();
                    if (result.IsSuccessful == true)
                    {
                        this.PurchaseOptions = result.PurchaseOptions;
                    }
                }
                return result;
            });
            task.Start();
            return task;
        }

        public Task<AsyncOperationResult> SyncSubscriptionInfo() 
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                AsyncOperationResult result = UserHelper.SyncSubscriptionInfo();
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// With a missing offerCode or userId no cancel request is sent, and the default result's
        /// IsSuccessful decides whether the purchase sync still runs.
        /// </summary>
        public Task<AsyncOperationResult> CancelSubscriptionAsync(string offerCode,string userId)
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                AsyncOperationResult result = new AsyncOperationResult();

                if (!string.IsNullOrEmpty(offerCode) && !string.IsNullOrEmpty(userId))
                {
                    result = UserHelper.CancelSubscription(offerCode,userId);
                }
                if (result.IsSuccessful)
                {
                    // After a cancel succeeds, the local purchase state is refreshed and that
                    // sync's result replaces the cancel result.
                    result = UserHelper.SyncPurchased(false);
                }
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Passes true to SyncPurchased, where the other purchase paths in this class pass false.
        /// </summary>
        public Task<SyncPurchasedResult> SyncIsNeedSubscriptionFlag()
        { 
            Task<SyncPurchasedResult> task = new Task<SyncPurchasedResult>(()=>
                {
                    SyncPurchasedResult result=UserHelper.SyncPurchased(true);
                    return result;
                });
            task.Start();
            return task;
        }

        /// <summary>
        /// Only re-syncs purchases; the result created first is replaced by the awaited one.
        /// </summary>
        public async Task<SyncPurchasedResult> UpdateSsoTokenAsync() 
        {
            SyncPurchasedResult result = new SyncPurchasedResult();

            result = await this.SyncPurchased();

            return result;
        }

        /// <summary>
        /// Three steps in order: purchase, purchase sync, client setting sync. Each runs only if
        /// the previous one succeeded, and the returned result is from the last step that ran.
        /// </summary>
        public async Task<AsyncOperationResult> PurchaseAsync(string offerCode, string receipt = null) 
        {
            AsyncOperationResult result = await Purchase(offerCode, receipt);
            if (result.IsSuccessful)
            {
                // Sync back to local for info that updated on server after upgrade and need to sync back to local
                SyncPurchasedResult purchasedResult = await this.SyncPurchased();
                result = purchasedResult;
            }
            if (result.IsSuccessful)
            {
                // User may have upgraded alone and synced after the 1st syncupclientsetting with server, 
                // in this case we need to syncup ClientSettingData with server again to get Preferences Data. 
                result = await this.SyncupClientSettingData();
            }

            return result;
        }

        /// <summary>
        /// A null offerCode fails without any request. Without a receipt SinglePurchase is used;
        /// with one, InformPurchase passes the receipt along.
        /// </summary>
        private Task<AsyncOperationResult> Purchase(string offerCode, string receipt = null)
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                AsyncOperationResult result = null;
                if (offerCode == null)
                {
                    result = new AsyncOperationResult();
                    result.IsSuccessful = false;
                    return result;
                }
                if (receipt == null)
                {
                    result = UserHelper.SinglePurchase(offerCode);
                }
                else
                {
                    result = UserHelper.InformPurchase(offerCode, receipt);
                }
                return result;
            });
            task.Start();
            return task;
        }

        private Task<SyncPurchasedResult> SyncPurchased()
        {
            Task<SyncPurchasedResult> task = new Task<SyncPurchasedResult>(() =>
            {
                SyncPurchasedResult result = UserHelper.SyncPurchased(false);
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Client settings are synced first. Only after that succeeds are preferences marked ready
        /// for a fresh login and a chain of server steps run: user information, Startup, audio and
        /// rules, map data upgrade info, and one more client setting sync if the language changed
        /// locally. Each step runs only when the previous one succeeded, and the returned result is
        /// from the last step that ran.
        /// </summary>
        public async Task<AsyncOperationResult> SyncupPreferenceAsync()
        {
            AsyncOperationResult result = await SyncupClientSettingData();
            if (result.IsSuccessful)
            {
                // For a returning login the flag was already set in LoadAllUserInfo; a fresh login
                // becomes ready only here.
                if (this.IsFreshLogin == true )
                {
                    this._bInitializePreferenceCompleted = true;
                }
                if (this._syncupPreferenceCompleted != null && this.IsFreshLogin == true )
                {
                    this._syncupPreferenceCompleted.Invoke(this,null);
                }
                // Both branches run the same chain after the user information sync; they differ
                // only in that first step.
                if (User.Current.UserInfo.IsUserInfoChangedInClient)
                {
                    // sync with server
                    result = await SyncupUserInformation();
                    if (result.IsSuccessful)
                    {
                        result = await SyncupUserInformation();
                        if (result.IsSuccessful)
                        {
                            result = await this.Startup();
                            if (result.IsSuccessful)
                            {
                                result = await SyncupAudioAndRule();
                                if (result.IsSuccessful)
                                {
                                    result = await SyncupMapDataUpgradeInfo();
                                    if (result.IsSuccessful)
                                    {
                                        // IsLanguageChangedInClient is cleared only after the
                                        // follow-up client setting sync succeeds, so a failed
                                        // attempt leaves it set for the next run.
                                        if (ClientSettingData.IsLanguageChangedInClient == true)
                                        {
                                            result = await this.SyncupClientSettingData();
                                            if (result.IsSuccessful)
                                            {
                                                ClientSettingData.IsLanguageChangedInClient = false;
                                            }
                                        }
                                    }
                                }
                            }
                        } 
                    }                
                }
                else
                {
                    // sync with server
                    result = await SyncupUserInformation();
                    if (result.IsSuccessful)
                    {
                        result = await this.Startup();
                        if (result.IsSuccessful)
                        {
                            result = await SyncupAudioAndRule();
                            if (result.IsSuccessful)
                            {
                                result = await SyncupMapDataUpgradeInfo();
                                if (result.IsSuccessful == true)
                                {
                                    if (ClientSettingData.IsLanguageChangedInClient == true)
                                    {
                                        result = await this.SyncupClientSettingData();
                                        if (result.IsSuccessful)
                                        {
                                            ClientSettingData.IsLanguageChangedInClient = false;
                                        }
                                    }
                                }
                            }
                        }
                    }                
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the text of SelectedIcon and SelectedModel under the CarIconConfig root into
        /// Preferences. Any failure is logged and swallowed; a missing element makes Element return
        /// null, so reading .Value throws, and the icon may already be set when a missing model
        /// aborts the read.
        /// </summary>
        public async Task LoadSelectedCarIconAsync()
        {
            try
            {
                StorageFile xmlStorageFile = await GetCarIconXMLStorageFileObjectAsync();

                if (xmlStorageFile != null)
                {
                    using (Stream carXMLStream = await xmlStorageFile.OpenStreamForReadAsync())
                    {
                        XDocument xDoc = XDocument.Load(carXMLStream);
                        XElement selectedCarElement = xDoc.Element("CarIconConfig");

                        Preferences.SelectedCarIcon = selectedCarElement.Element("SelectedIcon").Value;
                        Preferences.SelectedCarModel = selectedCarElement.Element("SelectedModel").Value;

                        carXMLStream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog(ex.ToString());
            }
        }

        /// <summary>
        /// Get CarIcon xml StorageFile object if it's exist. For MapIntro module.
        /// </summary>
        /// <returns></returns>
        private async Task<StorageFile> GetCarIconXMLStorageFileObjectAsync()
        {
            // Builds two candidate names from the language: a copy in the app's local data folder
            // and a default in the app package. Only English_US and Spanish_MX add a locale
            // suffix; any other language leaves both names without one.
            string filePath = "ms-appdata:///local/application/CarIcon";
            string appFilePath = "ms-appx:///Assets/cdnResource/CarIcon";

            // means need choose locale or server
            if (User.Current.Preferences.Language == Language.English_US)
            {
                filePath += "_en_US.xml";
                appFilePath += "_en_US.xml";
            }
            else if (User.Current.Preferences.Language == Language.Spanish_MX)
            {
                filePath += "_es_MX.xml";
                appFilePath += "_es_MX.xml";
            }

            StorageFile file;
            try
            {

                // GetFileFromApplicationUriAsync throws when the file is absent, so the catch is
                // what detects a missing local copy; file is then null and the package copy is
                // tried.
                file = await StorageFile.GetFileFromApplicationUriAsync(new Uri(filePath));

            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog(ex.ToString());
                file = null;
            }

            // This lookup has no catch of its own; if it throws, the exception reaches
            // LoadSelectedCarIconAsync, which logs it.
            if (file == null)
            {
                // use default path
                file = await StorageFile.GetFileFromApplicationUriAsync(new Uri(appFilePath));
            }

            return file;
        }

        /// <summary>
        /// The task from UserHelper is stored so FetchAllStopData can wait for account creation
        /// before fetching stops.
        /// </summary>
        private Task<AsyncOperationResult> CreateAccount() 
        {
            Task<AsyncOperationResult> task = UserHelper.CreateAccountSync();
            this._loginTask = task;
            return task;
        }


        private Task<AsyncOperationResult> LoginWithEmail()
        {
            Task<AsyncOperationResult> task = UserHelper.DoLoginWithEmailSync();
            this._loginTask = task;
            return task;
        }

        private Task<AsyncOperationResult> LoginWithPtn()
        {
            Task<AsyncOperationResult> task = UserHelper.DoLoginWithPtnOrDeviceIdSync();
            this._loginTask = task;
            return task;
        }

        private Task<AsyncOperationResult> LoginWithDeviceId()
        {
            Task<AsyncOperationResult> task = UserHelper.DoLoginWithPtnOrDeviceIdSync();
            this._loginTask = task;
            return task;
        }

        /// <summary>
        /// Public because several chains in this class and other callers run the client setting
        /// sync on its own.
        /// </summary>
        public Task<AsyncOperationResult> SyncupClientSettingData() 
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
                {
                    AsyncOperationResult result = UserHelper.SyncupClientSettingData();
                    return result;
                });
            task.Start();
            return task;
        }

        public Task<AsyncOperationResult> SyncupUserInformation() 
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
                {
                    AsyncOperationResult result = UserHelper.SyncupUserInformation();
                    return result;
                });
            task.Start();
            return task;
        }

        private Task<AsyncOperationResult> Startup()
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
                {
                    AsyncOperationResult result = UserHelper.Startup();
                    return result;
                });
            task.Start();
            return task;
        }

        private Task<AsyncOperationResult> SyncupAudioAndRule()
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                AsyncOperationResult result = UserHelper.SyncupAudioAndRule();
                return result;
            });
            task.Start();
            return task;
        }

        private Task<AsyncOperationResult> SyncupMapDataUpgradeInfo()
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                AsyncOperationResult result = UserHelper.SyncupMapDataUpgradeInfo();
                return result;
            });
            task.Start();
            return task;
        }

        public Task<AsyncOperationResult> ChangeLanguage(string newLocale)
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                AsyncOperationResult result = UserHelper.ChangeLanguage(newLocale);
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Maps the enum to a feature id and scans CurrentFeatures; the first entry with that id
        /// decides, with Available giving true and any other status false. A feature absent from
        /// the list gives false.
        /// </summary>
        public bool IsFeatureAvailable(PremiumFeature feature) 
        {
            string strFeatureId = string.Empty;
            switch (feature)
            {
                case PremiumFeature.Traffic:
                    strFeatureId = "FE_MAP_LAYER_TRAFFIC_FLOW";
                    break;

                case PremiumFeature.TrafficCamera:
                    strFeatureId = "FE_MAP_LAYER_CAMERA";
                    break;

                case PremiumFeature.TurnbyTurn:
                    strFeatureId = "FE_DYNAMIC_ROUTE";
                    break;

                case PremiumFeature.VoiceCommand:
                    strFeatureId = "FE_DSR";
                    break;

                default:
                    strFeatureId = string.Empty;
                    break;
            }

            // The loop returns at the first matching id, so later duplicates with the same id are
            // never examined.
            for (int i = 0; i < Current.SubscriptionInfo.CurrentFeatures.Count(); i++)
            {
                if (strFeatureId == Current.SubscriptionInfo.CurrentFeatures[i].Id)
                {
                    if (FeatureStatus.Available == Current.SubscriptionInfo.CurrentFeatures[i].Status)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The local save comes before the server sync, so the local copy is updated even if the
        /// sync fails; the result is logged and then returned.
        /// </summary>
        public async Task<AsyncOperationResult> SyncLocalSettingDataWithServerAsync() 
        {
            this.Preferences.SaveSettingDataToLocal();
            AsyncOperationResult result = await this.SyncupClientSettingData();
            ClientLog.GetInstance().AddLog("SyncupClientSettingData result = " + result.IsSuccessful);
            return result;
        }

        /// <summary>
        /// Same order as the setting sync: user information is saved locally first, then synced and
        /// logged.
        /// </summary>
        public async Task<AsyncOperationResult> SyncUserInfoWithServerAsync()
        {
            this.Preferences.SaveUserInfoToLocal();
            AsyncOperationResult result = await this.SyncupUserInformation();
            ClientLog.GetInstance().AddLog("SyncupUserInfo result = " + result.IsSuccessful);
            return result;
        }

        public void ParseRoutePlanOptions(int value, out bool isUseCarpoolLanesEnabled, out bool isAvoidTollsEnabled, out bool isAvoidTrafficEnabled)
        {
            UserHelper.ParseRoutePlanOptions(value, out isUseCarpoolLanesEnabled, out isAvoidTollsEnabled, out isAvoidTrafficEnabled);
        }

        /// <summary>
        /// True until LoadAllUserInfo finds a valid saved credential; it decides whether
        /// LoadAllUserInfo or SyncupPreferenceAsync marks preferences ready.
        /// </summary>
        public bool IsFreshLogin
        {
            get;
            set;
        }

        public bool IsInAppLogin
        {
            get;
            set;
        }

        public bool IsPurchasedSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// Not set in the constructor, so it is false until LoadAllUserInfo sets it: false for a
        /// returning login, true otherwise.
        /// </summary>
        public bool NeedShowCommuteReportWarningMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Does nothing unless the server gave a non-empty version and build number and an upgrade
        /// type other than None. The client counts as current when the server version is lower, or
        /// equal with a build number that is not higher; otherwise Forced sets
        /// IsApplicationUpgradeRequired and Optional sets IsApplicationUpgradeRecommend. Both flags
        /// are only ever set to true here.
        /// </summary>
        private void SetUpgradeFlag()
        {
            if (AlroviaService.UpgradeInfo == null)
            {
                return;
            }

            if (AlroviaService.UpgradeInfo.BuildNumber != null &&
                AlroviaService.UpgradeInfo.BuildNumber.Length > 0 &&
                AlroviaService.UpgradeInfo.Version != null &&
                AlroviaService.UpgradeInfo.Version.Length > 0 &&
                AlroviaService.UpgradeInfo.Type != UpgradeType.None)
            {
                ClientLog.GetInstance().AddLog("client product version and build number is: " + AlroviaService.ProductInfo.ProductVersion + "." + AlroviaService.ProductInfo.BuildNumber);   
                ClientLog.GetInstance().AddLog("server version and build number is: " + AlroviaService.UpgradeInfo.Version + "." + AlroviaService.UpgradeInfo.BuildNumber);
             
                // With CompareVersion ordering like a usual comparer, server 2.1 build 5 against
                // client 2.1 build 7 counts as current, while server 2.2 against client 2.1 falls
                // through to the upgrade flags whatever the builds are.
                if ((DataUtil.CompareVersion(AlroviaService.UpgradeInfo.Version, AlroviaService.ProductInfo.ProductVersion) < 0) || ((DataUtil.CompareVersion(AlroviaService.UpgradeInfo.Version, AlroviaService.ProductInfo.ProductVersion)== 0) && (DataUtil.CompareVersion(AlroviaService.UpgradeInfo.BuildNumber, AlroviaService.ProductInfo.BuildNumber) <= 0)))
                {
                    // It is the latest version, no need to upgrade
                    ClientLog.GetInstance().AddLog("Already is the latest version");
                    return;
                }
                else
                {
                    if (AlroviaService.UpgradeInfo.Type == UpgradeType.Forced)
                    {
                        AlroviaService.IsApplicationUpgradeRequired = true;
                    }
                    else if (AlroviaService.UpgradeInfo.Type == UpgradeType.Optional)
                    {
                        AlroviaService.IsApplicationUpgradeRecommend = true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread with three outcomes. If the fetch failed, it returns a new helper
        /// carrying the error and reopens the gate itself. If the fetch just ran, it returns that
        /// helper and starts a background sync of the snapshots. Otherwise it fills the lists from
        /// the cache or saves them to it, then syncs in the background or synchronously.
        /// </summary>
        private FavoriteRecentHelper SyncRecentsAndFavorites(List<FavoriteCategory> favorites, List<SyncableItem> recentList, bool forceSyncup)
        {
            FavoriteRecentHelper favoriteRecentHelper;
            AsyncOperationResult taskResult = FetchAllStopData(out favoriteRecentHelper);
            if (!taskResult.IsSuccessful)
            {
                // A new helper is built so the caller always gets a non-null helper with a status;
                // setting the gate here is needed because the caller sees CheckFlag unset and
                // won't set it.
                favoriteRecentHelper = new FavoriteRecentHelper();
                favoriteRecentHelper.ResultStatus.IsSuccessful = taskResult.IsSuccessful;
                favoriteRecentHelper.ResultStatus.Error = taskResult.Error;
                _syncEvent.Set();
                return favoriteRecentHelper;
            }
            else if (favoriteRecentHelper != null)
            {
                // The gate stays closed until the background sync merges on the dispatcher and
                // sets it there.
                SyncFavoriteRecentAsync(favorites, recentList);
                return favoriteRecentHelper;
            }

            // Init FavoriteRecentHelper instance and do the sync
            favoriteRecentHelper = new FavoriteRecentHelper();

            // If nothing in the list, get if from the cache.
            if (recentList.Count == 0)
            {
                // An empty snapshot means nothing is in memory yet, so the cached recents are
                // read; a non-empty snapshot overwrites the cache instead.
                recentList = favoriteRecentHelper.ReadRecents();
            }
            else
            {
                favoriteRecentHelper.SaveRecents(recentList);
            }

            if (favorites.IsEmpty())
            {
                // Favorites follow the same rule: an empty in-memory list is filled from the
                // cache, a non-empty one replaces it.
                favorites = favoriteRecentHelper.ReadFavorites();
            }
            else
            {
                favoriteRecentHelper.SaveFavorites(favorites);
            }

            // If there has any recent or favorites in local cache or parameter, then sync
            if (recentList.Count > 0 || !favorites.IsEmpty())
            {
                // Not forced: the caller gets a helper with no pending adds, deletes or updates
                // and copies of the current lists, and the real server sync runs in the background
                // and merges later on the dispatcher.
                if (forceSyncup == false)
                {
                    favoriteRecentHelper.ResultStatus.IsSuccessful = true;
                    favoriteRecentHelper.SyncAddFavorites.Clear();
                    favoriteRecentHelper.SyncDeleteFavorites.Clear();
                    favoriteRecentHelper.SyncUpdateFavorites.Clear();
                    favoriteRecentHelper.SyncDeleteRecents.Clear();
                    favoriteRecentHelper.SyncAddRecents.Clear();
                    favoriteRecentHelper.RecentList = this.CopyList<SyncableItem>(recentList);
                    favoriteRecentHelper.FavoriteList = this.CopyList<FavoriteCategory>(favorites);

                    SyncFavoriteRecentAsync(this.CopyList<FavoriteCategory>(favorites),
                        this.CopyList<SyncableItem>(recentList));
                    return favoriteRecentHelper;
                }
            }

            // Reached when forced, or when both lists are still empty after the cache read; the
            // sync runs here synchronously and CheckFlag tells the caller to set the gate.
            favoriteRecentHelper = SyncFavoriteRecent(favorites, recentList);
            favoriteRecentHelper.CheckFlag = true;
            return favoriteRecentHelper;
        }

        /// <summary>
        /// The started task isn't awaited or observed. After the server sync, the merge and the
        /// gate release run on the application dispatcher, so the gate stays closed until the
        /// merged lists are in place.
        /// </summary>
        private void SyncFavoriteRecentAsync(List<FavoriteCategory> favoriteList, List<SyncableItem> recentList)
        {
            Task.Run(() =>
            {
                    // Init FavoriteRecentHelper instance and do the sync

                    var favoriteRecentHelper = SyncFavoriteRecent(favoriteList, recentList);

                    // Check whether there is a result
                    if (favoriteRecentHelper != null && favoriteRecentHelper.ResultStatus != null)
                    {
                        // BeginInvoke queues the work and returns, so this pool thread doesn't
                        // wait for the UI.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                                            {
                                                // Merge favorites and recents back
                                                FavoriteRecentHelper.MergeRecent(Recents, favoriteRecentHelper);
                                                FavoriteRecentHelper.MergeFavorite(Favorites,
                                                    favoriteRecentHelper);
                                                _syncEvent.Set();
                                                // Notification sync up with web completed
                                                this.NotitySyncupCompleted(true);
                                            });

                    }
            });
        }
        /// <summary>
        /// A null list leaves the helper's own default list in place; SyncFavoriteRecents runs
        /// synchronously and callers read its outcome from ResultStatus.
        /// </summary>
        private FavoriteRecentHelper SyncFavoriteRecent(List<FavoriteCategory> favoriteList,
            List<SyncableItem> recentList)
        {
            var favoriteRecentHelper = new FavoriteRecentHelper();
            if (favoriteList != null)
            {
                favoriteRecentHelper.FavoriteList = favoriteList;
            }
            if (recentList != null)
            {
                favoriteRecentHelper.RecentList = recentList;
            }

            // Force sync All from server
            favoriteRecentHelper.SyncFavoriteRecents();
            return favoriteRecentHelper;
        }

        /// <summary>
        /// The favorites, recents, home and work paths all start here. Returns success unless a
        /// fetch ran and failed; helper is non-null only when this call fetched successfully, and
        /// null when no fetch was needed or it failed.
        /// </summary>
        private AsyncOperationResult FetchAllStopData(out FavoriteRecentHelper helper)
        {
            // Wait for login process to finish.
            if (this._loginTask != null)
            {
                // Blocks this thread until the login finishes; clearing the field afterwards keeps
                // later calls from waiting again.
                this._loginTask.Wait();
                this._loginTask = null;
            }
            helper = new FavoriteRecentHelper();
            // Do the sync up with server operation
            AsyncOperationResult result = new AsyncOperationResult() { IsSuccessful = true };

            // Fetch all stops when it's the first time open the favorites.
            if (helper.IsFetchAllStops())
            {
                // The flag is read once without the lock to skip locking in the common case, then
                // again inside it, so threads queued behind the first fetch see the updated flag
                // and don't fetch a second time.
                lock (_fetchAllStopLock)
                {
                    if (helper.IsFetchAllStops())
                    {
                        // Fetch the all stops from the server and save to the local file.
                        helper.FetchAllStops();
                        result = helper.ResultStatus;
                        if (result.IsSuccessful)
                        {
                            // The flag is stored first, then lists and places are saved to local
                            // files, then pushed into memory.
                            helper.SetFetchAllStopsFlag(true);

                            // Save all stops to local
                            SaveAllStopsToLocal(helper);

                            // If sucessful, merge the list
                            UpdateAllStopsData(helper);
                        }
                        else
                        {
                            // Returning null with the failed status tells callers that no fetched
                            // data is available.
                            helper = null;
                        }
                    }
                    else
                    {
                        helper = null;
                    }
                }
            }
            else
            {
                helper = null;
            }
            return result;
        }
        /// <summary>
        /// Lists are saved only when non-empty, so an empty server list leaves the cached file as
        /// it was. Home and office addresses are saved with status Synced because they came
        /// straight from the server.
        /// </summary>
        private void SaveAllStopsToLocal(FavoriteRecentHelper helper, bool isAll = true)
        {
            if (helper != null)
            {
                if (helper.FavoriteList.Count > 0)
                {
                    helper.SaveFavorites(helper.FavoriteList);
                }
                if (helper.RecentList.Count > 0)
                {
                    helper.SaveRecents(helper.RecentList);
                }
                if (helper.HomeAddress != null)
                {
                    if (isAll)
                    {
                        HomeWorkHelper homeHelper = new HomeWorkHelper();
                        SyncableItem item = new SyncableItem()
                        {
                            Content = helper.HomeAddress,
                            Status = SyncableStatus.Synced
                        };
                        homeHelper.SaveHomeAddress(item);
                    }
                }
                if (helper.OfficeAddress != null)
                {
                    if (isAll)
                    {
                        HomeWorkHelper workHelper = new HomeWorkHelper();
                        SyncableItem item = new SyncableItem()
                        {
                            Content = helper.OfficeAddress,
                            Status = SyncableStatus.Synced
                        };
                        workHelper.SaveWorkAddress(item);
                    }
                }
            }
        }

        /// <summary>
        /// Shallow copy holding the same item references; a null or empty source gives an empty
        /// list, never null.
        /// </summary>
        private List<T> CopyList<T>(IList<T> source)
        {
            List<T> copyList = new List<T>();
            if (source != null && source.Count > 0)
            {
                foreach (T item in source)
                {
                    copyList.Add(item);
                }
            }
            return copyList;
        }

        /// <summary>
        /// Home and Work go through their setters, which tag each POI with its category.
        /// </summary>
        private void UpdateAllStopsData(FavoriteRecentHelper helper)
        {
            if (helper.HomeAddress != null)
            {
                Home = helper.HomeAddress;
            }
            if (helper.OfficeAddress != null)
            {
                Work = helper.OfficeAddress;
            }
            //callback on UI thread safely.
            if (_uiThread != null)
            {
                // Send blocks this pool thread until UpdateRecentFavorite has run on the UI
                // context; with no captured context the fetched lists are saved to files but not
                // put into memory.
                _uiThread.Send(UpdateRecentFavorite, helper);
            }
        }
        /// <summary>
        /// Only the first non-null context is kept; calls from threads without one, such as pool
        /// threads, leave the field as it is.
        /// </summary>
        private void RecordUIThreadContext()
        {
            if(SynchronizationContext.Current !=null && _uiThread == null)
            {
                _uiThread = SynchronizationContext.Current;
            }
        }
        /// <summary>
        /// Replaces each list with a copy of the fetched one, but skips a fetched list that is
        /// empty so existing items in memory aren't wiped.
        /// </summary>
        private void UpdateRecentFavorite(object state)
        {
            var helper = state as FavoriteRecentHelper;
            if (helper != null && helper.FavoriteList.Count > 0)
            {
                Favorites = CopyList<FavoriteCategory>(helper.FavoriteList);
            }
            if (helper != null && helper.RecentList.Count > 0)
            {
                Recents = CopyList<SyncableItem>(helper.RecentList);
            }
        }
        /// <summary>
        /// Either argument may be null to sync only one place. After the server exchange the
        /// in-memory place is replaced and saved when none is set, when the returned POI has a
        /// different Address, or when the helper holds a different item object than the one sent,
        /// compared by reference.
        /// </summary>
        private AsyncOperationResult SyncUpHomeWorkAddress(SyncableItem homeSyncableItem, SyncableItem workSyncableItem)
        {
            HomeWorkHelper helper = new HomeWorkHelper();
            // Sync up with server
            helper.SyncHomeWorkAddress(homeSyncableItem,workSyncableItem);
            if (helper.HomeAddress != null)
            {
                POI newHome = helper.HomeAddress.Content as POI;
                // If the helper returns the very item passed in and its address matches Home,
                // nothing is written. With Home null, a returned item whose content isn't a POI
                // sets Home to null and is still saved.
                if (Home == null || (newHome != null && (newHome.Address != Home.Address || helper.HomeAddress != homeSyncableItem)))
                {
                    Home = newHome;
                    helper.SaveHomeAddress(helper.HomeAddress);
                }
            }
            if (helper.WorkAddress != null)
            {
                POI newWork = helper.WorkAddress.Content as POI;
                // Same rule for work: replace and save when Work is missing, the address differs,
                // or a different item object came back.
                if (Work == null || (newWork != null && (newWork.Address != Work.Address || helper.WorkAddress != workSyncableItem)))
                {
                    Work = newWork;
                    helper.SaveWorkAddress(helper.WorkAddress);
                }
            }
            return helper.ResultStatus;
        }

        /// <summary>
        /// The task is neither awaited nor observed, so its result and any exception are dropped;
        /// callers report success before it completes.
        /// </summary>
        private void SyncUpHomeWorkAddressAsync(SyncableItem homeSyncableItem, SyncableItem workSyncableItem)
        {
            Task.Run(() =>
                {
                SyncUpHomeWorkAddress(homeSyncableItem, workSyncableItem);
                });
        }

        /// <summary>
        /// Marks completion at once, so new SyncupFavoriteRecentsCompleted subscribers are called
        /// on subscription, then raises the events later on the dispatcher: the with-server event
        /// only when the argument is true, the general one every time. Handlers get a non-null
        /// EventArgs here, unlike the null args passed at subscription.
        /// </summary>
        private void NotitySyncupCompleted(bool isRealSysupWithWebCompleted=false)
        {
            _isSyncupFavoriteRecentsCompleted = true;
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if(_syncupFavoriteRecentsWithSeverCompleted!=null)
                {
                    if (isRealSysupWithWebCompleted)
                    {
                        _syncupFavoriteRecentsWithSeverCompleted.Invoke(this, new EventArgs());
                    }
                }
                if (_syncupFavoriteRecentsCompleted != null)
                {
                    _syncupFavoriteRecentsCompleted.Invoke(this, new EventArgs());
                }
            });
        }

        public void SetLogEnabled(bool enabled)
        {
            UserHelper.SetLogEnabled(enabled);
        }

        public void SetSimulateNavEnabled(bool enabled)
        {
            UserHelper.SetSimulateNavEnabled(enabled);
        }

        /// <summary>
        /// Reads UserHelper's static flag directly; no request is made.
        /// </summary>
        public bool NeedSyncUpStorePurchase()
        {
            return UserHelper.NeedSyncPurchase;
        }

        public void SaveCredential()
        {
            UserHelper.SaveCredential();
        }

        public void LoadHomeWorkAddress()
        {
            // Runs synchronously on the caller's thread, and each loaded place goes through the
            // Home or Work setter.
            HomeWorkHelper helper = new HomeWorkHelper();
            SyncableItem itemHome = helper.LoadHomeAddress();
            SyncableItem itemWork = helper.LoadWorkAddress();
            // an item with no content means none was saved yet: a home or work set meanwhile (being saved) stays
            if (itemHome.Content != null)
            {
                Home = itemHome.Content as POI;
            }
            if (itemWork.Content != null)
            {
                Work = itemWork.Content as POI;
            }
        }

        public void LoadAudioAndAudioRuleInventory()
        {
            // Audio inventory is loaded before the audio rule inventory.
            UserHelper.LoadAudioInventory();
            UserHelper.LoadAudioRuleInventory();
        }

        public Task<AsyncOperationResult> SyncDSMContext()
        {
            Task<AsyncOperationResult> task = new Task<AsyncOperationResult>(() =>
            {
                // The blocking UserHelper call runs on the task scheduler and its result is
                // returned unchanged.
                AsyncOperationResult result = UserHelper.SyncDSMContext();
                return result;
            });
            task.Start();
            return task;
        }
        #region IDispose members
        /// <summary>
        /// Only the wait handle behind _syncEvent is released; the rest of the instance's state
        /// stays in place.
        /// </summary>
        public void Dispose()
        {
            if(_syncEvent!=null)
            {
                _syncEvent.Dispose();
            }
        }
        #endregion
    }
}
