
namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Action usable as an execute or download-and-open target; visibility depends on the referer.
    /// </summary>
    public interface IExecuteActionTarget : IAction, IDownloadAndOpenTarget, IReferedByName
    {
        bool IsVisibleOnReferer(IReferer referer);
    }
}
