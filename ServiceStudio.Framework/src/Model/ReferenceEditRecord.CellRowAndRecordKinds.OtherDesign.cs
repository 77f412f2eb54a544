// Left out of the build (see ServiceStudio.Framework.csproj): the renderer attributes of ReferenceEditRecordCell and
// ReferenceEditRecord and the SupportPartialRendererPropertyNames override of ReferenceEditRecord, of another rendering
// design: TableCellRendererAttribute, TableRendererAttribute, the BridaNia.NssRenderers types and a base
// SupportPartialRendererPropertyNames are declared nowhere. Moved here unchanged from ReferenceEditRecord.CellRowAndRecordKinds.cs.
namespace ServiceStudio.Model
{
  public static partial class WebWidgets
    {
        [TableCellRenderer(typeof(BridaNia.NssRenderers.Tables.WebWidgets.ReferenceEditRecordCellRenderer))]
        public sealed partial class ReferenceEditRecordCell
        {
        }

        [TableRenderer(typeof(BridaNia.NssRenderers.Tables.WebWidgets.ReferenceEditRecordRenderer))]
        public sealed partial class ReferenceEditRecord
        {
            /// <summary>
            /// Empty array: no property change on this table can be handled by a partial re-render,
            /// so every change redraws the whole widget. The one instance is shared by all tables.
            /// </summary>
            private static readonly string[] _supportPartialRendererPropertyNames = new string[] { }; 

            public override string[] SupportPartialRendererPropertyNames { get { return _supportPartialRendererPropertyNames; } }
        }
    }
}
