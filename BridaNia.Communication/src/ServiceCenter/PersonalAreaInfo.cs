namespace BridaNia.Communication.ServiceCenter;
/// <summary>
/// Personal area info
/// </summary>
public struct PersonalAreaInfo
{
    /// <summary>
    /// The name of the PA.
    /// </summary>
    public string AreaName;

    /// <summary>
    /// The name of the owner.
    /// </summary>
    public string OwnerName;
}
