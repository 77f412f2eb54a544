/*
 * Maps the edit record row kind, read through AbstractSingleRecordRowKind, to the table row kind,
 * read through AbstractRowKind. With the edit record table (816) and cell (818) conversions, it
 * covers the table, row and cell levels of an edit record.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_EditRecordRowToWebWidgets_TableRow : AutoRegistryKindConversion<ConversionFromWebWidgets_EditRecordRowToWebWidgets_TableRow>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordRowKind<EditRecordRow.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractRowKind<TableRow.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 817; }
        }

        #endregion
    }
}
