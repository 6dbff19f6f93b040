/*
 * Holds synced user preferences: a ProtoProperty list, a ProtoGuideTone list, optional home and
 * office stops and a guide tone URL string. ProtoSyncPreferenceResp carries it as its
 * syncPreference field. The lists are created with the object and exposed only by getters, and the
 * two stops start null and are written only once set.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncPreference")]
    public class ProtoSyncPreference : IExtensible
    {
        /// <summary>
        /// Null until set; a null stop is left out on write, and an absent tag 3 or 4 leaves it
        /// null on read.
        /// </summary>
        private ProtoStop _homeAddress;
        private ProtoStop _officeAddress;
        /// <summary>
        /// Initialised to the empty string given in DefaultValue, so a fresh instance does not emit
        /// tag 5.
        /// </summary>
        private string _guideToneUrl = "";
        private IExtension extensionObject;
        private readonly List<ProtoProperty> _userInformation = new List<ProtoProperty>();
        private readonly List<ProtoGuideTone> _guideToneInformation = new List<ProtoGuideTone>();

        [ProtoMember(1, Name="userInformation", DataFormat=DataFormat.Default)]
        public List<ProtoProperty> userInformation
        {
            get
            {
                return this._userInformation;
            }
        }

        [ProtoMember(2, Name="guideToneInformation", DataFormat=DataFormat.Default)]
        public List<ProtoGuideTone> guideToneInformation
        {
            get
            {
                return this._guideToneInformation;
            }
        }

        [DefaultValue(null), ProtoMember(3, IsRequired=false, Name="homeAddress", DataFormat=DataFormat.Default)]
        public ProtoStop homeAddress
        {
            get
            {
                return this._homeAddress;
            }
            set
            {
                this._homeAddress = value;
            }
        }

        [ProtoMember(4, IsRequired=false, Name="officeAddress", DataFormat=DataFormat.Default), DefaultValue(null)]
        public ProtoStop officeAddress
        {
            get
            {
                return this._officeAddress;
            }
            set
            {
                this._officeAddress = value;
            }
        }

        [ProtoMember(5, IsRequired=false, Name="guideToneUrl", DataFormat=DataFormat.Default), DefaultValue("")]
        public string guideToneUrl
        {
            get
            {
                return this._guideToneUrl;
            }
            set
            {
                this._guideToneUrl = value;
            }
        }

        /// <summary>
        /// Keeps fields with undeclared tags so they are written out again when the object is
        /// serialized.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
