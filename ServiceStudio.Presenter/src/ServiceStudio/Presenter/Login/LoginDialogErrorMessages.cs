/*
 * Supplies the ExternalEndpoint entries the login dialog can show, each pairing a text with an
 * optional link and link label. Most are static instances built once, when the class is first
 * used, from string resources and the portal or help URLs. CreateEmailMessage and
 * FromMessageDefinition build new ones on each call instead. The portal Uri is shared by the
 * portal-status and reconfiguration messages.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Framework;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using System;

namespace ServiceStudio.Presenter.Login
{
    public static class LoginDialogErrorMessages
    {
        private const string CouldNotConnectText = "We weren't able to connect you";
        private const int ConnectionHelpTopicId = 30580;
        public const string CheckYourEnvironmentUrlText = "Check your environment status.";
        /// <summary>
        /// Parsed once during type initialization, so an invalid
        /// CallHomeCommunications.BridaNiaPortalUrl would make the first use of this class fail.
        /// </summary>
        public static readonly Uri BridaNiaPortalUri = new Uri(CallHomeCommunications.BridaNiaPortalUrl);
        internal const string SessionExpiredText = "Your session expired. Please log  in again.";

        internal static ExternalEndpoint PortalStatusMessage = new ExternalEndpoint
        {
            Text = StringResources.LookupString(260397),
            Link = BridaNiaPortalUri,
            LinkText = StringResources.LookupString(260437)
        };

        internal static ExternalEndpoint GeneralErrorMessage = new ExternalEndpoint
        {
            Text = StringResources.LookupString(260470)
        };

        internal static ExternalEndpoint ServerErrorMessage = new ExternalEndpoint
        {
            Text = StringResources.LookupString(260557)
        };

        /// <summary>
        /// The help link is resolved from the connection help topic through
        /// Documentation.GetHelpUrl and parsed into a Uri during type initialization.
        /// </summary>
        internal static ExternalEndpoint HelpLinkMessage = new ExternalEndpoint
        {
            Text = StringResources.LookupString(260157),
            Link = new Uri(Documentation.GetHelpUrl(ConnectionHelpTopicId)),
            LinkText = StringResources.LookupString(260316)
        };

        internal static ExternalEndpoint ProxyMessage = new ExternalEndpoint
        {
            Text = StringResources.LookupString(260885)
        };

        internal static ExternalEndpoint TlsMessage = new ExternalEndpoint
        {
            Text = StringResources.LookupString(260986)
        };

        internal static ExternalEndpoint NetworkMessage = new ExternalEndpoint
        {
            Text = StringResources.LookupString(261040)
        };

        // chosen: the tree holds no value for this
        internal static ExternalEndpoint EnvironmentReconfigured = new ExternalEndpoint
        {
            Text = "Your environment is being reconfigured. Try again in a few minutes.",
            Link = BridaNiaPortalUri,
            LinkText = CheckYourEnvironmentUrlText
        };

        internal static ExternalEndpoint LoginErrorMessage = new ExternalEndpoint
        {
            Text = StringResources.LookupString(260621)
        };

        /// <summary>
        /// The text is always the same; only when the email passes EmailValidationHelper.IsValid is
        /// a link added, formed by concatenating the base URL, a resource string and the raw email,
        /// together with its link label. An email that fails validation gives a null Link and an
        /// empty LinkText, leaving the text alone.
        /// </summary>
        internal static ExternalEndpoint CreateEmailMessage(string email)
        {
            bool isValidEmail = EmailValidationHelper.IsValid(email);
            return new ExternalEndpoint
            {
                Text = StringResources.LookupString(261698),
                Link = isValidEmail ? new Uri(CallHomeCommunications.BridaNiaBaseUrl + StringResources.LookupString(261847) + email) : null,
                LinkText = isValidEmail ? StringResources.LookupString(260365) : string.Empty
            };
        }

        /// <summary>
        /// The connection-login-error id maps to the shared LoginErrorMessage whatever the
        /// definition's Detail says; any other definition becomes a new text-only endpoint carrying
        /// its Detail.
        /// </summary>
        internal static ExternalEndpoint FromMessageDefinition(MessageDefinition messageDefinition)
        {
            if (messageDefinition.Id == ServerCommunicationsMessageId.ConnectionLoginError.Id)
            {
                return LoginErrorMessage;
            }

            return new ExternalEndpoint
            {
                Text = messageDefinition.Detail
            };
        }
    }
}
