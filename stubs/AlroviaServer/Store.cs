// Stands in for the back end's databases: the accounts, and what each user syncs up (preferences, home and work,
// favourites, recents, commute alerts), the shares and shared ETAs, feedback and reports received, the billboard ads each navigation
// session had; in memory, and kept in a file under the data folder when the program gives one, so that a round trip
// (and a restart) shows them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    [ProtoContract]
    public class Store
    {
        [ProtoMember(1)] public List<Account> Accounts { get; set; } = new List<Account>();
        [ProtoMember(2)] public List<UserData> Users { get; set; } = new List<UserData>();
        [ProtoMember(3)] public List<Share> Shares { get; set; } = new List<Share>();
        [ProtoMember(4)] public List<ProtoFeedbackSaveReq> Feedback { get; set; } = new List<ProtoFeedbackSaveReq>();
        [ProtoMember(5)] public List<Report> Reports { get; set; } = new List<Report>();
        [ProtoMember(6, IsRequired = true)] public long LastId { get; set; } = 100000;
        /// <summary>The usage-log (MIS) reports received, each as the app sent it.</summary>
        [ProtoMember(7)] public List<ProtoMISReportingReq> MisReports { get; set; } = new List<ProtoMISReportingReq>();
        /// <summary>The verification codes sent by SMS: key the phone number, value the code.</summary>
        [ProtoMember(8)] public List<ProtoProperty> Codes { get; set; } = new List<ProtoProperty>();
        /// <summary>The billboard ads each navigation session has had: key the user and the session, value how many.</summary>
        [ProtoMember(9)] public List<ProtoProperty> AdSessions { get; set; } = new List<ProtoProperty>();
        /// <summary>The shared ETAs: the place of each short link, with the latest ETA its session sent.</summary>
        [ProtoMember(10)] public List<SharedEta> Etas { get; set; } = new List<SharedEta>();

        private string _file;

        /// <summary>
        /// The store kept in the file (created on the first change); in memory only when file is null.
        /// </summary>
        public static Store Open(string file)
        {
            Store store = null;
            if (file != null && File.Exists(file))
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    store = Serializer.Deserialize<Store>(stream);
                }
            }
            store = store ?? new Store();
            store._file = file;
            return store;
        }

        /// <summary>
        /// Runs a change under the store's lock, then writes the store to its file.
        /// </summary>
        public T Change<T>(Func<T> change)
        {
            lock (this)
            {
                T result = change();
                if (_file != null)
                {
                    using (FileStream stream = File.Create(_file))
                    {
                        Serializer.Serialize(stream, this);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Reads under the store's lock, changing nothing.
        /// </summary>
        public T Read<T>(Func<T> read)
        {
            lock (this)
            {
                return read();
            }
        }

        public long NewId()
        {
            return ++LastId;
        }

        public UserData User(string key)
        {
            UserData user = Users.FirstOrDefault(u => u.Key == key);
            if (user == null)
            {
                user = new UserData { Key = key };
                Users.Add(user);
            }
            return user;
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }

    [ProtoContract]
    public class Account
    {
        [ProtoMember(1)] public string UserId { get; set; }
        [ProtoMember(2)] public string Email { get; set; }
        [ProtoMember(3)] public string Password { get; set; }
        [ProtoMember(4)] public string Ptn { get; set; }
        [ProtoMember(5)] public string DeviceId { get; set; }
        [ProtoMember(6)] public string FirstName { get; set; }
        [ProtoMember(7)] public string LastName { get; set; }
        [ProtoMember(8)] public string SsoToken { get; set; }
        [ProtoMember(9)] public long Created { get; set; }
    }

    [ProtoContract]
    public class UserData
    {
        [ProtoMember(1)] public string Key { get; set; }
        [ProtoMember(2)] public List<ProtoProperty> Properties { get; set; } = new List<ProtoProperty>();
        [ProtoMember(3)] public ProtoStop Home { get; set; }
        [ProtoMember(4)] public ProtoStop Office { get; set; }
        [ProtoMember(5)] public List<ProtoStopPoiWrapper> Favorites { get; set; } = new List<ProtoStopPoiWrapper>();
        [ProtoMember(6)] public List<ProtoStopPoiWrapper> Recents { get; set; } = new List<ProtoStopPoiWrapper>();
        [ProtoMember(7)] public List<ProtoFavoriteCategory> Categories { get; set; } = new List<ProtoFavoriteCategory>();
        [ProtoMember(8)] public List<ProtoCommuteAlertInfo> Alerts { get; set; } = new List<ProtoCommuteAlertInfo>();
    }

    [ProtoContract]
    public class Share
    {
        [ProtoMember(1)] public string From { get; set; }
        [ProtoMember(2)] public string To { get; set; }
        [ProtoMember(3)] public ProtoStopPoiWrapper Item { get; set; }
        [ProtoMember(4)] public bool Delivered { get; set; }
        [ProtoMember(5)] public long Time { get; set; }
    }

    [ProtoContract]
    public class SharedEta
    {
        [ProtoMember(1)] public string Session { get; set; }
        [ProtoMember(2)] public string Place { get; set; }
        [ProtoMember(3)] public string Address { get; set; }
        [ProtoMember(4)] public string Location { get; set; }
        [ProtoMember(5)] public string From { get; set; }
        [ProtoMember(6)] public string Status { get; set; }
        [ProtoMember(7)] public long Eta { get; set; }
        [ProtoMember(8)] public string Position { get; set; }
        [ProtoMember(9)] public long Time { get; set; }
    }

    [ProtoContract]
    public class Report
    {
        [ProtoMember(1)] public ProtoTrafficIncidentReportReq Incident { get; set; }
        [ProtoMember(2)] public long Time { get; set; }
        [ProtoMember(3)] public string From { get; set; }
    }
}
