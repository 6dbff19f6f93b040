/*
 * Describes one route segment as a protobuf-net contract with sixteen optional fields: integer
 * measures and codes, name strings, a raw byte identifier and a nested ProtoLaneInfo. Tags do not
 * follow declaration order; for example, the name strings take tags 7 and 8 although they are
 * declared second and third. Because protobuf-net keys fields by tag, reordering the properties is
 * harmless, but renumbering a tag breaks compatibility with existing peers. Defaults of 0, false,
 * "" or null keep unset values out of the output.
 */
namespace com.alrovia.framework.protocol
{
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoRouteSegment")]
    public class ProtoRouteSegment : IExtensible
    {
        private int _length;
        private string _streetName = "";
        private string _streetAlias = "";
        private int _turnType;
        private int _calculatedLength;
        private int _distanceToDest;
        private int _streetNameId;
        private int _streetAliasId;
        private int _roadType;
        private int _speedLimit;
        private int _segmentType;
        private bool _hasBoundingBoxInfo;
        private byte[] _edgeID;
        private int _exitNumber;
        private string _exitName = "";
        private ProtoLaneInfo _laneInfo;
        private IExtension extensionObject;

        /// <summary>
        /// length and calculatedLength are separate tags (1 and 3), and the class does not link
        /// them, so setting one leaves the other unchanged.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="length", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int length
        {
            get
            {
                return this._length;
            }
            set
            {
                this._length = value;
            }
        }

        /// <summary>
        /// protobuf-net writes members in ascending tag order. The encoded order is therefore
        /// length, turnType, calculatedLength, distanceToDest, the two ids, and only then
        /// streetName and streetAlias.
        /// </summary>
        [ProtoMember(7, IsRequired=false, Name="streetName", DataFormat=DataFormat.Default), DefaultValue("")]
        public string streetName
        {
            get
            {
                return this._streetName;
            }
            set
            {
                this._streetName = value;
            }
        }

        [ProtoMember(8, IsRequired=false, Name="streetAlias", DataFormat=DataFormat.Default), DefaultValue("")]
        public string streetAlias
        {
            get
            {
                return this._streetAlias;
            }
            set
            {
                this._streetAlias = value;
            }
        }

        [DefaultValue(0), ProtoMember(2, IsRequired=false, Name="turnType", DataFormat=DataFormat.TwosComplement)]
        public int turnType
        {
            get
            {
                return this._turnType;
            }
            set
            {
                this._turnType = value;
            }
        }

        [ProtoMember(3, IsRequired=false, Name="calculatedLength", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int calculatedLength
        {
            get
            {
                return this._calculatedLength;
            }
            set
            {
                this._calculatedLength = value;
            }
        }

        [ProtoMember(4, IsRequired=false, Name="distanceToDest", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int distanceToDest
        {
            get
            {
                return this._distanceToDest;
            }
            set
            {
                this._distanceToDest = value;
            }
        }

        /// <summary>
        /// The name id and the name string travel as independent fields, and nothing here keeps
        /// them consistent. Changing one leaves the other as it was.
        /// </summary>
        [DefaultValue(0), ProtoMember(5, IsRequired=false, Name="streetNameId", DataFormat=DataFormat.TwosComplement)]
        public int streetNameId
        {
            get
            {
                return this._streetNameId;
            }
            set
            {
                this._streetNameId = value;
            }
        }

        [DefaultValue(0), ProtoMember(6, IsRequired=false, Name="streetAliasId", DataFormat=DataFormat.TwosComplement)]
        public int streetAliasId
        {
            get
            {
                return this._streetAliasId;
            }
            set
            {
                this._streetAliasId = value;
            }
        }

        [ProtoMember(9, IsRequired=false, Name="roadType", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int roadType
        {
            get
            {
                return this._roadType;
            }
            set
            {
                this._roadType = value;
            }
        }

        [ProtoMember(10, IsRequired=false, Name="speedLimit", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int speedLimit
        {
            get
            {
                return this._speedLimit;
            }
            set
            {
                this._speedLimit = value;
            }
        }

        [ProtoMember(11, IsRequired=false, Name="segmentType", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int segmentType
        {
            get
            {
                return this._segmentType;
            }
            set
            {
                this._segmentType = value;
            }
        }

        /// <summary>
        /// A plain flag with no accompanying box fields in this class; it is omitted when false.
        /// </summary>
        [ProtoMember(12, IsRequired=false, Name="hasBoundingBoxInfo", DataFormat=DataFormat.Default), DefaultValue(false)]
        public bool hasBoundingBoxInfo
        {
            get
            {
                return this._hasBoundingBoxInfo;
            }
            set
            {
                this._hasBoundingBoxInfo = value;
            }
        }

        /// <summary>
        /// Encoded as a length-delimited run of bytes. A null array is not written, so a reader
        /// that gets no tag 13 leaves edgeID null.
        /// </summary>
        [ProtoMember(13, IsRequired=false, Name="edgeID", DataFormat=DataFormat.Default), DefaultValue((string) null)]
        public byte[] edgeID
        {
            get
            {
                return this._edgeID;
            }
            set
            {
                this._edgeID = value;
            }
        }

        /// <summary>
        /// exitNumber 0 and exitName "" both match their defaults and are not sent. A receiver
        /// therefore cannot tell an explicit zero exit from an absent one.
        /// </summary>
        [ProtoMember(14, IsRequired=false, Name="exitNumber", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int exitNumber
        {
            get
            {
                return this._exitNumber;
            }
            set
            {
                this._exitNumber = value;
            }
        }

        [ProtoMember(15, IsRequired=false, Name="exitName", DataFormat=DataFormat.Default), DefaultValue("")]
        public string exitName
        {
            get
            {
                return this._exitName;
            }
            set
            {
                this._exitName = value;
            }
        }

        /// <summary>
        /// 0x10 is tag 16, the first tag whose key needs two bytes on the wire: (16 &lt;&lt; 3) | 2
        /// = 130, which is above 127. The nested ProtoLaneInfo is written as an embedded message
        /// and is omitted while laneInfo is null. A reader that receives no tag 16 keeps null here,
        /// so it has to check before reaching lanePattens.
        /// </summary>
        [ProtoMember(0x10, IsRequired=false, Name="laneInfo", DataFormat=DataFormat.Default), DefaultValue((string) null)]
        public ProtoLaneInfo laneInfo
        {
            get
            {
                return this._laneInfo;
            }
            set
            {
                this._laneInfo = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
