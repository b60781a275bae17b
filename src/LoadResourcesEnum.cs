/// <summary>
/// Where art comes from: NetWeiduan from Resources, Ab from a downloaded bundle when there.
/// </summary>
public enum LoadResourcesEnum
{
    NetWeiduan,
    Ab,
}
