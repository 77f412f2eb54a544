namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A cell of a record list or single-record table: a widget that drops can target and insert
    /// columns or rows beside.
    /// </summary>
    public interface ICompositeWidgetCell : IWidget
    {
    }
}
