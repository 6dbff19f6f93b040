/*
 * Defines a request message that holds a repeated list of tile descriptors, and the descriptor
 * message itself, which carries a type code, a long ID, a zoom and a pixel value. A caller builds
 * a request by adding ProtoTrafficTile instances to trafficTiles and passes it to protobuf-net,
 * which writes each tile as a nested message under field 1.
 */
namespace com.alrovia.framework.protocol {
  using System.Collections.Generic;
  using ProtoBuf;
  using System.ComponentModel;
    [global::ProtoBuf.ProtoContractAttribute(Name="ProtoTrafficTileReq")]
    public class ProtoTrafficTileReq : global::ProtoBuf.IExtensible {
        /// <summary>
        /// Only a getter is exposed, so the list is never null; with no tiles and no kept unknown
        /// fields, the request serializes to an empty message.
        /// </summary>
        private readonly List<ProtoTrafficTile> _trafficTiles = new List<ProtoTrafficTile>();
        [global::ProtoBuf.ProtoMemberAttribute(1, Name="trafficTiles", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoTrafficTile> trafficTiles {
            get { return _trafficTiles; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);}
  }

    [global::ProtoBuf.ProtoContractAttribute(Name="ProtoTrafficTile")]
    public class ProtoTrafficTile : global::ProtoBuf.IExtensible {
        private int _tileType = default(int);
        /// <summary>
        /// As with every optional member here, a zero tileType, tileID, zoom or pixel equals its
        /// DefaultValue and is left out of the output, so a zero reads back the same as an unset
        /// field.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name="tileType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int tileType {
            get { return _tileType; }
            set { _tileType = value; }
        }

        private long _tileID = default(long);
        /// <summary>
        /// Field 2 is a long varint, so tile IDs beyond the int range still fit.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name="tileID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(long))]
        public long tileID {
            get { return _tileID; }
            set { _tileID = value; }
        }

        private int _zoom = default(int);
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name="zoom", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int zoom {
            get { return _zoom; }
            set { _zoom = value; }
        }

        private int _pixel = default(int);
        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name="pixel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int pixel {
            get { return _pixel; }
            set { _pixel = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);}
  }
}
