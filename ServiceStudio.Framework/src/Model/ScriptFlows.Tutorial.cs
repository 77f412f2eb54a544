/*
 * Describes where objects may sit inside a tutorial flow and manages its one AppliesTo child. Two
 * generic iterator methods map an exact requested type to collection metadata. One counts objects
 * at any depth and the other only immediate children, and both end in a shared check for unlisted
 * types. The child-collection list and the index- or kind-based overrides handle the AppliesTo
 * slot themselves and pass every other collection to the base flow class. The explicit IParent
 * members write the slot inside OwnerESpace.DoModelChangeAffectingScopeCaches and only then raise
 * child and collection notifications. Three properties return fixed defaults for the tutorial's
 * enumerations.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
using BridaNia.Model;
using ServiceStudio.WeakReferences;
using JetBrains.Annotations;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class Tutorial : ScriptFlows.AbstractTutorial, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.AppliesTo>
        {
            /// <summary>
            /// Lists every child collection of a tutorial that may hold an object of the given
            /// type, either directly or deeper down the tree. The type is matched with ==, not by
            /// assignability. A subtype without its own branch falls to the final else and yields
            /// nothing, even if its base type is listed. The branches list their collections in
            /// different orders, so callers should not depend on the order.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override  System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>(){
{
                // AbstractNode may appear in both node collections, and also under AppliesTo
                // through its descendants. Compare the direct variant below, which lists only the
                // two node collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)) 
                {
                    // The shown-in-tree node collection comes first in this branch. A caller that
                    // takes only the first element of the result would miss the hidden nodes and
                    // AppliesTo, so callers should read the whole sequence.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    // Every branch ends with yield break. This stops the enumeration right there,
                    // so no branch ever runs on into the next else-if or into the final check.
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable)) 
                {
                    // AbstractVariable has no branch in the direct variant below. Asking that
                    // method for AbstractVariable therefore falls to its final else and yields
                    // nothing. Variables are reported only as deeper descendants of the shown
                    // nodes or of AppliesTo.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)) 
                {
                    // Widgets are reached only through the shown-in-tree nodes. They never appear
                    // under AppliesTo or the hidden nodes.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // The direct variant has no AbstractWidget branch either. The call
                    // GetCollectionsThatMayHaveChildrenOfTypeDirectly<AbstractWidget>() yields an
                    // empty sequence, so a widget is never reported as an immediate child of a
                    // tutorial.
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Argument)) 
                {
                    // Argument is listed with the hidden-node collection first. It has no branch
                    // in the direct variant, so it is found only by descending into these three
                    // collections.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Assignment)) 
                {
                    // Assignment and Nodes.Assign are separate types with separate branches,
                    // because matching is by exact type. Assignment has no direct branch, while
                    // Assign is a direct child of the hidden-node collection only.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) 
                {
                    // The hidden-node collection is not listed for IAction. A search for actions
                    // therefore skips NodesNotShownInESpaceTree entirely, even though many node
                    // types live there.
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) 
                {
                    // This gives all three collections at any depth. The direct variant narrows
                    // IDestination to the hidden-node collection alone.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) 
                {
                    // The direct variant keeps only the shown-in-tree collection here. An
                    // IDownloadAndOpenTarget reached through AppliesTo is always a deeper
                    // descendant.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) 
                {
                    // This is reported only under shown nodes, and the direct variant has no
                    // branch for it. An IHtmlElementWidget is always found some levels below a
                    // shown node.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) 
                {
                    // IIfWidget and Nodes.If are distinct types. This branch lists only the
                    // shown-node collection, while the Nodes.If branch further down lists all
                    // three collections.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) 
                {
                    // As with the other widget interfaces, only the shown-node collection is
                    // searched, and there is no direct branch.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) 
                {
                    // This branch yields the same single collection as the AbstractOutputParameter
                    // and IParameter branches. None of the three appears in the direct variant.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) 
                {
                    // At any depth this yields all three collections. Directly it is reduced to
                    // the hidden-node collection, whereas IInputParametersProvider keeps both node
                    // collections directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) 
                {
                    // Unlike the consumer branch just above, this branch lists the shown-node
                    // collection first. The direct variant also keeps both node collections for
                    // providers.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) 
                {
                    // IIntermediateObject is the only type here that may sit in the Metadata
                    // collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                    // In the direct variant IIntermediateObject yields only Metadata. The three
                    // collections listed after it here count only because intermediate objects can
                    // be nested somewhere below them.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) 
                {
                    // This branch does not list the Metadata collection, unlike the
                    // IIntermediateObject branch above. It has no direct branch, so the direct
                    // variant yields nothing for it.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) 
                {
                    // The direct variant keeps only the shown-node collection. Through AppliesTo
                    // these objects appear only as deeper descendants.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) 
                {
                    // All three collections at any depth. Directly only the hidden-node collection
                    // can hold an IObjectWithCalculatedName.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) 
                {
                    // The direct variant yields the same two node collections in the same order,
                    // dropping AppliesTo.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) 
                {
                    // There is no direct branch. Objects with default values are always
                    // descendants of a shown node or of AppliesTo, never immediate children.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) 
                {
                    // Same collections as IDestination in both methods: all three here and only
                    // the hidden-node collection directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) 
                {
                    // This is one of the few branches where the direct variant yields exactly the
                    // same three collections. So for IObjectWithMetadata both methods give the
                    // same answer apart from order.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) 
                {
                    // Directly, the same two node collections are returned and AppliesTo drops
                    // out.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) 
                {
                    // There is no direct branch, so type conversions are found only by descending
                    // into these three collections.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) 
                {
                    // This yields the shown-node collection and AppliesTo at any depth, and
                    // nothing directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) 
                {
                    // The direct variant narrows this branch to the hidden-node collection, the
                    // same as for calculated names and destination properties.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) 
                {
                    // The direct variant yields these same two node collections in the same order,
                    // without AppliesTo.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) 
                {
                    // IParameter is searched only under the shown nodes, and the direct variant
                    // has no branch for it.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) 
                {
                    // The direct variant keeps the shown and hidden node collections and drops
                    // AppliesTo.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) 
                {
                    // IReferenceableElement has no direct branch. A lookup through the direct
                    // method for it yields nothing, even though this method lists three
                    // collections.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) 
                {
                    // This yields two collections here and none directly, like the IWatchable
                    // branch that follows.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) 
                {
                    // The same pair as IObjectWithTypeProperty, shown nodes then AppliesTo, with
                    // no direct branch.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) 
                {
                    // This matches the AbstractWidget branch. Both widget entries lead only to the
                    // shown-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)) 
                {
                    // A Condition may lie below any of the three collections. It has no direct
                    // branch, so it is never an immediate child.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) 
                {
                    // Content nodes are listed under shown nodes and AppliesTo. Directly they are
                    // only in the shown-node collection, and the SMS, web and interactive content
                    // branches below follow the same pattern.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) 
                {
                    // The direct variant places this node type only in the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) 
                {
                    // Same answer as AbstractContentNode: shown nodes and AppliesTo at any depth,
                    // and shown nodes directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) 
                {
                    // Same pattern as the other content-node branches.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) 
                {
                    // Same pattern as the other content-node branches, with no hidden-node
                    // collection at any depth.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) 
                {
                    // Assign, Comment, End, ForEach, If, Start, Switch and ExecuteScriptAction all
                    // list the same three collections here. In the direct variant each is narrowed
                    // to the hidden-node collection alone.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) 
                {
                    // Comment follows the shared pattern of the flow node types: three collections
                    // here, hidden nodes only when asked directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) 
                {
                    // End follows the same three-collection pattern, and is a direct child only of
                    // the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) 
                {
                    // ForEach follows the same pattern as the other flow node types above.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) 
                {
                    // This is the Nodes.If type, not the IIfWidget interface. The two are matched
                    // separately and give different answers.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) 
                {
                    // Start follows the shared flow-node pattern.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) 
                {
                    // Switch follows the shared flow-node pattern.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteScriptAction)) 
                {
                    // ExecuteScriptAction belongs to the ScriptNodes namespace but is treated like
                    // the flow node types: three collections here, only the hidden-node collection
                    // directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock)) 
                {
                    // ExecuteTutorialBlock is found only in the shown-node collection. The direct
                    // variant gives the same single answer, so it is always an immediate child
                    // there.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Pointer)) 
                {
                    // Pointer has no direct branch. It is reported under shown nodes only as a
                    // deeper descendant.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Task)) 
                {
                    // Task is the other script node, besides ExecuteTutorialBlock, that the direct
                    // variant places immediately in the shown-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Validate)) 
                {
                    // Validate is listed under shown nodes and AppliesTo here, but has no direct
                    // branch.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.HighlightContainer)) 
                {
                    // HighlightContainer, List, SubTask and SubTasksContainer are listed only
                    // under shown nodes, and none of them has a direct branch.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.List)) 
                {
                    // Same as the other tutorial widgets: shown nodes only, and nothing directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.SubTask)) 
                {
                    // SubTask is found only below shown nodes.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.SubTasksContainer)) 
                {
                    // SubTasksContainer is found only below shown nodes.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter)) 
                {
                    // This yields the same single collection as the IInputOrOutputParameter
                    // branch, and there is no direct branch for it.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else {
                    // For an unlisted type, the enumeration is empty after this check runs. The
                    // check runs only when the sequence is iterated, because this is an iterator
                    // method.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    // Nothing is yielded before this point, so whatever the check does, an
                    // unlisted type ends up with an empty sequence.
                    yield break;
                }
}
            }

            /// <summary>
            /// Same exact-type lookup as above, but limited to collections where the type can be an
            /// immediate child. Each branch here is a subset of, or equal to, the matching branch
            /// above. For example, AbstractNode directly lists the two node collections, and
            /// AppliesTo drops out.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override  System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>(){
{
                // Types that have a branch in the method above but none here fall to the final
                // else and yield nothing. Examples are AbstractVariable, AbstractWidget, Argument,
                // Assignment, IParameter and Pointer.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)) 
                {
                    // The node collections keep the same order as in the AbstractNode branch of
                    // the method above. Only AppliesTo is missing.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) 
                {
                    // IAction can be a direct child only of the AppliesTo slot. Its appearance in
                    // the node collections in the method above comes through nesting.
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) 
                {
                    // The shown-node collection drops out for an immediate IDestination, which can
                    // only sit in the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) 
                {
                    // Only the shown-node collection can hold an IDownloadAndOpenTarget directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) 
                {
                    // Consumers are immediate children only of the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) 
                {
                    // Providers may be immediate children of either node collection. They are
                    // listed in the same order as in the method above.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) 
                {
                    // Metadata is the only direct collection for IIntermediateObject. This is the
                    // only branch in either method that yields Metadata.
                    yield return   global::ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) 
                {
                    // The AppliesTo entry from the method above is dropped here.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) 
                {
                    // Only the hidden-node collection holds calculated-name objects directly.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) 
                {
                    // Same two node collections, in the same order as in the method above.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) 
                {
                    // Destination-property objects are immediate children only of the hidden-node
                    // collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) 
                {
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // IObjectWithMetadata is the only type that may be a direct child of all three
                    // of these collections.
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) 
                {
                    // AppliesTo drops out and the two node collections remain.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) 
                {
                    // Writable-label objects are direct children only of the hidden-node
                    // collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) 
                {
                    // Same two node collections as in the method above, without AppliesTo.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) 
                {
                    // The shown and hidden node collections remain, and AppliesTo drops out.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) 
                {
                    // Content nodes are direct children only of the shown-node collection. The
                    // next three content-node branches give the same answer.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) 
                {
                    // Unlike the content nodes, this node type sits directly only in the
                    // hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) 
                {
                    // Same direct answer as AbstractContentNode.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) 
                {
                    // Same direct answer as AbstractContentNode.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) 
                {
                    // Same direct answer as AbstractContentNode.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) 
                {
                    // This branch and those for Comment, End, ForEach, If, Start, Switch and
                    // ExecuteScriptAction all yield only the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) 
                {
                    // Comment nodes are immediate children only of the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) 
                {
                    // End nodes are immediate children only of the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) 
                {
                    // ForEach nodes are immediate children only of the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) 
                {
                    // If nodes are immediate children only of the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) 
                {
                    // Start nodes are immediate children only of the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) 
                {
                    // Switch nodes are immediate children only of the hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteScriptAction)) 
                {
                    // ExecuteScriptAction follows the flow-node pattern and sits directly in the
                    // hidden-node collection.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock)) 
                {
                    // ExecuteTutorialBlock sits directly in the shown-node collection, unlike
                    // ExecuteScriptAction.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Task)) 
                {
                    // Task is a direct child of the shown-node collection. This is the last listed
                    // type before the fallback.
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else {
                    // A type with no branch yields nothing after this check, just as in the method
                    // above.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    // As in the method above, nothing has been yielded before this, so the result
                    // is empty.
                    yield break;
                }
}
            }

            /// <summary>
            /// Enumerates the AppliesTo slot first, then the inherited collections: nodes shown in
            /// the tree, nodes not shown, and metadata.
            /// </summary>
            public sealed override  System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> ChildCollections { 
                // The getter is an iterator, so each enumeration yields the same four entries
                // again in this fixed order. The entries do not depend on whether any collection
                // currently holds children.
                get
                {
                    yield return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return   global::ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// The AppliesTo index is checked by this class, and every other index is passed to the
            /// base class unchanged.
            /// </summary>
            public override  bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex,ServiceStudio.Model.AbstractObjectKind childKind)
            {
                // The collection index is compared with == against the AppliesTo enumeration
                // value. Only that one index takes this branch.
                if (collectionIndex==BridaNia.Model.Implementation.CollectionIndex.AppliesTo) 
                {
                    // Two checks must both pass: the kind must be exactly the AppliesTo kind, and
                    // that kind must itself allow this tutorial as a parent.
                    return childKind==ScriptFlows.AbstractTaskValidationsKind<ScriptFlows.AppliesTo.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                else {
                    // Every other collection index is decided by the base class.
                    return base.AcceptsKindInCollection(collectionIndex,childKind);
                }
}

            /// <summary>
            /// Dispatches on the collection index. The AppliesTo slot is served here and every
            /// other index goes to the base flow class.
            /// </summary>
            protected override  global::ServiceStudio.Model.ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex,bool skipUnloadedObjects)
            {
                if (collectionIndex==BridaNia.Model.Implementation.CollectionIndex.AppliesTo) 
                {
                    // Reads the field directly and wraps it in a sequence, so callers get zero or
                    // one element. skipUnloadedObjects has no effect on this slot.
                    return Collections.ToSSSequence<global::ServiceStudio.Model.ScriptFlows.AppliesTo>(_appliesTo);
                }
                else {
                    // skipUnloadedObjects is passed unchanged for every collection other than
                    // AppliesTo.
                    return base.TryGetChildCollection(collectionIndex,skipUnloadedObjects);
                }
}

            /// <summary>
            /// Reports emptiness per collection index. Only the AppliesTo index is answered here.
            /// </summary>
            public override  bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex==BridaNia.Model.Implementation.CollectionIndex.AppliesTo) 
                {
                    // For this slot, "empty" simply means no AppliesTo child is set.
                    return AppliesTo==null;
                }
                else {
                    // All other collections are judged by the base class.
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
}

            /// <summary>
            /// Explicit interface implementation, so it can be called only through an
            /// IParent&lt;AppliesTo&gt; reference and not on Tutorial directly.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.AppliesTo>.AddChild(ServiceStudio.Model.ScriptFlows.AppliesTo child, bool isLazyLoading)
            {
                // The write happens inside DoModelChangeAffectingScopeCaches. isLazyLoading is
                // passed through, so loading an existing child goes through the same path as a
                // user edit but is flagged.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,() =>
                {
                    // The AppliesTo slot holds at most one child. Adding a second child without
                    // removing the first breaks this debug check instead of silently replacing it.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(AppliesTo);
                    // The slot is written through the AppliesTo property inside the lambda, so the
                    // change happens within the scope-cache wrapper.
                    AppliesTo=child;
                });
                // Notifications run only after the guarded change has finished, so listeners see
                // the new child already in place.
                OnAfterChildAdded(child);
                // After an add, the child hook runs before the collection update. RemoveChild uses
                // the opposite order.
                OnCollectionUpdate(AppliesToCollectionMetadata,UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Explicit interface implementation paired with AddChild. It clears the single
            /// AppliesTo slot and then raises the removal notifications.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.AppliesTo>.RemoveChild(ServiceStudio.Model.ScriptFlows.AppliesTo child)
            {
                // The slot has no index, so the removal position is always reported as -1.
                int childPosition=-1;
                // Removal is never part of lazy loading, so false is always passed here.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false,() =>
                {
                    // Removing from an empty slot trips this debug check. The child argument is
                    // not compared with the stored value, so whatever is set gets cleared.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(AppliesTo);
                    // Clearing through the property leaves the slot empty, so
                    // ChildCollectionIsEmpty reports true for AppliesTo afterwards.
                    AppliesTo=null;
                });
                // After a removal, the collection update comes first and the child-removed hook
                // second, the reverse of the add order.
                OnCollectionUpdate(AppliesToCollectionMetadata,UpdateReason.ChildDeleted);
                // The child passed in, not the value that was stored, is handed to the removal
                // hook together with position -1.
                OnAfterChildRemoved(child,childPosition);
            }

            /// <summary>
            /// Does not change the slot. It only turns a change inside the child into notifications
            /// on this parent, without going through DoModelChangeAffectingScopeCaches.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.AppliesTo>.OnChildUpdate(ServiceStudio.Model.ScriptFlows.AppliesTo child,global::ServiceStudio.Model.Metadata originalChangeMetadata,ServiceStudio.Model.AbstractObject originalChangeMetadataOwner,bool ignoreChangeTracking)
            {
                // A change inside the child is passed on as an update of the AppliesTo collection.
                // The original change metadata and its owner travel with it, so listeners can
                // trace the first source.
                OnCollectionUpdate(AppliesToCollectionMetadata,UpdateReason.ChildUpdated,originalChangeMetadata,originalChangeMetadataOwner,ignoreChangeTracking);
                // Like removal, the collection update comes before the per-child hook here.
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The result is always AppliesToCollectionMetadata, even for a child that is not
            /// currently in the slot.
            /// </summary>
            ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.AppliesTo>.GetChildCollectionMetadata(ServiceStudio.Model.ScriptFlows.AppliesTo child)
            {
                // Every AppliesTo child belongs to the same single collection, so the child
                // argument is not consulted.
                return   global::ServiceStudio.Model.ScriptFlows.Tutorial.AppliesToCollectionMetadata;
            }

            /// <summary>
            /// Reads the AppliesTo property at call time and wraps it in a sequence. The result
            /// holds nothing when the slot is empty.
            /// </summary>
            ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ScriptFlows.AppliesTo> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.ScriptFlows.AppliesTo>.GetChildCollection(ServiceStudio.Model.ScriptFlows.AppliesTo child)
            {
                // The child argument is ignored. The result is always the current single-slot
                // sequence, which may hold nothing.
                return Collections.ToSSSequence<global::ServiceStudio.Model.ScriptFlows.AppliesTo>(AppliesTo);
            }

            /// <summary>
            /// Maps an object kind to the collection that holds it. Only the AppliesTo kind is
            /// resolved here.
            /// </summary>
            public override  global::ServiceStudio.Model.CollectionMetadata GetChildCollectionMetadataForKind(ServiceStudio.Model.AbstractObjectKind kind)
            {
                // Matches only the exact AppliesTo kind instance. Any other kind is resolved by
                // the base class.
                if (kind==ScriptFlows.AbstractTaskValidationsKind<ScriptFlows.AppliesTo.Kind>.Instance) 
                {
                    // This is the same metadata that AcceptsKindInCollection checks for the
                    // AppliesTo index.
                    return AppliesToCollectionMetadata;
                }
                else {
                    // Every other kind is resolved by the base flow class.
                    return base.GetChildCollectionMetadataForKind(kind);
                }
}

            /// <summary>
            /// Default tutorial settings: Learn for the type, Left for the column, and Baseline for
            /// the baseline type.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.TutorialType TutorialTypeDefaultValue {
                // Each read returns the same constant, and no backing field is involved.
                get {
                    return BridaNia.Model.Implementation.Enumerations.TutorialType.Learn;
                }
            }

            /// <summary>
            /// Fixed default for the column, returned as a constant on every read.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.TutorialColumn TutorialColumnDefaultValue {
                get {
                    return BridaNia.Model.Implementation.Enumerations.TutorialColumn.Left;
                }
            }

            /// <summary>
            /// Fixed default for the baseline type, returned as a constant on every read.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.BaselineType BaselineTypeDefaultValue {
                get {
                    return BridaNia.Model.Implementation.Enumerations.BaselineType.Baseline;
                }
            }
        }
    }
}
