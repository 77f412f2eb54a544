/*
 * Gives the widget owner and per-element HTML contexts, and raises SelectionChanged carrying an
 * AbstractWidget.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Presenter.StylesEditor;

public interface IWidgetProvider {
    event Action<AbstractWidget> SelectionChanged;

    IWebWidgetOwner WidgetOwner { get; }

    IHtmlElementContext GetContextFor(IHtmlElement widget);
}
