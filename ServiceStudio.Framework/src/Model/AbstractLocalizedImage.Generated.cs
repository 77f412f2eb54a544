/*
 * Stores a localized image as a format string plus its byte content, with change tracking, undo,
 * merge and XML and binary persistence. The bytes sit in a ByteArrayValueHolder reached only
 * through the private `_binary` property. The holder is created on the first write and disposed
 * after delete. Protected setters and merge go through SetOriginalFormat and SetBinary. These
 * compare values, take the write lock, record the change through static delegates and raise
 * OnPropertyUpdate. The loaders and the undo constructor write the fields directly, with no change
 * record or notification. The format is saved as an XML attribute and the bytes as an XML element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractLocalizedImage : AbstractObject
    {
        /// <summary>
        /// Null until something assigns `_binary`. Assigning null also creates the holder.
        /// </summary>
        private ByteArrayValueHolder __binary;
        private string _originalFormat;
        /// <summary>
        /// Static delegates over the raw fields. The binary pair goes through the `_binary`
        /// property, so it reads from and writes into the holder.
        /// </summary>
        private static readonly Func<AbstractLocalizedImage, string> _originalFormatGetter;
        private static readonly Func<AbstractLocalizedImage, byte[]> _binaryGetter;
        private static readonly Action<AbstractLocalizedImage, string> _originalFormatSetter;
        private static readonly Action<AbstractLocalizedImage, byte[]> _binarySetter;
        public static readonly PropertyMetadata OriginalFormatPropertyMetadata;
        public static readonly PropertyMetadata BinaryPropertyMetadata;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractLocalizedImage> OriginalFormatPropertyDescriptor;
        public static readonly PropertyDescriptors.BinaryPropertyDescriptor<AbstractLocalizedImage> BinaryPropertyDescriptor;
        /// <summary>
        /// A per-instance cache of the full descriptor list, built on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        #region Public Properties

        public abstract AbstractLocalizedImageKind AbstractLocalizedImageKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractLocalizedImageKind;
            }
        }

        #endregion // Public Properties

        // Backend
        private byte[] _binary
        {
            // Returns null when no holder exists yet.
            get { return __binary?.GetValue(); }
            set
            {
                // The holder is created on the first assignment and reused for later values.
                if (__binary == null)
                {
                    __binary = new ByteArrayValueHolder(this);
                }
                __binary.SetValue(value);
            }
        }
    
        /// <summary>
        /// Releases the byte holder once the object is deleted. The field itself is left set.
        /// </summary>
        protected override void OnAfterDelete()
        {
            __binary?.Dispose();
        }

    
        private void SetOriginalFormat(string value, SetReason reason)
        {
            // Normalized before comparing, so a value that equals the stored one after
            // normalization records nothing and raises no update.
            value = value.FixEmptyStringAndRemoveNewLines();

            // The lock, change record and notification happen only when the normalized value
            // differs.
            if (_originalFormat != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractLocalizedImage, string>(this, _originalFormatGetter, 
                        _originalFormatSetter, OriginalFormatPropertyDescriptor.PropertyCSharpType);
                    _originalFormat = value;
                    OnPropertyUpdate(OriginalFormatPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetBinary(byte[] value, SetReason reason)
        {
            // Compares by content, not by reference. Null equals null, and null differs from any
            // array, including an empty one. For example, with {1,2,3} stored, assigning a new
            // {1,2,3} array does nothing, while {1,2} records a change.
            if (!(_binary == null ? value == null : value != null && _binary.AsSpan().SequenceEqual(value)))
            {
                EnterWriteLock();
                try
                {
                    // The change is recorded through the getter delegate before `_binary` is
                    // overwritten.
                    Operations.CreateChangeField<AbstractLocalizedImage, byte[]>(this, _binaryGetter,
                        _binarySetter, BinaryPropertyDescriptor.PropertyCSharpType);
                    _binary = value;
                    OnPropertyUpdate(BinaryPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #region Constructors

        /// <summary>
        /// Assigns through the public properties, so the format is normalized and both changes are
        /// recorded and notified.
        /// </summary>
        protected AbstractLocalizedImage(AbstractObject parent, string originalFormat, byte[] binary)
            : base(parent)
        {
            EnterWriteLock();
            try
            {
                OriginalFormat = originalFormat;
                Binary = binary;
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Leaves both values unset, so Binary reads null and no holder exists.
        /// </summary>
        protected AbstractLocalizedImage(ObjectKey key)
            : base(key)
        {
        }

        protected internal AbstractLocalizedImage(AbstractObject parent, ObjectKey key, string originalFormat, byte[] binary)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                OriginalFormat = originalFormat;
                Binary = binary;
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads the format and then the bytes. The bytes go through `_binary`, so a holder is
        /// created, but no change is recorded.
        /// </summary>
        protected AbstractLocalizedImage(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _originalFormat);

            reader.Read(out byte[] _binary);
            this._binary = _binary;
        }

        #endregion Constructors

        #region Properties
        
        public string OriginalFormat
        {
            get
            {
                return _originalFormat;
            }
            protected set
            {
                SetOriginalFormat(value, SetReason.PropertyChanged);
            }
        }
        
        public byte[] Binary
        {
            get
            {
                return _binary;
            }
            protected set
            {
                SetBinary(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Returns false, so Find does not look into these objects.
        /// </summary>
        public override bool SupportsFind
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The base descriptors followed by the two own descriptors, materialized once with ToArray
        /// and then reused.
        /// </summary>
        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if(properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
                        OriginalFormatPropertyDescriptor, 
                        BinaryPropertyDescriptor }).ToArray();
                }

                return properties;
            }
        }
        #endregion Properties

        #region Property descriptors

        /// <summary>
        /// Matches the own descriptors by exact name first. Any other name is passed to the base
        /// class.
        /// </summary>
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == OriginalFormatPropertyDescriptor.Name)
                return OriginalFormatPropertyDescriptor;
            if (name == BinaryPropertyDescriptor.Name)
                return BinaryPropertyDescriptor;
            else
                return base.GetPropertyByName(name);
        }
        #endregion Property descriptors

        #region Serialization

        #region Binary save
        /// <summary>
        /// Writes the base data, then the format, then the bytes. Each own value is written only if
        /// the writer accepts its metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(OriginalFormatPropertyMetadata))
            {
                writer.Write(_originalFormat);
            }

            if (writer.ShouldSerialize(BinaryPropertyMetadata))
            {
                writer.Write(_binary);
            }

        }
        #endregion
        #region XML Load
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // Assigns the raw field. This skips normalization, change recording and notification.
            _originalFormat = loader.GetString(OriginalFormatPropertyMetadata);
        }
        #endregion

        #region XML Save
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, OriginalFormatPropertyMetadata))
            {
                saver.AddAttribute(OriginalFormatPropertyMetadata, _originalFormat);
            }
        }

        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);

            // Writing through `_binary` creates the holder even when the element yields null.
            _binary = loader.GetElementBinary(BinaryPropertyMetadata);
        }

        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);

            if (saver.ShouldSave(this, BinaryPropertyMetadata))
            {
                // The bytes are saved as a child element, while the format is saved as an
                // attribute.
                saver.AddElement(BinaryPropertyMetadata, _binary);
            }
        }

        #endregion
        #endregion Serialization

        #region Merge

        /// <summary>
        /// Raises an update only for the properties that the merge reports as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(OriginalFormatPropertyMetadata))
            {
                OnPropertyUpdate(OriginalFormatPropertyMetadata);
            }

            if (wasSet(BinaryPropertyMetadata))
            {
                OnPropertyUpdate(BinaryPropertyMetadata);
            }
        }
        #region Merge Regular Properties

        /// <summary>
        /// For each property, either adds its metadata to skippedProperties or copies the foreign
        /// value through its setter. SetReason.Merge still records the change and raises an update
        /// whenever the value differs. The cast assumes the match is an AbstractLocalizedImage.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            AbstractLocalizedImage match = (AbstractLocalizedImage)Match.ForeignObject;
            if (Match.SkipProperty(OriginalFormatPropertyMetadata))
            {
                skippedProperties.Add(OriginalFormatPropertyMetadata);
            }
            else
            {
                SetOriginalFormat(match.OriginalFormat, SetReason.Merge);
            }
            if (Match.SkipProperty(BinaryPropertyMetadata))
            {
                skippedProperties.Add(BinaryPropertyMetadata);
            }
            else
            {
                SetBinary(match.Binary, SetReason.Merge);
            }
        }
        #endregion
        #endregion Merge

        #region Documentation & Model Features
        #endregion Documentation & Model Features

        #region Properties

        #region Specific Properties

        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Filled on the first read without a lock, then reused by PropertyCollection.
                if(specificProperties == null)
                {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                    {
                        OriginalFormatPropertyDescriptor, 
                        BinaryPropertyDescriptor
                    };
                }

                return specificProperties;
            }
        }

        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locked on the type object. `inheritedProperties` is only created empty here, so
                // the combined list holds just the two own descriptors after
                // CustomizePropertiesOrder.
                lock (typeof(AbstractLocalizedImage))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        #endregion Specific Properties
        #endregion Properties

        #region Scope
        protected class AbstractLocalizedImageScopeCache : AbstractObjectScopeCache
        {
            private AbstractLocalizedImage Owner { get { return (AbstractLocalizedImage)this.owner; } }

            public AbstractLocalizedImageScopeCache(AbstractLocalizedImage owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractLocalizedImageScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractLocalizedImage Owner { get { return (AbstractLocalizedImage)this.OwnerObject; } }

            public AbstractLocalizedImageScopeEntry(ScopeEntry parent, AbstractObject context, AbstractLocalizedImage owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion Scope

        #region Properties and global variables

        #region Children

        /// <summary>
        /// Builds the raw-field delegates, the property metadata and the descriptors once for the
        /// type. The boolean arguments are passed as they stand.
        /// </summary>
        static AbstractLocalizedImage()
        {
            _originalFormatGetter = (obj) => obj._originalFormat;
            _originalFormatSetter = (obj, val) => obj._originalFormat = val;
            _binaryGetter = (obj) => obj._binary;
            _binarySetter = (obj, val) => obj._binary = val;

            OriginalFormatPropertyMetadata = new PropertyMetadata(
                nameof(OriginalFormat), 
                "Format", 
                false, 
                @"", 
                false, false, false, false, false, false, false,
                false, false, false, false, false, false, false,
                null);
    
            BinaryPropertyMetadata = new PropertyMetadata(
                nameof(Binary), 
                "Binary", 
                true, 
                @"", 
                false, false, false, false, false, false, false,
                false, false, false, false, false, false, true,
                null);


            // The descriptors read values through the public properties, not the raw fields.
            var originalFormatGetter = new Func<AbstractLocalizedImage, String>((obj) => obj.OriginalFormat);
            var binaryGetter = new Func<AbstractLocalizedImage, byte[]>((obj) => obj.Binary);

            OriginalFormatPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<AbstractLocalizedImage>(
                new PropertyDescriptors.PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Text, 
                    name: @"OriginalFormat", 
                    @"OriginalFormat", 
                    null, 
                    null,
                    true, 
                    false, 
                    false, 
                    true, 
                    true, 
                    true, 
                    false,
                    obj => null
                    ),
                o => OriginalFormatPropertyMetadata, 
                originalFormatGetter, 
                null
                );

            BinaryPropertyDescriptor = new PropertyDescriptors.BinaryPropertyDescriptor<AbstractLocalizedImage>(
                new PropertyDescriptors.PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.BinaryData, 
                    name: @"Binary", 
                    @"Image Content", 
                    null, 
                    null,
                    true, 
                    false, 
                    false, 
                    true, 
                    true, 
                    false, 
                    false,
                    obj => null
                    ),
                o => BinaryPropertyMetadata, 
                binaryGetter, 
                null 
                );
   
        }
        #endregion Children
        #endregion Properties and global variables
    }

}
