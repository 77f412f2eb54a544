
namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Action usable as an execute or download-and-open target; visibility depends on the referer.
    /// </summary>
    public interface IExecuteActionTarget : IAction, IDownloadAndOpenTarget
    {
        bool IsVisibleOnReferer(IReferer referer);
    }
}
