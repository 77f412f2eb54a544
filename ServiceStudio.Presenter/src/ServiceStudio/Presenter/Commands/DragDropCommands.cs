/*
 * Carries out a drag-and-drop as an undoable editor command. Drop first asks
 * DropHandler.HandleDrop for a test run (the true flag), then either wraps the real drop in
 * Command.Execute under a supplied or generated description, or runs it without a command when the
 * test result asks to bypass command logic. The private DragDrop step performs the drop for real
 * and turns the affected objects into a selection. When a data action lands on a custom widget
 * whose descriptor asks to select data, ReplaceData instead records a telemetry event and opens a
 * dialog that merges the action into the widget.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.DragDrop.NewRuntime;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DataSourceReplace;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Linq;
using System.IO;
using DropFeedback = ServiceStudio.DragDrop.DropFeedback;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class DragDropCommands
    {
        /// <summary>
        /// Builds the command label from the dragged object's runtime type, with "Move " as the
        /// default prefix. In object names and file names every '{' is replaced by '['. Dragged
        /// files "a.png" and "b.txt" give "Move a.png b.txt". Any unmatched draggable type yields
        /// an empty string.
        /// </summary>
        private static string GetCommandDescription(IDraggableObject draggableObject, IDropTarget dropTarget, IPresenter dropTargetPresenter)
        {
            string commandDescription = "Move ";
            switch (draggableObject)
            {
                // The kind case is tested before the general AbstractObject case.
                case ServiceStudio.Model.AbstractObjectKind abstractObjectKind:
                    commandDescription += abstractObjectKind.DisplayName;
                    break;

                case AbstractObject abstractObject:
                    // "Insert" is used only when both hold: the target presenter can display the
                    // object's kind, and the object's parent equals the drop target. Otherwise the
                    // label stays "Move".
                    if (dropTargetPresenter.CanDisplayKind(abstractObject.AbstractObjectKind) && Object.Equals(abstractObject.GetParent(), dropTarget))
                        commandDescription = "Insert " + abstractObject.DisplayName.Replace('{', '[');
                    else
                        commandDescription += abstractObject.DisplayName.Replace('{', '[');
                    break;

                case DraggedFiles draggedFiles:
                    commandDescription += draggedFiles.Paths.Select(Path.GetFileName).StrCat(" ").Replace('{', '[');
                    break;

                case DraggedText _:
                    commandDescription += "Markup";
                    break;

                default:
                    commandDescription = string.Empty;
                    break;
            }
            return commandDescription;
        }
        public static DropResult Drop(PresenterContext presenterContext, IDraggableObject objectBeingDragged, IDropTarget dropTarget, IPresenter dropTargetPresenter, DropTargetRelativeLocation dropTargetRelativeLocation, AllowedDropTypes allowedDropTypes, IDropLocationExtraInfo extraInfo, string commandDescription, bool bypassSelectionOnCommandComplete = false)
        {
            var result = DropHandler.HandleDrop(presenterContext, objectBeingDragged, dropTarget, dropTargetPresenter, dropTargetRelativeLocation, allowedDropTypes, true, extraInfo).AndCheckNotNull();
            if (!result.BypassCommandExecutionLogic)
            {
                // A non-empty caller description always wins. The generated label is used only
                // when the caller passes an empty one.
                Command.Execute(presenterContext, commandDescription.IsEmpty() ? GetCommandDescription(objectBeingDragged, dropTarget, dropTargetPresenter) : commandDescription, () =>
                {
                    // OnAfterDragDrop runs only for targets whose presenter is an
                    // AbstractPresenter. It runs inside the same command, after the drop has
                    // completed.
                    var CommandResult = DragDropCommands.DragDrop(presenterContext, objectBeingDragged, dropTarget, dropTargetPresenter, dropTargetRelativeLocation, allowedDropTypes, result, bypassSelectionOnCommandComplete, extraInfo);
                    (dropTargetPresenter as AbstractPresenter)?.OnAfterDragDrop();
                    return CommandResult;
                });
            }
            else
            {
                // There is no command wrapper on this path, and its CommandResult is discarded. An
                // exception is turned into null and shown through the visible error handling under
                // the "drag and drop command" label.
                Safe.Function(() => DragDropCommands.DragDrop(presenterContext, objectBeingDragged, dropTarget, dropTargetPresenter, dropTargetRelativeLocation, allowedDropTypes, result, bypassSelectionOnCommandComplete, extraInfo)).OnError(_ => null).ExecuteWithFullyVisibleErrorHandling("drag and drop command", ExceptionType.BridaniaException);
            }
            // The caller receives the test-run result, not the result of the real drop.
            return result;
        }

        /// <summary>
        /// Runs the drop that testResult (the test-only run of the same drop) allowed and selects
        /// what it created or changed. A data action dropped on a widget that asks to select data
        /// replaces that widget's data instead.
        /// </summary>
        private static CommandResult DragDrop(PresenterContext presenterContext, IDraggableObject objectBeingDragged, IDropTarget dropTarget, IPresenter dropTargetPresenter, DropTargetRelativeLocation dropTargetRelativeLocation, AllowedDropTypes allowedDropTypes, DropResult testResult, bool bypassSelectionOnCommandComplete, IDropLocationExtraInfo extraInfo)
        {
            var targetObject = dropTarget as AbstractObject;
            // The decision uses the feedback from the earlier test run, not from a fresh run.
            if (targetObject != null && ShouldSelectDataOnDrop(testResult.Feedback, objectBeingDragged, targetObject, dropTarget))
            {
                return ReplaceData(presenterContext, testResult, objectBeingDragged, targetObject, dropTargetPresenter, dropTarget, allowedDropTypes, extraInfo);
            }

            // This second HandleDrop call, with false, is the one that changes the model. If it
            // returns null, or the caller asked to bypass selection, nothing is selected.
            var result = DropHandler.HandleDrop(presenterContext, objectBeingDragged, dropTarget, dropTargetPresenter, dropTargetRelativeLocation, allowedDropTypes, false, extraInfo);
            if (result == null || bypassSelectionOnCommandComplete)
            {
                return null;
            }

            // Selection prefers ObjectsToSelect, then NewOrUpdatedObjects, then nothing, and null
            // entries are removed. For example, three new objects where one is null leave two,
            // which are selected as a group.
            var objectsToSelect = (result.ObjectsToSelect ?? result.NewOrUpdatedObjects ?? Enumerable.Empty<AbstractObject>()).Where(obj => obj != null).ToArray();
            if (objectsToSelect.Length == 1)
            {
                // Only a single selected object keeps the result's property and text selection. A
                // group selection drops both.
                return CommandResult.Select(objectsToSelect[0], result.PropertyToSelect, result.TextSelection);
            }
            return objectsToSelect.Length == 0 ? null : CommandResult.Select(objectsToSelect);
        }

        /// <summary>
        /// Returns true only when all of these hold: feedback exists, the drop type is DataAction,
        /// the target is a custom widget, and the dragged object is a customizable data source. The
        /// widget descriptor must also implement both the replaceable-data and select-data
        /// interfaces, and the handler must approve the swap from its current DataSource. Null
        /// feedback gives false.
        /// </summary>
        private static bool ShouldSelectDataOnDrop(DropFeedback dropFeedback, IDraggableObject objectBeingDragged, AbstractObject nodeBeingDroppedInto, IDropTarget dropTarget)
        {
            if (dropFeedback != null)
            {
                var dragType = dropFeedback.DropType;
                if (dragType == DropType.DataAction &&
                    nodeBeingDroppedInto is ICustomWidget customWidget &&
                    objectBeingDragged is ICustomizableDataSource customizableDataSource &&
                    customWidget.CustomWidgetDescriptor is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableDataDescriptor &&
                    customWidget.CustomWidgetDescriptor is ISelectDataToReplaceHandler selectDataToReplaceHandler &&
                    selectDataToReplaceHandler.ShouldSelectDataOnDrop(widgetWithReplaceableDataDescriptor.DataSource, customizableDataSource) &&
                    dropTarget is AbstractObject)
                {
                    // The property pattern is also false when DefaultProperty is null, so a widget
                    // without a default property never takes the replace path.
                    if (nodeBeingDroppedInto.DefaultProperty is { PropertyType: PropertyType.DataAction })
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static CommandResult ReplaceData(PresenterContext presenterContext, DropResult result, IDraggableObject objectBeingDragged, AbstractObject targetObject, IPresenter dropTargetPresenter, IDropTarget dropTarget, AllowedDropTypes allowedDropTypes, IDropLocationExtraInfo extraInfo)
        {
            // The merge editor is looked up before the dialog opens. The telemetry event is sent
            // right away, whether or not the user later submits.
            var editor = EditorRegistry.FindElement(targetObject, targetObject.DefaultProperty, MergeContext.Subscreen);
            var source = (AbstractObject)objectBeingDragged;
            TrackReplaceDataEvent(targetObject, targetObject.DefaultProperty, editor, source);
            return CommandResult.DisplayDialog(() =>
            {
                // The merge runs as its own named command, created only when the dialog invokes
                // this callback.
                Command.Execute(presenterContext, $"Submit an action to {targetObject.DisplayName}", () =>
                {
                    editor.ApplyMerge((AbstractPresenter)presenterContext.TargetAggregator(), MergeContext.Subscreen, targetObject, targetObject.DefaultProperty, null, source);
                    // A widget is created only when the target object is a child of the drop
                    // target. The new DropParameters reuse the original drop's allowed types and
                    // extra info.
                    if (targetObject.IsChildOf((AbstractObject)dropTarget))
                        NRAbstractContentNodeDropHandler.CreateWidgetBasedOnEspaceType(result, new DropParameters(objectBeingDragged.ToBeDroppedInto(dropTarget, dropTargetPresenter), dropTargetPresenter, allowedDropTypes, false, extraInfo, true, dropTarget, false), targetObject.OwnerESpace);
                });
            });
        }

        /// <summary>
        /// The widget passed in as draggedObject is described by its key, tag name and full path.
        /// Property and source entries are null when those arguments are null.
        /// </summary>
        private static void TrackReplaceDataEvent(AbstractObject draggedObject, PropertyDescriptor draggedProperty, IPropertyMergeEditor editor, AbstractObject source = null)
        {
            var actionName = "UX Drag_and_Drop";
            var props = new TelemetryParameters();
            props.Add("UX Area", actionName);
            props.Add("UX Action", editor.ToString());
            props.Add("UX Widget", draggedObject.Key.ToString());
            props.Add("UX Widget Type", draggedObject.TagName);
            props.Add("UX FullPath", draggedObject.FullPath(false, true));
            props.Add("UX Property", draggedProperty?.DisplayName);
            props.Add("UX Property Type", draggedProperty?.PropertyType.ToString());
            props.Add("UX Source", source?.DisplayName);
            props.Add("UX On Screen", editor.EditorType.ToString());
            // The event is opened under the same "UX Drag_and_Drop" name that is stored as its UX
            // Area.
            SSTelemetry.SystemEvent.Open(actionName, props);
        }

    }
}
