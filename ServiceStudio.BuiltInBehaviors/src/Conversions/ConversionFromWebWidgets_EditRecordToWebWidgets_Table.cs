/*
 * Maps the edit record kind, read through AbstractSingleRecordTableKind, onto the plain table
 * kind, read through AbstractTableKind. Its Order of 816 is the lowest of the three edit record
 * conversions.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_EditRecordToWebWidgets_Table : AutoRegistryKindConversion<ConversionFromWebWidgets_EditRecordToWebWidgets_Table>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordTableKind<EditRecord.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractTableKind<Table.Kind>.Instance; }
        }

        public override int Order
        {
            // The show record table conversion uses 813, and the table records one uses 819.
            get { return 816; }
        }

        #endregion
    }
}
