/*
 * Maps a compile-time type argument to the collection metadata entries of a tutorial block that
 * are to be left out when that type is considered. The single generic iterator tests the type
 * argument against a fixed chain of types and yields one, two or three of the block's collection
 * metadata values for the first one that matches. Nothing runs until the returned sequence is
 * enumerated, and each new enumeration repeats the whole test. A type argument with no matching
 * branch gets an empty sequence, after it has been passed to a check on the object type.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        #region TutorialBlock

        public sealed partial class TutorialBlock : AbstractTaskFlow
        {
            /// <summary>
            /// The result is built lazily by the iterator, so the branch test and the fallback call
            /// to CheckIfTypeIsInTypesForESpaceElementSelector both wait until the caller first
            /// moves through the sequence, not the call itself. Matching uses exact Type equality.
            /// A subclass or an implementing class that is not named in the chain therefore falls
            /// to the final else, even when its base class or interface is named, and yields
            /// nothing. For example, CollectionsNotToConsider&lt;Nodes.If&gt;() yields the
            /// not-shown entry and then the shown entry,
            /// CollectionsNotToConsider&lt;ScriptNodes.Task&gt;() yields only the shown entry, and
            /// an unlisted type yields an empty sequence.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionsNotToConsider<Type>()
            {

                // Since every test is an exact equality on the same Type object, at most one
                // branch can match, so reordering the branches would not change any result. Every
                // matching branch yields NodesShownInESpaceTreeCollectionMetadata. Some branches
                // also yield NodesNotShownInESpaceTreeCollectionMetadata, and the order of those
                // two entries differs from branch to branch. Only the IIntermediateObject branch
                // adds MetadataCollectionMetadata as a third entry, placing it before the other
                // two. A caller that depends on the position of an entry has to take this
                // per-branch order into account.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // When the type argument is AbstractNode itself, both node collection entries
                    // are yielded, the shown entry first and the not-shown entry second. Argument,
                    // for example, yields the same pair in the reverse order. A concrete node type
                    // such as Nodes.Start does not reach this branch, because the test compares
                    // for equality and does not check inheritance, so it is handled by its own
                    // branch further down.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    // This is the second and last item for AbstractNode, so enumerating this case
                    // produces exactly two values. Adding a new model type to the exclusion list
                    // means adding its own else-if branch with the collections to skip. Without a
                    // branch, the type falls into the final else and yields no entries.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(AbstractWidget))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Argument))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Assignment))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                { yield return MetadataCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                { yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Links.Condition))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.Assign))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.Comment))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.End))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.If))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.Start))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.Switch))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
                { yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ScriptNodes.ExecuteTutorialBlock))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ScriptNodes.Pointer))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ScriptNodes.Task))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ScriptNodes.Validate))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(TutorialWidgets.List))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(TutorialWidgets.SubTask))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(TutorialWidgets.SubTasksContainer))
                { yield return NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {  yield return NodesShownInESpaceTreeCollectionMetadata; }
                else{ AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
            }
        }
        #endregion
    }
}
