/*
 * Lets the user swap one style class for another across a set of find results. It gathers the CSS
 * classes shared by every result's widget owner and offers them, minus the searched style, in an
 * element picker. If a class is picked, it applies the replacement and counts the outcomes.
 * Replace drives this flow and calls the two private helpers to build the picker list before the
 * dialog opens.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;

namespace ServiceStudio.Presenter {
    public class FindResultsPaneEntriesReplaceStyleService {
        const string ElementDialogTitle = "Search styles";
        const string ElementPickerTitle = "Styles";
        const string ElementPickerSearchPlaceholder = "styles";

        /// <summary>
        /// Returns (replaced, not replaced), e.g. 5 entries with 3 replaced gives (3, 2), or null
        /// if the picker yields no style. Every entry must be a FindResult, or the casts throw.
        /// </summary>
        public static BridaNia.RuntimeCommon.Pair<int, int> Replace(IAggregatorPresenter aggregator, string title, string styleToFind, Regex styleToFindRegex, IEnumerable<FindResultsPaneEntry> replacementList) {
            var appliedReplaceList = replacementList.Cast<FindResult>();

            var allCssClassAvailable = GetStyleClassesToReplace(replacementList);

            // Drops the searched style, ignoring case, so a class cannot be offered as its own
            // replacement.
            var elementPickerList = GetElementsForStyleEditor(allCssClassAvailable.Where(cssClass => !StringUtils.EqualsIgnoreCase(cssClass, styleToFind))).AsEnumerable();
            var preselectedElements = Enumerable.Empty<IPickerElement>();
            var dialogEntry = new ElementPickerProvider.TelemetryData { CommandTarget = Constants.StyleEditorName };
            var (presenter, elementPicker) = ElementPickerProvider.CreateElementPickerEditor(aggregator,
                                                                                  ElementDialogTitle,
                                                                                  title,
                                                                                  false,
                                                                                  ElementPickerTitle,
                                                                                  elementPickerList,
                                                                                  preselectedElements,
                                                                                  dialogEntry,
                                                                                  ElementPickerSearchPlaceholder);

            var styleToReplace = (string)ElementPickerProvider.PickElement(presenter, elementPicker, preselectedElements)?.Value;
            // An empty or missing pick returns before any replace, so nothing is modified.
            if (styleToReplace.IsNullOrEmpty()) return null;

            ReplaceCommands.ReplaceStyleUsages(aggregator, styleToFind, styleToFindRegex, styleToReplace, appliedReplaceList);

            // Reads each result's Replaced flag only after the replace step has run.
            int successfulReplaces = replacementList.Where(r => ((FindResult)r).Replaced).Count();
            return BridaNia.RuntimeCommon.Pair.Create(successfulReplaces, replacementList.Count() - successfulReplaces);
        }

        /// <summary>
        /// Keeps one owner per parent and intersects their stylesheet classes, e.g. {a,b,c} and
        /// {b,c,d} give {b,c}. Entries that are not web widget owners are skipped; if none remain,
        /// Aggregate throws on the empty sequence.
        /// </summary>
        private static IEnumerable<string> GetStyleClassesToReplace(IEnumerable<FindResultsPaneEntry> entries) {
            return entries.Select(entry => entry.LocationObject as IWebWidgetOwner)
                          .Distinct()
                          .Where(owner => owner != null)
                          .GroupBy(owner => ((IModelObject)owner).GetParent(), (parent, owners) => owners.First())
                          .Select(owner => ((IWidgetOwner)owner).ApplicableStyleSheet.AllCssClasses)
                          .Aggregate((first, second) => first.Intersect(second))
                          .ToArray();
        }

        /// <summary>
        /// Each class becomes a picker element with the class name as both text and value, all
        /// sharing one icon.
        /// </summary>
        private static IEnumerable<IPickerElement> GetElementsForStyleEditor(IEnumerable<string> clist) {
            var icon = Model.ModelExtensions.ToIcon(Constants.ElementIconClass);
            var reacheableClasses = new List<IPickerElement>();
            foreach (var element in clist) {
                reacheableClasses.Add(new PickerElement(element, element, null, true, false, false, icon));
            }
            return reacheableClasses;
        }
    }
}
