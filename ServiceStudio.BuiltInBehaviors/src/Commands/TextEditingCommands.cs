/*
 * Copy, cut and paste commands for text selections, shown in context menus and bound to the basic
 * shortcut keys, each with an alternative key from the mappings. Cut and paste handle
 * IManualTextSelectionCommandTarget targets directly, moving text between the runtime clipboard
 * and the SelectedText property, and leave other targets to their own CutText or PasteText. Copy
 * uses the target's CopyText except when an edit-mode widget has an empty selection, where it
 * copies the widget's whole text. Paste is not offered on edit-mode widgets at all. Each execute
 * returns null rather than a selection or open result.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
    public static class TextEditingCommands
    {
        /// <summary>
        /// Copy is the only one of the three whose attribute sets IsReadOnly; the ShortcutPosition
        /// values 1, 4 and 2 place copy, cut and paste within the basic shortcut group.
        /// </summary>
        [Command(
            InteractionType.ContextMenu,
            "_Copy", 
            "ServiceStudio.Common/Images/Copy.ico", 
            BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.CopyCtrlC,
             IsReadOnly = true,
             ShortcutGroup = ShortcutGroup.BasicShortcuts,
             ShortcutPosition = 1,
             ShortcutDescription = "Copy")
         ]
        public sealed class CopyText : AutoRegistryCommand<CopyText, ITextSelectionCommandTarget>
        {
            /// <summary>
            /// Targets with manual selection need selected text, except widgets in edit mode, which
            /// copy the whole text on an empty selection.
            /// </summary>
            protected override bool InnerCanExecute(ITextSelectionCommandTarget target)
            {
                var manualTextSelectionCommandTarget = target as IManualTextSelectionCommandTarget;
                // Example: a manual target whose SelectedText is empty and that is not an
                // edit-mode widget fails both inner tests, so copy is disabled.
                return manualTextSelectionCommandTarget == null ||
                    (!manualTextSelectionCommandTarget.SelectedText.IsEmpty() ||
                     (target is IWidgetWithEditableTextInEditModeCommandTarget));
            }

            protected override CommandResult InnerExecute(ITextSelectionCommandTarget target)
            {
                // The empty-selection test reads SelectedText from the edit-mode widget interface
                // itself, not from the manual-selection cast used in InnerCanExecute.
                var editableTextInEditModeTarget = target as IWidgetWithEditableTextInEditModeCommandTarget;
                // An edit-mode widget with nothing selected copies its full text instead of an
                // empty string.
                if(editableTextInEditModeTarget != null && editableTextInEditModeTarget.SelectedText.IsEmpty())
                {
                    // Writes the widget's Text straight to the runtime clipboard, bypassing the
                    // target's own CopyText.
                    Runtime.Instance.CopyToClipboard(null, editableTextInEditModeTarget.WidgetWithEditableText.Text, null);
                }
                else
                {
                    // All other cases, including edit-mode widgets with a selection, let the
                    // target copy its own selection.
                    target.CopyText();
                }
                return null;
            }

            /// <summary>
            /// Alternative key taken from the supplied mappings, alongside the CopyCtrlC key fixed
            /// in the attribute.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetAlternativeShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CopyAlternativeShortcutKey;
            }
        }

        [Command(InteractionType.ContextMenu,
            "Cu_t",
            "ServiceStudio.Common/Images/Cut.ico",
            BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.CutCtrlX,
            ShortcutGroup = ShortcutGroup.BasicShortcuts,
            ShortcutPosition = 4,
            ShortcutDescription = "Cut")]
        public sealed class CutText : AutoRegistryCommand<CutText, ITextSelectionCommandTarget>
        {
            /// <summary>
            /// Manual-selection targets need a writable mode and non-empty selection; other targets
            /// always allow it.
            /// </summary>
            protected override bool InnerCanExecute(ITextSelectionCommandTarget target)
            {
                // Unlike copy, cut has no edit-mode exception: an empty manual selection disables
                // it, and so does read-only mode.
                var manualTextSelectionCommandTarget = target as IManualTextSelectionCommandTarget;
                return manualTextSelectionCommandTarget == null ||
                    (!manualTextSelectionCommandTarget.ReadOnlyMode && !manualTextSelectionCommandTarget.SelectedText.IsEmpty());
            }

            protected override CommandResult InnerExecute(ITextSelectionCommandTarget target)
            {
                var manualTextSelectionCommandTarget = target as IManualTextSelectionCommandTarget;
                // Edit-mode widgets cut through their own target; other manual targets copy, then
                // clear the selection by setting it to null.
                if (manualTextSelectionCommandTarget != null && !(target is IWidgetWithEditableTextInEditModeCommandTarget))
                {
                    Runtime.Instance.CopyToClipboard(null, manualTextSelectionCommandTarget.SelectedText, null);
                    manualTextSelectionCommandTarget.SelectedText = null;
                }
                else
                {
                    // Edit-mode widgets and targets without manual selection cut through their own
                    // CutText.
                    target.CutText();
                }
                return null;
            }

            /// <summary>
            /// As with copy, the alternative cut key comes from the mappings.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetAlternativeShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.CutAlternativeShortcutKey;
            }
        }

        /// <summary>
        /// Among these three commands, only paste sets ThrowExceptionOnAccessDenied to false.
        /// </summary>
        [Command(InteractionType.ContextMenu,
            "_Paste",
            "ServiceStudio.Common/Images/Paste.ico",
            BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Paste,
            ShortcutGroup = ShortcutGroup.BasicShortcuts,
            ShortcutPosition = 2,
            ShortcutDescription = "Paste",
             ThrowExceptionOnAccessDenied = false)]
        public sealed class PasteText : AutoRegistryCommand<PasteText, ITextSelectionCommandTarget>
        {
            /// <summary>
            /// Edit-mode widgets never get this paste command.
            /// </summary>
            protected override bool InnerAppliesTo(ITextSelectionCommandTarget target)
            {
                // Because edit-mode widgets are excluded here, InnerExecute below never has to
                // deal with them.
                return !(target is IWidgetWithEditableTextInEditModeCommandTarget);
            }

            protected override bool InnerCanExecute(ITextSelectionCommandTarget target)
            {
                var manualTextSelectionCommandTarget = target as IManualTextSelectionCommandTarget;
                // Both branches require clipboard text; manual targets must also be writable.
                return manualTextSelectionCommandTarget != null ?
                    (!manualTextSelectionCommandTarget.ReadOnlyMode && Runtime.Instance.HasClipboardTextData()) :
                    Runtime.Instance.HasClipboardTextData();
            }

            protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var manualTextSelectionCommandTarget = target as IManualTextSelectionCommandTarget;
                if (manualTextSelectionCommandTarget != null)
                {
                    // The text is read once and used for both the empty check and the assignment;
                    // under any other clipboard implementation it is assigned even when empty.
                    string clipboardTextData = Runtime.Instance.GetClipboardTextData();
                    // With the system-tracked clipboard, empty text is reported as a skipped paste
                    // and leaves the selection unchanged.
                    if (Runtime.Instance.ClipboardImplementation == ClipboardImplementation.SystemTracked && StringUtils.IsEmpty(clipboardTextData))
                    {
                        ClipboardManager.ReportPasteSkippedWithoutText(target);
                        return null;
                    }

                    // Assigning the clipboard text replaces the current selection.
                    manualTextSelectionCommandTarget.SelectedText = clipboardTextData;
                }
                else
                {
                    // Targets without manual selection paste through their own PasteText;
                    // InnerCanExecute has already required clipboard text for them.
                    target.PasteText();
                }
                return null;
            }

            /// <summary>
            /// Alternative paste key, taken from the mappings like those of copy and cut.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetAlternativeShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                return mappings.PasteAlternativeShortcutKey;
            }
        }
    }
}
