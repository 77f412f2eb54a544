/*
 * Defines the kind object for web screen actions: how instances are created, where they may be
 * placed, and the fixed metadata the model reads about them. A new action created from a referer
 * follows one of three paths. A custom event handler builds its own action. A chart block widget
 * event clones a template action and names it. Any other widget event adds a plainly named action
 * to the owning interactive content node. Loading and merging both build the action straight from
 * its object key.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class Flows {

        public sealed partial class WebScreenAction : AbstractScreenActionFlow, IScreenAction, IExecutableWebDestination {

            #region Kind Class
            new public sealed partial class Kind : AbstractScreenActionFlowKind<Kind> {
                /// <summary>
                /// Static and shared by every Kind instance; the Icon property returns it as is.
                /// </summary>
                private static readonly Icon _icon;

                /// <summary>
                /// Any referer that is not a CustomEventHandler is cast straight to
                /// AbstractBuiltinWebWidgetEvent, so another type throws InvalidCastException. The
                /// chain event → parent widget → widget owner uses direct casts too, and fails the
                /// same way if the parent is not an AbstractWebWidget or the owner is not an
                /// AbstractWebInteractiveContentNode.
                /// </summary>
                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter) {
                    if (referer is CustomEventHandler eventHandler) {
                        return eventHandler.CreateHandlerAction();
                    } else {
                        AbstractBuiltinWebWidgetEvent webWidgetEvent = (AbstractBuiltinWebWidgetEvent)referer;
                        AbstractWebWidget parentWidget = (AbstractWebWidget)webWidgetEvent.GetParent();
                        AbstractWebInteractiveContentNode interactiveContentNode = (AbstractWebInteractiveContentNode)parentWidget.Owner;
                        // The as-cast gives null for widgets that are not block instances; the
                        // null test must come first so the charts check is called only on block
                        // instances.
                        IWebBlockInstanceWidget webBlockInstanceWidget = parentWidget as IWebBlockInstanceWidget;
                        if (webBlockInstanceWidget != null && webBlockInstanceWidget.IsChartsWebBlockInstance()) {
                            string defaultEventName = parentWidget.GetDefaultNameForEventHandler("On Click");
                            IBaseAggregatorPresenter aggregator = targetPresenter.Aggregator;
                            // The "ChartClick" template comes from the content node's IntelliWarp
                            // provider. It is cloned into that same node, the clone is renamed to
                            // the default event name derived from "On Click", and the star
                            // animation is started on the clone before it is returned.
                            WebScreenAction actionTemplate = ((AbstractObject)interactiveContentNode).GetIntelliWarpProvider().GetTemplateScreenAction("ChartClick");
                            WebScreenAction webScreenAction = aggregator.CloneFromTemplate<WebScreenAction>(actionTemplate, interactiveContentNode);
                            webScreenAction.SetName(defaultEventName);
                            targetPresenter.Aggregator.StartStarsAnimation(webScreenAction);
                            return webScreenAction;
                        } else {
                            // Plain path: the action name comes from the widget and the event, and
                            // the node itself creates and attaches the action.
                            string name = parentWidget.GetNameBasedOnWidget(webWidgetEvent);
                            return interactiveContentNode.AddScreenAction(name);
                        }
                    }
                }

                public override string TagName { get { return "Flows.WebScreenAction"; } }
                public override string DisplayName { get { return "Screen Action"; } }
                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// Loading and merging share this construction; both just wrap the given key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new WebScreenAction(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new WebScreenAction(key);
                }

                /// <summary>
                /// Both the base rule and the parent-kind test must pass, so screen actions are
                /// allowed only under web interactive content node kinds.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind is AbstractWebInteractiveContentNodeKind;
                }

                /// <summary>
                /// Compares with the generic output parameter kind's shared instance. Only that
                /// child kind is blocked from import; every other kind returns false here.
                /// </summary>
                protected override bool DisallowImportOf(AbstractObjectKind childKind) {
                    return childKind == Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance;
                }

                /// <summary>
                /// These overrides are constants: a software unit of class Event, documented as
                /// "ScreenAction", with referer counting and doc summary enabled.
                /// </summary>
                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "ScreenAction"; } }
                public override bool CountReferers { get { return true; } }
                public override bool DocSummary { get { return true; } }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.Event; } }
            }
            #endregion
        }
    }
}
