/*
 * Adds nodes to web flows: screens, e-mails, blocks, entries, external sites and a server
 * exception handler flow. Screen and e-mail creation first look for a plugin command with a fixed
 * display name and run it. When no such command exists, they fall back to a plain constructor, and
 * in either case the new node is placed with FlowArrange. The screen path can also repoint the new
 * screen's data widgets at the master entity of an existing data set. The first screen of a flow
 * gets standard coordinates and a link from the flow's entry node, instead of automatic
 * arrangement.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.BuiltInBehaviors.Commands;
using ServiceStudio.BuiltInBehaviors.Providers;
using ServiceStudio.Commands;
using ServiceStudio.Commands.CustomObjects;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Presenter;
using static ServiceStudio.Runtime;
using ServiceStudio.UIProviders;
using System;
using ServiceStudio.Common.FeatureManagement;
using System.Linq;
using NREmailScreen = ServiceStudio.Model.NRNodes.EmailScreen;
using NRWebFlow = ServiceStudio.Model.NRFlows.WebFlow;
using NRWebScreen = ServiceStudio.Model.NRNodes.WebScreen;
using NRWebScreenDataSet = ServiceStudio.Model.NRNodes.WebScreenDataSet;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Holds node-creation helpers shared by the nested command and service classes below, which
    /// call the static members without qualification.
    /// </summary>
    public static class ScreenFlowCommands
    {
        /// <summary>
        /// Builds a node through the supplied constructor and arranges only that node when the
        /// constructor has attached it to a flow; a node whose parent is not a flow is returned
        /// unplaced. Inside this method the type parameter name hides System.Type.
        /// </summary>
        private static Type AddNode<Type>(Func<Type> constructor) where Type : AbstractNode
        {
            var newNode = constructor();
            if (newNode.Parent is AbstractFlow flow)
            {
                FlowArrange.ArrangeNodesInFlow(flow, newNode.ToEnumerable());
            }
            return newNode;
        }

        /// <summary>
        /// Runs after a web screen has been added to a flow and decides between standard
        /// first-screen placement and ordinary arrangement.
        /// </summary>
        public static void OnAfterCreatingFirstWebScreen(WebScreen webScreen, WebFlow webFlow)
        {
            //Definition of position for start node and first screen, when creating a new flow
            var coordenatesOfNodes = webFlow.GetStandardNodesCoordinates();
            // A count of one means the new screen is the flow's only screen. The standard
            // coordinates hold the entry position in First and the screen position in Second, each
            // as X in First and Y in Second.
            if (webFlow.GetAllChildrenOfType<WebScreen>().Count() == 1)
            {
                webScreen.X = coordenatesOfNodes.Second.First;
                webScreen.Y = coordenatesOfNodes.Second.Second;

                // Reuses the flow's first entry node or creates one, so the first screen always
                // has an entry that can link to it.
                var entryNode = webFlow.GetAllChildrenOfType<WebEntry>().FirstOrDefault() ?? new WebEntry(webFlow, null);
                // An entry that already has links keeps its position and links. Only an unlinked
                // entry is moved to the standard entry position and linked to the screen.
                if(entryNode.Links.IsEmpty())
                {
                    entryNode.X = coordenatesOfNodes.First.First;
                    entryNode.Y = coordenatesOfNodes.First.Second;
                    entryNode.LinkTo(webScreen);
                }
            }
            else
            {
                // Any later screen gets normal automatic placement among the existing nodes.
                FlowArrange.ArrangeNodesInFlow(webFlow, webScreen.ToEnumerable());
            }
        }

        #region AddNode

        /// <summary>
        /// Class responsible for creating a screen from a Screen Template if the Service Studio Templates plugin is installed.
        /// Falls back to generic screen creation if not.
        /// </summary>
        public sealed class CreateScreenService : AutoRegistryDependency.Of<ICreateScreenService, CreateScreenService>, ICreateScreenService
        {
            /// <summary>
            /// The fallback builds a plain WebScreen. A null result passes through the cast, but a
            /// template node of another type makes it throw.
            /// </summary>
            public WebScreen CreateWebScreen(WebFlow webFlow, IPresenter targetPresenter)
            {
                return (WebScreen)CreateWebScreen(webFlow, targetPresenter, flow => new WebScreen(flow, null));
            }

            /// <summary>
            /// Two-argument calls on an NR flow bind here rather than to the next overload, because
            /// C# prefers the candidate that needs no default values.
            /// </summary>
            public NRWebScreen CreateWebScreen(NRWebFlow webFlow, IPresenter targetPresenter)
            {
                return (NRWebScreen)CreateWebScreen(webFlow, targetPresenter, flow => new NRWebScreen(flow, null));
            }

            /// <summary>
            /// A non-null widget descriptor lets the new screen's data widgets be repointed at the
            /// master entity of the descriptor's data set.
            /// </summary>
            public NRWebScreen CreateWebScreen(NRWebFlow webFlow, IPresenter targetPresenter, IWidgetWithReplaceableDataDescriptor widgetDescriptor = null)
            {
                return (NRWebScreen)CreateWebScreen(webFlow, targetPresenter, flow => new NRWebScreen(flow, null), widgetDescriptor);
            }


            /// <summary>
            /// Shared path for every screen overload. It sends the loading telemetry, then either
            /// builds the fallback node or runs the template plugin command, optionally replaces
            /// data sources, and arranges the result in the flow. It returns null when the template
            /// command exists and a playback is running, or when that command yields no node.
            /// </summary>
            private BridaNia.Model.UI.IScreen CreateWebScreen(AbstractFlow webFlow, IPresenter targetPresenter, Func<AbstractFlow, AbstractNode> createFallback, IWidgetWithReplaceableDataDescriptor widgetDescriptor = null)
            {

                FlowCommandsTelemetryHelpers.SendScreenTemplatesLoadingStarted(webFlow);
                // The plugin command is matched by display name; when no plugin supplies it, the
                // fallback constructor is used instead.
                CustomCommand command = PluginProvider.Commands.Where(c => c.DisplayName.Equals("CreateNewScreenFromTemplateCommand")).FirstOrDefault();
                AbstractNode newScreen = null;

                if (command == null)
                {
                    newScreen = createFallback(webFlow);
                }
                else
                {
                    // This is a fix for IM1850701 and it seems to be working but it's not the best because its not the actual root-cause,
                    // since the goal of the screen creation in playback was to create the screen with the specified name and only with that name.
                    if (Runtime.Instance.Playbacker.IsRunning)
                    {
                        // This avoids opening additional screen templates when running a playback script - just the one requested
                        return null;
                    }
                    
                    // The command's first result object is taken as the new screen. A null result
                    // or a first object that is not a node ends the method with null before
                    // arranging, and an empty Objects list makes First throw.
                    newScreen = new CustomParameterizedCommand<AbstractFlow>(command).Execute(webFlow, targetPresenter)?.Objects.First() as AbstractNode;
                    if (newScreen == null)
                    {
                        return null;
                    }
                }

                //Follows the process to replace dataset and dataset properties
                if (widgetDescriptor != null && FeaturesProvider.Values.PGE_CreateDetailsScreenFromExistingDataSource)
                {
                    // Replacement needs all of the following: a given descriptor, the feature flag
                    // on, an NR screen with a data set directly under it, and a data set data
                    // source with a master entity. In every other case the screen is kept as
                    // created.
                    if (newScreen is NRWebScreen webScreen && webScreen.DirectChildren.OfType<NRWebScreenDataSet>().Any())
                    {
                        if (widgetDescriptor.DataSource is DataSourceOperationsProvider.DataSetDataSource dataSetDataSource)
                        {
                            if (dataSetDataSource.DataSet?.GetMasterEntity() is AbstractEntity entity)
                            {
                                ReplaceDataWidgets(webScreen, entity);
                            }
                        }
                    }
                }
                // Arranging happens for both template and fallback nodes, after any data
                // replacement.
                FlowArrange.ArrangeNodesInFlow(webFlow, new AbstractNode[] { newScreen });
                // This cast throws if the created node does not implement IScreen.
                return (BridaNia.Model.UI.IScreen)newScreen;
            }

            /// <summary>
            /// Starts a depth-first walk from each top-level widget of the new screen.
            /// </summary>
            private static void ReplaceDataWidgets(NRWebScreen webScreen, AbstractEntity entity)
            {
                webScreen.GetChildWidgets().Apply(widget => ReplaceDataInChildWidgets(webScreen, widget, entity));
            }

            private static void ReplaceDataInChildWidgets(NRWebScreen webScreen, AbstractWidget parentWidget, AbstractEntity entity)
            {
                // Only widgets with expressions are candidates for replacement, but the children
                // of every widget are still visited. A container without expressions therefore
                // still passes the walk down to its children.
                if (parentWidget.Expressions.Any())
                {
                    if (parentWidget is IWidgetWithReplaceableDataDescriptor widget && widget.DataSource is not null)
                    {
                        // Repoints the widget's own data source at the entity, with the screen
                        // passed as the content node.
                        DataSourceOperations.TryReplaceOnDataSource(widget, webScreen as IContentNode, widget.DataSource, entity, false);
                    }
                }
                parentWidget.GetChildWidgets().Apply(widget => ReplaceDataInChildWidgets(webScreen, widget, entity));
            }

        }


        /// <summary>
        /// Class responsible for creating an email from an Email Template if the Service Studio Templates plugin is installed.
        /// Falls back to generic email creation if not.
        /// </summary>
        public class CreateEmailService : AutoRegistryDependency.Of<ICreateEmailService, CreateEmailService>, ICreateEmailService
        {
            /// <summary>
            /// Goes through the template path. The name reaches only the fallback, so an e-mail
            /// built by the template command does not receive emailName.
            /// </summary>
            public NREmailScreen CreateEmailScreen(NRWebFlow webFlow, IPresenter targetPresenter, string emailName = null)
            {
                // The fallback passes the e-mail name on, so the default-layout e-mail is created
                // with the requested name.
                return CreateEmailScreenWithEmailTemplates(webFlow, targetPresenter, flow => CreateEmailScreenWithDefaultLayout(flow, emailName));
            }

            /// <summary>
            /// Creates the e-mail through AddNode, so it is placed in the flow, then fills it with
            /// the fixed widget tree from CreateDefaultLayout. Being virtual, subclasses can
            /// replace this default.
            /// </summary>
            public virtual NREmailScreen CreateEmailScreenWithDefaultLayout(NRWebFlow webFlow, string emailName = null)
            {
                NREmailScreen result = AddNode(() => new NREmailScreen(webFlow, emailName));
                CreateDefaultLayout(result);
                return result;
            }

            /// <summary>
            /// Mirrors the screen path without data replacement. It returns null during playback
            /// when the template command exists, or when that command yields no node. Otherwise it
            /// arranges the node and casts it, which throws for anything that is not an
            /// NREmailScreen. A fallback node built through AddNode is arranged there and again
            /// before returning.
            /// </summary>
            public virtual NREmailScreen CreateEmailScreenWithEmailTemplates(NRWebFlow webFlow, IPresenter targetPresenter, Func<NRWebFlow, AbstractNode> createFallback)
            {
                FlowCommandsTelemetryHelpers.SendScreenTemplatesLoadingStarted(webFlow);
                // Matched by display name; when no plugin supplies the command, the fallback runs.
                CustomCommand command = PluginProvider.Commands.Where(c => c.DisplayName.Equals("CreateNewEmailFromTemplateCommand")).FirstOrDefault();
                AbstractNode newScreen = null;

                if (command == null)
                {
                    newScreen = createFallback(webFlow);
                }
                else
                {
                    // This is a fix for IM1850701 and it seems to be working but it's not the best because its not the actual root-cause,
                    // since the goal of the screen creation in playback was to create the screen with the specified name and only with that name.
                    if (Runtime.Instance.Playbacker.IsRunning)
                    {
                        // This avoids opening additional screen templates when running a playback script - just the one requested
                        return null;
                    }

                    newScreen = new CustomParameterizedCommand<AbstractFlow>(command).Execute(webFlow, targetPresenter)?.Objects.First() as AbstractNode;
                    if (newScreen == null)
                    {
                        return null;
                    }
                }

                FlowArrange.ArrangeNodesInFlow(webFlow, new AbstractNode[] { newScreen });
                return (NREmailScreen)newScreen;
            }

        /// <summary>
        /// Builds a fixed widget tree inside the e-mail. It has a root container, three section
        /// containers below it and leaf containers in each section. All of them come from one
        /// container descriptor, and each gets its own inline style.
        /// </summary>
        private void CreateDefaultLayout(NREmailScreen emailScreen)
        {
            // Body styles
            CssPropertyDictionary body = new CssPropertyDictionary {
                ["background-color"] = "#f1f3f5",
                ["min-height"] = "480px",
                ["padding"] = "30px 20px",
                ["text-align"] = "center"
            };

            // Content styles
            CssPropertyDictionary content = new CssPropertyDictionary {
                ["font-family"] = "Arial,Meiryo,sans-serif",
                ["margin"] = "auto",
                ["max-width"] = "100%",
                ["padding"] = "30px 0",
                ["text-align"] = "left",
                ["width"] = "600px",
                ["box-sizing"] = "border-box",
                ["display"] = "block"
            };


            // Header styles
            CssPropertyDictionary header = new CssPropertyDictionary {
                ["text-align"] = "left",
                ["width"] = "100px",
                ["margin-left"] = "20px"
            };

            // Reusable container styles
            CssPropertyDictionary sectionContainer = new CssPropertyDictionary {
                ["background"] = "white",
                ["border"] = "1px solid #d0d0d0",
                ["border-radius"] = "4px",
                ["box-sizing"] = "border-box",
                ["display"] = "block",
                ["font-family"] = "Arial,Meiryo,sans-serif",
                ["margin"] = "auto",
                ["max-width"] = "100%",
                ["padding"] = "30px 0",
                ["width"] = "600px"
            };

            // Heading styles
            CssPropertyDictionary heading = new CssPropertyDictionary {
                ["font-size"] = "18px",
                ["font-weight"] = "bold",
                ["margin-bottom"] = "30px",
                ["margin-right"] = "20px",
                ["text-align"] = "center",
                ["margin-left"] = "20px"
            };

            // Main content styles
            CssPropertyDictionary mainContent = new CssPropertyDictionary {
                ["margin-bottom"] = "30px",
                ["margin-right"] = "20px",
                ["text-align"] = "left",
                ["margin-left"] = "20px"
            };

            // Call to action styles
            CssPropertyDictionary callToAction = new CssPropertyDictionary {
                ["margin-right"] = "20px",
                ["margin-left"] = "20px",
                ["text-align"] = "center"
            };

            // Footer styles
            CssPropertyDictionary footer = new CssPropertyDictionary {
                ["box-sizing"] = "border-box",
                ["display"] = "block",
                ["font-family"] = "Arial,Meiryo,sans-serif",
                ["margin"] = "auto",
                ["max-width"] = "100%",
                ["padding"] = "30px 0",
                ["text-align"] = "center",
                ["width"] = "600px"
            };

            // Notes styles
            CssPropertyDictionary notes = new CssPropertyDictionary {
                ["color"] = "#888888",
                ["margin-bottom"] = "20px"
            };

            // Unsubscribe styles
            CssPropertyDictionary unsubscribe = new CssPropertyDictionary {
                ["color"] = "#343a40",
                ["margin-bottom"] = "20px"
            };

            // Address styles
            CssPropertyDictionary address = new CssPropertyDictionary {
                ["color"] = "#343a40"
            };
            // The descriptor is fetched once and reused for every child container; the as-cast
            // yields null if the factory's descriptor is not a CustomObjectDescriptor.
            CustomObjectDescriptor emailScreenWidgetDescriptor = ServiceStudio.UIProviders.WidgetFactory.Instance.GetWidgetDescriptor<IContainerWidgetDescriptor>() as CustomObjectDescriptor;
            // The root container is created directly in the e-mail and receives the body styles: a
            // 480px minimum height, 30px 20px padding and centred text.
            ICustomWidget emailScreenWidget = ServiceStudio.UIProviders.WidgetFactory.Instance.CreateWidget<IContainerWidgetDescriptor>(emailScreen);
            emailScreenWidget.AsAbstractWidget().CustomStyle = BuiltInBehaviors.Styles.StylesGenerator.UpdateCustomStyle("", body, false);

            // Header, Content and Footer are siblings under the root. Header takes the content
            // style set, and its Logo child takes the header set.
            ICustomWidget headerWidget = CreateWidgetIn(emailScreenWidget, emailScreenWidgetDescriptor, "Header", content);

            ICustomWidget contentWidget = CreateWidgetIn(emailScreenWidget, emailScreenWidgetDescriptor, "Content", sectionContainer);

            ICustomWidget footerWidget = CreateWidgetIn(emailScreenWidget, emailScreenWidgetDescriptor, "Footer", footer);

            // Leaf containers go into the section widgets returned above, so the sections must be
            // created first.
            CreateWidgetIn(headerWidget, emailScreenWidgetDescriptor, "Logo", header);

            CreateWidgetIn(contentWidget, emailScreenWidgetDescriptor, "Heading", heading);
            CreateWidgetIn(contentWidget, emailScreenWidgetDescriptor, "MainContent", mainContent);
            CreateWidgetIn(contentWidget, emailScreenWidgetDescriptor, "Action", callToAction);

            CreateWidgetIn(footerWidget, emailScreenWidgetDescriptor, "Notes", notes);
            CreateWidgetIn(footerWidget, emailScreenWidgetDescriptor, "Unsubscribe", unsubscribe);
            CreateWidgetIn(footerWidget, emailScreenWidgetDescriptor, "Address", address);
        }

            /// <summary>
            /// Adds the widget to the parent's first placeholder, so a parent with no placeholders
            /// throws. The style is built from the given CSS over an empty style string.
            /// </summary>
            private static ICustomWidget CreateWidgetIn(ICustomWidget parent, CustomObjectDescriptor descriptor, string widgetName, CssPropertyDictionary css)
            {
                ICustomWidget newWidget = parent.Placeholders.First().CreateWidget(descriptor, widgetName);
                newWidget.AsAbstractWidget().CustomStyle = BuiltInBehaviors.Styles.StylesGenerator.UpdateCustomStyle("", css, false);
                return newWidget;
            }
        }

        /// <summary>
        /// Used in the web flow surface "Add screen" option, when the whole surface is selected.
        /// </summary>
        public sealed class AddEmptyWebScreen : NewEmptyScreenAbstract<AddEmptyWebScreen, WebFlow, WebScreen>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance;
            /// <summary>
            /// Gives a screen added from the flow surface the same first-screen placement and entry
            /// link as the AddWebScreen path.
            /// </summary>
            protected override void OnAfterCreateWebScreen(WebScreen newWebScreen, WebFlow target)
            {
                OnAfterCreatingFirstWebScreen(newWebScreen, target);
            }
        }

        public sealed class AddWebScreen : NewObjectChildCommand<AddWebScreen, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance;

            /// <summary>
            /// Shared by InnerExecute and reachable from elsewhere in the assembly. Single throws
            /// unless exactly one ICreateScreenService is registered.
            /// </summary>
            internal static CommandResult CommandExecute(WebFlow target, IPresenter targetPresenter)
            {
                var createService = AutoRegistryDependency.Get<ICreateScreenService>().Single();
                var newScreen = createService.CreateWebScreen(target, targetPresenter);
                // A null screen makes the command return no result. This happens during playback
                // while the template command exists, or when that command yields no node.
                if (newScreen is null)
                {
                    return null;
                }
                else if (newScreen is WebScreen webScreen)
                {
                    // Places the first screen at the standard position with an entry link, or
                    // arranges any later screen.
                    OnAfterCreatingFirstWebScreen(webScreen, target);
                }

                return CommandResult.OpenNew(newScreen);
            }

            protected override CommandResult InnerExecute(WebFlow target, IPresenter targetPresenter)
            {
                return CommandExecute(target, targetPresenter);
            }
            protected override Icon GetIcon(WebFlow target, IPresenter targetPresenter)
            {
                // Screens in a template bundle eSpace show a dedicated template icon; all others
                // use the kind's own icon.
                if (targetPresenter.Aggregator.OwnerESpace.IsTemplateBundle)
                {
                    return "ServiceStudio.Framework/Images/WebScreen_Template.ico".ToIcon();
                }

                return AbstractObjectKind.Icon;
            }
        }

        public sealed class AddEmailScreen : NewObjectChildCommand<AddEmailScreen, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractWebContentNodeKind<EmailScreen.Kind>.Instance;

            internal static CommandResult CommandExecute(WebFlow target, IPresenter targetPresenter)
            {
                // E-mail screens here bypass the e-mail service. A plain EmailScreen is placed by
                // AddNode and then opened.
                return CommandResult.OpenNew(AddNode(() => new EmailScreen(target, null)));
            }
            protected override CommandResult InnerExecute(WebFlow target, IPresenter targetPresenter)
            {
                return CommandExecute(target, targetPresenter);
            }
        }

        public sealed class AddWebBlock : NewObjectChildCommand<AddWebBlock, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractWebInteractiveContentNodeKind<WebBlock.Kind>.Instance;
            protected override CommandResult InnerExecute(WebFlow target)
            {
                // Blocks are opened on creation, like screens.
                return CommandResult.OpenNew(AddNode(() => new WebBlock(target, null)));
            }
        }

        public sealed class AddWebEntry : NewObjectChildCommand<AddWebEntry, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractNodeKind<WebEntry.Kind>.Instance;
            protected override CommandResult InnerExecute(WebFlow target)
            {
                // Entries, unlike screens, are only selected after creation, not opened.
                return CommandResult.SelectNew(AddNode(() => new WebEntry(target, null)));
            }
        }

        public sealed class AddWebExternalSite : NewObjectChildCommand<AddWebExternalSite, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractNodeKind<WebExternalSite.Kind>.Instance;
            protected override CommandResult InnerExecute(WebFlow target)
            {
                // External sites are selected rather than opened, as entries are.
                return CommandResult.SelectNew(AddNode(() => new WebExternalSite(target, null)));
            }
        }

        public sealed class AddServerExceptionHandlerFlow : NewObjectChildCommand<AddServerExceptionHandlerFlow, WebFlow>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractServerExceptionHandlingFlowKind<ServerFlowExceptionHandlingFlow.Kind>.Instance;
            protected override CommandResult InnerExecute(WebFlow target, IPresenter targetPresenter)
            {
                // The flow is named with its kind's default name and given its standard nodes
                // before being opened.
                var flow = new ServerFlowExceptionHandlingFlow(target, AbstractObjectKind.DefaultName);
                flow.CreateStandardNodes();
                return CommandResult.OpenNew(flow);
            }
            /// <summary>
            /// Available only while the web flow has no exception handler flow, so this command
            /// adds at most one per web flow.
            /// </summary>
            protected override bool InnerCanExecute(WebFlow target, IPresenter targetPresenter)
                => base.InnerCanExecute(target, targetPresenter) && target.FlowExceptionHandler is null;
        }
        #endregion
    }
}
