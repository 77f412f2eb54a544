/*
 * Implements the model behaviour of several variable-like classes: a reference parameter that
 * points at a constant or DB type and can recover it by name, scoped variables, runtime
 * properties, variables with a description, and a custom runtime property with audit fields. Every
 * property setter follows one pattern: normalize, compare, take the write lock, record an undo
 * change with Operations.CreateChangeField, write the field, then raise OnPropertyUpdate. Merging
 * is split between MergeRegularProperties, which copies values from Match.ForeignObject unless a
 * property is skipped, and CallEventsForMergedProperties, which raises updates for the properties
 * that were set. When a referenced type cannot be resolved, its name is kept in PreviousTypeValue,
 * registered with OwnerESpace, and matched later by Rebind when an object is renamed.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Operations = ServiceStudio.Undo.Operations;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractReferenceParameter : AbstractVariableWithoutStorage, IReferenceParameter, IObjectWithPropertiesReferedByName, IReferer
        {
            /// <summary>
            /// Static caches shared by every instance of this class. They are separate from the
            /// caches of the same name in AbstractVariableWithoutStorage because private fields are
            /// not inherited.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Called when a named object is renamed. It returns true when nothing is pending or
            /// when the rename is unrelated to the pending type name. It returns false only when
            /// the new name matches PreviousTypeValue.PreviousName (ignoring case) but the object
            /// cannot become the parameter's Type.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj)
            {
                bool valid = true;
                string oldNameReferedInProperty = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string newNameProperty = renamedObj.AsAbstractObject.Name;

                // Only a pending unresolved type whose remembered name equals the renamed object's
                // new name is affected. For example, with PreviousName "Order", a rename to
                // "order" enters this branch, while a rename to "Invoice" leaves valid true.
                if (PreviousTypeValue != null && newNameProperty.EqualsIgnoreCase(PreviousTypeValue.PreviousName))
                {
                    AbstractConstantDBType possibleNewType = renamedObj as AbstractConstantDBType;

                    // All four checks must pass: the object is a constant or DB type, the name it
                    // was referenced by matches the remembered reference name, and the Type
                    // descriptor accepts it both in general and for a rebind.
                    if (possibleNewType != null && oldNameReferedInProperty.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) &&
                        TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        Type = possibleNewType;
                        // Clearing the pending value ends the unresolved state, so
                        // UnboundReferencesNames stops reporting the name.
                        PreviousTypeValue = null;
                    }
                    else
                        valid = false;
                }

                return valid;
            }
            
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames { get { return this.UnboundReferencesNames; } }
            /// <summary>
            /// Yields the pending type name while the Type reference is unresolved, and yields
            /// nothing otherwise. Because this is an iterator, PreviousTypeValue is read when the
            /// sequence is enumerated, not when the property is read.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if (PreviousTypeValue != null)
                        yield return PreviousTypeValue.PreviousName;
                }
            }
            /// <summary>
            /// Runs after a merge has applied values. It raises property updates only for Type and
            /// PreviousTypeValue when the wasSet callback reports that they changed, after the base
            /// class has raised its own.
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
            /// Merges PreviousTypeValue before Type. The Type branch may replace PreviousTypeValue
            /// again when the foreign type has no usable local counterpart, so this order lets that
            /// replacement win.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                AbstractReferenceParameter foreignObject = (AbstractReferenceParameter)Match.ForeignObject;

                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                else
                    SetPreviousTypeValue(foreignObject.PreviousTypeValue, SetReason.Merge);

                if (Match.SkipProperty(TypePropertyMetadata))
                    skippedProperties.Add(TypePropertyMetadata);
                else
                {
                    AbstractConstantDBType foreignType = foreignObject.Type;
                    // Maps the foreign type object to its matched local object. A null foreign
                    // type stays null and skips the mapping.
                    AbstractConstantDBType localType = foreignType == null ? null : (AbstractConstantDBType)MatchTree.ForeignToLocal(foreignType);
                    // A matched local type that is a zombie is treated like a missing match.
                    if (localType != null && localType.IsZombie)
                        localType = null;
                    // When the foreign side had a type that has no live local counterpart, the
                    // reference is kept by name in PreviousTypeValue so it can be resolved or
                    // rebound later, and Type itself is set to null.
                    if (localType == null && foreignType != null)
                    {
                        IReferedByName reference = foreignType;
                        PreviousTypeValue = new PreviousValue(this, reference);
                    }

                    SetType(localType, SetReason.Merge);
                }
            }
            /// <summary>
            /// Resolves pending type names after an import or merge. A Type that is still valid
            /// discards the pending name. Otherwise the descriptor looks a type up from the pending
            /// value. If none is found, the reference is registered with OwnerESpace as a named
            /// reference so a later Rebind can complete it.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Zombie objects are skipped, so no resolution or registration is done for
                    // them.
                    if (PreviousTypeValue != null && !IsZombie)
                    {
                        if (Type != null)
                        {
                            // An existing Type that the descriptor still accepts wins over the
                            // remembered name.
                            if (TypePropertyDescriptor.IsValid(this, Type))
                                PreviousTypeValue = null;
                            else
                            {
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);

                                if (Type == null)
                                    OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                                else
                                    PreviousTypeValue = null;
                            }
                        }
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);

                            if (Type == null)
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            else
                                PreviousTypeValue = null;
                        }
                    }
                }

                // Also runs for import and merge when no name was pending, so the Type value is
                // coerced after any resolution above.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
            /// <summary>
            /// Before a referenced object is renamed, it tries to move Type to the type that
            /// matches the new name. Nothing happens during merges.
            /// </summary>
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);

                if (reason != SetReason.Merge)
                {
                    // The feature flag decides whether an import in progress also blocks the fix.
                    // With the flag off, only IsLoadingOrImporting is checked.
                    bool canFixReferenceError = ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter 
                        ? !IsLoadingOrImporting && !IsImporting : !IsLoadingOrImporting;
                    
                    // Only direct user edits qualify, and only when both the object and its Type
                    // property are editable.
                    if (reason == SetReason.PropertyChanged && !IsReadOnly && canFixReferenceError && 
                        !PropertyIsReadOnly(TypePropertyDescriptor))
                    {
                        // If no type is found for the new name, or the filter returns null, the
                        // current Type is kept through the null-coalescing fallback.
                        Type = (AbstractConstantDBType)FilterValidType(this.GetTypeBasedOnName<AbstractConstantDBType>(oldName, newName)) ?? Type;
                    }
                }
            }
            /// <summary>
            /// Lazily built list holding only the Type descriptor, created on first read and reused
            /// by all instances.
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
            /// Builds the full descriptor list once under a lock on the type object. The order is
            /// Name, Description, then the specific descriptors, and CustomizePropertiesOrder may
            /// reorder the result. Because the list is static, it is built from the first instance
            /// that reads it and returned for every instance after that.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(AbstractReferenceParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                                DescriptionPropertyDescriptor
                            };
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
        }
        public abstract partial class AbstractScopedVariable : AbstractVariable
        {
            /// <summary>
            /// Each concrete subclass supplies its kind here.
            /// </summary>
            public abstract AbstractScopedVariableKind AbstractScopedVariableKind { get; }

            /// <summary>
            /// Sealed, so the variable kind always comes from AbstractScopedVariableKind and
            /// subclasses cannot diverge from it.
            /// </summary>
            public sealed override AbstractVariableKind AbstractVariableKind { get { return AbstractScopedVariableKind; } }

            static AbstractScopedVariable()
            {
            }
            protected AbstractScopedVariable(AbstractObject parent, string name) : base(parent, name)
            {
                EnterWriteLock();
                try
                {
                }
                finally { ExitWriteLock(); }
            }
            protected AbstractScopedVariable(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
            protected internal AbstractScopedVariable(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) 
                : base(parent, key, name)
            {
                EnterWriteLock();
                try
                {

                }
                finally { ExitWriteLock(); }
            }
            protected AbstractScopedVariable(IUndoDeserializer reader) : base(reader) { }

            /// <summary>
            /// Invalidates the top-level scope caches on the parent. When the parent is a custom
            /// event, it also lets that event invalidate the caches of objects that may refer to
            /// it, so lookups that could see this variable are rebuilt.
            /// </summary>
            public override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                AbstractObject parent = GetParent();
                parent.InvalidateTopLevelScopeEntriesCaches();
                var parentEvent = parent as AbstractCustomEvent;
                if(parentEvent != null)
                    parentEvent.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
            }
        }
        public abstract partial class AbstractValidRuntimeProperty : AbstractNonBuiltinRuntimeProperty
        {
            public abstract AbstractValidRuntimePropertyKind AbstractValidRuntimePropertyKind { get; }

            /// <summary>
            /// Sealed forwarding, so the non-builtin kind is always the valid-runtime-property
            /// kind.
            /// </summary>
            public sealed override AbstractNonBuiltinRuntimePropertyKind AbstractNonBuiltinRuntimePropertyKind { get { return AbstractValidRuntimePropertyKind; } }
            /// <summary>
            /// Instances of this class and its subclasses report themselves as not user visible.
            /// </summary>
            public override bool IsUserVisible { get { return false; } }
            /// <summary>
            /// Identity filter: every type passed in is returned unchanged, including null.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) { return type; }

            static AbstractValidRuntimeProperty()
            {
            }
            protected AbstractValidRuntimeProperty(AbstractObject parent, string name, AbstractConstantDBType type) : base(parent, name, type)
            {
                EnterWriteLock();
                try
                {

                }
                finally { ExitWriteLock(); }
            }
            protected AbstractValidRuntimeProperty(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
            protected internal AbstractValidRuntimeProperty(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name, AbstractConstantDBType type)
                : base(parent, key, name, type)
            {
                EnterWriteLock();
                try{}finally { ExitWriteLock(); }
            }
            protected AbstractValidRuntimeProperty(IUndoDeserializer reader) : base(reader) { }
        }
        public abstract partial class AbstractVariableWithoutStorage : AbstractScopedVariable, IObjectWithDescription
        {
            /// <summary>
            /// Backing field for Description. The public setter stores it already normalized, while
            /// loading and undo deserialization write it directly.
            /// </summary>
            private string _description;
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            public static readonly DescriptionPropertyDescriptor<AbstractVariableWithoutStorage> DescriptionPropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the full descriptor sequence, filled on first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Direct field accessors used by undo change operations. They bypass normalization and
            /// property-update events.
            /// </summary>
            private static readonly Func<AbstractVariableWithoutStorage, string> _descriptionGetter = obj => obj._description;
            private static readonly Action<AbstractVariableWithoutStorage, string> _descriptionSetter = (obj, val) => obj._description = val;

            public abstract AbstractVariableWithoutStorageKind AbstractVariableWithoutStorageKind { get; }

            public sealed override AbstractScopedVariableKind AbstractScopedVariableKind { get { return AbstractVariableWithoutStorageKind; } }

            /// <summary>
            /// Normalizes the value before comparing, so setting text that is equivalent after
            /// normalization creates no undo record and raises no event. The reason parameter is
            /// not used in the body.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndNormalizeNewLines();
                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Called before the field is written, so the undo operation is created
                        // while the field still holds the old value.
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            public string Description { get { return _description; } set { SetDescription(value, SetReason.PropertyChanged); } }

            /// <summary>
            /// Appends the Description descriptor to the base list and materializes it with
            /// ToArray, so the base sequence is read only once per instance.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties { get { return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] { DescriptionPropertyDescriptor }).ToArray()); } }
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Description is checked first, and any other name falls through to the base
                // lookup.
                if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Adds a verification message when the description is longer than 2000 characters.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }
            static AbstractVariableWithoutStorage()
            {
                // Metadata for the Description property, used as its key in serialization, XML
                // save and load, merge skipping and update events.
                DescriptionPropertyMetadata = new PropertyMetadata(
                    "Description",
                    "Description",
                    true,
                    string.Empty,
                    true,
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    null
                );


                // The descriptor's getter and setter go through the public Description property.
                // Edits made through the descriptor therefore run SetDescription with
                // SetReason.PropertyChanged, unlike the private field accessors used for undo.
                Func<AbstractVariableWithoutStorage, string> descGetter = obj => obj.Description;
                Action<AbstractVariableWithoutStorage, string> descSetter = (obj, val) => obj.Description = val;
                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractVariableWithoutStorage>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Text,
                        "Description",
                        "Description",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        true,
                        false,
                        _ => null,
                        null
                    ),
                    obj => DescriptionPropertyMetadata,
                    descGetter, descSetter
                );
            }
            protected AbstractVariableWithoutStorage(AbstractObject parent, string name) : base(parent, name)
            {
                EnterWriteLock();
                try
                {
                }
                finally { ExitWriteLock(); }
            }
            protected AbstractVariableWithoutStorage(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
            protected internal AbstractVariableWithoutStorage(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base(parent, key, name)
            {
                EnterWriteLock();
                try
                {
                }
                finally { ExitWriteLock(); }
            }
            /// <summary>
            /// Restores the description from the undo stream after the base class has read its own
            /// part.
            /// </summary>
            protected AbstractVariableWithoutStorage(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _description);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The description is written only when the serializer accepts this metadata.
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                    writer.Write(_description);
            }
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Reads straight into the field, so loading records no undo step and raises no
                // update.
                _description = loader.GetString(DescriptionPropertyMetadata);
            }
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The attribute is added only when the saver accepts it for this object.
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DescriptionPropertyMetadata))
                    OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            /// <summary>
            /// When the merge matcher skips Description, it is added to skippedProperties.
            /// Otherwise the foreign value is applied through SetDescription with SetReason.Merge,
            /// so it is normalized and recorded for undo.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                AbstractVariableWithoutStorage foreignObject = (AbstractVariableWithoutStorage)Match.ForeignObject;

                if (Match.SkipProperty(DescriptionPropertyMetadata))
                    skippedProperties.Add(DescriptionPropertyMetadata);
                else
                    SetDescription(foreignObject.Description, SetReason.Merge);
            }

            /// <summary>
            /// Explicit interface members expose the same metadata and description through
            /// IObjectWithDescription.
            /// </summary>
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
            string IObjectWithDescription.CompleteDescription { get { return Description; } }

            /// <summary>
            /// Lazily built list holding only the Description descriptor, shared by all instances.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            DescriptionPropertyDescriptor
                        };
                    }

                    return specificProperties;
                }
            }
            /// <summary>
            /// Same pattern as in AbstractReferenceParameter: built once under a type lock, from
            /// Name followed by the specific descriptors, then passed to CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(AbstractVariableWithoutStorage))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor
                            };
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
        }
        public sealed partial class CustomRuntimeProperty : AbstractCustomRuntimeProperty
        {
            public static readonly PropertyDescriptor<CustomRuntimeProperty, ISSSequence<AbstractMetadata>> MetadataPropertyDescriptor; // assigned nowhere in the first commit
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Direct field setters used by undo change operations. They skip normalization, the
            /// lock and property-update events.
            /// </summary>
            private static readonly Action<CustomRuntimeProperty, AbstractExpression> _variableSetter = (obj, val) => obj._variable = val;
            private static readonly Action<CustomRuntimeProperty, string> _createdBySetter = (obj, val) => obj._createdBy = val;
            private static readonly Action<CustomRuntimeProperty, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            private static readonly Action<CustomRuntimeProperty, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            private static readonly Action<CustomRuntimeProperty, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            private static readonly Action<CustomRuntimeProperty, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

            /// <summary>
            /// Sealed and fixed to the single shared kind instance for this class.
            /// </summary>
            public sealed override AbstractCustomRuntimePropertyKind AbstractCustomRuntimePropertyKind { get { return AbstractCustomRuntimePropertyKind<CustomRuntimeProperty.Kind>.Instance; } }

            /// <summary>
            /// Compares by reference, records an undo change under the write lock, and then raises
            /// the Variable property update only when SkipPropertyUpdate(value) returns false.
            /// </summary>
            private void SetVariable(AbstractExpression value, SetReason reason)
            {
                if (_variable != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _variableGetter, _variableSetter, VariablePropertyDescriptor.PropertyCSharpType);

                        _variable = value;
                        if (!SkipPropertyUpdate(value)) OnPropertyUpdate(VariablePropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }
            /// <summary>
            /// The three "By" setters strip new lines through FixEmptyStringAndRemoveNewLines
            /// before comparing, so these values stay on one line. The comparison happens after
            /// normalization, so equivalent input creates no undo record.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                        _createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }
            private void SetLastModifiedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }
            /// <summary>
            /// Dates are compared without normalization, so any change in the DateTime value,
            /// however small, is recorded and raises an update.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }
            private void SetLastMergedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }
            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Public setters always use SetReason.PropertyChanged. The reason is passed on but the
            /// private setters do not act on it.
            /// </summary>
            public string CreatedBy { get { return _createdBy; } set { SetCreatedBy(value, SetReason.PropertyChanged); } }
            public string LastModifiedBy { get { return _lastModifiedBy; } set { SetLastModifiedBy(value, SetReason.PropertyChanged); } }
            public DateTime LastModifiedDate { get { return _lastModifiedDate; } set { SetLastModifiedDate(value, SetReason.PropertyChanged); } }
            public string LastMergedBy { get { return _lastMergedBy; } set { SetLastMergedBy(value, SetReason.PropertyChanged); } }
            public DateTime LastMergedDate { get { return _lastMergedDate; } set { SetLastMergedDate(value, SetReason.PropertyChanged); } }

            /// <summary>
            /// Get the parent of this object
            /// </summary>
            public new Nodes.WebBlock Parent { get { return (Nodes.WebBlock)GetParent(); } }

            /// <summary>
            /// Passes the parent web block together with this object to the action.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Parent casts GetParent() to Nodes.WebBlock, so a parent of another type throws
                // InvalidCastException here.
                action.Execute(Parent, this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>
            /// Base descriptors followed by Variable, CreatedBy, LastModifiedBy, LastModifiedDate,
            /// LastMergedBy and LastMergedDate, cached per instance on first read.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties { get { return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] { VariablePropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor }).ToArray()); } }
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Each of the six own descriptors is checked in turn, and any unmatched name falls
                // through to the base lookup.
                if (name == VariablePropertyDescriptor.Name) return VariablePropertyDescriptor;
                if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
                if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
                if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
                if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
                if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
                
                return base.GetPropertyByName(name);
            }
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Of the six own properties, only Variable gets its own validation here.
                VariablePropertyDescriptor.Validate(this, addMessage);
            }
            /// <summary>
            /// Identity filter: the given type, or null, is returned unchanged.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) { return type; }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                // The private setter records an undo change only when the sequence reference
                // differs. Unlike the other setters, it takes no lock and raises no property
                // update.
                private set
                {
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            /// <summary>
            /// Merges the order of the Metadata children with the foreign object's order unless the
            /// matcher skips that collection. A ChildMoved update is raised only when
            /// MergeOrderWith returns true, and a null local sequence is left alone.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                CustomRuntimeProperty foreignObject = (CustomRuntimeProperty)Match.ForeignObject;

                if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex))
                {
                    if (this.Metadata != null && this.Metadata.MergeOrderWith(foreignObject.Metadata))
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            /// <summary>
            /// Yields the three child collections in a fixed order: text resources, then metadata,
            /// then the variable.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return VariableCollectionMetadata;
                }
            }
        }
    }
}
