/*
 * Describes a placeholder argument widget in the model that owns one ordered child collection,
 * ChildWidgets, which holds top-level widgets. Type-keyed queries report which of its collections
 * may hold objects of a given type, either at any depth or directly. The same collection is wired
 * into undo recording, merge reordering, collection creation during load, and the parent interface
 * through which children are added, removed and report updates. Every structural change ends in an
 * OnCollectionUpdate notification tagged with ChildWidgetsCollectionMetadata and an update reason,
 * so listeners can tell created, deleted, moved and updated children apart.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.PluginAPI.Services;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.HtmlModel;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web;
    using BridaNia.Model.UI.Web.Widgets;
    
    public static partial class WebWidgets
    {
        
        public sealed partial class PlaceholderArgument : AbstractServerWebWidget, IParent<AbstractTopLevelWidget>
        {
			/// <summary>
			/// Backing store for ChildWidgets. It is replaced wholesale during load and may be
			/// swapped by AddChild through the property setter; only the setter records undo for
			/// the swap.
			/// </summary>
			private ISSSequence<AbstractTopLevelWidget> _childWidgets;
            
			#pragma warning disable 109
			#region Child Collections
			
			/// <summary>
			/// Answers which collections may contain an object of type Type anywhere beneath this
			/// widget. Matching uses exact Type equality, not assignability, so a type absent from
			/// this chain falls to the final else even if it derives from a listed one. As an
			/// iterator, no branch runs until the result is enumerated.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// With Type = AbstractWidget the first branch matches and the sequence holds only
				// ChildWidgetsCollectionMetadata; with an unlisted class the else branch runs and
				// the sequence is empty.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Argument))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(CustomEventHandler))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(CustomProperty))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// This is the one type that yields two collections, and it yields the Metadata
					// collection from AbstractNonReferenceWidget first, then ChildWidgets. Such
					// objects can sit directly in Metadata or deeper inside child widgets.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferableWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IValidationWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidgetWithVariables))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ReferenceParameterArgument))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Button))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.ComboBox))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Container))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.CustomWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.EditRecord))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Image))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.InlineExpression))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Input))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.InputFilename))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Link))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.ListBox))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.ListRecords))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Placeholder))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.ShowRecord))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.TableRecords))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else
				{
					// Unmatched types yield nothing; this call is handed the type and runs only
					// when a caller enumerates the result.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			
			/// <summary>
			/// Same dispatch as GetCollectionsThatMayHaveChildrenOfType but for immediate children
			/// only. Ten types listed there are absent here (Argument, CustomEventHandler,
			/// CustomProperty, ExtendedProperty, IIntermediateObjectWithCommands,
			/// IObjectWithDestinationProperty, IObjectWithTypeConversions,
			/// ReferenceParameterArgument, AbstractSubmitWidgetOnClickEvent, OnNotify), so they
			/// reach the else branch and yield nothing: they can appear under this widget only at
			/// deeper levels.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Unlike the any-depth query, only the Metadata collection is yielded here,
					// because ChildWidgets holds top-level widgets rather than these objects
					// themselves.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferableWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IValidationWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidgetWithVariables))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Button))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.ComboBox))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Container))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.CustomWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.EditRecord))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Image))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.InlineExpression))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Input))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.InputFilename))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Link))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.ListBox))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.ListRecords))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.Placeholder))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.ShowRecord))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.TableRecords))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else
				{
					// Types not matched above yield an empty sequence; the check call is only
					// reached when the result is enumerated.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
            
            /// <summary>
            /// The child collection of top-level widgets. Outside code can read it; replacing the
            /// instance is only possible from inside this class, and each replacement goes through
            /// the undo logic below.
            /// </summary>
            public ISSSequence<WebWidgets.AbstractTopLevelWidget> ChildWidgets
			{
				get
				{
					return _childWidgets;
				}
				private set
				{
					// Assigning the instance already held records no undo step and changes
					// nothing.
					if (_childWidgets != value)
					{
						// The undo change is created before the field is overwritten, so it is
						// registered while the previous sequence is still in place; the getter and
						// setter delegates let the undo system read and restore the field.
						Undo.Operations.CreateChangeField<WebWidgets.PlaceholderArgument, ISSSequence<WebWidgets.AbstractTopLevelWidget>>(this, _childWidgetsGetter, _childWidgetsSetter);
						_childWidgets = value;
					}
				}
			}

			/// <summary>
			/// Base sequences are reordered first, then ChildWidgets is aligned with the matched
			/// object's order. A notification is raised only when MergeOrderWith reports a change,
			/// so an unchanged order produces no ChildMoved update.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				// Hard cast: the matched foreign object must be a PlaceholderArgument or this
				// throws. It runs before the skip check, so the cast happens even when the
				// property is skipped.
				var otherObject = (PlaceholderArgument)this.Match.ForeignObject;
				// Conditions short-circuit in order: a skipped property or a null local collection
				// means no reordering is attempted.
				if (!MergeExtensions.SkipProperty(this.Match, CollectionIndex.ChildWidgets) && this.ChildWidgets != null && this.ChildWidgets.MergeOrderWith(otherObject.ChildWidgets))
				{
					OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
				}
			}
			
			/// <summary>
			/// Enumerates this widget's child collections in a fixed order: text resources, then
			/// ChildWidgets, then the Metadata collection inherited from
			/// AbstractNonReferenceWidget.
			/// </summary>
			public sealed override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					
					yield return ChildWidgetsCollectionMetadata;
					
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				}
			}
			
			/// <summary>
			/// For ChildWidgets both tests must pass: the kind must be a top-level widget kind, and
			/// that kind must itself allow placement in this widget. Every other collection is
			/// judged by the base class.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex is CollectionIndex.ChildWidgets)
				{
					// A top-level widget kind whose IsAllowedIn returns false is still rejected,
					// so the kind check alone is not enough.
					return childKind is WebWidgets.AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			
            /// <summary>
            /// Returns the raw field for ChildWidgets; the skipUnloadedObjects flag is not
            /// consulted for this collection and only reaches the base call.
            /// </summary>
            protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.ChildWidgets)
				{
					return _childWidgets;
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
            
			/// <summary>
			/// Creates the ChildWidgets sequence when loading starts filling it, sized by capacity.
			/// The field is dereferenced at once, so it must already hold a sequence when load
			/// reaches this point. Entries already present are carried over ahead of the loaded
			/// ones.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == CollectionIndex.ChildWidgets)
				{
					// The feature flag decides how strict the debug check is: without it the
					// existing sequence must be read-only; with it, a writable sequence is also
					// accepted when the collection index may contain system objects.
					if(!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
					}else
					{
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					// Empty sequence: simply replaced by a fresh one with exactly the requested
					// capacity.
					if (_childWidgets.IsEmpty())
					{
						_childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
					}
					else 
					{
						// Anything already present must come from the system structure; the debug
						// check asserts this before those entries are kept.
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
						var oldValue = _childWidgets;
						// Capacity covers both kept and incoming entries: with capacity 5 and 2
						// system children the new sequence is created with room for 7.
						_childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + oldValue.Count);
						// The kept system children are added first, so they occupy indices 0 and 1
						// in the example and loaded children follow them.
						_childWidgets.AddAll(oldValue);
					}
				}
				else
				{
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
				}
			}
			
			/// <summary>
			/// Emptiness of ChildWidgets is read through the public property; other collection
			/// indexes are answered by the base class.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.ChildWidgets)
				{
					return ChildWidgets.IsEmpty();
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
            
            #region Parent methods for collection 'ChildWidgets'
            
            /// <summary>
            /// Adds a child inside DoModelChangeAffectingScopeCaches, passing the lazy-loading flag
            /// through. The collection is made ready with Initialize and reassigned through the
            /// property, so a new instance is recorded for undo. After the model change completes,
            /// OnAfterChildAdded runs before the ChildCreated notification.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    var added = ChildWidgets.Add(child);
                    // The Add result is passed to AndCheckResult; the child is expected to be
                    // newly inserted.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(added);
                });
                
                // The hook runs before listeners are notified, the reverse of the order used in
                // RemoveChild.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            /// <summary>
            /// Removes by position rather than by object. The index is looked up and checked first,
            /// then kept so that OnAfterChildRemoved receives the child's position as it was before
            /// removal.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
            {
                var indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ChildWidgets.IndexOf(child));
                // Removal always passes false for lazy loading, unlike AddChild, which forwards
                // the caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    ChildWidgets.RemoveAt(indexInParent);
                });
                // Listeners get ChildDeleted before the removal hook runs; in AddChild the hook
                // runs first.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Forwards a child's change to this widget's listeners as ChildUpdated, passing the
            /// originating metadata, its owner and the change-tracking flag unchanged; the child
            /// itself is only handed to OnAfterChildUpdated afterwards.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            
                OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Every top-level widget child maps to ChildWidgets; the child argument is not
            /// inspected or checked for membership.
            /// </summary>
            ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
            {
                return ChildWidgetsCollectionMetadata;
            }
            
            /// <summary>
            /// Returns the ChildWidgets property whatever child is passed, since it is the only
            /// collection for this child type.
            /// </summary>
            ServiceStudio.Model.ISSCollection<AbstractTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
            {
                return ChildWidgets;
            }
            
            #endregion

            /// <summary>
            /// Maps any top-level widget kind to ChildWidgets by type alone; unlike
            /// AcceptsKindInCollection, it does not ask the kind whether it is allowed here.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
            	if (kind is WebWidgets.AbstractTopLevelWidgetKind)
            	{
            		return ChildWidgetsCollectionMetadata;
            	}
            	
            	return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

			#pragma warning restore 109
        }
    }
}
