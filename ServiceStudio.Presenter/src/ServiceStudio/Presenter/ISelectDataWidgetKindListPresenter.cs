using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// List of the widget kinds the select-data dialog offers.
    /// </summary>
    public interface ISelectDataWidgetKindListPresenter : IListPresenter<IDraggableKind>
    {
    }
}
