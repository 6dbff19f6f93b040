/*
 * Forms a route-selection request for protobuf-net with six optional fields: a path id, a nested
 * ProtoStop destination, an SPT flag and count, a route type and a session string. The class
 * performs no checks. For example, getSPT and numberSPTNumber are independent, so a count can be
 * sent while the flag is false.
 */
namespace com.alrovia.framework.protocol
{
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoSelectionRouteReq")]
    public class ProtoSelectionRouteReq : IExtensible
    {
        private int _routePathId;
        private ProtoStop _dest;
        private bool _getSPT;
        private int _numberSPTNumber;
        private int _routeType;
        private string _navSessionID = "";
        private IExtension extensionObject;

        /// <summary>
        /// Plain varint encoding; a negative id is sign-extended and takes ten bytes.
        /// </summary>
        [DefaultValue(0), ProtoMember(1, IsRequired=false, Name="routePathId", DataFormat=DataFormat.TwosComplement)]
        public int routePathId
        {
            get
            {
                return this._routePathId;
            }
            set
            {
                this._routePathId = value;
            }
        }

        /// <summary>
        /// A reference field with a null default. Unless a ProtoStop is assigned, tag 2 is not
        /// written and a reader leaves dest null.
        /// </summary>
        [DefaultValue((string) null), ProtoMember(2, IsRequired=false, Name="dest", DataFormat=DataFormat.Default)]
        public ProtoStop dest
        {
            get
            {
                return this._dest;
            }
            set
            {
                this._dest = value;
            }
        }

        [DefaultValue(false), ProtoMember(3, IsRequired=false, Name="getSPT", DataFormat=DataFormat.Default)]
        public bool getSPT
        {
            get
            {
                return this._getSPT;
            }
            set
            {
                this._getSPT = value;
            }
        }

        /// <summary>
        /// Sent only when non-zero. With numberSPTNumber 0 the field is absent, and the receiver
        /// reads 0 from the default.
        /// </summary>
        [ProtoMember(4, IsRequired=false, Name="numberSPTNumber", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int numberSPTNumber
        {
            get
            {
                return this._numberSPTNumber;
            }
            set
            {
                this._numberSPTNumber = value;
            }
        }

        [DefaultValue(0), ProtoMember(5, IsRequired=false, Name="routeType", DataFormat=DataFormat.TwosComplement)]
        public int routeType
        {
            get
            {
                return this._routeType;
            }
            set
            {
                this._routeType = value;
            }
        }

        [ProtoMember(6, IsRequired=false, Name="navSessionID", DataFormat=DataFormat.Default), DefaultValue("")]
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

        /// <summary>
        /// Keeps fields this contract does not declare; the store is created on demand when
        /// protobuf-net passes createIfMissing true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
