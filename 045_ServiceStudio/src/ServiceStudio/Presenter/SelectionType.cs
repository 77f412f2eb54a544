namespace ServiceStudio.Presenter
{
    /// <summary>
    /// NoSelection is the zero value and therefore the default.
    /// </summary>
    public enum SelectionType
    {
        NoSelection,
        SingleRowSelection,
        MultipleSelection
    }
}
