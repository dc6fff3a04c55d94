// A stand-in for the game's server: serves the orders MoneyHttp sends (login, WeChat binding,
// level-up and video reports, cash-out, user data upload and download) on 127.0.0.1 through
// HttpListener. Bodies and replies are AES as MoneyCrypto does them (key MoneyCrypto.KEY_UC),
// or plain JSON when started plain (the debug build's test server). Users are kept in memory.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed class GameServerHost : IDisposable
    {
        // The key the game encrypts its orders with (MoneyCrypto.KEY_UC): AES, ECB, PKCS7, Base64.
        const string Key = "YOUR_16_BYTE_KEY";

        // Reply codes. 0 with message "OK" is the only success the game accepts.
        public const int CodeOK = 0;
        public const int CodeNoToken = 1001;       // no X-User-Token header
        public const int CodeBadToken = 1002;      // a token no user holds
        public const int CodeUnknownUser = 1003;   // customer_user_id of no user
        public const int CodeBadBody = 1004;       // body missing, not decryptable or not JSON
        public const int CodeBadParam = 1005;      // login_type/bind_type unknown, ids or names missing
        public const int CodeBadWxCode = 1006;     // WeChat code missing or "0"
        public const int CodeUserMismatch = 1007;  // customer_user_id of another user than the token's
        public const int CodeCashAmount = 2001;    // cash_num not above 0
        public const int CodeCashBalance = 2002;   // cash_num above the balance last uploaded (less cash-outs since)
        public const int CodeCashTaskDone = 2003;  // task_name already cashed by this user
        public const int CodeNoOrder = 404;        // no such order
        public const int CodeBadMethod = 405;      // order known, method not

        public string Url;

        readonly HttpListener _listener;
        readonly bool _plain;
        readonly object _lock = new object();
        readonly Dictionary<string, User> _byCustomer = new Dictionary<string, User>();
        readonly Dictionary<string, User> _byToken = new Dictionary<string, User>();
        readonly Dictionary<string, User> _byWxUid = new Dictionary<string, User>();
        static readonly byte[] _blankPng = MakeBlankPng(100);
        bool _disposed;

        class User
        {
            public string CustomerUserId;
            public string Token;
            public int Level = 1;
            public int VideoCount;
            public long Balance;            // hundredths, as the game uploads money
            public JToken UserData;         // the last uploaded body
            public string WxUid;
            public string WxName;
            public readonly HashSet<string> CashedTasks = new HashSet<string>();
        }

        public class Reply
        {
            public int code;
            public string message;
            public object data;
            [JsonIgnore] public int status = 200;
        }

        GameServerHost(HttpListener listener, int port, bool plain)
        {
            _listener = listener;
            _plain = plain;
            Url = "http://127.0.0.1:" + port;
            Task.Run(Loop);
        }

        /// <summary>Starts serving on 127.0.0.1:port; port 0 picks a free one.</summary>
        public static GameServerHost Start(int port, bool plain)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    listener.Close();
                    continue;
                }
                return new GameServerHost(listener, p, plain);
            }
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            _listener.Stop();
            _listener.Close();
        }

        async Task Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                HttpListenerRequest req = ctx.Request;
                string path = req.Url.AbsolutePath;
                if (req.HttpMethod == "POST" && !req.HasEntityBody && req.Headers["Content-Length"] == null)
                {
                    return; // a POST with no length: HttpListener has answered 411 itself
                }
                if (req.HttpMethod == "GET" && path.StartsWith("/head/") && path.EndsWith(".png"))
                {
                    string uid = path.Substring(6, path.Length - 10);
                    bool known;
                    lock (_lock)
                    {
                        known = _byWxUid.ContainsKey(uid);
                    }
                    Console.WriteLine("GET " + path + " -> " + (known ? 200 : 404));
                    Send(ctx, known ? 200 : 404, "image/png", known ? _blankPng : new byte[0]);
                    return;
                }

                string body;
                using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Reply reply = Handle(req.HttpMethod, path, req.Headers["X-User-Token"], body);
                Console.WriteLine(req.HttpMethod + " " + path + " -> " + reply.code + " " + reply.message);
                string text = JsonConvert.SerializeObject(reply);
                if (!_plain)
                {
                    text = Encrypt(text);
                }
                Send(ctx, reply.status, _plain ? "application/json; charset=utf-8" : "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                try { ctx.Response.Abort(); } catch (Exception) { }
            }
        }

        static void Send(HttpListenerContext ctx, int status, string contentType, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        Reply Handle(string method, string path, string token, string body)
        {
            switch (path)
            {
                case "/user/login":
                case "/user/bind":
                case "/action/level_up":
                case "/action/watch_video":
                case "/wallet/cash":
                case "/user_status":
                    break;
                default:
                    return Fail(CodeNoOrder, "no such order", 404);
            }
            if (method != "POST" && !(method == "GET" && path == "/user_status"))
            {
                return Fail(CodeBadMethod, "method not allowed", 405);
            }

            JObject json = null;
            if (body != "")
            {
                try
                {
                    json = JObject.Parse(_plain ? body : Decrypt(body));
                }
                catch (Exception)
                {
                    return Fail(CodeBadBody, "bad request body");
                }
            }

            lock (_lock)
            {
                try
                {
                    if (path == "/user/login")
                    {
                        return Login(json);
                    }
                    if (string.IsNullOrEmpty(token))
                    {
                        return Fail(CodeNoToken, "missing X-User-Token");
                    }
                    User user;
                    if (!_byToken.TryGetValue(token, out user))
                    {
                        return Fail(CodeBadToken, "invalid token");
                    }
                    switch (path)
                    {
                        case "/user/bind":
                            return Bind(user, json);
                        case "/action/level_up":
                            user.Level++;
                            return Ok(new JObject { ["level"] = user.Level });
                        case "/action/watch_video":
                            user.VideoCount++;
                            return Ok(new JObject { ["video_count"] = user.VideoCount });
                        case "/wallet/cash":
                            return Cash(user, json);
                        default:
                            return method == "GET" ? Ok((object)user.UserData ?? "") : SaveUserData(user, json);
                    }
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                {
                    return Fail(CodeBadBody, "bad request body");
                }
            }
        }

        Reply Login(JObject json)
        {
            if (json == null)
            {
                return Fail(CodeBadBody, "missing body");
            }
            int type = (int?)json["login_type"] ?? -1;
            JObject info = json["login_info"] as JObject;
            string customerId = (string)info?["customer_user_id"];
            string code = (string)info?["wechat_code"];
            if (type != 0 && type != 1)
            {
                return Fail(CodeBadParam, "unknown login_type");
            }
            if (string.IsNullOrEmpty(customerId))
            {
                return Fail(CodeBadParam, "customer_user_id missing");
            }
            if (type == 1 && !ValidWxCode(code))
            {
                return Fail(CodeBadWxCode, "bad wechat_code");
            }

            User user;
            if (!_byCustomer.TryGetValue(customerId, out user))
            {
                user = new User { CustomerUserId = customerId, Token = Guid.NewGuid().ToString("N") };
                _byCustomer[customerId] = user;
                _byToken[user.Token] = user;
            }
            if (type == 1 && user.WxUid == null)
            {
                BindWx(user, code);
            }
            return Ok(LoginData(user));
        }

        Reply Bind(User user, JObject json)
        {
            if (json == null)
            {
                return Fail(CodeBadBody, "missing body");
            }
            int type = (int?)json["bind_type"] ?? -1;
            JObject info = json["bind_info"] as JObject;
            string customerId = (string)info?["customer_user_id"];
            string code = (string)info?["wechat_code"];
            if (type != 1)
            {
                return Fail(CodeBadParam, "unknown bind_type");
            }
            if (!ValidWxCode(code))
            {
                return Fail(CodeBadWxCode, "bad wechat_code");
            }
            if (!string.IsNullOrEmpty(customerId) && customerId != user.CustomerUserId)
            {
                return _byCustomer.ContainsKey(customerId)
                    ? Fail(CodeUserMismatch, "customer_user_id is not the token's user")
                    : Fail(CodeUnknownUser, "unknown user");
            }
            // A user already bound keeps the WeChat account it has.
            if (user.WxUid == null)
            {
                BindWx(user, code);
            }
            return Ok(LoginData(user));
        }

        Reply Cash(User user, JObject json)
        {
            if (json == null)
            {
                return Fail(CodeBadBody, "missing body");
            }
            decimal amount = (decimal?)json["cash_num"] ?? 0m;
            string task = (string)json["task_name"];
            if (amount <= 0)
            {
                return Fail(CodeCashAmount, "bad cash_num");
            }
            if (string.IsNullOrEmpty(task))
            {
                return Fail(CodeBadParam, "task_name missing");
            }
            if (user.CashedTasks.Contains(task))
            {
                return Fail(CodeCashTaskDone, "task already cashed");
            }
            long hundredths = (long)Math.Round(amount * 100);
            if (hundredths > user.Balance)
            {
                return Fail(CodeCashBalance, "balance not enough");
            }
            user.Balance -= hundredths;
            user.CashedTasks.Add(task);
            return Ok(new JObject { ["cash_num"] = amount, ["task_name"] = task, ["balance"] = user.Balance / 100m });
        }

        Reply SaveUserData(User user, JObject json)
        {
            if (json == null)
            {
                return Fail(CodeBadBody, "missing body");
            }
            long? money = (long?)json["money"];
            if (money == null || json["data"] == null)
            {
                return Fail(CodeBadParam, "money or data missing");
            }
            user.UserData = json;
            user.Balance = money.Value;
            return Ok("");
        }

        static bool ValidWxCode(string code)
        {
            return !string.IsNullOrEmpty(code) && code != "0";
        }

        void BindWx(User user, string code)
        {
            // The WeChat account a code stands for: derived from the code itself.
            string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(code))).ToLowerInvariant();
            user.WxUid = "wx" + hash.Substring(0, 16);
            user.WxName = "微信用户" + hash.Substring(16, 4);
            _byWxUid[user.WxUid] = user;
        }

        JObject LoginData(User user)
        {
            JToken info = JValue.CreateNull();
            if (user.WxUid != null)
            {
                info = new JObject
                {
                    ["uid"] = user.WxUid,
                    ["name"] = user.WxName,
                    ["head_image"] = Url + "/head/" + user.WxUid + ".png",
                };
            }
            return new JObject { ["token"] = user.Token, ["user_info"] = info };
        }

        static Reply Ok(object data)
        {
            return new Reply { code = CodeOK, message = "OK", data = data };
        }

        static Reply Fail(int code, string message, int status = 200)
        {
            return new Reply { code = code, message = message, data = "", status = status };
        }

        static Aes NewAes()
        {
            Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(Key);
            return aes;
        }

        static string Encrypt(string text)
        {
            using (Aes aes = NewAes())
            {
                return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7));
            }
        }

        static string Decrypt(string base64)
        {
            using (Aes aes = NewAes())
            {
                return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(base64.Trim()), PaddingMode.PKCS7));
            }
        }

        /// <summary>A white size x size RGB PNG: the head image of every WeChat user.</summary>
        static byte[] MakeBlankPng(int size)
        {
            int stride = 1 + size * 3;
            byte[] raw = new byte[stride * size];
            Array.Fill(raw, (byte)0xFF);
            for (int y = 0; y < size; y++)
            {
                raw[y * stride] = 0; // filter: none
            }
            MemoryStream idat = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            byte[] ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(0), size);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), size);
            ihdr[8] = 8; // bit depth
            ihdr[9] = 2; // RGB

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            PngChunk(png, "IHDR", ihdr);
            PngChunk(png, "IDAT", idat.ToArray());
            PngChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PngChunk(Stream s, string type, byte[] data)
        {
            byte[] t = Encoding.ASCII.GetBytes(type);
            byte[] word = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            s.Write(word, 0, 4);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { t, data })
            {
                foreach (byte b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++)
                    {
                        crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                    }
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            s.Write(word, 0, 4);
        }
    }
}
