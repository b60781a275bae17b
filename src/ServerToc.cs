/// <summary>
/// Field-only classes with no behavior: a reply envelope of code, message, data and value, a
/// variant with other field names, and payloads for login, registration and verification codes.
/// </summary>
public class toc_default
{
	public int Code;
	public string Message;
	public string Data;
	public string Value;
}
/// <summary>
/// The same envelope as toc_default, but with Data typed as T rather than a string.
/// </summary>
public class toc_default<T>
{
	public int Code;
	public string Message;
	public T Data;
	public string Value;
}
public class toc_default_testsystem
{
	public int Code;
	public string Msg;
	public string JsonValue;
	public string TextValue;					
}

public class toc_login
{
    public int Id;
	public int Stuate;
    public string Phone;
    public string Birthday;
    public string CreateTime;
    public string Name;
    public int Gender;
    public int HeadPortrait;
    public int LoginMethod;
    public int ModeSetting;
    public int LearningRate;
    public int ScreenTime;
    public int GuidePage;
    public int BackgroundMusic;
    public int Pattern;
    public bool NewUser;
	public bool Exchange;
}

public class toc_register
{
	public int Stuate;
	public int Id;
	public string Phone;
	public string Name;
	public string CreateTime;

}
public class toc_verifycode
{
	public int UserId;
	public string Phone;
	public string VerifyCode;
	public string ExpiredTime;
}
