/*
 * Commands that add children to a web flow: screens, email screens, blocks, external sites and an
 * exception handler flow. Nodes built here go through AddNode, which places the new node in its
 * parent flow's layout. Screen and email creation is handed to a single registered service, and a
 * null result from it cancels the command. Commands end with OpenNew to open the new object, or
 * with SelectNew to only select it.
 */
using System;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.Commands.Auxiliar;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Commands.NewRuntime
{
    public static class WebFlowCommands
    {
        /// <summary>
        /// Runs the constructor, then arranges only the new node in its parent flow; a node whose
        /// Parent is not an AbstractFlow is returned without arranging.
        /// </summary>
        static Type AddNode<Type>(Func<Type> constructor) where Type : AbstractNode
        {
            Type node = constructor();
            AbstractFlow flow = (node.Parent as AbstractFlow);
            if (flow != null)
            {
                FlowArrange.ArrangeNodesInFlow(flow, node.ToEnumerable<AbstractNode>());
            }

            return node;
        }

        public sealed class AddEmptyWebScreen : NewEmptyScreenAbstract<AddEmptyWebScreen, WebFlow, Model.NRNodes.WebScreen>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractWebInteractiveContentNodeKind<Model.NRNodes.WebScreen.Kind>.Instance;

            /// <summary>
            /// Hook run with the newly created screen; it arranges that screen alone within the
            /// target flow.
            /// </summary>
            protected override void OnAfterCreateWebScreen(Model.NRNodes.WebScreen newWebScreen, WebFlow target)
            {
                FlowArrange.ArrangeNodesInFlow(target, new Model.NRNodes.WebScreen[] { newWebScreen });
            }
        }
        
        public sealed class AddWebScreen : NewObjectChildCommand<AddWebScreen, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractWebInteractiveContentNodeKind<Model.NRNodes.WebScreen.Kind>.Instance;

            protected override CommandResult InnerExecute(WebFlow target, IPresenter targetPresenter)
            {
                return CommandExecute(target, targetPresenter);
            }

            /// <summary>
            /// Static and internal, so code in this assembly can create a screen without a command
            /// instance.
            /// </summary>
            internal static CommandResult CommandExecute(WebFlow target, IPresenter targetPresenter)
            {
                // Single throws unless exactly one ICreateScreenService is registered.
                Model.NRNodes.WebScreen webScreen = AutoRegistryDependency.Get<ICreateScreenService>().Single().CreateWebScreen(target, targetPresenter);
                if (webScreen == null)
                {
                    // A null screen from the service returns no result, so nothing is opened.
                    return null;
                }
                return CommandResult.OpenNew(webScreen);
            }

            protected override Icon GetIcon(WebFlow target, IPresenter targetPresenter)
            {
                return AbstractObjectKind.GetIconForObject(target, true);
            }
        }

        public sealed class AddExceptionHandlerFlow : NewObjectChildCommand<AddExceptionHandlerFlow, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractClientExceptionHandlingFlowKind<FlowExceptionHandlingFlow.Kind>.Instance;

            protected override CommandResult InnerExecute(WebFlow target, IPresenter targetPresenter)
            {
                // The flow is named with the kind's default name and given its standard nodes
                // before it is opened.
                var flow = new FlowExceptionHandlingFlow(target, AbstractObjectKind.DefaultName);
                flow.CreateStandardNodes();

                return CommandResult.OpenNew(flow);
            }

            protected override bool InnerCanExecute(WebFlow target, IPresenter targetPresenter)
            {
                // The command is unavailable once the flow already has a FlowExceptionHandler.
                return base.InnerCanExecute(target, targetPresenter) && target.FlowExceptionHandler == null;
            }

        }

        public sealed class AddWebBlock : NewObjectChildCommand<AddWebBlock, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractWebInteractiveContentNodeKind<Model.NRNodes.WebBlock.Kind>.Instance;

            protected override CommandResult InnerExecute(WebFlow target)
            {
                // The block is placed through AddNode and then opened.
                return CommandResult.OpenNew(AddNode(() => new Model.NRNodes.WebBlock(target, null)));
            }
        }
        
        public sealed class AddEmailScreen : NewObjectChildCommand<AddEmailScreen, WebFlow>
        {
            #region Overriden Properties

            public override ModelFeature ModelFeature
            {
                get
                {
                    // Returned to the base class to tie this command to the ReactiveEmail model
                    // feature.
                    return ModelFeatures.ModelFeatures.ReactiveEmail;
                }
            }

            #endregion

            protected override AbstractObjectKind AbstractObjectKind => AbstractWebContentNodeKind<EmailScreen.Kind>.Instance;

            protected override CommandResult InnerExecute(WebFlow target, IPresenter targetPresenter)
            {
                return CommandExecute(target, targetPresenter);
            }

            internal static CommandResult CommandExecute(WebFlow target, IPresenter targetPresenter)
            {
                // As with screens, exactly one ICreateEmailService must be registered, and a null
                // screen returns no result.
                EmailScreen emailScreen = AutoRegistryDependency.Get<ICreateEmailService>().Single().CreateEmailScreen(target, targetPresenter, null);
                if (emailScreen == null)
                {
                    return null;
                }
                return CommandResult.OpenNew(emailScreen);
            }
        }

        public sealed class AddWebExternalSite : NewObjectChildCommand<AddWebExternalSite, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractNodeKind<WebExternalSite.Kind>.Instance;
            
            protected override CommandResult InnerExecute(WebFlow target)
            {
                // External sites are arranged into the flow but only selected, not opened.
                return CommandResult.SelectNew(AddNode(() => new WebExternalSite(target, null)));
            }
        }
    }
}
