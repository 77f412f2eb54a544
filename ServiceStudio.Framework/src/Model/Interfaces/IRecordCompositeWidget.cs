using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A composite widget bound to a single source record, which is set as a string.
    /// </summary>
    public interface IRecordCompositeWidget : ICompositeWidget, IWidgetWithDataSource
    {
        PropertyDescriptor SourceRecordPropertyDescriptor { get; }
        void SetSourceRecord(string value);
        /// <summary>
        /// The expression giving the record the widget shows or edits.
        /// </summary>
        global::ServiceStudio.Expressions.AbstractExpression SourceRecord { get; }
        AbstractRecord Type { get; set; }
    }
}
