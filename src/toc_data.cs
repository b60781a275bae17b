/// <summary>
/// Field-only data classes for FAQ entries, feedback chat lines, game purchase state, game paths,
/// file checksums, orders, shop goods and price lists, test rankings, study totals, APK updates and
/// payment-order fields. The order class is the only one with a method, RandomData, which builds
/// sample orders.
/// </summary>
public class toc_data_faq{
	public string Question;
	public string Answer;
}
public class toc_data_feedback_list{
	public bool IsService;
	public string Context;
	public string PictureUrl;
	public string CreateTime;
}
public class toc_data_game_buy_state{
	public string GameEnum;
	public int Free;
}
public class toc_data_gamepath {
	public int UserId;
	public int MPathFullXiaoBan;
	public int MPathFullZhongBan;
	public int MPathFullDaBan;
	public int MPlayIndexXiaoBan;
	public int MPlayIndexZhongBan;
	public int MPlayIndexDaBan;
}
public class toc_data_md5
{
	public int Id;
	public string FilePath;
	public string Md5Code;
	public string System;
	public string Version;
}
public class toc_data_myorder{
	public int UserId;
	public int Id;
	public string OrderNumber;
	public string CurriculumPackageTitle;
	public double price;
	public int PurchaseQuantity;
	public bool IsPayment;
	public int CurriculumPackageId;
	public string PayTime;
	public string WxOrderCode;
	public string AliOrderCode;
	public string PayUserId;
	public string IconUrl;
	public string Description;
	public string State;
	public string Expiration;


	/// <summary>
	/// Builds six orders filled with random values; fields it does not set, such as Id, State and
	/// IconUrl, stay null or zero.
	/// </summary>
	public static toc_data_myorder[] RandomData(){
		toc_data_myorder[] myorder = new toc_data_myorder[6];
		System.Random random = new System.Random ();
		for (int i = 0; i < myorder.Length; i++) {
			toc_data_myorder data = new toc_data_myorder ();
			// Every sample order carries the same user id from StudentInfo.Get().
			data.UserId = StudentInfo.Get().userid;
			data.CurriculumPackageTitle = "这是一个例子课程";
			// Random.Next excludes its upper bound, so order numbers run from 10000 to 99998, and
			// two orders can get the same number.
			data.OrderNumber = random.Next(10000,99999).ToString();
			// Prices are whole numbers from 50 to 199, stored in a double.
			data.price = random.Next(50,200);
			// Quantities run from 1 to 19.
			data.PurchaseQuantity = random.Next(1,20);
			// The first three orders (i = 0, 1, 2) are marked paid, and the last three are unpaid.
			data.IsPayment = i < 3;
			// Package ids run from 0 to 99.
			data.CurriculumPackageId = random.Next(0,100);
			// PayTime uses the current culture's default date format, and all six orders get
			// nearly the same time.
			data.PayTime = System.DateTime.Now.ToString();
			myorder[i] = data;
		}
		return myorder;
	}
}
public class toc_data_shopgoods{
	public int Id;
	public string Title;
	public double Price;
	public string details;
	public double originalprice;
	public string IconUrl;
	public string AbilityImprovement;
	public string GamificationCourse;
	public string TestLiftingProblem;
	public string Animation;
	public string Description;
	public string ApplyPhase;
	public int RemainingQuantity;
	public string ServiceContent;
	public toc_data_coursedtos[] CourseDtos;
	public bool IsBought;
}
public class toc_data_coursedtos{
	public string GameEnum;
	public string GameContent;
	public string GameTarget;
}
public class toc_data_shoplist{
	/// <summary>
	/// These nullable fields can hold null when no value is given, whereas Price, BuyNum and
	/// OriginalPrice fall back to zero.
	/// </summary>
	public int? Id;
	public string Title;
	public double Price;
	public string IconUrl;
	public int BuyNum;
	public int? ProductTypes;
	public bool? IsPay;
	public int? CanBugNumber;
	public int? AllCourseNumber;
	public double OriginalPrice;
	public int? FreeNumber;
	public string VerticalIconUrl;
	public string VerticalDetails;
	public string CurriculaTime;
}
public class toc_data_pricelist
{
	public int AgeStage;
	public int Number;
	public int Price;
}
public class toc_data_shoppricelist{
	public System.Collections.Generic.List<toc_data_shoplist> curriculumPackageDtoList;
	public System.Collections.Generic.List<toc_data_pricelist> stageOfThePriceList;


}
public class toc_data_testsystem_rank
{
	public toc_data_testsystem_sorts[] usersorts;
	public toc_data_testsystem_rankdata[] normalDistributions;
}

public class toc_data_testsystem_sorts
{
	public int Id;
	public int UserId;
	public int m_class;
	public int m_level;
	public int m_score;
	public int Sort;
	public string SortDate;
}
public class toc_data_testsystem_rankdata
{
	public int Id;
	public int m_class;
	public int m_level;
	public string DataDate;
	public double Section_10;
	public double Section_20;
	public double Section_30;
	public double Section_40;
	public double Section_50;
	public double Section_60;
	public double Section_70;
	public double Section_80;
	public double Section_90;
	public double Section_100;
}
public class toc_data_totaltime{
	public int UserId;
	public int LearningTime;
	public int LearningDays;
}

public class toc_data_updateapk{
	public string FilePath;
	public string Md5;
	public string Version;
	public string Introduction;
	public int Size;
	public bool ForcedUpdating;
}

public class toc_data_wx_order_info{
	public string appid;
	public string noncestr;
	public string partnerid;
	public string package;
	public string prepayid;
	public string sign;
	public string timestamp;
}
