/*
 * A widget command target arranged in a parent/child tree that also serves as an HTML element
 * context.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using System.Collections.Generic;

namespace ServiceStudio.Commands
{
    public interface IWidgetCommandTarget : ICommandTargetWrapper, IHtmlElementContext
    {
        new AbstractWidget Widget { get; }
        /// <summary>
        /// This default body forwards IHtmlElementContext.Widget to the new Widget, so one
        /// implementation serves both.
        /// </summary>
        AbstractWidget IHtmlElementContext.Widget => Widget;
        IWidgetCommandTarget Parent { get; }
        IEnumerable<IWidgetCommandTarget> Children { get; }
        IEnumerable<IWidgetCommandTarget> GetChildrenInOrder();
    }
}
