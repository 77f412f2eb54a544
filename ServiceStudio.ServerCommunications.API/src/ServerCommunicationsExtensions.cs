/*
 * Turns a communication exception into a message definition for display. ToMessageDefinition first
 * uses a message id already set on the exception; otherwise it asks FindMessageId to match the
 * exception chain against the handshake table (only for handshake failures) and then the general
 * table. If neither matches, it falls back to a not-logged-in or unknown-connection message built
 * from the exception text. FindMessageId also builds the parameters for the matched id, which
 * mostly begin with the quoted host name.
 */
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text.RegularExpressions;
using ServiceStudio.Common;
using CommunicationException = BridaNia.Communication.Identity.Exceptions.CommunicationException;

namespace ServiceStudio.ServerCommunications.API
{
    public static class ServerCommunicationsExtensions
    {
        /// <summary>
        /// Captures only the digits between "Please try again in " and " minutes", so "Please try
        /// again in 15 minutes." yields "15".
        /// </summary>
        static readonly Regex InvalidLoginCheckWindowInMinutesRegexp = new Regex(@"(?<=Please try again in )\d+(?= minutes.)", RegexOptions.Compiled);

        public static MessageDefinition ToMessageDefinition(this CommunicationException exception, HostInfo hostInfo)
        {
            if (exception.MessageId is MessageId messageId)
            {
                return MessageDefinition.GetMessage(messageId, exception.MsgParams);
            }

            MessageId guessedMessageId = null;
            string[] guessedMsgParams = null;

            if (exception is HandshakeFailedException)
            {
                // Handshake failures try their own table first; when it finds nothing,
                // guessedMessageId stays null and the general table below is tried.
                guessedMessageId = exception.FindMessageId(hostInfo, ServerCommunicationsErrorsAndIds.HandshakeErrorsAndIds, out guessedMsgParams);
            }

            if (guessedMessageId == null)
            {
                guessedMessageId = exception.FindMessageId(hostInfo, ServerCommunicationsErrorsAndIds.ErrorsAndIds, out guessedMsgParams);
            }

            if (guessedMessageId != null)
            {
                return MessageDefinition.GetMessage(guessedMessageId, guessedMsgParams);
            }

            var exMessage = exception.Message;

            //In case of a WCF call exceptions surround the original one with a FaultException message
            //we would like to show the original message, so we try to cut remove the added information
            if (exception.InnerException is FaultException)
            {
                // The marker is four characters long, so "Outer ---> inner text" keeps " inner
                // text"; the leading space is trimmed when the message is built.
                int index = exMessage.IndexOf("--->");
                if (index >= 0)
                {
                    exMessage = exMessage.Substring(index + 4);
                }
            }

            // A null or empty host name counts as not logged in, and the exception text is not
            // shown.
            if (hostInfo.HostName?.IsNullOrEmpty() ?? true)
            {
                return MessageDefinition.GetMessage(ServerCommunicationsMessageId.NotLoggedInError);
            }

            // Trailing dots are trimmed because the message adds its own punctuation, so
            // "Timeout." is passed as "Timeout".
            return MessageDefinition.GetMessage(ServerCommunicationsMessageId.ConnectionUnknownError, hostInfo.GetCompleteHostName(), exMessage.Trim().TrimEnd('.'));
        }

        public static MessageId FindMessageId(
            this CommunicationException exception,
            HostInfo hostInfo,
            IDictionary<string, MessageId> errorsAndIds,
            out string[] msgParams)
        {
            var hostName = "'" + hostInfo.GetCompleteHostName() + "'";
            var exceptionTypesAndMessages = new List<Pair<string, string>>();

            // Records the type full name and message of every exception in the chain, outermost
            // first.
            Exception ex = exception;
            do
            {
                exceptionTypesAndMessages.Add(Pair.Create(ex.GetType().FullName, ex.Message));
                ex = ex.InnerException;
            } while (ex != null);

            // Entries are tried in the dictionary's enumeration order, and the first entry
            // matching any exception in the chain wins.
            foreach (var errorsAndIdsEntry in errorsAndIds)
            {
                string exceptionTypeName = errorsAndIdsEntry.Key;
                foreach (var exceptionTypeAndMessage in exceptionTypesAndMessages)
                {
                    // A key matches either the exact type full name or any substring of a message.
                    if (exceptionTypeName == exceptionTypeAndMessage.First ||
                        exceptionTypeAndMessage.Second.Contains(exceptionTypeName))
                    {
                        MessageId messageId = errorsAndIdsEntry.Value;
                        if (messageId == ServerCommunicationsMessageId.ConnectionSCError)
                        {
                            msgParams = new[] { hostName, ServiceStudio.Common.Versioning.Version.VersionString() };
                        }
                        else if (messageId == ServerCommunicationsMessageId.ConnectionSecondBackoffError)
                        {
                            string ic = InvalidLoginCheckWindowInMinutesRegexp.Match(exceptionTypeAndMessage.Second).Value;
                            // Falls back to "60" when the message carries no minutes figure.
                            msgParams = new[] { hostName, ic.IsNullOrEmpty() ? "60" : ic };
                        }
                        else if (messageId == ServerCommunicationsMessageId.ConnectionServerUnavailable)
                        {
                            msgParams = new[] { hostName, exceptionTypeAndMessage.Second };
                        }
                        else if (messageId == ServerCommunicationsMessageId.ConnectionHostNotFound && hostInfo.IsPersonalCloudTrialOrFreeEditionEnvironment())
                        {
                            // In personal cloud trial or free environments, host-not-found is
                            // replaced by a generic failure that has no parameters.
                            messageId = ServerCommunicationsMessageId.FreeEnvironmentUnknownFailure;
                            msgParams = new string[0];
                        }
                        else
                        {
                            msgParams = new[] { hostName };
                        }

                        return messageId;
                    }
                }
            }
            // A null id with null parameters tells the caller that nothing matched.
            msgParams = null;
            return null;
        }
    }
}
