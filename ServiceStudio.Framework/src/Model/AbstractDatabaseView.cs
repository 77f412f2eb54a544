/*
 * Models a database view that has a name, a description and an optional model folder. Each change
 * goes through a private setter that normalizes the value, takes the object's write lock, records
 * an undo change through Operations.CreateChangeField, stores the value and raises a property
 * update. The same three fields are read and written by binary undo serialization, XML load and
 * save, merging from a matched foreign object and reference replacement, each keyed by the static
 * PropertyMetadata instances. Folder changes also keep the folders' referer lists in step.
 * Property descriptor lists are built lazily, and the static ones are shared across the whole
 * type.
 */
using ServiceStudio.Model.Interfaces;
using System.Runtime.CompilerServices;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Internal.Db;
using System.Text;
using BridaNia.RuntimeCommon;
using System.Collections;
using ServiceStudio.Merge;
using BridaNia.ObjectKeys;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using BridaNia.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Concurrency;
using ServiceStudio.Serialization;
using BridaNia.MetaModel;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
namespace ServiceStudio.Model {
		public abstract partial class AbstractDatabaseView: AbstractObject, IObjectWithDescription, IObjectWithModelFolder, IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer {
		private string _name;
		private string _description;
		private AbstractModelFolder _folder;
		private IEnumerable<PropertyDescriptor> properties;
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		/// <summary>
		/// Scope cache for the view. It adds no entries of its own beyond those of
		/// AbstractObjectScopeCache.
		/// </summary>
		protected class AbstractDatabaseViewScopeCache: AbstractObjectScopeCache	{
			private AbstractDatabaseView Owner {
				get	{
					return (AbstractDatabaseView)owner;
				}
			}
			public AbstractDatabaseViewScopeCache(AbstractDatabaseView owner): base(owner) {
			}
			protected override void AddEntries() {
				base.AddEntries();
			}
		}
		protected class AbstractDatabaseViewScopeEntry: AbstractObjectScopeEntry	{
			private AbstractDatabaseView Owner {
				get	{
					return (AbstractDatabaseView)OwnerObject;
				}
			}
			public AbstractDatabaseViewScopeEntry(ScopeEntry parent, AbstractObject context, AbstractDatabaseView owner): base(parent, context, owner) {
			}
		}
			/// <summary>
			/// Each concrete subclass supplies its kind here. The sealed override below returns it,
			/// so AbstractObjectKind for any view is always this value.
			/// </summary>
			public abstract AbstractDatabaseViewKind AbstractDatabaseViewKind { get; }

			public sealed override AbstractObjectKind AbstractObjectKind {
		get {
			return AbstractDatabaseViewKind;
		}
	}
			/// <summary>
			/// Every description-related call in this class goes through this method rather than
			/// the default field. A subclass override therefore changes serialization, merge,
			/// validation events and updates together.
			/// </summary>
			public virtual PropertyMetadata GetDescriptionPropertyMetadata()
		{
		    return DescriptionPropertyMetadataDefault;
		}
			/// <summary>
			/// Normalizes with FixEmptyStringAndRemoveNewLines, and resolves name clashes only for
			/// user edits (PropertyChanged). Merge keeps the incoming name as is. If the result
			/// equals the current name, nothing happens: no lock, no undo record and no event.
			/// </summary>
			private void SetName(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.PropertyChanged) {
					value = NameClash(this, value);
				}

				if (_name != value) {
					EnterWriteLock();
					try {
						// The before-change callback gets the old Name and the new value before
						// anything is recorded or assigned. It is skipped while the owning eSpace
						// sets SkipOnBeforeNameChange.
						if (!OwnerESpace.SkipOnBeforeNameChange) {
							CallOnBeforeNameChange(Name, value, reason);
						}

						// Called before the assignment, so the change record is created while
						// _name still holds the old value.
						Operations.CreateChangeField<AbstractDatabaseView, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;

						OnPropertyUpdate(NamePropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Static accessors passed to CreateChangeField so it can read and write the private
			/// field. They are created once per type, not per change.
			/// </summary>
			private static readonly Func<AbstractDatabaseView, string> _nameGetter = (obj => obj._name);
			private static readonly Action<AbstractDatabaseView, string> _nameSetter = ((obj, val) => obj._name = val);

		private void SetDescription(string value, SetReason reason)
		{
		    // Unlike the name, the description keeps its line breaks; they are only normalized.
		    value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

		    if (_description != value)
		    {
		        EnterWriteLock();
		        try
		        {
		            Operations.CreateChangeField<AbstractDatabaseView, string>(this, _descriptionGetter, _descriptionSetter,
		                                                                       DescriptionPropertyDescriptor.PropertyCSharpType);
		            _description = value;

		            OnPropertyUpdate(GetDescriptionPropertyMetadata());
		        }
		        finally
		        {
		            ExitWriteLock();
		        }
		    }
		}
		private static readonly Func<AbstractDatabaseView, string> _descriptionGetter = (obj => obj._description);
		private static readonly Action<AbstractDatabaseView, string> _descriptionSetter = ((obj, val) => obj._description = val);

			/// <summary>
			/// The equality check runs before validation. ValidateFolderChange may replace the
			/// value by ref, but only for PropertyChanged, so merges and reference replacement skip
			/// it. Example of a move from folder A to folder B: B.AddReferer(this) runs first, then
			/// A.RemoveReferer(this). Setting null only removes this view from the old folder.
			/// </summary>
			private void SetFolder(AbstractModelFolder value, SetReason reason) {
				if (_folder != value) {
					EnterWriteLock();
					try {
						if (reason == SetReason.PropertyChanged) {
							ValidateFolderChange(ref value);
						}
						AbstractModelFolder oldValue = _folder;
						Operations.CreateChangeField<AbstractDatabaseView, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
						_folder = value;

						if (_folder != null) {
							_folder.AddReferer(this);
						}

						if (oldValue != null) {
							oldValue.RemoveReferer(this);
						}

						OnPropertyUpdate(FolderPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}
			private static readonly Func<AbstractDatabaseView, AbstractModelFolder> _folderGetter = (obj => obj._folder);
			private static readonly Action<AbstractDatabaseView, AbstractModelFolder> _folderSetter = ((obj, val) => obj._folder = val);

			public sealed override string Name {
				get {
					return _name;
				}
			}
			
			/// <summary>
			/// This public entry always uses PropertyChanged, so clash resolution applies,
			/// including when the constructors call it.
			/// </summary>
			public void SetName(string value) {
				SetName(value, SetReason.PropertyChanged);
			}
			public virtual string Description{
				get {
					return _description;
				}
				set {
				    SetDescription(value, SetReason.PropertyChanged);
				}
			}
			public AbstractModelFolder Folder{
				get {
					return _folder;
				}
				set {
					SetFolder(value, SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// These metadata instances serve as keys for serializer checks, merge skip lists and
			/// wasSet callbacks, so they are compared by identity.
			/// </summary>
			public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
			public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
			public static readonly PropertyMetadata DescriptionPropertyMetadataDefault = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
			/// <summary>
			/// Each descriptor pairs its metadata with getter and setter lambdas. The Name
			/// descriptor writes through the public SetName, so edits made through it get clash
			/// resolution.
			/// </summary>
			public static readonly NamePropertyDescriptor<AbstractDatabaseView> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractDatabaseView>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
		public static readonly DescriptionPropertyDescriptor<AbstractDatabaseView> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractDatabaseView>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null), o => o.GetDescriptionPropertyMetadata(), obj => obj.Description, (obj, val) => obj.Description = val);
			public static readonly ModelObjectPropertyDescriptor<AbstractDatabaseView, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractDatabaseView, AbstractModelFolder>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null), o => FolderPropertyMetadata, obj => obj.Folder, (obj, val) => obj.Folder = val);
		protected AbstractDatabaseView(AbstractObject parent, string name): base(parent) {
			EnterWriteLock();
			try {
				SetName(name);
			} finally {
				ExitWriteLock();
			}
		}
		/// <summary>
		/// Key-only constructor: name, description and folder stay unset here until loaded or
		/// assigned.
		/// </summary>
		protected AbstractDatabaseView(ObjectKey key): base(key) {
		}
		protected internal AbstractDatabaseView(AbstractObject parent, ObjectKey key, string name): base(parent, key) {
			EnterWriteLock();
			try {
				SetName(name);
			} finally {
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Reads name, description, then folder, in the same order that Serialize writes them.
		/// </summary>
		protected AbstractDatabaseView(IUndoDeserializer reader): base(reader) {
			reader.Read(out _name);
			reader.Read(out _description);
			reader.Read(out _folder);
		}
		/// <summary>
		/// Each field is written only when the serializer approves its metadata.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
			if (writer.ShouldSerialize(GetDescriptionPropertyMetadata())) writer.Write(_description);
			if (writer.ShouldSerialize(FolderPropertyMetadata)) writer.Write(_folder);
		}
		/// <summary>
		/// Assigns the fields directly, bypassing the setters. There is no normalization, undo
		/// record, update event or referer registration on the folder.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			_name = loader.GetString(NamePropertyMetadata);
			_description = loader.GetString(GetDescriptionPropertyMetadata());
			_folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, NamePropertyMetadata)) {
				// Signature serializers store the original name when one exists instead of the
				// current _name.
				saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? this.GetOriginalNameOrName() : _name);
			}
			if (saver.ShouldSave(this, GetDescriptionPropertyMetadata())) {
				saver.AddAttribute(GetDescriptionPropertyMetadata(), _description);
			}
			if (saver.ShouldSave(this, FolderPropertyMetadata)) {
				saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null? (AbstractModelFolder) null: _folder);
			}
		}
		/// <summary>
		/// Acts only when the replaced object is the current folder. If the new object is not an
		/// AbstractModelFolder, the cast yields null and the folder is cleared. The
		/// ReferenceReplaced reason skips folder validation.
		/// </summary>
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
			base.ReplaceReferences(previousObject, newObject);
			if (_folder != null && previousObject == _folder) {
				AbstractModelFolder v = newObject as AbstractModelFolder;
				SetFolder(v, SetReason.ReferenceReplaced);
			}
		}
		/// <summary>
		/// Requires change tracking to be off, because the folder field is cleared directly, with
		/// no undo record and no referer update.
		/// </summary>
		public override void CleanupReferences(AbstractObject previousObject) {
			base.CleanupReferences(previousObject);
			OwnerESpace.TrackChanges.MustBeFalse();
			if (_folder != null && previousObject == _folder) {
				_folder = null;
			}
		}
		/// <summary>
		/// Yields the base class's referred objects first, then the folder if one is set.
		/// </summary>
		public override IEnumerable<AbstractObject> ReferedObjects { 
			get {
				foreach (AbstractObject obj in base.ReferedObjects) {
					yield return obj;
				}

				if (_folder != null) {
					yield return _folder;
				}

			}
		}
		/// <summary>
		/// Raises updates only for the properties that the merge reports as set.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
			if (wasSet(GetDescriptionPropertyMetadata())) OnPropertyUpdate(GetDescriptionPropertyMetadata());
			if (wasSet(FolderPropertyMetadata)) OnPropertyUpdate(FolderPropertyMetadata);
			}
		/// <summary>
		/// For each of the three properties, either records it as skipped or copies the foreign
		/// value through the private setter with the Merge reason. That means no name clash
		/// resolution and no folder validation.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			AbstractDatabaseView foreignObject = (AbstractDatabaseView)Match.ForeignObject;
		 		
			if (Match.SkipProperty(NamePropertyMetadata))
			{
		   		// skip merging if the flag is set to true
				skippedProperties.Add(NamePropertyMetadata);
			}
			else
			{
				SetName(foreignObject.Name, SetReason.Merge);
			}
		
			if (Match.SkipProperty(GetDescriptionPropertyMetadata()))
		    {
		        skippedProperties.Add(GetDescriptionPropertyMetadata());
		    }
		    else
		    {
		        SetDescription(foreignObject.Description, SetReason.Merge);
		    }
		
			if (Match.SkipProperty(FolderPropertyMetadata)) {
				// skip merging if the flag is set to true
				skippedProperties.Add(FolderPropertyMetadata);
			}
			else {
				// The foreign folder is mapped to its local counterpart. A zombie counterpart
				// counts as no folder. For example, if the foreign view sits in folder F and F's
				// local match is a zombie, the local view ends up with no folder.
				AbstractModelFolder temporaryFolder = foreignObject.Folder;
				AbstractModelFolder folder =  temporaryFolder == null? (AbstractModelFolder) null: (AbstractModelFolder) (MatchTree.ForeignToLocal(temporaryFolder));
				if (folder != null && folder.IsZombie) folder = null;
				SetFolder(folder, SetReason.Merge);
			}
		}
		/// <summary>
		/// After import or merge, the folder value is coerced through its descriptor, keeping the
		/// previous value where coercion applies. Other refresh reasons add nothing here.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
				FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
				
		}
		
		/// <summary>
		/// A view's name is never optional.
		/// </summary>
		bool IObjectWithWritableName.NameIsOptional => false;
		ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
		BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;
		/// <summary>
		/// Custom views place the view under its folder, or under no parent when it has none.
		/// </summary>
		public override AbstractObject CustomViewParent => Folder;
		/// <summary>
		/// Prefixes the folder's display name and a backslash. For example, folder "Reports" and
		/// base name "Sales" give "Reports\Sales".
		/// </summary>
		public override string GetDisplayNameUsedInReference(AbstractObject referer) {
			if (Folder != null) {
				return Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
			}
			return base.GetDisplayNameUsedInReference(referer);
		}
		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => GetDescriptionPropertyMetadata();
		/// <summary>
		/// Cached per instance on first access as an array: the base descriptors followed by Name,
		/// Description and Folder.
		/// </summary>
		public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
			get {
				if (properties == null) {
					properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
						NamePropertyDescriptor,
						DescriptionPropertyDescriptor,
						FolderPropertyDescriptor,
					}).ToArray();
				}
				return properties;
			}
		}
		/// <summary>
		/// Matches descriptor names with exact string equality and falls back to the base lookup
		/// for any other name.
		/// </summary>
		public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
			if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor; else
			if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor; else
			if (name == FolderPropertyDescriptor.Name) return FolderPropertyDescriptor; else 
				return base.GetPropertyByName(name);
		}
		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			base.ValidateProperties(addMessage);
			// Reports a verification message through addMessage when the description exceeds the
			// length limit of 2000.
			DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
		}
		string IObjectWithDescription.CompleteDescription => Description;
		/// <summary>
		/// A static list shared by every instance of the type, built on first access.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if (specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor>() {
						NamePropertyDescriptor,
						DescriptionPropertyDescriptor,
						FolderPropertyDescriptor,
					};
				}
				return specificProperties;
			}
		}
		/// <summary>
		/// Built once under a lock on the type object. The inherited list, which is created empty
		/// here, comes first, then the specific descriptors, and CustomizePropertiesOrder then
		/// reorders the combined list in place. The same list instance is returned to every caller
		/// afterwards.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				lock (typeof(AbstractDatabaseView)) {
					if (inheritedProperties == null) {
						inheritedProperties = new List<IPropertyDescriptor>();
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
	}
}
