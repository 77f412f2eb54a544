namespace ServiceStudio.Presenter
{
    /// <summary>
    /// NoSelection is the zero value and therefore the default.
    /// </summary>
    public enum SelectionType
    {
        NoSelection,
        SingleRowSelection,
        MultipleSelection,
        // chosen: the tree holds no value for this
        SingleSelection
    }
}
