/// <summary>
/// The pop-ups; each member names its prefab under Resources/pop.
/// </summary>
public enum PopEnum
{
    About,
    ActivityConvert,
    CancelAccount,
    Contract,
    CourseSelect,
    FreeGiftBook,
    GameShot,
    GoodsStationery,
    JoinActivity,
    LockChild,
    ModifyInfo,
    PayGame,
    PayMent,
    PaySelectAge,
    PopTip,
    SelectAge,
    SelectCity,
    SelectHead,
    ShopRecommend,
    TeacherQrCode,
    TrainShot,
    UpdateApk,
    UserAccount,
    UserAccountProtect,
    YesNo,
}
