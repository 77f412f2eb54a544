using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Grid of an entity's predefined records (static, sample or expected records).
    /// </summary>
    public interface IPredefinedRecordsPresenter : IDataGridEditorPresenter<PredefinedRecordEntry>, IPropertiesBasePresenter
    {
    }
}
