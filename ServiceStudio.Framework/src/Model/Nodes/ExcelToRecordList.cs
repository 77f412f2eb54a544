/*
 * Model node that binds a list type (Type) to two expressions, File and SheetName, and a Metadata
 * child collection, with the load/save, merge, rename-rebinding, refresh and verification logic
 * for them. When a merge or import cannot resolve the type to a local object, the node keeps a
 * name-based PreviousTypeValue in its place. InnerRefreshState later tries to resolve that value
 * into Type, or registers it with the owner eSpace. Rebind then completes the link when a list
 * type with the remembered name appears. Property descriptor lists are static, built lazily on
 * first read and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeakReferences=ServiceStudio.WeakReferences;
using Serialization=ServiceStudio.Serialization;
using Model=ServiceStudio.Model;
using RuntimeCommon=BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.ModelFeatures;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Merge;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
public static partial class Nodes
{
    public sealed partial class ExcelToRecordList : AbstractNode,
        BridaNia.Model.Logic.Nodes.IExcelToRecordListNode,
        IObjectWithPropertiesReferedByName,
        IObjectWithWritableName,
        IObjectWithDescription,
        IObjectWithTypeProperty,
        IObjectWithTypeDependentOnRecordDefinition,
        IWatchable
    {
        /// <summary>
        /// Filled on the first read of SpecificPropertyCollection and then reused by all instances,
        /// so the descriptor objects inside it are shared.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Created empty inside PropertyCollection; its entries are copied in ahead of the specific
        /// descriptors.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined, ordered descriptor list; built once under the type lock in PropertyCollection
        /// and returned as the same instance afterwards.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        public PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadata;
        }

        /// <summary>
        /// Unconditionally true: every instance of this node can be watched.
        /// </summary>
        public bool IsIndeedWatchable
        {
            get
            {
                return true;
            }
        }

        
        /// <summary>
        /// Returns false for any context and property, so this node is never hidden from scope.
        /// </summary>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
        {
            return false;
        }

        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            return new ExcelToRecordListScopeEntry(parent, context, this);
        }

        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ExcelToRecordListScopeCache(this);
        }

        #region Dependencies and Load/Save

        /// <summary>
        /// Restores children in the order SaveChildren writes them: base children, File, SheetName,
        /// then Metadata. File and SheetName are read as child elements only when the loader treats
        /// these expressions as element-form.
        /// </summary>
        protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(FilePropertyMetadata))
            {
                loader.LoadChildren(this, FilePropertyDescriptor.CollectionIndex);
            }

            if (loader.LoadExpressionOrSQLExpressionAsElement(SheetNamePropertyMetadata))
            {
                loader.LoadChildren(this, SheetNamePropertyDescriptor.CollectionIndex);
            }

            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
            }
        }
        
        /// <summary>
        /// Writes each expression only when it is saved in element form and the serializer also
        /// agrees it should be saved. Metadata is written with its current count.
        /// </summary>
        public override void SaveChildren(Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(FilePropertyMetadata) && saver.ShouldSave(this, FilePropertyMetadata))
            {
                saver.SaveChild(FilePropertyMetadata, FilePropertyDescriptor.CollectionIndex, File);
            }

            if (saver.SaveExpressionOrSQLExpressionAsElement(SheetNamePropertyMetadata) && saver.ShouldSave(this, SheetNamePropertyMetadata))
            {
                saver.SaveChild(SheetNamePropertyMetadata, SheetNamePropertyDescriptor.CollectionIndex, SheetName);
            }

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        /// <summary>
        /// When the replaced object is the current type, the new object is cast with "as". A
        /// replacement that is not a ListType therefore leaves Type set to null rather than
        /// throwing.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_type != null && previousObject == _type)
            {
                ListType newTypeValue = newObject as ListType; 
                SetType(newTypeValue, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Asserts the owner eSpace is not tracking changes, then clears _type directly instead of
        /// calling SetType.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
            if (_type != null && previousObject == _type)
            {
                _type = null;
            }
        }

        /// <summary>
        /// Yields the base references first, then the type when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject o in base.ReferedObjects)
                {
                    yield return o;
                }
                if (_type != null)
                {
                    yield return _type;
                }
            }
        }

        /// <summary>
        /// Returns true when there is nothing to rebind: no pending previous value, or a renamed
        /// object whose new name differs. Example: with PreviousName "OrdersList" and a renamed
        /// object now called "orderslist", the names match ignoring case. A non-ListType then
        /// returns false. A ListType is assigned only if the name this node uses in the reference
        /// also matches and both validity checks pass; PreviousTypeValue is then cleared.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            bool rebound = true;
            string referenceName = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            string renamedObjectNewName = ((IObject)renamedObj).AsAbstractObject.Name;            
            if (PreviousTypeValue != null && RuntimeCommon.StringUtils.EqualsIgnoreCase(renamedObjectNewName, PreviousTypeValue.PreviousName))
            {
                ListType newTypeValue = renamedObj as ListType;
                if (newTypeValue == null)
                {
                    rebound = false;
                }
                else if (RuntimeCommon.StringUtils.EqualsIgnoreCase(referenceName, PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                {
                    Type = newTypeValue;
                    PreviousTypeValue = null;
                }
                else
                {
                    rebound = false;
                }
            }
            return rebound;
        }

        /// <summary>
        /// Yields at most one name: the remembered type name while the type is still unresolved.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousTypeValue != null)
                {                    
                    yield return PreviousTypeValue.PreviousName;
                }
            }
        }

        /// <summary>
        /// Raises an update for each merged property that was set. Metadata has no entry here.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }

            if (wasSet(DescriptionPropertyMetadata))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }

            if (wasSet(TypePropertyMetadata))
            {
                OnPropertyUpdate(TypePropertyMetadata);
            }

            if (wasSet(PreviousTypeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
            }

            if (wasSet(FilePropertyMetadata))
            {
                OnPropertyUpdate(FilePropertyMetadata);
            }

            if (wasSet(SheetNamePropertyMetadata))
            {
                OnPropertyUpdate(SheetNamePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var other = (ExcelToRecordList)Match.ForeignObject;

            // The order of the properties is important: First SetPreviousTypeValue and After Type
            if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousTypeValuePropertyMetadata);
            }
            else
            {
                // Setting PreviousTypeValue here first matters because the Type step below may
                // build a new PreviousTypeValue from the foreign type. Running this line
                // afterwards would overwrite it.
                SetPreviousTypeValue(other.PreviousTypeValue, SetReason.Merge);
            }

            // Regular properties
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName(other.Name, SetReason.Merge);
            }

            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(other.Description, SetReason.Merge);
            }

            if (Match.SkipProperty(TypePropertyMetadata))
            {
                skippedProperties.Add(TypePropertyMetadata);
            }
            else
            {
                var otherType = other.Type;
                // Maps the foreign list type to its local counterpart; a foreign null stays null.
                var myType = otherType == null ? null : (ListType)MatchTree.ForeignToLocal(otherType);
                // A local match that is a zombie is treated as having no local type.
                if (myType != null && myType.IsZombie)
                {
                    myType = null;
                }
                // The foreign node had a type but no usable local one exists, so its name is
                // remembered. InnerRefreshState or Rebind can then resolve it later, and Type is
                // set to null meanwhile.
                if (myType == null && otherType != null)
                {
                    IReferedByName type = otherType;
                    PreviousTypeValue = new PreviousValue(this, type);
                }
                SetType(myType, SetReason.Merge);
            }
        }

        /// <summary>
        /// Each expression is copied from the foreign node, with object references inside it mapped
        /// to local ones.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var other = (ExcelToRecordList)Match.ForeignObject;

            // Expressions and SQL Expressions
            if (Match.SkipProperty(FilePropertyMetadata, other?.File))
            {
                skippedProperties.Add(FilePropertyMetadata);
            }
            else
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, FilePropertyDescriptor, other.File, obj => MatchTree.ForeignToLocal(obj));
                // After copying, the local expression takes over the foreign expression's Match,
                // and that Match is pointed back at the local copy. Later lookups through the
                // match then reach this node's expression.
                if (other.File != null)
                {
                    File.Match = other.File.Match;
                    File.Match.LocalObject = File;
                }
            }

            if (Match.SkipProperty(SheetNamePropertyMetadata, other?.SheetName))
            {
                skippedProperties.Add(SheetNamePropertyMetadata);
            }
            else
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SheetNamePropertyDescriptor, other.SheetName, obj => MatchTree.ForeignToLocal(obj));
                if (other.SheetName != null)
                {
                    SheetName.Match = other.SheetName.Match;
                    SheetName.Match.LocalObject = SheetName;
                }
            }
        }

        /// <summary>
        /// Visits text resources of File and SheetName only when the expression exists and the kind
        /// reports translation resources for that property name.
        /// </summary>
        internal sealed override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
        {
            base.ApplyToTextResources(action);

            if (File != null && AbstractObjectKind.HasTranslationResources(this, default(BridaNia.Model.Implementation.TextResourceType), "File", File))
            {
                File.ApplyToTextResources(action);
            }

            if (SheetName != null && AbstractObjectKind.HasTranslationResources(this, default(BridaNia.Model.Implementation.TextResourceType), "SheetName", SheetName))
            {
                SheetName.ApplyToTextResources(action);
            }
        }

        /// <summary>
        /// Runs its type logic only after import or merge. A pending PreviousTypeValue is dropped
        /// when the current Type is valid. Otherwise Type is recomputed from the previous value. If
        /// that yields nothing, the reference is registered by name with the owner eSpace so a
        /// later rename can bind it; if it yields a type, the previous value is cleared. Zombie
        /// nodes are skipped.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (PreviousTypeValue != null && !IsZombie)
                {
                    if (Type != null)
                    {
                        if (TypePropertyDescriptor.IsValid(this, Type))
                        {
                            PreviousTypeValue = null;
                        }
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            }
                            else
                            {
                                PreviousTypeValue = null;
                            }
                        }
                    }
                    else
                    {
                        Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                        if (Type == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                        }
                        else
                        {
                            PreviousTypeValue = null;
                        }
                    }
                }
            }

            // Coercion runs on every import or merge, including when no previous value was
            // pending. Judging by its name, it keeps the previous value when it has to change
            // Type.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion
        #region Properties

        // IObjectWithWritableName
        bool IObjectWithWritableName.NameIsOptional
        {
            get
            {
                // Name is required
                return false;
            }
        }

        PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }

        // IObjectWithDescription
        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get { return DescriptionPropertyMetadata; }
        }

        /// <summary>
        /// The full description is the plain Description with nothing appended.
        /// </summary>
        string IObjectWithDescription.CompleteDescription
        {
            get { return Description; }
        }

        /// <summary>
        /// Merge-driven renames never change the type. A user rename may pick a list type derived
        /// from the old and new names. This happens only when the node and its Type property are
        /// editable and the node is not loading or importing; the feature flag adds the IsImporting
        /// check.
        /// </summary>
        protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.InnerOnBeforeNameChange(oldName, newName, reason);
            if (reason != SetReason.Merge)
            {
                var conditionsForSettingTypeBasedOnName = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? (!this.IsLoadingOrImporting && !IsImporting) : (!this.IsLoadingOrImporting);
                if ((reason == SetReason.UserSet) &&!IsReadOnly && conditionsForSettingTypeBasedOnName && !PropertyIsReadOnly(TypePropertyDescriptor))
                {
                    // If no derived type passes FilterValidType, the current Type is kept instead
                    // of being cleared.
                    this.Type = (ListType)FilterValidType(this.GetTypeBasedOnName<ListType>(oldName, newName)) ?? this.Type;
                }
            }
        }

        #endregion
        #region PropertyCollection

        /// <summary>
        /// Built on the first call and cached. Metadata appears through a wrapper descriptor over
        /// its child collection index, not a typed property.
        /// </summary>
        protected override List<Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<Model.PropertyDescriptors.IPropertyDescriptor>()
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        TypeRecordDefinitionPropertyDescriptor,
                        FilePropertyDescriptor,
                        SheetNamePropertyDescriptor,
                        new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// The lock on the class's Type object serializes the first build. The result is inherited
        /// descriptors, then specific ones, reordered by CustomizePropertiesOrder.
        /// </summary>
        protected override List<Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(ExcelToRecordList))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<Model.PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<Model.PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #endregion

        #region AddModelFeaturesUsages

        /// <summary>
        /// The usage is added when at least one Metadata child has no model feature or a feature
        /// other than ElementsMetadata. An empty Metadata collection adds nothing.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, Model.PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            //When some elements have already migrated to use new format, we need to mark that as feature
            if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null) || (c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion
        #region Verify

        /// <summary>
        /// Checks every attribute of the record type the list holds. A binary attribute adds
        /// InvalidParameter_NoBinaryEnt and stops at once. A record or record-list attribute adds
        /// InvalidParameter_NoNestedRecord and keeps scanning. Example: attributes [Id:Integer,
        /// Child:Record, Photo:Binary, More:RecordList] give one nested-record message, then the
        /// binary message, and More is never checked.
        /// </summary>
        protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
        {
            base.InnerVerifyNode(addMessage);

            //Verify InvalidParameter_NoNestedRecord  and InvalidParameter_NoBinaryEnt
            if (Type != null && Type.ElementType != null)
            {
                foreach (RecordAttributeReference attr in Type.ElementType.GetAllAttributes())
                {
                    // Attributes without a field or attribute type are skipped rather than
                    // reported.
                    if ((attr.Field != null) && (attr.Field.AttributeType != null))
                    {
                        AbstractType field = attr.Field.AttributeType;
                        if (field.UnderlyingType == RuntimeCommon.TypeKind.Binary)
                        {
                            addMessage(new VerifyMessage(this, TypeRecordDefinitionPropertyDescriptor, VerifyMessageId.InvalidParameter_NoBinaryEnt, DisplayName));
                            return;
                        }
                        else if ((field is Interfaces.IRecordType) || (field is Interfaces.IRecordListType))
                        {
                            addMessage(new VerifyMessage(this, TypeRecordDefinitionPropertyDescriptor, VerifyMessageId.InvalidParameter_NoNestedRecord, DisplayName));                                
                        }
                    }
                }
            }
        }

        #endregion
    }
}
}
