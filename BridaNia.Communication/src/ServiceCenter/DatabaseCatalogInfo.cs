/*
 * Catalog record: numeric id, name and description.
 */
namespace BridaNia.Communication.ServiceCenter;

public struct DatabaseCatalogInfo
{
    public int Id;
    public string Name;
    public string Description;
}
