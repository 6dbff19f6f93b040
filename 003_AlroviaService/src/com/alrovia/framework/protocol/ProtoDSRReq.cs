/*
 * Carries a request made of two integer codes and an optional nested ProtoDSRSignal message, which
 * protobuf-net serializes under tags 1 to 3. Any field a peer sends with a tag this class does not
 * declare is kept in the extension object, so it survives a read and re-write.
 */
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDSRReq")]
  public class ProtoDSRReq : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Zero is both the field's starting value and its declared DefaultValue, so a zero recType is
    /// left off the wire and reads back as zero.
    /// </summary>
    private int _recType;
    private int _audioFormat;
    /// <summary>
    /// Stays null until a signal is assigned, and protobuf-net writes tag 3 only when one is set.
    /// </summary>
    private ProtoDSRSignal _signal = null;

  	[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"recType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int recType
    {
      get { return _recType; }
      set { _recType = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"audioFormat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int audioFormat
    {
      get { return _audioFormat; }
      set { _audioFormat = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"signal", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(default(ProtoDSRSignal))]
    public ProtoDSRSignal signal
    {
      get { return _signal; }
      set { _signal = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
