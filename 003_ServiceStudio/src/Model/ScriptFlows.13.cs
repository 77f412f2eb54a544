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
                /// Unlike the other kinds, AppliesTo lists property pairs through this public
                /// method and declares no child collections in this file.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // The cast is needed because Pair.Create infers its first type argument from
                    // the argument, and the pair must be typed as the base PropertyDescriptor to
                    // match the declared element type.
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
                /// Each kind yields the three collections every AbstractFlow carries, in the same
                /// order, followed by any kind-specific collections.
                /// </summary>
                public IEnumerable<CollectionMetadata> GetEnumerator()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }

                /// <summary>
                /// Order here is the order consumers receive the pairs in, so reordering may change
                /// how settings are listed in the editor.
                /// </summary>
                private IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor,
                                             AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor,
                                                 DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)TutorialWindowPositionPropertyDescriptor,
                                                 TutorialWindowPositionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)UsesMultipleESpacesPropertyDescriptor,
                                                 UsesMultipleESpacesPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WindowTitlePropertyDescriptor,
                                                 WindowTitlePropertyMetadata);
                        // Folder is listed because this kind implements IObjectWithModelFolder;
                        // Tutorial implements it too but yields no properties.
                        yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor,
                                                 FolderPropertyMetadata);
                    }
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

                /// <summary>
                /// A preparation flow exposes only the shared read-only-sessions setting; it has no
                /// name, message or validation flag.
                /// </summary>
                private IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor,
                                             AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    }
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
                    // Local variables are the one collection that task validations add beyond the
                    // shared set.
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                }

                private IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor,
                                             AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        // HasValidations comes from the shared validations base, so it appears for
                        // both AppliesTo and TaskValidations.
                        yield return Pair.Create((PropertyDescriptor)AbstractTaskValidations.HasValidationsPropertyDescriptor,
                                             AbstractTaskValidations.HasValidationsPropertyMetadata);
                        // Message is the only property declared on this kind itself rather than on
                        // a base flow class.
                        yield return Pair.Create((PropertyDescriptor)MessagePropertyDescriptor, MessagePropertyMetadata);
                    }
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
                    // Tutorial is the only kind here that holds an AppliesTo collection, which
                    // ties it to the AppliesTo validation flows.
                    yield return AppliesToCollectionMetadata;
                }

                private new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Yields nothing, so a Tutorial flow exposes no editable properties of its
                        // own here; the 'new' modifier hides any inherited Properties member
                        // rather than extending it.
                        yield break;
                    }
                }
            }
        }
    }
}
