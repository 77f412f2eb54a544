/*
 * Two context-menu commands open the translations editor: one on a Locale, which passes that
 * locale along, and one on a folder, which passes null instead. Both share the same availability
 * rule. Modules not on the new runtime always qualify. New-runtime modules qualify only when the
 * client-side multilingual feature can be used for the module's aggregator. The folder command
 * also applies only to folders named as the translations folder.
 */
using ServiceStudio.Commands;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.Presenter.TranslationsEditor;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter.Commands {
	
	public static class TranslationCommands {

        #region DisplayTranslationsDialog

        [Command(InteractionType.ContextMenu, "Edit _Translations...", Images.LocaleIco, ShortcutKey.TranslationsEditor)]
        public sealed class DisplayTranslationsDialog :
            AutoRegistryCommand<DisplayTranslationsDialog, Locale> {

            protected override bool InnerAppliesTo(Locale target, IPresenter targetPresenter) {
                ESpace eSpace = target.OwnerESpace;
                // Short-circuits, so the aggregator lookup and the feature check run only for
                // new-runtime modules.
                return !eSpace.IsNewRuntime || ModelFeatures.ModelFeatures.MultilingualClientSide.CanBeUsedInServiceStudio(Runtime.Instance.GetAggregator(eSpace));
            }

            protected override CommandResult InnerExecute(Locale target, IPresenter targetPresenter) {
                // The locale's parent is the owner passed to the editor, and the clicked locale
                // itself is the third argument.
                TranslationsEditorProvider.Display(target.Parent, targetPresenter.Aggregator(), target);
                return null;
            }
        }

        #endregion

        #region DisplayTranslationsDialogFromFolder

        [Command(InteractionType.ContextMenu, "Edit _Translations...", Images.LocaleIco)]
        public sealed class DisplayTranslationsDialogFromFolder :
            AutoRegistryCommand<DisplayTranslationsDialogFromFolder, Model.IFolder> {

            protected override bool InnerAppliesTo(Model.IFolder target) {
                switch (target.Name) {
                    case NameConstants.TranslationsFolder: {
                        // A translations folder whose parent is not an ESpace, or is an ESpace on
                        // the old runtime, falls through to true.
                        if (target.Parent is ESpace eSpace  && eSpace.IsNewRuntime) {
                            return ModelFeatures.ModelFeatures.MultilingualClientSide.CanBeUsedInServiceStudio(Runtime.Instance.GetAggregator(eSpace));
                        }
                        return true;
                    }
                    default: {
                        return false;
                    }
                }
            }

            protected override CommandResult InnerExecute(Model.IFolder target, IPresenter targetPresenter) {
                // Passes null where the Locale command passes the clicked locale.
                TranslationsEditorProvider.Display((ESpace) target.Parent, targetPresenter.Aggregator(), null);
                return null;
            }
        }

        #endregion

	}

}
