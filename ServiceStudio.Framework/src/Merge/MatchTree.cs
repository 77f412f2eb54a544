/*
 * Builds and drives a compare-and-merge between a local, a foreign and an optional base model
 * tree. The constructors and AddRoot prepare each root, check that it carries no earlier match,
 * and create a root Match. When the roots sit below an ESpace, SetESpaces also adds an
 * ESpace-level root. Merge runs a fixed sequence of steps over every root and RootAtESpace through
 * Do, which records the current MergeStep that ForeignToLocal reads. The Register and Queue
 * methods collect deletions, outside property changes, referer changes and expressions into queues
 * that later steps drain and clear, and per-element merge choices persist in the local ESpace's
 * CurrentMergeStatus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Merge{
    public sealed partial class MatchTree : IDisposable
    {
        /// <summary>
        /// Closed by Dispose when set; it stays null otherwise.
        /// </summary>
        private ESpace baseESpaceToDispose;
        /// <summary>
        /// Parents mapped to the child collections that lost members; AcknowledgeDeletedChildren
        /// drains it, and an aborted merge uses it to invalidate save caches.
        /// </summary>
        private readonly Dictionary<AbstractObject, HashSet<CollectionMetadata>> deletions = new Dictionary<AbstractObject, HashSet<CollectionMetadata>>();
        /// <summary>
        /// Objects whose properties changed during the merge outside the matched tree, with the
        /// changed properties. It is used by both the events step and the refresh step, and cleared
        /// only after the refresh.
        /// </summary>
        private readonly Dictionary<AbstractObject, HashSet<PropertyMetadata>> propertyChangesOutsideMergeTree = new Dictionary<AbstractObject, HashSet<PropertyMetadata>>();
        /// <summary>
        /// Object and referer pairs whose OnAfterRefererAdded call waits for the second
        /// CallEventsForMergedProperties step.
        /// </summary>
        private readonly List<Pair<AbstractObject, IReferer>> addedReferers = new List<Pair<AbstractObject, IReferer>>();
        private readonly List<Pair<AbstractObject, IReferer>> removedReferers = new List<Pair<AbstractObject, IReferer>>();
        /// <summary>
        /// Expressions that get one RefreshState call after the per-match refresh; the set stops an
        /// expression from being queued twice.
        /// </summary>
        private readonly HashSet<AbstractObject> expressionsAndSQLExpressionNeedingRefreshStateCall = new HashSet<AbstractObject>();
        /// <summary>
        /// Filled only by OverrideMatch and read by ForeignToLocal and the alternate-local helpers;
        /// once it is set, AddRoot refuses a base root.
        /// </summary>
        private Dictionary<AbstractObject, AbstractObject> foreignToLocalOverride;
        private Dictionary<AbstractObject, AbstractObject> localToForeignOverride;
        private static readonly ILogger Logger = new Logger("1a206a46-12e0-5ad0-8fbe-34b0a9a5766f", Runtime.Instance);
        /// <summary>
        /// Every Match registered through Register, kept so that Dispose can reach matches that are
        /// not roots.
        /// </summary>
        private readonly List<Match> allMatches = new List<Match>();
        public Match RootAtESpace { get; private set; }
        private readonly List<Match> roots = new List<Match>();
        /// <summary>
        /// Property filter; when set, matching pairs are left out of the diff and of
        /// MergeRegularProperties, and a 3-way root is refused.
        /// </summary>
        private readonly Func<PropertyPair, bool> skipProperty;
        private readonly Func<Match, bool> skipObject;
        private readonly Func<Match, CollectionMetadata, bool> skipSetupChildren;
        public bool TryAutomaticMergeNonMergeUnitObjects { get; }
        /// <summary>
        /// True for trees built through the seven-argument constructor with
        /// postponeImportFromForeign set, which the two overloads taking a base root do.
        /// </summary>
        internal bool PostponeImportFromForeign { get; }

        /// <summary>
        /// Set only for the length of one Do call and reset to NotMerging afterwards, even when the
        /// step throws.
        /// </summary>
        internal MergeStep MergeStep { get; set; } = MergeStep.NotMerging;

        public IEnumerable<Match> Roots
        {
            get { return roots; }
        }

        public IEnumerable<Match> AllMatches
        {
            get { return allMatches; }
        }

        public bool HasConflicts
        {
            // Is false for a tree with no roots, since Any finds nothing.
            get { return roots.Any(r => r.HasConflicts); }
        }

        public bool HasNoDifferences
        {
            // Is true for a tree with no roots, since All holds on an empty sequence.
            get { return roots.All(r => r.VisibleDifference == DifferenceType.None); }
        }

        public bool HasUnresolvedConflicts
        {
            get { return roots.Any(r => r.HasUnresolvedConflicts); }
        }

        public bool NeedToRepeat3WayMerge()
        {
            return roots.Any(root => root.NeedToRepeat3WayMerge());
        }

        public ESpace BaseESpace
        {
            get
            {
                // Prefers the ESpace-level root; when roots are themselves ESpaces RootAtESpace is
                // null, so the first root is used, and First throws on a tree without roots. The
                // cast throws if that root is not an ESpace.
                return (ESpace)(RootAtESpace?.BaseObject ?? roots.First().BaseObject);
            }
        }

        public ESpace LocalESpace
        {
            get
            {
                return (ESpace)(RootAtESpace?.LocalObject ?? roots.First().LocalObject);
            }
        }
        private ESpace ForeignESpace
        {
            get
            {
                return (ESpace)(RootAtESpace?.ForeignObject ?? roots.First().ForeignObject);
            }
        }

        /// <summary>
        /// Fixed at construction; the overloads without the flag pass false.
        /// </summary>
        public bool MatchByStructureInsteadOfIdentity { get; }
        public Func<Match, bool> KeepObjectKey { get; set; }

        /// <summary>
        /// Delegates to the next overload with structure matching off, which in turn postpones
        /// import from foreign.
        /// </summary>
        public MatchTree(AbstractObject localRoot, AbstractObject foreignRoot, AbstractObject baseRoot, IMergeMetricsContext mergeMetricsContext = null, bool automaticMerge = false)
            : this(localRoot, foreignRoot, baseRoot, false, mergeMetricsContext, automaticMerge)
        {
        }

        /// <summary>
        /// A two-way tree with no base root that sets postponeImportFromForeign to false.
        /// </summary>
        public MatchTree(AbstractObject localRoot, AbstractObject foreignRoot, IMergeMetricsContext mergeMetricsContext = null)
            : this(localRoot, foreignRoot, null, false, false, mergeMetricsContext, false)
        {            
        }

        public MatchTree(AbstractObject localRoot, AbstractObject foreignRoot, AbstractObject baseRoot, bool matchByStructureInsteadOfIdentity, IMergeMetricsContext mergeMetricsContext = null, bool automaticMerge = false)
            : this(localRoot, foreignRoot, baseRoot, matchByStructureInsteadOfIdentity, true, mergeMetricsContext, automaticMerge)
        {            
        }

        /// <summary>
        /// The null here binds to the metrics context parameter, so this also ends in the overload
        /// that postpones import.
        /// </summary>
        public MatchTree(AbstractObject localRoot, AbstractObject foreignRoot, AbstractObject baseRoot, bool matchByStructureInsteadOfIdentity, bool automaticMerge)
            : this(localRoot, foreignRoot, baseRoot, matchByStructureInsteadOfIdentity, null, automaticMerge)
        {            
        }

        /// <summary>
        /// The tree of the compare and merge: the roots are matched at once; a base root makes it a
        /// 3-way merge. The two-way trees import foreign text at once, the others postpone it.
        /// </summary>
        public MatchTree(AbstractObject localRoot, AbstractObject foreignRoot, AbstractObject baseRoot, bool matchByStructureInsteadOfIdentity, bool postponeImportFromForeign, IMergeMetricsContext mergeMetricsContext, bool automaticMerge)
        {
            MatchByStructureInsteadOfIdentity = matchByStructureInsteadOfIdentity;
            PostponeImportFromForeign = postponeImportFromForeign;
            MergeMetricsContext = mergeMetricsContext;
            TryAutomaticMergeNonMergeUnitObjects = automaticMerge;
            // The tree is 3-way exactly when a base root is given; AddRoot then refuses any
            // property filter or override, which a fresh tree has none of.
            Is3Way = baseRoot != null;
            AddRoot(localRoot, foreignRoot, baseRoot);
            // Marks that construction, including adding the root, has finished.
            IsReady = true;
        }

        /// <summary>
        /// A two-way tree whose diff leaves out the properties and objects that the filters name and
        /// whose children are not set up where skipSetupChildren says so. keepMatches keeps the
        /// matches by key and the ones given through OverrideMatch instead of running the specific
        /// matchers; someSourceNodeMatchesAreDirty discards matches left on the roots by an earlier tree.
        /// </summary>
        /// <summary>
        /// A tree without roots, which the caller adds with AddRoot; property differences the
        /// predicate does not show are skipped.
        /// </summary>
        public MatchTree(Func<PropertyPair, bool> isPropertyDiffVisible)
        {
            // The filter is stored as its negation, so a pair is skipped when the predicate
            // returns false.
            this.skipProperty = pair => !isPropertyDiffVisible(pair);
            IsReady = true;
        }

        public MatchTree(AbstractObject localRoot, AbstractObject foreignRoot, Func<PropertyPair, bool> skipProperty, Func<Match, bool> skipObject = null,
            Func<Match, CollectionMetadata, bool> skipSetupChildren = null, bool keepMatches = false, bool someSourceNodeMatchesAreDirty = false)
        {
            this.skipProperty = skipProperty;
            this.skipObject = skipObject;
            this.skipSetupChildren = skipSetupChildren;
            SkipSpecificMatchers = keepMatches;
            // No base root is passed, so this tree is always two-way and may keep its property
            // filter.
            AddRoot(localRoot, foreignRoot, null, someSourceNodeMatchesAreDirty);
            IsReady = true;
        }

        internal bool IsReady { get; }

        public bool CurrentMergeStateIsInitialized()
        { 
            // Throws when the tree has no ESpace to reach, through LocalESpace.
            return (LocalESpace.CurrentMergeStatus != null);
        }

        public void InitializeCurrentMergeStateIfNeeded()
        {
            if (!CurrentMergeStateIsInitialized())
            {
                // Creates an empty status only when none exists, so statuses already saved are
                // kept.
                ResetCurrentMergeState();
            }
        }

        public void SaveMergeStatusForElement(Match match, bool? value, bool checkDependencies, bool checkAllChildren)
        {
            // Converts the nullable choice to a MergeUnitCheck and delegates.
            SaveMergeStatusForElement(match, value.ToMergeUnitCheck(), checkDependencies, checkAllChildren);
        }

        public void SaveMergeStatusForElement(Match match, MergeUnitCheck check, bool checkDependencies, bool checkAllChildren)
        {
            // The log is written even when no merge state exists and nothing is saved.
            Logger.Log(LogLevel.Information, "[MatchTree.SaveMergeStatusForElement]",
                () => new TelemetryParameters()
                {
                    { "localObject", match.LocalObject?.ToLogInfo() },
                    { "foreignObject", match.ForeignObject?.ToLogInfo() },
                    { "baseObject", match.BaseObject?.ToLogInfo() },
                    { "status", check.ToString() },
                    { "isMergeUnit", match.IsMergeUnit },
                    { "differences", match.Difference.ToString() },
                    { "visibleDifferences", match.VisibleDifference.ToString() },
                    { "matchType", match.MatchType.ToString() }
                });

            // Without an initialized status the choice is only logged; callers must initialize the
            // state first for it to persist.
            if (CurrentMergeStateIsInitialized())
            {
                // Any of the three objects may be missing, for example the local side of an added
                // element, so its key is null.
                var baseObjKey = match.BaseObject?.Key;
                var localObjKey = match.LocalObject?.Key;
                var foreignObjKey = match.ForeignObject?.Key;
                // A missing object records Guid.Empty as its last modifying command.
                var foreignCommand = match.ForeignObject?.LastModifiedByCommand ?? Guid.Empty;
                var localCommand = match.LocalObject?.LastModifiedByCommand ?? Guid.Empty;

                var mergedProperties = new Dictionary<PropertyDescriptor, MergeIntermediateStatusProperty>();
                // Each merged property keeps its local text, merged text and conflicts, keyed by
                // descriptor; Dictionary.Add throws if two entries share a descriptor.
                match.MergedProperties.Apply(prop => mergedProperties.Add(prop.Property, new MergeIntermediateStatusProperty()
                {
                    Property = prop.Property,
                    OriginalText = prop.GetStringRepresentation(MergeSource.Local),
                    MergedText = prop.MergedText,
                    MergeTextConflicts = prop.MergeTextConflicts
                }));

                LocalESpace.CurrentMergeStatus.SaveMergeStatusForElement(localObjKey,
                                                                         foreignObjKey,
                                                                         baseObjKey,
                                                                         check,
                                                                         checkDependencies,
                                                                         checkAllChildren,
                                                                         mergedProperties,
                                                                         foreignCommand,
                                                                         localCommand);
            }
        }

        public bool HasCurrentMergeState()
        {
            // True only when a status exists and holds saved entries, so an empty status does not
            // trigger a restore.
            return CurrentMergeStateIsInitialized() && !LocalESpace.CurrentMergeStatus.IsEmpty();
        }

        public void RestoreCurrentMergeState()
        {
            if (HasCurrentMergeState())
            {
                // Every root, but not RootAtESpace, restores its saved choices from the local
                // ESpace's status.
                roots.ForEach(matchTreeRoot => matchTreeRoot.RestoreCurrentMerge(LocalESpace.CurrentMergeStatus));
            }
        }

        public void ClearCurrentMergeState()
        {
            // Setting null makes CurrentMergeStateIsInitialized false, so later saves are only
            // logged.
            LocalESpace.CurrentMergeStatus = null;
        }

        public void ResetCurrentMergeState()
        {
            // Replaces any existing status with an empty one and discards earlier choices.
            LocalESpace.CurrentMergeStatus = new MergeIntermediateStatus();
        }

        public void SetESpaces(ESpace localESpace, ESpace foreignESpace, /* can be null */ ESpace baseESpace)
        {
            // The ESpace-level match has no parent and is kept apart from roots; Do still runs
            // each step on it after the roots.
            RootAtESpace = Match.Create(null, this, localESpace, foreignESpace, baseESpace);
        }

        /// <summary>
        /// Roots can be added one after another to one tree; only the first call without an
        /// ESpace-level match sets one up.
        /// </summary>
        public void AddRoot(AbstractObject localRoot, AbstractObject foreignRoot, /* can be null */ AbstractObject baseRoot, bool resetMatches = false)
        {
            if (localRoot != null)
            {
                // Each present root is prepared and its ESpace cleaned before any match check or
                // match creation.
                localRoot.PrepareForMerge();
                CleanupTypesForCloneOrImport(localRoot.OwnerESpace);
            }

            if (foreignRoot != null)
            {
                foreignRoot.PrepareForMerge();
                CleanupTypesForCloneOrImport(foreignRoot.OwnerESpace);
            }

            if (baseRoot != null)
            {
                baseRoot.PrepareForMerge();
                CleanupTypesForCloneOrImport(baseRoot.OwnerESpace);
            }

            if (localRoot != null)
            {
                if (resetMatches)
                {
                    // With resetMatches, a match left from an earlier tree is discarded so that
                    // the check below can pass.
                    localRoot.match?.Discard();
                }
                // A root that is already matched fails here, because one object cannot belong to
                // two live trees.
                localRoot.match.MustNotBeSet("Matches cannot be set already when starting the match tree");
            }

            if (foreignRoot != null)
            {
                if (resetMatches)
                {
                    foreignRoot.match?.Discard();
                }
                foreignRoot.match.MustNotBeSet("Matches cannot be set already when starting the match tree");
            }

            if (baseRoot != null)
            {
                // A 3-way root cannot be combined with a property filter or any match override;
                // OverrideMatch called before this AddRoot also triggers the throw.
                if (skipProperty != null || foreignToLocalOverride != null)
                {
                    throw new InvalidOperationException("Cannot have skipProperty or foreignToLocalOverride set while doing a 3-way merge");
                }
            }
            
            // If roots weren't added with SetESpaces already, add the espaces to the match tree
            if (RootAtESpace == null)
            {
                // Null roots are allowed only when the ESpace-level match already supplies the
                // ESpaces.
                if (localRoot == null || foreignRoot == null)
                {
                    throw new InvalidOperationException("localRoot or foreignRoot can only be null if SetESpaces has been called");
                }
                
                // If the roots are not ESpaces, their owner ESpaces are matched as well
                if (!(localRoot is ESpace))
                {
                    localRoot.OwnerESpace.match.MustNotBeSet("Matches cannot be set already when starting the match tree");
                    foreignRoot.OwnerESpace.match.MustNotBeSet("Matches cannot be set already when starting the match tree");
                    
                    // The base owner is null when there is no base root, giving a two-way
                    // ESpace-level match.
                    SetESpaces(localRoot.OwnerESpace, foreignRoot.OwnerESpace, baseRoot?.OwnerESpace);
                }
            }
            
            // Created after the ESpace-level match, so a child root is built once its owning
            // ESpaces are already matched.
            var root = Match.Create(null, this, localRoot, foreignRoot, baseRoot);

            roots.Add(root);
        }

        public IMergeMetricsContext MergeMetricsContext { get; }

        private static void CleanupTypesForCloneOrImport(ESpace eSpace)
        {
            //We don't have to remove dead anonymous types for regular merge since
            //the anonymous type's absolute oid pattern would always match in this scenario,
            //when TrackChanges and GenerateSignature are at the default settings.
            if (eSpace.TrackChanges == false && eSpace.GeneratingSignature == false)
            {
                eSpace.RemoveInvalidAnonymousTypes(true);
            }
        }

        internal void RegisterRefererAdded(AbstractObject obj, IReferer referer)
        {
            // Only queued here; the referer event runs in the second CallEventsForMergedProperties
            // step.
            addedReferers.Add(Pair.Create(obj, referer));
        }

        internal void RegisterRefererRemoved(AbstractObject obj, IReferer referer)
        {
            removedReferers.Add(Pair.Create(obj, referer));
        }

        internal void RegisterDeletion(AbstractObject obj, CollectionMetadata collection)
        {
            // Groups collections by parent; deleting twice from the same collection adds it once,
            // so a parent with deletions from collections A, A and B holds {A, B}.
            if (!deletions.TryGetValue(obj, out var deletedChildren))
            {
                deletedChildren = new HashSet<CollectionMetadata>();
                deletions.Add(obj, deletedChildren);
            }

            deletedChildren.Add(collection);
        }

        internal void RegisterPropertyChangeOutsideMergeTree(AbstractObject obj, PropertyMetadata property)
        {
            // Same grouping as deletions: each object keeps one set of changed properties, and a
            // repeated property is stored once.
            if (!propertyChangesOutsideMergeTree.TryGetValue(obj, out var changedProperties))
            {
                changedProperties = new HashSet<PropertyMetadata>();
                propertyChangesOutsideMergeTree.Add(obj, changedProperties);
            }

            changedProperties.Add(property);
        }

        internal void QueueExpressionRefreshStateCall(AbstractObject expr)
        {
            // HashSet.Add returns false for an expression that is already queued, and that result
            // is passed to AndCheckResult.
            DebugExtensions.AndCheckResult(expressionsAndSQLExpressionNeedingRefreshStateCall.Add(expr));
        }

        static readonly string ErrorForRegisteringActions = "Cannot register more actions after MatchTree " +
                                                            "already processed registered actions";

        /// <summary>
        /// Becomes null once the BeforeRefreshState step has run its actions; the null is what
        /// closes registration.
        /// </summary>
        List<Action> onBeforeRefreshState = new List<Action>();

        public bool CanRegisterActionForBeforeRefreshState
        {
            // Turns false after the BeforeRefreshState step of a merge, which never reopens it for
            // this tree.
            get { return onBeforeRefreshState != null; }
        }

        public void RegisterActionForBeforeRefreshState(Action action)
        {
            // A registration after the actions ran is logged and rejected with an exception
            // instead of being dropped silently.
            if (onBeforeRefreshState == null)
            {
                Logger.Log(LogLevel.Error, "[MatchTree.RegisterActionForBeforeRefreshState] " + ErrorForRegisteringActions);
                throw new InvalidOperationException(ErrorForRegisteringActions);                
            }

            onBeforeRefreshState.Add(action);
        }

        public void CheckLinks()
        {
            // Runs CheckLinks on every root and then the ESpace-level match, under the CheckLinks
            // step.
            Do(MergeStep.CheckLinks, m => m.CheckLinks());
        }

        public bool Is3Way { get; }
        /// <summary>
        /// When true, Merge skips marking the local ESpace as merged with the foreign one.
        /// </summary>
        public bool IsProgrammaticMerge { get; set; } = false;
        public bool TreatMergeAsModification { get; set; } = false;
        public bool OverrideCreatedBy { get; set; } = false;
        public bool CanMerge { get; private set; } = true;

        public void Merge()
        {
            // A second call, or a call after Dispose, only logs and returns.
            if (!CanMerge)
            {
                Logger.Log(LogLevel.Information, "[MatchTree.Merge] Cannot merge");
                return;
            }

            // Cleared before the steps run, so even a failed merge cannot be retried on this tree.
            CanMerge = false;
            Logger.Log(LogLevel.Information, "[MatchTree.Merge] Merge start");
            // BeforeMerge runs outside the try, so its exception skips the pending-deletion
            // cleanup.
            BeforeMerge?.Invoke();

            try
            {
                RunMergeSteps();
            }
            catch (Exception mergeException)
            {
                // pending deletions will not be acknowledged anymore,
                // so invalidate the caches of their parents
                InvalidatePendingDeletionSaveCaches(mergeException);
                // Rethrows with the original stack after the cleanup.
                throw;
            }
        }

        /// <summary>
        /// The step order is fixed: objects are created before properties merge so that references
        /// can resolve, children are acknowledged after deletes, events fire after acknowledgement,
        /// and state is refreshed after the before-refresh actions.
        /// </summary>
        private void RunMergeSteps()
        {
            Do(MergeStep.RemoveObjectsFromScope, m => m.RemoveObjectsFromScope());
            Do(MergeStep.CreateObjects, m => m.CreateObjects());
            Do(MergeStep.MergeProperties, m => m.MergeRegularProperties(skipProperty));
            Do(MergeStep.MergeMergeableProperties, m => m.MergeMergeableProperties());
            Do(MergeStep.DeleteObjects, m => m.DeleteObjects());
            Do(MergeStep.AcknowledgeNewTopLevelReferenceElements, m => m.AcknowledgeNewTopLevelReferenceElements());
            Do(MergeStep.AcknowledgeNewChildren, m => m.AcknowledgeNewChildren());
            Do(MergeStep.AcknowledgeDeletedChildren,
               () =>
               {
                   // Deletions on parents that became zombies during the merge are skipped, as
                   // they no longer take part in the model.
                   foreach (var kvp in deletions)
                   {
                       if (kvp.Key.IsZombie)
                       {
                           continue;
                       }

                       kvp.Value.Apply(collection => kvp.Key.AcknowledgeDeletion(collection));
                   }

                   // Clearing here also makes a later abort find nothing to invalidate.
                   deletions.Clear();
               });

            Do(MergeStep.CallEventsForMergedProperties, m => m.CallEventsForMergedProperties());
            // A second step under the same label handles changes outside the match tree and the
            // queued referer events after the per-match events.
            Do(MergeStep.CallEventsForMergedProperties, () =>
                {
                    foreach (var kvp in propertyChangesOutsideMergeTree)
                    {
                        if (kvp.Key.IsZombie)
                        {
                            continue;
                        }

                        // Events fire only for the properties recorded for that object; the set is
                        // kept because the RefreshState step uses it again.
                        kvp.Key.CallEventsForMergedProperties(p => kvp.Value.Contains(p), null);
                    }

                    // Referer events run in registration order, additions before removals, and
                    // each list is emptied afterwards.
                    addedReferers.Apply(pair => pair.First.OnAfterRefererAdded(pair.Second));
                    addedReferers.Clear();

                    removedReferers.Apply(pair => pair.First.OnAfterRefererRemoved(pair.Second));
                    removedReferers.Clear();
                });

            Do(MergeStep.MergeSynthesizedProperties, m => m.MergeSynthesizedProperties());
            Do(MergeStep.BeforeRefreshState, () =>
                {
                    Logger.Log(LogLevel.Information, $"[MatchTree.Merge] onBeforeRefreshState start with size {onBeforeRefreshState.Count}");

                    // A copy is iterated so that an action adding to the list does not break the
                    // enumeration.
                    onBeforeRefreshState.ToList().Apply(action => action());
                    // Closes registration; from now on RegisterActionForBeforeRefreshState throws.
                    onBeforeRefreshState = null;
                });

            Do(MergeStep.RefreshState, m => m.RefreshState());
            Do(MergeStep.RefreshState, () =>
            {
                // Objects whose properties changed outside the tree are refreshed for just those
                // properties, skipping zombies.
                foreach (var kvp in propertyChangesOutsideMergeTree
                         .Where(kvp => !kvp.Key.IsZombie))
                {
                    kvp.Key.RefreshState(RefreshReason.MergedObject, p => kvp.Value.Contains(p), _ => null);
                }

                propertyChangesOutsideMergeTree.Clear();
                // Queued expressions refresh with a predicate that matches no property, after
                // every per-match refresh.
                expressionsAndSQLExpressionNeedingRefreshStateCall
                    .Where(exp => !exp.IsZombie)
                    .Apply(exp => exp.RefreshState(RefreshReason.MergedObject, p => false, _ => null));
                expressionsAndSQLExpressionNeedingRefreshStateCall.Clear();
           });

            Do(MergeStep.RefreshDataSetType, m => m.RefreshDataSetType());
            Do(MergeStep.MergeWarnings, m => m.MergeWarnings());
            Do(MergeStep.RaiseMergedObjectEvent, m => m.RaiseMergedObjectEvent());

            // Behind a feature flag, reference elements touched by the merge get new signature
            // hashes after all state is refreshed.
            if (FeaturesProvider.Values.PreserveReferenceChildKeysOnMerge)
            {
               RegenerateSignaturesForReferenceElementsTouchedByMerge();
            }

            // Programmatic merges leave the merged-with marker unset.
            if (!IsProgrammaticMerge)
            {
                MarkESpaceMergedWithForeign();
            }

            Logger.Log(LogLevel.Information, "[MatchTree.Merge] Merge end");
        }

        // deletions queued for acknowledgement are lost when a merge aborts,
        // so the save caches of their parents and the parents' verify caches are invalidated
        private void InvalidatePendingDeletionSaveCaches(Exception mergeException)
        {
            // Nothing to do when the failure came after AcknowledgeDeletedChildren had already
            // cleared the queue, or when the feature is off.
            if (deletions.Count == 0 || !FeaturesProvider.Values.InvalidateSaveCachesOnMergeAbort)
            {
                return;
            }

            foreach (var kvp in deletions)
            {
                var parent = kvp.Key;
                if (parent.IsZombie)
                {
                    continue;
                }

                foreach (var collection in kvp.Value)
                {
                    // Only cacheable collections have a save cache to invalidate.
                    if (!collection.IsCacheable)
                    {
                        continue;
                    }

                    // Each invalidation has its own try, so one failure is logged without stopping
                    // the rest or replacing the merge exception that Merge rethrows.
                    try
                    {
                        Logger.Log(LogLevel.Warning, "[MatchTree.Merge] Invalidating a save cache whose deferred deletion acknowledgement was lost by an aborted merge", mergeException, () =>
                            new TelemetryParameters
                            {
                                { "parent", parent.ToLogInfo() },
                                { "collection", collection.Index.ToString() }
                            });
                        parent.InvalidateSaveCache(collection.Index);
                    }
                    catch (Exception invalidationException)
                    {
                        Logger.Log(LogLevel.Error, "[MatchTree.Merge] Failed to invalidate a save cache pending from an aborted merge",
                                   invalidationException);
                    }
                }

                // The parent's verify cache is invalidated once per parent, after its collections,
                // and still runs if a collection invalidation failed.
                try
                {
                    parent.InvalidateSelfVerifyCache();
                }
                catch (Exception invalidationException2)
                {
                    Logger.Log(LogLevel.Error, "[MatchTree.Merge] Failed to invalidate the verify cache of a parent with deletions pending from an aborted merge",
                               invalidationException2);
                }
            }

            // Emptied so that the same deletions are not handled twice.
            deletions.Clear();
        }

        private void RegenerateSignaturesForReferenceElementsTouchedByMerge()
        {
            // Walks every top-level reference element in the local ESpace; one without a match was
            // not part of this merge.
            foreach (var referenceElement in LocalESpace.GetAllChildrenOfType<ITopLevelReferenceElement>())
            {
                var elementMatch = (referenceElement as AbstractObject)?.Match;
                if (elementMatch == null)
                {
                    continue;
                }

                // An element is regenerated if its own match or any already constructed descendant
                // needed a merge action; descendants never constructed are not visited.
                if (!MatchWasTouchedByMerge(elementMatch) &&
                    !elementMatch.GetAllAlreadyConstructedDescendants().Any(MatchWasTouchedByMerge))
                {
                    continue;
                }

                LocalESpace.RegenerateReferenceElementSignatureHash(referenceElement);
            }
        }

        private static bool MatchWasTouchedByMerge(Match match)
        {
            if (match.MergeAction.NeedMergeAction())
            {
                return true;
            }

            // Properties that were never initialized are not examined; null means there are none
            // to check.
            var properties = match.AlreadyInitializedProperties;
            return properties != null && properties.Any(p => p.MergeAction.NeedMergeAction());
        }

        public void MarkESpaceMergedWithForeign()
        {
            Logger.Log(LogLevel.Information, "[MatchTree.MarkESpaceMergedWithForeign] MarkESpaceMergedWithForeign");

            // Only roots whose local object is an ESpace are marked; RootAtESpace is not visited,
            // so trees with non-ESpace roots mark nothing.
            foreach (var match in Roots)
            {
                (match.LocalObject as ESpace)?.MarkESpaceMergedWith(match.ForeignObject as ESpace);
            }
        }

        private void Do(MergeStep step, Action operation)
        {
            try
            {
                // Published for the length of the step so that ForeignToLocal can tell when
                // properties are merging.
                MergeStep = step;
                Logger.Log(LogLevel.Information, $"[MatchTree.Do] Merge step started ({step})");
                operation();
                Logger.Log(LogLevel.Information, $"[MatchTree.Do] Merge step ended ({step})");
            }
            catch (Exception e)
            {
                Logger.Log(LogLevel.Error, $"[MatchTree.Do] Merge step failed ({step})", e);
                throw;
            }
            finally
            {
                // Reset on success and on failure alike, so MergeStep never keeps a stale step.
                MergeStep = MergeStep.NotMerging;
            }
        }

        private void Do(MergeStep step, Action<Match> operation)
        {
            Do(step, () =>
               {
                   // Roots first, then the ESpace-level match, for every per-match step.
                   roots.Apply(operation);
                   if (RootAtESpace != null)
                   {
                       operation(RootAtESpace);
                   }
               });
        }

        internal void Register(Match match)
        {
            // Duplicates are not checked; a match registered twice is disposed twice by the
            // fallback path of Dispose.
            allMatches.Add(match);
        }

        internal bool IsDisposed { get { return disposed; } }

        private bool disposed;
        public void Dispose()
        {
            // Repeated calls return at once, so a match or base ESpace is not disposed again.
            if (disposed)
            {
                return;
            }
            // once merge.Dispose is called, we don't want to merge anymore
            CanMerge = false;

            if(FeaturesProvider.Values.FixStaleMergeMatches)
            {
                // Behind a feature flag, disposal runs in passes until no match is left, because
                // matches registered while others are disposed are picked up by the next pass.
                var disposedMatches = new HashSet<Match>();
                var passes = 0;
                while(true)
                {
                    // Each pass takes the registered matches not yet disposed; for example 10
                    // matches whose disposal registers 2 more give passes of 10 and 2, then an
                    // empty third snapshot ends the loop with passes equal to 2.
                    var batch = allMatches.Where(m => !disposedMatches.Contains(m)).ToList();
                    if (batch.IsEmpty())
                    {
                        break;
                    }

                    passes++;
                    batch.Apply(m =>
                    {
                        disposedMatches.Add(m);
                        m.Dispose();
                    });
                }

                // More than one pass means matches were registered during disposal, which is
                // logged with the counts.
                if (passes > 1)
                {
                    Logger.Log(LogLevel.Warning, "Merge matches re-registered during match tree disposal", () =>
                      new TelemetryParameters
                      {
                          { "disposePasses", passes },
                          { "matchCount", disposedMatches.Count },
                      });
                }
            }
            else
            {
                // Iterates a copy taken once, so matches registered during disposal are not
                // disposed here.
                new List<Match>(allMatches).Apply(m => m.Dispose());
            }

            if (baseESpaceToDispose != null)
            {
                baseESpaceToDispose.Close();
            }

            // Set last, so an exception in a match's Dispose leaves the tree undisposed.
            disposed = true;
        }

        public string Dump()
        {
            using (StringWriter sw = new StringWriter())
            {
                using (IndentedWriter w = new IndentedWriter(sw))
                {
                    // The writer is flushed or closed only after ToString here, so all output goes
                    // straight through to the StringWriter.
                    Dump(w);
                    return sw.ToString();
                }
            }
        }

        public void Dump(IndentedWriter writer)
        {
            Dump(writer, null);
        }
        public void Dump(IndentedWriter writer, Func<Match, bool> skipNode)
        {
            // Roots are dumped in their default sort order, each with its subtree, leaving out
            // nodes for which skipNode returns true.
            roots.OrderBy(r => r).Apply(r => r.Dump(writer, true, skipNode));
        }

        internal bool IgnoreForDiff(PropertyPair property)
        {
            // A pair is ignored when it flags itself or when the tree's property filter skips it.
            return property.IgnoreForDiff || (skipProperty != null && skipProperty(property));
        }

        internal bool IgnoreForDiff(Match match)
        {
            return (match.IgnoreForDiff || (skipObject != null && skipObject(match)));
        }

        internal bool SkipSetupChildren(Match match, CollectionMetadata collection)
        {
            // With no filter, the children of every collection are set up.
            return skipSetupChildren != null && skipSetupChildren(match, collection);
        }

        internal bool SkipSpecificMatchers { get; }
        internal bool SkipMergeText { get; }

        public IEnumerable<Match> GetSurvivingDependents(Match targetMatch)
        {
            var dependentMatches = new HashSet<Match>();
            // All roots add into one set, so a dependent reached from two roots is listed once.
            roots.Apply(r => r.GetSurvivingDependents(targetMatch, dependentMatches));

            return dependentMatches;
        }

        public AbstractObject LocalToForeign(AbstractObject local)
        {
            if (local == null)
            {
                return null;
            }

            // A forced match takes priority over any override and over the regular match.
            if (local.HasBeenForciblyMatched)
            {
                return local.ForcedMatchOrMatch.ForeignObject;
            }

            // Overrides are consulted only when Match.Use3WayForcedMatch is on; OverrideMatch(a,
            // null) then makes this return null for a.
            if (Match.Use3WayForcedMatch && localToForeignOverride != null
                && localToForeignOverride.TryGetValue(local, out var overridenResult))
            {
                return overridenResult;
            }

            return local.Match.ForeignObject;
        }

        public AbstractObject ForeignToLocal(AbstractObject foreign)
        {
            if (foreign == null)
            {
                return null;
            }

            if (foreign.HasBeenForciblyMatched)
            {
                // While properties merge, a forcibly matched foreign whose match creates an object
                // maps to the newly created local, not to the forced one.
                if (MergeStep == MergeStep.MergeProperties)
                {
                    // during merge properties if it's a create we want to return the
                    // the new local that was created and not the existing original object
                    if (foreign.Match.MergeAction != MergeAction.Create)
                    {
                        return foreign.ForcedMatchOrMatch.LocalObject;
                    }
                    else
                    {
                        return foreign.Match.LocalObject;
                    }
                }
                else
                {
                    return foreign.ForcedMatchOrMatch.LocalObject;
                }
            }

            // As in LocalToForeign, an override applies only with Use3WayForcedMatch, and a stored
            // null value is returned as null.
            if (Match.Use3WayForcedMatch && foreignToLocalOverride != null
                && foreignToLocalOverride.TryGetValue(foreign, out var overridenResult))
            {
                return overridenResult;
            }

            return foreign.Match.LocalObject;
        }

        public bool ForeignHasAlternateLocal(AbstractObject foreign)
        {
            // Reads the overrides of the tree the foreign object belongs to, which can differ from
            // this tree.
            var foreignToLocalOverrideDict = foreign?.MatchTree.foreignToLocalOverride;
            return foreign != null && foreignToLocalOverrideDict != null
                && foreignToLocalOverrideDict.ContainsKey(foreign);
        }

        public bool LocalHasAlternateForeign(AbstractObject local)
        {
            var localToForeignOverrideDict = local?.MatchTree.localToForeignOverride;
            return local != null && localToForeignOverrideDict != null
                && localToForeignOverrideDict.ContainsKey(local);
        }


        internal static AbstractObject ForeignToAlternateLocal(AbstractObject foreign)
        {
            if (foreign == null)
            {
                return null;
            }

            // Returns null when that tree has no overrides at all, but returns the foreign object
            // itself when overrides exist and none is for it.
            var foreignToLocalOverrideDict = foreign.MatchTree.foreignToLocalOverride;
            if (foreignToLocalOverrideDict == null)
            {
                return null;
            }

            if (foreignToLocalOverrideDict.TryGetValue(foreign, out var overridenResult))
            {
                return overridenResult;
            }
            else
            {
                return foreign;
            }
        }

        /// <summary>
        /// Overrides the match between a local and a foreign object.
        /// </summary>
        /// <param name="localObj"> Local object </param>
        /// <param name="foreignObj"> Foreign object</param>
        public void OverrideMatch(AbstractObject localObj, AbstractObject foreignObj)
        {
            // Both dictionaries are created on the first call even if both objects are null, which
            // is enough to make a later 3-way AddRoot throw.
            if (localToForeignOverride == null)
            {
                this.localToForeignOverride = new Dictionary<AbstractObject, AbstractObject>();
            }

            if (localObj != null)
            {
                // A null foreign is stored as the value, so the local maps to nothing rather than
                // to its regular match.
                localToForeignOverride[localObj] = foreignObj;
            }

            if (foreignToLocalOverride == null)
            {
                this.foreignToLocalOverride = new Dictionary<AbstractObject, AbstractObject>();
            }

            // A null object is never used as a key; only the non-null side gets an entry.
            if (foreignObj != null)
            {
                foreignToLocalOverride[foreignObj] = localObj;
            }
        }

        /// <summary>
        /// Invoked once by Merge before the steps run, and only when the merge is allowed to
        /// proceed.
        /// </summary>
        public Action BeforeMerge;

        /// <summary>
        /// Each signature is cast to AbstractObject, so an implementation that is not one throws
        /// InvalidCastException; this ends in the overload that postpones import from foreign.
        /// </summary>
        public MatchTree(IObjectSignature localObj, IObjectSignature foreignObj, IObjectSignature baseObj = null, IMergeMetricsContext mergeMetricsContext = null)
            : this((AbstractObject)localObj, (AbstractObject)foreignObj, (AbstractObject)baseObj, mergeMetricsContext)
        {
        }
    }
}
