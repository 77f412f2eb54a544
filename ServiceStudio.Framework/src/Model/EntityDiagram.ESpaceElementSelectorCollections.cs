// Left out of the build (see ServiceStudio.Framework's csproj): a member of another generator design cut from the built
// EntityDiagram.KindAndScopeCacheAndScopeEntry.cs. GetAllCollectionsForESpaceElementSelector<Type>(ESpaceElementSelectorFilter) overrides a
// member that no base declares, over a filter type that exists nowhere, and nothing calls it; the built
// EntityDiagram answers the same question in GetCollectionsThatMayHaveChildrenOfType (EntityDiagram.PropertiesAndSerialization.cs).
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class EntityDiagram : AbstractFlow
		{
			#region ESpace Tree Selector

			/// <summary>
			/// Returns the diagram collections that can hold elements of the type argument. It uses
			/// a chain of exact typeof comparisons, each yielding one or two collection metadata
			/// values. Being an iterator, nothing runs until the result is enumerated.
			/// </summary>
			public override IEnumerable<CollectionMetadata> GetAllCollectionsForESpaceElementSelector<Type>(ESpaceElementSelectorFilter filter)
			{
				// The match is exact, not assignability: a subclass of AbstractNode does not take
				// this branch and needs its own.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObject))
				{
					// This is the only branch that yields MetadataCollectionMetadata. It comes
					// first, before the not-shown nodes collection.
					yield return MetadataCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableLabel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferedByName))
				{
					// Interfaces that any node may carry, such as this one, list both node
					// collections. Types tied to one side list only that collection.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Links.Relationship))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.DiagramEntity))
				{
					// A type with no branch yields nothing. The trailing call receives
					// typeof(Type), and the enumeration then ends empty.
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion

			// Cut from AbstractStandaloneActionFlow.FlowScopeCaches.cs: AllMembers overrides a member no base declares, over
			// MembersInTextResources, which exists nowhere; the built class holds it as ReferedObjects (Flows.EntityDiagramAndAbstractFlows.cs).
            #region Helpers
            protected override IEnumerable<AbstractObject> AllMembers
            {
                // Lazily enumerated: members come out only as the caller iterates.
                get
                {
                    // Every element of MembersInTextResources is yielded first, in the order that
                    // sequence gives.
                    foreach (AbstractObject obj in MembersInTextResources())
                        yield return obj;
                    // The folder comes last and only when _folder is set, so a diagram with no
                    // folder yields just the members above.
                    if (_folder != null)
                        yield return _folder;
                }
            }
            #endregion
		}
	}
}
