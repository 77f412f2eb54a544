/*
 * Renames model objects through a single undoable command and decides when a freshly created
 * object should go straight into in-place renaming. RenameObject skips unchanged names; otherwise
 * it runs a command whose body splits a backslash path off Resource names and then changes the
 * name property. The static field barz links the calls: StartRenameOnNewObject stores the last
 * command's repeat id before opening the editor, and RenameObject passes it to Command.Execute and
 * then clears it. The menu commands clear it before editing, so their renames pass Guid.Empty.
 */
using System;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.View;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Framework;

namespace ServiceStudio.Presenter.Commands
{
    public static class RenameCommands
    {
        public static void RenameObject(IPresenter presenter, IObjectWithWritableName obj, string newName)
        {
            IObjectWithWritableName command_target = obj;
            // The lambda reassigns this captured variable when it strips a path, so the name part
            // alone reaches ChangeProperty.
            string capturedNewName = newName;

            if (command_target.AsAbstractObject.Name != capturedNewName)
            {
                UndoManager.CancelCommandReopeningExpirationTime(presenter.Aggregator);

                // The command title is a looked-up string followed by the object kind's display
                // name. barz is passed as the repeat id, which is set only after
                // StartRenameOnNewObject.
                ServiceStudio.Commands.Command.Execute(presenter.GetPresenterContext(), global::StringResources.LookupString(280402) + command_target.AsAbstractObject.AbstractObjectKind.GetDisplayName(command_target.AsAbstractObject), () =>
                {
                    if (command_target is Resource resource2)
                    {
                        // Example: "Folder\File.txt" gives index 6, path "Folder" and name
                        // "File.txt"; a name with no backslash leaves the resource's path
                        // untouched.
                        int lastSlashIndex = (capturedNewName ?? string.Empty).LastIndexOf('\\');
                        if (lastSlashIndex != -1)
                        {
                            resource2.DeployAction = DeployAction.New;
                            string path = capturedNewName.Substring(0, lastSlashIndex);

                            // A path equal to this looked-up string is stored as null instead.
                            if (path == global::StringResources.LookupString(280426))
                                path = null;

                            resource2.Path = path;
                            capturedNewName = capturedNewName.Substring(lastSlashIndex + 1);
                        }
                    }

                    return PropertiesCommands.ChangeProperty(command_target.AsAbstractObject, command_target.NamePropertyDescriptor, capturedNewName, Guid.Empty, presenter);
                }, barz, false, false);
            }

            // The id is cleared whether or not the name changed, so a stored id serves only the
            // next RenameObject call.
            barz = Guid.Empty;
        }

        /// <summary>
        /// True only for a writable, non-empty name that is an AnonymousStructureAttribute or is
        /// the kind's fixed default name followed by an integer.
        /// </summary>
        public static bool ShouldStartRenameOnNewObject(IObjectWithWritableName obj)
        {
            if (obj.NamePropertyDescriptor.IsReadOnly(obj))
                return false;

            if (StringUtils.IsEmpty(obj.AsAbstractObject.Name))
                return false;

            AbstractObject current = obj.AsAbstractObject;

            if (current is AnonymousStructureAttribute)
                return true;

            string prefix = StringUtils.FixName(current.AbstractObjectKind.GetDefaultName(current), current.AbstractObjectKind.HasExtendedName);

            // With a prefix "Item", "Item2" parses and returns true, while "Item" (empty suffix)
            // and "ItemX" fail TryParse and return false.
            if (current.Name.StartsWith(prefix))
            {
                int index;
                if (!int.TryParse(current.Name.Substring(prefix.Length), out index))
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Expects an editor that supports in-place editing and, except for anonymous structure
        /// attributes, a selection holding exactly this object.
        /// </summary>
        public static void StartRenameOnNewObject(IObject obj, IEditorPresenter presenter)
        {
            BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(presenter.SupportsInPlaceTextEditing);

            if (!(obj is AnonymousStructureAttribute))
                BridaNia.RuntimeCommon.DebugExtensions.MustBe(((AbstractEditorWithSelectionPresenter)presenter).Selection.Single(), obj);

            // Saved here so the rename that the editing session ends in goes through RenameObject
            // with this repeat id.
            barz = UndoManager.GetCommandRepeatIdOfLastCommand(presenter.Aggregator);

            presenter.StartInPlaceTextEditingOnSelectedObject();
        }

        [Command(InteractionType.ContextMenu | InteractionType.ContextMenu | InteractionType.Menu, "Re_name",
            Icon = "ServiceStudio.Common/Images/Edit.png")]
        public sealed class Rename : AbstractRename<Rename, IObjectWithWritableName>
        {
            /// <summary>
            /// Offered only in an in-place-editing editor, for writable, user-visible names on
            /// objects that don't implement IObjectWithWritableLabel.
            /// </summary>
            protected override bool InnerAppliesTo(IObjectWithWritableName target, IPresenter targetPresenter)
            {
                if (targetPresenter is IEditorPresenter view && view.SupportsInPlaceTextEditing && !target.NamePropertyDescriptor.IsReadOnly(target))
                {
                    if (target.AsAbstractObject.IsUserVisible)
                    {
                        return !(target is IObjectWithWritableLabel);
                    }
                }

                return false;
            }
        }

        [Command(InteractionType.ContextMenu | InteractionType.ContextMenu | InteractionType.Menu, "Re_name", Icon = "ServiceStudio.Common/Images/Edit.png")]
        public sealed class RenameAdhocNodes : AbstractRename<RenameAdhocNodes, IObjectInAdhocTreeNode>
        {
            protected override bool InnerAppliesTo(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                // Single() throws unless exactly one tree node is selected, so the read-only check
                // assumes a single selection.
                return targetPresenter is IESpaceTreePresenter espacePresenter && espacePresenter.SupportsInPlaceTextEditing && (target.Object is AnonymousStructureAttribute) && !espacePresenter.SelectedNodes.Single().IsReadOnly;
            }
        }

        public abstract class AbstractRename<TConcreteType, TTargetType> : AutoRegistryCommand<TConcreteType, TTargetType> where TConcreteType : AutoRegistryCommand<TConcreteType, TTargetType>, new() where TTargetType : class, ICommandTarget
        {
            protected override CommandResult InnerExecute(TTargetType target, IPresenter presenter)
            {
                // Presenters that are not editors get no editing session, and the command still
                // returns null.
                if (presenter is IEditorPresenter view)
                {
                    // Clearing barz keeps an id left by StartRenameOnNewObject out of a rename
                    // started from the menu or shortcut.
                    RenameCommands.barz = Guid.Empty;

                    view.StartInPlaceTextEditingOnSelectedObject();
                }

                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.RenameSelectedElementShortcutKey;
            }
        }

        private static Guid barz;
    }
}
