/*
 * Wraps four optional feedback messages as protobuf fields 1 to 4, each a nested message that
 * stays null unless set. Only non-null members are written, and a reader leaves missing ones null,
 * so a consumer must test each for null to learn which kinds arrived. Nothing in this class stops
 * several being set at once.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name = "ProtoFeedbackSaveReq")]
    public class ProtoFeedbackSaveReq : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field numbers, not property names, identify each member on the wire, so renumbering
        /// breaks compatibility with existing readers and writers.
        /// </summary>
        private ProtoPoiListFeedback _poiListFeedBack;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = "poiListFeedBack", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public ProtoPoiListFeedback poiListFeedBack
        {
            get { return _poiListFeedBack; }
            set { _poiListFeedBack = value; }
        }

        private ProtoPoiDetailFeedback _poiDetailFeedBack;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = "poiDetailFeedBack", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public ProtoPoiDetailFeedback poiDetailFeedBack
        {
            get { return _poiDetailFeedBack; }
            set { _poiDetailFeedBack = value; }
        }

        private ProtoGenericFeedback _genericFeedBack;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = "genericFeedBack", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public ProtoGenericFeedback genericFeedBack
        {
            get { return _genericFeedBack; }
            set { _genericFeedBack = value; }
        }

        private ProtoRateMeFeedback _rateMeFeedback;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = "rateMeFeedback", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public ProtoRateMeFeedback rateMeFeedback
        {
            get { return _rateMeFeedback; }
            set { _rateMeFeedback = value; }
        }
        /// <summary>
        /// Filled by protobuf-net through GetExtensionObject with fields whose numbers are not
        /// declared here, so they are kept when the message is serialized again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        #region Implementation of IExtensible
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion

    }
}
