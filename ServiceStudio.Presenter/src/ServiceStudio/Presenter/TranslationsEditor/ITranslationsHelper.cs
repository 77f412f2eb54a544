using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.TranslationsEditor;

/// <summary>
/// Builds and updates the translation entries shown by the translations editor.
/// </summary>
public interface ITranslationsHelper {
    /// <summary>
    /// Returns the visible translations for the corresponding eSpace and locale
    /// According to the Visibility Rule
    /// </summary>
    /// <param name="eSpace">An instance of ESpace</param>
    /// <param name="locale">An instance of a Locale</param>
    /// <returns>Returns a List of instances of TranslationEntry</returns>
    IList<TranslationEntry> GetVisibleTranslations(ESpace eSpace, Locale locale);

    /// <summary>
    /// Updates a list of Translations with the primary definition for a given locale
    /// </summary>
    /// <param name="translations">Current list of translations</param>
    /// <param name="newLocale">New locale</param>
    /// <returns>Returns the updated list of Translations</returns>
    IList<TranslationEntry> UpdateTranslationsLocale(IList<TranslationEntry> translations, Locale newLocale);
}
