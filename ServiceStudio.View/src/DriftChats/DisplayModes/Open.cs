/*
 * Display mode whose constructor sets the playbook id, falling back to Default when the argument
 * is omitted.
 */
namespace ServiceStudio.View.DriftChats.DisplayModes;

public class Open : DisplayMode
{
    public Open(PlaybookId playbookId = PlaybookId.Default) => PlaybookId = playbookId;
}
