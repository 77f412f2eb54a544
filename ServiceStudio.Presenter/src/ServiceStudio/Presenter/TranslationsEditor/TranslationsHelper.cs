/*
 * Builds and refreshes the rows shown in the translations editor, and maps TranslationBehavior
 * values to display strings and back. GetVisibleTranslations walks the module's text resources,
 * keeps those whose object kind marks them user-visible, and builds one entry per resource with
 * its current translation for the chosen locale. UpdateTranslationsLocale rebuilds existing
 * entries with translation values for another locale. The two static methods convert between
 * behavior values and looked-up strings, and throw on values they do not cover.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.TranslationsEditor
{
    public class TranslationsHelper : ITranslationsHelper
    {
        public IList<TranslationEntry> GetVisibleTranslations(ESpace eSpace, Locale locale)
        {
            var translations = new List<TranslationEntry>();

            //Add UI Translations
            eSpace.ApplyToTextResources((element, name, type, value) =>
                {
                    // Resources the object kind does not mark as user-visible get no row at all.
                    if (element.AbstractObjectKind.IsTranslationUserVisible(name, type, value))
                    {
                        var textResource = element.GetTextResource(name);

                        // The entry carries the behavior, source text, element path joined with a
                        // looked-up separator, resource name, translation and owning element. The
                        // property is set only for Default-type resources and is null for all
                        // others.
                        var translationEntry = new TranslationEntry(
                            element.GetTranslationBehavior(textResource, name),
                            value,
                            element.GetPath().StrCat(StringResources.LookupString(181721)),
                            name,
                            textResource != null ? textResource.GetTranslation(locale?.Culture) : string.Empty,
                            element,
                            type == TextResourceType.Default ? element.GetPropertyByName(name) : null);

                        translations.Add(translationEntry);
                    }
                });

            return translations;
        }

        /// <summary>
        /// Returns new entries in the same order and leaves the input list unchanged. Every field
        /// except the translation value is copied, and that value is re-read from the object's text
        /// resource for newLocale. Empty input gives an empty list.
        /// </summary>
        public IList<TranslationEntry> UpdateTranslationsLocale(IList<TranslationEntry> translations, Locale newLocale)
        {
            var updatedTranslations = new List<TranslationEntry>();

            foreach (var translation in translations)
            {
                var textResource = translation.Object.GetTextResource(translation.Identifier);
                var translationValue = textResource != null ? textResource.GetTranslation(newLocale?.Culture) : string.Empty;

                updatedTranslations.Add(new TranslationEntry(translation.Behavior, translation.Text, translation.Location, translation.Identifier, translationValue, translation.Object, translation.Property));
            }

            return updatedTranslations;
        }

        public static string GetDisplayName(TranslationBehavior behavior)
        {
            switch (behavior)
            {
                case TranslationBehavior.Mandatory:
                    return StringResources.LookupString(181565);
                case TranslationBehavior.NotUsed:
                    return StringResources.LookupString(181579);
                case TranslationBehavior.NotApplicable:
                    return StringResources.LookupString(181595);
                default:
                    // Only the three listed behaviors have display names. Any other value throws,
                    // with the value appended to the message.
                    throw new System.InvalidOperationException(StringResources.LookupString(181585) + behavior.ToString());
            }
        }

        public static TranslationBehavior? GetTranslationBehavior(string behavior)
        {
            // Four looked-up strings are accepted. The fourth maps to null, meaning no behavior.
            // Any other string, null included, throws with the input appended to the message.
            if (behavior == StringResources.LookupString(181641))
            {
                return TranslationBehavior.Mandatory;
            }
            if (behavior == StringResources.LookupString(181639))
            {
                return TranslationBehavior.NotUsed;
            }
            if (behavior == StringResources.LookupString(181655))
            {
                return TranslationBehavior.NotApplicable;
            }
            if (behavior == StringResources.LookupString(181677))
            {
                return null;
            }
            throw new System.InvalidOperationException(StringResources.LookupString(181665) + behavior);
        }
    }
}
