/// <summary>
/// A shipping address; selectIndex and defaultIndex are 1 when set.
/// </summary>
public class GoodsAddress
{
    public int id;
    public string name;
    public string phone;
    public string region;
    public string address;
    public int selectIndex;
    public int defaultIndex;
}
