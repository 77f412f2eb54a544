/*
 * Records whether a data set is client side during import. The flag is written only when true and
 * read back with bool.TryParse. Get fetches the data by the DataSet tag.
 */
using BridaNia.FrameworkExtensions;
using static ServiceStudio.Model.Nodes;
using System;
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class DataSetAdditionalData : IImportAdditionalData
{
    public readonly bool IsClientSide;

    public DataSetAdditionalData(AbstractDataSet dataSet)
    {
        IsClientSide = dataSet.IsClientSide;
    }

    public DataSetAdditionalData(XElement element)
    {
        // If parsing fails, the out value is false. For example, "True" gives true and "yes" gives
        // false.
        bool.TryParse(element.GetAttribute(nameof(IsClientSide)), out var isClientSide);
        IsClientSide = isClientSide;
    }

    public void Serialize(XStreamingElement element)
    {
        // A false flag adds no attribute.
        if (IsClientSide)
            element.AddAttribute(nameof(IsClientSide), IsClientSide.ToString());
    }

    public IImportAdditionalDataConfiguration Configuration => DataSetAdditionalDataConfiguration.Instance;

    public static DataSetAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter)
    {
        return (DataSetAdditionalData)additionalDataGetter("DataSet");
    }
}
