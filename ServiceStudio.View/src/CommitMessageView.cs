/*
 * Declares one callback that reports the edited message text.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public delegate void CommitMessageViewOnMessageChangedEventHandler(string message);
}
