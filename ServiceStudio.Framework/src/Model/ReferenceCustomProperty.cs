/*
 * Models one named custom property of a reference custom widget. The property holds either a model
 * object reference or an expression, and CustomPropertyCommonBehaviors decides which from the
 * property name. Every instance must set PropertyName first and then call
 * InitializePropertyDescriptors, because that call installs the per-instance Value,
 * ValueExpression and PreviousValue descriptors through the explicit interface setters near the
 * end of the class, and later typing, loading and validation read those descriptors. Writes go
 * through private setters that take the write lock, record the field change and raise a property
 * update. A reference that is lost is kept by name as a PreviousValue, registered with
 * OwnerESpace, and is re-bound later on rename, merge or import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using WebWidgets = ServiceStudio.Model.WebWidgets;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Holds a property name and a value slot, and can sit only under a WebWidgets or NRWebWidgets
    /// ReferenceCustomWidget. The value slot is either _value (a referenced object or another plain
    /// object) or the _valueExpression child, and the choice is made by IsExpressionCustomProperty
    /// and IsReferenceCustomProperty.
    /// </summary>
    public sealed class ReferenceCustomProperty : AbstractObject, IIntermediateObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, BridaNia.Model.IObjectSignature, IReferenceElement, IObjectWithPropertiesReferedByName, IReferer, ICustomProperty, IPropertyThatCanAffectPreview, CustomPropertyCommonBehaviors<ReferenceCustomProperty>.ICustomProperty
    {
        #region Fields

        /// <summary>
        /// Source of Name, ICustomProperty.Name and the merge id. It is read first in every load
        /// path because the descriptors built by CommonBehaviors depend on it.
        /// </summary>
        private string _propertyName;
        /// <summary>
        /// When IsReferenceCustomProperty is true, this is cast to AbstractObject and this instance
        /// is listed as one of its referers. Otherwise it can hold a non-object value, such as one
        /// coming from an enumeration during merge.
        /// </summary>
        private object _value;
        /// <summary>
        /// Name-based memory of a reference that could not be resolved. While it is non-null,
        /// SetPreviousValueValue keeps it registered with OwnerESpace, and UnboundReferencesNames
        /// reports its PreviousName.
        /// </summary>
        private PreviousValue _previousValueValue;
        /// <summary>
        /// The single expression child. Serialize and the deserializing constructor write and read
        /// it only for expression-typed properties. It is also what AsV1Object exposes.
        /// </summary>
        private AbstractExpression _valueExpression;

        /// <summary>
        /// Static accessor delegates, assigned in the static constructor. Each setter passes its
        /// pair to Operations.CreateChangeField so the field can be read and written from outside
        /// the instance.
        /// </summary>
        private static readonly Func<ReferenceCustomProperty, string> _propertyNameGetter;
        private static readonly Action<ReferenceCustomProperty, string> _propertyNameSetter;
        private static readonly Func<ReferenceCustomProperty, object> _valueGetter;
        private static readonly Action<ReferenceCustomProperty, object> _valueSetter;
        private static readonly Func<ReferenceCustomProperty, PreviousValue> _previousValueValueGetter;
        private static readonly Action<ReferenceCustomProperty, PreviousValue> _previousValueValueSetter;
        private static readonly Func<ReferenceCustomProperty, AbstractExpression> _valueExpressionGetter;
        private static readonly Action<ReferenceCustomProperty, AbstractExpression> _valueExpressionSetter;

        /// <summary>
        /// Metadata is shared by all instances and drives serialization, saving, merge skipping and
        /// update notifications for each field.
        /// </summary>
        public static readonly PropertyMetadata PropertyNamePropertyMetadata;
        public static readonly PropertyMetadata ValuePropertyMetadata;
        public static readonly PropertyMetadata PreviousValueValuePropertyMetadata;
        public static readonly PropertyMetadata ValueExpressionPropertyMetadata;
        public static readonly CollectionMetadata ValueExpressionCollectionMetadata;
        /// <summary>
        /// The only static descriptor. It reads PropertyName and is also the single property listed
        /// for automatic documentation.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceCustomProperty> PropertyNamePropertyDescriptor;

        /// <summary>
        /// These three descriptors are per instance and start out null. CommonBehaviors assigns
        /// them through the explicit interface setters once InitializePropertyDescriptors runs,
        /// which is why that call must come before any use.
        /// </summary>
        private PropertyDescriptor ValuePropertyDescriptor;
        private ExpressionPropertyDescriptor<ReferenceCustomProperty> ValueExpressionPropertyDescriptor;
        private PreviousValuePropertyDescriptor<ReferenceCustomProperty> PreviousValueValuePropertyDescriptor;
        /// <summary>
        /// Created lazily by the CommonBehaviors getter, never directly.
        /// </summary>
        private CustomPropertyCommonBehaviors<ReferenceCustomProperty> commonBehaviors;

        /// <summary>
        /// Lazily built caches for SpecificPropertyCollection and PropertyCollection. Once built,
        /// they are reused on every later read.
        /// </summary>
        private List<IPropertyDescriptor> specificProperties;
        private List<IPropertyDescriptor> inheritedProperties;
        private List<IPropertyDescriptor> propertyCollection;

        #endregion Fields

        #region Private accessors

        /// <summary>
        /// Exposes the value expression as the v1 signature object, so this is null when no
        /// expression is set.
        /// </summary>
        internal override BridaNia.Model.IObjectSignature AsV1Object => _valueExpression;

        #endregion Private accessors

        #region Kind

        /// <summary>
        /// Both kind accessors return the same Kind singleton.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind => AbstractObjectKind<Kind>.Instance;

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind => AbstractObjectKind<Kind>.Instance;

        /// <summary>
        /// Type-level descriptor used to create instances on load and merge, to check placement,
        /// and to describe the type for automatic documentation.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind
        {
            public override string TagName => "ReferenceCustomProperty";
            public override string DisplayName => "ReferenceCustomProperty";

            public override bool ExcludeFromAutoDoc => true;

            /// <summary>
            /// Loader and merge both use the private key constructor, so the new instance has no
            /// name or descriptors until LoadCriticalPropertyAttributes or MergeRegularProperties
            /// fills them in.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceCustomProperty(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceCustomProperty(key);
            }

            /// <summary>
            /// Besides the base rule, the parent kind must be one of the two ReferenceCustomWidget
            /// kinds, so placing this under any other parent is rejected.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return
                    BaseIsAllowedInKind(parentKind) &&
                    (parentKind is WebWidgets.ReferenceCustomWidget.Kind || parentKind is NRWebWidgets.ReferenceCustomWidget.Kind);
            }


            #region Automatic documentation

            public override string DocName => "CustomProperty";

            public override bool DocSummary => true;

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.AUTO_DOC_CustomProperty;

            /// <summary>
            /// Documentation lists only the name property. Value and expression are left out
            /// because their type varies per instance.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PropertyNamePropertyDescriptor, PropertyNamePropertyMetadata);
                }
            }

            /// <summary>
            /// No runtime properties and no child collections are reported for documentation,
            /// although instances can hold a ValueExpression child.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            public override IEnumerable<CollectionMetadata> Children => Enumerable.Empty<CollectionMetadata>();

            /// <summary>
            /// Returns no group, and GroupIsPartOfName is false, so no group prefix is added to the
            /// name.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                return null;
            }

            bool IIntermediateObjectKind.GroupIsPartOfName => false;
            #endregion Automatic documentation
        }

        #endregion

        #region Setters

        /// <summary>
        /// The name is normalized first and compared after normalization. An input that normalizes
        /// to the current name therefore causes no change record and no notification. The reason
        /// argument does not affect the outcome.
        /// </summary>
        private void SetPropertyName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_propertyName != value)
            {
                EnterWriteLock();
                try
                {
                    // Runs before the assignment, so the getter passed in still reads the old name
                    // when the change is recorded.
                    Operations.CreateChangeField(this, _propertyNameGetter, _propertyNameSetter, PropertyNamePropertyDescriptor.PropertyCSharpType);
                    _propertyName = value;
                    // This notification is the one InnerOnPropertyUpdate reacts to by re-running
                    // InitializeCommonBehaviors, outside loading and zombie states.
                    OnPropertyUpdate(PropertyNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses Equals rather than reference comparison, so a value equal to the current one is a
        /// no-op. For reference properties, the steps are: record the change, swap the field, move
        /// the referer link, then set or clear PreviousValueValue. Example: ReplaceReferences
        /// passes null for an object named "Orders". The object loses this referer, and because the
        /// reason is ReferenceReplaced, a PreviousValue is built from it holding "Orders".
        /// </summary>
        private void SetValue(object value, SetReason reason)
        {
            if (!Equals(_value, value))
            {
                EnterWriteLock();
                try
                {
                    // The old value is captured before it is overwritten, because both referer
                    // removal and PreviousValue creation need it.
                    object previousValue = _value;
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    if (IsReferenceCustomProperty)
                    {
                        // The new target gets this referer before the old one loses it. Both casts
                        // assume reference properties only ever hold AbstractObject values.
                        if (_value != null)
                        {
                            ((AbstractObject)_value).AddReferer(this);
                        }
                        if (previousValue != null)
                        {
                            ((AbstractObject)previousValue).RemoveReferer(this);
                        }
                    }
                    // Only a reference property that becomes null reaches this branch, and only
                    // ReferenceReplaced on a live object creates a PreviousValue. A null set with
                    // any other reason, such as Merge or PropertyChanged, leaves the existing
                    // PreviousValueValue untouched.
                    if (value == null && IsReferenceCustomProperty)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            // The old value cannot be null here: the new value is null and
                            // differed from it, so the cast target exists.
                            var previousValueReferedByName = (IReferedByName)previousValue;
                            // An object with an empty name cannot be re-bound by name, so no
                            // PreviousValue is kept for it.
                            if (!StringUtils.IsEmpty(previousValueReferedByName.AsAbstractObject.Name))
                            {
                                PreviousValueValue = new PreviousValue(this, previousValueReferedByName);
                            }
                        }
                    }
                    else
                    {
                        // Any non-null value, and any value at all on a non-reference property,
                        // discards the remembered name.
                        PreviousValueValue = null;
                    }
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses reference comparison. The old PreviousValue is unregistered from OwnerESpace before
        /// the swap, and the new one is registered after it, so the registration follows the field.
        /// </summary>
        private void SetPreviousValueValue(PreviousValue value, SetReason reason)
        {
            if (!ReferenceEquals(_previousValueValue, value))
            {
                EnterWriteLock();
                try
                {
                    if (_previousValueValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousValueValue);
                    }
                    Operations.CreateChangeField(this, _previousValueValueGetter, _previousValueValueSetter, PreviousValueValuePropertyDescriptor.PropertyCSharpType);
                    _previousValueValue = value;
                    if (_previousValueValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousValueValue);
                    }
                    OnPropertyUpdate(PreviousValueValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses reference comparison. The change is always recorded, but the update notification is
        /// suppressed whenever SkipPropertyUpdate(value) is true.
        /// </summary>
        private void SetValueExpression(AbstractExpression value, SetReason reason)
        {
            if (!ReferenceEquals(_valueExpression, value))
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _valueExpressionGetter, _valueExpressionSetter, ValueExpressionPropertyDescriptor.PropertyCSharpType);
                    _valueExpression = value;
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(ValueExpressionPropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion Setters

        #region Property descriptors

        public string PropertyName
        {
            get => _propertyName;
            // The name setter is private. It can change only through the constructor, merge or
            // load paths.
            private set => SetPropertyName(value, SetReason.PropertyChanged);
        }

        public object Value
        {
            get => _value;
            // The public setter always passes PropertyChanged. Assigning null through it therefore
            // never creates a PreviousValue, while assigning any object clears it.
            set => SetValue(value, SetReason.PropertyChanged);
        }

        public PreviousValue PreviousValueValue
        {
            get => _previousValueValue;
            // Private, so every change goes through SetPreviousValueValue and its OwnerESpace
            // registration.
            private set => SetPreviousValueValue(value, SetReason.PropertyChanged);
        }
        #endregion Property descriptors

        #region Properties

        public override bool IsUserVisible => false;

        /// <summary>
        /// Display text comes from the Property resolved by CommonBehaviors, not from PropertyName.
        /// </summary>
        public sealed override string DisplayName => Property.DisplayName;

        /// <summary>
        /// Falls back to the base name only when PropertyName is empty. For example, PropertyName
        /// "Title" yields Name "Title".
        /// </summary>
        public sealed override string Name => StringUtils.IsEmpty(PropertyName) ? base.Name : PropertyName;

        /// <summary>
        /// The cast holds because IsAllowedInKind admits only the two ReferenceCustomWidget
        /// parents, and both constructors accept them as this interface.
        /// </summary>
        public IParent<ReferenceCustomProperty> Parent => (IParent<ReferenceCustomProperty>)GetParent();

        #endregion

        #region Command
        /// <summary>
        /// Hands the action both the parent and this object, so parent-dependent actions can act on
        /// the property in its widget.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }
        #endregion

        #region Visitor

        /// <summary>
        /// The three visitor hooks dispatch to the overloads specific to this type.
        /// </summary>
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Displayname

        /// <summary>
        /// Only a change of PropertyName can change the displayed name.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return PropertyNamePropertyDescriptor;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Adds the name, previous-value and effective-value descriptors. The raw Value and
        /// ValueExpression descriptors are not listed here, although GetPropertyByName still
        /// resolves them.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties => base.Properties.Concat(PropertyNamePropertyDescriptor, PreviousValueValuePropertyDescriptor, EffectiveValuePropertyDescriptor);

        /// <summary>
        /// Checks the own descriptors in a fixed order (name, value, previous value, expression)
        /// before deferring to the base. The last three are per-instance descriptors, so their
        /// names come from whatever CommonBehaviors installed.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == PropertyNamePropertyDescriptor.Name)
            {
                return PropertyNamePropertyDescriptor;
            }
            
            if (name == ValuePropertyDescriptor.Name)
            {
                return ValuePropertyDescriptor;
            }
            
            if (name == PreviousValueValuePropertyDescriptor.Name)
            {
                return PreviousValueValuePropertyDescriptor;
            }
            if (name == ValueExpressionPropertyDescriptor.Name)
            {
                return ValueExpressionPropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }
        #endregion

        #region Properties validation

        /// <summary>
        /// After the base checks, the name must be present. A remembered lost reference on a
        /// visible value produces a message quoting the name under which it was referenced. The
        /// expression descriptor then runs its own checks.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            PropertyNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            if(PreviousValueValue != null && PropertyIsUserVisible(ValuePropertyDescriptor))
            {
                // Asserts that Value is unset whenever a PreviousValue is kept.
                Value.MustNotBeSet();
                addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, ValuePropertyDescriptor.GetDisplayName(this), PreviousValueValue.PreviousNameUsedInReference));
            }

            ValueExpressionPropertyDescriptor.Validate(this, addMessage);
        }
        #endregion

        #region Child objects

        /// <summary>
        /// Text resources come first, then the single expression slot.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return ValueExpressionCollectionMetadata;
            }
        }

        /// <summary>
        /// The expression slot accepts only expression kinds that also accept this object as a
        /// parent. Any other slot is decided by the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == ValueExpressionPropertyDescriptor.CollectionIndex) 
            {
                return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Presents the single expression as a sequence so that generic child traversal can
        /// enumerate it.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == ValueExpressionPropertyDescriptor.CollectionIndex)
            {
                return ValueExpression.ToSSSequence();
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// The expression slot counts as empty exactly when no expression is set.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == ValueExpressionPropertyDescriptor.CollectionIndex) 
            {
                return ValueExpression == null;
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion

        #region Expressions

        public AbstractExpression ValueExpression => _valueExpression;

        /// <summary>
        /// Delegates to AbstractExpression.SetExpression with the value-expression descriptor. The
        /// attribute-based load path uses this to apply a stored expression string.
        /// </summary>
        public void SetValueExpression(string value)
        {
            AbstractExpression.SetExpression(this, ValueExpressionPropertyDescriptor, value);
        }

        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return ValueExpressionCollectionMetadata;
            }
        }

        /// <summary>
        /// The value-expression index maps to the single expression. Every other index is resolved
        /// by the base.
        /// </summary>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            if (expressionIndex == ValueExpressionPropertyDescriptor.CollectionIndex)
            {
                return ValueExpression;
            }

            return base.GetExpression(expressionIndex);
        }

        /// <summary>
        /// Precondition: the slot must be empty before an expression is attached. The child is set
        /// before OnAfterChildAdded runs, so that callback already sees it in place.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child)
        {
            if(child.AssociatedProperty.AsPropertyDescriptor == ValueExpressionPropertyDescriptor)
            {
                ValueExpression.MustNotBeSet();
                SetValueExpression(child, SetReason.PropertyChanged);

                OnAfterChildAdded(child);
            }
            else
            {
                base.AddExpression(child);
            }
        }

        /// <summary>
        /// Precondition: the slot must be occupied. Removal simply sets it back to null through the
        /// recorded setter.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValueExpressionPropertyDescriptor)
            {
                ValueExpression.MustBeSet();
                SetValueExpression(null, SetReason.PropertyChanged);
            }
            else
            {
                base.RemoveExpression(child);
            }
        }

        /// <summary>
        /// Maps the value expression to its collection metadata so callers can locate the slot it
        /// belongs to.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValueExpressionPropertyDescriptor)
            {
                return ValueExpressionCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// The value expression accepts any type at this level. Other expression properties use the
        /// base rules.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            RequiredTypes res;
            if (exprProperty.AsPropertyDescriptor == ValueExpressionPropertyDescriptor)
            {
                res = RequiredTypes.Any;
            }
            else
            {
                res = base.GetRequiredExpressionTypes(exprProperty);
            }
            return res;
        }

        #endregion

        #region Static constructor

        /// <summary>
        /// Creates the accessor delegates and the metadata that every instance shares. Each
        /// delegate is assigned before any instance can reach the setters that use it.
        /// </summary>
        static ReferenceCustomProperty()
        {
            _propertyNameGetter = obj => obj._propertyName;
            _propertyNameSetter = (obj, val) => obj._propertyName = val;
            _valueGetter = obj => obj._value;
            _valueSetter = (obj, val) => obj._value = val;
            _previousValueValueGetter = obj => obj._previousValueValue;
            _previousValueValueSetter = (obj, val) => obj._previousValueValue = val;

            PropertyNamePropertyMetadata = new PropertyMetadata("PropertyName", "Name", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            ValuePropertyMetadata = new PropertyMetadata("Value", "Value", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            PreviousValueValuePropertyMetadata = new PropertyMetadata("PreviousValueValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            ValueExpressionPropertyMetadata = new PropertyMetadata("ValueExpression", "ValueExpression", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            _valueExpressionGetter = obj => obj._valueExpression;
            _valueExpressionSetter = (obj, val) => obj._valueExpression = val;

            ValueExpressionCollectionMetadata = new CollectionMetadata(CollectionIndex.ValueExpression, "ValueExpression", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

            // The name descriptor reads PropertyName through the public getter and takes its
            // metadata from PropertyNamePropertyMetadata.
            PropertyNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceCustomProperty>(
                new PropertyDescriptorInfo(PropertyType.Text, "PropertyName", "PropertyName", null, null, true, false, false, false, false, false, false, obj => null, null),
                o => PropertyNamePropertyMetadata,
                obj => obj.PropertyName,
                null,
                false);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Each typed overload forwards to the generic constructor, so both widget families
        /// initialize the same way.
        /// </summary>
        public ReferenceCustomProperty(WebWidgets.ReferenceCustomWidget parent, string propertyName)
            : this((IParent<ReferenceCustomProperty>)parent, propertyName)
        {
        }

        public ReferenceCustomProperty(NRWebWidgets.ReferenceCustomWidget parent, string propertyName)
            : this((IParent<ReferenceCustomProperty>)parent, propertyName)
        {
        }

        /// <summary>
        /// The name is set under the write lock before OnAfterInit. The reason is that OnAfterInit
        /// runs InitializeCommonBehaviors, which needs the name to build the value descriptors.
        /// </summary>
        [ModelAPIConstructor]
        public ReferenceCustomProperty(IParent<ReferenceCustomProperty> parent, string propertyName)
            : base(parent.AsAbstractObject)
        {
            EnterWriteLock();
            try
            {                
                PropertyName = propertyName;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        #endregion
        #region Constructor from key (called on load/merge)
        /// <summary>
        /// Used only by Kind on load and merge. It sets no fields and no descriptors, because the
        /// load or merge path fills them in afterwards.
        /// </summary>
        private ReferenceCustomProperty(ObjectKey key)
            : base(key)
        {
        }
        #endregion
        #region Serialization

        /// <summary>
        /// Descriptors are built only after all fields have been read, so they see the restored
        /// name.
        /// </summary>
        private void ExtraDeserialize(IUndoDeserializer reader)
        {
            CommonBehaviors.InitializePropertyDescriptors();
        }
        #region Deserializing constructor
        /// <summary>
        /// Fields are read in the same order Serialize writes them: name, then value or expression
        /// depending on IsExpressionCustomProperty, with the previous value in between. That check
        /// must answer the same way as it did when writing, or later reads fall out of step.
        /// </summary>
        public ReferenceCustomProperty(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _propertyName);
            if (!IsExpressionCustomProperty)
            {
                reader.ReadObject(out _value);
            }
            reader.Read(out _previousValueValue);
            if (IsExpressionCustomProperty)
            {
                reader.Read(out _valueExpression);
            }
            
            ExtraDeserialize(reader);
        }
        #endregion
        #region Serialize method
        /// <summary>
        /// Writes each field only when the writer asks for its metadata. Value and expression are
        /// mutually exclusive: _value is written for non-expression properties, and
        /// _valueExpression only for expression ones.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(PropertyNamePropertyMetadata))
            {
                writer.Write(_propertyName);
            }
            if (writer.ShouldSerialize(ValuePropertyMetadata) && !IsExpressionCustomProperty)
            {
                writer.WriteObject(_value);
            }
            if (writer.ShouldSerialize(PreviousValueValuePropertyMetadata))
            {
                writer.Write(_previousValueValue);
            }
            if( writer.ShouldSerialize(ValueExpressionPropertyMetadata) && IsExpressionCustomProperty)
            {
                writer.Write(_valueExpression);
            }
        }
        #endregion
        #region Load
        /// <summary>
        /// Runs after LoadCriticalPropertyAttributes has set the name and the descriptors, because
        /// GetPropertyType needs the PropertyType from CommonBehaviors. Fields are assigned
        /// directly, without setters or notifications.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _value = loader.GetObject(this, ValuePropertyMetadata, GetPropertyType(ValuePropertyMetadata), IsMandatory);
            _previousValueValue = loader.GetPreviousValue(PreviousValueValuePropertyMetadata);
            // When the expression is stored as an element, InnerLoadChildren loads it later.
            // Otherwise it is stored as an attribute string and applied through
            // ExecuteDuringLoadOrImport.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValueExpressionPropertyMetadata))
            {
                ExecuteDuringLoadOrImport(() => SetValueExpression(loader.GetString(ValueExpressionPropertyMetadata)));
            }
        }

        private void ExtraLoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            CommonBehaviors.InitializePropertyDescriptors();
        }

        /// <summary>
        /// Reads the name first, then initializes the descriptors, so that the later attribute
        /// loading has the typed descriptors it needs.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {

            base.LoadCriticalPropertyAttributes(loader);
            _propertyName = loader.GetString(PropertyNamePropertyMetadata);
            ExtraLoadCriticalPropertyAttributes(loader);
        }
        #endregion
        #region Save
        /// <summary>
        /// The value is saved together with the previous-value metadata. The previous value itself
        /// is saved only while the value is null, so a file never carries both.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, PropertyNamePropertyMetadata))
            {
                saver.AddAttribute(PropertyNamePropertyMetadata, _propertyName);
            }
            if (saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.AddAttribute(
                    this,
                    ValuePropertyMetadata, 
                    _value, 
                    GetPropertyType(ValuePropertyMetadata), 
                    IsMandatory, 
                    PreviousValueValuePropertyMetadata
                );
            }
            if (saver.ShouldSave(this, PreviousValueValuePropertyMetadata) && _previousValueValue != null && _value == null)
            {
                saver.AddAttribute(PreviousValueValuePropertyMetadata, _previousValueValue);
            }
            // Saves the expression as an attribute only in non-element form. SaveChildren handles
            // the element form.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValueExpressionPropertyMetadata) && saver.ShouldSave(this, ValueExpressionPropertyMetadata))
            {
                saver.AddAttribute(ValueExpressionPropertyMetadata, _valueExpression);
            }
        }

        /// <summary>
        /// Loads the expression child only when the element form is in use, which mirrors the
        /// attribute branch in LoadPropertyAttributes.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValueExpressionPropertyMetadata))
            {
                loader.LoadChildren(this, ValueExpressionPropertyDescriptor.CollectionIndex);
            }
        }

        /// <summary>
        /// Writes the expression as a child element only in element form and when its metadata
        /// should be saved.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(ValueExpressionPropertyMetadata) && saver.ShouldSave(this, ValueExpressionPropertyMetadata))
            {
                saver.SaveChild(ValueExpressionPropertyMetadata, ValueExpressionPropertyDescriptor.CollectionIndex, ValueExpression);
            }
        }
        #endregion
        #endregion
        #region Referer

        /// <summary>
        /// Acts only when the current value equals the replaced object. The replacement then goes
        /// through SetValue with ReferenceReplaced, so a null newObject turns the lost target into
        /// a PreviousValue.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (IsReferenceCustomProperty && _value != null && Equals(previousObject, _value))
            {
                SetValue(newObject, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Requires change tracking to be off. The field is cleared directly, so no change is
        /// recorded, no referer link is removed, no notification is raised and no PreviousValue is
        /// created.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            OwnerESpace.TrackChanges.MustBeFalse();
            //To ensure the cleanup is done correctly, we set the property directly (without
            //using undo)
            if (IsReferenceCustomProperty && _value != null && previousObject == _value)
            {
                _value = null;
            }
        }

        /// <summary>
        /// Adds the current value to the base referred objects, but only for reference properties
        /// with a non-null value.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject referenceObject in base.ReferedObjects)
                {
                    yield return referenceObject;
                }
                if (IsReferenceCustomProperty && _value != null)
                {
                    yield return (AbstractObject)_value;
                }
            }
        }
        #endregion

        #region IObjectWithPropertiesReferedByName implementation

        /// <summary>
        /// This method is called after a refered object has been renamed.
        /// 
        /// Called from: RenameReferencesTo. 
        /// 
        /// Returns: true, if the referencing node is to be processed further by RenameReferencesTo (which is the
        /// usual case).
        /// false, if processing of the referencing node can be stopped.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            // Starts as true, so an object that does not match the remembered name leaves
            // processing to continue.
            bool valueRebinded = true;
            // Set the previous id, in case we are renaming an Id
            string usedReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            // Rebind runs after the rename, so this is the renamed object's new name. It is
            // compared case-insensitively with the name that was lost.
            string previousObjName = renamedObj.AsAbstractObject.Name;

            // Example: if PreviousName is "Orders" and an object is renamed to "orders", the names
            // match. Binding then also requires the reference text to match the stored
            // PreviousNameUsedInReference, and the object to be valid for the descriptor and for
            // rebinding. Otherwise the method returns false.
            if (PreviousValueValue != null && StringUtils.EqualsIgnoreCase(previousObjName, PreviousValueValue.PreviousName))
            {
                object newVal = renamedObj;
                if (newVal == null)
                {
                    valueRebinded = false;
                }
                else if (
                    StringUtils.EqualsIgnoreCase(usedReference, PreviousValueValue.PreviousNameUsedInReference) &&
                    ReferedByNameValuePropertyDescriptor.IsValid(this, renamedObj) &&
                    IsValidValueForPropertyRebind(ReferedByNameValuePropertyDescriptor, renamedObj))
                {
                    // Assigning a non-null Value goes through SetValue, which adds the referer
                    // link and drops the remembered name.
                    Value = newVal;
                    PreviousValueValue = null;
                }
                else
                {
                    valueRebinded = false;
                }
            }
            return valueRebinded;
        }

        /// <summary>
        /// Yields at most one name: the remembered one, while a reference is unresolved.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousValueValue != null)
                {
                    yield return PreviousValueValue.PreviousName;
                }
            }
        }
        #endregion

        #region Merge

        /// <summary>
        /// After merge, raises one update for each of the four own properties that the merge
        /// actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(PropertyNamePropertyMetadata)) OnPropertyUpdate(PropertyNamePropertyMetadata);
            if (wasSet(ValuePropertyMetadata)) OnPropertyUpdate(ValuePropertyMetadata);
            if (wasSet(PreviousValueValuePropertyMetadata)) OnPropertyUpdate(PreviousValueValuePropertyMetadata);
            if (wasSet(ValueExpressionPropertyMetadata)) OnPropertyUpdate(ValueExpressionPropertyMetadata);
        }

        /// <summary>
        /// Order matters here. PreviousValue and name are merged first, and the descriptors are
        /// rebuilt because the name may have changed the property type. Only then is Value merged
        /// with that type in force. A skipped property is added to skippedProperties instead of
        /// being set.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (ReferenceCustomProperty)Match.ForeignObject;

            if (Match.SkipProperty(PreviousValueValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousValueValuePropertyMetadata);
            }
            else
            {
                SetPreviousValueValue(foreignObject.PreviousValueValue, SetReason.Merge);
            }
            if (Match.SkipProperty(PropertyNamePropertyMetadata))
            {
                skippedProperties.Add(PropertyNamePropertyMetadata);
            }
            else
            {
                SetPropertyName(foreignObject.PropertyName, SetReason.Merge);
            }
            CommonBehaviors.InitializePropertyDescriptors();
            if (Match.SkipProperty(ValuePropertyMetadata))
            {
                skippedProperties.Add(ValuePropertyMetadata);
            }
            else
            {
                // A foreign value that is not an AbstractObject (for instance a primitive) is
                // copied as is. An object is mapped to its local counterpart.
                var foreignValue = foreignObject.Value as AbstractObject;
                //this might happen because you could have changed the property type from object or text
                //to a legacy property type
                if (foreignValue == null)
                {
                    // we need to handle primitive types that come from enumerations
                    SetValue(foreignObject.Value, SetReason.Merge);
                }
                else
                {
                    // the property type is an object type
                    AbstractObject localValue = foreignValue == null ? null : MatchTree.ForeignToLocal(foreignValue);
                    // A zombie local match counts as missing.
                    if (localValue != null && localValue.IsZombie)
                    {
                        localValue = null;
                    }
                    // A missing named target is kept as a PreviousValue. The following SetValue
                    // with null and the Merge reason leaves that PreviousValue in place, because
                    // only ReferenceReplaced or a non-null value touches it there.
                    if (localValue == null && foreignValue != null && foreignValue is IReferedByName)
                    {
                        var foreignValueReferedByName = (IReferedByName)foreignValue;
                        if (!StringUtils.IsEmpty(foreignValueReferedByName.AsAbstractObject.Name))
                        {
                            PreviousValueValue = new PreviousValue(this, foreignValueReferedByName);
                        }
                    }
                    SetValue(localValue, SetReason.Merge);
                }
            }
        }

        /// <summary>
        /// Copies the foreign expression while mapping its references from the foreign tree to the
        /// local one. It then shares the foreign Match and points it at the local expression, so
        /// later merge steps pair the two.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var foreignObject = (ReferenceCustomProperty)Match.ForeignObject;

            if (Match.SkipProperty(ValueExpressionPropertyMetadata, foreignObject?.ValueExpression))
            {
                skippedProperties.Add(ValueExpressionPropertyMetadata);
            }
            else
            {
                AbstractExpression.SetExpression(
                    this, 
                    ValueExpressionPropertyDescriptor,
                    foreignObject.ValueExpression,
                    obj => MatchTree.ForeignToLocal(obj)
                );

                if (foreignObject.ValueExpression != null)
                {
                    ValueExpression.Match = foreignObject.ValueExpression.Match;
                    ValueExpression.Match.LocalObject = ValueExpression;
                }
            }
        }
        #endregion Merge
        /// <summary>
        /// Visits the base text resources first, then the value expression's resources when the
        /// check below confirms it still belongs here.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);

            // CAREFUL! This is done to handle Clipboard Paste.
            // When using Copy\Paste the path of the expression is incorrect, because the expression is
            // first visited and then pasted. For that reason we need to double check if the
            // the value expression really exist.
            // AbstractExpression.Apply visits expressions arguments, so we don't need to worry
            // about the recursion.
            if ((ValueExpression != null) && (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "ValueExpression", ValueExpression)))
            {
                ValueExpression.ApplyToTextResources(action);
            }
        }
        /// <summary>
        /// Scope lookups wrap this object in its own entry type, which adds nothing over the base
        /// entry.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceCustomPropertyScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The top-level scope cache contributes only the entries added by the base cache.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceCustomPropertyScopeCache(this);
        }
        
        private class ReferenceCustomPropertyScopeCache : AbstractObjectScopeCache
        {
            private ReferenceCustomProperty Owner => (ReferenceCustomProperty)owner;

            public ReferenceCustomPropertyScopeCache(ReferenceCustomProperty owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        
        private class ReferenceCustomPropertyScopeEntry : AbstractObjectScopeEntry
        {
            private ReferenceCustomProperty Owner => (ReferenceCustomProperty)OwnerObject;

            public ReferenceCustomPropertyScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceCustomProperty owner)
                : base(parent, context, owner)
            { }
        }

        #region Refresh

        /// <summary>
        /// Only after import or merge, and only for a live object that still remembers a lost name.
        /// A current value that is still valid wins and the name is dropped. Otherwise the name is
        /// looked up through the descriptor. A hit replaces Value and drops the name. A miss keeps
        /// the name and registers it with OwnerESpace.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (PreviousValueValue != null && !IsZombie)
                {
                    // Might be set, if the value is set before importing the node
                    if (Value != null)
                    {
                        // Checks if the current value is still valid
                        if (ReferedByNameValuePropertyDescriptor.IsValid(this, (IReferedByName)Value))
                        {
                            // The imported value is valid, so the remembered name is no longer
                            // needed.
                            PreviousValueValue = null;
                        }
                        else
                        {
                            // If not, checks if we can get a valid value from the PreviousValue
                            Value = ReferedByNameValuePropertyDescriptor.GetValueByPreviousValue(this, PreviousValueValue);
                            if (Value == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousValueValue);
                            }
                            else
                            {
                                PreviousValueValue = null;
                            }
                        }
                    }
                    else
                    {
                        // Example: Value is null and the remembered name resolves to an object.
                        // Value becomes that object and the name is cleared. If nothing resolves,
                        // Value stays null and the name stays registered.
                        Value = ReferedByNameValuePropertyDescriptor.GetValueByPreviousValue(this, PreviousValueValue);
                        if (Value == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousValueValue);
                        }
                        else
                        {
                            PreviousValueValue = null;
                        }
                    }
                    
                }
            }
        }
        #endregion

        #region the implementations of ICustomProperty, IIntermediateObject and inheritedProperties are needed because neither the CommonBehaviors nor AbstractObject implement them

        // this getter needs to be overridden so AbstractObject doesn't use its own implementation but the one from CommonProperties
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            // Built on the first read from whatever descriptors CommonBehaviors has installed by
            // then, and reused afterwards.
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        PropertyNamePropertyDescriptor,
                        ValuePropertyDescriptor,
                        ValueExpressionPropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        // this getter needs to be overridden so AbstractObject doesn't use its own implementation but the one from CommonProperties
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            // Built under a lock on the type. inheritedProperties is only ever an empty list here,
            // so the collection is the specific descriptors, reordered by
            // CustomizePropertiesOrder.
            get
            {
                lock (typeof(ReferenceCustomProperty))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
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

        /// <summary>
        /// Always false, so this object never adds its properties to those of its parent.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return false;
        }
        #endregion

        #region ICustomProperty
        /// <summary>
        /// Value and ValueExpression take the type resolved by CommonBehaviors. All other metadata
        /// uses the base typing.
        /// </summary>
        protected override PropertyType GetPropertyType(PropertyMetadata propertyMetadata)
        {
            if (propertyMetadata == ValuePropertyMetadata || propertyMetadata == ValueExpressionPropertyMetadata)
            {
                return PropertyType;
            }
            return base.GetPropertyType(propertyMetadata);
        }

        /// <summary>
        /// These members delegate to CommonBehaviors and its Property. IsMandatory is fixed at
        /// false and is passed into the value load and save calls.
        /// </summary>
        public PropertyType PropertyType => CommonBehaviors.PropertyType;
        private bool IsExpressionCustomProperty => CommonBehaviors.IsExpressionCustomProperty;
        private bool IsReferenceCustomProperty => CommonBehaviors.IsReferenceCustomProperty;
        public bool IsMandatory => false;
        public Property Property => CommonBehaviors.Property;
        public ICustomProperty DependsOn => CommonBehaviors.DependsOn;
        public bool ShownInProperties => Property.IsShownInProperties;
        public ModelFeature ModelFeature => Property.ModelFeature;
        /// <summary>
        /// The property counts as built-in when its Property's underlying type is BuiltInProperty.
        /// This flag feeds ExcludeFromSignature.
        /// </summary>
        public bool IsBuiltInProperty => Property.UnderlyingType == BridaNia.Model.Plugins.PropertyType.BuiltInProperty;

        /// <summary>
        /// Method also allows retrieving a builtin property PropertyDescriptor from the attribute value
        /// -- So we can handle custom property Issues gracefully
        /// </summary>
        public PropertyDescriptor GetBuiltInPropertyRealDescriptor()
        {
            // Delegates to CommonBehaviors, which resolves the built-in descriptor from the
            // attribute value.
            return CommonBehaviors.GetBuiltInPropertyRealDescriptor();
        }
        /// <summary>
        /// Value that is currently set in a CustomProperty depending on its type
        /// -- If it's a expression then it's the Ast
        /// -- If it's a enum then it's an enum (object)
        /// -- Otherwise it's what's written in the Value Property or another custom property
        /// </summary>
        public object EffectiveValue
        {
            // Reads and writes both go to the common behaviors object rather than to this object's
            // fields.
            get => CommonBehaviors.EffectiveValue;
            set => commonBehaviors.EffectiveValue = value;
        }
        
        /// <summary>
        /// The typed reference descriptor used by Rebind and InnerRefreshState to validate and
        /// resolve names.
        /// </summary>
        public ReferedByNamePropertyDescriptor<ReferenceCustomProperty, IReferedByName> ReferedByNameValuePropertyDescriptor => CommonBehaviors.ReferedByNameValuePropertyDescriptor;
        #endregion

        #region Common Behaviors

        /// <summary>
        /// Creates the behaviors object on first access and keeps it for the lifetime of this
        /// instance.
        /// </summary>
        private CustomPropertyCommonBehaviors<ReferenceCustomProperty> CommonBehaviors
        {
            get 
            { 
                if(commonBehaviors == null)
                {
                    commonBehaviors = new CustomPropertyCommonBehaviors<ReferenceCustomProperty>(this);
                }
                return commonBehaviors; 
            }
        }

        // On OnAfterInit and (InnerOnPropertyUpdate when in PropertyNamePropertyMetadata)
        public void InitializeCommonBehaviors()
        {
            // Note: dependency of PropertyNamePropertyDescriptor, do not move unnecessarily
            CommonBehaviors.InitializePropertyDescriptors();
        }
        #endregion

        #region OnInitMethods
        /// <summary>
        /// Base initialization runs first, then the descriptors are built from the name already set
        /// by the constructor.
        /// </summary>
        public override void OnAfterInit()
        {
            base.OnAfterInit();
            InitializeCommonBehaviors();
        }

        /// <summary>
        /// Load, import and zombie states are skipped, because those paths build the descriptors
        /// themselves. Otherwise a name change rebuilds them.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);
            if (IsLoadingOrImporting || IsZombie)
            {
                return;
            }
            if (metadata == PropertyNamePropertyMetadata)
            {
                InitializeCommonBehaviors();
            }
        }
        #endregion

        /// <summary>
        /// Example: a built-in property whose Property does not affect preview, and which is not
        /// inside a placeholder widget, is excluded. Any one of those conditions failing keeps it
        /// in the signature.
        /// </summary>
        public override bool ExcludeFromSignature
        {
            get
            {
                return !Property.AffectsPreview && !this.IsInside<IPlaceholderWidget>() && IsBuiltInProperty;
            }
        }

        #region EffectiveValue - Setting Properties
        /// <summary>
        /// Comes from CommonBehaviors and is the third descriptor added by Properties.
        /// </summary>
        private PropertyDescriptor EffectiveValuePropertyDescriptor => CommonBehaviors.EffectiveValuePropertyDescriptor;
        PropertyDescriptor ICustomProperty.EffectiveValuePropertyDescriptor => EffectiveValuePropertyDescriptor;

        #endregion

        #region ValuePropertyDescriptor - Setting Properties

        /// <summary>
        /// CommonBehaviors installs and reads the per-instance value descriptor through this
        /// explicit setter and getter.
        /// </summary>
        PropertyDescriptor CustomPropertyCommonBehaviors<ReferenceCustomProperty>.ICustomProperty.ValuePropertyDescriptor
        {
            get
            {
                return ValuePropertyDescriptor;
            }
            set
            {
                ValuePropertyDescriptor = value;
            }
        }

        /// <summary>
        /// Gives CommonBehaviors the shared metadata for the value.
        /// </summary>
        PropertyMetadata CustomPropertyCommonBehaviors<ReferenceCustomProperty>.ICustomProperty.ValuePropertyMetadata => ValuePropertyMetadata;
        #endregion

        #region ValueExpression - Setting Properties

        /// <summary>
        /// CommonBehaviors installs the expression descriptor through this setter.
        /// </summary>
        ExpressionPropertyDescriptor<ReferenceCustomProperty> CustomPropertyCommonBehaviors<ReferenceCustomProperty>.ICustomProperty.ValueExpressionPropertyDescriptor
        {
            get
            {
                return ValueExpressionPropertyDescriptor;
            }
            set
            {
                ValueExpressionPropertyDescriptor = value;
            }
        }
        PropertyMetadata CustomPropertyCommonBehaviors<ReferenceCustomProperty>.ICustomProperty.ValueExpressionPropertyMetadata => ValueExpressionPropertyMetadata;
        /// <summary>
        /// Returns the raw PropertyName, without the fallback to the base name that Name applies.
        /// </summary>
        string ICustomProperty.Name => PropertyName;
        #endregion


        #region PreviousValue - Setting Properties
        /// <summary>
        /// Gives CommonBehaviors the metadata for the previous value.
        /// </summary>
        PropertyMetadata CustomPropertyCommonBehaviors<ReferenceCustomProperty>.ICustomProperty.PreviousValuePropertyMetadata => PreviousValueValuePropertyMetadata;
        /// <summary>
        /// CommonBehaviors installs the previous-value descriptor through this setter.
        /// </summary>
        PreviousValuePropertyDescriptor<ReferenceCustomProperty> CustomPropertyCommonBehaviors<ReferenceCustomProperty>.ICustomProperty.PreviousValuePropertyDescriptor
        {
            get
            {
                return PreviousValueValuePropertyDescriptor;
            }
            set
            {
                PreviousValueValuePropertyDescriptor = value;
            }
        }
        /// <summary>
        /// Goes through the private property setter, so OwnerESpace registration is kept when
        /// CommonBehaviors changes the value.
        /// </summary>
        PreviousValue CustomPropertyCommonBehaviors<ReferenceCustomProperty>.ICustomProperty.PreviousValue
        {
            get
            {
                return PreviousValueValue;
            }
            set
            {
                PreviousValueValue = value;
            }
        }
        #endregion
        /// <summary>
        /// Merge pairs instances by Name, which is the property name, so two properties with the
        /// same name in different versions are treated as the same property.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            return new MergeId(this, Name);
        }

        /// <summary>
        /// Taken from the resolved Property. It also feeds ExcludeFromSignature.
        /// </summary>
        public bool AffectsPreview => Property.AffectsPreview;

        // Critical descriptor Int but not collection Empty - Do not change
        internal override bool HasCriticalPropertyDescriptorsLoaded => ValueExpressionPropertyDescriptor != null || ValuePropertyDescriptor != null;

        /// <summary>
        /// Passes the feature, property, raw value, expression and both descriptors to the shared
        /// helper that reports model feature usages.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            CustomObjectExtensions.AddCustomPropertyModelFeaturesUsages(addUsage, ModelFeature, Property, Value, ValuePropertyDescriptor, ValueExpression, ValueExpressionPropertyDescriptor);
        }

        /// <summary>
        /// Delegated to CommonBehaviors, like the other property-type flags.
        /// </summary>
        internal bool IsUnknown => CommonBehaviors.IsUnknown;
    }
}
