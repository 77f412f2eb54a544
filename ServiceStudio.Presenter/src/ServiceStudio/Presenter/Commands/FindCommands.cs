/*
 * Runs Find and Replace searches over the model and sends each hit to a results pane.
 * ExecuteFindCommand collects the search text and options from the editor selection, the saved
 * settings, a recorded playback, unit-test settings or the Find and Replace dialog. It then opens
 * a results pane and calls FindInProperty. FindInProperty and FindInObject both go through
 * RunFindOperation, which runs the lazily produced search actions either as a cancellable slow
 * operation or inline, passing each FindResult to FindExecution.ProcessResult. GetFindTextRegex
 * keeps compiled patterns in FindRegexCache, so repeated searches with the same options reuse one
 * Regex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.FindAndReplace;
using ServiceStudio.UserSettings;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class FindCommands
    {
        private const string UsagesCountFormat = "{0} usages";
        private const string ReplaceStyleUsagesPrompt = "Replace '{0}' style usages with";
        private const string ReplaceUsagesPrompt = "Replace {0} usages with";
        private const string StyleUsageSearchLabel = "'{0}' usage in Style Classes";
        private const string SearchingInLabelFormat = "Searching for '{0}' in {1}";
        private const string ModuleLabel = "Module";

        /// <summary>
        /// Checks the active editor's selection sources in a fixed order: an editable text widget
        /// in edit mode, then a language input, then a property editor. A property editor's text is
        /// used only when it is non-empty. Returns null when no editor is active or none of these
        /// cases applies.
        /// </summary>
        public static string GetSelectedText(IAggregatorPresenter aggregator)
        {
            string selectionText = null;
            IEditorPresenter selectedEditor = aggregator.ActiveEditor;
            if (selectedEditor != null)
            {
                if (selectedEditor.CommandTarget is IWidgetWithEditableTextInEditModeCommandTarget commandTarget)
                {
                    selectionText = commandTarget.SelectedText;
                }
                else if (selectedEditor is ILanguageInputPresenter languageInputPresenter)
                {
                    selectionText = languageInputPresenter.SelectedText;
                }
                else if (selectedEditor is IPropertyEditorPresenter propertyEditor)
                {
                    string langText = PropertiesService.GetSelectedText(propertyEditor);
                    if (!StringUtils.IsEmpty(langText))
                    {
                        selectionText = langText;
                    }
                }
            }

            // Carriage returns are removed before trimming, so a selection of "foo\r\n" becomes
            // "foo\n" and then "foo". A null selection stays null.
            return selectionText?.Replace("\r", null)?.Trim();
        }


        /// <summary>
        /// Always returns null, including when the dialog is cancelled, so callers get no result
        /// object from this command.
        /// </summary>
        private static CommandResult ExecuteFindCommand(IAggregatorPresenter aggregator)
        {
            string selectionText = GetSelectedText(aggregator);
            string activeFindText;
            // An empty selection falls back to the last saved search text, so the dialog opens
            // pre-filled with it.
            if (StringUtils.IsEmpty(selectionText))
            {
                activeFindText = Settings.Instance.FindString;
            }
            else
            {
                activeFindText = selectionText;
            }

            bool isFind = true;
            bool matchCase = Settings.Instance.FindMatchCase;
            bool matchWholeWord = Settings.Instance.FindMatchWholeWord;
            // Outside unit tests the dialog opens with local scope unchecked, whatever was saved.
            bool localScope = Runtime.Instance.RunningUnitTests ? Settings.Instance.FindLocalScope : false;
            AbstractObject context = aggregator.SelectedEditor?.ObjectInEdition;
            PropertyDescriptor property = aggregator.SelectedEditor?.PropertyInEdition;
            string findScope;
            if (context == null)
            {
                findScope = null;
            }
            else
            {
                // The label shows the element that owns the edited property. When the owner is
                // reached through a nested element, that element's display name for its property
                // is appended after a separator string.
                Pair<AbstractObject, Pair<AbstractObject, PropertyDescriptor>> scopeOwner = PresenterExtensions.ResolvePropertyOwnerFlagged(context, property, MergeContext.FIND, true);
                if (scopeOwner.Second == null)
                {
                    findScope = scopeOwner.First.DisplayNameWithKind();
                }
                else
                {
                    findScope = scopeOwner.First.DisplayNameWithKind() + StringResources.LookupString(287211) + scopeOwner.Second.Second.GetDisplayName(scopeOwner.Second.First);
                }
            }

            // Holds the replacement text, not a context name. It stays empty during playback, so a
            // replay never performs a replace.
            string contextName = string.Empty;

            if (Runtime.Instance.Playbacker.IsRunning)
            {
                activeFindText = Runtime.Instance.Playbacker.HandleFindTextInfo(out matchCase, out matchWholeWord, out localScope);
            }
            else if (Runtime.Instance.RunningUnitTests)
            {
                activeFindText = Settings.Instance.FindString;
                matchCase = Settings.Instance.FindMatchCase;
                matchWholeWord = Settings.Instance.FindMatchWholeWord;
                localScope = Settings.Instance.FindLocalScope;
                isFind = Settings.Instance.IsFind;
                contextName = Settings.Instance.ReplaceString;
            }
            else
            {
                FindAndReplaceResults result = FindAndReplaceDialog.ShowFindAndReplaceDialog(aggregator, activeFindText, findScope, matchCase, matchWholeWord, localScope);
                if (result == null)
                {
                    // A null dialog result means the user closed the dialog without searching.
                    return null;
                }

                if (!result.FindText.IsNullOrEmpty())
                {
                    Settings.Instance.MruFindText.AddFirst(result.FindText);
                }

                if (!result.ReplaceText.IsNullOrEmpty())
                {
                    Settings.Instance.MruReplaceText.AddFirst(result.ReplaceText);
                }

                activeFindText = result.FindText;
                contextName = result.ReplaceText;
                matchCase = result.MatchCase;
                matchWholeWord = result.MatchWholeWord;
                localScope = result.LocalScopeSelected;
                isFind = result.IsFind;

                if (Runtime.Instance.Recorder.IsActive)
                {
                    Runtime.Instance.Recorder.RecordFindTextInfo(activeFindText, matchCase, matchWholeWord, localScope);
                }

                Settings.Instance.FindString = activeFindText;
            }

            // Newlines are removed even from text that came from playback or settings, so the
            // regex is always built from single-line text.
            activeFindText = StringUtils.RemoveNewLines(activeFindText);
            // Without local scope, the search falls back to the whole active module (ActiveESpace)
            // and the pane shows the default prompt instead of a scope label.
            if (!localScope)
            {
                findScope = null;
                context = null;
                property = null;
            }

            var resultsPane = CreateFindResultsPane(aggregator, activeFindText, contextName, findScope);
            FindInProperty(aggregator, findScope, context ?? aggregator.ActiveESpace, property, resultsPane, activeFindText, matchCase, matchWholeWord);

            // A replace runs only after the search has filled the pane, only in replace mode, and
            // only with non-empty replacement text.
            if (!contextName.IsNullOrEmpty() && !isFind)
            {
                resultsPane.ReplaceWith();
            }

            return null;
        }

        internal static IFindResultsPanePresenter CreateFindResultsPane(IAggregatorPresenter aggregator, string activeFindText, string contextName, string findScope)
        {
            var findContext = new FindContext3
            {
                DefaultReplacement = contextName,
                Presenter = aggregator,
                FindText = activeFindText,
                FilterText = findScope
            };

            IBottomPanePresenter bottomPane = aggregator.Concrete().BottomPanePresenter;
            findContext.DefaultPromptText = StringResources.LookupString(287209);
            // Produces the description as prefix, truncated search text, separator, then either
            // the scope label or the default prompt when there is no scope.
            string resultsPaneDescription = StringResources.LookupString(287202) + TruncateDisplayName(activeFindText) + StringResources.LookupString(287200) + (StringUtils.IsEmpty(findScope) ? findContext.DefaultPromptText : findScope);

            return bottomPane.GetFindResultsPanePresenter(aggregator.ActiveESpace, resultsPaneDescription, findContext.ReplaceWithWarnings, false);
        }

        [DoNotObfuscate]
        internal static void FindInProperty(IAggregatorPresenter aggregator, string findScope, AbstractObject filterByModelElement, PropertyDescriptor filterByModelElementProperty, IFindResultsHolder resultsPane, string activeFindText, bool matchCase, bool matchWholeWord)
        {
            var findContext = new PropertyFindContext2
            {
                Scope = filterByModelElement,
                Property = filterByModelElementProperty,
                FindPattern = activeFindText,
                MatchCase = matchCase,
                WholeWord = matchWholeWord
            };

            // The progress label names the scope, or "Module" when the search covers the whole
            // module. Results are never cut off at the first hit.
            RunFindOperation(aggregator, $"Searching for '{TruncateDisplayName(activeFindText)}' in {(!StringUtils.IsEmpty(findScope) ? findScope : ModuleLabel)}", resultsPane, findContext.CreatePropertyActions, false, true, default(CancellationToken));
        }

        [DoNotObfuscate]
        internal static void FindInObject(IAggregatorPresenter aggregator, AbstractObject context, IFindResultsHolder resultsPane, bool searchDescendents, bool searchInFunctionalOverloads = true, CancellationToken cancellationToken = default(CancellationToken))
        {
            var findContext = new ObjectFindContext
            {
                Root = context,
                IncludeReferers = searchDescendents,
                CancellationToken = cancellationToken
            };

            // The searchDescendents flag is also passed as stopAtFirstResult, so a search that
            // includes referers stops after the first action that yields a result.
            RunFindOperation(aggregator, $"Searching for '{TruncateDisplayName(context.DisplayNameWithKind())}' usages", resultsPane, findContext.CreateObjectActions, searchDescendents, searchInFunctionalOverloads, cancellationToken);
        }

        private static FindResult CreateFindResult(FindResult parent, AbstractObject resultContent, PropertyDescriptor resultContentProperty, TextSelection selection, Regex regex, AbstractObject unmergedSubject, int resultCounter, GetReplacementFunc getReplacement, GetTextSelection getTextSelection, bool supportsTextReplace)
        {
            // A match on a link's target is attributed to the link's parent, with the link and
            // property as the inner pair. Every other property is resolved to its owner in the
            // same way the dialog scope is.
            Pair<AbstractObject, Pair<AbstractObject, PropertyDescriptor>> containingElement = resultContentProperty == AbstractLink.TargetNodePropertyDescriptor
                                                                        ? Pair.Create(resultContent.GetParent(),
                                                                                          Pair.Create(resultContent, resultContentProperty))
                                                                        : PresenterExtensions.ResolvePropertyOwnerFlagged(resultContent, resultContentProperty, MergeContext.FIND, true);
            return new FindResult(
                parent,
                containingElement.First,
                resultContent,
                resultContentProperty,
                containingElement.Second.First,
                containingElement.Second.Second,
                selection, regex, unmergedSubject, resultCounter, getReplacement, getTextSelection, supportsTextReplace);
        }

        private static void RunFindOperation(IAggregatorPresenter aggregator, string progressMessage, IFindResultsHolder resultsPane, Func<Action<FindResult>, IEnumerable<Action>> runFind, bool stopAtFirstResult, bool showProgress = true, CancellationToken cancellationToken = default(CancellationToken))
        {
            var execution = new FindExecution
            {
                Presenter = aggregator,
                ResultsHolder = resultsPane,
                ActionsProvider = runFind
            };
            // Collects the (element, owner/property, selection/regex) triplets that ProcessResult
            // has seen, so one match is not reported twice.
            execution.Matches = new HashSet<Triplet<AbstractObject, Pair<AbstractObject, PropertyDescriptor>, Pair<TextSelection, Regex>>>();
            execution.ResultCallback = execution.ProcessResult;

            // With progress shown and a cancellable pane, the actions run inside a slow operation
            // driven by ScheduleRefresh. A false return from it means the run was stopped, and the
            // pane is told so instead of being told the search completed.
            if (showProgress && resultsPane.SupportsCancel)
            {
                if (!RuntimeImplementation.DoVerySlowOperation(aggregator, new VerySlowOperation(VerySlowOperationId.FindUsages, progressMessage, execution.ScheduleRefresh, false, null, null, null, null, null, false, false), null))
                {
                    resultsPane.NotifyFindStopped();
                    return;
                }

                resultsPane.NotifyFindCompleted();
                return;
            }

            // runFind produces its actions lazily, so the checks run between actions. An action
            // that has started always finishes.
            foreach (Action work in runFind(execution.ResultCallback))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                // The check runs before each action, so the action that produced the first result
                // completes and only the later ones are skipped. Neither NotifyFindStopped nor
                // NotifyFindCompleted is called in this path.
                if (resultsPane.HasResults && stopAtFirstResult)
                {
                    return;
                }

                work();
            }
        }

        private static void ReportSelectionMatches(AbstractObject containerObject, PropertyDescriptor property, Action<FindResult> findResultAccepter, Regex regex)
        {
            var locator = new PropertySelectionLocator { Property = property };
            // Numbers each match within one property starting at zero, so three matches in the
            // same text get 0, 1 and 2.
            int partialResultCounter = 0;
            foreach (TextSelection selection in EnumerateTextSelections(containerObject, property, regex))
            {
                // No replacement function is given, and whether text can be replaced is left to
                // the property itself.
                findResultAccepter(CreateFindResult(null, containerObject, property, selection, regex, null, partialResultCounter, null, locator.GetSelectionAt, property.SupportsTextReplace));
                partialResultCounter++;
            }
        }

        public static Regex GetFindTextRegex(string textToFind, bool matchCase, bool matchWholeWord)
        {
            // The cache key is the exact text plus both flags, so the same text with different
            // case options gets its own compiled Regex.
            Triplet<string, bool, bool> key = Triplet.Create(textToFind, matchCase, matchWholeWord);
            if (FindRegexCache.TryGetValue(key, out Regex regex))
            {
                return regex;
            }

            RegexOptions options = RegexOptions.Compiled;
            if (!matchCase)
            {
                options |= RegexOptions.IgnoreCase;
            }

            if (matchWholeWord)
            {
                // The text is escaped, so characters such as "." or "*" match only themselves.
                // Whole-word mode wraps the escaped text in the same looked-up string on both
                // sides.
                regex = new Regex(StringResources.LookupString(286779) + Regex.Escape(textToFind) + StringResources.LookupString(286779), options);
            }
            else
            {
                regex = new Regex(Regex.Escape(textToFind), options);
            }

            FindRegexCache.Add(key, regex);
            return regex;
        }

        public static Regex GetFindStyleUsageRegex(string styleToFind)
        {
            // Style names are always matched case-sensitively and as whole words.
            return GetFindTextRegex(styleToFind, true, true);
        }

        private static AbstractObject FindSingleChildOfType<TChild>(AbstractObject parent, AbstractObject target) where TChild : AbstractObject
        {
            var finder = new ChildFinder<TChild> { Target = target };
            // SingleOrDefault returns null when no child matches and throws when more than one
            // does.
            return parent.GetDirectChildrenOfType<TChild>().SingleOrDefault(finder.MatchesKind);
        }

        private static AbstractObject FindSingleChildByKey<TChild>(AbstractObject parent, AbstractObject target) where TChild : AbstractObject
        {
            var finder = new ChildByKeyFinder<TChild> { Target = target };
            return parent.GetDirectChildrenOfType<TChild>().SingleOrDefault(finder.MatchesName);
        }

        private static AbstractObject GetRoleException(AbstractObject element, AbstractObject target)
        {
            // Returns null for any element that is not a role.
            AbstractRole role = element as AbstractRole;
            if (role != null)
            {
                return role.RoleException;
            }

            return null;
        }

        private static bool IsPlaceholderProperty(this PropertyDescriptor property)
        {
            return property == ServiceStudio.Model.WebWidgets.PlaceholderArgument.PlaceholderPropertyDescriptor
                || property == ServiceStudio.Model.NRWebWidgets.PlaceholderArgument.PlaceholderPropertyDescriptor;
        }

        private static bool IsMatchableProperty(PropertyDescriptor property, AbstractObject owner, AbstractObject target)
        {
            // A link target is always matchable.
            if (property == AbstractLink.TargetNodePropertyDescriptor)
            {
                return true;
            }

            if (property == Argument.ParameterPropertyDescriptor)
            {
                // An argument bound to the target parameter matches only while it has no value. An
                // argument bound to anything else always matches.
                Argument argument = (Argument)owner;
                if (argument.Parameter != null && argument.Parameter == target as IInputParameter)
                {
                    return argument.Value == null;
                }

                return true;
            }

            if (property == EventFilter.AttributePropertyDescriptor)
            {
                // This applies the same rule as for arguments, with the filtered attribute in
                // place of the parameter.
                EventFilter eventFilter = (EventFilter)owner;
                if (eventFilter.Attribute != null && eventFilter.Attribute == target as AbstractEntityAttribute)
                {
                    return eventFilter.Value == null;
                }

                return true;
            }

            if (property.IsPlaceholderProperty())
            {
                // A placeholder matches only when its widget has no child widgets. The cast
                // assumes the owner is a widget.
                return ((AbstractWidget)owner).GetChildWidgets().IsEmpty();
            }

            return false;
        }

        private static bool IsFindableObject(AbstractObject element)
        {
            if (element is DiagramEntity || element is DataSetImplicitParameter || element is AttributeReference)
            {
                return true;
            }

            if (element is ServiceStudio.Model.WebWidgets.TableRecordsHeaderRow)
            {
                // A records header row is findable only while it is hidden from the user.
                return !element.IsUserVisible;
            }

            return false;
        }

        private static bool IsPropertyMatchForObject(AbstractObject element, PropertyDescriptor property)
        {
            // Debug check that the property is hidden on this element. Only an argument's
            // parameter property counts as a match here.
            DebugExtensions.MustBeFalse(property.IsUserVisible(element));
            if (element is Argument)
            {
                return property == Argument.ParameterPropertyDescriptor;
            }

            return false;
        }
    }
}
