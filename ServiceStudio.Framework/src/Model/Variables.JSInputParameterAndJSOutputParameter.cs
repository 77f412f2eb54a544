/*
 * Defines two model classes for the parameters of a JavaScript node: an input parameter and an
 * output parameter. Each has a type, a folder and audit fields, and each resolves its property
 * descriptors through cached lists. The input parameter only accepts simple types. After an import
 * or merge it reconnects its type from a remembered previous value, and it reports itself as
 * unused when the parent's JavascriptSource does not refer to it. Each output parameter setter
 * follows the same steps: it skips the write when the value is unchanged, takes the write lock,
 * records the field change through Operations.CreateChangeField, writes the field, updates referer
 * links and raises OnPropertyUpdate. PreviousTypeValue is kept registered as a named reference on
 * the owning eSpace, and its value is driven by how Type was last cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Hashes;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class JSInputParameter : AbstractInputParameter, IObjectWithModelFolder, IReferer
        {
            /// <summary>
            /// Static caches shared by every JSInputParameter. They are built lazily on first read
            /// of the property collections and are never rebuilt afterwards, so the ordering chosen
            /// then holds for the life of the process.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Wraps this parameter in a dedicated scope entry under the given parent, passing
                // the lookup context through unchanged.
                return new JSInputParameterScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // The top-level scope cache is built per parameter from this instance.
                return new JSInputParameterScopeCache(this);
            }
            /// <summary>
            /// The base refresh runs first. Then, for imported or merged objects only, the method
            /// tries to restore a usable Type from PreviousTypeValue. A current Type that is still
            /// valid just drops the remembered value. An invalid or missing Type is replaced by a
            /// lookup on the previous value: a hit clears the memory, and a miss leaves Type null
            /// and re-registers the previous value on the owning eSpace.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Zombie objects, and parameters with no remembered previous type, skip the
                    // reconnect entirely.
                    if (PreviousTypeValue != null && !IsZombie)
                    {
                        if (Type != null)
                        {
                            // The type survived the import or merge, so the remembered previous
                            // value is no longer needed.
                            if (TypePropertyDescriptor.IsValid(this, Type))
                            {
                                PreviousTypeValue = null;
                            }
                            else
                            {
                                // The invalid type is overwritten by whatever the lookup finds. A
                                // null result here leaves the parameter with no type at all.
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                if (Type == null)
                                {
                                    // No match: the previous value stays set and is registered as
                                    // a named reference on the owning eSpace.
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
                            // Same lookup as the invalid-type case, taken when the import or merge
                            // left no type at all.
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

				// This runs after the reconnect block, so the coercion sees the Type that was just
				// restored, or null. Type is coerced first, then Folder.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
            }

            /// <summary>
            /// Explicit interface member that lets IObjectWithModelFolder callers reach this
            /// class's folder metadata.
            /// </summary>
            BridaNia.MetaModel.IPropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }

            public override AbstractObject CustomViewParent
            {
                get
                {
                    // Custom views nest the parameter under its folder. This is null when the
                    // parameter has no folder.
                    return Folder;
                }
            }

            /// <summary>
            /// Prefixes the folder's display name with a backslash separator. For example, folder
            /// "Utils" and base name "Param1" give "Utils\Param1"; with no folder only the base
            /// name is returned.
            /// </summary>
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                if (Folder != null)
                {
                    return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
                }
                else
                {
                    return base.GetDisplayNameUsedInReference(referer);
                }
            }
            /// <summary>
            /// After the base handling, the type is inferred from the new name only for an
            /// interactive rename. The reason must be PropertyChanged, the object must not be
            /// loading or importing, the object must not be read-only and the Type property must be
            /// editable. The "?? Type" keeps the current type when inference or FilterValidType
            /// yields null.
            /// </summary>
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);
                // With the UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter flag on,
                // IsImporting is checked in addition to IsLoadingOrImporting; with it off, only
                // IsLoadingOrImporting is checked.
                if (reason != SetReason.Merge && (FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? (!IsLoadingOrImporting && !IsImporting) : !IsLoadingOrImporting) && reason == SetReason.PropertyChanged && !IsReadOnly && !PropertyIsReadOnly(TypePropertyDescriptor))
                {
                    Type = FilterValidType(this.GetTypeBasedOnName<AbstractType>(oldName, newName)) ?? Type;
                }
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built once and shared by every instance. List position drives the order
                    // shown in the grid and the properties panel, and the Metadata children
                    // wrapper comes last.
                    if (specificProperties == null)
                    {
                        // Order: (Grid and Properties order, Logic Tree appears last)
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            TypePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
							FolderPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                        };
                    }
                    return specificProperties;
                }
            }
            /// <summary>
            /// The lock serializes the first build of both static lists. Name, default value and
            /// mandatory come first, then the specific descriptors, then CustomizePropertiesOrder
            /// may reorder the combined list. That reordering happens once, because the cached list
            /// is returned on every later call.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(JSInputParameter))
                    {
                        // Order: (Grid and Properties order, Logic Tree appears last)
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>()
                           {
                               NamePropertyDescriptor,
                               DefaultValuePropertyDescriptor,
                               IsMandatoryPropertyDescriptor
                           };
                        }
                        // SpecificPropertyCollection is read inside this lock, so its lazy build
                        // also happens under it when reached through this path.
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
            /// Besides the base invalidation, each SyntheticInputParameter that refers to this
            /// parameter and whose ConcreteInputParameter is this exact instance gets its
            /// CompilationInterface hash invalidated too. This keeps synthetic parameters in step
            /// with the concrete one.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                this.ReferersOfType<SyntheticInputParameter>()
                    .Where(e => e.ConcreteInputParameter == this)
                    .Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }

            /// <summary>
            /// Adds an ElementsMetadata usage when at least one metadata child has no model feature
            /// or a feature other than ElementsMetadata. With no metadata children, only the base
            /// usages are reported.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Raises UnusedElement when the parent node has no JavascriptSource, or has one that
            /// is not among this parameter's referers. The message arguments are this kind's name,
            /// this name, the parent kind's display name and the parent's name.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                if (Parent.JavascriptSource == null || Parent.JavascriptSource != null && !Referers.Contains(Parent.JavascriptSource))
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnusedElement, new string[] { this.AbstractObjectKind.DisplayName, this.DisplayName, Parent.AbstractObjectKind.GetDisplayName(Parent), Parent.DisplayName }));
                }
            }

            /// <summary>
            /// After the base type checks, any type rejected by TypeIsAllowedInProperty is flagged
            /// on the Type property, and the message carries the CLR class name of that type.
            /// </summary>
            internal override void VerifyVariableType(AbstractObject variableOwner, Action<VerifyMessage> addMessage)
            {
                base.VerifyVariableType(variableOwner, addMessage);
                if (!TypeIsAllowedInProperty(Type))
                {
                    addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidPropertyValue_UnsupportedJSNodeInputVariableType, new string[] { Type.GetType().Name }));
                }
            }

            /// <summary>
            /// Rejects list types, record types, entity reference types and the owning eSpace's
            /// unknown record and unknown list placeholders. Every other type is accepted.
            /// </summary>
            public override bool TypeIsAllowedInProperty(AbstractType type)
            {
                return !((type is ListType) ||
                    (type is IRecordType) ||
                    (type is IEntityReferenceType) ||
                    type == BasicTypes.GetUnknownRecordType(OwnerESpace) ||
                    type == BasicTypes.GetUnknownListType(OwnerESpace));
            }
        }

        public sealed partial class JSOutputParameter : AbstractOutputParameter, BridaNia.Model.IParameter, BridaNia.Model.IParameterSignature, BridaNia.Model.IOutputParameter, ISSSerializable, IObjectWithTypeProperty, IObjectWithPropertiesReferedByName, IObjectWithModelFolder, IReferer
        {
            /// <summary>
            /// Per-instance cache of the full descriptor sequence, filled on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The API setter converts the incoming signature to AbstractType through TryCast,
            /// passing "DataType" as the property name, and then goes through the normal Type
            /// setter.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get
                {
                    return Type;
                }
                set
                {
                    Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractType>(this, value, "DataType");
                }
            }
            string BridaNia.Model.IParameter.Name
            {
                get
                {

                    return Name;
                }
                set
                {
                    // Renames go through SetName rather than assigning a field directly.
                    SetName(value);
                }
            }
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
            {
                get
                {
                    // Each read builds a new API wrapper. The wrapper's lambda re-reads
                    // this.Metadata, so it always reflects whichever collection instance is
                    // current.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                // New metadata is created through the model factory with this parameter as its
                // owner and null for the second argument.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
            BridaNia.Model.IExpression BridaNia.Model.IOutputParameter.DefaultValue
            {
                get { return this.DefaultValue; }
            }
            void BridaNia.Model.IOutputParameter.SetDefaultValue(string value)
            {
                this.SetDefaultValue(value);
            }
            string BridaNia.Model.IOutputParameter.Description
            {
                get
                {
                    return Description;
                }
                set
                {
                    this.Description = value;
                }
            }

            /// <summary>
            /// Read-only view of the same Type for signature consumers.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameterSignature.DataType { get { return Type; } }

            public sealed override AbstractOutputParameterKind AbstractOutputParameterKind
            {
                [DebuggerNonUserCode]
                get { return AbstractOutputParameterKind<Kind>.Instance; }
            }

            // Setters for properties defined in the meta data
            private void SetType(AbstractType value, SetReason reason)
            {
                // Does nothing when the type is unchanged. Under the write lock, it computes the
                // type-change cleanup actions before the swap and records the field change while
                // _type still holds the old value. It then moves the referer link from the old
                // type to the new one and raises OnPropertyUpdate. The cleanup actions run last,
                // still inside the lock.
                if (_type != value)
                {
                    EnterWriteLock();
                    try
                    {
                        IEnumerable<Action> removeActions = AbstractType.HandleTypeChange(this, _type, value);
                        AbstractType removedTypeName = _type;
                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;
                        if (_type != null)
                            _type.AddReferer(this);
                        if (removedTypeName != null)
                            removedTypeName.RemoveReferer(this);
                        // The previous type is remembered only when Type is cleared by
                        // ReferenceReplaced on a live object. For example, type A replaced by null
                        // yields PreviousValue(this, A). A null set with PropertyChanged leaves
                        // PreviousTypeValue as it was.
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                PreviousTypeValue = new PreviousValue(this, removedTypeName);
                            }
                        }
                        else
                        {
                            // Any real type assignment forgets the remembered previous type, which
                            // also unregisters it through SetPreviousTypeValue.
                            PreviousTypeValue = null;
                        }
                        OnPropertyUpdate(TypePropertyMetadata);
                        if (removeActions != null)
                            removeActions.Apply(a => a());
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Keeps the owning eSpace's named-reference registration in step with the field. The
            /// old value is unregistered before the write and the new one is registered after it,
            /// so at most one previous value per parameter is registered at a time.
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
            private void SetCreatedBy(string value, SetReason reason)
            {
                // The value is normalized before comparing, so input that normalizes to the
                // current value is treated as no change and records nothing.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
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
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                // Dates are compared by exact DateTime equality and are not normalized like the
                // string fields.
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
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
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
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
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Referer links on the folders are swapped the same way as for Type, so the old folder
            /// stops listing this parameter.
            /// </summary>
            private void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                if (_folder != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Only user-driven changes pass through ValidateFolderChange, which may
                        // replace the value by reference before it is written. Loads, merges and
                        // other reasons store the given folder unchecked.
                        if (reason == SetReason.PropertyChanged)
                        {
                            ValidateFolderChange(ref value);
                        }
                        AbstractModelFolder removedFolder = _folder;
                        Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        _folder = value;
                        if (_folder != null)
                            _folder.AddReferer(this);
                        if (removedFolder != null)
                            removedFolder.RemoveReferer(this);
                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            public AbstractModelFolder Folder
            {
                get
                {
                    return _folder;
                }
                set
                {
                    // Public setters always use PropertyChanged, so assigning Folder here is
                    // validated.
                    SetFolder(value, SetReason.PropertyChanged);
                }
            }
            public DateTime LastMergedDate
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
            public DateTime LastModifiedDate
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
            public string CreatedBy
            {
                get
                {
                    return _createdBy;
                }
                set
                {
                    SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }
            public PreviousValue PreviousTypeValue
            {
                get
                {
                    return _previousTypeValue;
                }
                private set
                {
                    // Setting this is private, so outside code changes it only indirectly through
                    // Type assignments.
                    SetPreviousTypeValue(value, SetReason.PropertyChanged);
                }
            }

            // Properties defined in the meta data
            public AbstractType Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    // Using PropertyChanged means clearing Type through this property never
                    // records a previous value. Only ReferenceReplaced does that.
                    SetType(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Casts through object to JavascriptNode. A parent of another class throws
            /// InvalidCastException, and a null parent yields null.
            /// </summary>
            public NRNodes.JavascriptNode Parent { get { return (NRNodes.JavascriptNode)(object)GetParent(); } }


            public sealed override void Execute(ParentDependentAction action)
            {
                // Hands the parent node and this parameter to the action, so the action can act in
                // the parent's context.
                action.Execute(Parent, this);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            // Properties
            public override IEnumerable<PropertyDescriptor> Properties
            {
                // Base descriptors come first, followed by the eight declared here. ToArray
                // snapshots the sequence once per instance.
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[]
                            {
                                TypePropertyDescriptor,
                                PreviousTypeValuePropertyDescriptor,
                                CreatedByPropertyDescriptor,
                                LastModifiedByPropertyDescriptor,
                                LastModifiedDatePropertyDescriptor,
                                LastMergedByPropertyDescriptor,
                                LastMergedDatePropertyDescriptor,
                                FolderPropertyDescriptor
                            }).ToArray();
                    }
                    return properties;
                }
            }
            
            /// <summary>
            /// Checks the local descriptor names in order and falls back to the base class for
            /// anything else, including unknown names.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == TypePropertyDescriptor.Name)
                    return TypePropertyDescriptor;
                if (name == PreviousTypeValuePropertyDescriptor.Name)
                    return PreviousTypeValuePropertyDescriptor;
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
                if (name == FolderPropertyDescriptor.Name)
                    return FolderPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// The mandatory Type check always runs, while the full Type validation runs only for
            /// user-visible parameters.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);
                if (IsUserVisible)
                {
                    TypePropertyDescriptor.Validate(this, addMessage, true);
                }
            }

            ITypePropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyDescriptor { get { return TypePropertyDescriptor; } }
            PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyMetadata { get { return TypePropertyMetadata; } }
            /// <summary>
            /// The interface setter goes through Type, so it gets the same PropertyChanged
            /// handling.
            /// </summary>
            AbstractType ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.Type { get { return Type; } set { Type = value; } }

            // Defaults to do nothing
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }

            // Object Tree
            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only IIntermediateObject maps to a collection here, namely Metadata. For any
                // other type the check runs and nothing is yielded. As an iterator, none of this
                // runs until the result is enumerated.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;

                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same mapping as the non-direct variant: Metadata holds its children directly.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    // Records the field change for the collection swap without taking the write
                    // lock or raising a collection update.
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            /// <summary>
            /// Reorders Metadata to match the matched foreign object's order unless the match skips
            /// that collection. ChildMoved is raised only when MergeOrderWith reports a change. The
            /// cast assumes the foreign object is also a JSOutputParameter.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                JSOutputParameter foreignObject = (JSOutputParameter)Match.ForeignObject;

                if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null)
                {
                    if (Metadata.MergeOrderWith(foreignObject.Metadata))
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Child collections are listed in this order: text resources, metadata, then
                    // the inherited default value collection.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }


            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Only metadata kinds that report themselves allowed in this parameter are
                // accepted. Other collections defer to the base class.
                if (collectionIndex == CollectionIndex.Metadata)
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Metadata is served from the field. Every other index goes to the base class, and
                // skipUnloadedObjects only reaches that base call.
                if (collectionIndex == CollectionIndex.Metadata)
                    return _metadata;
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }


            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    // Before loading, the metadata collection is expected to be read-only. With
                    // the flag on, it may also be one that can contain system objects.
                    if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    else 
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    
                    // An empty collection is simply replaced by a new sequence sized to the loaded
                    // capacity.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Merging of two collections - old one is there first. 
                        // It is from system, so it is OK as it is. New property would also have capacity set by auto generated code.
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        // Entries already present come from the system structure and are copied
                        // first into a larger sequence. For example, 2 system items and capacity 5
                        // give a sequence of capacity 7, with the two system items at the front.
                        var oldCollection = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                        _metadata.AddAll(oldCollection);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }
        }
    }
}
