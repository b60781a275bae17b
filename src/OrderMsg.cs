/// <summary>
/// What the order page shows for one course package.
/// </summary>
public class OrderMsg
{
    public int? courseNum;
    public string headImgUrl;
    public string price;
    public string titleDescripe;
    public int? coursepakeId;
    public double discountPrice;
}
