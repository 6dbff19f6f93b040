/*
 * Declares two protobuf-net contracts, a request and its response, whose contract names differ
 * from the file name. The request holds a single optional string at tag 1. The response reports an
 * integer status and an error text at tags 1 and 2.
 */
namespace com.alrovia.framework.protocol
{
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoSendPTNVerificationCodeReq")]
    public class ProtoSendPTNVerificationCodeReq : IExtensible
    {
        private string _inValidField = "";
        private IExtension extensionObject;

        /// <summary>
        /// An unset inValidField keeps its empty-string default and is not written, so an
        /// all-default request encodes to zero bytes.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="inValidField", DataFormat=DataFormat.Default), DefaultValue("")]
        public string inValidField
        {
            get
            {
                return this._inValidField;
            }
            set
            {
                this._inValidField = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }

    [ProtoContract(Name="ProtoSendPTNVerificationCodeResp")]
    public class ProtoSendPTNVerificationCodeResp : IExtensible
    {
        private int _status;
        private string _errorMessage = "";
        private IExtension extensionObject;

        /// <summary>
        /// A status of 0 and an empty errorMessage both match their defaults, so such a response
        /// also encodes as an empty message.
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

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
