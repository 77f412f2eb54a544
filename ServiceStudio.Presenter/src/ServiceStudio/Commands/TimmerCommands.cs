/*
 * Adds a tree context-menu command that opens a timer's debug entry point from the server, offered
 * only when the feature flag is on and the server is a Development or Developer installation.
 * Executing logs in first, then builds the URI from the eSpace and timer keys and opens it.
 */
using System;
using BridaNia.Communication.Identity;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using Timer = ServiceStudio.Model.Timer;

namespace ServiceStudio.Commands
{
    public static class TimmerCommands
    {
        /// <summary>
        /// Open Timer In Service Center
        /// </summary>
        [Command(InteractionType.ESpaceTreeContextMenu, "Run Timer in Service Center", Icon = @"ServiceStudio.Framework/Images/Timer.ico")]
        public sealed class OpenTimerInServiceCenter : AutoRegistryCommand<OpenTimerInServiceCenter, Timer>
        {
            protected override bool InnerAppliesTo(Timer target, IPresenter presenter)
            {
                return FeaturesProvider.Values.RunTimerInServiceCenter && presenter.TopLevelPresenter.Concrete().ServerCommunicationsProvider.InstallationKind.IsOneOf(
                    InstallationKind.Development, InstallationKind.Developer);
            }

            protected override CommandResult InnerExecute(Timer target, IPresenter presenter)
            {
                var topLevelPresenter = presenter.TopLevelPresenter.Concrete();
                // If login does not succeed, the command returns without opening anything.
                if (!ServerOperations.Login(topLevelPresenter, null))
                {
                    return null;
                }

                var esKey = target.OwnerESpace.Key;
                var timerKey = target.Key;
                var uri = GetTimerEntryPointUrl(topLevelPresenter.ServerCommunicationsProvider, esKey, timerKey);
                Runtime.Instance.Open(topLevelPresenter, uri);

                return null;
            }

            private static Uri GetTimerEntryPointUrl(ServerCommunicationsProvider serverCommunicationsProvider, ObjectKey esKey, ObjectKey timerKey)
            {
                // The query string carries both keys as GUIDs, esId for the owning eSpace and tId
                // for the timer; the other arguments go to the debugger service as given.
                return serverCommunicationsProvider.DebuggerService.GetEntryPointUri("DebugTimer", false, false,
                    "DebugTimer", false, $"esId={esKey.AsGuid}&tId={timerKey.AsGuid}", null);
            }
        }
    }
}
