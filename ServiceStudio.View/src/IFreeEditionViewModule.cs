/*
 * Declares the contract for a free edition view. It covers link-click, invite-button and
 * close-dialog events, an invite flag and a scenario value, and a command that reports an
 * invitation result with a success flag and an error message.
 */
namespace ServiceStudio.View
{
    public interface IFreeEditionViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IFreeEditionView View { get; }

        event FreeEditionViewLinkClickedEventHandler LinkClicked;
        event FreeEditionViewInviteButtonClickedEventHandler InviteButtonClicked;
        event FreeEditionViewCloseDialogEventHandler CloseDialog;

        /// <summary>
        /// These two values are settable.
        /// </summary>
        bool InviteFromServiceStudio { get; set; }
        FreeEditionScenario FreeEditionScenario { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void OnInvitationResponse(bool success, string errorMessage);
    }
}
