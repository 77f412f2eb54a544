/*
 * Models a read-only meta entity that may live only under an eSpace. It owns three child
 * collections of its own: ordered attributes, unordered static records and ordered metadata. Its
 * five properties are the name, the identifier attribute, two skip flags and the folder. Each one
 * is written through a private setter that takes the write lock, records a field change, updates
 * referer links for references and raises a property update. The undo constructor, the XML loaders
 * and savers, and the merge code read and write these same fields and collections. Whenever a
 * record or an attribute is added, every static record gets a value object for every attribute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
	public sealed partial class MetaEntity : AbstractEntity, IObjectWithWritableName, IObjectWithModelFolder,
		IParent<MetaEntityAttribute>, IParent<MetaStaticRecord>, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
	{
		/// <summary>
		/// Static and built lazily. It holds this class's own descriptors plus three
		/// child-collection wrappers, and every instance shares it.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		/// <summary>
		/// Static cache of the inherited and specific descriptors. PropertyCollection builds it
		/// once, under a lock on the type.
		/// </summary>
		private static List<IPropertyDescriptor> propertyCollection;
		/// <summary>
		/// Per-instance cache holding the base properties followed by this class's five
		/// descriptors. It is filled on the first read of Properties.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static list of base-class descriptors shown for this kind. UniqueId, IsDisabled,
		/// IsStaticEntity and IsClientEntity from the Kind property list are not part of it.
		/// </summary>
		private static List<IPropertyDescriptor> inheritedProperties;
		/// <summary>
		/// Kind descriptor. It fixes the tag name, the tree placement, which parent kinds are
		/// allowed and which child collections exist.
		/// </summary>
		public sealed class Kind : AbstractEntityKind<Kind>
		{
			public override String TagName { get { return "MetaEntity"; } }

			public override String DisplayName { get { return "Meta Entity"; } }

			public override bool ExcludeFromAutoDoc
			{
				get { return true; }
			}

			/// <summary>
			/// The loader factory and the merge factory both use the private key constructor. That
			/// constructor only sets empty collection placeholders, and the property values arrive
			/// later from LoadPropertyAttributes or MergeRegularProperties.
			/// </summary>
			[SuppressMessage("ServiceStudio.Verification", "RV1002:ReplaceMethodCall", Justification = "Needs to invoke the contructor that loads from reader.")]
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new MetaEntity(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new MetaEntity(key);
			}

			protected override String ESpaceTreeFolder
			{
				get { return "Meta Entities"; }
			}

			/// <summary>
			/// Objects of this kind appear under the "Tutorials" tab in the "Meta Entities" folder.
			/// GetESpaceTreeTabForObject ignores its argument and returns that same tab.
			/// </summary>
			public override String ESpaceTreeTab
			{
				get { return "Tutorials"; }
			}

			public override String GetESpaceTreeTabForObject(AbstractObject obj)
			{
				return ESpaceTreeTab;
			}

			/// <summary>
			/// Both the base check and an exact reference match with the ESpace kind instance are
			/// required. Any other parent kind is refused, even one the base would accept.
			/// </summary>
			public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
			{
				return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractObjectKind<ESpace.Kind>.Instance);
			}

			public override bool IsCompilationUnit
			{
				get { return false; }
			}

			public override bool StoresTextResources
			{
				get { return false; }
			}

			public override bool GenerateScriptingMetadata
			{
				get { return false; }
			}

			public override SoftwareUnitClass SoftwareUnitClass
			{
				get { return SoftwareUnitClass.MetaEntity; }
			}

			/// <summary>
			/// Property and metadata pairs for this kind, yielded lazily in a fixed order. Base
			/// identity and disabled flags come first, then the entity-level settings, then this
			/// class's own five properties, ending with Folder.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsStaticEntityPropertyDescriptor, AbstractEntity.IsStaticEntityPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.UpdateBehaviorPropertyDescriptor, AbstractEntity.UpdateBehaviorPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ExposeProcessEventsPropertyDescriptor, AbstractEntity.ExposeProcessEventsPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsMultitenantPropertyDescriptor, AbstractEntity.IsMultitenantPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ShowTenantIdentifierPropertyDescriptor, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.UseTranslationsPropertyDescriptor, AbstractEntity.UseTranslationsPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ExposeReadOnlyPropertyDescriptor, AbstractEntity.ExposeReadOnlyPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.PrettyNamePropertyDescriptor, AbstractEntity.PrettyNamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.PrettyNamePluralPropertyDescriptor, AbstractEntity.PrettyNamePluralPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsClientEntityPropertyDescriptor, AbstractEntity.IsClientEntityPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsRestrictedInQueriesPropertyDescriptor, AbstractEntity.IsRestrictedInQueriesPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IdentifierPropertyDescriptor, IdentifierPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SkipCompoundTypesPropertyDescriptor, SkipCompoundTypesPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SkipEntityActionsPropertyDescriptor, SkipEntityActionsPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
				}
			}

			/// <summary>
			/// This kind has no runtime properties, so an empty sequence is returned rather than
			/// null.
			/// </summary>
			public override IEnumerable<Triplet<String, bool, String>> RuntimeProperties
			{
				get { return Enumerable.Empty<Triplet<String, bool, String>>(); }
			}

			/// <summary>
			/// Six child collections. Only Attributes, StaticRecords and Metadata are backed by
			/// fields here; the other three reach the base through the default branches of the
			/// collection switches below.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children
			{
				get
				{
					yield return ViewDataCollectionMetadata;
					yield return EntityActionsCollectionMetadata;
					yield return IdentifierTypeCollectionMetadata;
					yield return AttributesCollectionMetadata;
					yield return StaticRecordsCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}
		}

		/// <summary>
		/// Returns the shared Kind singleton, so every instance reports the same kind object.
		/// </summary>
		public sealed override AbstractEntityKind AbstractEntityKind
		{
			get { return AbstractEntityKind<Kind>.Instance; }
		}

		#region Fields and metadata

		/// <summary>
		/// These backing fields are written through the Set* methods, the XML loader, the undo
		/// constructor and CleanupReferences. The three collection fields start as empty
		/// placeholders and are swapped for real collections on the first add or during load.
		/// </summary>
		private String _name;
		private MetaEntityAttribute _identifier;
		private Boolean _skipCompoundTypes;
		private Boolean _skipEntityActions;
		private AbstractModelFolder _folder;
		private ISSSequence<MetaEntityAttribute> _attributes = Collections.EmptySequence<MetaEntityAttribute>();
		private ISSCollection<MetaStaticRecord> _staticRecords = Collections.EmptyCollection<MetaStaticRecord>();
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

		/// <summary>
		/// Static accessor pairs passed to Operations.CreateChangeField, so a change record can
		/// read and write each private field of any instance without a per-instance closure.
		/// </summary>
		private static readonly Func<MetaEntity, String> _nameGetter = obj => obj._name;
		private static readonly Action<MetaEntity, String> _nameSetter = (obj, val) => obj._name = val;
		private static readonly Func<MetaEntity, MetaEntityAttribute> _identifierGetter = obj => obj._identifier;
		private static readonly Action<MetaEntity, MetaEntityAttribute> _identifierSetter = (obj, val) => obj._identifier = val;
		private static readonly Func<MetaEntity, Boolean> _skipCompoundTypesGetter = obj => obj._skipCompoundTypes;
		private static readonly Action<MetaEntity, Boolean> _skipCompoundTypesSetter = (obj, val) => obj._skipCompoundTypes = val;
		private static readonly Func<MetaEntity, Boolean> _skipEntityActionsGetter = obj => obj._skipEntityActions;
		private static readonly Action<MetaEntity, Boolean> _skipEntityActionsSetter = (obj, val) => obj._skipEntityActions = val;
		private static readonly Func<MetaEntity, AbstractModelFolder> _folderGetter = obj => obj._folder;
		private static readonly Action<MetaEntity, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;

		/// <summary>
		/// Metadata objects that ShouldSerialize, ShouldSave, Match.SkipProperty, wasSet and
		/// OnPropertyUpdate receive to pick out a property.
		/// </summary>
		public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
		public static readonly PropertyMetadata IdentifierPropertyMetadata = new PropertyMetadata("Identifier", "Identifier", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		public static readonly PropertyMetadata SkipCompoundTypesPropertyMetadata = new PropertyMetadata("SkipCompoundTypes", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
		public static readonly PropertyMetadata SkipEntityActionsPropertyMetadata = new PropertyMetadata("SkipEntityActions", null, false, "true", true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
		public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

		/// <summary>
		/// Accessors for the collection fields. The private collection setters use them when a
		/// whole collection reference is replaced.
		/// </summary>
		private static readonly Func<MetaEntity, ISSSequence<MetaEntityAttribute>> _attributesGetter = obj => obj._attributes;
		private static readonly Action<MetaEntity, ISSSequence<MetaEntityAttribute>> _attributesSetter = (obj, val) => obj._attributes = val;
		private static readonly Func<MetaEntity, ISSCollection<MetaStaticRecord>> _staticRecordsGetter = obj => obj._staticRecords;
		private static readonly Action<MetaEntity, ISSCollection<MetaStaticRecord>> _staticRecordsSetter = (obj, val) => obj._staticRecords = val;
		private static readonly Func<MetaEntity, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
		private static readonly Action<MetaEntity, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

		/// <summary>
		/// Binds each collection to its CollectionIndex and child kind type: MetaEntityAttribute
		/// for attributes, MetaStaticRecord for static records and AbstractMetadataKind for
		/// metadata.
		/// </summary>
		public static readonly CollectionMetadata AttributesCollectionMetadata = new CollectionMetadata(CollectionIndex.Attributes, "Attributes", false, false, true, false, true, true, false, null, "All", false, typeof(MetaEntityAttribute.Kind), true, false, false, false, false, true, false, false, false, false);
		public static readonly CollectionMetadata StaticRecordsCollectionMetadata = new CollectionMetadata(CollectionIndex.StaticRecords, null, false, false, false, false, true, true, false, "Records", "All", false, typeof(MetaStaticRecord.Kind), false, false, false, false, false, true, false, false, false, false);
		public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

		/// <summary>
		/// The name descriptor writes through SetName(value), so edits made through the descriptor
		/// run the clash check.
		/// </summary>
		public static readonly NamePropertyDescriptor<MetaEntity> NamePropertyDescriptor = new NamePropertyDescriptor<MetaEntity>(
			new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
			o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));

		/// <summary>
		/// The Identifier and Folder descriptors use the public setters. A write therefore
		/// registers this object as a referer of the new target and unregisters it from the old
		/// one.
		/// </summary>
		public static readonly ModelObjectPropertyDescriptor<MetaEntity, MetaEntityAttribute> IdentifierPropertyDescriptor = new ModelObjectPropertyDescriptor<MetaEntity, MetaEntityAttribute>(
			new PropertyDescriptorInfo(PropertyType.ObjectReference, "Identifier", "Identifier", null, null, false, false, false, true, true, true, false, obj => null, null),
			o => IdentifierPropertyMetadata, obj => obj.Identifier, (obj, val) => obj.Identifier = val);

		public static readonly BooleanPropertyDescriptor<MetaEntity> SkipCompoundTypesPropertyDescriptor = new BooleanPropertyDescriptor<MetaEntity>(
			new PropertyDescriptorInfo(PropertyType.Boolean, "SkipCompoundTypes", "SkipCompoundTypes", null, null, false, false, false, false, false, false, false, obj => false, null),
			o => SkipCompoundTypesPropertyMetadata, obj => obj.SkipCompoundTypes, (obj, val) => obj.SkipCompoundTypes = val);

		/// <summary>
		/// The default lambda reads SkipEntityActionsDefaultValue, which is always true. The
		/// SkipCompoundTypes descriptor's default lambda returns false instead.
		/// </summary>
		public static readonly BooleanPropertyDescriptor<MetaEntity> SkipEntityActionsPropertyDescriptor = new BooleanPropertyDescriptor<MetaEntity>(
			new PropertyDescriptorInfo(PropertyType.Boolean, "SkipEntityActions", "SkipEntityActions", null, null, false, false, false, false, false, false, false, obj => ((MetaEntity) obj).SkipEntityActionsDefaultValue, null),
			o => SkipEntityActionsPropertyMetadata, obj => obj.SkipEntityActions, (obj, val) => obj.SkipEntityActions = val);

		public static readonly ModelObjectPropertyDescriptor<MetaEntity, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<MetaEntity, AbstractModelFolder>(
			new PropertyDescriptorInfo(PropertyType.ObjectReference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
			o => FolderPropertyMetadata, obj => obj.Folder, (obj, val) => obj.Folder = val);

		#endregion

		#region Private members
		
		/// <summary>
		/// Central name writer. The value is normalised first and, for user edits only, passed
		/// through NameClash, which may return a different name. The result is compared with the
		/// stored name, so a value that normalises to the current name changes nothing and raises
		/// nothing.
		/// </summary>
		private void SetName(String value, SetReason reason)
		{
			value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
			
			// If the reason is a regular property change, validate the name
			// otherwise, the icon for example, is used just don't validate
			if (reason == SetReason.PropertyChanged)
			{
				value = NameClash(this, value);
			}

			if (_name != value)
			{	
				EnterWriteLock();
				try
				{
					// Runs inside the lock and before the field changes, receiving the old Name
					// and the new value. The eSpace can switch this callback off as a whole.
					if (!OwnerESpace.SkipOnBeforeNameChange)
						CallOnBeforeNameChange(Name, value, reason);

					// Recorded before the assignment, so the getter passed in still reads the
					// previous name. Putting this after the assignment would capture the new value
					// instead.
					Operations.CreateChangeField<MetaEntity, String>(
						this, MetaEntity._nameGetter,
						MetaEntity._nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					// Raised after the field is set and before the write lock is released.
					OnPropertyUpdate(NamePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Identifier writer. Unlike SetName it never validates, and an equal reference returns at
		/// once without locking. The new attribute gains this object as a referer before the old
		/// one loses it. A null on either side is skipped, so clearing the identifier only removes
		/// the old link.
		/// </summary>
		private void SetIdentifier(MetaEntityAttribute value, SetReason reason)
		{
			if (_identifier != value)
			{
				EnterWriteLock();
				try {
					MetaEntityAttribute previousValue = _identifier;
					Operations.CreateChangeField<MetaEntity, MetaEntityAttribute>(
						this, MetaEntity._identifierGetter,
						MetaEntity._identifierSetter, IdentifierPropertyDescriptor.PropertyCSharpType);
					_identifier = value;
					if (_identifier != null)
					{
						_identifier.AddReferer(this);
					}
					if (previousValue != null)
					{
						previousValue.RemoveReferer(this);
					}
					OnPropertyUpdate(IdentifierPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Plain flag writer: compare, lock, record the change, assign, notify. The reason argument
		/// is not used.
		/// </summary>
		private void SetSkipCompoundTypes(Boolean value, SetReason reason)
		{
			if (_skipCompoundTypes != value)
			{
				EnterWriteLock();
				try {
					Operations.CreateChangeField<MetaEntity, Boolean>(
						this, MetaEntity._skipCompoundTypesGetter,
						MetaEntity._skipCompoundTypesSetter, SkipCompoundTypesPropertyDescriptor.PropertyCSharpType);
					_skipCompoundTypes = value;
					OnPropertyUpdate(SkipCompoundTypesPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Same steps as SetSkipCompoundTypes. The constructor also calls this through the public
		/// property to apply the default.
		/// </summary>
		private void SetSkipEntityActions(Boolean value, SetReason reason)
		{
			if (_skipEntityActions != value)
			{
				EnterWriteLock();
				try {
					Operations.CreateChangeField<MetaEntity, Boolean>(
						this, MetaEntity._skipEntityActionsGetter,
						MetaEntity._skipEntityActionsSetter, SkipEntityActionsPropertyDescriptor.PropertyCSharpType);
					_skipEntityActions = value;
					OnPropertyUpdate(SkipEntityActionsPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Folder writer. For user edits, ValidateFolderChange may replace the requested folder
		/// through its ref parameter, after the equality test has already compared the requested
		/// value. Merge and reference replacement store the folder they are given as is. Referer
		/// links move from the old folder to the new one, as in SetIdentifier.
		/// </summary>
		private void SetFolder(AbstractModelFolder value, SetReason reason)
		{
			if (_folder != value)
			{
				EnterWriteLock();
				try {
					if (reason == SetReason.PropertyChanged)
					{
						ValidateFolderChange(ref value);
					}
					AbstractModelFolder previousValue = _folder;
					Operations.CreateChangeField<MetaEntity, AbstractModelFolder>(
						this, MetaEntity._folderGetter,
						MetaEntity._folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
					_folder = value;
					if (_folder != null)
					{
						_folder.AddReferer(this);
					}
					if (previousValue != null)
					{
						previousValue.RemoveReferer(this);
					}
					OnPropertyUpdate(FolderPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}

		#endregion

		/// <summary>
		/// Read-only from outside. Renames go through SetName, so the clash check and the
		/// before-change callback always apply to public writes.
		/// </summary>
		public sealed override String Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Public rename. It is always treated as a user change, so NameClash applies.
		/// </summary>
		public void SetName(String value)
		{
			this.SetName(value, SetReason.PropertyChanged);
		}

		public MetaEntityAttribute Identifier
		{
			get { return _identifier; }
			set { this.SetIdentifier(value, SetReason.PropertyChanged); }
		}

		public Boolean SkipCompoundTypes
		{
			get { return _skipCompoundTypes; }
			set { this.SetSkipCompoundTypes(value, SetReason.PropertyChanged); }
		}

		public Boolean SkipEntityActions
		{
			get { return _skipEntityActions; }
			set { this.SetSkipEntityActions(value, SetReason.PropertyChanged); }
		}

		public AbstractModelFolder Folder
		{
			get { return _folder; }
			set { this.SetFolder(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// Always true for every meta entity, whatever its state.
		/// </summary>
		public override Boolean IsReadOnly
		{
			get 
            { 
                Boolean readOnly = true;
                return readOnly;
            }
		}

		public override Boolean IsMetaObject
		{
			get { return true; }
		}

		public new ESpace Parent
		{
			get { return (ESpace)GetParent(); } // We can cast like this, because we never call SetParent/Move with other types.
		}

		/// <summary>
		/// Dispatches the action with the eSpace parent and this entity as arguments.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action)
		{
			action.Execute(Parent, this);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter(this);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}

		/// <summary>
		/// Built on the first read and then kept for the life of the instance. Lookups by name use
		/// GetPropertyByName rather than this list.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties
		{
			get 
			{
				if (properties == null)
					properties = base.Properties.Concat(new PropertyDescriptor[]{
						NamePropertyDescriptor,
						IdentifierPropertyDescriptor,
						SkipCompoundTypesPropertyDescriptor,
						SkipEntityActionsPropertyDescriptor,
						FolderPropertyDescriptor}).ToArray();
				return properties;
			}
		}
		
		/// <summary>
		/// Matches the five own descriptors by exact string before falling back to the base. An
		/// unknown name gets whatever the base returns.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(String name)
		{
			if (name == NamePropertyDescriptor.Name)
				return NamePropertyDescriptor;
			else if (name == IdentifierPropertyDescriptor.Name)
				return IdentifierPropertyDescriptor;
			else if (name == SkipCompoundTypesPropertyDescriptor.Name)
				return SkipCompoundTypesPropertyDescriptor;
			else if (name == SkipEntityActionsPropertyDescriptor.Name)
				return SkipEntityActionsPropertyDescriptor;
			else if (name == FolderPropertyDescriptor.Name)
				return FolderPropertyDescriptor;
			else
				return base.GetPropertyByName(name);
		}

		/// <summary>
		/// Adds no checks of its own; every message comes from the base.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
		}

		/// <summary>
		/// Maps a requested child type to the collections that could hold such an object anywhere
		/// below this entity. The test is exact type equality, not assignability, so a type that is
		/// not listed matches no case. The first match yields its collections and stops. When
		/// nothing matches, nothing is yielded and the type is passed to
		/// CheckIfTypeIsInTypesForESpaceElementSelector.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			if (typeof(Type) == typeof(AbstractActionSignature))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractAttribute))
			{
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractConstantDBType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractDatabaseType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractElementActionSignature))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractSerializableType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractURLSerializableType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractVariable))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AttributeReference))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AttributeSort))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(DataSetOperations.AddSource))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(DataSource))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(EntityIdentifierType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Filter))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IAction))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IDestination))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			// Types reachable through both view data and entity actions yield both collections,
			// view data first.
			if (typeof(Type) == typeof(IDownloadAndOpenTarget))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IExecuteActionTarget))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IExecuteScriptActionTarget))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IInputOrOutputParameter))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IInputParameter))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IInputParametersProvider))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			// Intermediate objects may sit below any of the six collections, so all six are
			// returned. The direct variant returns only Metadata for this type.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield return IdentifierTypeCollectionMetadata;
				yield return StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithCalculatedName))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithChangeTracking))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			// Objects with default values may sit in attributes or inside entity actions.
			// Directly, only Attributes holds them.
			if (typeof(Type) == typeof(IObjectWithDefaultValue))
			{
				yield return AttributesCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithDestinationProperty))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithLicensedCache))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithMetadata))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield return IdentifierTypeCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
			{
				yield return ViewDataCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithTypeProperty))
			{
				yield return AttributesCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			// Writable-name objects may live in view data, attributes, static records or entity
			// actions. Directly, only the first three hold them.
			if (typeof(Type) == typeof(IObjectWithWritableName))
			{
				yield return ViewDataCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return StaticRecordsCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IParameter))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IReferedByName))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield return IdentifierTypeCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IReferenceableElement))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IRefreshQueryTarget))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ITableOperation))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ITestableObject))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ITypeSuggestionsProvider))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IWatchable))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(JoinCondition))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			// An exact MetaEntityAttribute request resolves to Attributes alone.
			if (typeof(Type) == typeof(MetaEntityAttribute))
			{
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractContentNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractDataSet))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractQuery))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Variables.AbstractInputParameter))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			// Reached only when no case above has yielded.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		
		/// <summary>
		/// Same dispatch as GetCollectionsThatMayHaveChildrenOfType, limited to collections whose
		/// immediate children can be of the type. Several answers shrink: IObjectWithDefaultValue
		/// gives only Attributes here, against Attributes and EntityActions above.
		/// AbstractVariable, IParameter and similar types have no case here, so they yield nothing.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if (typeof(Type) == typeof(AbstractActionSignature))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractAttribute))
			{
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractConstantDBType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractDatabaseType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractElementActionSignature))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractSerializableType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(AbstractURLSerializableType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(EntityIdentifierType))
			{
				yield return IdentifierTypeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IAction))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IDestination))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IDownloadAndOpenTarget))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IExecuteActionTarget))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IExecuteScriptActionTarget))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
			{
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IInputParametersProvider))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield break;
			}
			// Only Metadata is returned here, while the indirect variant lists all six
			// collections.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithChangeTracking))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithDefaultValue))
			{
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithDestinationProperty))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithLicensedCache))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithMetadata))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield return IdentifierTypeCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
			{
				yield return ViewDataCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithTypeProperty))
			{
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IObjectWithWritableName))
			{
				yield return ViewDataCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IReferedByName))
			{
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield return IdentifierTypeCollectionMetadata;
				yield return AttributesCollectionMetadata;
				yield return StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IRefreshQueryTarget))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ITestableObject))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(ITypeSuggestionsProvider))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(IWatchable))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(MetaEntityAttribute))
			{
				yield return AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractContentNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractDataSet))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractQuery))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
			{
				yield return ViewDataCollectionMetadata;
				yield break;
			}
			// Reached only when no direct case has yielded.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		#region Collections and members management

		#region Collection Attributes

		/// <summary>
		/// The private setters are used only by the AddChild paths, to swap an empty placeholder
		/// for a real collection. Assigning the same instance again is skipped and records nothing.
		/// </summary>
		public ISSSequence<MetaEntityAttribute> Attributes
		{
			get { return _attributes; }
			private set
			{
				if (ReferenceEquals(_attributes, value) == false)
				{
					// Uses the overload without a property type, unlike the property setters.
					Operations.CreateChangeField<MetaEntity, ISSSequence<MetaEntityAttribute>>(
						this, _attributesGetter,
						_attributesSetter);
					_attributes = value;
				}
			}
		}

		public ISSCollection<MetaStaticRecord> StaticRecords
		{
			get { return _staticRecords; }
			private set
			{
				if (ReferenceEquals(_staticRecords, value) == false)
				{
					Operations.CreateChangeField<MetaEntity, ISSCollection<MetaStaticRecord>>(
						this, _staticRecordsGetter,
						_staticRecordsSetter);
					_staticRecords = value;
				}
			}
		}

		public ISSSequence<AbstractMetadata> Metadata
		{
			get { return _metadata; }
			private set
			{
				if (ReferenceEquals(_metadata, value) == false)
				{
					Operations.CreateChangeField<MetaEntity, ISSSequence<AbstractMetadata>>(
						this, _metadataGetter,
						_metadataSetter);
					_metadata = value;
				}
			}
		}

		#endregion Collection Attributes

		#region Merge

		/// <summary>
		/// Merges child order only for the two sequences, because StaticRecords is an unordered
		/// collection with no order to merge. A ChildMoved update is raised only when the property
		/// is not skipped, the collection is not null and MergeOrderWith reports a change.
		/// </summary>
		[SuppressMessage("ServiceStudio.Verification", "RV1010:DontCastMatchObjects", Justification = "Merging does not use interfaces, and ore C# feature")]
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			var foreignSelf = (MetaEntity) Match.ForeignObject;
			if (!Match.SkipProperty(CollectionIndex.Attributes) && (Attributes != null && Attributes.MergeOrderWith(foreignSelf.Attributes)))
				OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved);
			if (!Match.SkipProperty(CollectionIndex.Metadata) && (Metadata != null && Metadata.MergeOrderWith(foreignSelf.Metadata)))
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
		}

		#endregion Merge

		#region Child Collections

		/// <summary>
		/// Own collections come first, then the three handled by the base.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				yield return AttributesCollectionMetadata;
				yield return StaticRecordsCollectionMetadata;
				yield return MetadataCollectionMetadata;
				yield return ViewDataCollectionMetadata;
				yield return EntityActionsCollectionMetadata;
				yield return IdentifierTypeCollectionMetadata;
			}
		}

		/// <summary>
		/// Attributes and StaticRecords require the exact kind instance, while Metadata accepts any
		/// AbstractMetadataKind. All three also require the kind's own IsAllowedIn(this). Other
		/// indexes defer to the base.
		/// </summary>
		public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			switch (collectionIndex)
			{
				case CollectionIndex.Attributes:
				{
					return ReferenceEquals(childKind, MetaEntityAttribute.Kind.Instance) && childKind.IsAllowedIn(this);
				}
				case CollectionIndex.StaticRecords:
				{
					return ReferenceEquals(childKind, MetaStaticRecord.Kind.Instance) && childKind.IsAllowedIn(this);
				}
				case CollectionIndex.Metadata:
				{
					return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
				}
				default:
					return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}

		/// <summary>
		/// Returns the field itself, which may be an empty placeholder rather than null.
		/// skipUnloadedObjects is only passed on for collections handled by the base.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			switch (collectionIndex)
			{
				case CollectionIndex.Attributes:
				{
					return _attributes;
				}
				case CollectionIndex.StaticRecords:
				{
					return _staticRecords;
				}
				case CollectionIndex.Metadata:
				{
					return _metadata;
				}
				default:
					return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}

		/// <summary>
		/// Prepares a collection before capacity children are loaded into it. The current field
		/// must be read-only, unless the feature flag is on and the index may contain system
		/// objects. An empty field is replaced by a new collection of that capacity. A non-empty
		/// one is moved into a new collection sized for both: capacity 5 with 2 existing attributes
		/// gives capacity 7, and the two existing attributes come first.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
		{
			switch (collectionIndex)
			{
				case CollectionIndex.Attributes:
				{
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						_attributes.IsReadOnly.MustBeTrue();
					else
						(_attributes.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					// An empty field, placeholder or not, is simply replaced.
					if (Collections.IsEmpty(_attributes)) {
						_attributes = Collections.CreateSSSequence<MetaEntityAttribute>(this, AttributesCollectionMetadata, capacity);
						
					} else {
						// Asserts that every child already present comes from the system structure
						// before the children are carried over.
						_attributes.All(x => x.FromSystemStructure).MustBeTrue();
						var oldAttributes = _attributes;
						_attributes = Collections.CreateSSSequence<MetaEntityAttribute>(this, AttributesCollectionMetadata, capacity + oldAttributes.Count);
						_attributes.AddAll(oldAttributes);
					}

					break;
				}
				// Same steps as for attributes, for the unordered static records.
				case CollectionIndex.StaticRecords:
				{
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						_staticRecords.IsReadOnly.MustBeTrue();
					else
						(_staticRecords.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					if (Collections.IsEmpty(_staticRecords)) {
						_staticRecords = Collections.CreateSSCollection<MetaStaticRecord>(this, StaticRecordsCollectionMetadata, capacity);
						
					} else {
						_staticRecords.All(x => x.FromSystemStructure).MustBeTrue();
						var oldStaticRecords = _staticRecords;
						_staticRecords = Collections.CreateSSCollection<MetaStaticRecord>(this, StaticRecordsCollectionMetadata, capacity + oldStaticRecords.Count);
						_staticRecords.AddAll(oldStaticRecords);
					}

					break;
				}
				// Same steps as for attributes, for the metadata sequence.
				case CollectionIndex.Metadata:
				{
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						_metadata.IsReadOnly.MustBeTrue();
					else
						(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					if (Collections.IsEmpty(_metadata)) {
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
						
					} else {
						_metadata.All(x => x.FromSystemStructure).MustBeTrue();
						var oldMetadata = _metadata;
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
						_metadata.AddAll(oldMetadata);
					}

					break;
				}
				default:
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
					break;
			}
		}

		/// <summary>
		/// Goes through the public properties, which return the same fields. An empty placeholder
		/// counts as empty.
		/// </summary>
		public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
			switch (collectionIndex)
			{
				case CollectionIndex.Attributes:
				{
					return Collections.IsEmpty<MetaEntityAttribute>(Attributes);
				}
				case CollectionIndex.StaticRecords:
				{
					return Collections.IsEmpty<MetaStaticRecord>(StaticRecords);
				}
				case CollectionIndex.Metadata:
				{
					return Collections.IsEmpty<AbstractMetadata>(Metadata);
				}
				default:
					return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}

		#endregion

		#region MetaEntityAttribute operations

		/// <summary>
		/// Adds an attribute inside a change that affects scope caches. On first use,
		/// Collections.Initialize replaces the placeholder, and the add must succeed or
		/// AndCheckResult fails. Child-added handling runs before the collection update is raised
		/// with ChildCreated.
		/// </summary>
		void IParent<MetaEntityAttribute>.AddChild(MetaEntityAttribute child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				Attributes = Collections.Initialize(Attributes, this, AttributesCollectionMetadata);
				(Attributes.Add(child)).AndCheckResult();
			});
			
			OnAfterChildAdded(child);
			OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated);
		}


		/// <summary>
		/// The index is taken before removal so it can be reported afterwards. A child that is not
		/// present fails in AndCheckResult before anything changes. The collection update is raised
		/// before OnAfterChildRemoved.
		/// </summary>
		void IParent<MetaEntityAttribute>.RemoveChild(MetaEntityAttribute child)
		{
			Int32 indexInParent = Attributes.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				Attributes.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// A child change bubbles up as a ChildUpdated collection update, carrying the original
		/// change's metadata and owner.
		/// </summary>
		void IParent<MetaEntityAttribute>.OnChildUpdate(MetaEntityAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
		{
			OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<MetaEntityAttribute>.GetChildCollectionMetadata(MetaEntityAttribute child)
		{
			return AttributesCollectionMetadata;
		}

		ISSCollection<MetaEntityAttribute> IParent<MetaEntityAttribute>.GetChildCollection(MetaEntityAttribute child)
		{
			return Attributes;
		}

		#endregion

		#region MetaStaticRecord operations

		/// <summary>
		/// Same add sequence as for attributes, for the unordered record collection.
		/// </summary>
		void IParent<MetaStaticRecord>.AddChild(MetaStaticRecord child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				StaticRecords = Collections.Initialize(StaticRecords, this, StaticRecordsCollectionMetadata);
				(StaticRecords.Add(child)).AndCheckResult();
			});
			
			OnAfterChildAdded(child);
			OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildCreated);
		}


		/// <summary>
		/// Records are removed by reference from an unordered collection, so no index exists and -1
		/// is passed to OnAfterChildRemoved.
		/// </summary>
		void IParent<MetaStaticRecord>.RemoveChild(MetaStaticRecord child)
		{
			Int32 indexInParent =  -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				(StaticRecords.Remove(child)).AndCheckResult();
			});
			OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		void IParent<MetaStaticRecord>.OnChildUpdate(MetaStaticRecord child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
		{
			OnCollectionUpdate(StaticRecordsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<MetaStaticRecord>.GetChildCollectionMetadata(MetaStaticRecord child)
		{
			return StaticRecordsCollectionMetadata;
		}

		ISSCollection<MetaStaticRecord> IParent<MetaStaticRecord>.GetChildCollection(MetaStaticRecord child)
		{
			return StaticRecords;
		}

		#endregion

		#region AbstractMetadata operations

		/// <summary>
		/// Same add sequence for metadata children.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
				(Metadata.Add(child)).AndCheckResult();
			});
			
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}


		/// <summary>
		/// Metadata is ordered, so its removal reports the real index, as for attributes.
		/// </summary>
		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			Int32 indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				Metadata.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
		{
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{
			return Metadata;
		}

		#endregion

		/// <summary>
		/// Maps a kind to its collection with the same rules as AcceptsKindInCollection: exact
		/// instances for attributes and records, and any metadata kind for Metadata.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			if (ReferenceEquals(kind, MetaEntityAttribute.Kind.Instance))
			{
				return AttributesCollectionMetadata;
			}
			if (ReferenceEquals(kind, MetaStaticRecord.Kind.Instance))
			{
				return StaticRecordsCollectionMetadata;
			}
			if (kind is AbstractMetadataKind)
			{
				return MetadataCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}

		#endregion Collections and members management

		#region Serialization

		#region Default Properties

        /// <summary>
        /// Constant default for SkipEntityActions. Its property descriptor also uses it.
        /// </summary>
        public Boolean SkipEntityActionsDefaultValue
		{
			get { return true; }
		}
		
		/// <summary>
		/// The field starts false, so after construction the flag is always true. The write goes
		/// through the public setter and is recorded as a normal change.
		/// </summary>
		private void InitializeDefaultValues() {
            if (!SkipEntityActions)
                SkipEntityActions = SkipEntityActionsDefaultValue;
		}
		
		#endregion

		#region Constructors

		/// <summary>
		/// Passes the eSpace on as an IParent&lt;MetaEntity&gt;. Kind.IsAllowedInKind admits only
		/// eSpace parents.
		/// </summary>
		public MetaEntity(ESpace parent, String name, Boolean isStaticEntity, Boolean isClientEntity) : this((IParent<MetaEntity>) parent, name, isStaticEntity, isClientEntity)
		{
		}

		/// <summary>
		/// Creates a new entity under a parent, handing the static and client flags to the base.
		/// Collections are reset to placeholders. Then, under one write lock, the name is set with
		/// the clash check, the defaults are applied and OnAfterInit runs last, so it sees the
		/// final name and flags.
		/// </summary>
		public MetaEntity(IParent<MetaEntity> parent, String name, Boolean isStaticEntity, Boolean isClientEntity) : base(parent.AsAbstractObject, isStaticEntity, isClientEntity)
		{
            _attributes = Collections.EmptySequence<MetaEntityAttribute>();
            _staticRecords = Collections.EmptyCollection<MetaStaticRecord>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
		}

		/// <summary>
		/// Used by the kind's loader and merge factories. The fields keep their defaults until they
		/// are loaded or merged.
		/// </summary>
		private MetaEntity(ObjectKey key) : base(key)
		{
            _attributes = Collections.EmptySequence<MetaEntityAttribute>();
            _staticRecords = Collections.EmptyCollection<MetaStaticRecord>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            
		}

		/// <summary>
		/// Reads the fields in exactly the order Serialize writes them after the base data, so
		/// changing one side alone breaks undo. Collections read back as null become empty
		/// placeholders, so later iteration and Count never meet null. No referer links are
		/// registered here.
		/// </summary>
		public MetaEntity(IUndoDeserializer reader) : base(reader)
		{
            _attributes = Collections.EmptySequence<MetaEntityAttribute>();
            _staticRecords = Collections.EmptyCollection<MetaStaticRecord>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            
			reader.Read(out _name);
			reader.Read(out _identifier);
			reader.Read(out _skipCompoundTypes);
			reader.Read(out _skipEntityActions);
			reader.Read(out _folder);
			reader.Read(out _attributes);
			if (_attributes == null)
				_attributes = Collections.EmptySequence<MetaEntityAttribute>();
			reader.Read(out _staticRecords);
			if (_staticRecords == null)
				_staticRecords = Collections.EmptyCollection<MetaStaticRecord>();
			reader.Read(out _metadata);
			if (_metadata == null)
				_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		#endregion Constructors

        #region Serialization

		/// <summary>
		/// Writes each field only when the writer wants that metadata. The order must match the
		/// undo constructor. Collections are written through the public properties.
		/// </summary>
		public sealed override void Serialize(IBinarySerializer writer)
		{
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);
            if (writer.ShouldSerialize(IdentifierPropertyMetadata))
                writer.Write(_identifier);
            if (writer.ShouldSerialize(SkipCompoundTypesPropertyMetadata))
                writer.Write(_skipCompoundTypes);
            if (writer.ShouldSerialize(SkipEntityActionsPropertyMetadata))
                writer.Write(_skipEntityActions);
            if (writer.ShouldSerialize(FolderPropertyMetadata))
                writer.Write(_folder);
            if (writer.ShouldSerialize(AttributesCollectionMetadata))
                writer.Write(Attributes);
            if (writer.ShouldSerialize(StaticRecordsCollectionMetadata))
                writer.Write(StaticRecords);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(Metadata);
		}
        #endregion Serialization
		#region Attribute serialization methods
		/// <summary>
		/// Assigns the fields directly from the loaded attributes, without the Set* methods. No
		/// change records, events, clash checks or referer updates happen during this load.
		/// </summary>
		public sealed override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _identifier = loader.LoadReference<MetaEntityAttribute>(this, IdentifierPropertyMetadata);
            _skipCompoundTypes = loader.GetBoolean(SkipCompoundTypesPropertyMetadata);
            _skipEntityActions = loader.GetBoolean(SkipEntityActionsPropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

		/// <summary>
		/// References are written with SaveReference and plain values with AddAttribute, each only
		/// if ShouldSave agrees.
		/// </summary>
		public sealed override void SavePropertyAttributes(IXmlSerializer saver)
		{
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, _name);
            if (saver.ShouldSave(this, IdentifierPropertyMetadata))
                saver.SaveReference(this, IdentifierPropertyMetadata, null, _identifier);
            if (saver.ShouldSave(this, SkipCompoundTypesPropertyMetadata))
                saver.AddAttribute(SkipCompoundTypesPropertyMetadata, _skipCompoundTypes);
            if (saver.ShouldSave(this, SkipEntityActionsPropertyMetadata))
                saver.AddAttribute(SkipEntityActionsPropertyMetadata, _skipEntityActions);
            if (saver.ShouldSave(this, FolderPropertyMetadata))
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder);
        }
		#endregion

        #region Element serialization methods

		/// <summary>
		/// Loads the three own collections by index after the base ones, each only if the loader
		/// asks for it.
		/// </summary>
		protected sealed override void InnerLoadChildren(IXmlDeserializer loader)
		{
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(AttributesCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Attributes);
            if (loader.ShouldLoad(StaticRecordsCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.StaticRecords);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
		}
		/// <summary>
		/// Static records are saved sorted by Key because their collection has no order, which
		/// keeps the output stable between saves. Attributes and metadata keep their sequence
		/// order.
		/// </summary>
		public sealed override void SaveChildren(IXmlSerializer saver)
		{
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, AttributesCollectionMetadata))
                saver.SaveChildren<MetaEntityAttribute>(this, AttributesCollectionMetadata, Attributes, Attributes.Count);
            if (saver.ShouldSave(this, StaticRecordsCollectionMetadata))
                    saver.SaveChildren<MetaStaticRecord>(this, StaticRecordsCollectionMetadata,
                        this.StaticRecords.OrderBy(o => o.Key), this.StaticRecords.Count);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
		#endregion
        
		#region Object references

		/// <summary>
		/// This method traverses the object hierarchy and re-updates every object reference
		/// to refer to the correct object in the correct hierarchy tree. This method must be called only in the following situations:
		/// 1) After we detect that there are references to non-existing objects;
		/// 2) After all objects are loaded.
		/// Failing to call this method in situation 1) will result in unavailable features in the Service Studio since it is expecting
		/// objects which are not in the object hierarchy.
		/// Failing to call this method in situation 2) will result in incorrect behaviors since while all references are loaded, they
		/// might not be reattached to the correct object.
		/// This references scheme now exists so that it is possible to replace parts of the model hierarchy without having to delete and re-add
		/// every reference that pointed to that portion of the hierarchy.
		/// </summary>
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
		{
			// Only a field that currently holds previousObject is replaced. The as casts give null
			// when newObject is of another type, which clears the reference. The Set* methods,
			// called with ReferenceReplaced, move referer links and record a change but skip
			// folder validation.
			base.ReplaceReferences(previousObject, newObject);
			
			if (_identifier != null && ReferenceEquals(previousObject, _identifier))
			{
				MetaEntityAttribute newValue = newObject as MetaEntityAttribute;
				SetIdentifier(newValue, SetReason.ReferenceReplaced);
			}
			if (_folder != null && ReferenceEquals(previousObject, _folder))
			{
				AbstractModelFolder newValue = newObject as AbstractModelFolder;
				SetFolder(newValue, SetReason.ReferenceReplaced);
			}
		}


		[SuppressMessage("ServiceStudio.Verification", "RV1014:CallMethodInsteadOfProperty", Justification = "This is a clean up that does not need to be optimized during the loading, because it will be executed only in case of cycles.")]
		public override void CleanupReferences(AbstractObject previousObject)
		{
			// Allowed only with change tracking off, which MustBeFalse asserts. The fields are
			// cleared directly, so no change record, event or referer update happens.
			base.CleanupReferences(previousObject);
			OwnerESpace.TrackChanges.MustBeFalse();
			if (_identifier != null && ReferenceEquals(previousObject, _identifier))
			{
				_identifier = null;
			}
			if (_folder != null && ReferenceEquals(previousObject, _folder))
			{
				_folder = null;
			}
		}

		/// <summary>
		/// This method returns the collection of all the referenced objects of a given object.
		/// This is needed to resolve later when the model hierarchy is correctly created.
		/// </summary>
		public override IEnumerable<AbstractObject> ReferedObjects
		{
			// Yields the base references first, then Identifier and Folder, skipping nulls.
			get
			{
				foreach (AbstractObject abstractObject in base.ReferedObjects)
				{
					yield return abstractObject;
				}
				if (_identifier != null)
				{
					yield return _identifier;
				}
				if (_folder != null)
				{
					yield return _folder;
				}
			}
		}

		#endregion

		#region Merge

		/// <summary>
		/// After a merge, raises an update only for the properties the merge actually set, after
		/// the base events.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(NamePropertyMetadata))
				OnPropertyUpdate(NamePropertyMetadata);
			if (wasSet(IdentifierPropertyMetadata))
				OnPropertyUpdate(IdentifierPropertyMetadata);
			if (wasSet(SkipCompoundTypesPropertyMetadata))
				OnPropertyUpdate(SkipCompoundTypesPropertyMetadata);
			if (wasSet(SkipEntityActionsPropertyMetadata))
				OnPropertyUpdate(SkipEntityActionsPropertyMetadata);
			if (wasSet(FolderPropertyMetadata))
				OnPropertyUpdate(FolderPropertyMetadata);
		}

		[SuppressMessage("ServiceStudio.Verification", "RV1010:DontCastMatchObjects", Justification = "Merging does not use interfaces, and ore C# feature")]
		[SuppressMessage("ServiceStudio.Verification", "RV1014:CallMethodInsteadOfProperty", Justification = "This is performed when merging, so it needs to find the match and the foreign object.")]	
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			// For each own property, either adds it to skippedProperties when the match says to
			// skip it, or copies the foreign value with SetReason.Merge, which bypasses NameClash
			// and folder validation. Reference values are mapped to their local counterparts. A
			// null foreign value, or a mapped object that is a zombie, becomes null locally.
			base.MergeRegularProperties(skippedProperties);
			var foreignSelf = (MetaEntity) Match.ForeignObject;
			if (Match.SkipProperty(NamePropertyMetadata))
				skippedProperties.Add(NamePropertyMetadata);
			else
				SetName(foreignSelf.Name, SetReason.Merge);
			if (Match.SkipProperty(IdentifierPropertyMetadata))
				skippedProperties.Add(IdentifierPropertyMetadata);
			else {{
				MetaEntityAttribute foreignValue = foreignSelf.Identifier;
				MetaEntityAttribute newValue = foreignValue == null ? null : ((MetaEntityAttribute) MatchTree.ForeignToLocal(foreignValue));
				if (newValue != null && newValue.IsZombie)
					newValue = null;
				SetIdentifier(newValue, SetReason.Merge);
			}}
			if (Match.SkipProperty(SkipCompoundTypesPropertyMetadata))
				skippedProperties.Add(SkipCompoundTypesPropertyMetadata);
			else
				SetSkipCompoundTypes(foreignSelf.SkipCompoundTypes, SetReason.Merge);
			if (Match.SkipProperty(SkipEntityActionsPropertyMetadata))
				skippedProperties.Add(SkipEntityActionsPropertyMetadata);
			else
				SetSkipEntityActions(foreignSelf.SkipEntityActions, SetReason.Merge);
			if (Match.SkipProperty(FolderPropertyMetadata))
				skippedProperties.Add(FolderPropertyMetadata);
			else {{
				AbstractModelFolder foreignValue = foreignSelf.Folder;
				AbstractModelFolder newValue = foreignValue == null ? null : ((AbstractModelFolder) MatchTree.ForeignToLocal(foreignValue));
				if (newValue != null && newValue.IsZombie)
					newValue = null;
				SetFolder(newValue, SetReason.Merge);
			}}
		}

		#endregion

		#region Scope related

		#region Scope cache

		/// <summary>
		/// Adds no entries beyond those of the base.
		/// </summary>
		private class MetaEntityScopeCache : AbstractEntityScopeCache
		{
			private MetaEntity Owner { get { return (MetaEntity) owner; } }

			public MetaEntityScopeCache(MetaEntity owner) : base(owner)
			{
			}
			
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		#endregion

		#region Scope Entry

		/// <summary>
		/// Child scope entries are the base entries followed by the static records visible from the
		/// context.
		/// </summary>
		private class MetaEntityScopeEntry : AbstractEntityScopeEntry
		{
			private MetaEntity Owner { get { return (MetaEntity) OwnerObject; } }

			public MetaEntityScopeEntry(ScopeEntry parent, AbstractObject context, MetaEntity owner) : base(parent, context, owner) {}

			protected override IEnumerable<ScopeEntry> GetChildren()
			{
				return base.GetChildren().Concat(
					Owner.StaticRecords.VisibleScopeEntries(this, context));
			}
		}
		#endregion

		/// <summary>
		/// Each call builds a new scope entry. Top-level entries are cached through
		/// CreateTopLevelScopeEntriesCache.
		/// </summary>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new MetaEntityScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new MetaEntityScopeCache(this);
		}
		#endregion

		#region Model management

		/// <summary>
		/// After an import or a merge, the descriptors coerce the identifier and folder references
		/// through CoerceValueAndKeepPrevious. Other refresh reasons add nothing here.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
			{
				IdentifierPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}			
		}

		// User interface level information

		bool IObjectWithWritableName.NameIsOptional
		{
			get { return false; }
		}

		PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
		{
			get { return MetaEntity.NamePropertyDescriptor; }
		}

		IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
		{
			get { return MetaEntity.FolderPropertyMetadata; }
		}


		#endregion Model management

		#region User Interface Support

		/// <summary>
		/// Custom views show the entity under its folder, and with a null parent when it has no
		/// folder.
		/// </summary>
		public override AbstractObject CustomViewParent
		{
			get { return Folder; }
		}

		/// <summary>
		/// Prefixes the folder's display name and a backslash: folder "Setup" with base name
		/// "Country" gives "Setup\Country". Without a folder, the base name is returned unchanged.
		/// </summary>
		public override String GetDisplayNameUsedInReference(AbstractObject referer)
		{
			if (Folder != null)
			{
				return String.Format( "{0}\\{1}", Folder.DisplayName, base.GetDisplayNameUsedInReference(referer));
			}
			return base.GetDisplayNameUsedInReference(referer);
		}

		/// <summary>
		/// Built once, without a lock of its own. PropertyCollection calls it inside its lock.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get {
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>() {
						NamePropertyDescriptor, 
						IdentifierPropertyDescriptor, 
						SkipCompoundTypesPropertyDescriptor, 
						SkipEntityActionsPropertyDescriptor, 
						FolderPropertyDescriptor, 
						
							 new ChildrenWrapperPropertyDescriptor(CollectionIndex.Attributes, "Attributes"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.StaticRecords, "StaticRecords"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Built once per process under a lock on the type. The inherited descriptors come first,
		/// then the own ones and the child wrappers, and CustomizePropertiesOrder then reorders the
		/// combined list. Every instance shares the result.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				lock (typeof(MetaEntity))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>(){
							AbstractNamedRecord.DescriptionPropertyDescriptor,
							AbstractEntity.UpdateBehaviorPropertyDescriptor,
							AbstractEntity.ExposeProcessEventsPropertyDescriptor,
							AbstractEntity.IsMultitenantPropertyDescriptor,
							AbstractEntity.ShowTenantIdentifierPropertyDescriptor,
							AbstractEntity.UseTranslationsPropertyDescriptor,
							AbstractEntity.ExposeReadOnlyPropertyDescriptor,
							AbstractEntity.PrettyNamePropertyDescriptor,
							AbstractEntity.PrettyNamePluralPropertyDescriptor,
							AbstractEntity.IsRestrictedInQueriesPropertyDescriptor,
						};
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

		/// <summary>
		/// This method is called to invalidate the cache of the elements that may be using information related to the element itself (used mostly during verification)
		/// </summary>
		/// <param name="metadata">the metadata of the property or collection that changed</param>
		protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
		{
			base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
			// On an identifier change, human activities, wait activities and conditional starts
			// that use this entity as their event provider drop their self-verification cache.
			if (ReferenceEquals(metadata, IdentifierPropertyMetadata))
			{
				this.ReferersOfType<ProcessNodes.HumanActivity>().Where(e => ReferenceEquals(e.EventProvider, this)).Apply(o => o.InvalidateSelfVerifyCache());
				this.ReferersOfType<ProcessNodes.WaitActivity>().Where(e => ReferenceEquals(e.EventProvider, this)).Apply(o => o.InvalidateSelfVerifyCache());
				this.ReferersOfType<ProcessNodes.ConditionalStart>().Where(e => ReferenceEquals(e.EventProvider, this)).Apply(o => o.InvalidateSelfVerifyCache());
				// Combo boxes are found by scanning the whole eSpace rather than through referers,
				// and every one of them is invalidated.
				OwnerESpace.GetAllChildrenOfType<WebWidgets.ComboBox>().Apply(o => o.InvalidateSelfVerifyCache());
			}
			else
				if (ReferenceEquals(metadata, NamePropertyMetadata))
				{
					// On a name change, hashes of the direct children are invalidated, and the
					// same event-provider referers as above refresh their verification.
					this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					// Both content node families have their compilation and debugger hashes and
					// their compilation-interface hash invalidated, in separate passes.
					this.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.ReferersOfType<ProcessNodes.HumanActivity>().Where(e => ReferenceEquals(e.EventProvider, this)).Apply(o => o.InvalidateSelfVerifyCache());
					this.ReferersOfType<ProcessNodes.WaitActivity>().Where(e => ReferenceEquals(e.EventProvider, this)).Apply(o => o.InvalidateSelfVerifyCache());
					this.ReferersOfType<ProcessNodes.ConditionalStart>().Where(e => ReferenceEquals(e.EventProvider, this)).Apply(o => o.InvalidateSelfVerifyCache());
				}
		}
		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
		{
			// Adds one ElementsMetadata usage if any metadata child's kind has no model feature or
			// a feature other than ElementsMetadata. Children whose kind already reports
			// ElementsMetadata do not trigger it, and an empty collection adds nothing.
			base.InnerAddModelFeaturesUsages(addUsage);
			if (this.Metadata.Any(c => ((c.AbstractObjectKind.ModelFeature == null) || (c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))))
				addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
		}
		/// <summary>
		/// Meta entities expose no create or change actions and allow no event triggers.
		/// </summary>
		public override Boolean ExposeCreateAndChangeActions
		{
			get { return false; }
		}

		public override Boolean AllowEventTriggers
		{
			get { return false; }
		}

		#endregion User Interface Support

		#region Backwards compatibility
		/// <summary>
		/// These invert the skip flags. With SkipEntityActions at its default of true, entity
		/// actions are not needed unless the flag is cleared.
		/// </summary>
		internal override bool NeedsCompoundTypes
		{
			get { return !SkipCompoundTypes; }
		}
		protected override bool NeedsEntityActions
		{
			get { return !SkipEntityActions; }
		}
		#endregion

		public override PropertyDescriptor IdentifierAttributePropertyDescriptor
		{
			get { return IdentifierPropertyDescriptor; }
		}

		#region Upgrade
		/// <summary>
		/// When the refresh set IsStaticEntity and it is now false, the name is reapplied through
		/// the checked setter and the static records are stripped.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);
			if (wasSet(IsStaticEntityPropertyMetadata) && !IsStaticEntity)
			{
				SetName(Name);
				StripStaticRecords();
			}
		}
		#endregion Upgrade
				
		

		/// <summary>
		/// Keeps every static record paired with a value object for every attribute. When a record
		/// is created, every record is checked against each attribute. When an attribute is
		/// created, each record is checked against all attributes. With attributes A and B and a
		/// new record holding no values, two value objects are created.
		/// </summary>
		protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
		{
			base.OnAfterCollectionUpdate(collection, reason);

			if (reason == UpdateReason.ChildCreated)
			{
				if (ReferenceEquals(collection, StaticRecordsCollectionMetadata))
				{
					foreach (var attribute in Attributes)
					{
						// Copied to a local so the lambda captures this iteration's attribute.
						var attr = attribute;
						StaticRecords.Apply(record =>
							{
								if (!record.AttributeValues.Any(attrValue => ReferenceEquals(attr, attrValue.Attribute)))
								{
									// The new value object is not stored here, so its constructor,
									// given the record and the attribute, is what attaches it.
									new MetaStaticRecordAttributeValue(record, attr);
								}
							}
						);
					}
				}
				else
				{
					if (ReferenceEquals(collection, AttributesCollectionMetadata))
					{
						foreach (var record in StaticRecords)
						{
							Attributes.Apply(attr =>
								{
									if (!record.AttributeValues.Any(attributeValue => ReferenceEquals(attributeValue.Attribute, attr)))
									{
										new MetaStaticRecordAttributeValue(record, attr);
									}
								}
							);
						}
					}
				}
			}
				
		}

		/// <summary>
		/// Attributes of this entity are MetaEntityAttribute children added through IParent, and
		/// this factory always throws.
		/// </summary>
		protected override AbstractEntityAttribute CreateAttribute(LocalKeyValue key, String name)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// The entity-attribute view is always empty. GetAttributes returns the meta attributes
		/// instead.
		/// </summary>
		public override IEnumerable<AbstractEntityAttribute> EntityAttributes
		{
			get { return Enumerable.Empty<AbstractEntityAttribute>(); }
		}

		public override IEnumerable<AbstractAttribute> GetAttributes()
		{
			return Attributes.Cast<AbstractAttribute>();
		}

		public override IEnumerable<AbstractEntityIndex> GetEntityIndices()
		{
			return Enumerable.Empty<AbstractEntityIndex>();
		}

		/// <summary>
		/// Null when no identifier is set.
		/// </summary>
		public override AbstractAttribute GetIdentifier()
		{
			return Identifier;
		}

		public override IEnumerable<AbstractStaticRecord> GetStaticRecords()
		{
			return StaticRecords.Cast<AbstractStaticRecord>();
		}

		protected override CollectionMetadata GetAttributesCollectionMetadata()
		{
			return AttributesCollectionMetadata;
		}

		#region API Interface

		/// <summary>
		/// Sample records do not apply here: creating one does nothing, and these getters return
		/// null.
		/// </summary>
		public override void CreateSampleRecord() {}

		#endregion API Interface

		public override AbstractSampleRecord GetSampleRecord()
		{
			return null;
		}

		public override AbstractEntityAttribute GetIsActive()
		{
			return null;
		}

		public override AbstractEntityAttribute GetLabel()
		{
			return null;
		}

		public override AbstractEntityAttribute GetOrderBy()
		{
			return null;
		}
		#endregion Serialization
		
		#region Upgrade

		/// <summary>
		/// Gives the base class this type's name metadata and name descriptor.
		/// </summary>
		public override PropertyMetadata GetNamePropertyMetadata()
		{
			return NamePropertyMetadata;
		}
		public override PropertyDescriptor GetNamePropertyDescriptor()
		{
			return NamePropertyDescriptor;
		}
		#endregion Upgrade
	}
}
