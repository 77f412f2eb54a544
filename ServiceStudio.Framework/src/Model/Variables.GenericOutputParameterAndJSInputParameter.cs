/*
 * Defines two nested model classes, GenericOutputParameter and JSInputParameter, inside the static
 * partial Variables class; the disabled warning 108 allows members to hide inherited ones.
 * GenericOutputParameter lazily builds a property descriptor list shared by all its instances,
 * reports elements-metadata feature usage, and limits the types allowed under a
 * DataScreenActionFlow parent. JSInputParameter keeps its type, previous-type reference, audit
 * fields and folder behind private setters that share one sequence: compare, take the write lock,
 * record an undo field change, assign, fix up referers, raise a property update, and release the
 * lock. Its metadata children live in a sequence that starts as an empty placeholder and is
 * replaced on load or on the first added child. Every collection-index override maps index 398 to
 * that sequence.
 */
#pragma warning disable 108
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Schema;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using System.Reactive.Linq;
using System.Collections;
using ServiceStudio.DragDrop;

using IIntermediateObject = ServiceStudio.Model.Interfaces.IIntermediateObject;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.ComponentModel;
using ModelIndex = BridaNia.Model.Implementation.CollectionIndex;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
        public sealed partial class GenericOutputParameter : AbstractGenericOutputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IOutputParameter, BridaNia.Model.IOutputParameterSignature, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IParameter, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IReferedByName
        {
            /// <summary>
            /// Static, so one list serves every instance; it holds the inherited descriptors and is
            /// built once, inside the lock in PropertyCollection.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static cache of the inherited descriptors followed by SpecificPropertyCollection,
            /// reordered once; every later call returns this same list instance.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the Type object covers both lazy initialisations, so concurrent
                    // first callers cannot build or fill the caches twice.
                    lock (typeof(Variables.GenericOutputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            // Four inherited descriptors in this order: name, default value,
                            // description, type; CustomizePropertiesOrder may still reorder the
                            // combined list.
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() { (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor, (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ServiceStudio.Model.Variables.AbstractOutputParameter.DescriptionPropertyDescriptor, (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ServiceStudio.Model.Variables.AbstractGenericOutputParameter.TypePropertyDescriptor };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // SpecificPropertyCollection is read only on the first call, because
                            // the result is cached.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Ordering is applied once, to the combined list, before it is cached.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                // The base usages are added first, so this override only adds to them.
                base.InnerAddModelFeaturesUsages(addUsage);
                // Adds one ElementsMetadata usage with a null descriptor when at least one
                // metadata item's kind has a null feature or a feature other than
                // ElementsMetadata. Any stops at the first match, so at most one usage is added
                // here; an empty Metadata adds none. Example: items whose kinds have features
                // ElementsMetadata and null give one usage.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature
                        != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)
                ) addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }

            internal override void VerifyVariableType(AbstractObject variableOwner, System.Action<Verify.VerifyMessage> addMessage)
            {
                // Base checks run first; this override can only add a further message.
                base.VerifyVariableType(variableOwner, addMessage);

                // Type is read once into a local so the null check and the allowed-type check see
                // the same value.
                var type = Type;
                if (type != null && !TypeIsAllowedInProperty(type))
                {
                    // The message argument is the runtime class name of the rejected type object.
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this,
                    TypePropertyDescriptor,
                    ServiceStudio.Verify.VerifyMessageId.InvalidPropertyValue_UnsupportedOutputVariableType,
                    new string[] { type.GetType().Name }));
                }
            }

            #region Private fields and properties

            /// <summary>
            /// Returns the Metadata sequence itself, with no filtering.
            /// </summary>
            private IEnumerable<AbstractMetadata> GetAcceptedMetadata() => Metadata;

            #endregion

            public override bool TypeIsAllowedInProperty(AbstractType type)
            {
                // When the parent is a DataScreenActionFlow, any type that is not an
                // AbstractSerializableType is rejected at once and the base rule is not consulted.
                // Example: a non-serializable type under such a flow returns false, while a
                // serializable one still goes through the base check.
                if (GetParent() is NRFlows.DataScreenActionFlow && !(type is AbstractSerializableType))
                    return false;
                return base.TypeIsAllowedInProperty(type);
            }
        }
        
        public sealed partial class JSInputParameter : AbstractInputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IInputParameter, BridaNia.Model.IInputParameterSignature, ServiceStudio.Model.Interfaces.IInputParameter, ServiceStudio.Model.Interfaces.IInputOrReferenceParameter, ServiceStudio.Model.Interfaces.IArgumentParameter, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IInputOrOutputParameter, ServiceStudio.Model.Interfaces.IParameter, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
		{
            /// <summary>
            /// Starts as an empty placeholder sequence. InitializeCollectionDuringLoad replaces it,
            /// and AddChild passes it through Initialize before the first add.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            private AbstractType _type;
            /// <summary>
            /// A named reference to a type that was lost. While it is non-null,
            /// SetPreviousTypeValue keeps it registered with OwnerESpace.
            /// </summary>
            private PreviousValue _previousTypeValue;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            private AbstractModelFolder _folder;
            /// <summary>
            /// Per-instance cache for the Properties getter; it is filled on the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get { return this.Type; }
                // The value is cast to AbstractType by TryCast and then assigned through Type, so
                // the full SetType path runs, with undo, referers and change actions.
                set { this.Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<ServiceStudio.Model.AbstractType>(this, value, "DataType"); }
            }

            string BridaNia.Model.IParameter.Name
            {
                get { return this.Name; }
                // Goes through SetName rather than writing a field.
                set { this.SetName(value); }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
            {
                get
                {
                    // A new wrapper is built on every read. It receives a delegate rather than the
                    // current sequence, so it reads this.Metadata when it calls that delegate.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(
                        () => { return this.Metadata; },
                        (c) => { return c; });
                }
            }

            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates a T through the model factory with this as owner and null as the second
                // argument, passing the name and managedBy through.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameterSignature.DataType
            {
                get { return this.Type; }
            }

            string BridaNia.Model.IInputParameter.Description
            {
                // This parameter exposes no description through this interface: the getter returns
                // null and the setter throws InvalidOperationException.
                get { return null; }
                set { throw new InvalidOperationException("It is not possible to set the Description property of a JavaScript input parameter"); }
            }

            public sealed override AbstractInputParameterKind AbstractInputParameterKind
            {
                // Every instance reports the same shared Kind.Instance.
                get { return Kind.Instance; }
            }

            #region Private setters

            private void SetType(AbstractType value, SetReason reason)
            {
                // Setting the current reference again is a no-op: there is no lock, no undo entry
                // and no event.
                if (_type != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The change actions are computed from the old and new types before any
                        // field changes. They run only at the end, after the property update.
                        var actions = AbstractType.HandleTypeChange(this, _type, value);

                        var previous = _type;

                        // The undo entry is recorded before _type is assigned.
                        Undo.Operations.CreateChangeField(this,
                            _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);

                        _type = value;
                        // The new type gains this referer before the old type loses it.
                        if (_type != null) _type.AddReferer(this);
                        if (previous != null) previous.RemoveReferer(this);

                        // Only set the previous value on reference replaced action or
                        // when it was possible to set another Type but when it is
                        // changed to null, i.e., when the Type doesn't exist anymore
                        if (value == null)
                        {
                            // A previous value is recorded only when the type becomes null because
                            // of ReferenceReplaced and this object is not a zombie. If the type
                            // becomes null for any other reason, PreviousTypeValue is left
                            // unchanged. Example: T is replaced by null through ReferenceReplaced,
                            // so PreviousTypeValue now refers to T; a later non-null type clears
                            // it.
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                // The old type is converted to IReferedByName before the
                                // PreviousValue is built.
                                ServiceStudio.Model.Interfaces.IReferedByName prev = previous;
                                PreviousTypeValue = new PreviousValue(this, prev);
                            }
                        }
                        else
                            PreviousTypeValue = null;

                        // Listeners are notified while the write lock is still held and before the
                        // change actions run.
                        OnPropertyUpdate(TypePropertyMetadata);

                        // Each action collected by HandleTypeChange is invoked in turn, still
                        // inside the write lock.
                        if (actions != null) actions.Apply(a => a());
                    }
					finally
					{
                        ExitWriteLock();
                    }
                }
            }

            private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
            {
                // The setter does nothing when the reference is unchanged.
                if (_previousTypeValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The old named reference is unregistered before the swap and the new one
                        // is registered after it, so the espace registration follows the field.
                        if (_previousTypeValue != null)
                            OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);

                        Undo.Operations.CreateChangeField(this,
                            _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);

                        _previousTypeValue = value;

                        if (_previousTypeValue != null)
                            OwnerESpace.RegisterNamedReference(this, _previousTypeValue);

                        OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                    }
					finally
					{
                        ExitWriteLock();
                    }
                }
            }

            private void SetCreatedBy(string value, SetReason reason)
            {
                // The value is normalised before the comparison, so two inputs with the same
                // normalised form count as no change. The reason argument is not used by this
                // setter.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this,
                            _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                        _createdBy = value;

                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
					finally
					{
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastModifiedBy(string value, SetReason reason)
            {
                // Same pattern as SetCreatedBy: normalise, compare, then lock, record undo, assign
                // and notify.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this,
                            _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                        _lastModifiedBy = value;

                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
					finally
					{
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastModifiedDate(System.DateTime value, SetReason reason)
            {
                // DateTime values are compared by value; the reason argument is not used.
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this,
                            _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                        _lastModifiedDate = value;

                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
					finally
					{
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastMergedBy(string value, SetReason reason)
            {
                // The value is normalised first, so the stored merge author is always in
                // normalised form.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this,
                            _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                        _lastMergedBy = value;

                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
					finally
					{
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastMergedDate(System.DateTime value, SetReason reason)
            {
                // The same value-compare-then-record pattern as SetLastModifiedDate.
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this,
                            _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                        _lastMergedDate = value;

                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
					finally
					{
                        ExitWriteLock();
                    }
                }
            }

            private void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                if (_folder != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // ValidateFolderChange runs only for user property changes and may replace
                        // value through ref. Other reasons skip validation.
                        if (reason == SetReason.PropertyChanged)
                            ValidateFolderChange(ref value);

                        var previous = _folder;

                        Undo.Operations.CreateChangeField(this,
                            _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                        _folder = value;

                        // As in SetType, the new folder gains the referer before the old folder
                        // loses it.
                        if (_folder != null) _folder.AddReferer(this);
                        if (previous != null) previous.RemoveReferer(this);

                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
					finally
					{
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region Public Properties

            /// <summary>
            /// The public setter always passes PropertyChanged. Setting Type to null here therefore
            /// never records a PreviousTypeValue; only a ReferenceReplaced call to SetType does
            /// that.
            /// </summary>
            public AbstractType Type { get { return _type; } set { SetType(value, SetReason.PropertyChanged); } }

            /// <summary>
            /// Only this class can set it, and SetType is the only caller shown.
            /// </summary>
            public PreviousValue PreviousTypeValue { get { return _previousTypeValue; } private set { SetPreviousTypeValue(value, SetReason.PropertyChanged); } }

            public string CreatedBy { get { return _createdBy; } set { SetCreatedBy(value, SetReason.PropertyChanged); } }

            public string LastModifiedBy { get { return _lastModifiedBy; } set { SetLastModifiedBy(value, SetReason.PropertyChanged); } }

            public System.DateTime LastModifiedDate { get { return _lastModifiedDate; } set { SetLastModifiedDate(value, SetReason.PropertyChanged); } }

            public string LastMergedBy { get { return _lastMergedBy; } set { SetLastMergedBy(value, SetReason.PropertyChanged); } }

            public System.DateTime LastMergedDate { get { return _lastMergedDate; } set { SetLastMergedDate(value, SetReason.PropertyChanged); } }

            public AbstractModelFolder Folder { get { return _folder; } set { SetFolder(value, SetReason.PropertyChanged); } }

            #endregion

            #region Public Methods

            /// <summary>
            /// GetParent's result is cast to JavascriptNode. A parent of any other type throws
            /// InvalidCastException, and a null parent gives null.
            /// </summary>
            public NRNodes.JavascriptNode Parent { get { return (NRNodes.JavascriptNode)GetParent(); } }
            #endregion

            public sealed override void Execute(ParentDependentAction action)
            {
                // The action receives the JavascriptNode parent together with this parameter.
                action.Execute(Parent, this);
            }

            #region Visitor related methods
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch: the visitor's overload for JSInputParameter is chosen at
				// compile time.
				visitor.Visit(this);
			}
			
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				// Returns the visitor's decision for this node, which the recursive walk uses to
				// decide how to continue.
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			#endregion

            /// <summary>
            /// The base properties come first, then the eight declared here. ToArray materialises
            /// the result, so the Concat is not evaluated again on later reads.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] { TypePropertyDescriptor
                                                                  , PreviousTypeValuePropertyDescriptor
                                                                  , CreatedByPropertyDescriptor
                                                                  , LastModifiedByPropertyDescriptor
                                                                  , LastModifiedDatePropertyDescriptor
                                                                  , LastMergedByPropertyDescriptor
                                                                  , LastMergedDatePropertyDescriptor
                                                                  , FolderPropertyDescriptor
                                                                  }).ToArray();

                    }

                    return properties;
                }
            }

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(String name)
            {
                // An exact, case-sensitive match against the eight local descriptor names. Names
                // that do not match fall through to the base lookup.
                if (String.Equals(name, TypePropertyDescriptor.Name)) return TypePropertyDescriptor;
                if (String.Equals(name, PreviousTypeValuePropertyDescriptor.Name)) return PreviousTypeValuePropertyDescriptor;
                if (String.Equals(name, CreatedByPropertyDescriptor.Name)) return CreatedByPropertyDescriptor;
                if (String.Equals(name, LastModifiedByPropertyDescriptor.Name)) return LastModifiedByPropertyDescriptor;
                if (String.Equals(name, LastModifiedDatePropertyDescriptor.Name)) return LastModifiedDatePropertyDescriptor;
                if (String.Equals(name, LastMergedByPropertyDescriptor.Name)) return LastMergedByPropertyDescriptor;
                if (String.Equals(name, LastMergedDatePropertyDescriptor.Name)) return LastMergedDatePropertyDescriptor;
                if (String.Equals(name, FolderPropertyDescriptor.Name)) return FolderPropertyDescriptor;
				
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // The mandatory check always runs, so a missing type is reported even on objects
                // that are not user visible.
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);
                // The full type validation, called with true as the third argument, runs only for
                // user-visible objects.
                if (IsUserVisible) TypePropertyDescriptor.Validate(this, addMessage, true);
            }

            /// <summary>
            /// Explicit implementations that forward to the public members, so interface callers
            /// get the same descriptor, metadata and setter path.
            /// </summary>
            PropertyDescriptors.ITypePropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyDescriptor
            {
                get
                {
                    return TypePropertyDescriptor;
                }
            }

            PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyMetadata
            {
                get
                {
                    return TypePropertyMetadata;
                }
            }

            AbstractType ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.Type
            {
                get
                {
                    return Type;
                }
                set
                {
                    // Assigns through the public Type setter, so SetType runs with
                    // PropertyChanged.
                    Type = value;
                }
            }

            public AbstractType FilterValidType(AbstractType type)
            {
                // Any type, including null, is returned unchanged.
                return type;
            }

            #region Parent implemetnation

            /// <summary>
            /// The generic parameter is named Type and hides the Type property inside these
            /// methods. IIntermediateObject yields only the metadata collection. Any other type is
            /// passed to CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. As an
            /// iterator, the method runs none of this until it is enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            /// <summary>
            /// Identical to the non-direct variant: for this class, direct and indirect children of
            /// a given type resolve to the same collections.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
            #endregion

            #region Collections and Children

            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                // The private setter records undo only when the sequence reference changes. It
                // raises no collection event itself; the callers do that.
                private set
                {
                    if (_metadata != value)
                    {
                        Undo.Operations.CreateChangeField(
                            this,
                            _metadataGetter,
                            _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            #endregion

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The cast throws InvalidCastException if the matched foreign object is not a
                // JSInputParameter.
                var match = (JSInputParameter) Match.ForeignObject;
                // The order merge is skipped when the match says to skip index 398 or when
                // Metadata is null. ChildMoved is raised only when MergeOrderWith returns true.
                if (!Match.SkipProperty((ModelIndex)398) &&
                    this.Metadata != null && this.Metadata.MergeOrderWith(match.Metadata))
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }

            #region Parent implementation

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Three child collections are listed, in this order: text resources, metadata
                    // and default value.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(ModelIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Index 398 accepts only metadata kinds whose IsAllowedIn allows this parameter;
                // every other index defers to base.
                if (collectionIndex == (ModelIndex)398)
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(ModelIndex collectionIndex, bool skipUnloadedObjects)
            {
                // The live field is returned, not a copy, so callers see later changes to it.
                if (collectionIndex == (ModelIndex)398)
                    return _metadata;

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(ModelIndex collectionIndex, int capacity)
            {
                if (collectionIndex == (ModelIndex)398)
                {
                    // The feature flag picks the assertion. When the flag is off, the sequence
                    // must be read-only; when it is on, it must be read-only or the index must be
                    // able to hold system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    else
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    // An empty placeholder is replaced by a new sequence with the given capacity.
                    if (_metadata.IsEmpty())
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    else
                    {
                        // A non-empty sequence may hold only items from the system structure. They
                        // are copied first into a sequence sized capacity plus their count.
                        // Example: 2 system items and capacity 5 give room for 7, with the 2 items
                        // ahead of the loaded ones.
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        ISSSequence<AbstractMetadata> oldMetadata = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(
                            this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                        _metadata.AddAll(oldMetadata);
                    }
                }
                else
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(ModelIndex collectionIndex)
            {
                // Index 398 answers from Metadata; any other index goes to base.
                if (collectionIndex == (ModelIndex)398)
                    return this.Metadata.IsEmpty();
                else
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }

            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // Both steps run inside DoModelChangeAffectingScopeCaches. The sequence is passed
                // through Initialize and assigned back through the private setter, which records
                // undo if the reference changes. The Add result is then checked.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
                    ((C5.IList<AbstractMetadata>)this.Metadata).Add(child).AndCheckResult();
                });

                // Notifications come only after the change block: first the child-added hook, then
                // ChildCreated.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {

                // The index is found and checked before removal, because OnAfterChildRemoved needs
                // the position the child held.
                int indexInParent = ((C5.IList<AbstractMetadata>)this.Metadata).IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
                {
                    ((C5.IList<AbstractMetadata>)this.Metadata).RemoveAt(indexInParent);
                });
                // Removal notifies in the reverse order of AddChild: the collection update comes
                // first and the after-removed hook second.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change metadata, its owner and the change-tracking flag are
                // forwarded unchanged to the collection update.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child belongs to the single metadata collection, so the child
                // argument is not inspected.
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return this.Metadata;
            }
            #endregion

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Metadata kinds map to the metadata collection; other kinds are resolved by base.
                if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }

            public AbstractType TypeDefaultValue
            {
                // Computed on every read as the text type of the owning espace; it is not cached.
                get { return BasicTypes.GetTextType(OwnerESpace); }
            }
        }
	}
}

#pragma warning restore 108
