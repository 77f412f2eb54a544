/*
 * Registers CustomService's scalar properties and child collections with a metadata-driven model
 * framework, and implements how the object is built, copied for undo, serialized and loaded. The
 * static constructor runs first and fills four sets of statics: raw field accessors,
 * PropertyMetadata and CollectionMetadata records, accessor delegates that go through the public
 * members, and property descriptors built from them. Every constructor seeds all seven child
 * collections with empty instances. The undo constructor then reads fields in the same order
 * Serialize writes them. Attribute loading is split into a critical pass for the implementation
 * key and a regular pass for the other scalars. OnAfterInit, OnAfterMerge and
 * LoadPropertyAttributes each end by setting IsInitialized.
 */
using System;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Flows;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Model {

	public partial class CustomService :
		AbstractObject, IService, ICustomService, Interfaces.ICustomObject, IObjectWithExtendedProperties, IObjectWithCustomizableIcon, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder
{
		/// <summary>
		/// Flag with a public setter; in this code it is set to true at the end of OnAfterInit,
		/// OnAfterMerge and LoadPropertyAttributes, and never set back to false.
		/// </summary>
		public bool IsInitialized { get; set; }
		/// <summary>
		/// Raw getters that return the private backing fields directly, without going through the
		/// public properties; they are assigned once in the static constructor.
		/// </summary>
		private static readonly Func<CustomService, string> _nameGetter;
		private static readonly Func<CustomService, string> _descriptionGetter;
		private static readonly Func<CustomService, byte[]> _imageGetter;
		private static readonly Func<CustomService, Guid> _customObjectImplKeyGetter;
		private static readonly Func<CustomService, string> _createdByGetter;
		private static readonly Func<CustomService, string> _lastModifiedByGetter;
		private static readonly Func<CustomService, DateTime> _lastModifiedDateGetter;
		private static readonly Func<CustomService, string> _lastMergedByGetter;
		private static readonly Func<CustomService, DateTime> _lastMergedDateGetter;
		private static readonly Func<CustomService, AbstractModelFolder> _folderGetter;
		private static readonly Func<CustomService, ISSSequence<CustomProperty>> _customPropertiesGetter;
		private static readonly Func<CustomService, ISSCollection<CustomAction>> _customActionsGetter;
		private static readonly Func<CustomService, ISSCollection<CustomActionFlow>> _customActionFlowsGetter;
		private static readonly Func<CustomService, ISSCollection<CustomCallbackFlow>> _customCallbackFlowsGetter;
		private static readonly Func<CustomService, ISSCollection<CustomStructure>> _customStructuresGetter;
		private static readonly Func<CustomService, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
		private static readonly Func<CustomService, ISSSequence<AbstractMetadata>> _metadataGetter;
		/// <summary>
		/// Raw setters that store the value straight into the backing field, without the public
		/// property setters or SetName.
		/// </summary>
		private static readonly Action<CustomService, string> _nameSetter;
		private static readonly Action<CustomService, string> _descriptionSetter;
		private static readonly Action<CustomService, byte[]> _imageSetter;
		private static readonly Action<CustomService, Guid> _customObjectImplKeySetter;
		private static readonly Action<CustomService, string> _createdBySetter;
		private static readonly Action<CustomService, string> _lastModifiedBySetter;
		private static readonly Action<CustomService, DateTime> _lastModifiedDateSetter;
		private static readonly Action<CustomService, string> _lastMergedBySetter;
		private static readonly Action<CustomService, DateTime> _lastMergedDateSetter;
		private static readonly Action<CustomService, AbstractModelFolder> _folderSetter;
		private static readonly Action<CustomService, ISSSequence<CustomProperty>> _customPropertiesSetter;
		private static readonly Action<CustomService, ISSCollection<CustomAction>> _customActionsSetter;
		private static readonly Action<CustomService, ISSCollection<CustomActionFlow>> _customActionFlowsSetter;
		private static readonly Action<CustomService, ISSCollection<CustomCallbackFlow>> _customCallbackFlowsSetter;
		private static readonly Action<CustomService, ISSCollection<CustomStructure>> _customStructuresSetter;
		private static readonly Action<CustomService, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
		private static readonly Action<CustomService, ISSSequence<AbstractMetadata>> _metadataSetter;
		/// <summary>
		/// One PropertyMetadata per scalar property; this same instance is the key passed to
		/// writer.ShouldSerialize in Serialize and to the loader's GetString, GetDateTime, GetGuid
		/// and LoadReference calls.
		/// </summary>
		public static readonly PropertyMetadata NamePropertyMetadata;
		public static readonly PropertyMetadata DescriptionPropertyMetadata;
		public static readonly PropertyMetadata ImagePropertyMetadata;
		public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata;
		public static readonly PropertyMetadata CreatedByPropertyMetadata;
		public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
		public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
		public static readonly PropertyMetadata LastMergedByPropertyMetadata;
		public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
		public static readonly PropertyMetadata FolderPropertyMetadata;
		/// <summary>
		/// One CollectionMetadata per child collection, each tied to its CollectionIndex value and
		/// checked by Serialize before that collection is written.
		/// </summary>
		public static readonly CollectionMetadata CustomPropertiesCollectionMetadata;
		public static readonly CollectionMetadata CustomActionsCollectionMetadata;
		public static readonly CollectionMetadata CustomActionFlowsCollectionMetadata;
		public static readonly CollectionMetadata CustomCallbackFlowsCollectionMetadata;
		public static readonly CollectionMetadata CustomStructuresCollectionMetadata;
		public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
		public static readonly CollectionMetadata MetadataCollectionMetadata;
		/// <summary>
		/// Descriptors that pair a PropertyDescriptorInfo with the metadata above and with accessor
		/// delegates that call the public members rather than the raw fields.
		/// </summary>
		public static readonly NamePropertyDescriptor<CustomService> NamePropertyDescriptor;
		public static readonly DescriptionPropertyDescriptor<CustomService> DescriptionPropertyDescriptor;
		public static readonly IconPropertyDescriptor<CustomService> ImagePropertyDescriptor;
		public static readonly PropertyDescriptor<CustomService, Guid> CustomObjectImplKeyPropertyDescriptor;
		public static readonly StringPropertyDescriptor<CustomService> CreatedByPropertyDescriptor;
		public static readonly StringPropertyDescriptor<CustomService> LastModifiedByPropertyDescriptor;
		public static readonly DateTimePropertyDescriptor<CustomService> LastModifiedDatePropertyDescriptor;
		public static readonly StringPropertyDescriptor<CustomService> LastMergedByPropertyDescriptor;
		public static readonly DateTimePropertyDescriptor<CustomService> LastMergedDatePropertyDescriptor;
		public static readonly ModelObjectPropertyDescriptor<CustomService, AbstractModelFolder> FolderPropertyDescriptor;
		#region Static constructor
		
		/// <summary>
		/// The order matters only in that each descriptor takes delegates built just before it.
		/// Descriptors reach their metadata through lambdas such as o =&gt; NamePropertyMetadata,
		/// so the static field is read when the lambda runs, not when the descriptor is built.
		/// </summary>
		static CustomService()
		{

			// Name accessors read and write _name directly; the descriptor path at 556 uses Name
			// and SetName instead.
			_nameGetter = delegate(CustomService obj) { return obj._name; };
			_nameSetter = delegate(CustomService obj, string val)
			{
				obj._name = val;
			};

			// Description accessors go straight to _description.
			_descriptionGetter = delegate(CustomService obj) { return obj._description; };
			_descriptionSetter = delegate(CustomService obj, string val)
			{
				obj._description = val;
			};

			// Image accessors hold the byte array reference itself; no copy is made in these
			// delegates.
			_imageGetter = delegate(CustomService obj) { return obj._image; };
			_imageSetter = delegate(CustomService obj, byte[] val)
			{
				obj._image = val;
			};

			// Accessors for the implementation key Guid, which is otherwise set in the
			// constructors and in LoadCriticalPropertyAttributes.
			_customObjectImplKeyGetter = delegate(CustomService obj) { return obj._customObjectImplKey;};
			_customObjectImplKeySetter = delegate(CustomService obj, Guid val)
			{
				obj._customObjectImplKey = val;
			};

			// CreatedBy accessors on _createdBy.
			_createdByGetter = delegate(CustomService obj) { return obj._createdBy; };
			_createdBySetter = delegate(CustomService obj, string val)
			{
				obj._createdBy = val;
			};

			// LastModifiedBy accessors on _lastModifiedBy.
			_lastModifiedByGetter = delegate(CustomService obj) { return obj._lastModifiedBy; };
			_lastModifiedBySetter = delegate(CustomService obj, string val)
			{
				obj._lastModifiedBy = val;
			};

			// LastModifiedDate accessors on _lastModifiedDate.
			_lastModifiedDateGetter = delegate(CustomService obj) { return obj._lastModifiedDate; };
			_lastModifiedDateSetter = delegate(CustomService obj, DateTime val)
			{
				obj._lastModifiedDate = val;
			};

			// LastMergedBy accessors on _lastMergedBy.
			_lastMergedByGetter = delegate(CustomService obj) { return obj._lastMergedBy; };
			_lastMergedBySetter = delegate(CustomService obj, string val)
			{
				obj._lastMergedBy = val;
			};

			// LastMergedDate accessors on _lastMergedDate.
			_lastMergedDateGetter = delegate(CustomService obj) { return obj._lastMergedDate; };
			_lastMergedDateSetter = delegate(CustomService obj, DateTime val)
			{
				obj._lastMergedDate = val;
			};

			// Folder accessors hold the AbstractModelFolder reference; LoadPropertyAttributes
			// fills _folder through loader.LoadReference.
			_folderGetter = delegate(CustomService obj) { return obj._folder; };
			_folderSetter = delegate(CustomService obj, AbstractModelFolder val)
			{
				obj._folder = val;
			};

			// Name is the only scalar here flagged both isPersistent and isNaming; every other
			// entry has both false.
			NamePropertyMetadata = new PropertyMetadata(
				"Name",
				"Name",
				true,
				"",
				false, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				false, // isImage
				true, // isPersistent
				false, // isSQLAttribute
				false, // isAdvanced
				false, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				true, // isNaming
				false, // isPublic
false				, // isCompressed
				null // Visibility Rules
			);

			// Description and Folder are the only scalars flagged isDependency. Description leaves
			// isPersistent and isCompressed false.
			DescriptionPropertyMetadata = new PropertyMetadata(
				"Description",
				"Description",
				true,
				"",
				true, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				false, // isImage
				false, // isPersistent
				false, // isSQLAttribute
				false, // isAdvanced
				false, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
false				, // isCompressed
				null // Visibility Rules
			);

			// Image is registered under the name "Image" with the second string "Icon", the same
			// pair the icon descriptor uses. It is the one entry in the first group with isImage
			// true and a false third argument.
			ImagePropertyMetadata = new PropertyMetadata(
				"Image",
				"Icon",
				false,
				"",
				false, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				true, // isImage
				false, // isPersistent
				false, // isSQLAttribute
				false, // isAdvanced
				false, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
false				, // isCompressed
				null // Visibility Rules
			);

			// The implementation key differs from the others by an empty second string. It is
			// flagged isSQLAttribute and isCompressed, and it is read in
			// LoadCriticalPropertyAttributes rather than LoadPropertyAttributes.
			CustomObjectImplKeyPropertyMetadata = new PropertyMetadata(
				"CustomObjectImplKey",
				"",
				false,
				"",
				false, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				false, // isImage
				false, // isPersistent
				true, // isSQLAttribute
				false, // isAdvanced
				false, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
true				, // isCompressed
				null // Visibility Rules
			);

			// CreatedBy and the four audit entries after it set the same flags: isImage,
			// isSQLAttribute, isDebugData and isCompressed. CreatedBy alone among them passes
			// false as the third argument.
			CreatedByPropertyMetadata = new PropertyMetadata(
				"CreatedBy",
				"CreatedBy",
				false,
				"",
				false, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				true, // isImage
				false, // isPersistent
				true, // isSQLAttribute
				false, // isAdvanced
				true, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
true				, // isCompressed
				null // Visibility Rules
			);

			// Same flag set as CreatedBy but with true as the third argument, shared by
			// LastModifiedDate, LastMergedBy and LastMergedDate.
			LastModifiedByPropertyMetadata = new PropertyMetadata(
				"LastModifiedBy",
				"LastModifiedBy",
				true,
				"",
				false, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				true, // isImage
				false, // isPersistent
				true, // isSQLAttribute
				false, // isAdvanced
				true, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
true				, // isCompressed
				null // Visibility Rules
			);

			// LastModifiedDate is loaded with GetDateTime rather than GetString, but its metadata
			// matches the string audit entries.
			LastModifiedDatePropertyMetadata = new PropertyMetadata(
				"LastModifiedDate",
				"LastModifiedDate",
				true,
				"",
				false, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				true, // isImage
				false, // isPersistent
				true, // isSQLAttribute
				false, // isAdvanced
				true, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
true				, // isCompressed
				null // Visibility Rules
			);

			// LastMergedBy mirrors LastModifiedBy flag for flag.
			LastMergedByPropertyMetadata = new PropertyMetadata(
				"LastMergedBy",
				"LastMergedBy",
				true,
				"",
				false, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				true, // isImage
				false, // isPersistent
				true, // isSQLAttribute
				false, // isAdvanced
				true, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
true				, // isCompressed
				null // Visibility Rules
			);

			// LastMergedDate mirrors LastModifiedDate flag for flag.
			LastMergedDatePropertyMetadata = new PropertyMetadata(
				"LastMergedDate",
				"LastMergedDate",
				true,
				"",
				false, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				true, // isImage
				false, // isPersistent
				true, // isSQLAttribute
				false, // isAdvanced
				true, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
true				, // isCompressed
				null // Visibility Rules
			);

			// Folder shares isDependency with Description and also sets isCompressed; its value is
			// an object reference, loaded through LoadReference with this object as owner.
			FolderPropertyMetadata = new PropertyMetadata(
				"Folder",
				"Folder",
				true,
				"",
				true, // isDependency
				false, // isList
				false, // isTableRecord
				false, // isExtendedProperty
				false, // isImage
				false, // isPersistent
				false, // isSQLAttribute
				false, // isAdvanced
				false, // isDebugData
				false, // isProgrammable
				false, // isWeakReference
				false, // isNaming
				false, // isPublic
true				, // isCompressed
				null // Visibility Rules
			);

			// Collection accessors swap the whole collection reference; the constructors and undo
			// reader rely on a collection never being left null.
			_customPropertiesGetter = delegate(CustomService obj) { return obj._customProperties; };
			_customPropertiesSetter = delegate(CustomService obj, ISSSequence<CustomProperty> val)
			{
				obj._customProperties = val;
			};

			// Accessors for the actions collection.
			_customActionsGetter = delegate(CustomService obj) { return obj._customActions; };
			_customActionsSetter = delegate(CustomService obj, ISSCollection<CustomAction> val)
			{
				obj._customActions = val;
			};

			// Accessors for the action flows collection.
			_customActionFlowsGetter = delegate(CustomService obj) { return obj._customActionFlows; };
			_customActionFlowsSetter = delegate(CustomService obj, ISSCollection<CustomActionFlow> val)
			{
				obj._customActionFlows = val;
			};

			// Accessors for the callback flows collection.
			_customCallbackFlowsGetter = delegate(CustomService obj) { return obj._customCallbackFlows; };
			_customCallbackFlowsSetter = delegate(CustomService obj, ISSCollection<CustomCallbackFlow> val)
			{
				obj._customCallbackFlows = val;
			};

			// Accessors for the structures collection.
			_customStructuresGetter = delegate(CustomService obj) { return obj._customStructures; };
			_customStructuresSetter = delegate(CustomService obj, ISSCollection<CustomStructure> val)
			{
				obj._customStructures = val;
			};

			// Accessors for the extended properties sequence.
			_extendedPropertiesGetter = delegate(CustomService obj) { return obj._extendedProperties; };
			_extendedPropertiesSetter = delegate(CustomService obj, ISSSequence<ExtendedProperty> val)
			{
				obj._extendedProperties = val;
			};

			// Accessors for the metadata sequence, whose elements are AbstractMetadata.
			_metadataGetter = delegate(CustomService obj) { return obj._metadata; };
			_metadataSetter = delegate(CustomService obj, ISSSequence<AbstractMetadata> val)
			{
				obj._metadata = val;
			};

			// Custom properties register as "Properties" in category "All", with
			// CustomProperty.Kind as the element kind type and all trailing flags false.
			CustomPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomProperties, 
				"Properties",
				true,
				false,
				true,
				false,
				false,
				false,
				false, // the list of properties is not advanced, although all properties are.
				null,
				"All",
				false,
				typeof(CustomProperty.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
				false);

			// Actions register as "Actions" in category "Logic". The fifth and sixth booleans are
			// true here, while the custom properties entry has them false.
			CustomActionsCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomActions,
				"Actions",
				true,
				false,
				false,
				false,
				true,
				true,
				false,
				null,
				"Logic",
				false,
				typeof(CustomAction.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
				false);
				
			// Action flows use the same boolean pattern as actions but sit in category "All", with
			// CustomActionFlow.Kind as kind type.
			CustomActionFlowsCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomActionFlows,
				"ActionFlows",
				true,
				false,
				false,
				false,
				true,
				true,
				false,
				null,
				"All",
				false,
				typeof(CustomActionFlow.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
				false);

			// Differs from the action-flows entry only in its CollectionIndex and its
			// CustomCallbackFlow.Kind kind type; the name string and every flag are identical.
			CustomCallbackFlowsCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomCallbackFlows,
				"ActionFlows",
				true,
				false,
				false,
				false,
				true,
				true,
				false,
				null,
				"All",
				false,
				typeof(CustomCallbackFlow.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
				false);

			// Structures are the only collection with a non-null tenth argument ("Structures"),
			// and they use category "Data". Their second boolean is true, unlike every other
			// collection here.
			CustomStructuresCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomStructures,
				"Structures",
				true,
				true,
				false,
				false,
				true,
				true,
				false,
				"Structures",
				"Data",
				false,
				typeof(CustomStructure.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
				false);

			// Extended properties have a null name and false as the first boolean. They share the
			// third-boolean pattern of custom properties.
			ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties,
				null,
				false,
				false,
				true,
				false,
				false,
				false,
				false,
				null,
				"All",
				false,
				typeof(ExtendedProperty.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
				false);

			// Metadata matches the extended properties entry except for its AbstractMetadataKind
			// kind type and two trailing flags set to true.
			MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata,
				null,
				false,
				false,
				true,
				false,
				false,
				false,
				false,
				null,
				"All",
				false,
				typeof(AbstractMetadataKind),
                false,
                true,
                false,
                false,
                true,
                false,
				false);

			// These delegates go through the public members (Name, SetName, Description and so
			// on), so any checks or side effects in those members run on every descriptor-driven
			// read or write.
			Func <CustomService, string> getNameDelegate = delegate(CustomService obj) { return obj.Name; };
			Action<CustomService, string> setNameDelegate = delegate(CustomService obj, string val) { obj.SetName(val); };
			Func <CustomService, string> getDescriptionDelegate = delegate(CustomService obj) { return obj.Description; };
			Action<CustomService, string> setDescriptionDelegate = delegate(CustomService obj, string val) { obj.Description = val; };
			Func <CustomService, byte[]> getImageDelegate = delegate(CustomService obj) { return obj.Image; };
			Action<CustomService, byte[]> setImageDelegate = delegate(CustomService obj, byte[] val) { obj.Image = val; };
			// The implementation key gets only a getter; the descriptor at 635 receives null as
			// its setter.
			Func <CustomService, Guid> getCustomObjectImplKeyDelegate = delegate(CustomService obj) { return obj.CustomObjectImplKey;};
			Func <CustomService, string> getCreatedByDelegate = delegate(CustomService obj) { return obj.CreatedBy; };
			Action<CustomService, string> setCreatedByDelegate = delegate(CustomService obj, string val) { obj.CreatedBy = val; };
			Func <CustomService, string> getLastModifiedByDelegate = delegate(CustomService obj) { return obj.LastModifiedBy; };
			Action<CustomService, string> setLastModifiedByDelegate = delegate(CustomService obj, string val) { obj.LastModifiedBy = val; };
			Func <CustomService, DateTime> getLastModifiedDateDelegate = delegate(CustomService obj) { return obj.LastModifiedDate; };
			Action<CustomService, DateTime> setLastModifiedDateDelegate = delegate(CustomService obj, DateTime val) { obj.LastModifiedDate = val; };
			Func <CustomService, string> getLastMergedByDelegate = delegate(CustomService obj) { return obj.LastMergedBy; };
			Action<CustomService, string> setLastMergedByDelegate = delegate(CustomService obj, string val) { obj.LastMergedBy = val; };
			Func <CustomService, DateTime> getLastMergedDateDelegate = delegate(CustomService obj) { return obj.LastMergedDate; };
			Action<CustomService, DateTime> setLastMergedDateDelegate = delegate(CustomService obj, DateTime val) { obj.LastMergedDate = val; };
			Func <CustomService, AbstractModelFolder> getFolderDelegate = delegate(CustomService obj) { return obj.Folder; };
			Action<CustomService, AbstractModelFolder> setFolderDelegate = delegate(CustomService obj, AbstractModelFolder val) { obj.Folder = val; };

			// The Name descriptor uses PropertyType.Name, a default-value factory returning null,
			// and the SetName-based setter, so renames through the descriptor follow the same path
			// as the constructor at 832.
			NamePropertyDescriptor = new NamePropertyDescriptor<CustomService>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.Name,
					"Name",
					"Name",
					null,
					null,
					false,
					false,
					false,
					true,
					true,
					false,
					false,
					obj => null),
				o => NamePropertyMetadata,
				getNameDelegate,
				setNameDelegate);

			// The Description descriptor differs from Name's info only in its third-from-last
			// boolean, which is true here.
			DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<CustomService>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.Description,
					"Description",
					"Description",
					null,
					null,
					false,
					false,
					false,
					true,
					true,
					true,
					false,
					obj => null),
				o => DescriptionPropertyMetadata,
				getDescriptionDelegate,
				setDescriptionDelegate);

			// The icon descriptor adds two display strings, "Default Icon" and "Custom Icon",
			// after the accessor delegates.
			ImagePropertyDescriptor = new IconPropertyDescriptor<CustomService>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.Image,
					"Image",
					"Icon",
					null,
					null,
					false,
					false,
					false,
					true,
					true,
					false,
					false,
					obj => null),
				o => ImagePropertyMetadata,
				getImageDelegate,
				setImageDelegate,
				"Default Icon",
				"Custom Icon");

			// The implementation key descriptor has a null setter, so it can only read. Its
			// default factory yields default(Guid), which is Guid.Empty, and it is the only info
			// here whose first boolean is true.
			CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<CustomService, Guid>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.CustomObjectImplKey,
					"CustomObjectImplKey",
					"CustomObjectImplKey",
					null,
					null,
					true,
					false,
					false,
					false,
					false,
					false,
					false,
					obj => default(Guid)),
				o => CustomObjectImplKeyPropertyMetadata,
				getCustomObjectImplKeyDelegate,
				null);

			// The trailing false is an extra StringPropertyDescriptor argument shared by all three
			// string audit descriptors; its display text adds a space ("Created By").
			CreatedByPropertyDescriptor = new StringPropertyDescriptor<CustomService>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy,
					"CreatedBy",
					"Created By",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					obj => null),
				o => CreatedByPropertyMetadata,
				getCreatedByDelegate,
				setCreatedByDelegate,
				false);

			// Same shape as CreatedBy with display text "Last Modified By".
			LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<CustomService>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy,
					"LastModifiedBy",
					"Last Modified By",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					obj => null),
				o => LastModifiedByPropertyMetadata,
				getLastModifiedByDelegate,
				setLastModifiedByDelegate,
				false);

			// The DateTime default factory returns default(DateTime), which is DateTime.MinValue,
			// for an unset date.
			LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<CustomService>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate,
					"LastModifiedDate",
					"Last Modified Date",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					obj => default(DateTime)),
				o => LastModifiedDatePropertyMetadata,
				getLastModifiedDateDelegate,
				setLastModifiedDateDelegate);

			// Same shape as the other string audit descriptors, with display text "Last Merged
			// By".
			LastMergedByPropertyDescriptor = new StringPropertyDescriptor<CustomService>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy,
					"LastMergedBy",
					"Last Merged By",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					obj => null),
				o => LastMergedByPropertyMetadata,
				getLastMergedByDelegate,
				setLastMergedByDelegate,
				false);

			// Same shape as LastModifiedDate, also defaulting to DateTime.MinValue.
			LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<CustomService>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate,
					"LastMergedDate",
					"Last Merged Date",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					obj => default(DateTime)),
				o => LastMergedDatePropertyMetadata,
				getLastMergedDateDelegate,
				setLastMergedDateDelegate);

			// Folder is described as a model-object reference typed as AbstractModelFolder, read
			// and written through the Folder property.
			FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<CustomService, AbstractModelFolder>(
				new PropertyDescriptorInfo(
					BridaNia.MetaModel.Enumerations.PropertyType.Folder,
					"Folder",
					"Folder",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					obj => null),
				o => FolderPropertyMetadata,
				getFolderDelegate,
				setFolderDelegate);
		}
		#endregion


		/// <summary>
		/// After a merge the base hook runs first, then the object is marked initialized. Unlike
		/// OnAfterInit, this does not resynchronize custom properties or call the descriptor's
		/// Initialize.
		/// </summary>
		public override void OnAfterMerge()
		{
			base.OnAfterMerge();
			this.IsInitialized = true;
		}

		/// <summary>
		/// Initialization order: base hook, then SynchronizeCustomProperties(true), then the custom
		/// object descriptor's Initialize if one is found, then IsInitialized.
		/// </summary>
		public override void OnAfterInit()
		{
			base.OnAfterInit();
			this.SynchronizeCustomProperties(true);
			// When GetCustomObjectDescriptor returns null, descriptor initialization is skipped,
			// but the object is still marked initialized at 788.
			if (GetCustomObjectDescriptor() != null)
			{
				GetCustomObjectDescriptor().Initialize(this);
			}
			IsInitialized = true;
		}

		
		#region Construtors
		/// <summary>
		///   Constructor used to create a new instance of the CustomService class using the passed in key.
		/// </summary>
		protected CustomService(ObjectKey key, CustomObjectDescriptor customObjectDescriptor = null)
			: base(key)
        {
			// Each constructor starts from an empty icon and empty collections, so property
			// getters and Serialize never see a null collection.
			icon = Icon.Empty;

			// Sequences are used for ordered children (properties, extended properties, metadata)
			// and collections for the rest, matching the field types.
			_customProperties = Collections.EmptySequence<CustomProperty>();
			_customActions = Collections.EmptyCollection<CustomAction>();
			_customActionFlows = Collections.EmptyCollection<CustomActionFlow>();
			_customCallbackFlows = Collections.EmptyCollection<CustomCallbackFlow>();
			_customStructures = Collections.EmptyCollection<CustomStructure>();
			_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			
			// The descriptor is optional; without one the key stays Guid.Empty, the default for
			// the field.
			if (customObjectDescriptor != null)
			{
				_customObjectImplKey = customObjectDescriptor.GetGuid();
			}
        }

		/// <summary>
		/// Model API constructor: attaches to the parent, then, holding the write lock, sets the
		/// key and name before running OnAfterInit, so the hooks in OnAfterInit see both.
		/// </summary>
		[ModelAPIConstructor]
		internal CustomService(IParent<CustomService> parent, ObjectKey key, string name, Guid customObjectImplKey)
			: base(parent.AsAbstractObject, key)
		{
			icon = Icon.Empty;

			_customProperties = Collections.EmptySequence<CustomProperty>();
			_customActions = Collections.EmptyCollection<CustomAction>();
			_customActionFlows = Collections.EmptyCollection<CustomActionFlow>();
			_customCallbackFlows = Collections.EmptyCollection<CustomCallbackFlow>();
			_customStructures = Collections.EmptyCollection<CustomStructure>();
			_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			// The finally block at 837 releases the lock even if SetName or OnAfterInit throws.
			EnterWriteLock();
			try
			{
				_customObjectImplKey = customObjectImplKey;
				// Name goes through SetName here, not through the raw _name field.
				SetName(name);
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}
		#endregion

		#region Constructors with Undo

		/// <summary>
		///   Initializes a new instance of the CustomService class from an undo deserializer.
		/// </summary>
		/// <param name="reader">The Undo deserializer used to deserialize the object.</param>
		public CustomService(IUndoDeserializer reader) : base(reader)
		{
			// The undo constructor seeds empty collections first so that any reader call that
			// leaves a collection null can be replaced at 871 to 883.
			icon = Icon.Empty;

			_customProperties = Collections.EmptySequence<CustomProperty>();
			_customActions = Collections.EmptyCollection<CustomAction>();
			_customActionFlows = Collections.EmptyCollection<CustomActionFlow>();
			_customCallbackFlows = Collections.EmptyCollection<CustomCallbackFlow>();
			_customStructures = Collections.EmptyCollection<CustomStructure>();
			_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			
			// Reads must follow Serialize's write order exactly: ten scalars, then seven
			// collections. Swapping two reads would put values into the wrong fields.
			reader.Read (out _name);
			reader.Read (out _description);
			reader.Read (out _image);
			reader.Read (out _customObjectImplKey);
			reader.Read (out _createdBy);
			reader.Read (out _lastModifiedBy);
			reader.Read (out _lastModifiedDate);
			reader.Read (out _lastMergedBy);
			reader.Read (out _lastMergedDate);
			// Folder is read as a typed object reference.
			reader.Read<AbstractModelFolder> (out _folder);
			reader.Read<ISSSequence<CustomProperty>>(out _customProperties);
			// A null collection from the reader is replaced by an empty one, keeping the non-null
			// rule the constructors set up.
			if (_customProperties == null) { _customProperties = Collections.EmptySequence<CustomProperty>();} 
			reader.Read<ISSCollection<CustomAction>>(out _customActions);
			if (_customActions == null) { _customActions = Collections.EmptyCollection<CustomAction>();} 
			reader.Read<ISSCollection<CustomActionFlow>>(out _customActionFlows);
			if (_customActionFlows == null) { _customActionFlows = Collections.EmptyCollection<CustomActionFlow>();} 
			reader.Read<ISSCollection<CustomCallbackFlow>>(out _customCallbackFlows);
			if (_customCallbackFlows == null) { _customCallbackFlows = Collections.EmptyCollection<CustomCallbackFlow>();} 
			reader.Read<ISSCollection<CustomStructure>>(out _customStructures);
			if (_customStructures == null) { _customStructures = Collections.EmptyCollection<CustomStructure>();} 
			reader.Read<ISSSequence<ExtendedProperty>>(out _extendedProperties);
			if (_extendedProperties == null) { _extendedProperties = Collections.EmptySequence<ExtendedProperty>();} 
			reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
			if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>();} 
		}
		#endregion
		#region Serialization
		/// <summary>
		///   Serializes the object to a binary serializer.
		/// </summary>
		/// <param name="writer">The serializer used to write the object.</param>
		public override void Serialize (IBinarySerializer writer)
		{
			// Base fields are written first, so a reader sees base data before this class's
			// fields.
			base.Serialize (writer);
			// Each field is written only when the writer accepts its metadata. Scalars are written
			// from the backing fields, in the same order the undo constructor reads them.
			if (writer.ShouldSerialize (CustomService.NamePropertyMetadata))
			{
				writer.Write (_name);
			}
			if (writer.ShouldSerialize (CustomService.DescriptionPropertyMetadata))
			{
				writer.Write (_description);
			}
			if (writer.ShouldSerialize (CustomService.ImagePropertyMetadata))
			{
				writer.Write (_image);
			}
			if (writer.ShouldSerialize (CustomService.CustomObjectImplKeyPropertyMetadata))
			{
				writer.Write (_customObjectImplKey);
			}
			if (writer.ShouldSerialize (CustomService.CreatedByPropertyMetadata))
			{
				writer.Write (_createdBy);
			}
			if (writer.ShouldSerialize (CustomService.LastModifiedByPropertyMetadata))
			{
				writer.Write (_lastModifiedBy);
			}
			if (writer.ShouldSerialize (CustomService.LastModifiedDatePropertyMetadata))
			{
				writer.Write (_lastModifiedDate);
			}
			if (writer.ShouldSerialize (CustomService.LastMergedByPropertyMetadata))
			{
				writer.Write (_lastMergedBy);
			}
			if (writer.ShouldSerialize (CustomService.LastMergedDatePropertyMetadata))
			{
				writer.Write (_lastMergedDate);
			}
			if (writer.ShouldSerialize (CustomService.FolderPropertyMetadata))
			{
				// The folder is written as an object reference, not as a nested copy.
				writer.Write (_folder);
			}
			if (writer.ShouldSerialize (CustomService.CustomPropertiesCollectionMetadata))
			{
				// Collections are written through their public properties rather than the backing
				// fields, typed by element.
				writer.Write<CustomProperty> (this.CustomProperties);
			}
			if (writer.ShouldSerialize (CustomService.CustomActionsCollectionMetadata))
			{
				writer.Write<CustomAction> (this.CustomActions);
			}
			if (writer.ShouldSerialize (CustomService.CustomActionFlowsCollectionMetadata))
			{
				writer.Write<CustomActionFlow> (this.CustomActionFlows);
			}
			if (writer.ShouldSerialize (CustomService.CustomCallbackFlowsCollectionMetadata))
			{
				writer.Write<CustomCallbackFlow> (this.CustomCallbackFlows);
			}
			if (writer.ShouldSerialize (CustomService.CustomStructuresCollectionMetadata))
			{
				writer.Write<CustomStructure> (this.CustomStructures);
			}
			if (writer.ShouldSerialize (CustomService.ExtendedPropertiesCollectionMetadata))
			{
				writer.Write<ExtendedProperty> (this.ExtendedProperties);
			}
			// Metadata is the last collection written, matching its position as the last read at
			// 882.
			if (writer.ShouldSerialize (CustomService.MetadataCollectionMetadata))
			{
				writer.Write<AbstractMetadata> (this.Metadata);
			}
					}
		#endregion
		#region ILoadedFromAttributesSupport Members

		/// <summary>
		///   Loads the partial object populated by this method call.
		/// </summary>
		/// <param name="loader">The loader that must be used for retrieving from the xml reader.</param>
		/// <remarks>
		///   This is for internal use only.
		/// </remarks>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			// The regular pass loads Name, Description, the audit fields and Folder. It reads
			// neither Image nor the implementation key; the key comes from
			// LoadCriticalPropertyAttributes.
			base.LoadPropertyAttributes (loader);
			this._name = loader.GetString (NamePropertyMetadata);
			this._description = loader.GetString (DescriptionPropertyMetadata);
			this._createdBy = loader.GetString (CreatedByPropertyMetadata);
			this._lastModifiedBy = loader.GetString (LastModifiedByPropertyMetadata);
			// Dates use GetDateTime with the same metadata keys Serialize checks.
			this._lastModifiedDate = loader.GetDateTime (LastModifiedDatePropertyMetadata);
			this._lastMergedBy = loader.GetString (LastMergedByPropertyMetadata);
			this._lastMergedDate = loader.GetDateTime (LastMergedDatePropertyMetadata);
			// The folder is resolved as a reference owned by this object, not read as a plain
			// value.
			this._folder = loader.LoadReference<AbstractModelFolder> (this, FolderPropertyMetadata);
			// Marks the object initialized directly, without running OnAfterInit's custom-property
			// sync or descriptor initialization.
			IsInitialized = true;
		}

		/// <summary>
		///   Loads critical property conditionals. Any property that will cause dependscy evaluations to fail
		///   should be conditionally deserialized here.
		/// </summary>
		/// <param name="loader">The loader for the Critical condition.</param>
		public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
		{
			// Per the method's own summary, this critical pass loads values that later dependency
			// evaluation needs; here that is only the implementation key, read as a Guid after the
			// base critical attributes.
			base.LoadCriticalPropertyAttributes (loader);
			this._customObjectImplKey = loader.GetGuid (CustomObjectImplKeyPropertyMetadata);
		}
		#endregion
}
}
