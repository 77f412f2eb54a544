/*
 * Declares the contract for a find-and-replace view: an event for its initial info and an event
 * for info changes.
 */
namespace ServiceStudio.View
{
    public interface IFindAndReplaceViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IFindAndReplaceView View { get; }

        /// <summary>
        /// InfoChanged and GetInitialInfo are the only members besides View.
        /// </summary>
        event FindAndReplaceViewInfoChangedEventHandler InfoChanged;
        event FindAndReplaceViewGetInitialInfoEventHandler GetInitialInfo;
    }
}
