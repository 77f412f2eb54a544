/*
 * Defines three Delete-interaction commands, for an Argument, a SwitchCondition and a
 * RecordLiteralField, that remove the element only when it reports itself unused. All three follow
 * the same pattern on the PropertyCommand base. InnerAppliesTo gates on IsUnused, InnerExecute
 * calls Delete on the element and returns null, and the two shortcut getters return the delete
 * keys from the supplied mappings. None of them read the PropertyDescriptor or presenter
 * arguments.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter.Commands
{
    public static class DeleteUnusedCommands
    {
        /// <summary>
        /// The attribute gives the menu label, with a tab before the Del key hint, and an icon
        /// path, but the actual keys come from the mappings returned below.
        /// </summary>
        [Command(InteractionType.Delete, "Delete\tDel", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteUnusedArgumentFromAction : PropertyCommand<DeleteUnusedArgumentFromAction, Argument>
        {
            /// <summary>
            /// Taking the key from the mappings object means that a remapped delete key applies to
            /// this command as well.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteAlternativeShortcutKey;
            }

            #region protected members

            /// <summary>
            /// Only an argument whose IsUnused is true is offered this command, so a used argument
            /// is never deleted through it.
            /// </summary>
            protected override bool InnerAppliesTo(Argument arg, PropertyDescriptor prop)
            {
                return arg.IsUnused;
            }

            protected override CommandResult InnerExecute(Argument arg, PropertyDescriptor prop, IPresenter targetPresenter)
            {
                // IsUnused is not checked again here; the only guard is in InnerAppliesTo.
                arg.Delete();
                // A null CommandResult is returned, the same as by the other two commands in this
                // file.
                return null;
            }

            #endregion
        }

        /// <summary>
        /// Same pattern as DeleteUnusedArgumentFromAction, applied to switch conditions.
        /// </summary>
        [Command(InteractionType.Delete, "Delete\tDel", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteUnusedSwitchCondition : PropertyCommand<DeleteUnusedSwitchCondition, SwitchCondition>
        {
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteAlternativeShortcutKey;
            }

            #region protected members

            protected override bool InnerAppliesTo(SwitchCondition cond, PropertyDescriptor prop)
            {
                return cond.IsUnused;
            }

            protected override CommandResult InnerExecute(SwitchCondition cond, PropertyDescriptor prop, IPresenter targetPresenter)
            {
                cond.Delete();
                return null;
            }

            #endregion
        }

        /// <summary>
        /// Same pattern again, applied to record literal fields.
        /// </summary>
        [Command(InteractionType.Delete, "Delete\tDel", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteUnusedRecordLiteralField : PropertyCommand<DeleteUnusedRecordLiteralField, RecordLiteralField>
        {
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteAlternativeShortcutKey;
            }

            #region protected members

            protected override bool InnerAppliesTo(RecordLiteralField field, PropertyDescriptor prop)
            {
                return field.IsUnused;
            }

            protected override CommandResult InnerExecute(RecordLiteralField field, PropertyDescriptor prop, IPresenter targetPresenter)
            {
                field.Delete();
                return null;
            }

            #endregion
        }
    }
}
