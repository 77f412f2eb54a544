namespace BridaNia.Communication.ServiceCenter;
/// <summary>
/// Provides detailed information about a tenant.
/// </summary>
public struct TenantInfo
{
    /// <summary>
    /// Represents the tenant Id.
    /// </summary>
    public int TenantId;

    /// <summary>
    /// Represents the tenant name.
    /// </summary>
    public string Name;
}
