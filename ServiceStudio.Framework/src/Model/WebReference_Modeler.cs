/*
 * Gives a web reference model object its persistence, merge and folder-reference behaviour. Binary
 * undo data is read back by the constructor in the same field order that Serialize writes it. XML
 * persistence is split three ways: scalar properties as attributes, the WSDL text as an element,
 * and the five child collections as child nodes. Merging copies each property from the matched
 * foreign object unless the match skips it, and CallEventsForMergedProperties then raises update
 * events for what was set. The folder reference is the only reference kept here, and it also feeds
 * the view parent and the display name.
 */
namespace ServiceStudio.Model {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using ServiceStudio.Commands;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;

    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    partial class WebReference {
        /// <summary>
        /// Restores the object from binary undo data. Every collection field starts as an empty
        /// collection and is reset to one if the reader yields null, so each collection field is
        /// non-null once construction ends.
        /// </summary>
        public WebReference(IUndoDeserializer reader) : base(reader) {
            _webReferenceMethods = Collections.EmptyCollection<WebReferenceMethod>();
            _webReferenceStructures = Collections.EmptyCollection<WebReferenceStructure>();
            _imports = Collections.EmptyCollection<WebReferenceImport>();
            _externalSchemas = Collections.EmptyCollection<WebReferenceExternalSchema>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            // The read sequence must match the write sequence in Serialize exactly: the seventeen
            // scalar and folder fields first, then methods, structures, imports, external schemas
            // and metadata. Reordering or adding a field here needs the same change there, or
            // every later read lands in the wrong field.
            reader.Read(out _name);
            reader.Read(out _originalDescription);
            reader.Read(out _description);
            reader.Read(out _url);
            reader.Read(out _usesOldStyleEnums);
            reader.Read(out _usesOldStyleChoice);
            reader.Read(out _prefix);
            reader.Read(out _originalName);
            reader.Read(out _integratedAuthentication);
            reader.Read(out _wsdl);
            reader.Read(out _endpoint);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _folder);
            // A stored collection may come back as null, so it is replaced with an empty
            // collection to keep the non-null rule the rest of the class relies on.
            reader.Read(out _webReferenceMethods);
            if (_webReferenceMethods == null) {
                _webReferenceMethods = Collections.EmptyCollection<WebReferenceMethod>();
            }
            reader.Read(out _webReferenceStructures);
            if (_webReferenceStructures == null) {
                _webReferenceStructures = Collections.EmptyCollection<WebReferenceStructure>();
            }
            reader.Read(out _imports);
            if (_imports == null) {
                _imports = Collections.EmptyCollection<WebReferenceImport>();
            }
            reader.Read(out _externalSchemas);
            if (_externalSchemas == null) {
                _externalSchemas = Collections.EmptyCollection<WebReferenceExternalSchema>();
            }
            // Metadata is a sequence rather than a collection, so its empty default comes from
            // EmptySequence instead of EmptyCollection.
            reader.Read(out _metadata);
            if (_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

        }

        /// <summary>
        /// Writes the base object's data first, then each field in the constructor's read order.
        /// Each write is guarded by ShouldSerialize for that property's metadata, so the writer
        /// decides which properties go into a given stream.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata)) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(OriginalDescriptionPropertyMetadata)) {
                writer.Write(_originalDescription);
            }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(URLPropertyMetadata)) {
                writer.Write(_url);
            }
            if (writer.ShouldSerialize(UsesOldStyleEnumsPropertyMetadata)) {
                writer.Write(_usesOldStyleEnums);
            }
            if (writer.ShouldSerialize(UsesOldStyleChoicePropertyMetadata)) {
                writer.Write(_usesOldStyleChoice);
            }
            if (writer.ShouldSerialize(PrefixPropertyMetadata)) {
                writer.Write(_prefix);
            }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) {
                writer.Write(_originalName);
            }
            if (writer.ShouldSerialize(IntegratedAuthenticationPropertyMetadata)) {
                writer.Write(_integratedAuthentication);
            }
            if (writer.ShouldSerialize(WSDLPropertyMetadata)) {
                writer.Write(_wsdl);
            }
            if (writer.ShouldSerialize(EndpointPropertyMetadata)) {
                writer.Write(_endpoint);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata)) {
                writer.Write(_folder);
            }
            // The five collections are written through their public properties, not the backing
            // fields that the constructor fills.
            if (writer.ShouldSerialize(WebReferenceMethodsCollectionMetadata)) {
                writer.Write(WebReferenceMethods);
            }
            if (writer.ShouldSerialize(WebReferenceStructuresCollectionMetadata)) {
                writer.Write(WebReferenceStructures);
            }
            if (writer.ShouldSerialize(ImportsCollectionMetadata)) {
                writer.Write(Imports);
            }
            if (writer.ShouldSerialize(ExternalSchemasCollectionMetadata)) {
                writer.Write(ExternalSchemas);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }

        }

        /// <summary>
        /// Reads the scalar properties and the folder reference from XML attributes. WSDL is absent
        /// because it is stored as an element and read in LoadPropertyElements. The collections are
        /// absent too; InnerLoadChildren handles them.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            _name = loader.GetString(NamePropertyMetadata);
            _originalDescription = loader.GetString(OriginalDescriptionPropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _url = loader.GetString(URLPropertyMetadata);
            _usesOldStyleEnums = loader.GetBoolean(UsesOldStyleEnumsPropertyMetadata);
            _usesOldStyleChoice = loader.GetBoolean(UsesOldStyleChoicePropertyMetadata);
            _prefix = loader.GetString(PrefixPropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _integratedAuthentication = loader.GetBoolean(IntegratedAuthenticationPropertyMetadata);
            _endpoint = loader.GetString(EndpointPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            // The folder is stored as a reference, not a value, so LoadReference is given this
            // object as the owner and resolves it to an AbstractModelFolder.
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);

        }

        /// <summary>
        /// Writes the same attributes that LoadPropertyAttributes reads, each only when ShouldSave
        /// allows it for this object and property. A property added on one side must be added on
        /// the other.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata)) {
                // A signature serializer gets the original name instead of the current one. For
                // example, a reference first named "Svc" and later renamed "MySvc" writes "Svc"
                // into signature output and "MySvc" into a normal save.
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? _originalName : _name);
            }
            if (saver.ShouldSave(this, OriginalDescriptionPropertyMetadata)) {
                saver.AddAttribute(OriginalDescriptionPropertyMetadata, _originalDescription);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, URLPropertyMetadata)) {
                saver.AddAttribute(URLPropertyMetadata, _url);
            }
            if (saver.ShouldSave(this, UsesOldStyleEnumsPropertyMetadata)) {
                saver.AddAttribute(UsesOldStyleEnumsPropertyMetadata, _usesOldStyleEnums);
            }
            if (saver.ShouldSave(this, UsesOldStyleChoicePropertyMetadata)) {
                saver.AddAttribute(UsesOldStyleChoicePropertyMetadata, _usesOldStyleChoice);
            }
            if (saver.ShouldSave(this, PrefixPropertyMetadata)) {
                saver.AddAttribute(PrefixPropertyMetadata, _prefix);
            }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) {
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            }
            if (saver.ShouldSave(this, IntegratedAuthenticationPropertyMetadata)) {
                saver.AddAttribute(IntegratedAuthenticationPropertyMetadata, _integratedAuthentication);
            }
            if (saver.ShouldSave(this, EndpointPropertyMetadata)) {
                saver.AddAttribute(EndpointPropertyMetadata, _endpoint);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if (saver.ShouldSave(this, FolderPropertyMetadata)) {
                // The folder goes out as a reference through SaveReference, with null passed when
                // no folder is set, rather than as a plain attribute value.
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
            }

        }

        /// <summary>
        /// WSDL is the only property of this class kept as XML element content rather than an
        /// attribute. This method pairs with SavePropertyElements below.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader) {
            base.LoadPropertyElements(loader);

            _wsdl = loader.GetElementString(WSDLPropertyMetadata);

        }

        public override void SavePropertyElements(IXmlSerializer saver) {
            base.SavePropertyElements(saver);

            if (saver.ShouldSave(this, WSDLPropertyMetadata)) {
                saver.AddElement(WSDLPropertyMetadata, _wsdl);
            }

        }

        /// <summary>
        /// Loads the child collections, each only if ShouldLoad allows it. The four typed
        /// collections go through LoadCacheableChildren, and the result is kept in their IsLoaded
        /// flags. Metadata uses plain LoadChildren and has no such flag.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(WebReferenceMethodsCollectionMetadata)) {
                _webReferenceMethodsIsLoaded = loader.LoadCacheableChildren(this, BridaNia.Model.Implementation.CollectionIndex.WebReference_WebReferenceMethodVariables);
            }
            if (loader.ShouldLoad(WebReferenceStructuresCollectionMetadata)) {
                _webReferenceStructuresIsLoaded = loader.LoadCacheableChildren(this, BridaNia.Model.Implementation.CollectionIndex.WebReference_WebReferenceStructureVariables);
            }
            if (loader.ShouldLoad(ImportsCollectionMetadata)) {
                _importsIsLoaded = loader.LoadCacheableChildren(this, BridaNia.Model.Implementation.CollectionIndex.WebReference_WebReferenceImportVariables);
            }
            if (loader.ShouldLoad(ExternalSchemasCollectionMetadata)) {
                _externalSchemasIsLoaded = loader.LoadCacheableChildren(this, BridaNia.Model.Implementation.CollectionIndex.WebReference_WebReferenceExternalSchemaVariables);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
            }

        }

        /// <summary>
        /// Saves the child collections in the same order InnerLoadChildren reads them. The four
        /// cacheable collections are sorted by Key before writing, so the output order follows the
        /// keys rather than the order items were added in memory. Metadata is written in its
        /// existing order. Each call also passes the collection's count.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, WebReferenceMethodsCollectionMetadata)) {
                saver.SaveCacheableChildren(this, WebReferenceMethodsCollectionMetadata, WebReferenceMethods.OrderBy(o => o.Key), WebReferenceMethods.Count);
            }
            if (saver.ShouldSave(this, WebReferenceStructuresCollectionMetadata)) {
                saver.SaveCacheableChildren(this, WebReferenceStructuresCollectionMetadata, WebReferenceStructures.OrderBy(o => o.Key), WebReferenceStructures.Count);
            }
            if (saver.ShouldSave(this, ImportsCollectionMetadata)) {
                saver.SaveCacheableChildren(this, ImportsCollectionMetadata, Imports.OrderBy(o => o.Key), Imports.Count);
            }
            if (saver.ShouldSave(this, ExternalSchemasCollectionMetadata)) {
                saver.SaveCacheableChildren(this, ExternalSchemasCollectionMetadata, ExternalSchemas.OrderBy(o => o.Key), ExternalSchemas.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }

        }

        /// <summary>
        /// Re-points the folder when the object being replaced is the current folder, going through
        /// SetFolder with ReferenceReplaced so that path runs like any other set.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);

            if (_folder != null && ReferenceEquals(previousObject, _folder)) {
                // The as cast turns a replacement that is not an AbstractModelFolder into null, so
                // such a replacement leaves the object with no folder.
                AbstractModelFolder casted = newObject as AbstractModelFolder;
                // Forcing replacement of Folder, in case Folder doesn't accept a null value
                SetFolder(casted, SetReason.ReferenceReplaced);
            }

        }

        /// <summary>
        /// Drops the folder reference when the object it points to is being removed.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);

            // This is a debug assertion that the owning space is not tracking changes. The field
            // below is then written directly instead of through SetFolder.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_folder != null && ReferenceEquals(previousObject, _folder)) {
                _folder = null;
            }

        }

        /// <summary>
        /// Lists the objects this one refers to: everything the base class reports, then the folder
        /// when one is set. The folder is the only reference this class adds, which matches what
        /// ReplaceReferences and CleanupReferences handle.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (AbstractObject objectReference in base.ReferedObjects) {
                    yield return objectReference;
                }
                if (_folder != null) {
                    yield return _folder;
                }
            }
        }

        /// <summary>
        /// After a merge, raises OnPropertyUpdate for each scalar property and the folder that
        /// wasSet reports as changed. Properties that were not set raise nothing, and the
        /// collections are not covered here.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(OriginalDescriptionPropertyMetadata)) {
                OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
            }
            if (wasSet(DescriptionPropertyMetadata)) {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if (wasSet(URLPropertyMetadata)) {
                OnPropertyUpdate(URLPropertyMetadata);
            }
            if (wasSet(UsesOldStyleEnumsPropertyMetadata)) {
                OnPropertyUpdate(UsesOldStyleEnumsPropertyMetadata);
            }
            if (wasSet(UsesOldStyleChoicePropertyMetadata)) {
                OnPropertyUpdate(UsesOldStyleChoicePropertyMetadata);
            }
            if (wasSet(PrefixPropertyMetadata)) {
                OnPropertyUpdate(PrefixPropertyMetadata);
            }
            if (wasSet(OriginalNamePropertyMetadata)) {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if (wasSet(IntegratedAuthenticationPropertyMetadata)) {
                OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
            }
            if (wasSet(WSDLPropertyMetadata)) {
                OnPropertyUpdate(WSDLPropertyMetadata);
            }
            if (wasSet(EndpointPropertyMetadata)) {
                OnPropertyUpdate(EndpointPropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata)) {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata)) {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata)) {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata)) {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata)) {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(FolderPropertyMetadata)) {
                OnPropertyUpdate(FolderPropertyMetadata);
            }

        }

        /// <summary>
        /// Copies each regular property from the matched foreign web reference onto this one, using
        /// SetReason.Merge. When Match says a property must be skipped, it is added to
        /// skippedProperties instead, so the caller learns which ones were left alone.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);

            // This direct cast throws if the match's foreign object is not a WebReference, so the
            // merge relies on matches pairing objects of the same type.
            WebReference matchedWebReference = (WebReference)Match.ForeignObject;

            #region Name
            // The same pattern repeats for every property: skip and record it, or copy the foreign
            // value through its setter.
            if (Match.SkipProperty(NamePropertyMetadata)) {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else {
                SetName(matchedWebReference.Name, SetReason.Merge);
            }
            #endregion

            #region OriginalDescription
            if (Match.SkipProperty(OriginalDescriptionPropertyMetadata)) {
                skippedProperties.Add(OriginalDescriptionPropertyMetadata);
            }
            else {
                SetOriginalDescription(matchedWebReference.OriginalDescription, SetReason.Merge);
            }
            #endregion

            #region Description
            if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else {
                SetDescription(matchedWebReference.Description, SetReason.Merge);
            }
            #endregion

            #region URL
            if (Match.SkipProperty(URLPropertyMetadata)) {
                skippedProperties.Add(URLPropertyMetadata);
            }
            else {
                SetURL(matchedWebReference.URL, SetReason.Merge);
            }
            #endregion

            #region UsesOldStyleEnums
            if (Match.SkipProperty(UsesOldStyleEnumsPropertyMetadata)) {
                skippedProperties.Add(UsesOldStyleEnumsPropertyMetadata);
            }
            else {
                SetUsesOldStyleEnums(matchedWebReference.UsesOldStyleEnums, SetReason.Merge);
            }
            #endregion

            #region UsesOldStyleChoice
            if (Match.SkipProperty(UsesOldStyleChoicePropertyMetadata)) {
                skippedProperties.Add(UsesOldStyleChoicePropertyMetadata);
            }
            else {
                SetUsesOldStyleChoice(matchedWebReference.UsesOldStyleChoice, SetReason.Merge);
            }
            #endregion

            #region Prefix
            if (Match.SkipProperty(PrefixPropertyMetadata)) {
                skippedProperties.Add(PrefixPropertyMetadata);
            }
            else {
                SetPrefix(matchedWebReference.Prefix, SetReason.Merge);
            }
            #endregion

            #region OriginalName
            if (Match.SkipProperty(OriginalNamePropertyMetadata)) {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            }
            else {
                SetOriginalName(matchedWebReference.OriginalName, SetReason.Merge);
            }
            #endregion

            #region IntegratedAuthentication
            if (Match.SkipProperty(IntegratedAuthenticationPropertyMetadata)) {
                skippedProperties.Add(IntegratedAuthenticationPropertyMetadata);
            }
            else {
                SetIntegratedAuthentication(matchedWebReference.IntegratedAuthentication, SetReason.Merge);
            }
            #endregion

            #region WSDL
            if (Match.SkipProperty(WSDLPropertyMetadata)) {
                skippedProperties.Add(WSDLPropertyMetadata);
            }
            else {
                SetWSDL(matchedWebReference.WSDL, SetReason.Merge);
            }
            #endregion

            #region Endpoint
            if (Match.SkipProperty(EndpointPropertyMetadata)) {
                skippedProperties.Add(EndpointPropertyMetadata);
            }
            else {
                SetEndpoint(matchedWebReference.Endpoint, SetReason.Merge);
            }
            #endregion

            #region CreatedBy
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else {
                SetCreatedBy(matchedWebReference.CreatedBy, SetReason.Merge);
            }
            #endregion

            #region LastModifiedBy
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else {
                SetLastModifiedBy(matchedWebReference.LastModifiedBy, SetReason.Merge);
            }
            #endregion

            #region LastModifiedDate
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else {
                SetLastModifiedDate(matchedWebReference.LastModifiedDate, SetReason.Merge);
            }
            #endregion

            #region LastMergedBy
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else {
                SetLastMergedBy(matchedWebReference.LastMergedBy, SetReason.Merge);
            }
            #endregion

            #region LastMergedDate
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else {
                SetLastMergedDate(matchedWebReference.LastMergedDate, SetReason.Merge);
            }
            #endregion

            #region Folder
            if (Match.SkipProperty(FolderPropertyMetadata)) {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else {
                // The foreign folder belongs to the other model, so it cannot be assigned as is.
                // MatchTree.ForeignToLocal maps it to its counterpart in this model, and a null
                // foreign folder stays null.
                AbstractModelFolder merge = matchedWebReference.Folder;
                AbstractModelFolder localFolder = merge == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(merge);
                // A local counterpart that is a zombie is treated as no folder. For example, if
                // foreign folder F maps to local folder L and L.IsZombie is true, SetFolder
                // receives null rather than L.
                if (localFolder != null && localFolder.IsZombie) {
                    localFolder = null;
                }
                SetFolder(localFolder, SetReason.Merge);
            }
            #endregion

        }

        /// <summary>
        /// This sealed override supplies the scope entry that represents this web reference under a
        /// parent entry, built for the given context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new WebReferenceScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Builds the cache of top-level scope entries this web reference contributes, through its
        /// own WebReferenceScopeCache type.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new WebReferenceScopeCache(this);
        }

        /// <summary>
        /// After the base refresh, re-checks the folder value, but only when the object was just
        /// imported or merged. In those cases the folder may have arrived from outside this model,
        /// and the descriptor coerces it while keeping the previous value. Any other refresh reason
        /// leaves the folder untouched.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }

        }

        /// <summary>
        /// A web reference must always have a name, so this writable-name contract reports the name
        /// as not optional.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional {
            get { return false; }
        }

        /// <summary>
        /// Exposes the name descriptor through the IObjectWithWritableName contract, so generic
        /// rename code can reach it without knowing the concrete type.
        /// </summary>
        PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
            get { return NamePropertyDescriptor; }
        }

        /// <summary>
        /// Exposes the folder metadata through the folder contract, so generic folder code can read
        /// and set this property.
        /// </summary>
        global::BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata {
            get { return FolderPropertyMetadata; }
        }

        /// <summary>
        /// In custom views the object is shown under its folder. With no folder set this is null.
        /// </summary>
        public override AbstractObject CustomViewParent {
            get {
                return Folder;
            }
        }
        /// <summary>
        /// Builds the name shown where another object refers to this one. It is prefixed with the
        /// folder's display name and a backslash, so folder "Services" and base name "Orders" give
        /// "Services\Orders". With no folder, the base name is returned unchanged.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer) {
            if (Folder != null) {
                return $@"{Folder.DisplayName}\{base.GetDisplayNameUsedInReference(referer)}";
            }
            return base.GetDisplayNameUsedInReference(referer);
        }

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
            get { return DescriptionPropertyMetadata; }
        }

        /// <summary>
        /// Combines the two descriptions, using emptiness as judged by StringUtils.IsEmpty. When
        /// OriginalDescription is empty, Description is returned as it is. When only Description is
        /// empty, OriginalDescription is returned. When both are present they are joined by a line
        /// break: "Imported text" and "Local note" give "Imported text", then a new line, then
        /// "Local note".
        /// </summary>
        string IObjectWithDescription.CompleteDescription {
            get {
                if (StringUtils.IsEmpty(OriginalDescription)) {
                    return Description;
                }
                else if (StringUtils.IsEmpty(Description)) {
                    return OriginalDescription;
                }
                else {
                    return $"{OriginalDescription}{Environment.NewLine}{Description}";
                }
            }
        }

    }

}
