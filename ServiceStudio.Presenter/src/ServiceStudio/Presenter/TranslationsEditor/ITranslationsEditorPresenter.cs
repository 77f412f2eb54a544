/*
 * Presenter for the translations editor: it exposes nullable filter state (locale, behavior,
 * scope) and search text, and takes calls that set a new view generation, replace the
 * translations, change the locale and close.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.TranslationsEditor;

public interface ITranslationsEditorPresenter : IEditorPresenter {
    Locale? CurrentLocale { get; }
    string SearchString { get; }
    TranslationBehavior? BehaviorSelected { get; }
    AbstractObject? FilterScope { get; }
    
    void UpdateViewGeneration(long newViewGeneration);
    void UpdateTranslations(List<TranslationEntry> newTranslations);
    void SetSelectedLocale(Locale? newLocale, bool calledFromProvider = false);
    void OnClose();
}
