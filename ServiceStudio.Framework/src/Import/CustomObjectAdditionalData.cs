/*
 * Carries which plugin implementation a custom object uses across an import. From a model object,
 * the descriptor comes from the plugin model. From XML, a Base64 key is decoded to a Guid and
 * looked up in PluginProvider. Serialize writes the descriptor's Guid back in the same Base64
 * form, and GetAdditionalData fetches the data by its tag name.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using System;
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class CustomObjectAdditionalData : IImportAdditionalData
{
    public readonly CustomObjectDescriptor CustomObjectDescriptor;

    public CustomObjectAdditionalData(ServiceStudio.Model.Interfaces.ICustomObject customObject)
    {
        // The model-interface object is cast to the plugin API interface, so it must implement
        // both.
        CustomObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)customObject).GetCustomObjectDescriptor();
    }

    public CustomObjectAdditionalData(XElement element)
    {
        string implementationKey = element.GetAttribute("CustomObjectImplKey");
        // A missing or empty key, or one that decodes to the empty Guid, leaves the descriptor
        // null.
        if (!StringUtils.IsEmpty(implementationKey))
        {
            var pluginKey = Base64.GuidFromBase64(implementationKey);
            if (pluginKey != Guid.Empty)
            {
                CustomObjectDescriptor = PluginProvider.GetImplementation(pluginKey);
            }
        }
    }

    public void Serialize(XStreamingElement element)
    {
        // Nothing is written when there is no descriptor, so a null descriptor stays null after a
        // round trip.
        if (CustomObjectDescriptor != null)
            element.AddAttribute("CustomObjectImplKey", Base64.ToBase64(((AbstractCustomObjectDescriptor)CustomObjectDescriptor).GetGuid()));
    }

    public IImportAdditionalDataConfiguration Configuration => CustomObjectAdditionalDataConfiguration.Instance;

    public static CustomObjectAdditionalData GetAdditionalData(Func<string, IImportAdditionalData> sourceAdditionalData)
    {
        // The cast throws if the getter returns a different data type for this tag.
        return (CustomObjectAdditionalData)sourceAdditionalData("CustomObject");
    }
}
