/*
 * Refreshes grid data given both the current and the previous object lists.
 */
namespace ServiceStudio.Presenter.TranslationsEditor;

public interface IDataGridSmartRefresher<ObjectType> {
    void SmartRefreshData(IList<ObjectType> currentObjects, IList<ObjectType> previousObjects);
}
