using BridaNia.Model.UI.Web.Widgets;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        /// <summary>
        /// Empty body: everything comes from the base table and the interfaces it implements.
        /// </summary>
        public sealed partial class ReferenceTable : AbstractReferenceTable, ITableWidgetSignature, ITable {
        }
    }
}
