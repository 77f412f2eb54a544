/*
 * Models a row widget that belongs to an edit record and keeps an ordered sequence of edit-record
 * cells as its own child collection. The cells field starts as an empty sequence and is replaced
 * by a real one in one of two ways: loading calls InitializeCollectionDuringLoad, and adding a
 * child goes through Initialize in AddChild. Each replacement of the sequence made through the
 * Cells setter is recorded through Operations.CreateChangeField, using getter and setter delegates
 * built once in the static constructor. The rest of the class adapts the cells to the public
 * widget interfaces, answers type and kind lookups for the collections, merges cell order,
 * dispatches visitors, and reads and writes the cells in binary and XML form after the base class
 * data.
 */
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using SSExpressionParser = ServiceStudio.ExpressionParser;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		#region class EditRecordRow
		
		public sealed partial class EditRecordRow : AbstractSingleRecordRow, IEditRecordRow, IParent<WebWidgets.EditRecordCell>, BridaNia.Model.UI.IWidget, IWidgetSignature, IRowWidget, IRowWidgetSignature
		{
			/// <summary>
			/// Every constructor resets this field to an empty sequence. It is replaced by a real
			/// sequence only when loading or adding a child, so code that reads it must handle the
			/// empty, possibly read-only, sequence.
			/// </summary>
			private ISSSequence<EditRecordCell> _cells = Collections.EmptySequence<EditRecordCell>();
			/// <summary>
			/// Filled by the static constructor and handed to Operations.CreateChangeField so the
			/// change record can read and write the private field. The setter delegate assigns the
			/// field directly, so it does not go through the Cells setter again.
			/// </summary>
			private static readonly System.Func<EditRecordRow, ISSSequence<EditRecordCell>> _cellsGetter;
			private static readonly System.Action<EditRecordRow, ISSSequence<EditRecordCell>> _cellsSetter;
			/// <summary>
			/// Built once in the static constructor. It identifies the Cells collection in update
			/// notifications, in serialization and load checks, and in the type and kind lookups.
			/// </summary>
			public static readonly CollectionMetadata CellsCollectionMetadata;
			#region Properties implementing BridaNia.Model.UI.IWidget
			/// <summary>
			/// The wrapper takes a lambda instead of the current collection, so every read goes to
			/// whatever Metadata holds at that moment. The c =&gt; c projection only converts
			/// AbstractMetadata items to the interface type.
			/// </summary>
			ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, (c => c));
			
			/// <summary>
			/// This row is passed as the owner of the new metadata object, with null for the second
			/// argument.
			/// </summary>
			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
			#endregion

			#region Properties implementing BridaNia.Model.UI.IWidgetSignature
			/// <summary>
			/// A null TextResources gives an empty sequence rather than null, so callers can
			/// enumerate the result without a check.
			/// </summary>
			IEnumerable<ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
			
			void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
			{
				// The model's Culture value is converted to a CultureInfo before the internal
				// translation method is called.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}
			
			void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
			{
				CreateOrUpdateTranslationBehavior(id, behavior);
			}
			#endregion

			#region Properties implementing BridaNia.Model.UI.Web.Widgets.IRowWidget
			/// <summary>
			/// Uses the same lazy wrapper as Metadata, so the interface view follows later changes
			/// to Cells without being rebuilt.
			/// </summary>
			ISequence<ICellWidget> IRowWidget.Cells => new SequenceOfModelObjects<ICellWidget, WebWidgets.EditRecordCell>(() => this.Cells, (c => c));
			
			ISequence<IExtendedProperty> IRowWidget.ExtendedProperties => new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, (c => c));
			
			/// <summary>
			/// The new cell gets this row as its IParent and the caller's key converted to an
			/// ObjectKey. Nothing is added to Cells here; the cell is only constructed.
			/// </summary>
			ICellWidget IRowWidget.CreateCell(string name, IKey key) => new WebWidgets.EditRecordCell((IParent<WebWidgets.EditRecordCell>)this, AbstractObject.ToObjectKey(key), name);
			
			/// <summary>
			/// The new extended property is constructed with this row, cast to AbstractRow, as its
			/// owner.
			/// </summary>
			IExtendedProperty IRowWidget.CreateExtendedProperty() => new ExtendedProperty((AbstractRow)this);
			#endregion

			#region Properties implementing BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature
			/// <summary>
			/// OfType is lazy and silently skips any cell that does not implement
			/// ICellWidgetSignature, so the count here can be lower than Cells.Count.
			/// </summary>
			IEnumerable<ICellWidgetSignature> IRowWidgetSignature.Cells => Cells.OfType<ICellWidgetSignature>();
			
			IEnumerable<IExtendedPropertySignature> IRowWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<IExtendedPropertySignature>();
			#endregion


			#region AbstractSingleRecordRow Implementation
			/// <summary>
			/// Returns the single kind instance for EditRecordRow. AcceptsKindInCollection and
			/// similar checks compare kinds by reference, so there must be only this one instance.
			/// </summary>
			public sealed override AbstractSingleRecordRowKind AbstractSingleRecordRowKind => AbstractSingleRecordRowKind<EditRecordRow.Kind>.Instance;
			#endregion

			#region Parent Property

			/// <summary>
			/// The cast assumes the parent object is an EditRecord. The IParent constructors accept
			/// any IParent&lt;EditRecordRow&gt;, so a parent of another type would throw here.
			/// </summary>
			public new EditRecord Parent => (EditRecord)GetParent();

			#endregion

			#region Execute
			/// <summary>
			/// Passes the typed parent together with this row, so the action can run in the context
			/// of the owning edit record.
			/// </summary>
			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute<EditRecordRow>(Parent, this);
			}
			#endregion

			#region Accept
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch: calling visitor.Visit with this selects the EditRecordRow
				// overload at compile time.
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
			#endregion

			#region GetCollectionsThatMayHaveChildrenOfType
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Argument))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(CustomEventHandler))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(CustomProperty))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IAjaxRefreshTarget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ICompositeWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ICustomEventsConsumer))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ICustomObject))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IIfWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IInlineExpressionWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithTypeConversions))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IPlaceholderWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IRecordCompositeWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IRecordListCompositeWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferableWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferenceParametersConsumer))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IServerPlaceholderWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IValidationWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IWatchable))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IWebBlockInstanceWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Interfaces.IWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IWidgetWithVariables))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ReferenceParameterArgument))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(AbstractSingleRecordTable))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(AbstractSubmitWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(AbstractWebBlockInstance))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Button))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ComboBox))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Container))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(CustomWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(EditRecord))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Image))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(InlineExpression))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Input))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(InputFilename))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Link))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ListBox))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ListRecords))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Placeholder))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ShowRecord))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(TableRecords))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(WebBlockInstance))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				// This line is reached only for a type that is not listed, and, because this is an
				// iterator, only when the caller enumerates to the end. No collection is yielded
				// for such a type.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			#endregion

			#region GetCollectionsThatMayHaveChildrenOfTypeDirectly
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IAjaxRefreshTarget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferableWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IWatchable))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Interfaces.IWidget))
				{
					yield return CellsCollectionMetadata;
					yield break;
				}
				
				// Reached only for unlisted types, when the caller enumerates past the last
				// matching branch.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			#endregion

			#region Collections

			#region Cells

			/// <summary>
			/// The getter returns the field as it is, which can be the empty placeholder sequence.
			/// The private setter records a change before it assigns.
			/// </summary>
			public ISSSequence<WebWidgets.EditRecordCell> Cells
			{
				get
				{
					return _cells;
				}
				private set
				{
					// Assigning the same sequence instance does nothing, so repeated Initialize
					// calls that return the current sequence create no change record.
					if (!object.ReferenceEquals(_cells, value))
					{
						// The change is created while _cells still holds the old sequence, before
						// the new value is written on the next line.
						Operations.CreateChangeField<EditRecordRow, ISSSequence<WebWidgets.EditRecordCell>>(this, _cellsGetter, _cellsSetter);
						_cells = value;
					}
				}
			}
			#endregion


			#endregion

			#region MergeSequencesOrder
			
			internal override void MergeSequencesOrder()
			{
				// The base class merges its own sequences first. The cast then assumes the matched
				// foreign object is also an EditRecordRow.
				base.MergeSequencesOrder();
				EditRecordRow otherObj = ((EditRecordRow)Match.ForeignObject);
				// The cell order is merged only when the merge does not skip the Cells property
				// for this match and the sequence exists.
				if (!MergeExtensions.SkipProperty(Match, CollectionIndex.Cells) && Cells != null)
				{
					// A ChildMoved notification is raised only when MergeOrderWith reports that
					// the order actually changed, so an unchanged order causes no update.
					if (Cells.MergeOrderWith(otherObj.Cells))
					{
						OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
					}
				}
			}
			#endregion

			#region ChildCollections

			/// <summary>
			/// Yields TextResources, Cells, ExtendedProperties and Metadata, in that fixed order,
			/// for code that walks all child collections.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return CellsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}
			#endregion

			#region AcceptsKindInCollection

			/// <summary>
			/// For Cells, a kind is accepted only if it is the EditRecordCell kind instance,
			/// compared by reference, and that kind's IsAllowedIn also agrees to this row as
			/// parent. Other collection indexes are left to the base class.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == CollectionIndex.Cells)
				{
					return (object)childKind == (AbstractSingleRecordCellKind<EditRecordCell.Kind>.Instance) && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			#endregion

			#region TryGetChildCollection

			/// <summary>
			/// For Cells this returns the raw field, which may be the empty placeholder, and
			/// skipUnloadedObjects has no effect on it.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.Cells)
				{
					return _cells;
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			#endregion

			#region InitializeCollectionDuringLoad

			/// <summary>
			/// Prepares Cells before a load fills it. With the feature flag off, the field must
			/// still be the read-only placeholder. With it on, it may also be writable if the
			/// collection index may contain system objects. An empty field is replaced by a new
			/// sequence sized to capacity.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.Cells)
				{
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						DebugExtensions.MustBeTrue(_cells.IsReadOnly);
					}
					else
					{
						DebugExtensions.MustBeTrue(_cells.IsReadOnly || (collectionIndex.MayContainSystemObjects()));
					}
					
					if (_cells.IsEmpty())
					{
						_cells = Collections.CreateSSSequence<WebWidgets.EditRecordCell>(this, CellsCollectionMetadata, capacity);
					}
					else
					{
						// A non-empty field may hold only system-structure cells. These are copied
						// into a larger sequence ahead of the loaded ones. For example, 2 system
						// cells and a capacity of 5 give a sequence sized 7 that begins with those
						// 2 cells.
						DebugExtensions.MustBeTrue(_cells.All(x => x.FromSystemStructure));
						
						var oldCollection = _cells;
						// The field is assigned directly rather than through the Cells setter, so
						// no change is recorded during load.
						_cells = Collections.CreateSSSequence<WebWidgets.EditRecordCell>(this, CellsCollectionMetadata, capacity + oldCollection.Count);
						_cells.AddAll(oldCollection);
					}
					
					return;
				}
				
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			#endregion

			#region ChildCollectionIsEmpty

			/// <summary>
			/// Uses Cells.IsEmpty, so the placeholder sequence also counts as empty.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.Cells)
				{
					return this.Cells.IsEmpty();
				}
				
				return (base.ChildCollectionIsEmpty(collectionIndex));
			}
			#endregion

			#region IParent<EditRecordCell> Implementation

			/// <summary>
			/// The Initialize result goes through the Cells setter, which records a change only if
			/// a different sequence comes back. The add is cast to C5 IList, and its result is
			/// checked. Both steps run inside DoModelChangeAffectingScopeCaches with the caller's
			/// isLazyLoading flag. Afterwards OnAfterChildAdded runs, and then the ChildCreated
			/// notification is raised.
			/// </summary>
			void IParent<WebWidgets.EditRecordCell>.AddChild(WebWidgets.EditRecordCell child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					this.Cells = this.Cells.Initialize(this, CellsCollectionMetadata);
					((C5.IList<WebWidgets.EditRecordCell>)this.Cells).Add(child).AndCheckResult();
				});
				
				OnAfterChildAdded(child);
				
				OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}
			
			void IParent<WebWidgets.EditRecordCell>.RemoveChild(WebWidgets.EditRecordCell child)
			{
				// The index is taken and checked before the removal, because OnAfterChildRemoved
				// needs the position the child held. Unlike AddChild, the ChildDeleted
				// notification here comes before the after-hook.
				int indexInParent = ((C5.IList<WebWidgets.EditRecordCell>)this.Cells).IndexOf(child).AndCheckResult();
				
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					((C5.IList<WebWidgets.EditRecordCell>)this.Cells).RemoveAt(indexInParent);
				});
				
				OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				
				OnAfterChildRemoved(child, indexInParent);
			}
			
			void IParent<WebWidgets.EditRecordCell>.OnChildUpdate(WebWidgets.EditRecordCell child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				// Passes the original change metadata, its owner and the change-tracking flag on
				// as a Cells collection update, and only then calls OnAfterChildUpdated.
				OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				
				OnAfterChildUpdated(child);
			}
			
			CollectionMetadata IParent<WebWidgets.EditRecordCell>.GetChildCollectionMetadata(WebWidgets.EditRecordCell child)
			{
				// Every EditRecordCell child belongs to Cells, so the child argument is not
				// examined.
				return CellsCollectionMetadata;
			}
			
			ISSCollection<WebWidgets.EditRecordCell> IParent<WebWidgets.EditRecordCell>.GetChildCollection(WebWidgets.EditRecordCell child)
			{
				// Returns the current Cells sequence whatever the child, which may be the empty
				// placeholder if nothing has been added.
				return Cells;
			}
			
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				// The kind is matched by reference against the EditRecordCell kind instance. Any
				// other kind is passed to the base class.
				if ((object)kind == AbstractSingleRecordCellKind<EditRecordCell.Kind>.Instance)
				{
					return CellsCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion

			/// <summary>
			/// Builds the field-access delegates and the Cells metadata once per type, named
			/// "Cells" with EditRecordCell.Kind as its child kind type, before any instance uses
			/// them.
			/// </summary>
			static EditRecordRow()
			{
				_cellsGetter = (EditRecordRow obj) => obj._cells;
				_cellsSetter = (obj, val) => { obj._cells = val; };
				
				CellsCollectionMetadata = new CollectionMetadata(CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(WebWidgets.EditRecordCell.Kind), false, false, false, false, false, false, false, false, false, false);
			}
			
			/// <summary>
			/// Constructs a newly created EditRecordRow object.
			/// </summary>
			/// <param name="parent">The owner of the object under creation.</param>
			/// <param name="name">The name of the object created.</param>
			public EditRecordRow(EditRecord parent, string name) : this((IParent<EditRecordRow>)parent, name)
			{
			}
			
			/// <summary>
			/// Every public construction path ends here. OnAfterInit runs under the write lock, and
			/// the finally block releases the lock even if OnAfterInit throws.
			/// </summary>
			public EditRecordRow(IParent<EditRecordRow> parent, string name) : base(parent.AsAbstractObject, name)
			{
			    this._cells = Collections.EmptySequence<WebWidgets.EditRecordCell>();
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
			/// Same as the parent-and-name constructor, with the key given by the caller (the model API).
			/// </summary>
			internal EditRecordRow(IParent<EditRecordRow> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
			{
			    this._cells = Collections.EmptySequence<WebWidgets.EditRecordCell>();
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
			/// Sets only the key and an empty cell sequence. It neither takes the write lock nor
			/// calls OnAfterInit.
			/// </summary>
			private EditRecordRow(ObjectKey key) : base(key)
			{    
				this._cells = Collections.EmptySequence<WebWidgets.EditRecordCell>();
			}
			
			/// <summary>
			/// Reads the base data first, then the cells. If the reader yields null, the field goes
			/// back to the empty sequence, so Cells is never null after this constructor.
			/// </summary>
			public EditRecordRow(IUndoDeserializer reader)
				: base(reader)
			{
				this._cells = Collections.EmptySequence<WebWidgets.EditRecordCell>();
				((IBinaryDeserializer)reader).Read(out _cells);
				
				if (_cells == null)
				{
					_cells = Collections.EmptySequence<WebWidgets.EditRecordCell>();
				}
			}
			
			/// <summary>
			/// Writes the base data before the cells, the same order in which the deserializing
			/// constructor reads them. The cells are written only when the writer accepts
			/// CellsCollectionMetadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				
				if (writer.ShouldSerialize(CellsCollectionMetadata)) writer.Write<WebWidgets.EditRecordCell>(Cells);
			}
			
			/// <summary>
			/// Loads the base children first, then the cells by CollectionIndex.Cells, and only
			/// when the loader accepts the Cells metadata. This load is what calls
			/// InitializeCollectionDuringLoad for Cells.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				
				if (loader.ShouldLoad(CellsCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.Cells);
				}
			}
			
			/// <summary>
			/// Saves the base children first, then the cells along with their count, and only when
			/// the saver accepts this row's Cells metadata.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				
				if (saver.ShouldSave(this, CellsCollectionMetadata))
				{
					saver.SaveChildren(this, CellsCollectionMetadata, Cells, Cells.Count);
				}
			}
			#region ACCEPT WIDGET VISITOR

			///<summary>
			/// Accepts a widget visitor by calling visit on it with this object as argument. Method required for the Visitor pattern.
			///</summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor)
			{
				// The cast to IEditRecordRow selects that interface's overload on the widget
				// visitor.
				visitor.Visit((IEditRecordRow)this);
			}
			
			/// <summary>
			/// Casts to IEditRecordRow in the same way, so the recursive widget visitor's OnEnter
			/// runs for that interface type.
			/// </summary>
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter((IEditRecordRow)this);
			}
			#endregion
		}
		#endregion


	}
}
