namespace ServiceStudio.Model
{
    using System.Collections.Generic;

    using Interfaces;

    public static partial class ScriptFlows
    {
        public sealed partial class TutorialBlock : AbstractTaskFlow, IReferedByName, IObjectWithWritableName,
            IObjectWithModelFolder
        {
            #region Private members

            /// <summary>
            /// Yields the base contents first and the model folder last, so the folder is only
            /// enumerated when one is assigned.
            /// </summary>
            public override IEnumerable<AbstractObject> Contents
            {
                get
                {
                    foreach (AbstractObject content in base.Contents)
                        yield return content;

                    // A block without a folder yields nothing extra here, keeping null out of the
                    // contents sequence.
                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }

            protected override IEnumerable<CollectionMetadata> TypeLoaderMetadata<Type>()
            {
                // Each branch lists only the child collections that can hold an element of the
                // requested type; node types seen in the tree map to the shown collection,
                // flow-internal nodes to the hidden one, and types that can live in either yield
                // both.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // The yield break stops the lookup at the first match, so a type must appear
                    // in only one branch; a second branch for the same type would never be
                    // reached.
                    yield break;
                }

                if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Intermediate objects are held only in the metadata collection, never among the
                // nodes.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Calls to other tutorial blocks are listed in the tree, unlike calls to script
                // actions, which stay in the hidden node collection.
                if (typeof(Type) == typeof(ScriptNodes.ExecuteTutorialBlock))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ScriptNodes.Task))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched; the check runs with nothing yielded, so an
                // unlisted type gets an empty sequence unless the check itself objects.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Every collection that can hold a by-name referenced object: both node collections
            /// and the metadata collection.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> GetReferedByNameCardinality()
            {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
            #endregion
        }
    }
}
