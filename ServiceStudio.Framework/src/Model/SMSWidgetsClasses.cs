/*
 * Defines two nested widget classes of SMSWidgets. ListRecords is a named record-list widget with
 * a list type, an empty message, a line separator, a master entity, three expression properties
 * (source record list, line count, start index) and child widgets; it writes and reads these
 * through the XML saver and loader, merges them from a matched foreign object, and redirects or
 * clears its two references when they are replaced or removed. Paragraph holds a name and child
 * widgets, and reports which of its collections may contain children of a given type. Saving runs
 * in two passes: SavePropertyAttributes writes attributes and SaveChildren writes child elements,
 * and each expression property goes to exactly one of the two, chosen by
 * SaveExpressionOrSQLExpressionAsElement. ListRecords builds its property descriptor lists lazily
 * into static fields shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Concurrency;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;

#pragma warning disable CS0628 // Generated code may explicitly declare protected members of sealed classes
#pragma warning disable MA0011

namespace ServiceStudio.Model
{
	public static partial class SMSWidgets
	{
		public sealed partial class ListRecords : SMSWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.ITopLevelSMSWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IRecordListCompositeWidget, ServiceStudio.Model.Interfaces.ICompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer
		{
			/// <summary>
			/// Shared by all ListRecords instances and built on first read of
			/// SpecificPropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Inherited plus specific descriptors after CustomizePropertiesOrder; built once under
			/// a lock in PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			/// <inheritdoc />
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				// The base class writes its attributes first, so inherited attributes come before
				// this widget's own.
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata))
				{
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, TypePropertyMetadata))
				{
					// The type is written as a reference through the saver, not as a plain
					// attribute value.
					saver.SaveReference(this, TypePropertyMetadata, null, _type == null ? null : _type);
				}
				if (saver.ShouldSave(this, EmptyMessagePropertyMetadata))
				{
					saver.AddAttribute(EmptyMessagePropertyMetadata, _emptyMessage);
				}
				if (saver.ShouldSave(this, LineSeparatorPropertyMetadata))
				{
					saver.AddAttribute(LineSeparatorPropertyMetadata, _lineSeparator);
				}
				if (saver.ShouldSave(this, MasterEntityPropertyMetadata))
				{
					saver.SaveReference(this, MasterEntityPropertyMetadata, null, _masterEntity == null ? null : _masterEntity);
				}
				// When the saver stores this expression as an element, it is skipped here because
				// SaveChildren writes it under the opposite condition. This way it is written at
				// most once, in one of the two forms.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, SourceRecordListPropertyMetadata))
				{
					saver.AddAttribute(SourceRecordListPropertyMetadata, _sourceRecordList);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, LineCountPropertyMetadata))
				{
					saver.AddAttribute(LineCountPropertyMetadata, _lineCount);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata))
				{
					saver.AddAttribute(StartIndexPropertyMetadata, _startIndex);
				}
			}

			/// <summary>
			/// Mirrors SaveChildren. Expressions that were saved as elements are loaded into their
			/// own collection slots, and the child widgets are loaded after them.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				// The loader reports whether this expression was stored as an element. If it was
				// stored as an attribute, this step does nothing.
				if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata))
				{
					loader.LoadChildren(this, SourceRecordListPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata))
				{
					loader.LoadChildren(this, LineCountPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata))
				{
					loader.LoadChildren(this, StartIndexPropertyDescriptor.CollectionIndex);
				}
				if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.ChildWidgets);
				}
			}

			/// <inheritdoc />
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				// Same test as in SavePropertyAttributes but not negated, so only expressions in
				// element form reach this branch.
				if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, SourceRecordListPropertyMetadata))
				{
					saver.SaveChild(SourceRecordListPropertyMetadata, SourceRecordListPropertyDescriptor.CollectionIndex, SourceRecordList);
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(LineCountPropertyMetadata) && saver.ShouldSave(this, LineCountPropertyMetadata))
				{
					saver.SaveChild(LineCountPropertyMetadata, LineCountPropertyDescriptor.CollectionIndex, LineCount);
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata))
				{
					saver.SaveChild(StartIndexPropertyMetadata, StartIndexPropertyDescriptor.CollectionIndex, StartIndex);
				}
				if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
				{
					// Writes all child widgets under the ChildWidgets collection metadata, passing
					// the current count.
					saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
				}
			}

			/// <inheritdoc />
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);
				// Runs only when the object being replaced is the current type. The replacement is
				// cast with as, so a replacement that is not a ListType sets the type to null
				// through SetType.
				if (_type != null && previousObject == _type)
				{
					ListType value = newObject as ListType;
					SetType(value, SetReason.ReferenceReplaced);
				}
				// Same rule for the master entity: a replacement that is not an AbstractEntity
				// leaves the master entity null.
				if (_masterEntity != null && previousObject == _masterEntity)
				{
					AbstractEntity value2 = newObject as AbstractEntity;
					SetMasterEntity(value2, SetReason.ReferenceReplaced);
				}
			}

			/// <inheritdoc />
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				// Cleanup requires change tracking to be off. It clears the fields directly,
				// without the setters used by ReplaceReferences, so no undo change or property
				// event is produced.
				OwnerESpace.TrackChanges.MustBeFalse();
				if (_type != null && previousObject == _type)
				{
					_type = null;
				}
				if (_masterEntity != null && previousObject == _masterEntity)
				{
					_masterEntity = null;
				}
			}

			/// <inheritdoc />
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					// Yields the base referenced objects first, then the type and the master
					// entity if they are set. When both are null, only the base objects are
					// returned.
					foreach (AbstractObject item in base.ReferedObjects)
					{
						yield return item;
					}
					if (_type != null)
					{
						yield return _type;
					}
					if (_masterEntity != null)
					{
						yield return _masterEntity;
					}
					yield break;
				}
			}

			/// <inheritdoc/>
			[DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor)
			{
				// Double dispatch, so the visitor runs its ListRecords overload.
				visitor.Visit(this);
			}

			/// <inheritdoc/>
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			/// <inheritdoc/>
			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit(this);
			}

			/// <inheritdoc/>
			[DebuggerNonUserCode]
			public string HtmlTag
			{
				[DebuggerNonUserCode]
				get
				{
					// In the HTML model this widget renders as a span element.
					return "span";
				}
			}

			/// <inheritdoc/>
			[DebuggerNonUserCode]
			public string[] CssClasses
			{
				[DebuggerNonUserCode]
				get
				{
					// Has no CSS classes; returns the shared empty array instead of allocating a
					// new one.
					return EmptyArray<string>.Instance;
				}
			}

			/// <inheritdoc/>
			public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
			{
			}

			/// <inheritdoc/>
			public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
			{
			}

			/// <inheritdoc />
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);
				// Only changes to the child widget collection are forwarded as widget collection
				// updates.
				if (collection == ChildWidgetsCollectionMetadata)
				{
					this.OnWidgetCollectionUpdated(reason);
				}
			}

			/// <inheritdoc />
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				// After a merge, raises one property update for each property the merge actually
				// set, checked in a fixed order. Child widgets are not part of this method.
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata))
				{
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(SourceRecordListPropertyMetadata))
				{
					OnPropertyUpdate(SourceRecordListPropertyMetadata);
				}
				if (wasSet(TypePropertyMetadata))
				{
					OnPropertyUpdate(TypePropertyMetadata);
				}
				if (wasSet(EmptyMessagePropertyMetadata))
				{
					OnPropertyUpdate(EmptyMessagePropertyMetadata);
				}
				if (wasSet(LineSeparatorPropertyMetadata))
				{
					OnPropertyUpdate(LineSeparatorPropertyMetadata);
				}
				if (wasSet(LineCountPropertyMetadata))
				{
					OnPropertyUpdate(LineCountPropertyMetadata);
				}
				if (wasSet(StartIndexPropertyMetadata))
				{
					OnPropertyUpdate(StartIndexPropertyMetadata);
				}
				if (wasSet(MasterEntityPropertyMetadata))
				{
					OnPropertyUpdate(MasterEntityPropertyMetadata);
				}
			}

			/// <inheritdoc />
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// The cast assumes the matched foreign object is also a ListRecords; any other
				// type throws here.
				SMSWidgets.ListRecords foreignObject = (SMSWidgets.ListRecords)Match.ForeignObject;
				// For each regular property, the merge either records it as skipped or copies the
				// foreign value through its setter with SetReason.Merge.
				if (MergeExtensions.SkipProperty(Match, NamePropertyMetadata))
				{
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
					SetName(foreignObject.Name, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					ListType type = foreignObject.Type;
					// Foreign references are mapped to the local tree. A null foreign type stays
					// null, and no ForeignToLocal lookup is done for it.
					ListType value = type == null ? null : (ListType)MatchTree.ForeignToLocal(type);
					// A local counterpart that is a zombie becomes null, so the merge never leaves
					// the widget pointing at it.
					if (value != null && value.IsZombie)
					{
						value = null;
					}
					SetType(value, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, EmptyMessagePropertyMetadata))
				{
					skippedProperties.Add(EmptyMessagePropertyMetadata);
				}
				else
				{
					SetEmptyMessage(foreignObject.EmptyMessage, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, LineSeparatorPropertyMetadata))
				{
					skippedProperties.Add(LineSeparatorPropertyMetadata);
				}
				else
				{
					SetLineSeparator(foreignObject.LineSeparator, SetReason.Merge);
				}
				// The test is negated compared with the other properties, but the result is the
				// same: copy the value unless it is skipped, otherwise record it as skipped.
				if (!MergeExtensions.SkipProperty(Match, MasterEntityPropertyMetadata))
				{
					AbstractEntity masterEntity = foreignObject.MasterEntity;
					AbstractEntity value2 = masterEntity == null ? null : (AbstractEntity)MatchTree.ForeignToLocal(masterEntity);
					if (value2 != null && value2.IsZombie)
					{
						value2 = null;
					}
					SetMasterEntity(value2, SetReason.Merge);
				}
				else
				{
					skippedProperties.Add(MasterEntityPropertyMetadata);
				}
			}

			/// <inheritdoc />
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				SMSWidgets.ListRecords listRecords = (SMSWidgets.ListRecords)Match.ForeignObject;
				// SkipProperty also gets the foreign expression. Only this call guards listRecords
				// with ?., while the else branch reads listRecords directly.
				if (MergeExtensions.SkipProperty(Match, SourceRecordListPropertyMetadata, listRecords?.SourceRecordList))
				{
					skippedProperties.Add(SourceRecordListPropertyMetadata);
				}
				else
				{
					// Copies the foreign expression into this property, mapping every object it
					// refers to into the local tree.
					AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, listRecords.SourceRecordList, obj => MatchTree.ForeignToLocal(obj));
					if (listRecords.SourceRecordList != null)
					{
						// The new local expression takes over the foreign expression's Match, and
						// that Match's LocalObject is pointed back at the local copy, so the match
						// links both sides.
						SourceRecordList.Match = listRecords.SourceRecordList.Match;
						SourceRecordList.Match.LocalObject = SourceRecordList;
					}
				}
				if (MergeExtensions.SkipProperty(Match, LineCountPropertyMetadata, listRecords?.LineCount))
				{
					skippedProperties.Add(LineCountPropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, listRecords.LineCount, obj => MatchTree.ForeignToLocal(obj));
					if (listRecords.LineCount != null)
					{
						LineCount.Match = listRecords.LineCount.Match;
						LineCount.Match.LocalObject = LineCount;
					}
				}
				if (MergeExtensions.SkipProperty(Match, StartIndexPropertyMetadata, listRecords?.StartIndex))
				{
					skippedProperties.Add(StartIndexPropertyMetadata);
					// StartIndex is the last property, so a skip can return immediately.
					return;
				}
				AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, listRecords.StartIndex, obj => MatchTree.ForeignToLocal(obj));
				if (listRecords.StartIndex != null)
				{
					StartIndex.Match = listRecords.StartIndex.Match;
					StartIndex.Match.LocalObject = StartIndex;
				}
			}

			/// <inheritdoc />
			internal override void ApplyToTextResources(VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				// EmptyMessage is reported to the action as a plain text resource. Each of the
				// three expressions is null-checked and then passes the action into its own text
				// resources.
				if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "EmptyMessage", EmptyMessage))
				{
					action("EmptyMessage", TextResourceType.Property, EmptyMessage);
				}
				if (SourceRecordList != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "SourceRecordList", SourceRecordList))
				{
					SourceRecordList.ApplyToTextResources(action);
				}
				if (LineCount != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "LineCount", LineCount))
				{
					LineCount.ApplyToTextResources(action);
				}
				if (StartIndex != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "StartIndex", StartIndex))
				{
					StartIndex.ApplyToTextResources(action);
				}
			}

			/// <inheritdoc/>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				// A ListRecords is never excluded from scope, whatever the context or the property
				// being edited.
				return false;
			}

			/// <inheritdoc/>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				// Wraps this widget in a scope entry of its own type, under the given parent.
				return new SMSWidgets.ListRecords.ListRecordsScopeEntry(parent, context, this);
			}

			/// <inheritdoc/>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				// Top-level scope entries for this widget are cached in a ListRecords-specific
				// cache.
				return new SMSWidgets.ListRecords.ListRecordsScopeCache(this);
			}

			/// <inheritdoc />
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				// A changed line separator bumps the preview generation of this widget and of its
				// referers, so their previews are rebuilt.
				if (wasSet(LineSeparatorPropertyMetadata))
				{
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
				// Only for imported or merged objects, the type and master entity are passed again
				// through their descriptors' coercion, because those references came from another
				// tree.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					MasterEntityPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			/// <inheritdoc/>
			bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional
			{
				get
				{
					// The name is required for this widget.
					return false;
				}
			}

			/// <inheritdoc/>
			PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
			{
				get
				{
					return NamePropertyDescriptor;
				}
			}

			/// <inheritdoc/>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// Built once per type, with no lock: eight property descriptors followed by a
					// wrapper for the ChildWidgets collection, nine entries in all.
					if (specificProperties == null)
					{
						specificProperties = [NamePropertyDescriptor, SourceRecordListPropertyDescriptor, TypePropertyDescriptor, EmptyMessagePropertyDescriptor, LineSeparatorPropertyDescriptor, LineCountPropertyDescriptor, StartIndexPropertyDescriptor, MasterEntityPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets")
						];
					}
					return specificProperties;
				}
			}

			/// <inheritdoc/>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock on the type object makes the first build of the shared lists happen
					// only once across threads. Every later call returns the same cached list.
					lock (typeof(SMSWidgets.ListRecords))
					{
						if (inheritedProperties == null)
						{
							// The inherited list is left empty here, so the combined list holds
							// just the specific descriptors in their customized order.
							inheritedProperties = [];
						}
						if (propertyCollection == null)
						{
							propertyCollection = [];
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							// Reorders the combined list in place once; later calls return it
							// without reordering.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			/// <inheritdoc/>
			PropertyDescriptor ServiceStudio.Model.Interfaces.IRecordListCompositeWidget.SourceRecordListPropertyDescriptor
			{
				get
				{
					// Both the record-list source and the generic data source map to the
					// SourceRecordList descriptor.
					return SourceRecordListPropertyDescriptor;
				}
			}

			/// <inheritdoc/>
			PropertyDescriptor ServiceStudio.Model.Interfaces.IWidgetWithDataSource.DataSourcePropertyDescriptor
			{
				get
				{
					return SourceRecordListPropertyDescriptor;
				}
			}

			/// <inheritdoc/>
			PropertyDescriptor ServiceStudio.Model.Interfaces.IRecordListCompositeWidget.StartIndexPropertyDescriptor
			{
				get
				{
					return StartIndexPropertyDescriptor;
				}
			}

			/// <inheritdoc />
			public AbstractType ElementType
			{
				get
				{
					// Derived from Type; returns null when no list type is set.
					if (Type != null)
					{
						return Type.ElementType;
					}
					return null;
				}
				set
				{
					// Setting element type T stores OwnerESpace.GetListType(T) as Type, so reading
					// ElementType back returns that list's element type. Setting null clears Type.
					Type = value == null ? null : OwnerESpace.GetListType(value);
				}
			}
		}
		/// <summary>
		/// Widget that represents a paragraph in a Screen.
		/// </summary>
		public sealed partial class Paragraph : SMSWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.ITopLevelSMSWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName
		{
			/// <summary>
			/// Changed only through the ChildWidgets private setter, which records the change
			/// before assigning.
			/// </summary>
			private ISSSequence<AbstractTopLevelWidget> _childWidgets;
			private string _name;
			/// <summary>
			/// Cached per instance, unlike the static lists in ListRecords; filled on first read of
			/// Properties.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			/// <inheritdoc />
			public sealed override SMSWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
			{
				get
				{
					// Every Paragraph shares one kind instance for this widget type.
					return SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.Paragraph.Kind>.Instance;
				}
			}

			/// <summary>
			/// Normalizes the value, resolves name clashes only for user edits, and does nothing if
			/// the normalized value equals the current name. Otherwise, under the write lock, it
			/// sends the before-change notification (unless the ESpace skips it), records the undo
			/// change, assigns the name and raises the update.
			/// </summary>
			private void SetName(string value, SetReason reason)
			{
				// Normalization happens before the comparison below, so the comparison sees the
				// form that will actually be stored.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.PropertyChanged)
				{
					// Only PropertyChanged edits go through NameClash, which may return a
					// different name. Merges and other reasons keep the value unchanged.
					value = NameClash(this, value);
				}
				if (_name != value)
				{
					EnterWriteLock();
					try
					{
						if (!OwnerESpace.SkipOnBeforeNameChange)
						{
							// Receives the old Name and the new value before the field changes.
							CallOnBeforeNameChange(Name, value, reason);
						}
						// Recorded before the assignment, so the change captures the previous
						// name.
						Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						// Releases the write lock even if a notification or the update throws.
						ExitWriteLock();
					}
				}
			}

			/// <inheritdoc/>
			public sealed override string Name
			{
				get
				{
					return _name;
				}
			}

			/// <inheritdoc/>
			public void SetName(string value)
			{
				// The public setter uses PropertyChanged, so clash resolution applies to it.
				SetName(value, SetReason.PropertyChanged);
			}

			/// <inheritdoc/>
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch into the visitor's Paragraph overload.
				visitor.Visit(this);
			}

			/// <inheritdoc/>
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			/// <inheritdoc/>
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			/// <inheritdoc/>
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						// Base properties plus Name, turned into an array once per instance and
						// reused on later reads.
						properties = Enumerable.ToArray(Enumerable.Concat(base.Properties, [NamePropertyDescriptor
						]));
					}
					return properties;
				}
			}

			/// <inheritdoc/>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// The Name descriptor is checked before the lookup falls back to the base class.
				if (name == NamePropertyDescriptor.Name)
				{
					return NamePropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			/// <inheritdoc/>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Yields the collections of this paragraph that may hold descendants of the
				// requested type. Most listed types map to ChildWidgets only.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Intermediate objects may be in the Metadata collection or nested under child
					// widgets, so both collections are yielded.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				// Any other type yields nothing. Because this is an iterator, the check runs only
				// when the result is enumerated.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <inheritdoc/>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// Same mapping as GetCollectionsThatMayHaveChildrenOfType, but limited to direct
				// children.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Direct intermediate children live only in Metadata, so ChildWidgets is not
					// yielded here.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				// Unlisted types yield nothing, after the same check on the requested type.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			public ISSSequence<SMSWidgets.AbstractTopLevelWidget> ChildWidgets
			{
				get
				{
					return _childWidgets;
				}
				private set
				{
					// A change is recorded only when a different sequence is assigned, and it is
					// recorded before the field is overwritten.
					if (_childWidgets != value)
					{
						Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
						_childWidgets = value;
					}
				}
			}
		}
	}
}
