/*
 * Verify-message fixes that set the Method of a submit widget's on-click event to Ajax or to
 * Submit. Both commands answer InvalidDestination_Link, so that message offers a choice.
 * IgnoredAjaxRefresh offers only Ajax, and IgnoredInputFilenameContent offers only Submit. Both
 * write the value through the event's Method property descriptor and then select that same
 * descriptor on the event.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgetEvents;
using ServiceStudio.Verify;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.VerifyMessages
{
    public static class InvalidAjaxCommands
    {
        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class SetMethodToAjax : VerifyMessageCommand<SetMethodToAjax, AbstractSubmitWidgetOnClickEvent>
        {
            protected override IEnumerable<VerifyMessageId> VerifyMessageIds {
                get {
                    yield return VerifyMessageId.IgnoredAjaxRefresh;
                    yield return VerifyMessageId.InvalidDestination_Link;
                }
            }

            protected override CommandResult InnerExecute(AbstractSubmitWidgetOnClickEvent target, PropertyDescriptor prop, string[] parameters, IPresenter targetPresenter)
            {
                // The value is set through the property descriptor rather than a direct property,
                // and the descriptor is fetched again for the selection result.
                target.GetMethodPropertyDescriptor().SetValue(target, Method.Ajax);
                return CommandResult.Select(target, target.GetMethodPropertyDescriptor());
            }

            protected override string GetDisplayName(AbstractSubmitWidgetOnClickEvent target)
            {
                // The quoted method name comes from DisplayNames.DisplayName for Method.Ajax
                // rather than a fixed string.
                return String.Concat("Set Method to '", DisplayNames.DisplayName(Method.Ajax), "'");
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class SetMethodToSubmit : VerifyMessageCommand<SetMethodToSubmit, AbstractSubmitWidgetOnClickEvent>
        {
            protected override IEnumerable<VerifyMessageId> VerifyMessageIds {
                get {
                    yield return VerifyMessageId.IgnoredInputFilenameContent;
                    yield return VerifyMessageId.InvalidDestination_Link;
                }
            }

            protected override CommandResult InnerExecute(AbstractSubmitWidgetOnClickEvent target, PropertyDescriptor prop, string[] parameters, IPresenter targetPresenter)
            {
                // Same steps as SetMethodToAjax, with Method.Submit.
                target.GetMethodPropertyDescriptor().SetValue(target, Method.Submit);
                return CommandResult.Select(target, target.GetMethodPropertyDescriptor());
            }

            protected override string GetDisplayName(AbstractSubmitWidgetOnClickEvent target)
            {
                return String.Concat("Set Method to '", DisplayNames.DisplayName(Method.Submit), "'");
            }
        }
    }
}
