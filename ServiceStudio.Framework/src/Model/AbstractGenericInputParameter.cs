/*
 * Gives a generic input parameter a description, a data type reference and a remembered previous
 * type (a PreviousValue) on top of the base input parameter. Each setter goes through a private
 * Set method that takes the write lock, records an undoable field change through
 * Operations.CreateChangeField using the static getter and setter delegates, assigns the field and
 * raises OnPropertyUpdate. When the type is lost through a reference replacement or cannot be
 * mapped during a merge, a PreviousValue is kept and registered as a named reference with the
 * owning eSpace, so Rebind and the import/merge refresh can restore the type later. The static
 * constructor builds the metadata and descriptors that serialization, merging, validation and the
 * property lists all rely on. Constructors that receive a parent default the type to the eSpace's
 * text type.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        /// <summary>
        /// At the AbstractInputParameter level there's no knowledge about Generic Parameters.
        /// </summary>
        public abstract partial class AbstractGenericInputParameter : AbstractInputParameter, IInputParameterSignature, IObjectWithTypeProperty, IObjectWithDescription
        {
            /// <summary>
            /// Returned by GetDescriptionPropertyMetadata unless a subclass overrides it; every
            /// description-related call in this class goes through that virtual method rather than
            /// this field.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadataDefault;
            private string _description;
            private AbstractType _type;
            private PreviousValue _previousTypeValue;
            /// <summary>
            /// These delegates read and write the backing fields directly and are handed to
            /// Operations.CreateChangeField, so the recorded change can access a field without
            /// running the setters' locking, referer and event logic.
            /// </summary>
            private static readonly Func<AbstractGenericInputParameter, string> _descriptionGetter;
            private static readonly Func<AbstractGenericInputParameter, AbstractType> _typeGetter;
            private static readonly Func<AbstractGenericInputParameter, PreviousValue> _previousTypeValueGetter;
            private static readonly Action<AbstractGenericInputParameter, string> _descriptionSetter;
            private static readonly Action<AbstractGenericInputParameter, AbstractType> _typeSetter;
            private static readonly Action<AbstractGenericInputParameter, PreviousValue> _previousTypeValueSetter;
            public static readonly PropertyMetadata TypePropertyMetadata;
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
            public static readonly DescriptionPropertyDescriptor<AbstractGenericInputParameter> DescriptionPropertyDescriptor;
            public static readonly TypePropertyDescriptor<AbstractGenericInputParameter, AbstractType> TypePropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<AbstractGenericInputParameter> PreviousTypeValuePropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the full descriptor list, built lazily by Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Static caches shared by every instance of every subclass; each is built once on
            /// first access and reused afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Abstract Parameter
            public abstract AbstractGenericInputParameterKind AbstractGenericInputParameterKind { get; }

            public sealed override AbstractInputParameterKind AbstractInputParameterKind
            {
                // The base kind is sealed and derived from the subclass's generic kind, so
                // subclasses supply only AbstractGenericInputParameterKind.
                get => AbstractGenericInputParameterKind;
            }

            #endregion Abstract Parameter

            #region Description
            /// <summary>
            /// Generic Inputparameters also declare a Description. Given that there's no common base class for all the GenericParameters, we need to declare it ./
            /// </summary>
            public virtual PropertyMetadata GetDescriptionPropertyMetadata()
            {
                return DescriptionPropertyMetadataDefault;
            }

            private void SetDescription(string value, SetReason reason)
            {
                // Normalization happens before the comparison, so the equality check and the
                // stored value both use the normalized form.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                // An unchanged value takes no lock, creates no undo record and raises no event.
                if (_description != value)
                {
                    EnterWriteLock();

                    try
                    {
                        // The change is recorded before the field is assigned, while the getter
                        // delegate still returns the old description.
                        Operations.CreateChangeField(this,
                            _descriptionGetter, _descriptionSetter,
                            DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;

                        OnPropertyUpdate(GetDescriptionPropertyMetadata());
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public virtual string Description
            {
                get { return _description; }
                set { SetDescription(value, SetReason.PropertyChanged); }
            }
            #endregion Description

            #region Data Type

            /// <summary>
            /// Generic Inputparameters also declare a Type. Given that there's no common base class for all the GenericParameters, we need to declare it.
            /// But this attribute needs to do process additional stuff, that's why we use the AddParameterProperty convention and we declared it in the
            /// AbstractGenericInputParameter class.
            /// </summary>
            private void SetType(AbstractType value, SetReason reason)
            {
                // Same-value assignments are ignored, so referer counts and the previous value are
                // touched only on a real change.
                if (_type != value)
                {
                    EnterWriteLock();

                    try
                    {
                        // HandleTypeChange runs before the field changes so it sees both the old
                        // and new type; any actions it returns are run only at the end, after the
                        // update event.
                        IEnumerable<Action> delayedAction = AbstractType.HandleTypeChange(this, _type, value);

                        AbstractType previousType = _type;
                        Operations.CreateChangeField(this,
                            _typeGetter, _typeSetter,
                            TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;
                        // Referer bookkeeping: the new type gains this parameter and the old one
                        // loses it, so each type's referers match the parameters that point to it.
                        if (_type != null) { _type.AddReferer(this); }
                        if (previousType != null) { previousType.RemoveReferer(this); }

                        // Only a clear caused by ReferenceReplaced on a live object remembers the
                        // old type; clearing for any other reason leaves the current
                        // PreviousTypeValue as it is.
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                PreviousTypeValue = new PreviousValue(this, previousType);
                            }
                        }
                        else
                        {
                            // Any non-null type makes the remembered previous value obsolete, and
                            // clearing it also unregisters its named reference.
                            PreviousTypeValue = null;
                        }

                        OnPropertyUpdate(TypePropertyMetadata);

                        if (delayedAction != null)
                        {
                            // Delayed actions run inside the write lock, after listeners have seen
                            // the new type.
                            delayedAction.Apply(a => a());
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <param name="skippedProperties">The properties that are not set because of conflicts.</param>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                // Base properties merge first; then PreviousTypeValue, then Description, then
                // Type, each copied from the matched foreign object unless Match says to skip it,
                // in which case its metadata is added to skippedProperties.
                base.MergeRegularProperties(skippedProperties);

                var oi = (AbstractGenericInputParameter)Match.ForeignObject;

                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                else
                    SetPreviousTypeValue(oi.PreviousTypeValue, SetReason.Merge);

                if (Match.SkipProperty(GetDescriptionPropertyMetadata()))
                    skippedProperties.Add(GetDescriptionPropertyMetadata());
                else
                    SetDescription(oi.Description, SetReason.Merge);

                if (Match.SkipProperty(TypePropertyMetadata))
                {
                    skippedProperties.Add(TypePropertyMetadata);
                    // When the type is skipped, the local type and any previous value set just
                    // above stay as they are.
                    return;
                }

                var foreignType = oi.Type;
                // The foreign type is mapped to its local counterpart through MatchTree; a zombie
                // result is treated as if no counterpart existed.
                AbstractType newType = foreignType != null ? (AbstractType)MatchTree.ForeignToLocal(foreignType) : null;
                if (newType != null && newType.IsZombie)
                {
                    newType = null;
                }
                // The foreign parameter had a type but there is no usable local one, so its name
                // is kept as a PreviousValue; the following SetType(null, Merge) does not touch
                // PreviousTypeValue, so this value survives.
                if (newType == null && foreignType != null)
                {
                    PreviousTypeValue = new PreviousValue(this, foreignType);
                }

                // A non-null newType clears any previous value through SetType, overriding the one
                // merged earlier in this method.
                SetType(newType, SetReason.Merge);
            }
            #endregion Merge

            #region DataType
            public AbstractType Type
            {
                get { return _type; }
                set { SetType(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Keeps the eSpace's named-reference registry in step with the field: the old value is
            /// unregistered before the change and the new one registered after, so at most one
            /// PreviousValue per parameter is registered at a time.
            /// </summary>
            private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
            {
                if (_previousTypeValue != value)
                {
                    EnterWriteLock();

                    try
                    {
                        if (_previousTypeValue != null)
                        {
                            OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                        }
                        Operations.CreateChangeField(this,
                            _previousTypeValueGetter, _previousTypeValueSetter,
                            PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                        _previousTypeValue = value;
                        if (_previousTypeValue != null)
                        {
                            OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                        }

                        OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public PreviousValue PreviousTypeValue
            {
                get { return _previousTypeValue; }
                // Only this class and subclasses may set it; outside code sees it change through
                // SetType, merge and rebinding.
                protected set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
            }
            #endregion DataType

            #region Properties
            #region Exposed Properties

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built on first access as the base descriptors plus Description, Type and
                    // PreviousTypeValue, then cached for this instance.
                    if (properties == null)
                        properties = base.Properties.Concat(DescriptionPropertyDescriptor, TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor).ToArray();

                    return properties;
                }
            }
            /// <summary>
            /// Resolves this class's three descriptors by exact name and falls back to the base
            /// lookup for every other name.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == DescriptionPropertyDescriptor.Name)
                {
                    return DescriptionPropertyDescriptor;
                }
                else if (name == TypePropertyDescriptor.Name)
                {
                    return TypePropertyDescriptor;
                }
                else if (name == PreviousTypeValuePropertyDescriptor.Name)
                {
                    return PreviousTypeValuePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }
            #endregion Exposed Properties

            #region ValidateProperties

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Descriptions are limited to 2000 characters and a type is required; the full
                // type check runs only for user-visible parameters.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);

                TypePropertyDescriptor.ValidateMandatory(this, addMessage);

                if (IsUserVisible)
                {
                    TypePropertyDescriptor.Validate(this, addMessage, true);
                }
            }
            #endregion ValidateProperties
            #endregion Properties

            #region ITypeProperty
            /// <summary>
            /// Explicit interface members forward to the public Type members and static descriptors
            /// so code working through IObjectWithTypeProperty reaches the same logic.
            /// </summary>
            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor => TypePropertyDescriptor;
            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata => TypePropertyMetadata;

            AbstractType IObjectWithTypeProperty.Type
            {
                get => Type;
                set { Type = value; }
            }
            #endregion IProcessParameter

            /// <summary>
            /// Returns the type unchanged, so in InnerOnBeforeNameChange any non-null name-based
            /// guess is accepted.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }

            /// <summary>
            /// The eSpace's text type, used both when constructing a parameter and as the Type
            /// descriptor's default value.
            /// </summary>
            public AbstractType TypeDefaultValue
            {
                get => BasicTypes.GetTextType(OwnerESpace);
            }

            #region Reflection
            static AbstractGenericInputParameter()
            {
                // Delegates are created before the metadata and descriptors that follow; the
                // descriptors are built last because the previous-value descriptor takes
                // TypePropertyDescriptor as an argument.
                _descriptionGetter = delegate (AbstractGenericInputParameter obj)
                {
                    return obj._description;
                };
                _descriptionSetter = delegate (AbstractGenericInputParameter obj, string val)
                {
                    obj._description = (string)val;
                };
                _typeGetter = delegate (AbstractGenericInputParameter obj)
                {
                    return obj._type;
                };
                _typeSetter = delegate (AbstractGenericInputParameter obj, AbstractType val)
                {
                    obj._type = (AbstractType)val;
                };
                _previousTypeValueGetter = delegate (AbstractGenericInputParameter obj)
                {
                    return obj._previousTypeValue;
                };
                _previousTypeValueSetter = delegate (AbstractGenericInputParameter obj, PreviousValue val)
                {
                    obj._previousTypeValue = (PreviousValue)val;
                };

                TypePropertyMetadata = new PropertyMetadata("Type",
                    "DataType", !false,
                    "OwnerESpace.GetTextType()",
                    true, true, true, true,
                    false, true, false, true,
                    false, false, false, false, false, false);

                PreviousTypeValuePropertyMetadata = new PropertyMetadata(
                    "PreviousTypeValue", "",
                    false, "",
                    true, false, false, false, true, false, true, false,
                    false, false, false, false, false, true);

                DescriptionPropertyMetadataDefault = new PropertyMetadata("Description",
                    "Description", !false,
                    string.Empty,
                    true, false, false, false, true, false, false, false,
                    false, false, false, false, false, false);
                #region Property Descriptors
                // Metadata is obtained through the virtual GetDescriptionPropertyMetadata, so a
                // subclass override also applies to descriptor operations.
                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractGenericInputParameter>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (IObject obj) => null),
                    (AbstractGenericInputParameter o) => o.GetDescriptionPropertyMetadata(),
                    (obj) => obj.Description, (obj, value) => obj.Description = value);
                // The Type descriptor receives accessors for both Type and PreviousTypeValue,
                // which is what lets it resolve a value from a previous value and coerce while
                // keeping the previous one; its default comes from TypeDefaultValue.
                TypePropertyDescriptor = new TypePropertyDescriptor<AbstractGenericInputParameter, AbstractType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Type, "Type", "Data Type", null, null, false, false, false, true, true, false, false, (IObject obj) => ((AbstractGenericInputParameter)obj).TypeDefaultValue),
                    (AbstractGenericInputParameter o) => TypePropertyMetadata,
                    (obj) => obj.Type, (obj, value) => obj.Type = value,
                    (obj) => obj.PreviousTypeValue, (obj, value) => obj.PreviousTypeValue = value);
                // Linked to TypePropertyDescriptor so the previous value is handled as a companion
                // of the type property.
                PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractGenericInputParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousTypeValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, (IObject obj) => null),
                    (AbstractGenericInputParameter o) => PreviousTypeValuePropertyMetadata,
                    (obj) => obj.PreviousTypeValue,
                    TypePropertyDescriptor);
                #endregion Property Descriptors
            }
            #endregion Reflection

            #region Constructors
            /// <summary>
            /// Only fills an empty type; because it goes through the Type setter, the default gets
            /// an undo record, referer registration and an update event.
            /// </summary>
            void InitializeDefaultValues()
            {
                if (Type == null)
                    Type = TypeDefaultValue;
            }

            protected AbstractGenericInputParameter(AbstractObject parent, string name) : base(parent, name)
            {
                // The write lock is held around default initialization, matching the locking the
                // setters already perform.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only construction sets no defaults, so Type stays null until it is loaded or
            /// assigned.
            /// </summary>
            protected AbstractGenericInputParameter(ObjectKey key)
                : base(key)
            {
            }
            protected internal AbstractGenericInputParameter(AbstractObject parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Reads the three fields in the same order Serialize writes them, assigning fields
            /// directly without referer registration or events.
            /// </summary>
            protected AbstractGenericInputParameter(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _description);
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
            }
            #endregion Constructors

            #region Serialization
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                // Each field is written only when the writer asks for that property, in the order
                // description, type, previous value.
                if (writer.ShouldSerialize(GetDescriptionPropertyMetadata()))
                {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(TypePropertyMetadata))
                {
                    writer.Write(_type);
                }
                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
                {
                    writer.Write(_previousTypeValue);
                }
                if (writer.ForCompilationInterfaceHash)
                {
                    // For the compilation interface hash, the type's own compilation-interface
                    // hash is appended (Guid.Empty when no type), so changing the type's interface
                    // changes this parameter's hash.
                    writer.Write(Type == null ? Guid.Empty : Type.GetHash(HashType.CompilationInterface).Value);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // Fields are assigned directly from the loader, bypassing the setters, so no undo
                // records, referer updates or events happen during load.
                _description = loader.GetString(GetDescriptionPropertyMetadata());
                _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, GetDescriptionPropertyMetadata()))
                {
                    saver.AddAttribute(GetDescriptionPropertyMetadata(), _description);
                }
                if (saver.ShouldSave(this, TypePropertyMetadata))
                {
                    // SaveReference receives the previous-value metadata along with the type
                    // metadata.
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
                }
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata))
                {
                    // A previous value is written only while no type is set; once a type exists
                    // the previous value is not persisted.
                    if (_previousTypeValue != null && _type == null)
                    {
                        saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                    }
                }
            }
            #endregion Serialization

            #region CloneReferences, ReplaceReferences, CleanupReferences
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                // Acts only when the object being replaced is the current type.
                if (_type != null && previousObject == _type)
                {
                    // If the replacement is not an AbstractType this yields null, and SetType then
                    // stores the old type as a PreviousValue because the reason is
                    // ReferenceReplaced.
                    AbstractType foo = newObject as AbstractType;
                    SetType(foo, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                if (_type != null && previousObject == _type)
                {
                    // Clears the field directly, so no undo record, referer removal, update event
                    // or PreviousValue is produced.
                    _type = null;
                }
            }
            #endregion CloneReferences, ReplaceReferences, CleanupReferences

            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject obj in base.ReferedObjects) yield return obj;
                    // The type is reported after the base referenced objects, and only when set.
                    if (_type != null) { yield return _type; }
                }
            }

            #region Rename / Rebind

            protected override bool Rebind(IReferedByName renamedObj)
            {
                bool ret = base.Rebind(renamedObj);

                AbstractType foo;
                // The renamed object's name is compared with both remembered names: the plain name
                // and the name this parameter used in its reference.
                string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string newName = renamedObj.AsAbstractObject.Name;

                // Rebinding is considered only when a previous value exists and its name equals
                // the new name ignoring case, e.g. PreviousName "Customer" matches a type renamed
                // to "customer".
                if (PreviousTypeValue != null && PreviousTypeValue.PreviousName.EqualsIgnoreCase(newName))
                {
                    foo = renamedObj as AbstractType;
                    if (foo == null)
                    {
                        // A non-type object with a matching name cannot become the type, so the
                        // rebind is reported as failed.
                        ret = false;
                    }
                    else if (PreviousTypeValue.PreviousNameUsedInReference.EqualsIgnoreCase(nameUsedInReference) &&
                        TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        // Both names matched and the descriptor accepts the object, so the type is
                        // restored and the remembered value dropped.
                        Type = foo;
                        PreviousTypeValue = null;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                return ret;
            }

            /// <summary>
            /// While the type is unresolved, its remembered name is listed as an unbound reference
            /// next to the base ones.
            /// </summary>
            protected override IEnumerable<string> UnboundReferencesNames => base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
            private IEnumerable<string> InnerUnboundReferencesNames
            {
                get
                {
                    if (PreviousTypeValue != null)
                    {
                        yield return PreviousTypeValue.PreviousName;
                    }
                }
            }
            #endregion Rename / Rebind

            #region MultipleEdit

            /// <summary>
            /// After a multiple-edit merge, raises an update event for each of this class's three
            /// properties that the merge actually set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(GetDescriptionPropertyMetadata()))
                {
                    OnPropertyUpdate(GetDescriptionPropertyMetadata());
                }

                if (wasSet(TypePropertyMetadata))
                {
                    OnPropertyUpdate(TypePropertyMetadata);
                }
                if (wasSet(PreviousTypeValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
            }
            #endregion MultipleEdit

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // process previous values here because of the coerce code: we don't want to lose previous values in the context of an import or merge, but on creation we do
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Runs only on import or merge and only for a live object with a remembered
                    // value; the previous value is dropped if the current type is valid, otherwise
                    // the type is looked up from it.
                    if (PreviousTypeValue != null && !IsZombie)
                    {
                        if (Type != null)
                        {
                            if (TypePropertyDescriptor.IsValid(this, Type))
                            {
                                PreviousTypeValue = null;
                            }
                            else
                            {
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                // If lookup fails, the previous value is registered again so a
                                // later rename can still bind it; on success it is cleared.
                                if (Type == null) { OwnerESpace.RegisterNamedReference(this, PreviousTypeValue); } else { PreviousTypeValue = null; }
                            }
                        }
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null) { OwnerESpace.RegisterNamedReference(this, PreviousTypeValue); } else { PreviousTypeValue = null; }
                        }
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Coercion follows the previous-value handling so an invalid value is adjusted
                    // while the previous value is kept.
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }

            }

            #region IParameter

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => GetDescriptionPropertyMetadata();
            /// <summary>
            /// The complete description is just Description; nothing is appended at this level.
            /// </summary>
            string IObjectWithDescription.CompleteDescription => Description;

            #endregion IParameter

            #region ImportTypes
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);

                // Merges never trigger type guessing from a name.
                if (reason != SetReason.Merge)
                {
                    // The feature flag decides whether importing, in addition to loading or
                    // importing, also suppresses the guess.
                    bool acknowledgeNewChild = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter
                        ? !IsLoadingOrImporting && !IsImporting
                        : !IsLoadingOrImporting;
                    if ((reason == SetReason.PropertyChanged && !IsReadOnly) && acknowledgeNewChild && !PropertyIsReadOnly(TypePropertyDescriptor))
                    {
                        // Guesses a type from the old and new names; a null guess keeps the
                        // current type.
                        Type = FilterValidType(this.GetTypeBasedOnName<AbstractType>(oldName, newName)) ?? Type;
                    }
                }
            }

            #endregion ImportTypes

            #region Organizers
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // The specific properties are Description, Type and IsMandatory.
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            DescriptionPropertyDescriptor,
                            TypePropertyDescriptor,
                            IsMandatoryPropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object guards the lazy creation of the static lists
                    // shared across all instances.
                    lock (typeof(AbstractGenericInputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            // base classes will initialize the inherited list and we keep the sub classes list
                            inheritedProperties = new List<IPropertyDescriptor>()
                            {
                                AbstractVariable.NamePropertyDescriptor,
                                AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor
                            };
                        }
                        if (propertyCollection == null)
                        {
                            // Let inherit base properties and then add your own.
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // The list built on the first call, using the calling instance's
                            // SpecificPropertyCollection, is reused for every later instance.
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            #endregion Organizers

            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                // Synthetic input parameters that refer to this object and have it as their
                // ConcreteInputParameter get their compilation-interface hash invalidated as well.
                this.ReferersOfType<SyntheticInputParameter>()
                    .Where(e => e.ConcreteInputParameter == this)
                    .Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }

        }
    }
}
