/*
 * Request that reports which resource versions the client holds: a request number, five version
 * strings and a list of ProtoCommonObject entries. Each version string starts empty, matching its
 * DefaultValue, so only versions that have been set are written. The commonObj list is created
 * with the object, exposed by getter only, and appended to when deserialized.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncResourceReq")]
    public class ProtoSyncResourceReq : IExtensible
    {
        /// <summary>
        /// Varint under tag 1; 0 is the default and is left out, and a negative value takes ten
        /// bytes because TwosComplement does not zigzag-encode.
        /// </summary>
        private int _requestNumber;
        /// <summary>
        /// Tags 2 to 6 are these five strings in declaration order; an empty string is not written,
        /// so a reader cannot tell it from a field that was never set.
        /// </summary>
        private string _sdpVersion = "";
        private string _serviceMappingVersion = "";
        private string _poiCategoryTreeVersion = "";
        private string _airportVersion = "";
        private string _paramsVersion = "";
        private IExtension extensionObject;
        /// <summary>
        /// Readonly list at tag 7; an empty list emits no field and a missing tag leaves it empty.
        /// </summary>
        private readonly List<ProtoCommonObject> _commonObj = new List<ProtoCommonObject>();

        [ProtoMember(1, IsRequired=false, Name="requestNumber", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int requestNumber
        {
            get
            {
                return this._requestNumber;
            }
            set
            {
                this._requestNumber = value;
            }
        }

        [ProtoMember(2, IsRequired=false, Name="sdpVersion", DataFormat=DataFormat.Default), DefaultValue("")]
        public string sdpVersion
        {
            get
            {
                return this._sdpVersion;
            }
            set
            {
                this._sdpVersion = value;
            }
        }

        [ProtoMember(3, IsRequired=false, Name="serviceMappingVersion", DataFormat=DataFormat.Default), DefaultValue("")]
        public string serviceMappingVersion
        {
            get
            {
                return this._serviceMappingVersion;
            }
            set
            {
                this._serviceMappingVersion = value;
            }
        }

        [ProtoMember(4, IsRequired=false, Name="poiCategoryTreeVersion", DataFormat=DataFormat.Default), DefaultValue("")]
        public string poiCategoryTreeVersion
        {
            get
            {
                return this._poiCategoryTreeVersion;
            }
            set
            {
                this._poiCategoryTreeVersion = value;
            }
        }

        [ProtoMember(5, IsRequired=false, Name="airportVersion", DataFormat=DataFormat.Default), DefaultValue("")]
        public string airportVersion
        {
            get
            {
                return this._airportVersion;
            }
            set
            {
                this._airportVersion = value;
            }
        }

        [DefaultValue(""), ProtoMember(6, IsRequired=false, Name="paramsVersion", DataFormat=DataFormat.Default)]
        public string paramsVersion
        {
            get
            {
                return this._paramsVersion;
            }
            set
            {
                this._paramsVersion = value;
            }
        }

        [ProtoMember(7, Name="commonObj", DataFormat=DataFormat.Default)]
        public List<ProtoCommonObject> commonObj
        {
            get
            {
                return this._commonObj;
            }
        }

        /// <summary>
        /// protobuf-net calls this to keep or fetch fields whose tags this contract does not
        /// declare, creating the store only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
