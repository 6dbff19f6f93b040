/*
 * Returns sent-address results through protobuf-net: a status code, an error text, a path string
 * and a repeated list of ProtoSentAddress records. Each record is encoded as an embedded message
 * under tag 4, written after path at tag 3.
 */
namespace com.alrovia.framework.protocol
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoSentAddressResp")]
    public class ProtoSentAddressResp : IExtensible
    {
        private int _status;
        private string _errorMessage = "";
        private readonly List<ProtoSentAddress> _addressList = new List<ProtoSentAddress>();
        private string _path = "";
        private IExtension extensionObject;

        /// <summary>
        /// 0 is the default and is not sent, so a reader cannot tell an explicit 0 from an absent
        /// status.
        /// </summary>
        [DefaultValue(0), ProtoMember(1, IsRequired=false, Name="status", DataFormat=DataFormat.TwosComplement)]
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

        [ProtoMember(3, IsRequired=false, Name="path", DataFormat=DataFormat.Default), DefaultValue("")]
        public string path
        {
            get
            {
                return this._path;
            }
            set
            {
                this._path = value;
            }
        }

        /// <summary>
        /// The list has no setter, so protobuf-net fills it by appending each decoded record.
        /// Reusing an instance for a second read keeps the earlier records ahead of the new ones.
        /// </summary>
        [ProtoMember(4, Name="addressList", DataFormat=DataFormat.Default)]
        public List<ProtoSentAddress> addressList
        {
            get
            {
                return this._addressList;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
