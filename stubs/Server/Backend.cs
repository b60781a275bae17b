// Stand-in for the app's backend (a game's server, which cannot be had here). An HttpListener on
// http://+:PORT/ answers requests for any host by path, so the app keeps its own host names and http_proxy
// points them at this machine. State lives in memory: users by phone, verification codes (made at random and
// printed on the console, in place of the SMS), referral bindings. Files (bundles, screenshots, pictures) are
// generated PNG/JPEG images; their MD5s are computed from the bytes served. The one game, KnowTheTriangle, is free
// for a signed-in user, and a guest (userid -1) has no game. Replies use the app's envelope toc_default: Code 1 is
// success, anything else carries a Message.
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

/// <summary>
/// Main takes the port (5080 by default) and an optional APK version, starts the listener and then
/// blocks forever. Start runs an accept loop on a background thread and gives each request its own
/// background thread, so Handle can run concurrently. The Requests log has its own lock, and every
/// route runs under a lock on the Backend, where an exception becomes a Fail envelope. Handle
/// serves generated images for /res/ (dropping the segment after res), for /img/ and for about
/// pages up to AboutPages, then a fixed agreement page, then the routes. A string answer is sent as
/// it is and anything else as JSON; an unmatched path or one in Failing gets 404.
/// </summary>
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
    /// <summary>MD5s that the Resources route answers in place of the served bytes' own (null leaves the path out).</summary>
    public readonly Dictionary<string, string> Md5Answers = new Dictionary<string, string>();
    /// <summary>The paths that answer "not found", as a request that fails.</summary>
    public readonly HashSet<string> Failing = new HashSet<string>();
    /// <summary>The paths asked, in order.</summary>
    public readonly List<string> Requests = new List<string>();
    /// <summary>How many about pages there are: about.jpg, about_02.jpg, ...; the next one is missing.</summary>
    public int AboutPages = 3;
    public readonly List<Dictionary<string, object>> Addresses = new List<Dictionary<string, object>>();
    public readonly List<Dictionary<string, object>> Orders = new List<Dictionary<string, object>>();
    int lastId = 100;

    /// <summary>The course packages by Id from 1: 1-4 online courses, 5 the mini program, 6 the limited offer.</summary>
    public readonly List<string> Packages = new List<string> { "L0启蒙课程|299|0|3-4岁", "L1基础课程|299|0|4-5岁", "L2进阶课程|299|0|5-6岁", "完整课程包|799|0|3-6岁", "小程序砍课|0|1|3-6岁", "限时体验课|49|1|3-6岁" };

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
        routes["/api/Resource/Resources"] = r => Ok(JsonMapper.ToObject<string[]>(r.Body).Where(path => !Md5Answers.ContainsKey(path) || Md5Answers[path] != null)
            .Select(path => new Dictionary<string, object> { { "FilePath", path }, { "Md5Code", Md5Answers.ContainsKey(path) ? Md5Answers[path] : Md5(File(path)) }, { "System", r["system"] }, { "Version", r["version"] } }).ToArray());
        routes["/api/UserInfo/UpdateUserMachine"] = r => Ok(null);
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
        routes["/api/FirstIteration/ListOfGoods"] = r => Ok(Enumerable.Range(1, Packages.Count).Select(id => ShopItem(id, r.UserId)).ToArray());
        routes["/api/Course/ListOfGoods"] = r => Ok(new Dictionary<string, object>
        {
            { "curriculumPackageDtoList", Enumerable.Range(1, Packages.Count).Select(id => ShopItem(id, r.UserId)).ToArray() },
            { "stageOfThePriceList", Enumerable.Range(0, 3).Select(age => new Dictionary<string, object> { { "AgeStage", age }, { "Number", 1 }, { "Price", 49 } }).ToArray() },
        });
        routes["/api/FirstIteration/CommodityDetails"] = r =>
        {
            int id = int.Parse(r["curriculumPackageId"]);
            string[] p = Packages[id - 1].Split('|');
            return Ok(new Dictionary<string, object>
            {
                { "Id", id }, { "Title", p[0] }, { "Price", double.Parse(p[1]) }, { "originalprice", double.Parse(p[1]) + 100 }, { "ApplyPhase", p[3] },
                { "details", string.Join("\\r\\n", Enumerable.Range(0, 3).Select(i => Image("detail" + id + "_" + i))) }, { "IconUrl", Image("course" + id) },
                { "AbilityImprovement", "数感|逻辑" }, { "GamificationCourse", "48节游戏课" }, { "TestLiftingProblem", string.Empty }, { "Animation", string.Empty },
                { "Description", p[0] }, { "RemainingQuantity", 50 }, { "ServiceContent", "专属老师辅导;每周学习报告;配套教具" }, { "IsBought", Paid(r.UserId, id) },
            });
        };
        routes["/api/Course/FreeGiftList"] = r => Ok(int.Parse(r["curriculumPackageId"]) > 4 ? new object[0] : new object[]
        {
            new Dictionary<string, object> { { "Title", "配套绘本" }, { "CurriculumPackageId", int.Parse(r["curriculumPackageId"]) }, { "ImgURL", Image("book1") + ";" + Image("book2") + ";" + Image("book3") } },
            new Dictionary<string, object> { { "Title", "文具礼包" }, { "CurriculumPackageId", int.Parse(r["curriculumPackageId"]) }, { "ImgURL", Image("stationery") } },
        });
        routes["/api/UserInfo/ShippingAddressList"] = r => Ok(Addresses.Where(a => (int)a["UserId"] == r.UserId).ToArray());
        routes["/api/UserInfo/SaveTheShippingAddress"] = r =>
        {
            Dictionary<string, object> address = JsonMapper.ToObject<Dictionary<string, object>>(r.Body);
            if ((int)address["Id"] == 0) address["Id"] = ++lastId;
            else Addresses.RemoveAll(a => (int)a["Id"] == (int)address["Id"]);
            foreach (var other in Addresses.Where(a => a["UserId"].Equals(address["UserId"])))
            {
                if ((bool)address["IsDefault"]) other["IsDefault"] = false;
                if ((bool)address["IsSelect"]) other["IsSelect"] = false;
            }
            Addresses.Add(address);
            return Ok(address["Id"]);
        };
        routes["/api/UserInfo/DeleteTheShippingAddress"] = r => Addresses.RemoveAll(a => a["Id"].ToString() == r["shippingAddressId"]) > 0 ? "1" : "0";
        routes["/api/FirstIteration/UserPlaceOrderIAA"] = r =>
        {
            string number = PlaceOrder(r);
            if (r["flag"] == "0") return Ok("app_id=stand-in&out_trade_no=" + number);
            return Ok(new Dictionary<string, object> { { "appid", "stand-in" }, { "noncestr", "n" + number }, { "partnerid", "1" }, { "package", "Sign=WXPay" }, { "prepayid", "wx" + number }, { "sign", "s" + number }, { "timestamp", "0" } });
        };
        routes["/api/Order/ApplePay"] = r => Ok(PlaceOrder(r));
        routes["/api/Order/ValidateApplePay"] = r => Fail("凭证无效");
        routes["/api/Order/UserOrders"] = r => Ok(Orders.Where(o => (int)o["UserId"] == r.UserId).ToArray());
        routes["/api/Order/DeletionUserOrders"] = r => Orders.RemoveAll(o => o["Id"].ToString() == r["orderId"]) > 0 ? Ok(1) : Fail("订单不存在");
        routes["/api/UserInfo/TotalTime"] = r => Ok(new Dictionary<string, object> { { "UserId", r.UserId }, { "LearningTime", 120 }, { "LearningDays", 7 } });
        routes["/api/UserInfo/UserSetting"] = r =>
        {
            JsonData setting = JsonMapper.ToObject(r.Body);
            User user = UserById((int)setting["userId"]);
            user.LoginMethod = (int)setting["loginMethod"];
            user.ModeSetting = (int)setting["modeSetting"];
            user.LearningRate = (int)setting["learningRate"];
            user.ScreenTime = (int)setting["screenTime"];
            user.GuidePage = (int)setting["guidePage"];
            user.BackgroundMusic = (int)setting["backgroundMusic"];
            user.Pattern = (int)setting["Pattern"];
            return Ok(1);
        };
        routes["/api/UserInfo/ModifyInformation"] = r =>
        {
            JsonData information = JsonMapper.ToObject(r.Body);
            User user = UserById((int)information["id"]);
            user.Name = (string)information["name"];
            user.Birthday = (string)information["birthday"];
            user.Gender = (int)information["genderType"];
            user.HeadPortrait = (int)information["headPortrait"];
            return Ok(1);
        };
        routes["/api/UserInfo/Logout"] = r => UserById(r.UserId) != null ? Ok(1) : Fail("用户不存在");
        routes["/api/Course/EnglishNamesOfPurchasedAndFreeGames"] = r => Ok(r.UserId == -1 ? new object[0] : new object[] { new Dictionary<string, object> { { "GameEnum", "KnowTheTriangle" }, { "Free", 1 } } });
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
                new Thread(() => Handle(context)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    void Handle(HttpListenerContext context)
    {
        HttpListenerRequest req = context.Request;
        var r = new Request
        {
            Path = req.Url.AbsolutePath,
            Query = req.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => req.QueryString[k]),
            Body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd(),
        };
        lock (Requests) Requests.Add(r.Path);
        byte[] reply = null;
        Func<Request, object> route;
        context.Response.StatusCode = 200;
        if (r.Path.StartsWith("/res/"))
            reply = File(string.Join("/", r.Path.Split('/').Skip(3)));
        else if (r.Path.StartsWith("/img/"))
            reply = File(r.Path);
        else if (r.Path.StartsWith("/app/about") && (r.Path == "/app/about.jpg" ? 1 : int.Parse(new string(r.Path.Where(char.IsDigit).ToArray()))) <= AboutPages)
            reply = File(r.Path);
        else if (r.Path == "/userinfo/serviceruleV2.html")
            reply = Encoding.UTF8.GetBytes("<html><body>用户服务协议</body></html>");
        else if (!Failing.Contains(r.Path) && routes.TryGetValue(r.Path, out route))
            lock (this)
            {
                object answer;
                try { answer = route(r); } catch (Exception e) { answer = Fail(e.Message); }
                reply = Encoding.UTF8.GetBytes(answer as string ?? JsonMapper.ToJson(answer));
            }
        if (reply == null)
        {
            context.Response.StatusCode = 404;
            reply = Encoding.UTF8.GetBytes("not found");
        }
        context.Response.OutputStream.Write(reply, 0, reply.Length);
        context.Response.Close();
    }

    public User UserById(int id) { return Users.Values.FirstOrDefault(u => u.Id == id); }

    static string Image(string name) { return "http://api.example/img/" + name + ".png"; }

    bool Paid(int userId, int package) { return Orders.Any(o => (int)o["UserId"] == userId && (int)o["CurriculumPackageId"] == package && (bool)o["IsPayment"]); }

    Dictionary<string, object> ShopItem(int id, int userId)
    {
        string[] p = Packages[id - 1].Split('|');
        return new Dictionary<string, object>
        {
            { "Id", id }, { "Title", p[0] }, { "Price", double.Parse(p[1]) }, { "OriginalPrice", double.Parse(p[1]) + 100 }, { "ProductTypes", int.Parse(p[2]) },
            { "IconUrl", Image("course" + id) }, { "VerticalIconUrl", Image("course" + id + "_v") }, { "BuyNum", 100 + id }, { "IsPay", Paid(userId, id) },
            { "CanBugNumber", 1 }, { "AllCourseNumber", 48 }, { "CurriculaTime", "2027-01-01" },
        };
    }

    /// <summary>A new unpaid order for the asked package; answers its number.</summary>
    string PlaceOrder(Request r)
    {
        int package = int.Parse(r["curriculumPackageId"]);
        string number = "NO" + (++lastId);
        Orders.Add(new Dictionary<string, object>
        {
            { "UserId", r.UserId }, { "Id", lastId }, { "OrderNumber", number }, { "CurriculumPackageTitle", Packages[package - 1].Split('|')[0] },
            { "price", double.Parse(Packages[package - 1].Split('|')[1]) }, { "PurchaseQuantity", 1 }, { "IsPayment", false }, { "CurriculumPackageId", package },
            { "PayTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm") }, { "IconUrl", Image("course" + package) }, { "Description", string.Empty }, { "State", "已付款" },
        });
        return number;
    }

    static Dictionary<string, object> Ok(object data) { return new Dictionary<string, object> { { "Code", 1 }, { "Message", string.Empty }, { "Data", data } }; }
    static Dictionary<string, object> Fail(string message) { return new Dictionary<string, object> { { "Code", 0 }, { "Message", message } }; }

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
