/*
 * Holds the editable state of a records table widget: five plain settings, a LineCount expression,
 * and two single-slot children (a header row and a data row). Each private setter follows the same
 * path. It returns early when the value has not changed, takes the write lock, hands the field's
 * getter and setter to the undo operations, writes the field, raises a property update, and
 * releases the lock in a finally block. Generic code reaches the rows and LineCount by collection
 * index, descriptor or kind, and anything not recognised falls through to the base class. Adding
 * or removing a child sets the slot inside the owner eSpace's scope-cache wrapper and raises the
 * notifications outside it.
 */
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;


// Start of user code Imports
// End of user code

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		public sealed partial class ReferenceTableRecords : AbstractReferenceTable, IWidgetSignature, IWebWidgetSignature, ITableRecordsWidgetSignature, ITableRecords, IParent<ReferenceTableRecordsDataRow>, IParent<ReferenceTableRecordsHeaderRow>  {
			/// <summary>
			/// Cache for Properties. It stays null until the first read, is then filled once and
			/// reused, and nothing shown here resets it.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region Construction
			/// <summary>
			/// Explicit interface member that exposes the concrete HeaderRow as the
			/// IRowWidgetSignature the interface expects.
			/// </summary>
			IRowWidgetSignature ITableRecordsWidgetSignature.HeaderRow { get { return HeaderRow; } }
			#endregion
			#region Kind & IsAllowedIn
			/// <summary>
			/// Returns the shared Instance of the generic kind closed over this class's nested Kind
			/// type, so kind comparisons elsewhere can use reference identity.
			/// </summary>
			public sealed override AbstractReferenceTableKind AbstractReferenceTableKind { get { return AbstractReferenceTableKind<Kind>.Instance; } }
			#endregion
			#region Field backings and setters
			// Avoid property update notifications if the value did not change.
			#region LineCount (Expression)
			// Start of user code "SetLineCount"
			// End of user code
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom property set code")]
			private void SetLineCount(AbstractExpression value, SetReason reason) {
				// The casts to object make this a reference comparison. An equivalent but distinct
				// expression instance still counts as a change, and assigning the same instance
				// does nothing.
				if((object)_lineCount != (object)value) {
					// The lock is taken only after a change is detected. The finally block
					// releases it even if the undo call or the notification throws.
					EnterWriteLock();
					try {
						// Start of user code "SetLineCount"
						// End of user code
						ServiceStudio.Undo.Operations.CreateChangeField(this, _lineCountGetter, _lineCountSetter, LineCountPropertyDescriptor.PropertyCSharpType);
						_lineCount = value;
						// Unlike the other setters in this file, the notification here can be
						// skipped, depending on what SkipPropertyUpdate returns for the new value.
						if(!SkipPropertyUpdate(value)) {
							OnPropertyUpdate(LineCountPropertyMetadata);
						}
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region ShowHeader (Plain Property)
			// Start of user code "SetShowHeader"
			// End of user code
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom property set code")]
			private void SetShowHeader(bool value, SetReason reason) {
				// Setting the value already stored takes no lock, records no undo step and raises
				// no notification.
				if(_showHeader != value) {
					EnterWriteLock();
					try {
						// Start of user code "SetShowHeader"
						// End of user code
						ServiceStudio.Undo.Operations.CreateChangeField(this, _showHeaderGetter, _showHeaderSetter, ShowHeaderPropertyDescriptor.PropertyCSharpType);
						_showHeader = value;
						OnPropertyUpdate(ShowHeaderPropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region Style (Plain Property)
			// Start of user code "SetStyle"
			// End of user code
			/// <param name='value'>must not be null</param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom property set code")]
			private void SetStyle(string value, SetReason reason) {
				// The value is normalised before the comparison, so the field stores what
				// FixEmptyStringAndRemoveNewLines returns. Two inputs that normalise to the stored
				// string count as no change.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_style != value) {
					EnterWriteLock();
					try {
						// Start of user code "SetStyle"
						// End of user code
						ServiceStudio.Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
						_style = value;
						OnPropertyUpdate(StylePropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region HeaderStyle (Plain Property)
			// Start of user code "SetHeaderStyle"
			// End of user code
			/// <param name='value'>must not be null</param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom property set code")]
			private void SetHeaderStyle(string value, SetReason reason) {
				// Same normalise-then-compare sequence as SetStyle, applied to the header style.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_headerStyle != value) {
					EnterWriteLock();
					try {
						// Start of user code "SetHeaderStyle"
						// End of user code
						ServiceStudio.Undo.Operations.CreateChangeField(this, _headerStyleGetter, _headerStyleSetter, HeaderStylePropertyDescriptor.PropertyCSharpType);
						_headerStyle = value;
						OnPropertyUpdate(HeaderStylePropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region OddLineStyle (Plain Property)
			// Start of user code "SetOddLineStyle"
			// End of user code
			/// <param name='value'>must not be null</param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom property set code")]
			private void SetOddLineStyle(string value, SetReason reason) {
				// Same normalise-then-compare sequence as SetStyle, applied to the odd-line style.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_oddLineStyle != value) {
					EnterWriteLock();
					try {
						// Start of user code "SetOddLineStyle"
						// End of user code
						ServiceStudio.Undo.Operations.CreateChangeField(this, _oddLineStyleGetter, _oddLineStyleSetter, OddLineStylePropertyDescriptor.PropertyCSharpType);
						_oddLineStyle = value;
						OnPropertyUpdate(OddLineStylePropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region EvenLineStyle (Plain Property)
			// Start of user code "SetEvenLineStyle"
			// End of user code
			/// <param name='value'>must not be null</param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom property set code")]
			private void SetEvenLineStyle(string value, SetReason reason) {
				// Same normalise-then-compare sequence as SetStyle, applied to the even-line
				// style.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_evenLineStyle != value) {
					EnterWriteLock();
					try {
						// Start of user code "SetEvenLineStyle"
						// End of user code
						ServiceStudio.Undo.Operations.CreateChangeField(this, _evenLineStyleGetter, _evenLineStyleSetter, EvenLineStylePropertyDescriptor.PropertyCSharpType);
						_evenLineStyle = value;
						OnPropertyUpdate(EvenLineStylePropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region DesignMode (Plain Property)
			// Start of user code "SetDesignMode"
			// End of user code
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom property set code")]
			private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason) {
				// Enum values are compared by value, so reassigning the current mode is a no-op.
				if(_designMode != value) {
					EnterWriteLock();
					try {
						// Start of user code "SetDesignMode"
						// End of user code
						ServiceStudio.Undo.Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
						_designMode = value;
						OnPropertyUpdate(DesignModePropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			#endregion
			#endregion
			#region ITableRecords & ITableRecordsWidgetSignature Interface
			/// <summary>
			/// Every public setter in this region passes SetReason.PropertyChanged. None of the
			/// private setter bodies shown reads the reason argument.
			/// </summary>
			public bool ShowHeader {
				get { return _showHeader; }
				set { SetShowHeader(value, SetReason.PropertyChanged); }
			}
			public string Style {
				get { return _style; }
				set { SetStyle(value, SetReason.PropertyChanged); }
			}
			public string HeaderStyle {
				get { return _headerStyle; }
				set { SetHeaderStyle(value, SetReason.PropertyChanged); }
			}
			public string OddLineStyle {
				get { return _oddLineStyle; }
				set { SetOddLineStyle(value, SetReason.PropertyChanged); }
			}
			public string EvenLineStyle {
				get { return _evenLineStyle; }
				set { SetEvenLineStyle(value, SetReason.PropertyChanged); }
			}
			public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode {
				get { return _designMode; }
				set { SetDesignMode(value, SetReason.PropertyChanged); }
			}
			#endregion
			#region Visitor
			/// <summary>
			/// Double dispatch: the visitor's overload for this concrete type is selected at
			/// compile time through the this argument.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
			#endregion
			#region Properties management
			/// <summary>
			/// On first read, the base descriptors are followed by this class's seven, in the order
			/// LineCount, ShowHeader, Style, HeaderStyle, OddLineStyle, EvenLineStyle, DesignMode.
			/// ToArray materialises the result so later reads do not re-run the concatenation.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties {
				get {
					if(properties == null) {
						properties = base.Properties.Concat(
							LineCountPropertyDescriptor,
							ShowHeaderPropertyDescriptor,
							StylePropertyDescriptor,
							HeaderStylePropertyDescriptor,
							OddLineStylePropertyDescriptor,
							EvenLineStylePropertyDescriptor,
							DesignModePropertyDescriptor
						).ToArray();
					}
					return properties;
				}
			}
			/// <summary>
			/// Local names are checked before the base lookup, so a name that matches one of these
			/// seven descriptors resolves here even if a base class defines the same name.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name) {
				if(name == LineCountPropertyDescriptor.Name) return LineCountPropertyDescriptor;
				if(name == ShowHeaderPropertyDescriptor.Name) return ShowHeaderPropertyDescriptor;
				if(name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
				if(name == HeaderStylePropertyDescriptor.Name) return HeaderStylePropertyDescriptor;
				if(name == OddLineStylePropertyDescriptor.Name) return OddLineStylePropertyDescriptor;
				if(name == EvenLineStylePropertyDescriptor.Name) return EvenLineStylePropertyDescriptor;
				if(name == DesignModePropertyDescriptor.Name) return DesignModePropertyDescriptor;
				return base.GetPropertyByName(name);
			}
			#endregion
			#region Verify
			/// <summary>
			/// Runs base validation first, then five of this class's descriptors. ShowHeader and
			/// DesignMode are not validated here.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				LineCountPropertyDescriptor.Validate(this, addMessage);
				StylePropertyDescriptor.Validate(this, addMessage);
				HeaderStylePropertyDescriptor.Validate(this, addMessage);
				OddLineStylePropertyDescriptor.Validate(this, addMessage);
				EvenLineStylePropertyDescriptor.Validate(this, addMessage);
			}
			#endregion
			#region Type Selection
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				// Answers which child collections might hold, at any depth, an object of the
				// requested type. The first matching branch yields and then stops. For example,
				// Type = IWidget yields HeaderRow then DataRow, and IReferenceElement also yields
				// ExtendedProperties first.
				if(typeof(Type) == typeof(AbstractWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(ICustomObject)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IHtmlElementWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IIfWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IInlineExpressionWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IIntermediateObject)) { yield return ExtendedPropertiesCollectionMetadata; yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IObjectWithWritableName)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IPlaceholderWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IReferedByName)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IReferenceElement)) { yield return ExtendedPropertiesCollectionMetadata; yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IServerPlaceholderWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IServerWebBlockInstanceWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IWatchable)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(WebWidgets.ReferenceImage)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				// Reached only when no branch matched; the sequence then ends empty after this
				// check.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); // Ensures we are considering all types
			}
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				// Narrower than the previous method: only types that can sit directly in a
				// collection are listed. IIntermediateObject maps only to ExtendedProperties here,
				// and types such as IIfWidget yield nothing directly even though they can appear
				// deeper inside the rows.
				if(typeof(Type) == typeof(AbstractWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IHtmlElementWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IIntermediateObject)) { yield return ExtendedPropertiesCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IReferenceElement)) { yield return ExtendedPropertiesCollectionMetadata; yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IWatchable)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				if(typeof(Type) == typeof(IWidget)) { yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield break; }
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); // Ensures we are considering all types
			}
			#region Single value containments
			/// <summary>
			/// The private setter is written only by the IParent AddChild and RemoveChild members
			/// below. It records an undo step but raises no property update, because those callers
			/// raise the collection notification instead.
			/// </summary>
			public WebWidgets.ReferenceTableRecordsHeaderRow HeaderRow {
				get { return _headerRow; }
				private set {
					if((object)_headerRow != (object)value) {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _headerRowGetter, _headerRowSetter);
						_headerRow = value;
					}
				}
			}
			/// <summary>
			/// Mirrors HeaderRow: a reference-compared single slot with undo recording and no
			/// notification of its own.
			/// </summary>
			public WebWidgets.ReferenceTableRecordsDataRow DataRow {
				get { return _dataRow; }
				private set {
					if((object)_dataRow != (object)value) {
						ServiceStudio.Undo.Operations.CreateChangeField(this, _dataRowGetter, _dataRowSetter);
						_dataRow = value;
					}
				}
			}
			#endregion
			/// <summary>
			/// Enumerates every child collection in a fixed order: text resources, header row, data
			/// row, extended properties, then LineCount.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return LineCountCollectionMetadata;
				}
			}
			#endregion
			#region Type Checking
			/// <summary>
			/// A row kind is accepted only when it is the exact singleton kind for that slot and
			/// the kind's IsAllowedIn check passes for this table; both conditions must hold.
			/// </summary>
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				switch (collectionIndex) {
					// Start of user code "Particular Collections Accepted Kinds"
					case BridaNia.Model.Implementation.CollectionIndex.HeaderRow: return childKind == AbstractReferenceTableRecordsRowKind<ReferenceTableRecordsHeaderRow.Kind>.Instance && childKind.IsAllowedIn(this);
					case BridaNia.Model.Implementation.CollectionIndex.DataRow: return childKind == AbstractReferenceTableRecordsRowKind<ReferenceTableRecordsDataRow.Kind>.Instance && childKind.IsAllowedIn(this);
					// End of user code
					default:
						// The LineCount index is read from its descriptor rather than being a
						// switch constant, so it is matched in the default branch. Any expression
						// kind passing IsAllowedIn is accepted.
						if(collectionIndex == LineCountPropertyDescriptor.CollectionIndex) { return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this); }
						// Start of user code "Extra Accepted Kinds"
						// End of user code
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}
			#endregion
			#region Internal Model URL
			#endregion
			#region Collection management
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom collection get code")]
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				switch(collectionIndex) {
					// Start of user code "Specific Collections"
					// End of user code
					case BridaNia.Model.Implementation.CollectionIndex.HeaderRow: return _headerRow.ToSSSequence();
					case BridaNia.Model.Implementation.CollectionIndex.DataRow: return _dataRow.ToSSSequence();
					default:
						// Start of user code "Property Collections"
						// End of user code
						if(collectionIndex == LineCountPropertyDescriptor.CollectionIndex) { return LineCount.ToSSSequence(); }
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom collection is empty code")]
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				switch(collectionIndex) {
					// Start of user code "Specific Collections IsEmpty"
					// End of user code
					case BridaNia.Model.Implementation.CollectionIndex.HeaderRow: return HeaderRow == null;
					case BridaNia.Model.Implementation.CollectionIndex.DataRow: return DataRow == null;
					default:
						// Start of user code "Property Collections IsEmpty"
						// End of user code
						if(collectionIndex == LineCountPropertyDescriptor.CollectionIndex) { return LineCount == null; }
						return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}
			#region Specific collections
			#region HeaderRow (Single Value Containment)
			/// <summary>
			/// The slot is asserted empty and assigned inside the scope-cache wrapper, which
			/// receives the lazy-loading flag. The after-added hook and the ChildCreated update run
			/// after the wrapper returns.
			/// </summary>
			void IParent<ReferenceTableRecordsHeaderRow>.AddChild(ReferenceTableRecordsHeaderRow child, bool isLazyLoading) {
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					DebugExtensions.MustNotBeSet(HeaderRow);
					HeaderRow = (child);
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(HeaderRowCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom removal code")]
			void IParent<ReferenceTableRecordsHeaderRow>.RemoveChild(ReferenceTableRecordsHeaderRow child) {
				// A single slot has no position, so the removal hook receives a fixed index of -1.
				int index = -1;
				// Removal always passes false as the lazy-loading flag to the wrapper.
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					DebugExtensions.MustBeSet(HeaderRow);
					// Start of user code "Specific Collections Removal Code"
					// End of user code
					HeaderRow = null;
				});
				// The order is the reverse of AddChild: the ChildDeleted collection update is
				// raised before OnAfterChildRemoved.
				OnCollectionUpdate(HeaderRowCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, index);
			}
			/// <summary>
			/// Forwards a change inside the header row upward as a ChildUpdated update on the
			/// HeaderRow collection, passing the original metadata, its owner and the tracking flag
			/// through unchanged.
			/// </summary>
			void IParent<ReferenceTableRecordsHeaderRow>.OnChildUpdate(ReferenceTableRecordsHeaderRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				OnCollectionUpdate(HeaderRowCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			/// <summary>
			/// The child argument is not consulted; the header row always maps to the HeaderRow
			/// collection.
			/// </summary>
			CollectionMetadata IParent<ReferenceTableRecordsHeaderRow>.GetChildCollectionMetadata(ReferenceTableRecordsHeaderRow child) { return HeaderRowCollectionMetadata; }
			ISSCollection<ReferenceTableRecordsHeaderRow> IParent<ReferenceTableRecordsHeaderRow>.GetChildCollection(ReferenceTableRecordsHeaderRow child) { return HeaderRow.ToSSSequence(); }
			#endregion
			#region DataRow (Single Value Containment)
			/// <summary>
			/// DataRow containment follows the same add, remove and update sequence as the
			/// HeaderRow members above, targeting the DataRow slot and its metadata.
			/// </summary>
			void IParent<ReferenceTableRecordsDataRow>.AddChild(ReferenceTableRecordsDataRow child, bool isLazyLoading) {
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					DebugExtensions.MustNotBeSet(DataRow);
					DataRow = (child);
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(DataRowCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow custom removal code")]
			void IParent<ReferenceTableRecordsDataRow>.RemoveChild(ReferenceTableRecordsDataRow child) {
				int index = -1;
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					DebugExtensions.MustBeSet(DataRow);
					// Start of user code "Specific Collections Removal Code"
					// End of user code
					DataRow = null;
				});
				OnCollectionUpdate(DataRowCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, index);
			}
			void IParent<ReferenceTableRecordsDataRow>.OnChildUpdate(ReferenceTableRecordsDataRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				OnCollectionUpdate(DataRowCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			CollectionMetadata IParent<ReferenceTableRecordsDataRow>.GetChildCollectionMetadata(ReferenceTableRecordsDataRow child) { return DataRowCollectionMetadata; }
			ISSCollection<ReferenceTableRecordsDataRow> IParent<ReferenceTableRecordsDataRow>.GetChildCollection(ReferenceTableRecordsDataRow child) { return DataRow.ToSSSequence(); }
			#endregion
			#endregion
			#region Redirections to specific collection getters
			/// <summary>
			/// Kinds are matched by reference against the two row singletons; any other kind is
			/// resolved by the base class.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				if(kind == AbstractReferenceTableRecordsRowKind<ReferenceTableRecordsHeaderRow.Kind>.Instance) { return HeaderRowCollectionMetadata; }
				if(kind == AbstractReferenceTableRecordsRowKind<ReferenceTableRecordsDataRow.Kind>.Instance) { return DataRowCollectionMetadata; }
				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion
			#endregion
			#region Expression management
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208", Justification="Allow configuring expression through string")]
			public void SetLineCount(string value) { AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, value); }
			/// <summary>
			/// LineCount is the only expression collection this class adds.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> Expressions {
				get {
					yield return LineCountCollectionMetadata;
				}
			}
			/// <summary>
			/// Returns the current LineCount, which may be null, for its index; other indexes go to
			/// the base class.
			/// </summary>
			public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
				if(expressionIndex == LineCountPropertyDescriptor.CollectionIndex) { return LineCount; }
				return base.GetExpression(expressionIndex);
			}
			/// <summary>
			/// The owning property is identified through the child's associated descriptor.
			/// LineCount must be unset; it is then assigned through the setter, which locks,
			/// records undo and notifies, before the after-added hook runs.
			/// </summary>
			protected sealed override void AddExpression(AbstractExpression child) {
				if(child.AssociatedProperty.AsPropertyDescriptor == LineCountPropertyDescriptor) {
					DebugExtensions.MustNotBeSet(LineCount);
					SetLineCount(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
				} else {
					base.AddExpression(child);
				}
			}
			/// <summary>
			/// Clears LineCount through the same setter. Unlike row removal, no after-removed hook
			/// is called here.
			/// </summary>
			protected sealed override void RemoveExpression(AbstractExpression child) {
				if(child.AssociatedProperty.AsPropertyDescriptor == LineCountPropertyDescriptor) {
					DebugExtensions.MustBeSet(LineCount);
					SetLineCount(null, SetReason.PropertyChanged);
				} else {
					base.RemoveExpression(child);
				}
			}
			/// <summary>
			/// Maps a LineCount expression to its collection metadata; other expressions are
			/// resolved by the base class.
			/// </summary>
			protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
				if(child.AssociatedProperty.AsPropertyDescriptor == LineCountPropertyDescriptor) { return LineCountCollectionMetadata; }
				return base.GetExpressionCollectionId(child);
			}
			/// <summary>
			/// LineCount places no restriction on its expression's result type.
			/// </summary>
			public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
				if(exprProperty.AsPropertyDescriptor == LineCountPropertyDescriptor) return RequiredTypes.Any;
				return base.GetRequiredExpressionTypes(exprProperty);
			}
			/// <summary>
			/// LineCount delegates its mandatory-value messages to its own descriptor instead of
			/// the base check.
			/// </summary>
			public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
				if(exprProperty.AsPropertyDescriptor == LineCountPropertyDescriptor) { LineCountPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage); }
				else base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}
			#endregion
			#region Default values
			/// <summary>
			/// default of the enum, which is the value whose underlying number is zero.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue { get { return default(BridaNia.Model.Implementation.Enumerations.DesignMode); } }
			#endregion
		}
	}
}
