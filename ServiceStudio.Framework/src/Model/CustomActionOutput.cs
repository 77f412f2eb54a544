/*
 * Models a custom action output parameter whose behaviour is partly supplied by a custom object
 * descriptor from GetCustomObjectDescriptor, which may be null. Each hook runs base logic and then
 * adds this type's own work: the custom properties and metadata child collections for load and
 * save, six own properties for merge, and descriptor callbacks for delete, refresh and verify.
 * Reads and writes of a property by name check custom properties first and fall back to the base.
 * Property descriptor lists are built lazily into static fields that all instances share.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using BridaNia.Model.Implementation;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;

namespace ServiceStudio.Model {
    public static partial class Variables {
        public partial class CustomActionOutput: AbstractSerializableOutputParameter, Interfaces.ICustomObject, ICustomActionOutput {
            /// <summary>
            /// Built on first read of SpecificPropertyCollection and shared by every instance: six
            /// own scalar descriptors followed by wrappers for the custom properties and metadata
            /// collections.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// The inherited name, description and type descriptors, created lazily inside the type
            /// lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Inherited descriptors followed by specific ones, cached after the first build, so
            /// later reads always return the same list object.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;

            #region Custom Loading Methods

            /// <summary>
            /// Base children load first, then each collection loads only when the loader says its
            /// metadata should be loaded; otherwise that collection is left as it was.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.CustomProperties);
                }

                if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            #endregion

            #region Custom Saving Methods

            /// <summary>
            /// Uses the same order as loading (base, custom properties, metadata), so saved and
            /// loaded documents line up; each collection is guarded by ShouldSave and written with
            /// its current count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);

                if( saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) {
                    saver.SaveChildren<Model.CustomProperty>(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
                }

                if( saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    saver.SaveChildren<Model.AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            #endregion

            #region Custom Deletion methods

            /// <summary>
            /// Base cleanup runs before the descriptor is told; with no descriptor the
            /// null-conditional skips the call.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                GetCustomObjectDescriptor()?.OnDelete(this);
            }

            /// <summary>
            /// Same order as the delete hook: base first, then the descriptor if one resolves.
            /// </summary>
            protected override void OnBeforeDelete() {
                base.OnBeforeDelete(); 
                GetCustomObjectDescriptor()?.OnBeforeDelete(this);
            }
            #endregion

            #region Merging methods

            /// <summary>
            /// After a merge, raises a property update for each of the six own properties that
            /// wasSet reports as set; properties the merge left untouched raise nothing.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);

                if( wasSet(CustomObjectImplKeyPropertyMetadata)) {
                    OnPropertyUpdate(Model.Variables.CustomActionOutput.CustomObjectImplKeyPropertyMetadata);
                }

                if( wasSet(CreatedByPropertyMetadata)) {
                    OnPropertyUpdate(Model.Variables.CustomActionOutput.CreatedByPropertyMetadata);
                }

                if( wasSet(LastModifiedByPropertyMetadata)) {
                    OnPropertyUpdate(Model.Variables.CustomActionOutput.LastModifiedByPropertyMetadata);
                }

                if( wasSet(LastModifiedDatePropertyMetadata)) {
                    OnPropertyUpdate(Model.Variables.CustomActionOutput.LastModifiedDatePropertyMetadata);
                }

                if( wasSet(LastMergedByPropertyMetadata)) {
                    OnPropertyUpdate(Model.Variables.CustomActionOutput.LastMergedByPropertyMetadata);
                }

                if( wasSet(LastMergedDatePropertyMetadata)) {
                    OnPropertyUpdate(Model.Variables.CustomActionOutput.LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// For each of the six own properties, either records it in skippedProperties or copies
            /// it from the matched foreign object with SetReason.Merge. Example: if only
            /// LastMergedDate is skipped, the other five take the foreign values and
            /// skippedProperties gains one entry. The cast requires the foreign object to be a
            /// CustomActionOutput.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {// NOSONAR
                base.MergeRegularProperties(skippedProperties);

                var match = (CustomActionOutput)Match.ForeignObject;

                if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata)) {
                    skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
                }
                else {
                    SetCustomObjectImplKey(match.CustomObjectImplKey, SetReason.Merge);
                }

                if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else {
                    SetCreatedBy(match.CreatedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else {
                    SetLastModifiedBy(match.LastModifiedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else {
                    SetLastModifiedDate(match.LastModifiedDate, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else {
                    SetLastMergedBy(match.LastMergedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else {
                    SetLastMergedDate(match.LastMergedDate, SetReason.Merge);
                }

            }

            #endregion

            #region Type related methods and overrides

            /// <summary>
            /// The variable type is simply the Type property; sealed so subclasses cannot redirect
            /// it.
            /// </summary>
            public sealed override AbstractType VariableType { get { return Type; } }

            public sealed override PropertyMetadata VariableTypePropertyMetadata { get { return TypePropertyMetadata; } }

            /// <summary>
            /// Never excluded from scope, whatever the context or property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
                return false;
            }

            #endregion // Types

            #region ScopeEntry

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new CustomActionOutputScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new Model.Variables.CustomActionOutput.CustomActionOutputScopeCache(this);
            }
            #endregion //ScopeEntry

            #region ICustomObject members

            /// <summary>
            /// Only with a descriptor: clears verification caches of custom properties when the
            /// descriptor has dependent properties, resynchronizes custom properties after an
            /// import or merge, then reports changed built-in properties. The base refresh runs
            /// last in every case.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                if (GetCustomObjectDescriptor() != null) {

                    if (GetCustomObjectDescriptor().GetHasDependentProperties()) {
                        CustomProperties.Apply((prop) => prop.InvalidateSelfVerifyCache());
                    }
                    if (reason == Model.RefreshReason.ImportedObject || reason == Model.RefreshReason.MergedObject) {
                        this.SynchronizeCustomProperties(true);
                    }
                    // Built-in custom properties mirror a real property; only those whose real
                    // metadata wasSet reports are sent to the descriptor, with the current value
                    // and the refresh reason converted to an update reason.
                    foreach (var builtInProperty in CustomProperties.Where(p => p.IsBuiltInProperty)) {
                        var descriptor = builtInProperty.GetBuiltInPropertyRealDescriptor();
                        if(descriptor != null && wasSet(descriptor.GetMetadata(this)))
                            GetCustomObjectDescriptor().OnPropertyUpdate(this, builtInProperty.Property, descriptor.GetValue(this), reason.ToUpdateReason());
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// Custom properties shadow regular ones with the same name. SingleOrDefault throws if
            /// two custom properties share the name.
            /// </summary>
            public override object GetPropertyValue(string propertyName) {
                var property = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if(property != null)
                    return property.EffectiveValue;
                return base.GetPropertyValue(propertyName);
            }

            /// <summary>
            /// Same precedence as reading: a matching custom property takes the value as its
            /// effective value, otherwise the base handles the name.
            /// </summary>
            public override void SetPropertyValue(string propertyName, object value) {
                var property = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (property != null)
                    property.EffectiveValue = value;
                else
                    base.SetPropertyValue(propertyName, value);
            }

            /// <summary>
            /// Null when there is no descriptor or no custom property carries the descriptor's
            /// default name.
            /// </summary>
            public CustomProperty DefaultCustomProperty {
                get {
                    return GetCustomObjectDescriptor() != null ? CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this)) : null; 
                }
            }
            /// <summary>
            /// The default custom property's effective-value descriptor, or null when there is no
            /// default custom property.
            /// </summary>
            protected override PropertyDescriptor InnerDefaultProperty { get  { return ((Interfaces.ICustomProperty)DefaultCustomProperty)?.EffectiveValuePropertyDescriptor; } }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor>() {CustomObjectImplKeyPropertyDescriptor,CreatedByPropertyDescriptor,LastModifiedByPropertyDescriptor,LastModifiedDatePropertyDescriptor,LastMergedByPropertyDescriptor,LastMergedDatePropertyDescriptor,new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, "CustomProperties"),new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")};
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Locks on the type object so concurrent first reads build the combined list once. It
            /// holds inherited then specific descriptors; CustomizePropertiesOrder is empty here,
            /// so that order stands.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(Model.Variables.CustomActionOutput)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor>() {NamePropertyDescriptor,DescriptionPropertyDescriptor,TypePropertyDescriptor};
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
            /// <summary>
            /// When the custom properties collection changes, each direct CustomProperty child
            /// drops its cached verification so that its next verify recomputes.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == CustomPropertiesCollectionMetadata) {
                    this.GetDirectChildrenOfType<CustomProperty>().Apply((o) => o.InvalidateSelfVerifyCache());
                    return;
                }
            }

            /// <summary>
            /// The explicit interface member forwards to a protected virtual hook that does nothing
            /// here and can be overridden.
            /// </summary>
            void Interfaces.ICustomObject.AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage) => AddModelFeaturesUsages(addUsage);
            protected virtual void AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage) { }

            /// <summary>
            /// Adds the ElementsMetadata usage when any metadata child has a feature that is null
            /// or differs from ElementsMetadata. Example: if every child is ElementsMetadata,
            /// nothing is added; if one child has a null feature, one usage is added.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Exposes the static default value descriptor of
            /// AbstractScopedVariableWithDefaultValue.
            /// </summary>
            BridaNia.Model.IProperty ICustomActionOutput.DefaultValuePropertyDescriptor { get { return AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor;;  } }
            BridaNia.Model.IProperty ICustomObjectWithType.TypePropertyDescriptor { get { return TypePropertyDescriptor; } }

            /// <summary>
            /// Through this interface the type is never null: an unset Type yields the plugin
            /// none-type instance.
            /// </summary>
            IType IModelObjectWithType.Type { get { return (IType)Type ?? AbstractType.PluginNoneType.Instance; }}
            /// <summary>
            /// A type that is not an AbstractSerializableType becomes null through the as-cast,
            /// which clears Type.
            /// </summary>
            void ICustomObjectWithType.SetType(IType type) { Type = type as AbstractSerializableType; }
            /// <summary>
            /// The owning espace converts the kind and structure element type into a model type,
            /// with the current Type passed in.
            /// </summary>
            void ICustomObjectWithType.SetType(global::BridaNia.Model.Plugins.TypeKind type, IStructureType? elementType)
                => Type = this.OwnerESpace.ToAbstractTypeType(Type, type, global::BridaNia.Model.Plugins.TypeKind.Structure, elementType);
            /// <summary>
            /// Same conversion, with the element given as a kind and no structure type.
            /// </summary>
            void ICustomObjectWithType.SetType(global::BridaNia.Model.Plugins.TypeKind type, global::BridaNia.Model.Plugins.TypeKind elementType)
                => Type = this.OwnerESpace.ToAbstractTypeType(Type, type, elementType, null);

            /// <summary>
            /// Base verification comes first, then descriptor validation through a creator that
            /// forwards to addMessage. The record definition check on Type runs even when there is
            /// no descriptor.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage) {
                base.InnerVerify(addMessage);
                if (GetCustomObjectDescriptor() != null) {
                    var verificationCreator = new ValidationMessageCreator(this, addMessage);
                    GetCustomObjectDescriptor().Validate(this, verificationCreator);
                }
                this.ValidateRecordDefinition(Type, TypePropertyDescriptor, addMessage);
            }
            /// <summary>
            /// Changes to custom properties need no reaction from this object.
            /// </summary>
            void Interfaces.ICustomObject.CustomPropertyChanged(Interfaces.ICustomProperty customProperty) {}

            PropertyDescriptor Interfaces.ICustomObject.PropertyForCustomEditor { get { return null; }}
            IEnumerable<Action> Interfaces.ICustomObject.OnBeforeExpressionTypeChange(Interfaces.ICustomProperty customProperty, AbstractType oldType, AbstractType newType) { return null; }
 
            /// <summary>
            /// Writes go through SetName, the same path as regular name edits.
            /// </summary>
            string IModelObjectWithName.Name { get { return this.Name; } set { this.SetName(value); } }
            /// <summary>
            /// A name is always required.
            /// </summary>
            public bool NameIsOptional() {
                return false;
            }

            /// <summary>
            /// Left empty so the combined list keeps inherited-then-specific order.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) {}
            bool Interfaces.ICustomObject.ShouldAutoOpenOnDrop { get { return false; } }

            #endregion // ICustomObject members

        }
    }
}
