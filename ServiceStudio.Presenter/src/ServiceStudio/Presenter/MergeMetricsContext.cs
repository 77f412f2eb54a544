/*
 * Records telemetry for a single merge of an ESpace: which ESpaces were involved, how long each
 * phase took, which elements and properties differed, how conflicts were classified, and what the
 * user did to resolve them. StartMerge enables recording only when both a local and a foreign
 * ESpace are given, and most later Register/Start/Stop calls go through ExecuteAction, which skips
 * work when disabled or under unit tests and logs any exception instead of rethrowing it.
 * Differences and conflicts are captured only while the build-match-tree stopwatch is running.
 * Conflicts are queued and turned into records later by ProcessRegisteredConflicts. Property-level
 * calls find their records through the merge-unit dictionaries filled by RegisterMatchElementInfo,
 * and do nothing when a property was never recorded there. The explicit interface getters expose
 * the collected state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// StartMerge resets only the final state, so the dictionaries, counters and stopwatches below
    /// keep accumulating if one instance is reused for a second merge.
    /// </summary>
    public sealed class MergeMetricsContext : IMergeMetricsContext
    {
        private readonly IGeneralLogger logger;

        /// <summary>
        /// Runs from StartMerge until FinishMerge, CancelMerge, OverrideMerge or FailMerge stops
        /// it; Stopwatch.Start resumes rather than resets, so a second start adds to the earlier
        /// elapsed time.
        /// </summary>
        private readonly Stopwatch mergeStopWatch = new Stopwatch();
        private readonly Stopwatch buildMatchTreeStopWatch = new Stopwatch();
        private readonly Stopwatch mergeApplyStopWatch = new Stopwatch();
        /// <summary>
        /// Accumulates across editor sessions: shown for 2 s, closed, then shown for 3 s more gives
        /// a MergeEditorDisplayedDuration of about 5000.
        /// </summary>
        private readonly Stopwatch mergeEditorStopWatch = new Stopwatch();

        /// <summary>
        /// Elements already queued by RegisterConflict; it is never cleared, so an element is
        /// queued at most once per instance, even after ProcessRegisteredConflicts has run.
        /// </summary>
        private readonly HashSet<MergeElement> uniqueElementsEncountered = new HashSet<MergeElement>();
        /// <summary>
        /// Conflict counters and details per merge unit, keyed by the merge unit's Match and
        /// created on demand by GetMergeUnitConflicts.
        /// </summary>
        private readonly Dictionary<Match, MergeUnitConflicts> MergeUnitConflictsDic = new Dictionary<Match, MergeUnitConflicts>();
        /// <summary>
        /// Difference records per merge unit, keyed by the merge unit's Match; child matches with
        /// differences live inside each record's ChildrenWithDifferences.
        /// </summary>
        private readonly Dictionary<Match, MergeUnitWithDifferences> ElementPropertyWithDifferenceDic = new Dictionary<Match, MergeUnitWithDifferences>();
        /// <summary>
        /// Number of objects in the local ESpace per kind name, filled once by StartMerge.
        /// </summary>
        private readonly Dictionary<string, int> ElementsKindCounter = new Dictionary<string, int>();
        /// <summary>
        /// Deferred conflict captures, appended by RegisterConflict and run and emptied by
        /// ProcessRegisteredConflicts.
        /// </summary>
        private readonly List<Action> registeredConflictCandidateActions = new List<Action>();

        /// <summary>
        /// With no id the Guid is Guid.Empty; with no logger, exceptions caught in ExecuteAction
        /// are swallowed without a trace.
        /// </summary>
        public MergeMetricsContext(Guid id = default, IGeneralLogger logger = null)
        {
            this.Id = id;
            this.logger = logger;
        }
        
        public Guid Id { get; }

        public ITelemetryParameters CustomTelemetry { get; set; }

        public IESpaceInfo LocalESpaceInfo { get; private set; }

        public IESpaceInfo ForeignESpaceInfo { get; private set; }

        public IESpaceInfo BaseESpaceInfo { get; private set; }

        private DateTime MergeStartTime { get; set; }

        private MergeType MergeType { get; set; }

        private MergeState MergeFinalState { get; set; }

        private MergeKind MergeKind { get; set; }

        private string ErrorMessage { get; set; }

        private string ESpaceName { get; set; }

        private bool IsEnabled { get; set; }

        private bool IsFrom1CP { get; set; }

        private bool TryAutomaticMerge { get; set; }

        /// <summary>
        /// Stays null until RegisterRecoverPreviousMerge is called, so telemetry can tell "not
        /// asked" apart from true or false.
        /// </summary>
        private bool? RecoverPreviousMerge { get; set; }

        private int GoToConflictModalDisplayCount { get; set; }

        private int GoToConflictModalAcceptCount { get; set; }

        private int GoToConflictModalSolvedWithLocalCount { get; set; }

        private int GoToConflictModalCancelCount { get; set; }

        private ESpaceOpenedFromSource MergeAfterOpenedFrom { get; set; }

        #region Public Methods -- Merging state
        void IMergeMetricsContext.StartMerge(ESpace localEspace, ESpace foreignEspace, ESpace baseEspace)
        {
            // Set before ExecuteAction so the block below already sees it; a null local or foreign
            // ESpace leaves recording off for this and every later wrapped call.
            this.IsEnabled = localEspace != null && foreignEspace != null;

            ExecuteAction(() =>
            {
                this.ESpaceName = localEspace.Name;
                this.MergeAfterOpenedFrom = localEspace.ESpaceOpenedFrom;
                this.LocalESpaceInfo = GetIESpaceInfo(localEspace, MergeSource.Local);
                this.ForeignESpaceInfo = GetIESpaceInfo(foreignEspace, MergeSource.Foreign);
                this.BaseESpaceInfo = GetIESpaceInfo(baseEspace, MergeSource.Base);
                this.MergeStartTime = DateTime.UtcNow;
                // A null base, or a base that is the same object as the local ESpace, counts as
                // two-way; any other base gives three-way.
                this.MergeType = ReferenceEquals(baseEspace, localEspace) || baseEspace == null ? MergeType.TwoWay : MergeType.ThreeWay;

                // Walks the local ESpace and its descendants; each object adds one to its kind's
                // counter, so three objects sharing a kind name give that key a value of 3.
                localEspace.DoForSelfAndAllChildren(this.AddESpaceElementToCounter);

                // Clears any final state left by an earlier merge on this instance, then starts
                // timing the whole merge.
                this.MergeFinalState = default;
                this.mergeStopWatch.Start();
            });
        }
        
        void IMergeMetricsContext.FinishMerge()
            => this.ExecuteAction(this.OnFinishMerge);

        void IMergeMetricsContext.CancelMerge()
            => this.ExecuteAction(this.OnCancelMerge);

        void IMergeMetricsContext.OverrideMerge()
            => this.ExecuteAction(this.OnOverrideMerge);

        /// <summary>
        /// Also records the exception's message, which is exposed as ErrorMessage.
        /// </summary>
        void IMergeMetricsContext.FailMerge(Exception e)
            => this.ExecuteAction(() =>
            {
                this.mergeStopWatch.Stop();
                this.MergeFinalState = MergeState.Error;
                this.ErrorMessage = e.Message;
            });
        #endregion

        #region Public Methods -- Match specic events

        void IMergeMetricsContext.StartBuildMatchTree()
            => this.ExecuteAction(this.OnStartBuildMatchTree);

        void IMergeMetricsContext.StopBuildMatchTree()
            => this.ExecuteAction(this.OnStopBuildMatchTree);

        void IMergeMetricsContext.StartMergeApply()
            => this.ExecuteAction(this.OnStartMergeApply);

        void IMergeMetricsContext.StopMergeApply()
            => this.ExecuteAction(this.OnStopMergeApply);

        /// <summary>
        /// Passes the stopwatch methods directly, so display and close pairs accumulate time as
        /// long as recording is enabled.
        /// </summary>
        void IMergeMetricsContext.RegisterMergeEditorDisplay()
            => this.ExecuteAction(this.mergeEditorStopWatch.Start);
        
        void IMergeMetricsContext.RegisterMergeEditorClose()
            => this.ExecuteAction(this.mergeEditorStopWatch.Stop);

        void IMergeMetricsContext.RegisterMergeKind(MergeKind kind)
            => this.ExecuteAction(() => this.MergeKind = kind);

        void IMergeMetricsContext.RegisterSuggestedMergeAction(Match matchElement)
            => this.ExecuteAction(() =>
            {
                // Only a match with differences of its own, beyond those in its children, seeds
                // suggested actions.
                if (matchElement.Difference.HasNonChildDifferences())
                {
                    // Each property with its own difference is looked up among the recorded
                    // properties; properties with no record come back null and are skipped.
                    matchElement.Properties
                                .Where(propertyPair => propertyPair.Difference.HasNonChildDifferences())
                                .Select(this.FindPropertyWithDifferencesFromMatch)
                                .Apply(property => 
                                {
                                    if (property != null)
                                    {
                                        // The match-level MergeAction becomes the suggestion, and
                                        // the selection starts equal to it, so a later
                                        // RegisterSelectedMergeAction shows whether the user
                                        // departed from it.
                                        property.SuggestedAction = matchElement.MergeAction;
                                        property.SelectedAction = property.SuggestedAction;
                                    }
                                });
                }
            });

        void IMergeMetricsContext.RegisterSelectedMergeAction(PropertyPair propertyPair)
            => this.ExecuteAction(() =>
            {
                // The action is read from the property's Match at call time, so this must be
                // called after the action has been changed.
                Match match = propertyPair.Match;

                IPropertyWithDifferences propertyToUpdate = this.FindPropertyWithDifferencesFromMatch(propertyPair);

                if (propertyToUpdate != null)
                {
                    propertyToUpdate.SelectedAction = match.MergeAction;
                }
            });

        void IMergeMetricsContext.RegisterMatchElementInfo(Match match)
            => this.ExecuteAction(() =>
            {
                // Differences are captured only during match-tree building; calls outside that
                // window are ignored.
                if (!this.buildMatchTreeStopWatch.IsRunning)
                {
                    return;
                }

                // Matches without a visible difference leave no record, although a property-level
                // lookup can still create an empty merge-unit entry.
                DifferenceType filter = match.VisibleDifference;
                if (filter == DifferenceType.None)
                {
                    return;
                }

                // Fetches or creates the record of the merge unit that contains this match, even
                // when the match is a child.
                MergeUnitWithDifferences mergeUnit = GetMergeUnitWithDifferences(match.MergeUnit, this.ElementPropertyWithDifferenceDic);

                // The merge unit itself stores its visible differences and its properties directly
                // on its own record.
                if (match.IsMergeUnit)
                {
                    mergeUnit.VisibleDifferences = match.VisibleDifference;

                    AssertPropertiesAndMergeActions(match, mergeUnit);
                    return;
                }

                // A child match becomes an ElementWithDifferences stored under the merge unit;
                // registering the same match again replaces the earlier entry.
                CreateAndAssertElementWithDifferences(match, mergeUnit);
            });
        #endregion

        #region Public Methods -- Element difference / conflict specific events
        void IMergeMetricsContext.RegisterHasChanged(PropertyPair propertyPair)
            => this.ExecuteAction(() =>
            {
                // Plain string comparison: any merged text that differs from the local
                // representation counts as changed, including a value that came from the foreign
                // side.
                bool hasChanged = propertyPair.MergedText != propertyPair.LocalStringRepresentation;

                IPropertyWithDifferences propertyWithDifferences = this.FindPropertyWithDifferencesFromMatch(propertyPair);

                if (propertyWithDifferences != null)
                {
                    propertyWithDifferences.HasChanged = hasChanged;
                    // Any call marks the property as touched, even when the merged text equals the
                    // local text.
                    propertyWithDifferences.IsPristine = false;
                }
            });

        void IMergeMetricsContext.RegisterEditTextConflict(PropertyPair propertyPair, int startLine, int endLine, bool isResolved)
            => this.ExecuteAction(() =>
            {
                // Finds or creates the record for this exact line range; returns null only when
                // the property itself was never recorded.
                TextConflict conflict = GetTextConflictFromPair(propertyPair, startLine, endLine);

                if (conflict != null)
                {
                    conflict.IsEdited = true;
                    // An edit can leave the conflict unresolved, so the resolved flag follows the
                    // caller's value instead of being forced to true.
                    conflict.IsResolved = isResolved;
                }
            });

        void IMergeMetricsContext.RegisterImportTextConflict(PropertyPair property, int startLine, int endLine)
            => this.ExecuteAction(() =>
            {
                TextConflict conflict = GetTextConflictFromPair(property, startLine, endLine);

                if (conflict != null)
                {
                    // Importing a conflict block always counts as resolving it.
                    conflict.IsResolved = true;
                    conflict.IsImported = true;
                }
            });

        void IMergeMetricsContext.RegisterToggleCheckTextConflict(PropertyPair propertyPair, int startLine, int endLine, bool isChecked)
            => this.ExecuteAction(() =>
            {
                TextConflict conflict = GetTextConflictFromPair(propertyPair, startLine, endLine);

                if (conflict != null)
                {
                    // Checking resolves the conflict and unchecking unresolves it, so both flags
                    // always follow the same value.
                    conflict.IsResolved = isChecked;
                    conflict.IsChecked = isChecked;
                }
            });

        void IMergeMetricsContext.RegisterRecoverPreviousMerge(bool isMergeRecovered)
            => this.ExecuteAction(() => this.RecoverPreviousMerge = isMergeRecovered);

        void IMergeMetricsContext.RegisterIsFrom1CP(bool isFrom1CP)
            => this.ExecuteAction(() => this.IsFrom1CP = isFrom1CP);

        void IMergeMetricsContext.RegisterTryAutomaticMerge(bool isAutomaticMerge)
            => this.ExecuteAction(() => this.TryAutomaticMerge = isAutomaticMerge);

        /// <summary>
        /// Not wrapped in ExecuteAction, so it records even when the context is disabled or under
        /// unit tests, and exceptions reach the caller.
        /// </summary>
        void IMergeMetricsContext.RegisterMergeUnitWithConflictDifference(MergeElement mergeElement)
            => this.GetMergeUnitConflicts(mergeElement).StartedInConflict = true;

        public void ProcessRegisteredConflicts()
        {
            // Runs a snapshot of the queued actions and then empties the list, so each queued
            // capture runs once; exceptions are not caught here.
            this.registeredConflictCandidateActions.ToArray()
                                                   .Apply(a => a());
            this.registeredConflictCandidateActions.Clear();
        }

        void IMergeMetricsContext.RegisterConflict(MergeElement mergeElement, ConflictType conflictType)
        {
            // Like RegisterMatchElementInfo, conflicts are only captured while the match tree is
            // being built.
            if (!this.buildMatchTreeStopWatch.IsRunning)
            {
                return;
            }
            
            // HashSet.Add returns false for an element already seen, so only the first conflict
            // type reported for an element is queued.
            if (this.uniqueElementsEncountered.Add(mergeElement))
            {
                this.registeredConflictCandidateActions.Add(RetrieveConflictCandidate);
            }

            // Local function capturing mergeElement and conflictType; it runs later from
            // ProcessRegisteredConflicts, so it reads the match and property state at that time,
            // not at registration.
            void RetrieveConflictCandidate()
            {
                var elementConflictInfo = new ElementConflictInfo(conflictType);
                // Property details are filled only when the element is a PropertyPair; for other
                // elements PopulateWithPropertyInfo returns early.
                var property = mergeElement as PropertyPair;
                var match = mergeElement.GetMatch();

                PopulateWithPropertyInfo(elementConflictInfo, property);
                PopulateWithMatchInfo(elementConflictInfo, match);
                PopulateWithParentMatchInfo(elementConflictInfo, match);

                MergeUnitConflicts estimationElement = this.GetMergeUnitConflicts(mergeElement);
                
                estimationElement.AddElementConflictInfo(elementConflictInfo);

                RegisterConflictToMetrics(estimationElement, conflictType, elementConflictInfo, property);
            }
        }
        #endregion

        #region Metrics Interface

        DateTime IMergeMetricsContext.MergeStartTime => this.MergeStartTime;

        /// <summary>
        /// Casting TotalMilliseconds truncates toward zero: 1234.9 ms is reported as 1234. The same
        /// holds for the three durations below.
        /// </summary>
        long IMergeMetricsContext.MergeDuration => (long)this.mergeStopWatch.Elapsed.TotalMilliseconds;

        long IMergeMetricsContext.BuildMatchTreeDuration => (long)this.buildMatchTreeStopWatch.Elapsed.TotalMilliseconds;

        long IMergeMetricsContext.MergeApplyDuration => (long)this.mergeApplyStopWatch.Elapsed.TotalMilliseconds;

        long IMergeMetricsContext.MergeEditorDisplayedDuration => (long)this.mergeEditorStopWatch.Elapsed.TotalMilliseconds;

        MergeType IMergeMetricsContext.MergeType => this.MergeType;

        MergeKind IMergeMetricsContext.MergeKind => this.MergeKind;

        MergeState IMergeMetricsContext.MergeFinalState => this.MergeFinalState;

        /// <summary>
        /// Lazy projection: each enumeration builds new ElementKindCounter objects from the
        /// dictionary's current contents.
        /// </summary>
        IEnumerable<ElementKindCounter> IMergeMetricsContext.ElementsKindCounter => this.ElementsKindCounter.AsEnumerable()
                                                                                                           .Select(kv => new ElementKindCounter
                                                                                                                         {
                                                                                                                             Element = kv.Key,
                                                                                                                             Counter = kv.Value
                                                                                                                         });
        string IMergeMetricsContext.ErrorMessage => this.ErrorMessage;

        IEnumerable<IMergeUnitWithDifferences> IMergeMetricsContext.ElementPropertyWithDifference => this.ElementPropertyWithDifferenceDic.Values;

        string IMergeMetricsContext.ESpaceName => this.ESpaceName;

        bool IMergeMetricsContext.IsFrom1CP => this.IsFrom1CP;

        bool IMergeMetricsContext.TryAutomaticMerge => this.TryAutomaticMerge;

        ESpaceOpenedFromSource IMergeMetricsContext.MergeAfterOpenedFrom => this.MergeAfterOpenedFrom;

        /// <summary>
        /// Always an empty list, newly created on each read.
        /// </summary>
        IEnumerable<string> IMergeMetricsContext.EnabledFeatures => new List<string>();

        bool? IMergeMetricsContext.RecoverPreviousMerge => this.RecoverPreviousMerge;

        int IMergeMetricsContext.GoToConflictModalDisplayCount => this.GoToConflictModalDisplayCount;
        int IMergeMetricsContext.GoToConflictModalAcceptCount => this.GoToConflictModalAcceptCount;
        int IMergeMetricsContext.GoToConflictModalSolvedWithLocalCount => this.GoToConflictModalSolvedWithLocalCount;
        int IMergeMetricsContext.GoToConflictModalCancelCount => this.GoToConflictModalCancelCount;

        IEnumerable<IMergeUnitConflicts> IMergeMetricsContext.MergeUnitElementsWithConflict => this.MergeUnitConflictsDic.Values;

        /// <summary>
        /// Each counter rises by one per call, only while recording is enabled.
        /// </summary>
        void IMergeMetricsContext.RegisterGoToConflictModalDisplayed() => this.ExecuteAction(() => this.GoToConflictModalDisplayCount++);
        void IMergeMetricsContext.RegisterGoToConflictModalAccepted() => this.ExecuteAction(() => this.GoToConflictModalAcceptCount++);
        void IMergeMetricsContext.RegisterGoToConflictModalSolvedWithLocal() => this.ExecuteAction(() => this.GoToConflictModalSolvedWithLocalCount++);
        void IMergeMetricsContext.RegisterGoToConflictModalCanceled() => this.ExecuteAction(() => this.GoToConflictModalCancelCount++);

        #endregion

        #region Private Methods
        #region Extract/Create informations about the match
        private static void PopulateWithPropertyInfo(ElementConflictInfo elementConflictInfo, PropertyPair property)
        {
            if (property == null)
            {
                return;
            }

            elementConflictInfo.PropertyName = property.DisplayName;
            elementConflictInfo.PropertyDifference = property.Difference;
            elementConflictInfo.PropertyPairTypeName = property.GetType().Name;
            elementConflictInfo.IsActualObjectProperty = property.IsActualObjectProperty;
        }

        private static void PopulateWithMatchInfo(ElementConflictInfo elementConflictInfo, Match match)
        {
            elementConflictInfo.ObjectKey = match.AnyObject.Key.ToString();
            elementConflictInfo.ObjectDifference = match.VisibleDifference;
            elementConflictInfo.ObjectDisplayName = match.AnyObject.DisplayName;
            elementConflictInfo.ObjectTypeName = match.AnyObject.BaseTagName;
            elementConflictInfo.MatchType = match.MatchType;

            // The local-versus-foreign key comparison is recorded only when MatchType holds its
            // default value; otherwise IsMatchWithSameKey keeps its initial value.
            if (match.MatchType == default(MatchType))
            {
                elementConflictInfo.IsMatchWithSameKey = match.LocalObject.Key.Equals(match.ForeignObject.Key);
            }
        }

        private static void PopulateWithParentMatchInfo(ElementConflictInfo elementConflictInfo, Match match)
        {
            Match parentMatch = match.Parent;
            // A root match has no parent, so the parent fields stay unset.
            if (parentMatch == null)
            {
                return;
            }

            elementConflictInfo.ParentKey = parentMatch.AnyObject.Key.ToString();
            elementConflictInfo.ParentDifference = parentMatch.VisibleDifference;
            elementConflictInfo.ParentDisplayName = parentMatch.AnyObject.DisplayName;
            elementConflictInfo.ParentTypeName = parentMatch.AnyObject.BaseTagName;
        }

        private static void RegisterConflictToMetrics(MergeUnitConflicts mergeUnitConflicts, ConflictType conflictType, ElementConflictInfo elementConflictInfo, PropertyPair property)
        {
            // Every conflict adds one to exactly one counter; any type not listed falls into the
            // generic Conflicts count.
            switch (conflictType)
            {
                case ConflictType.CollectionOrder:
                    if (property != null)
                    {
                        // For order conflicts on a property, the base, local and foreign display
                        // values are kept as custom info under three looked-up resource labels.
                        elementConflictInfo.AddCustomInfo(StringResources.LookupString(55146), property.BaseDisplayValue);
                        elementConflictInfo.AddCustomInfo(StringResources.LookupString(55136), property.LocalDisplayValue);
                        elementConflictInfo.AddCustomInfo(StringResources.LookupString(55165), property.ForeignDisplayValue);
                    }
                    mergeUnitConflicts.CollectionOrderConflicts++;
                    break;
                case ConflictType.Textual:
                    mergeUnitConflicts.TextualConflicts++;
                    break;
                case ConflictType.ExtraConflict:
                    mergeUnitConflicts.ExtraConflicts++;
                    break;
                case ConflictType.Unknown:
                    mergeUnitConflicts.UnknownConflicts++;
                    break;
                case ConflictType.RemovedAndChanged:
                    mergeUnitConflicts.RemovedAndChangedConflicts++;
                    break;
                default:
                    mergeUnitConflicts.Conflicts++;
                    break;
            }
        }

        private void AddESpaceElementToCounter(AbstractObject o)
        {
            string name = GetAbstractObjectName(o);

            // First sighting of a name stores 1; each later sighting adds one.
            if (this.ElementsKindCounter.ContainsKey(name))
            {
                this.ElementsKindCounter[name]++;
            }
            else
            {
                this.ElementsKindCounter[name] = 1;
            }
        }

        private static string GetObjectTagType(Match initialMatch)
        {
            Match parentMatch = initialMatch;

            while (!parentMatch.IsMergeUnit)
            {
                parentMatch = parentMatch.Parent;
            }

            return parentMatch.AnyObject.AbstractObjectKind.TagName;
        }
        #endregion

        #region Query MergeMetricsContext state
        private void ExecuteAction(Action action)
        {
            // Both the enabled flag from StartMerge and the unit-test check must allow recording;
            // otherwise the action is not run at all.
            if (!this.IsEnabled || !this.RunningForRealAndNotUnitTests)
            {
                return;
            }

            try
            {
                // Failures are logged and swallowed so that a telemetry error never interrupts the
                // merge itself.
                action();
            }
            catch (Exception ex)
            {
                logger?.LogException(ex);
            }
        }

        /// <summary>
        /// Reads the global runtime flag on every call, so the check follows that flag's current
        /// value.
        /// </summary>
        private bool RunningForRealAndNotUnitTests => !Runtime.Instance.RunningUnitTests;

        private string GetAbstractObjectName(Match match)
        {
            Match matchToCheck = match.Parent;
            if (!(matchToCheck is null)) 
            {
                AbstractObject matchObjectToCheck = matchToCheck.AnyObject;
                if (matchObjectToCheck is ICustomWidget)
                {
                    return GetCustomWidgetName(matchObjectToCheck as ICustomWidget);
                }
            }
            return GetObjectName(match.AnyObject);
        }

        private string GetAbstractObjectName(AbstractObject abstractObjectToCheck)
        {
            // Custom widgets are counted under their descriptor's type name; all other objects
            // under their kind's tag name.
            if (abstractObjectToCheck is ICustomWidget)
            {
                return GetCustomWidgetName(abstractObjectToCheck as ICustomWidget);
            }
            else
            {
                return GetObjectName(abstractObjectToCheck);
            }
        }

        private string GetCustomWidgetName(ICustomWidget customWidgetToCheck)
        {
            // Uses the descriptor's runtime type as namespace plus "." plus type name; a type in
            // the global namespace yields a leading dot.
            return customWidgetToCheck.CustomWidgetDescriptor.GetType().Namespace + "." + customWidgetToCheck.CustomWidgetDescriptor.GetType().Name;
        }

        private string GetObjectName(AbstractObject objectToCheck)
        {
            return objectToCheck.AbstractObjectKind.TagName;
        }

        #endregion

        #region Testable parts of the conflict
#pragma warning disable IDE0051 // Remover membros privados não utilizados

        /// <summary>
        /// Seeds a property's text-conflict records from the pair's own merge conflicts, keyed by
        /// their right-side start and end lines, the same key format that GetTextConflictFromPair
        /// uses for the line numbers passed in by callers.
        /// </summary>
        private static Dictionary<Tuple<int, int>, TextConflict> GetTextConflicts(PropertyPair pair)
        {
            if (pair.MergeTextConflicts == null)
            {
                // No merge conflicts gives an empty dictionary rather than null, so
                // GetTextConflictFromPair can still add conflicts to it later.
                return [];
            }

            var result = new Dictionary<Tuple<int, int>, TextConflict>();

            foreach (var conflict in pair.MergeTextConflicts)
            {
                // Tuple equality compares values, so (10, 12) created here matches a later
                // Tuple.Create(10, 12) from a caller.
                Tuple<int, int> key = Tuple.Create(conflict.RightStartLine, conflict.RightEndLine);
                var value = new TextConflict
                {
                    StartLine = conflict.RightStartLine,
                    EndLine = conflict.RightEndLine,
                    IsResolved = conflict.IsResolved,
                };
                // Add throws on a repeated right-side range; during RegisterMatchElementInfo,
                // ExecuteAction catches and logs that exception, and the rest of that registration
                // is skipped.
                result.Add(key, value);
            }

            return result;
        }

        private IPropertyWithDifferences FindPropertyWithDifferencesFromMatch(PropertyPair pair)
        {
            // Two-step lookup: the element record for the pair's match, then the property record
            // keyed by the pair itself; a miss at either step gives null.
            return this.FindMergeElementWithDifferencesFromMatch(pair, out IMergeElementWithDifferences elementDifferences)
                ? elementDifferences.PropertyWithDifferences.TryGetValue(pair, out IPropertyWithDifferences property) ? property : null
                : null;
        }

        private bool FindMergeElementWithDifferencesFromMatch(PropertyPair pair, out IMergeElementWithDifferences elementWithDifferences)
        {
            // Creates and stores an empty merge-unit record if none exists yet, so even a failed
            // lookup leaves an entry behind.
            var mergeUnit = GetMergeUnitWithDifferences(pair.MergeUnit, this.ElementPropertyWithDifferenceDic);
            if (pair.Match.IsMergeUnit)
            {
                // A property of the merge unit itself lives on the merge-unit record rather than
                // among its children.
                elementWithDifferences = mergeUnit;
                return true;
            }

            // Children are found by their Match; a child never registered through
            // RegisterMatchElementInfo returns false with a null out value.
            return mergeUnit.ChildrenWithDifferences.TryGetValue(pair.Match, out elementWithDifferences);
        }

        /// <summary>
        /// Registers a text conflict. The row when the conflict starts and ends must be provided to distinguish multiple text conflicts per property.
        /// </summary>
        private TextConflict GetTextConflictFromPair(PropertyPair pair, int startLine, int endLine)
        {
            // A property that has no record, or whose record has no conflict dictionary, yields
            // null, and callers then skip their update.
            IPropertyWithDifferences propertyDifference = FindPropertyWithDifferencesFromMatch(pair);
            Dictionary<Tuple<int, int>, TextConflict> textConflicts = propertyDifference?.TextConflicts;
            if (textConflicts is null)
            {
                return null;
            }

            Tuple<int, int> conflictKey = Tuple.Create(startLine, endLine);
            if (propertyDifference.TextConflicts.ContainsKey(conflictKey))
            {
                return propertyDifference.TextConflicts[conflictKey];
            }
            else
            {
                // A range not among the seeded conflicts is added as a new unresolved record, so a
                // user action on it is still kept.
                var newTextConflict = new TextConflict() { StartLine = startLine, EndLine = endLine };
                propertyDifference.TextConflicts.Add(conflictKey, newTextConflict);

                return newTextConflict;
            }
        }

        /// <summary>
        /// The conflicts of the element's merge unit, created when first requested.
        /// </summary>
        private MergeUnitConflicts GetMergeUnitConflicts(MergeElement pair)
        {
            if (!this.MergeUnitConflictsDic.TryGetValue(pair.MergeUnit, out MergeUnitConflicts currentMergeUnit))
            {
                // The new entry is labelled with the full runtime type name of the merge unit's
                // object.
                currentMergeUnit ??= new MergeUnitConflicts() { Element = pair.MergeUnit.AnyObject.GetType().FullName };
                this.MergeUnitConflictsDic.Add(pair.MergeUnit, currentMergeUnit);
            }

            return currentMergeUnit;
        }

#pragma warning restore IDE0051 // Remover membros privados não utilizados
        
        /// <summary>
        /// Extracts metrics from an ESpace
        /// </summary>
        private static IESpaceInfo GetIESpaceInfo(ESpace eSpace, MergeSource source)
        {
            // A missing ESpace, as with a null base in a two-way merge, gives null info instead of
            // an error.
            if (eSpace is null)
            {
                return null;
            }

            // The local ESpace's general hash is computed with GetHash, while the foreign and base
            // hashes are read from their OML header.
            Hash generalHash = source != MergeSource.Local ? eSpace.Oml.Header.GeneralHash : eSpace.GetHash(HashType.General);

            return new MergeESpaceInfo
            {
                GeneralHash = generalHash.ToString(),
                LoadedRevision = eSpace.Version,
                UploadDateTime = eSpace.LastUploadDateTime,
                UploadServer = eSpace.LastUploadServer,
                UploadUser = eSpace.LastUploadUser,
                IsPublished = eSpace.IsPublishedVersion
            };
        }

        private static MergeUnitWithDifferences GetMergeUnitWithDifferences(Match mergeUnitMatch, Dictionary<Match, MergeUnitWithDifferences> dictionary)
        {
            const string ExceptionMessage = "Not a merge unit match.";
            // Callers must pass a merge-unit match; this is checked through
            // DebugExtensions.MustBeTrue.
            DebugExtensions.MustBeTrue(mergeUnitMatch.IsMergeUnit, ExceptionMessage);

            // On a miss a new record is built from the merge unit's object; the parent key is null
            // when the merge unit has no parent match.
            if (!dictionary.TryGetValue(mergeUnitMatch, out MergeUnitWithDifferences currentMergeUnit))
            {
                AbstractObject mergeUnitReference = mergeUnitMatch.AnyObject;
                currentMergeUnit = new MergeUnitWithDifferences
                {
                    Type = mergeUnitReference.TagName,
                    Key = mergeUnitReference.Key.ToString(),
                    DisplayName = mergeUnitReference.DisplayName,
                    ParentKey = mergeUnitMatch.Parent?.AnyObject.Key.ToString(),
                };
            }
            // Stores the record on every call, so a first lookup also registers the merge unit in
            // the dictionary.
            dictionary[mergeUnitMatch] = currentMergeUnit;

            return currentMergeUnit;
        }

        /// <summary>
        /// Builds a child record from the match and its changed properties, then attaches it to the
        /// merge unit under the match, replacing any earlier entry for that match.
        /// </summary>
        private static void CreateAndAssertElementWithDifferences(Match match, MergeUnitWithDifferences mergeUnit)
        {
            AbstractObject reference = match.AnyObject;
            var elementWithDifferences = new ElementWithDifferences
            {
                Type = reference.TagName,
                Key = reference.Key.ToString(),
                DisplayName = reference.DisplayName,
                ParentKey = match.Parent?.AnyObject.Key.ToString(),
                VisibleDifferences = match.VisibleDifference,
            };

            AssertPropertiesAndMergeActions(match, elementWithDifferences);

            mergeUnit.ChildrenWithDifferences[match] = elementWithDifferences;
        }

        private static void AssertPropertiesAndMergeActions(Match match, IMergeElementWithProperties element)
        {
            // Only properties with some difference, visible or not, get a record;
            // IsVisibleDifference keeps the distinction.
            foreach (PropertyPair propertyPair in match.Properties.Where(propertyPair => propertyPair.Difference != DifferenceType.None))
            {
                // Records are keyed by the PropertyPair and overwrite any earlier one; each starts
                // pristine with its seeded text conflicts. Type defaults and IsText is false when
                // the pair has no Property.
                element.PropertyWithDifferences[propertyPair] = new PropertyWithDifferences()
                {
                    Property = propertyPair.PropertyName,
                    Differences = propertyPair.Difference,
                    IsVisibleDifference = propertyPair.IsVisible,
                    Type = propertyPair.Property?.PropertyType ?? default,
                    IsPristine = true,
                    IsText = propertyPair.Property?.IsText ?? false,
                    TextConflicts = GetTextConflicts(propertyPair),
                };
            }
        }

        #endregion

        #region State changes

        private void OnStartMergeApply() => this.mergeApplyStopWatch.Start();

        private void OnStopMergeApply() => this.mergeApplyStopWatch.Stop();

        /// <summary>
        /// Finish, cancel and override each stop the merge timer and set a distinct final state,
        /// and FailMerge does the same with Error; whichever runs last decides the state that is
        /// reported.
        /// </summary>
        private void OnFinishMerge()
        {
            this.mergeStopWatch.Stop();
            this.MergeFinalState = MergeState.Success;
        }

        private void OnCancelMerge()
        {
            this.mergeStopWatch.Stop();
            this.MergeFinalState = MergeState.Cancel;
        }

        private void OnOverrideMerge()
        {
            this.mergeStopWatch.Stop();
            this.MergeFinalState = MergeState.Override;
        }

        private void OnStartBuildMatchTree() => this.buildMatchTreeStopWatch.Start();

        private void OnStopBuildMatchTree() => this.buildMatchTreeStopWatch.Stop();

        #endregion
        #endregion
    }
}
