using C5;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a client as defined in the ESpace
    /// </summary>
    public partial class CustomClient : AbstractObject, BridaNia.Model.Logic.Integrations.IIntegration, BridaNia.Model.Logic.Integrations.IClient, ICustomClient
    {
        // The rest of InvalidatePropertiesHash (now in CustomClient.Fields.cs): the second level, the custom
        // properties of each custom property, which a CustomProperty of the built design does not hold.
                    // Only two levels are cleared here, so deeper nested properties are not
                    // reached.
                    child.GetCustomProperties().Apply(property => property.AsAbstractObject.InvalidateSelfVerifyCache());
    } // class CustomClient
} // namespace ServiceStudio.Model
