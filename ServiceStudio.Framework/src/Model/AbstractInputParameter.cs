/*
 * Implements the shared base for input parameters. It adds a mandatory flag and a by-name
 * reference to a lambda parameter type, and it handles their metadata, property descriptors, undo
 * serialization, XML persistence and merging. The static constructor builds the accessor
 * delegates, metadata and descriptors once, and every instance reads and writes through them. When
 * the lambda type cannot be bound, a previous-value record keeps its name. Rebind, merge and the
 * import or merge refresh each try to resolve that name, then either clear the record or register
 * a named reference for later. Changes to the flag, the variable type or the referers invalidate
 * verify caches and argument type conversions in related objects, and verification warns about
 * parameters that nothing uses.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractInputParameter : AbstractScopedVariableWithDefaultValue, IInputParameterSignature, IInputParameter, IWatchable, IInputOrOutputParameter, IObjectWithPropertiesReferedByName, IObjectWithTypeProperty, ServiceStudio.PluginAPI.Model.IInputParameter, IDraggableModelObject<ServiceStudio.PluginAPI.Model.IInputParameter>
        {
            /// <summary>
            /// Field-level accessors that read and write the backing fields directly, without
            /// passing through the public properties; they are assigned once in the static
            /// constructor.
            /// </summary>
            private static readonly Func<AbstractInputParameter, bool> _isMandatoryGetter;
            private static readonly Func<AbstractInputParameter, AbstractType> _lambdaParameterTypeGetter;
            private static readonly Func<AbstractInputParameter, PreviousValue> _previousLambdaParameterTypeValueGetter;
            private static readonly Action<AbstractInputParameter, bool> _isMandatorySetter;
            private static readonly Action<AbstractInputParameter, AbstractType> _lambdaParameterTypeSetter;
            private static readonly Action<AbstractInputParameter, PreviousValue> _previousLambdaParameterTypeValueSetter;
            /// <summary>
            /// Descriptors through which property grids, merge and refresh code read and write the
            /// two public properties and the previous-value record.
            /// </summary>
            public static readonly BooleanPropertyDescriptor<AbstractInputParameter> IsMandatoryPropertyDescriptor;
            public static readonly ReferedByNamePropertyDescriptor<AbstractInputParameter, AbstractType> LambdaParameterTypePropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<AbstractInputParameter> PreviousLambdaParameterTypeValuePropertyDescriptor;
            /// <summary>
            /// Metadata keys that identify each property to the binary serializer, the XML saver,
            /// merge skip checks and update events. The previous-value key is private because it is
            /// never exposed as a property of its own.
            /// </summary>
            public static readonly PropertyMetadata IsMandatoryPropertyMetadata;
            public static readonly PropertyMetadata LambdaParameterTypePropertyMetadata;
            private static readonly PropertyMetadata PreviousLambdaParameterTypeValuePropertyMetadata;
            /// <summary>
            /// Backing field for IsMandatory; undo deserialization and XML loading assign it
            /// directly, bypassing the setter.
            /// </summary>
            private bool _isMandatory;
            /// <summary>
            /// Bound lambda parameter type. It is null when unset, when unresolved (then the
            /// previous-value record holds the name) or after CleanupReferences removes the
            /// referenced object.
            /// </summary>
            private AbstractType _lambdaParameterType;
            #region Undo/Redo Operations
            /// <summary>
            /// Name information for a lambda parameter type that could not be bound; it is reset to
            /// null once the reference resolves.
            /// </summary>
            protected PreviousValue _previousLambdaParameterTypeValue;
            #endregion
            /// <summary>
            /// Lazily built descriptor lists kept in static fields, so one copy is shared by every
            /// instance and by every subclass that doesn't override these properties.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Logger used only to record forced type-conversion refreshes during merges.
            /// </summary>
            private static readonly ServiceStudio.Common.Observability.Logger Logger;
            #region Static constructor

            /// <summary>
            /// The previous-value descriptor takes LambdaParameterTypePropertyDescriptor as an
            /// argument, so it must be built last. The metadata are read lazily through lambdas, so
            /// their position only needs to precede first use.
            /// </summary>
            static AbstractInputParameter()
            {
                _isMandatoryGetter = obj => obj._isMandatory;
                _isMandatorySetter = (obj, val) => obj._isMandatory = val;
                _lambdaParameterTypeGetter = obj => obj._lambdaParameterType;
                _lambdaParameterTypeSetter = (obj, val) => obj._lambdaParameterType = val;
                _previousLambdaParameterTypeValueGetter = obj => obj._previousLambdaParameterTypeValue;
                _previousLambdaParameterTypeValueSetter = (obj, val) => obj._previousLambdaParameterTypeValue = val;

                IsMandatoryPropertyMetadata = new PropertyMetadata("IsMandatory", "IsMandatory", true, "true", true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
                LambdaParameterTypePropertyMetadata = new PropertyMetadata("LambdaParameterType", "", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, true, null);
                PreviousLambdaParameterTypeValuePropertyMetadata = new PropertyMetadata("PreviousLambdaParameterTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

                Logger = new ServiceStudio.Common.Observability.Logger("30159110-c7d7-59e1-9022-0166c8349297", Runtime.Instance, null, null);

                // Unlike the field accessors above, these delegates route through the public
                // properties, so writes made through a descriptor go through the property setters.
                Func<AbstractInputParameter, bool> isMandatoryGetter = obj => obj.IsMandatory;
                Action<AbstractInputParameter, bool> isMandatorySetter = (obj, val) => obj.IsMandatory = val;
                Func<AbstractInputParameter, AbstractType> lambdaParameterTypeGetter = obj => obj.LambdaParameterType;
                Action<AbstractInputParameter, AbstractType> lambdaParameterTypeSetter = (obj, val) => obj.LambdaParameterType = val;
                Func<AbstractInputParameter, PreviousValue> previousLambdaParameterTypeValueGetter = obj => obj.PreviousLambdaParameterTypeValue;
                Action<AbstractInputParameter, PreviousValue> previousLambdaParameterTypeValueSetter = (obj, val) => obj.PreviousLambdaParameterTypeValue = val;

                // The descriptor's default value is taken per instance from
                // IsMandatoryDefaultValue rather than from a fixed constant.
                IsMandatoryPropertyDescriptor = new BooleanPropertyDescriptor<AbstractInputParameter>(
                    new PropertyDescriptorInfo(PropertyType.Boolean, "IsMandatory", "Is Mandatory", null, null, false, false, false, true, true, false, false, obj => ((AbstractInputParameter)obj).IsMandatoryDefaultValue, null),
                    o => IsMandatoryPropertyMetadata,
                    isMandatoryGetter,
                    isMandatorySetter);
                // The descriptor receives both the value accessors and the previous-value
                // accessors, so it can fall back to the recorded name when no type is bound
                // (GetValueByPreviousValue, CoerceValueAndKeepPrevious).
                LambdaParameterTypePropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractInputParameter, AbstractType>(
                    new PropertyDescriptorInfo(PropertyType.DataType, "LambdaParameterType", "Lambda Parameter Type", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LambdaParameterTypePropertyMetadata,
                    lambdaParameterTypeGetter,
                    lambdaParameterTypeSetter,
                    previousLambdaParameterTypeValueGetter,
                    previousLambdaParameterTypeValueSetter);
                // Ties the previous-value record to the lambda type descriptor it belongs to.
                PreviousLambdaParameterTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractInputParameter>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousLambdaParameterTypeValue", "PreviousLambdaParameterTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                    o => PreviousLambdaParameterTypeValuePropertyMetadata,
                    previousLambdaParameterTypeValueGetter,
                    LambdaParameterTypePropertyDescriptor);
            }

            /// <summary>
            /// Assigns the default only when the flag is false, so a flag already set to true is
            /// never lowered. When the default is false and the flag is false, the assignment
            /// writes false again and changes nothing.
            /// </summary>
            void InitializeDefaultValues()
            {
                if (!this.IsMandatory)
                {
                    this.IsMandatory = this.IsMandatoryDefaultValue;
                }
            }

            // Defines the variable parent and name
            protected AbstractInputParameter(AbstractObject parent, string name)
                : base(parent, name)
            {
                // Default initialization runs under the object's write lock; the finally block
                // releases the lock even if initialization throws. The key-only constructor below
                // does no default initialization.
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

            protected AbstractInputParameter(ObjectKey key)
                : base(key)
            {
            }

            protected internal AbstractInputParameter(AbstractObject parent, ObjectKey key, string name)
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

            #region Undo & Serialization

            /// <summary>
            /// Reads the three fields in the same order Serialize writes them: flag, lambda type,
            /// previous value. Any change to one side must be mirrored on the other, or the stream
            /// misaligns.
            /// </summary>
            protected AbstractInputParameter(IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out _isMandatory);
                reader.Read(out _lambdaParameterType);
                reader.Read(out _previousLambdaParameterTypeValue);
            }
            // Serialization
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Each field is written only when the writer accepts its metadata, and always in
                // the order the undo constructor reads them.
                if (writer.ShouldSerialize(IsMandatoryPropertyMetadata))
                {
                    writer.Write(_isMandatory);
                }
                if (writer.ShouldSerialize(LambdaParameterTypePropertyMetadata))
                {
                    writer.Write(_lambdaParameterType);
                }
                if (writer.ShouldSerialize(PreviousLambdaParameterTypeValuePropertyMetadata))
                {
                    writer.Write(_previousLambdaParameterTypeValue);
                }
            }

            #endregion

            #region XML Serialization

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Assigns the fields directly, so loading raises no property-update events. The
                // lambda type is loaded as a reference resolved against this object.
                _isMandatory = loader.GetBoolean(IsMandatoryPropertyMetadata);
                _lambdaParameterType = loader.LoadReference<AbstractType>(this, LambdaParameterTypePropertyMetadata);
                _previousLambdaParameterTypeValue = loader.GetPreviousValue(PreviousLambdaParameterTypeValuePropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, IsMandatoryPropertyMetadata))
                {
                    saver.AddAttribute(IsMandatoryPropertyMetadata, _isMandatory);
                }
                // The reference is saved together with the previous-value metadata, so the saver
                // has both the bound type and its name-tracking key.
                if (saver.ShouldSave(this, LambdaParameterTypePropertyMetadata))
                {
                    saver.SaveReference(this, LambdaParameterTypePropertyMetadata, PreviousLambdaParameterTypeValuePropertyMetadata, _lambdaParameterType == null ? null : _lambdaParameterType);
                }
                // The stale name is written as its own attribute only while a record exists and no
                // type is bound; a resolved reference never stores both.
                if (saver.ShouldSave(this, PreviousLambdaParameterTypeValuePropertyMetadata) &&
                    _previousLambdaParameterTypeValue != null &&
                    _lambdaParameterType == null)
                {
                    saver.AddAttribute(PreviousLambdaParameterTypeValuePropertyMetadata, _previousLambdaParameterTypeValue);
                }
            }
            #endregion

            #region base API

            #region cross references

            /// <summary>
            /// When the replaced object is the bound lambda type, the new object is assigned
            /// through the setter with a ReferenceReplaced reason. If the new object isn't an
            /// AbstractType, the `as` cast yields null and the reference is cleared.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (_lambdaParameterType != null && previousObject == _lambdaParameterType)
                {
                    AbstractType obj = newObject as AbstractType;
                    SetLambdaParameterType(obj, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Runs only with change tracking off (asserted below), and it nulls the field
            /// directly, with no setter, event or undo entry.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                if (_lambdaParameterType != null && previousObject == _lambdaParameterType)
                {
                    _lambdaParameterType = null;
                }
            }


            /// <summary>
            /// Yields the base class's referenced objects first, then the lambda type if one is
            /// bound.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }
                    if (_lambdaParameterType != null)
                    {
                        yield return _lambdaParameterType;
                    }
                }
            }

            #endregion

            #region cross references by name

            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                return Rebind(renamedObj);
            }

            /// <summary>
            /// Returns false only when the renamed object matches the recorded previous name but
            /// cannot be bound: it isn't an AbstractType, the name it is referred by differs, or
            /// validity checks fail. Names that don't match leave the reference untouched and
            /// return true. Example: a record with previous name "Order" and a renamed type named
            /// "order" match case-insensitively; if the reference names also match and the checks
            /// pass, the type is bound and the record cleared.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj)
            {
                bool correctlyReferenced = true;
                string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string name = renamedObj.AsAbstractObject.Name;
                if (PreviousLambdaParameterTypeValue != null && StringUtils.EqualsIgnoreCase(name, PreviousLambdaParameterTypeValue.PreviousName))
                {
                    AbstractType obj = renamedObj as AbstractType;
                    if (obj == null)
                    {
                        correctlyReferenced = false;
                    }
                    else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousLambdaParameterTypeValue.PreviousNameUsedInReference) &&
                        LambdaParameterTypePropertyDescriptor.IsValid(this, renamedObj) &&
                        IsValidValueForPropertyRebind(LambdaParameterTypePropertyDescriptor, renamedObj))
                    {
                        LambdaParameterType = obj;
                        PreviousLambdaParameterTypeValue = null;
                    }
                    else
                    {
                        correctlyReferenced = false;
                    }
                }
                return correctlyReferenced;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    return UnboundReferencesNames;
                }
            }

            /// <summary>
            /// Yields at most one name, the recorded previous name of the unbound lambda type.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if (PreviousLambdaParameterTypeValue != null)
                    {
                        yield return PreviousLambdaParameterTypeValue.PreviousName;
                    }
                }
            }

            #endregion

            #region MergeExtensions

            /// <summary>
            /// Raises an update event for each of the three properties that the merge actually set,
            /// after the base class raises its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(IsMandatoryPropertyMetadata))
                {
                    OnPropertyUpdate(IsMandatoryPropertyMetadata);
                }
                if (wasSet(LambdaParameterTypePropertyMetadata))
                {
                    OnPropertyUpdate(LambdaParameterTypePropertyMetadata);
                }
                if (wasSet(PreviousLambdaParameterTypeValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousLambdaParameterTypeValuePropertyMetadata);
                }
            }
            /// <summary>
            /// Merges the previous-value record first, then the flag, then the lambda type. Each
            /// skipped property is added to skippedProperties instead, and skipping the lambda type
            /// ends the method early.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                AbstractInputParameter concrete = (AbstractInputParameter)Match.ForeignObject;

                if (Match.SkipProperty(PreviousLambdaParameterTypeValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousLambdaParameterTypeValuePropertyMetadata);
                }
                else
                {
                    SetPreviousLambdaParameterTypeValue(concrete.PreviousLambdaParameterTypeValue, SetReason.Merge);
                }

                if (Match.SkipProperty(IsMandatoryPropertyMetadata))
                {
                    skippedProperties.Add(IsMandatoryPropertyMetadata);
                }
                else
                {
                    SetIsMandatory(concrete.IsMandatory, SetReason.Merge);
                }

                if (Match.SkipProperty(LambdaParameterTypePropertyMetadata))
                {
                    skippedProperties.Add(LambdaParameterTypePropertyMetadata);
                    return;
                }

                AbstractType foreignLambdaParameterType = concrete.LambdaParameterType;
                // Maps the foreign type to its local counterpart. A zombie counterpart is treated
                // as missing, so the merged parameter never points at a dead object.
                AbstractType localLambdaParameterType = foreignLambdaParameterType == null ? null : (AbstractType)MatchTree.ForeignToLocal(foreignLambdaParameterType);
                if (localLambdaParameterType != null && localLambdaParameterType.IsZombie)
                {
                    localLambdaParameterType = null;
                }
                // When the foreign side had a type with no live local counterpart, a record is
                // built from the foreign type's name. This overrides the record merged above, so a
                // later refresh or rebind can resolve it by name.
                if (localLambdaParameterType == null && foreignLambdaParameterType != null)
                {
                    IReferedByName objectReferedByName = foreignLambdaParameterType;
                    PreviousLambdaParameterTypeValue = new PreviousValue(this, objectReferedByName);
                }

                SetLambdaParameterType(localLambdaParameterType, SetReason.Merge);
            }

            #endregion

            #region ModelExtensions

            /// <summary>
            /// Acts only after import or merge, and only for a live parameter with a pending
            /// record. A valid bound type just drops the record; otherwise the type is looked up by
            /// the recorded name. If found, the record is cleared; if not, a named reference is
            /// registered with the owning espace so Rebind can resolve it once a matching object
            /// appears.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousLambdaParameterTypeValue != null && !IsZombie)
                    {
                        if (LambdaParameterType != null)
                        {
                            if (LambdaParameterTypePropertyDescriptor.IsValid(this, LambdaParameterType))
                            {
                                PreviousLambdaParameterTypeValue = null;
                            }
                            else
                            {
                                LambdaParameterType = LambdaParameterTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousLambdaParameterTypeValue);
                                if (LambdaParameterType == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousLambdaParameterTypeValue);
                                }
                                else
                                {
                                    PreviousLambdaParameterTypeValue = null;
                                }
                            }
                        }
                        else
                        {
                            LambdaParameterType = LambdaParameterTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousLambdaParameterTypeValue);
                            if (LambdaParameterType == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousLambdaParameterTypeValue);
                            }
                            else
                            {
                                PreviousLambdaParameterTypeValue = null;
                            }
                        }
                    }
                }

                // Coercion runs after the resolution attempt, so it sees the final bound type and
                // keeps the record when the value cannot be kept.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    LambdaParameterTypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #endregion

            #region AbstractObject overrides

            /// <summary>
            /// Not locked here; PropertyCollection calls it inside its own lock. The previous-value
            /// descriptor is deliberately left out of the listed properties.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>() { IsMandatoryPropertyDescriptor, LambdaParameterTypePropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Builds the shared list once under a lock on the type object: Name and DefaultValue
            /// first, then IsMandatory and LambdaParameterType. CustomizePropertiesOrder can then
            /// reorder the list before it is cached.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractInputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>()
                            {
                                NamePropertyDescriptor,
                                DefaultValuePropertyDescriptor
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

            #endregion

            #region Verify

            /// <summary>
            /// Synthetic input parameters whose ConcreteInputParameter is this one also lose their
            /// compilation-interface hash, since they mirror this parameter.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                this.ReferersOfType<SyntheticInputParameter>()
                    .Where(e => e.ConcreteInputParameter == this)
                    .Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
            }

            /// <summary>
            /// A change of the mandatory flag makes Arguments bound to this parameter drop their
            /// cached verification, so they are checked again against the new flag.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == IsMandatoryPropertyMetadata)
                {
                    this.ReferersOfType<Argument>()
                        .Where(e => e.Parameter == this)
                        .Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            #endregion

            #endregion

            #region Accessors

            /// <summary>
            /// Always reported as an input, never an output.
            /// </summary>
            bool IInputOrOutputParameter.IsInput => true;

            public bool CanBeOptional => true;


            #endregion

            #region IPropertyDescriptorProvider overrides
            /// <summary>
            /// A read-only verdict from the base class wins first; otherwise only the default value
            /// is locked, and only while the parameter is mandatory.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                if (base.PropertyIsReadOnly(prop))
                {
                    return true;
                }

                //if the parameter is mandatory, its default value cannot be modified
                return prop == DefaultValuePropertyDescriptor && IsMandatory;
            }
            #endregion

            #region RefreshState
            /// <summary>
            /// Acts only when the mandatory flag was set. A mandatory parameter loses its default
            /// value. Error handlers that are source nodes of links into the parent node are
            /// re-verified, and when the parent action is a function, expressions referring to it
            /// are re-verified as well.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(IsMandatoryPropertyMetadata))
                {
                    if (IsMandatory)
                    {
                        SetDefaultValue(null);
                    }

                    AbstractNode parentNode = this.GetParent() as AbstractNode;
                    if (parentNode != null)
                    {
                        parentNode
                            .InLinks
                            .Select(link => link.SourceNode)
                            .OfType<Nodes.ErrorHandler>()
                            .Apply(errorHandler => errorHandler.InvalidateSelfVerifyCache());
                    }

                    IAction parentAction = this.GetParent() as IAction;
                    if (parentAction != null && parentAction.IsFunction)
                    {
                        parentAction.AsAbstractObject
                            .ReferersOfType<ParsedExpression>()
                            .Apply(expr => expr.InvalidateSelfVerifyCache());
                    }
                }
            }

            #endregion

            #region Referer events
            /// <summary>
            /// Adding or removing a referer changes whether the unused-parameter warning applies,
            /// so the cached verification is dropped in both cases.
            /// </summary>
            internal override void OnAfterRefererAdded(IReferer referer)
            {
                base.OnAfterRefererAdded(referer);
                InvalidateSelfVerifyCache();
            }
            internal override void OnAfterRefererRemoved(IReferer referer)
            {
                base.OnAfterRefererRemoved(referer);
                InvalidateSelfVerifyCache();
            }

            #endregion

            #region Verify overrides
            /// <summary>
            /// Applies only to non-synthetic parameters whose parent supports unused-parameter
            /// warnings. Disabled referers are ignored. A referer counts as a use when its nearest
            /// warning-capable ancestor is the parent, or when it sits one level deeper, with that
            /// ancestor's own nearest warning-capable ancestor being the parent. Otherwise an
            /// UnusedElement message is added, naming the kind and display name of the parameter
            /// and of the parent.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                AbstractObject parent = this.GetParent();
                if (parent is IObjectWithUnusedParametersWarning
                    && !(this is SyntheticInputParameter) /* not applicable to synthetic nodes */)
                {
                    if (this.ReferersNotDisabled().Any(r => r.FindParent<IObjectWithUnusedParametersWarning>() == parent))
                    {
                        return; // there's at least one reference elsewhere (the marking Argument)
                    }
                    if (this.ReferersNotDisabled().Any(r =>
                            (r.FindParent<IObjectWithUnusedParametersWarning>() is AbstractObject a) &&
                            a.FindParent<IObjectWithUnusedParametersWarning>() == parent))
                    {
                        // there's at least one reference nested
                        // we don't have the Parent Argument to check this calculated parameter is being used or not
                        // so even having references we don't throw the unused element warning
                        // FEATURE_KEY: #191847
                        return;
                    }
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnusedElement,
                            new[] { AbstractObjectKind.DisplayName, DisplayName, parent.AbstractObjectKind.DisplayName, parent.DisplayName }));
                }
            }
            #endregion

            #region OnPropertyUpdate
            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
            {
                base.InnerOnPropertyUpdate(metadata);

                // Only a change of variable type matters here. Each Argument bound to this
                // parameter gets its type conversions refreshed.
                if (metadata == VariableTypePropertyMetadata)
                {
                    int forcedRefreshes = 0;
                    foreach (Argument arg in this.ReferersOfType<Argument>().Where(a => a.Parameter == this))
                    {
                        // Refreshes are forced only when the feature flag is on and a merge is in
                        // a step other than NotMerging, RefreshState or RefreshDataSetType. A
                        // forced refresh runs immediately at BeforeRefreshState or when no
                        // deferred action can be registered; otherwise it is queued for that step
                        // and skipped if the argument has become a zombie by then.
                        if (FeaturesProvider.Values.RefreshTypeConversionsOnMergedParameterTypeChange &&
                            !this.MergeStep.IsOneOf(MergeStep.NotMerging, MergeStep.RefreshState, MergeStep.RefreshDataSetType))
                        {
                            if (this.MergeStep == MergeStep.BeforeRefreshState || !MatchTree.CanRegisterActionForBeforeRefreshState)
                            {
                                RefreshArgumentTypeConversion(arg, force: true);
                            }
                            else
                            {
                                MatchTree.RegisterActionForBeforeRefreshState(() =>
                                {
                                    if (!arg.IsZombie)
                                    {
                                        RefreshArgumentTypeConversion(arg, force: true);
                                    }
                                });
                            }
                            // Counts queued refreshes as well as immediate ones. Example: three
                            // bound arguments during such a merge give a count of 3, logged once
                            // with argumentCount 3.
                            forcedRefreshes++;
                        }
                        else
                        {
                            RefreshArgumentTypeConversion(arg, force: false);
                        }
                    }
                    if (forcedRefreshes > 0)
                    {
                        // Track to make sure we are not forcing it too many times (that would impact performance).
                        Logger.Log(
                            ServiceStudio.Common.Observability.LogLevel.Information,
                            "Forced type conversion refresh for merged parameter type change",
                            () => new TelemetryParameters { { "object", this }, { "argumentCount", forcedRefreshes } });
                    }
                }
            }

            /// <summary>
            /// Refreshes the argument's conversions, then the expression type of its value (if
            /// any), then invalidates its verify cache recursively, so verification sees the
            /// updated types.
            /// </summary>
            static void RefreshArgumentTypeConversion(Argument arg, bool force)
            {
                arg.RefreshTypeConversions(force);
                arg.Value?.UpdateExpressionType(false);
                arg.RecursiveInvalidateVerifyCache();
            }

            #endregion

            #region IFeedback overrides

            /// <summary>
            /// Also read-only when the parent's kind declares its child parameters read-only.
            /// </summary>
            public override bool IsReadOnly => base.IsReadOnly || GetParent().AbstractObjectKind.ChildrenParametersAreReadOnly;
            #endregion

            #region IObjectWithTypeProperty implementation
            /// <summary>
            /// This class exposes no type through IObjectWithTypeProperty; every member of that
            /// interface throws InvalidOperationException.
            /// </summary>
            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor => throw new InvalidOperationException();

            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata => throw new InvalidOperationException();

            AbstractType IObjectWithTypeProperty.Type { get => throw new InvalidOperationException(); set => throw new InvalidOperationException(); }

            global::BridaNia.Model.Plugins.TypeKind ServiceStudio.PluginAPI.Model.IInputParameter.Type => ((IObjectWithTypeProperty)this).Type?.UnderlyingType.AsPlugInTypeKind() ?? TypeKind.Null.AsPlugInTypeKind();
            #endregion

            /// <summary>
            /// The explicit cast throws InvalidCastException when AsScopeEntry returns an entry
            /// that isn't an IParameterScopeEntry.
            /// </summary>
            public IParameterScopeEntry AsParameterScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return (IParameterScopeEntry)AsScopeEntry(parent, context);
            }
        }
    }
}
