/*
 * Describes how a table records header cell and header row present themselves to the model's
 * generic machinery. The header cell answers two questions through iterators that run only when
 * enumerated and keep no state: which of its child collections can hold elements of a requested
 * type, and which collections it has at all. The header row's Kind supplies fixed names, a unit
 * class, one custom style property and an empty runtime property list. Two conversion classes link
 * the header row kind with the reference header row kind, one for each direction. The scope cache
 * and scope entry types pass the row to the table records row base classes, which do the scope
 * lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using static BridaNia.Model.Service;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Logic;
using BridaNia.Model.Data;
using BridaNia.Internal.Db;
using ServiceStudio.Undo;
using global::ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using global::ServiceStudio.DragDrop;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

using TableRecordsHeaderRow = ServiceStudio.Model.WebWidgets.TableRecordsHeaderRow;

using TableRecordsHeaderCell = ServiceStudio.Model.WebWidgets.TableRecordsHeaderCell;

using TableRecords = ServiceStudio.Model.WebWidgets.TableRecords;
using BridaNia.RuntimeCommon;
using PluginAPI = ServiceStudio.PluginAPI;
using BridaNia.Internal.Db;
using ServiceStudio.Scope;
using BridaNia.Internal.Db;
using WebWidgetInterfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets {
        public sealed partial class TableRecordsHeaderCell : AbstractTableRecordsCell, WebWidgetInterfaces.ITableRecordsHeaderCell {
            /// <summary>
            /// Maps a requested element type to the child collections of this header cell that can
            /// hold elements of that type. The checks use exact type equality, not assignability. A
            /// subtype or implementer that is not listed here does not match its base entry, and
            /// falls through to the final call. Each branch ends with yield break, so at most one
            /// branch yields, and the order of the checks does not change the result.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<TObject>() {
                // Worked case: GetCollectionsMetadataForType<WebWidgets.Button>() fails every test
                // until the Button one and yields a single entry, the child widgets collection.
                // GetCollectionsMetadataForType<AbstractWidget>() stops here with that same single
                // entry. A type that has no branch of its own, such as TableRecordsHeaderCell,
                // passes every test, reaches the final check and gives an empty sequence once that
                // check returns.
                if (typeof(TObject) == typeof(AbstractWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Only the extended properties collection is yielded for ExtendedProperty.
                // GetCollections in this same class yields extended properties and then child
                // widgets for this type, so the two lookups return different sequences for it.
                if (typeof(TObject) == typeof(ExtendedProperty)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // An interface entry matches only when the interface itself is the type argument.
                // Passing a class that implements IAjaxRefreshTarget does not reach this branch.
                // Such a class gets results only from a branch of its own; without one it gets an
                // empty sequence.
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Intermediate objects are the one case that skips the child widgets. They live in
                // the metadata collection and the extended properties instead, so adding
                // ChildWidgetsCollectionMetadata here would widen every search for that type.
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Types that may carry JavaScript, metadata or references can sit both in child
                // widgets and in extended properties, so both collections are yielded for them,
                // child widgets first.
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // TableRecords implements IRecordListCompositeWidget, yet a request typed as
                // TableRecords does not come here and matches only its own branch further down.
                // Both branches yield just the child widgets collection, so the result is the same
                // either way.
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // The fully qualified name pins this test to the ServiceStudio IWidget. The file
                // also imports BridaNia.Model.UI, and a request made with the BridaNia IWidget
                // interface fails this equality test and gets an empty sequence.
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // IAbstractTable comes from the WebWidgetInterfaces alias. Every test after it
                // names a class in WebWidgets, and each of those yields only the child widgets
                // collection.
                if (typeof(TObject) == typeof(WebWidgetInterfaces.IAbstractTable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // An abstract base listed here matches only a request for that base type itself.
                // Concrete classes get a result only through their own branches further down, and
                // any subclass without a branch falls through to the final check.
                if (typeof(TObject) == typeof(WebWidgets.AbstractSingleRecordTable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.AbstractSubmitWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.AbstractWebBlockInstance)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.Button)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.ComboBox)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.Container)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.CustomWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.EditRecord)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.Image)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.InlineExpression)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.Input)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.InputFilename)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.Link)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.ListBox)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.ListRecords)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.Placeholder)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(TObject) == typeof(WebWidgets.ShowRecord)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // TableRecords has its own branch, so a request for the table widget type searches
                // this header cell's child widgets collection.
                if (typeof(TObject) == typeof(WebWidgets.TableRecords)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Argument, CustomEventHandler, CustomProperty, IIntermediateObjectWithCommands,
                // IObjectWithDestinationProperty, IObjectWithTypeConversions,
                // ReferenceParameterArgument and the two WebWidgetEvents types each have a branch
                // in GetCollections but none in this method. Here they reach the final check and
                // yield an empty sequence, while GetCollections yields child widgets for them.
                if (typeof(TObject) == typeof(WebWidgets.WebBlockInstance)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch above matched. The enumeration yields nothing of its
                // own here, so an unlisted type gives an empty sequence after this check runs.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TObject));
            }
            /// <summary>
            /// Lists every child collection of the cell, whatever the element type. Text resources
            /// appear only here, never in the per-type lookup above, so code that walks all
            /// collections also visits them.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> GetAllCollectionsMetadata() {
                // There are four entries in fixed order: text resources, child widgets, extended
                // properties, then metadata. Metadata comes last here but first in the
                // IIntermediateObject branch above, so code that reads entries by position must
                // know which of the two methods produced the sequence.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            }
        }
        public sealed partial class TableRecordsHeaderRow : AbstractTableRecordsRow, WebWidgetInterfaces.ITableRecordsHeaderRow {
            public sealed partial class Kind : AbstractTableRecordsRowKind<TableRecordsHeaderRow.Kind> {
                /// <summary>
                /// TagName is the qualified WebWidgets.TableRecordsHeaderRow. DisplayName is
                /// "Header Row" with a space, and DocName is "HeaderRow" with none. Each getter
                /// returns its own literal, so changing one leaves the other two as they are.
                /// </summary>
                public override string TagName {
                    get { return "WebWidgets.TableRecordsHeaderRow"; }
                }
                
                public override string DisplayName {
                    get { return "Header Row"; }
                }
                public override string DocName {
                            get { return "HeaderRow"; }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                                // The unit class is a fixed cast value, the same for every header
                                // row.
                                return BridaNia.Model.Implementation.SoftwareUnitClass.WebWidgets_TableRecordsHeaderCell;
                    }
                }
                /// <summary>
                /// The only editable property this kind exposes is the custom style. It is shared
                /// with AbstractWidget through the same descriptor and metadata objects.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get
                    {
                        // The cast sets the first type argument that Pair.Create infers to
                        // PropertyDescriptor, so the pair it builds has the element type this
                        // property declares.
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
                /// <summary>
                /// A header row has no runtime properties, so this is always an empty sequence,
                /// never null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get => Enumerable.Empty<Triplet<string, bool, string>>(); }
                
                /// <summary>
                /// The constructor sets up nothing. Every member of this kind is a getter that
                /// returns a constant or a freshly built sequence, so all instances give the same
                /// answers.
                /// </summary>
                public Kind() { }
            }
            public sealed partial class FromTableRecordsHeaderRowToReferenceTableRecordsHeaderRowConversion : FromReferenceableElementToReferenceElementConversion<FromTableRecordsHeaderRowToReferenceTableRecordsHeaderRowConversion> {
                /// <summary>
                /// Both kinds are reached through the Instance members of their generic row kind
                /// bases, with this header row kind as the source and the reference header row kind
                /// as the target. The base class name ties this conversion to referenceable
                /// elements.
                /// </summary>
                public override AbstractObjectKind SourceKind { get { return AbstractTableRecordsRowKind<TableRecordsHeaderRow.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractReferenceTableRecordsRowKind<WebWidgets.ReferenceTableRecordsHeaderRow.Kind>.Instance; } }
            }
            public sealed partial class FromReferenceTableRecordsHeaderRowToTableRecordsHeaderRowConversion : AutoRegistryKindConversion<FromReferenceTableRecordsHeaderRowToTableRecordsHeaderRowConversion> {
                /// <summary>
                /// This reverses the conversion above: it swaps source and target and sits on
                /// AutoRegistryKindConversion. Together, the two classes map a header row kind to
                /// its reference kind and back again.
                /// </summary>
                public override AbstractObjectKind SourceKind { get { return AbstractReferenceTableRecordsRowKind<WebWidgets.ReferenceTableRecordsHeaderRow.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractTableRecordsRowKind<TableRecordsHeaderRow.Kind>.Instance; } }
            }
            /// <summary>
            /// Scope cache for a header row. It adds no entries beyond those of the row base class.
            /// </summary>
            private partial class TableRecordsHeaderRowScopeCache : AbstractTableRecordsRow.AbstractTableRecordsRowScopeCache {
                private WebWidgets.TableRecordsHeaderRow Owner {
                            // This cast holds because the only constructor shown takes a
                            // TableRecordsHeaderRow as its owner.
                            get { return (WebWidgets.TableRecordsHeaderRow)this.owner; }
                }
                /// <summary>
                /// The owner goes unchanged to the row base cache. The Owner property above reads
                /// it back from the base's owner field with a cast, and AddEntries below only calls
                /// the base.
                /// </summary>
                public TableRecordsHeaderRowScopeCache(WebWidgets.TableRecordsHeaderRow owner) : base(owner) { }
                /// <summary>
                /// Kept as an override that only calls the base, so the row's entries come solely
                /// from AbstractTableRecordsRowScopeCache.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            private partial class TableRecordsHeaderRowScopeEntry : AbstractTableRecordsRow.AbstractTableRecordsRowScopeEntry {
                private WebWidgets.TableRecordsHeaderRow Owner {
                            // This cast holds because the constructor below passes a
                            // TableRecordsHeaderRow to the base as the owner object.
                            get { return (WebWidgets.TableRecordsHeaderRow)this.OwnerObject; }
                }
                /// <summary>
                /// The parent is the enclosing scope entry, and the context is the object the
                /// lookup is made from. Both are passed through unchanged to the row base entry.
                /// </summary>
                public TableRecordsHeaderRowScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.TableRecordsHeaderRow owner) : base(parent, context, owner) { }
            }
        }
    }
}
