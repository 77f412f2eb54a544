using ServiceStudio.Commands;
using ServiceStudio.Presenter.Merge.DoublePresenter;
namespace ServiceStudio.Presenter{public interface IMergeEditorCommandTarget:ICommandTarget{bool ShowOnlyDifferences{get;set;}IDoublePresenter GetCurrentDoublePresenter();}}
