/*
 * Maps the DataSet tag to DataSetAdditionalData, built from the element's attributes.
 */
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class DataSetAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<DataSetAdditionalDataConfiguration>
{
    public override IImportAdditionalData CreateAdditionalData(XElement element)
    {
        return new DataSetAdditionalData(element);
    }

    public override string TagName => "DataSet";
}
