/*
 * Defines the protobuf-net request message that asks for account subscription information; it
 * carries one optional string, userId, as field 1.
 */
namespace com.alrovia.framework.protocol
{
    using System.ComponentModel;
    using ProtoBuf;

    [ProtoContract(Name="ProtoAccountSubscriptionInfoReq")]
    public class ProtoAccountSubscriptionInfoReq : IExtensible
    {
        private IExtension extensionObject;
        /// <summary>
        /// Starts empty, matching DefaultValue, so protobuf-net leaves field 1 out when no id is
        /// set.
        /// </summary>
        private string _userId = "";

        [ProtoMember(1, IsRequired=false, Name="userId", DataFormat=DataFormat.Default), DefaultValue("")]
        public string userId
        {
            get
            {
                return this._userId;
            }
            set
            {
                this._userId = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
