/*
 * Holds an expression whose value is typed by a reference to an AbstractType, plus a name-based
 * fallback (PreviousValue) that keeps a lost type's name so it can be bound again later.
 * SetExpressionType and SetPreviousExpressionTypeValue are the central writers: under the write
 * lock they record an undo field change, keep referer and named-reference registrations in step
 * with the fields, and raise a property update. The type is taken from the parent's required types
 * on init, and the import, merge, rename and refresh paths try to restore a missing type from the
 * stored name. Both fields are exposed to generic property code through paired descriptors and
 * persisted in binary and XML form.
 */
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Expressions
{
    public abstract partial class AbstractObjectExpression : AbstractExpression, IIntermediateObject,
        IObjectWithPropertiesReferedByName
    {
        /// <summary>
        /// Subclasses react to a new or internally changed type here; it is called from
        /// UpdateExpressionType, RefreshState and FixOnImport.
        /// </summary>
        protected abstract void HandleTypeChange();
        /// <summary>
        /// Referenced type; when assigned through SetExpressionType this object is added as a
        /// referer of it and removed from the old one.
        /// </summary>
        private AbstractType _expressionType;
        /// <summary>
        /// Name of a type whose reference was lost; while set through its setter it is registered
        /// with OwnerESpace as a named reference so a later rename can rebind it.
        /// </summary>
        private PreviousValue _previousExpressionTypeValue;
        /// <summary>
        /// Per-instance cache of the descriptor array built on first access to Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches, built lazily once and then shared by every instance.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Runs OnAfterInit so the type is derived from the parent's required types as soon as the
        /// object is created.
        /// </summary>
        internal AbstractObjectExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty)
            : base(parent, associatedProperty)
        {
            OnAfterInit();
        }

        /// <summary>
        /// Leaves both fields null; they are filled later by loading or by the setters.
        /// </summary>
        protected AbstractObjectExpression(ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Reads the type and then the previous value, the same order Serialize writes them after
        /// the base data.
        /// </summary>
        protected AbstractObjectExpression(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _expressionType);
            reader.Read(out _previousExpressionTypeValue);
        }

        #region Type
        
        /// <summary>
        /// Used by the undo recording to read and restore the raw field, bypassing the lock,
        /// referer and event handling of SetExpressionType.
        /// </summary>
        private static readonly Func<AbstractObjectExpression, AbstractType> _expressionTypeGetter =
            obj => obj._expressionType;

        private static readonly Action<AbstractObjectExpression, AbstractType> _expressionTypeSetter =
            (obj, val) => { obj._expressionType = val; };

        public AbstractType ExpressionType
        {
            get => _expressionType;
            // Goes through SetExpressionType with PropertyChanged, so clearing the type this way
            // never records a previous name.
            protected set => SetExpressionType(value, SetReason.PropertyChanged);
        }
        
        /// <summary>
        /// Does nothing when the same instance is set again. Otherwise it swaps referer
        /// registration from the old type to the new one. Only a ReferenceReplaced clear on a live
        /// object keeps the old type's name. Example: type T is deleted, ReplaceReferences passes
        /// null, so PreviousExpressionTypeValue becomes a PreviousValue built from T and Rebind can
        /// later restore it.
        /// </summary>
        private void SetExpressionType(AbstractType value, SetReason reason)
        {
            if (!ReferenceEquals(_expressionType, value))
            {
                EnterWriteLock();
                try
                {
                    var previousAbstractType = _expressionType;
                    // Called before the assignment, while the getter still returns the old type,
                    // so undo can restore it.
                    Operations.CreateChangeField(this, _expressionTypeGetter, _expressionTypeSetter,
                        ExpressionTypePropertyDescriptor.PropertyCSharpType);

                    _expressionType = value;
                    if (_expressionType != null)
                    {
                        _expressionType.AddReferer(this);
                    }

                    if (previousAbstractType != null)
                    {
                        previousAbstractType.RemoveReferer(this);
                    }

                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            IReferedByName oldReferenceName = previousAbstractType;
                            PreviousExpressionTypeValue = new PreviousValue(this, oldReferenceName);
                        }
                    }
                    else
                    {
                        // Any non-null type makes the stored name stale; clearing it also
                        // unregisters it from OwnerESpace through its setter.
                        PreviousExpressionTypeValue = null;
                    }

                    // Raised inside the lock, after both fields and registrations are consistent.
                    OnPropertyUpdate(ExpressionTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        public PreviousValue PreviousExpressionTypeValue
        {
            get => _previousExpressionTypeValue;
            protected set => SetPreviousExpressionTypeValue(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Keeps the OwnerESpace named-reference registry aligned with the field: the old name is
        /// unregistered before the undo record and assignment, and the new one is registered after.
        /// Passing the same instance is a no-op.
        /// </summary>
        private void SetPreviousExpressionTypeValue(PreviousValue value, SetReason reason)
        {
            if (!ReferenceEquals(_previousExpressionTypeValue, value))
            {
                EnterWriteLock();

                try
                {
                    if (_previousExpressionTypeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousExpressionTypeValue);
                    }

                    Operations.CreateChangeField(this, _previousExpressionTypeValueGetter,
                        _previousExpressionTypeValueSetter,
                        PreviousExpressionTypeValuePropertyDescriptor.PropertyCSharpType);

                    _previousExpressionTypeValue = value;

                    if (_previousExpressionTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousExpressionTypeValue);
                    }

                    OnPropertyUpdate(PreviousExpressionTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        internal override void NormalizeNewLines()
        {
            // Nothing to do here
        }

        public override bool IsAVariable => false;

        protected override void MergeWith(AbstractExpression other,
            Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
        }

        /// <summary>
        /// Builds a new wrapper on every call; a null type gives a wrapper around null.
        /// </summary>
        public override ExpressionTypeReference Type => new ExpressionTypeReference(ExpressionType);

        public override ExpressionElement RootExpressionElement => null;

        public override void OnAfterInit()
        {
            base.OnAfterInit();
            UpdateExpressionType();
        }

        /// <summary>
        /// The type only changes when the parent reports exactly one required type; with none or
        /// several, the current type is kept. The setter raises events only when the instance
        /// changes, so when the same type comes back but the caller says its contents may have
        /// changed, HandleTypeChange is called explicitly.
        /// </summary>
        public override void UpdateExpressionType(bool typeMayHaveChangedInternally = false)
        {
            var requiredTypes = GetParent().GetRequiredExpressionTypes(AssociatedProperty);
            if (requiredTypes?.SingleType is { } singleType)
            {
                var newRequiredType = singleType.Type;
                var oldAbstractType = ExpressionType;
                ExpressionType = newRequiredType;

                if (ReferenceEquals(newRequiredType, oldAbstractType) && typeMayHaveChangedInternally)
                {
                    HandleTypeChange();
                }
            }
        }

        /// <summary>
        /// Imported objects are skipped here because FixOnImport already calls HandleTypeChange for
        /// them.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
            Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(ExpressionTypePropertyMetadata) && reason != RefreshReason.ImportedObject)
            {
                HandleTypeChange();
            }
        }

        /// <summary>
        /// Calls HandleTypeChange unconditionally after the base import fix-up.
        /// </summary>
        internal override void FixOnImport(ServiceStudio.Import.Importer importer, IImportTarget target)
        {
            base.FixOnImport(importer, target);
            HandleTypeChange();
        }

        internal override void Reparse()
        {
            /* Nothing to do here */
        }

        #endregion
 
            
        #region Property

        /// <summary>
        /// Raw field accessors for undo recording of the previous value, mirroring the type
        /// accessors.
        /// </summary>
        private static readonly Func<AbstractObjectExpression, PreviousValue> _previousExpressionTypeValueGetter = 
            obj => obj._previousExpressionTypeValue;
        private static readonly Action<AbstractObjectExpression, PreviousValue> _previousExpressionTypeValueSetter = 
            (obj, val) => { obj._previousExpressionTypeValue = val; };

        public static readonly PropertyMetadata ExpressionTypePropertyMetadata =
            new PropertyMetadata(nameof(ExpressionType), null, false, string.Empty, false, false, false, false,
                false, false, true, false, false, false, false, false, false, true, null);

        public static readonly PropertyMetadata PreviousExpressionTypeValuePropertyMetadata =
            new PropertyMetadata(nameof(PreviousExpressionTypeValue), "", false, string.Empty, true, false, false,
                false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Ties the type to its previous-value property so shared reference-by-name code can read
        /// and write both; its setters use the public properties, so they pass through locking,
        /// undo and events.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractObjectExpression, AbstractType>
            ExpressionTypePropertyDescriptor =
                new ReferedByNamePropertyDescriptor<AbstractObjectExpression, AbstractType>(
                    new PropertyDescriptorInfo(PropertyType.Type, "ExpressionType", "ExpressionType", null, null, false, false, false, true, true, false, false, obj => null),
                    _ => ExpressionTypePropertyMetadata,
                    obj => obj.ExpressionType,
                    (obj, val) => obj.ExpressionType = val,
                    obj => obj.PreviousExpressionTypeValue,
                    (obj, val) => obj.PreviousExpressionTypeValue = val
                );

        /// <summary>
        /// Linked back to ExpressionTypePropertyDescriptor so the stored name is handled as the
        /// fallback of that reference.
        /// </summary>
        public static readonly PropertyDescriptor
            PreviousExpressionTypeValuePropertyDescriptor =
                new PreviousValuePropertyDescriptor<AbstractObjectExpression>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousExpressionTypeValue", "PreviousExpressionTypeValue", null, null, true, false, false, false, false, false, false, obj => null),
                    _ => PreviousExpressionTypeValuePropertyMetadata,
                    obj => obj.PreviousExpressionTypeValue,
                    ExpressionTypePropertyDescriptor);

        /// <summary>
        /// Built once per instance: the base descriptors followed by the type and previous-value
        /// descriptors.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties =>
            properties ??= Enumerable.ToArray(base.Properties.Concat([
                ExpressionTypePropertyDescriptor,
                PreviousExpressionTypeValuePropertyDescriptor
            ]));

        /// <summary>
        /// Matches the two local names exactly before deferring to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ExpressionTypePropertyDescriptor.Name)
            {
                return ExpressionTypePropertyDescriptor;
            }

            if (name == PreviousExpressionTypeValuePropertyDescriptor.Name)
            {
                return PreviousExpressionTypeValuePropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        #endregion
        
        #region Save & Load
        
        /// <summary>
        /// Each field is written only when the writer asks for its metadata; the cast picks the
        /// ISSSerializable overload for the type.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(ExpressionTypePropertyMetadata))
            {
                writer.Write((ISSSerializable)_expressionType);
            }

            if (writer.ShouldSerialize(PreviousExpressionTypeValuePropertyMetadata))
            {
                writer.Write(_previousExpressionTypeValue);
            }
        }

        /// <summary>
        /// Assigns the fields directly rather than through the setters, so loading creates no undo
        /// record, takes no lock and raises no update.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _expressionType = loader.LoadReference<AbstractType>(this, ExpressionTypePropertyMetadata);
            _previousExpressionTypeValue = loader.GetPreviousValue(PreviousExpressionTypeValuePropertyMetadata);
        }

        /// <summary>
        /// The reference is saved with the previous-value metadata alongside it. The previous name
        /// is written as its own attribute only when no type is bound, since a bound type makes the
        /// name redundant.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, ExpressionTypePropertyMetadata))
            {
                saver.SaveReference(this, ExpressionTypePropertyMetadata,
                    PreviousExpressionTypeValuePropertyMetadata, _expressionType == null ? null : _expressionType);
            }

            if (saver.ShouldSave(this, PreviousExpressionTypeValuePropertyMetadata))
            {
                if (_previousExpressionTypeValue != null && _expressionType == null)
                {
                    saver.AddAttribute(PreviousExpressionTypeValuePropertyMetadata,
                        _previousExpressionTypeValue);
                }
            }
        }

        #endregion
        
        #region References

        /// <summary>
        /// Acts only when the replaced object is the current type. A replacement that is not an
        /// AbstractType becomes null, and the ReferenceReplaced reason keeps the old type's name
        /// for rebinding.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_expressionType != null && ReferenceEquals(previousObject, _expressionType))
            {
                var newAbstractType = newObject as AbstractType;
                SetExpressionType(newAbstractType, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Asserts change tracking is off, then clears the field directly, with no undo record,
        /// event or referer removal.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_expressionType != null && ReferenceEquals(previousObject, _expressionType))
            {
                _expressionType = null;
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects => GetReferedObjects();

        /// <summary>
        /// Yields the base referred objects first, then the type if one is set.
        /// </summary>
        private IEnumerable<AbstractObject> GetReferedObjects()
        {
            foreach (var obj in base.ReferedObjects)
            {
                yield return obj;
            }

            if (_expressionType != null)
            {
                yield return _expressionType;
            }
        }
        
        #endregion

        #region PropertyRebind

        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            return Rebind(renamedObj);
        }

        /// <summary>
        /// Returns false only when the renamed object carries the stored name but cannot be bound;
        /// a name mismatch, or no stored name, returns true. Example: stored name "Order", renamed
        /// AbstractType named "order" (case ignored), its reference name matches the stored one and
        /// both validity checks pass, so it becomes the type and the stored name is cleared.
        /// </summary>
        protected virtual bool Rebind(IReferedByName renamedObj)
        {
            bool found = true;
            // Reference name and real name can differ, and both must match for a rebind.
            var referenceName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            var realName = renamedObj.AsAbstractObject.Name;

            if (PreviousExpressionTypeValue != null &&
                StringUtils.EqualsIgnoreCase(realName, PreviousExpressionTypeValue.PreviousName))
            {
                // A same-named object that is not a type cannot fill this property, so the rebind
                // fails.
                if (renamedObj is not AbstractType val)
                {
                    found = false;
                }
                else if (StringUtils.EqualsIgnoreCase(referenceName,
                             PreviousExpressionTypeValue.PreviousNameUsedInReference) &&
                         ExpressionTypePropertyDescriptor.IsValid(this, renamedObj) &&
                         IsValidValueForPropertyRebind(ExpressionTypePropertyDescriptor, renamedObj))
                {
                    ExpressionType = val;
                    PreviousExpressionTypeValue = null;
                }
                else
                {
                    found = false;
                }
            }

            return found;
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames => UnboundReferencesNames;

        /// <summary>
        /// Yields at most one name: the stored previous type name while it is set.
        /// </summary>
        protected virtual IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                if (PreviousExpressionTypeValue != null)
                {
                    yield return PreviousExpressionTypeValue.PreviousName;
                }
            }
        }

        #endregion
        
        #region Merge

        /// <summary>
        /// Raises updates only for the properties the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(ExpressionTypePropertyMetadata))
            {
                OnPropertyUpdate(ExpressionTypePropertyMetadata);
            }

            if (wasSet(PreviousExpressionTypeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousExpressionTypeValuePropertyMetadata);
            }
        }

        /// <summary>
        /// The previous value is copied from the foreign object first, and the type second. The
        /// foreign type is mapped to its local counterpart, and a zombie counterpart counts as
        /// missing.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            var foreignObject = (AbstractObjectExpression) Match.ForeignObject;

            if (Match.SkipProperty(PreviousExpressionTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousExpressionTypeValuePropertyMetadata);
            }
            else
            {
                SetPreviousExpressionTypeValue(foreignObject.PreviousExpressionTypeValue, SetReason.Merge);
            }

            if (Match.SkipProperty(ExpressionTypePropertyMetadata))
            {
                skippedProperties.Add(ExpressionTypePropertyMetadata);
            }
            else
            {
                var foreignExpressionType = foreignObject.ExpressionType;
                var localExpressionType = foreignExpressionType == null
                    ? null
                    : (AbstractType) MatchTree.ForeignToLocal(foreignExpressionType);

                if (localExpressionType is {IsZombie: true})
                {
                    localExpressionType = null;
                }

                // SetExpressionType with Merge does not record a name itself, so when the foreign
                // type has no live local match its name is kept here before the type is set to
                // null.
                if (localExpressionType == null && foreignExpressionType != null)
                {
                    IReferedByName refName = foreignExpressionType;
                    PreviousExpressionTypeValue = new PreviousValue(this, refName);
                }

                // A non-null local type that differs from the current one clears the previous
                // value copied above.
                SetExpressionType(localExpressionType, SetReason.Merge);
            }
        }

        #endregion

        #region RefreshState

        /// <summary>
        /// Only imported or merged objects with a stored name on a live object are resolved. A
        /// valid bound type just drops the name. Otherwise the type is looked up by the stored
        /// name: a hit binds it and drops the name; a miss registers the name so a later rename can
        /// bind it.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
            Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason is RefreshReason.ImportedObject or RefreshReason.MergedObject)
            {
                if (PreviousExpressionTypeValue != null && !IsZombie)
                {
                    if (ExpressionType != null)
                    {
                        if (ExpressionTypePropertyDescriptor.IsValid(this, ExpressionType))
                        {
                            PreviousExpressionTypeValue = null;
                        }
                        else
                        {
                            var newValue =
                                ExpressionTypePropertyDescriptor.GetValueByPreviousValue(this,
                                    PreviousExpressionTypeValue);
                            // When newValue is null the PropertyChanged setter leaves the stored
                            // name in place, which is why it is registered below.
                            ExpressionType = newValue;
                            if (newValue == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousExpressionTypeValue);
                            }
                            else //Found the object, we're done
                            {
                                PreviousExpressionTypeValue = null;
                            }
                        }
                    }
                    else
                    {
                        var newValue =
                            ExpressionTypePropertyDescriptor.GetValueByPreviousValue(this,
                                PreviousExpressionTypeValue);
                        ExpressionType = newValue;
                        if (newValue == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousExpressionTypeValue);
                        }
                        else //Found the object, we're done
                        {
                            PreviousExpressionTypeValue = null;
                        }
                    }
                }
            }
            
            if (reason is RefreshReason.ImportedObject or RefreshReason.MergedObject)
            {
                // Runs for every imported or merged object, whether or not a name was resolved
                // above.
                ExpressionTypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// The interface kind is the concrete subclass kind.
        /// </summary>
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind => AbstractObjectExpressionKind;

        public abstract AbstractObjectExpressionKind AbstractObjectExpressionKind { get; }

        /// <summary>
        /// Sealed so subclasses supply only AbstractObjectExpressionKind.
        /// </summary>
        public sealed override AbstractExpressionKind AbstractExpressionKind => AbstractObjectExpressionKind;

        /// <summary>
        /// Static and built once, so every instance shares the same single-entry list.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ??=
        [
            ExpressionTypePropertyDescriptor
        ];

        /// <summary>
        /// Built once under a lock on the class type. The inherited list is always empty here, so
        /// the collection holds the specific descriptors reordered by CustomizePropertiesOrder, and
        /// that order then holds for every instance.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractObjectExpression))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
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
        /// Always reports that it contributes properties, whatever the flag.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Adds no checks of its own beyond the base validation.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// Adds only a typed Owner accessor over the base scope entry.
        /// </summary>
        protected class AbstractObjectExpressionScopeEntry : AbstractExpressionScopeEntry
        {
            private AbstractObjectExpression Owner => (AbstractObjectExpression) OwnerObject;

            public AbstractObjectExpressionScopeEntry(ScopeEntry parent, AbstractObject context,
                AbstractObjectExpression owner) : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Adds only a typed Owner accessor; AddEntries contributes nothing beyond the base
        /// entries.
        /// </summary>
        protected class AbstractObjectExpressionScopeCache : AbstractExpressionScopeCache
        {
            private AbstractObjectExpression Owner => (AbstractObjectExpression) owner;

            public AbstractObjectExpressionScopeCache(AbstractObjectExpression owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
    }
}
