/*
 * Models an assign flow node that holds a label, an ordered sequence of assignments and a sequence
 * of metadata, and exposes them through the IAssignNode, IFlowNode and IActionNode interfaces. The
 * interface members are thin adapters: they wrap the model sequences in SequenceOfModelObjects
 * views, filter links by V1 type, or forward to the class's own members. Every change to the label
 * or to a child sequence first records an undo change through Operations.CreateChangeField and
 * only then writes the field. Merge reordering, child-collection walking, kind acceptance and
 * collection lookup switch on CollectionIndex for Assignments and Metadata and pass every other
 * index to the base class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using Model = ServiceStudio.Model;
using Merge = ServiceStudio.Merge;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using PluginAPI = ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ModelFeatures = ServiceStudio.ModelFeatures.ModelFeatures;
using ServiceStudio.Properties;
using System.Linq;
using BridaNia.Model.Logic.Nodes;
using ModelProperties = ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.API.V1;
using ModelFactory = ServiceStudio.Model.API.ModelFactory;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        [ConformsTo("BridaNia.ObjectKinds.Assign", typeof(BridaNia.Model.Logic.Nodes.IAssignNode))]
        [ServerCommunications.Attributes.ActionKeyPrefix("AsBk")]
        [ServerCommunications.Attributes.DownloadableObject]
        public sealed partial class Assign : Model.AbstractNode, Model.Interfaces.IObjectWithWritableLabel, BridaNia.Model.Logic.Nodes.IAssignNode
        {
            /// <summary>
            /// Per-instance cache of the property descriptor list. It stays null until Properties
            /// is first read.
            /// </summary>
            private IEnumerable<ModelProperties.PropertyDescriptor> properties;
            /// <summary>
            /// A new wrapper is built on each read. It gets a delegate for Metadata rather than the
            /// sequence itself, and c =&gt; c is the identity conversion from each AbstractMetadata
            /// element to IMetadata.
            /// </summary>
            ISequence<IMetadata> IFlowNode.Metadata => new ServiceStudio.Model.API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            /// <summary>
            /// A node without text resources yields an empty enumeration instead of null, so
            /// callers can iterate without a check.
            /// </summary>
            IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            T IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // Creation is delegated to ModelFactory with this node passed as the first
                // argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }
            void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The enumeration culture is converted to a CultureInfo before the class's own
                // overload handles the translation.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            /// <summary>
            /// Outgoing connectors are the node's Links filtered to those exposing the V1 connector
            /// interface; incoming connectors below apply the same filter to InLinks.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.IActionConnector> IActionNode.Connectors => this.Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>();
            IEnumerable<BridaNia.Model.Logic.IActionConnector> IActionNode.IncomingConnectors => this.InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>();
            /// <summary>
            /// Writes through the interface go to the public Label setter, so they get the same
            /// normalization, undo record and update event.
            /// </summary>
            string IAssignNode.Label { get => this.Label; set => this.Label = value; }
            IActionNode IAssignNode.Target
            {
                // The target is the node at the far end of this node's Sequence link, cast to
                // IActionNode.
                get => (IActionNode)this.GetTarget<Links.Sequence>();
                // Setting the target creates a sequence link to the given node. The value must be
                // an AbstractNode, because it is cast directly.
                set => this.SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value));
            }
            /// <summary>
            /// Same adapter pattern as Metadata, using Assignment as the element type of the model
            /// sequence.
            /// </summary>
            ISequence<IAssignment> IAssignNode.Assignments => new ServiceStudio.Model.API.SequenceOfModelObjects<IAssignment, Assignment>(() => Assignments, c => c);
            /// <summary>
            /// The new assignment is constructed with this node passed to it.
            /// </summary>
            IAssignment IAssignNode.CreateAssignment() => new Assignment(this);

            /// <summary>
            /// Every Assign instance reports the same shared kind singleton.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind => AbstractNodeKind<Kind>.Instance;

            private void SetLabel(string value, SetReason reason)
            {
                // Empty strings and newlines are normalized before the comparison, so values that
                // differ only in this way cause no change.
                value = value.FixEmptyStringAndRemoveNewLines();
                // When the normalized value equals the current label, the method returns without
                // taking the lock, recording undo or raising an update. For example, "A\n" over a
                // current label "A" may normalize to no change, depending on
                // FixEmptyStringAndRemoveNewLines.
                if (_label != value)
                {
                    // The write lock is held across the undo record, the field write and the
                    // update event. Readers therefore never see the field changed without its undo
                    // entry.
                    EnterWriteLock();
                    try
                    {
                        // The undo operation is recorded before the field is written, so it
                        // captures the old label.
                        Operations.CreateChangeField<Nodes.Assign, string>(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        _label = value;
                        OnPropertyUpdate(LabelPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string Label
            {
                get => _label;
                // Public writes always pass SetReason.PropertyChanged.
                set => SetLabel(value, SetReason.PropertyChanged);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the visitor's overload for Nodes.Assign is chosen at compile
                // time here.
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
            public override IEnumerable<ModelProperties.PropertyDescriptor> Properties {
                // Cached on first use. The label is added after the base properties.
                get { return properties ??= base.Properties.Concat(new ModelProperties.PropertyDescriptor[] { LabelPropertyDescriptor }).ToArray(); }
            }
            /// <summary>
            /// Only the label name is resolved locally. Any other name, including unknown ones, is
            /// looked up by the base class.
            /// </summary>
            public override ModelProperties.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == LabelPropertyDescriptor.Name)
                    return LabelPropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Lists every collection that may hold the requested type at any depth. Links are
                // included for intermediate objects because children may sit under link objects.
                if (typeof(Type) == typeof(Assignment))
                    yield return AssignmentsCollectionMetadata;
                else if (typeof(Type) == typeof(Model.Interfaces.IIntermediateObject))
                {
                    yield return AssignmentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return AssignmentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Model.Interfaces.IObjectWithPropertiesReferedByName))
                    yield return AssignmentsCollectionMetadata;
                else if (typeof(Type) == typeof(Model.Interfaces.IObjectWithTypeConversions))
                    yield return AssignmentsCollectionMetadata;
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Direct-children variant: links are left out for intermediate objects, unlike the
                // deep variant above.
                if (typeof(Type) == typeof(Assignment))
                    yield return AssignmentsCollectionMetadata;
                else if (typeof(Type) == typeof(Model.Interfaces.IIntermediateObject))
                {
                    yield return AssignmentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Model.Interfaces.IObjectWithMetadata))
                {
                    // Objects with metadata include Links in both variants, so this type gets the
                    // same two collections from either method. IObjectWithPropertiesReferedByName
                    // has no branch in this variant and therefore falls through to the final else.
                    yield return LinksCollectionMetadata;
                    yield return AssignmentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Model.Interfaces.IObjectWithTypeConversions))
                    yield return AssignmentsCollectionMetadata;
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            public ISSSequence<Assignment> Assignments
            {
                get
                {
                    return _assignments;
                }
                private set
                {
                    // The sequence is compared by reference, so assigning the same instance
                    // records no undo. Unlike SetLabel, this setter takes no write lock and raises
                    // no update event.
                    if (_assignments != value)
                    {
                        // The undo record is created before the assignment so the old sequence can
                        // be restored.
                        Operations.CreateChangeField<Nodes.Assign, ISSSequence<Assignment>>(this, _assignmentsGetter, _assignmentsSetter);
                        _assignments = value;
                    }
                }
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    // Same reference check and undo-before-write order as Assignments.
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField<Nodes.Assign, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The foreign object of the merge match is cast directly, so it must be an Assign.
                // The base merge runs first.
                var match = (Nodes.Assign)Match.ForeignObject;

                // A move event is raised only when merging actually reordered the children. Null
                // or skipped collections are left as they are.
                if (!Match.SkipProperty(CollectionIndex.Assignments) && Assignments != null && Assignments.MergeOrderWith(match.Assignments))
                {
                    OnCollectionUpdate(AssignmentsCollectionMetadata, UpdateReason.ChildMoved, null, null);
                }
                // Metadata is checked independently of Assignments, so a merge that reorders both
                // collections raises two ChildMoved events.
                if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(match.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null);
                }
            }
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The order here sets the order in which child collections are walked.
                    yield return TextResourcesCollectionMetadata;
                    yield return AssignmentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }

            /// <summary>
            /// Kind acceptance is checked per collection. An index that is neither Assignments nor
            /// Metadata gets the base class's answer.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch(collectionIndex)
                {
                    case CollectionIndex.Assignments:
                        // An assignment collection accepts only the assignment kind, and only
                        // where that kind is allowed in this node.
                        return childKind == Model.AbstractObjectKind<Assignment.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Metadata:
                        // Any kind deriving from AbstractMetadataKind is accepted, provided
                        // IsAllowedIn also allows it under this node.
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// The backing fields are returned directly. skipUnloadedObjects is only passed on for
            /// the indexes handled by the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Assignments:
                        // This may be an empty placeholder sequence rather than null, depending on
                        // how the field was initialized.
                        return _assignments;
                    case CollectionIndex.Metadata:
                        return _metadata;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
        }
    }
}
