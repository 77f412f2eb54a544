/*
 * Supports find and replace over model objects. Small context classes hold the settings of one
 * search and turn them into lazy sequences of actions, and each action reports FindResult values
 * through a callback. FindExecution runs those actions in order and stops between actions when its
 * token is cancelled. It passes on only results whose key it has not seen before.
 * TextMatchEnumerable runs a regex over the string form of one property, and the locators find a
 * stored match again by its position in the current text of a property or expression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class FindCommands
    {
        private sealed partial class FindContext3
        {
            public string DefaultReplacement;
            public IAggregatorPresenter Presenter;
            public string FindText;
            public string FilterText;
            public string DefaultPromptText;

            /// <summary>
            /// Returns null when there is no replacement text, when the replacement equals
            /// FindText, or when the user declines the warnings. Otherwise it returns the result of
            /// ReplaceCommands.Replace paired with the warning count. The replacement comes from
            /// DefaultReplacement if it is non-empty, else from a running playback, else from a
            /// prompt.
            /// </summary>
            internal Pair<int, int> ReplaceWithWarnings(IEnumerable<FindResultsPaneEntry> entries)
            {
                string replacement;
                if (CollectionsExtensions.IsNullOrEmpty(DefaultReplacement))
                {
                    if (Runtime.Instance.Playbacker.IsRunning)
                    {
                        replacement = Runtime.Instance.Playbacker.ReplacementText;
                    }
                    else
                    {
                        // The selected text becomes the prompt's default unless it equals the
                        // search text. A default that equals the search text would only lead to
                        // the same-text check below returning null.
                        string selectedText = GetSelectedText(Presenter);
                        if (selectedText == FindText)
                        {
                            selectedText = null;
                        }
                        string title = StringResources.LookupString(287246);
                        // When FilterText is empty, DefaultPromptText is shown in its place,
                        // between the resource strings and the truncated search text.
                        string message = $"{StringResources.LookupString(287238)}{TruncateDisplayName(FindText)}{StringResources.LookupString(287260)}{(StringUtils.IsEmpty(FilterText) ? DefaultPromptText : FilterText)}{StringResources.LookupString(287266)}";
                        replacement = AbstractPromptInputProvider.Instance.PromptInput(title, message, selectedText, Presenter, null, null, null);
                    }

                    // This is recorded before the null and same-text checks, so a recording keeps
                    // the value even when the replace goes no further.
                    if (Runtime.Instance.Recorder.IsActive)
                    {
                        Runtime.Instance.Recorder.RecordReplaceText(replacement);
                    }
                }
                else
                {
                    replacement = DefaultReplacement;
                }

                // Callers must handle a null result here, as distinct from a replace that changed
                // nothing.
                if (replacement == null || replacement == FindText)
                {
                    return null;
                }

                int warningCount;
                // Cast throws InvalidCastException on enumeration if any entry is not a
                // FindResult.
                IList<MessageDefinition> warnings = ReplaceCommands.GetReplaceWarnings(Presenter, null, null, replacement, entries.Cast<FindResult>(), out warningCount);
                if (!CollectionsExtensions.IsEmpty(warnings))
                {
                    // Each warning's Detail is joined with the separator resource string into one
                    // argument for the confirmation message.
                    string warningText = CollectionsExtensions.StrCat(warnings.Select(FindSelectors.Default.SelectDetail), StringResources.LookupString(287268));
                    // Any answer other than Yes cancels the whole replace. Nothing has been
                    // changed at this point.
                    if (Runtime.Instance.ShowMessage(Presenter, MessageDefinition.GetMessage((MessageId)PresenterMessageId.Replace_Warning, new[] { warningText }), Array.Empty<IMessageRichContent>()) != ShowMessageResult.Yes)
                    {
                        return null;
                    }
                }

                // The replace runs only after any confirmation. The warning count is returned even
                // when no warnings were shown.
                return Pair.Create(ReplaceCommands.Replace(Presenter, null, null, FindText, replacement, entries.Cast<FindResult>()), warningCount);
            }
        }

        /// <summary>
        /// Settings for a text search in one property within Scope. Each call to
        /// CreatePropertyActions builds a regex from the pattern and options, and that regex is
        /// shared by all actions from that call.
        /// </summary>
        private sealed class PropertyFindContext2
        {
            public AbstractObject Scope;
            public PropertyDescriptor Property;
            public string FindPattern;
            public bool MatchCase;
            public bool WholeWord;

            internal IEnumerable<Action> CreatePropertyActions(Action<FindResult> callback)
            {
                return EnumerateFindActions(Scope, Property, callback, GetFindTextRegex(FindPattern, MatchCase, WholeWord));
            }
        }

        /// <summary>
        /// Settings for finding where Root is used.
        /// </summary>
        private sealed class ObjectFindContext
        {
            public AbstractObject Root;
            public bool IncludeReferers;
            public CancellationToken CancellationToken;

            internal IEnumerable<Action> CreateObjectActions(Action<FindResult> callback)
            {
                // IncludeReferers is the caller's stop-at-first-result flag. The token is checked
                // between steps, not during a step that is already running.
                return EnumerateObjectFindActions(callback, Root, IncludeReferers, CancellationToken);
            }
        }

        /// <summary>
        /// One action per referer of root, taken in a fixed order so runs are repeatable; each action
        /// reports, through CollectUsages, the places of that referer that hold root. The token is
        /// checked before each action is handed out. includeReferers is the callers' stop-at-first
        /// flag (see FindInObject); the walk itself is the same either way.
        /// </summary>
        private static IEnumerable<Action> EnumerateObjectFindActions(Action<FindResult> callback, AbstractObject root, bool includeReferers, CancellationToken cancellationToken)
        {
            // ToArray snapshots the referers, so changes to root.Referers made while the actions
            // run do not disturb this walk.
            foreach (AbstractObject referer in root.Referers.OrderBy(IdentityObject).ToArray())
            {
                // The check is lazy and happens only when the consumer asks for the next action.
                if (cancellationToken.IsCancellationRequested)
                {
                    yield break;
                }
                // Since C# 5 each foreach iteration has its own variable, so each lambda keeps its
                // own referer.
                yield return () => CollectUsages(null, root, referer, false, root, null, callback);
            }
        }

        /// <summary>
        /// State -2 marks a fresh enumerable. The first GetEnumerator call on the same thread
        /// reuses this instance as the enumerator.
        /// </summary>
        private static IEnumerable<TextSelection> EnumerateTextSelections(AbstractObject source, PropertyDescriptor property, Regex regex)
        {
            return new TextMatchEnumerable(-2) { Source = source, Property = property, Regex = regex };
        }

        /// <summary>
        /// The match at position (counted as EnumerateTextSelections counts them) in the current text
        /// of the property, or null when the text no longer has that many matches.
        /// </summary>
        private static TextSelection GetLocatedTextSelectionAt(PropertyDescriptor property, AbstractObject propertyOwner, int position, Regex regex, AbstractObject referedObj)
        {
            // The regex runs again over the property's current text on every call, and the
            // sequence is walked up to the position. Example: for text "a b a" and pattern "a",
            // position 1 gives the selection (4,1) and position 2 gives null.
            return EnumerateTextSelections(propertyOwner, property, regex).ElementAtOrDefault(position);
        }

        /// <summary>
        /// Used as the OrderBy key, so the referers are compared as themselves with the default
        /// comparer.
        /// </summary>
        private static AbstractObject IdentityObject(AbstractObject obj)
        {
            return obj;
        }

        /// <summary>
        /// Properties that are not user-visible for this element are skipped.
        /// </summary>
        private static void SearchProperties(AbstractObject element, Action<FindResult> findResultAccepter, Regex regex)
        {
            foreach (PropertyDescriptor property in element.Properties.Where(property => property.IsUserVisible(element)))
            {
                ReportSelectionMatches(element, property, findResultAccepter, regex);
            }
        }

        /// <summary>
        /// Style-class usages in a widget: the matches in each of its Style properties.
        /// </summary>
        private static void FindInHtmlWidgetProperties(IHtmlElementWidget element, Regex textPattern, Action<FindResult> onFound)
        {
            var widget = (AbstractObject)element;
            // Only Style-typed properties are searched. The cast above throws if the widget is not
            // an AbstractObject.
            foreach (PropertyDescriptor property in widget.Properties.Where(property => property.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.Style))
            {
                ReportSelectionMatches(widget, property, onFound, textPattern);
            }
        }

        /// <summary>
        /// Its SelectDetail method group serves as the Select projection when warnings are joined
        /// into one text.
        /// </summary>
        private sealed class FindSelectors
        {
            public static readonly FindSelectors Default = new FindSelectors();

            internal string SelectDetail(MessageDefinition message)
            {
                return message.Detail;
            }
        }

        /// <summary>
        /// Binds a property, so that a match can be found again later from an owner, an index and a
        /// regex.
        /// </summary>
        private sealed class PropertySelectionLocator
        {
            public PropertyDescriptor Property;

            internal TextSelection GetSelectionAt(AbstractObject propertyOwner, int indexInsideProperty, Regex findTextRegex, AbstractObject referedObj)
            {
                return GetLocatedTextSelectionAt(Property, propertyOwner, indexInsideProperty, findTextRegex, referedObj);
            }
        }

        /// <summary>
        /// Finds again the indexInsideProperty-th place where the expression held in Property of the
        /// owner refers to referedObj; null when the expression is gone or has fewer places.
        /// </summary>
        private sealed class ReferenceLocator
        {
            public PropertyDescriptor Property;

            internal TextSelection GetReferenceSelection(AbstractObject propertyOwner, int indexInsideProperty, Regex findTextRegex, AbstractObject referedObj)
            {
                // When the value is not an IPropertyObject, the as gives null and the
                // null-conditional call returns null.
                var propertyObject = Property.GetValue(propertyOwner) as IPropertyObject;
                return propertyObject?.GetReferedObjectLocations(referedObj).ElementAtOrDefault(indexInsideProperty);
            }
        }

        /// <summary>
        /// Holds Target so that MatchesKind can act as a predicate over typed children. A child
        /// matches when its AbstractObjectKind equals Target's.
        /// </summary>
        private sealed class ChildFinder<TChild> where TChild : AbstractObject
        {
            public AbstractObject Target;

            internal bool MatchesKind(TChild child)
            {
                return child.AbstractObjectKind == Target.AbstractObjectKind;
            }
        }

        /// <summary>
        /// Matches by Name with string equality, which is ordinal and case-sensitive.
        /// </summary>
        private sealed class ChildByKeyFinder<TChild> where TChild : AbstractObject
        {
            public AbstractObject Target;

            internal bool MatchesName(TChild child)
            {
                return child.Name == Target.Name;
            }
        }

        /// <summary>
        /// One find run: the actions of ActionsProvider are run against ResultCallback, and each
        /// result not already reported (same object, property, selection and pattern) goes to
        /// ResultsHolder.
        /// </summary>
        private sealed class FindExecution
        {
            public IAggregatorPresenter Presenter;
            public IFindResultsHolder ResultsHolder;
            public Func<Action<FindResult>, IEnumerable<Action>> ActionsProvider;
            /// <summary>
            /// The dedup key of each result reported in this run. Two results with equal key
            /// triplets count as one.
            /// </summary>
            public HashSet<Triplet<AbstractObject, Pair<AbstractObject, PropertyDescriptor>, Pair<TextSelection, Regex>>> Matches;
            public Action<FindResult> ResultCallback;

            internal void ProcessResult(FindResult result)
            {
                var match = Triplet.Create(result.Object, Pair.Create(result.PropertyOwner, result.Property), Pair.Create(result.TextSelection, result.FindTextRegex));
                // HashSet.Add returns false for a key already present, so a repeated result never
                // reaches the holder.
                if (Matches.Add(match))
                {
                    ResultsHolder.AddItem(result);
                }
            }

            /// <summary>
            /// Runs each action synchronously on the calling thread, in provider order. The token
            /// is checked before each action, so a running action finishes, and results it already
            /// reported stay in the holder.
            /// </summary>
            internal void ScheduleRefresh(CancellationToken cancellationToken, Action<string> setStatusMessage)
            {
                foreach (Action work in ActionsProvider(ResultCallback))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    work();
                }
            }
        }

        /// <summary>
        /// A hand-written iterator. Its states are -2 (fresh enumerable), 0 (enumerator ready), -3
        /// (match enumerator live), 1 (current match available) and -1 (finished). The public
        /// fields are inputs that are copied into the private fields when GetEnumerator is called,
        /// so changing them later does not affect an enumeration already running.
        /// </summary>
        private sealed class TextMatchEnumerable : IEnumerable<TextSelection>, IEnumerable, IEnumerator<TextSelection>, IEnumerator, IDisposable
        {
            private int state;
            private TextSelection currentSelection;
            private int initialThreadId;
            private PropertyDescriptor property;
            public PropertyDescriptor Property;
            private AbstractObject source;
            public AbstractObject Source;
            private Regex regex;
            public Regex Regex;
            private IEnumerator matchEnumerator;

            public TextMatchEnumerable(int state)
            {
                this.state = state;
                // The creating thread is recorded so that the instance reuses itself as enumerator
                // only on that thread.
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            void IDisposable.Dispose()
            {
                // Only states -3 and 1 hold a live match enumerator that needs disposing.
                if (state == -3 || state == 1)
                {
                    DisposeMatches();
                }
                matchEnumerator = null;
                state = -2;
            }

            bool IEnumerator.MoveNext()
            {
                // If Advance throws, the finally block disposes the enumerator, which resets it to
                // state -2 and leaves no current match.
                bool completed = false;
                try
                {
                    bool hasNext = Advance();
                    completed = true;
                    return hasNext;
                }
                finally
                {
                    if (!completed)
                    {
                        ((IDisposable)this).Dispose();
                    }
                }
            }

            private bool Advance()
            {
                // State -1 is set first, so the early returns below leave the enumerator finished.
                // Expression-valued properties and empty text yield no matches.
                if (state == 0)
                {
                    state = -1;
                    object value = property.GetValue(source);
                    if (value is AbstractObjectExpression)
                    {
                        return false;
                    }
                    string text = property.GetStringRepresentationWithoutExtraInfo(source, value);
                    if (StringUtils.IsEmpty(text))
                    {
                        return false;
                    }
                    // The matches are taken from the text as it was read here. Later edits to the
                    // property do not change this enumeration.
                    matchEnumerator = regex.Matches(text).GetEnumerator();
                    state = -3;
                }
                else if (state == 1)
                {
                    state = -3;
                }
                else
                {
                    return false;
                }

                // Example: regex "ab" over "abxab" yields (0,2), then (3,2), then false.
                if (matchEnumerator.MoveNext())
                {
                    Match match = (Match)matchEnumerator.Current;
                    currentSelection = new TextSelection(match.Index, match.Length);
                    state = 1;
                    return true;
                }

                // When the matches are exhausted, the state becomes -1, so any further MoveNext
                // returns false.
                DisposeMatches();
                matchEnumerator = null;
                return false;
            }

            private void DisposeMatches()
            {
                state = -1;
                IDisposable disposable = matchEnumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            TextSelection IEnumerator<TextSelection>.Current
            {
                get
                {
                    return currentSelection;
                }
            }

            /// <summary>
            /// To enumerate again, call GetEnumerator, which hands out a new enumerator.
            /// </summary>
            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                get
                {
                    return currentSelection;
                }
            }

            IEnumerator<TextSelection> IEnumerable<TextSelection>.GetEnumerator()
            {
                TextMatchEnumerable enumerator;
                // The instance is reused only when fresh and on its own thread. Otherwise a new
                // enumerator starting in state 0 is created, so repeated or concurrent
                // enumerations do not share state.
                if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new TextMatchEnumerable(0);
                }
                enumerator.source = Source;
                enumerator.property = Property;
                enumerator.regex = Regex;
                return enumerator;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<TextSelection>)this).GetEnumerator();
            }
        }
    }
}
