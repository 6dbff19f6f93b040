/*
 * Defines the response to a tile request: a status code, an error message and the list of returned
 * map tiles, which protobuf-net decodes by their attribute field numbers.
 */
namespace com.alrovia.framework.protocol {
  using System.Collections.Generic;
  using ProtoBuf;
  using System.ComponentModel;
    [global::ProtoBuf.ProtoContractAttribute(Name="ProtoTrafficTileResp")]
    public class ProtoTrafficTileResp : global::ProtoBuf.IExtensible {
        private int _status = default(int);
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name="status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int status {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// The message is empty by default, so an empty message is not sent and reads back as ""
        /// rather than null.
        /// </summary>
        private string _errorMessage = "";
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name="errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string errorMessage {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        private readonly List<ProtoTrafficMapTile> _trafficMapTile = new List<ProtoTrafficMapTile>();
        /// <summary>
        /// Numbering jumps from 2 to 4; a field 3 arriving from a peer maps to no property and is
        /// kept in the extension object instead.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(4, Name="trafficMapTile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoTrafficMapTile> trafficMapTile {
            get { return _trafficMapTile; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);}
  }
}
