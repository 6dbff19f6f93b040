/*
 * Holds a reply made of a status code, error text and a transaction id, plus two repeated message
 * fields of prompt items and results. protobuf-net fills the two read-only lists by adding to the
 * instances created here, so callers append items to them rather than replacing them. Scalar
 * values equal to their declared defaults are not written, so a zero status and empty error text
 * produce no bytes.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace com.alrovia.framework.protocol
{
	[global::ProtoBuf.ProtoContract(Name="ProtoDSRResp")]
  public class ProtoDSRResp : global::ProtoBuf.IExtensible
  {
    private int _status;
    private string _errorMessage = "";
    private long _transactionId;
  	/// <summary>
  	/// Readonly and created up front, so promptItem never returns null. An empty list writes
  	/// nothing under tag 4 and reads back empty.
  	/// </summary>
  	private readonly global::System.Collections.Generic.List<ProtoPromptItem> _promptItem = new global::System.Collections.Generic.List<ProtoPromptItem>();
  	private readonly global::System.Collections.Generic.List<ProtoDSRResult> _results = new global::System.Collections.Generic.List<ProtoDSRResult>();

  	[global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int status
    {
      get { return _status; }
      set { _status = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"errorMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string errorMessage
    {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }
  	/// <summary>
  	/// Tag 3 is a plain varint, so a negative transactionId takes ten bytes on the wire while small
  	/// positive ids take one or two.
  	/// </summary>
  	[global::System.ComponentModel.DefaultValueAttribute(default(long))]
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"transactionId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long transactionId
    {
      get { return _transactionId; }
      set { _transactionId = value; }
    }

    [global::ProtoBuf.ProtoMember(4, Name=@"promptItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoPromptItem> promptItem
    {
      get { return _promptItem; }
    }
  
  	[global::ProtoBuf.ProtoMember(5, Name=@"results", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoDSRResult> results
    {
      get { return _results; }
    }
  
    /// <summary>
    /// Created lazily by Extensible.GetExtensionObject when createIfMissing is true, and holds
    /// fields whose tags this class does not declare.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
