/*
 * Models a UI flow that belongs to a Reference and holds reference web screens, reference web
 * blocks and at most one exception-handling flow. Scalar properties change through private Set
 * methods that normalise text, take the write lock, record an undo step and raise an update event,
 * while loading, undo deserialisation and cleanup write the fields directly. Children arrive
 * through the IParent interfaces, which keep scope caches, events and the flow's own deletion in
 * step. Static metadata and descriptors drive binary and XML persistence, merging, validation and
 * the property grid. Hash invalidation, import refresh and visibility are derived from the
 * children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using static ServiceStudio.Model.Collections;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model.NewRuntime {

	public sealed partial class ReferenceWebFlow : AbstractObject, IUIFlowSignature, IMobileFlowSignature, IPassiveTopLevelReferenceElement, ITopLevelReferenceElementParent, IObjectWithDescription, IObjectWithWritableName, INRReferenceWebFlow, IObjectWithModelFolder, IParent<ReferenceWebScreen>, IParent<ReferenceWebBlock>, IParent<ReferenceFlowExceptionHandlingFlow>, IFlowSignature, ServiceStudio.Model.Interfaces.IReferer {
		/// <summary>
		/// Static and shared by every instance. It is created as an empty list on first use inside
		/// PropertyCollection, and whatever it holds is copied ahead of the specific descriptors
		/// when the combined list is first built.
		/// </summary>
		private static List<IPropertyDescriptor> inheritedProperties;
		/// <summary>
		/// Static cache of the combined, reordered list. Every caller gets this same list object,
		/// so changing its contents changes what every flow shows.
		/// </summary>
		private static List<IPropertyDescriptor> propertyCollection;
		/// <summary>
		/// Static cache built from the descriptor statics. Unlike Properties, it also holds three
		/// ChildrenWrapperPropertyDescriptor entries for the child collections.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		/// <summary>
		/// Per-instance cache, unlike the static lists above, so each object builds its own array
		/// the first time Properties is read.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;

		#region Fields

		/// <summary>
		/// Backing fields; every change outside loading goes through the Set methods, which record
		/// undo steps and raise update events.
		/// </summary>
		private string _name;
		private string _description;
		private string _createdBy;
		private string _lastModifiedBy;
		/// <summary>
		/// Until it is loaded or set, this holds default(DateTime). SetLastModifiedDate compares
		/// with != and so treats any other value as a change.
		/// </summary>
		private DateTime _lastModifiedDate;
		private string _lastMergedBy;
		private DateTime _lastMergedDate;
		/// <summary>
		/// Written during the critical loading pass, not in LoadPropertyAttributes, and validated
		/// as mandatory in ValidateProperties. SaveChildren sorts children by their own
		/// OriginalKey.
		/// </summary>
		private ObjectKey _originalKey;
		private string _originalName;
		private Guid _fullSignatureHash;
		private Guid _compatibilitySignatureHash;
		/// <summary>
		/// Kept linked both ways through SetFolder, which adds this flow as a referer of the new
		/// folder and removes it from the old one. Loading, undo deserialisation and
		/// CleanupReferences assign the field directly and skip that step.
		/// </summary>
		private AbstractModelFolder _folder;
		/// <summary>
		/// Starts as an empty collection so it can be enumerated at once. AddChild replaces it
		/// through Initialize on the first add, and InitializeCollectionDuringLoad replaces it
		/// during loading.
		/// </summary>
		private ISSCollection<ReferenceWebScreen> _referenceWebScreens = Collections.EmptyCollection<ReferenceWebScreen>();
		private ISSCollection<ReferenceWebBlock> _referenceWebBlocks = Collections.EmptyCollection<ReferenceWebBlock>();
		/// <summary>
		/// A null value means no handler. ChildCollectionIsEmpty, Hidden and the remove path all
		/// test for null rather than for an empty collection.
		/// </summary>
		private ReferenceFlowExceptionHandlingFlow _flowExceptionHandler;

		/// <summary>
		/// Static getter and setter delegates let the undo system restore a field without
		/// reflection.
		/// </summary>
		private static readonly Func<ReferenceWebFlow, string> _nameGetter = obj => obj._name;
		/// <summary>
		/// The setter delegates write the field directly, with no lock, normalisation or event, so
		/// restoring a value this way raises no update and runs no clash check.
		/// </summary>
		private static readonly Action<ReferenceWebFlow, string> _nameSetter = (obj, val) => obj._name = val;
		private static readonly Func<ReferenceWebFlow, string> _descriptionGetter = obj => obj._description;
		private static readonly Action<ReferenceWebFlow, string> _descriptionSetter = (obj, val) => obj._description = val;
		private static readonly Func<ReferenceWebFlow, string> _createdByGetter = obj => obj._createdBy;
		private static readonly Action<ReferenceWebFlow, string> _createdBySetter = (obj, val) => obj._createdBy = val;
		private static readonly Func<ReferenceWebFlow, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
		private static readonly Action<ReferenceWebFlow, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
		private static readonly Func<ReferenceWebFlow, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
		private static readonly Action<ReferenceWebFlow, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
		private static readonly Func<ReferenceWebFlow, string> _lastMergedByGetter = obj => obj._lastMergedBy;
		private static readonly Action<ReferenceWebFlow, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
		private static readonly Func<ReferenceWebFlow, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
		private static readonly Action<ReferenceWebFlow, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
		private static readonly Func<ReferenceWebFlow, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
		private static readonly Action<ReferenceWebFlow, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
		private static readonly Func<ReferenceWebFlow, string> _originalNameGetter = obj => obj._originalName;
		private static readonly Action<ReferenceWebFlow, string> _originalNameSetter = (obj, val) => obj._originalName = val;
		private static readonly Func<ReferenceWebFlow, Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;
		private static readonly Action<ReferenceWebFlow, Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
		private static readonly Func<ReferenceWebFlow, Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
		private static readonly Action<ReferenceWebFlow, Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;
		private static readonly Func<ReferenceWebFlow, AbstractModelFolder> _folderGetter = obj => obj._folder;
		private static readonly Action<ReferenceWebFlow, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;
		/// <summary>
		/// These pairs swap the whole collection reference rather than its items, which lets the
		/// collection setters record the replacement of an empty placeholder by a real collection
		/// as a single undo step.
		/// </summary>
		private static readonly Func<ReferenceWebFlow, ISSCollection<ReferenceWebScreen>> _referenceWebScreensGetter = obj => obj._referenceWebScreens;
		private static readonly Action<ReferenceWebFlow, ISSCollection<ReferenceWebScreen>> _referenceWebScreensSetter = (obj, val) => obj._referenceWebScreens = val;
		private static readonly Func<ReferenceWebFlow, ISSCollection<ReferenceWebBlock>> _referenceWebBlocksGetter = obj => obj._referenceWebBlocks;
		private static readonly Action<ReferenceWebFlow, ISSCollection<ReferenceWebBlock>> _referenceWebBlocksSetter = (obj, val) => obj._referenceWebBlocks = val;
		private static readonly Func<ReferenceWebFlow, ReferenceFlowExceptionHandlingFlow> _flowExceptionHandlerGetter = obj => obj._flowExceptionHandler;
		private static readonly Action<ReferenceWebFlow, ReferenceFlowExceptionHandlingFlow> _flowExceptionHandlerSetter = (obj, val) => obj._flowExceptionHandler = val;

		#endregion

		/// <summary>
		/// The explicit signature members below forward to the public properties, so the signature
		/// views read the same fields as the model and add no caching of their own.
		/// </summary>
		string IUIFlowSignature.CreatedBy { get { return CreatedBy; } }

		string IUIFlowSignature.Description { get { return Description; } }

		string IUIFlowSignature.LastMergedBy { get { return LastMergedBy; } }

		DateTime IUIFlowSignature.LastMergedDate { get { return LastMergedDate; } }

		string IUIFlowSignature.LastModifiedBy { get { return LastModifiedBy; } }

		DateTime IUIFlowSignature.LastModifiedDate { get { return LastModifiedDate; } }

		/// <summary>
		/// Returns null when no handler is set, since it forwards the raw FlowExceptionHandler
		/// property.
		/// </summary>
		IOnExceptionActionSignature IUIFlowSignature.OnExceptionHandler { get { return FlowExceptionHandler; } }

		/// <summary>
		/// The setter calls the public SetName, so a rename made through the flow signature counts
		/// as a user edit and passes through NameClash.
		/// </summary>
		string IFlowSignature.Name { get { return Name; } set { SetName(value); } }

		/// <summary>
		/// Only blocks are exposed as flow nodes; screens are not listed here.
		/// </summary>
		IEnumerable<IUIFlowNodeSignature> IUIFlowSignature.Nodes { get { return ReferenceWebBlocks; } }

		/// <summary>
		/// Returns the same ReferenceWebBlocks collection as the UI signature, so the mobile and UI
		/// views list identical nodes in the same order.
		/// </summary>
		IEnumerable<IMobileFlowNodeSignature> IMobileFlowSignature.Nodes { get { return ReferenceWebBlocks; } }

		/// <summary>
		/// The order in which the properties should be shown
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				// The lock on the type object serialises the first build across threads. Every
				// later read still takes the lock before it returns the cached list.
				lock(typeof(ReferenceWebFlow)) {
					if(inheritedProperties == null) {
						// Only filled in if still null. Once created, the list is never replaced
						// here.
						inheritedProperties = new List<IPropertyDescriptor>();
					}
					if(propertyCollection == null) {
						propertyCollection = new List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						// On the first build this reads SpecificPropertyCollection, which builds
						// its own cache while this lock is held.
						propertyCollection.AddRange(SpecificPropertyCollection);
						// Reordering runs only on first build; later calls return the cached list
						// unchanged.
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}

		/// <summary>
		/// The order in which the specific properties should be shown on Service Studio
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				// Has no lock of its own. When reached through PropertyCollection it runs under
				// that lock; a direct read from another path builds the list without it.
				if(specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor>() {
						NamePropertyDescriptor,
						DescriptionPropertyDescriptor,
						CreatedByPropertyDescriptor,
						LastModifiedByPropertyDescriptor,
						LastModifiedDatePropertyDescriptor,
						LastMergedByPropertyDescriptor,
						LastMergedDatePropertyDescriptor,
						OriginalKeyPropertyDescriptor,
						OriginalNamePropertyDescriptor,
						FullSignatureHashPropertyDescriptor,
						CompatibilitySignatureHashPropertyDescriptor,
						FolderPropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ReferenceWebScreens, "ReferenceWebScreens"),
						new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ReferenceWebBlocks, "ReferenceWebBlocks"),
						new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.FlowExceptionHandler, "FlowExceptionHandler")
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Returns the Kind singleton. Icon and tree placement come from it, so every instance
		/// shares one kind object.
		/// </summary>
		public sealed override AbstractObjectKind AbstractObjectKind { get { return Kind.Instance; } }

		/// <summary>
		/// The name is normalised first. Only user edits get resolved against name clashes, so a
		/// merge or reference replacement keeps the incoming name as it is.
		/// </summary>
		private void SetName(string value, SetReason reason) {
			// Normalised before the comparison below, so an input that normalises to the current
			// name counts as no change and records no undo step.
			value = value.FixEmptyStringAndRemoveNewLines();
			if (reason == SetReason.PropertyChanged) {
				// NameClash may return a name other than the one asked for. Both the equality
				// check and the stored value use that returned name, not the caller's input.
				value = NameClash(this, value);
			}
			// Setting the same value again does nothing: no lock, no undo step, no event.
			if(_name != value) {
				// The lock spans the rename listeners, the undo record, the assignment and the
				// event. The finally block releases it even if a listener or event handler throws.
				EnterWriteLock();
				try {
					// Rename listeners are called before the field changes, so they still see the
					// old name, unless the module asks to skip them.
					if(!OwnerESpace.SkipOnBeforeNameChange) {
						// Receives both the current Name and the new value along with the reason,
						// so listeners can tell a user edit from a merge or a reference
						// replacement.
						CallOnBeforeNameChange(Name, value, reason);
					}
					// The undo step is recorded before the assignment so that it captures the old
					// value.
					Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					// Raised after the assignment, so handlers of the update read the new name.
					OnPropertyUpdate(NamePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Unlike the name, the description keeps its line breaks and only has them normalised.
		/// </summary>
		private void SetDescription(string value, SetReason reason) {
			// Normalised text is compared with the stored description, so a value whose line
			// breaks differ only in form, once normalised, raises no event.
			value = value.FixEmptyStringAndNormalizeNewLines();
			if(_description != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
					_description = value;
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Follows the same steps as SetDescription, except that line breaks are removed instead of
		/// normalised. There is no clash check and no rename listener.
		/// </summary>
		private void SetCreatedBy(string value, SetReason reason) {
			value = value.FixEmptyStringAndRemoveNewLines();
			if(_createdBy != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
					_createdBy = value;
					OnPropertyUpdate(CreatedByPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetLastModifiedBy(string value, SetReason reason) {
			value = value.FixEmptyStringAndRemoveNewLines();
			if(_lastModifiedBy != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
					_lastModifiedBy = value;
					OnPropertyUpdate(LastModifiedByPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetLastModifiedDate(DateTime value, SetReason reason) {
			// DateTime != compares only ticks, so two values with equal ticks but a different Kind
			// count as equal and leave the field, undo history and events untouched.
			if(_lastModifiedDate != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
					_lastModifiedDate = value;
					OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetLastMergedBy(string value, SetReason reason) {
			value = value.FixEmptyStringAndRemoveNewLines();
			if(_lastMergedBy != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
					_lastMergedBy = value;
					OnPropertyUpdate(LastMergedByPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetLastMergedDate(DateTime value, SetReason reason) {
			if(_lastMergedDate != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
					_lastMergedDate = value;
					OnPropertyUpdate(LastMergedDatePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetOriginalKey(ObjectKey value, SetReason reason) {
			// The key is stored as given, with no normalisation. The constructor and merge both
			// reach this method through the OriginalKey setter or directly.
			if(_originalKey != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
					_originalKey = value;
					OnPropertyUpdate(OriginalKeyPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetOriginalName(string value, SetReason reason) {
			// Normalised like the name, but with no clash resolution, because NameClash runs only
			// in SetName.
			value = value.FixEmptyStringAndRemoveNewLines();
			if(_originalName != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
					_originalName = value;
					OnPropertyUpdate(OriginalNamePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetFullSignatureHash(Guid value, SetReason reason) {
			// A Guid is compared by value. The hash is set only through this path or by direct
			// loading, and nothing here computes it.
			if(_fullSignatureHash != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
					_fullSignatureHash = value;
					OnPropertyUpdate(FullSignatureHashPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Same pattern as SetFullSignatureHash. The two hashes are independent fields with
		/// separate undo steps and events.
		/// </summary>
		private void SetCompatibilitySignatureHash(Guid value, SetReason reason) {
			if(_compatibilitySignatureHash != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
					_compatibilitySignatureHash = value;
					OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// The folder is validated only for user edits. The new folder gains this referer before
		/// the old one loses it, so that the link is set both ways and undo stays consistent.
		/// </summary>
		private void SetFolder(AbstractModelFolder value, SetReason reason) {
			// The comparison runs before validation, and ValidateFolderChange may replace value
			// through its ref parameter, so the folder finally stored can differ from the one the
			// caller passed.
			if(_folder != value) {
				EnterWriteLock();
				try {
					if(reason == SetReason.PropertyChanged) {
						ValidateFolderChange(ref value);
					}
					// The old folder is captured before the assignment so that it can lose this
					// referer after the new folder has gained it.
					var oldValue = _folder;
					Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
					_folder = value;
					// A null folder places the flow in no folder. No referer is added, and only
					// the old folder, if any, is detached.
					if(_folder != null) {
						_folder.AddReferer(this);
					}
					if(oldValue != null) {
						oldValue.RemoveReferer(this);
					}
					OnPropertyUpdate(FolderPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// There is no public setter; renames go through SetName so they pass the clash check.
		/// </summary>
		public sealed override string Name { get { return _name; } }

		/// <summary>
		/// Always passes PropertyChanged, so outside callers get clash resolution. Merge and
		/// reference replacement call the private overload with their own reason instead.
		/// </summary>
		public void SetName(string value) {
			SetName(value, SetReason.PropertyChanged);
		}

		public string Description {
			get { return _description; }
			// A write through this setter counts as a user edit (PropertyChanged), although
			// SetDescription applies no reason-specific step.
			set { SetDescription(value, SetReason.PropertyChanged); }
		}

		public string CreatedBy {
			get { return _createdBy; }
			set { SetCreatedBy(value, SetReason.PropertyChanged); }
		}

		public string LastModifiedBy {
			get { return _lastModifiedBy; }
			set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
		}

		public DateTime LastModifiedDate {
			get { return _lastModifiedDate; }
			set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
		}

		public string LastMergedBy {
			get { return _lastMergedBy; }
			set { SetLastMergedBy(value, SetReason.PropertyChanged); }
		}

		public DateTime LastMergedDate {
			get { return _lastMergedDate; }
			set { SetLastMergedDate(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// The constructor assigns the key through this setter, so even a freshly created flow
		/// records an undo step for its original key.
		/// </summary>
		public ObjectKey OriginalKey {
			get { return _originalKey; }
			set { SetOriginalKey(value, SetReason.PropertyChanged); }
		}

		public string OriginalName {
			get { return _originalName; }
			set { SetOriginalName(value, SetReason.PropertyChanged); }
		}

		public Guid FullSignatureHash {
			get { return _fullSignatureHash; }
			set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
		}

		public Guid CompatibilitySignatureHash {
			get { return _compatibilitySignatureHash; }
			set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
		}

		public AbstractModelFolder Folder {
			get { return _folder; }
			// A write through this setter counts as a user edit, which is the only path that runs
			// ValidateFolderChange.
			set { SetFolder(value, SetReason.PropertyChanged); }
		}

		/// <summary>
		/// The cast fails if the parent is not a Reference; the kind only allows a Reference
		/// parent.
		/// </summary>
		public Reference Parent {
			get { return (Reference)GetParent(); }
		}

		public sealed override void Execute(ParentDependentAction action) {
			// Passes both the typed Parent and this flow, so the action can dispatch on the
			// concrete ReferenceWebFlow type with its Reference parent.
			action.Execute<ReferenceWebFlow>(Parent, this);
		}

		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) {
			// Double dispatch: the visitor's overload for ReferenceWebFlow is chosen at compile
			// time from the static type of this.
			visitor.Visit(this);
		}

		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
			// The VisitorResult from OnEnter goes back to the base traversal, which uses it to
			// decide how to continue with the children.
			return visitor.OnEnter(this);
		}

		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
			visitor.OnExit(this);
		}

		#region Collection Properties

		/// <summary>
		/// The collection setters record undo steps but raise no events; child add and remove raise
		/// them instead.
		/// </summary>
		public ISSCollection<ReferenceWebScreen> ReferenceWebScreens {
			// The getter returns the field as it is. Every constructor shown sets it to a non-null
			// collection before any use.
			get { return _referenceWebScreens; }
			private set {
				if(_referenceWebScreens != value) {
					// Unlike the scalar Set methods, no property type is passed to
					// CreateChangeField and no event is raised for the swap.
					Undo.Operations.CreateChangeField(this, _referenceWebScreensGetter, _referenceWebScreensSetter);
					_referenceWebScreens = value;
				}
			}
		}

		public ISSCollection<ReferenceWebBlock> ReferenceWebBlocks {
			get { return _referenceWebBlocks; }
			private set {
				// Same swap-only behaviour as ReferenceWebScreens. AddChild writes through this
				// setter whenever Initialize returns a different collection.
				if(_referenceWebBlocks != value) {
					Undo.Operations.CreateChangeField(this, _referenceWebBlocksGetter, _referenceWebBlocksSetter);
					_referenceWebBlocks = value;
				}
			}
		}

		/// <summary>
		/// Holds at most one handler; it is null when none is set.
		/// </summary>
		public ReferenceFlowExceptionHandlingFlow FlowExceptionHandler {
			get { return _flowExceptionHandler; }
			private set {
				// AddChild and RemoveChild assign through this setter, so placing or clearing the
				// handler is recorded for undo here, while the events come from the IParent
				// methods.
				if(_flowExceptionHandler != value) {
					Undo.Operations.CreateChangeField(this, _flowExceptionHandlerGetter, _flowExceptionHandlerSetter);
					_flowExceptionHandler = value;
				}
			}
		}

		#endregion
		#region Object and Class Metadata

		public sealed override IEnumerable<CollectionMetadata> ChildCollections {
			get {
				// The order here is screens, blocks, then handler, which is the same order
				// Kind.Children yields and InnerLoadChildren and Serialize process.
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
			}
		}

		#region All Properties
		/// <summary>
		/// List of all property descriptors for this class and its superclasses
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties {
			// Cached on first use and built by appending this class's descriptors to the inherited
			// ones.
			get {
				if(properties == null) {
					// Only the twelve scalar descriptors are appended. The children wrappers held
					// in SpecificPropertyCollection are absent, and ToArray fixes the result so
					// Concat is not run again on later reads.
					properties = base.Properties.Concat(NamePropertyDescriptor,
					DescriptionPropertyDescriptor,
					CreatedByPropertyDescriptor,
					LastModifiedByPropertyDescriptor,
					LastModifiedDatePropertyDescriptor,
					LastMergedByPropertyDescriptor,
					LastMergedDatePropertyDescriptor,
					OriginalKeyPropertyDescriptor,
					OriginalNamePropertyDescriptor,
					FullSignatureHashPropertyDescriptor,
					CompatibilitySignatureHashPropertyDescriptor,
					FolderPropertyDescriptor).ToArray();
				}
				return properties;
			}
		}
		/// <summary>
		/// Returns the property descriptor with the given name, or null if it does not exist in the object.
		/// Name check is Case Sensitive
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <returns>A PropertyDescriptor object describing the property, or null if not found.</returns>
		/// <seealso cref="PropertyDescriptor"/>
		public override PropertyDescriptor GetPropertyByName(string name) {
			// The string == comparison is ordinal and case-sensitive, so for example "name"
			// matches nothing here and drops through to the base lookup.
			if(name == NamePropertyDescriptor.Name) {
				return NamePropertyDescriptor;
			}
			if(name == DescriptionPropertyDescriptor.Name) {
				return DescriptionPropertyDescriptor;
			}
			if(name == CreatedByPropertyDescriptor.Name) {
				return CreatedByPropertyDescriptor;
			}
			if(name == LastModifiedByPropertyDescriptor.Name) {
				return LastModifiedByPropertyDescriptor;
			}
			if(name == LastModifiedDatePropertyDescriptor.Name) {
				return LastModifiedDatePropertyDescriptor;
			}
			if(name == LastMergedByPropertyDescriptor.Name) {
				return LastMergedByPropertyDescriptor;
			}
			if(name == LastMergedDatePropertyDescriptor.Name) {
				return LastMergedDatePropertyDescriptor;
			}
			if(name == OriginalKeyPropertyDescriptor.Name) {
				return OriginalKeyPropertyDescriptor;
			}
			if(name == OriginalNamePropertyDescriptor.Name) {
				return OriginalNamePropertyDescriptor;
			}
			if(name == FullSignatureHashPropertyDescriptor.Name) {
				return FullSignatureHashPropertyDescriptor;
			}
			if(name == CompatibilitySignatureHashPropertyDescriptor.Name) {
				return CompatibilitySignatureHashPropertyDescriptor;
			}
			if(name == FolderPropertyDescriptor.Name) {
				return FolderPropertyDescriptor;
			}
			// Names not declared by this class, including inherited ones, are resolved by the base
			// implementation, which may return null.
			return base.GetPropertyByName(name);
		}
		#endregion
		#region Class-level Validations
		/// <summary>
		/// Call this function to run the validations defined for this class's properties
		/// </summary>
		/// <param name="addMessage">Callback to call when a validation message should be presented to the user</param>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			// The base validations run first, so their messages come before those for Description
			// and OriginalKey.
			base.ValidateProperties(addMessage);
			// A description longer than the 2000 limit produces a message through addMessage. The
			// value itself is not shortened.
			DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
			// A flow without an original key yields a validation message. Loading reads the key
			// early, in LoadCriticalPropertyAttributes.
			OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
		}
		#endregion
		#region XML serialization, loading, deserializing
		#region Serialization/Deserialization for View/Clipboard/Import

		/// <summary>
		/// The write order must match what readers expect; each value is written only when the
		/// writer selects its metadata.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			// The base class writes its part first, so anything that reads this stream must
			// consume the base data before the fields below.
			base.Serialize(writer);
			if(writer.ShouldSerialize(NamePropertyMetadata)) {
				// The raw field is written, already normalised when it was set. Nothing is cleaned
				// up again on output.
				writer.Write(_name);
			}
			if(writer.ShouldSerialize(DescriptionPropertyMetadata)) {
				writer.Write(_description);
			}
			if(writer.ShouldSerialize(CreatedByPropertyMetadata)) {
				writer.Write(_createdBy);
			}
			if(writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
				writer.Write(_lastModifiedBy);
			}
			if(writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
				writer.Write(_lastModifiedDate);
			}
			if(writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
				writer.Write(_lastMergedBy);
			}
			if(writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
				writer.Write(_lastMergedDate);
			}
			if(writer.ShouldSerialize(OriginalKeyPropertyMetadata)) {
				writer.Write(_originalKey);
			}
			if(writer.ShouldSerialize(OriginalNamePropertyMetadata)) {
				writer.Write(_originalName);
			}
			if(writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) {
				writer.Write(_fullSignatureHash);
			}
			if(writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) {
				writer.Write(_compatibilitySignatureHash);
			}
			if(writer.ShouldSerialize(FolderPropertyMetadata)) {
				// The folder is written as an object reference, not inlined, and a null folder is
				// passed to the writer as it is.
				writer.Write(_folder);
			}
			if(writer.ShouldSerialize(ReferenceWebScreensCollectionMetadata)) {
				// Child collections are written after all scalar properties, in the same screens,
				// blocks, handler order used elsewhere.
				writer.Write(ReferenceWebScreens);
			}
			if(writer.ShouldSerialize(ReferenceWebBlocksCollectionMetadata)) {
				writer.Write(ReferenceWebBlocks);
			}
			if(writer.ShouldSerialize(FlowExceptionHandlerCollectionMetadata)) {
				// The handler may be null, and the writer receives it as it is when no handler
				// exists.
				writer.Write(FlowExceptionHandler);
			}
		}
		#endregion
		#region Loading
		/// <summary>
		/// The original key is not read here; it comes from LoadCriticalPropertyAttributes, which
		/// loads it ahead of the other attributes.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			// Fields are assigned directly, so loading records no undo step, raises no event, runs
			// no NameClash and applies no text normalisation.
			_name = loader.GetString(NamePropertyMetadata);
			_description = loader.GetString(DescriptionPropertyMetadata);
			_createdBy = loader.GetString(CreatedByPropertyMetadata);
			_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
			_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
			_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
			_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
			_originalName = loader.GetString(OriginalNamePropertyMetadata);
			_fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
			_compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
			// The folder is resolved with this flow as the owner, but the referer link that
			// SetFolder would add is not created here.
			_folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
		}

		public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
			base.LoadCriticalPropertyAttributes(loader);
			// The base critical attributes load first, then the original key. Together they make
			// up the pass that runs ahead of LoadPropertyAttributes.
			_originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			// The saver decides property by property through ShouldSave, so an attribute may be
			// left out of the XML while others are kept.
			if(saver.ShouldSave(this, NamePropertyMetadata)) {
				saver.AddAttribute(NamePropertyMetadata, _name);
			}
			if(saver.ShouldSave(this, DescriptionPropertyMetadata)) {
				saver.AddAttribute(DescriptionPropertyMetadata, _description);
			}
			if(saver.ShouldSave(this, CreatedByPropertyMetadata)) {
				saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
			}
			if(saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
				saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
			}
			if(saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
				saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
			}
			if(saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
				saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
			}
			if(saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
				saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
			}
			if(saver.ShouldSave(this, OriginalKeyPropertyMetadata)) {
				// The original key is saved with the extra true flag, unlike the other attributes.
				saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
			}
			if(saver.ShouldSave(this, OriginalNamePropertyMetadata)) {
				saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
			}
			if(saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) {
				saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
			}
			if(saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) {
				saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
			}
			if(saver.ShouldSave(this, FolderPropertyMetadata)) {
				// The folder is stored as a reference through SaveReference, with null as the
				// third argument, rather than as a plain attribute.
				saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
			}
		}

		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			// Each child collection loads only if the loader selects its metadata. The loader
			// fills the collection through the CollectionIndex, which maps to
			// InitializeCollectionDuringLoad and AddChild.
			if(loader.ShouldLoad(ReferenceWebScreensCollectionMetadata)) {
				loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceWebScreens);
			}
			if(loader.ShouldLoad(ReferenceWebBlocksCollectionMetadata)) {
				loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceWebBlocks);
			}
			if(loader.ShouldLoad(FlowExceptionHandlerCollectionMetadata)) {
				loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.FlowExceptionHandler);
			}
		}
		#endregion

		#region Saving

		/// <summary>
		/// Children are saved sorted by original key, so the saved output does not depend on
		/// insertion order.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if(saver.ShouldSave(this, ReferenceWebScreensCollectionMetadata)) {
				// OrderBy is lazy and stable, so screens with equal keys keep their collection
				// order. The count is passed separately because the sorted sequence does not
				// expose one.
				saver.SaveChildren(this, ReferenceWebScreensCollectionMetadata, ReferenceWebScreens.OrderBy(o => o.OriginalKey), ReferenceWebScreens.Count);
			}
			if(saver.ShouldSave(this, ReferenceWebBlocksCollectionMetadata)) {
				saver.SaveChildren(this, ReferenceWebBlocksCollectionMetadata, ReferenceWebBlocks.OrderBy(o => o.OriginalKey), ReferenceWebBlocks.Count);
			}
			if(saver.ShouldSave(this, FlowExceptionHandlerCollectionMetadata)) {
				// The handler is saved as a single child rather than a collection, and it may be
				// null when absent.
				saver.SaveChild(this, FlowExceptionHandlerCollectionMetadata, FlowExceptionHandler);
			}
		}
		#endregion

		#endregion
		#endregion
		#region Object Model
		#region All Children and References
		#region Children and References Reference Fixup

		/// <summary>
		/// The folder is the only reference held here; it is swapped through SetFolder so that undo
		/// and referers are kept in step.
		/// </summary>
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
			base.ReplaceReferences(previousObject, newObject);
			// Matches by object identity only. A different folder object that compares equal in
			// some other way is not replaced.
			if(_folder != null && ReferenceEquals(previousObject, _folder)) {
				// The as cast yields null when newObject is not an AbstractModelFolder, so the
				// flow ends up in no folder.
				var newValue = newObject as AbstractModelFolder;
				// ReferenceReplaced skips ValidateFolderChange, which runs only for
				// PropertyChanged, but still records undo and updates the referers of both
				// folders.
				SetFolder(newValue, SetReason.ReferenceReplaced);
			}
		}

		/// <summary>
		/// Clears the field directly with no undo or events, so it may only run while change
		/// tracking is off, which is asserted.
		/// </summary>
		public override void CleanupReferences(AbstractObject previousObject) {
			base.CleanupReferences(previousObject);
			// The assertion comes before the field is cleared, so calling this while changes are
			// tracked fails before any state changes.
			OwnerESpace.TrackChanges.MustBeFalse();
			if(_folder != null && ReferenceEquals(previousObject, _folder)) {
				// Cleared directly, so the old folder's referer entry is not removed and no undo
				// step or event is produced.
				_folder = null;
			}
		}
		#endregion
		public override IEnumerable<AbstractObject> ReferedObjects {
			get {
				// Yields the base referenced objects first, then the folder. These are lazy
				// iterators, so nothing runs until the caller enumerates.
				foreach(var child in base.ReferedObjects) {
					yield return child;
				}
				// A null folder adds nothing, so a flow outside any folder contributes only what
				// the base yields.
				if(_folder != null) {
					yield return _folder;
				}
			}
		}
		#endregion
		#region Manage children

		#region Collections

		#region Get Child/Collection by Kind

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			// Compares by identity against kind singletons, so only the exact singleton instance
			// matches. Any other kind falls through to the base.
			if(ReferenceEquals(kind, ReferenceWebScreen.Kind.Instance)) {
				return ReferenceWebScreensCollectionMetadata;
			}
			// The block and handler kinds are reached through generic abstract-kind singletons,
			// not through a plain Kind.Instance as for screens.
			if(ReferenceEquals(kind, AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance)) {
				return ReferenceWebBlocksCollectionMetadata;
			}
			if(ReferenceEquals(kind, AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>.Instance)) {
				return FlowExceptionHandlerCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}

		/// <summary>
		/// The single handler is exposed as a sequence of zero or one items so that callers can
		/// treat every child slot as a collection.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			// Maps each CollectionIndex to the live field, so callers get the collection itself,
			// not a copy.
			switch(collectionIndex) {
				case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebScreens:
					return _referenceWebScreens;
				case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebBlocks:
					return _referenceWebBlocks;
				case BridaNia.Model.Implementation.CollectionIndex.FlowExceptionHandler:
					return _flowExceptionHandler.ToSSSequence();
				default:
					return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}
		#region Can contain child by type

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			// The checks use exact type equality, not assignability, and the first match ends the
			// enumeration. For example, asking for IInputParameter yields screens and then blocks,
			// while an unlisted subtype of it yields nothing from these branches.
			if(typeof(Type) == typeof(IAction)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IClientSideDestination)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IClientPlaceholderWidget)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ICustomEvent)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IDestination)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IHtmlElementWidget)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IIfWidget)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IInputOrOutputParameter)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebDestination)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebDestinationWithUrl)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebScreen)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebBlockInstanceWidget)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ICustomEventsProvider)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			// Input parameters may sit anywhere below screens or blocks, so both collections are
			// yielded. The reference generic parameter further down yields only blocks.
			if(typeof(Type) == typeof(Variables.AbstractInputParameter)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(AbstractActionSignature)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(AbstractReferenceWebBlock)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(AbstractStyleSheet)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(AbstractVariable)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(AbstractWidget)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IClientWebBlock)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ICustomObject)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			// Only the handler slot can hold exception handlers. Asking for IExceptionHandler
			// yields just FlowExceptionHandlerCollectionMetadata.
			if(typeof(Type) == typeof(IExceptionHandler)) {
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IInputParameter)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IInputParametersProvider)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IIntermediateObject)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithChangeTracking)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithDefaultValue)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithMetadata)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithTypeProperty)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithWritableName)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IParameter)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IPlaceholderWidget)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IReferedByName)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IReferenceElement)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ITopLevelReferenceElement)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IUserVisibleReferenceElement)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWatchable)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebBlock)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWidget)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ReferenceWebBlock)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ReferenceWebScreen)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(Variables.ReferenceGenericInputParameter)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			// Reached only when no type matched. Because this is an iterator, the check runs only
			// when a caller enumerates to the end of an empty result.
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			// Covers only types that sit directly in the three collections. For example
			// AbstractWidget is absent here, so a direct query for it yields nothing while the
			// deep query above yields blocks.
			if(typeof(Type) == typeof(AbstractReferenceWebBlock)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IClientSideDestination)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IClientWebBlock)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ICustomEventsProvider)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IDestination)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IExceptionHandler)) {
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IInputParametersProvider)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithChangeTracking)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IObjectWithWritableName)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IReferedByName)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IReferenceElement)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ITopLevelReferenceElement)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IUserVisibleReferenceElement)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield return ReferenceWebBlocksCollectionMetadata;
				yield return FlowExceptionHandlerCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebBlock)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebDestination)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebDestinationWithUrl)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(IWebScreen)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ReferenceWebBlock)) {
				yield return ReferenceWebBlocksCollectionMetadata;
				yield break;
			}
			if(typeof(Type) == typeof(ReferenceWebScreen)) {
				yield return ReferenceWebScreensCollectionMetadata;
				yield break;
			}
			// Same fall-through as the deep variant: nothing is yielded and the type is handed to
			// the selector check when the enumeration is exhausted.
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		#endregion
		#endregion
		#region Collection-type specific child management methods

		#region All child-collections

		#region Initialize

		/// <summary>
		/// A collection may only be replaced while still read-only, or, with the feature on, when
		/// it may hold system objects. System-structure items already present are carried over,
		/// with capacity enlarged by their count, e.g. 3 existing plus 10 gives 20 slots... for 13
		/// items.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
			// There is no case for the handler slot, because it holds a single object rather than
			// a sized collection, so that index falls to the base.
			switch(collectionIndex) {
				case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebScreens:
					// With the feature off, the current collection must still be the read-only
					// placeholder. With it on, a collection that may hold system objects is also
					// accepted.
					if(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						ReferenceWebScreens.IsReadOnly.MustBeTrue();
					} else {
						(ReferenceWebScreens.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					// An empty collection is simply replaced by a new one sized to the capacity
					// requested by the loader.
					if(ReferenceWebScreens.IsEmpty()) {
						_referenceWebScreens = this.CreateSSCollection<ReferenceWebScreen>(ReferenceWebScreensCollectionMetadata, capacity);
					} else {
						// Every item already present must come from the system structure. Any
						// other item makes the assertion fail before the collection is rebuilt.
						ReferenceWebScreens.All(x => x.FromSystemStructure).MustBeTrue();
						var oldCollection = ReferenceWebScreens;
						// For example, with capacity 10 and 3 system items already present, the
						// new collection is sized for 13, the 3 are copied in first, and the
						// loader then adds the remaining 10.
						_referenceWebScreens = this.CreateSSCollection<ReferenceWebScreen>(ReferenceWebScreensCollectionMetadata, capacity + oldCollection.Count);
						_referenceWebScreens.AddAll(oldCollection);
					}
					break;
				case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebBlocks:
					if(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						ReferenceWebBlocks.IsReadOnly.MustBeTrue();
					} else {
						(ReferenceWebBlocks.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					if(ReferenceWebBlocks.IsEmpty()) {
						_referenceWebBlocks = this.CreateSSCollection<ReferenceWebBlock>(ReferenceWebBlocksCollectionMetadata, capacity);
					} else {
						ReferenceWebBlocks.All(x => x.FromSystemStructure).MustBeTrue();
						var oldCollection = ReferenceWebBlocks;
						_referenceWebBlocks = this.CreateSSCollection<ReferenceWebBlock>(ReferenceWebBlocksCollectionMetadata, capacity + oldCollection.Count);
						_referenceWebBlocks.AddAll(oldCollection);
					}
					break;
				default:
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
					break;
			}
		}
		#endregion

		#region IsEmpty Methods
		/// <summary>
		/// Each collection is checked on its own. The handler slot counts as empty when the field
		/// is null.
		/// </summary>
		public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
			switch(collectionIndex) {
				case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebScreens:
					return ReferenceWebScreens.IsEmpty();
				case BridaNia.Model.Implementation.CollectionIndex.ReferenceWebBlocks:
					return ReferenceWebBlocks.IsEmpty();
				case BridaNia.Model.Implementation.CollectionIndex.FlowExceptionHandler:
					return FlowExceptionHandler == null;
				default:
					return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}
		#endregion
		#endregion
		#region Whitebox interface for ReferenceWebScreen
		#region Gets child/collection
		ISSCollection<ReferenceWebScreen> IParent<ReferenceWebScreen>.GetChildCollection(ReferenceWebScreen child) {
			// Returns the whole screens collection whichever screen is passed, because every
			// screen lives in the same collection.
			return ReferenceWebScreens;
		}
		#endregion
		#region Add to collection
		/// <summary>
		/// The collection is initialised lazily on first add. Add must succeed, since a duplicate
		/// fails the result check. Events are raised only after the scope-affecting change is done.
		/// </summary>
		void IParent<ReferenceWebScreen>.AddChild(ReferenceWebScreen child, bool isLazyLoading) {
			// The collection change runs inside DoModelChangeAffectingScopeCaches, with
			// isLazyLoading passed through, so the owning module can handle scope caches around
			// it.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				// Initialize turns the empty placeholder into a real collection on first use. The
				// private setter records undo only when the returned reference differs.
				ReferenceWebScreens = ReferenceWebScreens.Initialize(this, ReferenceWebScreensCollectionMetadata);
				ReferenceWebScreens.Add(child).AndCheckResult();
			});
			// On add, OnAfterChildAdded runs before the collection update event. RemoveChild uses
			// the opposite order, raising the update before OnAfterChildRemoved.
			OnAfterChildAdded(child);
			OnCollectionUpdate(ReferenceWebScreensCollectionMetadata, UpdateReason.ChildCreated);
		}
		#endregion
		#region Remove from collection
		/// <summary>
		/// The previous index is always reported as -1; removal does not track the position.
		/// </summary>
		void IParent<ReferenceWebScreen>.RemoveChild(ReferenceWebScreen child) {
			var previousIndex = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				// Remove must succeed. Removing a screen that is not in the collection fails the
				// result check inside the scope-cache wrapper.
				ReferenceWebScreens.Remove(child).AndCheckResult();
			});
			// ChildDeleted is the reason OnAfterCollectionUpdate tests when deciding whether the
			// flow should delete itself.
			OnCollectionUpdate(ReferenceWebScreensCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, previousIndex);
		}
		void IParent<ReferenceWebScreen>.OnChildUpdate(ReferenceWebScreen child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			// The original change metadata and its owner are passed along, so listeners can see
			// which nested property changed and whether change tracking should be ignored.
			OnCollectionUpdate(ReferenceWebScreensCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		CollectionMetadata IParent<ReferenceWebScreen>.GetChildCollectionMetadata(ReferenceWebScreen child) {
			return ReferenceWebScreensCollectionMetadata;
		}
		#endregion
		#endregion
		#region Whitebox interface for ReferenceWebBlock
		#region Gets child/collection
		ISSCollection<ReferenceWebBlock> IParent<ReferenceWebBlock>.GetChildCollection(ReferenceWebBlock child) {
			// Returns the whole blocks collection whichever block is passed.
			return ReferenceWebBlocks;
		}
		#endregion
		#region Add to collection
		void IParent<ReferenceWebBlock>.AddChild(ReferenceWebBlock child, bool isLazyLoading) {
			// Blocks follow the same add steps as screens: scope-cache wrapper, lazy Initialize,
			// checked Add, then the child-added hook and a ChildCreated event.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				ReferenceWebBlocks = ReferenceWebBlocks.Initialize(this, ReferenceWebBlocksCollectionMetadata);
				ReferenceWebBlocks.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(ReferenceWebBlocksCollectionMetadata, UpdateReason.ChildCreated);
		}
		#endregion
		#region Remove from collection
		void IParent<ReferenceWebBlock>.RemoveChild(ReferenceWebBlock child) {
			var previousIndex = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				// Blocks are removed like screens. A block missing from the collection fails the
				// result check.
				ReferenceWebBlocks.Remove(child).AndCheckResult();
			});
			OnCollectionUpdate(ReferenceWebBlocksCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, previousIndex);
		}
		void IParent<ReferenceWebBlock>.OnChildUpdate(ReferenceWebBlock child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(ReferenceWebBlocksCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		CollectionMetadata IParent<ReferenceWebBlock>.GetChildCollectionMetadata(ReferenceWebBlock child) {
			return ReferenceWebBlocksCollectionMetadata;
		}
		#endregion
		#endregion
		#region Whitebox interface for ReferenceFlowExceptionHandlingFlow
		#region Gets child/collection
		ISSCollection<ReferenceFlowExceptionHandlingFlow> IParent<ReferenceFlowExceptionHandlingFlow>.GetChildCollection(ReferenceFlowExceptionHandlingFlow child) {
			// The single handler is wrapped as a sequence of zero or one item, so callers get a
			// collection even when no handler is set.
			return FlowExceptionHandler.ToSSSequence();
		}
		#endregion
		#region Add to collection
		/// <summary>
		/// The handler slot must be empty before adding and set before removing, so a second
		/// handler fails.
		/// </summary>
		void IParent<ReferenceFlowExceptionHandlingFlow>.AddChild(ReferenceFlowExceptionHandlingFlow child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				// The assertion runs before the assignment, so adding a second handler fails and
				// leaves the existing one in place.
				FlowExceptionHandler.MustNotBeSet();
				FlowExceptionHandler = child;
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildCreated);
		}
		#endregion
		#region Remove from collection
		void IParent<ReferenceFlowExceptionHandlingFlow>.RemoveChild(ReferenceFlowExceptionHandlingFlow child) {
			var previousIndex = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				// Checks only that some handler is present. The slot is then cleared whichever
				// handler object was passed in.
				FlowExceptionHandler.MustBeSet();
				FlowExceptionHandler = null;
			});
			OnCollectionUpdate(FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, previousIndex);
		}
		void IParent<ReferenceFlowExceptionHandlingFlow>.OnChildUpdate(ReferenceFlowExceptionHandlingFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			// Handler updates are reported against the handler collection metadata, just as screen
			// and block updates are reported against theirs.
			OnCollectionUpdate(FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		CollectionMetadata IParent<ReferenceFlowExceptionHandlingFlow>.GetChildCollectionMetadata(ReferenceFlowExceptionHandlingFlow child) {
			return FlowExceptionHandlerCollectionMetadata;
		}
		#endregion
		#endregion
		#endregion
		#endregion
		#endregion
		#region Metadata

		#region Collection Metadata

		/// <summary>
		/// The CollectionIndex here must match the one used by TryGetChildCollection,
		/// InnerLoadChildren and InitializeCollectionDuringLoad. The "Interface" string matches
		/// Kind.ESpaceTreeTab.
		/// </summary>
		public static readonly CollectionMetadata ReferenceWebScreensCollectionMetadata = new CollectionMetadata(
			BridaNia.Model.Implementation.CollectionIndex.ReferenceWebScreens,
			"WebScreens",
			true,
			false,
			false,
			false,
			true,
			true,
			false,
			null,
			"Interface",
			false,
			typeof(ReferenceWebScreen.Kind),
			false,
			false,
			false,
			true,
			false,
			true,
			false,
			false,
			false,
			false
			);

		/// <summary>
		/// Apart from the index, name and kind type, the arguments are identical to those of the
		/// screens metadata.
		/// </summary>
		public static readonly CollectionMetadata ReferenceWebBlocksCollectionMetadata = new CollectionMetadata(
			BridaNia.Model.Implementation.CollectionIndex.ReferenceWebBlocks,
			"WebBlocks",
			true,
			false,
			false,
			false,
			true,
			true,
			false,
			null,
			"Interface",
			false,
			typeof(ReferenceWebBlock.Kind),
			false,
			false,
			false,
			true,
			false,
			true,
			false,
			false,
			false,
			false
			);

		/// <summary>
		/// Differs from the screens and blocks metadata in two of the early flags and one later
		/// flag, and names the handler kind type.
		/// </summary>
		public static readonly CollectionMetadata FlowExceptionHandlerCollectionMetadata = new CollectionMetadata(
			BridaNia.Model.Implementation.CollectionIndex.FlowExceptionHandler,
			"ExceptionHandler",
			true,
			false,
			true,
			true,
			true,
			true,
			false,
			null,
			"Interface",
			false,
			typeof(ReferenceFlowExceptionHandlingFlow.Kind),
			false,
			false,
			false,
			true,
			false,
			false,
			false,
			false,
			false,
			false
			);
		#endregion
		#region Attributes Metadata

		/// <summary>
		/// GetPropertyByName matches against the descriptor's name, not against the strings here.
		/// The static is read by the Set methods, Serialize, the loaders and merge.
		/// </summary>
		public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
			"Name",
			"Name",
			true,
			String.Empty,
			false,
			false,
			false,
			false,
			false,
			true,
			true,
			false,
			false,
			false,
			false,
			true,
			false,
			false,
			null
			);

		public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(
			"Description",
			"Description",
			true,
			String.Empty,
			true,
			false,
			false,
			false,
			true,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			null
			);

		public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
			"CreatedBy",
			"CreatedBy",
			false,
			String.Empty,
			false,
			false,
			false,
			false,
			true,
			false,
			true,
			false,
			true,
			false,
			false,
			false,
			false,
			true,
			null
			);

		public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
			"LastModifiedBy",
			"LastModifiedBy",
			true,
			String.Empty,
			false,
			false,
			false,
			false,
			true,
			false,
			true,
			false,
			true,
			false,
			false,
			false,
			false,
			true,
			null
			);

		public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
			"LastModifiedDate",
			"LastModifiedDate",
			true,
			String.Empty,
			false,
			false,
			false,
			false,
			true,
			false,
			true,
			false,
			true,
			false,
			false,
			false,
			false,
			true,
			null
			);

		public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
			"LastMergedBy",
			"LastMergedBy",
			true,
			String.Empty,
			false,
			false,
			false,
			false,
			true,
			false,
			true,
			false,
			true,
			false,
			false,
			false,
			false,
			true,
			null
			);

		public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
			"LastMergedDate",
			"LastMergedDate",
			true,
			String.Empty,
			false,
			false,
			false,
			false,
			true,
			false,
			true,
			false,
			true,
			false,
			false,
			false,
			false,
			true,
			null
			);

		/// <summary>
		/// Used by both the critical loading pass and XML saving, where it is the one attribute
		/// written with the extra flag.
		/// </summary>
		public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata(
			"OriginalKey",
			"OriginalKey",
			true,
			String.Empty,
			true,
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			false,
			false,
			false,
			false,
			false,
			true,
			null
			);

		public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata(
			"OriginalName",
			"OriginalName",
			true,
			String.Empty,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			false,
			false,
			false,
			true,
			false,
			false,
			null
			);

		public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata(
			"FullSignatureHash",
			"",
			false,
			String.Empty,
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			null
			);

		public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata(
			"CompatibilitySignatureHash",
			"",
			false,
			String.Empty,
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			null
			);

		public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata(
			"Folder",
			"Folder",
			true,
			String.Empty,
			true,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			true,
			null
			);

		/// <summary>
		/// The setter lambda calls the public SetName, so edits made through the descriptor get
		/// clash resolution and rename listeners.
		/// </summary>
		public static readonly PropertyDescriptor NamePropertyDescriptor = new NamePropertyDescriptor<ReferenceWebFlow>(
			new PropertyDescriptorInfo(
			PropertyType.String,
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
			_ => (object)null,
			null
			),
			_ => NamePropertyMetadata,
			obj => obj.Name, 
			(obj, val) => obj.SetName(val)
		);

		/// <summary>
		/// Declared with its concrete type, which lets ValidateProperties call ValidateMaxLength on
		/// it directly.
		/// </summary>
		public static readonly DescriptionPropertyDescriptor<ReferenceWebFlow> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ReferenceWebFlow>(
			new PropertyDescriptorInfo(
			PropertyType.Description,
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
			_ => (object)null,
			null
			),
			_ => DescriptionPropertyMetadata,
			obj => obj.Description, 
			(obj, val) => obj.Description = val
		);

		/// <summary>
		/// The getter and setter go through the public property, so descriptor writes arrive as
		/// PropertyChanged and are normalised by SetCreatedBy.
		/// </summary>
		public static readonly PropertyDescriptor CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebFlow>(
			new PropertyDescriptorInfo(
			PropertyType.CreatedBy,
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
			_ => (object)null,
			null
			),
			_ => CreatedByPropertyMetadata,
			obj => obj.CreatedBy, 
			(obj, val) => obj.CreatedBy = val,
			false
		);

		public static readonly PropertyDescriptor LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebFlow>(
			new PropertyDescriptorInfo(
			PropertyType.LastModifiedBy,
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
			_ => (object)null,
			null
			),
			_ => LastModifiedByPropertyMetadata,
			obj => obj.LastModifiedBy, 
			(obj, val) => obj.LastModifiedBy = val,
			false
		);

		/// <summary>
		/// The default-value lambda returns default(DateTime), unlike the string descriptors, which
		/// return null.
		/// </summary>
		public static readonly PropertyDescriptor LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceWebFlow>(
			new PropertyDescriptorInfo(
			PropertyType.LastModifiedDate,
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
			_ => default(DateTime),
			null
			),
			_ => LastModifiedDatePropertyMetadata,
			obj => obj.LastModifiedDate, 
			(obj, val) => obj.LastModifiedDate = val
		);

		public static readonly PropertyDescriptor LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebFlow>(
			new PropertyDescriptorInfo(
			PropertyType.LastMergedBy,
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
			_ => (object)null,
			null
			),
			_ => LastMergedByPropertyMetadata,
			obj => obj.LastMergedBy, 
			(obj, val) => obj.LastMergedBy = val,
			false
		);

		public static readonly PropertyDescriptor LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceWebFlow>(
			new PropertyDescriptorInfo(
			PropertyType.LastMergedDate,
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
			_ => default(DateTime),
			null
			),
			_ => LastMergedDatePropertyMetadata,
			obj => obj.LastMergedDate, 
			(obj, val) => obj.LastMergedDate = val
		);

		/// <summary>
		/// Setting through this descriptor goes through the OriginalKey property and so records
		/// undo and raises an event.
		/// </summary>
		public static readonly PropertyDescriptor OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceWebFlow, ObjectKey>(
			new PropertyDescriptorInfo(
			PropertyType.OriginalKey,
			"OriginalKey",
			"OriginalKey",
			null,
			null,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			_ => (object)null,
			null
			),
			_ => OriginalKeyPropertyMetadata,
			obj => obj.OriginalKey, 
			(obj, val) => obj.OriginalKey = val
		);

		public static readonly PropertyDescriptor OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceWebFlow>(
			new PropertyDescriptorInfo(
			PropertyType.OriginalName,
			"OriginalName",
			"Original Name",
			null,
			null,
			false,
			false,
			false,
			true,
			true,
			false,
			false,
			_ => (object)null,
			null
			),
			_ => OriginalNamePropertyMetadata,
			obj => obj.OriginalName, 
			(obj, val) => obj.OriginalName = val,
			false
		);

		public static readonly PropertyDescriptor FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceWebFlow, System.Guid>(
			new PropertyDescriptorInfo(
			PropertyType.Guid,
			"FullSignatureHash",
			"FullSignatureHash",
			null,
			null,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			_ => default(Guid),
			null
			),
			_ => FullSignatureHashPropertyMetadata,
			obj => obj.FullSignatureHash, 
			(obj, val) => obj.FullSignatureHash = val
		);

		public static readonly PropertyDescriptor CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceWebFlow, System.Guid>(
			new PropertyDescriptorInfo(
			PropertyType.Guid,
			"CompatibilitySignatureHash",
			"CompatibilitySignatureHash",
			null,
			null,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			_ => default(Guid),
			null
			),
			_ => CompatibilitySignatureHashPropertyMetadata,
			obj => obj.CompatibilitySignatureHash, 
			(obj, val) => obj.CompatibilitySignatureHash = val
		);

		/// <summary>
		/// Declared with its concrete type so that InnerRefreshState can call
		/// CoerceValueAndKeepPrevious on it after import or merge.
		/// </summary>
		public static readonly ModelObjectPropertyDescriptor<ReferenceWebFlow, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<ReferenceWebFlow, AbstractModelFolder>(
			new PropertyDescriptorInfo(
			PropertyType.ModelFolder,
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
			_ => (object)null,
			null
			),
			_ => FolderPropertyMetadata,
			obj => obj.Folder, 
			(obj, val) => obj.Folder = val
		);
		#endregion
		#endregion
		#region Constructors
		/// <summary>
		/// Treats the Reference as IParent&lt;ReferenceWebFlow&gt; and delegates to the general
		/// constructor.
		/// </summary>
		public ReferenceWebFlow(Reference parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((IParent<ReferenceWebFlow>)parent, name, originalKey) { }

		/// <summary>
		/// The base constructor receives the parent's object view before any field is set. The body
		/// then sets the name and key under one write lock.
		/// </summary>
		public ReferenceWebFlow(ServiceStudio.Model.Interfaces.IParent<ReferenceWebFlow> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
		{
		    EnterWriteLock();
		    try
		    {
		        // Goes through the public SetName, so the initial name is clash-resolved and
		        // recorded for undo like a user edit.
		        SetName(name);
		        OriginalKey = originalKey;
		        // Runs last, after the name and key are in place, while the write lock is still
		        // held.
		        OnAfterInit();
		    }
		    finally
		    {
		        ExitWriteLock();
		    }
		}

		/// <summary>
		/// The empty collections keep ReferenceWebScreens and ReferenceWebBlocks non-null until a
		/// load replaces them.
		/// </summary>
		private ReferenceWebFlow(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
			// Used by the kind's loader and merge factories. Only the collections are set, and
			// every scalar stays at its default until loading or merging fills it.
			_referenceWebScreens = EmptyCollection<ReferenceWebScreen>();
			_referenceWebBlocks = EmptyCollection<ReferenceWebBlock>();
		}

		/// <summary>
		/// The fields are read in the same order as the undo serializer writes them. A null
		/// collection read back is turned into an empty one so that later code can enumerate it.
		/// </summary>
		public ReferenceWebFlow(IUndoDeserializer reader) : base(reader) {
			_referenceWebScreens = EmptyCollection<ReferenceWebScreen>();
			_referenceWebBlocks = EmptyCollection<ReferenceWebBlock>();
			reader.Read(out _name);
			reader.Read(out _description);
			reader.Read(out _createdBy);
			reader.Read(out _lastModifiedBy);
			reader.Read(out _lastModifiedDate);
			reader.Read(out _lastMergedBy);
			reader.Read(out _lastMergedDate);
			reader.Read(out _originalKey);
			reader.Read(out _originalName);
			reader.Read(out _fullSignatureHash);
			reader.Read(out _compatibilitySignatureHash);
			// The folder is read directly, so no referer link is added to it, just as in
			// LoadPropertyAttributes.
			reader.Read(out _folder);
			reader.Read(out _referenceWebScreens);
			if(_referenceWebScreens == null) {
				_referenceWebScreens = EmptyCollection<ReferenceWebScreen>();
			}
			reader.Read(out _referenceWebBlocks);
			if(_referenceWebBlocks == null) {
				_referenceWebBlocks = EmptyCollection<ReferenceWebBlock>();
			}
			// No null substitution here, because a null handler already means that no handler
			// exists.
			reader.Read(out _flowExceptionHandler);
		}
		#endregion
		#region Check Dependencies From Element Selector

		/// <summary>
		/// After a merge, update events are raised only for the properties the merge actually set.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			// The base events go first. Each property here then gets an update only when wasSet
			// reports that the merge wrote it.
			base.CallEventsForMergedProperties(wasSet);
			if(wasSet(NamePropertyMetadata)) {
				OnPropertyUpdate(NamePropertyMetadata);
			}
			if(wasSet(DescriptionPropertyMetadata)) {
				OnPropertyUpdate(DescriptionPropertyMetadata);
			}
			if(wasSet(CreatedByPropertyMetadata)) {
				OnPropertyUpdate(CreatedByPropertyMetadata);
			}
			if(wasSet(LastModifiedByPropertyMetadata)) {
				OnPropertyUpdate(LastModifiedByPropertyMetadata);
			}
			if(wasSet(LastModifiedDatePropertyMetadata)) {
				OnPropertyUpdate(LastModifiedDatePropertyMetadata);
			}
			if(wasSet(LastMergedByPropertyMetadata)) {
				OnPropertyUpdate(LastMergedByPropertyMetadata);
			}
			if(wasSet(LastMergedDatePropertyMetadata)) {
				OnPropertyUpdate(LastMergedDatePropertyMetadata);
			}
			if(wasSet(OriginalKeyPropertyMetadata)) {
				OnPropertyUpdate(OriginalKeyPropertyMetadata);
			}
			if(wasSet(OriginalNamePropertyMetadata)) {
				OnPropertyUpdate(OriginalNamePropertyMetadata);
			}
			if(wasSet(FullSignatureHashPropertyMetadata)) {
				OnPropertyUpdate(FullSignatureHashPropertyMetadata);
			}
			if(wasSet(CompatibilitySignatureHashPropertyMetadata)) {
				OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
			}
			if(wasSet(FolderPropertyMetadata)) {
				OnPropertyUpdate(FolderPropertyMetadata);
			}
		}
		#endregion
		#region Merge

		/// <summary>
		/// Each foreign property is copied unless the match skips it, and skipped ones are reported
		/// to the caller.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			// The cast assumes the matched foreign object is also a ReferenceWebFlow and throws
			// InvalidCastException otherwise.
			var foreignObject = (ReferenceWebFlow)Match.ForeignObject;
			if(Match.SkipProperty(NamePropertyMetadata)) {
				skippedProperties.Add(NamePropertyMetadata);
			} else {
				// Merge reason skips NameClash, so the foreign name is kept even if it clashes.
				// Rename listeners still run unless the module skips them.
				SetName(foreignObject.Name, SetReason.Merge);
			}
			if(Match.SkipProperty(DescriptionPropertyMetadata)) {
				skippedProperties.Add(DescriptionPropertyMetadata);
			} else {
				SetDescription(foreignObject.Description, SetReason.Merge);
			}
			if(Match.SkipProperty(CreatedByPropertyMetadata)) {
				skippedProperties.Add(CreatedByPropertyMetadata);
			} else {
				SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
			}
			if(Match.SkipProperty(LastModifiedByPropertyMetadata)) {
				skippedProperties.Add(LastModifiedByPropertyMetadata);
			} else {
				SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
			}
			if(Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
				skippedProperties.Add(LastModifiedDatePropertyMetadata);
			} else {
				SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
			}
			if(Match.SkipProperty(LastMergedByPropertyMetadata)) {
				skippedProperties.Add(LastMergedByPropertyMetadata);
			} else {
				SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
			}
			if(Match.SkipProperty(LastMergedDatePropertyMetadata)) {
				skippedProperties.Add(LastMergedDatePropertyMetadata);
			} else {
				SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
			}
			if(Match.SkipProperty(OriginalKeyPropertyMetadata)) {
				skippedProperties.Add(OriginalKeyPropertyMetadata);
			} else {
				// The foreign key is merged like any other property, unless the match skips it.
				SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
			}
			if(Match.SkipProperty(OriginalNamePropertyMetadata)) {
				skippedProperties.Add(OriginalNamePropertyMetadata);
			} else {
				SetOriginalName(foreignObject.OriginalName, SetReason.Merge);
			}
			if(Match.SkipProperty(FullSignatureHashPropertyMetadata)) {
				skippedProperties.Add(FullSignatureHashPropertyMetadata);
			} else {
				SetFullSignatureHash(foreignObject.FullSignatureHash, SetReason.Merge);
			}
			if(Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata)) {
				skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
			} else {
				SetCompatibilitySignatureHash(foreignObject.CompatibilitySignatureHash, SetReason.Merge);
			}
			if(Match.SkipProperty(FolderPropertyMetadata)) {
				skippedProperties.Add(FolderPropertyMetadata);
			} else {
				// The foreign folder is mapped to its local match; a missing or zombie match
				// leaves the folder null.
				var nFolder = foreignObject.Folder;
				var resultReference = nFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(nFolder);
				// A local match marked IsZombie is treated as missing, so the flow is left without
				// a folder rather than pointing at it.
				resultReference = resultReference != null && resultReference.IsZombie ? null : resultReference;
				// The Merge reason skips ValidateFolderChange, while referers and undo are still
				// updated through SetFolder.
				SetFolder(resultReference, SetReason.Merge);
			}
		}
		#endregion
		#region Scope
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			// A new scope entry is created on every call, tied to the given parent and context.
			return new ReferenceWebFlowScopeEntry(parent, context, this);
		}
		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			// Creates the cache for top-level scope entries, specific to this flow.
			return new ReferenceWebFlowScopeCache(this);
		}
		#endregion
		#region Refresh

		/// <summary>
		/// Imported objects are fixed up before the base refresh. The folder is then coerced to a
		/// valid value after import or merge, keeping the previous one where possible.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			if(reason == RefreshReason.ImportedObject) {
				// Import fix-ups run before the base refresh, so the base sees the state they
				// produce.
				this.RefreshStateAfterImport(additionalDataGetter);
			}
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
				// Runs after the base refresh, for imported and merged objects only. Other refresh
				// reasons leave the folder as it is.
				FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}
		#endregion
		#region Implementation of IObjectWithWritableName

		/// <summary>
		/// The name is never optional, so interface callers must always provide one.
		/// </summary>
		bool IObjectWithWritableName.NameIsOptional => false;

		PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
		#endregion
		#region Implementation of IObjectWithModelFolder

		IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;
		#endregion
		#region Implementation of IObjectWithCompleteDescription

		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

		string IObjectWithDescription.CompleteDescription => Description;
		#endregion

		#region Invalidate Hashes

		/// <summary>
		/// Renaming the flow makes the compilation and debugger hashes of its direct screens
		/// invalid.
		/// </summary>
		protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
			base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
			if(ReferenceEquals(metadata, NamePropertyMetadata)) {
				// Only direct ReferenceWebScreen children are invalidated, for both the
				// Compilation and Debugger hash types at once. Blocks and deeper objects are left
				// alone.
				this.GetDirectChildrenOfType<ReferenceWebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
				// Returns once the name has been handled. Any other metadata gets only the base
				// invalidation.
				return;
			}
		}
		#endregion

		#region After Name Used Changed

		protected override void ForEachNameUsedInReferenceDependentChildren(Action<AbstractObject> action) {
			base.ForEachNameUsedInReferenceDependentChildren(action);
			// Both screens and blocks implement this interface, per the direct-children tables
			// above, so the action runs on each one after the base children.
			this.GetDirectChildrenOfType<INodeWithFlowInNameUsedInReference>().Apply(obj => action(obj.AsAbstractObject));
		}
		#endregion
		#region After Child Updated
		/// <summary>
		/// Deleting the last child deletes the flow itself, so an empty reference flow is never
		/// left behind.
		/// </summary>
		protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
			base.OnAfterCollectionUpdate(collection, reason);
			// Only deletions trigger this. For example, a flow holding one screen and nothing else
			// deletes itself as soon as that screen is removed.
			if(reason == UpdateReason.ChildDeleted && DirectChildren.IsEmpty()) {
				Delete();
			}
		}
		#endregion
		#region Hidden

		/// <summary>
		/// The flow is hidden only when it has no handler and all its blocks and screens are
		/// hidden; empty collections count as all hidden. The setter only asserts that the value
		/// matches.
		/// </summary>
		public bool Hidden {
			get {
				// All returns true on an empty sequence, so a flow with no blocks counts as having
				// all its blocks hidden.
				var allWebBlocksAreHidden = ReferenceWebBlocks.All(webBlock => webBlock.Hidden);
				var flowExceptionHandlerIsNull = FlowExceptionHandler == null;
				var allWebScreensAreHidden = ReferenceWebScreens.All(webScreen => webScreen.Hidden);
				return allWebBlocksAreHidden && flowExceptionHandlerIsNull && allWebScreensAreHidden;
			}
			// Assigning a value that differs from the computed one fails the assertion. Assigning
			// an equal value changes nothing.
			set => value.MustBeEqualTo(((ITopLevelReferenceElement)this).Hidden);
		}
		#endregion
		#region Class-level customizations

		/// <summary>
		/// Original Name is shown right after Name.
		/// </summary>
		protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) {
			base.CustomizePropertiesOrder(properties);
			// Moves the OriginalName descriptor to follow Name after the base ordering has run.
			// PropertyCollection calls this only when building its cache.
			properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
		}
		#endregion
		/// <summary>
		/// The icon is computed per object by the kind, so two flows can show different icons.
		/// </summary>
		public override Icon Icon => AbstractObjectKind.GetIconForObject(this);
		#endregion
	}
}
