/*
 * Base for configurations that map an XML tag name to a factory for import additional data. The
 * base constructor registers each concrete subclass with ImportAdditionalDataConfiguration.
 */
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal abstract class AutoRegistryImportAdditionalDataConfiguration<ConcreteImportAdditionalDataConfiguration> : AutoRegistryType<ConcreteImportAdditionalDataConfiguration>, IImportAdditionalDataConfiguration
    where ConcreteImportAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<ConcreteImportAdditionalDataConfiguration>, new()
{
    public abstract IImportAdditionalData CreateAdditionalData(XElement element);

    public abstract string TagName { get; }

    protected AutoRegistryImportAdditionalDataConfiguration()
    {
        ImportAdditionalDataConfiguration.Register(this);
    }
}
