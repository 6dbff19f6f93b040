/*
 * Wraps a status code, an error text and an optional ProtoSyncNewStops payload as the response to
 * a stop sync. Each field is optional with a default, so a zero status or an empty message is not
 * written, and the payload stays null when tag 3 is absent.
 */
using ProtoBuf;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncNewStopsResp")]
    public class ProtoSyncNewStopsResp : IExtensible
    {
        private int _status;
        /// <summary>
        /// Starts as the same empty string given in DefaultValue, so a freshly created response
        /// writes no field 2.
        /// </summary>
        private string _errorMessage = "";
        /// <summary>
        /// Null by default and not serialized while null; readers must check it before touching its
        /// lists.
        /// </summary>
        private ProtoSyncNewStops _syncNewStops;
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

        [DefaultValue(null), ProtoMember(3, IsRequired=false, Name="syncNewStops", DataFormat=DataFormat.Default)]
        public ProtoSyncNewStops syncNewStops
        {
            get
            {
                return this._syncNewStops;
            }
            set
            {
                this._syncNewStops = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
