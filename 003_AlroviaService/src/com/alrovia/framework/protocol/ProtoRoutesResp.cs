/*
 * Carries a routing response through protobuf-net. It holds a status code and error text, a
 * cross-street name, nested route, audio, SPT and stop messages, a repeated ProtoMapTile list and
 * a session string. Each nested message stays null unless the sender set it, so readers have to
 * test for null; the tile list always exists, possibly empty. Tags run from 1 to 9, but
 * navSessionID (tag 9) is declared before spt and geocodeStop (tags 7 and 8); encoding follows the
 * tag numbers, not the declaration order.
 */
namespace com.alrovia.framework.protocol
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoRoutesResp")]
    public class ProtoRoutesResp : IExtensible
    {
        private string _errorMessage = "";
        private string _interStreetName = "";
        private readonly List<ProtoMapTile> _mapTiles = new List<ProtoMapTile>();
        private int _status;
        private ProtoMultiRoute _multiRoutes;
        private ProtoRouteAudio _routeAudio;
        private string _navSessionID = "";
        private ProtoSPT _spt;
        private ProtoStop _geocodeStop;
        private IExtension extensionObject;

        /// <summary>
        /// A status of 0 equals the default and is omitted. A reader that gets no tag 1 sees 0, so
        /// a zero status and an absent one look the same.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="status", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        [DefaultValue(""), ProtoMember(2, IsRequired=false, Name="errorMessage", DataFormat=DataFormat.Default)]
        public string errorMessage
        {
            get
            {
                return this._errorMessage;
            }
            set
            {
                this._errorMessage = value;
            }
        }

        [DefaultValue(""), ProtoMember(3, IsRequired=false, Name="interStreetName", DataFormat=DataFormat.Default)]
        public string interStreetName
        {
            get
            {
                return this._interStreetName;
            }
            set
            {
                this._interStreetName = value;
            }
        }

        [ProtoMember(4, IsRequired=false, Name="multiRoutes", DataFormat=DataFormat.Default), DefaultValue((string) null)]
        public ProtoMultiRoute multiRoutes
        {
            get
            {
                return this._multiRoutes;
            }
            set
            {
                this._multiRoutes = value;
            }
        }

        [DefaultValue((string) null), ProtoMember(5, IsRequired=false, Name="routeAudio", DataFormat=DataFormat.Default)]
        public ProtoRouteAudio routeAudio
        {
            get
            {
                return this._routeAudio;
            }
            set
            {
                this._routeAudio = value;
            }
        }

        /// <summary>
        /// There is no setter: the list is created with the object, and protobuf-net adds each
        /// decoded ProtoMapTile to it. Deserializing into a reused instance appends to the existing
        /// tiles instead of replacing them.
        /// </summary>
        [ProtoMember(6, Name="mapTiles", DataFormat=DataFormat.Default)]
        public List<ProtoMapTile> mapTiles
        {
            get
            {
                return this._mapTiles;
            }
        }

        [ProtoMember(9, IsRequired=false, Name="navSessionID", DataFormat=DataFormat.Default), DefaultValue("")]
        public string navSessionID
        {
            get
            {
                return this._navSessionID;
            }
            set
            {
                this._navSessionID = value;
            }
        }

        [ProtoMember(7, IsRequired=false, Name="spt", DataFormat=DataFormat.Default), DefaultValue((string) null)]
        public ProtoSPT spt
        {
            get
            {
                return this._spt;
            }
            set
            {
                this._spt = value;
            }
        }

        [ProtoMember(8, IsRequired=false, Name="geocodeStop", DataFormat=DataFormat.Default), DefaultValue((string) null)]
        public ProtoStop geocodeStop
        {
            get
            {
                return this._geocodeStop;
            }
            set
            {
                this._geocodeStop = value;
            }
        }

        /// <summary>
        /// Unknown tags, such as fields added by a newer peer, are buffered here, so re-serializing
        /// the response writes them back out.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
