/*
 * Models one node of a three-way merge: it pairs an object from the local module with its
 * counterparts in the foreign module and the common base, and any of the three may be missing.
 * Child matches and property pairs are built lazily. Reading Children matches each child
 * collection using local-to-base, then base-to-foreign, then local-to-foreign matchers. Reading
 * Properties builds one pair per property, ordered collection and text resource. Difference,
 * VisibleDifference and MergeState are cached classifications that each node combines from its
 * properties and its children. After merge actions are chosen, the tree runs a series of
 * RecursiveApply passes that check links, create objects, merge properties, delete, acknowledge
 * and refresh state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.ObjectKeys;
using ServiceStudio.ModelEvents;
using ServiceStudio.Hashes;
using ServiceStudio.Expressions;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.SQLExpressions;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry.Data;
using GoldParser;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Merge;
using JetBrains.Annotations;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Common.Observability;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Framework.Merge.Metrics;
using Logger = ServiceStudio.Common.Observability.Logger;
using MergeState = global::ServiceStudio.Framework.Merge.MergeState;


namespace ServiceStudio.Merge
{
    public sealed class Match : MergeElement, IComparable<Match>
    {
        /// <summary>
        /// Shared by every match; it is only used to trace, at debug level, the saved merge status
        /// looked up for an element.
        /// </summary>
        private static readonly ILogger Logger = new Logger("1a206a46-12e0-5ad0-8fbe-34b0a9a5766f", Runtime.Instance);
        /// <summary>
        /// Deferred actions queued through AddImportFromForeignAction. UpdateMergeActionInner runs
        /// them only when the visible difference has local changes. The list is cleared on every
        /// call whose visible difference isn't None, whether or not the actions ran.
        /// </summary>
        private readonly List<Action> importFromForeignActions = new();

        /// <summary>
        /// Property metadata that is left out of the regular and expression merge of the local
        /// object and filtered out of its merged-property events and its refresh state.
        /// </summary>
        internal HashSet<PropertyMetadata> skippedProperties = new HashSet<PropertyMetadata>();

        /// <summary>
        /// Set once SetupAllChildren has walked every child collection. After that, SetupChildren
        /// only runs again for collection indices listed in childrenWithUnregisteredSetup.
        /// </summary>
        private bool allChildrenSetup;

        /// <summary>
        /// Assigned at the end of the constructor. For an object that sits in a model folder, it
        /// holds the folder's match rather than the parent passed in.
        /// </summary>
        private Match parent;

        // The matched objects of the local, foreign and base modules; any of them may be null.
        private AbstractObject localObj;
        private AbstractObject foreignObj;
        private AbstractObject baseObj;

        /// <summary>
        /// Owning tree. The constructor registers each match with it, and IsStale turns true once
        /// the tree is disposed.
        /// </summary>
        private MatchTree tree;
        public MatchTree Tree => tree;

        internal bool IsStale => tree.IsDisposed;

        public Match Parent => parent;

        internal bool IsForcedMatch => isForcedMatch;

        /// <summary>
        /// Backing field of MergeAction. UpdateMergeActionInner writes it directly, which bypasses
        /// the setter's rule for anonymous types.
        /// </summary>
        private MergeAction mergeAction;

        /// <summary>
        /// Hashes of an object with its references translated to the other side, computed lazily
        /// through RefreshHash. InvalidHash means not computed yet. The constructor primes the
        /// local-to-foreign one when the local and foreign general hashes already agree.
        /// </summary>
        private Hash baseHashWithToLocalMapping = Hash.InvalidHash;
        private Hash baseHashWithToForeignMapping = Hash.InvalidHash;
        private Hash localHashWithToForeignMapping = Hash.InvalidHash;

        /// <summary>
        /// Null until a child collection is set up or another match adds itself here. Forced
        /// matches are added only when this match is itself forced.
        /// </summary>
        private List<Match> children;

        /// <summary>
        /// Indices of child collections already matched, kept in separate sets for regular and
        /// forced matches so each kind of matching runs once per collection. The third set holds
        /// indices reopened by UnregisterCollectionSetup, which SetupChildren must process again
        /// even after all children were set up.
        /// </summary>
        private HashSet<CollectionIndex> childrenAlreadySetup = new HashSet<CollectionIndex>();
        private HashSet<CollectionIndex> childrenAlreadySetupInForcedMatches = new HashSet<CollectionIndex>();
        private HashSet<CollectionIndex> childrenWithUnregisteredSetup = new HashSet<CollectionIndex>();

        /// <summary>
        /// Filled by SetupProperties on first access. When shouldRefreshMergeExtraPropertyPairs is
        /// set, the next Properties read rebuilds only the provider-supplied extra pairs and keeps
        /// the rest.
        /// </summary>
        private List<PropertyPair> properties;
        private bool propertiesInitialized;
        private bool shouldRefreshMergeExtraPropertyPairs;

        /// <summary>
        /// Records which sides held the object when the match was built. CreateObject later fills
        /// localObj without changing this value, and GetOriginalObject depends on that.
        /// </summary>
        private MatchType matchType;

        /// <summary>
        /// Cached classifications that stay NotInitialized until first read. ResetSelfDifferences
        /// returns all three to NotInitialized.
        /// </summary>
        private DifferenceType difference = DifferenceType.NotInitialized;
        private DifferenceType visibleDifference = DifferenceType.NotInitialized;
        private bool isForcedMatch;

        /// <summary>
        /// Created on first use and then reused for every child collection of this match.
        /// </summary>
        private IChildrenMatcher localToBaseChildrenMatcher;
        private IChildrenMatcher baseToForeignChildrenMatcher;
        private IChildrenMatcher localToForeignChildrenMatcher;
        /// <summary>
        /// When set, CanUseForeignKey refuses the merge-id route to reusing the foreign key. The
        /// reference-element rule can still allow it.
        /// </summary>
        internal bool forceNewKey;

        private DifferenceType contentDiff = DifferenceType.NotInitialized;

        /// <summary>
        /// Filled on first read of the matching HasDifferencesIn* property. ResetSelfDifferences
        /// does not clear these.
        /// </summary>
        private bool? hasDifferencesInProperties;
        private bool? hasDifferencesInChildren;
        private bool? hasDifferencesInNonMergeUnitChildren;

        /// <summary>
        /// Holds the first old name and the latest new name, collapsed by RegisterNameChange. It is
        /// passed to the local object's merged-property events.
        /// </summary>
        private Pair<string, string> nameChange;

        /// <summary>
        /// Recognizes the synthetic "content changed" row of flows and content nodes. A match is
        /// either the elements-position or widgets-display-mode message formatted with the object
        /// kind's display name, or the name and value that the matching content property pair
        /// reports. Objects that are neither flows nor content nodes always yield false.
        /// </summary>
        public static Boolean IsMergeContentChangedProp(AbstractObject obj, String propName, String propValue)
        {
            if (obj is AbstractFlow) {
                String objKind = obj.AbstractObjectKind.GetDisplayName(obj);
                if (propName == "Elements Position")
                {
                    return propValue == "The position of elements in the {0} has changed".F(objKind);
                }
                return propName == FlowContentPropertyPair.PropName(obj) && propValue == FlowContentPropertyPair.PropValue(obj);
            }
            if (obj is AbstractContentNode)
            {
                String objKind = obj.AbstractObjectKind.GetDisplayName(obj);
                if (propName == "Widgets Display mode")
                {
                    return propValue == "The display mode of widgets in the {0} has changed".F(objKind);
                }
                return propName == AbstractContentNodePropertyPair.PropName(obj) && propValue == AbstractContentNodePropertyPair.PropValue(obj);
            }
            return false;
        }
        /// <summary>
        /// Global switch. When on, one-sided matches look for a counterpart through the tree
        /// mapping and get a companion forced match. VisibleDifference consults the forced match,
        /// and AreMatched also accepts tree-mapped pairs.
        /// </summary>
        public static bool Use3WayForcedMatch = false;

        /// <summary>
        /// Reference selectors passed to RefreshHash. Each base-side selector maps a referenced
        /// object to the id that SafeMergeIdForHash gives for its match's base object, or to a
        /// default MergeId when the object has no match. The two base-side bodies are identical.
        /// </summary>
        private static readonly Func<AbstractObject, MergeId> baseToLocalSelector =
            obj => obj.Match != null ? SafeMergeIdForHash(obj.Match.BaseObject) : new MergeId();

        private static readonly Func<AbstractObject, MergeId> baseToForeignSelector =
            obj => obj.Match != null ? SafeMergeIdForHash(obj.Match.BaseObject) : new MergeId();

        /// <summary>
        /// Maps the referenced object itself, not its base counterpart, to its corresponding
        /// foreign merge id.
        /// </summary>
        private static readonly Func<AbstractObject, MergeId> localToForeignSelector =
            obj => SafeMergeIdForHash(obj);

        /// <summary>
        /// Return the cached mapping hash of a referenced object's match, or InvalidHash when the
        /// object has no match.
        /// </summary>
        private static readonly Func<AbstractObject, Hash> baseHashWithToLocalMappingSelector =
            obj => obj.Match == null ? Hash.InvalidHash : obj.Match.BaseHashWithToLocalMapping;

        private static readonly Func<AbstractObject, Hash> baseHashWithToForeignMappingSelector =
            obj => obj.Match == null ? Hash.InvalidHash : obj.Match.BaseHashWithToForeignMapping;

        private static readonly Func<AbstractObject, Hash> localHashWithToForeignMappingSelector =
            obj => obj.Match == null ? Hash.InvalidHash : obj.Match.LocalHashWithToForeignMapping;

        /// <summary>
        /// Falls back to a default MergeId when the object reports no corresponding foreign merge
        /// id.
        /// </summary>
        private static MergeId SafeMergeIdForHash(AbstractObject local)
        {
            return local.GetMergeIdOfCorrespondingForeignObject() ?? new MergeId();
        }

        #region Construction

        /// <summary>
        /// Factory for regular matches. Forced matches are only built inside the constructor and in
        /// SetupChildrenForForcedMatch.
        /// </summary>
        internal static Match Create(Match parent, MatchTree tree, AbstractObject localObj, AbstractObject foreignObj = null, AbstractObject baseObj = null)
        {
            var m = new Match(parent, tree, localObj, foreignObj, baseObj, isForcedMatch: false);
            return m;
        }

        /// <summary>
        /// Resets the difference classification for this Match and possibly the properties
        /// </summary>
        internal static void ResetDifferences(Match match)
        {
            // True only when a classification mixes a local-side change, direct or inside a local
            // merge unit, with a foreign-side one. For example, ChangedInLocal |
            // DifferenceInForeignMergeUnit qualifies, while ChangedInLocal alone does not.
            bool ShouldResetDifferences(DifferenceType diff)
            {
                return
                    (DifferenceTypeHelper.HasLocalDifferences(diff) ||
                     DifferenceTypeHelper.HasDifferenceInLocalMergeUnit(diff)) &&
                    (DifferenceTypeHelper.HasForeignDifferences(diff) || DifferenceTypeHelper.HasDifferenceInForeignMergeUnit(diff));
            }
            // Regenerate properties and force differences reinitialization if the observed differences
            // contain both remote and local changes
            if (ShouldResetDifferences(match.visibleDifference) ||
                ShouldResetDifferences(match.difference) ||
                ShouldResetDifferences(match.contentDiff))
            {
                // Clears the three caches and the property list, then recurses. Reading Children
                // here also sets up any child collections not matched yet. A child is reset only
                // if its own classifications pass the same two-sided test.
                match.ResetSelfDifferences();
                match.properties.Clear();
                match.propertiesInitialized = false;
                match.Children.Apply(ResetDifferences);
            }
        }
        /// <summary>
        /// Resets the difference classification for all Matches until Merge Unit is reached
        /// </summary>
        internal static void ResetDifferencesUntilMergeUnit(Match match)
        {
            // Marks the extra property pairs for rebuild in addition to clearing the caches. A
            // null match, reached when the walk passes the root, is ignored.
            void ResetMatchDifferencesAndProperties(Match match)
            {
                if (match != null)
                {
                    match.ResetSelfDifferences();
                    match.shouldRefreshMergeExtraPropertyPairs = true;
                }
            }

            // Walks up and resets every ancestor that is not a merge unit, then resets the first
            // merge unit it reaches. If the walk runs past the root without finding one, only the
            // non-unit ancestors are reset.
            Match currentMatch = match;
            while (currentMatch != null && !currentMatch.IsMergeUnit)
            {
                ResetMatchDifferencesAndProperties(currentMatch);
                currentMatch = currentMatch.Parent;
            }
            ResetMatchDifferencesAndProperties(currentMatch);
        }

        private Match(Match parent, MatchTree tree, AbstractObject localObj, AbstractObject foreignObj,
                      AbstractObject baseObj, bool isForcedMatch)
        {
            // The match registers with the tree before any object is pointed at it.
            this.tree = tree;
            this.localObj = localObj;
            this.foreignObj = foreignObj;
            this.baseObj = baseObj;
            this.isForcedMatch = isForcedMatch;
            tree.Register(this);
            // A forced match pairs a local and a foreign object found through the tree mapping. It
            // only sets ForcedMatchOrMatch on both objects, joins the parent's children only when
            // the parent is forced too, and is always treated as present in both modules.
            if (isForcedMatch)
            {
                if (parent != null && parent.IsForcedMatch)
                {
                    parent.children.Add(this);
                }
                localObj.ForcedMatchOrMatch = this;
                foreignObj.ForcedMatchOrMatch = this;
                matchType = MatchType.InBothESpaces;
            }
            else
            {
                // An object held in a model folder hangs under the folder's match instead of the
                // parent passed in. The foreign object's folder is checked first, then the local
                // object's folder.
                var folderLocation = foreignObj as IObjectWithModelFolder;
                if (folderLocation is { Folder: not null })
                {
                    parent = folderLocation.Folder.Match;
                }
                else
                {
                    folderLocation = localObj as IObjectWithModelFolder;
                    if (folderLocation is { Folder: not null })
                    {
                        parent = folderLocation.Folder.Match;
                    }
                }

                if (parent != null)
                {
                    if (parent.children == null)
                    {
                        parent.children = new List<Match>();
                    }
                    parent.children.Add(this);
                }

                if (localObj != null)
                {
                    localObj.Match = this;

                    // When both general hashes are valid and already equal, that hash becomes the
                    // local-to-foreign mapping hash. LocalHashWithToForeignMapping then skips
                    // RefreshHash, and HaveEqualHashes sees the pair as equal.
                    if (localObj.HashIsValid(HashType.General) && foreignObj != null && foreignObj.HashIsValid(HashType.General) && localObj.GetHash(HashType.General) == foreignObj.GetHash(HashType.General))
                    {
                        localHashWithToForeignMapping = localObj.GetHash(HashType.General);
                    }
                }

                if (foreignObj != null)
                {
                    foreignObj.Match = this;
                }

                if (baseObj != null)
                {
                    baseObj.Match = this;
                }

                // The match type follows presence. Both sides present means InBothESpaces, then
                // local only, then foreign only. A match with neither local nor foreign is
                // base-only, which means the object was deleted on both sides.
                if (localObj != null && foreignObj != null)
                {
                    matchType = MatchType.InBothESpaces;
                }
                else if (localObj != null)
                {
                    matchType = MatchType.InLocalESpaceOnly;
                    // A local-only object that is not already forcibly matched asks the tree for a
                    // foreign counterpart. If one exists, a forced match is built. The new object
                    // is not stored because its constructor links itself to both objects.
                    if (!localObj.HasBeenForciblyMatched && Use3WayForcedMatch)
                    {
                        AbstractObject foreignMatch = tree.LocalToForeign(localObj);
                        if (foreignMatch != null)
                        {
                            new Match(parent: parent,
                                      tree: tree,
                                      localObj: localObj,
                                      foreignObj: foreignMatch,
                                      baseObj: baseObj,
                                      isForcedMatch: true);
                        }
                    }
                }
                else if (foreignObj != null)
                {
                    matchType = MatchType.InForeignESpaceOnly;
                    if (foreignObj != null && !foreignObj.HasBeenForciblyMatched && Use3WayForcedMatch)
                    {
                        // Mirror of the local-only case: asks the tree for the local counterpart
                        // of a foreign-only object.
                        AbstractObject localMatch = tree.ForeignToLocal(foreignObj);
                        if (localMatch != null)
                        {
                            new Match(parent: parent,
                                      tree: tree,
                                      localObj: localMatch,
                                      foreignObj: foreignObj,
                                      baseObj: baseObj,
                                      isForcedMatch: true);
                        }
                    }
                }
                else
                {
                    matchType = MatchType.InBaseESpaceOnly;
                }
            }

            // Assigned last so that the folder override above takes effect.
            this.parent = parent;
        }

        #endregion

        public bool IsLocalObject(AbstractObject obj)
        {
            return localObj == obj;
        }

        public AbstractObject LocalObject
        {
            get => localObj;
            internal set => localObj = value;
        }

        public AbstractObject ForeignObject => foreignObj;

        public AbstractObject BaseObject => baseObj;

        /// <summary>
        /// Lazily yields the parent, the grandparent and so on up to the root. Each level re-enters
        /// Parent.Ancestors, so a full walk over a chain of depth n goes through about n squared
        /// nested iterator steps.
        /// </summary>
        public IEnumerable<Match> Ancestors
        {
            get
            {
                if (parent == null)
                {
                    yield break;
                }

                yield return Parent;

                foreach (Match ancestor in Parent.Ancestors)
                {
                    yield return ancestor;
                }
            }
        }

        /// <summary>
        /// Computed at most once through RefreshHash, with references mapped through base-to-local
        /// selectors. It stays InvalidHash when there is no base object.
        /// </summary>
        private Hash BaseHashWithToLocalMapping
        {
            get
            {
                if (baseObj != null && !baseHashWithToLocalMapping.IsValid)
                {
                    baseHashWithToLocalMapping = baseObj.RefreshHash(baseHashWithToLocalMapping, HashType.General, baseToLocalSelector, baseHashWithToLocalMappingSelector);
                }

                return baseHashWithToLocalMapping;
            }
        }

        /// <summary>
        /// Same as above, but with references mapped through the base-to-foreign selectors.
        /// HaveEqualHashes compares it to the foreign object's general hash.
        /// </summary>
        private Hash BaseHashWithToForeignMapping
        {
            get
            {
                if (baseObj != null && !baseHashWithToForeignMapping.IsValid)
                {
                    baseHashWithToForeignMapping = baseObj.RefreshHash(baseHashWithToForeignMapping, HashType.General, baseToForeignSelector, baseHashWithToForeignMappingSelector);
                }

                return baseHashWithToForeignMapping;
            }
        }

        /// <summary>
        /// Hash of the local object with its references translated to foreign merge ids.
        /// HaveEqualHashes compares it to the foreign object's general hash to decide whether local
        /// and foreign are the same.
        /// </summary>
        public Hash LocalHashWithToForeignMapping
        {
            get
            {
                if (localObj != null && !localHashWithToForeignMapping.IsValid)
                {
                    localHashWithToForeignMapping = localObj.RefreshHash(localHashWithToForeignMapping, HashType.General, localToForeignSelector, localHashWithToForeignMappingSelector);
                }

                return localHashWithToForeignMapping;
            }
        }

        #region MergeActon

        public bool IsMergeOfMergeUnitsEnabled { get; set; }

        public override MergeAction MergeAction
        {
            get => mergeAction;
            // Note that this check reads localObj without a null guard.
            set
            {
                // Always ignore delete operation of anonymous types
                if (value == MergeAction.Delete && (localObj is IAnonymousType || localObj.GetParent() is IAnonymousType))
                {
                    return;
                }
                mergeAction = value;
            }
        }

        /// <summary>
        /// An object survives the merge when it is created or updated, or when NeedMergeAction
        /// reports no action and the object is not foreign-only. A foreign-only object with no
        /// action is never brought into the local module, so it does not survive, while a
        /// local-only one stays.
        /// </summary>
        public bool IsSurvivor => mergeAction == MergeAction.Create || mergeAction == MergeAction.Update || (!MergeActionExtension.NeedMergeAction(mergeAction) && !TreatAsForeignOnly);

        /// <summary>
        /// Objects already paired through a forced match are not treated as one-sided.
        /// </summary>
        internal bool TreatAsForeignOnly => matchType == MatchType.InForeignESpaceOnly && !foreignObj.HasBeenForciblyMatched;

        internal bool TreatAsLocalOnly => matchType == MatchType.InLocalESpaceOnly && !localObj.HasBeenForciblyMatched;

        /// <summary>
        /// Recurses only over already-built children because it reads the field, not Children, so
        /// it triggers no child setup.
        /// </summary>
        public bool HasChildrenWithMergeAction => children != null && children.Any(c => MergeActionExtension.NeedMergeAction(c.MergeAction) || c.HasChildrenWithMergeAction);

        public MatchType MatchType => matchType;

        #endregion

        #region Classification and Difference

        /// <summary>
        /// Full classification over all properties and children, computed on first read and cached
        /// until ResetSelfDifferences.
        /// </summary>
        public DifferenceType Difference
        {
            get
            {
                if (difference == DifferenceType.NotInitialized)
                {
                    difference = ClassifyDifference(false /*visiblePropertiesOnly*/);
                }

                return difference;
            }
        }

        /// <summary>
        /// Classification limited to visible properties. Once computed, it asserts that every local
        /// or foreign flag set here also appears in Difference, which computes Difference if
        /// needed. It also reports the match to the merge metrics each time it is recomputed.
        /// </summary>
        public DifferenceType VisibleDifference
        {
            get
            {
                if (visibleDifference == DifferenceType.NotInitialized)
                {
                    visibleDifference = ClassifyDifference(true /*visiblePropertiesOnly*/);
                    DebugExtensions.MustBeFalse(
                        (DifferenceTypeHelper.HasLocalDifferences(visibleDifference) &&
                        !DifferenceTypeHelper.HasLocalDifferences(Difference)) || (DifferenceTypeHelper.HasForeignDifferences(visibleDifference) &&
                        !DifferenceTypeHelper.HasForeignDifferences(Difference)));

                    this.tree.MergeMetricsContext?.RegisterMatchElementInfo(this);
                }

                return visibleDifference;
            }
        }

        /// <summary>
        /// Like Difference, but children whose object is a web widget are filtered out of the child
        /// part.
        /// </summary>
        public DifferenceType ContentDiff
        {
            get
            {
                if (contentDiff == DifferenceType.NotInitialized)
                {
                    contentDiff = ClassifyDifference(false /*visiblePropertiesOnly*/, filter: m => !(m.AnyObject is AbstractWebWidget));
                }
                return contentDiff;
            }
        }

        /// <summary>
        /// Basic equality used before properties are compared. Two present objects are equal when
        /// their user visibility matches. When one or both are missing, presence decides, except
        /// for permissions, which have special rules.
        /// </summary>
        private static bool BasicObjIsEqual(Match match, MergeSource source1, MergeSource source2)
        {
            AbstractObject obj1 = match.GetOriginalObject(source1);
            AbstractObject obj2 = match.GetOriginalObject(source2);
            if (obj1 == null || obj2 == null)
            {
                if ((obj1 ?? obj2) is Permission permission)
                {
                    // A missing permission for the anonymous or registered role always counts as a
                    // difference.
                    if (permission.Role.IsAnonymous || permission.Role.IsRegistered)
                    {
                        return false;
                    }

                    // When comparing against base, a match with no base object and only one of
                    // local and foreign present counts as a difference.
                    if ((source1 == MergeSource.Base || source2 == MergeSource.Base) &&
                        match.BaseObject == null &&
                        (match.LocalObject == null || match.ForeignObject == null))
                    {
                        return false;
                    }

                    // Otherwise the missing side is judged through the parent: if the parent
                    // object on that side has no permissions, the base parent is used instead, but
                    // only when base isn't being compared. The sides then count as equal when that
                    // parent grants any permission to the registered or anonymous role.
                    MergeSource missingSource = obj1 == null ? source1 : source2;
                    var nodeWithPermissions = match.Parent.GetObject(missingSource) as INodeWithPermissions;
                    if (nodeWithPermissions == null && source1 != MergeSource.Base && source2 != MergeSource.Base)
                    {
                        nodeWithPermissions = match.Parent.GetObject(MergeSource.Base) as INodeWithPermissions;
                    }

                    if (nodeWithPermissions == null)
                    {
                        return false;
                    }

                    return nodeWithPermissions.Permissions.Any(p => p.Role != null && (p.Role.IsRegistered || p.Role.IsAnonymous));
                }

                // For other types, two missing objects are equal and one missing object is a
                // difference.
                return obj1 == null && obj2 == null;
            }

            return obj1.IsUserVisible == obj2.IsUserVisible;
        }

        /// <summary>
        /// Builds a classification in stages: presence and visibility, then property differences,
        /// then child differences, then conflict rules. When visiblePropertiesOnly is set, it also
        /// reports conflicts to the metrics. The optional filter limits which children contribute.
        /// </summary>
        private DifferenceType ClassifyDifference(bool visiblePropertiesOnly, Func<Match, bool> filter = null)
        {
            DifferenceType result = DifferenceType.NotInitialized;
            // Under 3-way forced matching, the visible classification asks the tree about the
            // forced match and compares its objects instead of this match's own.
            Match matchToUse = visiblePropertiesOnly && Use3WayForcedMatch ? AnyObject.ForcedMatchOrMatch : this;

            // A merge unit other than a folder, whose local and foreign objects were last modified
            // by the same non-empty command, is treated as unchanged without any further
            // comparison.
            if (LocalObject != null && ForeignObject != null && LocalObject.IsMergeUnit && !(LocalObject is AbstractModelFolder) &&
                LocalObject.LastModifiedByCommand != Guid.Empty && LocalObject.LastModifiedByCommand == ForeignObject.LastModifiedByCommand)
            {
                return DifferenceType.None;
            }

            if (matchToUse.Tree.IgnoreForDiff(matchToUse))
            {
                result = DifferenceType.None;
            }
            else
            {
                if (LocalObject == null && ForeignObject == null)
                {
                    return DifferenceType.None;
                }

                try
                {
                    // The static ClassifyDifference decides from basic equality alone. An
                    // EqualityException raised there is rethrown with both matches attached and
                    // the object's tag name added to the message.
                    result = ClassifyDifference(IsNull, (source1, source2) => BasicObjIsEqual(matchToUse, source1, source2), GetObject);
                }
                catch (EqualityException e)
                {
                    e.AddMatchInfo("Match", this);
                    e.AddMatchInfo("MatchToUse", matchToUse);
                    throw new EqualityException(e.Message + " for '" + AnyObject.AbstractObjectKind.TagName + "'", e);
                }

                // Permissions are classified on presence only, so their property pairs are not
                // consulted.
                if (!(AnyObject is Permission))
                {
                    result |= GetDifferencesInProperties(visiblePropertiesOnly);
                }

                // A removal on one side combined with a change on the other counts as
                // removed-and-changed in the metrics. It becomes a Conflict only in automatic
                // non-merge-unit mode; outside that mode, the both-sides rule below adds the
                // Conflict.
                if (MergeExtensions.IsSetIn(DifferenceType.RemovedFromForeign | DifferenceType.ChangedInLocal, result) ||
                    MergeExtensions.IsSetIn(DifferenceType.RemovedFromLocal | DifferenceType.ChangedInForeign, result))
                {
                    if (visiblePropertiesOnly)
                    {
                        tree.MergeMetricsContext?.RegisterConflict(this, ConflictType.RemovedAndChanged);
                    }
                    if (Tree.TryAutomaticMergeNonMergeUnitObjects)
                    {
                        result |= DifferenceType.Conflict;
                    }
                }

                // Child contributions are combined only after the own-object checks above, so a
                // removal in a child cannot trigger the removed-and-changed rule for this match.
                result |= GetDifferencesInChildren(visiblePropertiesOnly, filter);

                // In automatic mode, two-sided changes without a conflict become a Conflict if
                // either side removed something, and a MergeableDifference otherwise. For example,
                // ChangedInLocal | DifferenceInForeignChildren becomes mergeable. Custom
                // properties skip this branch and fall into the else branch.
                if (Tree.TryAutomaticMergeNonMergeUnitObjects && !(AnyObject is ICustomProperty))
                {
                    if (!DifferenceTypeHelper.HasConflict(result) && DifferenceTypeHelper.HasLocalDifferences(result) && DifferenceTypeHelper.HasForeignDifferences(result))
                    {
                        if (result.HasFlag(DifferenceType.RemovedFromLocal) || result.HasFlag(DifferenceType.RemovedFromForeign))
                        {
                            result |= DifferenceType.Conflict;
                            if (visiblePropertiesOnly)
                            {
                                tree.MergeMetricsContext?.RegisterConflict(this, ConflictType.Default);
                            }
                        }
                        else
                        {
                            result |= DifferenceType.MergeableDifference;
                        }
                    }
                }
                else if (DifferenceTypeHelper.HasLocalDifferences(result) && DifferenceTypeHelper.HasForeignDifferences(result))
                {
                    result |= DifferenceType.Conflict;
                }
            }

            // Every path must have replaced NotInitialized by now; the flag must not remain set in
            // the result.
            DebugExtensions.MustBeFalse(MergeExtensions.IsSetIn(DifferenceType.NotInitialized, result));

            if (IsMergeUnit && DifferenceTypeHelper.HasConflict(result) && visiblePropertiesOnly)
            {
                tree.MergeMetricsContext?.RegisterMergeUnitWithConflictDifference(this);
            }

            return result;
        }

        /// <summary>
        /// Combines each included property's contribution to its owner with a bitwise OR. Which
        /// properties are included depends on visiblePropertiesOnly.
        /// </summary>
        private DifferenceType GetDifferencesInProperties(bool visiblePropertiesOnly)
        {
            DifferenceType result = DifferenceType.None;
            foreach (PropertyPair prop in GetVisibleProperties(visiblePropertiesOnly))
            {
                result |= prop.DifferenceForParent;
            }
            return result;
        }

        /// <summary>
        /// Combines each child's contribution, as computed by DifferenceForParent. Children
        /// rejected by the filter add nothing.
        /// </summary>
        private DifferenceType GetDifferencesInChildren(bool visiblePropertiesOnly, Func<Match, bool> filter = null)
        {
            DifferenceType result = DifferenceType.None;
            foreach (Match child in Children)
            {
                if (filter == null || filter(child))
                {
                    result |= child.DifferenceForParent(visiblePropertiesOnly);
                }
            }
            return result;
        }

        /// <summary>
        /// Converts this match's own classification into the flags its parent should see. Anonymous
        /// types and ignored objects contribute nothing.
        /// </summary>
        [DoNotObfuscate]
        internal DifferenceType DifferenceForParent(bool ignoreNonVisibleDifferences)
        {
            if (AnyObject is IAnonymousType || IgnoreForDiff)
            {
                return DifferenceType.None;
            }

            DifferenceType differenceForParent = DifferenceType.None;
            DifferenceType ownDifference = ignoreNonVisibleDifferences ? VisibleDifference : Difference;
            DebugExtensions.MustNotBe(ownDifference, DifferenceType.NotInitialized);

            // A merge unit hides its details from its parent. Local or foreign changes, and
            // conflicts, are passed up as the matching in-merge-unit flags.
            if (IsMergeUnit)
            {
                if (DifferenceTypeHelper.HasLocalDifferences(ownDifference) || MergeExtensions.IsSetIn(DifferenceType.DifferenceInLocalMergeUnit, ownDifference))
                {
                    differenceForParent |= DifferenceType.DifferenceInLocalMergeUnit;
                }
                if (DifferenceTypeHelper.HasForeignDifferences(ownDifference) || MergeExtensions.IsSetIn(DifferenceType.DifferenceInForeignMergeUnit, ownDifference))
                {
                    differenceForParent |= DifferenceType.DifferenceInForeignMergeUnit;
                }
                if (MergeExtensions.IsSetIn(DifferenceType.Conflict, ownDifference) || MergeExtensions.IsSetIn(DifferenceType.ConflictInMergeUnit, ownDifference))
                {
                    differenceForParent |= DifferenceType.ConflictInMergeUnit;
                }
                return differenceForParent;
            }

            // A non-unit object passes local and foreign changes up as in-children flags. In
            // automatic mode it also passes up Conflict.
            if (DifferenceTypeHelper.HasLocalDifferences(ownDifference))
            {
                differenceForParent |= DifferenceType.DifferenceInLocalChildren;
            }
            if (DifferenceTypeHelper.HasForeignDifferences(ownDifference))
            {
                differenceForParent |= DifferenceType.DifferenceInForeignChildren;
            }
            if (Tree.TryAutomaticMergeNonMergeUnitObjects && DifferenceTypeHelper.HasConflict(ownDifference))
            {
                differenceForParent |= DifferenceType.Conflict;
            }

            // When none of these flags was set, the object's own classification is passed up
            // unchanged. For example, a child classified None gives None.
            return differenceForParent == DifferenceType.None ? ownDifference : differenceForParent;
        }

        /// <summary>
        /// Pure three-way decision based on equality and presence. For example, if local equals
        /// base and local is null, the object is AddedToForeign. If local equals base and foreign
        /// is null, it is RemovedFromForeign. If neither side equals base and foreign is null, the
        /// result is RemovedFromForeign | ChangedInLocal | Conflict.
        /// </summary>
        [DoNotObfuscate]
        internal static DifferenceType ClassifyDifference(Func<MergeSource, bool> isNull, Func<MergeSource, MergeSource, bool> isEqual, Func<MergeSource, object> getValue)
        {
            if (isEqual(MergeSource.Local, MergeSource.Foreign))
            {
                return DifferenceType.None;
            }

            bool localEqualsBase = isEqual(MergeSource.Local, MergeSource.Base);
            bool foreignEqualsBase = isEqual(MergeSource.Foreign, MergeSource.Base);

            // Local differs from foreign here, so both sides cannot equal base. If they do,
            // isEqual is inconsistent, and that is reported with the values.
            if (localEqualsBase && foreignEqualsBase)
            {
                throw new EqualityException("Please fix isEqual", getValue);
            }

            // Local unchanged from base means any difference came from the foreign side: an
            // addition when local is missing, a removal when foreign is missing, otherwise a
            // change.
            if (localEqualsBase)
            {
                if (isNull(MergeSource.Local))
                {
                    return DifferenceType.AddedToForeign;
                }
                if (isNull(MergeSource.Foreign))
                {
                    return DifferenceType.RemovedFromForeign;
                }
                return DifferenceType.ChangedInForeign;
            }

            // Mirror case: foreign unchanged from base means the difference is local.
            if (foreignEqualsBase)
            {
                if (isNull(MergeSource.Foreign))
                {
                    return DifferenceType.AddedToLocal;
                }
                if (isNull(MergeSource.Local))
                {
                    return DifferenceType.RemovedFromLocal;
                }
                return DifferenceType.ChangedInLocal;
            }

            // Both sides diverged from base, so the result always includes Conflict together with
            // what each side did.
            if (isNull(MergeSource.Foreign))
            {
                return DifferenceType.RemovedFromForeign | DifferenceType.ChangedInLocal | DifferenceType.Conflict;
            }
            if (isNull(MergeSource.Local))
            {
                return DifferenceType.RemovedFromLocal | DifferenceType.ChangedInForeign | DifferenceType.Conflict;
            }
            return DifferenceType.ChangedInLocal | DifferenceType.ChangedInForeign | DifferenceType.Conflict;
        }

        private void ResetSelfDifferences()
        {
            difference = DifferenceType.NotInitialized;
            contentDiff = DifferenceType.NotInitialized;
            visibleDifference = DifferenceType.NotInitialized;
        }

        private bool IsNull(MergeSource source)
        {
            return GetObject(source) == null;
        }

        #endregion

        /// <summary>
        /// Cached combined state, recomputed after InvalidateMergeState. It is not cleared by
        /// ResetSelfDifferences.
        /// </summary>
        private MergeState mergeState = MergeState.NotInitialized;
        public MergeState MergeState
        {
            get
            {
                if (mergeState is MergeState.NotInitialized)
                {
                    mergeState = ComputeMergeState();
                }

                return mergeState;
            }
        }

        /// <summary>
        /// Combines the merge states of visible properties and of children that contribute to
        /// parent properties. Extra pairs count only when they map to a real object property. A
        /// match with no Difference returns None without looking at anything.
        /// </summary>
        public MergeState GetSelfMergeState()
        {
            if (Difference is DifferenceType.None)
            {
                return MergeState.None;
            }

            MergeState selfMergeState = MergeState.None;

            foreach (var prop in GetVisibleProperties(true))
            {
                if (prop is not MergeExtraPropertyPair || prop.IsActualObjectProperty)
                {
                    selfMergeState |= prop.MergeState;
                }
            }

            foreach (var child in Children.Where(c => ContributesToParentProperties(c)))
            {
                selfMergeState |= child.GetSelfMergeState();
            }

            return selfMergeState;
        }

        /// <summary>
        /// Unlike ComputeMergeState, this looks into merge-unit children as well, using their self
        /// states. It follows every child with a visible difference.
        /// </summary>
        private MergeState GetMergeStateConsideringAllDescendants()
        {
            MergeState state = GetSelfMergeState();

            foreach (var child in Children.Where(c => c.VisibleDifference != DifferenceType.None))
            {
                state |= child.GetMergeStateConsideringAllDescendants();
            }

            return state;
        }


        /// <summary>
        /// Gets the visible and editable properties
        /// </summary>
        /// <returns>Visible and editable properties</returns>
        public IEnumerable<PropertyPair> GetVisibleProperties()
        {
            return GetVisibleProperties(true /* visiblePropertiesOnly */);
        }

        #region Merge Action Update

        /// <summary>
        /// Runs the recursive update with the tree in programmatic-merge mode, then restores the
        /// previous flag.
        /// </summary>
        public void UpdateMergeAction(bool automaticMerge)
        {
            bool wasProgrammaticMerge = Tree.IsProgrammaticMerge;
            Tree.IsProgrammaticMerge = true;
            UpdateMergeActionInner(automaticMerge);
            Tree.IsProgrammaticMerge = wasProgrammaticMerge;
        }

        private void UpdateMergeActionInner(bool automaticMerge)
        {
            // With no visible difference, the subtree is not visited. The match is only reported
            // to the metrics.
            if (VisibleDifference == DifferenceType.None)
            {
                tree.MergeMetricsContext?.RegisterSuggestedMergeAction(this);
                return;
            }

            // Deferred import actions run only when this match has local differences. They are
            // discarded either way.
            if (DifferenceTypeHelper.HasLocalDifferences(VisibleDifference))
            {
                importFromForeignActions.ForEach(action => action?.Invoke());
            }
            importFromForeignActions.Clear();

            // A mergeable merge unit is checked on both sides. Only its merge-unit children are
            // updated further.
            if (DifferenceTypeHelper.HasMergeableDifference(VisibleDifference) && IsMergeUnit)
            {
                MergeUtils.SetIsChecked(this, MergeUnitCheck.Both, false, false);
                UpdateMergeActionInner(Children.Where(c => c.IsMergeUnit), automaticMerge);
            }
            else if (DifferenceTypeHelper.HasConflict(VisibleDifference) && !IsMerged)
            {
                mergeAction = MergeAction.Unknown;
                UpdateMergeActionInner(Children.Where(c => c.IsMergeUnit), automaticMerge);
            }
            else
            {
                // An existing action is kept. Otherwise a merged object gets Merge, and a
                // foreign-only change in a merge unit that isn't ready to merge is checked to take
                // the foreign side. After that, all children are updated.
                if (!MergeActionExtension.NeedMergeAction(mergeAction))
                {
                    if (IsMerged)
                    {
                        mergeAction = MergeAction.Merge;
                    }
                    else if (DifferenceTypeHelper.HasForeignDifferences(VisibleDifference) && MergeUnit != null && !MergeUnit.IsReadyToMerge)
                    {
                        DebugExtensions.MustBeFalse(DifferenceTypeHelper.HasLocalDifferences(VisibleDifference));
                        MergeUtils.SetIsChecked(this, MergeUnitCheck.Foreign, false, false);
                    }
                }
                UpdateMergeActionInner(Children, automaticMerge);
            }

            tree.MergeMetricsContext?.RegisterSuggestedMergeAction(this);
        }

        private void UpdateMergeActionInner(IEnumerable<Match> children, bool isAutoMerge)
        {
            foreach (Match child in children)
            {
                child.UpdateMergeActionInner(isAutoMerge);
            }
        }

        #endregion

        #region Differences and Conflicts

        /// <summary>
        /// Computed once from every property, not only visible ones, and then cached.
        /// </summary>
        public bool HasDifferencesInProperties
        {
            get
            {
                if (!hasDifferencesInProperties.HasValue)
                {
                    hasDifferencesInProperties = Properties.Any(p => p.Difference != DifferenceType.None);
                }
                return hasDifferencesInProperties.Value;
            }
        }

        /// <summary>
        /// Reading Children here may trigger child matching. The answer is cached.
        /// </summary>
        public bool HasDifferencesInChildren
        {
            get
            {
                if (!hasDifferencesInChildren.HasValue)
                {
                    hasDifferencesInChildren = Children.Any(c => c.Difference != DifferenceType.None);
                }
                return hasDifferencesInChildren.Value;
            }
        }

        /// <summary>
        /// Ignores merge-unit children, which report their changes separately. It stops at the
        /// first changed non-unit child.
        /// </summary>
        public bool HasDifferencesInNonMergeUnitChildren
        {
            get
            {
                if (!hasDifferencesInNonMergeUnitChildren.HasValue)
                {
                    hasDifferencesInNonMergeUnitChildren = false;
                    foreach (Match child in Children)
                    {
                        if (!child.IsMergeUnit && child.Difference != DifferenceType.None)
                        {
                            hasDifferencesInNonMergeUnitChildren = true;
                            break;
                        }
                    }
                }
                return hasDifferencesInNonMergeUnitChildren.Value;
            }
        }

        /// <summary>
        /// A conflict, either here or inside a merge unit below, counts only while some part of
        /// this subtree is still unmerged.
        /// </summary>
        public bool HasConflicts =>
            (MergeExtensions.IsSetIn(DifferenceType.Conflict, VisibleDifference) || MergeExtensions.IsSetIn(DifferenceType.ConflictInMergeUnit, VisibleDifference)) &&
            !IsMergedConsideringAllDescendants();

        /// <summary>
        /// A match is unresolved when it is visible in the diff tree and its action is still
        /// Unknown. Its subtree counts only when the difference reports a conflict inside a merge
        /// unit.
        /// </summary>
        public bool HasUnresolvedConflicts
        {
            get
            {
                bool isUnresolved = IsUserVisibleInDiffTree && mergeAction == MergeAction.Unknown;
                bool hasUnresolvedChildren = MergeExtensions.IsSetIn(DifferenceType.ConflictInMergeUnit, VisibleDifference) && Children.Any(c => c.HasUnresolvedConflicts);
                return isUnresolved || hasUnresolvedChildren;
            }
        }

        public bool HasConflictsToResolve => MergeStateHelper.HasConflictsToResolve(MergeState);

        /// <summary>
        /// Looks first for a visible property of this match with conflicts to resolve. Extra pairs
        /// count only when they map to a real object property. Otherwise it descends into the first
        /// non-unit child that has conflicts.
        /// </summary>
        public Pair<Match, PropertyDescriptor> GetSelfOrFirstChildWithConflictsToResolve()
        {
            if (!HasConflictsToResolve)
            {
                return null;
            }

            PropertyPair propertyWithConflicts = GetVisibleProperties(true)
                .FirstOrDefault(p => (!(p is MergeExtraPropertyPair) || p.IsActualObjectProperty) && MergeStateHelper.HasConflictsToResolve(p.MergeState));

            if (propertyWithConflicts == null)
            {
                return Children.FirstOrDefault(c => !c.IsMergeUnit && c.HasConflictsToResolve).GetSelfOrFirstChildWithConflictsToResolve();
            }

            return new Pair<Match, PropertyDescriptor>(this, propertyWithConflicts.Property);
        }

        /// <summary>
        /// Counts unresolved text conflicts in visible properties, then adds the counts of every
        /// child. For example, properties with 2 and 1 open conflicts plus a child with 3 give 6.
        /// </summary>
        public int CalculateNumberOfConflictsToResolveInSelfAndChildren()
        {
            if (!HasConflictsToResolve)
            {
                return 0;
            }

            int conflictsInSelf = GetVisibleProperties(true)
                .Where(p => p.MergeTextConflicts != null)
                .Sum(p => p.MergeTextConflicts.Count(c => !c.IsResolved));
            int conflictsInChildren = Children.Sum(child => child.CalculateNumberOfConflictsToResolveInSelfAndChildren());
            return conflictsInSelf + conflictsInChildren;
        }

        /// <summary>
        /// Resolves every open text conflict in the subtree by toggling it. A non-unit match that
        /// changed is then saved as choosing the local side.
        /// </summary>
        public void ResolveWithLocalVersionAllConflictsToResolveInSelfAndChildren()
        {
            if (!HasConflictsToResolve)
            {
                return;
            }

            var propertiesWithConflicts = GetVisibleProperties(true)
                .Where(p => p.MergeTextConflicts?.Any(c => !c.IsResolved) ?? false);

            if (propertiesWithConflicts.Any())
            {
                // The open conflicts are copied with ToArray before toggling, so toggling doesn't
                // change the sequence being enumerated.
                propertiesWithConflicts.Apply(p => p.MergeTextConflicts.Where(c => !c.IsResolved).ToArray().Apply(c => p.ToggleResolvedConflict(c)));
                if (!IsMergeUnit)
                {
                    Tree.SaveMergeStatusForElement(this, MergeUnitCheck.Local, false, false);
                }
            }

            Children.Apply(child => child.ResolveWithLocalVersionAllConflictsToResolveInSelfAndChildren());
        }

        /// <summary>
        /// Both flags are derived from the cached MergeState, so they follow InvalidateMergeState.
        /// </summary>
        public override bool IsReadyToMerge => MergeStateHelper.IsMergedWithoutConflictsToResolve(MergeState);

        public override bool IsMerged => MergeStateHelper.IsMerged(MergeState);

        public bool IsMergedConsideringAllDescendants()
        {
            return MergeStateHelper.IsMerged(GetMergeStateConsideringAllDescendants());
        }

        public bool HasVisibleConflicts => MergeStateHelper.HasConflicts(MergeState);

        /// <summary>
        /// Any property change invalidates the cached merge state of this match and of every
        /// ancestor.
        /// </summary>
        public void OnPropertyChanged(PropertyPair propPair)
        {
            InvalidateMergeState();
        }

        /// <summary>
        /// True when some merge unit in the subtree has a non-conflicting foreign change with no
        /// action chosen. The search only descends through matches that report foreign changes
        /// inside merge units.
        /// </summary>
        public bool NeedToRepeat3WayMerge()
        {
            if (IsMergeUnit && DifferenceTypeHelper.HasForeignDifferences(VisibleDifference) &&
                !MergeExtensions.IsSetIn(DifferenceType.Conflict, VisibleDifference) &&
                !MergeActionExtension.NeedMergeAction(MergeAction))
            {
                return true;
            }

            if (MergeExtensions.IsSetIn(DifferenceType.DifferenceInForeignMergeUnit, VisibleDifference))
            {
                return Children.Any(child => child.NeedToRepeat3WayMerge());
            }

            return false;
        }

        #endregion

        #region Relation with other entities

        /// <summary>
        /// Every read first makes sure the pairs exist, and rebuilds the extra pairs if they were
        /// flagged.
        /// </summary>
        public IEnumerable<PropertyPair> Properties
        {
            get
            {
                SetupProperties();
                return properties;
            }
        }

        /// <summary>
        /// Adds the pair directly, creating the list if needed. RefreshMergeExtraProperties removes
        /// every MergeExtraPropertyPair when it runs on a both-sides match, including pairs added
        /// here.
        /// </summary>
        public void AddSynthesizedPropertyPair(MergeExtraPropertyPair property)
        {
            if (properties == null)
            {
                properties = new List<PropertyPair>();
            }
            properties.Add(property);
        }

        /// <summary>
        /// The raw list, read without triggering setup. It may be null or partly built.
        /// </summary>
        internal IReadOnlyList<PropertyPair> AlreadyInitializedProperties => properties;

        #endregion


        /// <summary>
        /// Prefers local, then foreign, then base. It is null only for a match with no object at
        /// all.
        /// </summary>
        [CanBeNull]
        public AbstractObject AnyObject => (AbstractObject)LocalObject ?? ForeignObject ?? BaseObject;

        /// <summary>
        /// Returns the first of local, foreign and base that is of type T and satisfies the
        /// predicate, in that order.
        /// </summary>
        private T AnyObjectSuchThat<T>(Predicate<T> pred) where T : AbstractObject
        {
            (T localExpression, T foreignExpression, T baseExpression) = (localObj as T, foreignObj as T, baseObj as T);
            return (localExpression != null && pred(localExpression) ? localExpression :
                    foreignExpression != null && pred(foreignExpression) ? foreignExpression :
                    baseExpression != null && pred(baseExpression) ? baseExpression : null);
        }

        public DifferenceType CheckDifference<ObjectType>(Func<ObjectType, ObjectType, bool> equal)
        {
            // Equality for the check: two nulls are equal, one null is not, and two objects must
            // both be ObjectType and pass the supplied comparison.
            Func<AbstractObject, AbstractObject, bool> isEqual =
                (obj1, obj2) => obj1 switch
                {
                    not null => obj2 switch { not null => obj1 is ObjectType && obj2 is ObjectType && equal((ObjectType)(object)obj1, (ObjectType)(object)obj2),
                                              _ => false
                    },
                    _ => (obj2 is null)
                };

            // Local equal to foreign means no difference. Otherwise, the side that still equals
            // base is the one that did not change. Without a base, or when neither side equals
            // base, the result is a two-sided conflict.
            if (isEqual(LocalObject, ForeignObject))
            {
                return DifferenceType.None;
            }

            if (BaseObject != null)
            {
                if (isEqual(BaseObject, ForeignObject))
                {
                    return DifferenceType.ChangedInLocal;
                }
                else if (isEqual(BaseObject, LocalObject))
                {
                    return DifferenceType.ChangedInForeign;
                }
            }

            return DifferenceType.ChangedInLocal | DifferenceType.ChangedInForeign | DifferenceType.Conflict;
        }


        /// <summary>
        /// Adds a translation-behavior pair for the resource only when at least one of the three
        /// objects gives that resource a behavior.
        /// </summary>
        private void AddTranslationsBehaviorPropertyPairIfNeeded(List<PropertyPair> properties, string resourceName)
        {

            var localTranslationBehavior = GetTranslationBehavior(MergeSource.Local, resourceName);
            var foreignTranslationBehavior = GetTranslationBehavior(MergeSource.Foreign, resourceName);
            var baseTranslationBehavior = GetTranslationBehavior(MergeSource.Base, resourceName);

            if (localTranslationBehavior != null ||
                foreignTranslationBehavior != null ||
                baseTranslationBehavior != null)
            {
                properties.Add(
                    new TextResourceTranslationBehaviorPropertyPair(this, resourceName));
            }
        }

        /// <summary>
        /// Returns null when the object, its text resources, or the named resource is missing.
        /// </summary>
        private TranslationBehavior? GetTranslationBehavior(MergeSource source, string resourceName)
        {
            var obj = GetObject(source);
            if (obj?.TextResources == null)
            {
                return null;
            }
            var resource = obj.TextResources.GetTextResource(resourceName);

            if (resource == null)
            {
                return null;
            }

            return resource.TranslationBehavior;
        }

        /// <summary>
        /// Collects resource names and (name, culture) pairs from one object. Callers pass the same
        /// sets for all three objects, so the sets hold the union without duplicates.
        /// </summary>
        private static void AddTextResources(HashSet<string> resources,
                                             HashSet<Pair<string, System.Globalization.CultureInfo>> translations,
                                             AbstractObject obj)
        {
            if (obj != null && obj.TextResources != null)
            {
                foreach (var resource in obj.TextResources.Resources)
                {
                    resources.Add(resource.Name);
                    translations.AddRange(from trans in resource.Translations select Pair.Create(resource.Name, trans.Culture));
                }
            }
        }

        /// <summary>
        /// Serializes both objects and compares their data item by item at the same positions, then
        /// divides the hits by the longer length. For example, 4 and 5 items with 3 positional
        /// matches give 3/5 = 0.6. If either serialization is empty, the result is a neutral 0.5.
        /// </summary>
        public static float GetSimilarity(AbstractObject obj1, AbstractObject obj2)
        {
            // returns a value between 0 and 1
            var sobj1 = new SimilaritySerializer(obj1);
            obj1.Serialize(sobj1);
            List<object> objData1 = sobj1.GetData();

            var sobj2 = new SimilaritySerializer(obj2);
            obj2.Serialize(sobj2);
            List<object> objData2 = sobj2.GetData();

            var minLength = Math.Min(objData1.Count, objData2.Count);
            var maxLength = Math.Max(objData1.Count, objData2.Count);

            if (minLength == 0) return 0.5f;

            var numEqual = 0;
            for (var i = 0; i < minLength; i++)
            {
                // Two nulls count as equal. A null on the first side never does.
                if ((objData1[i] == null && objData2[i] == null) ||
                    (objData1[i] != null && objData1[i].Equals(objData2[i])))
                {
                    numEqual++;
                }
            }

            return ((float)numEqual / (float)maxLength);
        }

        /// <summary>
        /// Applies fn to this match and then, while fn returns Continue, to the children. Any other
        /// result, including SkipChildrenAndSelf, stops the descent. Expression objects are skipped
        /// entirely unless they are object expressions or the tree is resetting matches.
        /// </summary>
        private void RecursiveApply(bool forceChildrenSetup, Func<Match, VisitorResult> fn)
        {
            var recursing = localObj is AbstractObjectExpression || foreignObj is AbstractObjectExpression;
            if ((localObj is AbstractExpression || localObj is AbstractSQLExpression || localObj is JavascriptExpression || localObj is LightweightExpression ||
                foreignObj is AbstractExpression || foreignObj is AbstractSQLExpression || foreignObj is JavascriptExpression || foreignObj is LightweightExpression) && !recursing &&
                tree.MergeStep != MergeStep.ResetMatches)
            {
                // Do not applys (and recurse) on expressions, since properties of expressions that refer to other expressions are themselves expressions.
                // Calling ApplyPairs is unnecessary at best, and harmful at worst (AL isn't supported).
                // It also leads to memory blowup because parsing the whole expression tree is intractable.
                return;
            }

            if (fn.Invoke(this) == VisitorResult.Continue)
            {
                // When child setup is forced, an unbuilt child list is built first, so the pass
                // reaches objects not yet matched.
                if (forceChildrenSetup && children == null)
                {
                    SetupAllChildren();
                }

                if (children != null)
                {
                    foreach (Match m in children)
                    {
                        m.RecursiveApply(forceChildrenSetup, fn);
                    }
                }
            }
        }

        private static VisitorResult ShouldRecurse(Match match)
        {
            if (!match.HasDifferencesInChildren && !match.HasConflicts)
            {
                // If a local or foreign object has no new children or no conflicts, we don't need to recurse deeper in those dimensions.
                // The only exception would be if we have a 3WayMerge containing a reference and a local or foreign object appears under said reference,
                // so we need to recurse in those cases, for instance for processing the keys of links which normally don't have differences.
                // That is why we only skip children if the reference is unchanged.
                return VisitorResult.SkipChildren;
            }

            // In the diff tree, even if there are no differences in children or conflicts below the node, if we need to add any new children below
            // the node, then we want to process them.
            return VisitorResult.Continue;
        }

        // This method checks all links are properly set before creating the merged objects
        // this method has to be called before CreateObjects
        internal void CheckLinks()
        {
            RecursiveApply(true /* forceChildrenSetup */, CheckLinks);
        }

        /// <summary>
        /// Each pass below uses RecursiveApply with child setup forced, unless noted otherwise, so
        /// it reaches the whole tree except where a visitor returns a skip result.
        /// </summary>
        internal void CreateObjects()
        {
            RecursiveApply(true /* forceChildrenSetup */, CreateObject);
        }

        internal void ClearAutoMergedProperties()
        {
            RecursiveApply(true /* forceChildrenSetup */, m => ClearAutoMergedProperties(m));
        }

        internal void MergeMergeableProperties()
        {
            RecursiveApply(true /* forceChildrenSetup */, MergeMergeableObjects);
        }

        internal void MergeRegularProperties(Func<PropertyPair,bool> skipProperty)
        {
            RecursiveApply(true /* forceChildrenSetup */, m => MergeRegularProperties(m, skipProperty));
        }

        /// <summary>
        /// Child setup is not forced, so only children that have already been built are visited.
        /// </summary>
        internal void DeleteObjects()
        {
            RecursiveApply(false /* forceChildrenSetup */, DeleteObject);
        }

        internal void AcknowledgeDeletedChildren()
        {
            RecursiveApply(true /* forceChildrenSetup */, AcknowledgeDeletedChild);
        }

        internal void AcknowledgeNewChildren()
        {
            RecursiveApply(true /* forceChildrenSetup */, AcknowledgeNewChild);
        }

        internal void AcknowledgeNewTopLevelReferenceElements()
        {
            RecursiveApply(true /* forceChildrenSetup */, AcknowledgeNewTopLevelReferenceableElementIfNeeded);
        }

        internal void MergeSynthesizedProperties()
        {
            RecursiveApply(true /* forceChildrenSetup */, m => MergeSynthesizedProperties(m));
        }

        internal void RemoveObjectsFromScope()
         {
            RecursiveApply(true /* forceChildrenSetup */, RemoveObjectsFromScope);
        }

        internal void CallEventsForMergedProperties()
        {
            RecursiveApply(true /* forceChildrenSetup */, CallEventsForMergedProperties);
        }

        internal void MergeWarnings()
        {
            RecursiveApply(true /* forceChildrenSetup */, MergeWarnings);
        }

        internal void RefreshState()
        {
            RecursiveApply(true /* forceChildrenSetup */, RefreshState);
        }

         internal void RefreshDataSetType()
        {
            RecursiveApply(true /* forceChildrenSetup */, RefreshDataSetType);
        }

        internal void RaiseMergedObjectEvent()
        {
            // Child setup is not forced, so only children that have already been built are
            // visited.
            RecursiveApply(false, RaiseMergedObjectEvent);
        }

        /// <summary>
        /// Two full passes. Merged property text is restored everywhere first, then the saved check
        /// selections are applied to merge units.
        /// </summary>
        internal void RestoreCurrentMerge(MergeIntermediateStatus currentMergeStatus)
        {
            RecursiveApply(false, match => RestoreMergedPropertiesToMatch(match, currentMergeStatus));
            RecursiveApply(false, match => RestoreMergeSelectionToMatch(match, currentMergeStatus));
        }

        /// <summary>
        /// Looks up the saved status by the keys of all three objects, any of which may be null.
        /// The debug log parameters are only built if debug logging asks for them.
        /// </summary>
        private MergeIntermediateStatusElement GetMergeStatusForElement(MergeIntermediateStatus currentMergeStatus)
        {

            BridaNia.ObjectKeys.ObjectKey base_key = BaseObject?.Key;
            BridaNia.ObjectKeys.ObjectKey local_key = LocalObject?.Key;
            BridaNia.ObjectKeys.ObjectKey foreign_key = ForeignObject?.Key;

            var status = currentMergeStatus.GetMergeStatusForElement(local_key, foreign_key, base_key);
            Logger.Log(LogLevel.Debug, "[Match.GetMergeStatusForElement]", () => new TelemetryParameters { { "localObject", LocalObject?.ToLogInfo() },
                                                                                                            { "foreignObject", ForeignObject?.ToLogInfo() },
                                                                                                            { "baseObject", BaseObject?.ToLogInfo() },
                                                                                                            { "status", status?.ToString() },
                                                                                                            {"isMergeUnit", this.IsMergeUnit} });
            return status;
        }

        /// <summary>
        /// Restores merged properties only when saved ones exist and the local and foreign objects
        /// are unchanged since they were saved.
        /// </summary>
        private static VisitorResult RestoreMergedPropertiesToMatch(Match match, MergeIntermediateStatus currentMergeStatus)
        {
            var status = match.GetMergeStatusForElement(currentMergeStatus);

            if (status != null && status.HasMergedPropertiesToRestore() && status.AreObjectsPristine(match.LocalObject, match.ForeignObject))
            {
                match.RestoreMergedProperties(status.MergedProperties);
            }
            return ShouldRecurse(match);
        }

        /// <summary>
        /// Re-applies the saved check choice, its dependencies and children flags, but only for
        /// merge units whose objects are unchanged.
        /// </summary>
        private static VisitorResult RestoreMergeSelectionToMatch(Match match, MergeIntermediateStatus currentMergeStatus)
        {
            var status = match.GetMergeStatusForElement(currentMergeStatus);
            if (status != null && match.IsMergeUnit && status.AreObjectsPristine(match.LocalObject, match.ForeignObject))
            {
                MergeUtils.SetIsChecked(match, status.CheckValue, status.CheckDependencies, status.CheckAllChildren);
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// True for Create, Update or Merge on the object. For any other action, it is true when
        /// some property carries one of those actions.
        /// </summary>
        private static bool HasPropertiesToMerge(Match match)
        {
            if (match.MergeAction != MergeAction.Create && match.MergeAction != MergeAction.Update && match.MergeAction != MergeAction.Merge)
            {
                return match.Properties != null && match.Properties.Any(p => p.MergeAction == MergeAction.Create || p.MergeAction == MergeAction.Update || p.MergeAction == MergeAction.Merge);
            }
            return true;
        }

        private static VisitorResult CheckLinks(Match match)
        {
            //We need the match action to be update, so if we have links we require at least a match for each node. 
            //If we don't have this match, we will generate the links with the new labels.
            if (match.MergeAction == MergeAction.Update)
            {
                // optimization: if no nodes and no collections of nodes, we know we don't have links.
                // this optimization fixes hangs when merging large modules maxed out with widgets and patterns
                // if this approach ever fails, the alternative would be to check if any of the sub-trees
                // has a collection of nodes, but that has proven more complex to compute - for example
                // you can't include Stack when we have a Fork and vice-versa...
                if (match.LocalObject is AbstractFlow flow && !match.IsMergeOfMergeUnitsEnabled)
                {
                    foreach (Match node in match.Children)
                    {
                        // The survivor test is on the flow, not the node. For each node, every
                        // link child is examined.
                        if (match.IsSurvivor && node.AnyObject is AbstractNode)
                        {
                            //Find 1st link with target in node
                            foreach (var linkMatch in node.Children)
                            {
                                // Takes the first version of the link, in local, foreign, base
                                // order, that has a target node.
                                AbstractLink link = linkMatch.AnyObjectSuchThat<AbstractLink>(l => l.TargetNode != null);

                                //No target != null no link in the foreign, can be deleted.
                                if (link != null)
                                {
                                    // If the link's target survives the merge, the link is
                                    // switched to the foreign version.
                                    if (link.TargetNode.ForcedMatchOrMatch.IsSurvivor)
                                    {
                                        //Change to the other version
                                        MergeUtils.SetIsChecked(linkMatch,
                                            MergeUnitCheck.Foreign,
                                            linkMatch.Parent,
                                            new HashSet<Match>(),
                                            false,
                                            true,
                                            false,
                                            false);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (match.LocalObject.GetCollectionsThatMayHaveChildrenOfType<AbstractNode>().IsEmpty())
                {
                    // not flow; just check node collections
                    return VisitorResult.SkipChildren;
                }
            }
            else if (match.MergeAction == MergeAction.Create || match.MergeAction == MergeAction.Delete)
            {
                return VisitorResult.SkipChildren;
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// For Create matches, builds the local copy of the foreign object under the local match of
        /// the foreign parent. The object keeps the foreign key when allowed, otherwise gets a new
        /// key from its kind at the same collection index.
        /// </summary>
        private static VisitorResult CreateObject(Match match)
        {
            if (match.MergeAction == MergeAction.Create)
            {
                DebugExtensions.MustNotBeSet(match.localObj);
                DebugExtensions.MustBeSet(match.foreignObj);
                AbstractObject foreignObj = match.foreignObj;
                BridaNia.ObjectKeys.ObjectKey foreignObjKey = foreignObj.Key;
                AbstractObject parent = foreignObj.GetParent();
                AbstractObject localParent = parent?.Match.LocalObject;

                BridaNia.ObjectKeys.ObjectKey key = CanUseForeignKey(match.tree, match, foreignObj, foreignObjKey)
                                ? foreignObjKey.Duplicate()
                                : foreignObj.AbstractObjectKind.NewKey(localParent, foreignObj.CollectionMetadata.Index);

                AbstractObject localObj = foreignObj.CreateInstanceOnMerge(localParent.OwnerESpace, key);
                if (localObj is AbstractExpression)
                {
                    DebugExtensions.MustBe<AbstractObjectExpression>(localObj);
                }
                match.localObj = localObj;
                localObj.Match = match;
                if (parent != null)
                {
                    // Keys that need a parent are re-pointed at the local parent's key before the
                    // object is loaded under it.
                    if (key.NeedsParent)
                    {
                        key.Parent = localParent.Key;
                    }
                    DebugExtensions.MustBeSet(localParent);
                    localObj.LoadParent(localParent);
                }

                // The new object stays out of name scope until the next refresh-state pass.
                localObj.RemoveFromScopeUntilNextRefreshState();

                match.tree.LocalESpace.RegisterLicensedFeature(localObj);

                // A foreign object that had a forced local counterpart hands that counterpart's
                // references over to the newly created object.
                if (foreignObj.HasBeenForciblyMatched)
                {
                    foreignObj.ForcedMatchOrMatch.LocalObject.ReplaceAllReferences(localObj);
                }
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// Local-scoped keys can always be reused. Other keys need a merge id that matches by key,
        /// no forced new key, and identity-based matching in the tree. The match-by-key feature
        /// also requires every ancestor to be matched by key and the key to be unused locally.
        /// Later rules can add a permission (keys inside top-level reference elements that don't
        /// clash), and the tree's KeepObjectKey callback has the final say on any permission.
        /// </summary>
        private static bool CanUseForeignKey(MatchTree tree, Match match, ServiceStudio.Model.AbstractObject foreignObj, ObjectKey foreignObjKey)
        {
            bool canUseForeignKey;
            if (foreignObjKey.IsLocal)
            {
                canUseForeignKey = true;
            }
            else
            {
                MergeId mergeId = foreignObj.GetMergeId();
                bool mergeIdCanUseForeignKey = !match.forceNewKey && mergeId.IsMatchByKey(foreignObj.Key) && !tree.MatchByStructureInsteadOfIdentity;
                if (FeaturesProvider.Values.AlwaysOn_MatchObjectsByKey_Strategy)
                {
                    canUseForeignKey = mergeIdCanUseForeignKey &&
                                       (match.Parent == null || (AllAncestorsAreMatchedByKey(match.Parent) &&
                                        //In case the parent is a deleted node - local key to foreign
                                        //On foreign was updated/moved reference in this node, to other root element/flow
                                        //Now on merge the node will be deleted from local, and added to different root element/flow 
                                        //The reference to this node that is preserving the foreign key won't be the node with the same key, but a new one.
                                        !tree.LocalESpace.ContainsVerifyCache(foreignObj.Key)));
                }
                else
                {
                    canUseForeignKey = mergeIdCanUseForeignKey;
                }
                // Keys of objects inside top level reference elements may be preserved when they don't clash with an existing local key.
                if (FeaturesProvider.Values.PreserveReferenceChildKeysOnMerge && !canUseForeignKey)
                {
                    canUseForeignKey = foreignObjKey != null && !foreignObjKey.IsLocal
                                       && foreignObj.FindParent<ITopLevelReferenceElement>() is { }
                                       && !tree.LocalESpace.ContainsVerifyCache(foreignObj.Key);
                }
                if (canUseForeignKey && tree.KeepObjectKey != null)
                {
                    canUseForeignKey = tree.KeepObjectKey.Invoke(match);
                }
            }

            return canUseForeignKey;
        }

        /// <summary>
        /// Walks up to the first ancestor whose foreign merge id matches by key and reports whether
        /// local and foreign keys agree there. Reaching the root without finding one gives true.
        /// </summary>
        private static bool AllAncestorsAreMatchedByKey(Match match)
        {
            ServiceStudio.Model.AbstractObject localObj = match.LocalObject;
            ServiceStudio.Model.AbstractObject foreignObj = match.ForeignObject;
            MergeId mergeId = foreignObj.GetMergeId();
            if (mergeId.IsMatchByKey(foreignObj.Key))
            {
                return localObj.Key == foreignObj.Key;
            }
            return (match.Parent == null) || AllAncestorsAreMatchedByKey(match.Parent);
        }

        /// <summary>
        /// Undoes an automatic merge: Merge goes back to Unknown, and every property's merged text
        /// and conflicts are cleared.
        /// </summary>
        private static VisitorResult ClearAutoMergedProperties(Match match)
        {
            if (match.MergeAction == MergeAction.Merge)
            {
                match.MergeAction = MergeAction.Unknown;
            }

            match.Properties.Where(p => p.HasMergedText).Apply(p => p.SetMergedText(null, null));

            return ShouldRecurse(match);
        }

        /// <summary>
        /// Writes merged text into the local object through each merged property's descriptor. The
        /// Name of objects with calculated names is applied separately, through a callback
        /// registered on the tree for just before refresh state.
        /// </summary>
        private static VisitorResult MergeMergeableObjects(Match match)
        {
            if ((match.MergeAction == MergeAction.Merge || match.Properties.Any(p => p.MergeAction == MergeAction.Merge)))
            {
                AbstractObject localObj = match.LocalObject;
                bool isModified = false;
                IObjectWithCalculatedName localObjWithCalculatedName;

                bool isObjectWithCalculatedName = (localObjWithCalculatedName = localObj as IObjectWithCalculatedName) != null;

                foreach (PropertyPair propPair in match.Properties.Where(p => p.IsMerged && !(isObjectWithCalculatedName && p.PropertyName == "Name")))
                {
                    PropertyDescriptor propDesc = propPair.Property;
                    if (propDesc != null)
                    {
                        // IMPL DETAIL: propDesc parses & sets local attributes in the localObj based in the value in mergedText
                        // For some property kinds (like Type, that doesn't inherit from ObjectProperty) it may modify the localObj attributes. In this case, sometimes an unaltered mergedText is set
                        // When it affects the modified flag, the objects are incorrectly marked as modified on merge, needing them to be (unnecessarily) saved even if no local modifications were done.
                        propDesc.SetValue(localObj, propPair.MergedText);
                        isModified = true;
                    }
                }

                if (isObjectWithCalculatedName)
                {
                    // First throws if the object has no Name pair; that pair always exists for
                    // objects with calculated names.
                    PropertyPair propPair = match.Properties.First(p => p.PropertyName == "Name");
                    if (propPair.HasMergedText)
                    {
                        string newName = propPair.MergedText;
                        if (localObj.Name != newName)
                        {
                            match.AnyObject.MatchTree.RegisterActionForBeforeRefreshState(() =>
                            {
                                //We need the object name to be the correct one before refresh state, to ensure proper computation of expression warnings
                                localObjWithCalculatedName.SetName(newName);
                            });
                            isModified = true;
                        }
                    }
                }

                // After a change, the view generation is bumped and change tracking is set on the
                // object. The walk continues up to each parent's local object while the current
                // kind is hidden from the diff tree. It stops when SetChangeTracking returns false
                // or a shown kind is reached.
                if (isModified)
                {
                    AbstractObject obj = localObj;
                    obj.IncreaseViewGeneration();
                    do
                    {
                        if (!obj.SetChangeTracking(false))
                        {
                            break;
                        }

                        // If the object is not shown in the diff tree then its parents won't have been marked as changed, so we need to iterate all the way to the non-ignored node
                    } while (!obj.AbstractObjectKind.IsShownInESpaceDiffTree && (obj = obj.Match.Parent.LocalObject) != null);
                }
            }

            return ShouldRecurse(match);
        }

        private static VisitorResult MergeRegularProperties(Match match, Func<PropertyPair, bool> skipProperty)
        {
            // Properties matching the skip filter get no action, so the merge below leaves their
            // local value as is.
            if (skipProperty != null && match.MatchType is MatchType.InBothESpaces)
            {
                //This branch is useful to preserve Database Merge objects regarding it's defaultESpace
                match.Properties.Where(p => skipProperty(p))
                                .Apply(p => p.MergeAction = MergeAction.None);
            }

            // Merges regular properties and text resources first. If that turns the local object
            // into a zombie, the rest of the merge and the subtree are skipped. Otherwise
            // expressions and change-tracking properties are merged next.
            if (HasPropertiesToMerge(match))
            {
                AbstractObject localObj = match.localObj;
                localObj.MergeRegularProperties(match.skippedProperties);
                localObj.MergeTextResources();
                if (localObj.IsZombie)
                {
                    return VisitorResult.SkipChildren;
                }
                localObj.MergeExpressionsAndSQLExpressions(match.skippedProperties);
                localObj.MergeChangeTrackingProperties();
            }
            else if (match.MergeAction == MergeAction.None && !match.Tree.IsProgrammaticMerge && DifferenceTypeHelper.HasForeignDifferences(match.Difference))
            {
                #region Fix Last Modified date

                if (match.localObj is IObjectWithChangeTracking localObj && match.foreignObj is IObjectWithChangeTracking foreignObj)
                {
                    // Correct wrongly imported LastModifiedDate.
                    // If both LastMergedDate and LastModifiedDate properties are not set we assume that the right date is the one from the source included in the exported object
                    // Lack of information may hinder the use of this correcting method.
                    if (localObj.LastMergedDate == default(DateTime) && localObj.LastModifiedDate != default(DateTime) && localObj.LastModifiedDate < foreignObj.LastModifiedDate)
                    {
                        localObj.LastMergedBy = Runtime.Instance.GetAggregator(match.localObj.OwnerESpace).DeveloperId;
                        localObj.LastMergedDate = DateTime.UtcNow;
                    }
                }
                #endregion
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// A Delete match removes the local object unless it is already a zombie, then skips
        /// children, except for folders. An Update match also drops local text resources that the
        /// foreign object no longer has.
        /// </summary>
        private static VisitorResult DeleteObject(Match match)
        {
            if (match.MergeAction == MergeAction.Delete)
            {
                DebugExtensions.MustBeSet(match.localObj);
                if (!match.localObj.IsZombie)
                {
                    match.localObj.Delete();
                }

                //When a folder is deleted, it may still have new children that fit into this hole
                if (match.localObj is AbstractModelFolder)
                {
                    return VisitorResult.Continue;
                }
                return VisitorResult.SkipChildren;
            }

            if (match.MergeAction == MergeAction.Update)
            {
                //When there's no more resource in the foreign, we should remove the localResources
                if (match.foreignObj.TextResources == null && match.localObj.TextResources != null)
                {
                    match.localObj.TextResources.Delete();
                }

                //When the foreign doesn't include a text resource, we should delete the local one
                if (match.localObj.TextResources != null && match.foreignObj.TextResources != null)
                {
                    var allForeignResources = match.foreignObj.TextResources.Resources;
                    foreach (var resource in match.localObj.TextResources.Resources
                                                            .ToArray()
                                                            .Except(allForeignResources, new TextResourceComparer()))
                    {
                        match.localObj.RemoveTextResource(resource);
                    }
                }
            }

            // The walk continues under any match that still has a local object.
            if (match.LocalObject != null)
            {
                return VisitorResult.Continue;
            }

            return VisitorResult.SkipChildren;
        }

        /// <summary>
        /// Tells the parent that the deleted child's collection slot is gone. The deleted subtree
        /// is not visited.
        /// </summary>
        private static VisitorResult AcknowledgeDeletedChild(Match match)
        {
            if (match.MergeAction == MergeAction.Delete)
            {
                match.LocalObject.GetParent().AcknowledgeDeletedChild(match.LocalObject.CollectionMetadata);
                return VisitorResult.SkipChildren;
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// Tells the local parent about the created child. The false argument is passed as given.
        /// </summary>
        private static VisitorResult AcknowledgeNewChild(Match match)
        {
            if (match.MergeAction == MergeAction.Create)
            {
                match.localObj.GetParent().AcknowledgeNewChild(match.localObj, false);
            }

            return ShouldRecurse(match);
        }

        private static VisitorResult AcknowledgeNewTopLevelReferenceableElementIfNeeded(Match match)
        {
            if (match.MergeAction == MergeAction.Create)
            {
                match.localObj.AcknowledgeNewTopLevelReferenceableElementIfNeeded();
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// Runs property-specific merges, such as synthesized pairs, for matches that have
        /// something to merge.
        /// </summary>
        private static VisitorResult MergeSynthesizedProperties(Match match)
        {
            if (HasPropertiesToMerge(match))
            {
                match.Properties.Where(p => p.HasSpecificMerge)
                                .Apply(p => p.Merge());
            }

            return ShouldRecurse(match);
        }

        private static VisitorResult CallEventsForMergedProperties(Match match)
        {
            if (HasPropertiesToMerge(match))
            {
                // Raises events only for properties not skipped, and passes the collapsed name
                // change.
                match.localObj.CallEventsForMergedProperties(p => !match.skippedProperties.Contains(p), match.nameChange);
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// Takes from name scope every touched local object that has no name clash pending. Matches
        /// without a local object, and their subtrees, are skipped.
        /// </summary>
        private static VisitorResult RemoveObjectsFromScope(Match match)
        {
            if (match.localObj == null)
            {
                return VisitorResult.SkipChildren;
            }
            if (match.MergeAction == MergeAction.Delete || HasPropertiesToMerge(match) || match.HasChildrenWithMergeAction)
            {
                if (!match.localObj.NameClashPending)
                {
                    match.localObj.RemoveFromScopeUntilNextRefreshState();
                }
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// Copies hidden messages from the foreign object to newly created ones. Unloaded or
        /// missing local objects stop the descent.
        /// </summary>
        private static VisitorResult MergeWarnings(Match match)
        {
            AbstractObject localObj = match.localObj;
            if (localObj == null || !localObj.IsLoaded)
            {
                return VisitorResult.SkipChildren;
            }
            if (match.MergeAction == MergeAction.Create)
            {
                localObj.CloneHiddenMessagesFrom(match.foreignObj);
            }

            return ShouldRecurse(match);
        }

        private static VisitorResult RefreshState(Match match)
        {
            AbstractObject localObj = match.localObj;
            if (localObj == null || !localObj.IsLoaded)
            {
                return VisitorResult.SkipChildren;
            }

            // System roles are neither refreshed nor descended into.
            if (match.AnyObject is SystemRole)
            {
                return VisitorResult.SkipChildrenAndSelf;
            }

            if (HasPropertiesToMerge(match))
            {
                // Refreshes the merged object with skipped properties filtered out. Each direct
                // expression child is then queued on the tree rather than refreshed here.
                localObj.RefreshState(RefreshReason.MergedObject, p => !match.skippedProperties.Contains(p), _ => null);
                foreach (AbstractObject child in localObj.DirectChildren)
                {
                    if (child is ParsedExpression localExpression)
                    {
                        match.tree.QueueExpressionRefreshStateCall(localExpression);
                    }
                    else
                    {
                        if (child is AbstractSQLExpression localSQLExpression)
                        {
                            match.tree.QueueExpressionRefreshStateCall(localSQLExpression);
                        }

                        if (child is JavascriptExpression localJavascriptExpression)
                        {
                            match.tree.QueueExpressionRefreshStateCall(localJavascriptExpression);
                        }

                        if (child is LightweightExpression localLightweightExpression)
                        {
                            match.tree.QueueExpressionRefreshStateCall(localLightweightExpression);
                        }
                    }
                }
            }
            else if (match.HasChildrenWithMergeAction)
            {
                localObj.RefreshState(RefreshReason.MergedObject, p => false, _ => null);
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// Data sets refresh their cached properties, and their subtree is skipped.
        /// </summary>
        private static VisitorResult RefreshDataSetType(Match match)
        {
            if (match.LocalObject is AbstractDataSet dataSet)
            {
                dataSet.RefreshCacheProperties();
                return VisitorResult.SkipChildren;
            }

            return ShouldRecurse(match);
        }

        /// <summary>
        /// Runs the object's after-merge hook, then raises the model-wide merged-object event, for
        /// every visited match that has a local object.
        /// </summary>
        private VisitorResult RaiseMergedObjectEvent(Match match)
        {
            if (match.LocalObject != null)
            {
                match.LocalObject.OnAfterMerge();
                ModelEventsHandler.MergedObject(match.LocalObject);
            }
            return ShouldRecurse(match);
        }

        /// <summary>
        /// Detaches one object from the match structure. A forced match other than this one is
        /// disposed first. Both back-references and the field itself are then cleared through the
        /// ref parameter.
        /// </summary>
        private void DisposeAbstractObject(ref AbstractObject obj)
        {
            if (obj != null)
            {
                if (obj.forcedMatch != null && (obj.forcedMatch != this))
                {
                    obj.forcedMatch.Dispose();
                }
                obj.match = null;
                obj.forcedMatch = null;
                obj = null;
            }
        }

        /// <summary>
        /// Unlinks from the parent's list before disposing, so the parent no longer lists a
        /// disposed match.
        /// </summary>
        internal void Discard()
        {
            parent?.children.Remove(this);

            Dispose();
        }

        /// <summary>
        /// Clears the objects, disposes every built child recursively, then disposes the property
        /// pairs. The children list itself is left in place.
        /// </summary>
        public void Dispose()
        {
            DisposeAbstractObject(ref localObj);
            DisposeAbstractObject(ref foreignObj);
            DisposeAbstractObject(ref baseObj);

            if (children != null)
            {
                foreach (Match m in children)
                {
                    if (m != null)
                    {
                        m.Dispose();
                    }
                }
            }

            DisposeProperties();
        }

        #region Name Change Detection
        internal void RegisterNameChange(string oldName, string newName)
        {
            if (nameChange != null)
            {
                // We are starting with Oldname1 and name changed from Name1 to Name2 to Name3, the final name change is from OldName1 to Name3 and it is stored in nameChange Pair 
                nameChange = Pair.Create(nameChange.First, newName);
            }
            else
            {
                nameChange = Pair.Create(oldName, newName);
            }
        }
        #endregion

        #region ESMerge Hash Generation and Comparison
        /// <summary>
        /// Returns false if either original object is missing. For the three source pairs named
        /// below, one side's mapped hash is compared to the other side's general hash.
        /// </summary>
        internal bool HaveEqualHashes(MergeSource source1, MergeSource source2)
        {
            if (GetOriginalObject(source1) == null || GetOriginalObject(source2) == null)
            {
                return false;
            }

            // Two objects are considered equal if they have the same hash according to the following rules:
            // Exists in Local and Foreign - compare hash of Local with the Foreign to Local mapping
            // Deleted from Foreign - compares the hash of Base with the Base to Local mapping
            // Deleted from Local - compares the hash of Base with the Base to Foreign mapping
            // Exists in Local, Foreign and Base - compare the Base to Foreign mapping with the Foreign
            Hash remoteHash = Hash.InvalidHash;
            Hash localHash = Hash.InvalidHash;
            if ((source1 == MergeSource.Local && source2 == MergeSource.Foreign) ||
                (source2 == MergeSource.Local && source1 == MergeSource.Foreign))
            {
                localHash = LocalHashWithToForeignMapping;
                if (foreignObj != null)
                {
                    remoteHash = foreignObj.GetHash(HashType.General);
                }
            }
            else if ((source1 == MergeSource.Base && source2 == MergeSource.Local) ||
                     (source2 == MergeSource.Base && source1 == MergeSource.Local))
            {
                localHash = BaseHashWithToLocalMapping;
                if (localObj != null)
                {
                    remoteHash = localObj.GetHash(HashType.General);
                }
            }
            else if ((source1 == MergeSource.Base && source2 == MergeSource.Foreign) ||
                     (source2 == MergeSource.Base && source1 == MergeSource.Foreign))
            {
                localHash = BaseHashWithToForeignMapping;
                if (foreignObj != null)
                {
                    remoteHash = foreignObj.GetHash(HashType.General);
                }
            }

            return localHash == remoteHash;
        }

        /// <summary>
        /// Throws for an object that is none of the three sides.
        /// </summary>
        private MergeSource GetSource(AbstractObject obj)
        {
            if (obj == localObj)
            {
                return MergeSource.Local;
            }

            if (obj == foreignObj)
            {
                return MergeSource.Foreign;
            }

            if (obj == baseObj)
            {
                return MergeSource.Base;
            }

            throw new InvalidOperationException();
        }
        #endregion

        /// <summary>
        /// Unlike GetOriginalObject, this returns the current local object, including one created
        /// during the merge.
        /// </summary>
        public AbstractObject GetObject(MergeSource source)
        {
            switch (source)
            {
                case MergeSource.Local:
                    return localObj;
                case MergeSource.Foreign:
                    return foreignObj;
                case MergeSource.Base:
                    return baseObj;
                default:
                    throw new InvalidOperationException("There's a case missing in this switch");
            }
        }

        /// <summary>
        /// For foreign-only matches, local is reported as missing even after CreateObject has
        /// filled localObj, so comparisons keep seeing the pre-merge state.
        /// </summary>
        private AbstractObject GetOriginalObject(MergeSource source)
        {
            switch (source)
            {
                case MergeSource.Local:
                    return (matchType == MatchType.InForeignESpaceOnly) ? null : localObj;
                case MergeSource.Foreign:
                    return foreignObj;
                case MergeSource.Base:
                    return baseObj;
                default:
                    throw new InvalidOperationException("There's a case missing in this switch");
            }
        }

        #region Debug Output
        /// <summary>
        /// Writes a text tree of changed matches. Each line shows kind, name and visible
        /// difference. Changed properties are listed for both-sides matches and text resources, and
        /// children are grouped under folder headings.
        /// </summary>
        internal void Dump(IndentedWriter writer, bool isRoot, Func<Match,bool> skipNode)
        {
            if (skipNode != null && skipNode(this))
            {
                return;
            }
            #region Output Self

            if (!isRoot)
            {
                writer.WriteLine("|");
                writer.Write("+-- ");
            }

            writer.WriteLine("(Object {0}) {1} [{2}]", AnyObject.AbstractObjectKind.GetDisplayName(AnyObject), AnyObject.DisplayName, VisibleDifference.ToString());

            if (!isRoot)
            {
                writer.IncrIndent("|    ");
            }

            if (MatchType == MatchType.InBothESpaces || AnyObject is TextResources)
            {
                writer.IncrIndent("|         >> ");
                Properties.Where(p => p.Difference != DifferenceType.None).OrderBy(p => p.PropertyName).Apply(p => p.Dump(writer));
                writer.DecrIndent();
            }
            #endregion

            #region Output Children

            string folder = null;
            bool insideFolder = false;

            // Only changed children are listed. The second orderby sorts by CompareTo; because
            // LINQ to Objects OrderBy is stable, key order only breaks ties.
            foreach (Match child in from c in Children
                                    where c.Difference != DifferenceType.None
                                    orderby c.AnyObject.Key
                                    orderby c
                                    select c)
            {
                // A new folder heading is printed whenever the folder changes from one child to
                // the next. An empty folder name closes the current group.
                string newFolder = GetFolder(child);
                if (newFolder != folder)
                {
                    folder = newFolder;
                    if (insideFolder)
                    {
                        writer.DecrIndent();
                        writer.WriteLine("|");
                    }
                    if (StringUtils.IsEmpty(newFolder))
                    {
                        insideFolder = false;
                    }
                    else
                    {
                        writer.WriteLine("+-- (Folder) {0}", newFolder);
                        writer.IncrIndent("|    ");
                        insideFolder = true;
                    }
                }

                child.Dump(writer, false, skipNode);
            }

            if (insideFolder)
            {
                writer.DecrIndent();
            }
            #endregion

            if (!isRoot)
            {
                writer.DecrIndent();
            }
        }

        [DoNotObfuscate]
        internal static string GetFolder(Match match)
        {
            AbstractObject anyObject = match.AnyObject;
            return anyObject.AbstractObjectKind.GetESpaceTreeFolderForObject(anyObject);
        }

        /// <summary>
        /// Objects shown inside a tree folder sort by the folder order of their kind. The rest sort
        /// by the kind's own order.
        /// </summary>
        private static InteractionItemOrder GetKindOrder(Match match)
        {
            return StringUtils.IsEmpty(GetFolder(match))
                       ? match.AnyObject.AbstractObjectKind.Order
                       : match.AnyObject.AbstractObjectKind.ESpaceTreeFolderOrder;
        }
        #endregion

        public int CompareTo(Match other)
        {
            return MatchComparer.ForMerge.Compare(this, other);
        }

        /// <summary>
        /// Collects the highest surviving matches whose properties depend on the target. Once a
        /// match qualifies, its children are not searched.
        /// </summary>
        internal void GetSurvivingDependents(Match targetMatch, HashSet<Match> dependentMatches)
        {
            if (!IsSurvivor)
            {
                return;
            }

            if (Properties.Any(p => p.IsDependent(targetMatch)))
            {
                dependentMatches.Add(this);
                return;
            }

            Children.Apply(c => c.GetSurvivingDependents(targetMatch, dependentMatches));
        }

        /// <summary>
        /// Starts a fresh dependency walk from this match with the in-dependency flag off.
        /// </summary>
        internal HashSet<Match> GetMissingForeignDependencies()
        {
            var visited = new HashSet<Match>();
            var missingForeignDependencies = new HashSet<Match>();
            GetForeignDependencies(visited, missingForeignDependencies, false);
            return missingForeignDependencies;
        }

        /// <summary>
        /// Walks surviving matches and their property dependencies. Each foreign-only,
        /// non-surviving object reached through a dependency adds its merge unit, which would have
        /// to be imported. The visited set stops repeat walks.
        /// </summary>
        internal void GetForeignDependencies(HashSet<Match> visited, HashSet<Match> missingForeignDependencies, bool inDependency)
        {
            if (Difference is DifferenceType.None)
            {
                return;
            }

            // The climb stops at the topmost non-surviving ancestor. The merge unit added
            // afterwards is this match's own, and it must have no action chosen yet.
            if (inDependency && TreatAsForeignOnly && !IsSurvivor && TreatParentAsDependency)
            {
                Match current = this;
                while (current.parent != null && !current.parent.IsSurvivor)
                {
                    current = current.parent;
                }

                current = MergeUnit; // current may be a ModelFolder, which is not a MergeUnit; MergeUnit looks for the real node (Screen, Flow, etc) related with this folder
                DebugExtensions.MustBeFalse(MergeActionExtension.NeedMergeAction(current.MergeAction));
                missingForeignDependencies.Add(current);
            }

            if (visited.Contains(this))
            {
                return;
            }
            visited.Add(this);

            // Survivors follow only surviving properties. Non-survivors reached through a
            // dependency follow all of their properties. In both cases only surviving children are
            // walked.
            if (IsSurvivor)
            {
                Properties.Where(p => p.IsSurvivor).Apply(p => p.GetForeignDependencies(visited, missingForeignDependencies));
            }
            else if (inDependency) // "consider only those DRs on our own properties, not on properties of other dependent DRs":
            {
                Properties.Apply(p => p.GetForeignDependencies(visited, missingForeignDependencies));
            }

            Children.Where(c => c.IsSurvivor).Apply(c => c.GetForeignDependencies(visited, missingForeignDependencies, inDependency));
        }

        /// <summary>
        /// Template method to check if a merge element has merged text
        /// </summary>
        public override bool HasMergedText => GetVisibleProperties().Any(prop => prop.HasMergedText);

        /// <summary>
        /// Template method to check if the merge element or its children have merged text 
        /// </summary>
        public bool HasMergedTextInSelfOrChildren => HasDifferencesInSelfOrChildren(p => p.HasMergedText, c => !c.IsMergeUnit);

        #region Inheritance Management

        /// <summary>
        /// Is the Merge unit of a merge element
        /// </summary>
        public override bool IsMergeUnit => AnyObject.IsMergeUnit;

        /// <summary>
        /// Merge unit of a merge element
        /// </summary>
        public override Match MergeUnit => IsMergeUnit ? this : Parent?.MergeUnit;

        /// <summary>
        /// Template method which defines if the merge element or its merge unit is hidden by default on the merge tree
        /// => Is the merge unit and does not apply for merge tree
        /// </summary>
        public override bool IsHiddenMergeUnit => IsMergeUnit && !IsUserVisibleInDiffTree;

        /// <summary>
        /// Check if the merge element is a merge unit inside a reference (reference children)
        /// </summary>
        public override bool IsReferenceMergeUnit => IsMergeUnit && AnyObject.IsOrIsInside<Reference>();

        /// <summary>
        /// Template method which define if the merge element is a dependency and should always be checked by default 
        /// </summary>
        public bool AlwaysCheckDependency
        {
            // Anonymous types, and anything inside an unknown reference, are always checked as
            // dependencies.
            get
            {
                if (AnyObject is IAnonymousType)
                {
                    return true;
                }

                var reference = AnyObject.FindParentOrSelf<Reference>();
                return reference != null && reference.IsUnknownReference;
            }
        }

        /// <summary>
        /// Defines if the parent of the merge element should be a dependency 
        /// </summary>
        public bool TreatParentAsDependency
        {
            // Anonymous types and direct children of the module never make their parent a
            // dependency.
            get
            {
                if (AnyObject is IAnonymousType)
                {
                    return false;
                }

                var parent = AnyObject.GetParent();

                if (parent is ESpace)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region MergeElement template methods

        public override Match GetMatch()
        {
            return this;
        }

        #endregion

        #region Debug Helpers
        public override string ToString()
        {
            return AnyObject + " " + difference;
        }
        #endregion

        /// <summary>
        /// Throws if more than one pair corresponds to the descriptor, as SingleOrDefault does.
        /// </summary>
        public PropertyPair GetPropertyPair(PropertyDescriptor propDesc)
        {
            return Properties.SingleOrDefault(p => p.CorrespondsTo(propDesc));
        }

        public IEnumerable<PropertyPair> MergedProperties =>
            Properties.Where(prop => prop.HasMergedText);

        // Asks the match to restore merged modified properties and mergedtext that had been saved on file
        // Also, the merged properties need to correspond to the most recent versions of the Local object and Foreign object,
        // if not, we don't try to restore them, since the actual local or foreign properties were also modified,
        // and the user probably intended to merge the more recent Foreign changes, for instance, instead of the most recent merge that was being saved
        public void RestoreMergedProperties(Dictionary<PropertyDescriptor, MergeIntermediateStatusProperty> mergedProperties)
        {
            foreach (var mergedProp in mergedProperties)
            {
                var prop = Properties.SingleOrDefault(p => p.Property == mergedProp.Key);
                if (prop != null)
                {
                    MergeIntermediateStatusProperty savedMergedProp = mergedProp.Value;
                    // The saved merge text is applied only when the property's current local text
                    // still equals the text it was merged from.
                    if (savedMergedProp.OriginalText == prop.GetStringRepresentation(MergeSource.Local))
                    {
                        prop.SetMergedText(savedMergedProp.MergedText, savedMergedProp.MergeTextConflicts);
                    }
                }
            }
        }

        #region Static Methods

        /// <summary>
        /// Two nulls count as matched, and one null does not. Otherwise both objects must point at
        /// the same regular match.
        /// </summary>
        public static bool AreMatchedAndNotForceMatched([CanBeNull] AbstractObject obj1, [CanBeNull] AbstractObject obj2)
        {
            switch (obj1, obj2)
            {
                case (null, null): return true;
                case (_, null): return false;
                case (null, _): return false;
                default:
                    Match match1 = obj1.Match;
                    Match match2 = obj2.Match;
                    return match1 == match2; // cannot use Match.AreMatched() because localObj2 may be a forced match (on 3 way merge this could cause unexpected results)
            }
        }

        /// <summary>
        /// Like the method above, but objects without a match compare by their (null) matches. With
        /// 3-way forced matching, tree-mapped counterparts in either direction also count as
        /// matched.
        /// </summary>
        public static bool AreMatched([CanBeNull] AbstractObject obj1, [CanBeNull] AbstractObject obj2)
        {
            switch (obj1, obj2)
            {
                case (null, null): return true;
                case (_, null): return false;
                case (null, _): return false;
                default:
                    Match match1 = obj1.Match;
                    Match match2 = obj2.Match;
                    if (match1 == null || match2 == null)
                    {
                        return match1 == match2;
                    }
                    else
                    {
                        MatchTree tree = obj1.MatchTree;
                        if (!Use3WayForcedMatch)
                        {
                            return match1 == match2;
                        }
                        else
                        {
                            return match1 == match2 || tree.ForeignToLocal(obj2) == obj1 || tree.ForeignToLocal(obj1) == obj2; // cannot use Match.AreMatched() because localObj2 may be a forced match (on 3 way merge this could cause unexpected results)
                        }
                    }
            }
        }

        /// <summary>
        /// Gets the LCS decorated sequence of the given properties, to produce an inline diff of aggregators. For
        /// future use the method is designed around the notion of "source" objects with which it may perform two
        /// diffs. The provided object must be a source in this merge pair! Default: diff local vs base
        /// </summary>
        /// <param name="aggregator">the aggregator</param>
        /// <param name="mergeSource">source</param>
        /// <param name="valueGetter">optional value getter, uses ObjectProperty.GetValue() by default</param>
        /// <param name="baseValueGetter">optional value getter, uses ObjectProperty.GetValue() by default</param>
        /// <param name="obj">the object from which the ObjectPropertyDescriptor will be correlated from other place that doesn't depend</param>
        /// <param name="prop">performs the diff of the string to be set in the property</param>
        /// <param name="granularity"></param>
        /// <returns>the decorated LCS sequence</returns>
        public IEnumerable<LCSAtom> GetDecoratedLCSSequence(IBaseAggregatorPresenter aggregator,
                                                            MergeSource mergeSource,
                                                            Func<AbstractObject, PropertyDescriptor, object> valueGetter,
                                                            Func<AbstractObject, PropertyDescriptor, object> baseValueGetter,
                                                            AbstractObject obj,
                                                            PropertyDescriptor prop,
                                                            LCSStringMinimumDetailLevel granularity = LCSStringMinimumDetailLevel.Word)
        {
            // Diffs the given side against base and returns the three-way decorated sequence.
            DebugExtensions.MustBeTrue(obj == localObj || obj == foreignObj);
            return CompareWithLCS(aggregator, prop, mergeSource, MergeSource.Base, valueGetter, baseValueGetter, granularity).Get3WayDecoratedSequence();
        }
        #endregion

        /// <summary>
        /// True if a visible property passes the filter, or recursively if any child that passes
        /// the child filter does.
        /// </summary>
        public bool HasDifferencesInSelfOrChildren(Func<PropertyPair, bool> propertyFilter, Func<Match, bool> childrenFilter)
        {
            if (GetVisibleProperties().Any(propertyFilter))
            {
                return true;
            }

            return (from c in Children where childrenFilter(c)
                    where c.HasDifferencesInSelfOrChildren(propertyFilter, childrenFilter)
                    select c).Any();
        }

        /// <summary>
        /// Reopens a collection that was set up, so the next SetupChildren call matches it again.
        /// An index that was never set up is ignored.
        /// </summary>
        public void UnregisterCollectionSetup(CollectionIndex colIndex)
        {
            HashSet<CollectionIndex> setupChildrenCollection = isForcedMatch ? childrenAlreadySetupInForcedMatches : childrenAlreadySetup;
            if (setupChildrenCollection.Contains(colIndex))
            {
                setupChildrenCollection.Remove(colIndex);
                childrenWithUnregisteredSetup.Add(colIndex);
            }
        }

        internal bool IgnoreForDiff => AnyObject.IgnoreForDiff;

        /// <summary>
        /// Uses the local object, so it assumes one is present.
        /// </summary>
        internal override ESpace GetOwnerESpace()
        {
            return localObj.OwnerESpace;
        }

        /// <summary>
        /// A match counts as its own descendant.
        /// </summary>
        public bool IsDescendantOf(Match candidateAncestor)
        {
            if (this == candidateAncestor)
            {
                return true;
            }

            return parent?.IsDescendantOf(candidateAncestor) ?? false;
        }

        #region Private Methods
        internal void AddImportFromForeignAction(Action action)
        {
            importFromForeignActions.Add(action);
        }

        /// <summary>
        /// A property is included when it is visible, when visibility isn't required, or when it is
        /// flagged for diff. Properties the tree ignores are always left out.
        /// </summary>
        private IEnumerable<PropertyPair> GetVisibleProperties(bool visiblePropertiesOnly)
        {
            return Properties.Where(p => (p.IsVisible || !visiblePropertiesOnly || p.IncludeForDiff) && !Tree.IgnoreForDiff(p));
        }

        /// <summary>
        /// Builds the diff service inside the runtime's slow-operation wrapper for the given
        /// aggregator and returns what the callback stored.
        /// </summary>
        private IDiffTextService CompareWithLCS(IBaseAggregatorPresenter aggregator,
                                         PropertyDescriptor prop,
                                         MergeSource left,
                                         MergeSource right,
                                         Func<AbstractObject, PropertyDescriptor, object> leftValueGetter,
                                         Func<AbstractObject, PropertyDescriptor, object> rightValueGetter,
                                         LCSStringMinimumDetailLevel granularity)
        {
            IDiffTextService result = null;
            Runtime.Instance.DoSlowOperation(aggregator, () => result = DiffTextServiceProvider.CreateDiffTextService(this,
                                         prop,
                                         left,
                                         right,
                                         leftValueGetter,
                                         rightValueGetter,
                                         granularity));
            return result;
        }

        private void DisposeProperties()
        {
            if (properties != null)
            {
                properties.Apply(p => p.Dispose());
            }
        }

        /// <summary>
        /// Own self state plus the full cached state of every non-unit child with a visible
        /// difference. Merge-unit children are left out.
        /// </summary>
        private MergeState ComputeMergeState()
        {
            MergeState mergeState = GetSelfMergeState();
            foreach (var child in Children.Where(c => !c.IsMergeUnit && c.VisibleDifference != DifferenceType.None))
            {
                mergeState |= child.MergeState;
            }
            return mergeState;
        }

        /// <summary>
        /// Clears the cache here and on every ancestor, since each ancestor's state includes its
        /// descendants'.
        /// </summary>
        private void InvalidateMergeState()
        {
            mergeState = MergeState.NotInitialized;
            Parent?.InvalidateMergeState();
        }

        /// <summary>
        /// Non-unit intermediate objects and custom properties are displayed as part of their
        /// parent, so their state counts as the parent's own.
        /// </summary>
        private bool ContributesToParentProperties(Match match)
        {
            return (!match.IsMergeUnit && (match.AnyObject is IIntermediateObject || match.AnyObject is ICustomProperty));
        }
        #endregion

        #region Children

        /// <summary>
        /// Reading this triggers matching of every remaining child collection.
        /// </summary>
        public IEnumerable<Match> Children
        {
            get
            {
                SetupAllChildren();
                return (IEnumerable<Match>)children ?? EmptyArray<Match>.Instance;
            }
        }

        /// <summary>
        /// Direct children first, then each child's full descendant list. Reading it builds the
        /// whole subtree.
        /// </summary>
        public IEnumerable<Match> GetAllChildren()
        {
            return Children.Concat(Children.SelectMany(child => child.GetAllChildren()));
        }

        /// <summary>
        /// Pre-order walk over children that already exist. No child setup is triggered.
        /// </summary>
        internal IEnumerable<Match> GetAllAlreadyConstructedDescendants()
        {
            if (children == null)
            {
                yield break;
            }

            foreach (Match child in children)
            {
                yield return child;

                foreach (Match c in child.GetAllAlreadyConstructedDescendants())
                {
                    yield return c;
                }
            }
        }

        public bool IsShownInESpaceTree => AnyObject.AbstractObjectKind.IsShownInESpaceTree;

        public bool IsUserVisible => AnyObject.IsUserVisible;

        /// <summary>
        /// Hidden if any ancestor is hidden, if the kind isn't shown in the diff tree, or if the
        /// object isn't visible in merge.
        /// </summary>
        public bool IsUserVisibleInDiffTree
        {
            get
            {
                if (Parent != null && !Parent.IsUserVisibleInDiffTree)
                {
                    return false;
                }

                if (!AnyObject.IsShownInESpaceDiffTree)
                {
                    return false;
                }

                return AnyObject.IsUserVisibleInMerge;
            }
        }

        /// <summary>
        /// The tree can force the default matcher for every collection.
        /// </summary>
        private IChildrenMatcher GetChildrenMatcher(AbstractObject sourceObj, AbstractObject targetObj)
        {
            if (tree.SkipSpecificMatchers)
            {
                return DefaultMatcher.Instance;
            }
            return sourceObj.GetChildrenMatcher(targetObj);
        }

        /// <summary>
        /// Child collections come from the local object or else the foreign one, so a base-only
        /// match gets an empty child list. Collections the tree skips are never matched.
        /// </summary>
        private void SetupAllChildren()
        {
            if (!allChildrenSetup)
            {
                foreach (CollectionMetadata collMetadata in localObj != null
                                                                ? localObj.ChildCollections
                                                                : foreignObj != null ? foreignObj.ChildCollections : Enumerable.Empty<CollectionMetadata>())
                {
                    if (!tree.SkipSetupChildren(this, collMetadata))
                    {
                        SetupChildren(collMetadata);
                    }
                }

                allChildrenSetup = true;
                if (children == null)
                {
                    children = new List<Match>();
                }
            }
        }

        /// <summary>
        /// Skips collections already covered by a full setup unless they were reopened, then routes
        /// to forced or regular matching.
        /// </summary>
        internal void SetupChildren(CollectionMetadata collection)
        {
            if (allChildrenSetup && !childrenWithUnregisteredSetup.Contains(collection.Index))
            {
                return;
            }
            if (isForcedMatch)
            {
                SetupChildrenForForcedMatch(collection);
            }
            else
            {
                SetupChildrenForNonForcedMatch(collection);
            }
        }

        /// <summary>
        /// Matches one child collection in a fixed order. It creates same-key nodes, then local
        /// objects (base first, then foreign), then unmatched base objects, then unmatched foreign
        /// objects. Each new match claims its objects, so later steps skip anything already
        /// matched.
        /// </summary>
        private void SetupChildrenForNonForcedMatch(CollectionMetadata collection)
        {
            if (childrenAlreadySetup.Contains(collection.Index))
            {
                return;
            }

            // The tree is in the MatchChildren step during matching, and the previous step is
            // restored in finally, even on return or exception.
            MergeStep oldMergeStep = tree.MergeStep;
            try
            {
                tree.MergeStep = MergeStep.MatchChildren;
                // The index is recorded before matching. A nested setup of the same collection
                // returns early.
                childrenAlreadySetup.Add(collection.Index);
                childrenWithUnregisteredSetup.Remove(collection.Index);

                if (children == null)
                {
                    children = new List<Match>();
                }

                if (localObj != null && foreignObj != null && localToForeignChildrenMatcher == null)
                {
                    localToForeignChildrenMatcher = GetChildrenMatcher(localObj, foreignObj);
                }

                if (localObj != null && baseObj != null && localToBaseChildrenMatcher == null)
                {
                    localToBaseChildrenMatcher = GetChildrenMatcher(localObj, baseObj);
                }

                if (foreignObj != null && baseObj != null && baseToForeignChildrenMatcher == null)
                {
                    baseToForeignChildrenMatcher = GetChildrenMatcher(baseObj, foreignObj);
                }

                // Check objects in local

                ISSCollection localCollection = localObj == null ? null : collection.GetCollection(localObj);
                ISSCollection foreignCollection = foreignObj == null ? null : collection.GetCollection(foreignObj);
                // With neither a local nor a foreign collection, nothing is matched, not even base
                // objects.
                if (localCollection == null && foreignCollection == null)
                {
                    return; // No objects on each of the sides, nothing to match
                }

                ISSCollection baseCollection = baseObj == null ? null : collection.GetCollection(baseObj);

                var matcherDataLocalBase = new MatcherData(localCollection, baseCollection);
                var matcherDataBaseForeign = new MatcherData(baseCollection, foreignCollection);
                var matcherDataLocalForeign = new MatcherData(localCollection, foreignCollection);

                if (localCollection != null)
                {
                    if (foreignCollection != null && baseCollection != null)
                    {
                        // The key tells that both objects are the same entity, a node that do not exist in the model
                        // The key will be used again in the theoretically removed node
                        foreach (AbstractObject localObject in localCollection)
                        {
                            // A node whose key is in local and foreign but not base is paired
                            // directly by key, with no base object.
                            if (localObject is AbstractNode && foreignCollection.Contains(localObject.Key) && !baseCollection.Contains(localObject.Key))
                            {
                                new Match(parent: this, tree: tree, localObj: localObject, foreignObj: foreignCollection[localObject.Key], baseObj: null, isForcedMatch: false);
                            }
                        }
                    }

                    // when looping through objects in localCollection, match what makes sense
                    foreach (AbstractObject localObject in localCollection)
                    {
                        // Local objects already paired by the key step are skipped.
                        if (!localObject.HasBeenMatched)
                        {
                            AbstractObject foreignObject = null;
                            AbstractObject baseObject = null;

                            // attempt to find match using localToBaseChildrenMatcher
                            if (localToBaseChildrenMatcher != null)
                            {
                                // A base counterpart that is already taken is dropped, and the
                                // foreign side is then searched only through that base object.
                                baseObject = FindMatch(localToBaseChildrenMatcher, localObject, matcherDataLocalBase);
                                if (baseObject != null && baseObject.HasBeenMatched)
                                {
                                    baseObject = null;
                                }

                                // if using localToBaseChildrenMatcher returned a valid match (non-forced-match)
                                // let's try to match this found baseObject with an object in the foreignCollection
                                if (baseObject != null && baseToForeignChildrenMatcher != null)
                                {
                                    foreignObject = FindMatch(baseToForeignChildrenMatcher, baseObject, matcherDataBaseForeign);
                                }
                            }

                            // using local to foreign matcher, only if we haven't yet reached a match
                            if (localToForeignChildrenMatcher != null && foreignObject == null && baseObject == null)
                            {
                                foreignObject = FindMatch(localToForeignChildrenMatcher, localObject, matcherDataLocalForeign);
                            }

                            // If a base object was found but has no foreign counterpart,
                            // local-to-foreign matching is not tried, so the object counts as
                            // removed from foreign. A foreign candidate that is already taken is
                            // dropped.
                            if (foreignObject != null && foreignObject.HasBeenMatched)
                            {
                                foreignObject = null;
                            }

                            new Match(parent: this, tree: tree, localObj: localObject, foreignObj: foreignObject, baseObj: baseObject, isForcedMatch: false);
                        }
                    }
                }

                // Check objects in Base
                // The nodes will be deleted from Local and Foreign
                if (baseCollection != null)
                {
                    // Unmatched base objects were deleted locally. They are paired with a foreign
                    // counterpart if one is still free.
                    foreach (AbstractObject baseObject in baseCollection)
                    {
                        if (!baseObject.HasBeenMatched)
                        {
                            AbstractObject foreignObject = null;

                            if (baseToForeignChildrenMatcher != null)
                            {
                                foreignObject = FindMatch(baseToForeignChildrenMatcher, baseObject, matcherDataBaseForeign);
                                if (foreignObject != null && foreignObject.HasBeenMatched)
                                {
                                    foreignObject = null;
                                }
                            }

                            new Match(parent: this, tree: tree, localObj: null, foreignObj: foreignObject, baseObj: baseObject, isForcedMatch: false);
                        }
                    }
                }

                // Check objects in Foreign
                // The nodes will be new in Local
                if (foreignCollection != null)
                {
                    // Foreign objects left over are new on the foreign side and get foreign-only
                    // matches.
                    foreach (AbstractObject foreignObject in foreignCollection)
                    {
                        if (!foreignObject.HasBeenMatched)
                        {
                            new Match(parent: this, tree: tree, localObj: null, foreignObj: foreignObject, baseObj: null, isForcedMatch: false);
                        }
                    }
                }
            }
            finally
            {
                tree.MergeStep = oldMergeStep;
            }
        }

        /// <summary>
        /// Tries the matcher first. If it finds nothing and the source allows it, falls back to a
        /// free target of the same kind with the same key. That fallback is refused if any other
        /// free source object would also match that target.
        /// </summary>
        private static AbstractObject FindMatch(IChildrenMatcher matcher, AbstractObject sourceObj, MatcherData matcherData)
        {
            AbstractObject targetObj = matcher.FindMatch(sourceObj, matcherData);

            if (targetObj == null && sourceObj.CanFallbackToMatchByKey)
            {
                matcherData.TargetCollection.TryGetValue(sourceObj.Key, out var targetObjWithSameKey);
                if (targetObjWithSameKey != null && !targetObjWithSameKey.HasBeenMatched && DefaultMatcher.HasSameKind(sourceObj, targetObjWithSameKey))
                {
                    //We dont need to match objects with the very same kind, to consider an ambiguous match
                    //Because it may happen needlessly (e.g adding an attribute with the same key as other of another ESpace/Entity.)
                    if (matcherData.SourceCollection.AsAbstractObjectEnumerable
                                   .Where(o => !o.HasBeenMatched)
                                   .Any(o => matcher.FindMatch(o, matcherData) == targetObjWithSameKey))
                    {
                        //Another local object could also match (BridaNia.RESTServices.Technology_mobile_rest_Service, BridaNia.NssServiceStudioServices.modulesrest)
                        //Matching these as the same would be wrong
                        return null;
                    }
                    targetObj = targetObjWithSameKey;
                }
            }

            return targetObj;
        }

        /// <summary>
        /// Forced matching only pairs local and foreign objects with the local-to-foreign matcher.
        /// It needs both collections and makes a forced child match for each pair found.
        /// </summary>
        private void SetupChildrenForForcedMatch(CollectionMetadata collection)
        {
            if (childrenAlreadySetupInForcedMatches.Contains(collection.Index))
            {
                return;
            }

            MergeStep oldMergeStep = tree.MergeStep;
            try
            {
                tree.MergeStep = MergeStep.MatchChildrenOfForcedMatch;
                childrenAlreadySetupInForcedMatches.Add(collection.Index);
                childrenWithUnregisteredSetup.Remove(collection.Index);

                if (children == null)
                {
                    children = new List<Match>();
                }

                if (localToForeignChildrenMatcher == null )
                {
                    localToForeignChildrenMatcher = GetChildrenMatcher(localObj, foreignObj);
                }

                ISSCollection localCollection = collection.GetCollection(localObj);
                ISSCollection foreignCollection = collection.GetCollection(foreignObj);
                if (localCollection == null || foreignCollection == null)
                {
                    return; // No objects on each of the sides, nothing to match
                }

                var matcherData = new MatcherData(localCollection, foreignCollection);

                foreach (AbstractObject localObject in localCollection)
                {
                    AbstractObject foreignObject = FindMatch(localToForeignChildrenMatcher, localObject, matcherData);
                    if (foreignObject != null)
                    {
                        new Match(parent: this, tree: tree, localObj: localObject, foreignObj: foreignObject, baseObj: null, isForcedMatch: true);
                    }
                }
            }
            finally
            {
                tree.MergeStep = oldMergeStep;
            }
        }

        #endregion

        #region Properties related methods

        /// <summary>
        /// On first access, builds the pair list. Later accesses only rebuild the extra pairs when
        /// flagged.
        /// </summary>
        private void SetupProperties()
        {
            if (propertiesInitialized)
            {
                if (shouldRefreshMergeExtraPropertyPairs)
                {
                    shouldRefreshMergeExtraPropertyPairs = false;
                    RefreshMergeExtraProperties();
                }
                return;
            }
            propertiesInitialized = true;
            shouldRefreshMergeExtraPropertyPairs = false;

            // Setup is still marked done when the tree skips it, so the list stays empty rather
            // than being retried.
            if (localObj != null && foreignObj != null)
            {
                // setup all children so we know which objects have been matched, for filtering reasons
                SetupAllChildren();
            }

            if (properties == null)
            {
                properties = new List<PropertyPair>();
            }
            if (!tree.SkipSetupChildren(this, null))
            {
                FillProperties();
            }
        }

        /// <summary>
        /// Adds pairs in order: one per property of the preferred object, one per ordered child
        /// collection, one translation-behavior pair per resource that needs it, one translation
        /// pair per resource and culture, then the extra pairs.
        /// </summary>
        private void FillProperties()
        {
            AnyObject.Properties.Apply(p => properties.Add(new ObjectPropertyPair(this, p)));

            foreach (CollectionMetadata collMetadata in AnyObject.ChildCollections)
            {
                if (collMetadata.IsSequence)
                {
                    properties.Add(new CollectionOrderPropertyPair(this, collMetadata));
                }
            }

            var getTranslations = new HashSet<string>();                       // resources
            var addTranslation = new HashSet<Pair<string, System.Globalization.CultureInfo>>(); // resources and cultures

            // Resources are gathered from base, local and foreign into shared sets, so a resource
            // on several sides yields one pair.
            AddTextResources(getTranslations, addTranslation, baseObj);
            AddTextResources(getTranslations, addTranslation, localObj);
            AddTextResources(getTranslations, addTranslation, foreignObj);

            // one translation item for every merged resource (it has a name but no culture)
            getTranslations.Apply(
                r => AddTranslationsBehaviorPropertyPairIfNeeded(properties, r));

            // one translation item for every (resource, culture) pair
            addTranslation.Apply(
                t => properties.Add(new TextResourceTranslationPropertyPair(this, t.First, t.Second)));

            RefreshMergeExtraProperties();
        }

        /// <summary>
        /// Only for both-sides matches. All existing extra pairs are removed before providers that
        /// apply add theirs, so repeated calls don't duplicate them.
        /// </summary>
        private void RefreshMergeExtraProperties()
        {
            if (matchType == MatchType.InBothESpaces && properties != null)
            {
                IEnumerable<IMergePropertyPairProvider> mergePropertyPairProviders =
                    AutoRegistryDependency.Get<IMergePropertyPairProvider>();

                if (mergePropertyPairProviders != null)
                {
                    properties.RemoveAll(prop => prop is MergeExtraPropertyPair);

                    foreach (IMergePropertyPairProvider mergePropertyPairProvider in mergePropertyPairProviders.Where(p => p.AppliesTo(this)))
                    {
                        properties.AddRange(mergePropertyPairProvider.GetExtraProperties(this));
                    }
                }
            }
        }
        #endregion
    }
}
