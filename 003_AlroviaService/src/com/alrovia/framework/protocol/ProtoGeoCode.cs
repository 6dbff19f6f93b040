/*
 * Holds a latitude and longitude pair as protobuf fields 1 and 2, with unknown fields kept in an
 * extension object.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoGeoCode")]
    public class ProtoGeoCode : global::ProtoBuf.IExtensible
    {
        private double _latitude;
        /// <summary>
        /// With a default of 0.0 and no required flag, a coordinate of exactly 0.0 is not written,
        /// and a reader treats an absent field as 0.0, so a point at 0,0 still round-trips to the
        /// same values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = "latitude", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(double))]
        public double latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }

        private double _longitude;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = "longitude", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(double))]
        public double longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        #region Implementation of IExtensible
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
