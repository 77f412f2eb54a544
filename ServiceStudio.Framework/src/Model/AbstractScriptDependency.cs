/*
 * Holds one reference from this object to an AbstractScript, plus a PreviousValue that keeps the
 * name of a lost reference so it can be rebound by name later. Normal writes go through
 * SetDependency and SetPreviousDependencyValue. Under the write lock, these record the field
 * change, keep the script's referer links and the espace's named-reference registry in step, and
 * raise a property update. Binary and XML serialization, merging, post-import refresh and rename
 * rebinding each try to turn a saved previous value back into a live script. Static descriptors
 * and lazily built lists expose both properties to the generic property machinery.
 */
#region

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using RuntimeCommon = BridaNia.RuntimeCommon;
using ModelMetadata = BridaNia.MetaModel;
using BridaNia.RuntimeCommon;

#endregion

namespace ServiceStudio.Model
{
    public abstract partial class AbstractScriptDependency : AbstractObject, IIntermediateObject, IObjectWithPropertiesReferedByName
    {
        /// <summary>
        /// Per-instance cache for Properties, built on the first read and then reused.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static lists shared by every instance and built lazily on first access. Only
        /// propertyCollection is built under a lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Properties

        /// <summary>
        /// The referenced script. It is null when nothing was chosen or after the reference was
        /// lost.
        /// </summary>
        private AbstractScript _dependency;
        /// <summary>
        /// Name data of a lost reference. SetDependency clears it whenever a non-null script is
        /// assigned.
        /// </summary>
        private PreviousValue _previousDependencyValue;

        /// <summary>
        /// Raw field accessors handed to Operations.CreateChangeField, so it reaches the field
        /// directly and does not go back through SetDependency.
        /// </summary>
        private static readonly Func<AbstractScriptDependency, AbstractScript> _dependencyGetter = obj => obj._dependency;
        private static readonly Action<AbstractScriptDependency, AbstractScript> _dependencySetter = (obj, val) => obj._dependency = val;

        private static readonly Func<AbstractScriptDependency, PreviousValue> _previousDependencyValueGetter = obj =>
                        obj._previousDependencyValue;

        private static readonly Action<AbstractScriptDependency, PreviousValue> _previousDependencyValueSetter = (obj, val) => obj._previousDependencyValue = val;

        /// <summary>
        /// Yields the base class's referred objects first, then the script if one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var obj in base.ReferedObjects)
                {
                    yield return obj;
                }
                if (_dependency != null)
                {
                    yield return _dependency;
                }
            }
        }

        /// <summary>
        /// The last lambda ignores its argument and always returns the singleton kind for Script.
        /// </summary>
        public static readonly PropertyMetadata DependencyPropertyMetadata = new PropertyMetadata(@"Dependency",
            "RequiredScript", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, obj => AbstractScriptKind<Script.Kind>.Instance);

        public static readonly PropertyMetadata PreviousDependencyValuePropertyMetadata = new PropertyMetadata(@"PreviousDependencyValue",
            "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);

        /// <summary>
        /// The descriptor's setters write through the public properties, not the fields, so edits
        /// made through the descriptor also get locking, change recording and referer bookkeeping.
        /// </summary>
        public static readonly ScriptDependencyPropertyDescriptor DependencyPropertyDescriptor = new ScriptDependencyPropertyDescriptor(
            info: new PropertyDescriptorInfo(
                propertyType: PropertyType.Dependency,
                @"Dependency",
                @"Required Script",
                null,
                null,
                false,
                false,
                false,
                true,
                true,
                false,
                false,
                obj => null,
                null),
            o => DependencyPropertyMetadata,
            obj =>
                        obj._dependency,
            (obj, val) =>
                        obj.Dependency = (AbstractScript) val, obj => obj._previousDependencyValue, (obj, val) => obj.PreviousDependencyValue = val);

        /// <summary>
        /// Passes DependencyPropertyDescriptor as its final argument, linking this previous-value
        /// descriptor to the reference it shadows.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractScriptDependency> PreviousDependencyValuePropertyDescriptor =
            new PreviousValuePropertyDescriptor<AbstractScriptDependency>(
            info: new PropertyDescriptorInfo(
                propertyType: PropertyType.PreviousDependencyValue,
                @"PreviousDependencyValue",
                @"PreviousDependencyValue",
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
                null),
            o => PreviousDependencyValuePropertyMetadata,
            obj =>
                        obj._previousDependencyValue,
            DependencyPropertyDescriptor);

        public AbstractScript Dependency
        {
            get
            {
                return _dependency;
            }

            set
            {
                // Uses the PropertyChanged reason. Setting null this way drops the script without
                // saving a PreviousValue; only ReferenceReplaced saves one.
                SetDependency(value, SetReason.PropertyChanged);
            }
        }

        public PreviousValue PreviousDependencyValue
        {
            get
            {
                return _previousDependencyValue;
            }
            // Protected, so outside code changes the previous value only through the reference,
            // merge and rebind logic here.
            protected set
            {
                SetPreviousDependencyValue(value, SetReason.PropertyChanged);
            }
        }

        private void SetDependency(AbstractScript value, SetReason reason)
        {
            // Reference equality check: assigning the same script takes no lock, records no change
            // and raises no update.
            if (_dependency == value)
            {
                return;
            }

            EnterWriteLock();

            try
            {
                var prevValue = _dependency;
                // Called before the assignment, while the getter still returns the old script.
                Operations.CreateChangeField(this, _dependencyGetter, _dependencySetter, DependencyPropertyDescriptor.PropertyCSharpType);

                _dependency = value;
                // The new script gains this object as a referer, then the old one loses it. The
                // early return ensures the two are never the same object.
                if (_dependency != null)
                {
                    _dependency.AddReferer(this);
                }

                if (prevValue != null)
                {
                    prevValue.RemoveReferer(this);
                }

                // Example: ReplaceReferences swaps the script for a non-script object, so value is
                // null with ReferenceReplaced; the old script's name is saved unless this object
                // is a zombie. A null set with PropertyChanged or Merge leaves any existing
                // previous value as it is, while a non-null set always clears it.
                if (value == null)
                {
                    if (reason == SetReason.ReferenceReplaced && !IsZombie)
                    {
                        // prevValue cannot be null here, because the early return rules out a
                        // null-to-null change.
                        IReferedByName referenceToBeSaved = prevValue;
                        PreviousDependencyValue = new PreviousValue(this, referenceToBeSaved);
                    }
                }
                else
                {
                    PreviousDependencyValue = null;
                }

                OnPropertyUpdate(DependencyPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        private void SetPreviousDependencyValue(PreviousValue value, SetReason reason)
        {
            if (_previousDependencyValue == value)
            {
                return;
            }

            EnterWriteLock();

            try
            {
                // The old value is unregistered from the espace before the field is overwritten,
                // and the new one is registered after. The registry therefore holds at most the
                // current previous value for this object.
                if (_previousDependencyValue != null)
                {
                    OwnerESpace.UnregisterNamedReference(this, _previousDependencyValue);
                }

                Operations.CreateChangeField(this, _previousDependencyValueGetter, _previousDependencyValueSetter, PreviousDependencyValuePropertyDescriptor.PropertyCSharpType);

                _previousDependencyValue = value;
                if (_previousDependencyValue != null)
                {
                    OwnerESpace.RegisterNamedReference(this, _previousDependencyValue);
                }

                OnPropertyUpdate(PreviousDependencyValuePropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Appends the two descriptors to the base list and takes a ToArray snapshot, so
                // later reads return the same array.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        DependencyPropertyDescriptor, PreviousDependencyValuePropertyDescriptor
                    }).ToArray();
                }

                return properties;
            }
        }

        /// <summary>
        /// Checks the two local names first and falls back to the base lookup for anything else.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == DependencyPropertyDescriptor.Name)
            {
                return DependencyPropertyDescriptor;
            }

            if (name == PreviousDependencyValuePropertyDescriptor.Name)
            {
                return PreviousDependencyValuePropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // Only the reference is checked as mandatory. A saved previous value does not satisfy
            // this check.
            DependencyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region Scope

        protected class AbstractScriptDependencyScopeCache : AbstractObjectScopeCache
        {
            private AbstractScriptDependency Owner
            {
                get
                {
                    return (AbstractScriptDependency)owner;
                }
            }

            public AbstractScriptDependencyScopeCache(AbstractScriptDependency owner) : base(owner)
            {
            }

            /// <summary>
            /// Adds no scope entries beyond those of the base cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractScriptDependencyScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractScriptDependency Owner
            {
                get
                {
                    return (AbstractScriptDependency)OwnerObject;
                }
            }

            public AbstractScriptDependencyScopeEntry(ScopeEntry parent, AbstractObject context, AbstractScriptDependency owner) : base(parent, context, owner)
            {
            }
        }

        #endregion

        protected AbstractScriptDependency(AbstractObject parent) : base(parent)
        {
            // Takes and releases the write lock around an empty body, matching the other
            // parent-taking constructors.
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractScriptDependency(ObjectKey key) : base(key)
        {
        }


        /// <summary>
        /// Reads in the same order Serialize writes. The fields are assigned directly, so no
        /// referer link or named-reference registration is made here.
        /// </summary>
        protected AbstractScriptDependency(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _dependency);
            reader.Read(out _previousDependencyValue);
        }

        /// <summary>
        /// Each field is written only when the writer's ShouldSerialize accepts its metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(DependencyPropertyMetadata))
            {
                writer.Write(_dependency);
            }
            if (writer.ShouldSerialize(PreviousDependencyValuePropertyMetadata))
            {
                writer.Write(_previousDependencyValue);
            }
        }

        #region XML methods

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Loads straight into the fields, bypassing the setters and their lock, change
            // recording and referer bookkeeping.
            _dependency = loader.LoadReference<AbstractScript>(this, DependencyPropertyMetadata);
            _previousDependencyValue = loader.GetPreviousValue(PreviousDependencyValuePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, DependencyPropertyMetadata))
            {
                // Both metadata objects go to SaveReference, so the saver sees the reference
                // together with its previous-value property.
                saver.SaveReference(this, DependencyPropertyMetadata, PreviousDependencyValuePropertyMetadata, _dependency == null ? null : (AbstractScript)_dependency);
            }
            if (saver.ShouldSave(this, PreviousDependencyValuePropertyMetadata))
            {
                // The previous value is written as an attribute only while the reference is
                // unresolved, meaning a saved name exists and no live script is set.
                if (_previousDependencyValue != null && _dependency == null)
                {
                    saver.AddAttribute(PreviousDependencyValuePropertyMetadata, _previousDependencyValue);
                }
            }
        }

        #endregion

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // Acts only when the replaced object is the current script. If newObject is not an
            // AbstractScript, the cast yields null, and SetDependency clears the reference and
            // saves the old name.
            if (_dependency != null && previousObject == _dependency)
            {
                var newValue = newObject as AbstractScript;
                SetDependency(newValue, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Asserts that change tracking is off, then clears the field directly. No change
            // record, referer removal or previous value is made.
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_dependency != null && previousObject == _dependency)
            {
                _dependency = null;
            }
        }

        /// <summary>
        /// Explicit interface entry point that forwards to the overridable Rebind.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            return Rebind(renamedObj);
        }

        /// <summary>
        /// Returns true when there is no previous value, when the renamed object's name differs
        /// from the saved name, or when rebinding succeeds. Returns false when the names match but
        /// the object is not a script, the name used in the reference differs, or a validity check
        /// fails.
        /// </summary>
        protected virtual bool Rebind(IReferedByName renamedObj)
        {
            bool rebinded = true;
            // The name by which the renamed object is referred to from this object, compared below
            // with the saved one.
            string nameUsedInRef = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string renamedObjName = renamedObj.AsAbstractObject.Name;

            if (PreviousDependencyValue != null)
            {
                // Names are compared without regard to case. For example, a renamed object called
                // "calc" matches a saved name "Calc".
                if (RuntimeCommon.StringUtils.EqualsIgnoreCase(renamedObjName, PreviousDependencyValue.PreviousName))
                {
                    var rebindedValue = renamedObj as AbstractScript;
                    if (rebindedValue == null)
                    {
                        rebinded = false;
                    }
                    else if (RuntimeCommon.StringUtils.EqualsIgnoreCase(nameUsedInRef, PreviousDependencyValue.PreviousNameUsedInReference)
                                    && DependencyPropertyDescriptor.IsValid(this, renamedObj)
                        && IsValidValueForPropertyRebind(DependencyPropertyDescriptor,
                        renamedObj))
                    {
                        // Setting a non-null Dependency already clears the previous value inside
                        // SetDependency. The next line then finds it null and returns early.
                        Dependency = rebindedValue;
                        PreviousDependencyValue = null;
                    }
                    else
                    {
                        rebinded = false;
                    }
                }
            }
            return rebinded;
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                return UnboundReferencesNames;
            }
        }

        /// <summary>
        /// Yields at most one name: the saved previous name, while the reference stays unresolved.
        /// </summary>
        protected virtual IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                if (PreviousDependencyValue != null)
                {
                    yield return PreviousDependencyValue.PreviousName;
                }
            }
        }

        /// <summary>
        /// Raises a property update for each of the two properties the merge marked as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(DependencyPropertyMetadata))
            {
                OnPropertyUpdate(DependencyPropertyMetadata);
            }
            if (wasSet(PreviousDependencyValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousDependencyValuePropertyMetadata);
            }
        }

        /// <summary>
        /// The previous value is merged before the reference. The reference step can then replace
        /// it: if the foreign script has no live local counterpart, its name is saved as a new
        /// PreviousValue, and the following SetDependency(null, Merge) keeps it.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignSelf = (AbstractScriptDependency)Match.ForeignObject;
            if (Match.SkipProperty(PreviousDependencyValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousDependencyValuePropertyMetadata);
            }
            else
            {
                SetPreviousDependencyValue(foreignSelf.PreviousDependencyValue, SetReason.Merge);
            }
            if (Match.SkipProperty(DependencyPropertyMetadata))
            {
                skippedProperties.Add(DependencyPropertyMetadata);
            }
            else
            {
                AbstractScript value = foreignSelf.Dependency;
                // Maps the foreign script to its local counterpart. A zombie counterpart is
                // treated as missing.
                AbstractScript newValue = value == null ? null : (AbstractScript)MatchTree.ForeignToLocal(value);
                if (newValue != null && newValue.IsZombie)
                {
                    newValue = null;
                }
                if (newValue == null && value != null)
                {
                    IReferedByName refToSave = value;
                    PreviousDependencyValue = new PreviousValue(this, refToSave);
                }
                SetDependency(newValue, SetReason.Merge);
            }
        }

        /// <summary>
        /// After an import or merge, a pending previous value is settled if this object is not a
        /// zombie. A valid current script discards it. Otherwise the descriptor looks up a script
        /// by the saved value: on success the saved value is cleared, and on failure it is
        /// registered for later rename rebinding.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) &&
                    PreviousDependencyValue != null && !IsZombie)
            {
                if (Dependency != null)
                {
                    if (DependencyPropertyDescriptor.IsValid(this, Dependency))
                    {
                        PreviousDependencyValue = null;
                    }
                    else
                    {
                        // Setting Dependency to null here uses PropertyChanged, so the existing
                        // previous value survives for the registration below.
                        Dependency = (AbstractScript)DependencyPropertyDescriptor.GetValueByPreviousValue(this, PreviousDependencyValue);
                        if (Dependency == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousDependencyValue);
                        }
                        else
                        {
                            PreviousDependencyValue = null;
                        }
                    }
                }
                else
                {
                    Dependency = (AbstractScript)DependencyPropertyDescriptor.GetValueByPreviousValue(this, PreviousDependencyValue);
                    if (Dependency == null)
                    {
                        OwnerESpace.RegisterNamedReference(this, PreviousDependencyValue);
                    }
                    else
                    {
                        PreviousDependencyValue = null;
                    }
                }
            }
            // Coercion runs after every import or merge, even when no previous value was pending.
            if (reason == RefreshReason.MergedObject || reason == RefreshReason.ImportedObject)
            {
                DependencyPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built without a lock. It holds only the reference descriptor, not the
                // previous-value descriptor.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        DependencyPropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object serializes the first build across instances.
                // inheritedProperties starts as an empty list, so the collection is this class's
                // specific properties in the order set by CustomizePropertiesOrder.
                lock (typeof(AbstractScriptDependency))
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
        /// Always contributes properties, whatever the flag.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }

        protected override MergeId InnerGetMergeId()
        {
            // With a script set, the merge id is built from that script's merge id as a one-item
            // sequence. Without one, the base id is used.
            return Dependency == null ? base.InnerGetMergeId() : new MergeId(this, RuntimeCommon.CollectionsExtensions.ToEnumerable(Dependency.GetMergeId()));
        }

        public override string DisplayName
        {
            get
            {
                // Shows the referenced script's display name when one is set, otherwise the base
                // display name.
                return Dependency == null ? base.DisplayName : Dependency.DisplayName;
            }
        }

        #region AbstractObjectKind

        public abstract AbstractScriptDependencyKind AbstractScriptDependencyKind { get; }

        /// <summary>
        /// Sealed, so the object kind is always the subclass's AbstractScriptDependencyKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractScriptDependencyKind;
            }
        }

        #endregion

        /// <summary>
        /// The intermediate-object kind is the same value as the object kind.
        /// </summary>
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get
            {
                return AbstractScriptDependencyKind;
            }
        }
    }
}
