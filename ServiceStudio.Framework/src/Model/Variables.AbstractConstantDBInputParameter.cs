/*
 * Holds part of two nested model classes: display, mandatory and lambda-type rules for an activity
 * output, and a constant DB input parameter with a description, a constant DB type and a fallback
 * PreviousTypeValue that remembers the name of a type the parameter lost. Each write goes through
 * a private setter. The setter takes the object's write lock, records an undo field change, stores
 * the value and raises a property update. The type setter also moves referer registration from the
 * old type to the new one. While a fallback exists it is registered as a named reference in
 * OwnerESpace, so Rebind, merge and import refresh can bind the parameter back to a type with the
 * remembered name. Static descriptors and metadata built in the static constructor drive
 * validation, binary and XML serialization, merging and the property list.
 */
using BridaNia.Model.Implementation.Extensions;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model {

    public static partial class Variables {
#pragma warning disable CS8500 // This takes the address of, gets the size of, or declares a pointer to a managed type

        public abstract partial class AbstractActivityOutput {
            /// <summary>
            /// Only the activity input descriptor is relabelled, and only when the parent is a
            /// process-node ConditionalStart or a ReferenceConditionalStart; every other property
            /// or parent uses the base label.
            /// </summary>
            internal override string GetPropertyDisplayNameOverride(PropertyDescriptors.PropertyDescriptor prop) {
                if (prop == ActivityInputPropertyDescriptor) {
                    ProcessNodes.ConditionalStart? conditionalStart = GetParent() as ProcessNodes.ConditionalStart;
                    if (conditionalStart != null || GetParent() is ReferenceConditionalStart) {
                        return "Is Start Activity Input";
                    }
                }

                return base.GetPropertyDisplayNameOverride(prop);
            }

            /// <summary>
            /// An output whose parent is an Activity is never mandatory; under any other parent it
            /// is mandatory exactly when ActivityInput equals ActivityInputType.Required.
            /// </summary>
            public bool IsMandatory {
                get {
                    if (GetParent() is ProcessNodes.Activity) {
                        return false;
                    }
                    return ActivityInput.Equals(ActivityInputType.Required);
                }
                set {

                }
            }

            public bool CanBeOptional {
                get {
                    return true;
                }
            }

            /// <summary>
            /// Always null, so this output never reports a lambda parameter type.
            /// </summary>
            public AbstractType? LambdaParameterType {
                get {
                    return null;
                }
            }
        }

        public abstract partial class AbstractConstantDBInputParameter : BridaNia.Model.IParameterSignature, IObjectWithDescription, IObjectWithTypeProperty {
            /// <summary>
            /// Stores the normalized text that SetDescription produces; deserialization, attribute
            /// loading and the static undo setter write it directly without normalizing.
            /// </summary>
            private string _description;
            /// <summary>
            /// Current constant DB type; when it is assigned through SetType, this parameter is
            /// added as a referer of the type.
            /// </summary>
            private AbstractConstantDBType? _type;
            /// <summary>
            /// Fallback name record for a type that could not be kept; while it is assigned through
            /// its setter, it is registered as a named reference in OwnerESpace.
            /// </summary>
            private PreviousValue? _previousTypeValue;
            public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<AbstractConstantDBInputParameter> DescriptionPropertyDescriptor;
            public static readonly PropertyDescriptors.TypePropertyDescriptor<AbstractConstantDBInputParameter, AbstractConstantDBType> TypePropertyDescriptor;
            public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<AbstractConstantDBInputParameter> PreviousTypeValuePropertyDescriptor;
            /// <summary>
            /// Per-instance cache for Properties, filled on first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// Static caches shared by all instances: the specific list holds Description and Type
            /// only, and the full collection is the inherited list followed by the specific one,
            /// reordered once.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Exposes the constant DB type as the signature's data type, which is null while no
            /// type is bound.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameterSignature.DataType => Type;
            public abstract AbstractConstantDBInputParameterKind AbstractConstantDBInputParameterKind { get; }

            /// <summary>
            /// Sealed so that every subclass reports its input parameter kind only through
            /// AbstractConstantDBInputParameterKind.
            /// </summary>
            public override sealed Variables.AbstractInputParameterKind AbstractInputParameterKind {
                get {
                    return AbstractConstantDBInputParameterKind;
                }
            }


            /// <summary>
            /// Changes the description.
            /// </summary>
            /// <param name="value">The new value.</param>
            /// <param name="reason">The reason. This will be passed on to the <see cref="AbstractObject.OnPropertyUpdate"/> method.</param>
            private void SetDescription(string value, SetReason reason = SetReason.PropertyChanged) {
                // Normalization happens before the comparison, so the equality check and the
                // stored value both use the normalized form.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                // An equal value returns without taking the lock, recording undo or raising an
                // update.
                if (_description != value) {
                    EnterWriteLock();
                    try {
                        // The undo record is made while the field still holds the old value,
                        // through the raw field accessors set in the static constructor, so
                        // restoring it does not re-run this setter.
                        Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Changes the type.
            /// </summary>
            /// <param name="value">The new value.</param>
            /// <param name="reason">The reason. This will be passed on to the <see cref="AbstractObject.OnPropertyUpdate"/> method.</param>
            private void SetType(AbstractConstantDBType? value, SetReason reason = SetReason.PropertyChanged) {
                // Assigning the same type object is a no-op, so no undo entry, referer change or
                // update is produced.
                if (_type != value) {
                    EnterWriteLock();
                    try {
                        // HandleTypeChange sees both the old and the new type before the field
                        // changes; the actions it returns are held back and run after the update
                        // event.
                        IEnumerable<Action>? actionsToExecuteAfterTypeSet = AbstractType.HandleTypeChange(this, _type, value);

                        // The old type is kept for two later steps: dropping this parameter as its
                        // referer and recording its name as the fallback.
                        var prev = _type;
                        Undo.Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);

                        _type = value;

                        // The new type gains this referer before the old type loses it. When both
                        // are null, neither branch runs.
                        if (_type != null) {
                            _type.AddReferer(this);
                        }
                        if (prev != null) {
                            prev.RemoveReferer(this);
                        }

                        // A cleared type leaves a fallback only when ReplaceReferences cleared it
                        // and the parameter is not a zombie. A null set for any other reason, such
                        // as Merge or PropertyChanged, leaves PreviousTypeValue as it was.
                        if (value == null) {
                            // this value came from the remote object (SetReason.ReferenceReplaced), so the previous name is remote
                            if (reason == SetReason.ReferenceReplaced && !IsZombie) {
                                // The previous type becomes the IReferedByName whose name the
                                // fallback remembers, for example a type being replaced by an
                                // object that is not a constant DB type.
                                IReferedByName previousName = prev;
                                PreviousTypeValue = new PreviousValue(this, previousName);
                            }
                        } else
                            // if there is a value it means that the previous is not needed anymore, because we have a value
                            PreviousTypeValue = null;

                        OnPropertyUpdate(TypePropertyMetadata);

                        // The deferred actions run inside the write lock, after listeners have
                        // seen the new type.
                        actionsToExecuteAfterTypeSet?.Apply(a => a());
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Changes <see cref="PreviousTypeValue"/>
            /// </summary>
            /// <param name="value">The new value.</param>
            /// <param name="reason">The reason. This will be passed on to the <see cref="AbstractObject.OnPropertyUpdate"/> method.</param>
            private void SetPreviousTypeValue(PreviousValue? value, SetReason reason = SetReason.PropertyChanged) {
                // The old fallback is unregistered from OwnerESpace before the undo record, and
                // the new one is registered after the assignment, which keeps the named-reference
                // registry in step with the field.
                if (_previousTypeValue != value) {
                    EnterWriteLock();
                    try {
                        //Removing a named reference
                        if (_previousTypeValue != null) {
                            OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                        }

                        Undo.Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);

                        _previousTypeValue = value;

                        //Adding a named reference
                        if (_previousTypeValue != null) {
                            OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                        }

                        OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

#pragma warning disable 109 // warning CS0109: Member 'Description' does not hide an inherited member; the new keyword is not required
                    /// <summary>
                    /// Key for the Description property.
                    /// </summary>
            public new string Description {
                get {
                    return _description;
                }
                set {
                    SetDescription(value);
                }
            }

                    /// <summary>
                    /// Key for the Type property.
                    /// </summary>
            public AbstractConstantDBType? Type {
                get {
                    return _type;
                }
                set {
                    SetType(value);
                }
            }

                    /// <summary>
                    /// Stores the type that this parameters was before it was bound to a remote object 
                    /// </summary>
            public PreviousValue? PreviousTypeValue {
                get {
                    return _previousTypeValue;
                }
                protected set {
                    SetPreviousTypeValue(value);
                }
            }

            /// <summary>
            /// Gets the properties.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    // The concatenation is materialized with ToArray, so later reads return the
                    // same array, in the order: base properties, Description, Type,
                    // PreviousTypeValue.
                    if (properties == null) {
                        properties = base.Properties.Concat(
                            DescriptionPropertyDescriptor,
                            TypePropertyDescriptor,
                            PreviousTypeValuePropertyDescriptor
                        ).ToArray();
                    }
                    return properties;
                }
            }
#pragma warning restore 109

            /// <summary>
            /// Gets the property with a given name.
            /// </summary>
            /// <param name="name">Name of the property.</param>
            /// <returns>The property or null if it doesn't exists.</returns>
            public override PropertyDescriptors.PropertyDescriptor? GetPropertyByName(string name) {
                // Names are compared with ordinary case-sensitive string equality; anything
                // unmatched falls to the base lookup, which may return null.
                if (name == DescriptionPropertyDescriptor.Name) {
                    return DescriptionPropertyDescriptor;
                } else if (name == TypePropertyDescriptor.Name) {
                    return TypePropertyDescriptor;
                } else if (name == PreviousTypeValuePropertyDescriptor.Name) {
                    return PreviousTypeValuePropertyDescriptor;
                } else {
                    return base.GetPropertyByName(name);
                }
            }

            /// <summary>
            /// Validates the properties.
            /// </summary>
            /// <param name="addMessage">Delegate used to add the message to the messages list. This avoids allocations.</param>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                // Description is checked against a maximum length of 2000. A missing type is
                // always reported, while the full type validation runs only for user-visible
                // parameters.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);
                if (IsUserVisible) {
                    TypePropertyDescriptor.Validate(this, addMessage, true);
                }
            }

            PropertyDescriptors.ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor {
                get { return TypePropertyDescriptor; }
            }

            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata {
                get { return TypePropertyMetadata; }
            }

            /// <summary>
            /// The setter casts explicitly, so callers must pass an AbstractConstantDBType or null;
            /// any other AbstractType throws InvalidCastException, which FilterValidType can
            /// prevent.
            /// </summary>
            AbstractType? IObjectWithTypeProperty.Type {
                get {
                    return Type;
                }
                set {
                    Type = (AbstractConstantDBType?)value;
                }
            }

            /// <summary>
            /// Checks if the given value is the right type for the type property. Returns the filtered value.
            /// </summary>
            public AbstractType? FilterValidType(AbstractType? type) {
                return type as AbstractConstantDBType;
            }

            /// <summary>
            /// The text type of the owning espace serves as the default both for
            /// InitializeDefaultValues and for the Type descriptor's default-value callback.
            /// </summary>
            public AbstractConstantDBType TypeDefaultValue {
                get {
                    return BasicTypes.GetTextType(OwnerESpace);
                }
            }
#pragma warning restore CS8500

            static AbstractConstantDBInputParameter() {
                // These raw accessors touch the fields directly and are the ones handed to undo
                // records, so undo and redo bypass the setters' side effects.
                _descriptionGetter = obj => obj._description;
                _descriptionSetter = (obj, val) => obj._description = val;
                _typeGetter = obj => obj._type;
                _typeSetter = (obj, val) => obj._type = val;
                _previousTypeValueGetter = obj => obj._previousTypeValue;
                _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;

                // The metadata objects identify each property to the serializers, the XML saver,
                // merge skipping and wasSet checks, and update events. The Type metadata's default
                // expression names the espace text type, matching TypeDefaultValue.
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, true, false, false, false, false, false, false, null);
                PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

                // Unlike the raw accessors, these go through the public properties, so edits made
                // through a descriptor get full setter bookkeeping.
                Func<AbstractConstantDBInputParameter, string> descriptionGetter = obj => obj.Description;
                Action<AbstractConstantDBInputParameter, string> descriptionSetter = (obj, val) => obj.Description = val;
                Func<AbstractConstantDBInputParameter, AbstractConstantDBType?> typeGetter = obj => obj.Type;
                Action<AbstractConstantDBInputParameter, AbstractConstantDBType?> typeSetter = (obj, val) => obj.Type = val;
                Func<AbstractConstantDBInputParameter, PreviousValue?> previousTypeValueGetter = obj => obj.PreviousTypeValue;
                Action<AbstractConstantDBInputParameter, PreviousValue?> previousTypeValueSetter = (obj, val) => obj.PreviousTypeValue = val;

                DescriptionPropertyDescriptor = new PropertyDescriptors.DescriptionPropertyDescriptor<AbstractConstantDBInputParameter>(
                    new PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Text, "Description", "Description", (string?)null, (string?)null,
                        false, false, false, true, true, true, false, obj => null, null),
                    o => DescriptionPropertyMetadata, descriptionGetter, descriptionSetter);
                TypePropertyDescriptor = new PropertyDescriptors.TypePropertyDescriptor<AbstractConstantDBInputParameter, AbstractConstantDBType>(
                    new PropertyDescriptors.PropertyDescriptorInfo(PropertyType.DataType, "Type", "Data Type", (string?)null, (string?)null,
                        false, false, false, true, true, false, false, obj => ((AbstractConstantDBInputParameter)obj).TypeDefaultValue, null),
                    o => TypePropertyMetadata, typeGetter, typeSetter, previousTypeValueGetter, previousTypeValueSetter);
                // The previous-value descriptor receives TypePropertyDescriptor as an argument, so
                // it has to be built after that descriptor.
                PreviousTypeValuePropertyDescriptor = new PropertyDescriptors.PreviousValuePropertyDescriptor<AbstractConstantDBInputParameter>(
                    new PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", (string?)null, (string?)null,
                        true, false, false, false, false, false, false, obj => null, null),
                    o => PreviousTypeValuePropertyMetadata, previousTypeValueGetter, TypePropertyDescriptor);
            }

            /// <summary>
            /// Only an unset type is filled, and it is filled through the Type setter, so the
            /// default text type also gets this parameter as a referer and an undo record.
            /// </summary>
            private void InitializeDefaultValues() {
                if (Type == null) {
                    Type = TypeDefaultValue;
                }
            }

                    /// <summary>
                    /// Initializes a new instance of the <see cref="AbstractConstantDBInputParameter"/> class.
                    /// </summary>
                    /// <param name="parent">The reference to the parent element.</param>
                    /// <param name="name">The name.</param>
            protected AbstractConstantDBInputParameter(AbstractObject parent, string name) : base(parent, name) {
                // Default initialization runs under the write lock because the Type setter it
                // triggers records undo and raises updates.
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AbstractConstantDBInputParameter"/> class.
            /// </summary>
            /// <param name="key">Key.</param>
            protected AbstractConstantDBInputParameter(ObjectKey key) : base(key) { }

                    /// <summary>
                    /// Initializes a new instance of the <see cref="AbstractConstantDBInputParameter" /> class. While this constructor is <b>public</b>, its usage
                    /// must be restricted to code that is able to fill all of the dependency properties of this object once its construction is finished.
                    /// </summary>
                    /// <param name="parent">The parent instance.</param>
                    /// <param name="key">The instance key.</param>
                    /// <param name="name">Initial name.</param>
            protected internal AbstractConstantDBInputParameter(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name) {
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This constructor is used in deserialization. It only assigns the internal
            /// fields to avoid unnecessary PropertyChanged events.
            /// </summary>
            /// <param name="reader">Information about where to read the information from</param>
            protected AbstractConstantDBInputParameter(IUndoDeserializer reader) : base(reader) {
                // The fields are read in the order description, type, previous value and assigned
                // directly, so no referer, named-reference, undo or update side effects run.
                reader.Read(out _description);
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
            }

            /// <summary>
            /// Serializes the properties of this class.
            /// </summary>
            /// <param name="writer">The data to be serialized to.</param>
            public override void Serialize(IBinarySerializer writer) {
                // Each field is written only when the writer's ShouldSerialize accepts its
                // metadata.
                base.Serialize(writer);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(TypePropertyMetadata)) {
                    writer.Write(_type);
                }
                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) {
                    writer.Write(_previousTypeValue);
                }

                // For the compilation interface hash, the bound type's own interface hash is
                // written, or Guid.Empty when there is none, so a change in that type's interface
                // changes this parameter's hash.
                if (writer.ForCompilationInterfaceHash) {
                    writer.Write(Type == null ? Guid.Empty : Type.GetHash(HashType.CompilationInterface).Value);
                }
            }

            /// <summary>
            /// Loads the properties from the serialization data into the object.
            /// </summary>
            /// <param name="loader">The data structure to load the data from.</param>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                // Values are assigned straight to the fields, bypassing the setters, so loading
                // produces no undo records or update events.
                base.LoadPropertyAttributes(loader);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _type = loader.LoadReference<AbstractConstantDBType>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            }

            /// <summary>
            /// Saves the object properties.
            /// </summary>
            /// <param name="saver">Saver where to store properties.</param>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
                // The reference is saved together with the previous-value metadata. The previous
                // value is written as its own attribute only when no type is bound, so a bound
                // type never carries a stale fallback into the file.
                if (saver.ShouldSave(this, TypePropertyMetadata)) {
                    AbstractConstantDBType? type = _type == null ? null : _type;
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, type);
                }
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null) {
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                }
            }

            /// <summary>
            /// Replaces any references to a destroyed object with references to a new object.
            /// </summary>
            /// <param name="previousObject">Previous referenced object.</param>
            /// <param name="newObject">New referecenced object.</param>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject? newObject) {
                // Only a change to the currently bound type is handled. A replacement that is not
                // a constant DB type becomes null, and because the reason is ReferenceReplaced,
                // SetType then records the old type's name as the fallback.
                base.ReplaceReferences(previousObject, newObject);
                if (_type != null && previousObject == _type) {
                    AbstractConstantDBType? value = newObject as AbstractConstantDBType;
                    SetType(value, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Cleanups any possible references to the previousObject
            /// </summary>
            /// <param name="previousObject">The referenced object that is being destroyed</param>
            public override void CleanupReferences(AbstractObject previousObject) {
                // The field is cleared directly, so no undo entry, update event, referer removal
                // or fallback results.
                base.CleanupReferences(previousObject);
                if (_type != null && previousObject == _type) {
                    _type = null;
                }
            }

            /// <summary>
            /// Enumerates all objects referred by this instance.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                // Yields the base references first, then the bound type when there is one.
                get {
                    foreach (AbstractObject obj in base.ReferedObjects) {
                        yield return obj;
                    }
                    if (_type != null) {
                        yield return _type;
                    }
                }
            }

            /// <summary>
            /// Sets the name of the object. It is called usually if the name of a reference changes
            /// </summary>
            /// <param name="renamedObj"> - the object whose name has changed</param>
            /// <returns>returns false if the new name is an inner name. Otherwise it returns true to indicate that the
            /// object was successfully renamed.</returns>
            protected override bool Rebind(IReferedByName renamedObj) {
                // Binding happens only when the renamed object's name equals the remembered
                // PreviousName ignoring case, the object is a constant DB type, its name used in
                // reference matches too, and both validity checks pass. For example, a fallback
                // named "Price" and a renamed constant type called "price" with a matching
                // reference name become the new Type. A non-constant object with that name returns
                // false.
                bool ret = base.Rebind(renamedObj);
                // renamedObj must also be an IObject; the cast throws otherwise.
                string nameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                string name = ((IObject)renamedObj).AsAbstractObject.Name;

                if (PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(name, PreviousTypeValue.PreviousName)) {
                    AbstractConstantDBType? constantType = renamedObj as AbstractConstantDBType;
                    if (constantType == null)
                        ret = false;
                    else {
                        if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousTypeValue.PreviousNameUsedInReference) &&
                            TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj)) {
                            Type = constantType;
                            PreviousTypeValue = null;
                        } else
                            ret = false;
                    }
                }
                return ret;
            }

            /// <summary>
            /// Returns an enumerable with the names of the objects that are not bounded.
            /// </summary>
            protected override IEnumerable<string> UnboundReferencesNames {
                // The inner sequence yields at most one name, the remembered one, and only while a
                // fallback exists.
                get {
                    return base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
                }
            }

            /// <summary>
            /// Returns an enumerable with the names of the objects that are not bounded.
            /// </summary>
            IEnumerable<string> InnerUnboundReferencesNames {
                get {
                    if (PreviousTypeValue != null) {
                        yield return PreviousTypeValue.PreviousName;
                    }
                }
            }

            /// <summary>
            /// Calls events for merged properties.
            /// </summary>
            /// <param name="wasSet">Delegate used to check if the propery metdata was set. This avoids allocations.</param>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                // Merged values are stored by the setters with SetReason.Merge, and each property
                // the merge set gets its update event raised here.
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DescriptionPropertyMetadata)) {
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                if (wasSet(TypePropertyMetadata)) {
                    OnPropertyUpdate(TypePropertyMetadata);
                }
                if (wasSet(PreviousTypeValuePropertyMetadata)) {
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
            }

            /// <summary>
            /// Merges the regular properties from the match object.
            /// </summary>
            /// <param name="skippedProperties">List of the skipped properties.</param>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                // Match.ForeignObject must be an AbstractConstantDBInputParameter, or this cast
                // throws.
                AbstractConstantDBInputParameter match = (AbstractConstantDBInputParameter)Match.ForeignObject;
                // The previous value is merged before the type, so the type step below can replace
                // it or, through SetType, clear it.
                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata)) {
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                } else {
                    SetPreviousTypeValue(match.PreviousTypeValue, SetReason.Merge);
                }
                if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                } else {
                    SetDescription(match.Description, SetReason.Merge);
                }
                if (Match.SkipProperty(TypePropertyMetadata)) {
                    skippedProperties.Add(TypePropertyMetadata);
                } else {
                    AbstractConstantDBType? type = match.Type;
                    // The foreign type is mapped into the local model. A zombie local counterpart
                    // counts as missing.
                    AbstractConstantDBType? localValue = type != null ? (AbstractConstantDBType?)MatchTree.ForeignToLocal(type) : null;
                    if (localValue != null && localValue.IsZombie) {
                        localValue = null;
                    }
                    // SetType with a Merge reason never records a fallback itself, so a foreign
                    // type with no live local counterpart gets its name recorded here before the
                    // type is set to null.
                    if (localValue == null && type != null) {
                        IReferedByName previousName = type;
                        PreviousTypeValue = new PreviousValue(this, previousName);
                    }
                    SetType(localValue, SetReason.Merge);
                }
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData?> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Runs only after import or merge, and only for a non-zombie parameter that still
                // carries a fallback.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    if (PreviousTypeValue != null && !IsZombie) {
                        if (Type != null) {
                            // we have a remote object besides the fallback
                            if (TypePropertyDescriptor.IsValid(this, Type)) {
                                PreviousTypeValue = null;
                            } else {
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                if (Type == null) {
                                    OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                                } else {
                                    PreviousTypeValue = null;
                                }
                            }
                        } else {
                            // With no bound type, the same lookup runs; an unresolved fallback is
                            // registered again with OwnerESpace.
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null) {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            } else {
                                PreviousTypeValue = null;
                            }
                        }
                    }
                }
                /// DataType forms an exception (prev and reference values) and we need to handle it before calling the CoerceValueAndKeepPrevious
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
                get {
                    return DescriptionPropertyMetadata;
                }
            }

            /// <summary>
            /// The complete description is the parameter's own Description.
            /// </summary>
            string IObjectWithDescription.CompleteDescription {
                get {
                    return Description;
                }
            }

            /// <summary>
            /// Method used to see if the type of the parameter should be changed
            /// </summary>
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason) {
                base.InnerOnBeforeNameChange(oldName, newName, reason);
                // Renames caused by merges never change the type.
                if (reason != SetReason.Merge) {
                    // When the feature flag is on, importing also blocks the name-based type
                    // change, not just loading or importing together.
                    bool isOnlyValidForUserInput = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter  ? (!IsLoadingOrImporting && !IsImporting) : !IsLoadingOrImporting;
                    // The type is guessed from the name only for an edit made through the
                    // property, on a writable parameter whose type property is not read-only. A
                    // guess that is not a constant DB type keeps the current Type.
                    if (reason == SetReason.PropertyChanged && !IsReadOnly && isOnlyValidForUserInput && !PropertyIsReadOnly(TypePropertyDescriptor)) {
                        Type = (AbstractConstantDBType?)FilterValidType(this.GetTypeBasedOnName<AbstractConstantDBType>(oldName, newName)) ?? Type;
                    }
                }
            }

            /// <summary>
            /// Gets the list with properties specific of this class.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    // PreviousTypeValue is not in this list, so it is not shown among the specific
                    // properties.
                    if (specificProperties == null) {
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> { DescriptionPropertyDescriptor, TypePropertyDescriptor 
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Gets the list with properties for this object.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    // The static list is built once under a lock on the type object and then
                    // shared. It holds Name, DefaultValue and IsMandatory, then Description and
                    // Type, reordered by CustomizePropertiesOrder.
                    lock (typeof(AbstractConstantDBInputParameter)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor> { NamePropertyDescriptor, DefaultValuePropertyDescriptor, IsMandatoryPropertyDescriptor
                            };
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
            /// Invalidate hashes of all dependents of this instance when compilation interface hash is invalidated
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                // Only SyntheticInputParameter referers whose ConcreteInputParameter is this
                // parameter have their compilation interface hashes invalidated.
                this.ReferersOfType<SyntheticInputParameter>()
                    .Where(e => e.ConcreteInputParameter == this)
                    .Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
        }

        public abstract partial class AbstractGenericInputParameter : BridaNia.Model.IParameterSignature {
            /// <summary>
            /// Generic input parameters expose their Type as the signature data type in the same
            /// way.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameterSignature.DataType => Type;
        }
    }
}
