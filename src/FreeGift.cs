/// <summary>
/// A free gift of a course package, as the FreeGiftList reply holds it. ImgURL may hold several
/// URLs split by ';'.
/// </summary>
public class FreeGift
{
    public string Title;
    public int CurriculumPackageId;
    public string ImgURL;
}
