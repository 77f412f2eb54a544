/*
 * Opens the platform server's console through the runtime from two menu commands, each after
 * logging the user in to a server. The server menu command picks what the console should show. If
 * the target is an aggregator with an active module, it asks the server for that module's numeric
 * id. It also reads the key of the application active on the server page. It then asks the
 * debugger service for an entry point from the first of these it found, or for the default page if
 * it found neither. The help menu command asks for a fixed login entry point. Both commands pass
 * the resulting address to OpenServiceCenterUri.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Properties;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using ServiceStudio.ServerCommunications.API;
using System.Transactions;
using ServiceStudio.Model.Interfaces;
using static BridaNia.RuntimeCommon.Constants;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Presenter.Commands
{
    public static class ServiceCenterCommands
    {
        // Screens of the server console and the arguments that pick the element to show, as
        // DebuggerService.GetEntryPointUri takes them (module name, entry point, extra parameter).
        private const string kScreenKeyServiceCenterLocal = "ServiceCenter";
        // chosen: the tree holds no value for this
        private const string kLastChangeTargetId = "Module.aspx";
        // chosen: the tree holds no value for this
        private const string kLastChangeIdPrefix = "id=";
        // chosen: the tree holds no value for this
        private const string kLastChangeTargetAppkey = "Application.aspx";
        // chosen: the tree holds no value for this
        private const string kLastChangeKeyPrefix = "key=";
        // chosen: the tree holds no value for this
        private const string kScreenKeyRegisterLogin = "ServiceCenter";
        // chosen: the tree holds no value for this
        private const string kLastChangeKeySkipToLogin = "Login.aspx";

        /// <summary>
        /// Both commands open their address here, so every console address goes through
        /// Runtime.Instance.Open with the current top level presenter as owner.
        /// </summary>
        public static void OpenServiceCenterUri(Uri uri, IBaseTopLevelPresenter currentTopLevelPresenter)
        {
            Runtime.Instance.Open(currentTopLevelPresenter, uri);
        }

        [Command(InteractionType.ServerMenu, Icon = "ServiceStudio.Presenter/Images/ServiceCenter.ico", IsReadOnly = true)]
        public sealed class OpenServiceCenter : ServerCommand<OpenServiceCenter, ITopLevelPresenter>
        {
            /// <summary>
            /// Passes the fixed screen key and three false flags, along with the given key and
            /// value; passing both as null asks for the console's default entry point.
            /// </summary>
            private static Uri GetEntryPointUri(ServerCommunicationsProvider serverCommunicationsProvider, String lastChangeKey, String lastChangeValue)
            {
                return serverCommunicationsProvider.DebuggerService.GetEntryPointUri(kScreenKeyServiceCenterLocal, false, false, lastChangeKey, false, lastChangeValue);
            }

            /// <summary>
            /// Every path returns null, so the command reports no result, and any problem reaches
            /// the user as a message instead.
            /// </summary>
            protected override CommandResult InnerExecute(ITopLevelPresenter target, IPresenter targetPresenter)
            {
                var isLoginSucceeded = ServerOperations.Login(target);
                if (isLoginSucceeded == false)
                {
                    return null;
                }

                // A login can succeed and still leave no host name, for instance when a link in
                // the chain of provider, login info and host info is null; with no host no address
                // can be built, so the command stops.
                if (String.IsNullOrWhiteSpace(target?.ServerCommunicationsProvider?.LoginInfo?.HostInfo?.HostName))
                {
                    return null;
                }

                // Both values are written inside the slow-operation lambda and read later in it;
                // zero and the empty string mean that nothing was found.
                var eSpaceId = 0;
                var appKey = "";

                // The lookup runs under a progress indicator labelled as reading source code; a
                // null from the lambda means a message was already shown, and nothing is opened.
                var uri = Runtime.Instance.DoVerySlowOperation(target, Strings.ReadingSourceCode, () =>
                {
                    if (target is IAggregatorPresenter aggregatorPresenter)
                    {
                        var eSpace = aggregatorPresenter.ActiveESpace;
                        if (eSpace != null)
                        {
                            try
                            {
                                // The server maps the module key to its published id; a
                                // communication failure is shown as a platform server message and
                                // ends the command.
                                eSpaceId = target.ServerCommunicationsProvider.ApplicationManagementService.GetESpaceId(aggregatorPresenter.ActiveESpace.Key);
                            }
                            catch (CommunicationException ce)
                            {
                                Runtime.Instance.ShowPlatformServerMessage(target, ce.ToMessageDefinition(target.ServerCommunicationsProvider.LoginInfo.HostInfo));
                                return null;
                            }
                            // Zero means the server holds no published copy of this module, so the
                            // user is told it is not published; the message uses this command's
                            // display name with its trailing padding removed.
                            if (eSpaceId == 0)
                            {
                                Runtime.Instance.ShowMessage(aggregatorPresenter,
                                    PresenterMessageId.NotPublished,
                                    GetDisplayName(target, targetPresenter).Replace(Command.TellMeMoreCommandsTrailingPadding, null)
                                );
                                return null;
                            }
                        }
                    }

                    // The application key is read even when a module id was found, but the module
                    // id takes precedence below.
                    var ap = target.GetOwnerAggregatorWindow().ServerPagePresenter;
                    if (ap != null)
                    {
                        var activeApplicationInfo = ap.ActiveApplicationInfo;
                        if (activeApplicationInfo != null)
                        {
                            // The key is parsed back into an object key so that its database form
                            // goes into the address.
                            appKey = ObjectKey.Parse(activeApplicationInfo.Key.ToString()).DatabaseValue();
                        }
                    }

                    // The order is module id, then application key, then the default page. For
                    // example, with module id 42 the call gets Module.aspx as the key and id=42 as
                    // the value.
                    if (eSpaceId != 0)
                    {
                        return GetEntryPointUri(target.ServerCommunicationsProvider, kLastChangeTargetId, kLastChangeIdPrefix + eSpaceId);
                    }

                    if (appKey != String.Empty)
                    {
                        return GetEntryPointUri(target.ServerCommunicationsProvider, kLastChangeTargetAppkey, kLastChangeKeyPrefix + appKey);
                    }
                    return GetEntryPointUri(target.ServerCommunicationsProvider, null, null);
                }, VerySlowOperationId.OpenServiceCenter);

                if (uri == null)
                {
                    return null;
                }

                OpenServiceCenterUri(uri, target);
                return null
                    ;
            }

            /// <summary>
            /// Chooses the menu text from what the target has active: an active module comes before
            /// an application on the server page, and with neither a generic text is used; the same
            /// text, trimmed, also appears in the not-published message.
            /// </summary>
            protected override String GetDisplayName(ITopLevelPresenter target, IPresenter targetPresenter)
            {
                var aggregatorPresenter = target as IAggregatorPresenter;
                IBaseAggregatorPresenter activeAggregatorPresenter = aggregatorPresenter;
                if (activeAggregatorPresenter?.ActiveESpace != null)
                {
                    return Strings.OpenServiceCenterCommnds_DefaultString;
                }

                var serverPagePresenter = target as IServerPagePresenter;
                if (serverPagePresenter?.ActiveApplicationInfo != null)
                {
                    return Strings.OpenServiceCenterCommnds_ActiveApplicationInfo;
                }

                return Strings.OpenServiceCenterCommnds_EmptyString;
            }
        }

        [Command(InteractionType.HelpMenu, "Open Service Center", IsReadOnly = true)]
        public sealed class OpenServiceCenterActivation : ServerCommand<OpenServiceCenterActivation, ITopLevelPresenter>
        {
            /// <summary>
            /// Unlike the server menu command, this one neither checks the host name nor looks up
            /// any element; it always asks for the login entry point with no value.
            /// </summary>
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                var isLoginSucceeded = ServerOperations.Login(target);
                if (isLoginSucceeded == false)
                {
                    return null;
                }

                var uri = target.ServerCommunicationsProvider.DebuggerService.GetEntryPointUri(kScreenKeyRegisterLogin,
                    false,
                    false,
                    kLastChangeKeySkipToLogin,
                    false,
                    null);

                OpenServiceCenterUri(uri, target);
                return null;
            }
        }
    }
}
