/*
 * Gives two parameter kinds inside Variables a type reference plus a PreviousValue that holds a
 * type reference that could not be bound, so the type can be rebound by name later: process
 * outputs typed by an AbstractConstantDBType and serializable input parameters typed by an
 * AbstractSerializableType. Setters take the write lock, record an undo change through
 * Operations.CreateChangeField while the field still holds the old value, update referer links and
 * raise property-update notifications. XML saving writes the previous value only when no type is
 * bound. Merge, import refresh, reference replacement and rename-driven Rebind all move a
 * reference between Type and PreviousTypeValue.
 */
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractProcessOutput : AbstractOutputParameter, IObjectWithTypeProperty, IObjectWithPropertiesReferedByName
        {
        /// <summary>
        /// Abstract, so every concrete process output must report its own kind.
        /// </summary>
        public abstract global::ServiceStudio.Model.Variables.AbstractProcessOutputKind AbstractProcessOutputKind { get; }
            /// <summary>
            /// Static, so every AbstractProcessOutput instance shares one list; it holds only the
            /// type descriptor and is built on first read of SpecificPropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Name, default value and description descriptors, built once inside the lock in
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The combined and reordered list returned by PropertyCollection; once built it is
            /// returned as is on every later call.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Serialization

            /// <summary>
            /// Writes the type reference and, when no type is bound, the previous value, so a later
            /// load can still try to rebind the type by name.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // The previous-value metadata is handed to SaveReference together with the type
                // metadata.
                if (saver.ShouldSave(this, TypePropertyMetadata))
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? null : _type);

                // A previous value is written only when one exists and no type is bound, so the
                // saved attributes never carry both a bound type and a stale previous value.
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
            }

            #endregion

            #region Reference Updates

            /// <summary>
            /// Only acts when the replaced object is the current type; a replacement that is not an
            /// AbstractConstantDBType turns into null through the as cast, clearing the type.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                if (_type != null && previousObject == _type)
                {
                    AbstractConstantDBType newType = newObject as AbstractConstantDBType;
                    SetType(newType, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Drops the type by writing the field directly instead of using SetType, so no undo
            /// record, referer update or notification is produced.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                // Requires that the owning eSpace is not tracking changes, which matches the field
                // write below skipping the undo record.
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

                if (_type != null && previousObject == _type)
                    _type = null;
            }

            /// <summary>
            /// Lazily yields the base referenced objects first and then the bound type, if any, so
            /// it reflects the state at the moment of enumeration.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var referedObject in base.ReferedObjects)
                    {
                        yield return referedObject;
                    }

                    if (_type != null)
                        yield return _type;
                }
            }

            #endregion

            #region Global References update/unbound references

            /// <summary>
            /// Forwards the interface call to the virtual method so subclasses can extend the
            /// rebinding.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                return Rebind(renamedObj);
            }

            /// <summary>
            /// Tries to bind a renamed object to the pending previous type value. Returns true when
            /// nothing pending matches the name or when binding succeeds, and false when the name
            /// matches but the object cannot be used. Example: previous name "Status" and an object
            /// now named "status" match ignoring case; if it is a constant DB type, its
            /// name-in-reference equals the recorded one and both validations pass, Type is set and
            /// the previous value cleared.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj)
            {
                var rebinded = true;

                // The name this object uses to refer to the renamed object, compared with the one
                // recorded in the previous value when the binding was lost.
                string previousNameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                string currentName = ((IObject)renamedObj).AsAbstractObject.Name;

                // Only a previous value whose recorded name equals the object's current name,
                // ignoring case, is a candidate; otherwise the result stays true.
                if ((PreviousTypeValue != null) && PreviousTypeValue.PreviousName.EqualsIgnoreCase(currentName))
                {
                    // The pattern match both rejects objects of another type and gives the typed
                    // variable used below.
                    if (!(renamedObj is AbstractConstantDBType newType))
                        rebinded = false;
                    else if (previousNameUsedInReference.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        // Clearing the previous value after the type is set marks the reference as
                        // bound, so it no longer appears in UnboundReferencesNames.
                        Type = newType;
                        PreviousTypeValue = null;
                    }
                    else
                    {
                        rebinded = false;
                    }
                }

                return rebinded;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames => UnboundReferencesNames;

            /// <summary>
            /// Yields at most one name: the recorded name of the pending previous type value.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if (PreviousTypeValue != null)
                        yield return PreviousTypeValue.PreviousName;
                }
            }

            #endregion

            #region Merge API

            /// <summary>
            /// Raises update notifications only for the properties that the merge actually set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(TypePropertyMetadata))
                    OnPropertyUpdate(TypePropertyMetadata);

                if (wasSet(PreviousTypeValuePropertyMetadata))
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
            }

            /// <summary>
            /// Copies the previous value and the type from the matched foreign object; each
            /// property the match skips is added to skippedProperties for the caller instead of
            /// being copied.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var foreignObject = (AbstractProcessOutput)Match.ForeignObject;

                // The previous value is merged before the type, so a previous value created below
                // for an unresolved foreign type takes precedence over the copied one.
                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                else
                    SetPreviousTypeValue(foreignObject.PreviousTypeValue, SetReason.Merge);


                if (Match.SkipProperty(TypePropertyMetadata))
                    skippedProperties.Add(TypePropertyMetadata);
                else
                {
                    var foreignType = foreignObject.Type;
                    // Maps the foreign type to its local counterpart; a null foreign type stays
                    // null.
                    var localType = foreignType == null ? null : (AbstractConstantDBType)MatchTree.ForeignToLocal(foreignType);
                    // A local counterpart that is a zombie counts as missing.
                    if ((localType != null) && localType.IsZombie)
                        localType = null;

                    // When the foreign side has a type but no usable local one exists, the foreign
                    // type is recorded as a previous value so a later rename can rebind it; a null
                    // foreign type keeps whatever previous value was copied above.
                    if ((localType == null) && (foreignType != null))
                        PreviousTypeValue = new PreviousValue(this, foreignType);
                    SetType(localType, SetReason.Merge);
                }

            }

            #endregion

            #region Import API

            /// <summary>
            /// After an import or merge, resolves a pending previous type value: a valid current
            /// type simply discards it; otherwise the descriptor looks a type up from the previous
            /// value, and when nothing is found the previous value is registered in the eSpace as a
            /// named reference so a later rename can bind it.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    // Zombie objects and objects without a pending previous value are left alone.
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
                                // An invalid current type is replaced by the lookup result, which
                                // may be null.
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                if (Type == null)
                                {
                                    // Nothing matched, so the previous value stays and the eSpace
                                    // is told about it as an unbound named reference.
                                    OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                                }
                                else
                                {
                                    PreviousTypeValue = null;
                                }
                            }
                        }
                        else
                        {
                            // Same lookup for an object that has no type at all.
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            }
                            else
                            {
                                PreviousTypeValue = null;
                            }
                        }

                    }
                }

                // Coercion runs after the resolution above, so it works on the final type for
                // imported and merged objects.
                if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #endregion

            #region Others

            /// <summary>
            /// When a user renames the output, the type may follow the name: GetTypeBasedOnName
            /// proposes a type from the old and new names, FilterValidType keeps it only if it
            /// fits, and the current type stays when no proposal survives.
            /// </summary>
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);

                // Runs only for a user property change on an editable object whose type property
                // is editable, and not while loading or importing; the feature flag decides
                // whether IsImporting is checked as well.
                if (reason != SetReason.Merge
                    && reason == SetReason.PropertyChanged && !IsReadOnly
                    && (FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? !IsLoadingOrImporting && !IsImporting : !IsLoadingOrImporting)
                    && !PropertyIsReadOnly(TypePropertyDescriptor))
                {
                    Type = (AbstractConstantDBType)FilterValidType(this.GetTypeBasedOnName<AbstractConstantDBType>(oldName, newName)) ?? Type;
                }
            }

            /// <summary>
            /// Contains only the type descriptor; built on first read and shared through the static
            /// field.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            TypePropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Under a lock on the class's Type object, builds the inherited list and then the full
            /// list: inherited descriptors first, then the specific ones, then
            /// CustomizePropertiesOrder may reorder them; later calls return the cached list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractProcessOutput))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                                DefaultValuePropertyDescriptor,
                                DescriptionPropertyDescriptor
                            };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();

                            propertyCollection.AddRange(inheritedProperties);
                            // Reading SpecificPropertyCollection here also builds its cache if it
                            // does not exist yet.
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            #endregion
        }

        public abstract partial class AbstractSerializableInputParameter : AbstractInputParameter, IObjectWithTypeProperty, IObjectWithDescription, BridaNia.Model.IParameterSignature
        {
            private string _description;
            private AbstractSerializableType _type;
            private PreviousValue _previousTypeValue;
            /// <summary>
            /// Per-instance cache filled by Properties on first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Exposes the bound type as the signature's data type; it is null while no type is
            /// bound.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameterSignature.DataType
            {
                get
                {
                    return this.Type;
                }
            }

            public abstract AbstractSerializableInputParameterKind AbstractSerializableInputParameterKind { get; }

            /// <summary>
            /// Sealed so subclasses supply only the narrower serializable kind, which also serves
            /// as the input parameter kind.
            /// </summary>
            public sealed override AbstractInputParameterKind AbstractInputParameterKind => AbstractSerializableInputParameterKind;

            #region Properties

            /// <summary>
            /// The value is normalized before the comparison, so text that differs only in the way
            /// it is normalized counts as unchanged and causes no lock, undo record or
            /// notification.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndNormalizeNewLines();

                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo record is created while the field still holds the old value,
                        // and the getter and setter delegates give it direct field access.
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                        _description = value;

                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Changes the type in a fixed order: ask AbstractType.HandleTypeChange for follow-up
            /// actions, record undo, swap the field, move the referer link, adjust the previous
            /// value, notify, then run the follow-up actions.
            /// </summary>
            private void SetType(AbstractSerializableType value, SetReason reason)
            {
                if (_type != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Called while the field still holds the old type, so HandleTypeChange
                        // sees both the old and the new value.
                        var afterTypeChange = AbstractType.HandleTypeChange(this, _type, value);
                        var oldValue = _type;

                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);

                        _type = value;
                        // The new type gains this object as a referer before the old type loses
                        // it.
                        if (_type != null)
                            _type.AddReferer(this);

                        if (oldValue != null)
                            oldValue.RemoveReferer(this);
                        // Clearing the type through a reference replacement on a live object keeps
                        // the old type as a previous value for later rebinding; binding any type
                        // discards a pending previous value; clearing for other reasons leaves it
                        // as it is.
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                                PreviousTypeValue = new PreviousValue(this, oldValue);
                        }
                        else
                        {
                            PreviousTypeValue = null;
                        }
                        OnPropertyUpdate(TypePropertyMetadata);

                        // The follow-up actions run only after the update notification, inside the
                        // write lock.
                        if (afterTypeChange != null)
                            afterTypeChange.Apply(a => a());
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Keeps the eSpace's named-reference registry in step with the field: the old previous
            /// value is unregistered before the swap and the new one registered after it.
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

                        Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);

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

            /// <summary>
            /// Writes go through SetDescription with PropertyChanged, so they are normalized,
            /// undoable and notified.
            /// </summary>
            public string Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    this.SetDescription(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Writes go through SetType with PropertyChanged, so setting a non-null type also
            /// clears PreviousTypeValue.
            /// </summary>
            public AbstractSerializableType Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    this.SetType(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Readable by anyone, but only this class and subclasses may set it, each time through
            /// SetPreviousTypeValue.
            /// </summary>
            public PreviousValue PreviousTypeValue
            {
                get
                {
                    return _previousTypeValue;
                }
                protected set
                {
                    this.SetPreviousTypeValue(value, SetReason.PropertyChanged);
                }
            }

            #endregion

            #region Property Access and Validation

            /// <summary>
            /// Built once per instance: the base descriptors followed by description, type and
            /// previous-value descriptors, copied into an array.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] { DescriptionPropertyDescriptor, TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this class's three descriptors by exact name before deferring to the base
            /// lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == DescriptionPropertyDescriptor.Name)
                    return DescriptionPropertyDescriptor;
                if (name == TypePropertyDescriptor.Name)
                    return TypePropertyDescriptor;
                if (name == PreviousTypeValuePropertyDescriptor.Name)
                    return PreviousTypeValuePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Description may hold up to 2000 characters and a type is mandatory; the full type
            /// validation runs only for user-visible parameters.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);
                if (IsUserVisible)
                    TypePropertyDescriptor.Validate(this, addMessage, true);
            }

            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor => TypePropertyDescriptor;

            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata => TypePropertyMetadata;

            /// <summary>
            /// The setter's explicit cast throws InvalidCastException for an AbstractType that is
            /// not an AbstractSerializableType.
            /// </summary>
            AbstractType IObjectWithTypeProperty.Type
            {
                get
                {
                    return Type;
                }
                set
                {
                    Type = (AbstractSerializableType)value;
                }
            }

            /// <summary>
            /// Returns null for any type that is not serializable, which callers treat as no valid
            /// type.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type as AbstractSerializableType;
            }

            /// <summary>
            /// Read again on each access, so it always returns the Text type of the current owning
            /// eSpace.
            /// </summary>
            public AbstractSerializableType TypeDefaultValue => BasicTypes.GetTextType(OwnerESpace);

            #endregion

            #region PropertyDescriptors and Metadata

            /// <summary>
            /// Static delegates that read and write the backing fields directly, used by
            /// CreateChangeField so undo can restore values without calling the setters.
            /// </summary>
            private static readonly Func<AbstractSerializableInputParameter, string> _descriptionGetter = (obj) => { return obj._description; };
            private static readonly Action<AbstractSerializableInputParameter, string> _descriptionSetter = (obj, val) => { obj._description = val; };

            private static readonly Func<AbstractSerializableInputParameter, AbstractSerializableType> _typeGetter = (obj) => { return obj._type; };
            private static readonly Action<AbstractSerializableInputParameter, AbstractSerializableType> _typeSetter = (obj, val) => { obj._type = val; };

            private static readonly Func<AbstractSerializableInputParameter, PreviousValue> _previousTypeValueGetter = (obj) => { return obj._previousTypeValue; };
            private static readonly Action<AbstractSerializableInputParameter, PreviousValue> _previousTypeValueSetter = (obj, val) => { obj._previousTypeValue = val; };

            #region Metadata

            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// The default is given as an expression naming the Text type, the same type
            /// TypeDefaultValue returns.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, true, false, false, false, false, false, false, null);
            public static new readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

            /// <summary>
            /// Copies every value of the default Name metadata except two positional flags, which
            /// are fixed to false and true here.
            /// </summary>
            public static new readonly PropertyMetadata NamePropertyMetadataOverrideForSignature = new PropertyMetadata(NamePropertyMetadataDefault.Name, NamePropertyMetadataDefault.DocName, NamePropertyMetadataDefault.DocSummary, NamePropertyMetadataDefault.DefaultValue, NamePropertyMetadataDefault.AffectsValidation, NamePropertyMetadataDefault.AffectsReferersValidation,
                NamePropertyMetadataDefault.AffectsRefererExpressionsTypes, NamePropertyMetadataDefault.AffectsScopeChildren, NamePropertyMetadataDefault.IsInfoOnly, NamePropertyMetadataDefault.AffectsCompilationInterface, false, true, NamePropertyMetadataDefault.IgnoreForDiff, NamePropertyMetadataDefault.IgnoreForMerge,
                NamePropertyMetadataDefault.IsUserState, NamePropertyMetadataDefault.IgnoreForFP, NamePropertyMetadataDefault.IncludeForDiff, NamePropertyMetadataDefault.ExcludeFromAutoDoc, NamePropertyMetadataDefault.KindToCreateForEmptyProperty);

            #endregion

            #region Descriptors

            public static new readonly DescriptionPropertyDescriptor<AbstractSerializableInputParameter> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractSerializableInputParameter>(
                new PropertyDescriptorInfo(
                    propertyType: PropertyType.Description,
                    name: "Description",
                    "Description",
                    null,
                    null,
                    false,
                    false,
                    false,
                    isUserVisible: true,
                    true,
                    true,
                    false,
                    obj => null,
                    null
                ),
                o => DescriptionPropertyMetadata,
                obj => obj.Description,
                (obj, val) => obj.Description = val);

            /// <summary>
            /// Besides the type getter and setter, the descriptor receives the previous-value
            /// getter and setter, and its default comes from TypeDefaultValue.
            /// </summary>
            public static readonly TypePropertyDescriptor<AbstractSerializableInputParameter, AbstractSerializableType> TypePropertyDescriptor = new TypePropertyDescriptor<AbstractSerializableInputParameter, AbstractSerializableType>(
                new PropertyDescriptorInfo(
                    propertyType: PropertyType.Type,
                    name: "Type",
                    "Data Type",
                    null,
                    null,
                    false,
                    false,
                    false,
                    isUserVisible: true,
                    true,
                    false,
                    false,
                    obj => ((AbstractSerializableInputParameter)obj).TypeDefaultValue,
                    null
                ),
                o => TypePropertyMetadata,
                obj => obj.Type,
                (obj, val) => obj.Type = val,
                obj => obj.PreviousTypeValue,
                (obj, val) => obj.PreviousTypeValue = val);

            /// <summary>
            /// Refers to TypePropertyDescriptor, and static field initializers run in textual
            /// order, so this declaration must stay after it or it would receive null.
            /// </summary>
            public static new readonly PreviousValuePropertyDescriptor<AbstractSerializableInputParameter> PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractSerializableInputParameter>(
                new PropertyDescriptorInfo(
                    propertyType: PropertyType.PreviousValue,
                    name: "PreviousTypeValue",
                    "PreviousTypeValue",
                    null,
                    null,
                    true,
                    false,
                    false,
                    isUserVisible: false,
                    false,
                    false,
                    false,
                    obj => null,
                    null

                ),
                o => PreviousTypeValuePropertyMetadata,
                obj => obj.PreviousTypeValue,
                TypePropertyDescriptor
            );

            #endregion

            #endregion

            #region Constructors

            /// <summary>
            /// Assigns the Text type only when no type is set yet, through the normal setter.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Type == null)
                    Type = TypeDefaultValue;
            }

            /// <summary>
            /// The default type is assigned under the write lock, like every other setter call.
            /// </summary>
            protected AbstractSerializableInputParameter(AbstractObject parent, string name)
                : base(parent, name)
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
            /// This constructor assigns no default type, so the type stays null until something
            /// sets it.
            /// </summary>
            protected AbstractSerializableInputParameter(ObjectKey key)
                : base(key) { }

            protected internal AbstractSerializableInputParameter(AbstractObject parent, ObjectKey key, string name)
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

            #endregion

            #region Serialization

            /// <summary>
            /// Reads the three fields in the order Serialize writes them.
            /// </summary>
            protected AbstractSerializableInputParameter(IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out _description);
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                    writer.Write(_description);
                if (writer.ShouldSerialize(TypePropertyMetadata))
                    writer.Write(_type);
                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
                    writer.Write(_previousTypeValue);

                // For the compilation-interface hash, the type's own interface hash is written, or
                // Guid.Empty when no type is bound, so a change in the type's interface changes
                // this parameter's hash.
                if (writer.ForCompilationInterfaceHash)
                {
                    writer.Write(Type == null ? Guid.Empty : Type.GetHash(HashType.CompilationInterface).Value);
                }
            }

            /// <summary>
            /// Fills the fields directly, so loading creates no undo records and sends no
            /// notifications.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _description = loader.GetString(DescriptionPropertyMetadata);
                _type = loader.LoadReference<AbstractSerializableType>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);

                if (saver.ShouldSave(this, TypePropertyMetadata))
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? null : _type);

                // As for process outputs, a previous value is written only when no type is bound.
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
            }

            #endregion

            #region Reference Updates

            /// <summary>
            /// A replacement that is not an AbstractSerializableType becomes null through the as
            /// cast; SetType then keeps the old type as a previous value because the reason is
            /// ReferenceReplaced.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                if (_type != null && previousObject == _type)
                {
                    AbstractSerializableType newType = newObject as AbstractSerializableType;
                    SetType(newType, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Writes the field directly, so no referer update, undo record or previous value is
            /// produced.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                if (_type != null && previousObject == _type)
                    _type = null;
            }

            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var referedObject in base.ReferedObjects)
                    {
                        yield return referedObject;
                    }

                    if (_type != null)
                        yield return _type;
                }
            }

            #endregion

            #region Global References update/unbound references

            /// <summary>
            /// Starts from the base result and applies the same name matching to this class's own
            /// previous type value; a failure here makes the result false, while a success here
            /// leaves a base failure in place.
            /// </summary>
            protected override bool Rebind(IReferedByName renamedObj)
            {
                var rebinded = base.Rebind(renamedObj);

                string previousNameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                string currentName = ((IObject)renamedObj).AsAbstractObject.Name;

                if ((PreviousTypeValue != null) && PreviousTypeValue.PreviousName.EqualsIgnoreCase(currentName))
                {
                    if (!(renamedObj is AbstractSerializableType newType))
                        rebinded = false;
                    else if (previousNameUsedInReference.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        Type = newType;
                        PreviousTypeValue = null;
                    }
                    else
                    {
                        rebinded = false;
                    }
                }

                return rebinded;
            }

            /// <summary>
            /// Base names come first, followed by at most one name from this class's own previous
            /// type value.
            /// </summary>
            protected override IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    return base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
                }
            }

            private IEnumerable<string> InnerUnboundReferencesNames
            {
                get
                {
                    if (PreviousTypeValue != null)
                        yield return PreviousTypeValue.PreviousName;
                }
            }
            #endregion
        }
    }
}
