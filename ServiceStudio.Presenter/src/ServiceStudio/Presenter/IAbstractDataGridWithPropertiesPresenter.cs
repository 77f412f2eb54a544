namespace ServiceStudio.Presenter
{
    /// <summary>
    /// A grid editor whose cells are bound to properties, and which therefore takes part in the
    /// properties protocol (<see cref="AbstractDataGridWithPropertiesPresenter{ObjectType}"/>).
    /// </summary>
    public interface IAbstractDataGridWithPropertiesPresenter<ObjectType> : IDataGridEditorPresenter<ObjectType>, IPropertiesBasePresenter
    {
    }
}
