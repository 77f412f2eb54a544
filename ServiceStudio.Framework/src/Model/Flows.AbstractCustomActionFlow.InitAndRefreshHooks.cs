/*
 * Supplies bodies for two partial methods that the class's other part declares and calls. After
 * initialization it creates the standard nodes. When state is refreshed because the object was
 * imported, it calls the custom object descriptor's name-change hook, if a descriptor exists, with
 * the current Name as both old and new value.
 */
using System;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using BridaNia.Model.Plugins;
using Conditional = System.Diagnostics.ConditionalAttribute;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public  abstract partial class AbstractCustomActionFlow : ServiceStudio.PluginAPI.Model.Integration.ICustomActionFlow
        {

            partial void ExtraOnAfterInit()
            {
                // OnAfterInit runs this last, after the descriptor has initialized this flow and
                // IsInitialized is true.
                CreateStandardNodes();
            }

            partial void InnerAdditionalRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject)
                {
                    // Import is the only refresh reason that reaches the descriptor. If no
                    // descriptor is found, the refresh does nothing here.
                    var descriptor = GetCustomObjectDescriptor();
                    if (descriptor != null)
                    {
                        descriptor.OnBeforeNameChange(this, Name, Name);
                    }
                }
            }
        }
    }
}
