/*
 * Provides the web block command that adds a custom event, plus a helper that builds a flow
 * through a constructor and then creates the flow's standard nodes.
 */
using System;

using ServiceStudio.Presenter;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;

namespace ServiceStudio.Commands.NewRuntime
{
    public static class WebBlockCommands
    {
        static AbstractObject AddFlow(Func<AbstractFlow> constructor)
        {
            var flow = constructor();
            flow.CreateStandardNodes();
            return flow;
        }

        [Command(InteractionType.All)]
        public sealed class AddWebBlockEvent : NewObjectChildCommand<AddWebBlockEvent, IParent<WebBlockCustomEvent>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractCustomEventKind<WebBlockCustomEvent.Kind>.Instance; }
            }
            /// <summary>
            /// The new event is created under the target and selected, not opened.
            /// </summary>
            protected override CommandResult InnerExecute(IParent<WebBlockCustomEvent> target) =>
                CommandResult.SelectNew(new WebBlockCustomEvent(target, null));

            protected override Icon GetIcon(IParent<Model.WebBlockCustomEvent> target, IPresenter targetPresenter)
            {
                // The client variant of the icon is used when the target object reports
                // IsInsideClientSide.
                return target.AsAbstractObject.IsInsideClientSide
                    ? "ServiceStudio.Framework/Images/WebBlockEventClient.ico".ToIcon()
                    : "ServiceStudio.Framework/Images/WebBlockEvent.ico".ToIcon();
            }

            protected override string GetDisplayName( IParent<Model.WebBlockCustomEvent> target, IPresenter targetPresenter)
            {
                // The label is the event kind's DisplayName prefixed with "Add".
                return "Add " + AbstractObjectKind.DisplayName;
            }
        }
    }
}
