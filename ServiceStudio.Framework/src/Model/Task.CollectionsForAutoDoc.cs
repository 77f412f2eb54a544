/*
 * Lists which child collections of a Task node are reported for auto-documentation, and which ones
 * can hold objects of a requested type that are visible in scope. Both methods are lazy iterators
 * that yield shared static CollectionMetadata values from Task and its base classes, so no work
 * happens until the result is enumerated, not even the final type check. The type lookup compares
 * the generic argument by exact equality. Each argument therefore matches at most one branch, and
 * a derived type with no branch of its own does not inherit its base type's collections. An
 * unlisted type is passed to the base object's type check and yields nothing.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.ModelFeatures;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;
namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        public sealed partial class Task : Nodes.AbstractContentNode, IReferedInScope, IReferedByName, ITopLevelTutorialWidgetParent, ITopLevelWidgetParent, IObjectWithTaskValidations, ITaskNode, INode, IObjectWithPreparation
        {
            /// <summary>
            /// Yields all eight collections once each: Task's own five first, then the two from
            /// AbstractContentNode, then Links from AbstractNode. Callers see them in this order.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsForAutoDoc()
            {
                yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                yield return ScriptNodes.Task.PreparationCollectionMetadata;
                yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                yield return ScriptNodes.Task.InteractionScriptCollectionMetadata;
                yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
            }

            /// <summary>
            /// Maps a generic type argument to the Task collections that can contain objects of
            /// that type. Example: GetCollectionsOfTypeReferedInScope&lt;IParameter&gt;() reaches
            /// the IParameter branch and yields only OutputParameters. A type derived from
            /// IParameter that has no branch of its own falls through to the final check and yields
            /// nothing.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsOfTypeReferedInScope<Type>()
            {
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables can sit in both local variables and output parameters, and local
                    // variables come first.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IAction))
                {
                    // Actions are found only in the Preparation and TaskValidations collections.
                    yield return ScriptNodes.Task.PreparationCollectionMetadata;
                    yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IIfWidget))
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Intermediate objects are reported from Metadata and InteractionScript, but
                    // not from Widgets.
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return ScriptNodes.Task.InteractionScriptCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // Change tracking covers local variables and widgets, but not output
                    // parameters.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // Default values, like the type property, writable name, name reference and
                    // type hierarchy root branches below, map to the same LocalVariables then
                    // OutputParameters pair. These are separate branches because matching is by
                    // exact type only.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // Yields seven of the eight auto-doc collections, every one except Metadata,
                    // with Links first instead of last as in GetCollectionsForAutoDoc.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                    yield return ScriptNodes.Task.PreparationCollectionMetadata;
                    yield return ScriptNodes.Task.TaskValidationsCollectionMetadata;
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                    yield return ScriptNodes.Task.InteractionScriptCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // Properties referred to by name add Widgets after the local variable and
                    // output parameter pair.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    // A Task is itself IReferedByName, but this branch reports only the named
                    // children held in its collections.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    // Watchables map to the same three collections as name-referenced properties,
                    // in the same order.
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(TutorialWidgets.List))
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(TutorialWidgets.SubTasksContainer))
                    yield return ScriptNodes.Task.WidgetsCollectionMetadata;
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                    yield return ScriptNodes.Task.OutputParametersCollectionMetadata;
                else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
