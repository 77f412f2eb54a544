/*
 * Describes a cell that sits inside a reference table row: its tag and display names, how it is
 * created when loaded or merged, which parent it may be placed under, and which properties and
 * child collections it exposes. The scope cache and scope entry classes only narrow their owner to
 * this cell type and otherwise keep the span-aware base behavior.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceTableCell : AbstractReferenceCellWithColumnAndRowSpan, ICellWidgetSignature, ITableCell, IObjectWithWidgets {
            public sealed partial class Kind : AbstractReferenceCellWithColumnAndRowSpanKind<Kind> {
                public override string TagName => "WebWidgets.ReferenceTableCell";

                public override string DisplayName => "Cell";

                /// <summary>
                /// Loading and merging both build a plain cell from the key, so nothing differs
                /// between the two paths.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new ReferenceTableCell(key); }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new ReferenceTableCell(key); }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // A cell is accepted only when the base check passes and the parent kind is
                    // exactly the table row kind; any other parent is rejected.
                    return BaseIsAllowedInKind(parentKind) && parentKind == ReferenceTableRow.Kind.Instance;
                }

                public override string DocName => "Cell";

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.ReferenceTableCell;

                /// <summary>
                /// Only the custom style property is exposed, and it reuses the descriptor and
                /// metadata shared by all widgets.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// The cell contributes no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                /// The cell holds child widgets and extended properties, yielded in that order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    }
                }
            }

            private class ReferenceTableCellScopeCache : AbstractReferenceCellWithColumnAndRowSpanScopeCache {
                private ReferenceTableCell Owner => ((ReferenceTableCell) (this.owner));
                public ReferenceTableCellScopeCache(ReferenceTableCell owner) : base(owner) { }
                /// <summary>
                /// Adds no entries beyond those the base cache adds.
                /// </summary>
                protected override void AddEntries() { base.AddEntries(); }
            }

            private class ReferenceTableCellScopeEntry : AbstractReferenceCellWithColumnAndRowSpanScopeEntry {
                private ReferenceTableCell Owner => ((ReferenceTableCell) (this.OwnerObject));
                public ReferenceTableCellScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context, ReferenceTableCell owner) : base(parent, context, owner) { }
            }
        }
    }
}
