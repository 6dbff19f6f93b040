/*
 * Response wrapper for preference sync: a status int at tag 1, an error string at tag 2 and an
 * optional ProtoSyncPreference at tag 3. All three are optional, so their defaults (0, the empty
 * string and null) are not written, and an absent field reads back as that default.
 */
using ProtoBuf;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncPreferenceResp")]
    public class ProtoSyncPreferenceResp : IExtensible
    {
        private int _status;
        private string _errorMessage = "";
        /// <summary>
        /// Stays null when the message has no tag 3; callers need a null check before reading its
        /// lists or stops.
        /// </summary>
        private ProtoSyncPreference _syncPreference;
        private IExtension extensionObject;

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

        [ProtoMember(3, IsRequired=false, Name="syncPreference", DataFormat=DataFormat.Default), DefaultValue(null)]
        public ProtoSyncPreference syncPreference
        {
            get
            {
                return this._syncPreference;
            }
            set
            {
                this._syncPreference = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
