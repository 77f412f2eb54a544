/*
 * Holds the generated state of a ReferenceEntity model object: backing fields for its scalar
 * properties, attribute references and child collections, plus static metadata describing each
 * one. A write through a public setter stores the field and then calls OnPropertyUpdate with that
 * property's PropertyMetadata, so listeners learn which property changed. Each PropertyDescriptor
 * pairs a PropertyDescriptorInfo with a metadata lookup and with getter and setter lambdas that go
 * through the public properties, while the static raw-field delegates bypass those properties.
 * Static field initializers build the metadata and descriptors, and the static constructor then
 * assigns the delegates, all before any instance is created.
 */
using BridaNia.ObjectKeys;
using System.Resources;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using System.Linq;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using System;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Types;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using IDataSource = ServiceStudio.Model.Interfaces.IDataSource;
namespace ServiceStudio.Model {
	public sealed partial class ReferenceEntity : AbstractEntity, ServiceStudio.Model.Interfaces.ITopLevelReferenceElement, ITypeSignature, IRecordTypeSignature, IEntitySignature, IDataSource, BridaNia.Model.Logic.Aggregates.IDataSource, IServerEntitySignature, IClientEntitySignature, IStaticEntitySignature, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ICustomCommandTarget {

		/// <summary>
		/// <para>
		/// Hidden of the ReferenceEntity.
		/// </para>
		/// </summary>
		public bool Hidden
		{
			// The getters return the backing field directly, with no lazy creation or lookup, so a
			// property that was never assigned reads as its field's default: false for booleans,
			// null for strings and references, DateTime.MinValue for dates and Guid.Empty for
			// hashes.
			get
			{
				return _hidden;
			}
			set
			{
				// The plain setters from here on only store the value and raise the notification,
				// with no snapshot, validation or reference rewrite, and the notification fires
				// even when the value has not changed.
				_hidden = value;
				// The field is written before OnPropertyUpdate runs, so a handler that reads
				// Hidden during the notification already sees the new value; reversing the two
				// steps would show handlers the old value.
				OnPropertyUpdate(HiddenPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Original Show Tenant Identifier of the ReferenceEntity.
		/// </para>
		/// </summary>
		public bool OriginalShowTenantIdentifier
		{
			get
			{
				return _originalShowTenantIdentifier;
			}
			set
			{
				// Writing this flag changes only this field and raises only its own metadata; it
				// neither reads nor writes the tenant identifier metadata override declared
				// further down.
				_originalShowTenantIdentifier = value;
				OnPropertyUpdate(OriginalShowTenantIdentifierPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Logical Database of the ReferenceEntity.
		/// </para>
		/// </summary>
		public string LogicalDatabase
		{
			get
			{
				return _logicalDatabase;
			}
			set
			{
				// Any string is stored as given, including null and the empty string; this setter
				// does not check the value against anything.
				_logicalDatabase = value;
				OnPropertyUpdate(LogicalDatabasePropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Supports Nulls of the ReferenceEntity.
		/// </para>
		/// </summary>
		public bool SupportsNulls
		{
			get
			{
				return _supportsNulls;
			}
			set
			{
				// SupportsNulls gets the same metadata flags as LogicalDatabase and
				// SourceCodeExcluded; only its names differ.
				_supportsNulls = value;
				OnPropertyUpdate(SupportsNullsPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Has No Associated Source Code of the ReferenceEntity.
		/// </para>
		/// </summary>
		public bool SourceCodeExcluded
		{
			get
			{
				return _sourceCodeExcluded;
			}
			set
			{
				// The descriptor labels this flag "Has No Associated Source Code", matching the
				// summary above, while the metadata and descriptor keys both use
				// SourceCodeExcluded.
				_sourceCodeExcluded = value;
				OnPropertyUpdate(SourceCodeExcludedPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Created By of the ReferenceEntity.
		/// </para>
		/// </summary>
		public string CreatedBy
		{
			get
			{
				return _createdBy;
			}
			set
			{
				// Nothing keeps CreatedBy fixed once it is first set; a later assignment
				// overwrites it and raises the notification like any other property.
				_createdBy = value;
				OnPropertyUpdate(CreatedByPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Last Modified By of the ReferenceEntity.
		/// </para>
		/// </summary>
		public string LastModifiedBy
		{
			get
			{
				return _lastModifiedBy;
			}
			set
			{
				// Assigning LastModifiedBy does not touch LastModifiedDate, and the reverse holds
				// too; each of the pair is written by its own setter.
				_lastModifiedBy = value;
				OnPropertyUpdate(LastModifiedByPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Last Modified Date of the ReferenceEntity.
		/// </para>
		/// </summary>
		public DateTime LastModifiedDate
		{
			get
			{
				return _lastModifiedDate;
			}
			set
			{
				// The DateTime is stored unchanged, including its Kind; no conversion to UTC or
				// local time happens here, so dates written with different Kinds are kept as they
				// came.
				_lastModifiedDate = value;
				OnPropertyUpdate(LastModifiedDatePropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Last Merged By of the ReferenceEntity.
		/// </para>
		/// </summary>
		public string LastMergedBy
		{
			get
			{
				return _lastMergedBy;
			}
			set
			{
				// LastMergedBy and LastMergedDate are likewise independent, so setting one leaves
				// the other as it was.
				_lastMergedBy = value;
				OnPropertyUpdate(LastMergedByPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Last Merged Date of the ReferenceEntity.
		/// </para>
		/// </summary>
		public DateTime LastMergedDate
		{
			get
			{
				return _lastMergedDate;
			}
			set
			{
				// Until assigned this reads as default(DateTime), which is DateTime.MinValue.
				_lastMergedDate = value;
				OnPropertyUpdate(LastMergedDatePropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// OriginalKey of the ReferenceEntity.
		/// </para>
		/// </summary>
		public BridaNia.ObjectKeys.ObjectKey OriginalKey
		{
			get
			{
				return _originalKey;
			}
			set
			{
				// The key is stored as given, with no null check and no comparison against any
				// other key held by this entity.
				_originalKey = value;
				OnPropertyUpdate(OriginalKeyPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Original Name of the ReferenceEntity.
		/// </para>
		/// </summary>
		public string OriginalName
		{
			get
			{
				return _originalName;
			}
			set
			{
				// OriginalName and Name live in separate fields; assigning OriginalName neither
				// reads nor changes _name.
				_originalName = value;
				OnPropertyUpdate(OriginalNamePropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Full Signature Hash of the ReferenceEntity.
		/// </para>
		/// </summary>
		public System.Guid FullSignatureHash
		{
			get
			{
				return _fullSignatureHash;
			}
			set
			{
				// The setter does not compute the hash from the entity's attributes or other
				// state; the value changes only when a caller assigns it and reads as Guid.Empty
				// until then.
				_fullSignatureHash = value;
				OnPropertyUpdate(FullSignatureHashPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Compatibility Signature Hash of the ReferenceEntity.
		/// </para>
		/// </summary>
		public System.Guid CompatibilitySignatureHash
		{
			get
			{
				return _compatibilitySignatureHash;
			}
			set
			{
				// Independent of FullSignatureHash: setting one hash leaves the other untouched,
				// and each raises only its own metadata.
				_compatibilitySignatureHash = value;
				OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
			}
		}

		/// <summary>
		/// <para>
		/// Folder of the ReferenceEntity.
		/// </para>
		/// </summary>
		public AbstractModelFolder Folder
		{
			get
			{
				return _folder;
			}
			set
			{
				// This setter calls nothing on the old or the new folder; it only replaces the
				// reference and raises FolderPropertyMetadata, and null is stored like any other
				// value.
				_folder = value;
				OnPropertyUpdate(FolderPropertyMetadata);
			}
		}

		/// <summary>
		/// Name has a backing field and raw delegates here but no property body; the Name
		/// descriptor reads obj.Name and writes through SetName, not through _nameSetter.
		/// </summary>
		private string _name;
		/// <summary>
		/// Each backing field has a static getter and setter delegate pair, assigned once in the
		/// static constructor, so the field can be read and written without going through the
		/// property setter and its side effects.
		/// </summary>
		private static readonly System.Func<ReferenceEntity, string> _nameGetter;
		private static readonly System.Action<ReferenceEntity, string> _nameSetter;
		/// <summary>
		/// _identifier, _label, _orderBy and _isActive each hold one ReferenceEntityAttribute
		/// reference, or null while unset, and have no initializer.
		/// </summary>
		private ReferenceEntityAttribute _identifier;
		private static readonly System.Func<ReferenceEntity, ReferenceEntityAttribute> _identifierGetter;
		private static readonly System.Action<ReferenceEntity, ReferenceEntityAttribute> _identifierSetter;
		private ReferenceEntityAttribute _label;
		private static readonly System.Func<ReferenceEntity, ReferenceEntityAttribute> _labelGetter;
		private static readonly System.Action<ReferenceEntity, ReferenceEntityAttribute> _labelSetter;
		private ReferenceEntityAttribute _orderBy;
		private static readonly System.Func<ReferenceEntity, ReferenceEntityAttribute> _orderByGetter;
		private static readonly System.Action<ReferenceEntity, ReferenceEntityAttribute> _orderBySetter;
		private ReferenceEntityAttribute _isActive;
		private static readonly System.Func<ReferenceEntity, ReferenceEntityAttribute> _isActiveGetter;
		private static readonly System.Action<ReferenceEntity, ReferenceEntityAttribute> _isActiveSetter;
		/// <summary>
		/// The scalar fields from here on have no initializers, so a new instance holds language
		/// defaults until a property setter or a raw setter assigns them.
		/// </summary>
		private bool _hidden;
		private static readonly System.Func<ReferenceEntity, bool> _hiddenGetter;
		private static readonly System.Action<ReferenceEntity, bool> _hiddenSetter;
		private bool _originalShowTenantIdentifier;
		private static readonly System.Func<ReferenceEntity, bool> _originalShowTenantIdentifierGetter;
		private static readonly System.Action<ReferenceEntity, bool> _originalShowTenantIdentifierSetter;
		private string _logicalDatabase;
		private static readonly System.Func<ReferenceEntity, string> _logicalDatabaseGetter;
		private static readonly System.Action<ReferenceEntity, string> _logicalDatabaseSetter;
		private bool _supportsNulls;
		private static readonly System.Func<ReferenceEntity, bool> _supportsNullsGetter;
		private static readonly System.Action<ReferenceEntity, bool> _supportsNullsSetter;
		private bool _sourceCodeExcluded;
		private static readonly System.Func<ReferenceEntity, bool> _sourceCodeExcludedGetter;
		private static readonly System.Action<ReferenceEntity, bool> _sourceCodeExcludedSetter;
		private string _createdBy;
		private static readonly System.Func<ReferenceEntity, string> _createdByGetter;
		private static readonly System.Action<ReferenceEntity, string> _createdBySetter;
		private string _lastModifiedBy;
		private static readonly System.Func<ReferenceEntity, string> _lastModifiedByGetter;
		private static readonly System.Action<ReferenceEntity, string> _lastModifiedBySetter;
		private DateTime _lastModifiedDate;
		private static readonly System.Func<ReferenceEntity, DateTime> _lastModifiedDateGetter;
		private static readonly System.Action<ReferenceEntity, DateTime> _lastModifiedDateSetter;
		private string _lastMergedBy;
		private static readonly System.Func<ReferenceEntity, string> _lastMergedByGetter;
		private static readonly System.Action<ReferenceEntity, string> _lastMergedBySetter;
		private DateTime _lastMergedDate;
		private static readonly System.Func<ReferenceEntity, DateTime> _lastMergedDateGetter;
		private static readonly System.Action<ReferenceEntity, DateTime> _lastMergedDateSetter;
		private BridaNia.ObjectKeys.ObjectKey _originalKey;
		private static readonly System.Func<ReferenceEntity, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter;
		private static readonly System.Action<ReferenceEntity, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter;
		private string _originalName;
		private static readonly System.Func<ReferenceEntity, string> _originalNameGetter;
		private static readonly System.Action<ReferenceEntity, string> _originalNameSetter;
		private System.Guid _fullSignatureHash;
		private static readonly System.Func<ReferenceEntity, System.Guid> _fullSignatureHashGetter;
		private static readonly System.Action<ReferenceEntity, System.Guid> _fullSignatureHashSetter;
		private System.Guid _compatibilitySignatureHash;
		private static readonly System.Func<ReferenceEntity, System.Guid> _compatibilitySignatureHashGetter;
		private static readonly System.Action<ReferenceEntity, System.Guid> _compatibilitySignatureHashSetter;
		private AbstractModelFolder _folder;
		private static readonly System.Func<ReferenceEntity, AbstractModelFolder> _folderGetter;
		private static readonly System.Action<ReferenceEntity, AbstractModelFolder> _folderSetter;
		#region Static properties
		/// <summary>
		/// NamePropertyMetadata and OriginalKeyPropertyMetadata are public while the other metadata
		/// fields are private, so only these two can be read outside the class.
		/// </summary>
		public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
		/// <summary>
		/// Identifier, Label, OrderBy and IsActive set the arguments the tenant override fills from
		/// AffectsValidation and from AffectsCompilationInterface; Identifier alone also sets the
		/// twelfth argument, the one the override forces to false.
		/// </summary>
		private static readonly PropertyMetadata IdentifierPropertyMetadata = new PropertyMetadata("Identifier", "Identifier", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
		private static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata("Label", "Label", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
		private static readonly PropertyMetadata OrderByPropertyMetadata = new PropertyMetadata("OrderBy", "OrderBy", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
		private static readonly PropertyMetadata IsActivePropertyMetadata = new PropertyMetadata("IsActive", "IsActive", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
		/// <summary>
		/// Hidden sets the third argument, the eleventh (the one the tenant override forces to
		/// true) and the last boolean, which the override fills from ExcludeFromAutoDoc, and leaves
		/// the AffectsValidation position false.
		/// </summary>
		private static readonly PropertyMetadata HiddenPropertyMetadata = new PropertyMetadata("Hidden", "Hidden", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
		/// <summary>
		/// The tenant-identifier metadata copies every value from the AbstractEntity default except
		/// two positional arguments, which are forced to true and false; new fields added to
		/// PropertyMetadata must be copied here too, or the override will drift from the default.
		/// </summary>
		private static readonly PropertyMetadata ShowTenantIdentifierPropertyMetadataOverriden = new PropertyMetadata(AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.Name, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.DocName, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.DocSummary, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.DefaultValue, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.AffectsValidation, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.AffectsReferersValidation, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.AffectsRefererExpressionsTypes, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.AffectsScopeChildren, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.IsInfoOnly, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.AffectsCompilationInterface, true, false, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.IgnoreForDiff, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.IgnoreForMerge, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.IsUserState, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.IgnoreForFP, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.IncludeForDiff, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.ExcludeFromAutoDoc, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault.KindToCreateForEmptyProperty);
		/// <summary>
		/// Only the argument in the AffectsValidation position is true here; every other boolean,
		/// including the eleventh and twelfth, is false.
		/// </summary>
		public static readonly PropertyMetadata OriginalShowTenantIdentifierPropertyMetadata = new PropertyMetadata("OriginalShowTenantIdentifier", "OriginalShowTenantIdentifier", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		/// <summary>
		/// LogicalDatabase, SupportsNulls, SourceCodeExcluded, OriginalKey and OriginalName all set
		/// the twelfth argument, the position the tenant override forces to false, and leave the
		/// eleventh false.
		/// </summary>
		private static readonly PropertyMetadata LogicalDatabasePropertyMetadata = new PropertyMetadata("LogicalDatabase", "LogicalDatabase", false, string.Empty, false, false, false, false, false, false, false, true, false, false, false, false, false, false, null);
		/// <summary>
		/// The documentation name "SupportNulls" differs from the property name "SupportsNulls", so
		/// a lookup by one name will not match the other.
		/// </summary>
		private static readonly PropertyMetadata SupportsNullsPropertyMetadata = new PropertyMetadata("SupportsNulls", "SupportNulls", false, string.Empty, false, false, false, false, false, false, false, true, false, false, false, false, false, false, null);
		/// <summary>
		/// SourceCodeExcluded passes null as its documentation name, while the signature hashes
		/// pass an empty string.
		/// </summary>
		private static readonly PropertyMetadata SourceCodeExcludedPropertyMetadata = new PropertyMetadata("SourceCodeExcluded", null, false, string.Empty, false, false, false, false, false, false, false, true, false, false, false, false, false, false, null);
		/// <summary>
		/// CreatedBy and the last-modified and last-merged metadata share one pattern: the
		/// arguments the override fills from IsInfoOnly and IgnoreForDiff are true, along with the
		/// eleventh and the last boolean; CreatedBy differs from the other four only in its third
		/// argument, which the override fills from DocSummary.
		/// </summary>
		private static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		private static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		private static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		private static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		private static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		/// <summary>
		/// OriginalKey combines a true third argument with the AffectsValidation position, the
		/// twelfth argument and the last boolean.
		/// </summary>
		public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
		/// <summary>
		/// Among the metadata here, OriginalName shares the sixteenth argument, filled in the
		/// override from IgnoreForFP, only with NamePropertyMetadata.
		/// </summary>
		private static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, true, false, false, false, true, false, false, null);
		/// <summary>
		/// The two hash metadata set the eleventh argument and the last boolean, pass an empty
		/// documentation name, and differ only in their property name.
		/// </summary>
		private static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
		private static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
		/// <summary>
		/// Folder sets the third argument, the AffectsValidation position and the last boolean, the
		/// same as OriginalKey without the twelfth argument.
		/// </summary>
		private static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
		#endregion
		#region Static properties descriptors
		/// <summary>
		/// The Name descriptor writes through SetName instead of a property setter, and it is the
		/// only descriptor that casts NamePropertyDescriptor&lt;ReferenceEntity&gt; to the
		/// interface.
		/// </summary>
		public static PropertyDescriptor<ReferenceEntity, string> NamePropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, string>)new NamePropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.Name,"Name", "Name", null,null, false, false, false, true, true, false, false, (_) => null, null), (o) => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName(val));
		/// <summary>
		/// Only Identifier uses EntityIdentifierPropertyDescriptor; Label, OrderBy and IsActive use
		/// EntityAttributePropertyDescriptor, yet all four are given PropertyType.Identifier.
		/// </summary>
		public static EntityIdentifierPropertyDescriptor<ReferenceEntity, ReferenceEntityAttribute> IdentifierPropertyDescriptor { get; } = new EntityIdentifierPropertyDescriptor<ReferenceEntity, ReferenceEntityAttribute>(new PropertyDescriptorInfo(PropertyType.Identifier, "Identifier", "Identifier Attribute", null, null, false, false, false, true, false, true, false, (_) => null, null), (o) => IdentifierPropertyMetadata, (ReferenceEntity obj) => obj.Identifier, (ReferenceEntity obj, ReferenceEntityAttribute val) => obj.Identifier = val);
		/// <summary>
		/// The descriptor setters assign through the public properties, so an edit made through a
		/// descriptor still runs the snapshot, consistency check and reference rewrite.
		/// </summary>
		public static EntityAttributePropertyDescriptor<ReferenceEntity, ReferenceEntityAttribute> LabelPropertyDescriptor { get; } = new EntityAttributePropertyDescriptor<ReferenceEntity, ReferenceEntityAttribute>(new PropertyDescriptorInfo(PropertyType.Identifier, "Label", "Label Attribute", null, null, false, false, false, true, false, true, false, (_) => null, null), (o) => LabelPropertyMetadata, (ReferenceEntity obj) => obj.Label, (ReferenceEntity obj, ReferenceEntityAttribute val) => obj.Label = val);
		/// <summary>
		/// OrderBy and IsActive repeat the Label descriptor's flag pattern and differ only in
		/// names, metadata lookup and the property they route to.
		/// </summary>
		public static EntityAttributePropertyDescriptor<ReferenceEntity, ReferenceEntityAttribute> OrderByPropertyDescriptor { get; } = new EntityAttributePropertyDescriptor<ReferenceEntity, ReferenceEntityAttribute>(new PropertyDescriptorInfo(PropertyType.Identifier, "OrderBy", "Order By Attribute", null, null, false, false, false, true, false, true, false, (_) => null, null), (o) => OrderByPropertyMetadata, (ReferenceEntity obj) => obj.OrderBy, (ReferenceEntity obj, ReferenceEntityAttribute val) => obj.OrderBy = val);
		public static EntityAttributePropertyDescriptor<ReferenceEntity, ReferenceEntityAttribute> IsActivePropertyDescriptor { get; } = new EntityAttributePropertyDescriptor<ReferenceEntity, ReferenceEntityAttribute>(new PropertyDescriptorInfo(PropertyType.Identifier, "IsActive", "Is Active Attribute", null, null, false, false, false, true, false, true, false, (_) => null, null), (o) => IsActivePropertyMetadata, (ReferenceEntity obj) => obj.IsActive, (ReferenceEntity obj, ReferenceEntityAttribute val) => obj.IsActive = val);
		/// <summary>
		/// Every boolean flag in Hidden's PropertyDescriptorInfo is false and it has no category;
		/// the (o) =&gt; metadata lambda ignores its argument, so all instances get the same
		/// metadata object.
		/// </summary>
		public static PropertyDescriptor<ReferenceEntity, bool> HiddenPropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, bool>)new BooleanPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.Boolean, "Hidden", "Hidden", null, null, false, false, false, false, false, false, false, (_) => false, null), (o) => HiddenPropertyMetadata, (obj) => obj.Hidden, (obj, val) => obj.Hidden = val);
		/// <summary>
		/// OriginalShowTenantIdentifier, LogicalDatabase, SupportsNulls and SourceCodeExcluded are
		/// the descriptors placed in the "Advanced" category.
		/// </summary>
		public static PropertyDescriptor<ReferenceEntity, bool> OriginalShowTenantIdentifierPropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, bool>)new BooleanPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.Boolean, "OriginalShowTenantIdentifier", "Original Show Tenant Identifier", null, "Advanced", false, false, false, true, false, false, false, (_) => false, null), (o) => OriginalShowTenantIdentifierPropertyMetadata, (obj) => obj.OriginalShowTenantIdentifier, (obj, val) => obj.OriginalShowTenantIdentifier = val);
		/// <summary>
		/// Unlike the three boolean Advanced descriptors, LogicalDatabase sets the sixth flag of
		/// PropertyDescriptorInfo, as the attribute descriptors do; the trailing false is a
		/// StringPropertyDescriptor argument that the boolean descriptors do not take.
		/// </summary>
		public static PropertyDescriptor<ReferenceEntity, string> LogicalDatabasePropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, string>)new StringPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.String, "LogicalDatabase", "Logical Database", null, "Advanced", false, false, false, true, false, true, false, (_) => null, null), (o) => LogicalDatabasePropertyMetadata, (obj) => obj.LogicalDatabase, (obj, val) => obj.LogicalDatabase = val, false);
		public static PropertyDescriptor<ReferenceEntity, bool> SupportsNullsPropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, bool>)new BooleanPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.Boolean, "SupportsNulls", "Supports Nulls", null, "Advanced", false, false, false, true, false, false, false, (_) => false, null), (o) => SupportsNullsPropertyMetadata, (obj) => obj.SupportsNulls, (obj, val) => obj.SupportsNulls = val);
		public static PropertyDescriptor<ReferenceEntity, bool> SourceCodeExcludedPropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, bool>)new BooleanPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.Boolean, "SourceCodeExcluded", "Has No Associated Source Code", null, "Advanced", false, false, false, true, false, false, false, (_) => false, null), (o) => SourceCodeExcludedPropertyMetadata, (obj) => obj.SourceCodeExcluded, (obj, val) => obj.SourceCodeExcluded = val);
		/// <summary>
		/// CreatedBy and the last-modified and last-merged descriptors use dedicated PropertyType
		/// values instead of String or a date type, while their getters and setters still go
		/// through the plain properties above.
		/// </summary>
		public static PropertyDescriptor<ReferenceEntity, string> CreatedByPropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, string>)new StringPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null,null, false, false, false, false, false, true, false, (_) => null, null), (o) => CreatedByPropertyMetadata, (obj) => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
		public static PropertyDescriptor<ReferenceEntity, string> LastModifiedByPropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, string>)new StringPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null,null, false, false, false, false, false, true, false, (_) => null, null), (o) => LastModifiedByPropertyMetadata, (obj) => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
		/// <summary>
		/// The default factories give default(DateTime) for dates, default(Guid) for hashes, false
		/// for booleans and null for references and strings.
		/// </summary>
		public static PropertyDescriptor<ReferenceEntity, DateTime> LastModifiedDatePropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, DateTime>)new DateTimePropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null,null, false, false, false, false, false, true, false, (_) => default(DateTime), null), (o) => LastModifiedDatePropertyMetadata, (obj) => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
		public static PropertyDescriptor<ReferenceEntity, string> LastMergedByPropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, string>)new StringPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null,null, false, false, false, false, false, true, false, (_) => null, null), (o) => LastMergedByPropertyMetadata, (obj) => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
		public static PropertyDescriptor<ReferenceEntity, DateTime> LastMergedDatePropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, DateTime>)new DateTimePropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null,null, false, false, false, false, false, true, false, (_) => default(DateTime), null), (o) => LastMergedDatePropertyMetadata, (obj) => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
		/// <summary>
		/// OriginalKey and the two hash descriptors are built as plain PropertyDescriptor, with no
		/// specialised subclass and so no cast, and every flag in their PropertyDescriptorInfo is
		/// false.
		/// </summary>
		public static PropertyDescriptor<ReferenceEntity, ObjectKey> OriginalKeyPropertyDescriptor { get; } = new PropertyDescriptor<ReferenceEntity, ObjectKey>(new PropertyDescriptorInfo(PropertyType.ObjectKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, (_) => null, null), (o) => OriginalKeyPropertyMetadata, (ReferenceEntity obj) => obj.OriginalKey, (ReferenceEntity obj, ObjectKey val) => obj.OriginalKey = val);
		/// <summary>
		/// OriginalName's flag pattern matches the Name descriptor's, with the fourth and fifth
		/// flags true, but it writes through the plain OriginalName setter rather than SetName.
		/// </summary>
		public static PropertyDescriptor<ReferenceEntity, string> OriginalNamePropertyDescriptor { get; } = (PropertyDescriptor<ReferenceEntity, string>)new StringPropertyDescriptor<ReferenceEntity>(new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null,null, false, false, false, true, true, false, false, (_) => null, null), (o) => OriginalNamePropertyMetadata, (obj) => obj.OriginalName, (obj, val) => obj.OriginalName = val, false);
		public static PropertyDescriptor<ReferenceEntity, System.Guid> FullSignatureHashPropertyDescriptor { get; } = new PropertyDescriptor<ReferenceEntity, System.Guid>(new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, (_) => default(System.Guid), null), (o) => FullSignatureHashPropertyMetadata, (ReferenceEntity obj) => obj.FullSignatureHash, (ReferenceEntity obj, System.Guid val) => obj.FullSignatureHash = val);
		public static PropertyDescriptor<ReferenceEntity, System.Guid> CompatibilitySignatureHashPropertyDescriptor { get; } = new PropertyDescriptor<ReferenceEntity, System.Guid>(new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, (_) => default(System.Guid), null), (o) => CompatibilitySignatureHashPropertyMetadata, (ReferenceEntity obj) => obj.CompatibilitySignatureHash, (ReferenceEntity obj, System.Guid val) => obj.CompatibilitySignatureHash = val);
		/// <summary>
		/// Folder is also given PropertyType.Identifier, even though it holds a model folder and
		/// not an attribute.
		/// </summary>
		public static ModelObjectPropertyDescriptor<ReferenceEntity, AbstractModelFolder> FolderPropertyDescriptor { get; } = new ModelObjectPropertyDescriptor<ReferenceEntity, AbstractModelFolder>(new PropertyDescriptorInfo(PropertyType.Identifier, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (_) => null, null), (o) => FolderPropertyMetadata, (ReferenceEntity obj) => obj.Folder, (ReferenceEntity obj, AbstractModelFolder val) => obj.Folder = val);
		#endregion
		#region Collections Fields
		/// <summary>
		/// The collection fields start from Collections.EmptySequence or EmptyCollection rather
		/// than null, so reading them on a new entity gives an empty container without a null
		/// check.
		/// </summary>
		private ISSSequence<ReferenceEntityAttribute> _attributes = Collections.EmptySequence<ReferenceEntityAttribute>();
		private static readonly System.Func<ReferenceEntity, ISSSequence<ReferenceEntityAttribute>> _attributesGetter;
		private static readonly System.Action<ReferenceEntity, ISSSequence<ReferenceEntityAttribute>> _attributesSetter;
		/// <summary>
		/// Indices are held in an ISSCollection while attributes use an ISSSequence, and the
		/// metadata shows this collection under the name "Indexes" rather than the field name.
		/// </summary>
		private ISSCollection<ReferenceEntityIndex> _entityIndices = Collections.EmptyCollection<ReferenceEntityIndex>();
		private static readonly System.Func<ReferenceEntity, ISSCollection<ReferenceEntityIndex>> _entityIndicesGetter;
		private static readonly System.Action<ReferenceEntity, ISSCollection<ReferenceEntityIndex>> _entityIndicesSetter;
		/// <summary>
		/// _sampleRecord holds a single record and has no initializer, so unlike the three
		/// collection fields it is null until assigned.
		/// </summary>
		private ReferenceSampleRecord _sampleRecord;
		private static readonly System.Func<ReferenceEntity, ReferenceSampleRecord> _sampleRecordGetter;
		private static readonly System.Action<ReferenceEntity, ReferenceSampleRecord> _sampleRecordSetter;
		private ISSCollection<ReferenceStaticRecord> _staticRecords = Collections.EmptyCollection<ReferenceStaticRecord>();
		private static readonly System.Func<ReferenceEntity, ISSCollection<ReferenceStaticRecord>> _staticRecordsGetter;
		private static readonly System.Action<ReferenceEntity, ISSCollection<ReferenceStaticRecord>> _staticRecordsSetter;
		/// <summary>
		/// The collection index constants tie each collection to its slot in the serialized model,
		/// so changing or reusing one would make saved data map to the wrong collection.
		/// </summary>
		public static readonly CollectionMetadata AttributesCollectionMetadata = new CollectionMetadata(CollectionIndex.Attributes, "Attributes", false, false, true, false, true, true, false, null, "All", false, typeof(ReferenceEntityAttribute.Kind), true, false, false, true, false, true, false, false, false, false);
		/// <summary>
		/// Each collection metadata passes "All" and the Kind type nested in its element class;
		/// EntityIndices sets only the sixth boolean, which Attributes and StaticRecords also set
		/// but SampleRecord does not.
		/// </summary>
		public static readonly CollectionMetadata EntityIndicesCollectionMetadata = new CollectionMetadata(CollectionIndex.EntityIndices, "Indexes", false, false, false, false, false, true, false, null, "All", false, typeof(ReferenceEntityIndex.Kind), false, false, false, false, false, false, false, false, false, false);
		/// <summary>
		/// SampleRecord is registered with collection metadata and an empty name, even though its
		/// field holds a single ReferenceSampleRecord rather than a sequence.
		/// </summary>
		public static readonly CollectionMetadata SampleRecordCollectionMetadata = new CollectionMetadata(CollectionIndex.SampleRecord, "", false, false, true, true, false, false, false, null, "All", false, typeof(ReferenceSampleRecord.Kind), false, true, false, false, false, false, false, false, false, false);
		/// <summary>
		/// StaticRecords carries the extra "Records" string, which none of the other collections
		/// set.
		/// </summary>
		public static readonly CollectionMetadata StaticRecordsCollectionMetadata = new CollectionMetadata(CollectionIndex.StaticRecords, "StaticRecords", false, false, false, false, true, true, false, "Records", "All", false, typeof(ReferenceStaticRecord.Kind), true, false, false, false, false, true, false, false, false, false);
		#endregion
		#region Static constructor
		/// <summary>
		/// All delegates are assigned here, before any instance exists, because the fields are
		/// static readonly and can only be set in a static constructor; a pair that is not assigned
		/// stays null and fails when called.
		/// </summary>
		static ReferenceEntity() {
			// Each lambda uses only its parameter and captures nothing, so one delegate serves
			// every ReferenceEntity; passing a null obj throws NullReferenceException.
			_nameGetter = (ReferenceEntity obj) => obj._name;
			// The setter lambdas write the field only, with no OnPropertyUpdate call, so no change
			// notification follows a write made through them.
			_nameSetter = (obj, val) => obj._name = val;
			_identifierGetter = (ReferenceEntity obj) => obj._identifier;
			_identifierSetter = (obj, val) => obj._identifier = val;
			_labelGetter = (ReferenceEntity obj) => obj._label;
			_labelSetter = (obj, val) => obj._label = val;
			_orderByGetter = (ReferenceEntity obj) => obj._orderBy;
			_orderBySetter = (obj, val) => obj._orderBy = val;
			_isActiveGetter = (ReferenceEntity obj) => obj._isActive;
			_isActiveSetter = (obj, val) => obj._isActive = val;
			_hiddenGetter = (ReferenceEntity obj) => obj._hidden;
			_hiddenSetter = (obj, val) => obj._hidden = val;
			_originalShowTenantIdentifierGetter = (ReferenceEntity obj) => obj._originalShowTenantIdentifier;
			_originalShowTenantIdentifierSetter = (obj, val) => obj._originalShowTenantIdentifier = val;
			_logicalDatabaseGetter = (ReferenceEntity obj) => obj._logicalDatabase;
			_logicalDatabaseSetter = (obj, val) => obj._logicalDatabase = val;
			_supportsNullsGetter = (ReferenceEntity obj) => obj._supportsNulls;
			_supportsNullsSetter = (obj, val) => obj._supportsNulls = val;
			_sourceCodeExcludedGetter = (ReferenceEntity obj) => obj._sourceCodeExcluded;
			_sourceCodeExcludedSetter = (obj, val) => obj._sourceCodeExcluded = val;
			_createdByGetter = (ReferenceEntity obj) => obj._createdBy;
			_createdBySetter = (obj, val) => obj._createdBy = val;
			_lastModifiedByGetter = (ReferenceEntity obj) => obj._lastModifiedBy;
			_lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
			_lastModifiedDateGetter = (ReferenceEntity obj) => obj._lastModifiedDate;
			_lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
			_lastMergedByGetter = (ReferenceEntity obj) => obj._lastMergedBy;
			_lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
			_lastMergedDateGetter = (ReferenceEntity obj) => obj._lastMergedDate;
			_lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
			_originalKeyGetter = (ReferenceEntity obj) => obj._originalKey;
			_originalKeySetter = (obj, val) => obj._originalKey = val;
			_originalNameGetter = (ReferenceEntity obj) => obj._originalName;
			_originalNameSetter = (obj, val) => obj._originalName = val;
			_fullSignatureHashGetter = (ReferenceEntity obj) => obj._fullSignatureHash;
			_fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
			_compatibilitySignatureHashGetter = (ReferenceEntity obj) => obj._compatibilitySignatureHash;
			_compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;
			// _folderSetter replaces only the reference, as the Folder property does, but without
			// raising FolderPropertyMetadata.
			_folderGetter = (ReferenceEntity obj) => obj._folder;
			_folderSetter = (obj, val) => obj._folder = val;
			// The collection fields get the same getter and setter pairs as the scalar fields, so
			// they can be replaced wholesale.
			_attributesGetter = (ReferenceEntity obj) => obj._attributes;
			// _attributesSetter swaps the whole sequence object and can also store null, after
			// which _attributesGetter returns null rather than an empty sequence.
			_attributesSetter = (obj, val) => obj._attributes = val;
			_entityIndicesGetter = (ReferenceEntity obj) => obj._entityIndices;
			_entityIndicesSetter = (obj, val) => obj._entityIndices = val;
			_sampleRecordGetter = (ReferenceEntity obj) => obj._sampleRecord;
			// _sampleRecordSetter stores a single record or null, since this field is not a
			// collection.
			_sampleRecordSetter = (obj, val) => obj._sampleRecord = val;
			_staticRecordsGetter = (ReferenceEntity obj) => obj._staticRecords;
			_staticRecordsSetter = (obj, val) => obj._staticRecords = val;
		}
		#endregion
	}
}
