/*
 * Renames objects that have writable labels through undoable commands and starts in-place label
 * editing. StartLabelEditingOnNewObject stores the last undo command's repeat id in a shared
 * static field, and the next ChangeObjectLabel passes that id to Command.Execute. ChangeLabel and
 * every ChangeObjectLabel call reset the field to empty, so the stored id is used by at most the
 * first rename after editing begins on a new object.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using System;
using System.Linq;

namespace ServiceStudio.Presenter.Commands;


public static class LabelCommands
{
    /// <summary>
    /// Used to hold the id of the command that will be reopened, in case the command execution has the Undo/Redo reopen logic set
    /// </summary>
    private static Guid repeatCommandId = Guid.Empty;

    /// <summary>
    /// Runs the label setter inside a command named "Change", then the object kind's display name,
    /// then the label property's display name. An unchanged label executes nothing but still clears
    /// repeatCommandId.
    /// </summary>
    public static void ChangeObjectLabel(IPresenter presenter, IObjectWithWritableLabel obj, string newLabel)
    {
        //if the new value is the same, do nothing!
        if (obj.Label != newLabel)
        {
            UndoManager.CancelCommandReopeningExpirationTime(presenter.Aggregator);

            Command.Execute(
                presenter.GetPresenterContext(),
                "Change " + obj.AsAbstractObject.AbstractObjectKind.GetDisplayName(obj.AsAbstractObject) + " " + obj.LabelPropertyDescriptor.GetDisplayName(obj),
                () => obj.LabelPropertyDescriptor.SetValue(obj.AsAbstractObject, newLabel),
                repeatCommandId,
                false,
                false);
        }

        // Cleared whether or not a command ran, so a stored repeat id can never leak into a later,
        // unrelated rename.
        repeatCommandId = Guid.Empty;
    }

    /// <summary>
    /// Checks that the presenter supports in-place text editing and that obj is its single selected
    /// object before editing starts.
    /// </summary>
    public static void StartLabelEditingOnNewObject(IObjectWithWritableLabel obj, IEditorPresenter presenter)
    {
        presenter.SupportsInPlaceTextEditing.MustBeTrue();
        ((AbstractEditorWithSelectionPresenter)presenter).Selection.Single().MustBe(obj);
        // Captured before editing begins, so the rename that completes this edit is executed with
        // the last command's repeat id.
        repeatCommandId = UndoManager.GetCommandRepeatIdOfLastCommand(presenter.Aggregator);

        presenter.StartInPlaceTextEditingOnSelectedObject();
    }

    [Command(InteractionType.EditString, "Change Label", ShortcutDescription = "Rename selected element", ShortcutGroup = ShortcutGroup.ElementActions, ShortcutPosition = 19)]
    public sealed class ChangeLabel : AutoRegistryCommand<ChangeLabel, IObjectWithWritableLabel>
    {
        protected override bool InnerAppliesTo(IObjectWithWritableLabel target, IPresenter targetPresenter)
            => ((IEditorPresenter)targetPresenter).SupportsInPlaceTextEditing && 
               target.AsAbstractObject.IsUserVisible &&
               !target.LabelPropertyDescriptor.IsReadOnly(target);

        protected override CommandResult InnerExecute(IObjectWithWritableLabel target, IPresenter presenter)
        {
            // Clears any id left by StartLabelEditingOnNewObject, so a rename started from this
            // command runs as an independent command.
            LabelCommands.repeatCommandId = Guid.Empty;

            ((IEditorPresenter)presenter).StartInPlaceTextEditingOnSelectedObject();

            return null;
        }

        public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            => mappings.RenameSelectedElementShortcutKey;
    }
}
