/*
 * Represents one property of a matched object across the local, foreign and base versions of a
 * three-way merge; subclasses supply how each version's value is read and displayed. The
 * difference type and the merge state are computed lazily on first access and cached.
 * SetMergedText and ToggleResolvedConflict clear the cached state, notify the match, and then
 * bring the Conflict flag into line with the recomputed state. For text properties, classifying
 * the difference also runs a text merge, either at once or deferred through the merge unit's
 * import-from-foreign actions, and stores the merged text and its line conflicts. AreEqual is the
 * shared value comparison, and GetDecoratedLCSSequence builds the decorated diff of local and
 * foreign against base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Framework.Merge;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Merge.Metrics;
using static ServiceStudio.Common.FeatureManagement.FeaturesProvider;
using MergeState = global::ServiceStudio.Framework.Merge.MergeState;

namespace ServiceStudio.Merge
{
    public abstract class PropertyPair : MergeElement, IElementWithTextConflicts
    {
        /// <summary>
        /// Supplies the local, foreign and base owner objects; Dispose sets it to null, so members
        /// that reach through it must not be called afterwards.
        /// </summary>
        private Match match;
        private string propertyName;

        /// <summary>
        /// Null until SetMergedText runs; HasMergedText and ComputeMergeState use its nullness to
        /// tell whether a text merge has produced a result.
        /// </summary>
        private string mergedText;

        private MergeAction mergeAction;

        /// <summary>
        /// With the feature flag on, SetMergedText(null) stores an empty string, so this becomes
        /// true even for an empty merge result.
        /// </summary>
        public override bool HasMergedText => MergedText != null;

        public string MergedText => mergedText;

        public IEnumerable<MergeTextConflict> MergeTextConflicts { get; private set; }
        public MergeTextConflict GetMergeTextConflict(int rightStartLine, int rightEndLine)
        {
            return MergeTextConflicts.FirstOrDefault(c => c.RightStartLine == rightStartLine && c.RightEndLine == rightEndLine);
        }

        /// <summary>
        /// Stores the merged text and its conflicts, using an empty sequence when none are given.
        /// It then drops the cached merge state so that state is recomputed from these conflicts,
        /// and lets ResetDifferences align the Conflict flag with it.
        /// </summary>
        public void SetMergedText(string newMergedText, IEnumerable<MergeTextConflict> conflicts = null)
        {
            if (newMergedText == null && Values.FixMergeStackOverflowInLargeESpaces)
            {
                // Use an empty string instead of null to avoid a stack overflow when merging the text.
                newMergedText = string.Empty;
            }

            MergeTextConflicts = conflicts ?? Enumerable.Empty<MergeTextConflict>();
            this.mergedText = newMergedText;
            // Must run before ResetDifferences, which reads MergeState and would otherwise see the
            // stale cached value.
            ResetMergeState();
            ResetDifferences();
        }

        /// <summary>
        /// Looks up the conflict by its line range; returns false and changes nothing if no
        /// conflict has exactly that range.
        /// </summary>
        public bool ToggleResolvedConflict(int rightStartLine, int rightEndLine)
        {
            return ToggleResolvedConflict(GetMergeTextConflict(rightStartLine, rightEndLine));
        }

        public bool ToggleResolvedConflict(MergeTextConflict mergeTextConflict)
        {
            if (mergeTextConflict == null)
            {
                return false;
            }

            // Flipping one conflict can move the state between Merged and
            // MergedWithConflictsToResolve, so the cached state and the Conflict flag are
            // refreshed.
            mergeTextConflict.IsResolved = !mergeTextConflict.IsResolved;
            ResetMergeState();
            ResetDifferences();

            return true;
        }

        internal ILCSAtomSequence MergedTextAsLCSAtomSequence {
            get {
                // Splits the merged text into atoms with the property's own tokenization, taking
                // the local object as the owner.
                return Property.GetLCSAtomSequence(match.LocalObject, this.MergedText);
            }
        }


        /// <summary>
        /// Computed by SetupDiffType on the first read of Difference; NotInitialized means it has
        /// not been computed yet.
        /// </summary>
        private DifferenceType difference = DifferenceType.NotInitialized;

        public bool IsText => Property != null && Property.IsText;

        /// <summary>
        /// True only for a writable, non-password text property of a normally matched object that
        /// changed in foreign, where none of the three values is an expression object, and where
        /// import is postponed, there is a conflict, or the text should be imported from foreign.
        /// </summary>
        public bool IsAbleToMergeText =>
            IsText
            && !MatchTree.SkipMergeText
            && !Property.IsReadOnly(Match.AnyObject)
            && Match.MatchType == MatchType.Normal
            && Difference.HasForeignDifferences()
            && !(LocalValue is AbstractObjectExpression)
            && !(ForeignValue is AbstractObjectExpression)
            && !(BaseValue is AbstractObjectExpression)
            && (Match.AnyObject as CustomProperty)?.IsPassword != true
            && (MatchTree.PostponeImportFromForeign || Difference.HasConflict() || ShouldImportTextFromForeign());

        /// <summary>
        /// Difference and merge state start uninitialized and are computed on first access.
        /// </summary>
        public PropertyPair(Match match, string propertyName)
        {
            this.match = match;
            this.propertyName = propertyName;
        }

        public Match Match => match;

        public MatchTree MatchTree => match.Tree;

        public abstract bool CorrespondsTo(PropertyDescriptor propDesc);

        public abstract bool IsActualObjectProperty { get; }

        #region Helpers

        public bool IsLocalObject(AbstractObject obj)
        {
            return match.IsLocalObject(obj);
        }
        
        public override Match GetMatch()
        {
            return Match;
        }

        #endregion

        #region Properties

        public virtual bool IsVisible => true;

        public virtual bool IsCollectionOrder => false;

        public override MergeAction MergeAction {
            get {
                return mergeAction;
            }
            set {
                mergeAction = value;
            }
        }

        /// <summary>
        /// True when the pair is created or updated, or when it needs no merge action and its match
        /// is treated as foreign-only.
        /// </summary>
        public bool IsSurvivor {
            get {
                return mergeAction == MergeAction.Create || mergeAction == MergeAction.Update
                       || (!MergeActionExtension.NeedMergeAction(mergeAction) && Match.TreatAsForeignOnly);
            }            
        }

        public string PropertyName => propertyName;

        /// <summary>
        /// Falls back to the raw property name when there is no descriptor.
        /// </summary>
        public string DisplayName {
            get {
                if (Property != null) {
                    return Property.GetDisplayName(match.AnyObject);
                }

                return propertyName;
            }
        }

        public string BaseDisplayValue {
            get {
                return GetDisplayValue(MergeSource.Base);
            }
        }

        public string LocalDisplayValue {
            get {
                return GetDisplayValue(MergeSource.Local);
            }
        }

        public string ForeignDisplayValue {
            get {
                return GetDisplayValue(MergeSource.Foreign);
            }
        }

        public string LocalStringRepresentation {
            get {
                return GetStringRepresentation(MergeSource.Local);
            }
        }

        public string ForeignStringRepresentation {
            get {
                return GetStringRepresentation(MergeSource.Foreign);
            }
        }

        public object LocalValue {
            get {
                return GetValue(MergeSource.Local);
            }
        }

        public object ForeignValue {
            get {
                return GetValue(MergeSource.Foreign);
            }
        }

        public object BaseValue {
            get
            {
                return GetValue(MergeSource.Base);
            }
        }

        public abstract PropertyDescriptor Property { get; }

        /// <summary>
        /// The first read triggers SetupDiffType, which for text properties may also run a text
        /// merge and call SetMergedText.
        /// </summary>
        public DifferenceType Difference
        {
            get
            {
                if (this.difference == DifferenceType.NotInitialized)
                    SetupDiffType();
                return this.difference;
            }
        }

        /// <summary>
        /// Reduces the difference to the flags a parent should see. Local and foreign changes
        /// always pass through, but Conflict passes through only when automatic merge of
        /// non-merge-unit objects is on.
        /// </summary>
        public DifferenceType DifferenceForParent
        {
            get
            {
                DifferenceType differenceForParent = DifferenceType.None;
                if (Difference.HasLocalDifferences())
                    differenceForParent |= DifferenceType.ChangedInLocal;
                if (Difference.HasForeignDifferences())
                    differenceForParent |= DifferenceType.ChangedInForeign;
                if (MatchTree.TryAutomaticMergeNonMergeUnitObjects && Difference.HasConflict())
                    differenceForParent |= DifferenceType.Conflict;
                return differenceForParent;
            }
        }

        private MergeState mergeState = MergeState.NotInitialized;

        /// <summary>
        /// Computed once by ComputeMergeState and cached until ResetMergeState clears it.
        /// </summary>
        public virtual MergeState MergeState
        {
            get
            {
                if (this.mergeState == MergeState.NotInitialized)
                    this.mergeState = ComputeMergeState();
                return this.mergeState;
            }
        }

        #endregion

        #region Methods
        public override string ToString()
        {
            // The difference is appended only when there is one.
            if (Difference == DifferenceType.None)
                return propertyName + " | " + LocalDisplayValue + " | " + ForeignDisplayValue;
            return propertyName + " | " + LocalDisplayValue + " | " + ForeignDisplayValue + " | " + Difference;
        }

        #region Value getters

       /// <summary>
       /// Defaults to the display value; GetARRDifferenceReport reads it for the local and foreign
       /// sides.
       /// </summary>
       internal virtual string GetStringRepresentation(MergeSource source)
        {
            return GetDisplayValue(source);
        }

        internal AbstractObject GetOwnerObject(MergeSource source)
        {
            return match.GetObject(source);
        }

        internal abstract object GetValue(MergeSource source);

        internal bool IsNull(MergeSource source)
        {
            return GetValue(source) == null;
        }

        internal abstract string GetDisplayValue(MergeSource source);

        /// <summary>
        /// Compares the two sources' values with AreEqual; ClassifyDifference receives this method
        /// as its equality callback.
        /// </summary>
        internal virtual bool IsEqualFor(MergeSource source1, MergeSource source2)
        {
            object value1 = GetValue(source1);
            object value2 = GetValue(source2);
            return AreEqual(value1, value2);
        }

        /// <summary>
        /// Applies a difference chosen by the caller instead of classifying one. It is still forced
        /// to None when the tree ignores this pair, and a conflict is recorded in the metrics as an
        /// extra conflict.
        /// </summary>
        protected void SetupDiffType(DifferenceType diffType)
        {
            if (MatchTree.IgnoreForDiff(this))
            {
                this.difference = DifferenceType.None;
                return;
            }

            this.difference = diffType;

            if (difference.HasConflict())
            {
                MatchTree.MergeMetricsContext?.RegisterConflict(this, ConflictType.ExtraConflict);
            }
        }

        /// <summary>
        /// Classifies the difference from the three sources, passing IsNull, IsEqualFor and
        /// GetValue as callbacks. Then, for text properties that are able to merge text, it runs or
        /// queues the text merge.
        /// </summary>
        protected void SetupDiffType()
        {
            if (MatchTree.IgnoreForDiff(this))
            {
                this.difference = DifferenceType.None;
                return;
            }

            try
            {
                difference = Match.ClassifyDifference(IsNull, IsEqualFor, GetValue);
            }
            catch (EqualityException e)
            {
                // Adds the match and the property name as context and rethrows, so the message
                // names the failing property.
                e.AddMatchInfo("Match", this.match);
                e.AddExtraInfo("PropertyPair.DisplayName", this.DisplayName);
                throw new EqualityException(e.Message + " for '" + this.DisplayName + "'", e);
            }

            if (IsText)
            {
                // Reset before deciding, so a text pair that cannot merge text ends with an empty
                // conflict list.
                MergeTextConflicts = Enumerable.Empty<MergeTextConflict>();
                if (IsAbleToMergeText)
                {
                    // Merges now when there is a conflict or import is not postponed; otherwise
                    // the merge is queued on the merge unit.
                    if (difference.HasConflict() || !MatchTree.PostponeImportFromForeign)
                    {
                        var mergeTextService = MergeTextServiceProvider.CreateMergeTextService(Match, Property, MergeSource.Local, MergeSource.Foreign, MergeSource.Base);

                        // A clean text merge drops Conflict when automatic merge is allowed, so
                        // the pair no longer counts as conflicting.
                        if (!mergeTextService.HasConflictingDifferences())
                        {
                            if (MatchTree.TryAutomaticMergeNonMergeUnitObjects)
                                difference &= ~DifferenceType.Conflict;
                            SetMergedText(mergeTextService.GetMergedText());
                        }
                        else
                        {
                            // Stores the merged text with one conflict per conflicting line range
                            // and returns early, so the default registration below does not count
                            // the conflict again.
                            SetMergedText(mergeTextService.GetMergedText(),
                                          mergeTextService.GetLinesInConflict().Select(c => new MergeTextConflict(c))
                                                                                .ToList());
                            MatchTree.MergeMetricsContext?.RegisterConflict(this, ConflictType.Textual);
                            return;
                        }
                    }
                    else
                    {
                        // Deferred: the closure rebuilds the merge service when the merge unit
                        // runs its import actions, and the method returns without registering any
                        // conflict.
                        MergeUnit.AddImportFromForeignAction(() =>
                        {
                            var mergeTextService = MergeTextServiceProvider.CreateMergeTextService(Match, Property, MergeSource.Local, MergeSource.Foreign, MergeSource.Base);
                            this.SetMergedText(mergeTextService.GetMergedText());
                        });
                        return;
                    }
                }
            }

            // A conflict is counted as Default when the pair is visible or explicitly included, as
            // CollectionOrder for order pairs, and as Unknown otherwise.
            if (difference.HasConflict())
            {
                if (IsVisible || this.IncludeForDiff)
                {
                    MatchTree.MergeMetricsContext?.RegisterConflict(this, ConflictType.Default);
                }
                else if (IsCollectionOrder)
                {
                    MatchTree.MergeMetricsContext?.RegisterConflict(this, ConflictType.CollectionOrder);
                }
                else
                {
                    MatchTree.MergeMetricsContext?.RegisterConflict(this, ConflictType.Unknown);
                }
            }
        }

        /// <summary>
        /// Writes nothing for unchanged pairs; otherwise it writes the name, the local and foreign
        /// values, the difference, and a marker when the pair is hidden.
        /// </summary>
        internal virtual void Dump(IndentedWriter writer)
        {
            if (this.Difference == DifferenceType.None)
                return;

            writer.WriteLine("{0}[{1}] / {0}[{2}] [{3}]{4}",
                PropertyName, LocalDisplayValue, ForeignDisplayValue, Difference, IsVisible ? "" : " [Not Visible]");
        }

        /// <summary>
        /// Checks whether the match is among GetDependencies, which is empty unless a subclass
        /// overrides it.
        /// </summary>
        public virtual bool IsDependent(Match match)
        {
            return GetDependencies().Contains(match);
        }

        public virtual IEnumerable<Match> GetDependencies()
        {
            return Enumerable.Empty<Match>();
        }

        internal virtual void GetForeignDependencies(HashSet<Match> visited, HashSet<Match> foreignDependencies)
        {
        }

        #endregion
        #endregion

        #region MergeState methods

        //Won't be used by virtual element property pairs since they are not visible
        public override bool IsMergeUnit => false;

        public override bool IsHiddenMergeUnit => false;

        public override bool IsReferenceMergeUnit => false;

        public override Match MergeUnit => Match.MergeUnit;

        //Text properties don't by ready for merge while they contain conflicts to resolve
        public override bool IsReadyToMerge => MergeState.IsMergedWithoutConflictsToResolve();

        public override bool IsMerged => MergeState.IsMerged();


        // We use IgnoreForDiff to clean virtual element primary keys out of DiffModel.
        // Otherwise when adding new columns that become new primary keys because the table had records, you have unwanted diffs on the PK index.
        public virtual bool IgnoreForDiff => false;

        /// <summary>
        /// When true, a conflict on a pair that is not visible is still counted as a Default
        /// conflict.
        /// </summary>
        public virtual bool IncludeForDiff => false;

        /// <summary>
        /// Null equals only null. Two atom sequences compare by word-level atoms and
        /// anonymous-structure attributes by merge id. Model objects compare by whether they are
        /// matched, or else, for two types that both have defined unique ids, by those ids. Byte
        /// arrays compare by content, and any other values with Equals. For example, byte arrays
        /// {1,2} and {1,2} are equal, while a byte array and a string are not.
        /// </summary>
        public static bool AreEqual(object value1, object value2)
        {
            if (value1 == null)
                return value2 == null;

            if (value2 == null)
                return false;

            // No need to process expression values here, they are converted to strings
            if (!(value1 is AnonymousStructure) && !(value1 is AbstractObjectExpression) && !(value2 is AbstractObjectExpression))
            {
                ILCSAtomSequence lcsAtomSequence1 = value1 as ILCSAtomSequence;
                ILCSAtomSequence lcsAtomSequence2 = value2 as ILCSAtomSequence;

                // Both values must be atom sequences; if only one is, comparison falls through to
                // the checks below.
                if (lcsAtomSequence1 != null && lcsAtomSequence2 != null)
                    return lcsAtomSequence1.GetAtoms(LCSStringMinimumDetailLevel.Word).HasSameElements(lcsAtomSequence2.GetAtoms(LCSStringMinimumDetailLevel.Word));
            }

            var struct1 = value1 as AnonymousStructureAttribute;
            var struct2 = value2 as AnonymousStructureAttribute;
            if (struct1 != null && struct2 != null)
                return struct1.GetMergeId().Equals(struct2.GetMergeId());

            var obj1 = value1 as AbstractObject;
            var obj2 = value2 as AbstractObject;
            if (obj1 != null && obj2 != null)
            {
                // Matched objects count as equal even though they are different instances from
                // different versions.
                bool areMatched = Match.AreMatched(obj1, obj2);

                if (!areMatched)
                {
                    var type1 = value1 as AbstractType;
                    var type2 = value2 as AbstractType;
                    // Unmatched types still count as equal when both carry the same defined unique
                    // id.
                    if (type1 != null && type2 != null && type1.UniqueId != AbstractType.UndefinedUniqueId && type2.UniqueId != AbstractType.UndefinedUniqueId)
                    {
                        return type1.UniqueId == type2.UniqueId;
                    }
                }

                return areMatched;
            }

            byte[] bytes1 = value1 as byte[];
            byte[] bytes2 = value2 as byte[];

            // If only one side is a byte array, the values differ.
            if (bytes1 != null || bytes2 != null)
            {
                return bytes1 != null && bytes2 != null && bytes1.SequenceEqual(bytes2);
            }

            return value1.Equals(value2);
        }

        public virtual bool HasSpecificMerge => false;

        /// <summary>
        /// Does nothing by default; subclasses may override it.
        /// </summary>
        public virtual void Merge()
        {
        }

        /// <summary>
        /// Tokenizes the display value at the requested detail level; the diff services call it for
        /// each source.
        /// </summary>
        internal virtual IEnumerable<LCSAtom> GetLCSSequence(MergeSource source, LCSStringMinimumDetailLevel detailLevel)
        {
            return this.GetDisplayValue(source).AsLCSAtomEnumerable(detailLevel);
        }

        // This method is used to specify that this pair cannot be compared using the LCS
        // algorithms. The UPT serialized string is used instead.
        public virtual bool CanBeComparedWithLCS => true;

        // This method uses the LCS to get a decorated version of the Local and Foreign source.
        // Only Unchanged and Changed decorations are not determined solely with this 2 sources
        // so Base source is also used.
        // These 2 properties must be used to represent the visual diff of this property pair.
        public Pair<IEnumerable<LCSAtom>, IEnumerable<LCSAtom>> GetDecoratedLCSSequence(AbstractObject owner)
        {
            IDiffTextService localDiffTextService = null;
            IDiffTextService foreignDiffTextService = null;

            // Each service compares one side against base, with Line passed as the minimum detail
            // level and callbacks that produce the sequences at any level asked for.
            localDiffTextService = DiffTextServiceProvider.CreateDiffTextService(
                level => this.GetLCSSequence(MergeSource.Local, level),
                level => this.GetLCSSequence(MergeSource.Base, level),
                LCSStringMinimumDetailLevel.Line
                );

            foreignDiffTextService = DiffTextServiceProvider.CreateDiffTextService(
                level => this.GetLCSSequence(MergeSource.Foreign, level),
                level => this.GetLCSSequence(MergeSource.Base, level),
                LCSStringMinimumDetailLevel.Line
                );

            Func<IEnumerable<LCSAtom>> calcLocal = () => localDiffTextService.Get3WayDecoratedSequence();
            Func<IEnumerable<LCSAtom>> calcForeign = () => foreignDiffTextService.Get3WayDecoratedSequence();

            // The first element of the result is the owner's side: local when the owner is the
            // local object, foreign otherwise.
            if (IsLocalObject(owner))
            {
                return Pair.Create(calcLocal(), calcForeign());
            }

            return Pair.Create(calcForeign(), calcLocal());
        }

        /// <summary>
        /// Releases the match; the pair must not be used afterwards.
        /// </summary>
        internal void Dispose()
        {
            this.match = null;
        }

        #endregion

        public bool IsCreatedByProperty => Property != null && Property.PropertyType == PropertyType.CreatedBy;

        internal override ESpace GetOwnerESpace()
        {
            // Resolves the owning eSpace through the match viewed as a command target.
            return ((ICommandTarget)Match).OwnerESpace;
        }

        public virtual string GetARRDifferenceReport()
        {
            // Newlines are removed and null values shown as empty, so the report stays on one
            // line, for example: Property 'Name' changed from 'A' to 'B'.
            return StringUtils.F("Property '{0}' changed from '{1}' to '{2}'",
                DisplayName,
                StringUtils.RemoveNewLines(LocalStringRepresentation ?? string.Empty),
                StringUtils.RemoveNewLines(ForeignStringRepresentation ?? string.Empty));
        }


        /// <summary>
        /// With postponed import, a pair counts as text-merged only once merged text exists;
        /// otherwise it counts whenever it is able to merge text. Such pairs are Merged when every
        /// text conflict is resolved, including when there are none, and
        /// MergedWithConflictsToResolve otherwise.
        /// </summary>
        private MergeState ComputeMergeState()
        {
            //In case the property can have merged text we must get the state from the text conflicts
            //Example: Properties SourceCode and Documentation can have merged text
            if (this.MatchTree.PostponeImportFromForeign ? HasMergedText : IsAbleToMergeText)
            {
                if (MergeTextConflicts.All(m => m.IsResolved))
                    return MergeState.Merged;
                return MergeState.MergedWithConflictsToResolve;
            }
            
            if (!MatchTree.PostponeImportFromForeign && HasMergedText)
            {
                // Cases like SourceCode, in which we merge automatically non conflicting sections,
                // but we have a conflict that is not the source code.
                return MergeState.None;
            }

            // A pair is a conflict if it conflicts itself, or if its merge unit conflicts and this
            // pair changed in foreign.
            if (Difference.HasConflict()
                || (MergeUnit != null
                    && MergeUnit.Difference.HasConflict()
                    && Difference.HasForeignDifferences()))
            {
                return MergeState.Conflict;
            }

            return MergeState.None;
        }

        /// <summary>
        /// Clears the cached state so the next read recomputes it, and notifies the match that this
        /// pair changed.
        /// </summary>
        private void ResetMergeState()
        {
            this.mergeState = MergeState.NotInitialized;
            match.OnPropertyChanged(this);
        }

        /// <summary>
        /// True when foreign changed this text and some property of the merge unit changed in
        /// local, without descending into nested merge units.
        /// </summary>
        private bool ShouldImportTextFromForeign()
        {
            return Difference.HasForeignDifferences() && MergeUnit != null
                && MergeUnit.HasDifferencesInSelfOrChildren(
                    p => p.Difference.HasLocalDifferences(), // Local and Base should be the same if we have a text diff
                    m => !m.IsMergeUnit // Stop on children merge units
                );
        }

        //Make sure that descendant text properties that have conflicts are kept as conflicts
        //Otherwise they might not stay as conflicts to resolve and the edition will fail
        private void ResetDifferences()
        {
            // Only applies when automatic merge of non-merge-unit objects is on.
            if (!this.MatchTree.TryAutomaticMergeNonMergeUnitObjects)
                return;

            // Keeps the Conflict flag in step with the text state. After each change the match
            // resets differences up to its merge unit, so the ancestors recompute theirs.
            if (MergeState == MergeState.Merged)
            {
                if (difference.HasConflict())
                {
                    this.difference &= ~DifferenceType.Conflict;
                    Match.ResetDifferencesUntilMergeUnit(this.Match);
                }
            }
            else if (MergeState == MergeState.MergedWithConflictsToResolve)
            {
                if (!this.difference.HasConflict())
                {
                    this.difference |= DifferenceType.Conflict;
                    Match.ResetDifferencesUntilMergeUnit(this.Match);
                }
            }
        }
    }
}
