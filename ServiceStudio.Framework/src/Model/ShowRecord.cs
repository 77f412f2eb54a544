/*
 * Implements a record-display widget that owns an ordered Rows sequence of ShowRecordRow children
 * and a single SourceRecord expression that must be of record type. Most child-collection members
 * dispatch on the collection index, handling Rows and the SourceRecord slot here and passing every
 * other index to the base class. Row additions and removals run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection-update notifications.
 * The type-keyed lookups report which of this widget's collections may hold descendants of a given
 * type. During load, rows from the system structure are kept ahead of the rows read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using C5;

using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		partial class ShowRecord : IParent<ShowRecordRow>
		{
			/// <summary>
			/// Backing field for the SourceRecord getter; AddExpression and RemoveExpression change
			/// it through the SetSourceRecord(expression, reason) overload.
			/// </summary>
			private AbstractExpression _sourceRecord;
			/// <summary>
			/// Types whose descendants can be found only under Rows;
			/// GetCollectionsThatMayHaveChildrenOfType checks this set last, after
			/// IIntermediateObject and the extended-properties set.
			/// </summary>
			private static readonly System.Collections.Generic.HashSet<Type> TypesWithChildrenInRows = new System.Collections.Generic.HashSet<Type> {
				typeof(AbstractWidget),
				typeof(Argument),
				typeof(CustomEventHandler),
				typeof(CustomProperty),
				typeof(IAjaxRefreshTarget),
				typeof(ICompositeWidget),
				typeof(ICustomEventsConsumer),
				typeof(ICustomObject),
				typeof(IHtmlElementWidget),
				typeof(IIfWidget),
				typeof(IInlineExpressionWidget),
				typeof(IInputParametersConsumer),
				typeof(IIntermediateObjectWithCommands),
				typeof(IObjectWithCalculatedName),
				typeof(IObjectWithChangeTracking),
				typeof(IObjectWithDestinationProperty),
				typeof(IObjectWithPropertiesReferedByName),
				typeof(IObjectWithTypeConversions),
				typeof(IObjectWithTypeProperty),
				typeof(IObjectWithWritableName),
				typeof(IPlaceholderWidget),
				typeof(IRecordCompositeWidget),
				typeof(IRecordListCompositeWidget),
				typeof(IReferableWidget),
				typeof(IReferedByName),
				typeof(IReferenceParametersConsumer),
				typeof(IServerPlaceholderWidget),
				typeof(IServerWebBlockInstanceWidget),
				typeof(IValidationWidget),
				typeof(IWatchable),
				typeof(IWebBlockInstanceWidget),
				typeof(IWidget),
				typeof(IWidgetWithVariables),
				typeof(ReferenceParameterArgument),
				typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent),
				typeof(WebWidgetEvents.OnNotify),
				typeof(IAbstractTable),
				typeof(AbstractSingleRecordTable),
				typeof(AbstractSubmitWidget),
				typeof(AbstractWebBlockInstance),
				typeof(Button),
				typeof(ComboBox),
				typeof(Container),
				typeof(CustomWidget),
				typeof(EditRecord),
				typeof(Image),
				typeof(InlineExpression),
				typeof(Input),
				typeof(InputFilename),
				typeof(Link),
				typeof(ListBox),
				typeof(ListRecords),
				typeof(Placeholder),
				typeof(ShowRecord),
				typeof(TableRecords),
				typeof(WebBlockInstance),
			};

			/// <summary>
			/// Types whose descendants may sit under both the extended properties and Rows, so
			/// lookups for them yield both collections.
			/// </summary>
			private static readonly System.Collections.Generic.HashSet<Type> TypesWithChildrenInExtendedPropertiesAndRows = new System.Collections.Generic.HashSet<Type> {
				typeof(ExtendedProperty),
				typeof(IObjectThatMayContainJavaScript),
				typeof(IObjectWithMetadata),
				typeof(IReferenceableElement),
			};

			/// <summary>
			/// Used only by the direct-children lookup: types that may be immediate children only
			/// through Rows.
			/// </summary>
			private static readonly System.Collections.Generic.HashSet<Type> TypesWithDirectChildrenInRows = new System.Collections.Generic.HashSet<Type> {
				typeof(AbstractWidget),
				typeof(IAjaxRefreshTarget),
				typeof(IHtmlElementWidget),
				typeof(IObjectWithWritableName),
				typeof(IReferableWidget),
				typeof(IReferedByName),
				typeof(IWatchable),
				typeof(IWidget),
			};

			/// <summary>
			/// Runs the base validation first, then the source record, style, caption-style and
			/// value-style descriptors in that order, each reporting through addMessage.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				SourceRecordPropertyDescriptor.Validate(this, addMessage);
				StylePropertyDescriptor.Validate(this, addMessage);
				DefaultCaptionStylePropertyDescriptor.Validate(this, addMessage);
				DefaultValueStylePropertyDescriptor.Validate(this, addMessage);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<T>()
			{
				// Checks run in a fixed order and the first match ends the sequence. For example,
				// T = Button yields only Rows, and T = ExtendedProperty yields extended properties
				// then Rows. Types in no set yield nothing after the selector check.
				var type = typeof(T);
				if (type == typeof(IIntermediateObject)) {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
					yield return RowsCollectionMetadata;
					yield break;
				}
				if (TypesWithChildrenInExtendedPropertiesAndRows.Contains(type)) {
					yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
					yield return RowsCollectionMetadata;
					yield break;
				}
				if (TypesWithChildrenInRows.Contains(type)) {
					yield return RowsCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(type);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<T>()
			{
				// Unlike the recursive variant, ExtendedProperty and
				// IObjectThatMayContainJavaScript yield only extended properties here, because
				// their nearest holder is not a row. IObjectWithMetadata and IReferenceableElement
				// still yield both collections.
				var type = typeof(T);
				if (type == typeof(IIntermediateObject)) {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (type == typeof(ExtendedProperty) || type == typeof(IObjectThatMayContainJavaScript)) {
					yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (type == typeof(IObjectWithMetadata) || type == typeof(IReferenceableElement)) {
					yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
					yield return RowsCollectionMetadata;
					yield break;
				}
				if (TypesWithDirectChildrenInRows.Contains(type)) {
					yield return RowsCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(type);
			}

			/// <summary>
			/// Stays null until AddChild initializes it or a load replaces it, so readers of Rows
			/// must allow for null.
			/// </summary>
			private ISSSequence<ShowRecordRow> _rows = null;

			public ISSSequence<ShowRecordRow> Rows
			{
				get {
					return _rows;
				}
				// Records the change through Operations.CreateChangeField before assigning, and
				// only when the reference actually differs, so re-assigning the same sequence
				// records nothing.
				private set {
					if (_rows != value) {
						Operations.CreateChangeField<ShowRecord, ISSSequence<ShowRecordRow>>(this, _rowsGetter, _rowsSetter);
						_rows = value;
					}
				}
			}

			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				// Aligns the order of Rows with the matched foreign ShowRecord unless the merge
				// skips Rows or Rows is null. A ChildMoved notification is raised only when
				// MergeOrderWith reports a change.
				var foreignShowRecord = (ShowRecord)Match.ForeignObject;
				if (!MergeExtensions.SkipProperty(Match, CollectionIndex.Rows) && Rows != null && SSCollectionsExtensions.MergeOrderWith(Rows, foreignShowRecord.Rows)) {
					OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
				}
			}

			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				// Lists text resources, Rows, extended properties, metadata and the source record
				// slot.
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return RowsCollectionMetadata;
					yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return SourceRecordCollectionMetadata;
				}
			}

			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				// Rows accept only the exact ShowRecordRow kind instance, and the source record
				// slot accepts any expression kind. In both cases the kind must also allow itself
				// in this widget.
				if (collectionIndex == CollectionIndex.Rows) {
					return childKind == AbstractSingleRecordRowKind<ShowRecordRow.Kind>.Instance && childKind.IsAllowedIn(this);
				}
				if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex) {
					return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.Rows) {
					return _rows;
				}
				// Wraps the single SourceRecord as a sequence on each call, so there is no stored
				// collection for this slot.
				if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex) {
					return Collections.ToSSSequence<AbstractExpression>(SourceRecord);
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				// Rows must be read-only at this point unless the feature flag allows the
				// collection to hold system objects.
				if (collectionIndex == CollectionIndex.Rows) {
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						DebugExtensions.MustBeTrue(_rows.IsReadOnly);
					} else {
						DebugExtensions.MustBeTrue(_rows.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
					}
					// With no existing rows, a fresh sequence sized to the loaded capacity simply
					// replaces the old one.
					if (Collections.IsEmpty<ShowRecordRow>(_rows)) {
						_rows = Collections.CreateSSSequence<ShowRecordRow>(this, RowsCollectionMetadata, capacity);
						return;
					}
					// Any existing rows must all come from the system structure. They are copied
					// first into a sequence sized for both groups: 2 system rows with capacity 5
					// gives room for 7, and the loaded rows are then placed after the system rows.
					DebugExtensions.MustBeTrue(_rows.All(row => row.FromSystemStructure));
					var systemRows = _rows;
					_rows = Collections.CreateSSSequence<ShowRecordRow>(this, RowsCollectionMetadata, capacity + systemRows.Count);
					_rows.AddAll(systemRows);
					return;
				}
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.Rows) {
					// Goes through the Rows property, so a null sequence is passed to
					// Collections.IsEmpty as is.
					return Collections.IsEmpty<ShowRecordRow>(Rows);
				}
				if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex) {
					return SourceRecord == null;
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			void IParent<ShowRecordRow>.AddChild(ShowRecordRow child, bool isLazyLoading)
			{
				// Collections.Initialize creates the sequence when needed. The assignment goes
				// through the Rows setter, so a change is recorded only when a new sequence is
				// made. The Add result is checked.
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					Rows = Collections.Initialize<ShowRecordRow>(Rows, this, RowsCollectionMetadata, null);
					DebugExtensions.AndCheckResult(Rows.Add(child));
				});
				// Notifications follow the scope-cache change: the added-child hook first, then
				// ChildCreated.
				OnAfterChildAdded(child);
				OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			void IParent<ShowRecordRow>.RemoveChild(ShowRecordRow child)
			{
				// The index is captured before removal so it can be handed to OnAfterChildRemoved
				// after the child is gone. The child must already be in Rows.
				int indexInParent = DebugExtensions.AndCheckResult(Rows.IndexOf(child));
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					Rows.RemoveAt(indexInParent);
				});
				// Notification order is the reverse of AddChild: ChildDeleted fires before the
				// removed-child hook.
				OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<ShowRecordRow>.OnChildUpdate(ShowRecordRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				// Forwards a row's change as a ChildUpdated of Rows, passing the original change
				// metadata and owner through unchanged.
				OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<ShowRecordRow>.GetChildCollectionMetadata(ShowRecordRow child)
			{
				return RowsCollectionMetadata;
			}

			ISSCollection<ShowRecordRow> IParent<ShowRecordRow>.GetChildCollection(ShowRecordRow child)
			{
				return Rows;
			}

			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				// Only the ShowRecordRow kind maps to Rows; all other kinds are resolved by the
				// base class.
				if (kind == AbstractSingleRecordRowKind<ShowRecordRow.Kind>.Instance) {
					return RowsCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}

			public AbstractExpression SourceRecord
			{
				get {
					return _sourceRecord;
				}
			}

			public void SetSourceRecord(string value)
			{
				// Sets the source record from text through the shared expression helper, using
				// SourceRecordPropertyDescriptor to select the slot.
				AbstractExpression.SetExpression(this, SourceRecordPropertyDescriptor, value);
			}

			public sealed override IEnumerable<CollectionMetadata> Expressions
			{
				get {
					yield return SourceRecordCollectionMetadata;
				}
			}

			public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
			{
				if (expressionIndex == SourceRecordPropertyDescriptor.CollectionIndex) {
					return SourceRecord;
				}
				return base.GetExpression(expressionIndex);
			}

			protected sealed override void AddExpression(AbstractExpression child)
			{
				// Only one source record may exist, so adding while one is set fails the debug
				// check. Expressions bound to other properties are left to the base class.
				if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor) {
					DebugExtensions.MustNotBeSet(SourceRecord);
					SetSourceRecord(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}

			protected sealed override void RemoveExpression(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor) {
					DebugExtensions.MustBeSet(SourceRecord);
					// Clears the slot by passing null, after asserting a source record was
					// present.
					SetSourceRecord((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}

			protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
			{
				// Maps the source record expression to its own collection metadata. Other
				// expressions are resolved by the base class.
				if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor) {
					return SourceRecordCollectionMetadata;
				}
				return base.GetExpressionCollectionId(child);
			}

			public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
				if (exprProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor) {
					// The source record expression must evaluate to a Record type within the
					// owning eSpace.
					return new RequiredTypes(OwnerESpace, new[] { TypeKind.Record });
				}
				return base.GetRequiredExpressionTypes(exprProperty);
			}

			public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
			{
				if (exprProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor) {
					// Mandatory checks for the source record come from its descriptor instead of
					// the base class.
					SourceRecordPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}

			public string StyleDefaultValue
			{
				get {
					// Each of the three style defaults returns a fixed literal on every call.
					return "ShowRecord";
				}
			}

			public string DefaultCaptionStyleDefaultValue
			{
				get {
					return "ShowRecord_Caption";
				}
			}

			public string DefaultValueStyleDefaultValue
			{
				get {
					return "ShowRecord_Value";
				}
			}
		}
	}
}
