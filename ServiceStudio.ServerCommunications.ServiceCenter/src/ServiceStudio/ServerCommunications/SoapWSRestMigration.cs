/*
 * Names four areas: modules, module versions, downloads and referenceable listing.
 */
namespace ServiceStudio.ServerCommunications;

public enum SoapWSRestMigration
{
    Modules,
    ModulesVersion,
    Download,
    ListReferenceable
}
