/*
 * Builds request query strings, reads and writes user, settings, medal, course and region rows in
 * a local SQLite store through DBManager, and composes app version strings. tos_default keeps two
 * parallel lists of names and values. Each Add method appends one entry to each list and returns
 * this, so calls chain, and ToString joins the pairs in insertion order. DBUtil's insert methods
 * pass bare values in a fixed order with no column names, while its update methods pass a set
 * array and a condition array. ApkInfo builds version text from today's date and the version_code
 * of a GameData entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;
using System;//console needs this
using System.Data;//DataTable needs this
using UnityEngine.SceneManagement;

/// <summary>
/// To object server.
/// </summary>
public class tos_default : MonoBehaviour
{
    /// <summary>
    /// Parallel to param_value: entry i of one pairs with entry i of the other. Every Add method
    /// appends to both lists, keeping their counts equal, which ToString depends on.
    /// </summary>
    private List<string> param_name = new List<string>();
    private List<string> param_value = new List<string>();

    /// <summary>
    /// Starts a chain, for example New().AddUserId().AddStage(3).ToString().
    /// </summary>
    public static tos_default New()
    {
        return new tos_default();
    }
    /// <summary>
    /// Tos default to http string.
    /// </summary>
    /// <returns>The default.</returns>
	public string ToString()
    {
        string param_string = string.Empty;
        for (int i = 0; i < param_name.Count; i++)
        {
            // Only the first pair has no leading "&"; every later pair is prefixed with one.
            if (i == 0)
                param_string += param_name[i] + "=" + param_value[i];
            else
                param_string += "&" + param_name[i] + "=" + param_value[i];
        }
        return param_string;
    }

	#region mdzz
	public tos_default AddPhone(string phone_number)
    {
        param_name.Add("phone");
        param_value.Add(phone_number);
        return this;
    }

    public tos_default AddMobile(string mobile_number)
    {
        param_name.Add("mobile");
        param_value.Add(mobile_number);
        return this;
    }

    /// <summary>
    /// Adds the receipt.
    /// </summary>
    /// <returns>The receipt.</returns>
    /// <param name="receipt">Receipt.</param>
    public tos_default AddReceipt(string receipt)
    {
        param_name.Add("appleReceipt");
        param_value.Add(receipt);
        return this;
    }

    /// <summary>
    /// Adds the order identifier.
    /// </summary>
    /// <returns>The order identifier.</returns>
    /// <param name="orderId">Order identifier.</param>
    public tos_default AddOrderId(string orderId)
    {
        param_name.Add("orderNumber");
        param_value.Add(orderId);
        return this;
    }
    /// <summary>
    /// Adds the shipping address identifier.
    /// </summary>
    /// <returns>The shipping address identifier.</returns>
    /// <param name="shippingAddressId">Shipping address identifier.</param>
    public tos_default AddShippingAddressId(string shippingAddressId)
    {
        param_name.Add("shippingAddressId");
        param_value.Add(shippingAddressId);
        return this;
    }

    

    /// <summary>
    /// Adds the referral code.
    /// </summary>
    /// <returns>The referral code.</returns>
    /// <param name="referral_code">Referral code.</param>
    public tos_default AddReferralCode(string referral_code)
    {
        param_name.Add("referralcode");
        param_value.Add(referral_code);
        return this;
    }
    /// <summary>
    /// Adds the verification code.
    /// </summary>
    /// <returns>The verification code.</returns>
    /// <param name="verification_code">Verification code.</param>
    public tos_default AddVerificationCode(string verification_code)
    {
        param_name.Add("verificationcode");
        param_value.Add(verification_code);
        return this;
    }

    /// <summary>
    /// Adds the user identifier.
    /// </summary>
    /// <returns>The user identifier.</returns>
    public tos_default AddUserId()
    {
		param_name.Add("userId");
		// Reads the current user id from StudentInfo at the moment of the call, so a later change
		// of user does not affect a builder that has already been filled.
		param_value.Add(StudentInfo.Get ().userid.ToString());
        return this;
    }

	/// <summary>
	/// Adds exactly the same "userId" pair as AddUserId, so calling both puts the key in the string
	/// twice.
	/// </summary>
	public tos_default AddIntUserId()
	{
		param_name.Add("userId");
		param_value.Add(StudentInfo.Get ().userid.ToString());
		return this;
	}

    /// <summary>
    /// Adds the curriculum identifier.
    /// </summary>
    /// <returns>The curriculum identifier.</returns>
    /// <param name="curriculum_id">Curriculum identifier.</param>
    public tos_default AddCurriculumPackageId(int? curriculum_id)
    {
        param_name.Add("curriculumPackageId");
        // A null curriculum_id converts to an empty string through Nullable ToString, which gives
        // "curriculumPackageId=".
        param_value.Add(curriculum_id.ToString());
        return this;
    }

	//默认传0 -1两种关卡

    public tos_default AddStage(int? stageId)
    {
		// A stageId of -1 stores a null value, which renders as "stage=". A null stageId also
		// renders as "stage=" through Nullable ToString, and 0 renders as "stage=0".
		if (stageId==-1)
		{
			this.param_name.Add("stage");
			this.param_value.Add(null);
		}
		else
		{
			this.param_name.Add("stage");
			this.param_value.Add(stageId.ToString());
		}
        return this;
    }

    /// <summary>
    /// Adds the purchase number.
    /// </summary>
    /// <returns>The purchase number.</returns>
    /// <param name="purchase_number">Purchase number.</param>
    public tos_default AddPurchaseQuantity(int purchase_number)
    {
        param_name.Add("purchaseQuantity");
        param_value.Add(purchase_number.ToString());
        return this;
    }

    /// <summary>
    /// Reads only d.mPathFull_Xiaoban and sends it under the key "mPathFullXiaoBan".
    /// </summary>
    public tos_default AddPathData(AndroidPathData  d )
    {
		param_name.Add("mPathFullXiaoBan");
        param_value.Add(d.mPathFull_Xiaoban.ToString());
        return this;
    }

    public tos_default AddContext(string context)
    {
        param_name.Add("context");
        param_value.Add(context);
        return this;
    }

	public tos_default AddIsService(bool flag)
	{
		param_name.Add("IsService");
		// bool.ToString writes "True" or "False", with a capital first letter.
		param_value.Add(flag.ToString());
		return this;
	}

	public tos_default AddSystem(string platform)
	{
		this.param_name.Add("system");
		this.param_value.Add(platform);
		return this;
	}

	public tos_default AddVersion(string version)
	{
		this.param_name.Add("version");
		this.param_value.Add(version);
		return this;
	}

	public tos_default AddUserType(string type)
	{
		param_name.Add("userType");
		param_value.Add(type);
		return this;
	}

	/// <summary>
	/// Same key and conversion as AddCurriculumPackageId; the two differ only in the casing of the
	/// method name.
	/// </summary>
	public tos_default AddcurriculumPackageId(int? curriculumPackageId)
	{
		param_name.Add("curriculumPackageId");
		param_value.Add(curriculumPackageId.ToString());
		return this;		
	}

    /// <summary>
    /// 上传的游戏服务器Service
    /// </summary>
    /// <param name="Service"></param>
    /// <returns></returns>
    public tos_default AddServiceTag(string Service)
    {
        this.param_name.Add("Service");
        this.param_value.Add(Service);
        return this;
    }

    /// <summary>
    /// Overload of AddOrderId(string), but it uses the key "orderId" where the string version uses
    /// "orderNumber", so the argument's type decides which key is sent.
    /// </summary>
    public tos_default AddOrderId(int orderId)
	{
		param_name.Add("orderId");
		param_value.Add(orderId.ToString());
		return this;
	}

	public tos_default AddFlag(int flag)
	{
		param_name.Add("flag");
		param_value.Add(flag.ToString());
		return this;
	}

	public tos_default AddSpbillCreateIP(string spbillCreateIP)
	{
		param_name.Add("spbillCreateIP");
		param_value.Add(spbillCreateIP);
		return this;
	}

	public tos_default AddMachineId()
	{
		param_name.Add("machineId");
		// Fetches the device id from MD5Tool at the moment of the call.
		param_value.Add(MD5Tool.GetDeviceId());
		return this;

	}

	#endregion
}
//=====sqlite

/// <summary>
/// Constant path.
/// </summary>
public class ConstantPath
{
	public static readonly string dbConnectPathHead = "URI=file:";

}
/// <summary>
/// Database util.
/// </summary>
public class DBUtil 
{
	//存储数据接口测试sql语句
	public static void InsertDBUserInfo (int _userid, string _phone, bool _newuser, string _name, bool _exchange)
	{
		// Values go in the order userid, phone, newuser, name, exchange. The bools are stored as
		// the text "True" or "False".
		DBManager.dbInstance.InsertValues ("userinfo", new string[]{ _userid.ToString (), _phone,_newuser.ToString(),_name,_exchange.ToString()});
	}
    //存储userstudent表中的数据，用于服务器提供了不更新课程包中的数据导致本地更新不成功
    public static void InsertDBStudentInfo(int _userid,string _phone,string _name,string _birthday,int _gender,int _headportrait)
    {
        // Values go in the order userid, phone, name, birthday, gender, headportrait.
        DBManager.dbInstance.InsertValues("studentinfo", new string[] { _userid.ToString(), _phone,_name,_birthday,_gender.ToString(),_headportrait.ToString() });
    }

    public static void InsertDBUserSetInfo(int _userid, string _phone, int _bgm, int _mode, int _logintype, int _guidepage, int _screentime, int _learnrate, int _pattern)
    {
        DBManager.dbInstance.InsertValues("usersetinfo", new string[] { _userid.ToString(),_phone, _bgm.ToString(), _mode.ToString(), _logintype.ToString(), _guidepage.ToString(),
            _screentime.ToString(), _learnrate.ToString(),_pattern.ToString() });
    }

   
    public static void InsertDBMedalInfo(int _userid, int _medalno, int _state)
    {
        DBManager.dbInstance.InsertValues("medalinfo", new string[] { _userid.ToString(), _medalno.ToString(), _state.ToString() });
    }

    public static void UpdateDBMedal(int _medalno, int _state, int userid)
    {
        // The first array alternates column name and value. The second array is the column-value
        // condition: the user's row of this medal.
        DBManager.dbInstance.UpdateData("medalinfo", new string[] { "medalno", _medalno.ToString(), "state", _state.ToString() },
            new string[] { "userid",userid.ToString(), "medalno", _medalno.ToString() });
    }

    public static void UpdateDBUserInfo(string _name, bool _newuser, bool _exchange, int userId)
    {
        // Matches rows by userid alone; the bools are written as "True" or "False" text.
        DBManager.dbInstance.UpdateData("userinfo", new string[] { "name", _name, "newuser", _newuser.ToString(),"exchange",_exchange.ToString() },
            new string[] { "userid",userId.ToString() });
    }
    public static void UpdateDBUserSetInfo(int _bgm, int _mode, int _logintype, int _guidepage, int _screentime, int _learnrate, int _pattern,int userId)
    {
        DBManager.dbInstance.UpdateData("usersetinfo", new string[] { "bgm", _bgm.ToString(), "mode", _mode.ToString(), 
           "logintype", _logintype.ToString(), "guidepage",_guidepage.ToString(),"screentime",_screentime.ToString(),
        "learnrate",_learnrate.ToString(),"pattern",_pattern.ToString()},
        new string[] { "userid", userId.ToString() });
    }
    public static void UpdateDBStudentInfo(string _name,string _birthday,int _gender,int _headportrait, int userId)
    {
        DBManager.dbInstance.UpdateData("studentinfo", new string[] { "name", _name, "birthday", _birthday, "gender", _gender.ToString(),"headportrait",_headportrait.ToString()},
        new string[] { "userid", userId.ToString() });
    }

    public static void UpdateDBCourseInfo(string gameEnum, int state, int userid)
    {
        // The condition also matches gameenum, so only this user's row for this game changes. The
        // set part writes gameenum back with the same value.
        DBManager.dbInstance.UpdateData ("courseinfo", new string[] {"gameenum", gameEnum,"state",state.ToString()},
            new string[] {"userid",userid.ToString (), "gameenum", gameEnum});
	}

	//获取服务器上省份数据
	public static System.Collections.Generic.Dictionary<string,string> SelectDBProvinceData()
    {
		// Reads every column of every Province row into one flat list, then treats each run of
		// three entries as one row. The first entry is skipped, the second becomes the key and the
		// third the value. For example, ("1","A","B") gives A→B. If the total count is not a
		// multiple of three, indexing past the end throws. A duplicate key makes Dictionary.Add
		// throw ArgumentException.
		SqliteDataReader dataReader = DBManager.dbInstance.SelectFullTableData ("Province");
        System.Collections.Generic.List<string> provincelist = new System.Collections.Generic.List<string>();
        System.Collections.Generic.Dictionary<string, string> provincedic = new System.Collections.Generic.Dictionary<string, string>();
        while (dataReader.Read ()) {
			for (int i = 0; i < dataReader.FieldCount; i++) {
                provincelist.Add(dataReader.GetValue(i).ToString());
			}
		}
        for (int i = 0; i < provincelist.Count; i += 3)
        {
            provincedic.Add(provincelist[i + 1], provincelist[i + 2]);
        }

        foreach (var kv in provincedic)
        {
            Debug.Log(kv.Key + "   " + kv.Value);
        }

        return provincedic;
    }
	public static System.Collections.Generic.Dictionary<string,string> SelectDBCityData(string provinceId){
		string str_cityid = string.Empty;
		string str_cityname = string.Empty;
		// Requests only the two columns scityid and scityname, for rows whose sproid equals
		// provinceId.
		SqliteDataReader dataReader = DBManager.dbInstance.SelectData ("City", new string[]{ "scityid", "scityname" }, new string[]{ "sproid", provinceId });//this is Table name always
		System.Collections.Generic.List<string> citylist = new System.Collections.Generic.List<string>();
        System.Collections.Generic.Dictionary<string, string> citydic = new System.Collections.Generic.Dictionary<string, string>();
        Debug.Log (201);
		while (dataReader.Read ()) {
			for (int i = 0; i < dataReader.FieldCount; i++) {
				string COName = dataReader.GetName (i).ToString ();
				string CValue = dataReader.GetValue (i).ToString ();
				if (COName == "scityid") {
					str_cityid = CValue;
				}
				if (COName == "scityname") {
					str_cityname = CValue;
				}
                citylist.Add(CValue);
			}
		}
        // Pairs entries by position, assuming each row returns scityid and then scityname. For
        // example, ["5","X"] gives 5→X. An odd count throws when reading i + 1, and a duplicate
        // city id makes Add throw.
        for (int i = 0; i < citylist.Count; i += 2)
        {
            citydic.Add(citylist[i], citylist[i + 1]);
        }

        foreach (var kv in citydic)
        {
            Debug.Log(kv.Key + "   " + kv.Value);
        }
        return citydic;
    }
	public static System.Collections.Generic.Dictionary<string,string> SelectDBCountyData(string provinceId,string cityId)
    {
        Debug.Log("provinceId:" + provinceId + "cityId:" + cityId);
		// provinceId is only logged. The rows are filtered by cityId alone.
		SqliteDataReader dataReader = DBManager.dbInstance.SelectData ("District", new string[]{ "sdisid", "sdisname" }, new string[]{ "sdiscityid",cityId });
		System.Collections.Generic.Dictionary<string,string> countydic = new System.Collections.Generic.Dictionary<string, string> ();
        System.Collections.Generic.List<string> countylist = new System.Collections.Generic.List<string>();
		while (dataReader.Read ()) {
			for (int i = 0; i < dataReader.FieldCount; i++) {
				countylist.Add(dataReader.GetValue (i).ToString());
			}
        }
        // Same positional pairing as for cities: sdisid becomes the key and sdisname the value.
        // Duplicate ids throw ArgumentException.
        for (int i = 0; i < countylist.Count; i += 2)
        {
            countydic.Add(countylist[i], countylist[i + 1]);
        }

        foreach (var kv in countydic)
        {
            Debug.Log(kv.Key + "   " + kv.Value);
        }
        return countydic;
	}
}
//==============ApkInfo

public class ApkInfo
{	
    //1 为同一个包生成不同微端，版本不一样，包名一样，类名一样，资源服务器不一样（2018-03-09）   
     public static LoadResourcesEnum g_load_res_type = LoadResourcesEnum.NetWeiduan;
    //2 版本号生成规则：V1.0.3.180309.00
     public static string g_version_single
    {
        // Takes the last two digits of the year, then the zero-padded month and day, then
        // version_code padded to two digits. For 9 March 2018 with version_code 0 this gives
        // "V1.0.3.180309.00". A version_code above 99 is not cut, so 100 gives ".100".
        get{
            // V1.0.3                主版本号.子版本号.修正版本号
            // .180309.00            日期版本号.00-99是子版本号
            return "V1.0.3." + DateTime.Now.Year.ToString().Substring(2, 2) + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "." + GameData.GetData(g_begin_scene).version_code.ToString().PadLeft(2, '0');
        }
    }
    //源头头版本号 （显示的时候可以显示大版本.如1.0.3） 
    // 有了源头版本 ，可以通过 GameData.g_curr_data和 这个方法 动态生成 每个游戏的 版本名
    public static string GetVersion(SceneEnum scene_enum)
    {
        // Same format as g_version_single but for any scene; GetVersion(g_begin_scene) produces
        // the same text as g_version_single.
        return "V1.0.3." + DateTime.Now.Year.ToString().Substring(2, 2) + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "." + GameData.GetData(scene_enum).version_code.ToString().PadLeft(2, '0');
    }
    //3 基本信息改为使用继承 gamedata 类 创建对象放到 g_data列表中   （2018-3-9）
    public static GameData GetCurrentGameData()
     {
         // Looks up the entry for g_begin_scene, the same scene g_version_single uses.
         return GameData.GetData(g_begin_scene);
     }

     public static bool IsChinese()
     {
         // Language is a single flag, so any setting other than English counts as Chinese.
         return !g_is_language_en;
     }

      public static string GetTipsLastName()
    {

        // The suffix is "_en" only when g_is_language_en is true; otherwise it is an empty string.
        string s = string.Empty;
        if (!IsChinese())//如果不是中文 
        {
            s = "_en";

        }
        return s;

    }

     /// <summary>
     /// Default scene read by g_version_single and GetCurrentGameData; changing it changes the
     /// results of both.
     /// </summary>
     public static SceneEnum g_begin_scene = SceneEnum.OnePack;
     private static int language_type = -1;  // - 现在不使用 
     /// <summary>
     /// Public and mutable; setting it changes what IsChinese and GetTipsLastName return.
     /// </summary>
     public static bool g_is_language_en = false;

  }
