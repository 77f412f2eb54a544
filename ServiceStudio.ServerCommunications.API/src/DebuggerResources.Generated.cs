/*
 * Defines a closed set of debugger communication message ids, each a shared static instance
 * wrapping its id string. Parse maps an id string back to that same instance. The explicit
 * MessageId members give the id and one fixed resource base name shared by every instance.
 * Equality and hashing go by the id string, so two instances with the same string compare equal.
 */
using System;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ServerCommunications.API
{
	/// <summary>
	/// The constructor is private, so the static fields below are the only instances, and Parse
	/// hands out those same objects.
	/// </summary>
	public sealed class DebuggerCommunicationsMessageId : MessageId
	{
		/// <summary>
		/// Raw id string, without the prefix that ToString adds.
		/// </summary>
		public string Id { get { return messageId; } }

		/// <summary>
		/// Each field's id string equals its field name, and Parse matches those same literals.
		/// Adding an id means adding both a field and a matching case.
		/// </summary>
		public static readonly DebuggerCommunicationsMessageId Debugger_OpenInBrowser = new DebuggerCommunicationsMessageId("Debugger_OpenInBrowser");
		public static readonly DebuggerCommunicationsMessageId Debugger_IsRunning = new DebuggerCommunicationsMessageId("Debugger_IsRunning");
		public static readonly DebuggerCommunicationsMessageId Debugger_NotInDebugMode = new DebuggerCommunicationsMessageId("Debugger_NotInDebugMode");
		public static readonly DebuggerCommunicationsMessageId Debugger_PublishRequired = new DebuggerCommunicationsMessageId("Debugger_PublishRequired");
		public static readonly DebuggerCommunicationsMessageId Debugger_InternalServerError = new DebuggerCommunicationsMessageId("Debugger_InternalServerError");
		public static readonly DebuggerCommunicationsMessageId Debugger_CommunicationError = new DebuggerCommunicationsMessageId("Debugger_CommunicationError");
		public static readonly DebuggerCommunicationsMessageId Debugger_UpgradeRequired = new DebuggerCommunicationsMessageId("Debugger_UpgradeRequired");
		public static readonly DebuggerCommunicationsMessageId Debugger_SessionEnded = new DebuggerCommunicationsMessageId("Debugger_SessionEnded");
		public static readonly DebuggerCommunicationsMessageId Debugger_RestartedBecauseOfRedeploy_SuspendedThreads = new DebuggerCommunicationsMessageId("Debugger_RestartedBecauseOfRedeploy_SuspendedThreads");
		public static readonly DebuggerCommunicationsMessageId Debugger_RestartedBecauseOfRedeploy_NoSuspendedThreads = new DebuggerCommunicationsMessageId("Debugger_RestartedBecauseOfRedeploy_NoSuspendedThreads");
		public static readonly DebuggerCommunicationsMessageId Debugger_WrongUserForPTA = new DebuggerCommunicationsMessageId("Debugger_WrongUserForPTA");
		public static readonly DebuggerCommunicationsMessageId Debugger_Exception = new DebuggerCommunicationsMessageId("Debugger_Exception");
		public static readonly DebuggerCommunicationsMessageId Debugger_CannotJoinSession = new DebuggerCommunicationsMessageId("Debugger_CannotJoinSession");
		public static readonly DebuggerCommunicationsMessageId Debugger_WrongServerVersion = new DebuggerCommunicationsMessageId("Debugger_WrongServerVersion");
		public static readonly DebuggerCommunicationsMessageId Debugger_ProducerNoDebugPermission = new DebuggerCommunicationsMessageId("Debugger_ProducerNoDebugPermission");
		public static readonly DebuggerCommunicationsMessageId Debugger_ConsumerNoDebugPermission = new DebuggerCommunicationsMessageId("Debugger_ConsumerNoDebugPermission");
		public static readonly DebuggerCommunicationsMessageId Debugger_ESpaceDifferent_PTA = new DebuggerCommunicationsMessageId("Debugger_ESpaceDifferent_PTA");
		public static readonly DebuggerCommunicationsMessageId Debugger_ESpaceDifferent_PublicArea = new DebuggerCommunicationsMessageId("Debugger_ESpaceDifferent_PublicArea");
		public static readonly DebuggerCommunicationsMessageId Debugger_UnknownThreadForRunTo = new DebuggerCommunicationsMessageId("Debugger_UnknownThreadForRunTo");
		public static readonly DebuggerCommunicationsMessageId Debugger_VarUnavailable = new DebuggerCommunicationsMessageId("Debugger_VarUnavailable");
		public static readonly DebuggerCommunicationsMessageId Debugger_VarViewerUnavailable = new DebuggerCommunicationsMessageId("Debugger_VarViewerUnavailable");

	    /// <summary>
	    /// Set once in the constructor. Equals, GetHashCode, ToString and both MessageId members
	    /// read it.
	    /// </summary>
	    private readonly String messageId;

	    /// <summary>
	    /// Only the static field initializers above call this.
	    /// </summary>
	    private DebuggerCommunicationsMessageId(String messageId)
		{
		    this.messageId = messageId;
		}

		/// <summary>
		/// For example, Debugger_Exception prints as
		/// "DebuggerCommunicationsMessageId.Debugger_Exception".
		/// </summary>
		public override string ToString()
        {
            return "DebuggerCommunicationsMessageId." + this.messageId;
        }

		/// <summary>
		/// Hashes the id string so that instances equal under Equals share a hash code.
		/// </summary>
		public override int GetHashCode()
		{
            return this.messageId.GetHashCode();
		}
		
		/// <summary>
		/// Compares by id string rather than by reference. A null, or an object of another type,
		/// gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
            var other = obj as DebuggerCommunicationsMessageId;
		    return other != null && this.messageId == other.messageId;
		}

        /// <summary>
        /// Explicit interface members are reachable only through a MessageId reference, not on this
        /// class directly.
        /// </summary>
        string MessageId.IdInResourceBaseName	{ get { return messageId; } }

		/// <summary>
		/// Same base name for every instance; only the id within it varies.
		/// </summary>
		string MessageId.ResourcesBaseName		{ get { return "ServiceStudio.ServerCommunications.API.Services.Debugger.Generated.DebuggerCommunicationsMessageIdResources.Generated"; } }

		/// <summary>
		/// Matching is exact and case-sensitive. "Debugger_Exception" returns the shared
		/// Debugger_Exception field, while "debugger_exception", an unknown id or null falls
		/// through to null.
		/// </summary>
		public static DebuggerCommunicationsMessageId Parse(string messageId)
		{
			switch (messageId)
			{
				case "Debugger_OpenInBrowser": return Debugger_OpenInBrowser;
				case "Debugger_IsRunning": return Debugger_IsRunning;
				case "Debugger_NotInDebugMode": return Debugger_NotInDebugMode;
				case "Debugger_PublishRequired": return Debugger_PublishRequired;
				case "Debugger_InternalServerError": return Debugger_InternalServerError;
				case "Debugger_CommunicationError": return Debugger_CommunicationError;
				case "Debugger_UpgradeRequired": return Debugger_UpgradeRequired;
				case "Debugger_SessionEnded": return Debugger_SessionEnded;
				case "Debugger_RestartedBecauseOfRedeploy_SuspendedThreads": return Debugger_RestartedBecauseOfRedeploy_SuspendedThreads;
				case "Debugger_RestartedBecauseOfRedeploy_NoSuspendedThreads": return Debugger_RestartedBecauseOfRedeploy_NoSuspendedThreads;
				case "Debugger_WrongUserForPTA": return Debugger_WrongUserForPTA;
				case "Debugger_Exception": return Debugger_Exception;
				case "Debugger_CannotJoinSession": return Debugger_CannotJoinSession;
				case "Debugger_WrongServerVersion": return Debugger_WrongServerVersion;
				case "Debugger_ProducerNoDebugPermission": return Debugger_ProducerNoDebugPermission;
				case "Debugger_ConsumerNoDebugPermission": return Debugger_ConsumerNoDebugPermission;
				case "Debugger_ESpaceDifferent_PTA": return Debugger_ESpaceDifferent_PTA;
				case "Debugger_ESpaceDifferent_PublicArea": return Debugger_ESpaceDifferent_PublicArea;
				case "Debugger_UnknownThreadForRunTo": return Debugger_UnknownThreadForRunTo;
				case "Debugger_VarUnavailable": return Debugger_VarUnavailable;
				case "Debugger_VarViewerUnavailable": return Debugger_VarViewerUnavailable;
			}
			// Unknown ids give null rather than an exception.
			return null;
		}
	}
}
