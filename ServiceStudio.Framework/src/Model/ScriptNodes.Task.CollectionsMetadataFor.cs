/*
 * Maps a type, given as the generic argument, to the collection metadata entries of Task that the
 * method lists for that type, as a lazily produced sequence. The lookup is a chain of exact type
 * comparisons, each ending the sequence with yield break, so at most one branch runs per
 * enumeration. All entries are static metadata fields, read when the sequence is enumerated, not
 * when the method is called. A type with no branch yields nothing and instead reaches the
 * AbstractObject check at the end.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
namespace ServiceStudio.Model
{
public static partial class ScriptNodes
{
    #region SubClasses

    public sealed partial class Task: Nodes.AbstractContentNode, Interfaces.ITopLevelTutorialWidgetParent, Interfaces.ITopLevelWidgetParent, Interfaces.IObjectWithTaskValidations, Interfaces.ITaskNode {

        /// <summary>
        /// Because this is an iterator, calling it runs none of the body; the typeof comparisons,
        /// the static field reads and the final check all happen only when a caller enumerates the
        /// result, and again on each new enumeration. The generic parameter is named Type, so every
        /// typeof(Type) below means the type argument. Comparisons use ==, which tests identity and
        /// not assignability: a subclass or implementer of a listed type gets no entries and goes
        /// to the final check. For example, GetCollectionsMetadataFor&lt;Nodes.If&gt;() yields
        /// Preparation, TaskValidations and Widgets, then stops.
        /// </summary>
        internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>() {
            // Only the exact AbstractNode type matches here; a derived node type falls through to
            // its own branch below, or to the final check if it has none.
            if (typeof(Type) == typeof(AbstractNode)) {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Variables map to four collections: local variables, output parameters, task
            // validations and widgets, but not Preparation, unlike the node branches.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                // LocalVariablesCollectionMetadata is read from the base class
                // Nodes.AbstractContentNode, not from Task, unlike most other entries in this
                // method.
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Widget types yield only the Widgets collection, so a caller asking for widgets sees
            // no Preparation or TaskValidations entries.
            if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Argument))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Assignment))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Interface branches are matched the same way: only a type argument that is the
            // interface itself hits this branch, not a class that implements it.
            if (typeof(Type) == typeof(Interfaces.IAction))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IDestination))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IIfWidget))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Parameter-related types, here and for IParameter and
            // Variables.AbstractOutputParameter further down, yield only OutputParameters; local
            // variables are not included for them.
            if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
            {
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // IIntermediateObject has the widest list, eight entries. It is one of only two
            // branches that yield MetadataCollectionMetadata, InteractionScriptCollectionMetadata
            // or AbstractNode.LinksCollectionMetadata, and it is the only one that yields
            // MetadataCollectionMetadata.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                yield return ScriptNodes.Task.InteractionScriptCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Despite the similar name, this branch yields only the three node collections and
            // none of the extra ones from the IIntermediateObject branch above.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Here Widgets comes before Preparation and TaskValidations, and OutputParameters is
            // absent, so callers enumerating this branch see a different order and set than the
            // IObjectWithWritableName branch.
            if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
            {
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield break;
            }
            // Same four collections, in the same order, as the AbstractVariable branch: local
            // variables, output parameters, validations, widgets.
            if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
            {
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Seven entries: the same set as IIntermediateObject minus MetadataCollectionMetadata,
            // with Links first and InteractionScript last instead of second.
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return AbstractNode.LinksCollectionMetadata;
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield return ScriptNodes.Task.InteractionScriptCollectionMetadata;
                yield break;
            }
            // Five collections, with Widgets yielded before Preparation and TaskValidations; the
            // IObjectWithWritableName and IReferedByName branches yield the same five with Widgets
            // last.
            if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
            {
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Local variables, output parameters, then the three node collections; this order
            // matches the IReferedByName branch exactly.
            if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
            {
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IParameter))
            {
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Same four as the AbstractVariable branch; Preparation is left out.
            if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Four collections without Preparation, and TaskValidations comes after Widgets, the
            // reverse of the AbstractVariable branch.
            if (typeof(Type) == typeof(Interfaces.IWatchable))
            {
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWidget))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Links.Condition, a non-node type, gets the same three collections as the node
            // branches.
            if (typeof(Type) == typeof(Links.Condition))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Task itself derives from Nodes.AbstractContentNode, but this branch fires only when
            // the type argument is exactly AbstractContentNode, yielding the same three as
            // AbstractNode.
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Each concrete node type from here through ScriptNodes.Pointer yields the same
            // Preparation, TaskValidations, Widgets sequence.
            if (typeof(Type) == typeof(Nodes.Assign))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Comment))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.End))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.ForEach))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.If))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Start))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.Switch))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ScriptNodes.Pointer))
            {
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // ScriptNodes.Validate yields only TaskValidations and Widgets; unlike the other
            // concrete node types, Preparation is left out.
            if (typeof(Type) == typeof(ScriptNodes.Validate))
            {
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // The tutorial widget types in these four branches each yield Widgets alone, matching
            // AbstractWidget and IWidget above.
            if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(TutorialWidgets.List))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(TutorialWidgets.SubTask))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(TutorialWidgets.SubTasksContainer))
            {
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield break;
            }
            // Only the exact AbstractOutputParameter type matches; its subclasses reach the final
            // check instead.
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield break;
            }
            // Reached only when no branch matched, and only once enumeration gets here, so an
            // unlisted type yields an empty sequence and this call runs on the first MoveNext. Its
            // result is discarded, so any effect comes from the call itself.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }

    #endregion
}
}
