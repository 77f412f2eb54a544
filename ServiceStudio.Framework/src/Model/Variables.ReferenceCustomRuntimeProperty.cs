/*
 * Defines a custom runtime property that belongs to a ReferenceWebBlock and carries an extra
 * mandatory OriginalKey. The static constructor builds the key's raw field accessors, its metadata
 * and its descriptor. Edits made through the OriginalKey setter, the constructor or a merge go
 * through SetOriginalKey, which records undo and raises a property-update event under the write
 * lock. Loading, binary deserialization and XML save/load read or write the backing field
 * directly. The property, specific and full descriptor lists are built lazily and then cached: the
 * first per instance, the other two statically.
 */
using System.Linq;
using System;
using System.Collections.Generic;
#pragma warning disable 1591
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        [CodeGenUsages]
        [CodeGenImportFlags("ALLOW_BACKPROPAGATION")]
        [CodeGenHasVerificationMessages("4409")]
        [CodeGen(PropertyMetadataGenerationMode = PropertyMetadataGenerationModeAttribute.Mode.Partial)]
        [CodeGenRuntimeProperty(Storage = StorageAttribute.StorageMode.CUSTOM)]
        public sealed partial class ReferenceCustomRuntimeProperty : AbstractCustomRuntimeProperty, ISignatureVisibleReferenceElement
        {
            /// <summary>
            /// This per-instance cache holds base.Properties with OriginalKeyPropertyDescriptor
            /// appended. It is materialized with ToArray on first read so that later reads return
            /// the same array.
            /// </summary>
            private IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// These three lists are static and shared by every instance. The full collection is
            /// guarded by the lock in PropertyCollection.
            /// </summary>
            private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> propertyCollection;

            [CodeGenMethod(MetadataVisibilityWorkaround = true)]
            public sealed override AbstractCustomRuntimePropertyKind AbstractCustomRuntimePropertyKind => AbstractCustomRuntimePropertyKind<Kind>.Instance;

            #region OriginalKey

            /// <summary>
            /// This is the backing field for OriginalKey. Deserialization and XML loading assign it
            /// directly, so those paths record no undo and raise no property event.
            /// </summary>
            private ObjectKey _originalKey;

            /// <summary>
            /// These raw field accessors are handed to the undo record so that it can read and
            /// restore _originalKey without going back through SetOriginalKey.
            /// </summary>
            private static readonly Func<ReferenceCustomRuntimeProperty, ObjectKey> _originalKeyGetter;
            private static readonly Action<ReferenceCustomRuntimeProperty, ObjectKey> _originalKeySetter;
            public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
            public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceCustomRuntimeProperty, ObjectKey> OriginalKeyPropertyDescriptor;

            /// <summary>
            /// Assigning the current value does nothing. Otherwise the undo record is created
            /// before the assignment, so it captures the old key, and OnPropertyUpdate fires only
            /// after the new key is stored.
            /// </summary>
            private void SetOriginalKey(ObjectKey value, SetReason reason)
            {
                if (_originalKey != value)
                {
                    // The write lock covers the undo record, the assignment and the notification
                    // together. The finally block releases it even if one of them throws.
                    EnterWriteLock(); try
                    {
                        Undo.Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                        _originalKey = value;
                        OnPropertyUpdate(OriginalKeyPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            [CodeGenPropertyGetter]
            public ObjectKey OriginalKey
            {
                get
                {
                    return _originalKey;
                }

                set
                {
                    SetOriginalKey(value, SetReason.PropertyChanged);
                }
            }
            #endregion

            /// <summary>
            /// The hard cast throws if the parent is not a ReferenceWebBlock.
            /// </summary>
            public new ReferenceWebBlock Parent => (ReferenceWebBlock) GetParent();

            public sealed override void Execute(ParentDependentAction action)
            {
                // The action is dispatched with the concrete type and the typed parent, so
                // parent-dependent handlers get both.
                action.Execute<ReferenceCustomRuntimeProperty>(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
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

            public override IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // Appends OriginalKey to the base descriptors once per instance.
                        properties = base.Properties.Concat(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                            OriginalKeyPropertyDescriptor,
                        }).ToArray();
                    }
                    return properties;
                }
            }

            public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // OriginalKey is checked by name before falling back to the base lookup, which has
                // no entry for it.
                if (name == OriginalKeyPropertyDescriptor.Name)
                {
                    return OriginalKeyPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }
            
            protected override void ValidateProperties(Action<global::ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // OriginalKey is mandatory, so a missing key adds a verification message after the
                // base checks.
                OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            public AbstractType FilterValidType(AbstractType type)
            {
                // Returns the type unchanged, so every type passes this filter.
                return type;
            }

            /// <summary>
            /// The field accessors serve undo. The descriptor's getter and setter instead go
            /// through the OriginalKey property, so a change made through the descriptor records
            /// undo and raises the update event.
            /// </summary>
            static ReferenceCustomRuntimeProperty()
            {
                _originalKeyGetter = obj => obj._originalKey;
                _originalKeySetter = (obj, val) => obj._originalKey = val;
                OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
                Func<ReferenceCustomRuntimeProperty, ObjectKey> getter = obj => obj.OriginalKey;
                Action<ReferenceCustomRuntimeProperty, ObjectKey> setter = (obj, val) => obj.OriginalKey = val;
                OriginalKeyPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceCustomRuntimeProperty, ObjectKey>(
                    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                    o => OriginalKeyPropertyMetadata, getter, setter);
            }

            /// <summary>
            /// Forwards to the model API constructor, with the web block acting as the parent.
            /// </summary>
            public ReferenceCustomRuntimeProperty(ReferenceWebBlock parent, string name, ObjectKey originalKey, AbstractConstantDBType type)
                : this((IParent<ReferenceCustomRuntimeProperty>) parent, name, originalKey, type)
            {
            }

            /// <summary>
            /// The base constructor sets name and type. OriginalKey is then assigned through its
            /// setter, so the change goes through the undo and event path. OnAfterInit runs only
            /// once the key is in place, all under one write lock.
            /// </summary>
            [ModelAPIConstructor]
            public ReferenceCustomRuntimeProperty(IParent<ReferenceCustomRuntimeProperty> parent, string name, ObjectKey originalKey, AbstractConstantDBType type)
                : base(((IObject) parent).AsAbstractObject, name, type)
            {
                EnterWriteLock(); try
                {
                    OriginalKey = originalKey;
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Only the base key is set here, so _originalKey stays at its default until loaded.
            /// </summary>
            private ReferenceCustomRuntimeProperty(ObjectKey key) : base(key)
            {
            }

            public ReferenceCustomRuntimeProperty(Undo.IUndoDeserializer reader) : base(reader)
            {
                // The key is read after the base reader has consumed the inherited state.
                reader.Read(out _originalKey);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Base state is written first, and the key only when the writer accepts this
                // metadata.
                if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                {
                    writer.Write(_originalKey);
                }
            }

            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                // The key is assigned straight to the field during loading, with no undo record or
                // event.
                _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The key is added as an XML attribute only when the saver decides this metadata
                // should be saved for this object.
                if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                {
                    saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // An update event is raised for OriginalKey only when the merge actually set it.
                if (wasSet(OriginalKeyPropertyMetadata))
                {
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var otherProperty = (ReferenceCustomRuntimeProperty)this.Match.ForeignObject;
                // If the match says to skip OriginalKey, it is recorded in skippedProperties.
                // Otherwise the foreign key is applied through SetOriginalKey with the Merge
                // reason, which records undo and raises an event only when the key differs.
                if (Match.SkipProperty(OriginalKeyPropertyMetadata))
                {
                    skippedProperties.Add(OriginalKeyPropertyMetadata);
                }
                else
                {
                    SetOriginalKey(otherProperty.OriginalKey, SetReason.Merge);
                }
            }

            /// <summary>
            /// The variable's type is this property's own Type.
            /// </summary>
            public sealed override AbstractType VariableType => Type;

            /// <summary>
            /// Type-related metadata for the variable maps to the inherited Type property.
            /// </summary>
            public sealed override PropertyMetadata VariableTypePropertyMetadata => AbstractNonBuiltinRuntimeProperty.TypePropertyMetadata;

            protected sealed override bool InnerExcludeFromScope(AbstractObject context, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                // This property is never excluded from scope.
                return false;
            }

            public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                // A scope entry specific to this class represents it in scope trees.
                return new ReferenceCustomRuntimePropertyScopeEntry(parent, context, this);
            }

            protected override global::ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // The top-level scope cache is the reference-specific implementation.
                return new ReferenceCustomRuntimePropertyScopeCache(this);
            }

            protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // The only specific descriptor is OriginalKey.
                        specificProperties =
                            new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                OriginalKeyPropertyDescriptor,
                            };
                    }

                    return specificProperties;
                }
            }

            protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type object makes the first build happen once. Three
                    // inherited descriptors plus the one specific descriptor give 4 entries before
                    // CustomizePropertiesOrder reorders them. The result is cached for all
                    // instances.
                    lock (typeof(ReferenceCustomRuntimeProperty))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties =
                                new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                                {
                                    AbstractVariable.NamePropertyDescriptor,
                                    AbstractVariableWithoutStorage.DescriptionPropertyDescriptor,
                                    AbstractNonBuiltinRuntimeProperty.TypePropertyDescriptor,
                                };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
        }
    }
}
