/*
 * Forms a small protobuf-net request with two optional strings, an id and an action, at tags 1 and
 * 2.
 */
namespace com.alrovia.framework.protocol
{
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoSentAddressReq")]
    public class ProtoSentAddressReq : IExtensible
    {
        private string _id = "";
        private string _action = "";
        private IExtension extensionObject;

        /// <summary>
        /// ProtoSentAddress has a long id, but this id is a string, so a numeric id has to be
        /// formatted as text before assignment. An empty id is omitted on the wire.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="id", DataFormat=DataFormat.Default), DefaultValue("")]
        public string id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [DefaultValue(""), ProtoMember(2, IsRequired=false, Name="action", DataFormat=DataFormat.Default)]
        public string action
        {
            get
            {
                return this._action;
            }
            set
            {
                this._action = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
