/*
 * Exposes the team edition view, a link-click event and a settable TeamEditionType.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ITeamEditionViewModule
    {
        ITeamEditionView View { get; }

        //Events
        event TeamEditionViewLinkClickedEventHandler LinkClicked;

        //Properties
        TeamEditionType TeamEditionType { get; set; }
    }
}
