/*
 * Implements model behaviour for JS output parameters and local variables: merge, post-import
 * refresh, renaming, property lists and verification for the former, and undoable property
 * setters, API interface adapters and type filtering for the latter. Each LocalVariable setter
 * compares the new value with the stored field. If they differ, it takes the object's write lock,
 * records an undo step through Operations.CreateChangeField, stores the value and raises
 * OnPropertyUpdate. A type reference that cannot be resolved is kept as a PreviousValue registered
 * with the owner ESpace, so a later refresh can restore it by name, and storing a real type clears
 * that remembered name. JSOutputParameter's merge copies each property from the matched foreign
 * object unless the match says to skip it, and its refresh then retries the remembered type after
 * an import or merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.Model.Plugins;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model
{
    using CultureInfo = System.Globalization.CultureInfo;
    using Enumerable = System.Linq.Enumerable;
    using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
    using StringUtils = BridaNia.RuntimeCommon.StringUtils;
    using Conditional = System.Diagnostics.ConditionalAttribute;
    using DebuggerNonUserCode = System.Diagnostics.DebuggerNonUserCodeAttribute;

    /// <summary>
    /// Contains the nested classes that can host <see cref="IScopedVariable" /> objects.
    /// </summary>
    public static partial class Variables
    {
        /// <summary>
        /// Represents a JS output parameter.
        /// </summary>
        [Serializable]
        public sealed partial class JSOutputParameter : Variables.AbstractOutputParameter, IObjectWithModelFolder
        {
            /// <summary>
            /// Copies this parameter's own properties from the matched foreign object after the
            /// base class has merged its properties. Each property the match asks to skip is added
            /// to skippedProperties instead of being written, so the caller can tell which values
            /// were left as they were. Every write uses SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The match pairs this object with its counterpart in the other model, and the
                // cast assumes that counterpart is also a JSOutputParameter.
                var foreignObject = (JSOutputParameter)this.Match.ForeignObject;

                // PreviousTypeValue is merged before Type. When the foreign type has no usable
                // local counterpart, the Type branch below sets the remembered name, and nothing
                // after it overwrites that name.
                if (MergeExtensions.SkipProperty(this.Match, PreviousTypeValuePropertyMetadata))
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                else
                    this.SetPreviousTypeValue(foreignObject.PreviousTypeValue, SetReason.Merge);

                if (MergeExtensions.SkipProperty(this.Match, TypePropertyMetadata))
                    skippedProperties.Add(TypePropertyMetadata);
                else
                {
                    // The foreign type belongs to the other model, so the match tree translates it
                    // into the local object it corresponds to. A null foreign type stays null
                    // without a lookup.
                    var value = foreignObject.Type;
                    var localValue = (value == null) ? null : (AbstractType)this.MatchTree.ForeignToLocal(value);
                    // A local counterpart that is a zombie is treated the same as having no
                    // counterpart at all.
                    if (localValue != null && localValue.IsZombie)
                        localValue = null;
                    // A foreign type existed but has no live local counterpart. Its name is kept
                    // as a PreviousValue, Type is set to null, and InnerRefreshState can later try
                    // to resolve the name again.
                    if (localValue == null && value != null)
                    {
                        IReferedByName referedByName = value;
                        this.PreviousTypeValue = new PreviousValue(this, referedByName);
                    }
                    this.SetType(localValue, SetReason.Merge);
                }

                // The audit fields (creator, last modifier and date, last merger and date) follow
                // the same skip-or-copy pattern. They hold plain values, so they need no
                // translation through the match tree.
                if (MergeExtensions.SkipProperty(this.Match, CreatedByPropertyMetadata))
                    skippedProperties.Add(CreatedByPropertyMetadata);
                else
                    this.SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);

                if (MergeExtensions.SkipProperty(this.Match, LastModifiedByPropertyMetadata))
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                else
                    this.SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);

                if (MergeExtensions.SkipProperty(this.Match, LastModifiedDatePropertyMetadata))
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                else
                    this.SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);

                if (MergeExtensions.SkipProperty(this.Match, LastMergedByPropertyMetadata))
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                else
                    this.SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);

                if (MergeExtensions.SkipProperty(this.Match, LastMergedDatePropertyMetadata))
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                else
                    this.SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);

                // Folder is a reference, so it is mapped through the match tree like Type. An
                // unmapped or zombie folder simply becomes null, and unlike Type no name is
                // remembered for it.
                if (MergeExtensions.SkipProperty(this.Match, FolderPropertyMetadata))
                    skippedProperties.Add(FolderPropertyMetadata);
                else
                {
                    var value = foreignObject.Folder;
                    var localValue = (value == null) ? null : (AbstractModelFolder)this.MatchTree.ForeignToLocal(value);
                    if (localValue != null && localValue.IsZombie) // If its a zombie means reference was deleted
                        localValue = null;
                    this.SetFolder(localValue, SetReason.Merge);
                }
            }

            /// <inheritdoc/>
            public sealed override AbstractType VariableType => this.Type;
            /// <inheritdoc/>
            public sealed override PropertyMetadata VariableTypePropertyMetadata => TypePropertyMetadata;

            /// <inheritdoc/>
            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) => new JSOutputParameterScopeEntry(parent, context, this);

            /// <inheritdoc/>
            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache() => new JSOutputParameterScopeCache(this);

            /// <inheritdoc/>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                // Runs the base refresh first. Then, for import and merge refreshes only, it tries
                // to turn a remembered type name back into a real type. Example: after a merge,
                // Type is null and PreviousTypeValue names a structure that now exists locally.
                // GetValueByPreviousValue finds it, Type is set and PreviousTypeValue cleared. If
                // the lookup still finds nothing, the name is registered with the owner ESpace as
                // a named reference.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Zombie objects and objects without a remembered name are skipped, and so is
                // every other refresh reason.
                if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) &&
                    PreviousTypeValue != null &&
                    !IsZombie)
                {
                    if (Type != null)
                    {
                        // A type that is present and accepted by the descriptor wins, and the
                        // remembered name is discarded. A present but invalid type is replaced by
                        // the result of the name lookup, which can be null.
                        if (TypePropertyDescriptor.IsValid(this, Type))
                            PreviousTypeValue = null;
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            // On a failed lookup Type has just become null and the remembered name
                            // is registered with the owner ESpace again. On success the name is no
                            // longer needed.
                            if (Type == null)
                                this.OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            else
                                PreviousTypeValue = null;
                        }
                    }
                    else
                    {
                        // With no type at all, the lookup by name is the only way to fill Type.
                        // The outcome is handled the same way as in the invalid-type branch above.
                        Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                        if (Type == null)
                            this.OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                        else
                            PreviousTypeValue = null;
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // For every import or merge refresh, whichever branch ran above, the Type and
                    // Folder descriptors get to coerce their current values through
                    // CoerceValueAndKeepPrevious.
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #region IObjectWithModelFolder Members
            /// <summary>
            /// Exposes the folder metadata through IObjectWithModelFolder, so code that works with
            /// any folder-holding object can reach this parameter's folder property.
            /// </summary>
            BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;
            #endregion

            #region CustomViewParent
            /// <summary>
            /// Give folder as the CustomViewParent instead of the Parent
            /// </summary>
            public override AbstractObject CustomViewParent => Folder;
            #endregion

            /// <inheritdoc />
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                // Prefixes the folder's display name and a backslash. Example: folder Outputs and
                // base reference name Result give Outputs\Result. Without a folder, only the base
                // name is returned.
                return Folder != null ? Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer) : base.GetDisplayNameUsedInReference(referer);
            }

            /// <inheritdoc/>
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                // Merge renames never change the type. Other renames may infer a new type from the
                // change of name.
                base.InnerOnBeforeNameChange(oldName, newName, reason);
                if (reason == SetReason.Merge)
                    return;

                // A feature flag chooses between two conditions. Both require a PropertyChanged
                // rename, an object that is not read-only and not loading or importing, and a Type
                // property that is not read-only. With the flag on, an object for which
                // IsImporting is true is excluded as well.
                var typeProperty = ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ?
                                   reason == SetReason.PropertyChanged && !this.IsReadOnly && !this.IsLoadingOrImporting && ! this.IsImporting && !this.PropertyIsReadOnly(TypePropertyDescriptor) :
                                   reason == SetReason.PropertyChanged && !this.IsReadOnly && !this.IsLoadingOrImporting && !this.PropertyIsReadOnly(TypePropertyDescriptor);

                if (typeProperty)
                {
                    // A type is derived from the old and new names. If none is found, or
                    // FilterValidType rejects it by returning null, the current Type is kept.
                    var typeValue = this.GetTypeBasedOnName<AbstractType>(oldName, newName);
                    Type = FilterValidType(typeValue) ?? Type;
                }
            }

            /// <summary>
            /// Shared by all instances and built on first read. It lists the descriptors specific
            /// to this class and ends with a wrapper that exposes the Metadata children as a
            /// property.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties = null;
            /// <inheritdoc />
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            TypePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            FolderPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.MetadataFromStructure, "Metadata")
                        };
                    return specificProperties;
                }
            }

            private static List<IPropertyDescriptor> propertyCollection = null;
            private static List<IPropertyDescriptor> inheritedProperties = null;
            /// <inheritdoc />
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The inherited descriptors and the combined list are built once for the whole
                    // type, each under a lock on the type object, and then returned to every
                    // instance.
                    lock (typeof(JSOutputParameter))
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                AbstractVariable.NamePropertyDescriptor,
                                Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                                Variables.AbstractOutputParameter.DescriptionPropertyDescriptor
                            };

                    // The combined list puts the inherited descriptors first and the specific ones
                    // after them, and CustomizePropertiesOrder may then rearrange them. Because
                    // the list is static, the order chosen when the first instance asks applies to
                    // all instances.
                    lock (typeof(JSOutputParameter))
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

            /// <inheritdoc />
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                // Reports use of the ElementsMetadata feature when any metadata child's kind has
                // no feature or has a feature other than ElementsMetadata. A variable with no
                // metadata children adds nothing here. The descriptor argument is null because the
                // usage is not tied to one property.
                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                    addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }

            /// <summary>
            /// Invalidates the top level scope entries cache of all possible 
            /// objects (children and owner) that could reference the scoped
            /// variable (recursively).
            /// </summary>
            public sealed override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                //We know that the type of the variable can reference parameters of structures and screens ...
                //... but for now its better to overinvalidate
                base.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                // Besides the base invalidation, the parent's caches are invalidated too, since
                // the parent's subtree may hold references to this parameter.
                this.Parent.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
            }

            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                // After the base checks, the parameter is reported as an unused element in two
                // cases: its parent has no JavaScript source, or that source is not among the
                // referers returned by ReferersNotDisabled. The message names the parameter's kind
                // and name and its parent's kind and name.
                base.InnerVerify(addMessage);

                //We can use ReferersNotDisabled because we know jsSource wont be used in referers diabled code
                if (this.Parent.JavascriptSource == null ||
                    (this.Parent.JavascriptSource != null && !this.ReferersNotDisabled().Contains(this.Parent.JavascriptSource)))
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnusedElement, this.AbstractObjectKind.DisplayName, this.DisplayName, this.Parent.AbstractObjectKind.GetDisplayName(this.Parent), this.Parent.DisplayName));
            }


            internal override void VerifyVariableType(AbstractObject variableOwner, Action<VerifyMessage> addMessage)
            {
                // After the base type checks, adds an InvalidPropertyValue message on the Type
                // property when TypeIsAllowedInProperty rejects the type. That method rejects
                // list, record and entity reference types and the unknown record and list types.
                // The message carries the name of the type's runtime class.
                base.VerifyVariableType(variableOwner, addMessage);

                // This is not safe, development can specify manually the types of variables
                if (!this.TypeIsAllowedInProperty(this.Type))
                    addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidPropertyValue_UnsupportedJSNodeOutputVariableType, this.Type.GetType().Name));
            }

            /// <inheritdoc />
            public override bool TypeIsAllowedInProperty(AbstractType type) => !(type is ListType) && !(type is IRecordType) && !(type is IEntityReferenceType) && type != BasicTypes.GetUnknownRecordType(this.OwnerESpace) && type != BasicTypes.GetUnknownListType(this.OwnerESpace);
        }

        /// <summary>
        /// Represents a local variable.
        /// </summary>
        [Serializable]
        public sealed partial class LocalVariable : Variables.AbstractScopedVariableWithDefaultValue, BridaNia.Model.ILocalVariable, IObjectWithTypeProperty
        {
            /// <summary>
            /// Caches the Properties result for this instance. It is built on first access and
            /// reused after that.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The explicit ILocalVariable members adapt this class to the API interface by
            /// forwarding to the model's own properties. A change made through the API therefore
            /// goes through the same setters, undo recording and change notification as a change
            /// made in the model.
            /// </summary>
            string BridaNia.Model.ILocalVariable.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
                set
                {
                    CreatedBy = value;
                }
            }

            BridaNia.Model.Types.ITypeSignature BridaNia.Model.ILocalVariable.DataType
            {
                get
                {
                    return Type;
                }
                set
                {
                    // TryCast converts the API type signature into the model's AbstractType before
                    // it is stored through the normal Type setter. The call names the DataType
                    // property.
                    Type = this.TryCast<AbstractType>(value, "DataType");
                }
            }

            /// <summary>
            /// Both default value members forward to the inherited default value handling, so the
            /// API reads and writes the same expression that the model uses.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.ILocalVariable.DefaultValue =>  DefaultValue;
            void BridaNia.Model.ILocalVariable.SetDefaultValue(string value) => SetDefaultValue(value);
            string BridaNia.Model.ILocalVariable.Description
            {
                get
                {
                    return Description;
                }
                set
                {
                    Description = value;
                }
            }

            string BridaNia.Model.ILocalVariable.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
                set
                {
                    LastMergedBy = value;
                }
            }

            DateTime BridaNia.Model.ILocalVariable.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
                set
                {
                    LastMergedDate = value;
                }
            }

            string BridaNia.Model.ILocalVariable.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
                set
                {
                    LastModifiedBy = value;
                }
            }

            DateTime BridaNia.Model.ILocalVariable.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
                set
                {
                    LastModifiedDate = value;
                }
            }

            string BridaNia.Model.ILocalVariable.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    // Goes through SetName rather than a direct field write, so an API rename
                    // follows the same rules as any other rename.
                    SetName(value);
                }
            }

            /// <summary>
            /// Text resource ids and resources come from this variable's own text resources. When
            /// there are none, TextResources is null and an empty sequence is returned.
            /// </summary>
            IEnumerable<string> BridaNia.Model.ILocalVariable.TextResourcesIds => GetTextResourcesIds();
            /// <summary>
            /// Wraps the Metadata children lazily. The sequence reads Metadata through a delegate
            /// on each use, and each element is exposed as-is through its IMetadata interface.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.ILocalVariable.Metadata => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            IEnumerable<ITextResource> BridaNia.Model.ILocalVariable.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            /// <summary>
            /// Creates a metadata element of the requested type under this variable through
            /// ModelFactory, passing the given name and managedBy.
            /// </summary>
            T BridaNia.Model.ILocalVariable.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
            /// <summary>
            /// Converts the API culture enumeration to a CultureInfo before creating or updating
            /// the translation for the given id.
            /// </summary>
            void BridaNia.Model.ILocalVariable.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            void BridaNia.Model.ILocalVariable.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <inheritdoc/>
            public sealed override AbstractScopedVariableWithDefaultValueKind AbstractScopedVariableWithDefaultValueKind => Variables.AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance;

            #region Description
            /// <summary>
            /// Updates the <see cref="Description"/> property with the specified value using the
            /// specified reason and optionally inserting a step in the undo and redo stack if requested.
            /// </summary>
            /// <param name="value">New value to be set in the property.</param>
            /// <param name="reason">Reason why the value is being changed.</param>
            private void SetDescription(string value, SetReason reason)
            {
                // The value is normalized by StringUtils for empty strings and newlines before the
                // comparison. Two inputs that normalize to the same text count as equal, so such a
                // write records no undo step and raises no notification.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (this._description != value)
                {
                    // Every write happens under the object's write lock. The finally block
                    // releases the lock even if undo recording or the notification throws.
                    EnterWriteLock();
                    try
                    {
                        // The undo step is recorded before the field is overwritten, through
                        // getter and setter delegates for that field and the property's C# type.
                        Operations.CreateChangeField(
                            this,
                            _descriptionGetter,
                            _descriptionSetter,
                            DescriptionPropertyDescriptor.PropertyCSharpType);

                        // The field is stored first and the change is announced afterwards, so
                        // listeners of OnPropertyUpdate already read the new value.
                        this._description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region Type
            /// <summary>
            /// Updates the <see cref="Type"/> property with the specified value using the
            /// specified reason and optionally inserting a step in the undo and redo stack if requested.
            /// </summary>
            /// <param name="value">New value to be set in the property.</param>
            /// <param name="reason">Reason why the value is being changed.</param>
            private void SetType(AbstractType value, SetReason reason)
            {
                // Compares by reference, so only a different type object counts as a change.
                // Passing null when the type is already null returns at once.
                if (!ReferenceEquals(this._type, value))
                {
                    EnterWriteLock();
                    try
                    {
                        // HandleTypeChange runs while _type still holds the old type. The
                        // follow-up actions it returns run only at the end, after the new type is
                        // stored and the change has been announced.
                        var afterTypeChange = AbstractType.HandleTypeChange(this, _type, value);
                        var previousValue = _type;
                        Operations.CreateChangeField(
                            this,
                            _typeGetter,
                            _typeSetter,
                            TypePropertyDescriptor.PropertyCSharpType);

                        this._type = value;
                        // Referer bookkeeping: the new type records this variable as a referer and
                        // the old one drops it, keeping each type's referers in step with the
                        // variables that point at it.
                        if (this._type is not null)
                            this._type.AddReferer(this);
                        if (previousValue is not null)
                            previousValue.RemoveReferer(this);

                        // The early return above means the old type is non-null here. When the
                        // type is cleared for ReferenceReplaced on a live variable, the old type's
                        // name is kept as PreviousTypeValue so the reference can be restored by
                        // name. Any non-null type clears the remembered name. Example: with reason
                        // PropertyChanged and value null, PreviousTypeValue is left untouched.
                        if (value is null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                IReferedByName referedByName = previousValue;
                                this.PreviousTypeValue = new PreviousValue(this, referedByName);
                            }
                        }
                        else
                            this.PreviousTypeValue = null;

                        // Announced after PreviousTypeValue has been updated, so listeners see a
                        // consistent pair of values.
                        OnPropertyUpdate(TypePropertyMetadata);

                        // A null afterTypeChange means HandleTypeChange returned no follow-up
                        // actions.
                        if (afterTypeChange is not null)
                            afterTypeChange.Apply(a => a.Invoke());
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region Previous Type Value
            /// <summary>
            /// Updates the <see cref="PreviousTypeValue"/> property with the specified value using the
            /// specified reason and optionally inserting a step in the undo and redo stack if requested.
            /// </summary>
            /// <param name="value">New value to be set in the property.</param>
            /// <param name="reason">Reason why the value is being changed.</param>
            private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
            {
                // Compares by reference, so setting the same PreviousValue instance again does
                // nothing and registers nothing twice.
                if (!ReferenceEquals(this._previousTypeValue, value))
                {
                    EnterWriteLock();
                    try
                    {
                        // The owner ESpace keeps a registry of named references. The old value is
                        // unregistered before the change and the new one registered after it, so
                        // the registry follows the current remembered name of this variable.
                        if (this._previousTypeValue != null)
                            this.OwnerESpace.UnregisterNamedReference(this, this._previousTypeValue);

                        Operations.CreateChangeField(
                            this,
                            _previousTypeValueGetter,
                            _previousTypeValueSetter,
                            PreviousTypeValuePropertyDescriptor.PropertyCSharpType);

                        this._previousTypeValue = value;
                        if (this._previousTypeValue != null)
                            this.OwnerESpace.RegisterNamedReference(this, this._previousTypeValue);

                        OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region CreatedBy
            /// <summary>
            /// Updates the <see cref="CreatedBy"/> property with the specified value using the
            /// specified reason and optionally inserting a step in the undo and redo stack if requested.
            /// </summary>
            /// <param name="value">New value to be set in the property.</param>
            /// <param name="reason">Reason why the value is being changed.</param>
            private void SetCreatedBy(string value, SetReason reason)
            {
                // Unlike Description, user names have their newlines removed rather than
                // normalized before the comparison.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(
                            this,
                            _createdByGetter,
                            _createdBySetter,
                            CreatedByPropertyDescriptor.PropertyCSharpType);

                        this._createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region LastModifiedBy
            /// <summary>
            /// Updates the <see cref="LastModifiedBy"/> property with the specified value using the
            /// specified reason and optionally inserting a step in the undo and redo stack if requested.
            /// </summary>
            /// <param name="value">New value to be set in the property.</param>
            /// <param name="reason">Reason why the value is being changed.</param>
            private void SetLastModifiedBy(string value, SetReason reason)
            {
                // Same normalization and pattern as SetCreatedBy, applied to the last modifier's
                // name.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(
                            this,
                            _lastModifiedByGetter,
                            _lastModifiedBySetter,
                            LastModifiedByPropertyDescriptor.PropertyCSharpType);

                        this._lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region LastModifiedDate
            /// <summary>
            /// Updates the <see cref="LastModifiedDate"/> property with the specified value using the
            /// specified reason and optionally inserting a step in the undo and redo stack if requested.
            /// </summary>
            /// <param name="value">New value to be set in the property.</param>
            /// <param name="reason">Reason why the value is being changed.</param>
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                // DateTime values are compared directly with no normalization. The comparison uses
                // ticks and ignores DateTimeKind, so the same tick count with a different kind is
                // not a change.
                if (this._lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(
                            this,
                            _lastModifiedDateGetter,
                            _lastModifiedDateSetter,
                            LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                        this._lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region LastMergedBy
            /// <summary>
            /// Updates the <see cref="LastMergedBy"/> property with the specified value using the
            /// specified reason and optionally inserting a step in the undo and redo stack if requested.
            /// </summary>
            /// <param name="value">New value to be set in the property.</param>
            /// <param name="reason">Reason why the value is being changed.</param>
            private void SetLastMergedBy(string value, SetReason reason)
            {
                // Same normalization and pattern as SetCreatedBy, applied to the last merger's
                // name.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(
                            this,
                            _lastMergedByGetter,
                            _lastMergedBySetter,
                            LastMergedByPropertyDescriptor.PropertyCSharpType);

                        this._lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region LastMergedDate
            /// <summary>
            /// Updates the <see cref="LastMergedDate"/> property with the specified value using the
            /// specified reason and optionally inserting a step in the undo and redo stack if requested.
            /// </summary>
            /// <param name="value">New value to be set in the property.</param>
            /// <param name="reason">Reason why the value is being changed.</param>
            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                // Same direct comparison as SetLastModifiedDate, applied to the merge timestamp.
                if (this._lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(
                            this,
                            _lastMergedDateGetter,
                            _lastMergedDateSetter,
                            LastMergedDatePropertyDescriptor.PropertyCSharpType);

                        this._lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region Properties
            /// <summary>
            /// Gets or sets the value of the <see cref="Description"/> property.
            /// </summary>
            public string Description
            {
                get { return this._description; }
                // The public setters all pass PropertyChanged. Other reasons, such as
                // ReferenceReplaced in SetType, reach the private setters only from code inside
                // the class.
                set { SetDescription(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets or sets the value of the <see cref="Type"/> property.
            /// </summary>
            public AbstractType Type
            {
                get { return this._type; }
                // Every assignment, including those made through ILocalVariable.DataType and
                // IObjectWithTypeProperty.Type, ends up in SetType with its referer bookkeeping.
                set { SetType(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets or sets the value of the <see cref="PreviousTypeValue"/> property.
            /// </summary>
            public PreviousValue PreviousTypeValue
            {
                get { return this._previousTypeValue; }
                // The setter is private, so the remembered type name changes only from inside this
                // class, for example when SetType stores or clears it.
                private set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets or sets the value of the <see cref="CreatedBy"/> property.
            /// </summary>
            public string CreatedBy
            {
                get { return this._createdBy; }
                set { SetCreatedBy(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets or sets the value of the <see cref="LastModifiedBy"/> property.
            /// </summary>
            public string LastModifiedBy
            {
                get { return this._lastModifiedBy; }
                set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets or sets the value of the <see cref="LastModifiedDate"/> property.
            /// </summary>
            public DateTime LastModifiedDate
            {
                get { return this._lastModifiedDate; }
                set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets or sets the value of the <see cref="LastMergedBy"/> property.
            /// </summary>
            public string LastMergedBy
            {
                get { return this._lastMergedBy; }
                set { SetLastMergedBy(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets or sets the value of the <see cref="LastMergedDate"/> property.
            /// </summary>
            public DateTime LastMergedDate
            {
                get { return this._lastMergedDate; }
                set { SetLastMergedDate(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets the parent of the current <see cref="LocalVariable"/>.
            /// </summary>
            public IParent<LocalVariable> Parent => (IParent<LocalVariable>)(object)this.GetParent();
            #endregion

            #region Visitor
            /// <inheritdoc/>
            public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);

            /// <inheritdoc />
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

            /// <inheritdoc />
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

            /// <inheritdoc />
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
            #endregion

            #region native properties

            /// <inheritdoc />
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance: the base descriptors followed by this class's own
                    // descriptors, including PreviousTypeValue. The result is materialized into an
                    // array so later reads return the same list.
                    if (this.properties == null)
                        this.properties = CollectionsExtensions.Concat(
                            base.Properties,
                            new PropertyDescriptor[]
                            {
                                DescriptionPropertyDescriptor,
                                TypePropertyDescriptor,
                                PreviousTypeValuePropertyDescriptor,
                                CreatedByPropertyDescriptor,
                                LastModifiedByPropertyDescriptor,
                                LastModifiedDatePropertyDescriptor,
                                LastMergedByPropertyDescriptor,
                                LastMergedDatePropertyDescriptor
                            }).ToArray();
                    return this.properties;
                }
            }

            /// <inheritdoc />
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Checks this class's own descriptors by name first. Any other name, such as an
                // inherited property, falls through to the base class lookup.
                if (name == LocalVariable.DescriptionPropertyDescriptor.Name) return LocalVariable.DescriptionPropertyDescriptor;
                if (name == LocalVariable.TypePropertyDescriptor.Name) return LocalVariable.TypePropertyDescriptor;
                if (name == LocalVariable.PreviousTypeValuePropertyDescriptor.Name) return LocalVariable.PreviousTypeValuePropertyDescriptor;
                if (name == LocalVariable.CreatedByPropertyDescriptor.Name) return LocalVariable.CreatedByPropertyDescriptor;
                if (name == LocalVariable.LastModifiedByPropertyDescriptor.Name) return LocalVariable.LastModifiedByPropertyDescriptor;
                if (name == LocalVariable.LastModifiedDatePropertyDescriptor.Name) return LocalVariable.LastModifiedDatePropertyDescriptor;
                if (name == LocalVariable.LastMergedByPropertyDescriptor.Name) return LocalVariable.LastMergedByPropertyDescriptor;
                if (name == LocalVariable.LastMergedDatePropertyDescriptor.Name) return LocalVariable.LastMergedDatePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Validates the properties of the current object.
            /// </summary>
            /// <param name="addMessage">Delegate to be invoked when a problem is found in the validation
            /// process.</param>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Description is limited to 2000 characters and Type is mandatory. The fuller type
                // validation runs only when the variable is user visible.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);

                if (IsUserVisible)
                    TypePropertyDescriptor.Validate(this, addMessage, true);
            }

            /// <summary>
            /// IObjectWithTypeProperty lets shared type-handling code read and set the type through
            /// the same descriptor, metadata and setter as the public Type property.
            /// </summary>
            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor => TypePropertyDescriptor;

            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata => TypePropertyMetadata;

            AbstractType IObjectWithTypeProperty.Type
            {
                get { return Type; }
                set { Type = value; }
            }

            private void FilterValidTypeOverride(ref AbstractType type)
            {
                // Inside an NRNodes.EmailScreen, a type that IsValidTypeForReactiveEmails rejects
                // is replaced with null. Outside it, or for a null type, the type passes through
                // unchanged.
                if (type != null && this.IsInside<NRNodes.EmailScreen>() && !this.IsValidTypeForReactiveEmails(type))
                {
                    type = null;
                }
            }

            /// <summary>
            /// Filters out all invalid types for this node.
            /// </summary>
            /// <param name="type">The type being validated.</param>
            public AbstractType FilterValidType(AbstractType type)
            {
                // A null result means the type was either rejected or null to begin with. The
                // by-reference helper lets further filtering change the value in place.
                FilterValidTypeOverride(ref type);

                return type;
            }
            #endregion

        }
    }
}
