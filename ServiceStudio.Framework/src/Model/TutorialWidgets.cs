/*
 * Defines two abstract tutorial widget bases. The container holds an ordered sequence of top-level
 * child widgets and is rendered as a span. The link holds a single Text expression, Value, and is
 * rendered as an a element. Each overridden hook (kind acceptance, collection lookup, emptiness,
 * undo serialization, XML load and save, merge) checks whether the requested index or descriptor
 * is its own and otherwise defers to the base class. Field changes go through
 * Operations.CreateChangeField with static getter and setter delegates, and the collection or
 * property event is raised after the change.
 */
namespace ServiceStudio.Model
{
    #pragma warning disable 1591

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Collections;
    using System.Text;

    using C5;
    using ServiceStudio.Model.Interfaces;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using static ScriptNodes;
    using ServiceStudio;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System.Collections.Concurrent;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text.RegularExpressions;
    using System.Xml.XPath;
using System.Diagnostics;
using ServiceStudio.Common;
using BridaNia.Model.Concurrency;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;


    /// <summary>
    /// Defines the widgets that can be used in a tutorial, such as containers and links.
    /// </summary>
    public static partial class TutorialWidgets
    {

        /// <summary>
        /// Defines the properties that all kind of Container Widgets must have.
        /// </summary>
        public abstract partial class AbstractContainer : AbstractTopLevelWidget, IHtmlElementWidget, ITopLevelTutorialWidgetParent, ITopLevelWidgetParent, IParent<AbstractTopLevelWidget>
        {
            /// <summary>
            /// Type-level caches shared by every AbstractContainer subclass: specificProperties
            /// holds the ChildWidgets wrapper descriptor, inheritedProperties is created empty, and
            /// propertyCollection is the combined, reordered list returned by PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;        
            /// <summary>Resolves the AbstractTopLevelWidgetKind as an AbstractContainerKind</summary>
            /// <value>Reference to the AbstractContainerKind for this Element</value>
            public abstract AbstractContainerKind AbstractContainerKind { get; }

            /// <summary>
            /// Sealed, so subclasses supply their kind only through AbstractContainerKind, and the
            /// base kind is always that same object.
            /// </summary>
            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractContainerKind; } }
        
            /// <summary>
            /// Starts as the shared empty sequence. The load and add paths test it for read-only
            /// state and replace it with a sequence created for this container. Every constructor
            /// sets it the same way, so the field starts non-null.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            /// <summary>
            /// Static accessor pair handed to Operations.CreateChangeField, so the change record
            /// can read and write the field on any instance without a per-instance closure.
            /// </summary>
            private static readonly Func<AbstractContainer, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
            private static readonly Action<AbstractContainer, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;

            /// <summary>Child widgets</summary>
            public ISSSequence<AbstractTopLevelWidget> ChildWidgets
            { 
                get { return _childWidgets; }
                private set
                {
                    // Reference comparison: reassigning the same sequence object records no
                    // change.
                    if(_childWidgets != value)
                    {         
                        // Called before the assignment, so the change record can capture the old
                        // sequence through the getter.
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }
            
            /// <summary>Metadata for ChildWidgets collection</summary>
            public static CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, 
                /*name*/ "Widgets", 
                /*isOwner*/ false, 
                /*isAssociation*/ false, 
                /*isAggregation*/ true, 
                /*isExpression*/ false, 
                /*isWrapper*/ false, 
                /*hasContainerSemantics*/ true, 
                /*isExpressionMask*/ false, 
                /*designerId*/ null, 
                /*scopePropertyName*/ "All",
                /*isTranslatable*/ false, 
                /*childType*/ typeof(AbstractTopLevelWidgetKind), 
                /*isDisplay*/ false, 
                /*isEvent*/ false, 
                /*isLocal*/ false,
                /*isLoopback*/ false,
                /*isRecord*/ false,
                /*isStructMember*/ false,
                /*isIdInFKIfAny*/ false,
                /*isServerOnly*/ false,
                /*isSensitive*/ false,
                /*Preview*/ false
            );
        
            /// <summary>
            /// Reorders the local child widgets to follow the foreign object of the current merge
            /// match. Nothing happens when the match skips ChildWidgets, and the ChildMoved event
            /// fires only when MergeOrderWith reports a change.
            /// </summary>
            internal override void MergeSequencesOrder()
            { 
                base.MergeSequencesOrder();
                // The cast assumes the matched foreign object is also a container.
                AbstractContainer foreignItem = (AbstractContainer)Match.ForeignObject;
            
                if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(foreignItem.ChildWidgets))
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
            }

            /// <summary>Checks if a AbstractObjectKind is supported on a given collection</summary>
            /// <param name="collectionIndex">Collection index</param>
            /// <param name="childKind">AbstractObjectKind that wants to be added to the collection</param>
            /// <returns>true if can be added, false otherwise</returns>        
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // A child is accepted only if its kind is a top-level widget kind and that kind's
                // own IsAllowedIn check admits this container.
                if(collectionIndex == ChildWidgetsCollectionMetadata.CollectionIndex)
                {
                    return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
                
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if(collectionIndex == ChildWidgetsCollectionMetadata.CollectionIndex)
                {
                    // Returns the field itself, including the empty placeholder before any child
                    // is added, so callers get an empty collection rather than null.
                    return _childWidgets;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares the ChildWidgets sequence to receive capacity items from a load; other
            /// collection indexes go to the base.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if(collectionIndex == ChildWidgetsCollectionMetadata.CollectionIndex)
                {
                    // With the feature value off, the sequence must still be the read-only
                    // placeholder at this point. With it on, a writable sequence is tolerated only
                    // when the index may hold system objects.
                    if(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());   
                    }
                    // Empty placeholder: allocate a fresh sequence owned by this container, sized
                    // for the incoming children.
                    if(_childWidgets.IsEmpty())
                    {
                        this._childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty sequence here must hold only system-structure widgets, and
                        // they are copied into the new sequence first. Example: capacity 5 with 2
                        // existing system widgets allocates room for 7, then copies the 2.
                        DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
                        var oldCollection = _childWidgets;
                        this._childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + oldCollection.Count);
                        this._childWidgets.AddAll(oldCollection);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <summary>Checks if a collection, described by it's index, is empty or not.</summary>
            /// <param name="collectionIndex">Collection index</param>
            /// <returns>ture if collection is empty, false otherwise</returns>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if(collectionIndex == ChildWidgetsCollectionMetadata.CollectionIndex)
                {
                    // Reads through the property, so the empty placeholder counts as empty.
                    return this.ChildWidgets.IsEmpty();
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
                                
            /// <summary>
            /// Runs the collection change as the delegate of
            /// OwnerESpace.DoModelChangeAffectingScopeCaches, passing isLazyLoading through. The
            /// child-added hook and the ChildCreated event follow only after that call returns.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
            {   
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // The result of Initialize is assigned back through the private setter. If it
                    // is a different sequence from the placeholder, the swap is recorded as a
                    // field change before Add runs.
                    this.ChildWidgets = this.ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    this.ChildWidgets.Add(child).AndCheckResult();
                });                
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }
        
            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs the child's
                // former position, which IndexOf could no longer find after RemoveAt.
                var indexInParent = this.ChildWidgets.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading:false, () =>
                {
                    this.ChildWidgets.RemoveAt(indexInParent);
                });

                // Here the collection event precedes the removal hook, the reverse of the order
                // used in AddChild.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Forwards a child's change as a ChildUpdated event on this collection, passing the
            /// original metadata, its owner and the change-tracking flag unchanged, then runs the
            /// child-updated hook.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every top-level widget child lives in the one ChildWidgets collection, so the child
            /// argument is not consulted.
            /// </summary>
            CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
            {             
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
            {
                return ChildWidgets;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Maps any top-level widget kind to ChildWidgets; other kinds are resolved by the
                // base.
                if( kind is AbstractTopLevelWidgetKind )
                {
                    return ChildWidgetsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            } 
            
            /// <summary>
            /// Each typed parent overload casts to IParent&lt;AbstractTopLevelWidget&gt; and chains
            /// to the general constructor, so every known parent type constructs through one path.
            /// </summary>
            protected AbstractContainer(ScriptNodes.Task parent) : this((IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractContainer(TutorialWidgets.IfBranch parent) : this((IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractContainer(TutorialWidgets.SubTask parent) : this((IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractContainer(TutorialWidgets.ListItem parent) : this((IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractContainer(TutorialWidgets.AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>)parent) { } 
            protected AbstractContainer(IParent<AbstractTopLevelWidget> parent) : base(parent)
            {
                this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Key-only construction: no parent is given, and the child sequence starts as the
            /// empty placeholder.
            /// </summary>
            protected AbstractContainer(ObjectKey key) : base(key)
            {
                this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            }

            protected internal AbstractContainer(IParent<AbstractTopLevelWidget> parent, ObjectKey key) : base(parent, key) 
            { 
                this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Undo restore: the field is first set to the placeholder, then overwritten by the
            /// stored sequence. A null read is replaced by the placeholder again, so the field
            /// stays non-null after restoring.
            /// </summary>
            protected AbstractContainer(IUndoDeserializer reader) : base(reader) { 
                this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                reader.Read(out this._childWidgets);
                if(this._childWidgets == null)
                {
                    this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                }
            }

            /// <summary>
            /// Writes the base state first, then the child sequence only when the writer accepts
            /// ChildWidgetsCollectionMetadata. This matches the undo constructor, which reads the
            /// sequence after its base.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if(writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write(ChildWidgets);
                }
            }
            
            /// <summary>
            /// Child widgets are loaded into the ChildWidgets index after the base class has loaded
            /// its own children, and only when the loader asks for this collection.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if(loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    loader.LoadChildren(this, (CollectionIndex) ChildWidgetsCollectionMetadata.CollectionIndex);
                }
            }

            /// <summary>
            /// Saves the child widgets with their count after the base class children, gated by
            /// ShouldSave for this container and collection.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
    
                if(saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }
                
            /// <summary>
            /// Container widgets are emitted as span elements.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag { 
                [DebuggerNonUserCode]
                get { 
                    return "span";
                }
            }

            /// <summary>Widget properties that will generate new CSS properties are handled here.</summary>
            /// <remarks>Override this method if this widget has properties that generate CSS properties only applicable to itself.
            /// CSS properties added to the dictionary will only apply to the current widget and will NOT propagate to children</remarks>
            /// <param name="dictionary">Which contains all the CSS properties generated by the all the widget properties.</param>
            public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>Widget properties that will generate new CSS properties are handled here.</summary>
            /// <remarks>Override this method if this widget has properties that generate CSS properties that should be
            /// inherited by the children (E.g.: color) For the other widget properties override GetCssPropertiesFromWidgetProperties()</remarks>
            /// <param name="dictionary">Which contains all the CSS properties generated by the all the widget properties.</param>
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>
            /// Every collection update goes to the base first; only updates to ChildWidgets also
            /// reach OnWidgetCollectionUpdated.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (collection == ChildWidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// Built on first read and kept in the static field, so all containers share one list
            /// that exposes ChildWidgets through a ChildrenWrapperPropertyDescriptor.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if(specificProperties == null)
                    {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>{
                            new ChildrenWrapperPropertyDescriptor(
                                /* CollectionIndex */ CollectionIndex.ChildWidgets, 
                                /* CollectionPropertyName */"ChildWidgets")
                        };
                    }
                    return specificProperties;
                }
            }
            /// <summary>
            /// Builds the combined list once, under a lock on the AbstractContainer type, and then
            /// returns the same cached list to every caller. When inheritedProperties is the empty
            /// list created here, the result holds only the specific descriptors, in the order
            /// CustomizePropertiesOrder gives them.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(AbstractContainer))
                    {
                        if(inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if( propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
        }

        /// <summary>
        /// Defines the properties that all kind of Link Widgets must have.
        /// </summary>
        public abstract partial class AbstractLink : AbstractTopLevelWidget, IHtmlElementWidget
        {
            /// <summary>
            /// Per-instance cache of the property list, filled on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;        
            /// <summary>Resolves the AbstractTopLevelWidgetKind as an AbstractLinkKind</summary>
            /// <value>Reference to the AbstractLinkKind for this Element</value>
            public abstract AbstractLinkKind AbstractLinkKind { get; }

            /// <summary>
            /// Sealed, so subclasses supply their kind only through AbstractLinkKind.
            /// </summary>
            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractLinkKind; } }
        
            /// <summary>
            /// Backing field for Value. Null means no expression is set, which
            /// ChildCollectionIsEmpty reports as an empty collection.
            /// </summary>
            private AbstractExpression _value;
            /// <summary>
            /// Accessor pair used by Operations.CreateChangeField in SetValue.
            /// </summary>
            private static readonly Func<AbstractLink, AbstractExpression> _valueGetter = obj => obj._value;
            private static readonly Action<AbstractLink, AbstractExpression> _valueSetter = (obj, val) => obj._value = val;
                                    /// <summary>Metadata for Value property</summary>
            // Same form as the sibling InlineExpression.ValuePropertyMetadata (TutorialWidgets.InlineExpressionAndLink.cs).
            public static PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                
            /// <summary>
            /// Stores a new Value expression under the write lock when it differs by reference. It
            /// records the field change before the write and raises the Value property update
            /// unless SkipPropertyUpdate says to skip it.
            /// </summary>
            private void SetValue(AbstractExpression value, SetReason reason)
            {
                if(_value != value)
                {
                    EnterWriteLock();
                try
                {
                    // The change entry is created before _value is replaced, so it sees the old
                    // expression. The descriptor's C# type is passed along with the accessors.
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    if(!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(ValuePropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
                }
            }
        
            /// <summary>Collection of properties that are available on this kind of Object.</summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                // base.Properties is read once per instance and materialized with ToArray, so
                // later reads return the same array with ValuePropertyDescriptor appended at the
                // end.
                get
                {
                    if(properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[]{
                                ValuePropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }
            
            /// <summary>Retrieves a portion of information about a property of this tutorial widget.</summary>
            /// <param name="name">Internal name of the property</param>
            /// <returns>Reference to the property if found, otherwise an error is shown</returns>            
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The Value descriptor is matched by name first; any other name is resolved by the
                // base.
                if(name == ValuePropertyDescriptor.Name)
                {
                    return ValuePropertyDescriptor;
                }
                return base.GetPropertyByName(name);           
            }
            
            /// <summary>Validates certain properties.</summary>
            /// <param name="addMessage">Delegate that allows to add a verification message</param>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base validations run first, then the Value descriptor validates this link, both
                // reporting through the same delegate.
                base.ValidateProperties(addMessage);

                ValuePropertyDescriptor.Validate(this, addMessage);
            }

            /// <summary>Checks if a AbstractObjectKind is supported on a given collection</summary>
            /// <param name="collectionIndex">Collection index</param>
            /// <param name="childKind">AbstractObjectKind that wants to be added to the collection</param>
            /// <returns>true if can be added, false otherwise</returns>        
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // The Value slot accepts only expression kinds whose IsAllowedIn check admits this
                // link.
                if(collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
                
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if(collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                {
                    // Wraps the single Value expression as a sequence, so the slot can be treated
                    // like any other child collection.
                    return Value.ToSSSequence();
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>Checks if a collection, described by it's index, is empty or not.</summary>
            /// <param name="collectionIndex">Collection index</param>
            /// <returns>ture if collection is empty, false otherwise</returns>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if(collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                {
                    // A null Value is reported as an empty collection.
                    return Value == null;
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
                
            /// <summary>Value that presents the content that will be displayed in the link.</summary>
            public AbstractExpression Value
            {
                get {
                    return _value;
                } 
			} 
            
            /// <summary>Set the Value</summary>
            public void SetValue(string value)
            {
                // Sets the expression from its text through the shared
                // AbstractExpression.SetExpression helper with the Value descriptor, instead of
                // assigning _value directly.
                AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
            }

            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // The link exposes exactly one expression collection.
                    yield return ValueCollectionMetadata; 
                }
            }

            /// <summary>Gets the expression that is stored in the local Expression collection.</summary>
            /// <param name="expressionIndex">Collection index to get.</param>
            /// <returns>Expression on the expression collection.</returns>   
            public override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                 if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
                 {
                     return Value;
                 }
                return base.GetExpression(expressionIndex);
            }
            
            /// <summary>Adds a expression to the suitable member.</summary>
            /// <param name="child">Expression to add.</param>
            protected override void AddExpression(AbstractExpression child)
            {
                // The child is identified by its associated property's descriptor. The slot must
                // be empty before the child is stored through SetValue, and the child-added hook
                // runs afterwards.
                if(child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) 
                {
                    Value.MustNotBeSet();
                    SetValue(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            } 

            /// <summary>Removes a expression to the suitable member.</summary>
            /// <param name="child">Expression to remove. </param>
            protected override void RemoveExpression(AbstractExpression child)
            {
                // Mirror of AddExpression: the slot must currently hold an expression. Clearing it
                // goes through SetValue, so the change is recorded and the property update can be
                // raised.
                if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                {
                    Value.MustBeSet();
                    SetValue(null, SetReason.PropertyChanged); 
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>Validates the mandatoriness of an expression..</summary>
            /// <param name="exprProperty">Property descriptor associated to the expression.</param> 
            /// <param name="addMessage">Reference to the delegate that adds a verification error to the verification process.</param> 
            public override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                // Mandatory checks for Value come from its descriptor; other expressions are
                // checked by the base.
                if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                {
                     ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }     
            
            /// <summary>
            /// A child bound to the Value descriptor belongs to ValueCollectionMetadata; anything
            /// else is resolved by the base.
            /// </summary>
            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) 
            {
                if(child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) 
                {
                    return ValueCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary> Returns the required types for an expression, according to the property it is associated with.</summary>
            /// <param name="exprProperty">The property where the expression is used in.</param>
            /// <returns>A set of required types for the expression.</returns>
            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes requiredTypes;
                // The Value expression is required to be of Text type, resolved against
                // OwnerESpace.
                if(exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                {
                    requiredTypes = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else
                {
                    requiredTypes = base.GetRequiredExpressionTypes(exprProperty);
                }
                return requiredTypes;
            }
            
            /// <summary>Metadata for Value collection</summary>
            public static CollectionMetadata ValueCollectionMetadata = new CollectionMetadata((CollectionIndex)(198), 
                /*name*/ 
                null, 
                /*isOwner*/ false, 
                /*isAssociation*/ false, 
                /*isAggregation*/ false, 
                /*isExpression*/ true, 
                /*isWrapper*/ false, 
                /*hasContainerSemantics*/ false, 
                /*isExpressionMask*/ false, 
                /*designerId*/ 
                null, 
                /*scopePropertyName*/ 
                null,
                /*isTranslatable*/ false, 
                /*childType*/ typeof(AbstractExpressionKind), 
                /*isDisplay*/ false, 
                /*isEvent*/ false, 
                /*isLocal*/ false,
                /*isLoopback*/ false,
                /*isRecord*/ false,
                /*isStructMember*/ false,
                /*isIdInFKIfAny*/ false,
                /*isServerOnly*/ false,
                /*isSensitive*/ false,
                /*Preview*/ false
            );

            /// <summary>Descriptor for Value property</summary>
            public static ExpressionPropertyDescriptor<AbstractLink> ValuePropertyDescriptor = new ExpressionPropertyDescriptor<AbstractLink>(
                new PropertyDescriptorInfo(PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, true, false, false, obj => null, (ModelFeature) null),
                o => ValuePropertyMetadata,
                obj => obj.Value,
                null,
                null,
                CollectionIndex.Value,
                ValuePropertyMetadata,
                false);
        
            /// <summary>
            /// Each typed parent overload casts and chains to the IParent constructor, as in
            /// AbstractContainer.
            /// </summary>
            protected AbstractLink(ScriptNodes.Task parent) : this((IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractLink(TutorialWidgets.IfBranch parent) : this((IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractLink(TutorialWidgets.SubTask parent) : this((IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractLink(TutorialWidgets.ListItem parent) : this((IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractLink(TutorialWidgets.AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>)parent) { } 
            protected AbstractLink(IParent<AbstractTopLevelWidget> parent) : base(parent)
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
            
            /// <summary>
            /// Key-only construction leaves Value null.
            /// </summary>
            protected AbstractLink(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractLink(IParent<AbstractTopLevelWidget> parent, ObjectKey key) : base(parent, key) 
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
            
            /// <summary>
            /// Undo restore reads the Value expression straight into the backing field, bypassing
            /// SetValue, so no change is recorded and no property event is raised.
            /// </summary>
            protected AbstractLink(IUndoDeserializer reader) : base(reader) { 
                reader.Read(out this._value);
            }

            /// <summary>
            /// Writes _value after the base state when the writer accepts ValuePropertyMetadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if(writer.ShouldSerialize(ValuePropertyMetadata))
                {
                    writer.Write(_value);
                }
            }

            /// <summary>
            /// When the expression is not stored as a child element, its text is read from the
            /// attribute and applied through SetValue(string) inside ExecuteDuringLoadOrImport. The
            /// element form is handled in InnerLoadChildren under the opposite condition.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                if(!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() =>
                    {
                        SetValue(loader.GetString(ValuePropertyMetadata));
                    });
                }
            }

            /// <summary>
            /// Attribute form: written only when expressions are not saved as elements and
            /// ShouldSave allows it. SaveChildren covers the element form under the opposite
            /// condition.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if(!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
                {
                    saver.AddAttribute(ValuePropertyMetadata, _value);
                }
            }
            
            /// <summary>
            /// Element form of Value: loads the expression as a child into the Value descriptor's
            /// collection index.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if(loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                {
                    loader.LoadChildren( this, ValuePropertyDescriptor.CollectionIndex);
                }
            }

            /// <summary>
            /// Saves Value as a child element under its collection index when the element form is
            /// in use and ShouldSave allows it.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if(saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
                {
                    saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
                }
            }
            
            /// <summary>
            /// Links are emitted as a elements.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag { 
                [DebuggerNonUserCode]
                get { 
                    return "a";
                }
            }

             /// <summary>Widget properties that will generate new CSS properties are handled here.</summary>
            /// <remarks>Override this method if this widget has properties that generate CSS properties only applicable to itself.
            /// CSS properties added to the dictionary will only apply to the current widget and will NOT propagate to children</remarks>
            /// <param name="dictionary">Which contains all the CSS properties generated by the all the widget properties.</param>
            public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>Widget properties that will generate new CSS properties are handled here.</summary>
            /// <remarks>Override this method if this widget has properties that generate CSS properties that should be
            /// inherited by the children (E.g.: color) For the other widget properties override GetCssPropertiesFromWidgetProperties()</remarks>
            /// <param name="dictionary">Which contains all the CSS properties generated by the all the widget properties.</param>
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>
            /// After a merge, raises the Value property update only when wasSet reports that Value
            /// was set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet( ValuePropertyMetadata))
                {
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
            }
            
            /// <summary>
            /// Copies the foreign Value expression into this link during a merge. If the match
            /// skips Value, the metadata is added to skippedProperties for the caller and nothing
            /// else changes.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                var foreignItem = (AbstractLink)Match.ForeignObject;

                if (Match.SkipProperty(ValuePropertyMetadata, foreignItem?.Value))
                {
                    skippedProperties.Add(ValuePropertyMetadata);
                    return;
                }
                
                // References inside the copied expression are translated from the foreign tree to
                // local objects through MatchTree.ForeignToLocal.
                AbstractExpression.SetExpression(this, 
                    ValuePropertyDescriptor,
                    foreignItem.Value,
                    obj => MatchTree.ForeignToLocal(obj));
                // The new local expression takes over the foreign expression's match, and that
                // match's LocalObject is pointed at the local copy, pairing the two.
                if(foreignItem.Value != null)
                {
                    this.Value.Match = foreignItem.Value.Match; 
                    this.Value.Match.LocalObject = Value;
                }
            }
            
            /// <summary>
            /// Visits the base's text resources first, then those of Value, but only when Value
            /// exists and HasTranslationResources reports property resources named Value for it.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if(Value != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Value" , Value))
                {
                    Value.ApplyToTextResources(action);
                }   
            }    
        }
    }

    #pragma warning restore 1591
}
