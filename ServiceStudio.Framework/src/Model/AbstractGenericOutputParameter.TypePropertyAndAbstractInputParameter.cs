/*
 * Two partial pieces of variable classes nested in Variables. AbstractGenericOutputParameter gives
 * output parameters a Type property and its description. It also keeps a PreviousTypeValue that
 * remembers a type reference that could not be resolved, and it carries the Type through binary
 * and XML serialization, reference replacement, merge, post-import refresh and rename-driven
 * rebinding. The static descriptor lists are shared by every instance. AbstractInputParameter adds
 * a mandatory flag and a lambda parameter type with its own previous value, and exposes them
 * through the signature interfaces. Its setters take the write lock, call
 * Operations.CreateChangeField before writing a field, and then raise a property update.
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
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractGenericOutputParameter : AbstractOutputParameter, IObjectWithTypeProperty, IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// Shared by all instances because it is static; filled lazily by
            /// SpecificPropertyCollection on first access and never rebuilt.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Base descriptors (name, default value, description), built once inside the lock in
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Cached final ordered list returned by PropertyCollection; after the first build,
            /// later changes to CustomizePropertiesOrder have no effect on it.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region IGenericType Members

            /// <summary>
            /// Resolves the two descriptors declared in this class by an exact string comparison
            /// against their names and hands every other name to the base class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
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
            /// Base validation runs first, so its messages come before the Type messages in
            /// addMessage order.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // The mandatory check runs even for objects the user cannot see; the fuller
                // validation below only runs when IsUserVisible is true.
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);
                if (IsUserVisible)
                {
                    TypePropertyDescriptor.Validate(this, addMessage, true);
                }
            }

            #endregion // IGenericType Members

            #region IObjectWithTypeProperty members

            /// <summary>
            /// Explicit interface members forward to the static descriptor and metadata of this
            /// class, which hide the base members of the same name.
            /// </summary>
            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
            {
                get { return TypePropertyDescriptor; }
            }

            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
            {
                get { return TypePropertyMetadata; }
            }

            AbstractType IObjectWithTypeProperty.Type
            {
                get { return Type; }
                set { Type = value; }
            }

            /// <summary>
            /// Returns its argument unchanged, null included; InnerOnBeforeNameChange relies on a
            /// null result so that its ?? keeps the current Type.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }

            #endregion //IObjectWithTypeProperty members

            /// <summary>
            /// Computed on each read from OwnerESpace. The constructors use it through
            /// InitializeDefaultValues, and TypePropertyDescriptor uses it as its default-value
            /// function.
            /// </summary>
            public AbstractType TypeDefaultValue
            {
                get
                {
                    return BasicTypes.GetTextType(OwnerESpace);
                }
            }

            /// <summary>
            /// These accessors read and write the backing fields directly, without going through
            /// the Type or PreviousTypeValue property setters.
            /// </summary>
            protected static readonly Func<AbstractGenericOutputParameter, AbstractType> _typeGetter = (obj) => obj._type;
            protected static readonly Action<AbstractGenericOutputParameter, AbstractType> _typeSetter = (obj, val) => { obj._type = val; };

            protected static readonly Func<AbstractGenericOutputParameter, PreviousValue> _previousTypeValueGetter = (obj) => obj._previousTypeValue;
            protected static readonly Action<AbstractGenericOutputParameter, PreviousValue> _previousTypeValueSetter = (obj, val) => { obj._previousTypeValue = val; };

            #region TypeProperty

            /// <summary>
            /// Metadata whose Name ("Type") is what GetPropertyByName, the serializers, merge and
            /// CallEventsForMergedProperties compare against; declared with new to hide the base
            /// member.
            /// </summary>
            public new static PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "DataType", false, "OwnerESpace.GetTextType()", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            // Helper methods, getters and setters for property update
            private static readonly Func<AbstractGenericOutputParameter, AbstractType> _TypePropertyDescriptorGetter = obj => obj.Type;
            /// <summary>
            /// Unlike _typeSetter, these helpers go through the public properties, so any work done
            /// by those setters also runs when the descriptor writes a value.
            /// </summary>
            private static readonly Action<AbstractGenericOutputParameter, AbstractType> _TypePropertyDescriptorSetter = (obj, val) => obj.Type = val;
            private static readonly Func<AbstractGenericOutputParameter, PreviousValue> _PreviousTypeValuePropertyDescriptorGetter = obj => obj.PreviousTypeValue;
            private static readonly Action<AbstractGenericOutputParameter, PreviousValue> _PreviousTypeValuePropertyDescriptorSetter = (obj, val) => obj.PreviousTypeValue = val;

            /// <summary>
            /// Ties the Type property to its metadata, its default-value function
            /// (TypeDefaultValue) and the getter/setter pairs for both the value and its previous
            /// value, so the descriptor can validate, coerce and restore the type from
            /// PreviousTypeValue.
            /// </summary>
            protected new static TypePropertyDescriptor<AbstractGenericOutputParameter, AbstractType> TypePropertyDescriptor = new TypePropertyDescriptor<AbstractGenericOutputParameter, AbstractType>
                (
                    new PropertyDescriptorInfo( 	PropertyType.ObjectReference,
                                                    TypePropertyMetadata.Name,
                                                    "Data Type",
                                                    null,
                                                    null,
                                                    false,
                                                    false,
                                                    false,
                                                    true,
                                                    true,
                                                    false,
                                                    false,
                                                    obj => ((AbstractGenericOutputParameter)obj).TypeDefaultValue,
                                                    null ),
                    (o) => TypePropertyMetadata,
                    _TypePropertyDescriptorGetter,
                    _TypePropertyDescriptorSetter,
                    _PreviousTypeValuePropertyDescriptorGetter,
                    _PreviousTypeValuePropertyDescriptorSetter
                );

            /// <summary>
            /// Metadata for the remembered unresolved type reference, referenced by name in
            /// serialization, XML saving and merge.
            /// </summary>
            public new static PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", true, String.Empty, false, true, false, false, false, true, false, true, false, false, false, false, false, false, null);

            /// <summary>
            /// The previous-value descriptor is linked to TypePropertyDescriptor and has a null
            /// default, so a new object starts with no pending reference.
            /// </summary>
            protected new static PreviousValuePropertyDescriptor<AbstractGenericOutputParameter> PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractGenericOutputParameter>
                (
                    new PropertyDescriptorInfo( PropertyType.PreviousValue,
                                                PreviousTypeValuePropertyMetadata.Name,
                                                "PreviousTypeValue",
                                                null,
                                                null,
                                                true,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                false,
                                                obj => null,
                                                null ),
                    (o) => PreviousTypeValuePropertyMetadata,
                    _PreviousTypeValuePropertyDescriptorGetter,
                    TypePropertyDescriptor
                );
            #endregion // TypeProperty

            /// <summary>
            /// Only fills an empty Type, so a type already set by the base constructor is left as
            /// it is.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Type == null)
                {
                    Type = TypeDefaultValue;
                }
            }
            // Constructors
            protected AbstractGenericOutputParameter( AbstractObject parent, string name ) : base( parent, name )
            {
                // The default is assigned under the write lock; the finally block releases the
                // lock even if the assignment throws.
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
            /// This key-only constructor does not call InitializeDefaultValues, so Type keeps
            /// whatever value the base sets until it is loaded.
            /// </summary>
            protected AbstractGenericOutputParameter( ObjectKey key ) : base( key ) { }

            protected internal AbstractGenericOutputParameter( AbstractObject parent, ObjectKey key, string name ) : base( parent, key, name )
            {
                // Same locked default initialization as the parent-and-name constructor.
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
            /// Reads the type and then the previous value, which is the order in which Serialize
            /// writes them after base.Serialize.
            /// </summary>
            protected AbstractGenericOutputParameter( IUndoDeserializer reader ) : base( reader )
            {
                //Type
                reader.Read<AbstractType>(out _type ); // TypeReference
                reader.Read(out _previousTypeValue);
            }

            /// <summary>
            /// Each field is written only if the writer asks for that metadata. The
            /// compilation-interface hash then adds the type's own interface hash.
            /// </summary>
            public override void Serialize( IBinarySerializer writer )
            {
                base.Serialize( writer );

                //Type
                if( writer.ShouldSerialize(TypePropertyMetadata))
                { 
                    writer.Write((ISSSerializable) _type);
                }
                if( writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
                { 
                    writer.Write(_previousTypeValue);
                }

                if (writer.ForCompilationInterfaceHash)
                {
                    // A missing type contributes Guid.Empty, so the hash changes when a type is
                    // set or its interface hash changes.
                    writer.Write(Type == null ? Guid.Empty : Type.GetHash(HashType.CompilationInterface).Value);
                }
            }

            /// <summary>
            /// Loads the reference and the previous value straight into the fields, bypassing the
            /// setters and their change recording.
            /// </summary>
            public override void LoadPropertyAttributes( IObjectAttributeReader loader )
            {
                base.LoadPropertyAttributes( loader );

                //Type
                _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata); 
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);    
            } 

            /// <summary>
            /// The type is saved as a reference that also knows the previous-value metadata. A
            /// separate previous-value attribute is added only when there is no type but a previous
            /// value remains.
            /// </summary>
            public override void SavePropertyAttributes( IXmlSerializer saver )
            {
                base.SavePropertyAttributes( saver );

                //Type
                if(saver.ShouldSave(this, TypePropertyMetadata))
                { 
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, (_type == null) ? null : _type);
                }
                if(saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
                {
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue );  
                }   
            }

            /// <summary>
            /// Acts only when the current type is the very object being replaced (reference
            /// equality, not name). A newObject that is not an AbstractType becomes null through
            /// the as cast and is passed to SetType with the ReferenceReplaced reason.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                //Type
                if( _type != null && ReferenceEquals(previousObject, _type))
                {
                    AbstractType tempType = newObject as AbstractType;
                    SetType(tempType, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                // Asserts that change tracking is off, because the field is then cleared directly,
                // without a change record or property update.
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

                //Type
                if(_type != null && ReferenceEquals(previousObject, _type))
                {
                    _type = null;
                }
            }

            /// <summary>
            /// Yields the base references first, then the type when one is set; callers that walk
            /// references see no null entries from this class.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }

                    //Type
                    if (_type != null)
                    {
                        yield return _type;
                    }
                }
            }

            #region IObjectWithPropertiesReferedByName implementation
            /// <summary>
            /// Forwards the interface call to the virtual Rebind so subclasses can extend it.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind( IReferedByName renamedObj )
            {
                return Rebind(renamedObj);
            }

            /// <summary>
            /// Returns true when nothing needs rebinding or when the type was rebound. Example:
            /// PreviousTypeValue.PreviousName "Order" and a renamed type called "order" match
            /// ignoring case. The name used in the reference must also match, and the descriptor
            /// must accept the object. Then Type is set and PreviousTypeValue cleared; otherwise
            /// the result is false.
            /// </summary>
            protected virtual bool Rebind( IReferedByName renamedObj )
            {
                bool canRebind = true;

                string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjName = renamedObj.AsAbstractObject.Name;

                //Type
                if (PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(renamedObjName, PreviousTypeValue.PreviousName))
                {
                    AbstractType refType = renamedObj as AbstractType;
                    // A renamed object with the remembered name that is not a type cannot fill
                    // this property, so rebinding fails.
                    if (refType == null)
                    {
                        canRebind = false;
                    }
                    else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) &&
                            IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        Type = refType;
                        PreviousTypeValue = null;
                    }
                    else
                    {
                        canRebind = false;
                    }
                }

                return canRebind;
            }

            /// <summary>
            /// Forwards to the virtual property so subclasses can add their own unresolved names.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames { get { return UnboundReferencesNames; } }

            /// <summary>
            /// Yields at most one name: the remembered name of the unresolved type, when a previous
            /// value exists.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if( PreviousTypeValue != null )
                    {
                        yield return PreviousTypeValue.PreviousName;
                    }
                }
            }
            #endregion // IObjectWithPropertiesReferedByName implementation

            /// <summary>
            /// After a merge, raises property updates only for the properties the merge reports as
            /// set, base properties first.
            /// </summary>
            protected override void CallEventsForMergedProperties( Func<PropertyMetadata,bool> wasSet )
            {
                base.CallEventsForMergedProperties( wasSet );

                if ( wasSet( AbstractGenericOutputParameter.TypePropertyMetadata ) )
                {
                    OnPropertyUpdate( AbstractGenericOutputParameter.TypePropertyMetadata );
                }

                if ( wasSet( AbstractGenericOutputParameter.PreviousTypeValuePropertyMetadata ) )
                {
                    OnPropertyUpdate( AbstractGenericOutputParameter.PreviousTypeValuePropertyMetadata );
                }
            }

            /// <summary>
            /// This should only merge those properties which are part of this base class.
            /// </summary>
            internal override void MergeRegularProperties( HashSet<PropertyMetadata> skippedProperties )
            {
                // Base properties merge first. Each property below is either reported back through
                // skippedProperties or copied from the matched foreign object.
                base.MergeRegularProperties( skippedProperties );

                // The cast assumes that the matched foreign object is also an
                // AbstractGenericOutputParameter; any other type throws InvalidCastException.
                var foreignParameter = ( AbstractGenericOutputParameter ) Match.ForeignObject;

                if ( Match.SkipProperty( PreviousTypeValuePropertyMetadata ) )
                {
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                }
                else
                {
                    // The previous value is merged before the type, so the new previous value
                    // recorded just below for an unmapped type replaces the copied one.
                    SetPreviousTypeValue( foreignParameter.PreviousTypeValue, SetReason.Merge );
                }

                if ( Match.SkipProperty( TypePropertyMetadata ) )
                {
                    skippedProperties.Add( TypePropertyMetadata );
                }
                else
                {
                    AbstractType type = foreignParameter.Type;
                    // Maps the foreign type to its local counterpart. A local type that is a
                    // zombie is treated as not found.
                    AbstractType localType = type == null ? null : ( AbstractType ) MatchTree.ForeignToLocal( type );
                    if ( localType != null && localType.IsZombie )
                    {
                        localType = null;
                    }
                    // When the foreign side had a type but no live local match exists, the
                    // reference is remembered by name so it can be rebound later, and Type becomes
                    // null.
                    if ( localType == null && type != null )
                    {
                        PreviousTypeValue = new PreviousValue( this, type );
                    }
                    SetType(localType, SetReason.Merge);
                }
            }

            /// <summary>
            /// Only imports and merges resolve a pending PreviousTypeValue. A valid current Type
            /// simply drops the pending value. Otherwise the descriptor looks the type up from the
            /// previous value. If that still gives null, the reference is registered with
            /// OwnerESpace as a named reference so that a later rename can reach Rebind.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)  
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if ( reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject )
                {
                    //TypeProperty Rebind
                    if ( PreviousTypeValue != null && !IsZombie )
                    {
                        if (Type != null)
                        {
                            if ( TypePropertyDescriptor.IsValid(this, Type))
                            {
                                PreviousTypeValue = null;
                            }
                            else
                            {
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                if ( Type == null )
                                {
                                    OwnerESpace.RegisterNamedReference( this, PreviousTypeValue );
                                }
                                else
                                {
                                    PreviousTypeValue = null;
                                }
                            }
                        }
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if ( Type == null )
                            {
                                OwnerESpace.RegisterNamedReference( this, PreviousTypeValue );
                            }
                            else
                            {
                                PreviousTypeValue = null;
                            }
                        }
                    }
                }

                // Runs after the rebind block so that coercion sees the resolved type; the
                // descriptor keeps a previous value while coercing.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            protected override void InnerOnBeforeNameChange( string oldName, string newName, SetReason reason )
            {
                // Base handling runs first; merges never change the type from a rename.
                base.InnerOnBeforeNameChange( oldName, newName, reason );

                // If the object is the result of a merge, don't do anything.
                if ( reason != SetReason.Merge )
                {
                    // Note: If the model declares the settings "UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter" we should ignore the transition states of an element being created/loaded/imported
                    bool determinIfReadOnly = ( FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ) ? !IsLoadingOrImporting && !IsImporting : !IsLoadingOrImporting;
                    // determinIfReadOnly is true only when the object is not loading or importing.
                    // With the feature flag on, IsImporting must also be false.
                    bool readOnly = IsReadOnly;

                    // Only a plain user rename of an editable object whose Type property is also
                    // editable derives a new type from the name.
                    if ( reason == SetReason.Default && !readOnly && determinIfReadOnly && !PropertyIsReadOnly( TypePropertyDescriptor ) )
                    {
                        // The type is derived from the old and new names. When none is found, ??
                        // keeps the current Type.
                        Type = FilterValidType( this.GetTypeBasedOnName<AbstractType>( oldName, newName ) ) ?? Type;
                    }
                }
            }

            /// <summary>
            /// Lazily built without the lock that PropertyCollection takes, but PropertyCollection
            /// calls it from inside that lock.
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
            /// Locks on the class's Type object so that concurrent first calls build the shared
            /// static lists once. Inherited descriptors come first, then the specific ones, and
            /// CustomizePropertiesOrder reorders the combined list a single time.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractGenericOutputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                                DefaultValuePropertyDescriptor,
                                DescriptionPropertyDescriptor,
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
            /// Raises a Type property update without changing the value, so listeners refresh after
            /// the generic type itself changed.
            /// </summary>
            public void OnGenericTypeChange()
            {
                OnPropertyUpdate( TypePropertyMetadata );
            }

            /// <summary>
            /// Base ordering runs first. Then the Type descriptor is placed right after the
            /// default-value descriptor, for example giving Name, DefaultValue, Type, Description.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                base.CustomizePropertiesOrder(properties);
                CollectionsExtensions.MoveAfter(properties, DefaultValuePropertyDescriptor, TypePropertyDescriptor);
            }

            #region Screen Data
            /// <summary>
            /// Counts as screen data only when the direct parent is a DataScreenActionFlow.
            /// </summary>
            public override bool IsScreenData => GetParent() is NRFlows.DataScreenActionFlow;
            #endregion
        }

        public abstract partial class AbstractInputParameter : AbstractScopedVariableWithDefaultValue, IInputParameter, BridaNia.Model.IInputParameterSignature, BridaNia.Model.IParameterSignature
        {
            /// <summary>
            /// Per-instance cache filled on the first call to Properties, unlike the static lists
            /// of the output parameter class.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region IParameterSignature implementatiion
            string BridaNia.Model.IParameterSignature.Name { get { return Name; } }
            /// <summary>
            /// The signature's data type is VariableType, not LambdaParameterType.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameterSignature.DataType => VariableType;
            #endregion

            #region IInputParameterSignature implementation
            bool BridaNia.Model.IInputParameterSignature.IsMandatory { get { return IsMandatory; } }

            BridaNia.Model.IExpression BridaNia.Model.IInputParameterSignature.DefaultValue { get { return DefaultValue; } }

            /// <summary>
            /// Returns CompleteDescription when the object implements IObjectWithDescription, and
            /// null otherwise.
            /// </summary>
            string BridaNia.Model.IInputParameterSignature.Description { get { return (this as IObjectWithDescription)?.CompleteDescription; } }
            #endregion

            #region IScreenData
            public abstract AbstractInputParameterKind AbstractInputParameterKind { get; }

            /// <summary>
            /// Sealed so that subclasses supply their kind only through AbstractInputParameterKind.
            /// </summary>
            public sealed override AbstractScopedVariableWithDefaultValueKind AbstractScopedVariableWithDefaultValueKind { get { return AbstractInputParameterKind; } }

            #endregion


            // Setters
            private void SetIsMandatory( bool value, SetReason reason )
            {
                // Setting the same value does nothing: no lock, no change record, no update event.
                if (_isMandatory != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // CreateChangeField gets the getter/setter pair before the field is
                        // written, so it runs while the old value is still in place.
                        Operations.CreateChangeField<AbstractInputParameter, bool>(this, _isMandatoryGetter, _isMandatorySetter, IsMandatoryPropertyDescriptor.PropertyCSharpType);
                        _isMandatory = value;
                        OnPropertyUpdate(IsMandatoryPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Compares by reference, so an equal but distinct type object still counts as a
            /// change.
            /// </summary>
            private void SetLambdaParameterType(AbstractType value, SetReason reason)
            {
                if (!ReferenceEquals(_lambdaParameterType, value))
                {
                    EnterWriteLock();
                    try
                    {
                        AbstractType previousType = _lambdaParameterType;
                        Operations.CreateChangeField<AbstractInputParameter, AbstractType>(this, _lambdaParameterTypeGetter, _lambdaParameterTypeSetter, LambdaParameterTypePropertyDescriptor.PropertyCSharpType);
                        _lambdaParameterType = value;
                        if (_lambdaParameterType != null)
                        {
                            // The new type gains this object as a referer before the old type
                            // loses it.
                            _lambdaParameterType.AddReferer(this);
                        }
                        if (previousType != null)
                        {
                            previousType.RemoveReferer(this);
                        }

                        // Clearing the type because its target was replaced remembers the old type
                        // as a PreviousValue, unless this object is a zombie. Setting any non-null
                        // type drops a pending previous value. Example: a ReferenceReplaced call
                        // with null while the type is T records PreviousValue(this, T).
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                PreviousLambdaParameterTypeValue = new PreviousValue(this, previousType);
                            }
                        }
                        else
                        {
                            PreviousLambdaParameterTypeValue = null;
                        }
                        OnPropertyUpdate(LambdaParameterTypePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Keeps the OwnerESpace named-reference registry in step with the field: the old value
            /// is unregistered, and the new non-null value is registered after the assignment.
            /// </summary>
            private void SetPreviousLambdaParameterTypeValue(PreviousValue value, SetReason reason)
            {
                if (!ReferenceEquals(_previousLambdaParameterTypeValue, value))
                {
                    EnterWriteLock();
                    try
                    {
                        if (_previousLambdaParameterTypeValue != null)
                        {
                            OwnerESpace.UnregisterNamedReference(this, _previousLambdaParameterTypeValue);
                        }
                        Operations.CreateChangeField<AbstractInputParameter, PreviousValue>(this, _previousLambdaParameterTypeValueGetter, _previousLambdaParameterTypeValueSetter, PreviousLambdaParameterTypeValuePropertyDescriptor.PropertyCSharpType);
                        _previousLambdaParameterTypeValue = value;
                        if (_previousLambdaParameterTypeValue != null)
                        {
                            OwnerESpace.RegisterNamedReference(this, _previousLambdaParameterTypeValue);
                        }
                        OnPropertyUpdate(PreviousLambdaParameterTypeValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            // Properties
            public bool IsMandatory
            {
                get { return _isMandatory; }
                // The public setter always passes the PropertyChanged reason, so the
                // previous-value bookkeeping for ReferenceReplaced only runs on calls made from
                // inside this class.
                set { SetIsMandatory(value, SetReason.PropertyChanged); }
            }

            public AbstractType LambdaParameterType
            {
                get { return _lambdaParameterType; }
                set { SetLambdaParameterType(value, SetReason.PropertyChanged); }
            }

            public PreviousValue PreviousLambdaParameterTypeValue
            {
                get { return _previousLambdaParameterTypeValue; }
                // Only this class hierarchy can set the pending value, which keeps the registry
                // updates inside SetPreviousLambdaParameterTypeValue.
                protected set { SetPreviousLambdaParameterTypeValue(value, SetReason.PropertyChanged); }
            }

            #region IObject Members
            /// <summary>
            /// Appends the three input-parameter descriptors to the base list and stores the result
            /// as an array on first access; later changes to base.Properties are not seen.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] { IsMandatoryPropertyDescriptor, LambdaParameterTypePropertyDescriptor, PreviousLambdaParameterTypeValuePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks the three descriptors declared here by name before deferring to the base
            /// lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == IsMandatoryPropertyDescriptor.Name)
                {
                    return IsMandatoryPropertyDescriptor;
                }
                else if (name == LambdaParameterTypePropertyDescriptor.Name)
                {
                    return LambdaParameterTypePropertyDescriptor;
                }
                else if (name == PreviousLambdaParameterTypeValuePropertyDescriptor.Name)
                {
                    return PreviousLambdaParameterTypeValuePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // A remaining previous value means a lambda parameter type reference was left
                // unresolved. The message shows the property's display name and the name used in
                // that reference.
                if (PreviousLambdaParameterTypeValue != null && PropertyIsUserVisible(LambdaParameterTypePropertyDescriptor))
                {
                    // Asserts the invariant kept by SetLambdaParameterType: a pending previous
                    // value and a set type never coexist.
                    DebugExtensions.MustNotBeSet(LambdaParameterType);
                    addMessage(new VerifyMessage(this, LambdaParameterTypePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, LambdaParameterTypePropertyDescriptor.GetDisplayName(this), PreviousLambdaParameterTypeValue.PreviousNameUsedInReference));
                }
            }
            #endregion

            #region IInputParameter Members
            /// <summary>
            /// Returns the type unchanged, null included.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }

            /// <summary>
            /// The default for IsMandatory is true.
            /// </summary>
            public bool IsMandatoryDefaultValue => true;

            #endregion
        }
    }
}
