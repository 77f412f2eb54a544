/*
 * Models a read-only localized variant of a reference image: a locale, the key of the object it
 * came from (OriginalKey), and the image format and bytes kept by the base class. Locale and
 * OriginalKey changes go through private setters that take the write lock, call
 * Operations.CreateChangeField with static getter and setter delegates, assign the field and raise
 * a property update. Binary, undo-stream and XML paths read and write the same two fields directly
 * alongside the base class's data. Merging copies each field from the matched foreign object
 * unless the match says to skip it. The nested Kind builds instances for loading and merge and
 * allows them only under ReferenceImage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Exposes the raw Binary bytes and a resolved ImageFormat through ILocalizedImageSignature, on
    /// top of the format and bytes held by AbstractLocalizedImage.
    /// </summary>
    public sealed class ReferenceLocalizedImage : AbstractLocalizedImage, ILocalizedImageSignature, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement
    {
        /// <summary>
        /// Per-instance cache of the full descriptor list, filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every instance. They are built lazily by
        /// SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        byte[] ILocalizedImageSignature.ImageContent { get { return Binary; } }

        ImageFormat ILocalizedImageSignature.OriginalFormat
        {
            get
            {
                ImageFormat format;
                // The format name is lowercased before the lookup, so "JPG" and "jpg" find the
                // same entry. A null OriginalFormat, or a name missing from the map, falls back to
                // ImageFormat.PNG.
                return OriginalFormat != null && AbstractImage.ImageFormatNameToImageFormat.Value.TryGetValue(OriginalFormat.ToLower(), out format) ? format : ImageFormat.PNG;
            }
        }

        public sealed override AbstractLocalizedImageKind AbstractLocalizedImageKind { get { return Kind.Instance; } }
        private CultureInfo _locale;
        /// <summary>
        /// Static accessor delegates hand Operations.CreateChangeField a way to read and restore
        /// _locale without a closure per instance.
        /// </summary>
        private static readonly Func<ReferenceLocalizedImage, System.Globalization.CultureInfo> _localeGetter = delegate(ReferenceLocalizedImage obj) { return obj._locale; };
        private static readonly Action<ReferenceLocalizedImage, System.Globalization.CultureInfo> _localeSetter = delegate(ReferenceLocalizedImage obj, System.Globalization.CultureInfo val) { obj._locale = val; };
        public static readonly PropertyMetadata LocalePropertyMetadata = new PropertyMetadata("Locale", "Locale", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceLocalizedImage, System.Globalization.CultureInfo> LocalePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceLocalizedImage, System.Globalization.CultureInfo>(new PropertyDescriptorInfo(PropertyType.Enumeration, "Locale", "Locale", "ServiceStudio.Framework/Images/Locale.ico", null, false, false, false, true, true, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null), delegate(ReferenceLocalizedImage o) { return LocalePropertyMetadata; }, delegate(ReferenceLocalizedImage obj) { return obj.Locale; }, delegate(ReferenceLocalizedImage obj, System.Globalization.CultureInfo val) { obj.Locale = val; });
        public System.Globalization.CultureInfo Locale { get { return _locale; } set { SetLocale(value, SetReason.PropertyChanged); } }
        private void SetLocale(System.Globalization.CultureInfo value, SetReason reason)
        {
            // The check compares references, not culture equality. A different CultureInfo
            // instance for the same culture still goes through the locked path and records a
            // change.
            if (ReferenceEquals(_locale, value)) return;
            EnterWriteLock();
            try
            {
                // The change is handed to Operations before the field is overwritten, so the
                // getter still sees the old value at that moment.
                Operations.CreateChangeField<ReferenceLocalizedImage, System.Globalization.CultureInfo>(
                    this,
                    _localeGetter,
                    _localeSetter,
                    LocalePropertyDescriptor.PropertyCSharpType);
                _locale = value;
                // Listeners are notified while the write lock is still held.
                OnPropertyUpdate(LocalePropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
        private BridaNia.ObjectKeys.ObjectKey _originalKey;
        private static readonly Func<ReferenceLocalizedImage, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = delegate(ReferenceLocalizedImage obj) { return obj._originalKey; };
        private static readonly Action<ReferenceLocalizedImage, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = delegate(ReferenceLocalizedImage obj, BridaNia.ObjectKeys.ObjectKey val) { obj._originalKey = val; };
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
        public static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceLocalizedImage, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceLocalizedImage, BridaNia.ObjectKeys.ObjectKey>(new PropertyDescriptorInfo(PropertyType.BusinessType, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null), delegate(ReferenceLocalizedImage o) { return OriginalKeyPropertyMetadata; }, delegate(ReferenceLocalizedImage obj) { return obj.OriginalKey; }, delegate(ReferenceLocalizedImage obj, BridaNia.ObjectKeys.ObjectKey val) { obj.OriginalKey = val; });
        public BridaNia.ObjectKeys.ObjectKey OriginalKey { get { return _originalKey; } set { SetOriginalKey(value, SetReason.PropertyChanged); } }
        private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason)
        {
            // Uses ObjectKey's == operator, so an equal key leaves the object untouched and
            // records no change.
            if (_originalKey == value) return;
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField<ReferenceLocalizedImage, BridaNia.ObjectKeys.ObjectKey>(
                    this,
                    _originalKeyGetter,
                    _originalKeySetter,
                    OriginalKeyPropertyDescriptor.PropertyCSharpType);
                _originalKey = value;
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Always read-only, whatever the base class reports.
        /// </summary>
        public override bool IsReadOnly { get { return true; } }
        /// <summary>
        /// The display name depends only on the locale, via GetLongName. It does not depend on the
        /// image data.
        /// </summary>
        public sealed override string DisplayName { get { return Locale.GetLongName(); } }
        /// <summary>
        /// Casts the generic parent to ReferenceImage. Kind.IsAllowedInKind only admits that parent
        /// kind.
        /// </summary>
        public ReferenceImage Parent { get { return (ReferenceImage)GetParent(); } }
        public sealed override void Execute(ParentDependentAction action) { action.Execute(Parent, this); }
        [System.Diagnostics.DebuggerNonUserCode] public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
        [System.Diagnostics.DebuggerNonUserCode] protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        [System.Diagnostics.DebuggerNonUserCode] protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Appends Locale and then OriginalKey after the base descriptors. ToArray
                    // freezes the sequence so later reads reuse one materialized list.
                    properties = base.Properties.Concat(LocalePropertyDescriptor, OriginalKeyPropertyDescriptor).ToArray();
                }
                return properties;
            }
        }
        /// <summary>
        /// Matches on the descriptor names "Locale" and "OriginalKey" first. Any other name is
        /// resolved by the base class.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == LocalePropertyDescriptor.Name) return LocalePropertyDescriptor;
            if (name == OriginalKeyPropertyDescriptor.Name) return OriginalKeyPropertyDescriptor;
            return base.GetPropertyByName(name);
        }
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Only OriginalKey is mandatory here. A null Locale produces no message from this
            // class.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        /// <summary>
        /// Convenience overload for a concrete ReferenceImage parent. It forwards to the IParent
        /// constructor below.
        /// </summary>
        public ReferenceLocalizedImage(ReferenceImage parent, BridaNia.ObjectKeys.ObjectKey originalKey, String originalFormat, byte[] binary) : this((IParent<ReferenceLocalizedImage>)parent, originalKey, originalFormat, binary) { }
        
        [ModelAPIConstructor]
        public ReferenceLocalizedImage(IParent<ReferenceLocalizedImage> parent, BridaNia.ObjectKeys.ObjectKey originalKey, String originalFormat, byte[] binary) : base(((IObject)parent).AsAbstractObject, originalFormat, binary)
        {
            // The whole initialization runs under the write lock, so the OriginalKey assignment
            // and OnAfterInit happen as one locked step.
            EnterWriteLock();
            try
            {
                // Goes through the public setter, so the initial key is recorded by SetOriginalKey
                // like any later edit. Locale is not set here and stays null until assigned.
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor used by Kind when creating instances for loading and merge. Fields
        /// are then filled by the load or merge paths.
        /// </summary>
        private ReferenceLocalizedImage(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
        #region Object Deserialization
        public ReferenceLocalizedImage(IUndoDeserializer reader) : base(reader)
        {
            // Reads the locale and then the key. This order must match the order in which the
            // serializer writes them.
            reader.Read(out _locale);
            reader.Read(out _originalKey);
        }
        #endregion
        #region Binary Serialization
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each field is written only when the writer asks for its metadata. The base class's
            // data is always written first.
            if (writer.ShouldSerialize(LocalePropertyMetadata))
            {
                writer.Write(_locale);
            }
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
            {
                writer.Write(_originalKey);
            }
        }
        #endregion
        #region Object Loading
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigns the field directly, bypassing SetLocale, so loading records no change and
            // raises no property update.
            _locale = loader.GetCultureInfo(LocalePropertyMetadata);
        }
        /// <summary>
        /// OriginalKey is read in the critical attribute pass, separately from Locale, which is
        /// read in the regular pass.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }
        #endregion
        #region XML Serialization
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The saver decides per object and per property whether an attribute is emitted.
            // Locale and OriginalKey are checked independently.
            if (saver.ShouldSave(this, LocalePropertyMetadata))
            {
                saver.AddAttribute(LocalePropertyMetadata, _locale);
            }

            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
            {
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            }
        }
        #endregion
        #region Merge
        /// <summary>
        /// After a merge, a property update is raised for each of this class's properties that the
        /// merge actually set, after the base class raises its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(LocalePropertyMetadata))
            {
                OnPropertyUpdate(LocalePropertyMetadata);
            }

            if (wasSet(OriginalKeyPropertyMetadata))
            {
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The cast assumes the match pairs this object with another ReferenceLocalizedImage. A
            // different type would throw InvalidCastException here.
            var foreignReferenceLocalizedImage = (ReferenceLocalizedImage)Match.ForeignObject;

            // A skipped property is added to skippedProperties and keeps its current local value.
            // Otherwise the foreign value is applied through the private setter with
            // SetReason.Merge.
            if (Match.SkipProperty(LocalePropertyMetadata))
            {
                skippedProperties.Add(LocalePropertyMetadata);
            }
            else
            {
                // Because SetLocale compares references, taking the foreign culture object records
                // a change even when it names the same culture.
                SetLocale(foreignReferenceLocalizedImage.Locale, SetReason.Merge);
            }

            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            }
            else
            {
                SetOriginalKey(foreignReferenceLocalizedImage.OriginalKey, SetReason.Merge);
            }
        }
        #endregion
        #region Scope
        /// <summary>
        /// Each call wraps this object in a new scope entry tied to the given parent entry and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceLocalizedImageScopeEntry(parent, context, this);
        }
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceLocalizedImageScopeCache(this);
        }
        /// <summary>
        /// Adds no entries of its own. AddEntries only defers to the localized-image base cache.
        /// </summary>
        private class ReferenceLocalizedImageScopeCache : AbstractLocalizedImageScopeCache
        {
            private new ReferenceLocalizedImage Owner { get { return (ReferenceLocalizedImage)owner; } }
            public ReferenceLocalizedImageScopeCache(ReferenceLocalizedImage owner) : base(owner) { }
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        private class ReferenceLocalizedImageScopeEntry : AbstractLocalizedImageScopeEntry
        {
            /// <summary>
            /// Typed view of the owner for this entry. It casts OwnerObject, which the constructor
            /// receives as this image.
            /// </summary>
            private new ReferenceLocalizedImage Owner { get { return (ReferenceLocalizedImage)OwnerObject; } }

            public ReferenceLocalizedImageScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceLocalizedImage owner) : base(parent, context, owner) { }
        }
        #endregion
        #region Properties
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // This lazy build takes no lock, unlike PropertyCollection, which calls this
                // getter inside its own lock.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        LocalePropertyDescriptor,
                        OriginalKeyPropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type object because both caches are static and shared across all
                // instances.
                lock (typeof(ReferenceLocalizedImage))
                {
                    if (inheritedProperties == null)
                    {
                        // The inherited descriptors come first: OriginalFormat, then Binary.
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            OriginalFormatPropertyDescriptor, // ImageAbstract
                            BinaryPropertyDescriptor, // ImageAbstract
                        };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        // Appends Locale and OriginalKey, then lets CustomizePropertiesOrder
                        // reorder the combined list once before it is cached.
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion
        #region Kind
        /// <summary>
        /// Type-level metadata and factory for ReferenceLocalizedImage, used when loading, merging
        /// and validating where an instance may appear.
        /// </summary>
        public sealed class Kind : AbstractLocalizedImageKind<Kind>
        {
            public override string TagName { get { return "ReferenceLocalizedImage"; } }
            public override string DisplayName { get { return "Localized Image"; } }
            /// <summary>
            /// Loading and merge both build the bare key-only instance. Its fields are filled
            /// afterwards by the load or merge routines.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new ReferenceLocalizedImage(key); }
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new ReferenceLocalizedImage(key); }
            /// <summary>
            /// Allowed only when the base rule passes and the parent kind is exactly the
            /// ReferenceImage image kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) { return BaseIsAllowedInKind(parentKind) && parentKind == AbstractImageKind<ReferenceImage.Kind>.Instance; }
            public override string DocName { get { return "LocalizedImageReference"; } }
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Image; } }
            /// <summary>
            /// Yields four descriptor and metadata pairs in a fixed order: format, binary, locale,
            /// original key.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractLocalizedImage.OriginalFormatPropertyDescriptor, AbstractLocalizedImage.OriginalFormatPropertyMetadata);
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractLocalizedImage.BinaryPropertyDescriptor, AbstractLocalizedImage.BinaryPropertyMetadata);
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferenceLocalizedImage.LocalePropertyDescriptor, ReferenceLocalizedImage.LocalePropertyMetadata);
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferenceLocalizedImage.OriginalKeyPropertyDescriptor, ReferenceLocalizedImage.OriginalKeyPropertyMetadata);
                }
            }
            /// <summary>
            /// This kind declares no runtime properties and no child collections, so it is always a
            /// leaf in the model tree.
            /// </summary>
            public override IEnumerable< Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
            public override IEnumerable<CollectionMetadata> Children { get { return Enumerable.Empty<CollectionMetadata>(); } }
        }
        #endregion
    }
}
