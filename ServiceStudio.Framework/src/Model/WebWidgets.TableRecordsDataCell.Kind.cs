/*
 * Describes the data cell of a records table: its tag and display names, how a cell object is
 * built from an object key, and where such a cell may be placed. Loading and merging both build
 * the cell the same way, and placement combines the base rule with an exact check on the parent
 * kind.
 */
namespace ServiceStudio.Model {
    using System.Reflection.Emit;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;
    using BridaNia.ObjectKeys;
    public static partial class WebWidgets
    {
        public sealed partial class TableRecords : WebWidgets.AbstractTable,
            BridaNia.Model.UI.Web.Widgets.ITableRecordsWidget,
            BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature,
            ServiceStudio.Model.Interfaces.IRecordListCompositeWidget

        {
        }
        public sealed partial class TableRecordsDataCell : WebWidgets.AbstractTableRecordsCell,
            BridaNia.Model.UI.Web.Widgets.ICellWidget,
            BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataCell
        {
            public sealed partial class Kind : WebWidgets.AbstractTableRecordsCellKind<WebWidgets.TableRecordsDataCell.Kind>
            {
                public override string TagName {
                    get { return "WebWidgets.TableRecordsDataCell"; }
                }
                public override string DisplayName {
                    get { return "Cell"; }
                }
                /// <summary>
                /// Builds the same cell type from the key as the merge path below, so a loaded cell
                /// and a merged cell start out identical.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                        return new global::ServiceStudio.Model.WebWidgets.TableRecordsDataCell(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                        return new global::ServiceStudio.Model.WebWidgets.TableRecordsDataCell(key);
                }
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Both conditions must hold. The parent is compared by reference with the
                    // data-row kind's single Instance, so any other parent kind is rejected even
                    // when the base check passes.
                    return BaseIsAllowedInKind(parentKind) && (parentKind == global::ServiceStudio.Model.WebWidgets.TableRecordsDataRow.Kind.Instance);
                }
                public override string DocName {
                    get { return "Cell"; }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.TableRecordsCell; }
                }
            }
        }
    }
}
