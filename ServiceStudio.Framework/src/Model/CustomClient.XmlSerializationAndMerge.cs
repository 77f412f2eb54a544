/*
 * Saves a custom client model object to XML and loads it back, merges its properties from a
 * matched foreign copy, refreshes dependent state after import or merge, and reads or writes
 * custom properties by name. Saving runs the base part first and then writes attributes (name,
 * description, implementation key, audit fields, folder reference), then the image element, then
 * the child collections; loading reads the image element and the child collections, each
 * collection behind a ShouldLoad check. Merging copies each regular property from
 * Match.ForeignObject unless the match skips it, and CallEventsForMergedProperties raises an
 * update for each property that was set. The folder is the one reference handled here, and
 * ReplaceReferences, CleanupReferences and ReferedObjects keep it consistent. Property descriptor
 * lists are built on first use and cached in static fields shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using System.Collections;
using System.Text.RegularExpressions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Scope;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Security.Cryptography;
using ServiceStudio.Merge;
using BridaNia.Communication.Identity;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Hashes;
using GoldParser;
using SkiaSharp;
using BridaNia.Communication.Rest;
using ServiceStudio.ExpressionParser;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.UserSettings;
namespace ServiceStudio.Model
{
    public partial class CustomClient : AbstractObject,
        BridaNia.Model.Logic.Integrations.IIntegration,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.Logic.Integrations.IClient,
        ServiceStudio.PluginAPI.Model.Integration.ICustomClient,
        ServiceStudio.PluginAPI.Model.ICustomObjectWithExtendedProperties,
        ServiceStudio.PluginAPI.Model.ICustomObject,
        ServiceStudio.PluginAPI.Model.IModelObjectWithName,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.PluginAPI.Model.IModelObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.Model.Interfaces.ICustomObject,
        ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithEntities,
        ServiceStudio.Model.Interfaces.IObjectWithModelFolder,
        ServiceStudio.Model.Interfaces.IReferer
    {
        // Shared by all CustomClient instances; filled on the first read of
        // SpecificPropertyCollection and returned as the same list from then on.
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        // Created empty inside PropertyCollection; its entries, if any, are copied ahead of the
        // specific descriptors in the combined list.
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        // Combined, ordered descriptor list, built once under the type lock in PropertyCollection
        // and reused afterwards.
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        public sealed partial class ActionsComparer
        {
            /// <summary>
            /// The private constructor means no instance can be created from outside the type.
            /// </summary>
            private ActionsComparer() {}
        }
        
        // Base attributes are written first, then each attribute of this class, but only when
        // saver.ShouldSave accepts that property for this object.
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata))
            {
                saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, _customObjectImplKey);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if (saver.ShouldSave(this, FolderPropertyMetadata))
            {
                // The folder is written as a reference to another model object rather than as an
                // inline value; when there is no folder, null is passed.
                saver.SaveReference(this,FolderPropertyMetadata,null,(null == _folder) ? null : _folder);
            }
        }
        
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);

            // The image is read as binary element data with no ShouldLoad check, while saving it
            // is gated by ShouldSave in SavePropertyElements.
            _image = loader.GetElementBinary(ImagePropertyMetadata);

        }
        
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);

            // The image is stored as a child element rather than an attribute, which keeps binary
            // data out of the attribute list.
            if (saver.ShouldSave(this, ImagePropertyMetadata))
            {
                saver.AddElement(ImagePropertyMetadata, this._image);
            }
        }
        
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            // Collections are loaded in the same order in which SaveChildren writes them.
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(CustomPropertiesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.CustomProperties);
            }
            if (loader.ShouldLoad(CustomActionsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.CustomActions);
            }
            if (loader.ShouldLoad(CustomCallbackFlowsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.CustomCallbackFlows);
            }
            if (loader.ShouldLoad(CustomStructuresCollectionMetadata))
            {
                // Structures and entities use the cacheable loader, whose boolean result is kept
                // in the IsLoaded field; when ShouldLoad is false, the field keeps its previous
                // value.
                _customStructuresIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.CustomStructures);
            }
            if (loader.ShouldLoad(CustomEntitiesCollectionMetadata))
            {
                // Same as structures: the result of the cacheable load sets
                // _customEntitiesIsLoaded only when this collection is being loaded.
                _customEntitiesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.CustomEntities);
            }
            if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }
        
        public override void SaveChildren(IXmlSerializer saver)
        {
            // Base children are saved before this class's collections, matching the order used in
            // InnerLoadChildren.
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata))
            {
                // Custom properties are saved in their collection order, not sorted, so their
                // stored order follows their order in memory.
                saver.SaveChildren(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
            }

            if (saver.ShouldSave(this, CustomActionsCollectionMetadata))
            {
                // Actions are sorted by Key, so the saved order does not depend on insertion
                // order; the count is passed separately because the sorted sequence does not
                // expose one.
                saver.SaveChildren(this, CustomActionsCollectionMetadata, CustomActions.OrderBy(o => o.Key), CustomActions.Count);
            }

            if (saver.ShouldSave(this, CustomCallbackFlowsCollectionMetadata))
            {
                saver.SaveChildren(this, CustomCallbackFlowsCollectionMetadata, CustomCallbackFlows.OrderBy(o => o.Key), CustomCallbackFlows.Count);
            }

            if (saver.ShouldSave(this, CustomStructuresCollectionMetadata))
            {
                // Structures and entities go through the cacheable save path, which pairs with
                // LoadCacheableChildren on load.
                saver.SaveCacheableChildren(this, CustomStructuresCollectionMetadata, CustomStructures.OrderBy(o => o.Key), CustomStructures.Count);
            }

            if (saver.ShouldSave(this, CustomEntitiesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, CustomEntitiesCollectionMetadata, CustomEntities.OrderBy(o => o.Key), CustomEntities.Count);
            }

            if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
            {
                // Extended properties and metadata keep their collection order, like custom
                // properties.
                saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
            }

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            // Lets the base class repoint its own references before the folder is checked.
            base.ReplaceReferences(previousObject,newObject);

            // Only the reference held in _folder is compared, by identity; any other replaced
            // object is left to the base class.
            if (_folder != null &&
                object.ReferenceEquals(previousObject, _folder))
            {
                // If the new object is not an AbstractModelFolder, the as-cast yields null, so the
                // client ends up with no folder.
                AbstractModelFolder newFolder = newObject as AbstractModelFolder;
                
                // Goes through SetFolder with ReferenceReplaced, so the change passes through the
                // usual setter rather than a direct field write.
                SetFolder(newFolder,SetReason.ReferenceReplaced);
            }
        }
        
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Asserts that change tracking is off for the owning eSpace, because the folder is
            // then cleared by writing the field directly, without going through SetFolder.
            OwnerESpace.TrackChanges.MustBeFalse();

            if (_folder != null &&
                object.ReferenceEquals(previousObject, _folder))
            {
                // Direct field write: no setter logic or update event runs for this clearing.
                _folder = null;
            }
        }
        
        // Lazy iterator: it yields every base reference first, then the folder if one is set, so
        // an object with no folder adds nothing.
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get 
            { 
                foreach (AbstractObject o in base.ReferedObjects)
                {
                    yield return o;
                }

                if (_folder != null)
                {
                    yield return _folder;
                }
            }
        }
        
        #region

        // Class CustomClient.

        /// <summary>
        /// Extension Point: Method <see cref="ServiceStudio.PluginAPI.Model.ICustomObject.OnDelete"/> executed before an object is deleted by user action
        /// </summary>
        protected override void OnStartingToDelete() {
            // The base class runs before the plugin hook; when no custom object descriptor exists,
            // the plugin is not notified.
            base.OnStartingToDelete();
            
            if (GetCustomObjectDescriptor() != null) {
                GetCustomObjectDescriptor().OnDelete(this);
            }
        }

        /// <summary>
        /// Extension Point: Method <see cref="ServiceStudio.PluginAPI.Model.ICustomObject.OnBeforeDelete"/> executed before an object is deleted by user action
        /// </summary>
        protected override void OnBeforeDelete() {
            // Same order as OnStartingToDelete: base first, then the descriptor's OnBeforeDelete
            // when a descriptor is present.
            base.OnBeforeDelete();
            
            if (GetCustomObjectDescriptor() != null) {
                GetCustomObjectDescriptor().OnBeforeDelete(this);
            }
        }
        /// <summary>
        /// Method called in Extension "ExtendedProperties" when an extended property update is performed.
        /// All extended properties from this object are updated because it's not possible to have different extended properties
        /// with the same technical name with different values.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="reason"></param>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // Every direct ExtendedProperty child has its verification cache invalidated, whatever
            // collection was updated.
            foreach (ExtendedProperty extProp in this.GetDirectChildrenOfType<ExtendedProperty>()) {
                extProp.InvalidateSelfVerifyCache();
            }
        }

        /// <summary>
        /// This method should be overridden by classes that include Facets and make Facets' events of type POST_MERGED_PROPERTY possible.
        /// To call all events for the properties of sub-classes you must also call the method of the base-class.
        /// </summary>
        /// <param name="wasSet">Lambda that returns True if the property was set</param>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            // Base events are raised first; then one OnPropertyUpdate is raised for each property
            // of this class that the wasSet lambda reports as set.
            base.CallEventsForMergedProperties(wasSet);
            
            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(DescriptionPropertyMetadata)) {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if (wasSet(ImagePropertyMetadata)) {
                // Image is included here even though it is saved as an element, so a merged image
                // change still raises its update.
                OnPropertyUpdate(ImagePropertyMetadata);
            }
            if (wasSet(CustomObjectImplKeyPropertyMetadata)) {
                OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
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
        /// helper merge non-collection properties
        /// </summary>
        /// <param name="skippedProperties"></param>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            // The base class merges its own properties first and adds its own skipped entries to
            // the same set.
            base.MergeRegularProperties(skippedProperties);

            // The match's foreign object is cast directly to CustomClient; each unskipped property
            // below is copied from it.
            var otherCustomClient = (CustomClient)Match.ForeignObject;
            
            // A property the match says to skip is added to skippedProperties and keeps its local
            // value; otherwise it is set from the foreign object with SetReason.Merge.
            if (Match.SkipProperty(NamePropertyMetadata)) {
                skippedProperties.Add(NamePropertyMetadata);
            } else {
                SetName(otherCustomClient.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                skippedProperties.Add(DescriptionPropertyMetadata);
            } else {
                SetDescription(otherCustomClient.Description, SetReason.Merge);
            }
            if (Match.SkipProperty(ImagePropertyMetadata)) {
                skippedProperties.Add(ImagePropertyMetadata);
            } else {
                SetImage(otherCustomClient.Image, SetReason.Merge);
            }
            if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata)) {
                skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
            } else {
                SetCustomObjectImplKey(otherCustomClient.CustomObjectImplKey, SetReason.Merge);
            }
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            } else {
                SetCreatedBy(otherCustomClient.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            } else {
                SetLastModifiedBy(otherCustomClient.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            } else {
                SetLastModifiedDate(otherCustomClient.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            } else {
                SetLastMergedBy(otherCustomClient.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            } else {
                SetLastMergedDate(otherCustomClient.LastMergedDate, SetReason.Merge);
            }

            if(Match.SkipProperty(FolderPropertyMetadata)) {
                skippedProperties.Add(FolderPropertyMetadata);
            } else {
                
                // The foreign folder belongs to the other model tree, so it cannot be assigned as
                // is.
                AbstractModelFolder otherFolder = otherCustomClient.Folder;
                // MatchTree maps the foreign folder to its local counterpart; a null foreign
                // folder stays null.
                AbstractModelFolder newFolder = (null == otherFolder) ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(otherFolder);
                // A local folder flagged IsZombie is dropped, so the client is merged with no
                // folder instead of one that is flagged zombie.
                if(newFolder != null && newFolder.IsZombie) { newFolder = null; }

                SetFolder(newFolder,SetReason.Merge);
            }
        }

        /// <summary>
        /// Extension Point: see <see cref="AbstractObject.AsScopeEntry"/>.
        /// </summary>
        public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            // Sealed, so derived types cannot change the scope entry; each call creates a new
            // CustomClientScopeEntry for this client.
            return new CustomClientScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new CustomClientScopeCache(this);
        }

        // Only an image change has an effect here: every action signature found anywhere under
        // this client, and every referer of each of them, is told to refresh its view.
        private void InnerAdditionalRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (wasSet(ImagePropertyMetadata))
            {
                var allActions = this.GetAllChildrenOfType<AbstractActionSignature>();

                allActions.Apply(action =>
                {
                    action.ForceViewRefresh();

                    action.Referers.Apply(actionReferer =>
                    {
                        actionReferer.ForceViewRefresh();
                    });
                });
            }
        }
        
        // Order matters: the plugin-related work runs first, then the base refresh, then the
        // image-driven view refresh, and last the folder coercion for imports and merges.
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (GetCustomObjectDescriptor() != null)
            {
                // When the descriptor reports dependent properties, all custom properties are
                // re-verified, because one value can change another's validity.
                if (GetCustomObjectDescriptor().GetHasDependentProperties()) {
                    // make sure all properties that depend on the value of other properties are reverified
                    CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                }
                
                // If we imported or merged an element we sync the custom properties set with the model one
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Runs only for imported or merged objects, and only when a descriptor is
                    // present.
                    this.SynchronizeCustomProperties(true);
                }

                // Notify the plugin about the property update. Do this for pseudo-built-in properties (custom properties
                // created for the plugin the ik key, for example).
                foreach (var customProperty in CustomProperties.Where(p => p.IsBuiltInProperty)) {
                    var property = customProperty.GetBuiltInPropertyRealDescriptor();
                    if (property == null) {
                        continue;
                    }
                    
                    if (wasSet(property.GetMetadata(this))) {
                        // The refresh reason is converted to an UpdateReason, and the property's
                        // current value is read through its real descriptor.
                        GetCustomObjectDescriptor().OnPropertyUpdate(this, customProperty.Property, property.GetValue(this), reason.ToUpdateReason());
                    }
                }
            }
            
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            InnerAdditionalRefreshState(reason, wasSet, additionalDataGetter);

            // After an import or merge, the folder value is coerced and the previous value kept,
            // so a folder set during the merge is checked here.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #region Implementation of IObjectWithWritableName

        // A custom client must always have a name.
        bool IObjectWithWritableName.NameIsOptional => false;

        PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
        
        IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;
        
        /// <inheritdoc />
        public override AbstractObject CustomViewParent => Folder;
        
        /// <inheritdoc />
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            // With a folder, the folder's display name is put in front with a backslash; for
            // example, folder "Clients" and base name "Pay" give "Clients\Pay". Without a folder,
            // the base name is returned unchanged.
            if (Folder != null)
            {
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            }
            return base.GetDisplayNameUsedInReference(referer);
        }

        #endregion

        #region Implementation of IObjectWithDescription

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

        // The complete description is just the Description value, with nothing added.
        string IObjectWithDescription.CompleteDescription => Description;

        #endregion

        #region Implementation of ICustomObject

        public override object GetPropertyValue(string propertyName) {
            // A custom property with a matching name wins over a base property; SingleOrDefault
            // throws if two custom properties share the name, and it returns null when none match,
            // which hands the lookup to the base class.
            CustomProperty customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            return customProperty != null ? customProperty.EffectiveValue : base.GetPropertyValue(propertyName);
        }

        public override void SetPropertyValue(string propertyName, object value) {
            CustomProperty customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            // Writes go to the custom property's EffectiveValue when one matches by name;
            // otherwise the base setter handles the name.
            if (customProperty != null)
            {
                customProperty.EffectiveValue = value;
            }
            else
            {
                base.SetPropertyValue(propertyName, value);
            }
        }
        
        /// <summary>
        ///  Returns the default custom property or null.
        ///  If the default custom property name states as an invalid custom property in GetCustomObjectDescriptor(),
        ///  the the property is treated as if there where none defined (error recovery scenario) 
        /// </summary>
        public CustomProperty DefaultCustomProperty => 
                GetCustomObjectDescriptor() != null ?
                    CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this)) : 
                    null;

        /// <summary>
        /// Extension point: <see cref="AbstractObject.InnerDefaultProperty">.AbstractObject.InnerDefaultProperty</see>
        /// </summary>
        protected override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor InnerDefaultProperty {
            get {
                // Read once into a local so that the null check and the cast use the same result.
                CustomProperty defaultCustomProperty = DefaultCustomProperty;
                // The default property shown is the descriptor of the custom property's effective
                // value, not the CustomProperty object itself.
                return defaultCustomProperty != null ? ((ServiceStudio.Model.Interfaces.ICustomProperty)defaultCustomProperty).EffectiveValuePropertyDescriptor : null;
            }
        }

        #endregion

        /// <summary>
        /// Extension point: <see cref="AbstractObject.SpecificPropertyCollection">.AbstractObject.SpecificPropertyCollection</see>
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Built on first read and then cached in the static field; unlike
                // PropertyCollection, this check is not done under a lock.
                if (specificProperties == null) {
                    // The regular property descriptors come first, followed by one children
                    // wrapper for each of the seven child collections, in the same order as they
                    // are saved.
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        ImagePropertyDescriptor,
                        CustomObjectImplKeyPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        FolderPropertyDescriptor,
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, "CustomProperties"),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomActions, "CustomActions"),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomCallbackFlows, "CustomCallbackFlows"),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomStructures, "CustomStructures"),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomEntities, "CustomEntities"),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }
      
        /// <summary>
        /// Extension point: <see cref="AbstractObject.PropertyCollection">.AbstractObject.PropertyCollection</see>
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
            get {
                // Locking on the type object serializes the first build, so one combined list is
                // created and shared by every instance.
                lock (typeof(CustomClient)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        // Inherited descriptors are added first and the specific ones after;
                        // CustomizePropertiesOrder can then change the final order.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // Any change to the custom properties collection makes each custom property re-verify
            // itself.
            if (metadata == CustomPropertiesCollectionMetadata) {
                // The availability of data model properties (i.e. custom properties whose implementation patterns are naked references to a data model entity attribute)
                // is dependent on the boundary definitions of the generators which create the references which point to the custom client.
                // Since we might have crud generator boundaries inverted after a model update,
                // we need to that this access a specific custom object is still valid before ending up with a moniker error.
                var customProperties = this.GetDirectChildrenOfType<CustomProperty>();
                // Only direct CustomProperty children are invalidated; the list is fetched once
                // and each entry's self-verify cache is cleared.
                customProperties.Apply(o => { o.InvalidateSelfVerifyCache();});
            } else if (metadata == NamePropertyMetadata) {
                // When name of the model item is changed, we must make sure that all dependencies of the instrumentation
                // code for custom actions are invalidated
                var customActionFlows = this.GetDirectChildrenOfType<Flows.AbstractCustomActionFlow>();
                // Direct custom action flows have their Compilation and Debugger hashes
                // invalidated, both flags combined into one call.
                customActionFlows.Apply(o => { o.InvalidateHashes(HashType.Compilation | HashType.Debugger);});
                
                // for the same reason, action signatures also need to be invalidated (their compilation errors might reference the client)
                var signatures = this.GetDirectChildrenOfType<AbstractActionSignature>();
                // Direct action signatures lose only their CompilationInterface hash, which is
                // less than what the flows lose above.
                signatures.Apply(o => { o.InvalidateHashes(HashType.CompilationInterface); });
            }
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Extension Point: Add custom defined features to the element's model features.
        /// </summary>
        /// <param name="addUsage">Action to be called when this element is using model features. Feature marks added here cannot be added by the owner plugin.</param>
        void ServiceStudio.Model.Interfaces.ICustomObject.AddModelFeaturesUsages(Action<ModelFeature, PluginAPI.Descriptors.Properties.Property> addUsage) => AddModelFeaturesUsages(addUsage);

        // Does nothing by default, so a client adds no model feature usages unless a derived type
        // overrides this.
        protected virtual void AddModelFeaturesUsages(Action<ModelFeature, PluginAPI.Descriptors.Properties.Property> addUsage) { }
        
        #endregion
        #region Collections
        
        // Returns the same backing collection as CustomStructuresCacheableCollection; both names
        // lead to _customStructures.
        private ISSCollection CustomStructuresCollection()
        {
            return _customStructures;
        }
        
        // Returns the same backing collection as CustomEntitiesCacheableCollection; both names
        // lead to _customEntities.
        private ISSCollection CustomEntitiesCollection()
        {
            return _customEntities;
        }
        
        private ISSCollection CustomStructuresCacheableCollection()
        {
            return _customStructures;
        }
        
        private ISSCollection CustomEntitiesCacheableCollection()
        {
            return _customEntities;
        }
        
        // Typed view of the structures collection, for callers that enumerate CustomStructure
        // items directly.
        private IEnumerable<CustomStructure> CustomStructuresEnumerable()
        {
            return _customStructures;
        }
        
        // Typed view of the entities collection, for callers that enumerate CustomEntity items
        // directly.
        private IEnumerable<CustomEntity> CustomEntitiesEnumerable()
        {
            return _customEntities;
        }
        
        #endregion

    }
}
