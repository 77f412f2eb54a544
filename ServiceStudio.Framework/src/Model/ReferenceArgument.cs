/*
 * Models one argument passed to a referenced web block instance. It stores a parameter name, an
 * optional value expression, an optional default-value expression and a serialized merge id. Each
 * field changes only through a private setter that ignores equal values, takes the write lock,
 * hands Operations.CreateChangeField the field's getter and setter, writes the field and then
 * raises a property update. Static metadata and descriptors connect each field to validation,
 * binary serialization, XML load and save, and merging. The two expressions are also exposed as
 * single-item child collections keyed by CollectionIndex. The nested Kind limits which parents may
 * hold the object, while InnerGetMergeId and Type derive identity and type from the stored fields.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reactive.Subjects;
    using System.Reactive.Disposables;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using BridaNia.RuntimeCommon;
    using ServiceStudio;
    using ServiceStudio.Properties;
    using ServiceStudio.Commands;
    using BridaNia.Model;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Expressions;
    using ServiceStudio.Hashes;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
    
    #pragma warning disable 108,162,219,67
    
    /// <summary>
    /// Partially generated class, please add changes in ReferenceArgument.Custom.cs.
    /// </summary>
    public sealed partial class ReferenceArgument : AbstractObject, BridaNia.Model.IArgumentSignature, ServiceStudio.Model.Interfaces.IArgumentWithoutParameter, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.IObjectWithDefaultValue
    {
        /// <summary>
        /// Cached result of InnerGetMergeId. It is only assigned there, so once computed it is kept
        /// and later changes to SerializedMergeId or ParameterName do not alter the id returned.
        /// </summary>
        private MergeId mergeId;
        /// <summary>
        /// Per-instance cache for the Properties getter, built on first access from the base
        /// properties plus this type's four descriptors.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static list shared by every instance and filled on first read of
        /// SpecificPropertyCollection with the same four descriptors, in the same order used
        /// everywhere else in this type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static list that PropertyCollection creates empty if needed and then copies ahead of the
        /// specific descriptors.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static combined list built once under a lock on the type and then returned to every
        /// instance.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// The kind for reference argument.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<ReferenceArgument.Kind>
        {
            #region AbstractObjectKind
            
            /// <inheritdoc cref="AbstractObjectKind.CreateInstanceFromLoader(ObjectKey)"/>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Loader path that builds an instance from its key alone. It uses the private key
                // constructor, so no parent is passed and OnAfterInit is not run here; fields are
                // filled afterwards by the load methods below.
                return new ReferenceArgument(key);
            }
            
            /// <inheritdoc cref="AbstractObjectKind.CreateInstanceOnMerge(ObjectKey)"/>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                // Merge path that also uses the private key constructor; merged properties are set
                // later by MergeRegularProperties and MergeExpressionsAndSQLExpressions.
                return new ReferenceArgument(key);
            }

			/// <inheritdoc cref="AbstractObjectKind.IsAllowedInKind"/>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both conditions must hold: the base check, and a parent kind that is either any
                // AbstractReferenceWebBlockInstanceKind or exactly the singleton top-level widget
                // kind for NRWebWidgets.ReferenceWebBlockInstance. Any other parent kind, even one
                // that passes the base check, is rejected.
                return BaseIsAllowedInKind(parentKind) &&
                (   
                    parentKind is WebWidgets.AbstractReferenceWebBlockInstanceKind
                    || parentKind == NRWebWidgets.AbstractReferenceTopLevelWidgetKind<NRWebWidgets.ReferenceWebBlockInstance.Kind>.Instance
                );
            }


            /// <inheritdoc cref="AbstractObjectKind.TagName"/>
            public override string TagName
            { 
                // Tag name and display name use the same literal, while DocName below differs.
                get{ return "ReferenceArgument";}
            }
            
            /// <inheritdoc cref="AbstractObjectKind.DisplayName"/>
            public override string DisplayName
            { 
                get{ return "ReferenceArgument";}
            }
            
            /// <inheritdoc cref="AbstractObjectKind.DocName"/>
            public override string DocName
            { 
                // Documentation name, although ExcludeFromAutoDoc below returns true for this
                // kind.
                get{ return "Argument";}
            }
            
            /// <inheritdoc cref="AbstractObjectKind.SoftwareUnitClass()"/>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get {return BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceArgument;}
            }

            /// <inheritdoc cref="AbstractObjectKind.ExcludeFromAutoDoc"/>
            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }
            
            /// <see cref="AbstractObjectKind.Properties"/>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Yields the four properties in a fixed order: merge id, value, default value,
                    // parameter name. The same order appears in Properties,
                    // SpecificPropertyCollection, Serialize and the deserializing constructor.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor) ReferenceArgument.SerializedMergeIdPropertyDescriptor, ReferenceArgument.SerializedMergeIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor) ReferenceArgument.ValuePropertyDescriptor, ReferenceArgument.ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor) ReferenceArgument.DefaultValuePropertyDescriptor, ReferenceArgument.DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor) ReferenceArgument.ParameterNamePropertyDescriptor, ReferenceArgument.ParameterNamePropertyMetadata);
                }
            }

			/// <see cref="AbstractObjectKind.RuntimeProperties"/>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                // This kind declares no runtime properties.
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }
            
            /// <see cref="AbstractObjectKind.Children"/>
            public override IEnumerable<CollectionMetadata> Children
            {
                // No child kinds are declared at kind level, even though instances expose the two
                // expression collections through ChildCollections.
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
            #endregion
            
        }
        
        #region IArgumentSignature
        /// <summary>
        /// Text resource ids come from GetTextResourcesIds on this object.
        /// </summary>
        IEnumerable<string> IArgumentSignature.TextResourcesIds { get { return GetTextResourcesIds(); } }
        IExpression IArgumentSignature.Value { get { return this.Value; } }
        /// <summary>
        /// When TextResources is null, the interface returns an empty sequence instead of null.
        /// </summary>
        IEnumerable<ITextResource> IArgumentSignature.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }
        /// <summary>
        /// Converts the model Culture to a CultureInfo before delegating, so callers through the
        /// interface never handle CultureInfo directly.
        /// </summary>
        void IArgumentSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) { this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
        void IArgumentSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) { this.CreateOrUpdateTranslationBehavior(id, behavior); }
        /// <summary>
        /// Resolves the matching input parameter by asking the parent's parameter provider for the
        /// first parameter whose name equals ParameterName with a case-sensitive == comparison. For
        /// example, ParameterName "Title" against parameters "Id" and "Title" returns the second
        /// one. With no match it returns null, and with duplicate names the first one wins.
        /// </summary>
        IInputParameterSignature IArgumentSignature.Parameter { get { var parent = this.Parent; return (IInputParameterSignature)(parent as IArgumentParametersConsumer<IInputParameter>).ParametersProvider.Parameters.FirstOrDefault(param => param.AsAbstractObject.Name == this.ParameterName); } }
        #endregion

        #region Properties

        /// <summary>
        /// Raw text form of the merge id. When it is non-null it takes precedence over every other
        /// source in InnerGetMergeId.
        /// </summary>
        private string _serializedMergeId;
        /// <summary>
        /// Value expression, or null when no value is set. It is the only member of the Value child
        /// collection.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression _value;
        /// <summary>
        /// Default-value expression, or null. Type is derived from it, not from _value.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression _defaultValue;
        /// <summary>
        /// Name used to find the matching parameter on the parent, and the fallback merge id
        /// source.
        /// </summary>
        private string _parameterName;

        /// <see cref="AbstractObject.AbstractObjectKind"/>
        public sealed override AbstractObjectKind AbstractObjectKind { get { return ReferenceArgument.Kind.Instance; } }

        /// <summary>
        /// Private setter behind both the public property and merging.
        /// </summary>
        private void SetSerializedMergeId(string value, SetReason reason)
        {
            // The input is normalized first, so the equality test and the stored value both use
            // the normalized string rather than the raw input.
            value = value.FixEmptyStringAndRemoveNewLines();
            // String != compares contents; an equal value returns at once without taking the lock,
            // recording a change or notifying.
            if (this._serializedMergeId != value)
            {
                // The lock is held across recording, writing and notifying, and the finally block
                // releases it even if notification throws.
                EnterWriteLock();
                
                try
                {
                    // The change is registered while the field still holds the old value, and the
                    // static getter and setter let Operations reach the field directly.
                    Operations.CreateChangeField<ReferenceArgument, string>(this, _serializedMergeIdGetter, _serializedMergeIdSetter, SerializedMergeIdPropertyDescriptor.PropertyCSharpType);
                    this._serializedMergeId = value;
                    // Observers are notified only after the new value is in place.
                    this.OnPropertyUpdate(SerializedMergeIdPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Private setter for the value expression, used by AddExpression, RemoveExpression and the
        /// public SetValue(string) path through SetExpression.
        /// </summary>
        private void SetValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
        {
            // Uses != on the expression instances; setting the same instance again does nothing.
            if (_value != value)
            {
                EnterWriteLock();
                
                try
                {
                    Operations.CreateChangeField<ReferenceArgument, ServiceStudio.Expressions.AbstractExpression>(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    this._value = value;
                
                    // The field is written and the change is registered regardless of this check;
                    // only the property-update notification depends on SkipPropertyUpdate.
                    if (!SkipPropertyUpdate(value))
                    {
                        this.OnPropertyUpdate(ValuePropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Same flow as SetValue, applied to the default-value expression.
        /// </summary>
        private void SetDefaultValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
        {
            if (this._defaultValue != value)
            {
                EnterWriteLock();
                
                try
                {
                    Operations.CreateChangeField<ReferenceArgument, ServiceStudio.Expressions.AbstractExpression>(this, _defaultValueGetter, _defaultValueSetter, DefaultValuePropertyDescriptor.PropertyCSharpType);
                    this._defaultValue = value;
                    
                    // As in SetValue, SkipPropertyUpdate suppresses only the notification, not the
                    // write.
                    if (!SkipPropertyUpdate(value))
                    {
                        this.OnPropertyUpdate(DefaultValuePropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Same normalize, compare, lock, register, write and notify sequence as
        /// SetSerializedMergeId, applied to the parameter name.
        /// </summary>
        private void SetParameterName(string value, SetReason reason)
        {
            // Normalization happens before the comparison, so two inputs that normalize to the
            // same text count as equal and no update is made.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (this._parameterName != value)
            {
                EnterWriteLock();
                
                try
                {
                    Operations.CreateChangeField<ReferenceArgument, string>(this, _parameterNameGetter, _parameterNameSetter, ParameterNamePropertyDescriptor.PropertyCSharpType);
                    this._parameterName = value;
                    this.OnPropertyUpdate(ParameterNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <see cref="ReferenceArgument.SerializedMergeIdPropertyDescriptor"/>
        public string SerializedMergeId
        {
            get { return _serializedMergeId; }
            // Public writes always go through the private setter with SetReason.PropertyChanged,
            // so normalization and change recording cannot be bypassed from outside.
            set { SetSerializedMergeId(value, SetReason.PropertyChanged); }
        }

        /// <see cref="ReferenceArgument.ParameterNamePropertyDescriptor"/>
        public string ParameterName
        {
            get { return _parameterName; }
            // As with SerializedMergeId, the public setter routes through the private setter with
            // SetReason.PropertyChanged.
            set { SetParameterName(value, SetReason.PropertyChanged); }
        }
        
        /// <see cref="ServiceStudio.Model.Interfaces.IObject.IsUserVisible"/>
        public override bool IsUserVisible { get { return false; } }
        
        /// <see cref="IObject.Parent"/>
        public ServiceStudio.Model.Interfaces.IParent<ReferenceArgument> Parent { get { return (ServiceStudio.Model.Interfaces.IParent<ReferenceArgument>)GetParent(); } }
        #endregion
        #region VisitorPattern

        /// <see cref="AbstractObject.Execute"/>
        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the typed parent together with this object, so the action can run with both
            // the argument and its owner.
            action.Execute<ReferenceArgument>(Parent, this);
        }

        /// <see cref="IObject.Accept"/>
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the visitor's overload for ReferenceArgument is the one chosen.
            visitor.Visit(this);
        }

        /// <see cref="RecursiveVisitor.RecursiveVisitor"/>
        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Enter hook for recursive visitors; its result decides how the traversal continues.
            return visitor.OnEnter(this);
        }

        /// <see cref="RecursiveVisitor.RecursiveVisitor"/>
        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Exit hook, called after the recursive visitor has finished with this object.
            visitor.OnExit(this);
        }
        #endregion

        #region PropertyDescriptors

        
        /// <see cref="ReferenceArgument.SerializedMergeIdPropertyDescriptor"/>
        public static readonly PropertyMetadata SerializedMergeIdPropertyMetadata = new PropertyMetadata(nameof(SerializedMergeId), /* PropertyTagName */ null, false, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        
        /// <see cref="ReferenceArgument.ValuePropertyDescriptor"/>
        public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata(nameof(Value), /* PropertyTagName */ "Value", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        
        /// <see cref="ReferenceArgument.DefaultValuePropertyDescriptor"/>
        public static readonly PropertyMetadata DefaultValuePropertyMetadata = new PropertyMetadata(nameof(DefaultValue), /* PropertyTagName */ null, false, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        
        /// <see cref="ReferenceArgument.ParameterNamePropertyDescriptor"/>
        public static readonly PropertyMetadata ParameterNamePropertyMetadata = new PropertyMetadata(nameof(ParameterName), /* PropertyTagName */ null, false, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        
        /// <summary>
        /// Static getter and setter pairs, one per field, that give Operations.CreateChangeField
        /// direct access to the backing fields. They skip the normalization, locking and
        /// notification done by the Set methods.
        /// </summary>
        private static readonly Func<ReferenceArgument, string> _serializedMergeIdGetter = (ReferenceArgument obj) => { return obj._serializedMergeId; };
        private static readonly Action<ReferenceArgument, string> _serializedMergeIdSetter = (ReferenceArgument obj, string val) => { obj._serializedMergeId = val; };
        private static readonly Func<ReferenceArgument, ServiceStudio.Expressions.AbstractExpression> _valueGetter = (ReferenceArgument obj) => { return obj._value; };
        private static readonly Action<ReferenceArgument, ServiceStudio.Expressions.AbstractExpression> _valueSetter = (ReferenceArgument obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._value = val; };
        private static readonly Func<ReferenceArgument, ServiceStudio.Expressions.AbstractExpression> _defaultValueGetter = (ReferenceArgument obj) => { return obj._defaultValue; };
        private static readonly Action<ReferenceArgument, ServiceStudio.Expressions.AbstractExpression> _defaultValueSetter = (ReferenceArgument obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._defaultValue = val; };
        private static readonly Func<ReferenceArgument, string> _parameterNameGetter = (ReferenceArgument obj) => { return obj._parameterName; };
        private static readonly Action<ReferenceArgument, string> _parameterNameSetter = (ReferenceArgument obj, string val) => { obj._parameterName = val; };

        /// <see cref="ReferenceArgument.ValuePropertyDescriptor"/>
        public static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, "Value", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        /// <see cref="ReferenceArgument.DefaultValuePropertyDescriptor"/>
        public static readonly CollectionMetadata DefaultValueCollectionMetadata = new CollectionMetadata(CollectionIndex.DefaultValue, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, true, false, false, false, false, false, false, true, false);

        /// <summary>
        /// Descriptor of the serialized merge id property.
        /// </summary>
        public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceArgument> SerializedMergeIdPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceArgument>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "SerializedMergeId", "SerializedMergeId", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null),
            (ReferenceArgument o) => { return SerializedMergeIdPropertyMetadata; },
            (ReferenceArgument obj) => { return obj.SerializedMergeId; },
            (ReferenceArgument obj, string val) => { obj.SerializedMergeId = val; },
            false);

        /// <summary>
        /// Descriptor of the value expression property.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<ReferenceArgument> ValuePropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceArgument>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null),
            (ReferenceArgument o) => { return ValuePropertyMetadata; },
            (ReferenceArgument obj) => { return obj.Value; },
            null,
            null,
            CollectionIndex.Value,
            ValuePropertyMetadata,
            false);

        /// <summary>
        /// Descriptor of the default value expression property.
        /// </summary>
        public static readonly ServiceStudio.Model.PropertyDescriptors.DefaultValuePropertyDescriptor<ReferenceArgument> DefaultValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DefaultValuePropertyDescriptor<ReferenceArgument>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.DefaultValue, "DefaultValue", "DefaultValue", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null),
            (ReferenceArgument o) => { return DefaultValuePropertyMetadata; },
            (ReferenceArgument obj) => { return obj.DefaultValue; },
            null,
            null,
            CollectionIndex.DefaultValue,
            DefaultValuePropertyMetadata);

        /// <summary>
        /// Descriptor of the parameter name property.
        /// </summary>
        public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceArgument> ParameterNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceArgument>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "ParameterName", "ParameterName", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null),
            (ReferenceArgument o) => { return ParameterNamePropertyMetadata; },
            (ReferenceArgument obj) => { return obj.ParameterName; },
            (ReferenceArgument obj, string val) => { obj.ParameterName = val; },
            false);
        #endregion

        /// <see cref="IObject.Properties"/>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            // Built lazily and kept per instance; ToArray materializes the sequence so later calls
            // do not re-enumerate base.Properties.
            get
            {
                if (properties == null)
                {
                    properties = 
                        base.Properties.Concat(
                            new PropertyDescriptor[]{
                                SerializedMergeIdPropertyDescriptor,
                                ValuePropertyDescriptor,
                                DefaultValuePropertyDescriptor,
                                ParameterNamePropertyDescriptor
                        }).ToArray();
                }
                return properties;
            }
        }

        /// <see cref="AbstractObject.GetPropertyByName"/>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // The four own names are checked before the base lookup, so one of these names
            // resolves here even if the base also knows it.
            if (name == SerializedMergeIdPropertyDescriptor.Name) { return SerializedMergeIdPropertyDescriptor; }
            if (name == ValuePropertyDescriptor.Name) { return ValuePropertyDescriptor; }
            if (name == DefaultValuePropertyDescriptor.Name) { return DefaultValuePropertyDescriptor; }
            if (name == ParameterNamePropertyDescriptor.Name) { return ParameterNamePropertyDescriptor; }
            return base.GetPropertyByName(name);
        }

        /// <see cref="AbstractObject.ValidateProperties"/>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // Base validation runs first. The two strings are then checked with ValidateMandatory,
            // while the two expressions go through Validate.
            base.ValidateProperties(addMessage);
            SerializedMergeIdPropertyDescriptor.ValidateMandatory(this, addMessage);
            ValuePropertyDescriptor.Validate(this, addMessage);
            DefaultValuePropertyDescriptor.Validate(this, addMessage);
            ParameterNamePropertyDescriptor.ValidateMandatory(this, addMessage);
        }
 

        /// <see cref="AbstractObject.ChildCollections"/>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Order of the child collections: inherited text resources, then Value, then
                // DefaultValue.
                yield return TextResourcesCollectionMetadata;// Inherited from AbstractObject
                yield return ValueCollectionMetadata;
                yield return DefaultValueCollectionMetadata;
            }
        }

        /// <see cref="AbstractObject.AcceptsKindInCollection"/>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Both expression slots accept only expression kinds, and only when that kind also
            // reports itself as allowed in this object. Any other collection index is handled by
            // the base.
            if(collectionIndex == ValuePropertyDescriptor.CollectionIndex) { return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this); }
            if(collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex) { return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this); }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <see cref="ReferenceArgument.ValuePropertyDescriptor"/>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Each expression slot is exposed as a sequence built from the field at call time, so
            // it has one item when set and none when null.
            if(collectionIndex == ValuePropertyDescriptor.CollectionIndex) { return Value.ToSSSequence(); }
            if(collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex) { return DefaultValue.ToSSSequence(); }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// See <see cref="ReferenceArgument.ValuePropertyDescriptor"/>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // An expression collection counts as empty exactly when its field is null.
            if(collectionIndex == ValuePropertyDescriptor.CollectionIndex) { return Value == null; }
            if(collectionIndex == DefaultValuePropertyDescriptor.CollectionIndex) { return DefaultValue == null; }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #region Expressions

		/// <see cref="ReferenceArgument.ValuePropertyDescriptor"/>
        public ServiceStudio.Expressions.AbstractExpression Value { get{ return _value; }}
		/// <see cref="ReferenceArgument.ValuePropertyDescriptor"/>
        public void SetValue(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ReferenceArgument.ValuePropertyDescriptor, value); }

		/// <see cref="ReferenceArgument.DefaultValuePropertyDescriptor"/>
        public ServiceStudio.Expressions.AbstractExpression DefaultValue { get{ return _defaultValue; }}
		/// <see cref="ReferenceArgument.DefaultValuePropertyDescriptor"/>
        public void SetDefaultValue(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ReferenceArgument.DefaultValuePropertyDescriptor, value); }

        /// <see cref="AbstractObject.Expressions"/>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return ReferenceArgument.ValueCollectionMetadata;
                yield return ReferenceArgument.DefaultValueCollectionMetadata;
            }
        }

        /// <see cref="AbstractObject.GetExpression"/>
        public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            // Lookup by collection index; indices other than Value and DefaultValue fall through
            // to the base.
            if(expressionIndex == ValuePropertyDescriptor.CollectionIndex) { return Value; }
            if(expressionIndex == DefaultValuePropertyDescriptor.CollectionIndex) { return DefaultValue; }
            return base.GetExpression(expressionIndex);
        }

        /// <see cref="AbstractObject.AddExpression"/>
        protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
        {
            // The incoming expression is routed by the property it is associated with, not by its
            // collection.
            var childProperty = child.AssociatedProperty.AsPropertyDescriptor;
            if(childProperty == ValuePropertyDescriptor)
            {
                // MustNotBeSet checks that the slot is empty before assigning, so adding a second
                // value requires removing the first one. OnAfterChildAdded runs only after the
                // field is set.
                Value.MustNotBeSet();
                SetValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            if(childProperty == DefaultValuePropertyDescriptor)
            {
                // Same guard for the default value: the slot must be empty before the new
                // expression is stored and the after-add hook runs.
                DefaultValue.MustNotBeSet();
                SetDefaultValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            // Expressions tied to any other property go to the base implementation.
            base.AddExpression(child);
        }

        /// <see cref="AbstractObject.RemoveExpression"/>
        protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
        {
            // Reverse of AddExpression: MustBeSet checks the slot is filled, then the field is
            // cleared to null. No after-removal hook is called here.
            var childProperty = child.AssociatedProperty.AsPropertyDescriptor;
            if(childProperty == ValuePropertyDescriptor)
            {
                Value.MustBeSet();
                SetValue(null, SetReason.PropertyChanged);
                return;
            }
            if(childProperty == DefaultValuePropertyDescriptor)
            {
                // The default-value slot must currently hold an expression before it is cleared.
                DefaultValue.MustBeSet();
                SetDefaultValue(null, SetReason.PropertyChanged);
                return;
            }
            base.RemoveExpression(child);
        }

        /// <see cref="AbstractObject.GetExpressionCollectionId"/>
        protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
        {
            // Maps an expression back to the collection metadata of its slot, using its associated
            // property.
            var childProperty = child.AssociatedProperty.AsPropertyDescriptor;
            if(childProperty == ValuePropertyDescriptor) { return ReferenceArgument.ValueCollectionMetadata; }
            if(childProperty == DefaultValuePropertyDescriptor) { return ReferenceArgument.DefaultValueCollectionMetadata; }
            return base.GetExpressionCollectionId(child);
        }

        /// <see cref="AbstractObject.GetRequiredExpressionTypes"/>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            var propertyDescriptor = exprProperty.AsPropertyDescriptor;
            // Both expressions accept any type at this level; Type is derived from the default
            // value afterwards.
            if(propertyDescriptor == ValuePropertyDescriptor) { return RequiredTypes.Any; }
            if(propertyDescriptor == DefaultValuePropertyDescriptor) { return RequiredTypes.Any; }
            return base.GetRequiredExpressionTypes(exprProperty);
        }

        /// <see cref="AbstractObject.ValidateMandatoryOfExpression"/>
        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
            // Only DefaultValue gets custom mandatory handling through its own descriptor; Value
            // and any other expression use the base rule.
            if(exprProperty.AsPropertyDescriptor == DefaultValuePropertyDescriptor)
            {
                DefaultValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                return;
            }
            base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }

        #endregion

        /// <see cref="ReferenceArgument.ReferenceArgument(ServiceStudio.Model.Interfaces.IParent&lt;ReferenceArgument&gt;)"/>
        /// <remarks>This constructor was created to avoid compilation errors on plugins</remarks>
        public ReferenceArgument(WebWidgets.AbstractReferenceWebBlockInstance parent): this((ServiceStudio.Model.Interfaces.IParent<ReferenceArgument>) parent) {}
        /// <see cref="ReferenceArgument.ReferenceArgument(ServiceStudio.Model.Interfaces.IParent&lt;ReferenceArgument&gt;)"/>
        /// <remarks>This constructor was created to avoid compilation errors on plugins</remarks>
        public ReferenceArgument(NRWebWidgets.ReferenceWebBlockInstance parent): this((ServiceStudio.Model.Interfaces.IParent<ReferenceArgument>) parent) {}
        /// <summary>
        /// Creates a new ReferenceArgument with the given parent.
        /// </summary>
        /// <param name="parent">Parent object of ReferenceArgument.</param>
        [ModelAPIConstructor]
        public ReferenceArgument(ServiceStudio.Model.Interfaces.IParent<ReferenceArgument> parent): base(parent.AsAbstractObject)
        {
            // The write lock is held while OnAfterInit runs, and the finally block releases it on
            // failure.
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
        /// Key-only constructor used by Kind when loading or merging; it runs neither the parent
        /// setup nor OnAfterInit.
        /// </summary>
        private ReferenceArgument(BridaNia.ObjectKeys.ObjectKey key) : base(key) {}
        
        #region Serialization
        
        /// <summary>
        /// Deserializes a ReferenceArgument from a stream of objects.
        /// </summary>
        /// <param name="reader">Stream of objects to deserialize.</param>
        public ReferenceArgument(IUndoDeserializer reader): base(reader)
        {
            // Reads the four fields straight into the backing fields, skipping the setters, in the
            // same order Serialize writes them. Changing either order breaks reading.
            reader.Read(out _serializedMergeId);
            reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _value);
            reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _defaultValue);
            reader.Read(out _parameterName);
        }

        /// <see cref="AbstractObject.Serialize"/>
        public override void Serialize(IBinarySerializer writer)
        {
            // Base data is written first, then each of the four fields, each one only when the
            // writer's ShouldSerialize accepts its metadata.
            base.Serialize(writer);
            if(writer.ShouldSerialize(SerializedMergeIdPropertyMetadata)) { writer.Write(_serializedMergeId); }
            if(writer.ShouldSerialize(ValuePropertyMetadata)) { writer.Write(_value); }
            if(writer.ShouldSerialize(DefaultValuePropertyMetadata)) { writer.Write(_defaultValue); }
            if(writer.ShouldSerialize(ParameterNamePropertyMetadata)) { writer.Write(_parameterName); }
        }

        /// <see cref="AbstractObject.LoadPropertyAttributes"/>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The two strings always come from attributes and are assigned directly, without
            // normalization or notification.
            _serializedMergeId = loader.GetString(SerializedMergeIdPropertyMetadata);
            _parameterName = loader.GetString(ParameterNamePropertyMetadata);
            // Each expression is loaded one of two ways. When the loader treats it as a child
            // element, InnerLoadChildren reads it; otherwise its attribute text is parsed here
            // through SetValue(string), inside ExecuteDuringLoadOrImport.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
                ExecuteDuringLoadOrImport(() =>
                {
                    SetValue(loader.GetString(ValuePropertyMetadata));
                });
            }
            // Same choice for the default value, parsed from its attribute through
            // SetDefaultValue(string) when it is not loaded as an element.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata))
            {
                ExecuteDuringLoadOrImport(() =>
                {
                    SetDefaultValue(loader.GetString(DefaultValuePropertyMetadata));
                });
            }
        }

        /// <see cref="AbstractObject.SavePropertyAttributes"/>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            // Strings are saved as attributes when ShouldSave allows. Each expression is saved as
            // an attribute only when it is not saved as an element; SaveChildren covers the
            // element case.
            base.SavePropertyAttributes(saver);
            if(saver.ShouldSave(this, SerializedMergeIdPropertyMetadata)) { saver.AddAttribute(SerializedMergeIdPropertyMetadata, _serializedMergeId); }
            if(saver.ShouldSave(this, ParameterNamePropertyMetadata)) { saver.AddAttribute(ParameterNamePropertyMetadata, _parameterName); }
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
				if (saver.ShouldSave(this, ValuePropertyMetadata)) { saver.AddAttribute(ValuePropertyMetadata, _value); }
            }
            if (!saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata))
            {
				if (saver.ShouldSave(this, DefaultValuePropertyMetadata)) { saver.AddAttribute(DefaultValuePropertyMetadata, _defaultValue); }
            }
        }
        
        /// <see cref="AbstractObject.InnerLoadChildren"/>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Mirrors the checks in LoadPropertyAttributes, so an expression is read as a child
            // element only when it was not parsed from an attribute.
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) { loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex); }
            if (loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata)) { loader.LoadChildren(this, DefaultValuePropertyDescriptor.CollectionIndex); }
        }
 
        /// <see cref="AbstractObject.SaveChildren"/>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Element saving needs both conditions: element mode for that expression and
            // ShouldSave for this object.
            if  (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) 
                && saver.ShouldSave(this, ValuePropertyMetadata))
            { saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value); }
            if  (saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata) 
                && saver.ShouldSave(this, DefaultValuePropertyMetadata))
            { saver.SaveChild(DefaultValuePropertyMetadata, DefaultValuePropertyDescriptor.CollectionIndex, DefaultValue); }
        }
        
        /// <see cref="AbstractObject.CallEventsForMergedProperties"/>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After a merge, fires one property update for each property the merge actually set,
            // in declaration order.
            base.CallEventsForMergedProperties(wasSet);
            if(wasSet(SerializedMergeIdPropertyMetadata)) { OnPropertyUpdate(SerializedMergeIdPropertyMetadata); }
            if(wasSet(ValuePropertyMetadata)) { OnPropertyUpdate(ValuePropertyMetadata); }
            if(wasSet(DefaultValuePropertyMetadata)) { OnPropertyUpdate(DefaultValuePropertyMetadata); }
            if(wasSet(ParameterNamePropertyMetadata)) { OnPropertyUpdate(ParameterNamePropertyMetadata); }
        }
        
        /// <see cref="AbstractObject.MergeRegularProperties"/>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // Strings are copied from the matched foreign object through the private setters with
            // SetReason.Merge, so normalization and change recording still apply. Properties the
            // match skips are collected in skippedProperties instead.
            ReferenceArgument referenceArgumentMatch = (ReferenceArgument) Match.ForeignObject;
            if (Match.SkipProperty(SerializedMergeIdPropertyMetadata)) { skippedProperties.Add(SerializedMergeIdPropertyMetadata); } else { this.SetSerializedMergeId(referenceArgumentMatch.SerializedMergeId, SetReason.Merge); }
            if (Match.SkipProperty(ParameterNamePropertyMetadata)) { skippedProperties.Add(ParameterNamePropertyMetadata); } else { this.SetParameterName(referenceArgumentMatch.ParameterName, SetReason.Merge); }
        }

        /// <see cref="AbstractObject.MergeExpressionsAndSQLExpressions"/>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            ReferenceArgument referenceArgumentMatch = (ReferenceArgument) Match.ForeignObject;
            // The skip check also receives the foreign expression. When the property is not
            // skipped, SetExpression copies it, translating foreign objects to local ones through
            // MatchTree.ForeignToLocal.
            if(Match.SkipProperty(ValuePropertyMetadata, referenceArgumentMatch?.Value))
            {
                skippedProperties.Add(ValuePropertyMetadata);
            }
            else
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ReferenceArgument.ValuePropertyDescriptor, referenceArgumentMatch.Value, obj => MatchTree.ForeignToLocal(obj));
                // When the foreign value exists, its Match is moved to the new local expression
                // and pointed back at it, so the match tree refers to the local copy.
                if (referenceArgumentMatch.Value != null)
                {
                    this.Value.Match = referenceArgumentMatch.Value.Match;
                    this.Value.Match.LocalObject = this.Value;
                }
            }
            // Same merge steps for the default value: skip check, copy with ForeignToLocal
            // mapping, then transfer of the match.
            if(Match.SkipProperty(DefaultValuePropertyMetadata, referenceArgumentMatch?.DefaultValue))
            {
                skippedProperties.Add(DefaultValuePropertyMetadata);
            }
            else
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ReferenceArgument.DefaultValuePropertyDescriptor, referenceArgumentMatch.DefaultValue, obj => MatchTree.ForeignToLocal(obj));
                if (referenceArgumentMatch.DefaultValue != null)
                {
                    this.DefaultValue.Match = referenceArgumentMatch.DefaultValue.Match;
                    this.DefaultValue.Match.LocalObject = this.DefaultValue;
                }
            }
        }
        #endregion

        #region TextResources

        /// <see cref="AbstractObject.ApplyToTextResources"/>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            // Only the Value expression is visited, and only when the kind reports translation
            // resources for it. DefaultValue's text resources are not visited here.
            base.ApplyToTextResources(action);
            if (Value != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(Value), Value))
            { Value.ApplyToTextResources(action); }
        }

        #endregion

        #region Scope

        /// <see cref="AbstractObject.AsScopeEntry"/>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call builds a fresh scope entry wrapping this argument.
            return new ReferenceArgumentScopeEntry(parent, context, this);
        }

        /// <see cref="AbstractObject.CreateTopLevelScopeEntriesCache"/>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Returns a new cache owned by this argument.
            return new ReferenceArgumentScopeCache(this);
        }
        
        /// <summary>
        /// Scope cache structure for reference argument.
        /// </summary>
        private class ReferenceArgumentScopeCache : AbstractObjectScopeCache
        {
            
            private ReferenceArgument Owner
            {
                get 
                { 
                    // Casts the inherited owner field back to ReferenceArgument.
                    return (ReferenceArgument) this.owner; 
                }
            }
            
            /// <param name="owner">Object containing the cache.</param>
            public ReferenceArgumentScopeCache(ReferenceArgument owner)
                : base(owner)
            {
            }
            
            /// <see cref="AbstractObjectScopeCache.AddEntries"/>
            protected override void AddEntries()
            {
                // Adds no entries beyond those of the base cache.
                base.AddEntries();
            }
            
        }
        
        /// <summary>
        /// An empty scope entry to the object: reference argument.
        /// </summary>
        private class ReferenceArgumentScopeEntry : AbstractObjectScopeEntry
        {
            
            private ReferenceArgument Owner
            {
                get 
                { 
                    // Casts the inherited OwnerObject back to ReferenceArgument.
                    return (ReferenceArgument) this.OwnerObject; 
                }
            }
            
            /// <param name="parent">Parent entry.</param>
            /// <param name="context">Current analysed object.</param>
            /// <param name="owner">Object containing the scope entries.</param>
            public ReferenceArgumentScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceArgument owner)
                : base(parent, context, owner)
            { 
            }
        }
        
        #endregion

        #region Property collections

        /// <see cref="AbstractObject.SpecificPropertyCollection"/>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if(specificProperties == null)
                {
                    // The list is created once and shared by every instance.
                    specificProperties =  new List<IPropertyDescriptor>()
                        {
                            SerializedMergeIdPropertyDescriptor,
                            ValuePropertyDescriptor,
                            DefaultValuePropertyDescriptor,
                            ParameterNamePropertyDescriptor
                        };
                }
                return specificProperties;
            }
        }

        /// <see cref="AbstractObject.PropertyCollection"/>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get 
            {
                // Locks on the type object so that only one thread builds the shared list.
                // Inherited descriptors come first, then the specific ones, and
                // CustomizePropertiesOrder may then reorder the combined list, which is kept for
                // all instances.
                lock(typeof(ReferenceArgument))
                {
                    if (inheritedProperties == null) { inheritedProperties = new List<IPropertyDescriptor>(); }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        this.CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion
        /// <see cref="AbstractObject.InnerGetMergeId"/>
        protected override MergeId InnerGetMergeId()
        {
            // Computed once, with this precedence: parsed SerializedMergeId when non-null, else an
            // id from a non-empty ParameterName, else a key-based id. For example, with
            // SerializedMergeId null and ParameterName "Title", the id is built from "Title"
            // rather than the object key.
            if (mergeId == null) 
            {
                if (this.SerializedMergeId != null)
                {
                    mergeId = MergeId.Parse(this.SerializedMergeId);
                }
                else if (!StringUtils.IsEmpty(this.ParameterName))
                {
                    mergeId = new MergeId(this, this.ParameterName);
                }
                else
                {
                    // Last resort when neither a stored merge id nor a parameter name is
                    // available: the id is built from the object's key.
                    mergeId = new MergeId(this, this.Key, true);
                }
            }
            return mergeId;
        }

        /// <see cref="IReferenceElement.Type"/>
        public AbstractType Type
        {
            get
            {
                // The type comes only from the default-value expression. It is null when there is
                // no default value or when that expression has no type, even if Value is set.
                if (DefaultValue != null && DefaultValue.Type != null)
                {
                    return DefaultValue.Type.Type;
                }
                return null;
            }
        }
    }
}
