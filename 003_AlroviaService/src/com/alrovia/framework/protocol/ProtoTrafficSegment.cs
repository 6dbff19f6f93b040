/*
 * Defines a protobuf-net message for one traffic segment: eight numeric values, a name, a list of
 * string IDs and a nested list of incidents. protobuf-net reads and writes the class through its
 * attributes alone, matching each property to its field number, so the class has no logic of its
 * own. Unknown fields sent by a peer are kept in the extension object and written back out when
 * the message is serialized again.
 */
namespace com.alrovia.framework.protocol {
  using System.Collections.Generic;
  using ProtoBuf;
  using System.ComponentModel;
    [global::ProtoBuf.ProtoContractAttribute(Name="ProtoTrafficSegment")]
    public class ProtoTrafficSegment : global::ProtoBuf.IExtensible {
        /// <summary>
        /// Each property's wire identity is its field number, here 1; renaming the property keeps
        /// compatibility, but renumbering it breaks peers that already use this contract.
        /// </summary>
        private int _length = default(int);
        /// <summary>
        /// The member is optional and its default is zero, so protobuf-net leaves out a zero length
        /// when writing, and a receiver cannot tell an explicit zero from an absent value.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name="length", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int length {
            get { return _length; }
            set { _length = value; }
        }

        private int _postedSpeed = default(int);
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name="postedSpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int postedSpeed {
            get { return _postedSpeed; }
            set { _postedSpeed = value; }
        }

        private int _delay = default(int);
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name="delay", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int delay {
            get { return _delay; }
            set { _delay = value; }
        }

        private int _travelTime = default(int);
        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name="travelTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int travelTime {
            get { return _travelTime; }
            set { _travelTime = value; }
        }

        private int _avgSpeed = default(int);
        [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name="avgSpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int avgSpeed {
            get { return _avgSpeed; }
            set { _avgSpeed = value; }
        }

        private int _slowestSpeed = default(int);
        [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name="slowestSpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int slowestSpeed {
            get { return _slowestSpeed; }
            set { _slowestSpeed = value; }
        }

        private int _jamTrend = default(int);
        /// <summary>
        /// TwosComplement writes a plain varint, so small non-negative values take one byte, but
        /// any negative value, such as -1, takes ten.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name="jamTrend", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int jamTrend {
            get { return _jamTrend; }
            set { _jamTrend = value; }
        }

        private long _time = default(long);
        [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name="time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(long))]
        public long time {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// Starts as the empty string rather than null; an empty name equals the declared default
        /// and is not written.
        /// </summary>
        private string _name = "";
        [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name="name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The list is getter-only and readonly, so callers fill it with Add; deserialization
        /// appends each incoming field 10 entry, and merging into an instance that already has
        /// entries adds to them rather than replacing them.
        /// </summary>
        private readonly List<string> _tmcIDs = new List<string>();
        [global::ProtoBuf.ProtoMemberAttribute(10, Name="tmcIDs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<string> tmcIDs {
            get { return _tmcIDs; }
        }

        private readonly List<ProtoTrafficIncident> _incidents = new List<ProtoTrafficIncident>();
        [global::ProtoBuf.ProtoMemberAttribute(11, Name="incidents", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoTrafficIncident> incidents {
            get { return _incidents; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// protobuf-net calls this to reach the store of unknown fields; passing true creates the
        /// store on first use, and false leaves it null when nothing was kept.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);}
  }
}
