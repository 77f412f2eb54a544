namespace ServiceStudio.Commands
{
    /// <summary>
    /// Marks the content editor toolbar commands that act on a single widget target (a web widget,
    /// or a text widget in edit mode).
    /// </summary>
    public interface IContentEditorCommand
    {
    }
}
