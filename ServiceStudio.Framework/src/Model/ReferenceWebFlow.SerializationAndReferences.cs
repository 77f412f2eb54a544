/*
 * Handles storage, undo, merge and reference upkeep for a reference web flow that holds screens,
 * blocks and a flow exception handler. The undo constructor reads the same fields in the same
 * order that Serialize writes them. The XML path works in passes: LoadCriticalPropertyAttributes
 * sets only the original key, LoadPropertyAttributes sets the other attributes, and
 * InnerLoadChildren fills the three child collections, with SavePropertyAttributes and
 * SaveChildren doing the reverse. The folder is the only object reference kept here, so
 * ReplaceReferences, CleanupReferences, ReferedObjects, MergeRegularProperties and
 * InnerRefreshState all act on that one field. The private fields are shared by every path, and
 * the two collection fields are kept non-null.
 */
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a Web Flow on the model.
    /// </summary>
    public sealed partial class ReferenceWebFlow : AbstractObject, ITopLevelReferenceElement, IScreenFlow, IReferenceWebFlow
    {
        /// <summary>
        /// Static cache shared by every ReferenceWebFlow instance. It starts null and is built on
        /// the first read of SpecificPropertyCollection, then returned on every later read.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        //NOTE: Be careful when adding properties to this element because, on read only spaces, it might make "internal" the element of the parent type
        //because it doesn't have properties.
        #region Initialization

        private void InitializeDefaultValues()
        {
            // Replaces only the enum's zero value with HTTPSecurityDefaultValue, so a zero value
            // present when this runs cannot survive it. Any other stored value is left as it is.
            if (HTTPSecurity == default(BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates))
            {
                HTTPSecurity = HTTPSecurityDefaultValue;
            }
        }

        #endregion
        #region Constructor & Deserialization

        /// <summary>
        /// Casts the Reference to IParent&lt;ReferenceWebFlow&gt; and hands it to the
        /// interface-typed constructor, so both public creation paths share one body.
        /// </summary>
        public ReferenceWebFlow(Reference parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
            : this((IParent<ReferenceWebFlow>)parent, name, originalKey)
        {
        }

        /// <summary>
        /// The base object is built from the parent's AbstractObject view. The name, original key
        /// and OnAfterInit are then applied under the write lock.
        /// </summary>
        public ReferenceWebFlow(ServiceStudio.Model.Interfaces.IParent<ReferenceWebFlow> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            // The collections start empty rather than null, so code that reads them or their Count
            // works before any child is added.
            this._referenceWebScreens = Collections.EmptyCollection<ReferenceWebScreen>();
            this._referenceWebBlocks = Collections.EmptyCollection<ReferenceWebBlock>();
            // The name, the key and the OnAfterInit hook are set under one write lock, so no other
            // reader sees a half-initialised flow.
            EnterWriteLock();
            try
            {
                SetName(name);
                OriginalKey = originalKey;
                // Runs last, after the name and original key are in place, so OnAfterInit can rely
                // on both.
                OnAfterInit();
            }
            finally
            {
                // Sits in finally, so the lock is released even if SetName or OnAfterInit throws.
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor. Apart from the two empty collections, every field stays at its
        /// default, and nothing is set under the write lock.
        /// </summary>
        private ReferenceWebFlow(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
            this._referenceWebScreens = Collections.EmptyCollection<ReferenceWebScreen>();
            this._referenceWebBlocks = Collections.EmptyCollection<ReferenceWebBlock>();
        }

        /// <summary>
        /// Called by the IUndoDeserializer class
        /// </summary>
        public ReferenceWebFlow(IUndoDeserializer reader)
            : base(reader)
        {
            // Sets empty defaults first, so the collection fields are non-null even before the
            // reads below overwrite them.
            this._referenceWebScreens = Collections.EmptyCollection<ReferenceWebScreen>();
            this._referenceWebBlocks = Collections.EmptyCollection<ReferenceWebBlock>();

            // Each read must follow the exact order of the writes in Serialize: name, description,
            // security and flags, audit fields, original key and name, the two hashes, folder,
            // screens, blocks, exception handler. Adding or moving a field in one place requires
            // the same change in the other.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _httpSecurity);
            reader.Read(out _integratedAuthentication);
            reader.Read(out _internalAccess);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
            reader.Read(out _folder);
            // The reader can yield null here, so the next check puts the empty collection back.
            // This keeps the same non-null rule as the other constructors.
            reader.Read(out _referenceWebScreens);
            if (_referenceWebScreens == null)
            {
                this._referenceWebScreens = Collections.EmptyCollection<ReferenceWebScreen>();
            }
            // Same null fallback as for screens, applied to the blocks collection.
            reader.Read(out _referenceWebBlocks);
            if (_referenceWebBlocks == null)
            {
                this._referenceWebBlocks = Collections.EmptyCollection<ReferenceWebBlock>();
            }
            // Read last, matching the last write in Serialize. Unlike the two collections, it gets
            // no empty fallback, so it may be null after this constructor.
            reader.Read(out _flowExceptionHandler);
        }

        /// <summary>
        /// Serialize for undo. Called by AbstractObject
        /// </summary>
        /// <param name="writer"></param>
        public override void Serialize(IBinarySerializer writer)
        {
            // The base fields are written first, matching the undo constructor, which calls
            // base(reader) before reading the fields of this class.
            base.Serialize(writer);

            // Each field is written only when the writer reports that its metadata should be
            // serialized. The order of the blocks is the order the undo constructor reads them in.
            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
            {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(HTTPSecurityPropertyMetadata))
            {
                writer.Write(_httpSecurity);
            }
            if (writer.ShouldSerialize(IntegratedAuthenticationPropertyMetadata))
            {
                writer.Write(_integratedAuthentication);
            }
            if (writer.ShouldSerialize(InternalAccessPropertyMetadata))
            {
                writer.Write(_internalAccess);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
            {
                writer.Write(_originalKey);
            }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
            {
                writer.Write(_originalName);
            }
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata))
            {
                writer.Write(_fullSignatureHash);
            }
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))
            {
                writer.Write(_compatibilitySignatureHash);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata))
            {
                // The cast makes the compiler pick the AbstractObject overload of Write, so the
                // folder is written as an object reference.
                writer.Write((AbstractObject)_folder);
            }
            if (writer.ShouldSerialize(ReferenceWebScreensCollectionMetadata))
            {
                // The three children are written through their public properties, not the backing
                // fields, in the order screens, blocks, exception handler.
                writer.Write(this.ReferenceWebScreens);
            }
            if (writer.ShouldSerialize(ReferenceWebBlocksCollectionMetadata))
            {
                writer.Write(this.ReferenceWebBlocks);
            }
            if (writer.ShouldSerialize(FlowExceptionHandlerCollectionMetadata))
            {
                writer.Write(this.FlowExceptionHandler);
            }
        }

        #endregion
        #region Load & Save: Xml, Undo, Signature

        /// <summary>
        /// Called by the object store.
        /// Use the loader to ask for a property value.  The reader has a type
        /// and a property id.  It must return either the value, or the DefaultValue,
        /// when the property is not present. 
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // Base attributes load first. Per the summary, each getter returns the stored value or
            // the property's default when it is absent, so a missing attribute resets the field
            // rather than keeping an older value.
            base.LoadPropertyAttributes(loader);
            this._name = loader.GetString(NamePropertyMetadata);
            this._description = loader.GetString(DescriptionPropertyMetadata);
            // HTTPSecurity is read as a typed enum, so any stored value is converted straight to
            // HTTPSecurityWithCertificates.
            this._httpSecurity = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates>(HTTPSecurityPropertyMetadata);
            this._integratedAuthentication = loader.GetBoolean(IntegratedAuthenticationPropertyMetadata);
            this._internalAccess = loader.GetBoolean(InternalAccessPropertyMetadata);
            this._createdBy = loader.GetString(CreatedByPropertyMetadata);
            this._lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            this._lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            this._lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            this._lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            // The original key is not loaded here. LoadCriticalPropertyAttributes assigns it in
            // its own pass.
            this._originalName = loader.GetString(OriginalNamePropertyMetadata);
            this._fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            this._compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
            // The folder is not a plain value. The loader resolves it as a reference owned by this
            // object, typed as AbstractModelFolder.
            this._folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        /// <summary>
        /// A separate, smaller pass that sets only the original key, through a simple attribute
        /// reader, after its base counterpart.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            this._originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// Called by the object store.
        /// Use the loader to ask for a property value, in the style: attribute[ID] = value;
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            // The reverse of LoadPropertyAttributes. Each attribute is added only when
            // saver.ShouldSave agrees for this object and that metadata. The original key is saved
            // here, even though it loads in the critical pass.
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                saver.AddAttribute(NamePropertyMetadata, this._name);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, this._description);
            }
            if (saver.ShouldSave(this, HTTPSecurityPropertyMetadata))
            {
                saver.AddAttribute(HTTPSecurityPropertyMetadata, _httpSecurity);
            }
            if (saver.ShouldSave(this, IntegratedAuthenticationPropertyMetadata))
            {
                saver.AddAttribute(IntegratedAuthenticationPropertyMetadata, this._integratedAuthentication);
            }
            if (saver.ShouldSave(this, InternalAccessPropertyMetadata))
            {
                saver.AddAttribute(InternalAccessPropertyMetadata, this._internalAccess);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, this._createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, this._lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, this._lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, this._lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, this._lastMergedDate);
            }
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
            {
                // Only the original key passes the extra true argument to AddAttribute.
                saver.AddAttribute(OriginalKeyPropertyMetadata, this._originalKey, true);
            }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
            {
                saver.AddAttribute(OriginalNamePropertyMetadata, this._originalName);
            }
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
            {
                saver.AddAttribute(FullSignatureHashPropertyMetadata, this._fullSignatureHash);
            }
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
            {
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, this._compatibilitySignatureHash);
            }
            if (saver.ShouldSave(this, FolderPropertyMetadata))
            {
                // The folder goes through SaveReference instead of AddAttribute. It passes the
                // current folder, or null when none is set.
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
            }
        }

        /// <summary>
        /// The base children load first, then each of the three collections by its metadata index,
        /// when the loader says it should be loaded.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(ReferenceWebScreensCollectionMetadata))
            {
                loader.LoadChildren(this, ReferenceWebScreensCollectionMetadata.Index);
            }
            if (loader.ShouldLoad(ReferenceWebBlocksCollectionMetadata))
            {
                loader.LoadChildren(this, ReferenceWebBlocksCollectionMetadata.Index);
            }
            if (loader.ShouldLoad(FlowExceptionHandlerCollectionMetadata))
            {
                loader.LoadChildren(this, FlowExceptionHandlerCollectionMetadata.Index);
            }
        }

        /// <summary>
        /// Mirrors InnerLoadChildren. Screens and blocks are written as lists, while the exception
        /// handler is written as a single child.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, ReferenceWebScreensCollectionMetadata))
            {
                // Children are written sorted by OriginalKey, so the saved order does not depend
                // on the order in memory. For example, screens held with keys B then A are saved
                // as A, B. The count comes from the unsorted collection, which holds the same
                // items.
                saver.SaveChildren(this, ReferenceWebScreensCollectionMetadata, ReferenceWebScreens.OrderBy(o => o.OriginalKey), ReferenceWebScreens.Count);
            }
            if (saver.ShouldSave(this, ReferenceWebBlocksCollectionMetadata))
            {
                saver.SaveChildren(this, ReferenceWebBlocksCollectionMetadata, ReferenceWebBlocks.OrderBy(o => o.OriginalKey), ReferenceWebBlocks.Count);
            }
            if (saver.ShouldSave(this, FlowExceptionHandlerCollectionMetadata))
            {
                // SaveChild takes one object, matching the single exception handler instead of a
                // list.
                saver.SaveChild(this, FlowExceptionHandlerCollectionMetadata, FlowExceptionHandler);
            }
        }

        #endregion
        #region References Management

        /// <summary>
        /// After the base handles its own references, the folder is swapped only when it is the
        /// very instance being replaced, compared by reference and not by equality.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_folder != null && object.ReferenceEquals(previousObject, _folder))
            {
                // With "as", a replacement that is not an AbstractModelFolder becomes null, so the
                // flow is left with no folder instead of throwing.
                var newTypedObject = newObject as AbstractModelFolder;
                // Goes through the setter with SetReason.ReferenceReplaced, unlike
                // CleanupReferences, which writes the field directly.
                this.SetFolder(newTypedObject, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Drops the folder when the object it points to is being cleaned up.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Checks that the owning eSpace is not tracking changes, because the next step clears
            // the field directly and bypasses SetFolder.
            DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
            if (_folder != null && object.ReferenceEquals(previousObject, _folder))
            {
                // A direct field write, so no setter logic or events run for this change.
                _folder = null;
            }
        }

        #endregion
        #region Operations

        /// <summary>
        /// Returns all referenced objects on this specific object. References to child object are not included
        /// because child objects are iterated by the merge algorithm.
        /// This method exists for performance reasons. ReferedObjets is very slow.
        /// </summary>				
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            // A lazy iterator. The folder is checked when the sequence is enumerated, not when the
            // property is read, so it reflects the folder at that moment.
            get
            {
                foreach (AbstractObject b in base.ReferedObjects)
                {
                    yield return b;
                }
                if (_folder != null)
                {
                    // The folder is the only reference this class adds to the base list. It is
                    // yielded after all base references and skipped when null.
                    yield return _folder;
                }
            }
        }

        #endregion
        #region Derived Properties (Public)
		
		/// <summary>
		/// A plain settable list of keys, with no persistence in this file's save or load paths.
		/// </summary>
		public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
		public bool? PendingHiddenStatus { get; set; }
		public bool Unavailable
		{
			get {
				// True only for a non-null list with at least one key. For example, null gives
				// false, an empty list gives false, and one key gives true.
				return UnavailableReferences != null && !UnavailableReferences.IsEmpty();
			}
		}
		
        #endregion
        #region Properties used to check value before assigning them

        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced
        {
            get
            {
                // A constant: this type reports true for every instance.
                return true;
            }
        }

        #endregion
        #region Merge

        /// <summary>
        /// This method is used by the merge to call the same events fired when setting this properties.
        /// </summary>
        protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
        {
            // Base events fire first. Then OnPropertyUpdate runs once for each property that
            // wasSet reports as set by the merge. The values are already in place, so this only
            // raises the notifications. The child collections are not covered here.
            base.CallEventsForMergedProperties(wasSet);


            // Each check is independent, so any subset of the properties below may raise an update
            // in one call.
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(DescriptionPropertyMetadata))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if (wasSet(HTTPSecurityPropertyMetadata))
            {
                OnPropertyUpdate(HTTPSecurityPropertyMetadata);
            }
            if (wasSet(IntegratedAuthenticationPropertyMetadata))
            {
                OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
            }
            if (wasSet(InternalAccessPropertyMetadata))
            {
                OnPropertyUpdate(InternalAccessPropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(OriginalKeyPropertyMetadata))
            {
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            if (wasSet(OriginalNamePropertyMetadata))
            {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if (wasSet(FullSignatureHashPropertyMetadata))
            {
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            }
            if (wasSet(CompatibilitySignatureHashPropertyMetadata))
            {
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            }
            if (wasSet(FolderPropertyMetadata))
            {
                OnPropertyUpdate(FolderPropertyMetadata);
            }
        }

        /// <summary>
        /// This method merges the regular properties of the object. This includes only merging the properties themselves.
        /// Property references to other objects that are not children are merged separately.
        /// 
        /// This method is called by the merge algorithm and should not be called from any other location.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // Base properties merge first. The cast requires the match's foreign object to be a
            // ReferenceWebFlow and throws an InvalidCastException otherwise.
            base.MergeRegularProperties(skippedProperties);

            ReferenceWebFlow foreignObject = (ReferenceWebFlow)this.Match.ForeignObject;

            // For every property, a skipped one is added to skippedProperties for the caller.
            // Otherwise the foreign value is copied through its setter with SetReason.Merge, so
            // the setter logic still runs.
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName(foreignObject.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(foreignObject.Description, SetReason.Merge);
            }
            if (Match.SkipProperty(HTTPSecurityPropertyMetadata))
            {
                skippedProperties.Add(HTTPSecurityPropertyMetadata);
            }
            else
            {
                SetHTTPSecurity(foreignObject.HTTPSecurity, SetReason.Merge);
            }
            if (Match.SkipProperty(IntegratedAuthenticationPropertyMetadata))
            {
                skippedProperties.Add(IntegratedAuthenticationPropertyMetadata);
            }
            else
            {
                SetIntegratedAuthentication(foreignObject.IntegratedAuthentication, SetReason.Merge);
            }
            if (Match.SkipProperty(InternalAccessPropertyMetadata))
            {
                skippedProperties.Add(InternalAccessPropertyMetadata);
            }
            else
            {
                SetInternalAccess(foreignObject.InternalAccess, SetReason.Merge);
            }
            if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            }
            else
            {
                // The original key is merged like any other property, so a merge can change the
                // key that SaveChildren and the undo stream rely on.
                SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalNamePropertyMetadata))
            {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            }
            else
            {
                SetOriginalName(foreignObject.OriginalName, SetReason.Merge);
            }
            if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
            {
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            }
            else
            {
                SetFullSignatureHash(foreignObject.FullSignatureHash, SetReason.Merge);
            }
            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
            {
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            }
            else
            {
                SetCompatibilitySignatureHash(foreignObject.CompatibilitySignatureHash, SetReason.Merge);
            }
            // The folder is a reference, so it cannot be copied as is. The foreign folder has to
            // be mapped to the matching local folder.
            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                // The names are used as they stand: newPrevious holds the foreign object's folder,
                // and oldPrevious holds its local counterpart.
                AbstractModelFolder newPrevious = foreignObject.Folder;
                // A null foreign folder stays null. Otherwise MatchTree gives the local object
                // matched to it, cast to AbstractModelFolder.
                AbstractModelFolder oldPrevious = newPrevious == null ? null : (AbstractModelFolder)this.MatchTree.ForeignToLocal(newPrevious);
                // A local match that is a zombie is treated as no folder. For example, if foreign
                // folder F maps to a local F that IsZombie, SetFolder receives null.
                if (oldPrevious != null && oldPrevious.IsZombie)
                {
                    oldPrevious = null;
                }
                SetFolder(oldPrevious, SetReason.Merge);
            }
        }

        #endregion
        #region ScopeEntry
        /// <summary>
        /// Creates the scope entry associated with this object.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Wraps this flow in a ReferenceWebFlowScopeEntry under the given parent and context.
            // Being sealed, it stays this way in any subclass.
            return new ReferenceWebFlowScopeEntry(parent, context, this);
        }

        /// <summary>
        /// This method is overriden so we can still have a flow different than null for Dynamic Events. 
        /// Contrary to all the other scope sub types, the ReferenceWebFlow can be different than null.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Supplies a ReferenceWebFlowScopeCache bound to this flow instead of the base cache.
            return new ReferenceWebFlowScopeCache(this);
        }
        #endregion
        #region RefreshState

        /// <summary>
        /// Refreshs the state of this reference flow.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet,
            System.Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // After an import we need to coerce the value of the fields that weren't imported and that had a non-valid value. For example, it might be the case
            // that the WebFlow had a folder that doesn't exist in the other space, so we need to coerce that value. On merge this occurs automatically because the
            // MergeExtensions calls "CheckIfValueIsFine" on the fields that aren't merged, but this doesn't happen for imports.
            if (reason == RefreshReason.ImportedObject)
            {
                // The import-only work runs before the base refresh, so the base sees the state
                // that import restored.
                this.RefreshStateAfterImport(additionalDataGetter);
            }

            // Runs for every reason, between the import step above and the folder coercion below.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // After the merge we need to coerce the value. For example, it might be the case
            // that the WebFlow had a folder that doesn't exist in the other space, so we need to coerce that value. On merge this occurs automatically because the
            // MergeExtensions calls "CheckIfValueIsFine" on the fields that aren't merged, but this doesn't happen for imports.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Only imports and merges coerce the folder, after the base refresh. For any other
                // reason, the folder is left untouched.
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion

        #region ITopLevelReferenceElement & IReferenceElement Members

        /// <summary>
        /// The name is always required for this type.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional { get { return false; } }

        /// <summary>
        /// Exposes the class's own name descriptor through the IObjectWithWritableName interface.
        /// </summary>
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

        /// <summary>
        /// Returns this class's folder metadata, so code that only knows IObjectWithModelFolder can
        /// find the folder property.
        /// </summary>
        IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }

        /// <summary>
        /// The folder acts as the parent in custom views. It is null when the flow has no folder.
        /// </summary>
        public override AbstractObject CustomViewParent { get { return Folder; } }

        #endregion

        /// <summary>
        /// Returns the name of the object prepended by the name of its folder.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            // When there is a folder, its display name goes before the base name, separated by a
            // backslash. For example, folder "Admin" with base name "Users" gives Admin\Users.
            // Without a folder, the base name is returned as is.
            if ((this.Folder) != null)
            {
                return this.Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
            }
            else
            {
                return base.GetDisplayNameUsedInReference(referer);
            }
        }

        /// <summary>
        /// A flow has a single description property, which is associated with the flow
        /// top-level block.
        /// </summary>
        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }

        /// <summary>
        /// Contains the complete description. For a flow, this is the description of the
        /// top level block.
        /// </summary>
        string IObjectWithDescription.CompleteDescription { get { return Description; } }

        #region Specific Properties inside all properties view

        /// <summary>
        /// This property returns all the properties that should appear in the properties view.
        /// Inner properties should only be returned on this property on this level.
        /// </summary>
        protected sealed override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            // Lazily fills the static cache on first access. Every later call on any instance
            // returns the same list.
            get
            {
                // The list holds the fifteen property descriptors, followed by wrappers for the
                // three child collections, each keyed by its collection metadata index and named
                // after it.
                if (specificProperties == null)
                    specificProperties = new List<IPropertyDescriptor>()
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        HTTPSecurityPropertyDescriptor,
                        IntegratedAuthenticationPropertyDescriptor,
                        InternalAccessPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                        FolderPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(ReferenceWebScreensCollectionMetadata.Index, "ReferenceWebScreens"),
                        new ChildrenWrapperPropertyDescriptor(ReferenceWebBlocksCollectionMetadata.Index, "ReferenceWebBlocks"),
                        new ChildrenWrapperPropertyDescriptor(FlowExceptionHandlerCollectionMetadata.Index, "FlowExceptionHandler"),
                    };

                // Returns the shared list itself, not a copy, so a change made by a caller would
                // affect every instance.
                return specificProperties;
            }
        }

        #endregion

    }
}
