/*
 * Carries one batch of stop changes as a protobuf-net message. Recent stops and favorites are
 * lists of ProtoStopPoiWrapper and favorite categories are lists of ProtoFavoriteCategory, split
 * into added, deleted and, for the two favorite kinds, updated lists. Two long sync stamps and an
 * int field at tag 11 travel with them. ProtoSyncNewStopsResp embeds this type as its syncNewStops
 * field, and fields read from the wire whose tags are not declared here are kept in the extension
 * object so they are written out again.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncNewStops")]
    public class ProtoSyncNewStops : IExtensible
    {
        private long _lastFavoritesSyncTime;
        private long _lastFavCategoriesSynTime;
        private int _iSharedAddressNumber;
        /// <summary>
        /// Lazily created store for fields whose tags this contract does not declare; only
        /// GetExtensionObject touches it.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Readonly and initialised here, so every list property is non-null on a new or
        /// deserialized instance and cannot be swapped for another list object.
        /// </summary>
        private readonly List<ProtoStopPoiWrapper> _addedRecentStops = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoStopPoiWrapper> _deletedRecentStops = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoStopPoiWrapper> _addedFavorites = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoStopPoiWrapper> _deletedFavorites = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoStopPoiWrapper> _updatedFavorites = new List<ProtoStopPoiWrapper>();
        private readonly List<ProtoFavoriteCategory> _addedFavoriteCategories = new List<ProtoFavoriteCategory>();
        private readonly List<ProtoFavoriteCategory> _deletedFavoriteCategories = new List<ProtoFavoriteCategory>();
        private readonly List<ProtoFavoriteCategory> _updatedFavoriteCategories = new List<ProtoFavoriteCategory>();

        /// <summary>
        /// Tags 1 to 8 are repeated fields: an empty list writes nothing and a missing tag leaves
        /// the list empty. Readers match fields by these numbers, not by property names, so
        /// renumbering breaks existing data.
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

        [ProtoMember(3, Name="addedFavorites", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> addedFavorites
        {
            get
            {
                return this._addedFavorites;
            }
        }

        [ProtoMember(4, Name="deletedFavorites", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> deletedFavorites
        {
            get
            {
                return this._deletedFavorites;
            }
        }

        [ProtoMember(5, Name="updatedFavorites", DataFormat=DataFormat.Default)]
        public List<ProtoStopPoiWrapper> updatedFavorites
        {
            get
            {
                return this._updatedFavorites;
            }
        }

        [ProtoMember(6, Name="addedFavoriteCategories", DataFormat=DataFormat.Default)]
        public List<ProtoFavoriteCategory> addedFavoriteCategories
        {
            get
            {
                return this._addedFavoriteCategories;
            }
        }

        [ProtoMember(7, Name="deletedFavoriteCategories", DataFormat=DataFormat.Default)]
        public List<ProtoFavoriteCategory> deletedFavoriteCategories
        {
            get
            {
                return this._deletedFavoriteCategories;
            }
        }

        [ProtoMember(8, Name="updatedFavoriteCategories", DataFormat=DataFormat.Default)]
        public List<ProtoFavoriteCategory> updatedFavoriteCategories
        {
            get
            {
                return this._updatedFavoriteCategories;
            }
        }

        /// <summary>
        /// With IsRequired false and DefaultValue 0, a value of 0 is skipped on write and an absent
        /// tag 9 reads back as 0; 300, for example, is written as the two varint bytes 0xAC 0x02.
        /// </summary>
        [DefaultValue((long) 0L), ProtoMember(9, IsRequired=false, Name="lastFavoritesSyncTime", DataFormat=DataFormat.TwosComplement)]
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
        /// A stamp kept apart from tag 9, so the category lists can carry a different value from
        /// the favorites lists; the same zero-omitted varint rule applies.
        /// </summary>
        [ProtoMember(10, IsRequired=false, Name="lastFavCategoriesSynTime", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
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
        /// An int under TwosComplement is not zigzag-encoded, so a negative value is sign-extended
        /// to 64 bits and takes ten bytes on the wire.
        /// </summary>
        [ProtoMember(11, IsRequired=false, Name="iSharedAddressNumber", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int iSharedAddressNumber
        {
            get
            {
                return this._iSharedAddressNumber;
            }
            set
            {
                this._iSharedAddressNumber = value;
            }
        }

        /// <summary>
        /// Called by protobuf-net: with createIfMissing true and no store yet, one is created and
        /// kept in extensionObject; otherwise the existing store, or null, comes back.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
