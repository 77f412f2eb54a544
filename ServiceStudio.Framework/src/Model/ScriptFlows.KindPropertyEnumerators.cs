/*
 * Lists, for each nested Kind of several script flow types, the metadata entries that kind
 * exposes, as fixed lazy sequences. Each GetEnumerator is an iterator, so every call starts a
 * fresh pass and nothing is shared between callers. The collection lists begin with the same three
 * AbstractFlow collections in the same order, and some kinds add their own after them. The
 * AppliesTo kind yields property descriptor and metadata pairs instead of collections.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;

    public static partial class ScriptFlows
    {
        public sealed partial class AppliesTo : AbstractTaskValidations
        {
            public new sealed partial class Kind : AbstractTaskValidationsKind<Kind>
            {
                /// <summary>
                /// Yields two pairs, each coupling a property descriptor with its matching
                /// metadata, read-only sessions in screens first and has-validations second.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // The cast fixes the first type argument that Pair.Create infers to
                    // PropertyDescriptor, so the pair fits the declared element type.
                    yield return Pair.Create((PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor,
                                             AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractTaskValidations.HasValidationsPropertyDescriptor,
                                             AbstractTaskValidations.HasValidationsPropertyMetadata);
                }
            }
        }

        public sealed partial class ContextualTutorial : AbstractTutorial, IObjectWithModelFolder
        {
            public new sealed partial class Kind : AbstractTutorialKind<Kind>
            {
                /// <summary>
                /// Yields only the three collections common to all flows.
                /// </summary>
                public IEnumerable<CollectionMetadata> GetEnumerator()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
        }

        public sealed partial class TaskPreparation : AbstractScriptActionFlow, IPreparationFlow
        {
            public new sealed partial class Kind : AbstractScriptActionFlowKind<Kind>
            {
                public IEnumerable<CollectionMetadata> GetEnumerator()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
        }

        public sealed partial class TaskValidations : AbstractTaskValidations
        {
            public new sealed partial class Kind : AbstractTaskValidationsKind<Kind>
            {
                public IEnumerable<CollectionMetadata> GetEnumerator()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    // The local variables collection comes after the shared flow collections, as a
                    // fourth entry only this kind adds.
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                }
            }
        }

        public sealed partial class Tutorial : AbstractTutorial, IObjectWithModelFolder
        {
            public new sealed partial class Kind : AbstractTutorialKind<Kind>
            {
                public IEnumerable<CollectionMetadata> GetEnumerator()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    // The AppliesTo collection follows the shared flow collections as this kind's
                    // fourth entry.
                    yield return AppliesToCollectionMetadata;
                }
            }
        }
    }
}
