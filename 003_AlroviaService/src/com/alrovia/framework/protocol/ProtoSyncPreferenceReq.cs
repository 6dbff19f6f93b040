/*
 * Request that sends preference changes: an int type, a property list, home and office stops, and
 * a bool flag for each stop. The flags travel as separate fields from the stops, so the message
 * can carry needUpdateHomeAddress true while homeAddress is null, or the reverse; nothing in this
 * class ties a flag to its stop. Unlike ProtoSyncPreference it has no guide tone list or URL.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncPreferenceReq")]
    public class ProtoSyncPreferenceReq : IExtensible
    {
        /// <summary>
        /// Sent as a varint under tag 1; 0 is the default and is omitted, so a receiver sees no
        /// difference between 0 and a missing field.
        /// </summary>
        private int _type;
        private ProtoStop _homeAddress;
        private ProtoStop _officeAddress;
        /// <summary>
        /// Both flags default to false and false is not written; only true appears on the wire, as
        /// tag 5 for home and tag 6 for office.
        /// </summary>
        private bool _needUpdateHomeAddress;
        private bool _needUpdateOfficeAddress;
        private IExtension extensionObject;
        /// <summary>
        /// Readonly and filled through the getter; deserializing into an existing instance appends
        /// to it.
        /// </summary>
        private readonly List<ProtoProperty> _userInformation = new List<ProtoProperty>();

        [ProtoMember(1, IsRequired=false, Name="type", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        [ProtoMember(2, Name="userInformation", DataFormat=DataFormat.Default)]
        public List<ProtoProperty> userInformation
        {
            get
            {
                return this._userInformation;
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

        [DefaultValue(null), ProtoMember(4, IsRequired=false, Name="officeAddress", DataFormat=DataFormat.Default)]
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

        [DefaultValue(false), ProtoMember(5, IsRequired=false, Name="needUpdateHomeAddress", DataFormat=DataFormat.Default)]
        public bool needUpdateHomeAddress
        {
            get
            {
                return this._needUpdateHomeAddress;
            }
            set
            {
                this._needUpdateHomeAddress = value;
            }
        }

        [DefaultValue(false), ProtoMember(6, IsRequired=false, Name="needUpdateOfficeAddress", DataFormat=DataFormat.Default)]
        public bool needUpdateOfficeAddress
        {
            get
            {
                return this._needUpdateOfficeAddress;
            }
            set
            {
                this._needUpdateOfficeAddress = value;
            }
        }

        /// <summary>
        /// Lets protobuf-net keep fields with undeclared tags, creating the store only when
        /// createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
