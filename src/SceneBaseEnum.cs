/// <summary>
/// The scenes; each member names its prefab under Resources/scene.
/// </summary>
public enum SceneBaseEnum
{
    Login,
    Twopack,
    Threepack,
    Shop,
    SendGoodsAddress,
    BuyCourseSuccess,
    StudyInfo,
    FeedBack,
    TestSystem,
}
