/*
 * Defines the input and output parameters of plugin-provided custom actions; the plugin descriptor
 * is resolved from the object's implementation key, and most behaviour falls back to base rules
 * when no descriptor resolves. The input side builds static property descriptor lists once, under
 * a lock on its type. It also adapts names and types to the plugin API and runs plugin validation
 * after the base checks. The output side stores the key and authorship fields behind setters that
 * record undo before assigning. It also asks the descriptor about read-only state, deletion,
 * icons, renames and which verify caches to clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using SS = ServiceStudio.Properties.Resources;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using BridaNia.Model;
using BridaNia.Communication.Identity;
using BridaNia.Model.Plugins;

using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public partial class CustomActionInput : Variables.AbstractSerializableInputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IInputParameter, BridaNia.Model.IInputParameterSignature, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.PluginAPI.Model.Integration.ICustomActionInput, ServiceStudio.PluginAPI.Model.ICustomObjectWithType, ServiceStudio.PluginAPI.Model.IModelObjectWithType, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription
        {
            /// <summary>
            /// Static, so one list serves every CustomActionInput whatever its runtime type. The
            /// first instance that reads SpecificPropertyCollection fills it, and every later
            /// instance gets that same list.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Holds the three descriptors taken from base classes (Name, Description, Type). It is
            /// filled only inside PropertyCollection, under the type lock.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The merged list handed out by PropertyCollection. Once it is built, neither later
            /// changes to the source lists nor a different override in another instance affect it.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            public CustomProperty DefaultCustomProperty
            {
                // The descriptor comes from the plugin provider keyed by CustomObjectImplKey. It
                // is null when no plugin supplies that key, and then there is no default property.
                get
                {

                    // SingleOrDefault throws if two custom properties share the default name, so
                    // names within CustomProperties must be unique. If none matches, the result is
                    // null.
                    if (GetCustomObjectDescriptor() != null)
                        return CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this));

                    // With no descriptor there is no default property name to match against, so
                    // there is nothing to look up.
                    return null;
                }
            }
            /// <summary>
            /// This feeds the editor's default property. It yields null whenever
            /// DefaultCustomProperty is null, whether because no descriptor is found or no property
            /// carries the default name.
            /// </summary>
            protected override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor InnerDefaultProperty
            {
                get
                {
                    var p = this.DefaultCustomProperty;

                    // The cast reaches EffectiveValuePropertyDescriptor through the
                    // ICustomProperty interface; it is this descriptor, not the custom property
                    // itself, that the editor uses.
                    if (p != null)
                        return ((ServiceStudio.Model.Interfaces.ICustomProperty)p).EffectiveValuePropertyDescriptor;

                    return null;
                }
            }
            /// <summary>
            /// Lists the implementation key first, then the four authorship and date descriptors,
            /// then one wrapper for each child collection.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // This is built lazily and reused, so ChildrenWrapperPropertyDescriptor
                    // instances are created once per cache rather than per call. The list is read
                    // under PropertyCollection's type lock, but this getter itself takes no lock.
                    if (specificProperties == null)
                    {
                        // Each wrapper is built from a collection's metadata index plus a display
                        // name. This lets the CustomProperties and Metadata child collections
                        // appear in the property list next to the scalar descriptors.
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            CustomObjectImplKeyPropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CustomPropertiesCollectionMetadata.Index, "CustomProperties"),
                            new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.Index, "Metadata"),
                        };
                    }

                    // The same cached list is returned on every call. Adding to it changes the
                    // properties of every CustomActionInput.
                    return specificProperties;
                }
            }
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock is taken on the type, not the instance, so every CustomActionInput
                    // in the process serializes through this getter while the shared lists are
                    // built. Both caches are filled at most once, and callers receive the same
                    // list instance every time, so they must not mutate it.
                    lock (typeof(ServiceStudio.Model.Variables.CustomActionInput))
                    {
                        // This is checked separately from propertyCollection, so the inherited
                        // list exists before the merge below reads it.
                        if (inheritedProperties == null)
                        {
                            // These are static descriptors of the base classes. Reusing them keeps
                            // name, description and type edits on the same property metadata as
                            // other input parameters.
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                            {
                                AbstractVariable.NamePropertyDescriptor,
                                AbstractSerializableInputParameter.DescriptionPropertyDescriptor,
                                AbstractSerializableInputParameter.TypePropertyDescriptor,
                            };
                        }

                        // The order is inherited descriptors first, then the specific ones, then
                        // CustomizePropertiesOrder. The override below is empty, so for this class
                        // the result keeps that order: Name, Description, Type, then the six
                        // tracking descriptors and the two collection wrappers.
                        if (propertyCollection == null)
                        {
                            // The new list is filled in full before it is stored anywhere else, so
                            // a reader that gets it back from this getter always sees it complete.
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();

                            propertyCollection.AddRange(inheritedProperties);
                            // This goes through the virtual getter, so an override in the first
                            // instance's runtime type decides which specific descriptors are
                            // merged for every instance.
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            // Reordering happens in place and only once, when the merged list is
                            // first built. Later calls return the list exactly as this step left
                            // it.
                            this.CustomizePropertiesOrder(propertyCollection);
                        }

                        // The lock is released on return, but the caller keeps a reference to the
                        // shared list, so reading it afterwards happens outside the lock.
                        return propertyCollection;
                    }
                }
            }

            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                // The base invalidation runs first. The synthetic parameters tied to this input
                // are invalidated after it.
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                // Synthetic input parameters that stand in for this input depend on its
                // compilation interface. When that hash changes, only the referers whose
                // ConcreteInputParameter is this object are invalidated, not every
                // SyntheticInputParameter.
                ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }

            /// <summary>
            /// Handles a property or child collection change. The base class deals with the general
            /// dependents first; only the custom property collection gets extra handling here.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);            
                    
                // A change to the custom property collection can change each property's
                // verification result, so each child's self-verify cache is dropped. The early
                // return skips nothing now, but keeps any later code from running for this
                // collection.
                if (metadata == CustomPropertiesCollectionMetadata)
                {
                    // Only direct children of type CustomProperty are touched. Deeper descendants
                    // keep their self-verify caches.
                    this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
                    return;
                }

            }

            /// <summary>
            /// The explicit interface member forwards to the protected virtual method below. That
            /// way a subclass hooks feature reporting without re-implementing the interface.
            /// </summary>
            void ServiceStudio.Model.Interfaces.ICustomObject.AddModelFeaturesUsages(System.Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage)
            {
                this.AddModelFeaturesUsages(addUsage);
            }

            /// <summary>
            /// Subclasses override this to report plugin feature usages. The ICustomObject entry
            /// point above only forwards to it, and the base version adds nothing.
            /// </summary>
            protected virtual void AddModelFeaturesUsages(System.Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage)
            {

            }

            /// <summary>
            /// Adds this element's own feature usage after the base class has reported its own.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                // This runs first, so base feature usages are reported before the metadata check
                // below.
                base.InnerAddModelFeaturesUsages(addUsage);
                // This reports the ElementsMetadata feature when any metadata item's kind has no
                // feature or a different one. With an empty Metadata collection, Any is false and
                // no usage is added.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }

            /// <summary>
            /// Returns the shared static descriptor of AbstractInputParameter, so the plugin API
            /// reads and writes mandatoriness through the same property metadata as other input
            /// parameters.
            /// </summary>
            BridaNia.Model.IProperty ServiceStudio.PluginAPI.Model.Integration.ICustomActionInput.IsMandatoryPropertyDescriptor
            {
                get
                {
                    return ServiceStudio.Model.Variables.AbstractInputParameter.IsMandatoryPropertyDescriptor;
                }
            }

            /// <summary>
            /// Returns the shared static Type descriptor of AbstractSerializableInputParameter, the
            /// same one listed in PropertyCollection.
            /// </summary>
            BridaNia.Model.IProperty ServiceStudio.PluginAPI.Model.ICustomObjectWithType.TypePropertyDescriptor
            {
                get
                {
                    return ServiceStudio.Model.Variables.AbstractSerializableInputParameter.TypePropertyDescriptor;
                }
            }

            ServiceStudio.PluginAPI.Model.IType ServiceStudio.PluginAPI.Model.IModelObjectWithType.Type
            {
                get
                {
                    // The plugin API never receives null: an untyped parameter is reported as the
                    // PluginNoneType singleton.
                    if (this.Type != null)
                        return this.Type;

                    // Without this fallback an untyped parameter would give the plugin API a null
                    // IType.
                    return ServiceStudio.Model.AbstractType.PluginNoneType.Instance;
                }
            }

            void ServiceStudio.PluginAPI.Model.ICustomObjectWithType.SetType(ServiceStudio.PluginAPI.Model.IType type)
            {
                // A type that is not an AbstractSerializableType becomes null through "as", which
                // clears the parameter's type rather than throwing.
                this.Type = type as ServiceStudio.Model.AbstractSerializableType;
            }

            void ServiceStudio.PluginAPI.Model.ICustomObjectWithType.SetType(BridaNia.Model.Plugins.TypeKind type, ServiceStudio.PluginAPI.Model.IStructureType elementType)
            {
                // The structure overload passes TypeKind.Structure as the element kind together
                // with the structure, while the overload below passes a plain element kind and a
                // null structure.
                this.Type = CustomObjectExtensions.ToAbstractTypeType(base.OwnerESpace, this.Type, type, BridaNia.Model.Plugins.TypeKind.Structure, elementType);
            }

            /// <summary>
            /// The element kind is passed through unchanged and the structure argument is null, so
            /// no structure is involved in the resulting type.
            /// </summary>
            void ServiceStudio.PluginAPI.Model.ICustomObjectWithType.SetType(BridaNia.Model.Plugins.TypeKind type, BridaNia.Model.Plugins.TypeKind elementType)
            {
                this.Type = CustomObjectExtensions.ToAbstractTypeType(base.OwnerESpace, this.Type, type, elementType, null);
            }

            internal override void InnerVerify(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                // Base verification runs first, so its messages come before those from the plugin
                // and the record definition check.
                base.InnerVerify(addMessage);
                // Only an alias of this; the descriptor is resolved through it twice below.
                var customObject = this;
                // Plugin validation only runs when a descriptor resolves. Record definition
                // validation below runs either way.
                if (customObject.GetCustomObjectDescriptor() != null)
                {
                    // The creator wraps this object and the same addMessage sink, so messages
                    // raised by the plugin's Validate join the base messages.
                    var validationMessageCreator = new PropertyDescriptors.ValidationMessageCreator(this, addMessage);

                    customObject.GetCustomObjectDescriptor().Validate(this, validationMessageCreator);
                }

                // Checks the record definition of the current Type and reports any problem against
                // the Type property descriptor, even when Type is null or no descriptor resolves.
                this.ValidateRecordDefinition(this.Type, TypePropertyDescriptor, addMessage);
            }

            /// <summary>
            /// Does nothing, so a change to a custom property causes no extra reaction in an input
            /// parameter.
            /// </summary>
            void ServiceStudio.Model.Interfaces.ICustomObject.CustomPropertyChanged(ServiceStudio.Model.Interfaces.ICustomProperty customProperty)
            {

            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.ICustomObject.PropertyForCustomEditor
            {
                get
                {
                    // No custom editor property is offered; the editor has nothing to select here.
                    return null;
                }
            }

            System.Collections.Generic.IEnumerable<System.Action> ServiceStudio.Model.Interfaces.ICustomObject.OnBeforeExpressionTypeChange(ServiceStudio.Model.Interfaces.ICustomProperty customProperty, ServiceStudio.Model.AbstractType oldType, ServiceStudio.Model.AbstractType newType)
            {
                // Returns null rather than an empty sequence, so no actions are supplied for an
                // expression type change.
                return null;
            }

            string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name
            {
                // Reads the model name directly. Writes go through SetName, the same path as other
                // renames, and not straight to a field.
                get
                {
                    return this.Name;
                }
                set
                {
                    this.SetName(value);
                }
            }


            /// <summary>
            /// Custom action inputs always require a name.
            /// </summary>
            public bool NameIsOptional()
            {
                return false;
            }

            /// <summary>
            /// Leaves the list as it is. It runs only once, on the shared list, when
            /// propertyCollection is first built.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<PropertyDescriptors.IPropertyDescriptor> properties)
            {

            }

            bool ServiceStudio.Model.Interfaces.ICustomObject.ShouldAutoOpenOnDrop
            {
                // Reports false, so this parameter does not ask to be opened after it is dropped.
                get { return false; }
            }
        }
        public partial class CustomActionOutput : Variables.AbstractSerializableOutputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IOutputParameter, BridaNia.Model.IOutputParameterSignature, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.PluginAPI.Model.Integration.ICustomActionOutput, ServiceStudio.PluginAPI.Model.ICustomObjectWithType, ServiceStudio.PluginAPI.Model.IModelObjectWithType, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription
        {
            /// <summary>
            /// A per-instance cache of the Properties sequence, unlike the static caches of
            /// CustomActionInput. It stays null until Properties is first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// The key passed to PluginProvider.GetImplementation to resolve this output's
            /// descriptor. It is set in the constructor, and while it resolves to nothing the
            /// output is read-only.
            /// </summary>
            private Guid _customObjectImplKey;
            /// <summary>
            /// The three user-name fields hold normalised strings, because their setters pass each
            /// value through FixEmptyStringAndRemoveNewLines before storing it.
            /// </summary>
            private string _createdBy;
            private string _lastModifiedBy;
            /// <summary>
            /// The two date fields are compared by value in their setters. Two DateTime values with
            /// equal ticks but a different Kind count as equal and cause no update.
            /// </summary>
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get
                {
                    // Exposes the current Type as the parameter's data type signature; it may be
                    // null.
                    return this.Type;
                }
                set
                {
                    // TryCast is given the member name, so a rejected value can be reported
                    // against DataType.
                    this.Type = this.TryCast<AbstractSerializableType>(value, nameof(BridaNia.Model.IParameter.DataType));
                }
            }
            string BridaNia.Model.IParameter.Name
            {
                // The plugin-facing name reads Name directly and writes through SetName.
                get 
                { 
                    return this.Name; 
                }
                set 
                { 
                    this.SetName(value); 
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
            {
                get
                {
                    // The sequence is built from a getter, so it reads the current Metadata
                    // collection each time and not a snapshot.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => (c));
                }
            }

            /// <summary>
            /// Creates a T through ModelFactory, with this output as the first argument, null as
            /// the second, the given name, and managedBy as the only extra argument.
            /// </summary>
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            BridaNia.Model.IExpression BridaNia.Model.IOutputParameter.DefaultValue
            {
                get
                {
                    return this.DefaultValue;
                }
            }

            /// <summary>
            /// Forwards the raw string to this class's SetDefaultValue; the DefaultValue getter
            /// above returns the stored expression.
            /// </summary>
            void BridaNia.Model.IOutputParameter.SetDefaultValue(string value)
            {
                this.SetDefaultValue(value);
            }

            string BridaNia.Model.IOutputParameter.Description
            {
                get
                {
                    return this.Description;
                }
                // Writes go straight to Description, with no normalisation here.
                set
                {
                    this.Description = value;
                }
            }

            /// <summary>
            /// The cast requires ConcreteKind to be an AbstractSerializableOutputParameterKind. A
            /// subclass override that returns any other kind makes this getter throw
            /// InvalidCastException.
            /// </summary>
            public override Variables.AbstractSerializableOutputParameterKind AbstractSerializableOutputParameterKind { get { return (Variables.AbstractSerializableOutputParameterKind)ConcreteKind; } }
            /// <summary>
            /// By default this is the shared Instance of AbstractSerializableOutputParameterKind
            /// closed over Kind. Subclasses override it to report their own kind.
            /// </summary>
            protected virtual AbstractObjectKind ConcreteKind
            {
                get
                {
                    return ServiceStudio.Model.Variables.AbstractSerializableOutputParameterKind<Kind>.Instance;
                }
            }
            #region Msgs

            /// <summary>
            /// Each setter follows the same order: skip when unchanged, take the write lock, record
            /// the old value for undo, assign, then notify. Recording comes before assignment so
            /// undo restores the prior value, and the lock is always released in finally. The
            /// reason parameter is not read by these setters.
            /// </summary>
            private void SetCustomObjectImplKey(System.Guid value, SetReason reason)
            {
                if (_customObjectImplKey != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo entry is created while the write lock is held and before the
                        // field changes, so the entry captures the old key.
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Variables.CustomActionOutput, System.Guid>(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);

                        _customObjectImplKey = value;
                        // The notification comes after assignment, so listeners reading
                        // CustomObjectImplKey see the new value.
                        OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);

                    }
                    finally
                    {
                         // The finally block releases the lock even if undo recording or
                         // notification throws.
                         ExitWriteLock();
                    }
                }
            }

            private void SetCreatedBy(string value, SetReason reason)
            {
                // String values are normalised before comparison, so inputs that normalise to the
                // stored value create no undo entry and raise no update.
                value = value.FixEmptyStringAndRemoveNewLines();
                // The comparison uses string value equality after normalisation. A value that
                // normalises to the stored string returns here without taking the lock.
                if (_createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Variables.CustomActionOutput, System.String>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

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
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Variables.CustomActionOutput, System.String>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                        // Same pattern as the other setters: undo is recorded first, then the
                        // field is assigned, then LastModifiedByPropertyMetadata is raised.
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
                // DateTime equality compares ticks only, so setting the same instant with a
                // different Kind is treated as no change.
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Variables.CustomActionOutput, System.DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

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
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Variables.CustomActionOutput, System.String>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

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
                // The merge date follows the same skip, lock, record, assign and notify order as
                // LastModifiedDate.
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Variables.CustomActionOutput, System.DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);

                    }
                    finally
                    {
                         ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The setter is private, so only code in this class, such as the constructor, can
            /// change the implementation key and with it which descriptor resolves.
            /// </summary>
            public System.Guid CustomObjectImplKey
            {
                get
                {
                    return _customObjectImplKey;
                }
                private set
                {
                    SetCustomObjectImplKey(value, SetReason.PropertyChanged);
                }
            }
            public string CreatedBy
            {
                get
                {
                    return _createdBy;
                }
                // Each public setter passes SetReason.PropertyChanged, which the private Set
                // methods do not read.
                set
                {
                    SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }
            public string LastModifiedBy
            {
                get
                {
                    return _lastModifiedBy;
                }
                set
                {
                    SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }
            public System.DateTime LastModifiedDate
            {
                get
                {
                    return _lastModifiedDate;
                }
                set
                {
                    SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }
            public string LastMergedBy
            {
                get
                {
                    return _lastMergedBy;
                }
                set
                {
                    SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }
            public System.DateTime LastMergedDate
            {
                get
                {
                    return _lastMergedDate;
                }
                set
                {
                    SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }
            #endregion
            
            public override bool IsReadOnly
            {
                get
                {

                    // With no resolvable plugin descriptor the output is always read-only.
                    // Otherwise the plugin or the base class can make it read-only.
                    return this.GetCustomObjectDescriptor() == null || this.GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly;
                }
            }

            public override bool CanBeUserDeleted
            {
                get
                {

                    // When the descriptor is missing, deletion is always allowed, so orphaned
                    // outputs can still be removed. Otherwise the base class decides.
                    return this.GetCustomObjectDescriptor() == null || base.CanBeUserDeleted;
                }
            }

            #region Parent
            /// <summary>
            /// A null parent returns null. A non-null parent that is not an
            /// IParent&lt;CustomActionOutput&gt; makes the cast throw InvalidCastException.
            /// </summary>
            public IParent<ServiceStudio.Model.Variables.CustomActionOutput> Parent
            {
                get
                {
                    return (IParent<ServiceStudio.Model.Variables.CustomActionOutput>)GetParent();
                }
            }
            public sealed override void Execute(ParentDependentAction action)
            {
                // The action receives the typed parent and this object together.
                action.Execute(Parent, this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(global::ServiceStudio.Model.Visitor visitor)
            {
                visitor.Visit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion
            public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The array is built once and then reused: the base properties first, then
                    // this class's six tracking descriptors.
                    if (properties == null)
                    {
                        // ToArray reads base.Properties once. Descriptors added to the base list
                        // after this first call are not picked up by this instance.
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                            CustomObjectImplKeyPropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                        }).ToArray();
                    }

                    return properties;
                }
            }
            /// <summary>
            /// Only this class's own names are checked here. Everything else falls through to the
            /// base lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Names are compared with ordinary string equality, which is case-sensitive. A
                // name that differs only in case falls through to the base lookup.
                if (name == CustomObjectImplKeyPropertyDescriptor.Name)
                    return CustomObjectImplKeyPropertyDescriptor;

                if (name == CreatedByPropertyDescriptor.Name)
                    return CreatedByPropertyDescriptor;

                if (name == LastModifiedByPropertyDescriptor.Name)
                    return LastModifiedByPropertyDescriptor;

                if (name == LastModifiedDatePropertyDescriptor.Name)
                    return LastModifiedDatePropertyDescriptor;

                if (name == LastMergedByPropertyDescriptor.Name)
                    return LastMergedByPropertyDescriptor;

                if (name == LastMergedDatePropertyDescriptor.Name)
                    return LastMergedDatePropertyDescriptor;

                // Names not owned by this class, including the inherited parameter properties, are
                // resolved by the base class.
                return base.GetPropertyByName(name);
            }
            public ServiceStudio.Model.AbstractType FilterValidType(ServiceStudio.Model.AbstractType type)
            {
                // Every type passes through unchanged, including null; no type is filtered out.
                return type;
            }
            // Constructors
            protected CustomActionOutput(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
                : this((IParent<ServiceStudio.Model.Variables.CustomActionOutput>)parent, key, name, customObjectDescriptor.GetGuid())
            {
            }

            // Creates the output under its parent with the implementation key of its descriptor; a
            // null key lets a new one be made.
            internal CustomActionOutput(IParent<ServiceStudio.Model.Variables.CustomActionOutput> parent, BridaNia.ObjectKeys.ObjectKey key, string name, System.Guid customObjectImplKey)
                : base(parent.AsAbstractObject, key, name)
            {
                // Both child collections start empty before the key is assigned.
                _customProperties = Collections.EmptySequence<CustomProperty>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // The write lock covers the key assignment and OnAfterInit, so the key is already
                // in place when OnAfterInit runs.
                EnterWriteLock();
                try
                {
                    // This goes through SetCustomObjectImplKey. If the passed key equals the
                    // field's current value, for example Guid.Empty while the field is still at
                    // its default, no undo entry and no update notification are produced.
                    CustomObjectImplKey = customObjectImplKey;
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            PropertyMetadata ServiceStudio.Model.Interfaces.ICustomObject.CustomObjectImplKeyPropertyMetadata
            {
                get
                {
                    // Gives ICustomObject callers the metadata of the key property, so they can
                    // react to key changes without knowing this concrete type.
                    return CustomObjectImplKeyPropertyMetadata;
                }
            }
            public ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor GetCustomObjectDescriptor()
            {
                // Nothing is cached: every call asks the provider again, so the result follows
                // whatever the provider holds for the key at that moment, including null.
                return ServiceStudio.PluginAPI.PluginProvider.GetImplementation(CustomObjectImplKey);
            }

            public System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.ICustomProperty> GetCustomProperties()
            {
                // Cast is lazy. Items are converted only while the caller enumerates.
                return this.CustomProperties.Cast<ServiceStudio.Model.Interfaces.ICustomProperty>();
            }
            public void SetCustomPropertiesOrderTo(System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.ICustomProperty> orderList)
            {
                // Every item is cast to CustomProperty during reordering, so an ICustomProperty of
                // any other concrete type throws InvalidCastException.
                this.CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
            }

            ServiceStudio.PluginAPI.Model.IModelObject ServiceStudio.PluginAPI.Model.IModelObject.GetParent()
            {
                // Satisfies the plugin API's GetParent with the model parent returned by this
                // object's own GetParent.
                return this.GetParent();
            }
            protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                // The base rename handling runs before the plugin is told about the rename.
                base.OnBeforeNameChange(oldName, newName, reason);
                // The plugin is not notified of renames that come from merges, only of other
                // rename reasons.
                if (this.GetCustomObjectDescriptor() != null && reason != SetReason.Merge)
                {
                    this.GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
                }
            }
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // The base collection update handling runs before any descriptor-driven cache
                // clearing.
                base.OnAfterCollectionUpdate(collection, reason);

                // Objects created in the current command skip this, so newly built objects do not
                // invalidate caches while they are still being populated.
                if (!this.CreatedDuringCurrentCommand && this.GetCustomObjectDescriptor() != null)
                {

                    // The plugin declares whether children or properties depend on the collection.
                    // Only then are the matching verify caches cleared.
                    if (this.GetCustomObjectDescriptor().GetHasDependentChilds())
                    {
                        // Only direct children that implement ICustomObject are touched. For each
                        // one, both its own verify cache and those of its custom properties are
                        // cleared, because the child's properties may depend on this collection
                        // too.
                        this.DirectChildren.OfType<ServiceStudio.Model.Interfaces.ICustomObject>().Apply(child =>
                        {
                            child.AsAbstractObject.InvalidateSelfVerifyCache();
                            child.GetCustomProperties().Apply(property => property.AsAbstractObject.InvalidateSelfVerifyCache());
                        });
                    }

                    if (this.GetCustomObjectDescriptor().GetHasDependentProperties())
                    {
                        // Only this object's own custom properties are invalidated here, not those
                        // of its children.
                        this.CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                    }
                }

            }

            protected override ServiceStudio.Model.Icon InnerGetIcon()
            {
                // The plugin's icon takes precedence. If there is no descriptor or no icon, the
                // base icon is used.
                var customIcon = this.GetCustomObjectDescriptor()?.GetIcon();
                if (customIcon != null)
                {
                    // The plugin icon is converted to the model Icon type before it is returned.
                    return customIcon.ToIcon();
                }
                return base.InnerGetIcon();
            }
            #region Collections
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // IIntermediateObject is the only case that lists both collections. The other
                // known interfaces list only CustomProperties.
                if (typeof(Type) == typeof(ServiceStudio.Model.CustomProperty))
                {
                    // Asking for CustomProperty yields only the custom property collection.
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    // Metadata is listed only for IIntermediateObject, so a lookup for that
                    // interface searches both child collections.
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                // Unknown types yield nothing, after this check runs.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Uses the same type-to-collection mapping as the method above. Keep the two in step
            /// when a child type is added.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.CustomProperty))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                // As above, an unmatched type gives an empty sequence after this check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// The field starts as an empty sequence, and the constructor assigns an empty sequence
            /// again before the key is set.
            /// </summary>
            private ISSSequence<global::ServiceStudio.Model.CustomProperty> _customProperties = Collections.EmptySequence<global::ServiceStudio.Model.CustomProperty>();
            public ISSSequence<global::ServiceStudio.Model.CustomProperty> CustomProperties
            {
                get
                {
                    return _customProperties;
                }
                private set
                {
                    // A reference comparison decides the change, so assigning an equal but
                    // distinct sequence still records an undo entry.
                    if (!object.ReferenceEquals(_customProperties, value))
                    {
                        // The undo entry is created through the getter and setter delegates before
                        // the new sequence is stored, so undo can put the old sequence back.
                        // Unlike the Set methods, this setter takes no write lock and raises no
                        // property update.
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Variables.CustomActionOutput, ISSSequence<ServiceStudio.Model.CustomProperty>>(this, _customPropertiesGetter, _customPropertiesSetter);
                        _customProperties = value;
                    }
                }
            }
            /// <summary>
            /// Backs the Metadata collection; the input side's InnerAddModelFeaturesUsages reads
            /// its own Metadata in the same way.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    // As with CustomProperties, only a different sequence instance counts as a
                    // change.
                    if (!object.ReferenceEquals(_metadata, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ServiceStudio.Model.Variables.CustomActionOutput, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion
        }
    }
}
