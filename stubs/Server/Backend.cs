// Stand-in for the app's backend (a game's server, which cannot be had here). An HttpListener on
// http://+:PORT/ answers requests for any host by path, so the app keeps its own host names and http_proxy
// points them at this machine. State lives in memory: users by phone, verification codes (made at random and
// printed on the console, in place of the SMS), referral bindings. Files (bundles, screenshots, pictures) are
// generated PNG/JPEG images; their MD5s are computed from the bytes served. Replies use the app's envelope
// toc_default: Code 1 is success, anything else carries a Message.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LitJson;

public class Backend
{
    public class User
    {
        public int Id;
        public int Stuate;
        public string Phone;
        public string Birthday = "2020-01-01";
        public string CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        public string Name = string.Empty;
        public int Gender;
        public int HeadPortrait;
        public int LoginMethod;
        public int ModeSetting;
        public int LearningRate;
        public int ScreenTime;
        public int GuidePage = 1;
        public int BackgroundMusic = 1;
        public int Pattern;
        public bool NewUser;
        public bool Exchange;
    }

    class Request
    {
        public string Path;
        public Dictionary<string, string> Query;
        public string Body;
        public string this[string key] { get { string v; return Query.TryGetValue(key, out v) ? v : null; } }
        public int UserId { get { return int.Parse(this["userId"] ?? "0"); } }
    }

    /// <summary>The APK version that the update check answers; the app updates when this is newer than its own.</summary>
    public string ApkVersion = "1.1.0";
    public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
    public readonly Dictionary<string, string> Codes = new Dictionary<string, string>();
    public readonly HashSet<string> ReferralCodes = new HashSet<string> { "KIDS2026" };
    public readonly List<string> Visitors = new List<string>();

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, Func<Request, object>> routes = new Dictionary<string, Func<Request, object>>();
    readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    readonly System.Random random = new System.Random();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        var backend = new Backend();
        if (args.Length > 1) backend.ApkVersion = args[1];
        backend.Start(port);
        Console.WriteLine("backend stand-in on http://+:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public Backend()
    {
        routes["/api/Resource/CheckoutVersion"] = r => Ok(new Dictionary<string, object>
        {
            { "FilePath", "http://api.example/res/app-" + ApkVersion + ".apk" }, { "Md5", "" }, { "Version", ApkVersion },
            { "Introduction", "新版本 " + ApkVersion }, { "Size", 0 }, { "ForcedUpdating", false },
        });
        routes["/api/Resource/UrlPrefix"] = r => Ok("http://api.example/res");
        routes["/api/Resource/Resources"] = r => Ok(JsonMapper.ToObject<string[]>(r.Body)
            .Select(path => new Dictionary<string, object> { { "FilePath", path }, { "Md5Code", Md5(File(path)) }, { "System", r["system"] }, { "Version", r["version"] } }).ToArray());
        routes["/api/UserInfo/VerifyPhone"] = r => Users.ContainsKey(r["phone"] ?? "") ? Ok(Users[r["phone"]]) : Fail("该手机号尚未注册");
        routes["/api/UserInfo/SendVerifyCode"] = r =>
        {
            string code = random.Next(1000, 10000).ToString();
            Codes[r["phone"]] = code;
            Console.WriteLine("verification code for " + r["phone"] + ": " + code);
            return Ok(string.Empty);
        };
        routes["/api/UserInfo/VerifyCode"] = r => Ok(JsonMapper.ToJson(new Dictionary<string, object>
        {
            { "UserId", Users.ContainsKey(r["phone"] ?? "") ? Users[r["phone"]].Id : 0 }, { "Phone", r["phone"] }, { "VerifyCode", string.Empty },
            { "ExpiredTime", DateTime.Now.AddMinutes(5).ToString("yyyy-MM-dd HH:mm:ss") },
        }));
        routes["/api/UserInfo/Register"] = r =>
        {
            string code;
            if (!Codes.TryGetValue(r["phone"] ?? "", out code) || code != r["verificationcode"]) return Fail("验证码错误");
            Codes.Remove(r["phone"]);
            User user;
            if (Users.TryGetValue(r["phone"], out user)) user.NewUser = false;
            else Users[r["phone"]] = user = new User { Id = Users.Count + 1, Phone = r["phone"], NewUser = true };
            return Ok(user);
        };
        routes["/api/ReferralCode/BindingReferralCode"] = r => ReferralCodes.Contains(r["referralcode"] ?? "") ? Ok("1") : Fail("推荐码无效");
        routes["/api/BackgroundOperation/VisitorRecords"] = r =>
        {
            Visitors.Add(r["Service"]);
            return Ok(string.Empty);
        };
        routes["/api/Course/IntroductionToCurriculumSystem"] = r => Ok(new[] { "L0启蒙课程|3-4岁：数与量的启蒙", "L1基础课程|4-5岁：数的认识与比较", "L2进阶课程|5-6岁：加减与空间" }
            .Select((s, i) => new Dictionary<string, object> { { "Id", i + 1 }, { "Title", s.Split('|')[0] }, { "Content", s.Split('|')[1] } }).ToArray());
        routes["/api/UserInfo/GamePath"] = r => Ok(new Dictionary<string, object> { { "UserId", r.UserId }, { "MPathFullXiaoBan", 0 }, { "MPathFullZhongBan", 0 }, { "MPathFullDaBan", 0 }, { "MPlayIndexXiaoBan", 0 }, { "MPlayIndexZhongBan", 0 }, { "MPlayIndexDaBan", 0 } });
        routes["/api/UserInfo/GainMedalData"] = r => Ok(new Dictionary<string, object> { { "UserId", r.UserId }, { "Coin", 0 }, { "Medal", 0 } });
        routes["/api/UserInfo/AllGameData"] = r => Ok(new object[0]);
        routes["/api/Course/EnglishNamesOfPurchasedAndFreeGames"] = r => Ok(new[] { new Dictionary<string, object> { { "GameEnum", "KnowTheTriangle" }, { "Free", 1 } } });
    }

    public void Start(int port)
    {
        listener.Prefixes.Add("http://+:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Stop(); }

    void Handle(HttpListenerContext context)
    {
        HttpListenerRequest req = context.Request;
        var r = new Request
        {
            Path = req.Url.AbsolutePath,
            Query = req.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => req.QueryString[k]),
            Body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd(),
        };
        byte[] reply = null;
        Func<Request, object> route;
        context.Response.StatusCode = 200;
        if (r.Path.StartsWith("/res/"))
            reply = File(string.Join("/", r.Path.Split('/').Skip(3)));
        else if (r.Path == "/userinfo/serviceruleV2.html")
            reply = Encoding.UTF8.GetBytes("<html><body>用户服务协议</body></html>");
        else if (routes.TryGetValue(r.Path, out route))
            lock (this) reply = Encoding.UTF8.GetBytes(JsonMapper.ToJson(route(r)));
        if (reply == null)
        {
            context.Response.StatusCode = 404;
            reply = Encoding.UTF8.GetBytes("not found");
        }
        context.Response.OutputStream.Write(reply, 0, reply.Length);
        context.Response.Close();
    }

    static Dictionary<string, object> Ok(object data) { return new Dictionary<string, object> { { "Code", 1 }, { "Message", string.Empty }, { "Data", data } }; }
    static Dictionary<string, object> Fail(string message) { return new Dictionary<string, object> { { "Code", 0 }, { "Message", message }, { "Data", null } }; }

    static string Md5(byte[] bytes)
    {
        return bytes == null ? string.Empty : string.Concat(MD5.Create().ComputeHash(bytes).Select(b => b.ToString("x2")));
    }

    /// <summary>A served file: a picture drawn from its path, the same bytes each time.</summary>
    byte[] File(string path)
    {
        lock (files)
        {
            byte[] bytes;
            if (files.TryGetValue(path, out bytes)) return bytes;
            int hash = path.Aggregate(17, (h, c) => h * 31 + c);
            using (var image = new Bitmap(64 + (hash & 63), 48))
            using (var stream = new MemoryStream())
            {
                Graphics.FromImage(image).Clear(System.Drawing.Color.FromArgb(255, hash & 255, (hash >> 8) & 255, (hash >> 16) & 255));
                image.Save(stream, path.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Png);
                return files[path] = stream.ToArray();
            }
        }
    }
}
