/*
 * Represents a single image that belongs to a reference web style sheet, holding one object
 * reference, Image, to a ReferenceImage. The nested Kind registers the type with the model: its
 * tag and names, factories for loading and merging, and a rule that its parent must be a
 * ReferenceWebStyleSheet. Every public change to Image goes through SetImage, which records an
 * undoable change, keeps the referer links of the old and new images in step, and deletes this
 * element once the image becomes null. Binary and XML serialization, reference replacement, merge
 * and import refresh all go through that same field, and the merge identity is taken from the
 * referenced image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Hashes;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceStyleSheetImage : AbstractObject, IReferenceElement
                                           , ICommandTarget
                                           , IImportTarget
                                           , IPasteTarget
                                           , IDropTarget
                                           , IDraggableObject
                                           , IDraggableType
                                           , ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Per-instance cache that the Properties getter fills on first use.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Kind

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }

        /// <summary>
        /// Describes this element type to the model framework. The loader and the merge path both
        /// create instances through the key-only private constructor.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>
        {
            public override string TagName
            {
                get { return "ReferenceStyleSheetImage"; }
            }

            public override string DisplayName
            {
                get { return "ReferenceStyleSheetImage"; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceStyleSheetImage(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceStyleSheetImage(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both checks must pass. A parent of any other style sheet kind returns false even
                // when the base check accepts it.
                return BaseIsAllowedInKind(parentKind) &&
                    parentKind == AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>.Instance;
            }

            public override bool StoresTextResources
            {
                get { return false; }
            }

            public override bool GenerateScriptingMetadata
            {
                get { return false; }
            }

            public override string DocName
            {
                get { return SR.DocNameReferenceStyleSheetImage; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.StyleSheetImage; }
            }

            /// <summary>
            /// Exposes the single Image property together with its metadata, so the framework sees
            /// exactly one declared property for this kind.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(  ImagePropertyDescriptor, ImagePropertyMetadata );
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
        }

        #endregion

        #region static readonly fields

        #region ImagePropertyDescriptor

        /// <summary>
        /// Reads and writes the raw field. These delegates are passed to CreateChangeField in
        /// SetImage, so the recorded change can get and set _image without calling SetImage again.
        /// </summary>
        private static readonly Func<ReferenceStyleSheetImage, ReferenceImage>
            _imageGetter = (obj) => obj._image;

        private static readonly Action<ReferenceStyleSheetImage, ReferenceImage>
            _imageSetter = (obj, val) => obj._image = val;

        private static readonly PropertyMetadata ImagePropertyMetadata =
            new PropertyMetadata("Image", null, false, string.Empty, true, false, false, false,
                false, false, false,
                false, false, false, false, false, false, false, null);

        /// <summary>
        /// The descriptor's accessors go through the Image property rather than the field. Writes
        /// made through the descriptor therefore update referers and can delete the element, just
        /// as a direct assignment does.
        /// </summary>
        private static readonly ModelObjectPropertyDescriptor<ReferenceStyleSheetImage, ReferenceImage>
            ImagePropertyDescriptor =
                new ModelObjectPropertyDescriptor<ReferenceStyleSheetImage, ReferenceImage>(
                        new PropertyDescriptorInfo(
                            PropertyType.ObjectReference,
                            "Image",
                            "Image",
                            null,
                            null,
                            false,
                            false,
                            false,
                            true,
                            true,
                            false,
                            true,
                            (obj) => null),
                        (o) => ImagePropertyMetadata,
                        (obj) => obj.Image,
                        (obj, val) => obj.Image = val);

        #endregion

        #endregion

        public ReferenceStyleSheetImage(ReferenceWebStyleSheet parent, ReferenceImage image) : this((IParent<ReferenceStyleSheetImage>)parent, image) { }

        #region default constructors

        /// <summary>
        /// Assigning Image inside the write lock runs SetImage, which registers this element as a
        /// referer of the image. OnAfterInit runs only after the image is in place.
        /// </summary>
        [ModelAPIConstructor] public ReferenceStyleSheetImage(IParent<ReferenceStyleSheetImage> parent, ReferenceImage image)
            : base(((IObject)parent).AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
                Image = image.AndCheckNotNull();

                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by the Kind factories. It leaves _image unset; LoadPropertyAttributes or the
        /// merge later fills it in.
        /// </summary>
        private ReferenceStyleSheetImage(ObjectKey key) : base(key) { }

        /// <summary>
        /// Restores the field straight from the undo stream after the base state, in the same order
        /// that Serialize writes it. No referer is registered and no change is recorded.
        /// </summary>
        public ReferenceStyleSheetImage(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _image);
        }

        #endregion

        #region Image

        private ReferenceImage _image;

        /// <summary>
        /// Does nothing when value equals the current image, apart from the null check further
        /// down. Otherwise it records the change while the old value is still in the field, links
        /// the new image, unlinks the old one and raises a property update.
        /// </summary>
        private void SetImage(ReferenceImage value, SetReason reason)
        {
            if (_image != value)
            {
                EnterWriteLock();
                try
                {
                    ReferenceImage oldImage = _image;

                    // Must run before _image is overwritten, because the recorded change reads the
                    // current field through _imageGetter.
                    Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    // The new image gains this referer before the old one loses it. While the lock
                    // is held, this element is therefore never missing from the referer list of
                    // whichever image it currently points to.
                    if (_image != null)
                        _image.AddReferer(this);

                    if (oldImage != null) oldImage.RemoveReferer(this);
                    OnPropertyUpdate(ImagePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // An image entry without an image has no meaning, so a null value deletes the element.
            // This sits outside the equality check: setting null when _image is already null still
            // calls Delete.
            if (value == null)
            {
                Delete();
            }
        }

        public ReferenceImage Image
        {
            get
            {
                return _image;
            }
            set
            {
                SetImage(value, SetReason.PropertyChanged);
            }
        }


        #endregion

        public override bool IsUserVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The cast assumes the parent is a ReferenceWebStyleSheet, which IsAllowedInKind enforces
        /// for this kind.
        /// </summary>
        public ReferenceWebStyleSheet Parent
        {
            get { return (ReferenceWebStyleSheet)GetParent(); }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<ReferenceStyleSheetImage>(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        #region Properties

        /// <summary>
        /// Built once per instance as an array: the base descriptors first, then Image.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                        {
                            ImagePropertyDescriptor
                        }).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Matches the Image name first and passes every other name to the base lookup.
            if (name == ImagePropertyDescriptor.Name)
                return ImagePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Runs the descriptor's mandatory check for Image after the base checks, reporting
            // through the same addMessage callback.
            ImagePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region Serialization

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            
            // Writes the image after the base data, which matches the order the undo constructor
            // reads it back.
            if (writer.ShouldSerialize(ImagePropertyMetadata))
                writer.Write(_image);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigns the field directly while loading, so no change is recorded, no referer is
            // added and a missing reference does not trigger Delete here. InnerRefreshState
            // handles that case after an import.
            _image = loader.LoadReference<ReferenceImage>(this, ImagePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            
            // The reference is saved only when the saver decides this property should be written.
            if (saver.ShouldSave(this, ImagePropertyMetadata))
                saver.SaveReference(this, ImagePropertyMetadata, null, _image == null ? null : _image);
        }

        #endregion

        #region ReferenceList

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            // Reacts only when the replaced object is the current image. If newObject is not a
            // ReferenceImage, the cast yields null and SetImage deletes this element.
            if (_image != null && previousObject == _image)
            {
                var newAbstractObject = newObject as ReferenceImage;
                SetImage(newAbstractObject, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Expects change tracking to be off, because the field is then cleared directly. That
            // skips the undo record, the referer update and the deletion SetImage would perform.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_image != null && previousObject == _image)
            {
                _image = null;
            }
        }

        /// <summary>
        /// Yields the base referenced objects first, then the image when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject o in base.ReferedObjects)
                    yield return o;

                if (_image != null)
                    yield return _image;
            }
        }

        #endregion

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // Raises the property update only when the merge actually set Image.
            if (wasSet(ImagePropertyMetadata))
                OnPropertyUpdate(ImagePropertyMetadata);
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (ReferenceStyleSheetImage)Match.ForeignObject;

            // A skipped Image is added to skippedProperties so the caller knows it was left
            // unmerged.
            if (Match.SkipProperty(ImagePropertyMetadata))
            {
                skippedProperties.Add(ImagePropertyMetadata);
            }
            else
            {
                var image = foreignObject.Image;
                // Maps the foreign image to its local counterpart. A local image that is a zombie
                // counts as missing. For example, a foreign Image whose local match is a zombie
                // becomes null, and SetImage then deletes this element.
                var localImage = image != null ? (ReferenceImage)MatchTree.ForeignToLocal(image) : null;
                if (localImage != null && localImage.IsZombie)
                    localImage = null;
                SetImage(localImage, SetReason.Merge);
            }
        }

        #endregion

        #region ScopeCache
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceStyleSheetImageScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceStyleSheetImageScopeCache(this);
        }

        /// <summary>
        /// Adds no entries beyond the base cache; it exists so the cache owner is typed as this
        /// element.
        /// </summary>
        private class ReferenceStyleSheetImageScopeCache : AbstractObjectScopeCache
        {
            ReferenceStyleSheetImage Owner
            {
                get { return (ReferenceStyleSheetImage)owner; }
            }

            public ReferenceStyleSheetImageScopeCache(ReferenceStyleSheetImage owner)
                : base(owner)
            {
                
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry created by AsScopeEntry; it adds no behaviour beyond the base entry apart
        /// from its typed Owner.
        /// </summary>
        private class ReferenceStyleSheetImageScopeEntry : AbstractObjectScopeEntry
        {
            ReferenceStyleSheetImage Owner
            {
                get { return (ReferenceStyleSheetImage)OwnerObject; }
            }

            public ReferenceStyleSheetImageScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceStyleSheetImage owner)
                : base(parent, context, owner)
            {
                
            }
        }
        #endregion

        #region RefreshState

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // After an import or a merge, an element left without an image is deleted. The method
            // returns at once so the coercion below never runs on a deleted element.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (Image == null)
                {
                    Delete();
                    return;
                }
            }

            // Reached only when Image is set. The descriptor coerces the value while keeping the
            // previous one.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                ImagePropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }

        #endregion

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    // Holds only the Image descriptor and is shared by all instances once created.
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        ImagePropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            // The lock on the type object keeps two threads from building the shared collection at
            // the same time. Because inheritedProperties starts as an empty list, the result holds
            // just the specific descriptors, in the order CustomizePropertiesOrder gives them.
            get { lock (typeof(ReferenceStyleSheetImage))
            {
                if (inheritedProperties == null)
                    inheritedProperties = new List<IPropertyDescriptor>();

                if (propertyCollection == null)
                {
                    propertyCollection = new List<IPropertyDescriptor>();
                    propertyCollection.AddRange(inheritedProperties);
                    propertyCollection.AddRange(SpecificPropertyCollection);
                    CustomizePropertiesOrder(propertyCollection);
                }
                return propertyCollection;
            }}
        }

        #region IObjectSignature

        /// <summary>
        /// The merge identity is borrowed from the image, so this element matches a foreign one by
        /// the image it references. With no image, it asserts that the enclosing top-level
        /// reference element is unavailable and falls back to the base identity.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            if (Image == null)
            {
                DebugExtensions.MustBeTrue(this.FindParent<ITopLevelReferenceElement>().Unavailable);
                return base.InnerGetMergeId();
            }
            return Image.GetMergeId();
        }

        #endregion
    }
}
