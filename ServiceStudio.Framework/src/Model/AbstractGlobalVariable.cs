/*
 * Defines three model variable classes: global variables whose default value depends on their
 * type, runtime properties typed by a constant database type, and query parameters with a
 * description, a type and a test value. Every setter follows one pattern: compare, enter the write
 * lock, record an undo step with Operations.CreateChangeField, assign the field, keep referer
 * links in step, and raise OnPropertyUpdate. When a type reference is lost, a PreviousValue keeps
 * its name and is registered with the owning eSpace as a named reference, so that Rebind or a
 * later refresh can restore it. Merge, import, undo serialization and XML load/save read and write
 * the same fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;

using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractGlobalVariable : AbstractVariable, IObjectWithDefaultValue, IObjectWithDescription
        {
            /// <summary>
            /// Adds one rule to whatever the base class already locks. Default Value becomes
            /// read-only when the current VariableType cannot hold a default for this object kind.
            /// For example, if the base returns false and prop is DefaultValuePropertyDescriptor on
            /// a type that cannot have a default, the result is true.
            /// </summary>
            internal override Boolean PropertyIsReadOnly(PropertyDescriptor prop)
            {
                if (base.PropertyIsReadOnly(prop))
                {
                    return true;
                }

                return prop == DefaultValuePropertyDescriptor && !VariableType.CanHaveDefaultValue(this.AbstractObjectKind);
            }

            /// <summary>
            /// Runs after the base refresh. It handles two independent cases: a type change that
            /// invalidates the stored default, and a default change that affects expressions
            /// reading this variable.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(VariableTypePropertyMetadata)) // VariableType was changed.  
                {
                    // Clearing the default here keeps the stored value consistent with
                    // PropertyIsReadOnly, which would otherwise leave an uneditable default on a
                    // type that cannot have one.
                    if (!VariableType.CanHaveDefaultValue(this.AbstractObjectKind))
                    {
                        this.SetDefaultValue(null);
                    }
                }

                // If default value was changed, we need to invalidate expressions that used this variable.
                if (!OwnerESpace.IsLoading && !ESpaceInstances.IsUnregisteredESpace(OwnerESpace) && wasSet(DefaultValuePropertyMetadata))
                {
                    this.InvalidateDependentExpressionPreviews(); // DefaultValue was changed.
                }
            }

            /// <summary>
            /// Explicit interface mapping that exposes VariableType as the type a default value is
            /// checked against.
            /// </summary>
            AbstractType IObjectWithDefaultValue.Type { get { return this.VariableType; } }
        }

        public abstract partial class AbstractNonBuiltinRuntimeProperty : AbstractVariableWithoutStorage, IObjectWithTypeProperty, IObjectWithPropertiesReferedByName, IReferer, IWatchable
        {
            /// <summary>
            /// Current data type. It is changed through SetType so that referer links, undo and the
            /// previous-value bookkeeping stay in step.
            /// </summary>
            private AbstractConstantDBType _type;
            /// <summary>
            /// Holds the name of a lost type reference while _type is null. The eSpace holds it as
            /// a named reference while this field refers to it.
            /// </summary>
            private PreviousValue _previousTypeValue;
            /// <summary>
            /// These static accessors let Operations.CreateChangeField read and write the raw
            /// fields for undo without running the setters.
            /// </summary>
            private static readonly Func<AbstractNonBuiltinRuntimeProperty, AbstractConstantDBType> _typeGetter;
            private static readonly Func<AbstractNonBuiltinRuntimeProperty, PreviousValue> _previousTypeValueGetter;
            private static readonly Action<AbstractNonBuiltinRuntimeProperty, AbstractConstantDBType> _typeSetter;
            private static readonly Action<AbstractNonBuiltinRuntimeProperty, PreviousValue> _previousTypeValueSetter;
            /// <summary>
            /// Metadata keys used by wasSet checks, serialization filters and OnPropertyUpdate
            /// notifications.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata;
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
            public static readonly TypePropertyDescriptor<AbstractNonBuiltinRuntimeProperty, AbstractConstantDBType> TypePropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<AbstractNonBuiltinRuntimeProperty> PreviousTypeValuePropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the full descriptor list, built on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Static caches shared by every instance of this class, filled lazily by the two
            /// property-collection getters below.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            public sealed override AbstractVariableWithoutStorageKind AbstractVariableWithoutStorageKind => this.AbstractNonBuiltinRuntimePropertyKind;

            /// <summary>
            /// The order of steps matters. HandleTypeChange sees both the old and the new type
            /// before the field changes. Undo is recorded before the assignment. The new type gains
            /// this referer before the old one loses it. A non-null type clears any previous value.
            /// The update event fires before the deferred actions run.
            /// </summary>
            private void SetType(AbstractConstantDBType value, SetReason reason)
            {
                if (_type != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Called while _type still holds the old value. The actions it returns are
                        // run only at the end, after the update event.
                        IEnumerable<Action> updatePropertiesActions = AbstractType.HandleTypeChange(this, _type, value);

                        AbstractConstantDBType oldValue = _type;

                        // Captures the current field through the getter for undo, so it must come
                        // before the assignment.
                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;

                        if (_type != null)
                        {
                            _type.AddReferer(this);
                        }

                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }

                        if (value != null)
                        {
                            this.PreviousTypeValue = null;
                        }
                        else
                        {
                            // Only a replaced referenced object (see ReplaceReferences) on a live
                            // object keeps the old type's name. An explicit null assignment, or a
                            // zombie object, simply drops the type.
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                this.PreviousTypeValue = new PreviousValue(this, oldValue);
                            }
                        }

                        OnPropertyUpdate(TypePropertyMetadata);

                        // The null-conditional call covers HandleTypeChange returning no actions.
                        updatePropertiesActions?.Apply(a => a());
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Keeps eSpace registration tied to the field. The old previous value is unregistered
            /// before undo is recorded and the field changes, and the new one is registered right
            /// after, so at most one previous value per property is registered through this path.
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
            /// The setter is protected. Outside code assigns through the IObjectWithTypeProperty
            /// mapping or the descriptor delegates, which both reach SetType with PropertyChanged.
            /// </summary>
            public AbstractConstantDBType Type
            {
                get { return _type; }
                protected set { SetType(value, SetReason.PropertyChanged); }
            }

            public PreviousValue PreviousTypeValue
            {
                get { return _previousTypeValue; }
                protected set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Built once per instance: the base descriptors followed by Type and
            /// PreviousTypeValue. ToArray keeps the base enumeration from being re-run on later
            /// reads.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor }).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Checks this class's two descriptor names first and falls back to the base lookup for
            /// every other name.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(String name)
            {
                if (name == TypePropertyDescriptor.Name)
                {
                    return TypePropertyDescriptor;
                }
                if (name == PreviousTypeValuePropertyDescriptor.Name)
                {
                    return PreviousTypeValuePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// A remaining previous value on a user-visible type yields an
            /// InvalidOptionalPropertyValue message that shows the property's display name and the
            /// name once used in the reference. MustNotBeSet asserts that Type is null in that
            /// state.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                if (this.PreviousTypeValue != null && PropertyIsUserVisible(TypePropertyDescriptor))
                {
                    DebugExtensions.MustNotBeSet(this.Type);
                    addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, new String[] { TypePropertyDescriptor.GetDisplayName(this), this.PreviousTypeValue.PreviousNameUsedInReference }));
                }

                if (IsUserVisible)
                {
                    TypePropertyDescriptor.Validate(this, addMessage, true);
                }
            }

            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor => TypePropertyDescriptor;

            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata => TypePropertyMetadata;

            /// <summary>
            /// The setter casts. A type that is not an AbstractConstantDBType throws
            /// InvalidCastException, while null passes through.
            /// </summary>
            AbstractType IObjectWithTypeProperty.Type
            {
                get { return this.Type; }
                set { this.Type = (AbstractConstantDBType)value; }
            }

            /// <summary>
            /// Returns null for any type that is not an AbstractConstantDBType.
            /// InnerOnBeforeNameChange uses this to discard unsuitable guesses.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type as AbstractConstantDBType;
            }

            /// <summary>
            /// Builds the field accessors, the metadata and the descriptors once per class. The
            /// previous-value descriptor receives TypePropertyDescriptor, which links the two
            /// properties.
            /// </summary>
            static AbstractNonBuiltinRuntimeProperty()
            {
                // METADATA-DEFINITIONS {
                _typeGetter = (obj => obj._type);
                _typeSetter = ((obj,val) => obj._type = val);
                _previousTypeValueGetter = (obj => obj._previousTypeValue);
                _previousTypeValueSetter = ((obj,val) => obj._previousTypeValue = val);
                TypePropertyMetadata = new PropertyMetadata(nameof(Type), "DataType", true, String.Empty, true, true, true, true, false, true, false, true, false, false, false, false, false, false);
                PreviousTypeValuePropertyMetadata = new PropertyMetadata(nameof(PreviousTypeValue), "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
                // The descriptor's getter and setter delegates go through the public properties,
                // so writes made through the descriptor still reach SetType and
                // SetPreviousTypeValue.
                TypePropertyDescriptor = new TypePropertyDescriptor<AbstractNonBuiltinRuntimeProperty, AbstractConstantDBType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Type, nameof(Type), "Data Type", null, null, true, false, false, true, true, true, false, obj => null), (AbstractNonBuiltinRuntimeProperty o) => TypePropertyMetadata, (obj) => obj.Type, (obj,val) => obj.Type = val, (obj) => obj.PreviousTypeValue, (obj,val) => obj.PreviousTypeValue = val);
                PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractNonBuiltinRuntimeProperty>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null), (AbstractNonBuiltinRuntimeProperty o) => PreviousTypeValuePropertyMetadata, (obj) => obj.PreviousTypeValue, TypePropertyDescriptor);
                // METADATA-DEFINITIONS }
            }
              
            /// <summary>
            /// Assigns Type through the setter inside a write lock, so that a newly built object
            /// registers itself as referer of its type and records the change like any edit.
            /// </summary>
            protected AbstractNonBuiltinRuntimeProperty(AbstractObject parent, String name, AbstractConstantDBType type) : base(parent, name)
            {
                this.EnterWriteLock();
                try
                {
                    this.Type = type;
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only construction leaves both fields null; they are filled later by a loader or
            /// deserializer.
            /// </summary>
            protected AbstractNonBuiltinRuntimeProperty(BridaNia.ObjectKeys.ObjectKey key) : base(key) 
            {
            }

            protected internal AbstractNonBuiltinRuntimeProperty(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, String name, AbstractConstantDBType type) : base(parent, key, name)
            {
                this.EnterWriteLock();
                try
                {
                    this.Type = type;
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads _type and then _previousTypeValue, the order Serialize writes them. Both are
            /// assigned directly, so no referer link or named-reference registration happens here.
            /// </summary>
            protected AbstractNonBuiltinRuntimeProperty(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
            }

            /// <summary>
            /// Each field is written only if the writer accepts its metadata, type first.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(TypePropertyMetadata))
                {
                    writer.Write(_type);
                }
                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
                {
                    writer.Write(_previousTypeValue);
                }
            }

            /// <summary>
            /// XML load assigns both fields directly, bypassing the setters, so no undo step,
            /// referer link or registration is made here.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _type = loader.LoadReference<AbstractConstantDBType>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, TypePropertyMetadata))
                {                
                    // The previous-value metadata is passed along with the reference, so the saver
                    // handles the type and its fallback name together.
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? null : _type);
                }       

                // The previous value is written only when there is no type, so a saved object
                // never carries both a type and a fallback name.
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
                {
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                }
            }

            /// <summary>
            /// Acts only when the replaced object is the current type. Because the cast yields null
            /// for any other kind, a non-type replacement leaves Type null, and the
            /// ReferenceReplaced reason makes SetType store the old type as PreviousTypeValue.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                if (_type != null && previousObject == _type)
                {
                    this.SetType(newObject as AbstractConstantDBType, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Nulls the field directly, with no undo step, no referer removal and no previous
            /// value. The assertion checks that change tracking is off.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                // When cleaning references there cannot be track changes activated because only build should
                // call this method and track changes is always deactive during build-related tasks
                DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                
                if (_type != null && previousObject == _type)
                {
                    _type = null;
                }
            }

            /// <summary>
            /// Yields the base references first, then the type if one is set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var item in base.ReferedObjects)
                    {
                        yield return item;
                    }

                    if (_type != null)
                    {
                        yield return _type;
                    }
                }
            }    

            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                return this.Rebind(renamedObj);
            }

            /// <summary>
            /// Returns true when the rename is unrelated or the rebind succeeds. It returns false
            /// when the new name matches the stored previous name case-insensitively but the object
            /// cannot be used. Example: PreviousName "Amount" and a renamed object now called
            /// "amount" that is a valid AbstractConstantDBType with a matching reference name set
            /// Type and clear the previous value; the same object with another reference name
            /// returns false.
            /// </summary>
            protected virtual Boolean Rebind(IReferedByName renamedObj)
            {
                Boolean ret = true;

                var nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var newRenamedName = renamedObj.AsAbstractObject.Name;

                if (this.PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(newRenamedName, this.PreviousTypeValue.PreviousName))
                {
                    if (renamedObj is AbstractConstantDBType renamedTypeObj)
                    {
                        if (StringUtils.EqualsIgnoreCase(nameUsedInReference, this.PreviousTypeValue.PreviousNameUsedInReference)
                            && TypePropertyDescriptor.IsValid(this, renamedTypeObj) && this.IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedTypeObj))
                        {
                            this.Type = renamedTypeObj;
                            this.PreviousTypeValue = null;
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                }

                return ret;
            }

            IEnumerable<String> IObjectWithPropertiesReferedByName.UnboundReferencesNames { get { return this.UnboundReferencesNames; } }

            /// <summary>
            /// Yields at most one name: the stored previous type name while a reference is
            /// unresolved.
            /// </summary>
            protected virtual IEnumerable<String> UnboundReferencesNames
            {
                get
                {
                    if (this.PreviousTypeValue != null)
                    {
                        yield return this.PreviousTypeValue.PreviousName;
                    }
                }
            }
            
            /// <summary>
            /// Merged values are written without setter events, so this raises the update event for
            /// each merged field of this class.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(TypePropertyMetadata))
                {
                    OnPropertyUpdate(TypePropertyMetadata);
                }
                if (wasSet(PreviousTypeValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
            }
            /// <summary>
            /// Copies the foreign previous value first, then maps the foreign type into the local
            /// tree. A foreign type with no live local counterpart is kept by name as
            /// PreviousTypeValue, because SetType with Merge never creates one itself. A non-null
            /// local type then clears that previous value inside SetType.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                AbstractNonBuiltinRuntimeProperty foreignProperty = (AbstractNonBuiltinRuntimeProperty)Match.ForeignObject;

                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                }
                else
                {
                    this.SetPreviousTypeValue(foreignProperty.PreviousTypeValue, SetReason.Merge);
                }

                if (Match.SkipProperty(TypePropertyMetadata))
                {
                    skippedProperties.Add(TypePropertyMetadata);
                }
                else
                {
                    var foreignType = foreignProperty.Type;
                    // ForeignToLocal is consulted only for a non-null foreign type. A zombie
                    // result is treated like a missing mapping.
                    var localType = foreignType == null ? null : (AbstractConstantDBType)MatchTree.ForeignToLocal(foreignType);
                    if (localType != null && localType.IsZombie)
                    {
                        localType = (AbstractConstantDBType)null;
                    }
                    if (localType == null && foreignType != (AbstractConstantDBType)null)
                    {
                        this.PreviousTypeValue = new PreviousValue(this, (IReferedByName)foreignType);
                    }
                    this.SetType(localType, SetReason.Merge);
                }
            }

            /// <summary>
            /// After an import or merge, tries to settle a lingering previous value on a live
            /// object. If the current type is valid, the name is dropped. Otherwise the type is
            /// looked up from the previous value; a hit clears the name and a miss keeps it
            /// registered with the eSpace.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (this.PreviousTypeValue != null && !this.IsZombie)
                    {                   
                        if (this.Type != null)
                        {
                            if (TypePropertyDescriptor.IsValid(this, this.Type))
                            {
                                this.PreviousTypeValue = null;
                            }
                            else
                            {
                                this.Type = TypePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousTypeValue);
                                if (this.Type == null)
                                {
                                    // The unresolved name is registered with the eSpace again
                                    // after Type was reassigned, which keeps it available for a
                                    // later rename.
                                    this.OwnerESpace.RegisterNamedReference(this, this.PreviousTypeValue);
                                }
                                else
                                {
                                    this.PreviousTypeValue = null;
                                }
                            }
                        }
                        else
                        {
                            this.Type = TypePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousTypeValue);
                            if (this.Type == null)
                            {
                                this.OwnerESpace.RegisterNamedReference(this, this.PreviousTypeValue);
                            }
                            else
                            {
                                this.PreviousTypeValue = null;
                            }
                        }
                    }
                }

                // Coercion runs after the resolution above, so it sees the type as just settled.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// On a user rename outside merge, guesses a type from the old and new names when the
            /// object and its type are editable and no load or import is running. When the feature
            /// flag is on, IsImporting also blocks the guess. An unsuitable or missing guess keeps
            /// the current type through the ?? fallback.
            /// </summary>
            protected override void InnerOnBeforeNameChange(String oldName, String newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);

                if (reason != SetReason.Merge)
                {
                    var checkChangesWithLoadingOrImportation = ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter
                                                                ? (!IsLoadingOrImporting && !IsImporting)
                                                                : !IsLoadingOrImporting;

                    if (reason == SetReason.UserAction && !IsReadOnly && checkChangesWithLoadingOrImportation && !PropertyIsReadOnly(TypePropertyDescriptor))
                    {
                        this.Type = (AbstractConstantDBType)this.FilterValidType(this.GetTypeBasedOnName<AbstractConstantDBType>(oldName, newName)) ?? this.Type;
                    }
                }
            }

            /// <summary>
            /// A static list shared by all instances, holding only the Type descriptor.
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
            /// Locking on the Type object guards the lazy start-up of the static lists shared
            /// across instances. The result is Name and Description, then the specific descriptors,
            /// reordered by CustomizePropertiesOrder, and it is built only once.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractNonBuiltinRuntimeProperty))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                                AbstractVariableWithoutStorage.DescriptionPropertyDescriptor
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

            /// <summary>
            /// The referer is ignored; the name is always the parent's name, a dot, and this name.
            /// For example, a parent "Site" and a property "Title" give "Site.Title".
            /// </summary>
            public override String GetNameUsedInReference(AbstractObject referer)
            {
                return GetParent().Name + "." + Name;
            }

            /// <summary>
            /// The watch name is the same qualified name, so a watch shows "Site.Title" rather than
            /// the bare name.
            /// </summary>
            String IWatchable.Name => this.GetNameUsedInReference(null);
            Boolean IWatchable.IsIndeedWatchable => true;
        }

        public abstract partial class AbstractQueryParameter : AbstractVariable, IInputParameterWithTestValue
        {
            public sealed override AbstractVariableKind AbstractVariableKind => this.AbstractQueryParameterKind;

            /// <summary>
            /// The value is normalized with StringUtils.FixEmptyStringAndNormalizeNewLines before
            /// the comparison, so an input that normalizes to the stored description records no
            /// undo step and raises no event.
            /// </summary>
            private void SetDescription(String value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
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
            /// Follows the same steps as the runtime property's SetType, but for
            /// AbstractDatabaseType. A non-null type clears the previous value; a null from a
            /// replaced reference on a live object keeps the old type's name.
            /// </summary>
            private void SetType(AbstractDatabaseType value, SetReason reason)
            {
                if (_type != value)
                {
                    EnterWriteLock();
                    try
                    {
                        IEnumerable<Action> updatePropertiesActions = AbstractType.HandleTypeChange(this, _type, value);

                        AbstractDatabaseType oldValue = _type;

                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;

                        if (_type != null)
                        {
                            _type.AddReferer(this);
                        }

                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }

                        if (value != null)
                        {
                            this.PreviousTypeValue = null;
                        }
                        else
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                this.PreviousTypeValue = new PreviousValue(this, oldValue);
                            }
                        }

                        OnPropertyUpdate(TypePropertyMetadata);

                        updatePropertiesActions?.Apply(a => a());
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Unregisters the old previous value before the change and registers the new one after
            /// it, so the eSpace's named references follow the field.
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
            /// Undo is always recorded on a change, but the update event is raised only when
            /// SkipPropertyUpdate returns false for the new expression.
            /// </summary>
            private void SetTestValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
            {
                if (_testValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _testValueGetter, _testValueSetter, TestValuePropertyDescriptor.PropertyCSharpType);
                        _testValue = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(TestValuePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
        }
    }
}
