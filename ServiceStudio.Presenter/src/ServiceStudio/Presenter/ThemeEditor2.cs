/*
 * Opens a theme's CSS editor inside a modeless dialog window and never offers itself for merging.
 * CreateEditor asks the view provider for three linked views: the editor host, the dock that owns
 * the footer, and the inner theme editor view. It then creates the dialog presenter through a
 * factory callback that builds the theme editor presenter inside it. Footer buttons are built on
 * demand and routed by id to close the dialog or to reset styles. The inner presenter's reset
 * state refreshes the footer, and closing the dialog is passed on to it. Two helpers close open
 * CSS dialogs and send a reset-styles telemetry event.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    internal sealed class ThemeEditor2 : ObjectEditorPresenterBase<ThemeEditor2, ITheme>
    {
        /// <summary>
        /// The area the theme editor's footer actions report in their telemetry.
        /// </summary>
        private static class DialogViewTelemetryArea
        {
            // chosen: the tree holds no value for this
            public const string ThemeEditor = "ThemeEditor";
        }

        public override EditorType EditorKind => EditorType.StandaloneModeless;

        private const string CloseDialogLabelKey = "Close";
        private const string ResetDialogLabelKey = "Reset";
        private const string HelpDialogLabelKey = "Help";
        private const string ThemePresenterTitle = "Theme Editor";
        private const string ResetStylesLabelKey = "Reset Styles";
        public const string TelemetryResetStylesLabelKey = "Done";
        public const string ResetStylesDescription = "Reset all styles";

        protected override bool CanMerge(ITheme source, PropertyDescriptor property, MergeContext mergeContext)
        {
            return false;
        }

        protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string title, AbstractPresenter presenter, MergeContext mergeContext, ITheme source, PropertyDescriptor associatedPropertyDescriptor)
        {
            var parentPresenter = presenter.Aggregator;
            // The window title joins the theme name and the editor title, so a theme named "Base"
            // gives "Base Theme Editor".
            var (editorView, dockView, themeEditorView) = View.ViewImplementationProvider.Instance.CreateDialogWindowView<IThemeEditorView>(parentPresenter.View, $"{source.Name} {ThemePresenterTitle}", ThemeEditor.ThemeEditorInitialMessage);
            dockView.Type = DialogType.Information;

            // The callback receives the dialog presenter p, which becomes the parent of the theme
            // editor presenter it creates.
            var (editorPresenter, cssEditorPresenter) = PresenterFactory.Current.CreateDialogEditorWindow<IThemeEditorPresenter>(title, parentPresenter, editorView, p => PresenterFactory.Current.CreateThemeEditorPresenter(title, p, source, themeEditorView));

            // Reset Styles reads its enabled state from CanResetStyles each time the footer
            // actions are built, so the footer is refreshed whenever that state changes.
            cssEditorPresenter.CanResetStylesChanged += () => dockView.RefreshFooter();

            // A new array is built on every call, so each button's isEnabled shows current state
            // rather than the state when the dialog opened.
            dockView.GetFooterActions += () =>
                new[]
                {
                    new DialogFooterAction
                    {
                        // Footer ids are the keys that FooterActionTriggered switches on, so each
                        // id must equal one of the constants in the switch below.
                        id = CloseDialogLabelKey,
                        actionType = DialogFooterActionType.Link,
                        alignment = DialogFooterActionAlignment.Left,
                        isEnabled = true,
                        telemetryData = new DialogViewTelemetry
                        {
                            area = DialogViewTelemetryArea.ThemeEditor,
                        },
                    },
                    new DialogFooterAction
                    {
                        id = ResetStylesLabelKey,
                        label = ThemeEditor.ThemeEditorResetStyles,
                        actionType = DialogFooterActionType.Action,
                        alignment = DialogFooterActionAlignment.Right,
                        isEnabled = cssEditorPresenter.CanResetStyles,
                        telemetryData = new DialogViewTelemetry
                        {
                            area = DialogViewTelemetryArea.ThemeEditor,
                            label = ResetStylesDescription,
                        },
                    },
                    new DialogFooterAction
                    {
                        id = ResetDialogLabelKey,
                        label = ThemeEditor.ThemeEditorResetStylesDone,
                        actionType = DialogFooterActionType.Primary,
                        alignment = DialogFooterActionAlignment.Right,
                        isEnabled = true,
                        telemetryData = new DialogViewTelemetry
                        {
                            area = DialogViewTelemetryArea.ThemeEditor,
                        },
                    },
                };

            // Ids that match no case are ignored.
            dockView.FooterActionTriggered += id =>
            {
                switch (id)
                {
                    case HelpDialogLabelKey:
                        // Opens the help topic for the CSS editor's HelpId and passes along the
                        // description of the documentation shortcut.
                        Commands.HelpCommands.ShowHelpTopic(parentPresenter, cssEditorPresenter.HelpId, ShortcutKeysMappings.Current.OpenDocumentationShortcutKey.GetDescription());
                        break;

                    // Both the left Close link and the primary button, whose id is "Reset" but
                    // whose label is the "done" text, simply close the dialog.
                    case CloseDialogLabelKey:
                    case ResetDialogLabelKey:
                        editorPresenter.Close();
                        break;

                    case ResetStylesLabelKey:
                        cssEditorPresenter.ResetStyles();
                        break;
                }
            };

            // The inner CSS editor presenter is told when its host dialog closes.
            editorPresenter.Closed += cssEditorPresenter.HandleClose;

            // The pair returns the inner theme editor view rather than the dialog host view.
            return new Pair<AbstractEditorPresenter, IEditorView>(editorPresenter.AsEditorPresenter(), themeEditorView);
        }

        /// <summary>
        /// Looks only at direct children of the aggregator, taking those that are dialogs with an
        /// ICssEditorPresenter among their own children. After closing them, it creates the editor
        /// presenter for the theme again through the base class.
        /// </summary>
        public void CloseCssDialogs(AbstractPresenter presenter, MergeContext mergeContext, ITheme source)
        {
            // The dialogs that host a CSS editor are closed; each is a presenter whose children include it.
            var cssDialogs = presenter.Aggregator.ChildPresenters
                .Where(child => child is IDialogPresenter && child.ChildPresenters.Any(grandChild => grandChild is ICssEditorPresenter))
                .Cast<IDialogPresenter>()
                .ToList();
            foreach (var dialog in cssDialogs)
            {
                dialog.Close();
            }
            CreateEditorPresenter(presenter, mergeContext, source.AsAbstractObject, null, null, false);
        }

        /// <summary>
        /// Sends one generic statistics event named "Theme Editor - Reset styles" that carries the
        /// theme name and help id.
        /// </summary>
        public static void TrackThemeEvent(string themeName, string helpId)
        {
            const string telemetryAction = "Theme Editor - Reset styles";
            var parameters = new Telemetry.Data.TelemetryParameters
            {
                    // chosen: the tree holds no value for this (the keys name what they carry)
                    { "ThemeName", themeName },
                    { "ThemeHelpId", helpId }
            };
            Telemetry.SSTelemetry.Statistics.Generic(telemetryAction, parameters);
        }
    }
}
