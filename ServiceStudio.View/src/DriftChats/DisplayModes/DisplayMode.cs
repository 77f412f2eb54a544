/*
 * Base display mode holding a playbook id and an overridable pre-display hook that does nothing by
 * default.
 */
namespace ServiceStudio.View.DriftChats.DisplayModes;

public abstract class DisplayMode
{
    public PlaybookId PlaybookId { get; protected set; }

    public virtual void ExecuteBeforeDisplayLogic(IDriftChatView innerView)
    {
    }
}
