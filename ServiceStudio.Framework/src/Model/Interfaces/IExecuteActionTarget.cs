
namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Action usable as an execute or download-and-open target; visibility depends on the referer.
    /// </summary>
    public interface IExecuteActionTarget : IAction, IDownloadAndOpenTarget, IReferedByName
    {
        bool IsVisibleOnReferer(IReferer referer);

        /// <summary>
        /// Whether a call of the given kind placed in actionFlow may target this action.
        /// </summary>
        bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, Nodes.AbstractExecuteActionKind kindToMatch);
    }
}
