/*
 * Defines the protobuf-net response to a subscription query: a status code as field 1, an error
 * message as field 2, and repeated ProtoAccountSubscriptionInfo entries as field 3. Fields not
 * mapped to members are kept through the extension object.
 */
namespace com.alrovia.framework.protocol
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using ProtoBuf;

    [ProtoContract(Name="ProtoAccountSubscriptionInfoResp")]
    public class ProtoAccountSubscriptionInfoResp : IExtensible
    {
        private int _status;
        private IExtension extensionObject;
        private string _errorMessage = "";
        /// <summary>
        /// The list is created once and exposed only through a getter, so it is never null and
        /// deserialization adds entries to it.
        /// </summary>
        private readonly List<ProtoAccountSubscriptionInfo> _subscriptionInfos = new List<ProtoAccountSubscriptionInfo>();

        /// <summary>
        /// TwosComplement writes status as a plain varint rather than a zigzag-encoded one.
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

        [ProtoMember(2, IsRequired=false, Name="errorMessage", DataFormat=DataFormat.Default), DefaultValue("")]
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

        [ProtoMember(3, Name="subscriptionInfos", DataFormat=DataFormat.Default)]
        public List<ProtoAccountSubscriptionInfo> subscriptionInfos
        {
            get
            {
                return this._subscriptionInfos;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
