/*
 * Start and end calls are meant to bracket one slow operation.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface ISlowOperationFeedbackTarget
    {
        void StartSlowOperation();

        void EndSlowOperation();
    }
}
