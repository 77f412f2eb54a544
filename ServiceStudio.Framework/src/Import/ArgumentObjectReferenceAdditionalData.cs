/*
 * Captures an argument's merge id, default value and parameter name so they travel with an import.
 * One constructor reads them from the model object and the other from XML attributes named after
 * the fields. Serialize writes those same attributes back, and Configuration links the data to the
 * tag its configuration class handles.
 */
using ServiceStudio.Model;
using BridaNia.FrameworkExtensions;
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class ArgumentObjectReferenceAdditionalData : IImportAdditionalData
{
    public readonly string SerializedMergeId;
    public readonly string DefaultValue;
    public readonly string ParameterName;

    public ArgumentObjectReferenceAdditionalData(Argument argumentObject)
    {
        SerializedMergeId = argumentObject.GetMergeId().ToString();
        DefaultValue = argumentObject.ParameterDefaultValue;
        ParameterName = argumentObject.ParameterName;
    }

    public ArgumentObjectReferenceAdditionalData(XElement element)
    {
        SerializedMergeId = element.GetAttribute(nameof(SerializedMergeId));
        DefaultValue = element.GetAttribute(nameof(DefaultValue));
        ParameterName = element.GetAttribute(nameof(ParameterName));
    }

    public void Serialize(XStreamingElement element)
    {
        element.AddAttribute(nameof(SerializedMergeId), SerializedMergeId);
        // Only a non-null default value is written, while the merge id and parameter name
        // attributes are added unconditionally.
        if (DefaultValue != null)
            element.AddAttribute(nameof(DefaultValue), DefaultValue);
        element.AddAttribute(nameof(ParameterName), ParameterName);
    }

    public IImportAdditionalDataConfiguration Configuration => ArgumentObjectReferenceAdditionalDataConfiguration.Instance;
}
