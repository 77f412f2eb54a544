/*
 * Holds ReferenceTheme's state and the static metadata that describes it. Each of the nine own
 * properties has a backing field and a getter/setter delegate pair over that field for undo
 * records. Each also has a PropertyMetadata that keys merging, serialization and update events,
 * and a descriptor built in the static constructor whose accessors go through the public
 * properties. The three child slots get their own delegate pairs and CollectionMetadata objects.
 * The static lists cache descriptor lists for all instances once they are first built.
 */
namespace ServiceStudio.Model.NewRuntime {

	partial class ReferenceTheme {

		// Fields

		private string _createdBy;
		/// <summary>
		/// The backing fields for the nine own properties, this one included, are returned by the
		/// getters as stored. Loading and deserializing write them directly, which skips string
		/// normalization, undo and update events. Edits made through the properties go through the
		/// Set methods instead.
		/// </summary>
		private string _lastModifiedBy;
		/// <summary>
		/// DateTime fields start at default(DateTime), the same default the descriptors report for
		/// these properties.
		/// </summary>
		private global::System.DateTime _lastModifiedDate;
		private string _lastMergedBy;
		private global::System.DateTime _lastMergedDate;
		/// <summary>
		/// The original key is loaded apart from the other attributes, in
		/// LoadCriticalPropertyAttributes. It is the one own property that ValidateProperties
		/// checks as mandatory.
		/// </summary>
		private global::BridaNia.ObjectKeys.ObjectKey _originalKey;
		private string _originalName;
		/// <summary>
		/// Both hash fields start at default(Guid), the same default their descriptors report.
		/// </summary>
		private global::System.Guid _fullSignatureHash;
		private global::System.Guid _compatibilitySignatureHash;

		/// <summary>
		/// Single-child slots where null means the child is absent; ChildCollectionIsEmpty tests
		/// them for null, and TryGetChildCollection wraps them as sequences of zero or one item.
		/// </summary>
		private ReferenceWebStyleSheet _styleSheet;
		private ReferenceInvisibleWebStyleSheet _invisibleStyleSheet;
		/// <summary>
		/// Starts as the collection from Collections.EmptyCollection. AddChild replaces it with
		/// whatever Collections.Initialize returns, and InitializeCollectionDuringLoad replaces it
		/// with a new collection. The deserializing constructor falls back to an empty one when the
		/// stream holds null.
		/// </summary>
		private global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues> _themeValues = Collections.EmptyCollection<ReferenceThemeValues>();

		/// <summary>
		/// Static caches shared by every ReferenceTheme: properties backs Properties,
		/// specificProperties backs SpecificPropertyCollection, and the other two back
		/// PropertyCollection. Each stays null until its getter first runs and is reused on every
		/// later call. Adding an own property means changing these lists as well as the
		/// per-instance members.
		/// </summary>
		private static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] properties;
		private static global::System.Collections.Generic.List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> specificProperties;
		private static global::System.Collections.Generic.List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
		private static global::System.Collections.Generic.List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> propertyCollection;

		// Properties

		/// <summary>
		/// Get metadata for CreatedBy
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, string> CreatedByPropertyDescriptor { get; private set; }

		/// <summary>
		/// Delegate pairs like this one give Undo.Operations.CreateChangeField direct access to the
		/// raw field. They skip the normalization, write lock and update event that the Set methods
		/// add around them.
		/// </summary>
		private static global::System.Func<ReferenceTheme, string> _createdByGetter = new global::System.Func<ReferenceTheme, string>(obj => obj._createdBy);
		private static global::System.Action<ReferenceTheme, string> _createdBySetter = new global::System.Action<ReferenceTheme, string>((obj, val) => obj._createdBy = val);
		/// <summary>
		/// Get metadata for LastModifiedBy
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, string> LastModifiedByPropertyDescriptor { get; private set; }

		private static global::System.Func<ReferenceTheme, string> _lastModifiedByGetter = new global::System.Func<ReferenceTheme, string>(obj => obj._lastModifiedBy);
		private static global::System.Action<ReferenceTheme, string> _lastModifiedBySetter = new global::System.Action<ReferenceTheme, string>((obj, val) => obj._lastModifiedBy = val);
		/// <summary>
		/// Get metadata for LastModifiedDate
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, global::System.DateTime> LastModifiedDatePropertyDescriptor { get; private set; }

		private static global::System.Func<ReferenceTheme, global::System.DateTime> _lastModifiedDateGetter = new global::System.Func<ReferenceTheme, global::System.DateTime>(obj => obj._lastModifiedDate);
		private static global::System.Action<ReferenceTheme, global::System.DateTime> _lastModifiedDateSetter = new global::System.Action<ReferenceTheme, global::System.DateTime>((obj, val) => obj._lastModifiedDate = val);
		/// <summary>
		/// Get metadata for LastMergedBy
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, string> LastMergedByPropertyDescriptor { get; private set; }

		private static global::System.Func<ReferenceTheme, string> _lastMergedByGetter = new global::System.Func<ReferenceTheme, string>(obj => obj._lastMergedBy);
		private static global::System.Action<ReferenceTheme, string> _lastMergedBySetter = new global::System.Action<ReferenceTheme, string>((obj, val) => obj._lastMergedBy = val);
		/// <summary>
		/// Get metadata for LastMergedDate
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, global::System.DateTime> LastMergedDatePropertyDescriptor { get; private set; }

		private static global::System.Func<ReferenceTheme, global::System.DateTime> _lastMergedDateGetter = new global::System.Func<ReferenceTheme, global::System.DateTime>(obj => obj._lastMergedDate);
		private static global::System.Action<ReferenceTheme, global::System.DateTime> _lastMergedDateSetter = new global::System.Action<ReferenceTheme, global::System.DateTime>((obj, val) => obj._lastMergedDate = val);
		/// <summary>
		/// Get metadata for OriginalKey
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, global::BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor { get; private set; }

		private static global::System.Func<ReferenceTheme, global::BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = new global::System.Func<ReferenceTheme, global::BridaNia.ObjectKeys.ObjectKey>(obj => obj._originalKey);
		private static global::System.Action<ReferenceTheme, global::BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = new global::System.Action<ReferenceTheme, global::BridaNia.ObjectKeys.ObjectKey>((obj, val) => obj._originalKey = val);
		/// <summary>
		/// Get metadata for OriginalName
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, string> OriginalNamePropertyDescriptor { get; private set; }

		private static global::System.Func<ReferenceTheme, string> _originalNameGetter = new global::System.Func<ReferenceTheme, string>(obj => obj._originalName);
		private static global::System.Action<ReferenceTheme, string> _originalNameSetter = new global::System.Action<ReferenceTheme, string>((obj, val) => obj._originalName = val);
		/// <summary>
		/// Get metadata for FullSignatureHash
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, global::System.Guid> FullSignatureHashPropertyDescriptor { get; private set; }

		private static global::System.Func<ReferenceTheme, global::System.Guid> _fullSignatureHashGetter = new global::System.Func<ReferenceTheme, global::System.Guid>(obj => obj._fullSignatureHash);
		private static global::System.Action<ReferenceTheme, global::System.Guid> _fullSignatureHashSetter = new global::System.Action<ReferenceTheme, global::System.Guid>((obj, val) => obj._fullSignatureHash = val);
		/// <summary>
		/// Get metadata for CompatibilitySignatureHash
		/// </summary>
		public static global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, global::System.Guid> CompatibilitySignatureHashPropertyDescriptor { get; private set; }

		private static global::System.Func<ReferenceTheme, global::System.Guid> _compatibilitySignatureHashGetter = new global::System.Func<ReferenceTheme, global::System.Guid>(obj => obj._compatibilitySignatureHash);
		private static global::System.Action<ReferenceTheme, global::System.Guid> _compatibilitySignatureHashSetter = new global::System.Action<ReferenceTheme, global::System.Guid>((obj, val) => obj._compatibilitySignatureHash = val);

		// Property metadata

		public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		/// <summary>
		/// These metadata objects, the CreatedBy one above included, are how Match.SkipProperty,
		/// OnPropertyUpdate, wasSet, the binary writer and the XML loader and saver identify each
		/// property. They are static readonly and shared by all instances.
		/// </summary>
		public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		/// <summary>
		/// OriginalKey's flag arguments differ from those of the audit fields above. It is the
		/// property validated as mandatory and loaded as a critical attribute.
		/// </summary>
		public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
		/// <summary>
		/// OriginalName's flag pattern differs from both the audit fields and OriginalKey.
		/// </summary>
		public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
		/// <summary>
		/// The two hash entries pass an empty second argument where the other properties repeat
		/// their name.
		/// </summary>
		public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
		public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

		// Children

		private static global::System.Func<ReferenceTheme, ReferenceWebStyleSheet> _styleSheetGetter = new global::System.Func<ReferenceTheme, ReferenceWebStyleSheet>(obj => obj._styleSheet);
		/// <summary>
		/// Getter/setter pairs for the three child slots, used by the private StyleSheet,
		/// InvisibleStyleSheet and ThemeValues setters when they record undo.
		/// </summary>
		private static global::System.Action<ReferenceTheme, ReferenceWebStyleSheet> _styleSheetSetter = new global::System.Action<ReferenceTheme, ReferenceWebStyleSheet>((obj, val) => obj._styleSheet = val);
		private static global::System.Func<ReferenceTheme, ReferenceInvisibleWebStyleSheet> _invisibleStyleSheetGetter = new global::System.Func<ReferenceTheme, ReferenceInvisibleWebStyleSheet>(obj => obj._invisibleStyleSheet);
		private static global::System.Action<ReferenceTheme, ReferenceInvisibleWebStyleSheet> _invisibleStyleSheetSetter = new global::System.Action<ReferenceTheme, ReferenceInvisibleWebStyleSheet>((obj, val) => obj._invisibleStyleSheet = val);
		/// <summary>
		/// This pair covers the collection reference itself, not its items. It comes into play only
		/// when ThemeValues is assigned a different collection instance.
		/// </summary>
		private static global::System.Func<ReferenceTheme, global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues>> _themeValuesGetter = new global::System.Func<ReferenceTheme, global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues>>(obj => obj._themeValues);
		private static global::System.Action<ReferenceTheme, global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues>> _themeValuesSetter = new global::System.Action<ReferenceTheme, global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues>>((obj, val) => obj._themeValues = val);

		// Collections

		/// <summary>
		/// Contains metadata for <see cref="StyleSheet"/>
		/// </summary>
		public static readonly global::ServiceStudio.Model.CollectionMetadata StyleSheetCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(
			global::BridaNia.Model.Implementation.CollectionIndex.StyleSheet,
			null,
			false,
			false,
			true,
			true,
			false,
			false,
			false,
			null,
			"Interface",
			false,
			typeof(ReferenceWebStyleSheet.Kind),
			false,
			true,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false
		);

		/// <summary>
		/// Contains metadata for <see cref="InvisibleStyleSheet"/>
		/// </summary>
		public static readonly global::ServiceStudio.Model.CollectionMetadata InvisibleStyleSheetCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(
			global::BridaNia.Model.Implementation.CollectionIndex.InvisibleStyleSheet,
			null,
			false,
			false,
			true,
			true,
			false,
			false,
			false,
			null,
			"Interface",
			false,
			typeof(ReferenceInvisibleWebStyleSheet.Kind),
			false,
			true,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false
		);

		/// <summary>
		/// Contains metadata for <see cref="ThemeValues"/>
		/// </summary>
		public static readonly global::ServiceStudio.Model.CollectionMetadata ThemeValuesCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(
			global::BridaNia.Model.Implementation.CollectionIndex.ThemeValues,
			null,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			null,
			"All",
			false,
			typeof(ReferenceThemeValues.Kind),
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false
		);

		/// <summary>
		/// Builds the nine descriptors after the static field initializers have run, so the
		/// metadata and delegate fields already exist. Each descriptor's accessors go through the
		/// public properties. An edit made through a descriptor therefore takes the Set path with
		/// normalization, undo and OnPropertyUpdate. Each metadata lambda returns the matching
		/// static PropertyMetadata whatever object it is given.
		/// </summary>
		static ReferenceTheme() {
			// The string descriptors report null as their default value, through the obj => null
			// lambda in their info.
			CreatedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceTheme>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => CreatedByPropertyMetadata,
				obj => obj.CreatedBy,
				(obj, val) => obj.CreatedBy = val,
				false);
			LastModifiedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceTheme>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => LastModifiedByPropertyMetadata,
				obj => obj.LastModifiedBy,
				(obj, val) => obj.LastModifiedBy = val,
				false);
			// The DateTime descriptors use their own descriptor type, default to
			// default(DateTime), and take no trailing flag, unlike the string descriptors.
			LastModifiedDatePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceTheme>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(global::System.DateTime), null),
				o => LastModifiedDatePropertyMetadata,
				obj => obj.LastModifiedDate,
				(obj, val) => obj.LastModifiedDate = val);
			LastMergedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceTheme>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => LastMergedByPropertyMetadata,
				obj => obj.LastMergedBy,
				(obj, val) => obj.LastMergedBy = val,
				false);
			LastMergedDatePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceTheme>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(global::System.DateTime), null),
				o => LastMergedDatePropertyMetadata,
				obj => obj.LastMergedDate,
				(obj, val) => obj.LastMergedDate = val);
			// OriginalKey uses the generic descriptor with PropertyType.Key, null as default, and
			// OriginalKey as both name and label.
			OriginalKeyPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, global::BridaNia.ObjectKeys.ObjectKey>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
				o => OriginalKeyPropertyMetadata,
				obj => obj.OriginalKey,
				(obj, val) => obj.OriginalKey = val);
			// OriginalName is typed as PropertyType.Name and labelled Original Name;
			// CustomizePropertiesOrder later places it after Name.
			OriginalNamePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceTheme>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Name, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
				o => OriginalNamePropertyMetadata,
				obj => obj.OriginalName,
				(obj, val) => obj.OriginalName = val,
				false);
			// The hash descriptors use the generic descriptor with PropertyType.Guid,
			// default(Guid) as default and the property name as label.
			FullSignatureHashPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, global::System.Guid>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(global::System.Guid), null),
				o => FullSignatureHashPropertyMetadata,
				obj => obj.FullSignatureHash,
				(obj, val) => obj.FullSignatureHash = val);
			// Differs from the FullSignatureHash descriptor only in name, label, metadata and
			// accessors.
			CompatibilitySignatureHashPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceTheme, global::System.Guid>(
				new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(global::System.Guid), null),
				o => CompatibilitySignatureHashPropertyMetadata,
				obj => obj.CompatibilitySignatureHash,
				(obj, val) => obj.CompatibilitySignatureHash = val);
		}
	}
}
