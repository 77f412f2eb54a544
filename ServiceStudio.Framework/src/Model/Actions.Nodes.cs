/*
 * Models two logic-flow node types in one partial class group. Outcome is a terminal node whose
 * LinkOutcome field refers to a named link on its parent's parent node. When that reference is
 * replaced by null, or cannot be matched during merge or import, the node keeps a PreviousValue
 * that remembers the name used. That value drives DisplayName, is registered with the owning
 * e-space, and lets the node rebind by name later. Every Outcome setter takes the write lock,
 * records an undo field change through static getter and setter delegates, writes the field, then
 * raises a property update. RaiseError adds a message setter and exposes the node through API
 * interfaces for flow nodes, action nodes and raise-exception nodes.
 */
using ServiceStudio;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Collections;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    
    public static partial class Nodes
    {
 
        public sealed partial class Outcome : AbstractTerminalNode, BridaNia.Model.Logic.Nodes.IDecisionOutcomeNode, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// The connector this outcome points at. SetLinkOutcome keeps the link's referer list
            /// in step with this field, but the loading and cleanup paths write it directly and
            /// skip that bookkeeping.
            /// </summary>
            private Model.Links.Named _linkOutcome;
            /// <summary>
            /// Holds the name used in the reference after LinkOutcome was lost. While it is set
            /// through SetPreviousLinkOutcomeValue, it stays registered with OwnerESpace as a named
            /// reference.
            /// </summary>
            private PreviousValue _previousLinkOutcomeValue;
            /// <summary>
            /// Static accessors that touch the raw fields. They are handed to the undo operations
            /// so those can read and restore a field without running the setters' side effects.
            /// </summary>
            private static readonly Func<Outcome, Links.Named> _linkOutcomeGetter;
            private static readonly Func<Outcome, PreviousValue> _previousLinkOutcomeValueGetter;
            private static readonly Action<Outcome, Links.Named> _linkOutcomeSetter;
            private static readonly Action<Outcome, PreviousValue> _previousLinkOutcomeValueSetter;
            /// <summary>
            /// Metadata keyed by property name. It is used to ask serializers, loaders, mergers and
            /// change events about each property.
            /// </summary>
            public static readonly PropertyMetadata LinkOutcomePropertyMetadata;
            public static readonly PropertyMetadata PreviousLinkOutcomeValuePropertyMetadata;
            public static readonly PropertyDescriptors.OutcomeNodeLinkPropertyDescriptor LinkOutcomePropertyDescriptor;
            public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<Outcome> PreviousLinkOutcomeValuePropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the full descriptor list, built on first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// Static caches shared by every Outcome instance, filled lazily by
            /// SpecificPropertyCollection and PropertyCollection.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region Nodes Specific Members

            #region Statics

            /// <summary>
            /// Runs once per type before any Outcome is used. The LinkOutcome descriptor must be
            /// built before the previous-value descriptor, because that descriptor takes it as its
            /// paired link descriptor.
            /// </summary>
            static Outcome()
            {
                LinkOutcomePropertyMetadata = new PropertyMetadata("LinkOutcome", "Connector", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                PreviousLinkOutcomeValuePropertyMetadata = new PropertyMetadata("PreviousLinkOutcomeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                _linkOutcomeGetter = (obj) => obj._linkOutcome;
                _linkOutcomeSetter = (obj, val) => obj._linkOutcome = val;
                _previousLinkOutcomeValueGetter = (obj) => obj._previousLinkOutcomeValue;
                _previousLinkOutcomeValueSetter = (obj, val) => obj._previousLinkOutcomeValue = val;
                // This descriptor reads and writes through the public properties, not the raw
                // fields, so edits made through it pass through SetLinkOutcome. It is also given
                // access to PreviousLinkOutcomeValue so it can work with the remembered name.
                LinkOutcomePropertyDescriptor = new PropertyDescriptors.OutcomeNodeLinkPropertyDescriptor(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Reference, nameof(LinkOutcome),
                    "Connector",
                    null, null, false, false, false, true, true, false, false, (x) => null, null ), o => LinkOutcomePropertyMetadata, (obj) => obj.LinkOutcome, (obj,val) => obj.LinkOutcome = val, (obj) => obj.PreviousLinkOutcomeValue, (obj, val) => obj.PreviousLinkOutcomeValue = val);
                PreviousLinkOutcomeValuePropertyDescriptor = new PropertyDescriptors.PreviousValuePropertyDescriptor<Outcome>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, nameof(PreviousLinkOutcomeValue),
                    "PreviousLinkOutcomeValue", null, null, true, false, false, false, false, false, false, (x) => null, null ), o => PreviousLinkOutcomeValuePropertyMetadata, (obj) => obj.PreviousLinkOutcomeValue, LinkOutcomePropertyDescriptor);
            }

            /// <summary>
            /// Constructs from a key alone and, unlike the other constructors, does not call
            /// OnAfterInit, so no default link is picked.
            /// </summary>
            private Outcome(BridaNia.ObjectKeys.ObjectKey key) 
                : base(key)
            {
            }

            #endregion
           
            /// <summary>
            /// All public constructors end here. They call OnAfterInit under the write lock, and
            /// OnAfterInit assigns a default LinkOutcome.
            /// </summary>
            public Outcome(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                : base(parent)
            {
                // SetLinkOutcome, reached from OnAfterInit, also enters the write lock. Here the
                // whole initialization runs inside this outer lock.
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
            /// Typed overloads that only cast the parent to IParent&lt;AbstractNode&gt; and reuse
            /// the general constructor.
            /// </summary>
            public Outcome(AbstractFlow parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {}

            public Outcome(AbstractEntity parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {}

            public Outcome(NRNodes.AbstractWebInteractiveContentNode parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {}          
        
    
            /// <summary>
            /// Takes an explicit object key for the model API. Otherwise it behaves like the
            /// general constructor, including picking a default link.
            /// </summary>
            [ModelAPIConstructor]
            internal Outcome(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent, key)
            {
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
            /// Gets or sets the LinkOutcome.
            /// </summary>
            public Links.Named LinkOutcome
            {
                get { return _linkOutcome; }
                // Public writes use SetReason.PropertyChanged, so setting null here never creates
                // a PreviousValue. Only ReplaceReferences does that.
                set { SetLinkOutcome(value, SetReason.PropertyChanged); }
            }

            #region Accessors

            /// <summary>
            /// Order matters: record undo, swap the field, fix the referer lists, then adjust
            /// PreviousLinkOutcomeValue, and only then raise the property update. Listeners
            /// therefore see a consistent state.
            /// </summary>
            private void SetLinkOutcome(Links.Named value, SetReason reason)
            {
                // When the same object is assigned again, nothing happens: no undo entry, no lock
                // and no event.
                if (!ReferenceEquals(_linkOutcome, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Links.Named oldValue = _linkOutcome;
                        // The undo record is taken before the field changes, so it captures the
                        // old link.
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Nodes.Outcome, Links.Named>(this, _linkOutcomeGetter, _linkOutcomeSetter, LinkOutcomePropertyDescriptor.PropertyCSharpType);
                        _linkOutcome = value;
                        if (_linkOutcome != null)
                        {
                            _linkOutcome.AddReferer(this);
                        }
                        // The old link's referer is removed after the new one is added. The guard
                        // above means the two links are never the same object here.
                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }
                        // A non-null link always clears the remembered name. A null link keeps the
                        // old name only when it comes from a reference replacement on a live node.
                        // Example: link "True" is replaced by a non-link object, so PreviousValue
                        // holds "True" and DisplayName keeps showing "True".
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                ServiceStudio.Model.Interfaces.IReferedByName previous = oldValue;
                                PreviousLinkOutcomeValue = new PreviousValue(this, previous);
                            }
                        }
                        else
                        {
                            PreviousLinkOutcomeValue = null;
                        }
                        OnPropertyUpdate(LinkOutcomePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Gets the PreviousLinkOutcomeValue.
            /// </summary>
            public PreviousValue PreviousLinkOutcomeValue
            {
                get { return _previousLinkOutcomeValue; }
                // The setter is private. Outside code changes the previous value only indirectly,
                // through LinkOutcome, merge, rebind or refresh.
                private set { SetPreviousLinkOutcomeValue(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Moves the e-space registration from the old PreviousValue to the new one around the
            /// field write. Clearing the value to null therefore unregisters it.
            /// </summary>
            private void SetPreviousLinkOutcomeValue(PreviousValue value, SetReason reason)
            {
                if (!ReferenceEquals(_previousLinkOutcomeValue, value))
                {
                    EnterWriteLock();
                    try
                    {
                        if (_previousLinkOutcomeValue != null)
                        {
                            OwnerESpace.UnregisterNamedReference(this, _previousLinkOutcomeValue);
                        }

                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Nodes.Outcome, PreviousValue>(this, _previousLinkOutcomeValueGetter, _previousLinkOutcomeValueSetter, PreviousLinkOutcomeValuePropertyDescriptor.PropertyCSharpType);
                        _previousLinkOutcomeValue = value;
                        if (_previousLinkOutcomeValue != null)
                        {
                            OwnerESpace.RegisterNamedReference(this, _previousLinkOutcomeValue);
                        }
                        OnPropertyUpdate(PreviousLinkOutcomeValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion
           
            /// <summary>
            /// The result is the name of the bound link if there is one, else the remembered name,
            /// else the base name.
            /// </summary>
            public override sealed string DisplayName 
            { 
                get 
                {
                    // If LinkOutcome is defined, then the display name will be the one used to refer the link.
                    // If LinkOutcome is null, we are in a unbound reference situation,
                    // in this case, the display name will be the previous value used to refer LinkOutcome.
                    // if both are null, then Outcome is ill-defined and we should use the default implementation.
                    return LinkOutcome != null  ? 
                        LinkOutcome.GetDisplayNameUsedInReference(this) :
                        PreviousLinkOutcomeValue != null ?
                            PreviousLinkOutcomeValue.PreviousNameUsedInReference :
                            base.DisplayName;
                } 
            }

            public override sealed AbstractTerminalNodeKind AbstractTerminalNodeKind
            {
                // Returns the shared kind instance for Outcome nodes.
                get { return Nodes.AbstractTerminalNodeKind<Outcome.Kind>.Instance; }
            }

            /// <summary>
            /// Double dispatch: the visitor's overload for Outcome is chosen at compile time here.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            
            [DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Only LinkOutcome is listed, even though DisplayName also reads
            /// PreviousLinkOutcomeValue.
            /// </summary>
            public override sealed IEnumerable<PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get 
                {
                    yield return LinkOutcomePropertyDescriptor;
                } 
            }

            #region Properties

            /// <summary>
            /// Built once per instance and turned into an array, so it is a snapshot: the base
            /// properties followed by the two Outcome properties.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                if (properties == null) {
                    properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { LinkOutcomePropertyDescriptor, PreviousLinkOutcomeValuePropertyDescriptor}).ToArray();;
                }
                return properties;
            }
            }

            /// <summary>
            /// Checks the two Outcome property names first and falls back to the base lookup for
            /// any other name.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            if (name == LinkOutcomePropertyDescriptor.Name) {
                return LinkOutcomePropertyDescriptor;
            }
            
            if (name == PreviousLinkOutcomeValuePropertyDescriptor.Name) {
                return PreviousLinkOutcomeValuePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Adds, after the base checks, a message when the mandatory LinkOutcome is missing.
            /// The previous value is not validated.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                LinkOutcomePropertyDescriptor.ValidateMandatory(this, addMessage );
            }

            /// <summary>
            /// Lazily creates a shared one-item list holding the LinkOutcome descriptor.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> { LinkOutcomePropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Guarded by a lock on the type, because the lists are static and shared.
            /// inheritedProperties is always created empty here, so the result is the specific
            /// properties after CustomizePropertiesOrder has reordered them.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(Outcome))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion
            
            /// <summary>
            /// For IIntermediateObject it yields the metadata and links collections; for
            /// IObjectWithMetadata it yields only links. For any other type it calls the selector
            /// check and yields nothing.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
            if (typeof(Type) == typeof(IIntermediateObject)) {  
                yield return MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { 
                yield return LinksCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same as the indirect variant, except IIntermediateObject now yields only the
            /// metadata collection.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
            if (typeof(Type) == typeof(IIntermediateObject)) {  
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { 
                yield return LinksCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The fixed order of child collections: text resources, metadata, links.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            { 
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }

            /// <summary>
            /// Picks as default the first non-zombie named link of the parent's parent, in name
            /// order, that no sibling Outcome already uses. Example: links "A", "B", "C" with a
            /// sibling on "A" gives "B". If all are used, the result is null.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();

                LinkOutcome = ((AbstractNode)Parent.GetParent()).Links.OfType<Links.Named>().Where(link => !link.IsZombie).OrderBy(lnk => lnk.Name).FirstOrDefault(lnk => Parent.AsAbstractObject.GetDirectChildrenOfType<Outcome>().All(outcome => outcome.LinkOutcome != lnk));
            }

            /// <summary>
            /// Before deletion, the bound link's cached verification is cleared so it is computed
            /// again without this outcome.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();

                if (LinkOutcome != null)
                {
                    LinkOutcome.InvalidateSelfVerifyCache();
                }
            }

            #region Serialization

            /// <summary>
            /// Reads the two fields in the same order Serialize writes them. It assigns them
            /// directly, without referer or e-space bookkeeping.
            /// </summary>
            public Outcome(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out _linkOutcome);
                reader.Read(out _previousLinkOutcomeValue);
            }

            /// <summary>
            /// Base state first, then each field only when the writer's ShouldSerialize allows that
            /// property.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(LinkOutcomePropertyMetadata))
                {
                    writer.Write(_linkOutcome);
                }

                if (writer.ShouldSerialize(PreviousLinkOutcomeValuePropertyMetadata))
                {
                    writer.Write(_previousLinkOutcomeValue);
                }
            }

            #endregion

            #region External Model

            /// <summary>
            /// Assigns both fields directly after the base load, so no undo entry, referer update,
            /// registration or event happens here. InnerRefreshState later reconciles them.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _linkOutcome = loader.LoadReference<Links.Named>(this, LinkOutcomePropertyMetadata);
                _previousLinkOutcomeValue = loader.GetPreviousValue(PreviousLinkOutcomeValuePropertyMetadata);
            }
            
            /// <summary>
            /// The reference is saved together with the previous-value metadata. PreviousValue is
            /// saved as a separate attribute only while the link is unbound and a remembered name
            /// exists.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) 
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, LinkOutcomePropertyMetadata))
                {
                    saver.SaveReference(this, LinkOutcomePropertyMetadata, PreviousLinkOutcomeValuePropertyMetadata, LinkOutcome == null ? null : LinkOutcome);
                }

                if (saver.ShouldSave(this, PreviousLinkOutcomeValuePropertyMetadata) && PreviousLinkOutcomeValue != null && LinkOutcome == null)
                {
                    saver.AddAttribute(PreviousLinkOutcomeValuePropertyMetadata, PreviousLinkOutcomeValue);

                }
            }
            #endregion

            #region References Replace
            /// <summary>
            /// Reacts only when the replaced object is the current link. If newObject is not a
            /// Links.Named, the cast gives null, and ReferenceReplaced then keeps the old name as
            /// PreviousValue.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                
                if (_linkOutcome != null && ReferenceEquals(previousObject, _linkOutcome))
                {
                    Links.Named newReference = newObject as Links.Named;
                    SetLinkOutcome(newReference, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Runs only while change tracking is off, as asserted below. The field is cleared
            /// directly, without undo, referer removal or events.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                
                //If we are cleaning up references, we're either cleaning up because an e-space is being unloaded,
                //or because of an undo operation, in either case, setting the _linkOutcome to null is the correct
                //solution, because otherwise, the next time something tries to a set a property referer, it would
                //void the creation of an undo operation.
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

                if (_linkOutcome != null && ReferenceEquals(previousObject, _linkOutcome))
                {
                    _linkOutcome = null;
                }
            }

            /// <summary>
            /// Yields the base's referred objects, then the bound link when one is set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject o in base.ReferedObjects)
                    {
                        yield return o;
                    }

                    if (_linkOutcome != null)
                    {
                        yield return _linkOutcome;
                    }
                }
            }
            #endregion

            

            

            /// <summary>
            /// <inherit doc />
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
            {
                // Returns true when there is nothing to rebind or the rebind succeeded. It returns
                // false when the built-in name matches the remembered name but the new link cannot
                // be bound. Example: remembered name "yes", a renamed link named "Yes" whose
                // reference name also matches and which passes both validity checks gets bound.
                bool valid = true;

                string newName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string builtInName = renamedObj.AsAbstractObject.Name;

                if (PreviousLinkOutcomeValue != null && PreviousLinkOutcomeValue.PreviousName.EqualsIgnoreCase(builtInName))
                {
                    if (renamedObj is Links.Named lnk && PreviousLinkOutcomeValue.PreviousNameUsedInReference.EqualsIgnoreCase(newName) && LinkOutcomePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(LinkOutcomePropertyDescriptor, renamedObj))
                    {
                        // Assigning a non-null link already clears PreviousLinkOutcomeValue inside
                        // SetLinkOutcome, so the next line finds nothing left to change.
                        LinkOutcome = lnk;
                        PreviousLinkOutcomeValue = null;
                    }
                    else
                    {
                        valid = false;
                    }
                }

                return valid;
            }

            /// <summary>
            /// <inherit doc />
            /// </summary>
            IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                // Yields one name while the reference is unbound, and nothing otherwise.
                get
                {
                    if (PreviousLinkOutcomeValue != null)
                    {
                        yield return PreviousLinkOutcomeValue.PreviousName;
                    }
                }
            }

            /// <summary>
            /// After a merge, raises a property update for each Outcome property the merge reported
            /// as set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(LinkOutcomePropertyMetadata))
                {
                    OnPropertyUpdate(LinkOutcomePropertyMetadata);
                }
              
                if (wasSet(PreviousLinkOutcomeValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousLinkOutcomeValuePropertyMetadata);
                }
                
            }

            /// <summary>
            /// Takes the foreign side's PreviousValue first, then maps the foreign link into the
            /// local tree. A foreign link with no live local match becomes a remembered name and a
            /// null link. The Merge reason keeps SetLinkOutcome from clearing or replacing that
            /// name.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                Nodes.Outcome newPair = (Nodes.Outcome)Match.ForeignObject;

                // Skipped properties are collected for the caller rather than merged.
                if (Match.SkipProperty(PreviousLinkOutcomeValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousLinkOutcomeValuePropertyMetadata);
                }
                else
                {
                    SetPreviousLinkOutcomeValue(newPair.PreviousLinkOutcomeValue, SetReason.Merge);
                }

                if (Match.SkipProperty(LinkOutcomePropertyMetadata))
                {
                    skippedProperties.Add(LinkOutcomePropertyMetadata);
                    // Returning early leaves LinkOutcome exactly as it was locally.
                    return;
                }

                Links.Named foreignLinkOutcome = newPair.LinkOutcome;
                Links.Named localLinkOutcome = foreignLinkOutcome == null ? null : (Links.Named)MatchTree.ForeignToLocal(foreignLinkOutcome);

                // A zombie local match is treated as no match, so the foreign name is remembered
                // instead.
                if (localLinkOutcome != null && 
                    localLinkOutcome.IsZombie)
                {
                    localLinkOutcome = null;
                }

                if (localLinkOutcome == null && foreignLinkOutcome != null)
                {
                    ServiceStudio.Model.Interfaces.IReferedByName previous = foreignLinkOutcome;
                    PreviousLinkOutcomeValue = new PreviousValue(this, previous);
                }

                SetLinkOutcome(localLinkOutcome, SetReason.Merge);
            }

            #region ScopeEntry

            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                // Each call returns a new scope entry that wraps this node within the given parent
                // scope and context.
                return new OutcomeScopeEntry(parent, context, this);
            }

            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new OutcomeScopeCache(this);
            }
            #endregion

            /// <summary>
            /// Runs only for imported or merged objects. If the current link is valid, the
            /// remembered name is dropped. Otherwise the descriptor tries to resolve the name. On
            /// success the name is cleared; on failure it is registered as an unbound named
            /// reference. The descriptor then coerces the value while keeping the previous one.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousLinkOutcomeValue != null && !IsZombie)
                    {
                        if (LinkOutcome != null && LinkOutcomePropertyDescriptor.IsValid(this, LinkOutcome))
                        {
                            PreviousLinkOutcomeValue = null;
                        }
                        else
                        {
                            // This goes through the public setter. A null result leaves
                            // PreviousValue in place, and a non-null result already clears it in
                            // SetLinkOutcome.
                            LinkOutcome = LinkOutcomePropertyDescriptor.GetValueByPreviousValue(this, PreviousLinkOutcomeValue);
                            if (LinkOutcome == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousLinkOutcomeValue);
                            }
                            else
                            {
                                PreviousLinkOutcomeValue = null;
                            }
                        }
                    }

                    LinkOutcomePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// When a merge or import set LinkOutcome, every non-zombie named link of the parent's
            /// parent has its cached verification cleared, so each one is checked again after the
            /// change.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(LinkOutcomePropertyMetadata))
                {
                    ((AbstractNode)Parent.GetParent()).Links.OfType<Links.Named>().Where(link => !link.IsZombie).Apply(link => link.InvalidateSelfVerifyCache());
                }
            }
        }
        #endregion


        #region RaiseError Members

        public sealed partial class RaiseError : AbstractTerminalNode, BridaNia.Model.IFlowNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IRaiseExceptionNode
        {
            public override sealed AbstractTerminalNodeKind AbstractTerminalNodeKind
            {
                // Returns the shared kind instance for RaiseError nodes.
                get { return Nodes.AbstractTerminalNodeKind<RaiseError.Kind>.Instance; }
            }

            /// <summary>
            /// Same lock, undo and write sequence as the Outcome setters. The property update is
            /// suppressed when SkipPropertyUpdate returns true for the new value.
            /// </summary>
            private void SetMessage(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
            {
                if (!ReferenceEquals(_message, value))
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Nodes.RaiseError, ServiceStudio.Expressions.AbstractExpression>(this, _messageGetter, _messageSetter, MessagePropertyDescriptor.PropertyCSharpType);
                        _message = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(MessagePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #region BridaNia.Model.IFlowNode Implementation

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                // Builds a new sequence view on each read. It reads this.Metadata lazily and
                // converts each item with an identity function.
                get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(() => this.Metadata, c => c); }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
            {
                get 
                { 
                    // A missing TextResources object yields an empty sequence instead of null.
                    var res =this.TextResources?.Resources;
                    return res ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates the metadata through the model factory with this node as the parent and
                // null as the second argument.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the API culture value to a CultureInfo before forwarding.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region BridaNia.Model.Logic.Nodes.IActionNode Implementation

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors
            {
                // Outgoing connectors come from Links and incoming ones from InLinks. Both are
                // filtered to the API connector type by OfV1Type.
                get { return this.Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors
            {
                get { return this.InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
            }

            #endregion

            #region BridaNia.Model.IRaiseExceptionNode Implementation

            BridaNia.Model.Logic.IException BridaNia.Model.Logic.Nodes.IRaiseExceptionNode.Exception
            {
                get
                {
                    // Casts the stored exception to the API exception type.
                    return (BridaNia.Model.Logic.IException)this.Exception;
                }

                set
                {
                    // Converts the API value to IUserRaisableException with TryCast, passing the
                    // property name along.
                    this.Exception = this.TryCast<Interfaces.IUserRaisableException>(value, "Exception");
                }
            }

            BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IRaiseExceptionNode.ExceptionMessage
            {
                // Returns the stored message expression as the API expression type.
                get { return this.Message;}
            }

            void BridaNia.Model.Logic.Nodes.IRaiseExceptionNode.SetExceptionMessage(string value)
            {
                // Calls the SetMessage overload that takes a string, not the private expression
                // setter above.
                this.SetMessage(value);
            }

        #endregion
        }

        #endregion

    }
}
