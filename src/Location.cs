/// <summary>
/// The level of a region pick: province, city, then county.
/// </summary>
public enum Location
{
    Province,
    City,
    Country,
}
