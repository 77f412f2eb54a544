/*
 * Lists, in a fixed order, the three collections and three properties of the TutorialBlock kind,
 * each through a lazily evaluated iterator. Both lists start with AbstractFlow-qualified entries.
 * The property list adds only Name and Folder after the shared one.
 */
using System.Collections.Generic;
using System.Collections;
using BridaNia.RuntimeCommon;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Properties;

using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class TutorialBlock
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Only the three AbstractFlow collections are yielded, in the order shown.
                /// TutorialBlock contributes no collections of its own here.
                /// </summary>
                public IEnumerable<CollectionMetadata> GetCollectionsInOrder()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }

                /// <summary>
                /// <para>Enumerates the properties of the given type in the given order.</para>
                /// </summary>
                public IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesInOrder()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    // Name and Folder are unqualified, so they resolve through ordinary name
                    // lookup from this nested class rather than from AbstractFlow.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }
        }
    }
}
