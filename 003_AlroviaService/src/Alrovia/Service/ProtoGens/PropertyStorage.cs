/*
 * A protobuf-net wrapper that stores a list of Property pairs as repeated field 1. UserHelper
 * writes it to preferenceData.bin and reads it back from there.
 */
namespace Alrovia.Service.ProtoGens
{
    using System.Collections.Generic;
    using ProtoBuf;

    [global::ProtoBuf.ProtoContract(Name = @"PropertyStorage")]
    public class PropertyStorage : IExtensible
    {
        public PropertyStorage() { }

        /// <summary>
        /// The list is created once and has no setter, so deserialization and callers add into this
        /// same list.
        /// </summary>
        private readonly List<Property> _property = new List<Property>();
        [global::ProtoBuf.ProtoMember(1, Name = @"property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Property> property
        {
            get { return _property; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
