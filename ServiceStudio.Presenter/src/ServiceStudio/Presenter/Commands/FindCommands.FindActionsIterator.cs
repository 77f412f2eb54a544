/*
 * Lazily builds, for one model object, a sequence of Action delegates that each report one usage
 * of that object through a callback when invoked, choosing which usages to look for from the
 * object's kind: exceptions, mobile plugin references, records, entities, data sources, roles,
 * images, reference parents and web references. Results from the typed and object find
 * enumerations are not reported at once but buffered per element and property, then replayed at
 * the end in element, property and text order unless only references were requested.
 * ObjectActionEnumerable is an explicit iterator that walks candidate referers of one type,
 * removes each from a shared set and yields one action per referer of that candidate.
 * FindActionsIterator keeps an iterator's state code, configuration and open enumerators, and its
 * Dispose releases whichever enumerators that state leaves open. Cancellation is polled between
 * phases and ends the sequence early, leaving the caller with whatever was already yielded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using static ServiceStudio.Model.ScriptNodes;
using System;
using System.Threading;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class FindCommands
    {
        /// <param name="resultFoundCallback">Callback that returns the result and an optional action in case we need to change some UI after selecting it</param>
        public static IEnumerable<Action> GetAutoFindResults(AbstractObject baseObject, Action <FindResult> resultFoundCallback, bool referencesOnly, CancellationToken cancellationToken)
        {
            // A token already cancelled before the first MoveNext yields an empty sequence.
            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            // Exceptions get their own search over handlers and raise nodes in the owning eSpace,
            // and the method ends after them without running any of the referer searches below.
            var elementExceptionAutoFind = baseObject as AbstractSystemException;
            if (elementExceptionAutoFind is not null)
            {
                // Selects error handlers for which IsExceptionIdSubtype holds between the
                // handler's triggering error and this exception's id; a handler with no triggering
                // error, or an exception with no id, matches nothing.
                var possibleDeclarations = baseObject.OwnerESpace.GetAllChildrenOfType<ErrorHandler>().Where(handler => handler.TriggeringError.HasValue && ((AbstractSystemException)baseObject).ExceptionId.HasValue && handler.TriggeringError.Value.IsExceptionIdSubtype(((AbstractSystemException)baseObject).ExceptionId.Value)).Cast<AbstractNode>();
                var userRaisableSystemException = baseObject as UserRaisableSystemException;
                if (userRaisableSystemException is not null)
                {
                    // Raise nodes are added only for user-raisable exceptions, and they need an
                    // exact id match rather than the subtype test used for handlers.
                    possibleDeclarations = possibleDeclarations.Concat(baseObject.OwnerESpace.GetAllChildrenOfType<RaiseError>().Where(raiseError => raiseError.ExceptionIdentifier != null && ((AbstractSystemException)baseObject).ExceptionId.HasValue && ((AbstractSystemException)baseObject).ExceptionId.Value == raiseError.ExceptionIdentifier.ExceptionId));
                }
                // Handlers and raise nodes are merged and sorted together by HierarchicalCompare,
                // so they are not grouped by kind.
                foreach (var element in possibleDeclarations.OrderBy(c => c, ModelExtensions.HierarchicalCompare))
                {
                    // Each action builds its result only when invoked; the foreach variable is
                    // captured per iteration, so every action reports its own element.
                    yield return () => resultFoundCallback((FindResult)new UsageFindResult(element));
                }
                yield break;
            }

            /* Also search for references in mobile plugin source code */
            if (baseObject is ITopLevelReferenceElement && ((ITopLevelReferenceElement)baseObject).AsAbstractObject.FindParent<Reference>().IsMobilePlugin)
            {
                // Unlike the other results, this one is reported during enumeration itself, before
                // any action is yielded, and it points at the Reference that owns the element
                // rather than at a referer.
                resultFoundCallback(new RuntimeUsageFindResult(((ITopLevelReferenceElement)baseObject).AsAbstractObject.FindParent<Reference>()));
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            // Buffer for results found by the typed and object enumerations, keyed by the element
            // that holds the match; each entry keeps the name object or the element itself, the
            // property where the match sits, the matched text selection, and the action that
            // finally hands the result to resultFoundCallback.
            var elementsLocationInProperties = new Dictionary<AbstractObject, IList<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>>>();

            // Passed instead of resultFoundCallback to the nested enumerations, so their results
            // are stored here and emitted only by the final loop, in sorted order, rather than
            // when their actions run.
            void ResultFoundCallback(FindResult result)
            {
                result.GetElementAndProperty(out var parentElement, out var foundProperty);
                // When a result has no name object, the element itself is stored as the first
                // item; the stored action is a deferred call to the outer callback with this same
                // result.
                elementsLocationInProperties.GetOrSet(parentElement).Add(new Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>(result.GetNameAsAbstractObject().GetValueOrDefault(parentElement), foundProperty, new Pair<TextSelection, Action>(result.FoundExpressions, () => resultFoundCallback(result))));
            }

            // One set of referers is shared by the five typed enumerations and the generic loop
            // below; if a typed enumeration removes what it handles, as ObjectActionEnumerable
            // does with its candidate set, those referers no longer reach the generic loop.
            var elementReferers = baseObject.Referers.LegacyToHashSet();
            // The five typed searches run in this fixed order, each over the same referer set and
            // each reporting through the buffering ResultFoundCallback.
            foreach (var action in EnumerateTypedFindActions<IExecuteActionTarget, AbstractExecuteAction>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }
            foreach (var action in EnumerateTypedFindActions<IExecuteScriptActionTarget, ExecuteScriptAction>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }
            foreach (var action in EnumerateTypedFindActions<IProcess, ExecuteProcess>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }
            foreach (var action in EnumerateTypedFindActions<IDestinationWithUrl, AbstractGoToDestinationNode>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }
            foreach (var action in EnumerateTypedFindActions<AbstractNamedRecord, SimpleQueryRecord>(baseObject, elementReferers, ResultFoundCallback, cancellationToken))
            {
                yield return action;
            }

            // Every referer still in the set is reported directly, one action each, without going
            // through the buffer.
            foreach (var referer in elementReferers)
            {
                var expression = referer as AbstractObjectExpression;
                // An expression referer whose ExpressionType is baseObject itself gets the
                // detailed result type; any other referer, including an expression typed with
                // something else, gets the plain identifier usage result.
                var isExpressionType = expression != null && ReferenceEquals(expression.ExpressionType, baseObject);

                // A local function declared per iteration, so each yielded delegate keeps its own
                // referer and flag.
                void Action()
                {
                    FindResult result;
                    
                    if (isExpressionType)
                    {
                        result = new IdentifierUsageDetailsFindResult(referer);
                    }
                    else
                    {
                        result = new IdentifierUsageFindResult(referer);
                    }
                    resultFoundCallback(result);
                }

                yield return Action;
            }

            /* When baseObject has attributes, search for it's attributes' referers. */
            if (cancellationToken.IsCancellationRequested)
            {
                // Stops before the attribute searches when cancelled; results already yielded stay
                // with the caller.
                yield break;
            }

            // For records, usages of each attribute are yielded attribute by attribute, in the
            // order GetAttributes returns them.
            if (baseObject is AbstractNamedRecord namedBaseObject)
            {
                foreach (var attribute in namedBaseObject.GetAttributes())
                {
                    foreach (var attRefer in attribute.Referers)
                    {
                        void Action()
                        {
                            FindResult result = new AttributeUsageFindResult(attRefer);
                            resultFoundCallback(result);
                        }
                        yield return Action;
                    }
                }
                // Entities additionally search referers of their identifier type and, when static,
                // referers of each static record.
                var baseEntity = namedBaseObject as AbstractEntity;
                if (baseEntity is not null)
                {
                    if (baseEntity.IdentifierType != null)
                    {
                        foreach (var parRefer in baseEntity.IdentifierType.Referers)
                        {
                            void Action()
                            {
                                FindResult result = new ParameterUsageFindResult(parRefer);
                                resultFoundCallback(result);
                            }

                            // Skips a referer whose parent exists and is not user visible, unless
                            // the referer is an AnonymousStructureAttribute; a referer with a
                            // hidden parent is dropped, while one with no parent is always kept.
                            if (!(parRefer is AnonymousStructureAttribute) && parRefer.GetParent() != null
                                                                              && !(parRefer.GetParent().IsUserVisible))
                            {
                                continue;
                            }
                            yield return Action;
                        }
                    }
                    if (baseEntity.IsStaticEntity)
                    {
                        // Each static record's referers yield StaticRecordUsageFindResult actions,
                        // record by record.
                        foreach (var rec in baseEntity.GetStaticRecords())
                        {
                            foreach (var recRef in rec.Referers)
                            {
                                void Action()
                                {
                                    FindResult result = new StaticRecordUsageFindResult(recRef);
                                    resultFoundCallback(result);
                                }
                                yield return Action;
                            }
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* If it has data sources search refers there*/
            if (baseObject is IDataSource)
            {
                // The search goes two hops: AddSource objects referring to the data source, then
                // DataSource objects referring to each AddSource; the yielded usages are the
                // referers of those DataSource objects, not of baseObject itself.
                var refList = ((IDataSource)baseObject).AsAbstractObject.ReferersOfType<AddSource>();
                foreach (var rf in refList)
                {
                    foreach (var dataSource in rf.ReferersOfType<DataSource>())
                    {
                        foreach (var dataSourceRef in dataSource.Referers)
                        {
                            void Action()
                            {
                                FindResult result = new DataSourceUsageFindResult(dataSourceRef);
                                resultFoundCallback(result);
                            };
                            yield return Action;
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* If it has linked operations search refers there */
            foreach (var element in baseObject.GetDirectChildrenOfType<AbstractElementActionSignature>())
            {
                // Only direct children that are action signatures are considered; each referer of
                // such a signature becomes a SpecificUsageFindResult.
                foreach (var refer in element.Referers)
                {
                    void Action()
                    {
                        FindResult result = new SpecificUsageFindResult(refer);
                        resultFoundCallback(result);
                    }
                    yield return Action;
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* If it's a role, search usages of its exception */
            if (baseObject is AbstractRole)
            {
                // A role without a RoleException yields nothing here.
                var exceptionRef = ((AbstractRole)baseObject).RoleException;
                if (exceptionRef != null)
                {
                    foreach (var refer in exceptionRef.Referers)
                    {
                        void Action()
                        {
                            FindResult result = new ExceptionUsageFindResult(refer);

                            resultFoundCallback(result);
                        }
                        yield return Action;
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* For an image we also search references in css by url */
            if (baseObject is AbstractImage)
            {
                // The URL is computed once and shared by every style sheet and property action
                // below.
                String urlToSearch = ((AbstractImage)baseObject).GetUrlForFind();
                // Only user-visible style sheets are searched, and actions are yielded for each of
                // them without checking their CSS text at this point.
                foreach (var obj in baseObject.OwnerESpace.GetAllChildrenOfType<AbstractStyleSheet>().Where(c => c.IsUserVisible))
                {

                    List<PropertyDescriptor> propertyDescriptorsToSearch;
                    // When the generated effective value is not in use only the main CSS property
                    // is searched; otherwise the user and generated CSS properties are searched
                    // separately, giving two actions per sheet instead of one.
                    if (!obj.IsGeneratedEffectiveValueInUse())
                    {
                        propertyDescriptorsToSearch = new List<PropertyDescriptor> {obj.CssPropertyDescriptor};
                    }
                    else
                    {
                        propertyDescriptorsToSearch = new List<PropertyDescriptor>
                        {
                            obj.UserCssPropertyDescriptor, obj.GeneratedCssPropertyDescriptor
                        };
                    }

                    foreach (PropertyDescriptor property in propertyDescriptorsToSearch)
                    {
                        void Action()
                        {
                            // The result records the style sheet, the property and the URL, and the
                            // match inside the CSS is left to CSSUsageFindResult.
                            FindResult result = new CSSUsageFindResult(obj, property, urlToSearch);
                            resultFoundCallback(result);
                        };

                        yield return Action;
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            if (baseObject is ITopLevelReferenceElementParent)
            {
                // Every ITopLevelReferenceElement anywhere below the parent is searched as its own
                // object, and its results go to the buffer through ResultFoundCallback.
                foreach (var element in ((ITopLevelReferenceElementParent)baseObject).AsAbstractObject.GetAllChildrenOfType<ITopLevelReferenceElement>())
                {
                    foreach (var action in EnumerateObjectFindActions(ResultFoundCallback, element.AsAbstractObject, referencesOnly, cancellationToken))
                    {
                        yield return action;
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            /* If it's a web reference, search usages of its methods and structures */
            if (baseObject is WebReference wr)
            {
                // Methods are searched before structures, each as a separate object search that
                // feeds the buffer.
                foreach (var method in wr.WebReferenceMethods)
                {
                    foreach (var action in EnumerateObjectFindActions(ResultFoundCallback, method, referencesOnly, cancellationToken))
                    {
                        yield return action;
                    }
                }

                foreach (var structure in wr.WebReferenceStructures)
                {
                    foreach (var action in EnumerateObjectFindActions(ResultFoundCallback, structure, referencesOnly, cancellationToken))
                    {
                        yield return action;
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            // Buffered results are replayed only when referencesOnly is false; with referencesOnly
            // true, whatever the nested searches stored is never yielded. The dictionary is read
            // only when enumeration reaches this point, so only entries stored by then are
            // emitted.
            if (!referencesOnly)
            {
                // Elements are visited in HierarchicalCompare order, independent of the order in
                // which the searches found them.
                foreach (var controlProperties in elementsLocationInProperties.OrderBy(c => c.Key, ModelExtensions.HierarchicalCompare))
                {
                    // The element's accessible properties, in the order GetPropertiesInOrder
                    // gives, supply the rank used to sort the found properties.
                    var sortedPropertyTriplets = controlProperties.Key.GetPropertiesInOrder(new PropertyFilter((element, property) => property.IsAccessible), default(MergeContext), false).ToArray();

                    // Duplicates are removed before sorting; FindIndex returns -1 for a property
                    // missing from the ordered list, so such a property sorts before all listed
                    // ones. For example, with an order of Name, Label, Visible and matches in
                    // Visible and Label, Label comes first, then Visible.
                    var foundProperties = controlProperties.Value.Select(v => v.Second).LegacyToHashSet()
                        .OrderBy(property => Array.FindIndex(sortedPropertyTriplets, t => t.Second.Equals(property)));

                    foreach (var foundProperty in foundProperties)
                    {
                        // Within one property, matches are ordered by where their selection
                        // starts; selections starting at 12 and 3 come out as 3, then 12.
                        var propertyList =
                            controlProperties.Value.Where(c => c.Second.Equals(foundProperty))
                                .OrderBy(c => c.Third.First.Start);

                        foreach (var secondOrderProperty in propertyList)
                        {
                            // The yielded action is the deferred call stored by
                            // ResultFoundCallback, which passes the original result to
                            // resultFoundCallback.
                            yield return secondOrderProperty.Third.Second;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enumerable and enumerator in one object: for each candidate referer of type TReferer it
        /// collects usage context once, then yields one action per referer of that candidate. State
        /// codes: -2 created and not yet enumerated, 0 ready to start, -1 running or finished, 1
        /// paused after a yield, -3 running inside a candidate's referer loop.
        /// </summary>
        private sealed class ObjectActionEnumerable<TOwner, TReferer> : IEnumerable<Action>, IEnumerable, IEnumerator<Action>, IEnumerator, IDisposable
            where TOwner : class, IObject
            where TReferer : AbstractObject
        {
            private int state;
            private Action current;
            /// <summary>
            /// Thread that built the instance; GetEnumerator hands out this same instance only on
            /// that thread and only while the state is -2.
            /// </summary>
            private int initialThreadId;
            private Action<FindResult> callback;
            /// <summary>
            /// Public fields are the configuration set by the creator; GetEnumerator copies them
            /// into the private fields of the enumerator it returns.
            /// </summary>
            public Action<FindResult> Callback;
            private AbstractObject source;
            public AbstractObject Source;
            private CancellationToken cancellationToken;
            public CancellationToken CancellationToken;
            /// <summary>
            /// Same HashSet instance as Candidates, not a copy, so removals made during enumeration
            /// are visible to whoever passed the set in.
            /// </summary>
            private HashSet<AbstractObject> candidates;
            public HashSet<AbstractObject> Candidates;
            /// <summary>
            /// Shared by every per-candidate state; it carries the callback and the source object.
            /// </summary>
            private FindContext<TOwner, TReferer> objectContext;
            /// <summary>
            /// Per-candidate state, built fresh for each candidate and shared by all runners made
            /// for that candidate's referers.
            /// </summary>
            private GenericFindState<TOwner, TReferer> itemContext;
            /// <summary>
            /// Snapshot taken with ToArray, so removing candidates from the set inside the loop
            /// does not disturb the walk.
            /// </summary>
            private TReferer[] orderedCandidates;
            private int index;
            /// <summary>
            /// Open enumerator over the current candidate's referers; it is live while state is 1
            /// or -3, which is when Dispose must release it.
            /// </summary>
            private IEnumerator<AbstractObject> referrerEnumerator;

            /// <summary>
            /// GetEnumerator passes 0 here for a new enumerator; an instance whose state is -2 can
            /// instead hand itself out.
            /// </summary>
            public ObjectActionEnumerable(int state)
            {
                this.state = state;
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            /// <summary>
            /// Releases the referrer enumerator only in the states where one is open, drops all
            /// working references and returns to -2.
            /// </summary>
            void IDisposable.Dispose()
            {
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

            /// <summary>
            /// If Advance throws, the finally block disposes this instance so an open referrer
            /// enumerator is released before the exception propagates; a normal return, true or
            /// false, skips the disposal.
            /// </summary>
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

            /// <summary>
            /// Resumes at the point of the last yield: state 0 starts from scratch, state 1
            /// re-enters the referer loop of the current candidate, and any other state reports the
            /// end.
            /// </summary>
            private bool Advance()
            {
                bool resumed;
                if (state == 0)
                {
                    state = -1;
                    objectContext = new FindContext<TOwner, TReferer>();
                    objectContext.Callback = callback;
                    objectContext.Source = source;
                    // Cancellation or a source that is not a TOwner ends the sequence before any
                    // candidate is touched, so nothing is removed from the set.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    if (!(objectContext.Source is TOwner))
                    {
                        return false;
                    }
                    // Only candidates of type TReferer are taken, ordered by the cached
                    // IdentityReferer key, so the yielded order does not depend on HashSet order.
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

                // resumed forces one pass into the loop body after a yield even though index has
                // not moved, skipping the per-candidate setup so the saved referrerEnumerator
                // continues where it stopped.
                while (resumed || index < orderedCandidates.Length)
                {
                    if (!resumed)
                    {
                        TReferer candidate = orderedCandidates[index];
                        itemContext = new GenericFindState<TOwner, TReferer>();
                        itemContext.State = objectContext;
                        // Cancellation here stops before the candidate is removed, so it stays in
                        // the set.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return false;
                        }
                        itemContext.Target = candidate;
                        // The candidate is taken out of the shared set before its usages are
                        // collected, whether or not it has any referers.
                        candidates.Remove(itemContext.Target);
                        itemContext.Result = null;
                        // Fills itemContext.Result through SetResult; MustBeSet below checks that
                        // CollectUsages actually delivered one.
                        CollectUsages(null, itemContext.State.Source, itemContext.Target, false, itemContext.State.Source, null, itemContext.SetResult);
                        DebugExtensions.MustBeSet(itemContext.Result);
                        // Referers are ordered by the cached IdentityObject key, so each
                        // candidate's actions come out in a stable order.
                        referrerEnumerator = itemContext.Target.Referers.OrderBy(OrderingCache<TOwner, TReferer>.Instance.IdentityObject).GetEnumerator();
                        state = -3;
                    }
                    resumed = false;

                    while (referrerEnumerator.MoveNext())
                    {
                        AbstractObject referer = referrerEnumerator.Current;
                        // Each referer gets its own runner tied to the shared per-candidate state;
                        // the yielded action is the runner's FindInGeneric, so the search itself
                        // happens only when the caller invokes it.
                        GenericFindRunner<TOwner, TReferer> runner = new GenericFindRunner<TOwner, TReferer>();
                        runner.State = itemContext;
                        if (cancellationToken.IsCancellationRequested)
                        {
                            DisposeEnumerator();
                            return false;
                        }
                        runner.Referer = referer;
                        current = new Action(runner.FindInGeneric);
                        // State 1 tells the next MoveNext to resume this inner loop and tells
                        // Dispose that the referrer enumerator is still open.
                        state = 1;
                        return true;
                    }

                    // Candidate done: its enumerator is released and cleared, then the outer loop
                    // moves on to the next index.
                    DisposeEnumerator();
                    referrerEnumerator = null;
                    itemContext = null;
                    index++;
                }

                // Reached only after every candidate is done; the snapshot is dropped and false
                // ends enumeration.
                orderedCandidates = null;
                return false;
            }

            /// <summary>
            /// Setting state to -1 first marks the enumerator as no longer open, so a later Dispose
            /// does not release it again.
            /// </summary>
            private void DisposeEnumerator()
            {
                state = -1;
                if (referrerEnumerator != null)
                {
                    referrerEnumerator.Dispose();
                }
            }

            /// <summary>
            /// Returns the action stored by the last successful MoveNext, or null before the first
            /// one.
            /// </summary>
            Action IEnumerator<Action>.Current
            {
                get
                {
                    return current;
                }
            }

            /// <summary>
            /// Reset is unsupported; calling GetEnumerator again gives a fresh enumerator instead.
            /// </summary>
            void IEnumerator.Reset()
            {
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
                // The first GetEnumerator call on the creating thread reuses this instance; later
                // calls, or calls from another thread, get a new instance in state 0, so several
                // enumerations can run side by side.
                if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new ObjectActionEnumerable<TOwner, TReferer>(0);
                }
                // The configuration is copied when GetEnumerator runs, so changing the public
                // fields later does not affect an enumeration already started.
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

        private sealed partial class FindActionsIterator : IEnumerable<Action>, IEnumerable, IEnumerator<Action>, IEnumerator, IDisposable
        {
            /// <summary>
            /// State code read by Dispose to decide which enumerators are open; Dispose ends by
            /// setting -2, the same code ObjectActionEnumerable uses for an instance not yet
            /// enumerated.
            /// </summary>
            private int state;
            private Action current;
            private int initialThreadId;
            private AbstractObject root;
            /// <summary>
            /// Public fields hold the configuration, and each has a private field of the same name,
            /// following the same public-configuration and private-copy split as
            /// ObjectActionEnumerable.
            /// </summary>
            public AbstractObject Root;
            private Action<FindResult> callback;
            public Action<FindResult> Callback;
            private bool includeReferers;
            public bool IncludeReferers;
            private CancellationToken cancellationToken;
            public CancellationToken CancellationToken;
            /// <summary>
            /// Context and state objects kept across yields; Dispose clears them all so nothing
            /// they reference is held after enumeration ends.
            /// </summary>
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
            /// <summary>
            /// Enumerators kept open across yields; their element types match the collections
            /// GetAutoFindResults walks, from nodes and referer sets through attributes, static
            /// records, add sources, data sources, action signatures, style sheets and property
            /// descriptors, to reference elements, web methods, web structures and the buffered
            /// property groups with their triplets.
            /// </summary>
            private IEnumerator<AbstractNode> nodeEnumerator;
            private IEnumerator<Action> actionEnumerator;
            /// <summary>
            /// The HashSet and List enumerators are structs, so Dispose resets them with default
            /// rather than null.
            /// </summary>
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
            /// <summary>
            /// Same key and value types as the property buffer in GetAutoFindResults; currentGroup
            /// holds one entry of that kind between yields.
            /// </summary>
            private IEnumerator<KeyValuePair<AbstractObject, IList<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>>>> groupEnumerator;
            private KeyValuePair<AbstractObject, IList<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>>> currentGroup;
            private IEnumerator<PropertyDescriptor> propertyDescriptorEnumerator;
            private IEnumerator<Triplet<AbstractObject, PropertyDescriptor, Pair<TextSelection, Action>>> tripletEnumerator;

            /// <summary>
            /// Stores the starting state code and the id of the constructing thread.
            /// </summary>
            public FindActionsIterator(int state)
            {
                this.state = state;
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            /// <summary>
            /// Releases the enumerators that the current state code leaves open, then clears every
            /// field and sets the state to -2.
            /// </summary>
            void IDisposable.Dispose()
            {
                int currentState = state;
                // Each case pairs one positive code with one to three negative codes that share
                // the same open enumerators; nested try/finally blocks release the inner
                // enumerator first and still release the outer ones if an inner release throws.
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
                    // With state -11 or 8 both the object and attribute enumerators are released;
                    // with -10 only the attribute enumerator is.
                    case -11:
                    case -10:
                    case 8:
                        try
                        {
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
                    // Three levels: 11 or -17 releases the object, data source and add source
                    // enumerators; -16 releases data source and add source; -15 releases only add
                    // source.
                    case -17:
                    case -16:
                    case -15:
                    case 11:
                        try
                        {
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
                    // 18 or -31 releases the triplet, property descriptor and key value
                    // enumerators in that order; -30 skips the triplet one; -29 releases only the
                    // key value enumerator.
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

                // Any state not listed, such as 0 or -1, skips the switch and only clears fields.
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
                state = -2;
            }
        }
    }
}
