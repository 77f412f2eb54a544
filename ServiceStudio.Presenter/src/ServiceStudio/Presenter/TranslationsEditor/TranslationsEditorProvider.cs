/*
 * Opens the translations editor for a module. If an editor is already open for it, that editor is
 * reused. Otherwise a dialog, a presenter and a view are created and wired together. Display first
 * looks for an existing standalone editor, activates it, forwards any requested locale and stops
 * there. When none exists, it creates the dialog and view, builds the editor presenter around
 * them, hooks the presenter to the dialog's close event, configures the footer, loads the view,
 * and only then displays the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.TranslationsEditor
{
    public class TranslationsEditorProvider
    {
        private const string CANCEL = "Done";
        private const string HELP_ID_KEY = "HelpID";
        private const string TRANSLATIONS_EDITOR_PRESENTER_KEY = "TranslationsEditorPresenter";
        /// <summary>
        /// Help topic shown when the help footer action fires.
        /// </summary>
        private const int TRANSLATIONS_EDITOR_HELP_ID = 30298;

        private static string GetTitle(string eSpaceName) => StringResources.LookupString(183035) + eSpaceName;

        public static void Display(ESpace eSpace, IAggregatorPresenter aggregator, Locale selectedLocale = null)
        {
            var replacementPresenter = AggregatorPresenterExtensions.FindStandaloneEditorForProperty(aggregator, eSpace, null);
            if (replacementPresenter != null)
            {
                replacementPresenter.Activate();
                // The locale is forwarded only when one was requested. The child presenter is
                // found under the same key used when it was created below.
                if (selectedLocale is not null)
                {
                    (replacementPresenter.GetChildPresenter(StringResources.LookupString(181513)) as ITranslationsEditorPresenter)?.SetSelectedLocale(selectedLocale, true);
                }
                return;
            }

            var (dialogPresenter, dialog, view) = ((ITopLevelPresenter)aggregator).CreateDialog<ITranslationsEditorView>(StringResources.LookupString(181513), GetTitle(eSpace.SafeDisplayName()));

            var editorPresenter = PresenterFactory.Current.CreateTranslationsEditorPresenter(StringResources.LookupString(181513), eSpace, (IPresenter)dialogPresenter, view, new TranslationsHelper(), selectedLocale);
            // Without this subscription the editor presenter would not see the dialog closing.
            dialogPresenter.Closed += editorPresenter.OnClose;

            ConfigureDialogFooter(aggregator, dialog, dialogPresenter);

            // The view is loaded and the footer set up before Display, so the dialog opens already
            // populated.
            view.Load();
            dialogPresenter.Display();
        }

        private static void ConfigureDialogFooter(IAggregatorPresenter aggregator, IDialogView dialog, IDialogPresenter dialogPresenter)
        {
            dialog.Type = DialogType.Details;
            // The dialog asks for the actions through this callback, and each request builds a new
            // array.
            dialog.GetFooterActions += () => GetFooterActions().ToArray();
            dialog.FooterActionTriggered += actionId =>
            {
                // Action ids are matched against looked-up strings. Any other id, including the
                // left blank action, is ignored.
                if (actionId == StringResources.LookupString(181525))
                {
                    dialogPresenter.Close(false);
                }
                else if (actionId == StringResources.LookupString(181544))
                {
                    PresenterExtensions.ShowHelpTopic(aggregator, TRANSLATIONS_EDITOR_HELP_ID);
                }
            };
            // Refresh runs after both handlers are attached, so the dialog queries
            // GetFooterActions with the callbacks already in place.
            dialog.RefreshFooter();
        }

        /// <summary>
        /// Yields two actions: a left-aligned blank action whose label equals its id, and a
        /// right-aligned cancel action with no label.
        /// </summary>
        private static IEnumerable<DialogFooterAction> GetFooterActions()
        {
            yield return new DialogFooterAction()
            {
                id = StringResources.LookupString(181537),
                label = StringResources.LookupString(181537),
                actionType = DialogFooterActionType.Blank,
                alignment = DialogFooterActionAlignment.Left,
                isEnabled = true
            };

            yield return new DialogFooterAction()
            {
                id = StringResources.LookupString(181540),
                actionType = DialogFooterActionType.Cancel,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            };
        }
    }
}
