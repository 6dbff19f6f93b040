/*
 * Protocol-buffer contract for account subscription details: an expiry time, the purchased offer
 * with its price, currency and code, a cancel flag, and account and billing identifiers.
 * protobuf-net maps each property to a fixed field number from one to nine. Each property wraps a
 * private field whose initializer equals its DefaultValue attribute, the value protobuf-net treats
 * as the default. The extension object lets fields this contract does not know survive when a
 * message is read and written again.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace com.alrovia.framework.protocol {
  [global::ProtoBuf.ProtoContractAttribute(Name = @"ProtoAccountSubscriptionInfo")]
  public class ProtoAccountSubscriptionInfo : global::ProtoBuf.IExtensible {
    public ProtoAccountSubscriptionInfo() {}


    private long _expiredTime = default(long);
    /// <summary>
    /// Values are matched on the wire by field number, not by name or order, so changing a number
    /// breaks compatibility with existing encoded messages.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name=@"expiredTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long expiredTime {
      get { return _expiredTime; }
      set { _expiredTime = value; }
    }

    /// <summary>
    /// Its backing field is declared near the end with an empty-string initializer, which must stay
    /// equal to this attribute's default.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name=@"purchasedOfferName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string purchasedOfferName {
      get { return _purchasedOfferName; }
      set { _purchasedOfferName = value; }
    }

    private double _offerPrice = default(double);
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name=@"offerPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double offerPrice {
      get { return _offerPrice; }
      set { _offerPrice = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"offerCurrency", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string offerCurrency {
      get { return _offerCurrency; }
      set { _offerCurrency = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name=@"offerCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string offerCode {
      get { return _offerCode; }
      set { _offerCode = value; }
    }

    private bool _needCancelSubscription = default(bool);
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name=@"needCancelSubscription", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool needCancelSubscription {
      get { return _needCancelSubscription; }
      set { _needCancelSubscription = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name=@"ptn", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ptn {
      get { return _ptn; }
      set { _ptn = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"userid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string userid {
      get { return _userid; }
      set { _userid = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name=@"billingSourceType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string billingSourceType {
      get { return _billingSourceType; }
      set { _billingSourceType = value; }
    }

    /// <summary>
    /// Declared after the properties that use them; field initializers run for every instance
    /// regardless of position, so these strings start empty, not null.
    /// </summary>
    private string _purchasedOfferName = "";
    private string _offerCurrency = "";
    private string _offerCode = "";
    private string _ptn = "";
    private string _userid = "";
    private string _billingSourceType = "";
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// protobuf-net calls this to fetch the store for unknown fields, creating it lazily when
    /// createIfMissing is true.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

}

#pragma warning restore 1591, 0612, 3021
#endregion
