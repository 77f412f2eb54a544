using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// The base class for all <see cref="WebWidgets">Web Widgets</see>, responsible for updates to the model such as adding updates to the 
        /// current <see cref="Update"/> and marking the model as dirty for the persistence mechanism.
        /// Child classes will implement the Kind of widget being created and each will have their own 
        /// constructors that call one of the constructors in this class. 
        /// </summary>
        public abstract partial class AbstractTopLevelWidget : AbstractServerWebWidget, BridaNia.Model.UI.IWidget, 
            ServiceStudio.Model.Interfaces.IAjaxRefreshTarget, ServiceStudio.Model.Interfaces.IReferableWidget, ServiceStudio.Model.Interfaces.IReferedByName
        {
            #region IObjectSignature

            // Wrapper for IWidget's Metadata property which uses the more abstract IMetadata
            ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                // The sequence reads Metadata through a delegate each time, so it reflects the
                // current collection rather than a snapshot.
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, metadata => metadata); }
            }

            // Wrapper for IWidget's CreateMetadata method which uses the more abstract IMetadata
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(String name, String managedBy)
            {
                // The second argument is passed as null, and the name and managedBy are forwarded
                // unchanged to the factory.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion IObjectSignature

            #region IWidgetSignature members support

            System.Collections.Generic.IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                // A widget with no text resources yields an empty sequence instead of null.
                get { return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<ITextResource>(); }
            }
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, String id, String value)
            {
                // The platform culture value is converted to a CultureInfo before delegating.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(String id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion IWidgetSignature members support


            #region IServerWidget implementation

            /// <summary>
            /// This is sealed so every subclass reports the same server widget kind, and the more
            /// specific top-level kind is exposed separately.
            /// </summary>
            public abstract AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get; }

            public sealed override AbstractServerWebWidgetKind AbstractServerWebWidgetKind { get { return AbstractTopLevelWidgetKind; } }

            #endregion

            #region IParentDependentAction implementation

            /// <summary>
            /// The cast assumes the parent passed to the constructor implements IParent for this
            /// type. Every typed constructor overload guarantees this by casting the same way.
            /// </summary>
            public IParent<AbstractTopLevelWidget> Parent => (IParent<AbstractTopLevelWidget>)GetParent();

            /// <exception cref="ModelVerifyException">When a check fails and <paramref name="action"/> is <see cref="ModelCheckModified"/>.</exception>
            public sealed override void Execute(ParentDependentAction action) { action.Execute(Parent, this); }

            #endregion IParentDependentAction implementation

            #region Constructors

            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(AbstractWebContentNode parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(CustomPlaceholderWidget parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(AbstractCell parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(AbstractContainer parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(IfBranch parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(ListRecords parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(Link parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(EmailLink parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(Placeholder parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }
            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(PlaceholderArgument parent)
                : this((IParent<AbstractTopLevelWidget>)parent) { }

            /// <summary>
            /// This constructor is used it you are creating a new <see cref="AbstractTopLevelWidget"/>
            /// </summary>
            protected AbstractTopLevelWidget(IParent<AbstractTopLevelWidget> parent)
                : base(parent.AsAbstractObject)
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
            /// This constructor is used when loading this <see cref="AbstractTopLevelWidget"/> from a file.
            /// </summary>
            protected AbstractTopLevelWidget(ObjectKey key)
                : base(key) { }

            /// <summary>See <see cref="AbstractObject.CopyFrom"/>.</summary>
            protected internal AbstractTopLevelWidget(IParent<AbstractTopLevelWidget> parent, ObjectKey key)
                : base(parent.AsAbstractObject, key)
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

            protected AbstractTopLevelWidget(IUndoDeserializer reader)
                : base(reader)
            {
            }
            #endregion Constructors

            #region Static fields
            static AbstractTopLevelWidget()
            {
            }
            #endregion Static fields
        }


        /// <summary>
        /// The base class for all <see cref="WebWidgets">Web Widgets</see> (in Web Screens only) that have a <see cref="ParentEditRecord"/> property,
        /// responsible for updates to the model such as adding updates to the 
        /// current <see cref="Update"/> and marking the model as dirty for the persistence mechanism.
        /// Child classes will implement the Kind of widget being created and each will have their own 
        /// constructors that call one of the constructors in this class. 
        /// </summary>
        public abstract partial class AbstractTopLevelWidgetWithParentEditRecord : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, IHtmlElementWidget, ILegacyWidgetWithFormatting, IWidgetWithVisibility, IObjectWithExtendedProperties,
            IWidgetWithParentEditRecord, IParent<ExtendedProperty>
        {
            private IEnumerable<PropertyDescriptor> properties;
            #region Fields
            private IValidationWidget _parentEditRecord;
            private PreviousValue _previousParentEditRecordValue;
            private System.String _style;
            private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            private AbstractExpression _visible;
            private AbstractExpression _enabled;
            #endregion
            #region Properties
            public IValidationWidget ParentEditRecord
            {
                get
                {
                    return _parentEditRecord;
                }
                set
                {
                    SetParentEditRecord(value, SetReason.PropertyChanged);
                }
            }
            public AbstractExpression Visible
            {
                get
                {
                    return _visible;
                }
                set
                {
                    SetVisible(value, SetReason.PropertyChanged);
                }
            }
            public AbstractExpression Enabled
            {
                get
                {
                    return _enabled;
                }
                set
                {
                    SetEnabled(value, SetReason.PropertyChanged);
                }
            }
            #endregion
            /// <summary>
            /// Scope cache for widgets bound to a parent edit record; it adds no entries of its
            /// own, so its scope is exactly that of the base top-level widget.
            /// </summary>
            protected class AbstractTopLevelWidgetWithParentEditRecordScopeCache: AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
            {
                private AbstractTopLevelWidgetWithParentEditRecord Owner { get { return (AbstractTopLevelWidgetWithParentEditRecord) owner; } }
                public AbstractTopLevelWidgetWithParentEditRecordScopeCache(AbstractTopLevelWidgetWithParentEditRecord owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Scope entry that exposes this widget to expressions, adding the runtime "Id"
            /// property after the inherited children.
            /// </summary>
            protected class AbstractTopLevelWidgetWithParentEditRecordScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
                private AbstractTopLevelWidgetWithParentEditRecord Owner { get { return (AbstractTopLevelWidgetWithParentEditRecord)OwnerObject; } }
                public AbstractTopLevelWidgetWithParentEditRecordScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractTopLevelWidgetWithParentEditRecord owner): base(parent, context, owner)
                {
                }
                protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren()
                {
                    // Base children come first and runtime properties after, so an enumeration
                    // lists inherited entries before "Id".
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties()
                {
                    // "Id" is created with the flag true and typed as Text; the validation
                    // subclass creates "Valid" and "ValidationMessage" with false.
                    yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "Id", true, TypeKind.Text);
                }
            }
            #region IObjectSignature

            // Wrapper for IWidget's Metadata property which uses the more abstract IMetadata
            ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                // The sequence reads Metadata through a delegate each time, so it reflects the
                // current collection rather than a snapshot.
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, metadata => metadata); }
            }

            // Wrapper for IWidget's CreateMetadata method which uses the more abstract IMetadata
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(String name, String managedBy)
            {
                // The second argument is passed as null, and the name and managedBy are forwarded
                // unchanged to the factory.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion IObjectSignature

            #region IWidgetSignature members support

            System.Collections.Generic.IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                // A widget with no text resources yields an empty sequence instead of null.
                get { return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<ITextResource>(); }
            }
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, String id, String value)
            {
                // The platform culture value is converted to a CultureInfo before delegating.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(String id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion IWidgetSignature members support

            /// <summary>
            /// This is sealed so subclasses keep reporting this kind at this level of the
            /// hierarchy.
            /// </summary>
            public abstract AbstractTopLevelWidgetWithParentEditRecordKind AbstractTopLevelWidgetWithParentEditRecordKind { get; }

            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractTopLevelWidgetWithParentEditRecordKind; } }

            #region Setters

            /// <summary>
            /// Every change goes through here so undo can record it. The identity check means
            /// assigning the current reference again records no undo step and raises no update.
            /// </summary>
            private void SetParentEditRecord(ServiceStudio.Model.Interfaces.IValidationWidget value, SetReason reason)
            {
                if (!ReferenceEquals(_parentEditRecord, value))
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Model.Interfaces.IValidationWidget old = _parentEditRecord;
                        // The undo entry must be created before the field is overwritten, so that
                        // it captures the old reference.
                        Operations.CreateChangeField(this, _parentEditRecordGetter, _parentEditRecordSetter, ParentEditRecordPropertyDescriptor.PropertyCSharpType);
                        _parentEditRecord = value;
                        if (_parentEditRecord != null)
                        {
                            // Both the new and the old target keep referer lists. The new target
                            // gains this widget before the old one loses it, so a reassignment
                            // never leaves either list out of step with the field.
                            _parentEditRecord.AsAbstractObject.AddReferer(this);
                        }
                        if (old != null)
                        {
                            old.AsAbstractObject.RemoveReferer(this);
                        }
                        // When the value is cleared, the name of the lost target is kept only if
                        // the reference was replaced and this widget is still alive. That name is
                        // what verification later reports. Clearing for any other reason leaves
                        // any earlier PreviousValue as it was.
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                var oldValue = (ServiceStudio.Model.Interfaces.IReferedByName)old;
                                PreviousParentEditRecordValue = new PreviousValue(this, oldValue);
                            }
                        }
                        else
                        {
                            // A real target supersedes any remembered name, so the "with previous"
                            // verify message stops once a new record is assigned.
                            PreviousParentEditRecordValue = null;
                        }
                        OnPropertyUpdate(ParentEditRecordPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The owning eSpace tracks named references. The old value is unregistered before the
            /// undo entry and the assignment, and the new one is registered after, so the eSpace
            /// never holds two registrations for this widget at once.
            /// </summary>
            private void SetPreviousParentEditRecordValue(PreviousValue value, SetReason reason)
            {
                if (!ReferenceEquals(_previousParentEditRecordValue, value))
                {
                    EnterWriteLock();
                    try
                    {
                        if (_previousParentEditRecordValue != null)
                        {
                            OwnerESpace.UnregisterNamedReference(this, _previousParentEditRecordValue);
                        }
                        Operations.CreateChangeField(this, _previousParentEditRecordValueGetter, _previousParentEditRecordValueSetter, PreviousParentEditRecordValuePropertyDescriptor.PropertyCSharpType);
                        _previousParentEditRecordValue = value;
                        if (_previousParentEditRecordValue != null)
                        {
                            OwnerESpace.RegisterNamedReference(this, _previousParentEditRecordValue);
                        }
                        OnPropertyUpdate(PreviousParentEditRecordValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetStyle(String value, SetReason reason)
            {
                // The value is normalized before comparing. A value that differs only by what
                // FixEmptyStringAndRemoveNewLines strips counts as equal to the current style and
                // records no undo step.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (!Equals(_style, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Visible is an expression child held in a single-slot collection. SkipPropertyUpdate
            /// decides whether the update event fires for this value, but the undo entry is always
            /// recorded.
            /// </summary>
            private void SetVisible(AbstractExpression value, SetReason reason)
			{
				if( !ReferenceEquals(_visible, value) )
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _visibleGetter, _visibleSetter, VisiblePropertyDescriptor.PropertyCSharpType);
						_visible = value;
						if( !SkipPropertyUpdate(value) )
						{
							OnPropertyUpdate(VisiblePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Same pattern as SetVisible: the undo entry is recorded first, and the update event
            /// may be suppressed by SkipPropertyUpdate.
            /// </summary>
            private void SetEnabled(AbstractExpression value, SetReason reason)
            {
                if (!ReferenceEquals(_enabled, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _enabledGetter, _enabledSetter, EnabledPropertyDescriptor.PropertyCSharpType);
                        _enabled = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(EnabledPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
    
            #endregion Setters

            #region Getters

            /// <exception cref="ModelVerifyException">See <see cref="AbstractObject.PropertyExecute(Action)"/>.</exception>
            public PreviousValue PreviousParentEditRecordValue
            {
                get { return _previousParentEditRecordValue; }
                // The setter is protected because this value is normally maintained by
                // SetParentEditRecord when a reference is replaced, not set directly by callers.
                protected set { SetPreviousParentEditRecordValue(value, SetReason.PropertyChanged); }
            }

            /// <summary>Gets and sets the <see cref="Style"/> property.</summary>
            /// <exception cref="ModelVerifyException">See <see cref="AbstractObject.PropertyExecute(Action)"/>.</exception>
            public String Style
            {
                get { return _style; }
                set { SetStyle(value, SetReason.PropertyChanged); }
            }

            #endregion Getters
            #region Properties and Collections

            /// <summary>
            /// The descriptor list is built once and cached in the field. Descriptors appended here
            /// come after the base ones, and the order of the Concat arguments is the order callers
            /// will see.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties
                            .Concat(ParentEditRecordPropertyDescriptor, PreviousParentEditRecordValuePropertyDescriptor, StylePropertyDescriptor, VisiblePropertyDescriptor, EnabledPropertyDescriptor)
                            .ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Each check compares the name against one descriptor in turn. A name that matches
            /// none falls through to the base class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(String name)
            {                        
                if (name == ParentEditRecordPropertyDescriptor.Name)
                {
                    return ParentEditRecordPropertyDescriptor;
                }

                if (name == PreviousParentEditRecordValuePropertyDescriptor.Name)
                {
                    return PreviousParentEditRecordValuePropertyDescriptor;
                }

                if (name == StylePropertyDescriptor.Name)
                {
                    return StylePropertyDescriptor;
                }

                if( name == VisiblePropertyDescriptor.Name )
				{
					return VisiblePropertyDescriptor;
				}
				
                if( name == EnabledPropertyDescriptor.Name )
				{
					return EnabledPropertyDescriptor;
				}

                return base.GetPropertyByName(name);
            }


            /// <summary>
            /// A remembered previous name means the reference was lost through replacement. In that
            /// case ParentEditRecord is expected to be null, and the message names what the widget
            /// used to point to. The message is added only when the property is visible to the
            /// user.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                if (PreviousParentEditRecordValue != null && 
                    PropertyIsUserVisible(ParentEditRecordPropertyDescriptor))
                {
                    DebugExtensions.MustNotBeSet(ParentEditRecord);
                    addMessage(new VerifyMessage(
                        this, ParentEditRecordPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                        ParentEditRecordPropertyDescriptor.GetDisplayName(this), PreviousParentEditRecordValue.PreviousNameUsedInReference));
                }
                // These validations run whether or not the message above was added, so a widget
                // can get more than one message about ParentEditRecord.
                ParentEditRecordPropertyDescriptor.ValidateValue(this, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                VisiblePropertyDescriptor.Validate(this, addMessage);
                EnabledPropertyDescriptor.Validate(this, addMessage);
            }

            /// <summary>Gets the <see cref="AbstractExtendedProperty"/> children of this <see cref="AbstractTopLevelWidget"/>.</summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
            {
                get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); }
            }

            /// <summary>See <see cref="IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata"/>.</summary>
            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
            {
                get { return ExtendedPropertiesCollectionMetadata; }
            }

            #region Extended Properties child collection go here.

            /// <summary>
            /// Gets the <see cref="ExtendedProperty">ExtendedProperties</see> object collection.
            /// </summary>
            public ISSSequence<ExtendedProperty> ExtendedProperties
            {
                get { return _extendedProperties; }
                private set
                {
                    // The identity check means reassigning the same collection records no undo
                    // entry.
                    if (!ReferenceEquals(_extendedProperties, value))
                    {
                        // The undo entry is recorded before the swap. No update event is raised
                        // here, because the callers raise their own collection updates.
                        Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }
            #endregion Extended Properties child collection go here.

            
            /// <summary>
            /// This runs while two versions are combined. Match.ForeignObject is cast to this type
            /// on the assumption that a matched object is always of the same class.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                AbstractTopLevelWidgetWithParentEditRecord foreignSelf = (AbstractTopLevelWidgetWithParentEditRecord)Match.ForeignObject;

                // The merge is skipped when the match says to ignore this collection or when there
                // is no local collection.
                if (Match.SkipProperty(CollectionIndex.ExtendedProperties) == false && this.ExtendedProperties != null)
                {
                    // A collection update is raised only when merging actually changed the local
                    // order, reported as a move of children.
                    if (this.ExtendedProperties.MergeOrderWith(foreignSelf.ExtendedProperties))
                    {
                        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }

            /// <summary>
            /// When overridden in a derived class, returns if the kind of children that the collection
            /// at a given collection index accepts.
            /// </summary>
            /// <param name="collectionIndex">The non-intrinsic collection index of <see cref="AbstractObject.ChildCollections"/>.
            /// Guaranteed to be greater than <see cref="ModelIndices.LastIntrinsicCollectionIndex"/>.</param>
            /// <param name="childKind">The kind of the child to add to the collection. Guaranteed to be a <see cref="AbstractObjectKind"/>
            /// that returns true in <see cref="AbstractObjectKind.AllowsUserCreation"/>.</param>
            /// <returns>True if the kind of children that the collection accepts. Default implementation returns false.</returns>
            public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Extended properties accept only the ExtendedProperty kind. The Visible and
                // Enabled slots accept any expression kind. All of them also require the kind to
                // be allowed in this widget.
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return ReferenceEquals(childKind, AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == EnabledPropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns a collection containing all the children of this object.
            /// This method shouldn't be called when <paramref name="collectionIndex"/>
            /// is known, as it is a performance hit.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex,
                Boolean skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return _extendedProperties;
                }
                // Visible and Enabled are single expressions exposed as one-element sequences, so
                // generic child-collection code can treat them like the extended-properties list.
                if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                {
                    return Visible.ToSSSequence<AbstractExpression>();
                }
                if (collectionIndex == EnabledPropertyDescriptor.CollectionIndex)
                {
                    return Enabled.ToSSSequence<AbstractExpression>();
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Called by the serializer after creating this instance.
            /// </summary>
            /// <param name="collectionIndex">The index of the collection in <see cref="AbstractObject.ChildCollections"/>.</param>
            /// <param name="capacity">The expected initial capacity of the collection.</param>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
            {
                // The collection may already hold system-structure children created before
                // loading. The debug checks assert this, and which of them applies depends on a
                // feature flag.
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // An empty collection is simply replaced with one sized to the capacity the
                    // serializer announced.
                    if (_extendedProperties.IsEmpty())
                    {
                        _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // The pre-load children are carried over into the new collection, and the
                        // capacity grows by their count. For example, 3 announced plus 2 existing
                        // gives room for 5 without resizing.
                        DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
                        var preLoadChildren = _extendedProperties;
                        _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + preLoadChildren.Count);
                        _extendedProperties.AddAll(preLoadChildren);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <summary>Returns true iff the current value of the collection at <paramref name="collectionIndex"/> is an empty collection.</summary>
            /// <param name="collectionIndex">The index of the child collection in the container.</param>
            public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                // For the expression slots, empty means no expression is set (null). It does not
                // mean an expression with empty text.
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return ExtendedProperties.IsEmpty();
                }
                if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                {
                    return Visible == null;
                }
                if (collectionIndex == EnabledPropertyDescriptor.CollectionIndex)
                {
                    return Enabled == null;
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>Adds <paramref name="child"/> to the end of <see cref="ExtendedProperties"/>.</summary>
            /// <param name="child">Child object. ModelState.CreatingObject.</param>
            /// <param name="isLazyLoading">Is performing Lazy Load?</param>
            void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, Boolean isLazyLoading)
            {
                // The collection is created lazily on the first add. The change runs inside
                // DoModelChangeAffectingScopeCaches so scope caches are updated. The notifications
                // come after that block, once the child is in place.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                    DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>Removes <paramref name="child"/> from <see cref="ExtendedProperties"/>.</summary>
            /// <param name="child">Child object. ModelState.DeletingObject.</param>
            void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
            {
                // The index is captured before removal because OnAfterChildRemoved needs the
                // child's former position, which IndexOf can no longer find after RemoveAt.
                var indexInParent = DebugExtensions.AndCheckResult(ExtendedProperties.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ExtendedProperties.RemoveAt(indexInParent);
                });
                // The collection update is raised before OnAfterChildRemoved. This is the reverse
                // of AddChild, where the per-child hook runs first.
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>See <see cref="IParent{TChild}">IParent&lt;TChild&gt;</see>.</summary>
            void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, 
                AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A child's change is raised as an update of the whole collection, passing on the
                // original metadata and owner so listeners can see which property changed.
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, 
                    originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>Returns <see cref="CollectionMetadata"/> of the collection where <paramref name="child"/> is. Guaranteed to be called with a child that belongs to this collection.</summary>
            /// <remarks>Note: This method is intended for use when setting a child's <see cref="ChildPropertyMetadata.ParentSetter"/>.</remarks>
            CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }

            /// <summary>Returns the collection where <paramref name="child"/> is. Guaranteed to be called with a child that belongs to this collection.</summary>
            ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
            {
                return this.ExtendedProperties;
            }

            /// <summary>
            /// Gets the <see cref="CollectionMetadata"/> of the collection that can contain 
            /// children of <paramref name="kind"/>.
            /// </summary>
            /// <param name="kind">The object's kind. <see cref="AbstractObjectKind.AllowsUserCreation"/> is true.</param>
            /// <returns>The <see cref="CollectionMetadata"/>.</returns>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Only the exact ExtendedProperty kind maps here. Reference equality means derived
                // or other extended-property kinds fall through to the base class.
                if (ReferenceEquals(kind, AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance))
                {
                    return ExtendedPropertiesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

			/// <exception cref="ModelVerifyException">See <see cref="AbstractObject.PropertyExecute(Action)"/>.</exception>
			public void SetVisible( String value ) { AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, value); }

            /// <exception cref="ModelVerifyException">See <see cref="AbstractObject.PropertyExecute(Action)"/>.</exception>
            public void SetEnabled(String value) { AbstractExpression.SetExpression(this, EnabledPropertyDescriptor, value); }

            /// <summary>See <see cref="AbstractObject.Expressions">AbstractObject.Expressions</see>.</summary>
            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // The order of the yields sets the order in which expressions are listed:
                    // Visible comes before Enabled.
                    yield return VisibleCollectionMetadata;
                    yield return EnabledCollectionMetadata;
                }
            }

            /// <summary>See <see cref="IParent{TChild}">IParent&lt;TChild&gt;</see>.</summary>
            public override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                // An index that is neither Visible nor Enabled falls through to the base class.
                if( expressionIndex == VisiblePropertyDescriptor.CollectionIndex )
                {
                    return Visible;
                }
                if (expressionIndex == EnabledPropertyDescriptor.CollectionIndex)
                {
                    return Enabled;
                }
                return base.GetExpression( expressionIndex );
            }

            #endregion Properties and Collections

        }

    }
}
