/*
 * Commands offered on web screens and other interactive content nodes: marking a screen as its
 * eSpace's default screen, adding client and data action flows, and adding data sets that fetch
 * from the database or from local storage. Action flows go through AddFlow, which creates their
 * standard nodes before they are opened. The two data set commands differ in the flag passed to
 * WebScreenDataSet and in their applicability, icon and label. Both send creation telemetry before
 * opening the new data set.
 */
using System;

using ServiceStudio.Presenter;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.Commands.Auxiliar;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;

namespace ServiceStudio.Commands.NewRuntime
{
    public static class WebScreenCommands
    {
        /// <summary>
        /// Builds the flow and creates its standard nodes, so the flow opens with them in place.
        /// </summary>
        static AbstractObject AddFlow(Func<AbstractFlow> constructor)
        {
            var flow = constructor();
            flow.CreateStandardNodes();
            return flow;
        }

        [Command(InteractionType.All, DisplayName = "Mark as Default Screen")]
        public sealed class MarkScreenAsDefaultScreen : AutoRegistryCommand<MarkScreenAsDefaultScreen, Model.NRNodes.WebScreen>
        {
            protected override bool InnerCanExecute(Model.NRNodes.WebScreen target, IPresenter targetPresenter)
            {
                var ws = target;
               
                // Only a screen that is neither its eSpace's DefaultScreen nor its SplashScreen
                // can be marked; for example, the splash screen never offers this command.
                return ws != null && (ws.OwnerESpace.DefaultScreen != ws && ws.OwnerESpace.SplashScreen != ws);
            }

            protected override CommandResult InnerExecute(Model.NRNodes.WebScreen target)
            {
                // Returns null, so nothing is selected or opened after the change.
                target.OwnerESpace.DefaultScreen = target;
                return null;
            }

            protected override Icon GetIcon(Model.NRNodes.WebScreen target, IPresenter targetPresenter)
            {
                // The icon depends on whether the presenter's eSpace is reactive, not on the
                // target screen.
                return targetPresenter.Aggregator.OwnerESpace.IsReactiveEspace
                    ? "ServiceStudio.Framework/Images/WebScreen_Home.ico".ToIcon()
                    : "ServiceStudio.Framework/Images/Screen_Mobile_Default.ico".ToIcon();
            }
        }
        
        public sealed class AddClientSideAction : NewObjectChildCommand<AddClientSideAction, AbstractWebInteractiveContentNode>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractClientScreenActionFlowKind<ClientScreenActionFlow.Kind>.Instance;

            protected override CommandResult InnerExecute(AbstractWebInteractiveContentNode target)
            {
                return CommandResult.OpenNew(AddFlow(() => new ClientScreenActionFlow(target, null)));
            }
        }

        public sealed class AddWebScreenDataSet : NewObjectChildCommand<AddWebScreenDataSet, AbstractWebInteractiveContentNode>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractDataSetKind<WebScreenDataSet.Kind>.Instance;

            protected override CommandResult InnerExecute(AbstractWebInteractiveContentNode target)
            {
                // The false flag distinguishes this data set from the local storage one, which is
                // created with true.
                var newDataSet = new WebScreenDataSet(target, null, false);
                // Telemetry is sent once the data set exists and before it is opened.
                DataSetTelemetryHelper.SendDataSetCreationTelemetry(newDataSet, target);
                return CommandResult.OpenNew(newDataSet);
            }

            protected override string GetDisplayName(AbstractWebInteractiveContentNode target, IPresenter targetPresenter)
            {
                return "Fetch Data from Database";
            }
        }

        public sealed class AddWebScreenLocalDataSet : NewObjectChildCommand<AddWebScreenLocalDataSet, AbstractWebInteractiveContentNode>
        {
            protected override bool InnerAppliesTo(AbstractWebInteractiveContentNode target)
            {
                // Offered only when entities are allowed in the target eSpace's runtime kind, as
                // checked with these arguments.
                return AbstractCoreEntityKind<Model.Entity.Kind>.Instance.IsAllowedInRuntimeKind(target.OwnerESpace, false, true, null);
            }

            protected override AbstractObjectKind AbstractObjectKind => AbstractDataSetKind<WebScreenDataSet.Kind>.Instance;

            protected override Icon GetIcon(AbstractWebInteractiveContentNode target, IPresenter targetPresenter)
            {
                // Uses the same data set kind as the database command, but with false as the icon
                // flag.
                return AbstractObjectKind.GetIconForObject(target, false);
            }

            protected override CommandResult InnerExecute(AbstractWebInteractiveContentNode target)
            {
                var newDataSet = new WebScreenDataSet(target, null, true);
                DataSetTelemetryHelper.SendDataSetCreationTelemetry(newDataSet, target);
                return CommandResult.OpenNew(newDataSet);
            }

            protected override string GetDisplayName(AbstractWebInteractiveContentNode target, IPresenter targetPresenter)
            {
                return "Fetch Data from Local Storage";
            }
        }

        public sealed class AddDataAction : NewObjectChildCommand<AddDataAction, AbstractWebInteractiveContentNode>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractServerScreenActionFlowKind<DataScreenActionFlow.Kind>.Instance;

            protected override CommandResult InnerExecute(AbstractWebInteractiveContentNode target)
            {
                // The data action flow gets its standard nodes through AddFlow and is then opened.
                return CommandResult.OpenNew(AddFlow(() => new DataScreenActionFlow(target, null)));
            }

            protected override string GetDisplayName(AbstractWebInteractiveContentNode target, IPresenter targetPresenter)
            {
                return "Fetch Data from Other Sources";
            }
        }
    }
}
