namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// Where a drop lands relative to the widget under the pointer.
    /// </summary>
    public enum DropRelativePosition
    {
        None,
        Before,
        After,
        Over,
        Inside,
        Inner,
        Below,
        Within,
        OnTarget,
        InsideContentPlaceholder
    }
}
