/*
 * Models a style sheet element that holds a block of CSS text in Value, four author and merger
 * audit fields, and a Metadata child sequence. The nested Kind supplies the kind-level property
 * and child lists, the tag and display names, and the factories. It also restricts parents to an
 * ESpace, a Theme or a NewRuntime Theme. Every scalar write goes through a private SetX method
 * that normalizes strings, compares with the stored value, and on a real change takes the write
 * lock, records the change and raises a property update. Fields are filled by XML attribute and
 * element loading, by the binary undo constructor, or by merge. They are written back by Serialize
 * and the XML save methods in matching order. The style-sheet hooks treat Value as the only CSS
 * source, with empty user and generated values and no exposed CSS classes.
 */
namespace ServiceStudio.Model {
    using System;
    using C5;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using GoldParser;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Common;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Serialization;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.MetaModel.Enumerations;

    
    public sealed partial class InvisibleWebStyleSheet {
        public sealed partial class Kind : AbstractStyleSheetKind<Kind> {
        
            #region Properties
            /// <summary>
            /// Yields each scalar property's descriptor paired with its metadata, in the same order
            /// the instance-level Properties list, Serialize and the merge code use. Being an
            /// iterator, it builds a fresh sequence on every enumeration.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> Properties { get {
                yield return Pair.Create((PropertyDescriptor)ValuePropertyDescriptor, ValuePropertyMetadata);
                yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
            }}
            #endregion

            #region RuntimeProperties
            /// <summary>
            /// This kind has no runtime properties: the getter always returns an empty sequence.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
            #endregion

            #region Children
            /// <summary>
            /// Only Metadata is listed at kind level, whereas the instance's ChildCollections also
            /// yields TextResourcesCollectionMetadata ahead of it.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children { get {
                yield return MetadataCollectionMetadata;
            }}
            #endregion
        }
    }
}
namespace ServiceStudio.Model {
    using System;
    using C5;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using GoldParser;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Common;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation.Keys;
    
    public sealed partial class InvisibleWebStyleSheet : AbstractStyleSheet, IReferenceableElement, IParent<AbstractMetadata> {
        /// <summary>
        /// Per-instance cache of base plus own property descriptors, built on the first read of
        /// Properties and reused afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// Shared by all instances and filled lazily by SpecificPropertyCollection on its first
        /// read.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Every instance returns the same singleton Kind object.
        /// </summary>
        public sealed override AbstractStyleSheetKind AbstractStyleSheetKind { get {
            return AbstractStyleSheetKind<Kind>.Instance;
        }}

        /// <summary>
        /// The text passes through StringUtils.FixEmptyStringAndNormalizeNewLines first, so the
        /// comparison below is made against the normalized form. Two inputs that normalize to the
        /// same string therefore produce no change and no event. The reason argument is not read
        /// here; the Value setter passes PropertyChanged and the merge code passes Merge.
        /// </summary>
        private void SetValue(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            

            // Only a real change takes the write lock, records the change and raises an update;
            // assigning an equal value is a no-op.
            if (_value != value) {
                EnterWriteLock();
                try {
                    // Called before the assignment, so at that moment _valueGetter still reads the
                    // old value. Moving it after the assignment would make the recorded change see
                    // the new value instead.
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    // The update is raised while the write lock is still held, after the field
                    // already holds the new value.
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
                finally {
                    // Runs even if recording or notification throws, so the lock is never left
                    // held; the field may already be assigned at that point.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetValue, but the string goes through FixEmptyStringAndRemoveNewLines
        /// instead of the newline-normalizing call that only Value uses.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            

            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same normalize, compare, lock, record and notify sequence as SetCreatedBy, applied to
        /// _lastModifiedBy.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            

            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Dates get no normalization. DateTime equality compares ticks only and ignores Kind, so a
        /// UTC and a Local value with the same ticks count as equal and raise no update.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            

            if (_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same single-line string handling as SetCreatedBy, applied to _lastMergedBy.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            

            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same tick-based comparison as SetLastModifiedDate, applied to _lastMergedDate.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            

            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        #region Fields

        /// <summary>
        /// Backing fields read directly by the getters, serializers and savers. The load methods
        /// assign them directly, bypassing the SetX methods, so loading records no change and
        /// raises no update.
        /// </summary>
        private string _value;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;

        /// <summary>
        /// Static getter and setter pairs give Operations.CreateChangeField a way to read and write
        /// one specific field on a given instance. Each pair must target the same field as the SetX
        /// method that passes it.
        /// </summary>
        private static readonly Func<InvisibleWebStyleSheet, string> _valueGetter = obj => obj._value;
        private static readonly Action<InvisibleWebStyleSheet, string> _valueSetter = (obj, val) => obj._value = val;
        private static readonly Func<InvisibleWebStyleSheet, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<InvisibleWebStyleSheet, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        private static readonly Func<InvisibleWebStyleSheet, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<InvisibleWebStyleSheet, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        private static readonly Func<InvisibleWebStyleSheet, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<InvisibleWebStyleSheet, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        private static readonly Func<InvisibleWebStyleSheet, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<InvisibleWebStyleSheet, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        private static readonly Func<InvisibleWebStyleSheet, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<InvisibleWebStyleSheet, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        #endregion

        #region Properties description

        #region Value

        /// <summary>
        /// Ties the Value property to its metadata and to the public accessor, so a write through
        /// the descriptor lands in SetValue with SetReason.PropertyChanged. The default-value
        /// lambda yields default(string), that is null.
        /// </summary>
        public static readonly StyleSheetPropertyDescriptor<InvisibleWebStyleSheet> ValuePropertyDescriptor = new StyleSheetPropertyDescriptor<InvisibleWebStyleSheet>(
                        new PropertyDescriptorInfo(PropertyType.String, "Value", "Style Sheet", "ServiceStudio.Framework/Images/CSS.ico", null, false, false, false, true, true, false, false, obj => default(string)),
                        o => ValuePropertyMetadata,
                        obj => obj.Value,
                        (obj, val) => obj.Value = val                        , false
                    );
        /// <summary>
        /// Metadata object used as the key for ShouldSerialize and ShouldSave checks, for XML load
        /// and save as an element, for merge skipping and for update events. Its arguments are
        /// positional.
        /// </summary>
        public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata(
                "Value",
                "Value", // MetaModelPropertyName
                false,
                string.Empty,
                false, false, false, false, false, false, false,
                false, false, false, false, false, false, true,
                null
            );

        #endregion

        #region CreatedBy

        /// <summary>
        /// Descriptor typed as PropertyType.CreatedBy; writes through it route into SetCreatedBy
        /// and the single-line normalization.
        /// </summary>
        public static readonly StringPropertyDescriptor<InvisibleWebStyleSheet> CreatedByPropertyDescriptor = new StringPropertyDescriptor<InvisibleWebStyleSheet>(
                        new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => default(string)),
                        o => CreatedByPropertyMetadata,
                        obj => obj.CreatedBy,
                        (obj, val) => obj.CreatedBy = val                        , false
                    );
        /// <summary>
        /// Differs from the other four audit metadata objects only in the third argument, which is
        /// false here and true for LastModifiedBy, LastModifiedDate, LastMergedBy and
        /// LastMergedDate.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
                "CreatedBy",
                "CreatedBy", // MetaModelPropertyName
                false,
                string.Empty,
                false, false, false, false, true, false, true,
                false, true, false, false, false, false, true,
                null
            );

        #endregion

        #region LastModifiedBy

        /// <summary>
        /// Same shape as the CreatedBy descriptor, routed through LastModifiedBy and
        /// SetLastModifiedBy.
        /// </summary>
        public static readonly StringPropertyDescriptor<InvisibleWebStyleSheet> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<InvisibleWebStyleSheet>(
                        new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => default(string)),
                        o => LastModifiedByPropertyMetadata,
                        obj => obj.LastModifiedBy,
                        (obj, val) => obj.LastModifiedBy = val                        , false
                    );
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
                "LastModifiedBy",
                "LastModifiedBy", // MetaModelPropertyName
                true,
                string.Empty,
                false, false, false, false, true, false, true,
                false, true, false, false, false, false, true,
                null
            );

        #endregion

        #region LastModifiedDate

        /// <summary>
        /// DateTime descriptor whose default-value lambda returns default(DateTime); writes go to
        /// SetLastModifiedDate.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<InvisibleWebStyleSheet> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<InvisibleWebStyleSheet>(
                        new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime)),
                        o => LastModifiedDatePropertyMetadata,
                        obj => obj.LastModifiedDate,
                        (obj, val) => obj.LastModifiedDate = val
                    );
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
                "LastModifiedDate",
                "LastModifiedDate", // MetaModelPropertyName
                true,
                string.Empty,
                false, false, false, false, true, false, true,
                false, true, false, false, false, false, true,
                null
            );

        #endregion

        #region LastMergedBy

        /// <summary>
        /// String descriptor for LastMergedBy, which is also written by MergeRegularProperties when
        /// the merge does not skip it.
        /// </summary>
        public static readonly StringPropertyDescriptor<InvisibleWebStyleSheet> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<InvisibleWebStyleSheet>(
                        new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => default(string)),
                        o => LastMergedByPropertyMetadata,
                        obj => obj.LastMergedBy,
                        (obj, val) => obj.LastMergedBy = val                        , false
                    );
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
                "LastMergedBy",
                "LastMergedBy", // MetaModelPropertyName
                true,
                string.Empty,
                false, false, false, false, true, false, true,
                false, true, false, false, false, false, true,
                null
            );

        #endregion

        #region LastMergedDate

        /// <summary>
        /// DateTime descriptor for LastMergedDate; writes go to SetLastMergedDate.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<InvisibleWebStyleSheet> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<InvisibleWebStyleSheet>(
                        new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime)),
                        o => LastMergedDatePropertyMetadata,
                        obj => obj.LastMergedDate,
                        (obj, val) => obj.LastMergedDate = val
                    );
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
                "LastMergedDate",
                "LastMergedDate", // MetaModelPropertyName
                true,
                string.Empty,
                false, false, false, false, true, false, true,
                false, true, false, false, false, false, true,
                null
            );

        #endregion

        #endregion

        #region Value

        /// <summary>
        /// Reads return the stored field as is. Writes pass through SetValue, so reading right
        /// after a write may return the normalized form rather than the exact string assigned.
        /// </summary>
        public string Value { 
            get {
                return _value;
            }
            set {
                SetValue(value, SetReason.PropertyChanged);
            }
        }

        #endregion
        #region CreatedBy

        /// <summary>
        /// The setter strips the value through SetCreatedBy, so a multi-line input is not stored
        /// verbatim.
        /// </summary>
        public string CreatedBy { 
            get {
                return _createdBy;
            }
            set {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion
        #region LastModifiedBy

        public string LastModifiedBy { 
            get {
                return _lastModifiedBy;
            }
            set {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion
        #region LastModifiedDate

        /// <summary>
        /// The date is stored unchanged; only the equality check in SetLastModifiedDate can
        /// suppress the write.
        /// </summary>
        public DateTime LastModifiedDate { 
            get {
                return _lastModifiedDate;
            }
            set {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }

        #endregion
        #region LastMergedBy

        /// <summary>
        /// Uses the same single-line normalization as the other author fields.
        /// </summary>
        public string LastMergedBy { 
            get {
                return _lastMergedBy;
            }
            set {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion
        #region LastMergedDate

        /// <summary>
        /// Written by the public setter and by MergeRegularProperties through SetLastMergedDate.
        /// </summary>
        public DateTime LastMergedDate { 
            get {
                return _lastMergedDate;
            }
            set {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }

        #endregion
        #region InvisibleWebStyleSheet+Kind

        public sealed partial class Kind : AbstractStyleSheetKind<Kind>
            {
                #region TagName
            public override string TagName { get {
                return "InvisibleWebStyleSheet";
            }}
            #endregion

                // Display Name
                public override string DisplayName { get {
                    return "Invisible Style Sheet";
                }}

                public override bool ExcludeFromAutoDoc { get {
                    return true;
                }}

                /// <summary>
                /// The loader and merge factories both use the private key-only constructor, which
                /// skips OnAfterInit and the write lock that the parent-based constructor uses.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new InvisibleWebStyleSheet(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new InvisibleWebStyleSheet(key);
                }

                // Is Allowed In Kind
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Requires both the base check and a parent kind that is exactly one of three
                    // singletons: ESpace, Theme or the NewRuntime Theme. A parent of any other
                    // kind is refused even when BaseIsAllowedInKind passes. This matches the three
                    // typed public constructors.
                    return
                        BaseIsAllowedInKind(parentKind)
                        && (parentKind == Model.AbstractObjectKind<ESpace.Kind>.Instance || parentKind == Model.AbstractThemeKind<Theme.Kind>.Instance || parentKind == ServiceStudio.Model.NewRuntime.AbstractThemeKind<ServiceStudio.Model.NewRuntime.Theme.Kind>.Instance);
                }

                // Traits

                public override bool IsShownInESpaceDiffTree { get {
                    return false;
                }}


                /// <summary>
                /// Each sheet counts as its own compilation unit, classed as CSS by the property
                /// below.
                /// </summary>
                public override bool IsCompilationUnit { get {
                    return true;
                }}

                public override SoftwareUnitClass SoftwareUnitClass { get {
                    return SoftwareUnitClass.CSS;
                }}
            }
        #endregion InvisibleWebStyleSheet+Kind

        #region Parent
        /// <summary>
        /// Casts the untyped parent. A null parent comes back as null, and a parent that does not
        /// implement IParent&lt;InvisibleWebStyleSheet&gt; throws InvalidCastException.
        /// </summary>
        public IParent<InvisibleWebStyleSheet> Parent { get {
            return (IParent<InvisibleWebStyleSheet>)GetParent();
        }}

        /// <summary>
        /// Hides the base member with the typed sequence. The private setter compares by reference
        /// and records a field change only when a different sequence object is assigned. Unlike the
        /// scalar setters it takes no lock and raises no update; AddChild raises the collection
        /// event itself.
        /// </summary>
        public new ISSSequence<AbstractMetadata> Metadata { get {
            return _metadata;
        } private set {
            if (_metadata != value) {
                Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                _metadata = value;
            }
        }}
        #endregion

        #region Accessor Methods
        #region Execute
        
        public sealed override void Execute(ParentDependentAction action)
        {
            // The action receives the typed parent together with this object; the same cast rules
            // as Parent apply.
            action.Execute((IParent<InvisibleWebStyleSheet>)GetParent(), this);
        }
        #endregion

        #region IsUserVisible
        /// <summary>
        /// Always hidden from the user; PropertyIsUserVisible below likewise hides every property.
        /// </summary>
        public override bool IsUserVisible { get {
            return false;
        }}
        #endregion
        #endregion

        #region Accept
        /// <summary>
        /// Double dispatch: overload resolution picks the visitor's Visit method for
        /// InvisibleWebStyleSheet.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Lets a recursive visitor run its InvisibleWebStyleSheet-specific entry hook; its result
        /// decides how the walk continues.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Counterpart of the entry hook, called when the recursive visitor leaves this object.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Built once per instance: base descriptors come first, followed by the six own
        /// descriptors. ToArray materializes the list so later reads do not re-enumerate
        /// base.Properties.
        /// </summary>
        public override IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties { get {
            if(properties == null) {
                properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                ValuePropertyDescriptor,
                CreatedByPropertyDescriptor,
                LastModifiedByPropertyDescriptor,
                LastModifiedDatePropertyDescriptor,
                LastMergedByPropertyDescriptor,
                LastMergedDatePropertyDescriptor}).ToArray();
            }
            return properties;
        }}

        /// <summary>
        /// Checks own descriptors in the same order as Properties, then falls back to the base.
        /// Names are compared with string ==, which is ordinal and case-sensitive: "Value" returns
        /// ValuePropertyDescriptor, while "value" goes to the base lookup.
        /// </summary>
        public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            if(name == ValuePropertyDescriptor.Name) { return ValuePropertyDescriptor; }
            if(name == CreatedByPropertyDescriptor.Name) { return CreatedByPropertyDescriptor; }
            if(name == LastModifiedByPropertyDescriptor.Name) { return LastModifiedByPropertyDescriptor; }
            if(name == LastModifiedDatePropertyDescriptor.Name) { return LastModifiedDatePropertyDescriptor; }
            if(name == LastMergedByPropertyDescriptor.Name) { return LastMergedByPropertyDescriptor; }
            if(name == LastMergedDatePropertyDescriptor.Name) { return LastMergedDatePropertyDescriptor; }
            return base.GetPropertyByName(name);
        }
        #endregion

        #region ESpace element searching

        /// <summary>
        /// Only IIntermediateObject is routed to the Metadata collection. Any other type yields
        /// nothing after CheckIfTypeIsInTypesForESpaceElementSelector runs. Because this is an
        /// iterator, neither branch, including that check, runs until the result is enumerated.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            //Also call a CheckIfTypeIsInTypesForESpaceElementSelector in the end so we always throw an exception if the Type is not mapped.

            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gives the same answer as the recursive variant, because Metadata is the only collection
        /// here and IIntermediateObject the only type routed to it.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            //Also call a CheckIfTypeIsInTypesForESpaceElementSelector in the end so we always throw an exception if the Type is not mapped.

            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion

        #region Collections

        #region Metadata

        /// <summary>
        /// Metadata
        /// </summary>
        internal ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Accessor pair handed to CreateChangeField by the Metadata setter, in the same way as the
        /// scalar field pairs.
        /// </summary>
        private static readonly Func<InvisibleWebStyleSheet, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<InvisibleWebStyleSheet, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// The base ordering merge runs first, then Metadata is reordered to follow the matched
        /// foreign object. Match must be set: the null-forgiving operator only silences the
        /// compiler. A ChildMoved update is raised only when the collection is not skipped,
        /// Metadata is non-null and MergeOrderWith returns true.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The cast throws InvalidCastException if the match pairs this object with one of a
            // different class.
            var foreignObject = (InvisibleWebStyleSheet)Match!.ForeignObject;

            // Metadata
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null &&
                Metadata.MergeOrderWith(foreignObject.Metadata))
            {
                OnCollectionUpdate(
                    MetadataCollectionMetadata,
                    UpdateReason.ChildMoved,
                    null, // originalChangeMetadata
                    null  // originalChangeMetadataOwner
                    );
            }
        }

        #endregion

        #endregion

        #region Collections metadata
        /// <summary>
        /// Describes the Metadata collection under CollectionIndex.Metadata with
        /// AbstractMetadataKind as its child kind type; the other flags are passed positionally and
        /// shared by every lookup that returns this object.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false,
                typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// TextResourcesCollectionMetadata comes from outside this class and is listed before
        /// Metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections { get {
            yield return TextResourcesCollectionMetadata;
            yield return MetadataCollectionMetadata;
        }}

        /// <summary>
        /// For Metadata, the child kind must be an AbstractMetadataKind and must itself allow this
        /// object as parent. A metadata kind that rejects this parent is refused. Other indexes are
        /// decided by the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata) {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        #endregion Collections metadata

        #region Get Collection
        /// <summary>
        /// Returns the live Metadata sequence, which is the shared empty sequence until something
        /// initializes it. skipUnloadedObjects only matters for the base collections.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            #region Metadata

            if (collectionIndex == CollectionIndex.Metadata) {
                return _metadata;
            }

            #endregion
            
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        #endregion
        
        #region InitializeCollectionDuringLoad
        /// <summary>
        /// Prepares Metadata for loading. It first asserts that the field is still the read-only
        /// empty sequence, or, when the feature flag allows it, a sequence that may legitimately
        /// hold system objects. It then gives the field a writable sequence of the right size and
        /// returns without calling the base.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            #region Metadata

            if (collectionIndex == CollectionIndex.Metadata) {
                // With CollectionsContainingSystemObjectAreNotReadOnly on, a writable collection
                // is accepted only if this index may contain system objects; with it off, the
                // sequence must still be read-only.
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                //It's possible to have the collection already non-read only if a secondary load contains additional child objects
                //But we are sure that the previous values for the collection are all system objects!!
                if (_metadata.IsEmpty())
                {
                    // Nothing is present yet, so a new sequence bound to this owner and the
                    // collection metadata is presized to the expected child count.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(
                        this,
                        MetadataCollectionMetadata,
                        capacity);
                }
                else
                {
                    // A secondary load keeps what is already there, and what is there must be
                    // system-structure objects only.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

                    var originalCollection = _metadata;

                    // Adds the existing count to capacity so both the kept and the incoming
                    // children fit: 2 kept children with capacity 4 give a sequence sized 6, after
                    // which the kept entries are copied in.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(
                        this,
                        MetadataCollectionMetadata,
                        capacity + originalCollection.Count);

                    ((IExtensible<AbstractMetadata>) _metadata).AddAll(originalCollection);
                }
                
                // Returns so the base initializer never runs for this index.
                return;
            }

            #endregion
            
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        #endregion
        
        #region ChildCollectionIsEmpty
        /// <summary>
        /// Metadata emptiness is answered from the sequence itself; other indexes go to the base.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            #region Metadata

            if (collectionIndex == CollectionIndex.Metadata) {
                return Metadata.IsEmpty();
            }

            #endregion
            
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        
        #endregion


        #region IParent<AbstractMetadata>

        /// <summary>
        /// Inside DoModelChangeAffectingScopeCaches, the first add replaces the empty sequence
        /// through Collections.Initialize and the Metadata setter, which records the field change.
        /// The child is then added, with AndCheckResult checking the result. OnAfterChildAdded and
        /// a ChildCreated update follow only after that block.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// The index is taken before removal so OnAfterChildRemoved can receive the child's former
        /// position. Here the collection update precedes OnAfterChildRemoved, the reverse of
        /// AddChild's order.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a child is reported as a ChildUpdated event on Metadata, forwarding the
        /// original change metadata, its owner and the ignoreChangeTracking flag, followed by
        /// OnAfterChildUpdated.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the single Metadata collection, so the child argument is
        /// not inspected.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        /// <summary>
        /// Returns the live sequence, not a copy; the child argument is ignored as above.
        /// </summary>
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        #endregion



        #region GetChildCollectionMetadataForKind
        /// <summary>
        /// Any AbstractMetadataKind maps to Metadata; every other kind resolves through the base.
        /// </summary>
        override public CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            else {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
        #endregion

        /// <summary>
        /// The three typed constructors limit creation to the parent kinds accepted by
        /// IsAllowedInKind and forward to the IParent-based constructor.
        /// </summary>
        public InvisibleWebStyleSheet(ESpace parent)
        : this((IParent<InvisibleWebStyleSheet>)parent) {
        }
        
        public InvisibleWebStyleSheet(Theme parent)
        : this((IParent<InvisibleWebStyleSheet>)parent) {
        }
        
        public InvisibleWebStyleSheet(Model.NewRuntime.Theme parent)
        : this((IParent<InvisibleWebStyleSheet>)parent) {
        }
        

        /// <summary>
        /// Starts with the shared empty Metadata sequence and runs OnAfterInit under the write
        /// lock, releasing the lock even if OnAfterInit throws.
        /// </summary>
        public InvisibleWebStyleSheet(IParent<InvisibleWebStyleSheet> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only construction for the Kind factories: no OnAfterInit and no lock, and the scalar
        /// fields stay at their defaults until loading or merging fills them.
        /// </summary>
        private InvisibleWebStyleSheet(ObjectKey key)
        : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #region Load/Save
        /// <summary>
        /// Reads fields in exactly the order Serialize writes them: Value, CreatedBy,
        /// LastModifiedBy, LastModifiedDate, LastMergedBy, LastMergedDate, then Metadata. All seven
        /// are read unconditionally, so the stream is expected to hold every one of them.
        /// </summary>
        public InvisibleWebStyleSheet(IUndoDeserializer reader)
        : base(reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _value);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _metadata);
            // A null sequence from the reader becomes the empty sequence, so Metadata is never
            // null after deserialization.
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }


        }

        /// <summary>
        /// Writes base state first, then each field guarded by ShouldSerialize, in the order the
        /// IUndoDeserializer constructor reads them. Reordering either side breaks the round trip.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            
            if (writer.ShouldSerialize(ValuePropertyMetadata)) 
                    writer.Write(_value);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) 
                    writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) 
                    writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) 
                    writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) 
                    writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) 
                    writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) 
                writer.Write(Metadata);

        }

        #region Load
        /// <summary>
        /// Audit fields come from attributes, while Value is read as an element in
        /// LoadPropertyElements, matching the split in the save methods. Fields are assigned
        /// directly, so no normalization or change event applies.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            
        }


        /// <summary>
        /// Value is the only property stored as an element, which lets multi-line CSS text survive
        /// where attributes are used for the single-line fields.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            _value = loader.GetElementString(ValuePropertyMetadata);
            
        }

        #endregion

        #region Save
        /// <summary>
        /// ShouldSave decides per property, and a skipped property produces no attribute, so
        /// loading it later reads whatever the loader returns for an absent attribute.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) 
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) 
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) 
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) 
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) 
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);

        }

        /// <summary>
        /// Writes Value as an element, the counterpart of LoadPropertyElements.
        /// </summary>
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            if (saver.ShouldSave(this, ValuePropertyMetadata))
                saver.AddElement(ValuePropertyMetadata, _value);

        }
        #endregion

        #region Load Children
        /// <summary>
        /// Metadata children are loaded after the base children and only when the loader allows
        /// that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            
            if(loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
             
        }

        #endregion

        #region Save Children

        /// <summary>
        /// The sequence is passed together with its count, after the base children are saved.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            
            if(saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            
        }
        #endregion

        #endregion

        /// <summary>
        /// Raises a property update for each property that the wasSet predicate reports, in
        /// declaration order. This is separate from the updates that the SetX methods raise
        /// themselves on a real change.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            
            if (wasSet(ValuePropertyMetadata))
                OnPropertyUpdate(ValuePropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata))
                OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata))
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata))
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata))
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata))
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
        }

        
        #region Merge
        /// <summary>
        /// For each of the six properties, either adds its metadata to skippedProperties when the
        /// match says to skip it, or copies the foreign value through the matching SetX method with
        /// SetReason.Merge. Normalization and the equality check therefore still apply: a foreign
        /// Value equal to ours records nothing.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // Same cast rule as in MergeSequencesOrder: the matched object must be an
            // InvisibleWebStyleSheet.
            var foreignObject = (InvisibleWebStyleSheet)Match!.ForeignObject;
            
        if (Match!.SkipProperty(ValuePropertyMetadata)) 
            skippedProperties.Add(ValuePropertyMetadata);
        else 
            SetValue(foreignObject.Value, SetReason.Merge);
        
        if (Match!.SkipProperty(CreatedByPropertyMetadata)) 
            skippedProperties.Add(CreatedByPropertyMetadata);
        else 
            SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
        
        if (Match!.SkipProperty(LastModifiedByPropertyMetadata)) 
            skippedProperties.Add(LastModifiedByPropertyMetadata);
        else 
            SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
        
        if (Match!.SkipProperty(LastModifiedDatePropertyMetadata)) 
            skippedProperties.Add(LastModifiedDatePropertyMetadata);
        else 
            SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
        
        if (Match!.SkipProperty(LastMergedByPropertyMetadata)) 
            skippedProperties.Add(LastMergedByPropertyMetadata);
        else 
            SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
        
        if (Match!.SkipProperty(LastMergedDatePropertyMetadata)) 
            skippedProperties.Add(LastMergedDatePropertyMetadata);
        else 
            SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);

        }
        #endregion Merge

        #region Scope
        /// <summary>
        /// Each request creates a new entry wrapping this object for the given parent entry and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            => new InvisibleWebStyleSheetScopeEntry(parent, context, this);

        /// <summary>
        /// Typed wrapper over the base style-sheet scope entry; it adds no behaviour of its own.
        /// </summary>
        private class InvisibleWebStyleSheetScopeEntry : AbstractStyleSheetScopeEntry
        {
            private InvisibleWebStyleSheet Owner => (InvisibleWebStyleSheet)OwnerObject;

            public InvisibleWebStyleSheetScopeEntry(ScopeEntry parent, AbstractObject context, InvisibleWebStyleSheet owner)
                : base(parent, context, owner) { }
        }

        /// <summary>
        /// The top-level scope cache is a new InvisibleWebStyleSheetScopeCache bound to this sheet.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
            => new InvisibleWebStyleSheetScopeCache(this);

        private class InvisibleWebStyleSheetScopeCache : AbstractStyleSheetScopeCache
        {
            private new InvisibleWebStyleSheet Owner => (InvisibleWebStyleSheet)owner;

            public InvisibleWebStyleSheetScopeCache(InvisibleWebStyleSheet owner) : base(owner) { }

            /// <summary>
            /// Only the base entries are added; this sheet contributes no extra top-level scope
            /// entries.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();

            }
        }

        #endregion

        #region Collections

        /// <summary>
        /// Static and built once on the first read: the six own descriptors, followed by a wrapper
        /// exposing the Metadata collection as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
                {
                        get {
                            if (specificProperties == null) {
                                specificProperties = new List<IPropertyDescriptor>
                                {                
                ValuePropertyDescriptor,
                CreatedByPropertyDescriptor,
                LastModifiedByPropertyDescriptor,
                LastModifiedDatePropertyDescriptor,
                LastMergedByPropertyDescriptor,
                LastMergedDatePropertyDescriptor,
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")};
                            }
                            return specificProperties;
                        }
                    }

        /// <summary>
        /// Static caches shared by every instance, guarded by the lock in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor>? propertyCollection;
        private static List<IPropertyDescriptor>? inheritedProperties;

        /// <summary>
        /// Built once under a lock on the type object. inheritedProperties is created empty here,
        /// then the specific properties are appended and CustomizePropertiesOrder reorders the
        /// combined list in place. Every caller gets the same list object.
        /// </summary>
        override protected List<IPropertyDescriptor> PropertyCollection { 
                get {
                        lock (typeof(InvisibleWebStyleSheet)) {
                            if (inheritedProperties == null) {
                                inheritedProperties = new List<IPropertyDescriptor>();
                            }
        
        
                            if (propertyCollection == null) {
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

        #region InnerAddModelFeaturesUsages
        /// <summary>
        /// Reports ElementsMetadata once, with no descriptor, if any Metadata child has a kind
        /// whose ModelFeature is null or differs from ElementsMetadata. An empty Metadata, or one
        /// whose children all carry ElementsMetadata, reports nothing.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor?> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            
            // ElementsMetadata
            if
            (
                Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)
            )
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        

        }
        #endregion

        #region PropertyIsUserVisible
        /// <summary>
        /// Every property is hidden, matching IsUserVisible returning false.
        /// </summary>
        internal override bool PropertyIsUserVisible(global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Keeps the base style definitions but empties both CSS class sets the base produced, so
        /// callers get no classes from this sheet. Clear relies on the base having assigned
        /// non-null sets.
        /// </summary>
        protected override IEnumerable<CssStyleDefinition> GetStyleDefinitions(out System.Collections.Generic.HashSet<string> localAllCssClasses, out System.Collections.Generic.HashSet<string> localReallyAllCssClasses)
        {
            var result = base.GetStyleDefinitions(out localAllCssClasses, out localReallyAllCssClasses);

            localAllCssClasses.Clear();
            localReallyAllCssClasses.Clear();
            return result;
        }

        /// <summary>
        /// Value is the sole CSS source. There is no separate user or generated CSS, so those two
        /// descriptors throw InvalidOperationException when read.
        /// </summary>
        public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor CssPropertyDescriptor => ValuePropertyDescriptor;
        public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor UserCssPropertyDescriptor => throw new InvalidOperationException();
        public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GeneratedCssPropertyDescriptor => throw new InvalidOperationException();

        /// <summary>
        /// Reads Value directly. A write of an unchanged value does nothing; otherwise the
        /// style-definition cache is invalidated before Value is assigned. The check compares raw
        /// input, so text differing only in what SetValue normalizes still invalidates the cache
        /// even though SetValue then records no change.
        /// </summary>
        public override string EffectiveValue {
            get {
                return Value;
            }

            set
            {
                if (value != Value)
                {
                    InvalidateStyleSheetDefinitionsCache();
                    Value = value;                    
                }                   
            }
        }
        /// <summary>
        /// User and generated values always read as empty and discard writes, consistent with their
        /// descriptors throwing.
        /// </summary>
        public override string UserEffectiveValue {
            get {
                return string.Empty;
            }

            set
            {
            }
        }
        public override string GeneratedEffectiveValue {
            get {
                return string.Empty;
            }

            set
            {
            }
        }
        /// <summary>
        /// The generated value is never in use, since GeneratedEffectiveValue is always empty.
        /// </summary>
        public override bool IsGeneratedEffectiveValueInUse()
        {
            return false;
        }
    }
}
namespace ServiceStudio.Model {
    using System;
    using C5;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Text;
    using GoldParser;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Common;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Serialization;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.ModelFeatures;
    using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

    public sealed partial class InvisibleWebStyleSheet
    {
        #region From ?ESpace to ESpace
        #region *To Reference? Conversion
        public sealed partial class FromInvisibleWebStyleSheetToReferenceInvisibleWebStyleSheetConversion : FromReferenceableElementToReferenceElementConversion<FromInvisibleWebStyleSheetToReferenceInvisibleWebStyleSheetConversion>
        {
            /// <summary>
            /// Converts from this kind to the ReferenceInvisibleWebStyleSheet kind, both resolved
            /// through their singleton instances.
            /// </summary>
            public override AbstractObjectKind SourceKind { get { return AbstractStyleSheetKind<Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractStyleSheetKind<ReferenceInvisibleWebStyleSheet.Kind>.Instance; } }
        }
        #endregion

        #endregion
    }
}
