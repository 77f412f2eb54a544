/*
 * Offers the progress view with cancel and progress-fetch events, cancel visibility and
 * enablement, and an update call.
 */
namespace ServiceStudio.View;

public interface IProgressViewModule
{
    IProgressView View { get; }

    event ProgressViewCancelEventHandler Cancel;
    event ProgressViewGetProgressInfoEventHandler GetProgressInfo;

    bool IsCancelVisible { get; set; }

    bool IsCancelEnabled { get; set; }

    void UpdateProgressInfo();
}
