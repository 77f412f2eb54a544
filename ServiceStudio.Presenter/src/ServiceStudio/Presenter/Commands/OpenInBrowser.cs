/*
 * Two menu commands that open a web destination in the browser, but only after a server login
 * succeeds. OpenInBrowser acts on a WebEntry and OpenScreenInBrowser on a screen found through
 * Find Usages. Both hand the target and the presenter's aggregator to OpenInBrowserUtils.Execute
 * and return null.
 */
using ServiceStudio.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter.Commands
{
    [Command(InteractionType.Menu, OpenInBrowserUtils.MENU_TEXT, @"ServiceStudio.Presenter/Images/OpenInBrowser.ico", ShortcutKey.F7)]
    public sealed class OpenInBrowser : ServerCommand<OpenInBrowser, WebEntry, WebResponsiveRuntimeApplier>
    {
        /// <summary>
        /// Left empty because OpenInBrowserUtils.Execute records the open itself when the recorder
        /// is active, since both commands go through it with fromUser true.
        /// </summary>
        protected override void RecordCommand(EventRecorder recorder, WebEntry target, IPresenter targetPresenter) { }

        protected override CommandResult InnerExecute(WebEntry target, IPresenter targetPresenter)
        {
            // If login fails or is cancelled, nothing opens and the command still returns null;
            // Execute then runs its own login check as well.
            if (ServerOperations.Login(targetPresenter.Aggregator()))
            {
                OpenInBrowserUtils.Execute(target, targetPresenter.Aggregator());
            }

            return null;
        }
    }

    [Command(InteractionType.FindUsagesInAllESpacesContextMenu, OpenInBrowserUtils.MENU_TEXT, @"ServiceStudio.Presenter/Images/OpenInBrowser.ico")]
    public sealed class OpenScreenInBrowser : ServerCommand<OpenScreenInBrowser, IWebScreen>
    {
        protected override void RecordCommand(EventRecorder recorder, IWebScreen target, IPresenter targetPresenter) { }

        protected override CommandResult InnerExecute(IWebScreen target, IPresenter targetPresenter)
        {
            if (ServerOperations.Login(targetPresenter.Aggregator()))
            {
                // The owning Reference is passed so the module name comes from the reference's
                // original name rather than the published name; the device size is null, so it is
                // derived from the parent flow.
                OpenInBrowserUtils.Execute(target.AsAbstractObject.Name, targetPresenter.Aggregator(), true, false, target.OwnerESpace, target.GetParent() as AbstractFlow, null, target.AsAbstractObject.FindParent<Reference>());
            }

            return null;
        }
    }
}
