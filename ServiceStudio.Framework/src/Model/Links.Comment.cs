/*
 * Defines the comment and condition links of a node graph and their abstract switch-link base, and
 * exposes them through BridaNia model interfaces by explicit implementations that forward to the
 * ServiceStudio members. Label and Index edits all run one path: the public setter calls a private
 * Set method, which takes the write lock, records an undo change through static getter and setter
 * delegates, writes the field and raises a property update. Labels are normalized before that. The
 * binary undo reader and the XML attribute loader assign the fields directly, while merging goes
 * through the Set methods. A Condition's Index orders it among the Condition links of its source
 * node, and the Move methods renumber those siblings to place one condition first, last, before or
 * after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        public abstract partial class AbstractSwitchLink : AbstractLink, BridaNia.Model.IConnector, BridaNia.Model.Logic.IActionConnector, BridaNia.Model.Processes.IProcessConnector
        {
            #region IConnector interface

            /// <summary>
            /// A new wrapper is built on every read. The delegate `() =&gt; Metadata` is handed
            /// over in place of the collection, so the wrapper reaches the link's own metadata
            /// through it. The identity projection `c =&gt; c` works because every AbstractMetadata
            /// is exposed as an IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata
            {
                get
                {
                    return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(
                        () => Metadata,
                        c => c);
                }
            }

            /// <summary>
            /// When the link has no TextResources object, this returns an empty sequence instead of
            /// null. Interface callers can therefore enumerate the result without a null check.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources
            {
                get => TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
            }

            /// <summary>
            /// Creates metadata of the requested type through the model factory, with this link as
            /// the parent and null in the second slot. The name and managedBy values are passed
            /// through unchanged.
            /// </summary>
            T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// The interface supplies the BridaNia Culture enumeration, while the model method
            /// takes a CultureInfo. ToCultureInfo converts between the two before the call is
            /// forwarded.
            /// </summary>
            void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Forwards under the model's own name for the operation; both arguments pass through
            /// untouched.
            /// </summary>
            void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion
            /// <summary>
            /// Each concrete switch link supplies its kind here. Condition, for example, returns
            /// the singleton for its Kind type.
            /// </summary>
            public abstract AbstractSwitchLinkKind AbstractSwitchLinkKind { get; }

            /// <summary>
            /// Sealed so that switch links cannot report a different general link kind from their
            /// switch kind. Reading AbstractLinkKind therefore always yields the object returned by
            /// AbstractSwitchLinkKind.
            /// </summary>
            public sealed override ServiceStudio.Model.AbstractLinkKind AbstractLinkKind { get => AbstractSwitchLinkKind; }
        }
        public sealed partial class Comment : AbstractLink, BridaNia.Model.IConnector, BridaNia.Model.Logic.IActionConnector, BridaNia.Model.Processes.IProcessConnector, BridaNia.Model.Processes.Nodes.ICommentConnector, BridaNia.Model.Logic.Nodes.ICommentConnector, Interfaces.IObjectWithWritableLabel
        {

            /// <summary>
            /// Describes Label to the property system as a text property. The metadata is supplied
            /// through a lambda, so it is read when the descriptor asks for it rather than when
            /// this field is initialized. Writes made through the descriptor go to the public Label
            /// setter, so they get normalization, undo and update notification like any other edit.
            /// </summary>
            private static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor LabelPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<Links.Comment>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, (obj) => null, null),
                    (vm) => LabelPropertyMetadata,
                    _labelGetter,
                    (obj, val) => obj.Label = val,
                    false);
            #region IConnector interface

            /// <summary>
            /// Comment derives from AbstractLink directly rather than from the switch base, so it
            /// carries its own copy of the metadata adapter. It behaves the same way as the switch
            /// link's version.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata
            {
                get
                {
                    return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(
                        () => Metadata,
                        c => c);
                }
            }

            /// <summary>
            /// Creates metadata under this comment link, in the same way as the switch link does.
            /// </summary>
            T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion
            #region ICommentConnector members

            #region Label
            /// <summary>
            /// Both comment-connector interfaces, for logic and for process flows, declare a Label.
            /// Each is mapped to the single public Label, so a write through either one goes
            /// through SetLabel.
            /// </summary>
            string BridaNia.Model.Logic.Nodes.ICommentConnector.Label { get => Label; set => Label = value; }
            #endregion

            /// <summary>
            /// Same mapping for process flows. A label set here is the one the logic interface
            /// reads back.
            /// </summary>
            string BridaNia.Model.Processes.Nodes.ICommentConnector.Label { get => Label; set => Label = value; }
            #endregion
            /// <summary>
            /// A comment link is not a switch link, so it reports the generic singleton for its own
            /// Kind directly.
            /// </summary>
            public sealed override ServiceStudio.Model.AbstractLinkKind AbstractLinkKind { get =>  AbstractLinkKind<Kind>.Instance; }
        }
        public sealed partial class Condition : AbstractSwitchLink, BridaNia.Model.IConnector, BridaNia.Model.Logic.IActionConnector, BridaNia.Model.Processes.IProcessConnector, Interfaces.IObjectWithWritableLabel
        {
            #region IConnector interface

            /// <summary>
            /// Because Condition lists IConnector again in its base list, these explicit members
            /// re-implement the interface. They are the ones reached through it, in place of the
            /// inherited ones, and they behave the same.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata
            {
                get
                {
                    return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(
                        () => Metadata,
                        c => c);
                }
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources
            {
                get => TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
            }

            T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion
            #region Order
            /// <summary>
            /// Renumbers every Condition link leaving the same source node to 1, 2, 3 … in the
            /// order given by getOrder. Links of other types on that node are ignored. Any gaps or
            /// duplicates in the old indices are gone afterwards.
            /// </summary>
            private void SetConditionsOrder(Func<Condition, int> getOrder)
            {
                int order = 1;
                // OrderBy computes all sort keys before it yields the first element, so the Index
                // writes in the loop cannot change the order being walked. It is also a stable
                // sort, so equal keys keep their link order.
                foreach (var conditionNode in SourceNode.Links.OfType<Condition>().OrderBy(getOrder))
                {
                    // Each write goes through SetIndex. Only a condition whose number actually
                    // changes records an undo step and raises an update.
                    conditionNode.Index = order++;
                };
            }
            /// <summary>
            /// Produces the sort key for the reordering. Every other condition gets twice its
            /// index, which is even, while the moving condition gets twice the sibling's index plus
            /// or minus one, which is odd. The moving condition therefore lands directly beside the
            /// sibling with no tie. Example with siblings at 1, 2, 3 and this at 4, moving after
            /// index 1: the keys are 2, 4, 6 and 3, so the new order is the first sibling, this,
            /// then the other two.
            /// </summary>
            private int GetRelativeOrder(Condition cond, Condition sibling, int offset)
            {
                // updating conditions: the order is multiplied by 2, the updated condition gets an offset. 
                const int multiplier = 2;
                return (cond == this)
                    ? (multiplier * sibling.Index) + offset
                    : multiplier * cond.Index;
            }
            /// <summary>
            /// Adjusts the order of the remaining switch conditions to accommodate this one. The Condition will be positioned after the sibling node.
            /// </summary>
            /// <param name="sibling">The switch condition preceding the current</param>
            internal void MoveConditionAfter(Condition sibling)
            {
                // Example: with conditions at 1, 2, 3, 4 and this at 1, moving after the one at 3
                // gives keys 3*2+... namely this 7 and the others 4, 6, 8. The result is 2→1, 3→2,
                // this→3, 4→4.
                SetConditionsOrder(c => GetRelativeOrder(c, sibling, 1));
            }
            /// <summary>
            /// Adjusts the order of the remaining switch conditions to accommodate this one. The Condition will be positioned before the sibling node.
            /// </summary>
            /// <param name="sibling">The switch condition following the current</param>
            internal void MoveConditionBefore(Condition sibling)
            {
                // Example: with this at 4, moving before the one at 2 gives this the key 2*2-1=3
                // and the others 2, 4, 6. The renumbered order is 1, this, old 2, old 3.
                SetConditionsOrder(c => GetRelativeOrder(c, sibling, -1));
            }
            /// <summary>
            /// Adjusts the order of the remaining switch conditions to accommodate this one. The Condition will be positioned  at the start.
            /// </summary>
            internal void MoveConditionToStart()
            {
                // no nodes to change: left terminal or single condition
                if (Index == 1)
                {
                    return;
                }
                // The query is lazy and is filtered while Apply walks it. Each condition is tested
                // before it is incremented and is not visited again, and this condition's Index
                // does not change until afterwards. So the filter always compares against the old
                // position.
                var connections = SourceNode.Links.OfType<Condition>().Where(l => l.Index < Index);
                // Every condition ahead of this one shifts back by one, which frees position 1.
                // Example: with this at 3, the conditions at 1 and 2 become 2 and 3, and then this
                // becomes 1.
                connections.Apply(l => l.Index++);
                // Indices that ran from 1 to n before still run from 1 to n afterwards. Only the
                // conditions up to the old position are touched.
                Index = 1;
            }
            /// <summary>
            /// Adjusts the order of the remaining switch conditions to accommodate this one. The Condition will be positioned at the end.
            /// </summary>
            internal void MoveConditionToEnd()
            {
                // This query is lazy too, and IsEmpty, Max and Apply each enumerate it again. All
                // three see the same set because this condition's Index stays put until the last
                // line.
                var connections = SourceNode.Links.OfType<Condition>().Where(l => l.Index > Index);
                // An empty result means no condition follows this one, so it is already last and
                // nothing is renumbered.
                if (connections.IsEmpty())
                {
                    return;
                }
                // The highest index is captured before the decrement; reading it afterwards would
                // give a value one too low. Example: with this at 2 among 1 to 4, topIndex is 4,
                // the conditions at 3 and 4 become 2 and 3, and this takes 4.
                var topIndex = connections.Max(l => l.Index);
                connections.Apply(l => l.Index--);
                Index = topIndex;
            }
            #endregion
            /// <summary>
            /// Condition reports the singleton switch-link kind for its own Kind type. The sealed
            /// base property turns that into the general link kind.
            /// </summary>
            public sealed override Links.AbstractSwitchLinkKind AbstractSwitchLinkKind { get => Links.AbstractSwitchLinkKind<Kind>.Instance; }
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class Links
    {
        public abstract partial class AbstractSwitchLink
        {
            #region Actions

            #endregion
            #region Private variables

            #endregion
            #region Constructors

            /// <summary>
            /// Convenience overload. A node is accepted as the parent by casting it to
            /// IParent&lt;AbstractLink&gt;; a node that does not implement that interface fails the
            /// cast with InvalidCastException.
            /// </summary>
            protected AbstractSwitchLink(AbstractNode parent, AbstractNode targetNode) : this((IParent<AbstractLink>)parent, targetNode)
            {
            }

            /// <summary>
            /// The base constructor attaches the link to its parent and target. The write lock is
            /// then entered and released, with the finally block guaranteeing the release even if
            /// something inside throws.
            /// </summary>
            protected AbstractSwitchLink(IParent<AbstractLink> parent, AbstractNode targetNode) : base(parent, targetNode)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            // For the Object Keys
            protected AbstractSwitchLink(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }
    
            /// <summary>
            /// Rebuilds the base state from an undo stream. The subclasses then read their own
            /// fields in the same order they write them.
            /// </summary>
            protected AbstractSwitchLink(Undo.IUndoDeserializer reader) : base(reader)
            {
            }
        }
        public sealed partial class Comment
        {
            /// <summary>
            /// Stored label as normalized by SetLabel; it may be null. Loading and deserialization
            /// write it directly without normalizing.
            /// </summary>
            private string _label;
            /// <summary>
            /// Per-instance cache of the descriptor list, built on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// These three lists are filled lazily by the property-collection getters further down.
            /// PropertyCollection fills its two under a lock shared by all comments.
            /// </summary>
            private List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region Properties

            #region Label
            /// <summary>
            /// The public setter passes PropertyChanged as the reason, so ordinary edits are tagged
            /// differently from the Merge path.
            /// </summary>
            public string Label
            {
                get { return _label; }
                set { SetLabel(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// A value that normalizes to the current label, such as a repeat assignment, leaves
            /// the link untouched: no lock, no undo record and no update event.
            /// </summary>
            private void SetLabel(string value, SetReason reason)
            {
                // The comparison below runs on the normalized value, so inputs that differ only in
                // what the normalizer changes count as equal.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_label != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo record is created before the assignment, while _labelGetter
                        // still returns the old label. It also receives the setter needed to write
                        // a value back later.
                        Undo.Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        _label = value;
                        // Listeners are notified while the write lock is still held, after the
                        // field already holds the new label.
                        OnPropertyUpdate(LabelPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            /// A comment link is displayed by its label, so a null label gives a null display name.
            /// </summary>
            public sealed override string DisplayName { get { return Label; } }

            #endregion

            #region Visitor

            /// <summary>
            /// Double dispatch: the concrete type selects the visitor's Visit overload for Comment.
            /// The attribute stops debuggers from stepping into this forwarding code.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Recursive visitors get Comment-specific enter and exit callbacks. The enter result
            /// is returned to the caller that walks the tree.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Property Descriptors

            /// <summary>
            /// Reads the field directly with no normalization or locking. Undo and the descriptor
            /// use this delegate to get the stored value.
            /// </summary>
            private static readonly System.Func<Links.Comment, string> _labelGetter = (obj) => obj._label;

            /// <summary>
            /// Label is declared as browsable and not translatable. The flag noted as
            /// native-plugin-only stays false, and the trailing arguments mark it as not
            /// serialization-excluded and not sensitive.
            /// </summary>
            private static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata("Label", "Label", false/*optional*/, string.Empty,
                        false/*translatable*/, false/*isIdentifier*/, false /*memberAttribute*/, false /*Seems to only be true in native plugin type properties*/, true /*browsable*/, false /*isLoadedByDependency*/, false /*notSerializable*/, false/*sensitive*/, false /*workspaceSpecific*/,
                        false/*group*/, false/*isDataMemberOfGroup*/, false /*enforceWriteProtectionByPropertyShield*/, false, false /*isHighAvailabilityProperty*/, null);

            /// <summary>
            /// The base descriptors come first and Label is appended last. The combined array is
            /// cached on first use and returned as the same instance afterwards.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (this.properties == null)
                    {
                        // ToArray materializes the concatenation at once, so the cache holds a
                        // fixed snapshot rather than a query that would run again on every
                        // enumeration.
                        this.properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                             LabelPropertyDescriptor
                        }).ToArray();
                    }

                    return this.properties;
                }
            }

            /// <summary>
            /// Label is matched by its descriptor's name before deferring to the base lookup. A
            /// name the base does not know either is left to the base to handle.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == LabelPropertyDescriptor.Name)
                {
                    return LabelPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            #endregion

            #region Possible children

            /// <summary>
            /// Because this is an iterator, none of the body runs until enumeration begins. Asking
            /// for IIntermediateObject yields only the metadata collection; any other type is
            /// passed to the type check and the sequence ends empty.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Comments own exactly two child collections, text resources and metadata, and they
            /// are yielded in that order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractLink.MetadataCollectionMetadata;
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Convenience overload that casts the node to the link-parent interface and delegates
            /// to the model API constructor.
            /// </summary>
            public Comment(AbstractNode parent, AbstractNode targetNode) : this((IParent<AbstractLink>)parent, targetNode)
            {
            }

            [ModelAPIConstructor]
            public Comment(IParent<AbstractLink> parent, AbstractNode targetNode) : base(parent, targetNode)
            {
                EnterWriteLock();
                try
                {
                    // Initialization hooks run while the write lock is held. The lock is released
                    // in the finally block even if OnAfterInit throws.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // For the Object Keys
            private Comment(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Reads the label straight into the field after the base data, without normalization,
            /// undo or events. The read must come in the same position as the write in Serialize.
            /// </summary>
            public Comment(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _label);
            }

            /// <summary>
            /// The label is written after the base data and only when the writer accepts its
            /// metadata.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(LabelPropertyMetadata))
                {
                    writer.Write(_label);
                }
            }

            /// <summary>
            /// Loads base attributes first and then sets the label field directly, so loading
            /// neither records undo steps nor raises updates.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _label = loader.GetString(LabelPropertyMetadata);
            }

            /// <summary>
            /// The label attribute is added only when the saver decides the value should be saved.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, LabelPropertyMetadata))
                {
                    saver.AddAttribute(LabelPropertyMetadata, _label);
                }
            }

            #endregion

            #region Object Events

            /// <summary>
            /// Once a merge has assigned fields, this raises the update event that the direct
            /// assignments skipped, and only for properties the merge reports as set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(LabelPropertyMetadata))
                {
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
            }

            #endregion

            #region Merging

            /// <summary>
            /// Copies mergeable properties from the matched foreign object after the base has
            /// handled its own.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The matched object is cast to Comment, which fails with InvalidCastException if
                // the match is of another type.
                var targetE = (Links.Comment) Match.ForeignObject;
                // A skipped Label is added to skippedProperties so the caller knows it was left
                // out, and the local value is kept.
                if (Match.SkipProperty(LabelPropertyMetadata))
                {
                    skippedProperties.Add(LabelPropertyMetadata);
                }
                else
                {
                    // The merge goes through SetLabel with the Merge reason, so the incoming label
                    // is normalized and recorded for undo like any other edit.
                    SetLabel(targetE.Label, SetReason.Merge);
                }
            }

            #endregion

            #region RefreshState    
            /// <summary>
            /// When the label was set, a label equal to the default display name is cleared before
            /// the base refresh runs. The base then sees the cleaned value.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                if(wasSet(LabelPropertyMetadata))
                {
                    ((Interfaces.IObjectWithWritableLabel) this).CleanDefaultLabel();
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// Compares the label with the base DisplayName. On a match the label is set to null
            /// through the public setter, which records undo and raises an update.
            /// </summary>
            void Interfaces.IObjectWithWritableLabel.CleanDefaultLabel()
            {
                if (Label == base.DisplayName)
                {
                    Label = null;
                }
            }

            /// <summary>
            /// Lets code that works on writable labels reach the same static descriptor that
            /// Properties and GetPropertyByName return.
            /// </summary>
            PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithWritableLabel.LabelPropertyDescriptor
            {
                get { return LabelPropertyDescriptor; }
            }

            #endregion

            #region Scope

            /// <summary>
            /// Scope queries see a comment through a comment-specific entry that is built around
            /// the given parent, context and this link.
            /// </summary>
            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
            {
                return new CommentScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The cache for top-level scope entries is comment-specific as well.
            /// </summary>
            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new CommentScopeCache(this);
            }

            #endregion

            #region Specific and Inherited Properties

            /// <summary>
            /// Built on first access and cached. Label is the only property specific to Comment.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        this.specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                                         {
                                             LabelPropertyDescriptor                                                    };
                    }
                    return this.specificProperties;
                }
            }

            /// <summary>
            /// The full list puts the inherited target-node descriptor first and the specific ones
            /// after it, and CustomizePropertiesOrder can then rearrange them.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock is the Comment type object, so the lazy build of these per-instance
                    // lists is serialized across all comment links, not just this one.
                    lock (typeof(Links.Comment))
                    {
                        if (inheritedProperties == null)
                        {
                            this.inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                                       {
                                           AbstractLink.TargetNodePropertyDescriptor                                                    };
                        }

                        if (this.propertyCollection == null)
                        {
                            this.propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();

                            this.propertyCollection.AddRange(this.inheritedProperties);

                            this.propertyCollection.AddRange(this.SpecificPropertyCollection);

                            // The order is adjusted once, when the list is built; later reads
                            // return the cached list unchanged.
                            CustomizePropertiesOrder(this.propertyCollection);
                        }

                        return this.propertyCollection;
                    }
                }
            }

            #endregion
        }
        public sealed partial class Condition
        {
            /// <summary>
            /// Position among the Condition links of the source node, normally counted from 1. Zero
            /// until assigned.
            /// </summary>
            private int _index;
            private string _label;
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;

            #region Properties

            #region Index

            /// <summary>
            /// The setter is private, so outside code can only move a condition through the Move
            /// methods or the constructor.
            /// </summary>
            public int Index
            {
                get { return _index; }
                private set { SetIndex(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Works like SetLabel but without normalization. An unchanged index records no undo
            /// step and raises no event, which SetConditionsOrder relies on to touch only moved
            /// conditions.
            /// </summary>
            private void SetIndex(int value, SetReason reason)
            {
                if (_index != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _indexGetter, _indexSetter, IndexPropertyDescriptor.PropertyCSharpType);
                        _index = value;
                        OnPropertyUpdate(IndexPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion
            #region Label

            public string Label
            {
                get { return _label; }
                set { SetLabel(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Normalizes and compares in the same way as Comment's label, with its own getter,
            /// setter and metadata.
            /// </summary>
            private void SetLabel(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_label != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        _label = value;
                        OnPropertyUpdate(LabelPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            /// Unlike Comment, the display name is not the label; it comes from
            /// GetDisplayNameOverride.
            /// </summary>
            public sealed override string DisplayName { get { return GetDisplayNameOverride(); } }

            #endregion

            #region Visitor

            /// <summary>
            /// Double dispatch to the visitor's Condition overload, with the same debugger
            /// attribute as the comment link.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Property Descriptors

            /// <summary>
            /// Static delegates that bypass the property setters. Undo uses the getter and setter
            /// pairs to read and restore field values without recording a new change.
            /// </summary>
            private static readonly System.Func<Links.Condition, int> _indexGetter = (obj) => obj._index;
            private static readonly System.Action<Links.Condition, int> _indexSetter = (obj, val) => obj._index = val;
            private static readonly System.Func<Links.Condition, string> _labelGetter = (obj) => obj._label;
            private static readonly System.Action<Links.Condition, string> _labelSetter = (obj, val) => obj._label = val;

            /// <summary>
            /// Index is not browsable and is flagged as a high-availability property. The fifth
            /// argument, in the slot the comment metadata marks as translatable, is true here.
            /// </summary>
            private static readonly PropertyMetadata IndexPropertyMetadata = new PropertyMetadata("Index", "Index", false/*optional*/, string.Empty,
                        true, false/*isIdentifier*/, false /*memberAttribute*/, false /*Seems to only be true in native plugin type properties*/, false /*browsable*/, false /*isLoadedByDependency*/, false /*notSerializable*/, false/*sensitive*/, false /*workspaceSpecific*/,
                        false/*group*/, false/*isDataMemberOfGroup*/, false /*enforceWriteProtectionByPropertyShield*/, false, true /*isHighAvailabilityProperty*/, null);
            /// <summary>
            /// Unlike the comment's label, the fifth (translatable) argument is true for a
            /// condition's label.
            /// </summary>
            private static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata("Label", "Label", false/*optional*/, string.Empty,
                        true, false/*isIdentifier*/, false /*memberAttribute*/, false /*Seems to only be true in native plugin type properties*/, true /*browsable*/, false /*isLoadedByDependency*/, false /*notSerializable*/, false/*sensitive*/, false /*workspaceSpecific*/,
                        false/*group*/, false/*isDataMemberOfGroup*/, false /*enforceWriteProtectionByPropertyShield*/, false, false /*isHighAvailabilityProperty*/, null);

            /// <summary>
            /// The setter is null, so Index cannot be written through the property system, and the
            /// default-value lambda returns 0.
            /// </summary>
            private static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IndexPropertyDescriptor = new PropertyDescriptors.IntegerPropertyDescriptor<Links.Condition>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "Index", "Index", null, null, true, false, false, false, false, false, false, (obj) => 0, null),
                    (vm) => IndexPropertyMetadata,
                    _indexGetter,
                    null);
            private static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor LabelPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<Links.Condition>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, (obj) => null, null),
                    (vm) => LabelPropertyMetadata,
                    _labelGetter,
                    (obj, val) => obj.Label = val,
                    false);

            /// <summary>
            /// The base descriptors come first, followed by Index and then Label, and the array is
            /// cached per instance.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (this.properties == null)
                    {
                        this.properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                             IndexPropertyDescriptor,
                             LabelPropertyDescriptor
                        }).ToArray();
                    }

                    return this.properties;
                }
            }

            /// <summary>
            /// Index and Label are matched by name in that order before deferring to the base
            /// lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == IndexPropertyDescriptor.Name)
                {
                    return IndexPropertyDescriptor;
                }
                else if (name == LabelPropertyDescriptor.Name)
                {
                    return LabelPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            #region Validate Properties

            /// <summary>
            /// Condition adds no checks of its own, so validation is exactly the base's.
            /// </summary>
            protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }
            #endregion

            #endregion

            #region Possible children

            /// <summary>
            /// Same contract as the comment link: intermediate objects map to the metadata
            /// collection, and any other type goes through the type check and yields nothing.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Text resources and then metadata, the same two collections as a comment link.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractLink.MetadataCollectionMetadata;
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Casts the node parent and delegates with the same index and target.
            /// </summary>
            public Condition(AbstractNode parent, int index, AbstractNode targetNode) : this((IParent<AbstractLink>)parent, index, targetNode)
            {
            }

            [ModelAPIConstructor]
            public Condition(IParent<AbstractLink> parent, int index, AbstractNode targetNode) : base(parent, targetNode)
            {
                EnterWriteLock();
                try
                {
                    // Index is assigned through the property inside the lock, so a nonzero index
                    // records an undo change and raises an update. An index of 0 equals the
                    // default field value, so it does neither.
                    Index = index;
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // For the Object Keys
            private Condition(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Reads _index and then _label, matching the order in which Serialize writes them, and
            /// assigns both fields directly.
            /// </summary>
            public Condition(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _index);
                reader.Read(out _label);
            }

            /// <summary>
            /// Index is written before Label, and each is written only when the writer accepts its
            /// metadata.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(IndexPropertyMetadata))
                {
                    writer.Write(_index);
                }
                if (writer.ShouldSerialize(LabelPropertyMetadata))
                {
                    writer.Write(_label);
                }
            }

            /// <summary>
            /// Both fields are assigned directly from attributes, so loading skips normalization,
            /// undo and events.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _index = loader.GetInteger(IndexPropertyMetadata);
                _label = loader.GetString(LabelPropertyMetadata);
            }

            /// <summary>
            /// Index and Label are each saved only when the saver decides the value should be
            /// saved.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, IndexPropertyMetadata))
                {
                    saver.AddAttribute(IndexPropertyMetadata, _index);
                }
                if (saver.ShouldSave(this, LabelPropertyMetadata))
                {
                    saver.AddAttribute(LabelPropertyMetadata, _label);
                }
            }

            #endregion

            #region Object Events

            /// <summary>
            /// Raises the update event for Index and for Label after a merge, each only when the
            /// merge reports that property as set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(IndexPropertyMetadata))
                {
                    OnPropertyUpdate(IndexPropertyMetadata);
                }
                if (wasSet(LabelPropertyMetadata))
                {
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
            }

            #endregion
        }
    }
}
