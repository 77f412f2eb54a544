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
            /// <summary>
            /// Returns null when nothing is replaced. Otherwise returns the pair (items replaced,
            /// warning count). The replacement comes from DefaultReplacement, a replayed recording,
            /// or a user prompt, in that order of precedence.
            /// </summary>
            internal Pair<int, int> ReplaceWithWarnings(IEnumerable<FindResultsPaneEntry> entries)
            {
                string replacement;
                // DefaultReplacement always overrides both the prompt and any playback, and it is
                // never recorded; only text obtained here is passed to the recorder.
                if (CollectionsExtensions.IsNullOrEmpty(DefaultReplacement))
                {
                    // During playback the recorded replacement is used in place of the prompt, so
                    // replaying never waits on user input.
                    if (Runtime.Instance.Playbacker.IsRunning)
                    {
                        replacement = Runtime.Instance.Playbacker.ReplacementText;
                    }
                    else
                    {
                        string selectedText = GetSelectedText(Presenter);
                        // Prefilling the prompt with the find text would make the default answer a
                        // no-op replace, which the null-or-equal check below would reject, so the
                        // prefill is dropped in that case.
                        if (selectedText == FindText)
                        {
                            selectedText = null;
                        }
                        string title = StringResources.LookupString(287246);
                        // The filter text, or DefaultPromptText when no filter is set, names where
                        // the replace applies; the find text is shortened with TruncateDisplayName
                        // so a long pattern does not swamp the message.
                        string message = $"{StringResources.LookupString(287238)}{TruncateDisplayName(FindText)}{StringResources.LookupString(287260)}{(StringUtils.IsEmpty(FilterText) ? DefaultPromptText : FilterText)}{StringResources.LookupString(287266)}";
                        replacement = AbstractPromptInputProvider.Instance.PromptInput(title, message, selectedText, Presenter, null, null, null);
                    }

                    // Whatever the prompt or playback returned is recorded, null included, so a
                    // replay sees the same outcome as this run.
                    if (Runtime.Instance.Recorder.IsActive)
                    {
                        Runtime.Instance.Recorder.RecordReplaceText(replacement);
                    }
                }
                else
                {
                    replacement = DefaultReplacement;
                }

                // Null means the prompt was dismissed. A replacement equal to the find text would
                // change nothing. Both cases return null, so callers must treat null as "nothing
                // replaced", not as a zero count.
                if (replacement == null || replacement == FindText)
                {
                    return null;
                }

                int warningCount;
                // warningCount is filled even when the returned list is empty, and it is passed
                // back to the caller with the replace count.
                IList<MessageDefinition> warnings = ReplaceCommands.GetReplaceWarnings(Presenter, null, null, replacement, entries.Cast<FindResult>(), out warningCount);
                // The user is asked only when there are warnings. Any answer other than Yes
                // cancels the whole replace, with the same null result as a dismissed prompt.
                if (!CollectionsExtensions.IsEmpty(warnings))
                {
                    string warningText = CollectionsExtensions.StrCat(warnings.Select(FindSelectors.Default.SelectDetail), StringResources.LookupString(287268));
                    if (Runtime.Instance.ShowMessage(Presenter, MessageDefinition.GetMessage((MessageId)PresenterMessageId.Replace_Warning, new[] { warningText }), Array.Empty<IMessageRichContent>()) != ShowMessageResult.Yes)
                    {
                        return null;
                    }
                }

                // First is the number of items ReplaceCommands.Replace changed; Second is the
                // warning count from GetReplaceWarnings. Entries are cast to FindResult, so every
                // entry must actually be a FindResult or the cast throws during enumeration.
                return Pair.Create(ReplaceCommands.Replace(Presenter, null, null, FindText, replacement, entries.Cast<FindResult>()), warningCount);
            }
        }

        private sealed class PropertyFindContext2
        {
            public AbstractObject Scope;
            public PropertyDescriptor Property;
            public string FindPattern;
            public bool MatchCase;
            public bool WholeWord;

            internal IEnumerable<Action> CreatePropertyActions(Action<FindResult> callback)
            {
                // The regex is built once for each enumeration of actions, from the pattern, case
                // and whole-word options, and is shared by every property action.
                return EnumerateFindActions(Scope, Property, callback, GetFindTextRegex(FindPattern, MatchCase, WholeWord));
            }
        }

        private sealed class ObjectFindContext
        {
            public AbstractObject Root;
            public bool IncludeReferers;
            public CancellationToken CancellationToken;

            internal IEnumerable<Action> CreateObjectActions(Action<FindResult> callback)
            {
                // References are followed only when IncludeReferers is true. The token is checked
                // between steps, not during a step that is already running.
                return EnumerateObjectFindActions(callback, Root, IncludeReferers, CancellationToken);
            }
        }

        /// <summary>
        /// One Action is produced per (candidate, referer) pair. Candidates are the entries of
        /// Candidates that are TReferer, taken in a fixed order; referers for each are ordered the
        /// same way, so runs are repeatable. States: -2 is a fresh enumerable, 0 is ready to start,
        /// 1 is paused after yielding, -3 is inside a candidate's referer loop, -1 is finished.
        /// </summary>
        private sealed class ObjectActionEnumerable<TOwner, TReferer> : IEnumerable<Action>, IEnumerable, IEnumerator<Action>, IEnumerator, IDisposable
            where TOwner : class, IObject
            where TReferer : AbstractObject
        {
            private int state;
            private Action current;
            private int initialThreadId;
            private Action<FindResult> callback;
            public Action<FindResult> Callback;
            private AbstractObject source;
            public AbstractObject Source;
            private CancellationToken cancellationToken;
            public CancellationToken CancellationToken;
            private HashSet<AbstractObject> candidates;
            public HashSet<AbstractObject> Candidates;
            private FindContext<TOwner, TReferer> objectContext;
            private GenericFindState<TOwner, TReferer> itemContext;
            private TReferer[] orderedCandidates;
            private int index;
            private IEnumerator<AbstractObject> referrerEnumerator;

            public ObjectActionEnumerable(int state)
            {
                this.state = state;
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            void IDisposable.Dispose()
            {
                // The referer enumerator is open only in states 1 and -3, so it is disposed only
                // in those states. Every other state has nothing open.
                if (state == -3 || state == 1)
                {
                    DisposeEnumerator();
                }
                objectContext = null;
                itemContext = null;
                orderedCandidates = null;
                referrerEnumerator = null;
                state = -2;
            }

            bool IEnumerator.MoveNext()
            {
                bool completed = false;
                try
                {
                    // If Advance throws, the enumerator is disposed before the exception leaves.
                    // Open inner enumerators are released, and any later MoveNext returns false.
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
                bool resumed;
                if (state == 0)
                {
                    state = -1;
                    objectContext = new FindContext<TOwner, TReferer>();
                    objectContext.Callback = callback;
                    objectContext.Source = source;
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    // A source that is not TOwner yields nothing at all, and the candidate set is
                    // left unchanged.
                    if (!(objectContext.Source is TOwner))
                    {
                        return false;
                    }
                    // The ordered array is a snapshot taken before any candidate is removed.
                    // Removing entries from the shared set below therefore cannot disturb this
                    // loop. Each processed candidate leaves the caller's set, so another pass over
                    // the same set skips it.
                    orderedCandidates = candidates.OfType<TReferer>().OrderBy(OrderingCache<TOwner, TReferer>.Instance.IdentityReferer).ToArray();
                    index = 0;
                    resumed = false;
                }
                else if (state == 1)
                {
                    state = -3;
                    resumed = true;
                }
                else
                {
                    return false;
                }

                // resumed forces one more pass after a pause, even when index has reached the end,
                // so the current candidate's remaining referers are still read.
                while (resumed || index < orderedCandidates.Length)
                {
                    if (!resumed)
                    {
                        TReferer candidate = orderedCandidates[index];
                        itemContext = new GenericFindState<TOwner, TReferer>();
                        itemContext.State = objectContext;
                        // Cancellation is checked before each candidate and before each referer. A
                        // cancelled run stops at the next step without running any further action
                        // or removing any further candidate.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return false;
                        }
                        itemContext.Target = candidate;
                        // Removal happens before usages are collected. A candidate reached again
                        // from the same set is therefore never processed twice.
                        candidates.Remove(itemContext.Target);
                        itemContext.Result = null;
                        CollectUsages(null, itemContext.State.Source, itemContext.Target, false, itemContext.State.Source, null, itemContext.SetResult);
                        // CollectUsages must report a result through SetResult for every
                        // candidate. The generated actions depend on itemContext.Result being set.
                        DebugExtensions.MustBeSet(itemContext.Result);
                        referrerEnumerator = itemContext.Target.Referers.OrderBy(OrderingCache<TOwner, TReferer>.Instance.IdentityObject).GetEnumerator();
                        state = -3;
                    }
                    resumed = false;

                    while (referrerEnumerator.MoveNext())
                    {
                        AbstractObject referer = referrerEnumerator.Current;
                        GenericFindRunner<TOwner, TReferer> runner = new GenericFindRunner<TOwner, TReferer>();
                        runner.State = itemContext;
                        if (cancellationToken.IsCancellationRequested)
                        {
                            DisposeEnumerator();
                            return false;
                        }
                        runner.Referer = referer;
                        // Only the action is built here; FindInGeneric runs when the caller
                        // invokes it. Each action holds its own runner, so one already yielded is
                        // not affected by later steps.
                        current = new Action(runner.FindInGeneric);
                        // State 1 marks a pause inside the referer loop. The next MoveNext resumes
                        // that loop and skips setting up the candidate again.
                        state = 1;
                        return true;
                    }

                    DisposeEnumerator();
                    referrerEnumerator = null;
                    itemContext = null;
                    index++;
                }

                orderedCandidates = null;
                return false;
            }

            private void DisposeEnumerator()
            {
                state = -1;
                if (referrerEnumerator != null)
                {
                    referrerEnumerator.Dispose();
                }
            }

            Action IEnumerator<Action>.Current
            {
                get
                {
                    return current;
                }
            }

            void IEnumerator.Reset()
            {
                // Reset is not supported; enumerate again by calling GetEnumerator.
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                get
                {
                    return current;
                }
            }

            IEnumerator<Action> IEnumerable<Action>.GetEnumerator()
            {
                ObjectActionEnumerable<TOwner, TReferer> enumerator;
                // The instance returns itself only the first time, on the thread that built it.
                // Any other call gets a new copy, so parallel enumerations never share cursor
                // state. The public fields are copied at this point, and later changes to them do
                // not affect a running enumeration.
                if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new ObjectActionEnumerable<TOwner, TReferer>(0);
                }
                enumerator.source = Source;
                enumerator.candidates = Candidates;
                enumerator.callback = Callback;
                enumerator.cancellationToken = CancellationToken;
                return enumerator;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<Action>)this).GetEnumerator();
            }
        }

        /// <summary>
        /// Yields the index and length of each regex match in a property's text. Expression-valued
        /// properties and empty text yield nothing. The states follow the same scheme as
        /// ObjectActionEnumerable.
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
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            void IDisposable.Dispose()
            {
                if (state == -3 || state == 1)
                {
                    DisposeMatches();
                }
                matchEnumerator = null;
                state = -2;
            }

            bool IEnumerator.MoveNext()
            {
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
                if (state == 0)
                {
                    state = -1;
                    object value = property.GetValue(source);
                    // Properties holding an AbstractObjectExpression are skipped entirely, so this
                    // enumeration never matches text inside an expression.
                    if (value is AbstractObjectExpression)
                    {
                        return false;
                    }
                    // Matches are taken on the string form without extra info. Selection offsets
                    // therefore index into that string, not into any decorated display text.
                    string text = property.GetStringRepresentationWithoutExtraInfo(source, value);
                    if (StringUtils.IsEmpty(text))
                    {
                        return false;
                    }
                    // Matches is evaluated lazily, one match per MoveNext. A regex timeout
                    // surfaces during iteration, where the MoveNext wrapper disposes the
                    // enumerator.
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

                if (matchEnumerator.MoveNext())
                {
                    Match match = (Match)matchEnumerator.Current;
                    currentSelection = new TextSelection(match.Index, match.Length);
                    state = 1;
                    return true;
                }

                DisposeMatches();
                matchEnumerator = null;
                return false;
            }

            private void DisposeMatches()
            {
                state = -1;
                // The MatchCollection enumerator is disposed only if it implements IDisposable;
                // non-disposable ones are simply released.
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

            /// <summary>
            /// Same reuse rule as ObjectActionEnumerable: only the first call on the creating
            /// thread reuses this instance. Source, Property and Regex are captured at this point.
            /// </summary>
            IEnumerator<TextSelection> IEnumerable<TextSelection>.GetEnumerator()
            {
                TextMatchEnumerable enumerator;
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

        private sealed partial class FindActionsIterator : IEnumerable<Action>, IEnumerable, IEnumerator<Action>, IEnumerator, IDisposable
        {
            private int state;
            private Action current;
            private int initialThreadId;
            private AbstractObject root;
            public AbstractObject Root;
            private Action<FindResult> callback;
            public Action<FindResult> Callback;
            private bool includeReferers;
            public bool IncludeReferers;
            private CancellationToken cancellationToken;
            public CancellationToken CancellationToken;
            private ObjectContext objectContext;
            private ErrorFindContext referenceContext;
            private AttributeContext attributeContext;
            private AttributeSearchState attributeSearchState;
            private StaticRecordSearchState staticRecordSearchState;
            private ActionContext actionContext;
            private ActionSignatureFindState widgetContext;
            private ExpressionContext expressionContext;
            private StyleSheetFindState webContext;
            private StyleSheetFindHolder styleSheetFindHolder;
            private HashSet<AbstractObject> visited;
            private AbstractNamedRecord namedRecord;
            private WebReference webReference;
            private IEnumerator<AbstractNode> nodeEnumerator;
            private IEnumerator<Action> actionEnumerator;
            private HashSet<AbstractObject>.Enumerator objectSetEnumerator;
            private IEnumerator<AbstractAttribute> attributeEnumerator;
            private IEnumerator<AbstractObject> objectEnumerator;
            private IEnumerator<AbstractStaticRecord> staticRecordEnumerator;
            private IEnumerator<AddSource> addSourceEnumerator;
            private IEnumerator<DataSource> dataSourceEnumerator;
            private IEnumerator<AbstractElementActionSignature> actionSignatureEnumerator;
            private IEnumerator<AbstractStyleSheet> styleSheetEnumerator;
            private List<PropertyDescriptor>.Enumerator propertyDescriptorListEnumerator;
            private IEnumerator<ITopLevelReferenceElement> referenceElementEnumerator;
            private IEnumerator<WebReferenceMethod> webMethodEnumerator;
            private IEnumerator<WebReferenceStructure> webStructureEnumerator;
            private IEnumerator<KeyValuePair<AbstractObject, IList<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>>>> groupEnumerator;
            private KeyValuePair<AbstractObject, IList<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>>> currentGroup;
            private IEnumerator<PropertyDescriptor> propertyDescriptorEnumerator;
            private IEnumerator<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>> tripletEnumerator;

            public FindActionsIterator(int state)
            {
                this.state = state;
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            /// <summary>
            /// Each positive state is a pause at a yield, and its negative partner is the same
            /// nesting level while running. Every level disposes the enumerators it has open,
            /// innermost first. The try/finally blocks make sure outer enumerators are still
            /// disposed if an inner Dispose throws.
            /// </summary>
            void IDisposable.Dispose()
            {
                int currentState = state;
                switch (currentState)
                {
                    case -3:
                    case 1:
                        DisposeNodeEnumerator();
                        break;
                    case -4:
                    case 2:
                        DisposeActionEnumerator();
                        break;
                    case -5:
                    case 3:
                        DisposeActionEnumeratorStep2();
                        break;
                    case -6:
                    case 4:
                        DisposeActionEnumeratorStep3();
                        break;
                    case -7:
                    case 5:
                        DisposeActionEnumeratorStep4();
                        break;
                    case -8:
                    case 6:
                        DisposeActionEnumeratorStep5();
                        break;
                    case -9:
                    case 7:
                        DisposeObjectSetEnumerator();
                        break;
                    case -11:
                    case -10:
                    case 8:
                        try
                        {
                            // -10 means only the attribute loop is open, so the object enumerator
                            // is disposed only from -11 or 8.
                            if (currentState == -11 || currentState == 8)
                            {
                                DisposeObjectEnumerator();
                            }
                        }
                        finally
                        {
                            DisposeAttributeEnumerator();
                        }
                        break;
                    case -12:
                    case 9:
                        DisposeObjectEnumeratorStep2();
                        break;
                    case -14:
                    case -13:
                    case 10:
                        try
                        {
                            if (currentState == -14 || currentState == 10)
                            {
                                DisposeObjectEnumeratorStep3();
                            }
                        }
                        finally
                        {
                            DisposeStaticRecordEnumerator();
                        }
                        break;
                    case -17:
                    case -16:
                    case -15:
                    case 11:
                        try
                        {
                            // Three levels are nested here: add sources, then data sources, then
                            // objects. A state disposes only the levels it has entered; outer ones
                            // are always disposed last.
                            if (currentState == -17 || currentState == -16 || currentState == 11)
                            {
                                try
                                {
                                    if (currentState == -17 || currentState == 11)
                                    {
                                        DisposeObjectEnumeratorStep4();
                                    }
                                }
                                finally
                                {
                                    DisposeDataSourceEnumerator();
                                }
                            }
                        }
                        finally
                        {
                            DisposeAddSourceEnumerator();
                        }
                        break;
                    case -19:
                    case -18:
                    case 12:
                        try
                        {
                            if (currentState == -19 || currentState == 12)
                            {
                                DisposeObjectEnumeratorStep5();
                            }
                        }
                        finally
                        {
                            DisposeActionSignatureEnumerator();
                        }
                        break;
                    case -20:
                    case 13:
                        DisposeObjectEnumeratorStep6();
                        break;
                    case -22:
                    case -21:
                    case 14:
                        try
                        {
                            if (currentState == -22 || currentState == 14)
                            {
                                DisposePropertyDescriptorListEnumerator();
                            }
                        }
                        finally
                        {
                            DisposeStyleSheetEnumerator();
                        }
                        break;
                    case -24:
                    case -23:
                    case 15:
                        try
                        {
                            if (currentState == -24 || currentState == 15)
                            {
                                DisposeActionEnumeratorStep6();
                            }
                        }
                        finally
                        {
                            DisposeTopLevelReferenceEnumerator();
                        }
                        break;
                    case -26:
                    case -25:
                    case 16:
                        try
                        {
                            if (currentState == -26 || currentState == 16)
                            {
                                DisposeActionEnumeratorStep7();
                            }
                        }
                        finally
                        {
                            DisposeWebMethodEnumerator();
                        }
                        break;
                    case -28:
                    case -27:
                    case 17:
                        try
                        {
                            if (currentState == -28 || currentState == 17)
                            {
                                DisposeActionEnumeratorStep8();
                            }
                        }
                        finally
                        {
                            DisposeWebStructureEnumerator();
                        }
                        break;
                    case -31:
                    case -30:
                    case -29:
                    case 18:
                        try
                        {
                            if (currentState == -31 || currentState == -30 || currentState == 18)
                            {
                                try
                                {
                                    if (currentState == -31 || currentState == 18)
                                    {
                                        DisposeTripletEnumerator();
                                    }
                                }
                                finally
                                {
                                    DisposePropertyDescriptorEnumerator();
                                }
                            }
                        }
                        finally
                        {
                            DisposeKeyValueEnumerator();
                        }
                        break;
                }

                objectContext = null;
                referenceContext = null;
                attributeContext = null;
                attributeSearchState = null;
                staticRecordSearchState = null;
                actionContext = null;
                widgetContext = null;
                expressionContext = null;
                webContext = null;
                styleSheetFindHolder = null;
                visited = null;
                namedRecord = null;
                webReference = null;
                nodeEnumerator = null;
                actionEnumerator = null;
                // Struct enumerators are reset to default instead of null. Clearing them drops the
                // references to the collections they walk.
                objectSetEnumerator = default(HashSet<AbstractObject>.Enumerator);
                attributeEnumerator = null;
                objectEnumerator = null;
                staticRecordEnumerator = null;
                addSourceEnumerator = null;
                dataSourceEnumerator = null;
                actionSignatureEnumerator = null;
                styleSheetEnumerator = null;
                propertyDescriptorListEnumerator = default(List<PropertyDescriptor>.Enumerator);
                referenceElementEnumerator = null;
                webMethodEnumerator = null;
                webStructureEnumerator = null;
                groupEnumerator = null;
                currentGroup = default(KeyValuePair<AbstractObject, IList<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>>>);
                propertyDescriptorEnumerator = null;
                tripletEnumerator = null;
                // Setting -2 returns the instance to its unused state after every field is
                // cleared, so nothing from an abandoned search stays reachable.
                state = -2;
            }
        }
    }
}
