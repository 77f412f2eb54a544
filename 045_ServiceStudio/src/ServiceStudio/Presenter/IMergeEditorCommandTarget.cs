using ServiceStudio.Commands;
namespace ServiceStudio.Presenter{public interface IMergeEditorCommandTarget:ICommandTarget{bool ShowOnlyDifferences{get;set;}IDoublePresenter GetCurrentDoublePresenter();}}
