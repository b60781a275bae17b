//===============================Testsystem===================================
//上传测试系统结构体
public class tos_testsystem_upload_gamedata
{
	/// <summary>
	/// Uploads per-question records together with one summary report. tos_records_down is the shape
	/// the reply uses for records, and it differs from tos_records only in the type of its
	/// timestamp.
	/// </summary>
	public tos_records[] Records;
	public tos_report Report;

}
//服务器返回上传的结构体
public class tos_testsystem_upload_gamedata_down
{
	/// <summary>
	/// Mirrors the upload shape, but its records are tos_records_down, whose timestamp is a double
	/// rather than the long in tos_records.
	/// </summary>
	public tos_records_down[] Records;
	public tos_report Report;
}
public class tos_records_down
{
    public int Id;
    public int mUserId;
    public int m_class;
    public int m_level;
    public int total_scores;
    /// <summary>
    /// Defaults to the literal text "YYYY-MM-DD", so a record whose date is never set carries that
    /// placeholder rather than null or an empty string.
    /// </summary>
    public string date= "YYYY-MM-DD" ;
    public string question_id;
    public int order_id;
    public int type;
    public int type_score;
    public double m_score;
    public double use_time;
    public string ability;
    public int correct_count;
    public int error_count;
    /// <summary>
    /// A double here against a long in tos_records: a fractional part is lost when converting to
    /// long, and longs above 2^53 lose precision as a double.
    /// </summary>
    public double timestamp;
    public int uptime;
}
//上传测试系统游戏记录//
public class tos_records
{
	public int Id;
	public int mUserId;
    public int m_class;
    public int m_level;
    public int total_scores;
    /// <summary>
    /// Same placeholder default as tos_records_down.date.
    /// </summary>
    public string date= "YYYY-MM-DD" ;
    public string question_id;
    public int order_id;
    public int type;
    public int type_score;
    public double m_score;
    public double use_time;
    public string ability;
    public int correct_count;
    public int error_count;
    public long timestamp;
    public int uptime;
}
//上传测算系统综合能力//
public class tos_report
{
	public int Id;
    public int mUserId;
    public int m_class;
    public int m_level;
    /// <summary>
    /// An int here, while the record classes hold m_score as a double, so a fractional per-question
    /// score can't be copied into the report unchanged.
    /// </summary>
    public int m_score;
}

//==============================================================================
//点击其他按钮进入游戏时向服务器上传的游戏数据
public class tos_data_gamedata{
    /// <summary>
    /// Every field is a plain int or string, so an unset int stays 0 and can't be told apart from a
    /// real zero.
    /// </summary>
    public int userId;  //必传字段
    public string mScene;   //游戏场景名
    public string mGameNameCh;  //游戏名
    public string mGameNameEn;  //游戏名
    public string mAblity;  //考察能力
    public int mClass;   //年级
    public int mScoreMax;    //题目总分
    public int mTimeFast;    //limittime
    public int mPassCount;   //通关数
    public int mGuankaNum;   //关卡数
    public int mUseTipCount;  //游戏中使用提示药水的次数
    public int mFullMarkCount;   //满分次数
    public int mFlunkCount;  //不及格次数
    public int mCurrentTime;  //用时
    public int mCurrentScore; //本次得分
    public int mCurrentReturnGuanka;    //本次闯进几关
}
//点击其他按钮进入游戏时游戏返回的游戏数据
public class toc_data_gamedata{ 
	/// <summary>
	/// Nullable ints and PascalCase names, unlike the plain ints of tos_data_gamedata, so a value
	/// that is not set here stays null instead of becoming 0.
	/// </summary>
	public int? UserId;
    public string MScene; 
    public string MGameNameCh;
    public string MGameNameEn;
    public string MAblity;
    public int? MClass; 
    public int? MScoreMax;
    public int? MTimeFast;
    public int? MPassCount;
    public int? MGuankaNum; 
    public int? MUseTipCount;
    public int? MFullMarkCount;
    public int? MFlunkCount;
    public int? MCurrentTime;
    public int? MCurrentScore;
    public int? MCurrentReturnGuanka;
}
//---------------课程包选择美术接口---------------//
public class tos_data_gamepath{
	public int userId;
	/// <summary>
	/// Three full-path values and three play indexes, one of each for XiaoBan, ZhongBan and DaBan.
	/// </summary>
	public int mPathFullXiaoBan;
    public int mPathFullZhongBan;
    public int mPathFullDaBan;
    public int mPlayIndexXiaoBan;
	public int mPlayIndexZhongBan;
	public int mPlayIndexDaBan;
}
//------------------上传领取的奖励-----------------//
public class tos_data_gamereward{
	public int userId;
	public int coin;
	public int medal;
}
/// <summary>
/// PascalCase counterpart of tos_data_gamereward; unlike toc_data_gamedata its fields are not
/// nullable, so unset values read as 0.
/// </summary>
public class toc_data_gamereward{
	public int UserId;
	public int Coin;
	public int Medal;
}
//---------------第一次登陆上传的基本数据------------//
public class tos_data_information{
	public int id;
	public string name;
	/// <summary>
	/// A free string; no date format is enforced here.
	/// </summary>
	public string birthday;
	public int genderType;
	public int headPortrait;
}
//--------------------user/setting-------------------//
public class tos_usersetting{
    public int userId;
    public int loginMethod;
    public int modeSetting;
    public int learningRate;
    public int screenTime;
    public int guidePage;
    public int backgroundMusic;
    /// <summary>
    /// The only field in this class whose name starts with a capital letter.
    /// </summary>
    public int Pattern;
}
