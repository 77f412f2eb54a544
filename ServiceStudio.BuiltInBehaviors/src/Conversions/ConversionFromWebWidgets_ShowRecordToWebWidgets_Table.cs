/*
 * Maps the show record kind, read through AbstractSingleRecordTableKind, onto the plain table
 * kind, read through AbstractTableKind, in the same shape as the edit record table conversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_ShowRecordToWebWidgets_Table : AutoRegistryKindConversion<ConversionFromWebWidgets_ShowRecordToWebWidgets_Table>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordTableKind<ShowRecord.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractTableKind<Table.Kind>.Instance; }
        }

        public override int Order
        {
            // 813 is the lowest of the three show record conversions.
            get { return 813; }
        }

        #endregion
    }
}
