/*
 * Models a binary resource owned by an ESpace: its name, audit strings and dates, a public flag
 * and a child collection of metadata. It also holds the nested kind, conversion and scope classes
 * that connect it to the model framework. Each scalar setter runs the same steps: string values
 * are normalized first, then the value is compared, the write lock is taken, an undo field change
 * is recorded through static getter/setter delegates, the field is assigned and a property update
 * is raised, so edits, merges and undo share one path. Undo binary serialization, XML attributes
 * and merging each handle the same seven scalar properties in the same order, gated by their
 * metadata objects. RefreshState and InnerRefreshState react afterwards to Path, DeployAction and
 * Name changes by cleaning the path, stashing or restoring it, invalidating caches and reparsing
 * style sheets and referers.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using BridaNia.RuntimeCommon;
#pragma warning disable 0618
namespace ServiceStudio.Model
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;
	
	using SkiaSharp;
	using Common;
	using Import;
	using Verify;
	using BridaNia.MetaModel;
	using BridaNia.Model.Data;
    using BridaNia.Model.Internal;
    using BridaNia.Model.Implementation.Keys;
	using DragDrop;
	using Undo;
	using Properties;
	using CopyPaste;
	using Scope;
	using Merge;
	using ServiceStudio.Model.Interfaces;
	using PropertyDescriptors;
	using WeakReferences;
	using API.V1;
    using C5;
    using ServiceStudio.ModelFeatures;
    using PluginAPI.DragDrop;
    using PluginAPI.Model;
    using global::BridaNia.ObjectKeys;
    using Commands;
    using LightweightExpressions;
    using Serialization;
    using ServiceStudio.Framework.ModelFeatures.Extensions;
    using ServiceStudio.Model.PropertyDescriptors;
    using API;
    using ExpressionParser;
    
	
	public sealed partial class Resource : AbstractResource, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
		BridaNia.Model.Data.IResource, BridaNia.Model.Data.IResourceSignature,
		ServiceStudio.Model.Interfaces.IObjectWithWritableName, IParent<AbstractMetadata>
	{
		private string _name;
		private string _createdBy;
		private string _lastModifiedBy;
		private DateTime _lastModifiedDate;
		private string _lastMergedBy;
		private DateTime _lastMergedDate;
		private bool _public;
		/// <summary>
		/// Starts as a shared empty sequence; the constructors reset it, and AddChild or
		/// InitializeCollectionDuringLoad replace it with a real owned sequence.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// Per-instance cache of the full descriptor list, built on first read of Properties and
		/// never rebuilt.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static and shared by every Resource; built once on first read of
		/// SpecificPropertyCollection.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		/// <summary>
		/// Static; in this class it is only ever set to an empty list, so the combined collection
		/// equals the specific one before reordering.
		/// </summary>
		private static List<IPropertyDescriptor> inheritedProperties;
		/// <summary>
		/// Static combined list handed out by PropertyCollection to every instance; it is built
		/// inside the lock on the Resource type.
		/// </summary>
		private static List<IPropertyDescriptor> propertyCollection;
		#region Kind
		/// <summary>
		/// Singleton kind descriptor that tells the framework how to create, place, import and
		/// describe Resource objects.
		/// </summary>
		public sealed class Kind : AbstractResourceKind<Resource.Kind>
		{
			public override string TagName
			{
				get { return "Resource"; }
			}
			public override string DisplayName
			{
				get { return "Resource"; }
			}
			/// <summary>
			/// Loader and merge creation both use the key-only constructor, so no name is set and
			/// OnAfterInit does not run; fields arrive later from LoadPropertyAttributes or
			/// merging.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
			{ 
				return new Resource(key);
			}
			
			protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
			{ 
				return new Resource(key);
			}
			
			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{ 
				// A Resource may only be placed directly under an ESpace kind, and only if the
				// base rules also allow it.
				return BaseIsAllowedInKind(parentKind) && 
					(parentKind == AbstractObjectKind<ESpace.Kind>.Instance);
			}
			
			public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
			{ 
				// The base result wins; only when it is null does the referer resolve a top-level
				// reference or reference element from the original identifier through the
				// importer.
				return base.CreateReferenceOnImport(args) ?? 
					args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
			}
			
			protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
			{ 
				// Both the base kind data and the element's own ITopLevelReferenceableElement data
				// are written, base first.
				base.SetAdditionalData(self, additionalDataSetter, forReference);
				((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
			}
            
            public override bool IsCompilationUnit { get { return true; } }
            
            public override string DocName
            {
                get { return "Resource"; }
            }
            
            public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return (global::BridaNia.Model.Implementation.SoftwareUnitClass)208; }
            }
            
			public override IEnumerable<Triplet<string,bool,string>> RuntimeProperties
			{
				get
				{ 
					// Each triplet pairs a runtime property name with a flag and a type name; this
					// kind exposes two, URL as Text and Content as BinaryData.
					yield return Triplet.Create("URL", true,"Text");
					yield return Triplet.Create("Content", true,"BinaryData");
				}
			}
			
			public override IEnumerable<CollectionMetadata> Children
			{
				get
				{ 
					yield return MetadataCollectionMetadata; 
				}
			}
			
			public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> Properties
			{
				get
				{ 
					// Thirteen descriptor/metadata pairs, including Folder, Description,
					// DeployAction, Path, RuntimePath and Binary, which are not declared in this
					// file; the order here is the order the framework sees.
					yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor,
						FolderPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor,
						NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor,
						DescriptionPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)PublicPropertyDescriptor,
						PublicPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)DeployActionPropertyDescriptor,
						DeployActionPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)PathPropertyDescriptor,
						PathPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)RuntimePathPropertyDescriptor,
						RuntimePathPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)BinaryPropertyDescriptor,
						BinaryPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor,
						CreatedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor,
						LastModifiedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor,
						LastModifiedDatePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor,
						LastMergedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor,
						LastMergedDatePropertyMetadata);
				}
			}
		}
		#endregion
		
		#region IResource
		/// <summary>
		/// Explicit IResource members forward to the public properties, so interface callers get
		/// the same normalization, undo and notifications as direct callers.
		/// </summary>
		string BridaNia.Model.Data.IResource.CreatedBy
		{
			get { return CreatedBy; }
			set { CreatedBy = value; }
		}
		
		BridaNia.Model.Enumerations.DeployAction BridaNia.Model.Data.IResource.DeployAction
		{
			get { return (BridaNia.Model.Enumerations.DeployAction)DeployAction; }
			// A plain numeric cast between two DeployAction enums, so both enums must keep
			// matching underlying values for each member.
			set { DeployAction = (BridaNia.Model.Implementation.Enumerations.DeployAction)value; }
		}
		
		string BridaNia.Model.Data.IResource.Description
		{
			get { return Description; }
			set { Description = value; }
		}
		
		BridaNia.Model.IFolder BridaNia.Model.Data.IResource.Folder
		{
			get { return (BridaNia.Model.IFolder)Folder; }
			// TryCast converts the interface folder to the model folder type, using "Folder" as
			// the property name it reports.
			set { Folder = this.TryCast<AbstractModelFolder>(value, "Folder"); }
		}
		
		string BridaNia.Model.Data.IResource.LastMergedBy
		{
			get { return LastMergedBy; }
			set { LastMergedBy = value; }
		}
		
		DateTime BridaNia.Model.Data.IResource.LastMergedDate
		{
			get { return LastMergedDate; }
			set { LastMergedDate = value; }
		}
		
		string BridaNia.Model.Data.IResource.LastModifiedBy
		{
			get { return LastModifiedBy; }
			set { LastModifiedBy = value; }
		}
		
		DateTime BridaNia.Model.Data.IResource.LastModifiedDate
		{
			get { return LastModifiedDate; }
			set { LastModifiedDate = value; }
		}
		
		bool BridaNia.Model.Data.IResource.Public
		{
			get { return Public; }
			set { Public = value; }
		}
		
		string BridaNia.Model.Data.IResource.TargetDirectory
		{
			get { return Path; }
			// The interface's TargetDirectory is the model's Path, in both directions.
			set { Path = value; }
		}
		
		IEnumerable<string> BridaNia.Model.Data.IResource.TextResourcesIds
		{
			get { return GetTextResourcesIds(); }
		}
		
		BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Data.IResource.Metadata
		{
			get
			{
				// Wraps the live Metadata sequence through a getter, so the view follows later
				// replacements of _metadata instead of holding the sequence that existed when it
				// was created.
				return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
			}
		}
		
		IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Data.IResource.TextResources
		{
			get
			{
				// With no text resources container the result is an empty sequence rather than
				// null.
				IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
				return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
			}
		}
		
		T BridaNia.Model.Data.IResource.CreateMetadata<T>(string name, string managedBy)
		{
			// The metadata object is created under this resource with a null key and the given
			// name, and managedBy is passed as the one extra constructor argument.
			return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
		}
		
		void BridaNia.Model.Data.IResource.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
		{
			// The interface culture enum is turned into a CultureInfo before reaching the model's
			// translation method.
			CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
		}
		
		void BridaNia.Model.Data.IResource.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
		{
			CreateOrUpdateTranslationBehavior(id, behavior);
		}
		
		string BridaNia.Model.Data.IResourceSignature.CreatedBy
		{
			get { return CreatedBy; }
		}
		
		string BridaNia.Model.Data.IResourceSignature.LastMergedBy
		{
			get { return LastMergedBy; }
		}
		
		DateTime BridaNia.Model.Data.IResourceSignature.LastMergedDate
		{
			get { return LastMergedDate; }
		}
		
		string BridaNia.Model.Data.IResourceSignature.LastModifiedBy
		{
			get { return LastModifiedBy; }
		}
		
		DateTime BridaNia.Model.Data.IResourceSignature.LastModifiedDate
		{
			get { return LastModifiedDate; }
		}
		
		string BridaNia.Model.Data.IResourceSignature.Name
		{
			get { return Name; }
			// Goes through the public SetName, so the PropertyChanged path with name-clash
			// resolution applies.
			set { SetName(value); }
		}
		#endregion
		
		public sealed override AbstractResourceKind AbstractResourceKind
		{
			get { return AbstractResourceKind<Resource.Kind>.Instance; }
		}
		
		#region Name
		/// <summary>
		/// The static getter/setter pair lets the undo system read and restore _name without going
		/// through SetName, so undo replays raise no extra clash checks or hooks.
		/// </summary>
		static readonly Func<Resource, String> _nameGetter = (obj => obj._name);
		static readonly Action<Resource, String> _nameSetter = ((obj, val) => { obj._name = val; });
		/// <summary>
		/// Property metadata used as the key for notifications, serialization gating, merge
		/// skipping and XML attribute names.
		/// </summary>
		internal static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
			"Name",
			"Name",
			true,
			String.Empty,
			false, false, false, false, false, true, false, true, false, false, false, true, false, false,
			null);
		public sealed override String Name
		{
			get { return _name; }
		}
		
		/// <summary>
		/// Public edits always use SetReason.PropertyChanged, which turns on name-clash resolution.
		/// </summary>
		public void SetName(String value)
		{
			SetName(value, SetReason.PropertyChanged);
		}
		
		/// <summary>
		/// Shared by edits, merges, RefreshState and the constructors; the reason decides whether
		/// the name can be altered by clash resolution.
		/// </summary>
		private void SetName(String value, SetReason reason)
		{
			// Normalizing before the comparison means an input that normalizes to the current name
			// counts as no change and records nothing.
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (reason == SetReason.PropertyChanged)
			{
				// Only user-style changes resolve clashes, so NameClash can return a different
				// name; merges keep the foreign name as given.
				value = NameClash(this, value);
			}
			if (this._name != value)
			{
				EnterWriteLock();
				try
				{
					// The owner ESpace can turn off the before-change hook; when it is on, the
					// hook still sees the old Name, since _name is assigned afterwards.
					if (!OwnerESpace.SkipOnBeforeNameChange)
					{
						CallOnBeforeNameChange(Name, value, reason);
					}
					// The undo entry is created while _name still holds the old value, so undoing
					// restores that value through _nameSetter.
					Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					this._name = value;
					// The update is raised after the field is assigned and before the lock is
					// released.
					OnPropertyUpdate(NamePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion
		
		#region CreatedBy
		static readonly Func<Resource,String> _createdByGetter = (obj => obj._createdBy);
		static readonly Action<Resource,String> _createdBySetter = ((obj, val) => { obj._createdBy = val; });
		internal static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
			"CreatedBy",
			"CreatedBy",
			false,
			String.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null);
		public String CreatedBy
		{
			get { return _createdBy; }
			set { SetCreatedBy (value, SetReason.PropertyChanged); }
		}
		
		
		/// <summary>
		/// Same steps as SetName without clash resolution or hook; reason is not read here, so
		/// merges and edits behave alike.
		/// </summary>
		private void SetCreatedBy(String value, SetReason reason)
		{
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (this._createdBy != value)
			{
				EnterWriteLock();
				try
				{
					Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
					this._createdBy = value;
					OnPropertyUpdate(CreatedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion
		
		#region LastModifiedBy
		static readonly Func<Resource,String> _lastModifiedByGetter = (obj => obj._lastModifiedBy);
		static readonly Action<Resource,String> _lastModifiedBySetter = ((obj, val) => { obj._lastModifiedBy = val; });
		internal static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
			"LastModifiedBy",
			"LastModifiedBy",
			true,
			String.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null);
		public String LastModifiedBy
		{
			get { return _lastModifiedBy; }
			set { SetLastModifiedBy (value, SetReason.PropertyChanged); }
		}
		
		
		private void SetLastModifiedBy(String value, SetReason reason)
		{
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (this._lastModifiedBy != value)
			{
				EnterWriteLock();
				try
				{
					Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
					this._lastModifiedBy = value;
					OnPropertyUpdate(LastModifiedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion
		
		#region LastModifiedDate
		static readonly Func<Resource,DateTime> _lastModifiedDateGetter = (obj => obj._lastModifiedDate);
		static readonly Action<Resource,DateTime> _lastModifiedDateSetter = ((obj, val) => { obj._lastModifiedDate = val; });
		internal static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
			"LastModifiedDate",
			"LastModifiedDate",
			true,
			String.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null);
		public DateTime LastModifiedDate
		{
			get { return _lastModifiedDate; }
			set { SetLastModifiedDate (value, SetReason.PropertyChanged); }
		}
		
		
		/// <summary>
		/// DateTime values are compared and stored as given, with no normalization step.
		/// </summary>
		private void SetLastModifiedDate(DateTime value, SetReason reason)
		{
			if (this._lastModifiedDate != value)
			{
				EnterWriteLock();
				try
				{
					Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
					this._lastModifiedDate = value;
					OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion
		
		#region LastMergedBy
		static readonly Func<Resource,String> _lastMergedByGetter = (obj => obj._lastMergedBy);
		static readonly Action<Resource,String> _lastMergedBySetter = ((obj, val) => { obj._lastMergedBy = val; });
		internal static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
			"LastMergedBy",
			"LastMergedBy",
			true,
			String.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null);
		public String LastMergedBy
		{
			get { return _lastMergedBy; }
			set { SetLastMergedBy (value, SetReason.PropertyChanged); }
		}
		
		
		private void SetLastMergedBy(String value, SetReason reason)
		{
			value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (this._lastMergedBy != value)
			{
				EnterWriteLock();
				try
				{
					Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
					this._lastMergedBy = value;
					OnPropertyUpdate(LastMergedByPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion
		
		#region LastMergedDate
		static readonly Func<Resource,DateTime> _lastMergedDateGetter = (obj => obj._lastMergedDate);
		static readonly Action<Resource,DateTime> _lastMergedDateSetter = ((obj, val) => { obj._lastMergedDate = val; });
		internal static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
			"LastMergedDate",
			"LastMergedDate",
			true,
			String.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null);
		public DateTime LastMergedDate
		{
			get { return _lastMergedDate; }
			set { SetLastMergedDate (value, SetReason.PropertyChanged); }
		}
		
		
		private void SetLastMergedDate(DateTime value, SetReason reason)
		{
			if (this._lastMergedDate != value)
			{
				EnterWriteLock();
				try
				{
					Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
					this._lastMergedDate = value;
					OnPropertyUpdate(LastMergedDatePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion
		
		#region Public
		static readonly Func<Resource,Boolean> _publicGetter = (obj => obj._public);
		static readonly Action<Resource,Boolean> _publicSetter = ((obj, val) => { obj._public = val; });
		internal static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata(
			"Public",
			"Public",
			true,
			String.Empty,
			true, false, false, false, false, false, true, false, false, false, false, false, false, false,
			null);
		public Boolean Public
		{
			get { return _public; }
			set { SetPublic (value, SetReason.PropertyChanged); }
		}
		
		
		/// <summary>
		/// Boolean setter; a repeated value writes nothing and raises no update.
		/// </summary>
		private void SetPublic(Boolean value, SetReason reason)
		{
			if (this._public != value)
			{
				EnterWriteLock();
				try
				{
					Undo.Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
					this._public = value;
					OnPropertyUpdate(PublicPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion
		
		#region Metadata
		static readonly Func<Resource, ISSSequence<AbstractMetadata>> _metadataGetter = (obj => obj._metadata);
		static readonly Action<Resource, ISSSequence<AbstractMetadata>> _metadataSetter = ((obj, val) => { obj._metadata = val; });
		/// <summary>
		/// Collection metadata for the Metadata children, used as the key in collection
		/// notifications, serialization gating and child loading.
		/// </summary>
		internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
			CollectionIndex.Metadata,
			null,
			false, false, true, false, false, false, false,
			null,
			"All",
			false,
			typeof(AbstractMetadataKind),
			false, true, false, false, true, false, false, false, false, false);
		#endregion
		#region Properties
		#region Name
		/// <summary>
		/// The descriptor's setter calls SetName, so edits made through property grids get clash
		/// resolution and the before-change hook.
		/// </summary>
		public static readonly NamePropertyDescriptor<Resource> NamePropertyDescriptor =
			new NamePropertyDescriptor<Resource>(
				new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null),
				(o => NamePropertyMetadata),
				obj => obj.Name,
				(obj, val) => obj.SetName(val)
			);
		#endregion
		
		#region CreatedBy
		public static readonly StringPropertyDescriptor<Resource> CreatedByPropertyDescriptor =
			new StringPropertyDescriptor<Resource>(
				new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null),
				(o => CreatedByPropertyMetadata),
				obj => obj.CreatedBy,
				(obj, val) => obj.CreatedBy = val,
				false
			);
		#endregion
		
		#region LastModifiedBy
		public static readonly StringPropertyDescriptor<Resource> LastModifiedByPropertyDescriptor =
			new StringPropertyDescriptor<Resource>(
				new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null),
				(o => LastModifiedByPropertyMetadata),
				obj => obj.LastModifiedBy,
				(obj, val) => obj.LastModifiedBy = val,
				false
			);
		#endregion
		
		#region LastModifiedDate
		public static readonly DateTimePropertyDescriptor<Resource> LastModifiedDatePropertyDescriptor =
			new DateTimePropertyDescriptor<Resource>(
				new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime)),
				(o => LastModifiedDatePropertyMetadata),
				obj => obj.LastModifiedDate,
				(obj, val) => obj.LastModifiedDate = val
			);
		#endregion
		
		#region LastMergedBy
		public static readonly StringPropertyDescriptor<Resource> LastMergedByPropertyDescriptor =
			new StringPropertyDescriptor<Resource>(
				new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null),
				(o => LastMergedByPropertyMetadata),
				obj => obj.LastMergedBy,
				(obj, val) => obj.LastMergedBy = val,
				false
			);
		#endregion
		
		#region LastMergedDate
		public static readonly DateTimePropertyDescriptor<Resource> LastMergedDatePropertyDescriptor =
			new DateTimePropertyDescriptor<Resource>(
				new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime)),
				(o => LastMergedDatePropertyMetadata),
				obj => obj.LastMergedDate,
				(obj, val) => obj.LastMergedDate = val
			);
		#endregion
		
		#region Public
		public static readonly BooleanPropertyDescriptor<Resource> PublicPropertyDescriptor =
			new BooleanPropertyDescriptor<Resource>(
				new PropertyDescriptorInfo(PropertyType.Boolean, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => false, ModelFeatures.StrongDependency),
				(o => PublicPropertyMetadata),
				obj => obj.Public,
				(obj, val) => obj.Public = val
			);
		#endregion
		
		#region Metadata
		/// <summary>
		/// Read-only to outside code; replacement happens only inside this class, mainly from
		/// AddChild.
		/// </summary>
		public ISSSequence<AbstractMetadata> Metadata 
		{
			get { return _metadata; }
			
			// Records undo for the sequence swap but takes no write lock and raises no update;
			// callers such as AddChild raise the collection events themselves.
			private set
			{ 
				if (this._metadata != value)
				{
					Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					this._metadata = value;
				}
			}
		}
		
		/// <summary>
		/// After base ordering, the local Metadata order is merged with the matched foreign
		/// resource; ChildMoved is raised only when the merge reports that the order changed.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			// Match.ForeignObject must be a Resource here; any other type makes the cast throw
			// InvalidCastException.
			var matchResource = (Resource)Match.ForeignObject;
			if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(matchResource.Metadata))
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
			}
		}
		
    		
		#endregion
		#endregion
		
		#region ChildCollections
		/// <summary>
		/// TextResources is listed first, then Metadata; consumers that walk children see them in
		/// this order.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections 
		{
			get 
			{ 
				yield return TextResourcesCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
		}
		
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			// Only IIntermediateObject can live in Metadata; for any other type the method yields
			// nothing after running the type check. Because this is an iterator, that check runs
			// only when the result is enumerated.
			if (typeof(Type) == typeof(IIntermediateObject))
			{ 
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if (typeof(Type) == typeof(IIntermediateObject))
			{ 
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{ 
			if (collectionIndex == CollectionIndex.Metadata)
			{ 
				// Metadata accepts only metadata kinds that also allow this resource as their
				// parent; all other collections defer to the base.
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			else
			{ 
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}
		
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{ 
			if (collectionIndex == CollectionIndex.Metadata)
			{ 
				// Returns the field itself, even when it is still the shared empty sequence.
				return _metadata;
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}
		
		/// <summary>
		/// Prepares the Metadata collection before loaded children are added, sizing it by
		/// capacity.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
		{ 
			if (collectionIndex == CollectionIndex.Metadata)
			{ 
				// Which precondition is asserted depends on a feature flag: strict read-only, or
				// read-only unless the collection index may contain system objects.
				if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false)
				{
					_metadata.IsReadOnly.MustBeTrue();
				}
				else
				{
					(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				// An empty collection is simply replaced with a fresh sequence of the requested
				// capacity.
				if (_metadata.IsEmpty())
				{ 
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				}
				else
				{ 
					(_metadata.All(x => x.FromSystemStructure)).MustBeTrue();
					// Otherwise every existing item must come from the system structure; they are
					// carried over at the front. For example, two system items and capacity 5 give
					// a sequence of capacity 7 that starts with those two.
					var systemMetadata = _metadata;
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
					_metadata.AddAll(systemMetadata);
				}
				return; 
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}
		
		public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{ 
			if (collectionIndex == CollectionIndex.Metadata)
			{ 
				// Reads through the property, so the shared empty sequence reports empty.
				return Metadata.IsEmpty();
			}
			return base.ChildCollectionIsEmpty(collectionIndex);
		}
		
		/// <summary>
		/// Adds a metadata child inside the ESpace's scope-cache-affecting change, so scope caches
		/// see the change as one unit.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
				() => { 
				// Initialize turns the collection into this resource's own sequence before the
				// first add; the result goes through the undo-recording private setter.
				Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
				// AndCheckResult checks the add result, so a rejected child does not pass
				// silently.
				Metadata.Add(child).AndCheckResult();
			});
			// The after-added hook runs before the ChildCreated collection update.
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}
		
		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{ 
			// The index is taken before removal so OnAfterChildRemoved can report where the child
			// was; a child not in the collection fails the check here, before anything changes.
			var indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{ 
				Metadata.RemoveAt(indexInParent);
			});
			// For removals the collection update comes first and the after-removed hook second,
			// the reverse of AddChild.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}
		
		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			// A child's change is re-raised as a ChildUpdated update on the Metadata collection,
			// carrying the original metadata, its owner and the change-tracking flag.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		
		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{ 
			return MetadataCollectionMetadata;
		}
		
		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{ 
			return this.Metadata;
		}
		
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{ 
			// Any metadata kind maps to the Metadata collection; other kinds defer to the base.
			if (kind is AbstractMetadataKind)
			{ 
				return MetadataCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion
		
		#region CTORS
		/// <summary>
		/// Convenience overload that views the ESpace as an IParent of Resource.
		/// </summary>
		public Resource(ESpace parent, String name, byte[] binary) : this((IParent<Resource>)parent, name, binary){}

		public Resource(IParent<Resource> parent, String name, byte[] binary) : base(parent.AsAbstractObject, binary)
		{
			// The collection is reset before the name is set, so hooks fired by SetName see an
			// empty Metadata rather than a null one.
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try
			{
				// SetName and OnAfterInit run under one write lock, with name-clash resolution
				// since this is the PropertyChanged path.
				SetName(name);
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}
		
		/// <summary>
		/// Key-only constructor used by the kind for loading and merging; properties are filled in
		/// later.
		/// </summary>
		private Resource(global::BridaNia.ObjectKeys.ObjectKey key) : base(key)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		/// <summary>
		/// Same as the public constructor but with a caller-supplied object key.
		/// </summary>
		[ModelAPIConstructor]
		internal Resource(IParent<Resource> parent, global::BridaNia.ObjectKeys.ObjectKey key, String name, byte[] binary) : base(parent.AsAbstractObject, key, binary)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try
			{
				SetName(name);
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}
		
		/// <summary>
		/// Rebuilds a resource from undo data. The reads must keep the exact order of Serialize, so
		/// a new field added to one has to be added to the other at the same position.
		/// </summary>
		public Resource(IUndoDeserializer reader) : base(reader)
		{ 
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			reader.Read(out _name);
			reader.Read(out _createdBy);
			reader.Read(out _lastModifiedBy);
			reader.Read(out _lastModifiedDate);
			reader.Read(out _lastMergedBy);
			reader.Read(out _lastMergedDate);
			reader.Read(out _public);
			reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
			// A null sequence from the stream becomes the shared empty sequence, keeping Metadata
			// non-null.
			_metadata ??= Collections.EmptySequence<AbstractMetadata>();
		}
		
		/// <summary>
		/// Writes each field only if the writer asks for it, in the same order the undo constructor
		/// reads them.
		/// </summary>
		public override void Serialize(IBinarySerializer writer)
		{ 
			base.Serialize(writer);
			if (writer.ShouldSerialize(NamePropertyMetadata))
			{
				writer.Write(_name);
			}
			if (writer.ShouldSerialize(CreatedByPropertyMetadata))
			{
				writer.Write(_createdBy);
			}
			if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
			{
				writer.Write(_lastModifiedBy);
			}
			if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
			{
				writer.Write(_lastModifiedDate);
			}
			if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
			{
				writer.Write(_lastMergedBy);
			}
			if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
			{
				writer.Write(_lastMergedDate);
			}
			if (writer.ShouldSerialize(PublicPropertyMetadata))
			{
				writer.Write(_public);
			}
			if (writer.ShouldSerialize(MetadataCollectionMetadata))
			{
				writer.Write<AbstractMetadata>(this.Metadata);
			}
		}
		
		/// <summary>
		/// Assigns fields straight from XML attributes, bypassing the setters: no normalization,
		/// undo entries, clash resolution or notifications happen during load.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{ base.LoadPropertyAttributes(loader);
			_name = loader.GetString(NamePropertyMetadata);
			_createdBy = loader.GetString(CreatedByPropertyMetadata);
			_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
			_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
			_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
			_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
			_public = loader.GetBoolean(PublicPropertyMetadata);
		}
		
		/// <summary>
		/// Each attribute is written only if the saver decides it should be saved for this object
		/// and property.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{ 
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, NamePropertyMetadata))
			{ 
				saver.AddAttribute(NamePropertyMetadata, _name);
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
			if (saver.ShouldSave(this, PublicPropertyMetadata))
			{ 
				saver.AddAttribute(PublicPropertyMetadata, _public);
			}
		}
		
		/// <summary>
		/// Metadata children are loaded only when the loader asks for that collection;
		/// InitializeCollectionDuringLoad is the hook that sizes it.
		/// </summary>
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{ 
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(MetadataCollectionMetadata))
			{ 
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}
		}
		
		public override void SaveChildren(IXmlSerializer saver)
		{ 
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, MetadataCollectionMetadata))
			{ 
				// The current count is passed alongside the sequence so the saver knows how many
				// children to write.
				saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
			}
		}
		
		#endregion
		
		/// <summary>
		/// Name of the scope aggregator under which resources are grouped.
		/// </summary>
		public override string ParentAggregatorScopeEntry
		{
			get { return "Resources"; }
		}
		
		public sealed override void Execute(ParentDependentAction action)
		{
			// Dispatches the action with this object typed as Resource and its typed parent.
			action.Execute<Resource>(Parent, this);
		}
		
		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
		{ 
			// Double dispatch, so the visitor runs its Resource overload.
			visitor.Visit(this);
		}
		
		/// <summary>
		/// Hides the base Parent with a cast to ESpace; a parent of any other type makes the cast
		/// throw.
		/// </summary>
		new public ESpace Parent => (ESpace)GetParent();
		
		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{ 
			return visitor.OnEnter(this);
		}
		
		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}
		
		public bool HiddenWhenIndirectlyReferenced => false;

		/// <summary>
		/// Built once per instance: the base descriptors followed by this class's seven scalar
		/// descriptors, copied to an array.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties
		{
			get
			{ 
				if (properties == null)
				{
					properties = base.Properties.Concat(
						NamePropertyDescriptor,
						CreatedByPropertyDescriptor,
						LastModifiedByPropertyDescriptor,
						LastModifiedDatePropertyDescriptor,
						LastMergedByPropertyDescriptor,
						LastMergedDatePropertyDescriptor,
                        PublicPropertyDescriptor
					)
                        .ToArray();
				}
				return properties;
			}
		}
		
		/// <summary>
		/// Checks the seven own descriptors by name, in order, and falls back to the base for every
		/// other name, such as Path or Binary.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == NamePropertyDescriptor.Name)
			{
				return NamePropertyDescriptor;
			}
			if (name == CreatedByPropertyDescriptor.Name)
			{
				return CreatedByPropertyDescriptor;
			}
			if (name == LastModifiedByPropertyDescriptor.Name)
			{
				return LastModifiedByPropertyDescriptor;
			}
			if (name == LastModifiedDatePropertyDescriptor.Name)
			{
				return LastModifiedDatePropertyDescriptor;
			}
			if (name == LastMergedByPropertyDescriptor.Name)
			{
				return LastMergedByPropertyDescriptor;
			}
			if (name == LastMergedDatePropertyDescriptor.Name)
			{
				return LastMergedDatePropertyDescriptor;
			}
			if (name == PublicPropertyDescriptor.Name)
			{
				return PublicPropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}
		
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
		}
		
		/// <summary>
		/// After a merge, raises one property update for each of the seven properties the wasSet
		/// callback reports as set.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{ 
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(NamePropertyMetadata))
			{
				OnPropertyUpdate(NamePropertyMetadata);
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
			if (wasSet(PublicPropertyMetadata))
			{
				OnPropertyUpdate(PublicPropertyMetadata);
			}
		}
		
		/// <summary>
		/// For each property the match either marks it skipped, adding its metadata to
		/// skippedProperties, or copies the foreign value with SetReason.Merge. Merge reason means
		/// SetName skips clash resolution and keeps the foreign name.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			var matchResource = (Resource)Match.ForeignObject;
			if (Match.SkipProperty(NamePropertyMetadata))
			{
				skippedProperties.Add(NamePropertyMetadata);
			}
            else
            {
				SetName(matchResource.Name, SetReason.Merge);
			}
			if (Match.SkipProperty(CreatedByPropertyMetadata))
			{
				skippedProperties.Add(CreatedByPropertyMetadata);
			}
            else
            {
				SetCreatedBy(matchResource.CreatedBy, SetReason.Merge);
			}
			if (Match.SkipProperty(LastModifiedByPropertyMetadata))
			{
				skippedProperties.Add(LastModifiedByPropertyMetadata);
			}
            else
            {
				SetLastModifiedBy(matchResource.LastModifiedBy, SetReason.Merge);
			}
			if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
			{
				skippedProperties.Add(LastModifiedDatePropertyMetadata);
			}
            else
            {
				SetLastModifiedDate(matchResource.LastModifiedDate, SetReason.Merge);
			}
			if (Match.SkipProperty(LastMergedByPropertyMetadata))
			{
				skippedProperties.Add(LastMergedByPropertyMetadata);
			}
            else
            {
				SetLastMergedBy(matchResource.LastMergedBy, SetReason.Merge);
			}
			if (Match.SkipProperty(LastMergedDatePropertyMetadata))
			{
				skippedProperties.Add(LastMergedDatePropertyMetadata);
			}
            else
            {
				SetLastMergedDate(matchResource.LastMergedDate, SetReason.Merge);
			}
			if (Match.SkipProperty(PublicPropertyMetadata))
			{
				skippedProperties.Add(PublicPropertyMetadata);
			}
            else
            {
				SetPublic(matchResource.Public, SetReason.Merge);
			}
		}
		
		/// <summary>
		/// Resources are never excluded from scope, whatever the context or the property being
		/// edited.
		/// </summary>
		protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
		{ 
			return false;
		}

		/// <summary>
		/// Each call creates a new scope entry tied to the parent entry and context.
		/// </summary>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new ResourceScopeEntry(parent, context, this);
		}

		protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new ResourceScopeCache(this);
		}


		/// <summary>
		/// A resource must always have a name.
		/// </summary>
		bool IObjectWithWritableName.NameIsOptional => false;

		ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
		{
			get { return Resource.NamePropertyDescriptor; } 
		}
		
		

		#region UI
		/// <summary>
		/// Thirteen descriptors for property display, ending with a wrapper that shows the Metadata
		/// children; the list is static and built on the first read.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{ 
				return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> {
					NamePropertyDescriptor,
					DescriptionPropertyDescriptor,
					PublicPropertyDescriptor,
					DeployActionPropertyDescriptor,
					PathPropertyDescriptor,
					RuntimePathPropertyDescriptor,
					BinaryPropertyDescriptor,
					CreatedByPropertyDescriptor,
					LastModifiedByPropertyDescriptor,
					LastModifiedDatePropertyDescriptor,
					LastMergedByPropertyDescriptor,
					LastMergedDatePropertyDescriptor,
					new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
				});
			}
		}
		
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{ 
				// The lock serializes building of the static combined list, so concurrent first
				// reads do not each build one.
				lock (typeof(Resource))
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
						
						// Reordering is applied once, when the list is built; later reads return
						// the same list object.
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}
		#endregion

		protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
		{
			base.InnerAddModelFeaturesUsages(addUsage);
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata))
    		{
      			addUsage(ModelFeatures.ElementsMetadata, null);
      		}
		}

        
		/// <summary>
		/// The resource is named after the file part of the source path; for example
		/// "/imgs/logo.png" gives the name "logo.png", with the usual clash resolution.
		/// </summary>
		public static Resource Create(ESpace parent, byte[] binary, string originalPath)
		{
			return new Resource(parent, System.IO.Path.GetFileName(originalPath), binary);
		}

		public void ChangeResource(byte[] binary)
		{
			// Replaces the content through the Binary property, so its own setter logic applies.
			Binary = binary;
		}
		
		/// <summary>
		/// Runs after a refresh with the set of properties that changed, and keeps Name, Path and
		/// the caches consistent with them.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);

			if (wasSet(PathPropertyMetadata))
			{
				// Re-applies the current name through the PropertyChanged path, so clash
				// resolution and the before-change hook run again after a path change.
				SetName(Name);
				ForceViewRefresh(true); 
				InvalidateRuntimePath();
			}

			if (wasSet(DeployActionPropertyMetadata))
			{
				// Switching to Ignore stashes the current Path in previousPath and clears it;
				// switching to any other action restores the stashed path if it is non-empty.
				if (DeployAction == BridaNia.Model.Implementation.Enumerations.DeployAction.Ignore)
				{
					previousPath = Path;
					Path = null;
				}
				else
				{
					if (!previousPath.IsNullOrEmpty())
					{
						Path = previousPath;
					}

					// After restoring the path, the name-change handling is run again for the new
					// deployment state.
					OnAfterNameChange();
				}
				
				// Either way the ESpace's top-level scope caches and the resources aggregator's
				// children are invalidated, so scope lists reflect the new action.
				OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
				OwnerESpace.InvalidateAggregatorScopeEntryChildrenGeneration(ParentAggregatorScopeEntry);
			}
			if (wasSet(NamePropertyMetadata))
			{
				InvalidateRuntimePath();
				InvalidateSelfVerifyCache();
			}
			// Imported resources are made non-public when the owner's RuntimeKind equals the value
			// cast from 1.
			if (reason == RefreshReason.ImportedObject &&
				OwnerESpace.RuntimeKind == (BridaNia.MetaModel.Enumerations.RuntimeKind)1 &&
				Public)
			{
				Public = false;
			}
		}

		internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
		{
			// Path can only be edited while DeployAction is CopyToApplicationDir.
			if (prop == PathPropertyDescriptor)
			{
				return DeployAction != BridaNia.Model.Implementation.Enumerations.DeployAction.CopyToApplicationDir;
			}
			// With the feature flag off, DeployAction is read-only in library ESpaces and editable
			// everywhere else, and the base rules are not consulted.
			if (prop == DeployActionPropertyDescriptor && !ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.EnableDeployActionOnLibrariesForMigrations)
			{
				return OwnerESpace.IsLibraryEspace;
			}
			// && binds tighter than ||: read-only if the base says so, or if the strong-dependency
			// rule applies and the ESpace is not a library.
			return base.PropertyIsReadOnly(prop) || prop.IsReadOnlyInPropertiesWithStrongDependencies(this) && !OwnerESpace.IsLibraryEspace;
		}

		internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
		{
			if (prop == PublicPropertyDescriptor)
			{
				// Public is only shown when the owner ESpace reports IsNewRuntime.
				return OwnerESpace.IsNewRuntime;
			}
			if (prop == RuntimePathPropertyDescriptor || prop == PathPropertyDescriptor)
			{
				// Path and RuntimePath are hidden in library ESpaces.
				return !OwnerESpace.IsLibraryEspace;
			}
			return base.PropertyIsUserVisible(prop);
		}


		/// <summary>
		/// Holds the last Path seen when DeployAction became Ignore; it starts empty, so nothing is
		/// restored before a first Ignore.
		/// </summary>
		private string previousPath = "";
		public override string GetNameUsedInReference(AbstractObject referer)
		{
			// References use the "Resources." prefix followed by the scope name.
			return "Resources." + NameForScope;
		}

		/// <summary>
		/// Reparses the CSS expression of every style sheet in the owner ESpace, then invalidates
		/// the scope caches, verify cache and parent expressions of each referer.
		/// </summary>
		private void ReparseReferers()
		{
			OwnerESpace.GetAllChildrenOfType<WebStyleSheet>().Apply(styleSheet =>
				{
					var cssExpression = styleSheet.GetCssExpressionInUse();
					if (cssExpression != null)
					{
						cssExpression.Reparse();
					}
				});

			// Invalidate validation everywhere this resource is used.
			Referers.ToArray().Apply(r =>
			{
				r.InvalidateTopLevelScopeEntriesCaches();
				r.InvalidateSelfVerifyCache();
				r.GetParent().AsAbstractObject().InvalidateExpressions();
			});
		}


		protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
		{
			base.OnBeforeNameChange(oldName, newName, reason);
			// Skipped until the object is initialized or when the CSS object cache is not
			// available.
			if (isInitialized && OwnerESpace.IsCssObjectCacheAvailable)
			{
				OwnerESpace.InvalidateCssObjectsDictionaryCache();
				// Since this runs before _name is assigned, sheets are matched by the resource's
				// URLs as they stand before the rename and are then refreshed.
				OwnerESpace.GetAllChildrenOfType<WebStyleSheet>().Where(styleSheet =>
				{
					var urls = styleSheet.GetAllObjectsUrls();
					return urls.Contains(RuntimePath) || urls.Contains(this.GetReferenceableUrl());
				}).Apply(styleSheet => styleSheet.ForceViewRefresh());
			}
		}

		private static Regex invalidPathCharsRegex;
		/// <summary>
		/// Replaces each character that is invalid in a file name with "_", but keeps forward and
		/// back slashes so folder separators survive; null becomes empty.
		/// </summary>
		private static string FixPath(string path)
        {
	        // The regex is built lazily on the first call and reused; its character class is
	        // escaped, so characters such as ']' are matched literally.
	        invalidPathCharsRegex ??= new Regex("[" + Regex.Escape(System.IO.Path.GetInvalidFileNameChars()
		        .Where(c => c != '\\' && c != '/')
		        .StrCat()) + "]",
		        RegexOptions.Compiled);
	        
            // remove invalid characters
            return path != null ? invalidPathCharsRegex.Replace(path, "_") : string.Empty;
        }


		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);

			// The cleaned path is assigned only when it differs, so a valid path causes no extra
			// change or undo entry. For example, on a platform where ':' is invalid in file names,
			// "img/a:b.png" becomes "img/a_b.png".
			if (wasSet(PathPropertyMetadata))
			{
				var fixedPath = FixPath(Path);

				if (Path != fixedPath)
				{
					Path = fixedPath;
				}
			}

			// A change of Path or DeployAction changes the resource's URL, so every expression and
			// referer that might embed it is refreshed.
			if (wasSet(PathPropertyMetadata) || wasSet(DeployActionPropertyMetadata))
			{
				ReparseReferers();
			}
		}

		internal override void InnerVerify(Action<VerifyMessage> addMessage)
		{
			base.InnerVerify(addMessage);

			// An unused warning needs all three: no referers, DeployAction Ignore, and no
			// configuration using this name. A missing configuration object counts as not using
			// it.
			if (Referers.IsEmpty() && DeployAction == BridaNia.Model.Implementation.Enumerations.DeployAction.Ignore && !(OwnerESpace.EspaceConfigurations?.DoesConfigurationUsesResourceWithName(Name) ?? false))
			{
				addMessage(new VerifyMessage(this, VerifyMessageId.UnusedResource, this.DisplayName));
			}
		}


		/// <summary>
		/// The expression name is the relative URL path followed by the name.
		/// </summary>
		public override string NameForExpression => RelativeURLPath + Name;

		internal override void AddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
		{
			base.AddModelFeaturesUsages(addUsage);
			// Adds a strong-dependency usage for the Public property when
			// AddStrongDependencyUsageIfNeeded finds it needed.
			this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
		}

		#region FromResourceToReferenceResourceConversion
		/// <summary>
		/// Conversion that maps a Resource onto a ReferenceResource when importing as a
		/// referenceable element.
		/// </summary>
		public sealed class FromResourceToReferenceResourceConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromResourceToReferenceResourceConversion>
		{
			public override AbstractObjectKind SourceKind
			{
				get { return AbstractResourceKind<Resource.Kind>.Instance; }
			}

			public override AbstractObjectKind TargetKind
			{
				get { return AbstractResourceKind<ReferenceResource.Kind>.Instance; }
			}
		}
		#endregion

		#region FromResourceToReferenceConversion
		/// <summary>
		/// Conversion to a generic Reference that is presented as a ReferenceResource.
		/// </summary>
		public sealed class FromResourceToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromResourceToReferenceConversion>
		{
			public override AbstractObjectKind SourceKind
			{
				get { return AbstractResourceKind<Resource.Kind>.Instance; }
			}

			public override AbstractObjectKind TargetKind
			{
				get { return AbstractObjectKind<Reference.Kind>.Instance; }
			}

			public override AbstractObjectKind PerceivedTargetKind
			{
				get { return AbstractResourceKind<ReferenceResource.Kind>.Instance; }
			}

			/// <summary>
			/// Allowed when the base allows it and the source details are missing, the source
			/// ESpace has the same ESpaceType as the target's owner, or the source resource is not
			/// public. So a public resource from an ESpace of another type is refused.
			/// </summary>
			public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
			{
				var sourceAdditionalDataGetter = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
				var sourceESpace = sourceAdditionalDataGetter.GetSourceESpace();
				var sourceObject = sourceAdditionalDataGetter.GetSourceObject() as Resource;
				return base.IsAllowed(target, sourceAdditionalData) &&
					(sourceESpace == null || sourceObject == null || sourceESpace.ESpaceType == target.Object.OwnerESpace.ESpaceType || !sourceObject.Public);
			}
		}
		#endregion


		/// <summary>
		/// Scope cache that adds only the entries the base class adds.
		/// </summary>
		private class ResourceScopeCache : AbstractResourceScopeCache
		{
			private Resource Owner => (Resource)owner;

			public ResourceScopeCache(Resource owner) : base(owner)
			{ }

			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		/// <summary>
		/// Scope entry for a Resource; all behavior comes from the base entry.
		/// </summary>
		private class ResourceScopeEntry : AbstractResourceScopeEntry
		{
			private Resource Owner => (Resource)OwnerObject;

			public ResourceScopeEntry(ScopeEntry parent, AbstractObject context, Resource owner) : base(parent, context, owner)
			{}
		}

	}
}
#pragma warning restore 0618
