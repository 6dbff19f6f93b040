/*
 * Carries an integer status and an error message as protobuf fields 1 and 2, and keeps any
 * unrecognised fields in an extension object so they survive being read and written back.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoFeedbackResp")]
    public class ProtoFeedbackResp : global::ProtoBuf.IExtensible
    {
        private int _status;
        /// <summary>
        /// Written as a varint only when non-zero; an absent field leaves status at 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = "status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Starts empty rather than null; an empty value is skipped on write.
        /// </summary>
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = "errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string errorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        #region Implementation of IExtensible
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
