/*
 * Record list widget whose source list and start index are expressions with descriptors, plus a
 * line count and a settable list type.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// The default Owner below hides the one reached through IWidgetWithIterator. Its cast to
    /// IWidget is needed because an unqualified Owner there would bind to the property itself and
    /// recurse.
    /// </summary>
    public interface IRecordListCompositeWidget : ICompositeWidget, IWidgetWithDataSource, IWidgetWithIterator
    {
        /// <summary>
        /// The model owner (the plugin widget view, reached through IWidgetWithIterator, has its own Owner).
        /// </summary>
        new IWidgetOwner Owner => ((IWidget)this).Owner;
        PropertyDescriptor SourceRecordListPropertyDescriptor { get; }
        void SetSourceRecordList(string value);
        PropertyDescriptor StartIndexPropertyDescriptor { get; }
        ServiceStudio.Expressions.AbstractExpression SourceRecordList { get; }
        ServiceStudio.Expressions.AbstractExpression StartIndex { get; }
        ListType Type { get; set; }
        ServiceStudio.Expressions.AbstractExpression LineCount { get; }
    }
}
