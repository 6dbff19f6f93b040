/*
 * Request with a single optional appCode string at tag 1, which starts empty and is not written
 * while it equals the empty DefaultValue; fields with undeclared tags are kept by the extension
 * object.
 */
using ProtoBuf;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace com.alrovia.framework.protocol
{
    [ProtoContract(Name="ProtoSyncPurchasedReq")]
    public class ProtoSyncPurchasedReq : IExtensible
    {
        private string _appCode = "";
        private IExtension extensionObject;

        [DefaultValue(""), ProtoMember(1, IsRequired=false, Name="appCode", DataFormat=DataFormat.Default)]
        public string appCode
        {
            get
            {
                return this._appCode;
            }
            set
            {
                this._appCode = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
