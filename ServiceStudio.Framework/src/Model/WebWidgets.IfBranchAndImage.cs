/*
 * Two nested model classes of the static WebWidgets class live here: IfBranch holds the widgets
 * placed on one side of an if/else, and Image is a top-level widget whose property setters keep
 * undo, references and notifications in step. IfBranch keeps its children in a ChildWidgets
 * sequence that starts as an empty sequence and is initialized on the first add through the
 * explicit IParent methods. Those methods wrap the change in the owner eSpace's scope-cache change
 * and then raise child and collection notifications. Binary serialization, XML load/save and
 * visitor dispatch each run the base behaviour first and then handle ChildWidgets. Image's setters
 * share one sequence: normalize, compare, take the write lock, record an undo change, assign, and
 * raise a property update, with the lock released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model 
{
	/*************************************************************************/
	/*************************** Web Widgets *********************************/
	/*************************************************************************/

	public static partial class WebWidgets
	{
		/// <summary>
		/// Defines the contents of the else or the if branch of an if/else.
		/// </summary>
		public sealed partial class IfBranch : AbstractServerWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IIfBranchWidget, BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IIfBranchWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IExpandableWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.IIfBranch, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> {
			// Static caches shared by every branch, filled lazily on first read by
			// SpecificPropertyCollection and PropertyCollection and then reused.
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>The child collections of a branch, numbered by their collection index.</summary>
			private enum Collection : ushort {
				/// <summary>
				/// Takes its number from CollectionIndex.ChildWidgets, so casting a CollectionIndex
				/// to this enum and back keeps the same value.
				/// </summary>
				ChildWidgets = (ushort)CollectionIndex.ChildWidgets
			}
			// The cast lets the switch match the private enum; any index other than ChildWidgets
			// falls through to the base class.
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
				switch ((WebWidgets.IfBranch.Collection)collectionIndex) {
					case Collection.ChildWidgets:
						return Collections.IsEmpty(ChildWidgets);
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			
			// The constructors leave ChildWidgets as an empty sequence, so it is reassigned from
			// Collections.Initialize with this branch and the collection metadata before the add.
			// The add runs inside DoModelChangeAffectingScopeCaches, and the child hook and
			// ChildCreated update fire only after that block returns.
			void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading) {
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
					ChildWidgets.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
			}
			
			// The index is read before removal because OnAfterChildRemoved needs the child's old
			// position to update the grid layout. Here the collection update fires before the
			// child hook, the reverse of the order in AddChild.
			void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child) {
				var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
					ChildWidgets.RemoveAt(indexInParent);
				});
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			
			// Passes a child's change upward as a ChildUpdated collection update, keeping the
			// original metadata, its owner and the change-tracking flag, and then runs the
			// per-child hook.
			void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			// A branch has only the one child collection, so the child argument is not consulted.
			CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child) {
				return ChildWidgetsCollectionMetadata;
			}
			
			ISSCollection<AbstractTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child) {
				return ChildWidgets;
			}
			// Any kind that is an AbstractTopLevelWidgetKind, including derived kinds, maps to
			// ChildWidgets; other kinds go to the base.
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				if (kind is AbstractTopLevelWidgetKind) {
					return ChildWidgetsCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
			// Static delegates that read and write the backing field of a given branch, so one
			// pair serves every instance.
			private static readonly Func<IfBranch, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = (obj) => obj._childWidgets;
			private static readonly Action<IfBranch, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj, val) => { obj._childWidgets = val; };
			// Registers the collection under the ChildWidgets index with the name "Widgets" and
			// AbstractTopLevelWidgetKind as the element kind; the boolean flags are positional and
			// keep the order of the CollectionMetadata constructor.
			public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(
				(CollectionIndex)Collection.ChildWidgets, "Widgets",
				false, false, true, false, false, true, false, null, "All", false,
				typeof(AbstractTopLevelWidgetKind),
				false, false, false, false, false, false, false, false, false, false);
			
			// The cast selects the general constructor below. It succeeds at runtime only if If
			// implements IParent<IfBranch>.
			public IfBranch(If parent) : this((IParent<IfBranch>) parent) {}
			public IfBranch(IParent<IfBranch> parent) : base(parent.AsAbstractObject)
			{
			    // The field is set before OnAfterInit so init hooks see an empty sequence rather
			    // than null. OnAfterInit runs under the write lock, and the finally block releases
			    // the lock even if it throws.
			    _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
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

			// Key-based construction sets only the empty sequence; it neither takes the lock nor
			// calls OnAfterInit.
			private IfBranch(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
				_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
			}
			public IfBranch(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
				_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				// Reads the children after the base constructor has read its own data, matching
				// the order in which Serialize writes them.
				reader.Read(out _childWidgets);
				// A null result is replaced so that ChildWidgets is never null after undo
				// deserialization.
				if (_childWidgets == null) _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
			}
			// Writes ChildWidgets after the base data, and only when the writer accepts that
			// collection's metadata.
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) writer.Write(ChildWidgets);
			}
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				// Loads ChildWidgets through the loader by collection index, after the base has
				// loaded its children and only if the loader accepts the metadata.
				if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) loader.LoadChildren(this, (CollectionIndex)Collection.ChildWidgets);
			}
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SaveChildren(saver);
				// The current count is passed together with the collection itself.
				if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
			}
			[DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor) { visitor.Visit(this); }
			// Enter and exit hooks let a recursive visitor decide, through the returned
			// VisitorResult, how to treat this branch and run its exit logic.
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) { return visitor.OnEnter(this); }
			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) { visitor.OnExit(this); }
			// The grid layout follows only children that are widgets and not grid-child widgets.
			// For example, moving such a widget from index 0 to 2 passes 0 and 2 to the grid
			// layout; an Image, being an IGridChildWidget, is ignored.
			internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent) {
				base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
				if (child is ServiceStudio.Model.Interfaces.IWidget && !(child is IGridChildWidget)) {
					GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
				}
			}
			// Uses the same filter as moves; oldIndexInParent is the position the child held
			// before removal.
			protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent) {
				base.OnAfterChildRemoved(child, oldIndexInParent);
				if (child is ServiceStudio.Model.Interfaces.IWidget && !(child is IGridChildWidget)) {
					GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
				}
			}
			// Only updates of ChildWidgets are forwarded to WidgetExtensions; any other collection
			// gets only the base handling.
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection, reason);
				if (collection == ChildWidgetsCollectionMetadata) {
					WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
				}
			}
			// Scope lookups for a branch use entries and a top-level cache specific to IfBranch.
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new IfBranchScopeEntry(parent, context, this); }
			protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new IfBranchScopeCache(this); }
			
			// Built without a lock on first read; it holds a single descriptor wrapping the
			// ChildWidgets collection.
			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if (specificProperties == null) {
						specificProperties = new List<IPropertyDescriptor> {
							new ChildrenWrapperPropertyDescriptor(
								(CollectionIndex)Collection.ChildWidgets,
								nameof(ChildWidgets))};
					}
					return specificProperties;
				}
			}
			
			// Locks on the IfBranch type so the combined list is built once. Because
			// inheritedProperties is created empty here, the result holds only the specific
			// properties, in the order set by CustomizePropertiesOrder.
			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					lock (typeof(IfBranch)) {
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
			
			#region Getters
			// True when this object is the parent's TrueBranch (the if side) and false for the
			// else side.
			public bool Branch { get { return this == Parent.TrueBranch; } }
			
			ServiceStudio.Model.Interfaces.IIfWidget ServiceStudio.Model.Interfaces.IIfBranchWidget.Parent { get { return Parent; } }
			
			bool ServiceStudio.Model.Interfaces.IIfBranchWidget.IsEmpty { get { return Collections.IsEmpty(ChildWidgets); } }
			
			// The icon follows Branch: False.ico for the else side and True.ico for the if side.
			public override Icon Icon {
				get {
					if (!Branch) return "ServiceStudio.Framework/Images/False.ico".ToIcon();
					return "ServiceStudio.Framework/Images/True.ico".ToIcon();
				}
			}
			
			bool ServiceStudio.Model.Interfaces.IExpandableWidget.IsExpanded { get { return this.IsExpanded(); } }
			
			ServiceStudio.Model.Interfaces.IWidgetWithDesignMode ServiceStudio.Model.Interfaces.IExpandableWidget.ExpandingOwner { get { return Parent; } }
			
			// A branch always accepts drops inside itself, whatever is being dragged.
			public override bool CanDropInside() {
				return true;
			}
			#endregion
			
			#region Extra methods
			ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) { return PluginExtensions.CreateWidget(this, customObjectDescriptor); }
			
			WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>() { return LegacyWidgetFactory.CreateWidget<WidgetType>(this); }
			
			// The plugin view of the widgets is the same ChildWidgets sequence, not a copy made
			// here.
			IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets { get { return ChildWidgets; } }
			#endregion
			
			#region WebWidgets.IfBranch Signature
			// Indexes ChildWidgets directly, so what happens on an out-of-range index depends on
			// that sequence.
			public ServiceStudio.PluginAPI.Model.UI.IWidget GetChildAtIndex(int index) { return ChildWidgets[index]; }
			#endregion
			
			// The plugin kind is the shared Instance for IfBranch.Kind.
			ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget.Kind { get { return ServiceStudio.Model.AbstractServerWebWidgetKind<WebWidgets.IfBranch.Kind>.Instance; } }
		}
		
		/// <summary>
		/// Displays an image, which can be defined at design time, given
		/// by a URL or a file name, or coming from the database.
		/// </summary>
		public sealed partial class Image : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IImageWebWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.Legacy.IImage, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget {
			// Wraps Metadata through a getter lambda with the identity conversion c => c, rather
			// than passing the value in.
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); } }
			
			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }
			
			// A null TextResources gives an empty sequence instead of null.
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
			
			// Converts the culture enumeration to a CultureInfo before delegating to the
			// CultureInfo-based overload.
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
			
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
			// Each Image reports the shared kind instance for Image.Kind.
			public sealed override WebWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.Image.Kind>.Instance;
			
			#region Set / Get Accessors
			// The name is normalized first. During construction it is also passed through
			// NameClash with this widget, so the assigned name can differ from the one requested.
			private void SetName(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (SetReason.Construction == reason) value = NameClash(this, value);
				if (_name != value) {
					EnterWriteLock();
					try {
						// The before-change callback runs while Name still holds the old value,
						// unless the eSpace sets SkipOnBeforeNameChange.
						if (!OwnerESpace.SkipOnBeforeNameChange) CallOnBeforeNameChange(Name, value, reason);
						// The undo record is created while the field still holds the old value;
						// the assignment comes after it.
						ServiceStudio.Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Expressions are compared by reference, so a different but equal expression object
			// still counts as a change and is recorded for undo.
			private void SetLabel(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (!object.ReferenceEquals(_label, value)) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
						_label = value;
						// SkipPropertyUpdate can suppress only the notification; the field and the
						// undo record have already changed by then.
						if(!SkipPropertyUpdate(value)) OnPropertyUpdate(LabelPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Keeps the referer lists in step: the new image gains this widget as a referer before
			// the old one loses it. If a live widget's image is replaced by null with
			// ReferenceReplaced, the old image is kept as a PreviousValue; any non-null value
			// clears it. Example: image A cleared by replacement gives PreviousValue(this, A);
			// setting image B later adds this widget as B's referer and sets the previous value to
			// null.
			private void SetActualImage(AbstractImage value, SetReason reason) {
				if (!object.ReferenceEquals(_actualImage, value)) {
					EnterWriteLock();
					try {
						AbstractImage oldValue = _actualImage;
						ServiceStudio.Undo.Operations.CreateChangeField(this, _actualImageGetter, _actualImageSetter, ActualImagePropertyDescriptor.PropertyCSharpType);
						_actualImage = value;
						if (_actualImage != null) _actualImage.AddReferer(this);
						if (oldValue != null) oldValue.RemoveReferer(this);
						if (value == null) {
							// Any other reason for clearing, or a zombie widget, leaves the
							// previous value as it was.
							if(reason == SetReason.ReferenceReplaced && !IsZombie) PreviousActualImageValue = new PreviousValue(this, oldValue);
						}
						else {
							PreviousActualImageValue = null;
						}
						OnPropertyUpdate(ActualImagePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// The eSpace registry of named references follows this field: the old value is
			// unregistered before the undo record and the new one is registered after the
			// assignment.
			private void SetPreviousActualImageValue(PreviousValue value, SetReason reason) {
				if (!object.ReferenceEquals(_previousActualImageValue, value)) {
					EnterWriteLock();
					try {
						if (_previousActualImageValue != null) OwnerESpace.UnregisterNamedReference(this, _previousActualImageValue);
						ServiceStudio.Undo.Operations.CreateChangeField(this, _previousActualImageValueGetter, _previousActualImageValueSetter, PreviousActualImageValuePropertyDescriptor.PropertyCSharpType);
						_previousActualImageValue = value;
						if (_previousActualImageValue != null) OwnerESpace.RegisterNamedReference(this, _previousActualImageValue);
						OnPropertyUpdate(PreviousActualImageValuePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Enumeration values are compared by value, so setting the same type again records
			// nothing and raises no update.
			private void SetType(BridaNia.Model.Implementation.Enumerations.ImageType value, SetReason reason) {
				if (_type != value) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
						_type = value;
						OnPropertyUpdate(TypePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Same sequence as the Label setter; an expression that SkipPropertyUpdate matches
			// changes the field without an update.
			private void SetURL(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (!object.ReferenceEquals(_url, value)) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _urlGetter, _urlSetter, URLPropertyDescriptor.PropertyCSharpType);
						_url = value;
						if(!SkipPropertyUpdate(value)) OnPropertyUpdate(URLPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Filename is stored as an expression; its setter compares references just as URL
			// does.
			private void SetFilename(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (!object.ReferenceEquals(_filename, value)) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _filenameGetter, _filenameSetter, FilenamePropertyDescriptor.PropertyCSharpType);
						_filename = value;
						if(!SkipPropertyUpdate(value)) OnPropertyUpdate(FilenamePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Compared by value, just like the image type.
			private void SetCache(BridaNia.Model.Implementation.Enumerations.ImageCache value, SetReason reason) {
				if (_cache != value) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _cacheGetter, _cacheSetter, CachePropertyDescriptor.PropertyCSharpType);
						_cache = value;
						OnPropertyUpdate(CachePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Same reference handling as SetActualImage, applied to the entity attribute: the new
			// referer is added before the old one is removed, and a PreviousValue is kept only
			// when a live widget's attribute is replaced by null.
			private void SetAttribute(AbstractEntityAttribute value, SetReason reason) {
				if (!object.ReferenceEquals(_attribute, value)) {
					EnterWriteLock();
					try {
						AbstractEntityAttribute oldValue = _attribute;
						ServiceStudio.Undo.Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
						_attribute = value;
						if (_attribute != null) _attribute.AddReferer(this);
						if (oldValue != null) oldValue.RemoveReferer(this);
						if (value == null) {
							if(reason == SetReason.ReferenceReplaced && !IsZombie) PreviousAttributeValue = new PreviousValue(this, oldValue);
						}
						else {
							PreviousAttributeValue = null;
						}
						OnPropertyUpdate(AttributePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Works like SetPreviousActualImageValue: the eSpace registration is moved from the
			// old value to the new one around the undo record.
			private void SetPreviousAttributeValue(PreviousValue value, SetReason reason) {
				if (!object.ReferenceEquals(_previousAttributeValue, value)) {
					EnterWriteLock();
					try {
						if (_previousAttributeValue != null) OwnerESpace.UnregisterNamedReference(this, _previousAttributeValue);
						ServiceStudio.Undo.Operations.CreateChangeField(this, _previousAttributeValueGetter, _previousAttributeValueSetter, PreviousAttributeValuePropertyDescriptor.PropertyCSharpType);
						_previousAttributeValue = value;
						if (_previousAttributeValue != null) OwnerESpace.RegisterNamedReference(this, _previousAttributeValue);
						OnPropertyUpdate(PreviousAttributeValuePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Identifier expression; compared by reference and notified unless SkipPropertyUpdate
			// matches the value.
			private void SetEntityIdentifier(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (!object.ReferenceEquals(_entityIdentifier, value)) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _entityIdentifierGetter, _entityIdentifierSetter, EntityIdentifierPropertyDescriptor.PropertyCSharpType);
						_entityIdentifier = value;
						if(!SkipPropertyUpdate(value)) OnPropertyUpdate(EntityIdentifierPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Width and Height share the expression-setter pattern, so each is recorded for undo
			// on its own.
			private void SetWidth(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (!object.ReferenceEquals(_width, value)) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
						_width = value;
						if(!SkipPropertyUpdate(value)) OnPropertyUpdate(WidthPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			private void SetHeight(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				if (!object.ReferenceEquals(_height, value)) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
						_height = value;
						if(!SkipPropertyUpdate(value)) OnPropertyUpdate(HeightPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// The value is normalized before the comparison, so inputs that differ only in what
			// normalization changes compare equal and raise no update.
			private void SetStyle(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (_style != value) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
						_style = value;
						OnPropertyUpdate(StylePropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Margins are strings normalized the same way as Style before they are compared and
			// recorded.
			private void SetMarginLeft(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (_marginLeft != value) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
						_marginLeft = value;
						OnPropertyUpdate(MarginLeftPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			
			// Same as MarginLeft, applied to the top margin.
			private void SetMarginTop(string value, SetReason reason) {
				value = value.FixEmptyStringAndRemoveNewLines();
				if (_marginTop != value) {
					EnterWriteLock();
					try {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
						_marginTop = value;
						OnPropertyUpdate(MarginTopPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}
			#endregion
		}
	}
}
