/*
 * Wraps a repeated list of ProtoLanPatten entries at tag 1; this is the lane data that
 * ProtoRouteSegment carries in its laneInfo field.
 */
namespace com.alrovia.framework.protocol
{
    using System.Collections.Generic;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoLaneInfo")]
    public class ProtoLaneInfo : IExtensible
    {
        private readonly List<ProtoLanPatten> _lanePattens = new List<ProtoLanPatten>();
        private IExtension extensionObject;

        /// <summary>
        /// The list has no setter, so protobuf-net appends each decoded item to the existing list.
        /// Reading into an already filled instance therefore adds to it rather than replacing it.
        /// </summary>
        [ProtoMember(1, Name="lanePattens", DataFormat=DataFormat.Default)]
        public List<ProtoLanPatten> lanePattens
        {
            get
            {
                return this._lanePattens;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
