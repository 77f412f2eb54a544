/*
 * Handles saving, loading, merging, reference upkeep, state refresh and property exposure for a
 * custom service model object. Saving writes the scalar properties as attributes, the image as an
 * element, and then the child collections, and loading reads the image and the child collections
 * back. Merging copies each property from the matched foreign object unless it is skipped, and
 * CallEventsForMergedProperties then raises an update for each property that was set. The folder
 * is the only reference this part tracks, across save, replace, cleanup, enumeration, merge and
 * display names. Several steps defer to the descriptor from GetCustomObjectDescriptor and are
 * skipped when it returns null.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;

using System;
using System.Collections.Generic;
using System.Drawing;

using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using System.Linq;
using ServiceStudio.ExpressionParser;
using System.Diagnostics;

namespace ServiceStudio.Model
{
    public partial class CustomService : AbstractObject, ICustomService, Interfaces.ICustomObject, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder
    {
        /// <summary>
        /// Static, so shared by every instance. SpecificPropertyCollection builds it lazily on
        /// first access and it is never rebuilt afterwards.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Only ever set to an empty list in PropertyCollection, so it adds no descriptors to the
        /// combined list.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined and reordered descriptor list, built once under the type lock in
        /// PropertyCollection and returned on every later call.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
	    #region Save/Load specific code

        /// <summary>
        /// Writes the base attributes first, then each scalar property, but only where the saver's
        /// ShouldSave agrees. The folder goes through SaveReference rather than AddAttribute
        /// because it points to another model object.
        /// </summary>
        public override void SavePropertyAttributes (IXmlSerializer saver)
        {
            base.SavePropertyAttributes (saver);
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
                saver.SaveReference(this, FolderPropertyMetadata, null, (((_folder == null)) ? null : _folder) );
            }
        }

        /// <summary>
        /// The image is read as a binary element, not an attribute. It is stored straight into the
        /// field rather than through SetImage, so no setter logic runs during load.
        /// </summary>
        public override void LoadPropertyElements (IObjectAttributeReader loader)
        {
            base.LoadPropertyElements (loader);
            _image = loader.GetElementBinary(ImagePropertyMetadata);
        }

        /// <summary>
        /// Counterpart of LoadPropertyElements: the image is written as an element, gated by
        /// ShouldSave like the attributes.
        /// </summary>
        public override void SavePropertyElements (IXmlSerializer saver)
        {
            base.SavePropertyElements (saver);
            if (saver.ShouldSave(this, ImagePropertyMetadata))
            {
                saver.AddElement(ImagePropertyMetadata, _image);
            }
        }

        /// <summary>
        /// Loads the child collections in a fixed order, each gated by ShouldLoad. Custom
        /// structures are loaded through the cacheable path, and its result is kept in
        /// _customStructuresIsLoaded; the other collections load eagerly.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if ( loader.ShouldLoad ( CustomPropertiesCollectionMetadata ) )
            {
                loader.LoadChildren(this, CollectionIndex.CustomProperties);
            }
            if ( loader.ShouldLoad ( CustomActionsCollectionMetadata ) )
            {
                loader.LoadChildren(this, CollectionIndex.CustomActions);
            }
            if ( loader.ShouldLoad ( CustomActionFlowsCollectionMetadata ) )
            {
                loader.LoadChildren(this, CollectionIndex.CustomActionFlows);
            }
            if ( loader.ShouldLoad ( CustomCallbackFlowsCollectionMetadata ) )
            {
                loader.LoadChildren(this, CollectionIndex.CustomCallbackFlows);
            }
            if ( loader.ShouldLoad ( CustomStructuresCollectionMetadata ) )
            {
                _customStructuresIsLoaded = loader.LoadCacheableChildren ( this, CollectionIndex.CustomStructures );;
            }
            if ( loader.ShouldLoad ( ExtendedPropertiesCollectionMetadata ) )
            {
                loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
            }
            if ( loader.ShouldLoad ( MetadataCollectionMetadata ) )
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }
        /// <summary>
        /// Actions, action flows, callback flows and structures are written sorted by Key, so the
        /// saved order does not depend on insertion order. Custom properties, extended properties
        /// and metadata are written in collection order. The count is passed separately because the
        /// sorted sequences are lazy enumerables.
        /// </summary>
        public override void SaveChildren (IXmlSerializer saver)
        {
            base.SaveChildren (saver);
            if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata))
            {
                saver.SaveChildren(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
            }
            if (saver.ShouldSave(this, CustomActionsCollectionMetadata))
            {
                saver.SaveChildren(this, CustomActionsCollectionMetadata, CustomActions.OrderBy(o => o.Key), CustomActions.Count);
            }
            if (saver.ShouldSave(this, CustomActionFlowsCollectionMetadata))
            {
                saver.SaveChildren(this, CustomActionFlowsCollectionMetadata, CustomActionFlows.OrderBy(o => o.Key), CustomActionFlows.Count);
            }
            if (saver.ShouldSave(this, CustomCallbackFlowsCollectionMetadata))
            {
                saver.SaveChildren(this, CustomCallbackFlowsCollectionMetadata, CustomCallbackFlows.OrderBy(o => o.Key), CustomCallbackFlows.Count);
            }
            if (saver.ShouldSave(this, CustomStructuresCollectionMetadata))
            {
                saver.SaveCacheableChildren (this, CustomStructuresCollectionMetadata, CustomStructures.OrderBy(o => o.Key) , CustomStructures.Count );
            }
            if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
            {
                saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        /// <summary>
        /// Acts only when the replaced object is the current folder. The `as` cast yields null when
        /// the new object is not an AbstractModelFolder, and SetFolder then clears the folder.
        /// ReferenceReplaced is passed as the reason.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_folder != null && previousObject == _folder)
            {
                var refer = newObject as AbstractModelFolder;
                SetFolder(refer, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears the field directly instead of calling SetFolder, so no setter side effects run.
        /// The assertion requires change tracking to be off on the owning eSpace, so this step is
        /// not expected to be recorded as a tracked change.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
            if (_folder != null && previousObject == _folder) {
                _folder = null;
            }
        }

        /// <summary>
        /// Yields the base class references first, then the folder when one is set, so a folderless
        /// service adds nothing of its own.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach( var v in base.ReferedObjects) { yield return v; }
                if (_folder != null) { yield return _folder; }
            }
        }

        /// <summary>
        /// Lets the custom object descriptor react at the start of deletion. The descriptor is
        /// fetched twice, once for the null check and once for the call.
        /// </summary>
        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();
            if (GetCustomObjectDescriptor() != null) {
                GetCustomObjectDescriptor().OnDelete(this);
            }
        }

        /// <summary>
        /// Same pattern as OnStartingToDelete, but forwards to the descriptor's OnBeforeDelete hook
        /// at the later deletion stage.
        /// </summary>
        protected override void OnBeforeDelete()
        {
            base.OnBeforeDelete();
            if (GetCustomObjectDescriptor() != null) {
                GetCustomObjectDescriptor().OnBeforeDelete(this);
            }
        }

        /// <summary>
        /// After any collection update, whichever collection changed, each direct ExtendedProperty
        /// child's verification cache is invalidated.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            this.GetDirectChildrenOfType<ExtendedProperty>().Apply( extProp => extProp.InvalidateSelfVerifyCache() );
        }

        /// <summary>
        /// Raises OnPropertyUpdate for each property that the merge reports as set, in the same
        /// order MergeRegularProperties visits them.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties (wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(DescriptionPropertyMetadata))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if (wasSet(ImagePropertyMetadata))
            {
                OnPropertyUpdate(ImagePropertyMetadata);
            }
            if (wasSet(CustomObjectImplKeyPropertyMetadata))
            {
                OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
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
            if (wasSet(FolderPropertyMetadata))
            {
                OnPropertyUpdate(FolderPropertyMetadata);
            }
        }

        /// <summary>
        /// For each property, records it in skippedProperties when the match says to skip it,
        /// otherwise copies the foreign value with SetReason.Merge. The folder cannot be copied as
        /// is, because it belongs to the foreign tree, so it is first mapped to its local
        /// counterpart.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
	        // A direct cast, so it throws InvalidCastException if the matched foreign object is
	        // not a CustomService.
	        var fobject = (CustomService)Match.ForeignObject;
            if (MergeExtensions.SkipProperty (Match, NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName(fobject.Name, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(fobject.Description, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, ImagePropertyMetadata))
            {
                skippedProperties.Add(ImagePropertyMetadata);
            }
            else
            {
                SetImage(fobject.Image, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, CustomObjectImplKeyPropertyMetadata))
            {
                skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
            }
            else
            {
                SetCustomObjectImplKey(fobject.CustomObjectImplKey, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(fobject.CreatedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(fobject.LastModifiedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(fobject.LastModifiedDate, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(fobject.LastMergedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(fobject.LastMergedDate, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty (Match, FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                AbstractModelFolder fValue = fobject.Folder;
                // Example: foreign folder F maps to local folder L, so L is used. A null foreign
                // folder stays null and skips the lookup.
                AbstractModelFolder part2 = ((fValue == null) ? null : (AbstractModelFolder) MatchTree.ForeignToLocal(fValue));
                // A local counterpart marked as zombie is not kept, so the folder is cleared
                // instead of pointing at it.
                if (part2 != null && part2.IsZombie) {
                    part2 = null;
                }
                SetFolder(part2, SetReason.Merge);
            }
        }
        #endregion

	    #region Scope and Frequently Used Categories

        /// <summary>
        /// Each call returns a new scope entry wrapping this service, with the given parent and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new CustomServiceScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Creates the cache of top-level scope entries for this service; it is called by the base
        /// class when that cache is needed.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new CustomServiceScopeCache(this);
        }
        #endregion

        #region Calculate & Refresh State

        /// <summary>
        /// Runs after the base refresh. On import only, it calls the descriptor's
        /// OnBeforeNameChange with the current Name as both the old and the new name, so the
        /// descriptor's name handling also runs for imported objects.
        /// </summary>
        private void InnerAdditionalRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (reason == RefreshReason.ImportedObject)
            {
                var descriptor = GetCustomObjectDescriptor();
                if (descriptor != null) {
                    descriptor.OnBeforeNameChange(this, Name, Name);
                }
            }
        }

        /// <summary>
        /// Order matters: descriptor work first, then the base refresh, then the extra import step,
        /// and finally folder coercion for imports and merges. All descriptor steps are skipped
        /// when there is no descriptor.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func <PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (GetCustomObjectDescriptor() != null)
            {
                // When the descriptor declares dependent properties, a change to one property can
                // affect the validity of others, so every custom property's verification cache is
                // invalidated.
                bool invalidatePropertiesHasDependentProperties = GetCustomObjectDescriptor().GetHasDependentProperties();
                if (invalidatePropertiesHasDependentProperties)
                {
                    CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // After an import or merge, the custom properties are brought back in line
                    // with the descriptor, passing true as the second argument.
                    CustomObjectExtensions.SynchronizeCustomProperties(this, true);
                }

                // For built-in custom properties, the real descriptor is looked up. If the refresh
                // set the backing property, the descriptor is told its current value, with the
                // refresh reason converted to an update reason.
                foreach (var builtInProp in CustomProperties.Where(p => p.IsBuiltInProperty))
                {
                    var descriptor = builtInProp.GetBuiltInPropertyRealDescriptor();
                    if (descriptor != null && wasSet(descriptor.GetMetadata(this)))
                    {
                        GetCustomObjectDescriptor().OnPropertyUpdate(this, builtInProp.Property, descriptor.GetValue(this), AbstractObjectExtensions.ToUpdateReason(reason));
                    }
                }
            }
                
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            InnerAdditionalRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // After an import or merge, the folder value is coerced through its descriptor;
                // the method name says the previous value is kept.
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        #endregion

        #region IObjectWithWritableName Members
        /// <summary>
        /// A custom service always needs a name.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            get { return false; }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }
	    #endregion

	    #region IObjectWithModelFolder Members
        global::BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
        {
            get { return FolderPropertyMetadata; }
        }
	    #endregion

	    #region IReferer Members
        public override AbstractObject CustomViewParent
        {
            get {
                return this.Folder;
            }
        }

        /// <summary>
        /// Prefixes the folder's display name when a folder is set. Example: folder "Utils" and
        /// base name "Svc" give Utils\Svc, because the literal "\\" is a single backslash.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            if (this.Folder != null)
            {
                return this.Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            }
            else
            {
                return base.GetDisplayNameUsedInReference(referer);
            }
        }
	    #endregion

        #region IObjectWithDescription Members

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get { return DescriptionPropertyMetadata; }
        }

        string IObjectWithDescription.CompleteDescription
        {
            get
            {
                return Description;
            }
        }
        #endregion

        #region Default Properties

        /// <summary>
        /// A custom property with a matching name takes precedence over a base property with the
        /// same name. SingleOrDefault throws InvalidOperationException if two custom properties
        /// share the name.
        /// </summary>
        public override object GetPropertyValue(string propertyName)
        {
            var customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
            return (customProperty != null) ? customProperty.EffectiveValue : base.GetPropertyValue(propertyName);
        }

        /// <summary>
        /// Lookup mirrors GetPropertyValue: it writes the custom property's EffectiveValue when the
        /// name matches, otherwise it defers to the base setter.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object value)
        {
            var customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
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
        /// Finds the custom property whose name equals the descriptor's default property name.
        /// Returns null when there is no descriptor or no property matches.
        /// </summary>
        public CustomProperty DefaultCustomProperty
        {
            get
            {
                if (GetCustomObjectDescriptor() != null)
                {
                    return CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Exposes the default custom property's EffectiveValue descriptor through the
        /// ICustomProperty interface, or null when there is no default custom property.
        /// </summary>
        protected override PropertyDescriptor InnerDefaultProperty
        {
            get { 
                var property = DefaultCustomProperty;
                return (property == null) ? null : ((Interfaces.ICustomProperty)property).EffectiveValuePropertyDescriptor;
            }
        }

    #endregion

        #region Available PropertyDescriptors

        /// <summary>
        /// Not locked itself; PropertyCollection calls it inside its lock. It lists the scalar
        /// descriptors, then one wrapper per child collection, indexed by CollectionIndex.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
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
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, "CustomProperties"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomActions, "CustomActions"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomActionFlows, "CustomActionFlows"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomCallbackFlows, "CustomCallbackFlows"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomStructures, "CustomStructures"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Locks on the type object so the static list is built once even with concurrent callers.
        /// Because inheritedProperties is empty, the result is the specific descriptors reordered
        /// by CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(CustomService))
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
        #endregion

        #region Invalidate Dependents

        /// <summary>
        /// A change to the custom properties collection invalidates each custom property's
        /// verification cache. A name change invalidates the compilation and debugger hashes of
        /// child action flows and the compilation interface hash of child action signatures.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            if (metadata == CustomPropertiesCollectionMetadata)
            {
                this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (metadata == NamePropertyMetadata)
            {
                this.GetDirectChildrenOfType<AbstractCustomActionFlow>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
        }
        #endregion

        #region Implementation for ICustomObject

        /// <summary>
        /// The explicit interface member forwards to the protected virtual hook, so subclasses can
        /// report usages by overriding AddModelFeaturesUsages.
        /// </summary>
        void Interfaces.ICustomObject.AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, Property> addUsage)
        {
            AddModelFeaturesUsages(addUsage);
        }

        /// <summary>
        /// Empty here, so a plain CustomService reports no usages through the ICustomObject path.
        /// </summary>
        protected virtual void AddModelFeaturesUsages( Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, Property> addUsage)
        {
        }

        /// <summary>
        /// Reports the ElementsMetadata feature once when any metadata child has a kind whose model
        /// feature is null or different from ElementsMetadata. An empty Metadata collection reports
        /// nothing beyond the base usages.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion
    }
}
