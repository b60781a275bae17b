using UnityEngine;

/// <summary>
/// Relative endpoint paths, joined to a server base elsewhere. Entries ending in "?" expect their
/// query string appended straight after, with nothing added between. Entries without it end at the
/// path as written.
/// </summary>
public class ServerUrl
{
    /// <summary>
    /// 发送验证码（通过人工客服向用户发送手机验证码）
    /// </summary>
    public static readonly string VerifyPhone = "/api/UserInfo/VerifyPhone?";

    /// <summary>
    /// 验证数字验证码
    /// </summary>
    public static readonly string VerifyCode = "/api/UserInfo/VerifyCode?";

    /// <summary>
    /// 检擦存档Json
    /// </summary>
    public static readonly string CheckMedal = "/api/UserInfo/CheckMedal?";

    /// <summary>
    /// 获取周学习、计划学习时间（所有游戏数据）
    /// </summary>
    public static readonly string AllGameData = "/api/UserInfo/AllGameData?";

    /// <summary>
    /// 游戏路径
    /// </summary>
    public static readonly string GamePath = "/api/UserInfo/GamePath?";

    /// <summary>
    /// 获取服务器上资源的前缀路径
    /// </summary>
    public static readonly string GetUrlPrefix = "/api/Resource/UrlPrefix?";

    /// <summary>
    /// 获取课程详情
    /// </summary>
    public static readonly string CourseDetail = "/api/FirstIteration/CommodityDetails?";

    /// <summary>
    /// 获取已购买课程
    /// </summary>
    public static readonly string GetBoughtCourse = "/api/Course/EnglishNamesOfPurchasedAndFreeGames?";

    /// <summary>
    /// 我的订单
    /// </summary>
    public static readonly string MyOrder = "/api/Order/UserOrders?";

    /// <summary>
    /// 删除订单(未支付的)
    /// </summary>
    public static readonly string DeleteOrder = "/api/Order/DeletionUserOrders?";

    /// <summary>
    /// 问题反馈聊天记录
    /// </summary>
    public static readonly string ProblemFeedback = "/api/ProbleFeedback/ChatRecords?";
    /// <summary>
    /// 学习总时长天数
    /// </summary>
    public static readonly string TotalTime = "/api/UserInfo/TotalTime?";

    /// <summary>
    /// 课程商品列表
    /// </summary>
    public static readonly string CourseList = "/api/FirstIteration/ListOfGoods?";

    /// <summary>
    /// FAQ
    /// </summary>
    public static readonly string FAQList = "/api/FrequentlyAskedQuestions/FAQs";

    /// <summary>
    /// 检查APK更新
    /// </summary>
    public static readonly string CheckUpdateApk = "/api/Resource/CheckoutAPKVersion";

    /// <summary>
    /// 课程体系介绍
    /// </summary>
    public static readonly string CourseSystem = "/api/Course/IntroductionToCurriculumSystem";

    /// <summary>
    /// 用户是否参加活动
    /// </summary>
    public static readonly string UserJoinActivities = "/api/UserInfo/UserJoinActivities";

    /// <summary>
    /// 查询是否已买苹果商品
    /// </summary>
    public static readonly string AppleBought = "/api/Order/AppleBought";

    /// <summary>
    /// 苹果微信支付
    /// </summary>
    public static readonly string ApplePay = "/api/Order/ApplePay";

    /// <summary>
    /// 苹果是否发布设置
    /// </summary>
    public static readonly string APPPublish = "/api/WeChat/IsAPPPublish?";

    /// <summary>
    /// 检查热更新版本
    /// </summary>
    public static readonly string CheckVersion = "/api/Resource/CheckoutVersion?";

    /// <summary>
    /// 获取游戏存档
    /// </summary>
    public static readonly string GetMedalData = "/api/UserInfo/GainMedalData?";

    /// <summary>
    /// 查询地址列表
    /// </summary>
    public static readonly string GetGoodsAddress = "/api/UserInfo/ShippingAddressList?";

    /// <summary>
    /// 删除地址列表
    /// </summary>
    public static readonly string DeleteGoodsAddress = "/api/UserInfo/DeleteTheShippingAddress?";

    /// <summary>
    /// 赠送列表
    /// </summary>
    public static readonly string FreeGiftList = "/api/Course/FreeGiftList?";
    /// <summary>
    /// 商品列表
    /// </summary>
    public static readonly string ListOfGoods = "/api/Course/ListOfGoods?";
    /// <summary>
    /// 发送验证码
    /// </summary>
    public static readonly string SendVerifyCode = "/api/UserInfo/SendVerifyCode?";
    /// <summary>
    /// 注册
    /// </summary>
    public static readonly string Register = "/api/UserInfo/Register?";
    /// <summary>
    /// pay 添加订单
    /// </summary>
    public static readonly string PayAli_GetOrderInfo = "/api/FirstIteration/UserPlaceOrderIAA?";
    /// <summary>
    /// 上传反馈问题
    /// </summary>
    public static readonly string FeedbackProblem = "/api/ProbleFeedback/UserFeedbackProblemOfWord?";
    /// <summary>
    /// 上传反馈问题(图片)
    /// </summary>
    public static readonly string FeedbackProblemPicture ="/api/ProbleFeedback/UserFeedbackProblemOfPicture?";
    /// <summary>
    /// 游客
    /// </summary>
    public static readonly string Tourist = "/api/BackgroundOperation/VisitorRecords?";
    /// <summary>
    /// 退出
    /// </summary>
    public static readonly string Logout = "/api/UserInfo/Logout?";
    /// <summary>
    /// 绑定推荐码
    /// </summary>
    public static readonly string BindingReferralCode = "/api/ReferralCode/BindingReferralCode?";
    /// <summary>
    /// 苹果应用内支付验证，苹果凭证
    /// </summary>
    public static readonly string ValidateApplePay = "/api/Order/ValidateApplePay";
    /// <summary>
    /// 学习存档
    /// </summary>
    public static readonly string UpdateMedal = "/api/UserInfo/RenewalMedal?";
    /// <summary>
    /// 上传Device与UserID的对应关系
    /// </summary>
    public static readonly string UpdateUserMachine = "/api/UserInfo/UpdateUserMachine?";
    /// <summary>
    /// 获取服务器资源
    /// </summary>
    public static readonly string PostGetResources = "/api/Resource/Resources?";
    /// <summary>
    /// 修改个人信息
    /// </summary>
    public static readonly string PostInformation = "/api/UserInfo/ModifyInformation";
    /// <summary>
    /// 修改个人设置
    /// </summary>
    public static readonly string PostUserSetting = "/api/UserInfo/UserSetting";
    /// <summary>
    /// 上传已通关记录
    /// </summary>
    public static readonly string PostUploadCheckMedal = "/api/UserInfo/UploadCheckMedal";
    /// <summary>
    /// 上传游戏数据
    /// </summary>
    public static readonly string PostUploadGameData = "/api/UserInfo/UploadGameData";
    /// <summary>
    /// 上传路径
    /// </summary>
    public static readonly string PostUploadGamePath = "/api/UserInfo/UploadGamePath";

    /// <summary>
	/// 保存货物地址
	/// </summary>
	public static readonly string SaveGoodsAddress = "/api/UserInfo/SaveTheShippingAddress";


    /// <summary>
    /// Unlike every path above, the three test-system entries below are full absolute URLs and must
    /// not be joined to the base. They already carry their own scheme and host.
    /// </summary>
    public static readonly string AppKey_TestSystem = "YOUR_TESTSYSTEM_APP_KEY";
    //上传测评数
    public static readonly string FullUrl_PostUploadTestSystemData = "http://service-pm.example/api/MathEvaluate/SubmitEvaluate";
    //获取自身测评数据
    public static readonly string FullUrl_GetTestSystemData = "http://service-pm.example/api/MathEvaluate/GetEvaluateByUserId?";
    //获取用户排行
    public static readonly string FullUrl_GetTestSystemRank = "http://service-pm.example/api/MathEvaluate/GetEvaluateSortByUserId?";
}
