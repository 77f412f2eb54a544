/*
 * Builds and runs a dialog for choosing a locale. CreatePickerElementsFromCultures builds a tree
 * with a nameless root, one parent per language and that language's cultures beneath it.
 * GetInitialSelection picks the element for the property's current culture, falling back to the
 * root. CreateLocalePickerEditor wires the picker's confirm callback to set the property inside an
 * undoable command. PickLocale ties these together and turns the chosen element into a Locale
 * owned by the object's ESpace.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public class LocalePickerProvider
    {
        private const string ELEMENT_PICKER_TITLE = "Select Locale";
        private const string ELEMENT_PICKER_SEARCH_HINT = "Search locales";
        private const string ELEMENT_PICKER_LIST_TITLE = "Available locales:";
        private const string BUTTON_ID_PICKER = "locales";

        public static (IDialogPresenter dialogPresenter, IElementPickerPresenter elementPicker) CreateLocalePickerEditor(
            string id,
            AbstractPresenter parentPresenter,
            AbstractObject obj,
            PropertyDescriptor prop,
            IEnumerable<IPickerElement> rootElements,
            IEnumerable<IPickerElement> initialSelection)
            => ElementPickerProvider.CreateElementPickerEditor(
                    parentPresenter.Aggregator,
                    id,
                    ELEMENT_PICKER_TITLE,
                    false,
                    ELEMENT_PICKER_SEARCH_HINT,
                    rootElements,
                    initialSelection,
                    new ElementPickerProvider.TelemetryData { CommandTarget = TelemetryConstants.TelemetryMetrics.Target.ButtonPickLocale },
                    ELEMENT_PICKER_LIST_TITLE,
                    (elementPicker, selectedElements, correctionId) =>
                    {
                        // Runs on confirm. When prop is null nothing is written. Otherwise the
                        // value is set inside a command named "Set" plus the property's display
                        // name, passing correctionId through.
                        ServiceStudio.Undo.UndoManager.CancelCommandReopeningExpirationTime(parentPresenter.Aggregator);

                        if (prop != null)
                        {
                            Command.Execute(
                                elementPicker.GetPresenterContext(),
                                "Set " + prop.GetDisplayName(obj),
                                () =>
                                {
                                    // Only the first selected element is used.
                                    var locale = GetLocale(selectedElements.First(), obj);
                                    prop.SetValue(obj, locale);
                                },
                                correctionId);
                        }
                    },
                    obj,
                    prop
                    );

        /// <summary>
        /// Returns the elements whose culture matches the property's current Locale. If prop is
        /// null, the value is not a Locale, or its culture is null or has an empty name, it falls
        /// back to the first root element, which is the nameless root built by
        /// CreatePickerElementsFromCultures.
        /// </summary>
        public static IEnumerable<IPickerElement> GetInitialSelection(AbstractObject obj,
            PropertyDescriptor prop,
            IEnumerable<IPickerElement> rootElements)
        {
            if (prop != null)
            {
                var locale = prop.GetValue(obj) as Locale;

                if (locale?.Culture != null && !locale.Culture.Name.IsEmpty())
                {
                    return ElementPickerProvider.GetPickerElementsFromSelection(rootElements, locale.Culture.ToEnumerable(), GetCulture);
                }
            }

            return rootElements.First().ToEnumerable();
        }

        public static Locale PickLocale(string id, AbstractPresenter parentPresenter, AbstractObject obj, PropertyDescriptor prop)
        {
            var rootElements = CreatePickerElementsFromCultures();
            var initialSelection = GetInitialSelection(obj, prop, rootElements);

            var (dialogPresenter, elementPicker) = CreateLocalePickerEditor(id, parentPresenter, obj, prop, rootElements, initialSelection);
            IPickerElement result = ElementPickerProvider.PickElement(dialogPresenter, elementPicker, initialSelection);

            // A null result means no element was picked. A picked root element with a null value
            // also yields null through GetLocale.
            if (result == null)
            {
                return null;
            }

            return GetLocale(result, obj);
        }

        public static IEnumerable<IPickerElement> CreatePickerElementsFromCultures()
        {
            // fake parent element so we can get a element picker view without a single root
            var fakeRootElement = new PickerElement("", null);

            // group locales so cultures with same language are together
            var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures)
                .OrderBy(c => c.TwoLetterISOLanguageName)
                .ThenBy(c => c.Name)
                .ToArray();

            IPickerElement currentLanguageParent = null;
            string currentRootName = "";
            foreach (var culture in cultures)
            {
                if (culture.Name.IsEmpty())
                {
                    continue;
                }

                string elementDisplayName;
                // A new language parent starts whenever the language code changes from the
                // previous culture.
                if (currentLanguageParent == null || currentRootName != culture.TwoLetterISOLanguageName)
                {
                    // When the culture is the neutral one for its language (its name equals the
                    // code, e.g. fr), the parent is labelled with its long name.
                    if (culture.Name == culture.TwoLetterISOLanguageName)
                    {
                        elementDisplayName = culture.GetLongName();
                    }
                    else
                    {
                        // name is in English, get rid of the brackets and language code after the name
                        string englishName = culture.EnglishName;
                        // Subtracting 1 also drops the space before the bracket, so "French
                        // (France)" becomes "French". With no bracket, IndexOf gives -1, so the
                        // index is -2 and the full name is kept.
                        int iParenthesis = englishName.IndexOf("(") - 1;
                        if (iParenthesis >= 0)
                        {
                            englishName = englishName.Substring(0, iParenthesis);
                        }
                        // For example "fr - French" when the language has no neutral culture of
                        // its own in the sorted list.
                        elementDisplayName = culture.TwoLetterISOLanguageName + " - " + englishName;
                    }

                    currentLanguageParent = new PickerElement(elementDisplayName, culture, fakeRootElement, true, true,
                        icon: "ico-language".ToIcon());
                    currentRootName = culture.TwoLetterISOLanguageName;

                    // The parent already carries this culture as its value, so the culture is not
                    // added again as a child.
                    if (currentLanguageParent.Value != null)
                    {
                        continue;
                    }
                }
                else
                {
                    // if we've gotten to a case where two cultures have the same name, it's a bug in .NET
                    DebugExtensions.MustBeEqualTo(currentRootName, culture.TwoLetterISOLanguageName);
                    // Same language as the current parent: the culture becomes a child labelled
                    // with its long name.
                    elementDisplayName = culture.GetLongName();
                }

                // The result is discarded because the returned tree reaches the element only
                // through the parent given to the constructor.
                _ = new PickerElement(elementDisplayName, culture, currentLanguageParent, true, false,
                    icon: "ico-language".ToIcon());
            }

            // Returns just the nameless root; its value is null, so choosing it yields no locale.
            return fakeRootElement.ToEnumerable();
        }
        
        /// <summary>
        /// Returns null for the root element, whose value is null.
        /// </summary>
        private static CultureInfo GetCulture(IPickerElement pickerElement) => (CultureInfo)pickerElement.Value;

        private static Locale GetLocale(IPickerElement pickerElement, AbstractObject obj)
        {
            var locale = GetCulture(pickerElement);

            if (locale == null)
            {
                return null;
            }
            
            // Converts the culture into a Locale through the object's owning ESpace, which returns
            // an existing one or creates it.
            return obj.OwnerESpace.GetOrCreateLocale(locale);
        }
    }
}
