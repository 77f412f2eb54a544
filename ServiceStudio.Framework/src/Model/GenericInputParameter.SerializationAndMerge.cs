/*
 * Gives GenericInputParameter its persistence and merge behaviour: binary undo serialization, XML
 * attribute and child load/save, property-by-property merge from a matched foreign object, plus
 * its scope entries, property descriptor lists, hash invalidation and model-feature reporting. The
 * undo constructor reads fields in the same order that Serialize writes them after the base class,
 * so the two sequences must stay in step. The XML path places the test value either as an
 * attribute or as a child element, depending on whether the loader or saver handles expressions as
 * elements. A merge copies plain fields and expressions in separate passes that fill one shared
 * set of skipped properties, and CallEventsForMergedProperties then raises updates for the
 * properties that were set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Hashes;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;

namespace ServiceStudio.Model {
   public static partial class Variables {
      #region GenericInputParameter
      public sealed partial class GenericInputParameter : AbstractGenericInputParameter {
         /// <summary>
         /// Built lazily and shared by all instances: the descriptors declared by this class,
         /// filled on the first read of SpecificPropertyCollection.
         /// </summary>
         private static List<IPropertyDescriptor> specificProperties;
         /// <summary>
         /// Built lazily and shared by all instances: the descriptors inherited from base classes,
         /// filled under the type lock in PropertyCollection.
         /// </summary>
         private static List<IPropertyDescriptor> inheritedProperties;
         /// <summary>
         /// The inherited list followed by the specific list, ordered by CustomizePropertiesOrder,
         /// built once under the type lock and then returned to every caller.
         /// </summary>
         private static List<IPropertyDescriptor> propertyCollection;
         #region Constructors
         /// <summary>
         /// Each typed constructor only limits which kinds of parent can own a parameter; the cast
         /// lets all of them share the generic constructor.
         /// </summary>
         public GenericInputParameter(Flows.AbstractUserAction parent, String name) 
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         public GenericInputParameter(Flows.AbstractSystemAction parent, String name) 
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         public GenericInputParameter(NRFlows.AbstractClientActionFlow parent, String name) 
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         public GenericInputParameter(NRFlows.ClientScreenActionFlow parent, String name) 
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         public GenericInputParameter(AbstractElementActionSignature parent, String name)
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         public GenericInputParameter(NRWebWidgetEvents.EventHandler parent, String name)
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         public GenericInputParameter(ScriptFlows.UserScriptAction parent, String name)
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         public GenericInputParameter(BuiltinScriptAction parent, String name)
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         public GenericInputParameter(TestFlows.TestStub parent, String name)
            : this((IParent<GenericInputParameter>)parent, name)
         {}
         
         // Constructor for new objects; the typed constructors above route through here.
         public GenericInputParameter(IParent<GenericInputParameter> parent, string name) : base(parent.AsAbstractObject, name)
         {
             // Collections start empty rather than null, so later code can enumerate
             // TestAttributeValues and Metadata without checking for null.
             _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
             _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
         }

         // Constructor for new objects whose key is already known.
         [ModelAPIConstructor]
         internal GenericInputParameter(IParent<GenericInputParameter> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
         {
             _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
             _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
         }

         /// <summary>
         /// Builds an instance from a key alone, with no parent or name; the collections still
         /// start empty, as in the other constructors.
         /// </summary>
         private GenericInputParameter(ObjectKey key)
              : base(key) {
            _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
            _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
         }
         #endregion
         #region Deserialization
         /// <summary>
         /// Restores an instance from an undo stream: the base reads its own fields first, and the
         /// reads here follow the same order as the writes in Serialize.
         /// </summary>
         public GenericInputParameter(IUndoDeserializer reader)
            : base(reader)
         {
            _testAttributeValues = global::ServiceStudio.Model.Collections.EmptyCollection<TestAttributeValue>();
            _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _testValue);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            // A null collection from the stream is replaced with an empty one, which keeps the
            // non-null rule that the constructors set up.
            reader.Read(out _testAttributeValues); if (_testAttributeValues == null) { _testAttributeValues = global::ServiceStudio.Model.Collections.EmptyCollection<TestAttributeValue>(); }
            reader.Read(out _metadata); if (_metadata == null) { _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>(); }
         }
         /// <summary>
         /// Each field is written only when the writer asks for its metadata, in this order: base
         /// fields, test value, the audit fields, test attribute values, then metadata.
         /// </summary>
         public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(TestValuePropertyMetadata))
               writer.Write(_testValue);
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
            if (writer.ShouldSerialize(TestAttributeValuesCollectionMetadata))
               writer.Write(TestAttributeValues);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
               writer.Write(Metadata);
         }
         #endregion
         #region XML Serialization        
         /// <summary>
         /// The audit fields come straight from XML attributes. The test value is read as an
         /// attribute only when it is not loaded as a child element, and its assignment is deferred
         /// through ExecuteDuringLoadOrImport instead of running in place.
         /// </summary>
         public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            if (!loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata)) {
               this.ExecuteDuringLoadOrImport(delegate {SetTestValue(loader.GetString(TestValuePropertyMetadata)); });
            }
         }
         /// <summary>
         /// Mirrors LoadPropertyAttributes: the test value is written as an attribute only when the
         /// saver does not write expressions as elements; otherwise SaveChildren writes it.
         /// </summary>
         public override void SavePropertyAttributes(IXmlSerializer saver) {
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
            if (!saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata)) 
               saver.AddAttribute(TestValuePropertyMetadata, _testValue);
         }
         /// <summary>
         /// Loads child elements: the test value when expressions are elements, then test attribute
         /// values and metadata into their collection indices, each only if the loader asks for it.
         /// </summary>
         protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata))
               loader.LoadChildren(this, TestValuePropertyDescriptor.CollectionIndex);
            if (loader.ShouldLoad(TestAttributeValuesCollectionMetadata))
               loader.LoadChildren(this, (CollectionIndex)(ushort)157);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
               loader.LoadChildren(this, (CollectionIndex)(ushort)398);
         }
         /// <summary>
         /// Test attribute values are saved sorted by key, so the output does not depend on
         /// insertion order; metadata is saved in the order the collection holds it.
         /// </summary>
         public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata)) 
               saver.SaveChild(TestValuePropertyMetadata, TestValuePropertyDescriptor.CollectionIndex, TestValue);
            if (saver.ShouldSave(this, TestAttributeValuesCollectionMetadata))
               saver.SaveChildren(this, TestAttributeValuesCollectionMetadata, TestAttributeValues.OrderBy(o => o.Key), TestAttributeValues.Count);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
               saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
         }
         
      #endregion
         #region Merging properties
         /// <summary>
         /// After the base raises its own updates, raises one for each property of this class that
         /// the merge set, including TestValue, which is merged in the expression pass.
         /// </summary>
         protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(TestValuePropertyMetadata)) {
               OnPropertyUpdate(TestValuePropertyMetadata);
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
         }
         /// <summary>
         /// Copies each audit field from Match.ForeignObject unless the match says to skip it;
         /// skipped fields are added to skippedProperties for the caller. Every setter is called
         /// with SetReason.Merge.
         /// </summary>
         internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            // The cast requires the matched foreign object to be a GenericInputParameter too; any
            // other type throws InvalidCastException.
            GenericInputParameter foreignObject = (GenericInputParameter)Match.ForeignObject;
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
               skippedProperties.Add(CreatedByPropertyMetadata);
            } else {
               SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
               skippedProperties.Add(LastModifiedByPropertyMetadata);
            } else {
               SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
               skippedProperties.Add(LastModifiedDatePropertyMetadata);
            } else {
               SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
               skippedProperties.Add(LastMergedByPropertyMetadata);
            } else {
               SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
               skippedProperties.Add(LastMergedDatePropertyMetadata);
            } else {
               SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
            }
         }
         /// <summary>
         /// The test value is an expression object with a match of its own, so it is merged here,
         /// apart from the plain fields.
         /// </summary>
         internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            GenericInputParameter foreignObject = (GenericInputParameter)Match.ForeignObject;
            // The foreign test value is passed in so the match can base its skip decision on it.
            if (Match.SkipProperty(TestValuePropertyMetadata, foreignObject?.TestValue)) {
               skippedProperties.Add(TestValuePropertyMetadata);
            } else {
               ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, foreignObject.TestValue, MatchTree.ForeignToLocal);
               // After the copy, the local expression takes over the foreign expression's match
               // and becomes its local side, so later merge steps on that expression reach this
               // copy; a null foreign test value has no match to carry over.
               if (foreignObject.TestValue != null) {
                  TestValue.Match = foreignObject.TestValue.Match;
                  TestValue.Match.LocalObject = TestValue;
               } 
            }
         }
         
      #endregion
         #region Variable Members
         /// <summary>
         /// A parameter's variable type is its declared Type, and the matching metadata is
         /// TypePropertyMetadata.
         /// </summary>
         public sealed override AbstractType VariableType {
            get { return Type; }
         }
         public sealed override PropertyMetadata VariableTypePropertyMetadata {
            get { return TypePropertyMetadata; }
         }
         /// <summary>
         /// An input parameter is never excluded from scope, whatever the context or the property
         /// being edited.
         /// </summary>
         protected sealed override Boolean InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            return false;
         }
         /// <summary>
         /// Scope lookups see this parameter through a GenericInputParameterScopeEntry built for
         /// the given parent entry and context.
         /// </summary>
         public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) {
            return new GenericInputParameterScopeEntry(parent, context, this);
         }
         
      /// <summary>
      /// Top-level scope entries are cached in a GenericInputParameterScopeCache bound to this
      /// instance.
      /// </summary>
      protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
         return new GenericInputParameterScopeCache(this);
      }
      #endregion

   
      #region RefreshState methods
         protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, IImportAdditionalData> additionalDataGetter) {
            // A change of Type refreshes the test attribute values, but only when the parent is
            // testable; this runs before the base refresh.
            if (wasSet(TypePropertyMetadata) && (GetParent() is ITestableObject)) {
               this.RefreshTestAttributeValues();
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
         }
      #endregion
         #region Model Features
         #region Properties

      #region Kinds

      #region Concrete properties

      /// <summary>
      /// Built on first read and reused afterwards; the two children wrappers expose the
      /// TestAttributeValues and Metadata collections as descriptors next to the plain properties.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection {
         get {
            if (specificProperties == null) {
               specificProperties = new List<IPropertyDescriptor>() {
                  TestValuePropertyDescriptor,
                  CreatedByPropertyDescriptor,
                  LastModifiedByPropertyDescriptor,
                  LastModifiedDatePropertyDescriptor,
                  LastMergedByPropertyDescriptor,
                  LastMergedDatePropertyDescriptor,
                  ((IPropertyDescriptor)new ChildrenWrapperPropertyDescriptor(CollectionIndex.TestAttributeValues, "TestAttributeValues")),
                  ((IPropertyDescriptor)new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"))  };
            }
            return specificProperties;
         }
      }

      #endregion

      #region Inherited properties

      protected override List<IPropertyDescriptor> PropertyCollection {
         get {
            // Locking on the type guards the shared static lists, since every instance reads them
            // and the first caller fills them.
            lock (typeof(GenericInputParameter)) {
               if (inheritedProperties == null)
                  inheritedProperties = new List<IPropertyDescriptor>() {
                     AbstractVariable.NamePropertyDescriptor,
                     AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                     AbstractGenericInputParameter.DescriptionPropertyDescriptor,
                     AbstractGenericInputParameter.TypePropertyDescriptor,
                     AbstractInputParameter.IsMandatoryPropertyDescriptor
                  };
               if (propertyCollection == null) {
                  propertyCollection = new List<IPropertyDescriptor>();
                  propertyCollection.AddRange(inheritedProperties);
                  propertyCollection.AddRange(SpecificPropertyCollection);
                  // The ordering is applied once, when the combined list is first built, so every
                  // later caller gets the same order.
                  CustomizePropertiesOrder(propertyCollection);
               }
               return propertyCollection;
            }
         }
      }

      #endregion

      #endregion

      #endregion

      #endregion
            #region Hashes
         /// <summary>
         /// Synthetic input parameters whose concrete parameter is this one also lose their
         /// compilation-interface hash, so a change here reaches them as well.
         /// </summary>
         protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
            ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
         }
      #endregion
            #region Code Analysis
         protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            // Reports the ElementsMetadata feature once if any metadata item's kind has no feature
            // or has a different one.
            base.InnerAddModelFeaturesUsages(addUsage);			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) { addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null); }         
         }
      #endregion
         
      }
      #endregion
   }
}
