/*
 * Defines the model for a widget that lists records, as a nested partial class. It owns two child
 * collections, nested top-level widgets and extended properties, and four expression slots: source
 * record list, empty message, line count and start index. During load, collection setup keeps any
 * entries that built-in structures have already placed and re-adds them to a newly sized sequence.
 * Adding or removing a child runs the change inside OwnerESpace.DoModelChangeAffectingScopeCaches
 * and then raises the after-child hook and a collection-update notification. Expression calls are
 * routed by comparing the expression's associated property descriptor with the four slot
 * descriptors. Anything that matches none of them goes to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;
using Collections = ServiceStudio.Model.Collections;
using AbstractExpression = ServiceStudio.Expressions.AbstractExpression;
using RequiredTypes = ServiceStudio.Expressions.RequiredTypes;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using Metadata = ServiceStudio.Model.Metadata;
using CollectionMetadata = ServiceStudio.Model.CollectionMetadata;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using BridaNia.RuntimeCommon;

#pragma warning disable 108, 109, 1591

namespace ServiceStudio.Model {
	public static partial class WebWidgets
	{
		
		public sealed partial class ListRecords : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IListRecordsWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IRecordListCompositeWidget, ServiceStudio.Model.Interfaces.ICompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IListRecords, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor, IParent<AbstractTopLevelWidget>, IParent<ExtendedProperty>
		{
			// Backing field for the record-list expression; read through SourceRecordList and
			// tested for null by ChildCollectionIsEmpty, AddExpression and RemoveExpression.
			private AbstractExpression _sourceRecordList;
			// Backing field for the text shown when there is nothing to list; read through
			// EmptyMessage.
			private AbstractExpression _emptyMessage;
			// Backing field for the line count expression; read through LineCount.
			private AbstractExpression _lineCount;
			// Backing field for the start index expression; read through StartIndex.
			private AbstractExpression _startIndex;
			// Only the two child-collection indices are handled here, and each case returns so the
			// base version never sees them; every other index, including the expression slots,
			// falls through to the base class.
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
				switch(collectionIndex) {
					case CollectionIndex.ChildWidgets:
						// When this feature flag is on, the read-only assertion is relaxed, so the
						// collection may be writable for an index that may contain system objects.
						if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
							DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
						else
							DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);

						//We need to accommodate the in-built structures, so other collections may already exist

						//Also, we cannot just call InitializeCollectionDuringLoad as this may result in an exception
						//if the collection did not yet exist
						if (Collections.IsEmpty(_childWidgets)) { //Initialize a new collection
							// With no entries already present, the sequence is created with
							// exactly the capacity the loader asked for.
							_childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
						} else { //copy all contents and add them
							// Any entry already present must come from a system structure. Worked
							// example: two such widgets and a requested capacity of 10 give a new
							// sequence sized 12, with those two re-added first so they take its
							// leading positions.
							DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));

							//Save contents
							var savedValues = _childWidgets;

							//Initialize collection
							_childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + savedValues.Count);

							//Re-add saved values
							_childWidgets.AddAll(savedValues);
						}
						return;
					case CollectionIndex.ExtendedProperties:
						if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
							DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
						else
							DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);

						//We need to accommodate the in-built structures, so other collections may already exist

						//Also, we cannot just call InitializeCollectionDuringLoad as this may result in an exception
						//if the collection did not yet exist
						if (Collections.IsEmpty(_extendedProperties)) { //Initialize a new collection
							// Same as the widget case: no existing entries, so the sequence gets
							// exactly the requested capacity.
							_extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
						} else { //copy all contents and add them
							// Existing extended properties must all come from system structures;
							// they are saved, the sequence is recreated with room for them plus
							// the requested capacity, and they are added back first.
							DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));

							//Save contents
							var savedValues = _extendedProperties;

							//Initialize collection
							_extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + savedValues.Count);

							//Re-add saved values
							_extendedProperties.AddAll(savedValues);
						}
						return;
				}
				// Reached only for indices other than the two child collections.
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			
			// A child collection counts as empty by its contents, while each single expression
			// slot counts as empty when its expression is null; indices that match nothing here go
			// to the base.
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
				switch (collectionIndex) {
					case CollectionIndex.ChildWidgets:
						return ChildWidgets.IsEmpty();
					case CollectionIndex.ExtendedProperties:
						return ExtendedProperties.IsEmpty();
				}
				if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
					return SourceRecordList == null;
				if (collectionIndex == EmptyMessagePropertyDescriptor.CollectionIndex)
					return EmptyMessage == null;
				if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex)
					return LineCount == null;
				if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex)
					return StartIndex == null;
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			// Adds a nested widget. The result of Initialize is assigned back to ChildWidgets
			// before Add, so Add runs on whatever collection Initialize returns. Both steps run
			// inside the scope-cache change wrapper, and isLazyLoading is passed to it unchanged.
			void IParent<AbstractTopLevelWidget>.AddChild(WebWidgets.AbstractTopLevelWidget child, bool isLazyLoading) {
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, 
					delegate ()
					{
						ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
							ChildWidgets.Add( child ).AndCheckResult(); ; 
					}
				);
				// Notifications fire only after the wrapper returns: first the after-child hook,
				// then the ChildCreated collection update.
				OnAfterChildAdded(child);
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
			}
			void IParent<AbstractTopLevelWidget>.RemoveChild(WebWidgets.AbstractTopLevelWidget child) {
				// The index is looked up before removal because OnAfterChildRemoved needs it after
				// the child has left the collection.
				int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
				// Removal always passes false as the lazy-loading flag.
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, 
					delegate ()
					{
						ChildWidgets.RemoveAt(indexInParent); 
					}
				);
				// Unlike adding, the collection update is raised before the after-child hook here.
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			// Passes a child's change upward as a ChildUpdated collection update that carries the
			// original metadata, its owner and the tracking flag, then runs the after-child hook.
			void IParent<AbstractTopLevelWidget>.OnChildUpdate(WebWidgets.AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			// Returns the same metadata whichever child is passed, since every nested widget lives
			// in ChildWidgets.
			CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(WebWidgets.AbstractTopLevelWidget child) {
				return ChildWidgetsCollectionMetadata;
			}
			ISSCollection<WebWidgets.AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(WebWidgets.AbstractTopLevelWidget child) {
				return ChildWidgets;
			}
			// Same steps as the widget AddChild, applied to the extended property collection.
			void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, 
					delegate ()
					{
						this.ExtendedProperties = this.ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata); ;
						this.ExtendedProperties.Add( child ).AndCheckResult(); ; 
					}
				);
				OnAfterChildAdded(child);
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
			}
			// Same order as the widget RemoveChild: look up the index, remove inside the wrapper,
			// raise ChildDeleted, then run the after-child hook with the old index.
			void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
				int indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, 
					delegate ()
					{
						this.ExtendedProperties.RemoveAt(indexInParent); 
					}
				);
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
				return ExtendedPropertiesCollectionMetadata;
			}
			ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
				return this.ExtendedProperties;
			}
			// Widget kinds match by a type test, so any kind derived from
			// AbstractTopLevelWidgetKind maps to ChildWidgets. Extended properties match only the
			// single Instance, by reference.
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				if (kind is WebWidgets.AbstractTopLevelWidgetKind)
					return ChildWidgetsCollectionMetadata;
				if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)
					return ExtendedPropertiesCollectionMetadata;
				return base.GetChildCollectionMetadataForKind(kind);
			}
			// Read-only view of the field; writes go through SetSourceRecordList.
			public AbstractExpression SourceRecordList {
				get {
					return _sourceRecordList;
				}
			}
			// Hands the expression source text and this slot's descriptor to
			// AbstractExpression.SetExpression; the other three setters follow the same pattern
			// with their own descriptors.
			public void SetSourceRecordList(string value) {
				AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, value);
			}
			public AbstractExpression EmptyMessage {
				get {
					return _emptyMessage;
				}
			}
			public void SetEmptyMessage(string value) {
				AbstractExpression.SetExpression(this, EmptyMessagePropertyDescriptor, value);
			}
			public AbstractExpression LineCount {
				get {
					return _lineCount;
				}
			}
			public void SetLineCount(string value) {
				AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, value);
			}
			public AbstractExpression StartIndex {
				get {
					return _startIndex;
				}
			}
			public void SetStartIndex(string value) {
				AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, value);
			}
			// Produced lazily with yield, so each enumeration lists the four slots in this fixed
			// order.
			public override sealed IEnumerable<CollectionMetadata> Expressions {
				get {
					yield return SourceRecordListCollectionMetadata;
					yield return EmptyMessageCollectionMetadata;
					yield return LineCountCollectionMetadata;
					yield return StartIndexCollectionMetadata;
				}
			}

			// Maps a collection index to the slot whose descriptor has that index; unmatched
			// indices go to the base.
			public override sealed AbstractExpression GetExpression(CollectionIndex expressionIndex) {
				if (expressionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
					return SourceRecordList;
				if (expressionIndex == EmptyMessagePropertyDescriptor.CollectionIndex)
					return EmptyMessage;
				if (expressionIndex == LineCountPropertyDescriptor.CollectionIndex)
					return LineCount;
				if (expressionIndex == StartIndexPropertyDescriptor.CollectionIndex)
					return StartIndex;

				return base.GetExpression(expressionIndex);
			}
			
			// Each branch asserts that its slot is still unset, stores the child with reason
			// PropertyChanged, runs the after-child hook and returns, so one call fills at most
			// one slot.
			protected sealed override void AddExpression(AbstractExpression child) {
				var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;

				if (associatedProperty == SourceRecordListPropertyDescriptor) {
					DebugExtensions.MustNotBeSet(SourceRecordList);
					SetSourceRecordList(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				if (associatedProperty == EmptyMessagePropertyDescriptor) {
					DebugExtensions.MustNotBeSet(EmptyMessage);
					SetEmptyMessage(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				if (associatedProperty == LineCountPropertyDescriptor) {
					DebugExtensions.MustNotBeSet(LineCount);
					SetLineCount(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				if (associatedProperty == StartIndexPropertyDescriptor) {
					DebugExtensions.MustNotBeSet(StartIndex);
					SetStartIndex(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}

			// Counterpart of AddExpression: each branch asserts that its slot holds an expression
			// and then clears it by passing null. The cast fixes which setter overload receives
			// the null, and no after-child hook is run on this path.
			protected sealed override void RemoveExpression(AbstractExpression child) {
				var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;

				if (associatedProperty == SourceRecordListPropertyDescriptor) {
					DebugExtensions.MustBeSet(SourceRecordList);
					SetSourceRecordList((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				if (associatedProperty == EmptyMessagePropertyDescriptor) {
					DebugExtensions.MustBeSet(EmptyMessage);
					SetEmptyMessage((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				if (associatedProperty == LineCountPropertyDescriptor) {
					DebugExtensions.MustBeSet(LineCount);
					SetLineCount((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				if (associatedProperty == StartIndexPropertyDescriptor) {
					DebugExtensions.MustBeSet(StartIndex);
					SetStartIndex((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}

			// Gives the metadata entry an expression belongs to, using the same descriptor test as
			// AddExpression and RemoveExpression.
			protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
				var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;
				if (associatedProperty == SourceRecordListPropertyDescriptor)
					return WebWidgets.ListRecords.SourceRecordListCollectionMetadata;
				if (associatedProperty == EmptyMessagePropertyDescriptor)
					return WebWidgets.ListRecords.EmptyMessageCollectionMetadata;
				if (associatedProperty == LineCountPropertyDescriptor)
					return WebWidgets.ListRecords.LineCountCollectionMetadata;
				if (associatedProperty == StartIndexPropertyDescriptor)
					return WebWidgets.ListRecords.StartIndexCollectionMetadata;
				return base.GetExpressionCollectionId(child);
			}
			// Source must be a record list, empty text must be text, and line count and start index
			// must both be integers.
			public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
				// For example, a start index expression gets RequiredTypes for Integer in
				// OwnerESpace, and an unknown descriptor goes to the base.
				var associatedProperty = exprProperty.AsPropertyDescriptor;
				if (associatedProperty == SourceRecordListPropertyDescriptor)
					return new RequiredTypes(OwnerESpace, TypeKind.RecordList);
				if (associatedProperty == EmptyMessagePropertyDescriptor)
					return new RequiredTypes(OwnerESpace, TypeKind.Text);
				if (associatedProperty == LineCountPropertyDescriptor)
					return new RequiredTypes(OwnerESpace, TypeKind.Integer);
				if (associatedProperty == StartIndexPropertyDescriptor)
					return new RequiredTypes(OwnerESpace, TypeKind.Integer);
				return base.GetRequiredExpressionTypes(exprProperty);
			}
			// Only the source, line count and start index descriptors add mandatory messages here;
			// each branch returns after its descriptor appends messages through addMessage. The
			// empty message descriptor falls through to the base.
			public override sealed void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
				var associatedProperty = exprProperty.AsPropertyDescriptor;
				if (associatedProperty == SourceRecordListPropertyDescriptor) {
					SourceRecordListPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				if (associatedProperty == LineCountPropertyDescriptor) {
					LineCountPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				if (associatedProperty == StartIndexPropertyDescriptor) {
					StartIndexPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}
			// This verbatim string doubles its quotes, so the value contains the quote characters
			// themselves. That makes it a text literal expression, which fits the Text type
			// required for EmptyMessage.
			public string EmptyMessageDefaultValue {
				get {
					return @"""No items to show...""";
				}

			}
			// Lines have no separator by default.
			public Enumerations.ListRecordsLineSeparator LineSeparatorDefaultValue {
				get {
					return Enumerations.ListRecordsLineSeparator.None;
				}

			}
			// Expression text 50, an integer literal that fits the Integer type required for
			// LineCount.
			public string LineCountDefaultValue {
				get {
					return @"50";
				}

			}
			// Expression text 0, an integer literal that fits the Integer type required for
			// StartIndex.
			public string StartIndexDefaultValue {
				get {
					return @"0";
				}

			}
			// Default style name, given as plain text rather than as an expression.
			public string StyleDefaultValue {
				get {
					return @"ListRecords";
				}

			}
			// The design mode defaults to the modal dialog value.
			public Enumerations.DesignMode DesignModeDefaultValue {
				get {
					return Enumerations.DesignMode.ModalDialog;
				}

			}
		}
	}
}
