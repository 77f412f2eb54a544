/*
 * Holds a global client variable's description, default-value expression, creation, modification
 * and merge stamps, and a metadata child collection, and describes each one once in static
 * metadata and descriptor objects. The static constructor builds those objects, and every
 * persistence path keys on them: binary writing and undo reading, XML attributes and child
 * elements, and merging from a matched foreign object. The default value is written either as an
 * XML attribute or as a child element, as the serializer chooses, and it is merged apart from the
 * plain properties. Property lists for the editor are built lazily and cached in static fields.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
	public static partial class Variables {
		public abstract partial class AbstractGlobalClientVariable : AbstractVariable, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObjectWithDefaultValue, ServiceStudio.Model.Interfaces.IObjectWithDescription {
			/// <summary>
			/// Raw field accessors: these getters read the backing fields directly, so they bypass
			/// any logic in the public properties that the descriptors use.
			/// </summary>
			private static readonly Func<AbstractGlobalClientVariable, string> _descriptionGetter;
			private static readonly Func<AbstractGlobalClientVariable, string> _createdByGetter;
			private static readonly Func<AbstractGlobalClientVariable, string> _lastModifiedByGetter;
			private static readonly Func<AbstractGlobalClientVariable, DateTime> _lastModifiedDateGetter;
			private static readonly Func<AbstractGlobalClientVariable, string> _lastMergedByGetter;
			private static readonly Func<AbstractGlobalClientVariable, DateTime> _lastMergedDateGetter;
			private static readonly Func<AbstractGlobalClientVariable, ISSSequence<AbstractMetadata>> _metadataGetter;
			private static readonly Func<AbstractGlobalClientVariable, Expressions.AbstractExpression?> _defaultValueGetter;
			/// <summary>
			/// Matching raw field setters. They assign without going through SetDescription or the
			/// other Set methods, so they pass no SetReason and raise no property-update call.
			/// </summary>
			private static readonly Action<AbstractGlobalClientVariable, string> _descriptionSetter;
			private static readonly Action<AbstractGlobalClientVariable, string> _createdBySetter;
			private static readonly Action<AbstractGlobalClientVariable, string> _lastModifiedBySetter;
			private static readonly Action<AbstractGlobalClientVariable, DateTime> _lastModifiedDateSetter;
			private static readonly Action<AbstractGlobalClientVariable, string> _lastMergedBySetter;
			private static readonly Action<AbstractGlobalClientVariable, DateTime> _lastMergedDateSetter;
			private static readonly Action<AbstractGlobalClientVariable, ISSSequence<AbstractMetadata>> _metadataSetter;
			private static readonly Action<AbstractGlobalClientVariable, Expressions.AbstractExpression?> _defaultValueSetter;
			/// <summary>
			/// One metadata object per stored property. The serializers, the merge code and
			/// CallEventsForMergedProperties all identify a property by passing this instance, not
			/// by its name string.
			/// </summary>
			public static readonly PropertyMetadata DescriptionPropertyMetadata;
			public static readonly PropertyMetadata DefaultValuePropertyMetadata;
			public static readonly PropertyMetadata CreatedByPropertyMetadata;
			public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
			public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
			public static readonly PropertyMetadata LastMergedByPropertyMetadata;
			public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
			/// <summary>
			/// Collection metadata for the two child collections. The default value has both a
			/// PropertyMetadata and a CollectionMetadata because it can be stored as a child
			/// element rather than as an attribute.
			/// </summary>
			public static readonly CollectionMetadata MetadataCollectionMetadata;
			public static readonly CollectionMetadata DefaultValueCollectionMetadata;
			/// <summary>
			/// Descriptors that expose the properties to the property editor. They are assembled in
			/// the static constructor from the public-property delegates and the metadata above.
			/// </summary>
			public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<AbstractGlobalClientVariable> DescriptionPropertyDescriptor;
			public static readonly PropertyDescriptors.SiteOrSessionDefaultValuePropertyDescriptor<AbstractGlobalClientVariable> DefaultValuePropertyDescriptor;
			public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractGlobalClientVariable> CreatedByPropertyDescriptor;
			public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractGlobalClientVariable> LastModifiedByPropertyDescriptor;
			public static readonly PropertyDescriptors.DateTimePropertyDescriptor<AbstractGlobalClientVariable> LastModifiedDatePropertyDescriptor;
			public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractGlobalClientVariable> LastMergedByPropertyDescriptor;
			public static readonly PropertyDescriptors.DateTimePropertyDescriptor<AbstractGlobalClientVariable> LastMergedDatePropertyDescriptor;
			/// <summary>
			/// Lazy caches for the descriptor lists, shared by every instance. PropertyCollection
			/// fills inheritedProperties and propertyCollection under a type lock.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Runs once before first use. It must set the metadata fields before it builds the
			/// descriptors, because the DefaultValue descriptor receives
			/// DefaultValuePropertyMetadata as a direct argument; built earlier, it would capture
			/// null.
			/// </summary>
			static AbstractGlobalClientVariable() {
				_descriptionGetter = delegate(AbstractGlobalClientVariable obj) { return obj._description;  };
				_descriptionSetter = delegate(AbstractGlobalClientVariable obj, string val) { obj._description = val; };
				_createdByGetter = delegate(AbstractGlobalClientVariable obj) { return obj._createdBy;  };
				_createdBySetter = delegate(AbstractGlobalClientVariable obj, string val) { obj._createdBy = val; };
				_lastModifiedByGetter = delegate(AbstractGlobalClientVariable obj) { return obj._lastModifiedBy;  };
				_lastModifiedBySetter = delegate(AbstractGlobalClientVariable obj, string val) { obj._lastModifiedBy = val; };
				_lastModifiedDateGetter = delegate(AbstractGlobalClientVariable obj) { return obj._lastModifiedDate;  };
				_lastModifiedDateSetter = delegate(AbstractGlobalClientVariable obj, DateTime val) { obj._lastModifiedDate = val; };
				_lastMergedByGetter = delegate(AbstractGlobalClientVariable obj) { return obj._lastMergedBy;  };
				_lastMergedBySetter = delegate(AbstractGlobalClientVariable obj, string val) { obj._lastMergedBy = val; };
				_lastMergedDateGetter = delegate(AbstractGlobalClientVariable obj) { return obj._lastMergedDate;  };
				_lastMergedDateSetter = delegate(AbstractGlobalClientVariable obj, DateTime val) { obj._lastMergedDate = val; };
				// The long boolean argument lists are positional flags of PropertyMetadata; the
				// three stamp rows below share one pattern, and CreatedBy differs from them only
				// in its third argument.
				DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
				DefaultValuePropertyMetadata = new PropertyMetadata("DefaultValue", "DefaultValue", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
				CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
				_metadataGetter = delegate(AbstractGlobalClientVariable obj) { return obj._metadata;  };
				_metadataSetter = delegate(AbstractGlobalClientVariable obj, ISSSequence<AbstractMetadata> val) { obj._metadata = val; };
				MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
				_defaultValueGetter = delegate(AbstractGlobalClientVariable obj) { return obj._defaultValue;  };
				_defaultValueSetter = delegate(AbstractGlobalClientVariable obj, ServiceStudio.Expressions.AbstractExpression val) { obj._defaultValue = val; };
				DefaultValueCollectionMetadata = new CollectionMetadata(CollectionIndex.DefaultValue, "DefaultValue", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, true, false, false, false, false, false, false);
				// These delegates go through the public properties rather than the fields, so an
				// edit made via a descriptor gets whatever the property setters do. Only the
				// descriptors below consume them.
				Func<AbstractGlobalClientVariable, string> descriptionGetter0 = delegate(AbstractGlobalClientVariable obj) { return obj.Description; };
				Action<AbstractGlobalClientVariable, string> descriptionSetter1 = delegate(AbstractGlobalClientVariable obj, string val) { obj.Description = val; };
				// DefaultValue gets a getter but no setter delegate here. Its descriptor is handed
				// the DefaultValue collection index and metadata instead, and merging writes it
				// through AbstractExpression.SetExpression.
				Func<AbstractGlobalClientVariable, ServiceStudio.Expressions.AbstractExpression> defaultValueGetter2 = delegate(AbstractGlobalClientVariable obj) { return obj.DefaultValue; };
				Func<AbstractGlobalClientVariable, string> createdByGetter3 = delegate(AbstractGlobalClientVariable obj) { return obj.CreatedBy; };
				Action<AbstractGlobalClientVariable, string> createdBySetter4 = delegate(AbstractGlobalClientVariable obj, string val) { obj.CreatedBy = val; };
				Func<AbstractGlobalClientVariable, string> lastModifiedByGetter5 = delegate(AbstractGlobalClientVariable obj) { return obj.LastModifiedBy; };
				Action<AbstractGlobalClientVariable, string> lastModifiedBySetter6 = delegate(AbstractGlobalClientVariable obj, string val) { obj.LastModifiedBy = val; };
				Func<AbstractGlobalClientVariable, DateTime> lastModifiedDateGetter7 = delegate(AbstractGlobalClientVariable obj) { return obj.LastModifiedDate; };
				Action<AbstractGlobalClientVariable, DateTime> lastModifiedDateSetter8 = delegate(AbstractGlobalClientVariable obj, DateTime val) { obj.LastModifiedDate = val; };
				Func<AbstractGlobalClientVariable, string> lastMergedByGetter9 = delegate(AbstractGlobalClientVariable obj) { return obj.LastMergedBy; };
				Action<AbstractGlobalClientVariable, string> lastMergedBySetter10 = delegate(AbstractGlobalClientVariable obj, string val) { obj.LastMergedBy = val; };
				Func<AbstractGlobalClientVariable, DateTime> lastMergedDateGetter11 = delegate(AbstractGlobalClientVariable obj) { return obj.LastMergedDate; };
				Action<AbstractGlobalClientVariable, DateTime> lastMergedDateSetter12 = delegate(AbstractGlobalClientVariable obj, DateTime val) { obj.LastMergedDate = val; };
				// Each descriptor pairs a PropertyDescriptorInfo with a delegate that returns the
				// matching metadata for any instance, plus the public-property getter and setter
				// built above.
				DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<AbstractGlobalClientVariable>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, delegate(IObject obj) { return null; }, null), delegate(AbstractGlobalClientVariable o) { return DescriptionPropertyMetadata; }, descriptionGetter0, descriptionSetter1);
				// After the getter come two nulls, then CollectionIndex.DefaultValue and
				// DefaultValuePropertyMetadata, which ties the editor entry to the child
				// collection that SaveChildren and InnerLoadChildren use.
				DefaultValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.SiteOrSessionDefaultValuePropertyDescriptor<AbstractGlobalClientVariable>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.SiteOrSessionDefaultValue, "DefaultValue", "Default Value", null, null, false, false, false, true, true, true, false, delegate(IObject obj) { return null; }, null), delegate(AbstractGlobalClientVariable o) { return DefaultValuePropertyMetadata; }, defaultValueGetter2, null, null, CollectionIndex.DefaultValue, DefaultValuePropertyMetadata);
				CreatedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractGlobalClientVariable>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return null; }, null), delegate(AbstractGlobalClientVariable o) { return CreatedByPropertyMetadata; }, createdByGetter3, createdBySetter4, false);
				LastModifiedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractGlobalClientVariable>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return null; }, null), delegate(AbstractGlobalClientVariable o) { return LastModifiedByPropertyMetadata; }, lastModifiedByGetter5, lastModifiedBySetter6, false);
				// The IObject callback for the date descriptors returns default(DateTime), which
				// is DateTime.MinValue, where the string descriptors return null.
				LastModifiedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<AbstractGlobalClientVariable>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return default(DateTime); }, null), delegate(AbstractGlobalClientVariable o) { return LastModifiedDatePropertyMetadata; }, lastModifiedDateGetter7, lastModifiedDateSetter8);
				LastMergedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractGlobalClientVariable>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return null; }, null), delegate(AbstractGlobalClientVariable o) { return LastMergedByPropertyMetadata; }, lastMergedByGetter9, lastMergedBySetter10, false);
				LastMergedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<AbstractGlobalClientVariable>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return default(DateTime); }, null), delegate(AbstractGlobalClientVariable o) { return LastMergedDatePropertyMetadata; }, lastMergedDateGetter11, lastMergedDateSetter12);
			}

			/// <summary>
			/// Creates a named variable under a parent.
			/// </summary>
			protected AbstractGlobalClientVariable(AbstractObject parent, string name)
				: base(parent, name) {
				// The metadata sequence starts empty rather than null, so Metadata.Count in
				// SaveChildren and Serialize's writing of Metadata work on a fresh object.
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				EnterWriteLock();
				try {
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only construction. It sets up the same empty metadata sequence as the other
			/// constructors so the non-null rule holds for every path.
			/// </summary>
			protected AbstractGlobalClientVariable(BridaNia.ObjectKeys.ObjectKey key)
				: base(key) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Creates a variable with both an existing key and a parent, as in the public
			/// constructor, and also starts with empty metadata.
			/// </summary>
			protected internal AbstractGlobalClientVariable(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
				: base(parent, key, name) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				EnterWriteLock();
				try {
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Rebuilds the object from an undo stream. The fields are read positionally in the
			/// same order that Serialize writes them: description, default value, the five stamps,
			/// then metadata. Reordering either method without the other would shift every later
			/// value.
			/// </summary>
			protected AbstractGlobalClientVariable(ServiceStudio.Undo.IUndoDeserializer reader)
				: base(reader) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				// Read all the properties
				reader.Read(out _description);
				reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _defaultValue);
				reader.Read(out _createdBy);
				reader.Read(out _lastModifiedBy);
				reader.Read(out _lastModifiedDate);
				reader.Read(out _lastMergedBy);
				reader.Read(out _lastMergedDate);
				reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
				if (_metadata == null) {
					_metadata = Collections.EmptySequence<AbstractMetadata>();
				}
			}

			/// <summary>
			/// Writes after the base class, in the fixed order the undo constructor reads back.
			/// Each property is skipped when ShouldSerialize rejects its metadata.
			/// </summary>
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				base.Serialize(writer);

				// Write all the properties
				if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
					writer.Write(_description);
				}
				if (writer.ShouldSerialize(DefaultValuePropertyMetadata)) {
					writer.Write(_defaultValue);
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
				if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
					// The metadata collection is written through the Metadata property, while
					// every other value is written from its backing field.
					writer.Write(Metadata);
				}
			}

			/// <summary>
			/// Reads the plain string and date attributes straight into the fields, bypassing the
			/// Set methods, so no change tracking or update calls happen during load.
			/// </summary>
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				_description = loader.GetString(DescriptionPropertyMetadata);
				_createdBy = loader.GetString(CreatedByPropertyMetadata);
				_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
				_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
				_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
				_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
				// When the loader reports that expressions are stored as elements, the default
				// value is skipped here and InnerLoadChildren loads it. Otherwise the attribute
				// string is passed to SetDefaultValue through ExecuteDuringLoadOrImport instead of
				// being assigned directly.
				if (!loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata)) {
					ExecuteDuringLoadOrImport(delegate(){ 
							SetDefaultValue(loader.GetString(DefaultValuePropertyMetadata));
						});
					}
			}

			/// <summary>
			/// Writes each plain property as an XML attribute only if ShouldSave accepts it for
			/// this object.
			/// </summary>
			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);

				if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
					saver.AddAttribute(DescriptionPropertyMetadata, _description);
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
				// This is the attribute half of the default-value rule. When
				// SaveExpressionOrSQLExpressionAsElement is false it is saved here, cast to
				// AbstractExpression; when true, SaveChildren writes it as a child element
				// instead.
				if (!(saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata))) {
					if (saver.ShouldSave(this, DefaultValuePropertyMetadata))
						saver.AddAttribute(DefaultValuePropertyMetadata, (ServiceStudio.Expressions.AbstractExpression)_defaultValue);
				}
			}

			/// <summary>
			/// Loads the default value as a child element only when the loader says expressions are
			/// stored that way, mirroring the attribute branch in LoadPropertyAttributes.
			/// </summary>
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata)) {
					loader.LoadChildren(this, DefaultValuePropertyDescriptor.CollectionIndex);
				}
				// Metadata children load only when ShouldLoad accepts the metadata collection.
				if (loader.ShouldLoad(MetadataCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.Metadata);
				}
			}

			/// <summary>
			/// The element half of the default-value rule. The default value is written as a single
			/// child when the saver stores expressions as elements and ShouldSave also agrees.
			/// </summary>
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata)) {
					if (saver.ShouldSave(this, DefaultValuePropertyMetadata)) {
						saver.SaveChild(DefaultValuePropertyMetadata, DefaultValuePropertyDescriptor.CollectionIndex, this.DefaultValue);
					}
				}
				if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
					// The metadata collection is saved with its current Count.
					saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
				}
			}

			/// <summary>
			/// After a merge, raises OnPropertyUpdate once for each of the seven properties whose
			/// metadata wasSet reports as set. The metadata collection raises nothing here.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(DescriptionPropertyMetadata)) {
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
				if (wasSet(DefaultValuePropertyMetadata)) {
					OnPropertyUpdate(DefaultValuePropertyMetadata);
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
			/// Copies the six plain properties from the matched foreign object through their Set
			/// methods with SetReason.Merge. For example, if SkipProperty is true for LastMergedBy
			/// only, the other five are copied and LastMergedByPropertyMetadata is added to
			/// skippedProperties.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				// An explicit cast, so a foreign object of another type raises
				// InvalidCastException.
				AbstractGlobalClientVariable foreignObject = (AbstractGlobalClientVariable) Match.ForeignObject;
				if (Match.SkipProperty(DescriptionPropertyMetadata)) {
					skippedProperties.Add(DescriptionPropertyMetadata);
				} else {
					// The default value is not handled here; MergeExpressionsAndSQLExpressions
					// merges it as an expression.
					SetDescription(foreignObject.Description, SetReason.Merge);
				}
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
			/// Merges the default-value expression, which can hold references that need mapping.
			/// The base method runs first; then either the property is recorded as skipped or the
			/// foreign expression is applied locally.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				AbstractGlobalClientVariable foreignObject = (AbstractGlobalClientVariable) Match.ForeignObject;
				// SkipProperty also receives the foreign default value, so the skip decision can
				// depend on the expression itself.
				if (Match.SkipProperty(DefaultValuePropertyMetadata, foreignObject?.DefaultValue)) {
					skippedProperties.Add(DefaultValuePropertyMetadata);
				} else {
					// SetExpression is given a mapping that sends each foreign object through
					// MatchTree.ForeignToLocal, so references inside the copied expression point
					// at local objects.
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, DefaultValuePropertyDescriptor, foreignObject.DefaultValue, obj => { return MatchTree.ForeignToLocal(obj); });
					// Links the new local expression into the match: it takes the foreign
					// expression's Match and makes that Match's LocalObject the local
					// DefaultValue. This runs only when the foreign default value is non-null, and
					// it relies on SetExpression having set a non-null local DefaultValue.
					if (foreignObject.DefaultValue != null)
					{
						DefaultValue.Match = foreignObject.DefaultValue.Match;
						DefaultValue.Match.LocalObject = DefaultValue;
					}

				}
			}
			/// <summary>
			/// Explicit interface members let generic description code reach this class's metadata.
			/// CompleteDescription is just Description with nothing added.
			/// </summary>
			PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata {
				get {
					return DescriptionPropertyMetadata;
				}
			}

			string ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription => Description;

			#region Dynamic Properties Informations

			/// <summary>
			/// The properties that are specific to this class.
			/// The Properties Collection adds inherited properties to this list.
			/// Subclasses should NOT override, but append its result with base.SpecificPropertyCollection.
			/// </summary>
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				// Built on first access and cached in a static field, so every later call returns
				// the same list. Its order is Description, DefaultValue, the five stamps, then a
				// wrapper that exposes the Metadata children.
				get
				{
					if (specificProperties == null) {
						specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
							DescriptionPropertyDescriptor
							, DefaultValuePropertyDescriptor
							, CreatedByPropertyDescriptor
							, LastModifiedByPropertyDescriptor
							, LastModifiedDatePropertyDescriptor
							, LastMergedByPropertyDescriptor
							, LastMergedDatePropertyDescriptor
							, new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
						};
					}
					// Callers receive the shared cached list itself.
					return specificProperties;
				}
			}

			/// <summary>
			/// The graphical properties of this object.
			/// This is what the Properties Plugin uses to know which properties exist, their name and type, how to get and set them, its defaults, validations, etc.
			/// Subclasses should NOT override, but append its result with base.PropertyCollection.SpecificPropertyCollection.
			/// </summary>
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				// Builds the full editor list once under a lock on the type. The result is the
				// inherited Name descriptor, then the specific list, then the reordering by
				// CustomizePropertiesOrder. After the first call, the cached list is returned
				// unchanged.
				get
				{
					lock (typeof(AbstractGlobalClientVariable)) {
						if (inheritedProperties == null) {
							inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
								NamePropertyDescriptor
							};
						}

						if (propertyCollection == null) {
							propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							// Called through the virtual SpecificPropertyCollection, so the list
							// that gets cached depends on the runtime type of the first instance
							// to reach this line.
							propertyCollection.AddRange(SpecificPropertyCollection);
							// Reordering is applied once to the cached combined list; later reads
							// do not reorder again.
							CustomizePropertiesOrder(propertyCollection);
						}

						return propertyCollection;
					}
				}
			}
			#endregion
		}
}
}
