/*
 * Request message listing client-side changes to recent stops, favorites and favorite categories,
 * each as added, deleted and updated lists, plus the two last sync stamps. Unlike
 * ProtoSyncNewStops it has an updatedRecentStops list at tag 3, which pushes every later field one
 * tag higher, and it has no iSharedAddressNumber field. Because the tags differ, bytes written
 * from one type cannot be read as the other with fields landing in the same places. All lists are
 * created with the object and filled through their getters.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncNewStopsReq")]
    public class ProtoSyncNewStopsReq : IExtensible
    {
        private long _lastFavoritesSyncTime;
        private long _lastFavCategoriesSynTime;
        private IExtension extensionObject;
        private readonly List<ProtoStopPoiWrapper> _addedRecentStops = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoStopPoiWrapper> _deletedRecentStops = new List<ProtoStopPoiWrapper>();
        /// <summary>
        /// Only this request type has an updated list for recent stops; its tag 3 is why
        /// addedFavorites is tag 4 here but tag 3 in ProtoSyncNewStops.
        /// </summary>
        private readonly List<ProtoStopPoiWrapper> _updatedRecentStops = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoStopPoiWrapper> _addedFavorites = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoStopPoiWrapper> _deletedFavorites = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoStopPoiWrapper> _updatedFavorites = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoFavoriteCategory> _addedFavoriteCategories = new List<ProtoFavoriteCategory>();
        private readonly List<ProtoFavoriteCategory> _deletedFavoriteCategories = new List<ProtoFavoriteCategory>();
        private readonly List<ProtoFavoriteCategory> _updatedFavoriteCategories = new List<ProtoFavoriteCategory>();

        /// <summary>
        /// Getter-only list: protobuf-net adds decoded items into this same list, so merging a
        /// message into a reused instance appends to whatever it already holds.
        /// </summary>
        [ProtoMember(1, Name="addedRecentStops", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> addedRecentStops
        {
            get
            {
                return this._addedRecentStops;
            }
        }

        [ProtoMember(2, Name="deletedRecentStops", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> deletedRecentStops
        {
            get
            {
                return this._deletedRecentStops;
            }
        }

        [ProtoMember(3, Name="updatedRecentStops", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> updatedRecentStops
        {
            get
            {
                return this._updatedRecentStops;
            }
        }

        [ProtoMember(4, Name="addedFavorites", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> addedFavorites
        {
            get
            {
                return this._addedFavorites;
            }
        }

        [ProtoMember(5, Name="deletedFavorites", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> deletedFavorites
        {
            get
            {
                return this._deletedFavorites;
            }
        }

        [ProtoMember(6, Name="updatedFavorites", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> updatedFavorites
        {
            get
            {
                return this._updatedFavorites;
            }
        }

        [ProtoMember(7, Name="addedFavoriteCategories", DataFormat=DataFormat.Default)]
        public List<ProtoFavoriteCategory> addedFavoriteCategories
        {
            get
            {
                return this._addedFavoriteCategories;
            }
        }

        [ProtoMember(8, Name="deletedFavoriteCategories", DataFormat=DataFormat.Default)]
        public List<ProtoFavoriteCategory> deletedFavoriteCategories
        {
            get
            {
                return this._deletedFavoriteCategories;
            }
        }

        [ProtoMember(9, Name="updatedFavoriteCategories", DataFormat=DataFormat.Default)]
        public List<ProtoFavoriteCategory> updatedFavoriteCategories
        {
            get
            {
                return this._updatedFavoriteCategories;
            }
        }

        /// <summary>
        /// Tag 10 here but tag 9 in ProtoSyncNewStops, so copying between the two types must go by
        /// property, not by tag. A value of 0 is the default and is not written.
        /// </summary>
        [ProtoMember(10, IsRequired=false, Name="lastFavoritesSyncTime", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public long lastFavoritesSyncTime
        {
            get
            {
                return this._lastFavoritesSyncTime;
            }
            set
            {
                this._lastFavoritesSyncTime = value;
            }
        }

        /// <summary>
        /// Same varint rule as tag 10: 0 is omitted, an absent field reads as 0, and a negative
        /// value encodes as ten bytes.
        /// </summary>
        [ProtoMember(11, IsRequired=false, Name="lastFavCategoriesSynTime", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public long lastFavCategoriesSynTime
        {
            get
            {
                return this._lastFavCategoriesSynTime;
            }
            set
            {
                this._lastFavCategoriesSynTime = value;
            }
        }

        /// <summary>
        /// Lets protobuf-net keep fields with undeclared tags; the store is created only when
        /// createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
