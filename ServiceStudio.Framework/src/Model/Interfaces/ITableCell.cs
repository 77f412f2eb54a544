/*
 * Describes a table cell with nullable column and row spans, and a Width string beside the
 * GetWidth method it inherits.
 */
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface ITableCell : IAbstractCellWithColumnAndRowSpan,
            IObjectWithWidgets
        {
            string Width
            {
                get;
            }
        }
    }
}
