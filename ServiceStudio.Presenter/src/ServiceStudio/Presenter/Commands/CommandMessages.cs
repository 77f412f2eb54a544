/*
 * Holds the fixed description and display name for the command that opens a merged text property
 * in the ESpace tree.
 */
namespace ServiceStudio.Presenter.Commands
{
    public static class CommandMessages
    {
        public const string OpenMergedTextPropertyInESpaceTreeDescription = "Command to Open Merged Text Property In ESpace Tree";
        public const string OpenMergedTextPropertyInESpaceTreeDisplayName = "Open Merged Text Property";
    }
}
