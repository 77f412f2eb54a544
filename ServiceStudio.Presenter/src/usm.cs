/*
 * Per-widget view data: the decorations to draw and the error state, each computed from an
 * AbstractWidget.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.View;

internal interface IWidgetDecorationProvider { ViewDecoration[] GetWidgetDecorations(AbstractWidget widget); }
internal interface IWidgetErrorStateProvider
{
    WidgetErrorState GetWidgetErrorState(AbstractWidget widget);
}
