// Stands in for the back end's user service, as the app's UserHelper calls it: Login (by e-mail, PTN or device
// id) and CreateAccount (the user profile carrying the credential; answer: the account's purchases, then the
// profile block with the user id and a new SSO token), GetPtn and SearchCarrier (the carrier's JSON),
// SendPTNVerificationCode (the PIN "sent by SMS" is printed), SyncDSMContext, Startup, and the purchase
// exchanges: PurchaseOptions, Purchase, InformPurchase, Cancellation, SyncPurchased, AccountSubscriptionInfo.
// A purchase is never granted: every feature keeps the state the data set gives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    /// <summary>
    /// Registers one handler per action id with the BackEnd; each handler reads its decoded request
    /// and returns a proto answer, a Reply of several frames, or raw JSON bytes. Handlers that
    /// change accounts, PINs or phone bindings run inside Store.Change, and lookups elsewhere go
    /// through Store.Read. A successful Login, CreateAccount or SyncPurchased ends in SignedIn,
    /// which issues a fresh SSO token and puts the profile block after the answer. Refusals set
    /// accountStatus or a numeric status with a message instead of throwing.
    /// </summary>
    internal static class AccountActions
    {
        private const int NOT_FOUND = 12, INVALID_PTN = 18, NOT_PERMITTED = 17, PIN_MISMATCH = 3000, BAD_REQUEST = 1;

        public static void Register(BackEnd server)
        {
            server.Add<ProtoUserProfile>("Login", Login);
            server.Add<ProtoUserProfile>("CreateAccount", CreateAccount);
            server.Add<ProtoUserProfile>("GetPtn", GetPtn);
            server.Add<ProtoUserProfile>("SearchCarrier", SearchCarrier);
            server.Add<ProtoSendPTNVerificationCodeReq>("SendPTNVerificationCode", SendVerificationCode);
            server.Add<ProtoSyncDSMContextReq>("SyncDSMContext", SyncDsmContext);
            server.Add<ProtoStartupReq>("Startup", Startup);
            server.Add<ProtoSyncPurchasedReq>("PurchaseOptions", PurchaseOptions);
            server.Add<ProtoPurchaseReq>("Purchase", Purchase);
            server.Add<ProtoDsmReq>("InformPurchase", InformPurchase);
            server.Add<ProtoCancellationReq>("Cancellation", Cancellation);
            server.Add<ProtoSyncPurchasedReq>("SyncPurchased", SyncPurchased);
            server.Add<ProtoAccountSubscriptionInfoReq>("AccountSubscriptionInfo", SubscriptionInfo);
        }

        /// <summary>
        /// EMAIL: the account of that e-mail, with its password. PTN: the account of that number (created the first
        /// time); when a PIN was sent to it, the password must be that PIN. DEVICE_ID: the device's account
        /// (created the first time).
        /// </summary>
        private static object Login(Call call, ProtoUserProfile req)
        {
            return call.Store.Change<object>(() =>
            {
                Store store = call.Store;
                ProtoSyncPurchasedResp resp = new ProtoSyncPurchasedResp();
                string id = req.credentialID ?? string.Empty;
                Account account;
                switch (req.credentialType)
                {
                    case "EMAIL":
                        account = store.Accounts.FirstOrDefault(a => SameEmail(a.Email, id));
                        if (account == null)
                        {
                            return Refuse(resp, "EmailNotFound", "There is no account for " + id);
                        }
                        if (account.Password != req.credentialPassword)
                        {
                            return Refuse(resp, "EmailPasswordError", "The password is not this account's");
                        }
                        resp.accountStatus = "Normal";
                        break;
                    case "PTN":
                        string ptn = Call.Phone(id);
                        if (ptn.Length != 10)
                        {
                            return Refuse(resp, "InvalidPtn", "Not a phone number: " + id);
                        }
                        ProtoProperty code = store.Codes.FirstOrDefault(c => c.key == ptn);
                        if (code != null && code.value != req.credentialPassword)
                        {
                            resp.status = PIN_MISMATCH;
                            resp.errorMessage = "The PIN is not the one sent to " + ptn;
                            return resp;
                        }
                        store.Codes.Remove(code);
                        account = store.Accounts.FirstOrDefault(a => a.Ptn == ptn);
                        resp.accountStatus = account == null ? "New" : "Normal";
                        account = account ?? NewAccount(store, new Account { Ptn = ptn });
                        break;
                    case "DEVICE_ID":
                        if (id.Length == 0)
                        {
                            return Refuse(resp, "NotFound", "No device id");
                        }
                        account = store.Accounts.FirstOrDefault(a => a.DeviceId == id && a.Email == null);
                        resp.accountStatus = account == null ? "New" : "Normal";
                        account = account ?? NewAccount(store, new Account { DeviceId = id });
                        break;
                    default:
                        resp.status = BAD_REQUEST;
                        resp.errorMessage = "Unknown credential type: " + req.credentialType;
                        return resp;
                }
                return SignedIn(call, account, resp);
            });
        }

        /// <summary>
        /// A new e-mail account (a device's account signed in so far becomes it, keeping what it synced).
        /// </summary>
        private static object CreateAccount(Call call, ProtoUserProfile req)
        {
            return call.Store.Change<object>(() =>
            {
                Store store = call.Store;
                ProtoSyncPurchasedResp resp = new ProtoSyncPurchasedResp();
                string email = (req.credentialID ?? string.Empty).Trim();
                int at = email.IndexOf('@');
                if (req.credentialType != "EMAIL" || at < 1 || email.IndexOf('.', at) < 0)
                {
                    return Refuse(resp, "EmailAccountCreateFail", "Not an e-mail address: " + email);
                }
                if ((req.credentialPassword ?? string.Empty).Length < 4)
                {
                    return Refuse(resp, "EmailAccountCreateFail", "The password needs 4 characters or more");
                }
                if (store.Accounts.Any(a => SameEmail(a.Email, email)))
                {
                    return Refuse(resp, "EmailAccountExist", "There is already an account for " + email);
                }
                Account account = store.Accounts.FirstOrDefault(a => a.UserId == req.userId && a.Email == null && !string.IsNullOrEmpty(req.userId))
                    ?? NewAccount(store, new Account { DeviceId = req.deviceID });
                account.Email = email;
                account.Password = req.credentialPassword;
                if (string.IsNullOrEmpty(account.Ptn) && Call.Phone(req.min).Length == 10)
                {
                    account.Ptn = Call.Phone(req.min);
                }
                resp.accountStatus = "New";
                return SignedIn(call, account, resp);
            });
        }

        private static Account NewAccount(Store store, Account account)
        {
            account.UserId = "u" + store.NewId();
            account.Created = Store.Now();
            store.Accounts.Add(account);
            return account;
        }

        private static ProtoSyncPurchasedResp Refuse(ProtoSyncPurchasedResp resp, string accountStatus, string message)
        {
            resp.accountStatus = accountStatus;
            resp.errorMessage = message;
            return resp;
        }

        /// <summary>
        /// The account's purchases, then the profile block: its user id and a new SSO token.
        /// </summary>
        private static Reply SignedIn(Call call, Account account, ProtoSyncPurchasedResp resp)
        {
            account.SsoToken = Guid.NewGuid().ToString("N");
            Purchased(call, resp);
            return new Reply
            {
                { call.Action, resp },
                { "profile", new ProtoUserProfile { userId = account.UserId, ssoToken = account.SsoToken } }
            };
        }

        /// <summary>
        /// What every account has: the data set's features, none bought.
        /// </summary>
        private static void Purchased(Call call, ProtoSyncPurchasedResp resp)
        {
            foreach (KeyValuePair<string, string> feature in call.Data.Resources.Features)
            {
                resp.featureList.Add(new ProtoProperty { key = feature.Key, value = feature.Value });
            }
            resp.needPurchase = call.Data.Resources.Features.Values.Contains("NeedPurchase");
            resp.accountType = "FREE";
            resp.defaultLanguage = string.IsNullOrEmpty(call.Profile.locale) ? "en_US" : call.Profile.locale;
            resp.supportedRegions.Add(new ProtoProperty { key = "US", value = "United States" });
        }

        private static bool SameEmail(string a, string b)
        {
            return a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The phone's number as the carrier knows it: the profile's, else the one of the account on this device.
        /// </summary>
        private static object GetPtn(Call call, ProtoUserProfile req)
        {
            string ptn = Call.Phone(req.min);
            if (ptn.Length != 10)
            {
                Account account = call.Store.Read(() => call.Store.Accounts.FirstOrDefault(a => a.DeviceId == req.deviceID && !string.IsNullOrEmpty(a.Ptn)));
                ptn = account != null && !string.IsNullOrEmpty(req.deviceID) ? account.Ptn : null;
            }
            return Dim(call.Action, ptn != null
                ? new Dictionary<string, object> { { "ptn", ptn }, { "status", 0 } }
                : new Dictionary<string, object> { { "status", 1 }, { "errorMsg", "The carrier does not know this phone's number" } });
        }

        /// <summary>
        /// The carrier of the number typed (the profile's min), by its area code.
        /// </summary>
        private static object SearchCarrier(Call call, ProtoUserProfile req)
        {
            string ptn = Call.Phone(req.min);
            if (ptn.Length != 10)
            {
                return Dim(call.Action, new Dictionary<string, object> { { "status", 1 }, { "errorMsg", "Not a phone number: " + req.min } });
            }
            string carrier;
            if (!call.Data.Resources.Carriers.TryGetValue(ptn.Substring(0, 3), out carrier))
            {
                carrier = "Other";
            }
            return Dim(call.Action, new Dictionary<string, object> { { "carrier", carrier }, { "status", 0 } });
        }

        /// <summary>
        /// The carrier's answer: {"multiData": [{"data": "(the item's JSON)", "actionType": action}]}, as bytes.
        /// </summary>
        private static byte[] Dim(string action, Dictionary<string, object> data)
        {
            object answer = new Dictionary<string, object>
            {
                { "multiData", new[] { new Dictionary<string, object> { { "data", JsonSerializer.Serialize(data) }, { "actionType", action } } } }
            };
            return JsonSerializer.SerializeToUtf8Bytes(answer);
        }

        private static object SendVerificationCode(Call call, ProtoSendPTNVerificationCodeReq req)
        {
            ProtoSendPTNVerificationCodeResp resp = new ProtoSendPTNVerificationCodeResp();
            string ptn = Call.Phone(call.Profile.min);
            if (ptn.Length != 10)
            {
                resp.status = INVALID_PTN;
                resp.errorMessage = "Not a phone number: " + call.Profile.min;
                return resp;
            }
            string code = Random.Shared.Next(100000, 1000000).ToString();
            call.Store.Change(() =>
            {
                call.Store.Codes.RemoveAll(c => c.key == ptn);
                call.Store.Codes.Add(new ProtoProperty { key = ptn, value = code });
                return code;
            });
            Console.WriteLine("SMS to " + ptn + ": your Scout PIN is " + code);
            return resp;
        }

        /// <summary>
        /// Binds a phone number to the account.
        /// </summary>
        private static object SyncDsmContext(Call call, ProtoSyncDSMContextReq req)
        {
            ProtoSyncDSMContextResp resp = new ProtoSyncDSMContextResp();
            string ptn = Call.Phone(req.ptn);
            return call.Store.Change<object>(() =>
            {
                Account account = call.Store.Accounts.FirstOrDefault(a => a.UserId == req.userId);
                if (account == null)
                {
                    resp.status = NOT_FOUND;
                    resp.errorMessage = "There is no account " + req.userId;
                }
                else if (ptn.Length != 10)
                {
                    resp.status = INVALID_PTN;
                    resp.errorMessage = "Not a phone number: " + req.ptn;
                }
                else
                {
                    account.Ptn = ptn;
                }
                return resp;
            });
        }

        /// <summary>
        /// The upgrade the client's version calls for (FORCE below the minimum, OPTIONAL below the latest), whether
        /// its resource versions are behind, and the addresses shared with it still waiting.
        /// </summary>
        private static object Startup(Call call, ProtoStartupReq req)
        {
            ProtoStartupResp resp = new ProtoStartupResp();
            Upgrade upgrade = call.Data.Resources.Upgrade;
            string version = call.Profile.version;
            if (!string.IsNullOrEmpty(version))
            {
                if (CompareVersions(version, upgrade.Minimum) < 0)
                {
                    resp.upgradeType = "FORCE";
                }
                else if (CompareVersions(version, upgrade.Latest) < 0)
                {
                    resp.upgradeType = "OPTIONAL";
                }
                if (resp.upgradeType.Length > 0)
                {
                    resp.upgradeVersion = upgrade.Latest;
                    resp.upgradeBuildNumber = upgrade.Build;
                    resp.upgradeSummary = "Scout " + upgrade.Latest + " is out";
                }
            }
            string current = call.Data.Resources.Version + "@" + new Uri(call.Server.BaseUrl).Port;
            ProtoSyncResourceReq versions = req.syncResourceReq ?? new ProtoSyncResourceReq();
            resp.needSyncResource = versions.serviceMappingVersion != current || versions.sdpVersion != current
                || versions.paramsVersion != call.Data.Resources.Format.Version || versions.poiCategoryTreeVersion != call.Data.Categories.Version;
            List<string> phones = call.PhoneNumbers();
            resp.sharedAddressNumber = call.Store.Read(() => call.Store.Shares.Count(s => !s.Delivered && phones.Contains(s.To)));
            resp.dataProvider = call.Data.Resources.Provider["dataProvider"];
            resp.copyright = call.Data.Resources.Provider["copyright"];
            return resp;
        }

        private static int CompareVersions(string a, string b)
        {
            string[] x = a.Split('.'), y = b.Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int p, q;
                int.TryParse(i < x.Length ? x[i] : "0", out p);
                int.TryParse(i < y.Length ? y[i] : "0", out q);
                if (p != q)
                {
                    return p.CompareTo(q);
                }
            }
            return 0;
        }

        private static object PurchaseOptions(Call call, ProtoSyncPurchasedReq req)
        {
            ProtoAccountSubscriptionInfoResp resp = new ProtoAccountSubscriptionInfoResp();
            foreach (Offer offer in call.Data.Resources.Offers)
            {
                resp.subscriptionInfos.Add(new ProtoAccountSubscriptionInfo
                {
                    offerCode = offer.Code,
                    purchasedOfferName = offer.Name,
                    offerPrice = offer.Price,
                    offerCurrency = offer.Currency,
                    needCancelSubscription = offer.Cancellable,
                    billingSourceType = offer.BillingSourceType,
                    userid = call.Profile.userId,
                    ptn = call.Profile.min
                });
            }
            return resp;
        }

        /// <summary>
        /// Billing is not available here: an offer of the data set is refused, any other is unknown.
        /// </summary>
        private static object Purchase(Call call, ProtoPurchaseReq req)
        {
            ProtoPurchaseResp resp = new ProtoPurchaseResp();
            RefuseOffer(call, req.offerCode, out int status, out string message);
            resp.status = status;
            resp.errorMessage = message;
            return resp;
        }

        /// <summary>
        /// A Store receipt can't be verified here: refused.
        /// </summary>
        private static object InformPurchase(Call call, ProtoDsmReq req)
        {
            ProtoDsmResp resp = new ProtoDsmResp();
            ProtoProperty offer = req.dsmProperty.FirstOrDefault(p => p.key == "offerCode");
            ProtoProperty receipt = req.dsmProperty.FirstOrDefault(p => p.key == "receipt");
            if (receipt == null || string.IsNullOrEmpty(receipt.value))
            {
                resp.status = BAD_REQUEST;
                resp.errorMessage = "There is no receipt";
                return resp;
            }
            RefuseOffer(call, offer != null ? offer.value : null, out int status, out string message);
            resp.status = status;
            resp.errorMessage = status == NOT_PERMITTED ? "The receipt could not be verified" : message;
            return resp;
        }

        private static void RefuseOffer(Call call, string code, out int status, out string message)
        {
            if (!call.Data.Resources.Offers.Any(o => o.Code == code))
            {
                status = BAD_REQUEST;
                message = "Unknown offer: " + code;
                return;
            }
            status = NOT_PERMITTED;
            message = "Purchases can't be made on this server";
        }

        /// <summary>
        /// Nothing is ever bought, so there is nothing to cancel.
        /// </summary>
        private static object Cancellation(Call call, ProtoCancellationReq req)
        {
            ProtoPurchaseResp resp = new ProtoPurchaseResp();
            resp.status = BAD_REQUEST;
            resp.errorMessage = call.Data.Resources.Offers.Any(o => o.Code == req.offercode)
                ? "There is no subscription to " + req.offercode : "Unknown offer: " + req.offercode;
            return resp;
        }

        /// <summary>
        /// The signed-in account's purchases and a new SSO token; without a known account, sign in again.
        /// </summary>
        private static object SyncPurchased(Call call, ProtoSyncPurchasedReq req)
        {
            return call.Store.Change<object>(() =>
            {
                ProtoSyncPurchasedResp resp = new ProtoSyncPurchasedResp();
                Account account = call.Store.Accounts.FirstOrDefault(a => a.UserId == call.Profile.userId);
                if (account == null)
                {
                    resp.needReLogin = true;
                    return (object)resp;
                }
                resp.accountStatus = "Normal";
                return SignedIn(call, account, resp);
            });
        }

        private static object SubscriptionInfo(Call call, ProtoAccountSubscriptionInfoReq req)
        {
            ProtoAccountSubscriptionInfoResp resp = new ProtoAccountSubscriptionInfoResp();
            if (!call.Store.Read(() => call.Store.Accounts.Any(a => a.UserId == req.userId)))
            {
                resp.status = NOT_FOUND;
                resp.errorMessage = "There is no account " + req.userId;
            }
            return resp;
        }
    }
}
