/*
 * Defines the link types Condition, Cycle, False and Named. Condition keeps a 1-based Index among
 * the Condition links of its source node: priority moves swap Index values with a neighbour,
 * moving past the last condition trades targets with an Otherwise link, and deleting a condition
 * renumbers the others to close the gap. Cycle and False are simple links that expose their
 * metadata and text resources through IConnector, dispatch to visitors, and provide scope entries.
 * Named adds a name field whose changes are recorded for undo, which is stored in binary and XML
 * form and merged like the other properties. The merge methods copy values from
 * Match.ForeignObject unless the match says to skip them, and each skipped property is added to
 * the caller's set.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Communication;
using ServiceStudio;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Scope;
using ServiceStudio.Merge;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Hashes;
using ServiceStudio.Model.API;
using PropertyMetadata = ServiceStudio.Model.PropertyMetadata;
using static BridaNia.Model.Enumerations.CultureExtensions;

#pragma warning disable

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        public sealed partial class Condition : AbstractSwitchLink, Interfaces.IObjectWithWritableLabel
        {
            /// <summary>
            /// Static and shared by every Condition instance; SpecificPropertyCollection fills it
            /// with the Index and Label descriptors on first access.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Holds only the TargetNode descriptor; PropertyCollection builds it under the type
            /// lock.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined descriptor list cached once per type: inherited descriptors first, then
            /// specific ones, after which CustomizePropertiesOrder may change the order.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region Default Constructors and Event Stubs
            /// <summary>
            /// Runs the base merge first, then copies Index and Label from the matched foreign
            /// object, which the cast expects to be a Condition. A property that Match says to skip
            /// is not copied; its metadata goes into skippedProperties so the caller knows it was
            /// left out.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var conditionMatch = (Condition) Match.ForeignObject;

                if (Match.SkipProperty(IndexPropertyMetadata))
                {
                    skippedProperties.Add(IndexPropertyMetadata);
                }
                else
                {
                    // SetReason.Merge tells the setter the value comes from a merge rather than an
                    // edit.
                    SetIndex(conditionMatch.Index, SetReason.Merge);
                }


                if (Match.SkipProperty(LabelPropertyMetadata))
                {
                    skippedProperties.Add(LabelPropertyMetadata);
                }
                else
                {
                    SetLabel(conditionMatch.Label, SetReason.Merge);
                }
            }
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new ConditionScopeEntry(parent, context, this);
            protected override ScopeCache CreateTopLevelScopeEntriesCache() => new ConditionScopeCache(this);
            /// <summary>
            /// When the label was set during this refresh, a label equal to the default display
            /// name is cleared first, and then the base refresh runs.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (wasSet(LabelPropertyMetadata))
                {
                    ((Interfaces.IObjectWithWritableLabel)this).CleanDefaultLabel();
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }
            void Interfaces.IObjectWithWritableLabel.CleanDefaultLabel()
            {
                // A label that only repeats base.DisplayName is treated as unset, so
                // GetDisplayNameOverride falls back to the switch condition text or "Condition N".
                if (Label == base.DisplayName)
                {
                    Label = null;
                }
            }
            PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithWritableLabel.LabelPropertyDescriptor => LabelPropertyDescriptor;
            /// <summary>
            /// Built with ??= on first access and then reused by every instance; PropertyCollection
            /// reads it while holding the type lock.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection => specificProperties ??=
                [
                    IndexPropertyDescriptor,
                    LabelPropertyDescriptor,
                ];
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    // The lock on the type makes the first build of both static lists happen once
                    // even when several threads ask for the properties at the same time.
                    lock (typeof (Condition)) {
                        if (inheritedProperties == null) {
                            inheritedProperties =
                            [
                                TargetNodePropertyDescriptor,
                            ];
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            /// <summary>
            /// GetSwitchCondition pairs a link with a SwitchCondition by Index. When Index changes,
            /// every SwitchCondition whose Link is this one has its self-verify cache invalidated,
            /// because its pairing may have changed.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == IndexPropertyMetadata)
                {
                    this.ReferersOfType<SwitchCondition>()
                        .Where(e => e.Link == this)
                        .Apply(o => o.InvalidateSelfVerifyCache());
                }
            }
            /// <summary>
            /// Conditions are matched in a merge by parent and Index, so Condition 2 of a node in
            /// one model matches Condition 2 of the same node in the other.
            /// </summary>
            protected override MergeId InnerGetMergeId() =>
                new MergeId(GetParent(), Index);
            /// <summary>
            /// Returns true because MovePriorityDown handles the last condition itself, either by
            /// trading with an Otherwise link or by doing nothing.
            /// </summary>
            public override bool CanMovePriorityDown()
            {
                return true;
            }
            public override bool CanMovePriorityUp()
            {
                // Index 1 is the first priority, so only indices of 2 or more can move up.
                return Index > 1;
            }
            /// <summary>
            /// When a sibling has Index+1, the two swap indices: 2 and 3 become 3 and 2, and this
            /// link is returned. When there is no such sibling but an Otherwise exists, the
            /// Otherwise is deleted, this condition takes its target, and a new Otherwise pointing
            /// at this condition's old target is returned, so callers must use the returned link.
            /// When there is neither, nothing changes.
            /// </summary>
            public override AbstractSwitchLink MovePriorityDown()
            {
                DebugExtensions.MustBeTrue(CanMovePriorityDown());

                var nextCondition = SourceNode!.Links
                    .OfType<Condition>()
                    .FirstOrDefault(l => l.Index == (Index + 1));

                if (nextCondition != null)
                {
                    // For a moment two conditions share the same Index; the next line restores
                    // distinct values.
                    Index++;
                    nextCondition.Index--;
                }
                else
                {
                    // SingleOrDefault throws if the node has more than one Otherwise link.
                    var otherwise = SourceNode.Links.OfType<Otherwise>().SingleOrDefault();
                    if (otherwise != null)
                    {
                        // Both targets are read before the Delete call, so the values used
                        // afterwards do not depend on the deleted link.
                        var nextTargetNode = otherwise.TargetNode;
                        var thisTargetNode = TargetNode!;
                        otherwise.Delete();

                        TargetNode = nextTargetNode;
                        // This condition keeps its Index but now leads to what was the Otherwise
                        // target.
                        return new Otherwise(SourceNode!, thisTargetNode);
                    }
                }

                return this;
            }
            /// <summary>
            /// Swaps Index with the sibling that has Index-1, for example 3 and 2 become 2 and 3.
            /// If no such sibling exists, nothing changes. It returns this link in both cases.
            /// </summary>
            public override AbstractSwitchLink MovePriorityUp()
            {
                DebugExtensions.MustBeTrue(CanMovePriorityUp());

                var nextCondition = SourceNode!.Links
                    .OfType<Condition>()
                    .FirstOrDefault(l => l.Index == (Index - 1));

                if (nextCondition != null)
                {
                    Index--;
                    nextCondition.Index++;
                }

                return this;
            }
            /// <summary>
            /// Before the link is removed, every other Condition is placed in an array slot equal
            /// to its Index and the later ones are shifted down to close the gap. Example:
            /// conditions 1, 2 and 3 with 2 being deleted give slots [-, c1, empty, c3]; slot 2
            /// turns shifting on and c3 becomes 2.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();

                var sourceConditions = new Condition[SourceNode!.Links.Count + 1]; // count is (max index + 1) because first link is index 1 not 0.

                foreach (var link in SourceNode.Links.OfType<Condition>())
                {
                    if (link != this)
                    {
                        // This relies on each Index lying between 1 and Links.Count; a larger
                        // Index would fall outside the array.
                        sourceConditions[link.Index] = link;
                    }
                }

                // Shifting starts at the first empty slot from index 1 on; each condition after it
                // drops by exactly one. Slot 0 is never read.
                var shift = false;
                for (var i = 1; i < sourceConditions.Length; i++)
                {
                    if (shift && (sourceConditions[i] != null))
                    {
                        sourceConditions[i].Index--;
                    }

                    // The check comes after the decrement, so the empty slot itself changes
                    // nothing and only the conditions after it move.
                    if (sourceConditions[i] == null)
                    {
                        shift = true;
                    }
                }
            }
            /// <summary>
            /// For a Switch source, the Label is used first, then the text of the paired
            /// SwitchCondition value, and otherwise the plain "Condition N". Example: Index 2 with
            /// Label " x " gives "2 (x)". A link from any other node type always gets "Condition
            /// N".
            /// </summary>
            public string GetDisplayNameOverride()
            {
                if (SourceNode is Nodes.Switch)
                {
                    if (!String.IsNullOrWhiteSpace(Label))
                    {
                        return GetNameWithText(Index, Label);
                    }

                    // The null-conditional chain gives null when there is no paired condition or
                    // it has no value, which leads to the fallback below.
                    var switchCondition = GetSwitchCondition()?.Value?.GetText();
                    if (switchCondition != null)
                    {
                        return GetNameWithText(Index, switchCondition);
                    }
                }

                return GetNameWithoutCondition(Index);
            }
            /// <summary>
            /// Returns the first condition of the source Switch whose Link has the same Index as
            /// this link; the match is by Index, not by reference. It returns null when the source
            /// is not a Switch, when the switch has no Conditions collection, or when no condition
            /// matches.
            /// </summary>
            public SwitchCondition? GetSwitchCondition()
            {
                if (SourceNode is not Nodes.Switch sourceSwitch)
                {
                    return null;
                }
                if (sourceSwitch.Conditions == null)
                {
                    return null;
                }
                foreach (var condition in sourceSwitch.Conditions)
                {
                    if (condition.Link?.Index == Index)
                    {
                        return condition;
                    }
                }
                return null;
            }
            private string GetNameWithText(int index, string condition)
            {
                // Text that is empty or only whitespace falls back to the plain name; other text
                // is trimmed before being wrapped in parentheses.
                return !String.IsNullOrWhiteSpace(condition) ?
                $"{index} ({condition.Trim()})" :
                GetNameWithoutCondition(index);
            }
            /// <summary>
            /// Static so that callers can build the default name from an index alone, without an
            /// instance.
            /// </summary>
            public static string GetNameWithoutCondition(int index)
            {
                return $"Condition {index}";
            }
            #endregion
        }
        public sealed partial class Cycle : AbstractLink, IConnector
        {
            /// <summary>
            /// The lambda reads Metadata each time the sequence is used, so later changes to the
            /// collection are visible.
            /// </summary>
            ISequence<IMetadata> IConnector.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            /// <summary>
            /// A link without text resources yields an empty sequence instead of null.
            /// </summary>
            IEnumerable<ITextResource> IConnector.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            /// <summary>
            /// New metadata is created with this link as its parent.
            /// </summary>
            T IConnector.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
            /// <summary>
            /// The Culture enumeration value is turned into a CultureInfo before delegating.
            /// </summary>
            void IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
            void IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
            /// <summary>
            /// The display name is the label of the shared kind instance, so every Cycle shows the
            /// same text.
            /// </summary>
            public sealed override AbstractLinkKind AbstractLinkKind => AbstractLinkKind<Kind>.Instance;
            public sealed override string DisplayName => AbstractLinkKind.LinkLabel;
            #region Default Constructors and Event Stubs
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only intermediate objects can be children, and only in the Metadata collection.
                // For any other type the method calls the check and yields no collection.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Text resources come first, then metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// Lets a caller pass a node directly; the cast selects the IParent constructor below.
            /// </summary>
            public Cycle(AbstractNode parent, AbstractNode targetNode) : this((Interfaces.IParent<AbstractLink>) parent, targetNode) { }
            [ModelAPIConstructor]
            public Cycle(Interfaces.IParent<AbstractLink> parent, AbstractNode targetNode):
            base(parent,targetNode)
            {
                // The write lock is held while OnAfterInit runs, and the finally block releases it
                // even if initialisation throws.
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            private Cycle(ObjectKey key) : base(key) {}
            /// <summary>
            /// Cycle has no fields of its own, so nothing is read after the base constructor.
            /// </summary>
            public Cycle(IUndoDeserializer reader) : base(reader) {
            }
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new CycleScopeEntry(parent, context, this);
            protected override ScopeCache CreateTopLevelScopeEntriesCache() => new CycleScopeCache(this);
            #endregion
        }
        public sealed partial class False : AbstractLink, IConnector
        {
            /// <summary>
            /// The Metadata sequence is evaluated lazily through the lambda, as in the other
            /// connectors.
            /// </summary>
            ISequence<IMetadata> IConnector.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            IEnumerable<ITextResource> IConnector.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            T IConnector.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
            void IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
            void IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
            /// <summary>
            /// Every False link shares one kind instance and shows that kind's label as its name.
            /// </summary>
            public sealed override AbstractLinkKind AbstractLinkKind => AbstractLinkKind<Kind>.Instance;
            public sealed override string DisplayName => AbstractLinkKind.LinkLabel;
            #region Default Constructors and Event Stubs
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Intermediate objects map to the Metadata collection; any other type gets the
                // check call and no collection.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
            public False(AbstractNode parent, AbstractNode targetNode) : this((Interfaces.IParent<AbstractLink>) parent, targetNode) { }
            [ModelAPIConstructor]
            public False(Interfaces.IParent<AbstractLink> parent, AbstractNode targetNode):
            base(parent,targetNode)
            {
                // OnAfterInit runs inside the write lock, which the finally block always releases.
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            private False(ObjectKey key) : base(key) {}
            /// <summary>
            /// No fields of its own are read back beyond what the base constructor reads.
            /// </summary>
            public False(IUndoDeserializer reader) : base(reader) {
            }
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new FalseScopeEntry(parent, context, this);
            protected override ScopeCache CreateTopLevelScopeEntriesCache() => new FalseScopeCache(this);
            #endregion
        }
        public sealed partial class Named : AbstractLink, IConnector, global::ServiceStudio.Model.Interfaces.IDecisionConnector, Interfaces.IObjectWithWritableName
        {
            /// <summary>
            /// Backing field for Name; it is written directly by deserialization and attribute
            /// loading, and through SetName everywhere else.
            /// </summary>
            private string? _name;
            /// <summary>
            /// Static accessors that let the undo change record read and restore _name without
            /// going through SetName.
            /// </summary>
            private static readonly Func<Named, string?> _nameGetter;
            private static readonly Action<Named, string?> _nameSetter;
            /// <summary>
            /// Per-instance cache of the combined property list, built on first use.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            ISequence<IMetadata> IConnector.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            IEnumerable<ITextResource> IConnector.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            T IConnector.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
            void IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
            void IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
            /// <summary>
            /// The interface setter goes through the public SetName, so it uses the PropertyChanged
            /// reason and does no clash resolution.
            /// </summary>
            string global::ServiceStudio.Model.Interfaces.IDecisionConnector.Name { get { return Name; } set { SetName(value); } }
            public sealed override AbstractLinkKind AbstractLinkKind => AbstractLinkKind<Kind>.Instance;
            /// <summary>
            /// The value is normalised first, and only an External set is passed through NameClash.
            /// If the result equals the current name, nothing happens: no lock, no undo entry and
            /// no events. Otherwise, under the write lock, the before-change hook runs unless the
            /// ESpace skips it, an undo change is recorded, the field is assigned, and a property
            /// update is raised.
            /// </summary>
            private void SetName(string? value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.External) {
                    value = NameClash(this, value);
                }
                if (_name != value) {
                    EnterWriteLock();
                    try {
                        // The ! operator assumes the link already belongs to an ESpace when its
                        // name changes.
                        if (!OwnerESpace!.SkipOnBeforeNameChange) {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // The change record is created before the assignment, so the getter still
                        // sees the old name.
                        Operations.CreateChangeField<Named, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            public sealed override string? Name => _name;
            /// <summary>
            /// Uses the PropertyChanged reason, so names set this way are not checked against other
            /// names.
            /// </summary>
            public void SetName(string value) => SetName(value, SetReason.PropertyChanged);
            public override bool SupportsFind => true;
            #region Default Constructors and Event Stubs
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
            /// <summary>
            /// The base properties plus Name, copied into an array once and reused.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties => properties ??=
                base.Properties.Concat(
                [
                    NamePropertyDescriptor,
                ]).ToArray();
            public override PropertyDescriptors.PropertyDescriptor? GetPropertyByName(string name)
            {
                // Name is answered here without asking the base class.
                if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; }
                return base.GetPropertyByName(name);
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// Builds the field accessors, the Name metadata and the descriptor once per type. The
            /// descriptor reads through Name and writes through SetName, so edits made through it
            /// get normalisation, undo and events.
            /// </summary>
            static Named()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
                Func<Named, string> nameGetter = obj => obj.Name;
                Action<Named, string> nameSetter = (obj, val) => obj.SetName(val);
                NamePropertyDescriptor = new PropertyDescriptors.NamePropertyDescriptor<Named>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => NamePropertyMetadata,
                    nameGetter,
                    nameSetter);
            }
            public Named(AbstractNode parent, string name, AbstractNode targetNode) : this((Interfaces.IParent<AbstractLink>) parent, name, targetNode) { }
            [ModelAPIConstructor]
            public Named(Interfaces.IParent<AbstractLink> parent, string name, AbstractNode targetNode):
            base(parent,targetNode)
            {
                // SetName runs under the write lock before OnAfterInit, so the name is in place
                // when initialisation completes.
                EnterWriteLock();
                try {
                    SetName(name);
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            private Named(ObjectKey key) : base(key) {}
            public Named(IUndoDeserializer reader) : base(reader) {
                // Reads the name right after the base fields, in the same position where Serialize
                // writes it.
                reader.Read(out _name);
            }
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The name is written after the base data, and only when the writer asks for this
                // property.
                if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
            }
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Assigns the field directly, so loading records no undo entry and raises no
                // update.
                _name = loader.GetString(NamePropertyMetadata);
            }
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The attribute is added only when the saver says this property should be saved
                // for this object.
                if (saver.ShouldSave(this, NamePropertyMetadata)) {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
            }
            /// <summary>
            /// After a merge, an update is raised for Name only if the merge set it.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
            }
            /// <summary>
            /// Runs the base merge, then copies the foreign object's name with the Merge reason,
            /// which skips clash resolution. If the name is to be skipped, it is added to
            /// skippedProperties and the method returns early.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var namedMatch = (Named) Match.ForeignObject;

                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                    return;
                }
                SetName(namedMatch.Name, SetReason.Merge);
            }
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new NamedScopeEntry(parent, context, this);
            protected override ScopeCache CreateTopLevelScopeEntriesCache() => new NamedScopeCache(this);
            #endregion
            /// <summary>
            /// A Named link must have a name; the name cannot be left empty as optional.
            /// </summary>
            bool Interfaces.IObjectWithWritableName.NameIsOptional => false;
        }
    }
}
