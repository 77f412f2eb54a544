/*
 * Maps a requested element type to the collection metadata of the Tutorial class that can hold or
 * point at elements of that type. The generic method GetCollectionMetadata is a lazy iterator that
 * tests its type argument against a fixed chain of exact typeof comparisons. The first match
 * yields a short, ordered set of the static metadata members and stops. A type with no match
 * yields nothing and instead hands the type to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Nothing runs, including that final
 * check, until a caller starts to enumerate the result.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class Tutorial : AbstractTutorial
        {
            /// <summary>
            /// Inside this method the type parameter named Type hides System.Type, so System.Type
            /// can only be reached by its full name here. Each call builds a new iterator, and the
            /// typeof tests run in the order written on the first MoveNext. Every matched branch
            /// yields NodesShownInESpaceTreeCollectionMetadata. The branches differ only in which
            /// of the other members they add, and in what order. Example: enumerating
            /// GetCollectionMetadata&lt;Nodes.If&gt;() gives
            /// NodesNotShownInESpaceTreeCollectionMetadata,
            /// NodesShownInESpaceTreeCollectionMetadata, AppliesToCollectionMetadata, then ends.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionMetadata<Type>()
            {
                // Comparisons use type equality, not assignability, so a subclass of AbstractNode
                // does not reach this branch. A subclass matches only if it has its own branch or
                // falls through to the check at the end.
                if( typeof( Type ) == typeof( AbstractNode ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    // Each yield break ends enumeration as soon as a branch has yielded its set.
                    // Without it, control would fall past the remaining tests and reach the
                    // CheckIfTypeIsInTypesForESpaceElementSelector call even for a type that
                    // matched.
                    yield break;
                }
                // Variables get the tree-shown collection and AppliesTo, but not the not-shown
                // collection that AbstractNode also yields.
                if( typeof( Type ) == typeof( AbstractVariable ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // Widget types, here and in the IWidget, IHtmlElementWidget and TutorialWidgets
                // branches, yield only the tree-shown collection. A caller asking about a widget
                // therefore gets a one-element sequence.
                if( typeof( Type ) == typeof( AbstractWidget ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument, Assignment and many interfaces below use the three-member set with the
                // not-shown collection first. Callers that depend on position would see a
                // different first element than they get for AbstractNode, which lists the
                // tree-shown collection first.
                if( typeof( Type ) == typeof( Argument ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Assignment ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // IAction puts AppliesToCollectionMetadata ahead of the tree-shown collection.
                // This is the only branch where AppliesTo is not the last element yielded.
                if( typeof( Type ) == typeof( IAction ) ) {
                    yield return AppliesToCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IDestination ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // This branch yields a two-member set, tree-shown then AppliesTo, with no
                // not-shown collection.
                if( typeof( Type ) == typeof( IDownloadAndOpenTarget ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IHtmlElementWidget ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IIfWidget ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IInlineExpressionWidget ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Parameter-related types, here and in the IParameter and AbstractOutputParameter
                // branches, yield only the tree-shown collection and never AppliesTo.
                if( typeof( Type ) == typeof( IInputOrOutputParameter ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IInputParametersConsumer ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // IInputParametersProvider yields the same three members as
                // IInputParametersConsumer, but with the tree-shown collection first.
                if( typeof( Type ) == typeof( IInputParametersProvider ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only branch that yields MetadataCollectionMetadata,
                // and the only one that yields four items. Its order is Metadata, not-shown,
                // tree-shown, AppliesTo, so a caller taking the first element gets
                // MetadataCollectionMetadata here.
                if( typeof( Type ) == typeof( IIntermediateObject ) ) {
                    yield return MetadataCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // IIntermediateObjectWithCommands is tested separately from IIntermediateObject
                // and, given exact matching, yields only the three-member set without
                // MetadataCollectionMetadata.
                if( typeof( Type ) == typeof( IIntermediateObjectWithCommands ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( INodeWithFlowInNameUsedInReference ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IObjectWithCalculatedName ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // The interfaces from here to IReferedByName alternate between listing the
                // tree-shown or the not-shown collection first. The set of members is the same in
                // each of these three-member branches; only the order varies.
                if( typeof( Type ) == typeof( IObjectWithChangeTracking ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // Two-member set of tree-shown then AppliesTo, as for IObjectWithTypeProperty,
                // ITreeElementWithTypeHierarchyRoot and IWatchable below.
                if( typeof( Type ) == typeof( IObjectWithDefaultValue ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IObjectWithDestinationProperty ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata does not receive MetadataCollectionMetadata. Only the exact
                // IIntermediateObject type argument produces that member.
                if( typeof( Type ) == typeof( IObjectWithMetadata ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IObjectWithPropertiesReferedByName ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IObjectWithTypeConversions ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IObjectWithTypeProperty ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IObjectWithWritableLabel ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IObjectWithWritableName ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IParameter ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IReferedByName ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IReferenceableElement ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // As with the other interface checks, a concrete type that implements
                // ITreeElementWithTypeHierarchyRoot does not match here. The interface itself has
                // to be the type argument.
                if( typeof( Type ) == typeof( ITreeElementWithTypeHierarchyRoot ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IWatchable ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( IWidget ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Links.Condition is the only type from the Links namespace tested. It gets the
                // same not-shown, tree-shown, AppliesTo order as the flow node types that follow.
                if( typeof( Type ) == typeof( Links.Condition ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // The abstract content node types from here to AbstractWebInteractiveContentNode
                // each yield tree-shown then AppliesTo. Because matching is exact, a concrete
                // content node type passed as the argument would not match any of these.
                if( typeof( Type ) == typeof( Nodes.AbstractContentNode ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // AbstractGoToDestinationNode differs from the content nodes above by also
                // yielding the not-shown collection, listed first.
                if( typeof( Type ) == typeof( Nodes.AbstractGoToDestinationNode ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.AbstractSMSContentNode ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.AbstractWebContentNode ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.AbstractWebInteractiveContentNode ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // The concrete flow nodes Assign, Comment, End, ForEach, If, Start and Switch all
                // yield the same three members in the same order: not-shown, tree-shown,
                // AppliesTo.
                if( typeof( Type ) == typeof( Nodes.Assign ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.Comment ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.End ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.ForEach ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.If ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.Start ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( Nodes.Switch ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // ExecuteScriptAction follows the concrete flow node pattern. The other
                // ScriptNodes types below yield fewer members.
                if( typeof( Type ) == typeof( ScriptNodes.ExecuteScriptAction ) ) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // ExecuteTutorialBlock, Pointer and Task yield only the tree-shown collection.
                // Validate, by contrast, adds AppliesTo.
                if( typeof( Type ) == typeof( ScriptNodes.ExecuteTutorialBlock ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( ScriptNodes.Pointer ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( ScriptNodes.Task ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( ScriptNodes.Validate ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return AppliesToCollectionMetadata;
                    yield break;
                }
                // The TutorialWidgets types each yield a single member, matching the other widget
                // branches.
                if( typeof( Type ) == typeof( TutorialWidgets.HighlightContainer ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( TutorialWidgets.List ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( TutorialWidgets.SubTask ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if( typeof( Type ) == typeof( TutorialWidgets.SubTasksContainer ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractOutputParameter is compared exactly, so a derived output parameter type
                // falls through to the check below.
                if( typeof( Type ) == typeof( Variables.AbstractOutputParameter ) ) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, after zero items have been yielded, so the
                // caller's sequence is empty if this call returns normally. The check runs lazily
                // during enumeration, so any effect it has appears at the caller's foreach or LINQ
                // operator, not at the GetCollectionMetadata call.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector( typeof( Type ) );
            }
        }
    }
}
