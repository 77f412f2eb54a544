/*
 * Declares the contract for a file details view: a View accessor and one query event for the
 * details.
 */
namespace ServiceStudio.View
{
    public interface IFileDetailsViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IFileDetailsView View { get; }

        event FileDetailsViewGetFileDetailsEventHandler GetFileDetails;
    }
}
