// Stands in for the Alrovia back-end servers as a whole: one HTTP listener on the loopback address. A POST is a
// C-server request as the app's HttpCServerRequest sends it (the user profile frame, then the request frame),
// answered by its action id with the action id and the protobuf answer; a GET under /engine/ is the navigation
// engine's call (JSON); a GET under /v1/ is the share-ETA server's; a GET under /pages/ is a page the app opens in the browser.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using ProtoBuf;
using ProtoBuf.Meta;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    public class BackEnd
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Func<Call, object>> _actions = new Dictionary<string, Func<Call, object>>();

        public DataSet Data { get; private set; }
        public Store Store { get; private set; }
        public string BaseUrl { get; private set; }

        /// <summary>The action ids this server answers.</summary>
        public ICollection<string> Actions
        {
            get { return _actions.Keys; }
        }

        public BackEnd(DataSet data, Store store)
        {
            Data = data;
            Store = store;
            ResourceActions.Register(this);
            AccountActions.Register(this);
            StopActions.Register(this);
            PlaceActions.Register(this);
            TrafficActions.Register(this);
            MessageActions.Register(this);
        }

        public void Add<T>(string action, Func<Call, T, object> handler)
        {
            _actions[action] = call => handler(call, call.Read<T>());
        }

        public void Start(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            int status = 200;
            string type = "application/octet-stream";
            byte[] answer;
            try
            {
                if (request.HttpMethod == "POST")
                {
                    MemoryStream body = new MemoryStream();
                    request.InputStream.CopyTo(body);
                    answer = AnswerCServer(body.ToArray(), out status);
                }
                else if (path.StartsWith("engine/", StringComparison.Ordinal))
                {
                    type = "application/json";
                    answer = Encoding.UTF8.GetBytes(EngineEndpoints.Answer(this, path.Substring(7), request.QueryString));
                }
                else if (path.StartsWith("v1/", StringComparison.Ordinal))
                {
                    type = "text/plain";
                    string text = ShareEtaEndpoints.Answer(this, path.Substring(3), request.QueryString);
                    status = text == null ? 404 : 200;
                    answer = Encoding.UTF8.GetBytes(text ?? "no such service: " + path);
                }
                else if (path.StartsWith("pages/", StringComparison.Ordinal))
                {
                    type = "text/html; charset=utf-8";
                    string page = Pages.Answer(this, path.Substring(6));
                    status = page == null ? 404 : 200;
                    answer = Encoding.UTF8.GetBytes(page ?? "no such page");
                }
                else
                {
                    status = 404;
                    answer = Encoding.UTF8.GetBytes("no such service: " + path);
                }
            }
            catch (Exception e)
            {
                status = e is FormatException || e is ArgumentException || e is ProtoException ? 400 : 500;
                type = "text/plain";
                answer = Encoding.UTF8.GetBytes(e.Message);
            }
            Console.WriteLine(request.HttpMethod + " /" + path + request.Url.Query + " -> " + status);
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the caller went away
            }
        }

        /// <summary>
        /// [profile frame][request frame] in; [action id][proto answer] out, as HttpCServerRequest frames them.
        /// </summary>
        private byte[] AnswerCServer(byte[] body, out int status)
        {
            List<KeyValuePair<string, byte[]>> frames = Frames.Read(body);
            Call call = new Call { Server = this, Profile = new ProtoUserProfile() };
            foreach (KeyValuePair<string, byte[]> frame in frames)
            {
                if (frame.Key == "profile")
                {
                    call.Profile = Serializer.Deserialize<ProtoUserProfile>(new MemoryStream(frame.Value));
                }
                else if (call.Action == null)
                {
                    call.Action = frame.Key;
                    call.Content = frame.Value;
                }
            }

            Func<Call, object> handler;
            if (call.Action == null || !_actions.TryGetValue(call.Action, out handler))
            {
                status = 404;
                return Encoding.UTF8.GetBytes("no such action: " + (call.Action ?? "(none)"));
            }

            object response = handler(call);
            Reply reply = response as Reply ?? new Reply { { call.Action, response } };
            MemoryStream answer = new MemoryStream();
            foreach (KeyValuePair<string, object> frame in reply)
            {
                byte[] content = frame.Value as byte[];
                if (content == null)
                {
                    MemoryStream stream = new MemoryStream();
                    RuntimeTypeModel.Default.Serialize(stream, frame.Value);
                    content = WithStatus(frame.Value, stream.ToArray());
                }
                byte[] bytes = Frames.Write(frame.Key, content);
                answer.Write(bytes, 0, bytes.Length);
            }
            status = 200;
            return answer.ToArray();
        }

        /// <summary>
        /// The answer with its status written out: a proto2 server writes a response's status even when it is 0,
        /// where protobuf-net leaves a default value out, and the app takes an empty answer for a failure. A status 0
        /// not written is appended as its field key (varint) and the value 0.
        /// </summary>
        private static byte[] WithStatus(object message, byte[] content)
        {
            ValueMember member = RuntimeTypeModel.Default[message.GetType()].GetFields().FirstOrDefault(f => f.Member.Name == "status");
            PropertyInfo property = member == null ? null : member.Member as PropertyInfo;
            if (property == null || property.PropertyType != typeof(int) || member.IsRequired || (int)property.GetValue(message) != 0)
            {
                return content;
            }
            List<byte> bytes = new List<byte>(content);
            uint key = (uint)member.FieldNumber << 3;
            while (key >= 0x80)
            {
                bytes.Add((byte)(key | 0x80));
                key >>= 7;
            }
            bytes.Add((byte)key);
            bytes.Add(0);
            return bytes.ToArray();
        }
    }

    /// <summary>
    /// An answer of several frames, in order (a proto message, or bytes as they are), e.g. an answer followed by
    /// the profile block.
    /// </summary>
    public class Reply : List<KeyValuePair<string, object>>
    {
        public void Add(string action, object message)
        {
            Add(new KeyValuePair<string, object>(action, message));
        }
    }

    /// <summary>
    /// One C-server request: its action, its proto bytes and the user profile it came with.
    /// </summary>
    public class Call
    {
        public BackEnd Server { get; set; }
        public ProtoUserProfile Profile { get; set; }
        public string Action { get; set; }
        public byte[] Content { get; set; }

        public DataSet Data
        {
            get { return Server.Data; }
        }

        public Store Store
        {
            get { return Server.Store; }
        }

        public T Read<T>()
        {
            return Serializer.Deserialize<T>(new MemoryStream(Content ?? new byte[0]));
        }

        /// <summary>
        /// Whose request it is: the signed-in user id, else the phone number, else the device.
        /// </summary>
        public string UserKey
        {
            get
            {
                if (!string.IsNullOrEmpty(Profile.userId))
                {
                    return "user:" + Profile.userId;
                }
                if (!string.IsNullOrEmpty(Profile.min))
                {
                    return "ptn:" + Phone(Profile.min);
                }
                if (!string.IsNullOrEmpty(Profile.deviceID))
                {
                    return "device:" + Profile.deviceID;
                }
                return "anonymous";
            }
        }

        /// <summary>
        /// The phone numbers the user is known by: the profile's, and the signed-in account's.
        /// </summary>
        public List<string> PhoneNumbers()
        {
            List<string> numbers = new List<string>();
            if (!string.IsNullOrEmpty(Profile.min))
            {
                numbers.Add(Phone(Profile.min));
            }
            Account account = Store.Read(() => Store.Accounts.FirstOrDefault(a => a.UserId == Profile.userId));
            if (account != null && !string.IsNullOrEmpty(account.Ptn))
            {
                numbers.Add(account.Ptn);
            }
            return numbers;
        }

        /// <summary>
        /// A phone number as its ten digits (a leading country code 1 dropped).
        /// </summary>
        public static string Phone(string text)
        {
            string digits = new string((text ?? string.Empty).Where(char.IsDigit).ToArray());
            return digits.Length == 11 && digits[0] == '1' ? digits.Substring(1) : digits;
        }
    }
}
