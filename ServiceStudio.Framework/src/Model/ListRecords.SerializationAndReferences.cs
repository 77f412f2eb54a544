/*
 * Holds the persistence, reference, merge and visitor plumbing of the list-records widget. It
 * covers both the binary undo stream, read by the constructor and written by Serialize, and the
 * XML form. Four expression-capable properties (SourceRecordList, EmptyMessage, LineCount,
 * StartIndex) are stored either as attributes, handled in
 * LoadPropertyAttributes/SavePropertyAttributes, or as child elements, handled in
 * InnerLoadChildren/SaveChildren, depending on what the loader or saver reports. The two object
 * references, _type and _masterEntity, are listed by ReferedObjects and repaired by
 * ReplaceReferences and CleanupReferences. Merging copies plain properties and references in
 * MergeRegularProperties, and expressions in MergeExpressionsAndSQLExpressions.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Scope;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model {

	public static partial class WebWidgets {

		public sealed partial class ListRecords : AbstractTopLevelWidget, IListRecords, IHtmlElementWidget
		{
			/// <summary>
			/// Rebuilds the widget from the undo stream after the base has read its own part. The
			/// fields are read in the same order Serialize writes them, from name through extended
			/// properties, so reordering either method misaligns every later field.
			/// </summary>
			public ListRecords(Undo.IUndoDeserializer reader)
				: base(reader) {
				_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				reader.Read(out _name);
				reader.Read(out _sourceRecordList);
				reader.Read(out _type);
				reader.Read(out _masterEntity);
				reader.Read(out _emptyMessage);
				reader.Read(out _lineSeparator);
				reader.Read(out _lineCount);
				reader.Read(out _startIndex);
				reader.Read(out _style);
				reader.Read(out _emptyMessageStyle);
				reader.Read(out _designMode);
				reader.Read(out _childWidgets);
				// A null collection from the reader is replaced by an empty sequence, so
				// ChildWidgets and ExtendedProperties are non-null after construction;
				// SaveChildren reads their Count without a null check.
				if (_childWidgets == null) {
					_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				}
				reader.Read(out _extendedProperties);
				if (_extendedProperties == null) {
					_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				}

			}

			/// <summary>
			/// Base data is written first, matching the constructor's call to base(reader). Each
			/// field is written only when the writer approves its metadata through ShouldSerialize.
			/// </summary>
			public override void Serialize(Serialization.IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata)) {
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(SourceRecordListPropertyMetadata)) {
					writer.Write(_sourceRecordList);
				}
				if (writer.ShouldSerialize(TypePropertyMetadata)) {
					writer.Write(_type);
				}
				if (writer.ShouldSerialize(MasterEntityPropertyMetadata)) {
					writer.Write(_masterEntity);
				}
				if (writer.ShouldSerialize(EmptyMessagePropertyMetadata)) {
					writer.Write(_emptyMessage);
				}
				if (writer.ShouldSerialize(LineSeparatorPropertyMetadata)) {
					writer.Write(_lineSeparator);
				}
				if (writer.ShouldSerialize(LineCountPropertyMetadata)) {
					writer.Write(_lineCount);
				}
				if (writer.ShouldSerialize(StartIndexPropertyMetadata)) {
					writer.Write(_startIndex);
				}
				if (writer.ShouldSerialize(StylePropertyMetadata)) {
					writer.Write(_style);
				}
				if (writer.ShouldSerialize(EmptyMessageStylePropertyMetadata)) {
					writer.Write(_emptyMessageStyle);
				}
				if (writer.ShouldSerialize(DesignModePropertyMetadata)) {
					writer.Write(_designMode);
				}
				if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) {
					// The collections are written through the public ChildWidgets and
					// ExtendedProperties properties rather than through the backing fields.
					writer.Write<AbstractTopLevelWidget>(ChildWidgets);
				}
				if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) {
					writer.Write<ExtendedProperty>(ExtendedProperties);
				}
			}

			/// <summary>
			/// Reads the plain attributes directly. The type and master entity are resolved through
			/// LoadReference with this widget as the owner of the reference.
			/// </summary>
			public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_type = loader.LoadReference<ListType>(this, TypePropertyMetadata);
				_masterEntity = loader.LoadReference<AbstractEntity>(this, MasterEntityPropertyMetadata);
				_lineSeparator = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.ListRecordsLineSeparator>(LineSeparatorPropertyMetadata);
				_style = loader.GetString(StylePropertyMetadata);
				_emptyMessageStyle = loader.GetString(EmptyMessageStylePropertyMetadata);
				_designMode = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DesignMode>(DesignModePropertyMetadata);

				// When the loader reports that the property is stored as an element, nothing is
				// read here and InnerLoadChildren loads it. Otherwise the raw attribute string is
				// handed to the setter, and that call is deferred through
				// ExecuteDuringLoadOrImport rather than run immediately.
				if (!loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata)) ExecuteDuringLoadOrImport(() => SetSourceRecordList(loader.GetString(SourceRecordListPropertyMetadata)));
				if (!loader.LoadExpressionOrSQLExpressionAsElement(EmptyMessagePropertyMetadata)) ExecuteDuringLoadOrImport(() => SetEmptyMessage(loader.GetString(EmptyMessagePropertyMetadata)));
				if (!loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata)) ExecuteDuringLoadOrImport(() => SetLineCount(loader.GetString(LineCountPropertyMetadata)));
				if (!loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata)) ExecuteDuringLoadOrImport(() => SetStartIndex(loader.GetString(StartIndexPropertyMetadata)));
			}

			/// <summary>
			/// Mirrors LoadPropertyAttributes. Each attribute or reference is emitted only when
			/// ShouldSave approves it for this object and property.
			/// </summary>
			public override void SavePropertyAttributes(Serialization.IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata)) {
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, TypePropertyMetadata)) {
					saver.SaveReference(this, TypePropertyMetadata, null, _type == null ? null : _type);
				}
				if (saver.ShouldSave(this, MasterEntityPropertyMetadata)) {
					saver.SaveReference(this, MasterEntityPropertyMetadata, null, _masterEntity == null ? null : _masterEntity);
				}
				if (saver.ShouldSave(this, LineSeparatorPropertyMetadata)) {
					saver.AddAttribute(LineSeparatorPropertyMetadata, _lineSeparator);
				}
				if (saver.ShouldSave(this, StylePropertyMetadata)) {
					saver.AddAttribute(StylePropertyMetadata, _style);
				}
				if (saver.ShouldSave(this, EmptyMessageStylePropertyMetadata)) {
					saver.AddAttribute(EmptyMessageStylePropertyMetadata, _emptyMessageStyle);
				}
				if (saver.ShouldSave(this, DesignModePropertyMetadata)) {
					saver.AddAttribute(DesignModePropertyMetadata, _designMode);
				}

				// An attribute is written only when the property is not saved as an element.
				// SaveChildren tests the opposite condition with the same ShouldSave check, so
				// each of these four properties is written in at most one of the two forms.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, SourceRecordListPropertyMetadata)) saver.AddAttribute(SourceRecordListPropertyMetadata, _sourceRecordList);
				if (!saver.SaveExpressionOrSQLExpressionAsElement(EmptyMessagePropertyMetadata) && saver.ShouldSave(this, EmptyMessagePropertyMetadata)) saver.AddAttribute(EmptyMessagePropertyMetadata, _emptyMessage);
				if (!saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, LineCountPropertyMetadata)) saver.AddAttribute(LineCountPropertyMetadata, _lineCount);
				if (!saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata)) saver.AddAttribute(StartIndexPropertyMetadata, _startIndex);
			}

			/// <summary>
			/// Loads the element form of the four expression properties, using the collection index
			/// of each property descriptor. The child widgets and extended properties are then
			/// loaded only if ShouldLoad allows their collection metadata.
			/// </summary>
			protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata)) loader.LoadChildren(this, SourceRecordListPropertyDescriptor.CollectionIndex);
				if (loader.LoadExpressionOrSQLExpressionAsElement(EmptyMessagePropertyMetadata)) loader.LoadChildren(this, EmptyMessagePropertyDescriptor.CollectionIndex);
				if (loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata)) loader.LoadChildren(this, LineCountPropertyDescriptor.CollectionIndex);
				if (loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata)) loader.LoadChildren(this, StartIndexPropertyDescriptor.CollectionIndex);
				if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.ChildWidgets);
				}
				if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
				}
			}

			/// <summary>
			/// Mirrors InnerLoadChildren. Each expression property is saved as a child element only
			/// when the saver chooses element form and ShouldSave approves it, and each collection
			/// is passed together with its current Count.
			/// </summary>
			public override void SaveChildren(Serialization.IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, SourceRecordListPropertyMetadata)) saver.SaveChild(SourceRecordListPropertyMetadata, SourceRecordListPropertyDescriptor.CollectionIndex, SourceRecordList);
				if (saver.SaveExpressionOrSQLExpressionAsElement(EmptyMessagePropertyMetadata) && saver.ShouldSave(this, EmptyMessagePropertyMetadata)) saver.SaveChild(EmptyMessagePropertyMetadata, EmptyMessagePropertyDescriptor.CollectionIndex, EmptyMessage);
				if (saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, LineCountPropertyMetadata)) saver.SaveChild(LineCountPropertyMetadata, LineCountPropertyDescriptor.CollectionIndex, LineCount);
				if (saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata)) saver.SaveChild(StartIndexPropertyMetadata, StartIndexPropertyDescriptor.CollectionIndex, StartIndex);
				if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) {
					saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
				}
				if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) {
					saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
				}
			}

			/// <summary>
			/// Acts only when previousObject is the exact instance held, compared with
			/// ReferenceEquals. newObject is cast with as, so a replacement of another type makes
			/// the setter receive null. Changes go through the setters with
			/// SetReason.ReferenceReplaced.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
				base.ReplaceReferences(previousObject, newObject);
				if (_type != null && ReferenceEquals(previousObject, _type)) {
					ListType val = newObject as ListType;
					SetType(val, SetReason.ReferenceReplaced);
				}
				if (_masterEntity != null && ReferenceEquals(previousObject, _masterEntity)) {
					AbstractEntity val = newObject as AbstractEntity;
					SetMasterEntity(val, SetReason.ReferenceReplaced);
				}
			}

			/// <summary>
			/// Unlike ReplaceReferences, this clears the fields directly and bypasses the setters.
			/// It first asserts that the owning eSpace is not tracking changes.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject) {
				base.CleanupReferences(previousObject);
				DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
				if (_type != null && ReferenceEquals(previousObject, _type)) {
					_type = null;
				}
				if (_masterEntity != null && ReferenceEquals(previousObject, _masterEntity)) {
					_masterEntity = null;
				}
			}

			/// <summary>
			/// Lazily yields everything the base refers to, then each non-null reference of this
			/// widget. These are the same two fields that ReplaceReferences and CleanupReferences
			/// handle.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects {
				get {
					foreach (AbstractObject referedObject in base.ReferedObjects) {
						yield return referedObject;
					}
					if (_type != null) {
						yield return _type;
					}
					if (_masterEntity != null) {
						yield return _masterEntity;
					}
				}
			}

			/// <summary>
			/// The cast to IListRecords selects the visitor overload for list records. The same
			/// cast is used in the enter and exit calls below.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor) {
				visitor.Visit((IListRecords)this);
			}

			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
				return visitor.OnEnter((IListRecords)this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
				visitor.OnExit((IListRecords)this);
			}

			/// <summary>
			/// The HTML tag is fixed and does not depend on any property.
			/// </summary>
			[DebuggerNonUserCode]
			public string HtmlTag {
				get {
					return "span";
				}
			}

			/// <summary>
			/// Derives the CSS classes from the Style string by splitting it on the space character
			/// through StringUtils.SafeSplit.
			/// </summary>
			[DebuggerNonUserCode]
			public string[] CssClasses {
				get {
					return StringUtils.SafeSplit(Style, ' ');
				}
			}

			/// <summary>
			/// Adds nothing to the dictionary, so this widget contributes no CSS properties of its
			/// own.
			/// </summary>
			public void GetCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary) {
			}

			/// <summary>
			/// The grid layout is told about a move only for widget children that are not
			/// themselves grid children. The old and new indices are passed through unchanged.
			/// </summary>
			internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent) {
				base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
				if(child is IWidget && !(child is IGridChildWidget)) {
					GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
				}
			}

			/// <summary>
			/// Same filter as for moves: only widget children that are not grid children update the
			/// grid layout on removal.
			/// </summary>
			protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent) {
				base.OnAfterChildRemoved(child, oldIndexInParent);
				if(child is IWidget && !(child is IGridChildWidget)) {
					GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
				}
			}

			public void GetInheritedCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary) {
			}

			/// <summary>
			/// A change to the child-widget collection raises the widget-collection update. Every
			/// direct ExtendedProperty child has its self-verify cache invalidated after any
			/// collection update, whichever collection changed.
			/// </summary>
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection, reason);
				if (collection == ChildWidgetsCollectionMetadata) {
					this.OnWidgetCollectionUpdated(reason);
				}
				this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
			}

			/// <summary>
			/// Raises OnPropertyUpdate for each of the eleven scalar, reference and expression
			/// properties that wasSet reports as merged. Collections are not covered here.
			/// </summary>
			protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
				if (wasSet(SourceRecordListPropertyMetadata)) OnPropertyUpdate(SourceRecordListPropertyMetadata);
				if (wasSet(TypePropertyMetadata)) OnPropertyUpdate(TypePropertyMetadata);
				if (wasSet(MasterEntityPropertyMetadata)) OnPropertyUpdate(MasterEntityPropertyMetadata);
				if (wasSet(EmptyMessagePropertyMetadata)) OnPropertyUpdate(EmptyMessagePropertyMetadata);
				if (wasSet(LineSeparatorPropertyMetadata)) OnPropertyUpdate(LineSeparatorPropertyMetadata);
				if (wasSet(LineCountPropertyMetadata)) OnPropertyUpdate(LineCountPropertyMetadata);
				if (wasSet(StartIndexPropertyMetadata)) OnPropertyUpdate(StartIndexPropertyMetadata);
				if (wasSet(StylePropertyMetadata)) OnPropertyUpdate(StylePropertyMetadata);
				if (wasSet(EmptyMessageStylePropertyMetadata)) OnPropertyUpdate(EmptyMessageStylePropertyMetadata);
				if (wasSet(DesignModePropertyMetadata)) OnPropertyUpdate(DesignModePropertyMetadata);
			}

			/// <summary>
			/// Copies properties from the matched foreign widget, which must be a ListRecords or
			/// the cast throws. Each property is either recorded in skippedProperties or set with
			/// SetReason.Merge. Expression properties are merged separately in
			/// MergeExpressionsAndSQLExpressions.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				ListRecords foreignList = (ListRecords)Match.ForeignObject;

				if (Merge.MergeExtensions.SkipProperty(Match, NamePropertyMetadata)) {
					skippedProperties.Add(NamePropertyMetadata);
				} else {
					this.SetName(foreignList.Name, SetReason.Merge);
				}

				if (Merge.MergeExtensions.SkipProperty(Match, TypePropertyMetadata)) {
					skippedProperties.Add(TypePropertyMetadata);
				} else {
					// The foreign reference is mapped to its local counterpart through
					// MatchTree.ForeignToLocal. A null foreign value stays null, because t is
					// always null.
					ListType t = null;
					ListType t5 = foreignList.Type;
					ListType t2 = t5 == null ? ((ListType)t) : ((ListType)MatchTree.ForeignToLocal(t5));
					// A local counterpart that is a zombie is not referenced; the type is set to
					// null instead.
					if (t2 != null && t2.IsZombie) t2 = null;
					SetType(t2, SetReason.Merge);
				}
				if (Merge.MergeExtensions.SkipProperty(Match, MasterEntityPropertyMetadata)) {
					skippedProperties.Add(MasterEntityPropertyMetadata);
				} else {
					AbstractEntity t = null;
					AbstractEntity t5 = foreignList.MasterEntity;
					AbstractEntity t2 = t5 == null ? ((AbstractEntity)t) : ((AbstractEntity)MatchTree.ForeignToLocal(t5));
					// Same zombie rule as for the type: a zombie local entity becomes a null
					// master entity.
					if (t2 != null && t2.IsZombie) t2 = null;
					SetMasterEntity(t2, SetReason.Merge);
				}

				if (Merge.MergeExtensions.SkipProperty(Match, LineSeparatorPropertyMetadata)) {
					skippedProperties.Add(LineSeparatorPropertyMetadata);
				} else {
					this.SetLineSeparator(foreignList.LineSeparator, SetReason.Merge);
				}

				if (Merge.MergeExtensions.SkipProperty(Match, StylePropertyMetadata)) {
					skippedProperties.Add(StylePropertyMetadata);
				} else {
					this.SetStyle(foreignList.Style, SetReason.Merge);
				}

				if (Merge.MergeExtensions.SkipProperty(Match, EmptyMessageStylePropertyMetadata)) {
					skippedProperties.Add(EmptyMessageStylePropertyMetadata);
				} else {
					this.SetEmptyMessageStyle(foreignList.EmptyMessageStyle, SetReason.Merge);
				}

				if (Merge.MergeExtensions.SkipProperty(Match, DesignModePropertyMetadata)) {
					skippedProperties.Add(DesignModePropertyMetadata);
				} else {
					this.SetDesignMode(foreignList.DesignMode, SetReason.Merge);
				}
			}

			/// <summary>
			/// SkipProperty also receives the foreign expression for each property. When the
			/// property is not skipped, SetExpression copies the foreign expression and maps any
			/// objects it refers to into the local model through ForeignToLocal.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				ListRecords foreignList = (ListRecords)Match.ForeignObject;

				if (Merge.MergeExtensions.SkipProperty(Match, SourceRecordListPropertyMetadata, foreignList?.SourceRecordList)) {
					skippedProperties.Add(SourceRecordListPropertyMetadata);
				} else {
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, foreignList.SourceRecordList, obj => MatchTree.ForeignToLocal(obj));
					// After the copy, the local expression takes over the foreign expression's
					// Match, and that match's LocalObject is repointed to the new local
					// expression, linking the pair.
					if (foreignList.SourceRecordList != null){
						SourceRecordList.Match = foreignList.SourceRecordList.Match;
						SourceRecordList.Match.LocalObject = SourceRecordList;
					}
				}

				if (Merge.MergeExtensions.SkipProperty(Match, EmptyMessagePropertyMetadata, foreignList?.EmptyMessage)) {
					skippedProperties.Add(EmptyMessagePropertyMetadata);
				} else {
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, EmptyMessagePropertyDescriptor, foreignList.EmptyMessage, obj => MatchTree.ForeignToLocal(obj));
					if (foreignList.EmptyMessage != null){
						EmptyMessage.Match = foreignList.EmptyMessage.Match;
						EmptyMessage.Match.LocalObject = EmptyMessage;
					}
				}

				if (Merge.MergeExtensions.SkipProperty(Match, LineCountPropertyMetadata, foreignList?.LineCount)) {
					skippedProperties.Add(LineCountPropertyMetadata);
				} else {
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, foreignList.LineCount, obj => MatchTree.ForeignToLocal(obj));
					if (foreignList.LineCount != null){
						LineCount.Match = foreignList.LineCount.Match;
						LineCount.Match.LocalObject = LineCount;
					}
				}

				if (Merge.MergeExtensions.SkipProperty(Match, StartIndexPropertyMetadata, foreignList?.StartIndex)) {
					skippedProperties.Add(StartIndexPropertyMetadata);
				} else {
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, foreignList.StartIndex, obj => MatchTree.ForeignToLocal(obj));
					if (foreignList.StartIndex != null){
						StartIndex.Match = foreignList.StartIndex.Match;
						StartIndex.Match.LocalObject = StartIndex;
					}
				}
			}

			/// <summary>
			/// Each expression property is passed to the action only when it is non-null and the
			/// object kind reports translation resources for it. The property-name strings passed
			/// here must match the property names.
			/// </summary>
			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action) {
				base.ApplyToTextResources(action);
				if(SourceRecordList != null && ((AbstractObjectKind)this.AbstractObjectKind).HasTranslationResources(this, TextResourceType.Property, "SourceRecordList", SourceRecordList)){
					SourceRecordList.ApplyToTextResources(action);
				}
				if(EmptyMessage != null && ((AbstractObjectKind)this.AbstractObjectKind).HasTranslationResources(this, TextResourceType.Property, "EmptyMessage", EmptyMessage)){
					EmptyMessage.ApplyToTextResources(action);
				}
				if(LineCount != null && ((AbstractObjectKind)this.AbstractObjectKind).HasTranslationResources(this, TextResourceType.Property, "LineCount", LineCount)){
					LineCount.ApplyToTextResources(action);
				}
				if(StartIndex != null && ((AbstractObjectKind)this.AbstractObjectKind).HasTranslationResources(this, TextResourceType.Property, "StartIndex", StartIndex)){
					StartIndex.ApplyToTextResources(action);
				}
			}

			/// <summary>
			/// Always returns false, so this widget is never excluded from scope, whatever the
			/// context or the property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition){
				return false;
			}

			/// <summary>
			/// Represents this widget in scope as a ListRecordsScopeEntry built from the given
			/// parent and context.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context){
				return new ListRecordsScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Each call creates a new ListRecordsScopeCache bound to this widget.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ListRecordsScopeCache(this);
			}

		}

	}

}
