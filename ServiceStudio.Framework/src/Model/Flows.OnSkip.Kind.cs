/*
 * Describes OnSkip nodes to the meta-model. The nested Kind overrides two hooks from its generic
 * base, one listing the collections an OnSkip holds and one listing the core properties it
 * exposes. Every entry is a static metadata or descriptor field inherited from the flow base
 * classes. Both hooks are iterators, so nothing is produced until a caller enumerates them, and
 * each enumeration reads the shared static fields again.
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
        public sealed partial class OnSkip
            : ServiceStudio.Model.Flows.AbstractActivityCallback
        {
            public new sealed partial class Kind
                : ServiceStudio.Model.Flows.AbstractActivityCallbackKind<ServiceStudio.Model.Flows.OnSkip.Kind>
            {
                /// <summary>
                /// Yields four collection metadata entries in a fixed sequence. The first three
                /// come from AbstractFlow and the last, for local variables, from
                /// AbstractStandaloneActionFlow. To add a collection, add a yield line; the
                /// position of that line is where callers will meet it.
                /// </summary>
                protected override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                
                /// <summary>
                /// Each descriptor is cast to the base PropertyDescriptor so that Pair.Create
                /// infers Pair&lt;PropertyDescriptor, PropertyMetadata&gt;, matching the declared
                /// element type. Without the cast, the inferred pair would carry the concrete
                /// descriptor type, and C# gives no variance conversion between generic class or
                /// struct types.
                /// </summary>
                protected override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetCorePropertyDescriptors()
                {
                    // Only this first pair comes from AbstractFlow. The five that follow all come
                    // from AbstractActionFlow, each descriptor yielded together with its matching
                    // metadata field.
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    // The last two pairs cover merge author and merge date, after the creation and
                    // modification entries.
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                }
            }
        }

    }
}
