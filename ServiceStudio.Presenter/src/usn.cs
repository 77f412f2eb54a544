using ServiceStudio.Presenter;

/// <summary>
/// Tree editor whose nodes are widgets, filled through SetWidgets.
/// </summary>
internal interface IWidgetTreeEditorPresenter : ITreeEditorPresenter<WidgetViewInfo>
{
    void SetWidgets(
    System.Collections.Generic.IEnumerable<WidgetViewInfo> widgets);
}
/// <summary>
/// Decides where a dragged item may land relative to a widget node.
/// </summary>
internal interface IDropTargetValidator
{
    /// <summary>
    /// Covers dropping as a sibling, before or after the node.
    /// </summary>
    bool IsDropBeforeOrAfterPossible(ServiceStudio.DragDrop.DragInfo objectBeingDragged, ServiceStudio.DragDrop.AllowedDropTypes allowedDropTypes, WidgetViewInfo widgetViewInfo);
    bool IsDropInsidePossible(ServiceStudio.DragDrop.DragInfo objectBeingDragged, ServiceStudio.DragDrop.AllowedDropTypes allowedDropTypes, WidgetViewInfo widgetViewInfo);
    /// <summary>
    /// Runs after a drop on the tree: brings the widget tree into view.
    /// </summary>
    void ShowWidgetTree();
}
