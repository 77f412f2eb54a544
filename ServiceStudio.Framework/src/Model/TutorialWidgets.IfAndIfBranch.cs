/*
 * Models a conditional tutorial widget: an If holds a condition expression, a design mode and an
 * ordered sequence of IfBranch children, and each IfBranch holds its own top-level widgets, which
 * may include further If widgets. A new If built through its public constructor sets its default
 * design mode and then creates two branches, which TrueBranch and FalseBranch read by position.
 * Both classes share the same plumbing: XML save and load split between attributes and child
 * elements, binary undo serialization whose read order mirrors the write order, merge hooks that
 * copy from Match.ForeignObject, and IParent members that change a collection inside the owner's
 * scope-cache wrapper and then raise collection events. Property and collection changes record a
 * change-field entry, using static getter and setter delegates, before the backing field is
 * written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        #region If
        public sealed partial class If : AbstractTopLevelWidget, IIfWidget
        {
            #region Overrides
            
            /// <summary>
            /// Writes the scalar properties as XML attributes. DesignMode is written whenever the
            /// saver asks for it, but the condition goes here only when the saver is not in
            /// expression-as-element mode; SaveChildren covers the other mode.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                // The base call comes first, so inherited attributes are handled before the ones
                // declared here.
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, DesignModePropertyMetadata))
                {
                    saver.AddAttribute(DesignModePropertyMetadata, _designMode);
                }

                // This test is the negation of the one in SaveChildren, and both also need
                // ShouldSave, so for one saver the condition is written at most once, either as an
                // attribute here or as a child element there.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
                {
                    saver.AddAttribute(ConditionPropertyMetadata, _condition);
                }
            }

            /// <summary>
            /// Reads child elements after the base class has read its own. The condition appears as
            /// an element only in expression-as-element mode; otherwise LoadPropertyAttributes has
            /// already queued it from an attribute string.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                {
                    // The condition element is loaded into the descriptor's collection index,
                    // which is CollectionIndex.Condition, the same index that
                    // TryGetChildCollection, ChildCollectionIsEmpty and GetExpression answer for.
                    loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
                }

                // Branches are loaded into CollectionIndex.Branches, where
                // InitializeCollectionDuringLoad prepares the sequence to receive them.
                if (loader.ShouldLoad(BranchesCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Branches);
                }
            }

            /// <summary>
            /// Writes child elements: the condition, only in expression-as-element mode, followed
            /// by the branch sequence.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
                {
                    saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);
                }

                if (saver.ShouldSave(this, BranchesCollectionMetadata))
                {
                    // The current count is passed with the sequence, so every branch present at
                    // save time is written, in sequence order.
                    saver.SaveChildren(this, BranchesCollectionMetadata, Branches, Branches.Count);
                }
            }

            /// <summary>
            /// Double dispatch: the call lands on the visitor's If-specific Visit overload.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Recursive visitors receive this If on entry; the returned VisitorResult comes from
            /// the visitor's OnEnter.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            /// <summary>
            /// Exit counterpart of CallOnEnterOfVisitor for recursive widget visitors.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Adds a widget-collection notification on top of the base handling, but only for
            /// changes to Branches; updates to the Condition collection or to inherited collections
            /// go through the base alone.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // The comparison is by reference against the static metadata instance, so only
                // that exact object matches.
                if (ReferenceEquals(collection, BranchesCollectionMetadata))
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// After a merge, raises a property update for each of the two properties that wasSet
            /// reports as changed, Condition first and then DesignMode; properties that were not
            /// set raise nothing.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(ConditionPropertyMetadata))
                {
                    OnPropertyUpdate(ConditionPropertyMetadata);
                }

                if (wasSet(DesignModePropertyMetadata))
                {
                    OnPropertyUpdate(DesignModePropertyMetadata);
                }
            }

            /// <summary>
            /// Merges DesignMode from the matched foreign object, which is cast to If. When the
            /// match says the property is skipped, it is added to skippedProperties and the local
            /// value is left unchanged.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                TutorialWidgets.If foreignIf = (TutorialWidgets.If)Match.ForeignObject;

                if (Match.SkipProperty(DesignModePropertyMetadata))
                {
                    skippedProperties.Add(DesignModePropertyMetadata);
                    // DesignMode is the only regular property merged here, so returning early
                    // skips nothing else; any step added after this check would be skipped along
                    // with it.
                    return;
                }

                // Going through SetDesignMode means an equal value changes nothing, while a
                // different value is recorded as a change field and raises a property update under
                // the write lock.
                SetDesignMode(foreignIf.DesignMode, SetReason.Merge);
            }

            /// <summary>
            /// Merges the condition expression from the foreign If. A skipped condition is added to
            /// skippedProperties and the local condition is left as it is.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                TutorialWidgets.If foreignIf = (TutorialWidgets.If)Match.ForeignObject;

                // The null-conditional hands SkipProperty a null condition when the foreign If has
                // none, so no exception comes from reading Condition here.
                if (Match.SkipProperty(ConditionPropertyMetadata, foreignIf?.Condition))
                {
                    skippedProperties.Add(ConditionPropertyMetadata);
                    return;
                }

                // The callback passes each object through MatchTree.ForeignToLocal while the
                // foreign condition is applied to the local condition property.
                AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, foreignIf.Condition, obj => MatchTree.ForeignToLocal(obj));

                // Runs only when the foreign If had a condition: the new local condition takes
                // over the foreign condition's Match, and that Match's LocalObject is pointed at
                // the local condition so both sides of the pair refer to each other.
                if (foreignIf.Condition != null)
                {
                    Condition.Match = foreignIf.Condition.Match;
                    Condition.Match.LocalObject = Condition;
                }
            }

            /// <summary>
            /// After the base class, visits the condition's text resources, but only when the
            /// object kind reports translation resources for the Condition property with this
            /// condition value.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                // The null check comes first, so HasTranslationResources is never asked about a
                // missing condition.
                if (Condition != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(Condition), Condition))
                {
                    Condition.ApplyToTextResources(action);
                }
            }

            /// <summary>
            /// Scope lookups see this If through an IfScopeEntry that wraps it together with the
            /// given parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new IfScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level scope cache for this widget is an IfScopeCache built over this If.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new IfScopeCache(this);
            }

            #endregion  // Overrides

        }
        public sealed partial class If : ServiceStudio.Model.Interfaces.IWidgetWithDesignMode
        {
            #region IWidgetWithDesignMode

            /// <summary>
            /// Lazily yields the three modes a user may choose, in the order Default, True, False.
            /// </summary>
            IEnumerable<DesignMode> Interfaces.IWidgetWithDesignMode.ModesAllowed
            {
                get
                {
                    yield return DesignMode.Default;
                    yield return DesignMode.True;
                    yield return DesignMode.False;
                }
            }

            /// <summary>
            /// Explicit interface member that forwards to this.TooltipForMode, so callers that only
            /// hold the interface get the same tooltip.
            /// </summary>
            string Interfaces.IWidgetWithDesignMode.TooltipForMode(DesignMode? mode)
            {
                return this.TooltipForMode(mode);
            }

            /// <summary>
            /// A forced mode overrides the stored one. For example, forced False gives False.ico
            /// whatever is stored; forced null with DesignMode True gives True.ico; forced null
            /// with DesignMode Default falls through to the widget's own Icon.
            /// </summary>
            public override ServiceStudio.Model.Icon GetDesignModeIcon(DesignMode? forcedDesignMode)
            {
                switch (forcedDesignMode ?? DesignMode)
                {
                    case DesignMode.True: return "ServiceStudio.Framework/Images/True.ico".ToIcon();
                    case DesignMode.False: return "ServiceStudio.Framework/Images/False.ico".ToIcon();
                    default: return this.Icon;
                }
            }
            #endregion

        }
        public sealed partial class If : IParent<IfBranch>
        {
            #region Sequences

            /// <summary>
            /// Creates the two branches of a new If. The constructed objects are not kept here;
            /// each one reaches Branches through its own constructor, which gets this If as parent,
            /// so creation order decides the positions that TrueBranch and FalseBranch read.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                new IfBranch(this);
                new IfBranch(this);
            }

            /// <summary>
            /// Reads position 0 and so needs at least one branch in the sequence.
            /// </summary>
            public IIfBranchWidget TrueBranch  => Branches[0];

            /// <summary>
            /// Reads position 1 and so needs at least two branches in the sequence.
            /// </summary>
            public IIfBranchWidget FalseBranch  => Branches[1];

            #endregion  // Sequences

        }
        public sealed partial class If
        {
            /// <summary>
            /// Built on first use and shared by every If instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created empty inside PropertyCollection; it holds no descriptors in this class.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined and ordered list, built once under the type lock and then returned to every
            /// caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Refresh State

            /// <summary>
            /// When DesignMode was set, raises the preview generation of this widget and of the
            /// objects that refer to it, since the mode changes how it is previewed.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(DesignModePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// This second refresh hook adds to InnerRefreshState: when DesignMode was set, each
            /// branch's own preview generation is also raised, so both branches refresh and not
            /// only the If.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(DesignModePropertyMetadata))
                {
                    Branches.Apply(b => b.IncreasePreviewGeneration(ContentObjectChangeType.Self));
                }
            }

            /// <summary>
            /// Lazily builds the three descriptors declared by If: the condition, the design mode,
            /// and a wrapper that exposes Branches as a property under the name "Branches".
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                       {
                       ConditionPropertyDescriptor,                       DesignModePropertyDescriptor,
                       new ChildrenWrapperPropertyDescriptor(CollectionIndex.Branches, nameof(Branches)),
                       };
                    }
                    return specificProperties;
                }
            }
            /// <summary>
            /// Returns the full descriptor list, built once from the inherited list (empty here)
            /// followed by the specific descriptors, then reordered by CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serialises first use across threads, so only one
                    // combined list is built and stored.
                    lock (typeof(TutorialWidgets.If))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // inheritedProperties is empty, so after these two calls the list
                            // holds exactly the three specific descriptors before
                            // CustomizePropertiesOrder runs.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion  // Refresh State

        }

        public sealed partial class If
        {
            #region Fields, Metadata and Descriptors

            /// <summary>
            /// Backing field for Condition; null means the If has no condition.
            /// </summary>
            private AbstractExpression _condition;
            private DesignMode _designMode;
            /// <summary>
            /// Starts as the shared empty sequence instead of null, so reads such as Count and
            /// IsEmpty work before any branch is added.
            /// </summary>
            private ISSSequence<IfBranch> _branches = Collections.EmptySequence<IfBranch>();

            /// <summary>
            /// Static delegates give Operations.CreateChangeField access to the private fields
            /// without creating a closure per instance.
            /// </summary>
            private static readonly Func<If, AbstractExpression> _conditionGetter = obj => obj._condition;
            private static readonly Action<If, AbstractExpression> _conditionSetter = (obj, val) => obj._condition = val;
            private static readonly Func<If, DesignMode> _designModeGetter = obj => obj._designMode;
            private static readonly Action<If, DesignMode> _designModeSetter = (obj, val) => obj._designMode = val;
            private static readonly Func<If, ISSSequence<IfBranch>> _branchesGetter = obj => obj._branches;
            private static readonly Action<If, ISSSequence<IfBranch>> _branchesSetter = (obj, val) => obj._branches = val;

            /// <summary>
            /// The key that every save, load, serialize, merge and refresh check in this class uses
            /// for the condition property.
            /// </summary>
            public static readonly PropertyMetadata ConditionPropertyMetadata = new PropertyMetadata("Condition", "Condition", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
            /// <summary>
            /// Collection view of the single condition expression; its element kind is
            /// AbstractExpressionKind, matching what AcceptsKindInCollection allows for
            /// CollectionIndex.Condition.
            /// </summary>
            public static readonly CollectionMetadata ConditionCollectionMetadata = new CollectionMetadata(CollectionIndex.Condition, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Metadata for the branch sequence, with IfBranch.Kind as element kind;
            /// InnerOnAfterCollectionUpdate and the IParent members compare against this instance.
            /// </summary>
            public static readonly CollectionMetadata BranchesCollectionMetadata = new CollectionMetadata(CollectionIndex.Branches, "Branches", false, false, true, false, false, false, false, null, "All", false, typeof(IfBranch.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// AddExpression, RemoveExpression, GetExpressionCollectionId and
            /// GetRequiredExpressionTypes recognise the condition by comparing against this
            /// descriptor instance; it is built on CollectionIndex.Condition.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<If> ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<If>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Condition", "Condition", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => ConditionPropertyMetadata, obj => obj.Condition, null, null, CollectionIndex.Condition, ConditionPropertyMetadata, false);
            /// <summary>
            /// Its default-value callback reads DesignModeDefaultValue, and its setter assigns
            /// through the DesignMode property, so edits made via the descriptor follow the same
            /// recorded change path as direct edits.
            /// </summary>
            public static readonly EnumPropertyDescriptor<If, DesignMode> DesignModePropertyDescriptor = new EnumPropertyDescriptor<If, DesignMode>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.DesignMode, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, obj => ((If)obj).DesignModeDefaultValue, null),
                o => DesignModePropertyMetadata, obj => obj.DesignMode, (obj, val) => obj.DesignMode = val);

            #endregion

            #region Properties

            /// <summary>
            /// Default is the first of the modes the widget offers.
            /// </summary>
            public DesignMode DesignModeDefaultValue => DesignMode.Default;

            public DesignMode DesignMode
            {
                get { return _designMode; }
                // Public writes are tagged SetReason.PropertyChanged; merges call SetDesignMode
                // with SetReason.Merge instead.
                set { SetDesignMode(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Does nothing when the value is unchanged. Otherwise, under the write lock, it
            /// records the change field while the getter still returns the old value, assigns the
            /// new one and raises a property update.
            /// </summary>
            private void SetDesignMode(DesignMode value, SetReason reason)
            {
                if (_designMode != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
                        _designMode = value;
                        OnPropertyUpdate(DesignModePropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released in finally, so a failure while raising the update
                        // does not leave it held.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Read-only; the condition changes only through the SetCondition overloads and the
            /// expression merge.
            /// </summary>
            public AbstractExpression Condition => _condition;

            /// <summary>
            /// Public text entry point: the text is passed to AbstractExpression.SetExpression with
            /// the condition descriptor, which selects the property it is stored under.
            /// </summary>
            public void SetCondition(string value)
            {
                AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
            }

            /// <summary>
            /// Stores an expression object directly. The comparison is by reference, so a different
            /// instance with the same content is still recorded, stored and announced.
            /// </summary>
            private void SetCondition(AbstractExpression value, SetReason reason)
            {
                if (_condition != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
                        _condition = value;
                        OnPropertyUpdate(ConditionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The setter records a change field only when a different sequence instance is
            /// assigned; it raises no event and takes no lock, leaving both to callers such as
            /// AddChild.
            /// </summary>
            public ISSSequence<IfBranch> Branches
            {
                get { return _branches; }
                private set
                {
                    if (!ReferenceEquals(_branches, value))
                    {
                        Operations.CreateChangeField(this, _branchesGetter, _branchesSetter);
                        _branches = value;
                    }
                }
            }

            /// <summary>
            /// Runs inside the constructor's write lock, before OnAfterInit.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // A zero DesignMode is taken as unset and replaced by the default.
                if (DesignMode == 0)
                {
                    // Assigned through the public setter, so the default is recorded and announced
                    // like any other change.
                    DesignMode = DesignModeDefaultValue;
                }
            }

            #endregion

            #region Constructors and Serialization

            /// <summary>
            /// Each typed constructor upcasts its parent to IParent&lt;AbstractTopLevelWidget&gt;
            /// and forwards to the general constructor; an IfBranch parent is how an If is nested
            /// inside another If's branch.
            /// </summary>
            public If(ScriptNodes.Task parent) : this((IParent<AbstractTopLevelWidget>)parent) { }

            public If(IfBranch parent) : this((IParent<AbstractTopLevelWidget>)parent) { }

            public If(SubTask parent) : this((IParent<AbstractTopLevelWidget>)parent) { }

            public If(ListItem parent) : this((IParent<AbstractTopLevelWidget>)parent) { }

            public If(AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>)parent) { }

            /// <summary>
            /// Creates a new If under the given parent: default values first, then the two
            /// branches, all inside the write lock.
            /// </summary>
            public If(IParent<AbstractTopLevelWidget> parent) : base(parent)
            {
                // Reset to the empty sequence before OnAfterInit, so the two new branches are
                // added to an empty sequence.
                _branches = Collections.EmptySequence<IfBranch>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    // Called after InitializeDefaultValues, so the design mode already has its
                    // default when the branches are created.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Sets only the empty branch sequence: the design mode stays at its zero value, no
            /// condition is set and no branches are created.
            /// </summary>
            private If(ObjectKey key) : base(key)
            {
                _branches = Collections.EmptySequence<IfBranch>();
            }

            /// <summary>
            /// Rebuilds an If from an undo stream; no defaults are applied and OnAfterInit is not
            /// called, so the branches come only from the stream.
            /// </summary>
            public If(IUndoDeserializer reader) : base(reader)
            {
                _branches = Collections.EmptySequence<IfBranch>();
                // Same order as Serialize writes them.
                reader.Read(out _condition);
                reader.Read<DesignMode>(out _designMode);
                ((IBinaryDeserializer)reader).Read(out _branches);
                // A null sequence read from the stream is replaced with the empty one, so Branches
                // is never null after an undo read.
                if (_branches == null) _branches = Collections.EmptySequence<IfBranch>();
            }

            /// <summary>
            /// Writes base state, then the condition, design mode and branches in the same order
            /// the undo constructor reads them, each one gated by ShouldSerialize.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(ConditionPropertyMetadata))
                {
                    writer.Write(_condition);
                }
                if (writer.ShouldSerialize(DesignModePropertyMetadata))
                {
                    writer.Write(_designMode);
                }
                if (writer.ShouldSerialize(BranchesCollectionMetadata))
                {
                    writer.Write(_branches);
                }
            }

            /// <summary>
            /// Reads attributes while loading. The design mode is written straight into its field,
            /// bypassing SetDesignMode, so loading records no change field and raises no property
            /// update.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _designMode = loader.GetEnum<DesignMode>(DesignModePropertyMetadata);
                // The condition comes either as a child element (read in InnerLoadChildren) or as
                // an attribute, set once loading has moved further along.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                {
                    // The condition text is read from the loader when the delegate runs, not at
                    // this point.
                    ExecuteDuringLoadOrImport(delegate
                    {
                        SetCondition(loader.GetString(ConditionPropertyMetadata));
                    });
                }
            }

            #endregion

            #region Children

            /// <summary>
            /// Lists the four child collections an If owns, text resources first and the condition
            /// collection last.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return BranchesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ConditionCollectionMetadata;
                }
            }

            /// <summary>
            /// Branches accepts only the exact IfBranch kind, the condition accepts any expression
            /// kind, and both also require the kind to report it is allowed in this If; other
            /// indexes go to the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.Branches)
                {
                    return childKind == AbstractTutorialWidgetKind<IfBranch.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == CollectionIndex.Condition)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Branches returns the backing field itself, while the condition is wrapped into a
            /// sequence; skipUnloadedObjects is passed only to the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.Branches)
                    return _branches;
                if (collectionIndex == CollectionIndex.Condition)
                    return Condition.ToSSSequence();
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares the branch sequence before loaded branches arrive. With an empty sequence
            /// and a capacity of 3, a new sequence of capacity 3 is created; with 2 system branches
            /// already present, a sequence of capacity 5 is created and those 2 are copied into it
            /// first.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Branches)
                {
                    // With the feature flag off, the current sequence must still be read-only at
                    // this point; with it on, a writable one is also accepted when the index may
                    // contain system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_branches.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_branches.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_branches.IsEmpty())
                    {
                        _branches = Collections.CreateSSSequence<IfBranch>(this, BranchesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Branches already present come from the system structure and stay in front.
                        DebugExtensions.MustBeTrue(_branches.All(x => x.FromSystemStructure));
                        ISSSequence<IfBranch> loadedElements = _branches;
                        _branches = Collections.CreateSSSequence<IfBranch>(this, BranchesCollectionMetadata, capacity + loadedElements.Count);
                        _branches.AddAll(loadedElements);
                    }
                }
                else
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// The condition collection counts as empty exactly when there is no condition.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Branches)
                    return Branches.IsEmpty();
                if (collectionIndex == CollectionIndex.Condition)
                    return Condition == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// After the base merge, reorders local branches to follow the foreign If's order and
            /// raises ChildMoved only when MergeOrderWith reports that something moved.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                TutorialWidgets.If foreignIf = (TutorialWidgets.If)Match.ForeignObject;

                // Short-circuiting means MergeOrderWith runs only when the property is not skipped
                // and Branches is not null.
                if (!Match.SkipProperty(CollectionIndex.Branches) && Branches != null && Branches.MergeOrderWith(foreignIf.Branches))
                {
                    OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// Adds a branch inside the owner's scope-cache change wrapper, then runs the
            /// after-added hook and raises ChildCreated, so listeners see the branch already in
            /// place.
            /// </summary>
            void IParent<IfBranch>.AddChild(IfBranch child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Collections.Initialize may hand back a different sequence instance;
                    // assigning it through the private setter records that replacement as a change
                    // field before the branch is added.
                    Branches = Collections.Initialize(Branches, this, BranchesCollectionMetadata);
                    // AndCheckResult checks that the add succeeded.
                    Branches.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is taken before removal because OnAfterChildRemoved needs the position the
            /// branch held; the collection event here is raised before the after-child hook, the
            /// reverse of AddChild.
            /// </summary>
            void IParent<IfBranch>.RemoveChild(IfBranch child)
            {
                int indexInParent = Branches.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Branches.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes a branch's change up as ChildUpdated on the branch collection, carrying the
            /// original change metadata, its owner and the change-tracking flag.
            /// </summary>
            void IParent<IfBranch>.OnChildUpdate(IfBranch child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every IfBranch child belongs to the branch collection, whatever branch is passed.
            /// </summary>
            CollectionMetadata IParent<IfBranch>.GetChildCollectionMetadata(IfBranch child)
            {
                return BranchesCollectionMetadata;
            }

            ISSCollection<IfBranch> IParent<IfBranch>.GetChildCollection(IfBranch child)
            {
                return Branches;
            }

            /// <summary>
            /// Only the IfBranch kind maps to the branch collection; other kinds are resolved by
            /// the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractTutorialWidgetKind<IfBranch.Kind>.Instance)
                {
                    return BranchesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion

            #region Expressions

            /// <summary>
            /// The condition is the only expression collection this If declares.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return ConditionCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns the condition for CollectionIndex.Condition, which may be null; other
            /// indexes go to the base class.
            /// </summary>
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == CollectionIndex.Condition)
                    return Condition;
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// When the incoming expression belongs to the condition descriptor, it becomes the
            /// condition and the after-added hook runs; other expressions are passed to the base
            /// class.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                {
                    // Only one condition may exist.
                    DebugExtensions.MustNotBeSet(Condition);
                    SetCondition(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(Condition);
                    // The cast makes the call bind to the private expression overload; a bare null
                    // would be ambiguous with SetCondition(string).
                    SetCondition((AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Condition expressions report ConditionCollectionMetadata as their collection; others
            /// defer to the base class.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                    return ConditionCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }

            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                // The condition selects the branch, so it must be a Boolean.
                if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                    return new RequiredTypes(OwnerESpace, TypeKind.Boolean);
                // Property descriptors other than the condition get their required types from the
                // base class.
                return base.GetRequiredExpressionTypes(exprProperty);
            }

            #endregion
        }

        #endregion  // If

        #region IfBranch
        public sealed partial class IfBranch : AbstractTutorialWidget
        {
            #region Abstract Object Kind

            /// <summary>
            /// Every IfBranch reports the same shared kind instance, the one If's
            /// AcceptsKindInCollection and GetChildCollectionMetadataForKind compare against.
            /// </summary>
            public sealed override AbstractTutorialWidgetKind AbstractTutorialWidgetKind => AbstractTutorialWidgetKind<IfBranch.Kind>.Instance;

            #endregion  // Abstract Object Kind

        }
        public sealed partial class IfBranch : ITopLevelTutorialWidgetParent
        {
            #region Overrides
            /// <summary>
            /// The label depends only on the Branch flag: "True" when it is set, "False" otherwise.
            /// </summary>
            public sealed override string DisplayName
            {
                get
                {
                    if (Branch)
                    {
                        return "True";
                    }
                    return "False";
                }
            }

            /// <summary>
            /// Casts the generic parent to If, so a branch is expected to live only in an If's
            /// Branches collection.
            /// </summary>
            public If Parent => (If)GetParent();

            /// <summary>
            /// Runs the action with the owning If and this branch as the pair it acts on.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            /// <summary>
            /// Here Type is the method's generic parameter, not System.Type. Every listed type maps
            /// to ChildWidgets, and IIntermediateObject also maps to the metadata collection, since
            /// either can hold one at some depth. Unlisted types yield nothing and reach the final
            /// check, which runs only when enumeration gets that far.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // The deep variant yields metadata and ChildWidgets for intermediate objects; the
                // direct variant below yields only metadata.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(HighlightContainer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Reached only for a type argument not matched above.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same mapping as the deep variant, but for children held directly; the only
            /// difference is IIntermediateObject, which maps to the metadata collection alone.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(HighlightContainer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion  // Overrides

        }
        public sealed partial class IfBranch : IParent<AbstractTopLevelWidget>
        {
            #region Sequences

            /// <summary>
            /// Starts as the shared empty sequence, so Count and IsEmpty work before any widget is
            /// added; static getter and setter delegates below give CreateChangeField access to it.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            private static readonly System.Func<IfBranch, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter =
                obj => obj._childWidgets;
            private static readonly System.Action<IfBranch, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter =
                (obj, val) => obj._childWidgets = val;

            public ISSSequence<AbstractTopLevelWidget> ChildWidgets
            {
                get
                {
                    return _childWidgets;
                }
                // Records a change field only when a different sequence instance is assigned;
                // events and locking are left to callers such as AddChild.
                private set
                {
                    if (!ReferenceEquals(_childWidgets, value))
                    {
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            /// <summary>
            /// Reorders local child widgets to match the foreign branch, raising ChildMoved only
            /// when MergeOrderWith reports a move; the null check and skip check short-circuit the
            /// merge.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                TutorialWidgets.IfBranch foreignIfBranch = (TutorialWidgets.IfBranch)Match.ForeignObject;

                if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(foreignIfBranch.ChildWidgets))
                {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            /// <summary>
            /// Three child collections: text resources, the child widgets and the metadata
            /// collection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // Any top-level widget kind is accepted, which is what allows an If to sit
                    // inside another If's branch, as long as the kind allows itself here.
                    return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the backing field itself for the child widgets; other indexes go to the base
            /// class with skipUnloadedObjects.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                    return _childWidgets;
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Same load preparation as If.InitializeCollectionDuringLoad: with 1 system widget
            /// already present and a capacity of 4, a sequence of capacity 5 is built and that
            /// widget is copied in first.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    if(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_childWidgets.IsEmpty())
                    {
                        _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
                        ISSSequence<AbstractTopLevelWidget> loadedElements = _childWidgets;
                        _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + loadedElements.Count);
                        _childWidgets.AddAll(loadedElements);
                    }
                }
                else
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                    return ChildWidgets.IsEmpty();
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Adds a widget inside the scope-cache wrapper, replacing the empty sequence through
            /// the recorded setter when needed, then runs the after-added hook and raises
            /// ChildCreated.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
                    ChildWidgets.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Finds the index before removing, since OnAfterChildRemoved needs the old position;
            /// ChildDeleted is raised before that hook.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
            {
                int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ChildWidgets.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes a child widget's change up as ChildUpdated on ChildWidgets, keeping the
            /// original metadata and its owner.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated,
                    originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every top-level widget child belongs to ChildWidgets.
            /// </summary>
            CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
            {
                return ChildWidgetsCollectionMetadata;
            }  
            
            ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
            {
                return ChildWidgets;
            }

            /// <summary>
            /// Any top-level widget kind maps to ChildWidgets; other kinds go to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractTopLevelWidgetKind)
                {
                    return ChildWidgetsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion  // Sequences

        }
        public sealed partial class IfBranch
        {
            /// <summary>
            /// The collection is named "Widgets" while the property is ChildWidgets; its element
            /// kind AbstractTopLevelWidgetKind matches AcceptsKindInCollection.
            /// </summary>
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(
            CollectionIndex.ChildWidgets,
            "Widgets",
            false, false, true, false, false, true, false,
            null, "All",
            false, typeof(AbstractTopLevelWidgetKind),
            false, false, false, false, false, false, false, false, false, false);

            #region Undo & Serialization

            /// <summary>
            /// Typed entry point used by If.OnAfterInit; it upcasts to IParent&lt;IfBranch&gt; and
            /// forwards.
            /// </summary>
            public IfBranch(If parent) : this((IParent<IfBranch>)parent) { }

            /// <summary>
            /// The parent is handed to the base constructor as an AbstractObject; within the write
            /// lock only OnAfterInit runs, since a branch has no defaults of its own to set.
            /// </summary>
            public IfBranch(IParent<IfBranch> parent) : base(parent.AsAbstractObject)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Sets only the empty widget sequence; loading fills the rest.
            /// </summary>
            private IfBranch(ObjectKey key) : base(key)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            }

            /// <summary>
            /// Rebuilds a branch from an undo stream, reading the widget sequence after the base
            /// state, the same order Serialize writes it in.
            /// </summary>
            public IfBranch(IUndoDeserializer reader) : base(reader)
            {

                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();

                ((IBinaryDeserializer)reader).Read(out _childWidgets);
                // A null sequence from the stream is replaced with the empty one, so ChildWidgets
                // is never null.
                if (_childWidgets == null) _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            }

                /// <summary>
                /// Writes base state, then the widget sequence when ShouldSerialize allows it.
                /// </summary>
                public override void Serialize(IBinarySerializer writer)
                {
                    base.Serialize(writer);

               if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                   writer.Write(_childWidgets);
            }
            /// <summary>
            /// Loads child widgets into CollectionIndex.ChildWidgets after the base children.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.ChildWidgets);
                }
            }

            /// <summary>
            /// Writes every current child widget, in sequence order, after the base children.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }
            #endregion  // Undo & Serialization
            #region Visitor



          #region WidgetVisitor

            /// <summary>
            /// Runs the visitor's Visit(TutorialWidgets.IfBranch) method.
            /// </summary>
            /// <param name="visitor">The visitor.</param>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Runs the visitor's OnEnter(TutorialWidgets.IfBranch) method.
            /// </summary>
            /// <param name="visitor">The visitor.</param>
            /// <returns></returns>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            /// <summary>
            /// Runs the visitor's OnExit(TutorialWidgets.IfBranch) method.
            /// </summary>
            /// <param name="visitor">The visitor.</param>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #endregion Visitor
            #region Model Events
            #region IParent

            /// <summary>
            /// Only ChildWidgets changes add the widget-collection notification; other collections
            /// get base handling alone.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (ReferenceEquals(collection, ChildWidgetsCollectionMetadata))
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }
            #endregion
            #endregion  // Model Events

            #region Scopes

            /// <summary>
            /// Scope lookups see this branch through an IfBranchScopeEntry built with the given
            /// parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new IfBranchScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level scope cache for a branch is an IfBranchScopeCache over this branch.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new IfBranchScopeCache(this);
            }
            #endregion // Scopes

        }
        #endregion  // IfBranch

    }
}
