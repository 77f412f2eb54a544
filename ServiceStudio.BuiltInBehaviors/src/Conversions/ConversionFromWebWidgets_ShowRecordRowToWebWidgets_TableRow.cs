/*
 * Maps the show record row kind, through AbstractSingleRecordRowKind, to the table row kind,
 * through AbstractRowKind. With the show record table (813) and cell (815) conversions, it covers
 * every level of a show record.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_ShowRecordRowToWebWidgets_TableRow : AutoRegistryKindConversion<ConversionFromWebWidgets_ShowRecordRowToWebWidgets_TableRow>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordRowKind<ShowRecordRow.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractRowKind<TableRow.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 814; }
        }

        #endregion
    }
}
