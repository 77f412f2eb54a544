/*
 * Describes OnStart nodes to the meta-model through a nested Kind that overrides two iterator
 * hooks of its generic base. One hook lists the collections the node holds and the other lists its
 * core properties, all taken from static fields of the flow base classes. The lists match those
 * given for OnSkip entry for entry, so a change meant for both callback kinds has to be made in
 * each.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ServiceStudio.PluginAPI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel;
using System.IO;
using System.Xml.Serialization;
using ServiceStudio.Serialization;
namespace ServiceStudio.Model {
    public static partial class Flows {
        public sealed partial class OnStart
            : ServiceStudio.Model.Flows.AbstractActivityCallback
        {
            public new sealed partial class Kind
                : ServiceStudio.Model.Flows.AbstractActivityCallbackKind<ServiceStudio.Model.Flows.OnStart.Kind>
            {
                /// <summary>
                /// Lazily yields the nodes-shown, nodes-not-shown and metadata collections from
                /// AbstractFlow, then local variables from AbstractStandaloneActionFlow. A caller
                /// that enumerates twice gets the same four static objects each time.
                /// </summary>
                protected override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                
                /// <summary>
                /// Every pair joins a descriptor with the metadata field of the same property. The
                /// cast widens the descriptor so the inferred Pair type equals the iterator's
                /// element type; drop it and the yield type no longer matches.
                /// </summary>
                protected override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetCorePropertyDescriptors()
                {
                    // Only this first pair comes from AbstractFlow; the five after it come from
                    // AbstractActionFlow.
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    // Merge author and merge date close the list, following creator and
                    // last-modification entries.
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                }
            }
        }

    }
}
