/*
 * Holds the folder reference of a synthetic entity, its constructors and visitor dispatch, and the
 * tables that tell which child collections may hold a given element type. The static constructor
 * builds two pairs of accessors. One pair is raw delegates over the private _folder field, which
 * the other partial's SetFolder hands to the undo change record. The other is a metadata and
 * descriptor pair that goes through the public Folder property. Constructors that receive a parent
 * run OnAfterInit under the write lock, while the undo-reader constructor reads the folder
 * straight from the stream. Property lists are built lazily into static fields shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
	public sealed partial class SyntheticEntity : AbstractCoreEntity, BridaNia.Model.Types.IType, BridaNia.Model.Types.IRecordType, IReferer, IObjectWithModelFolder 
	{
		#region Fields

		/// <summary>
		/// Backing store for Folder. SetFolder writes it while keeping the folder's referer list
		/// and the undo history in step. The undo-reader constructor, LoadPropertyAttributes and
		/// CleanupReferences assign it directly, without that bookkeeping.
		/// </summary>
		private AbstractModelFolder _folder;

		/// <summary>
		/// Raw field accessors passed to Operations.CreateChangeField. They read and write _folder
		/// directly rather than through the Folder setter.
		/// </summary>
		private static readonly Func<SyntheticEntity, AbstractModelFolder> _folderGetter;
		private static readonly Action<SyntheticEntity, AbstractModelFolder> _folderSetter;

		/// <summary>
		/// Key used for serialization and XML save checks, XML loading, merge skip checks and
		/// property-update notifications of the folder.
		/// </summary>
		public static readonly PropertyMetadata FolderPropertyMetadata;
		public static readonly ModelObjectPropertyDescriptor<SyntheticEntity, AbstractModelFolder> FolderPropertyDescriptor;

		/// <summary>
		/// Lazily built caches shared by all instances. Once filled they are returned as-is, so the
		/// lists they copy from are frozen at first access.
		/// </summary>
		private static PropertyDescriptor[] properties;
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;

		#endregion

		static SyntheticEntity()
		{
			_folderGetter = obj => obj._folder;
			_folderSetter = (obj, val) => obj._folder = val;

			// The positional flags are passed exactly as the PropertyMetadata constructor expects
			// them.
			FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

			// This descriptor reads and writes through the public Folder property. Edits made via
			// the descriptor therefore go through SetFolder with SetReason.PropertyChanged, which
			// runs folder validation. The raw delegates above skip that validation.
			FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<SyntheticEntity, AbstractModelFolder>(
				new PropertyDescriptorInfo(PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => FolderPropertyMetadata,
				obj => obj.Folder,
				(obj, val) => obj.Folder = val);
		}

		#region Commands

		/// <summary>
		/// The cast to IParent&lt;SyntheticEntity&gt; picks the general overload below and does not
		/// recurse into this constructor.
		/// </summary>
		public SyntheticEntity(Flows.Process parent, string name, bool isStaticEntity, bool isClientEntity) : this((IParent<SyntheticEntity>)parent, name, isStaticEntity, isClientEntity) { }

		public SyntheticEntity(IParent<SyntheticEntity> parent, string name, bool isStaticEntity, bool isClientEntity)
			: base(((IObject)parent).AsAbstractObject, name, isStaticEntity, isClientEntity)
		{
			// The write lock is held while OnAfterInit runs. The finally block releases it even if
			// initialization throws.
			EnterWriteLock();
			try
			{
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Key-only constructor, used by Kind when loading or merging. It skips OnAfterInit, so the
		/// loader or merge fills in the state afterwards.
		/// </summary>
		private SyntheticEntity(ObjectKey key) : base(key) { }

		/// <summary>
		/// Same initialization as the public parent constructor, but with a caller-supplied object
		/// key.
		/// </summary>
		[ModelAPIConstructor]
		internal SyntheticEntity(IParent<SyntheticEntity> parent, ObjectKey key, string name, bool isStaticEntity, bool isClientEntity)
			: base(((IObject)parent).AsAbstractObject, key, name, isStaticEntity, isClientEntity)
		{
			EnterWriteLock();
			try
			{
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Base state is read first and the folder last, matching the order in which Serialize
		/// writes them. The folder is stored directly, so no referer is registered here.
		/// </summary>
		public SyntheticEntity(IUndoDeserializer reader) : base(reader)
		{
			((IBinaryDeserializer)reader).Read<AbstractModelFolder>(out _folder);
		}

		/// <summary>
		/// Chains down with isStaticEntity and isClientEntity both defaulting to false.
		/// </summary>
		public SyntheticEntity(Flows.Process parent, string name) : this(parent, name, false) { }

		public SyntheticEntity(Flows.Process parent, string name, bool isStaticEntity) : this(parent, name, isStaticEntity, false) { }

		/// <summary>
		/// Synthetic entities never expose create and change actions, whatever their other
		/// settings.
		/// </summary>
		public override bool ExposeCreateAndChangeActions
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region Parent and visitors

		/// <summary>
		/// Hard cast: a parent of any other non-null type throws InvalidCastException.
		/// </summary>
		public Flows.Process Parent
		{
			get { return (Flows.Process)GetParent(); }
		}

		/// <summary>
		/// Hands both the owning process and this entity to the action.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action)
		{
			action.Execute<SyntheticEntity>(Parent, this);
		}

		/// <summary>
		/// Double dispatch to the visitor's SyntheticEntity overload.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}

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

		#endregion

		#region Property descriptors

		/// <summary>
		/// Built once from the base descriptors with the Folder descriptor appended at the end,
		/// then cached for every instance.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				if (properties == null)
				{
					properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { FolderPropertyDescriptor }).ToArray();
				}
				return properties;
			}
		}

		/// <summary>
		/// The Folder name is answered here before falling back to the base lookup, because the
		/// base descriptors do not include it.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == FolderPropertyDescriptor.Name)
			{
				return FolderPropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		/// <summary>
		/// No folder-specific checks are added, so only the base validation runs.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
		}

		#endregion

		#region Child collections

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<T>()
		{
			if (typeof(T) == typeof(AbstractActionSignature)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractAttribute)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractConstantDBType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractDatabaseType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractElementActionSignature)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractEntityAttribute)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractEntityIndex)) { yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractEntityIndexAttribute)) { yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractSerializableType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractURLSerializableType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			// Found only indirectly, inside entity actions. The direct table has no entry for
			// AbstractVariable.
			if (typeof(T) == typeof(AbstractVariable)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AttributeReference)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AttributeSort)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(DataSetOperations.AddSource)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(DataSource)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(EntityAttribute)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(EntityIdentifierType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Filter)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IAction)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IDataSourceAttribute)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IDestination)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IDownloadAndOpenTarget))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IExecuteActionTarget)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IExecuteScriptActionTarget)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IGlobalExecuteActionTarget)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IInputOrOutputParameter)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IInputParameter)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IInputParametersProvider))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			// Intermediate objects can sit in every one of the eight collections at some depth.
			// Directly, though, they sit only in the metadata collection.
			if (typeof(T) == typeof(Interfaces.IIntermediateObject))
			{
				yield return AbstractReferenceableEntity.MetadataCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield return AbstractEntity.IdentifierTypeCollectionMetadata;
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IObjectWithCalculatedName)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			// Yields five collections, entity actions included. The direct table lists the same
			// type with only four, because tracked objects inside actions are nested deeper.
			if (typeof(T) == typeof(Interfaces.IObjectWithChangeTracking))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IObjectWithDefaultValue))
			{
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IObjectWithDestinationProperty)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IObjectWithLicensedCache)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IObjectWithMetadata))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield return AbstractEntity.IdentifierTypeCollectionMetadata;
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IObjectWithTypeProperty))
			{
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IObjectWithWritableName))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IParameter)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IReferedByName))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield return AbstractEntity.IdentifierTypeCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IReferenceableElement))
			{
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IRefreshQueryTarget)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.ITableOperation)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.ITestableObject)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.ITypeSuggestionsProvider)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IWatchable))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(JoinCondition)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractContentNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractDataSet)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractGoToDestinationNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractQuery)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractSMSContentNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractWebContentNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractWebInteractiveContentNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Variables.AbstractInputParameter)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Variables.AbstractOutputParameter)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			// An unlisted type reaches this check. If the check returns, the sequence ends empty.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<T>()
		{
			if (typeof(T) == typeof(AbstractActionSignature)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractAttribute)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractConstantDBType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractDatabaseType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractElementActionSignature)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractEntityAttribute)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractEntityIndex)) { yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractSerializableType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(AbstractURLSerializableType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(EntityAttribute)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(EntityIdentifierType)) { yield return AbstractEntity.IdentifierTypeCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IAction)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IDataSourceAttribute)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IDestination)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IDownloadAndOpenTarget))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IExecuteActionTarget)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IExecuteScriptActionTarget)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IGlobalExecuteActionTarget)) { yield return AbstractEntity.EntityActionsCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IInputParametersProvider))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield break;
			}
			// Only the metadata collection holds intermediate objects as immediate children.
			if (typeof(T) == typeof(Interfaces.IIntermediateObject)) { yield return AbstractReferenceableEntity.MetadataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IObjectWithChangeTracking))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IObjectWithDefaultValue)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IObjectWithDestinationProperty)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IObjectWithLicensedCache)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IObjectWithMetadata))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield return AbstractEntity.IdentifierTypeCollectionMetadata;
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IObjectWithTypeProperty)) { yield return AbstractCoreEntity.AttributesCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IObjectWithWritableName))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IReferedByName))
			{
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield return AbstractEntity.IdentifierTypeCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IReferenceableElement))
			{
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield break;
			}
			if (typeof(T) == typeof(Interfaces.IRefreshQueryTarget)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.ITestableObject)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.ITypeSuggestionsProvider)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Interfaces.IWatchable)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractContentNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractDataSet)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractGoToDestinationNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractQuery)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractSMSContentNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractWebContentNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			if (typeof(T) == typeof(Nodes.AbstractWebInteractiveContentNode)) { yield return AbstractEntity.ViewDataCollectionMetadata; yield break; }
			// The same fallback as the indirect table: an unlisted type is checked here and yields
			// nothing.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
		}

		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				yield return AbstractCoreEntity.AttributesCollectionMetadata;
				yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
				yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
				yield return AbstractReferenceableEntity.MetadataCollectionMetadata;
				yield return AbstractEntity.ViewDataCollectionMetadata;
				yield return AbstractEntity.EntityActionsCollectionMetadata;
				yield return AbstractEntity.IdentifierTypeCollectionMetadata;
			}
		}

		#endregion

		#region Import

		/// <summary>
		/// The global key is resolved from the owning process, not from this entity.
		/// </summary>
		public override AbstractObject GetParentForGlobalKey()
		{
			return Parent.GetParentForGlobalKey();
		}

		/// <summary>
		/// Event triggers are never allowed on synthetic entities.
		/// </summary>
		public override bool AllowEventTriggers
		{
			get { return false; }
		}
		#endregion
	}
}
