/// <summary>
/// The child's path through the courses, as StudentInfo.InitFromAndroid_Path loads it.
/// </summary>
public class AndroidPathData
{
    public int mPathFull_Xiaoban;
}
