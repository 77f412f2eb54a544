/*
 * Manages the ChildWidgets collection of the custom placeholder widget: the single list of
 * top-level widgets it holds, reported next to the text resource and metadata collections. Every
 * method here reads or replaces the one _childWidgets field, which starts as an empty sequence;
 * InitializeCollectionDuringLoad swaps in a sized sequence during loading, and AddChild calls
 * Initialize on it before each add. Two type-to-collection tables tell callers where elements of a
 * given type may sit, either at any depth or as direct children. The IParent members run adds and
 * removals inside OwnerESpace.DoModelChangeAffectingScopeCaches and raise collection notifications
 * for adds, removals and child updates. MergeSequencesOrder aligns the child order with the
 * matched foreign object during a merge.
 */
#pragma warning disable 1591

using System.Collections.Generic;

using System.Linq;

using C5;

using BridaNia.Internal.Db;

using BridaNia.Model.Implementation;

using BridaNia.Model.Implementation.Keys;

using BridaNia.ObjectKeys;


using ServiceStudio.Commands;

using ServiceStudio.Common;

using ServiceStudio.Common.FeatureManagement;

using ServiceStudio.CopyPaste;

using ServiceStudio.CrashAPI;

using ServiceStudio.DragDrop;




using ServiceStudio.Import;

using ServiceStudio.Merge;

using ServiceStudio.Model.Interfaces;

using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

using ServiceStudio.PluginAPI;

using ServiceStudio.PluginAPI.Commands;

using ServiceStudio.PluginAPI.DragDrop;

using ServiceStudio.PluginAPI.Model.UI;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

using ServiceStudio.Properties;

using ServiceStudio.Serialization;

using ServiceStudio.Undo;

using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class CustomPlaceholderWidget : AbstractServerWebWidget, global::BridaNia.Model.UI.IWidget, global::BridaNia.Model.IObject, global::BridaNia.Model.IObjectSignature, global::BridaNia.Model.UI.IWidgetSignature, global::BridaNia.Model.UI.Web.IContent, global::BridaNia.Model.UI.Web.IContentSignature, global::BridaNia.Model.UI.Web.Widgets.IWebWidget, global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ITopLevelWebWidgetParent, ITopLevelWidgetParent, IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICustomCommandTarget, ICustomPlaceholderWidget, IAbstractServerWebWidget, IServerWidget, IWidget, IContentObject, IAbstractWebWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, IObjectWithWidgets, IWidgetThatCanHandleDrop, IWebCustomPlaceholderWidget, IParent<AbstractTopLevelWidget>

        {
            /// <summary>
            /// Shared backing state for every member below. Besides this initializer, the
            /// constructors in the other part of the class reset it to empty, the deserializing
            /// constructor reads it from the stream, and InitializeCollectionDuringLoad and the
            /// ChildWidgets setter replace it.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();

            /// <summary>
            /// Returns the collections of this widget that may hold, at any depth, elements of the
            /// given type. Most types map to ChildWidgets alone. Each branch ends the sequence
            /// after its yields, so a type matches at most one branch.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The comparisons use exact type equality, not assignability, so a derived type is
                // matched only if it has its own branch. For example, Button has a branch further
                // down; a type that merely derives from AbstractWidget and is not listed yields
                // nothing. Because this is an iterator, none of this body runs until the caller
                // starts enumerating.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Argument appears only in this transitive table. It is reached only by searching
                // inside child widgets, never as a direct entry of ChildWidgets.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // CustomEventHandler is another type listed only in the transitive table, so a
                // direct lookup for it yields an empty sequence.
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // ExtendedProperty likewise has no branch in the direct table; here it still maps
                // to ChildWidgets because it can occur inside the child widgets.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Intermediate objects can be in this widget's own metadata collection and also
                // nested inside child widgets, so both collections are listed.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Unlike IIntermediateObject above, this interface maps to ChildWidgets alone, and
                // it has no branch in the direct table.
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IObjectWithDestinationProperty is found only through descendants; it is absent
                // from the direct table.
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IObjectWithTypeConversions is also transitive-only, while the related
                // IObjectWithTypeProperty below appears in both tables.
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IPlaceholderWidget is the alias declared in the usings, so this compares against
                // the ServiceStudio.Model.Interfaces interface, not any same-named type elsewhere.
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IWidget here is also the using alias for ServiceStudio.Model.Interfaces.IWidget.
                // Asking with the BridaNia.Model.UI.IWidget that this class also implements
                // matches no branch.
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // ReferenceParameterArgument, like Argument, is listed only in this transitive
                // table.
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // The two WebWidgetEvents types here and below are transitive-only; event objects
                // are not direct entries of ChildWidgets in the direct table.
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // From here on the branches name abstract and concrete widget classes. Each needs
                // its own branch because equality is exact, so AbstractWebBlockInstance and
                // WebBlockInstance are separate entries.
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Button is matched here only when Button is the exact type argument; a subclass
                // of Button would fall through to the final check.
                if (typeof(Type) == typeof(Button))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Container))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Image))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Input))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Link))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ListBox))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Last branch. The order of the branches does not change the result, since an
                // exact type can equal at most one of them.
                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // A type with no matching branch yields nothing. It is still passed to the
                // selector check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Unlike the method above, this lists only the collections that hold the type as
            /// direct children. Types that occur only deeper down, such as Argument or
            /// CustomProperty, have no branch here.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The direct table has the same widget and interface branches as the transitive
                // one, minus the types that only occur below a child widget. As in the method
                // above, the body runs lazily when the result is enumerated.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Every branch except IIntermediateObject maps to ChildWidgets, the only
                // collection here that holds widgets as immediate children.
                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Directly, intermediate objects live only in the metadata collection, not in
                // ChildWidgets as in the transitive version.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Same alias as in the transitive table: this is
                // ServiceStudio.Model.Interfaces.IPlaceholderWidget.
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // The aliased ServiceStudio.Model.Interfaces.IWidget, matched exactly as in the
                // transitive table.
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Concrete widget classes match the same way in both tables, so Button gives
                // ChildWidgets whether the lookup is direct or transitive.
                if (typeof(Type) == typeof(Button))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Container))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Image))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Input))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Link))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ListBox))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // For an unlisted type the enumeration runs past this last branch to the check
                // below, and only then finishes without yielding.
                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // A type not listed yields an empty sequence after this check runs.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The widgets of this instance.
            /// </summary>
            public ISSSequence<AbstractTopLevelWidget> ChildWidgets
            {
                // Returns the live field, not a copy, so later Add or RemoveAt calls on it are
                // visible to anyone holding the reference. An Initialize call in AddChild may
                // later put a different instance in the field.
                get
                {
                    return _childWidgets;
                }
                // Only code in this class can assign; in this part of the class that happens
                // through AddChild.
                private set
                {
                    // Assigning the same instance is a no-op. This avoids recording a change that
                    // undo would replay for nothing.
                    if (!ReferenceEquals(_childWidgets, value))
                    {
                        // The change is recorded with the old value still in place, so it must
                        // come before the assignment for undo to restore the previous sequence.
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        // Assigned only after the change record above, so the record captures the
                        // previous sequence.
                        _childWidgets = value;
                    }
                }
            }
            /// <summary>
            /// Works next to MergeRegularProperties in the other part of the class, which reads the
            /// same Match.ForeignObject for property values; this method handles only the order of
            /// the children.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // The base class merges the order of inherited collections first. Only
                // ChildWidgets is handled here.
                base.MergeSequencesOrder();
                // MergeSequencesOrder is only valid while merging, when Match pairs this object
                // with its counterpart of the same type. Otherwise the cast fails.
                CustomPlaceholderWidget foreignObject = (CustomPlaceholderWidget)Match.ForeignObject;

                // The order is merged only when this property is not skipped and the local
                // sequence exists. Listeners are told of a ChildMoved update only if
                // MergeOrderWith reports that the order actually changed.
                if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(foreignObject.ChildWidgets))
                {
                    // Null metadata and owner and a false ignoreChangeTracking are passed, as in
                    // AddChild and RemoveChild; only OnChildUpdate forwards real values.
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
            /// <summary>
            /// Iterator property, so each enumeration produces the three entries afresh. The middle
            /// entry is the same ChildWidgetsCollectionMetadata that GetChildCollectionMetadata and
            /// GetChildCollectionMetadataForKind return.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // These are all collections this widget owns, in a fixed order: text
                    // resources, child widgets, then metadata.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    // This is the collection that IIntermediateObject maps to in both type tables
                    // above.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// The kind test here matches the one in GetChildCollectionMetadataForKind, so a kind
            /// routed to ChildWidgets there passes the first half of this check.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // The ChildWidgets collection takes only top-level widget kinds, and each kind
                // must also agree that it may be placed in this widget.
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // The && short-circuits: for a kind that is not an AbstractTopLevelWidgetKind,
                    // IsAllowedIn is never called and the result is false.
                    return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                }

                // Any other collection index is decided by the base class.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // The backing field is returned directly. skipUnloadedObjects is not used for
                    // this collection.
                    return _childWidgets;
                }

                // Indexes other than ChildWidgets, including the text resource and metadata
                // collections listed in ChildCollections, are left to the base class.
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            /// <summary>
            /// Writes the field directly instead of using the ChildWidgets setter, so no undo
            /// change is recorded for the swap done during loading.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // Before the load, this collection must still be in its read-only initial
                    // state. When the feature flag lets collections that may hold system objects
                    // be writable, a writable collection is accepted only for such an index.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        // MustBeTrue asserts the condition, so loading into a collection that is
                        // already writable stops here.
                        _childWidgets.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // Objects from the system structure can already sit in the list before loading
                    // starts. If the list is empty, a fresh sequence sized to the serialized count
                    // is enough.
                    if (_childWidgets.IsEmpty())
                    {
                        // The new sequence is bound to this widget and to
                        // ChildWidgetsCollectionMetadata. With a serialized count of 3, capacity 3
                        // is reserved for the children that the load then adds.
                        _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Only system-structure objects may be present before the load fills this
                        // collection. Anything else here means the collection was filled twice.
                        _childWidgets.All(x => x.FromSystemStructure).MustBeTrue();

                        // The preloaded items are kept and copied first, so they come before the
                        // loaded children. The capacity covers both. For example, 2 preloaded
                        // items and a serialized count of 5 give capacity 7.
                        var loadedChildWidgets = _childWidgets;
                        // The old sequence is kept in a local so its items can still be copied
                        // once the field points at the new one.
                        _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + loadedChildWidgets.Count);

                        // After the copy, the old sequence is no longer referenced by this widget.
                        _childWidgets.AddAll(loadedChildWidgets);
                    }

                    // Return here so the base class does not also try to initialize a collection
                    // it does not own.
                    return;
                }

                // Other collection indexes are initialized by the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                // This relies on ChildWidgets being non-null here, which holds once the load has
                // initialized it.
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // Before any load or add this is the empty sequence from the field initializer
                    // or constructors, so the answer is true.
                    return ChildWidgets.IsEmpty();
                }

                // Other indexes are answered by the base class.
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            /// <summary>
            /// Explicit interface implementation, reachable only through an
            /// IParent&lt;AbstractTopLevelWidget&gt; reference. Both the possible replacement of
            /// the sequence and the add happen inside the scope-cache change block.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
            {
                // isLazyLoading is passed through so the eSpace can treat loading-time additions
                // differently from user edits.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Initialize may replace the sequence, for example the shared read-only
                    // initial one. Assigning through the property records an undoable field change
                    // only when the reference actually differs.
                    ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    // AndCheckResult asserts that Add succeeded, so adding a duplicate or rejected
                    // child fails loudly instead of being ignored.
                    ChildWidgets.Add(child).AndCheckResult();
                });
                // The after-added hook runs before the ChildCreated notification, which is the
                // reverse of the order used in RemoveChild.
                OnAfterChildAdded(child);
                // Runs after the scope-cache block has finished, so listeners see the list with
                // the child already in it.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }
            /// <summary>
            /// Explicit interface implementation; removal is by position, using the index found in
            /// the first step.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
            {
                // The index is read before removal so it can be passed to OnAfterChildRemoved.
                // AndCheckResult asserts that the child really is in this list.
                var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();

                // The removal runs inside DoModelChangeAffectingScopeCaches so that caches of the
                // owning eSpace see the change. Removal is never part of lazy loading, so false is
                // passed.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // No other change to the list happens in this method between the IndexOf
                    // lookup and this call, so the index still points at the child.
                    ChildWidgets.RemoveAt(indexInParent);
                });

                // The collection-update notification fires before OnAfterChildRemoved. Keep this
                // order when changing removal handling.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                // OnAfterChildRemoved in the other part of the class passes this old index to
                // GridLayout, but only for IWidget children that are not IGridChildWidget.
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Unlike AddChild and RemoveChild, no scope-cache change block is used, because the
            /// list itself does not change.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside one child is reported as an update of the whole ChildWidgets
                // collection. The original metadata and owner are forwarded so listeners can trace
                // the change back to where it started.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                // The per-child hook runs after the collection notification, the same order as in
                // RemoveChild.
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Returns the same metadata for any child, including one not yet in the list.
            /// </summary>
            CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
            {
                // Every top-level widget child lives in the single ChildWidgets collection, so the
                // child argument is not needed.
                return ChildWidgetsCollectionMetadata;
            }

            /// <summary>
            /// Returns the current field. Because AddChild may replace it through Initialize, a
            /// reference fetched before an add can differ from the one fetched after it.
            /// </summary>
            ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
            {
                return ChildWidgets;
            }

            /// <summary>
            /// Kinds are routed by type test, so every top-level widget kind gets ChildWidgets
            /// regardless of IsAllowedIn; the stricter check is in AcceptsKindInCollection.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any top-level widget kind maps to ChildWidgets. Other kinds fall through to the
                // base class.
                if (kind is AbstractTopLevelWidgetKind)
                {
                    // Same metadata as the ChildWidgets entry yielded by ChildCollections.
                    return ChildWidgetsCollectionMetadata;
                }
                // Non top-level kinds, such as those for text resources or metadata, are left to
                // the base class.
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
    }
}
