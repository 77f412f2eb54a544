/*
 * Declares the contract for table commands: a fixed default name plus availability, icon and
 * display name computed per TableCommandTarget and presenter.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor
{
    public enum SingleRecordSupport { Any, OnlySingleRecords, NotSingleRecords }
    
    public interface ITableCommand {
        string DefaultDisplayName { get; }
        bool CanExecute(TableCommandTarget target, IPresenter targetPresenter);
        Icon GetIcon(TableCommandTarget target, IPresenter targetPresenter);
        string GetDisplayName(TableCommandTarget target, IPresenter targetPresenter);
    }
}
