/*
 * Defines a fixed set of message identifiers for the plugin. Each identifier wraps one string key,
 * and the static fields below are the only instances. Equality and hashing depend on the key
 * alone. Parse maps a key back to its shared instance. Through the explicit MessageId members,
 * each key also serves as the entry name inside one fixed resources base name, which is how the
 * message text is found.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.TraditionalToReactive
    {
	public sealed class TraditionalToReactiveMessageId : MessageId
        {
        /// <summary>
        /// Set once in the constructor and never changed, so the hash and equality results stay
        /// stable for the object's lifetime.
        /// </summary>
        private readonly string messageId;

        public string Id { get { return this.messageId; } }

		/// <summary>
		/// The constructor is private, so no code outside this class can create new identifiers.
		/// The set stays limited to the fields declared below.
		/// </summary>
		private TraditionalToReactiveMessageId(string messageId)
			{
			this.messageId = messageId;
			}

        public override string ToString()
            { return "TraditionalToReactiveMessageId." + this.messageId; }

        public override int GetHashCode()
            { return this.messageId.GetHashCode(); }

        /// <summary>
        /// Any object that is not of this type, including null, compares unequal. Two instances are
        /// equal when their keys match exactly with case-sensitive string comparison.
        /// </summary>
        public override bool Equals(object obj)
            {
            TraditionalToReactiveMessageId messageId = obj as TraditionalToReactiveMessageId;
            return messageId != null && this.messageId == messageId.messageId;
            }

        /// <summary>
        /// The explicit implementation returns the raw key without the prefix that ToString adds.
        /// It is the entry name looked up in the resources below.
        /// </summary>
        string MessageId.IdInResourceBaseName { get { return this.messageId; } }

		/// <summary>
		/// All identifiers share this single resources base name.
		/// </summary>
		string MessageId.ResourcesBaseName { get { return "ServiceStudio.Plugin.TraditionalToReactive.Generated.TraditionalToReactiveMessageIdResources.Generated"; } }

		/// <summary>
		/// Each field's key is identical to its field name. Parse depends on that match.
		/// </summary>
		public static readonly TraditionalToReactiveMessageId TraditionalNotPreparedToReactive = new TraditionalToReactiveMessageId("TraditionalNotPreparedToReactive");
		public static readonly TraditionalToReactiveMessageId TraditionalEntitesPreparedToReactive = new TraditionalToReactiveMessageId("TraditionalEntitesPreparedToReactive");
		public static readonly TraditionalToReactiveMessageId TraditionalRolesPreparedToReactive = new TraditionalToReactiveMessageId("TraditionalRolesPreparedToReactive");
		public static readonly TraditionalToReactiveMessageId TraditionalProducersNotPreparedToReactive = new TraditionalToReactiveMessageId("TraditionalProducersNotPreparedToReactive");
		public static readonly TraditionalToReactiveMessageId SourceBlockNotFound = new TraditionalToReactiveMessageId("SourceBlockNotFound");
		public static readonly TraditionalToReactiveMessageId SourceScreenNotFound = new TraditionalToReactiveMessageId("SourceScreenNotFound");
		public static readonly TraditionalToReactiveMessageId MultipleOrNoScreenInClipboard = new TraditionalToReactiveMessageId("MultipleOrNoScreenInClipboard");
		public static readonly TraditionalToReactiveMessageId ModuleBridaNiaReactiveMigrationNotFound = new TraditionalToReactiveMessageId("ModuleBridaNiaReactiveMigrationNotFound");
		public static readonly TraditionalToReactiveMessageId ModuleBridaNiaReactiveMigrationOutdated = new TraditionalToReactiveMessageId("ModuleBridaNiaReactiveMigrationOutdated");
		public static readonly TraditionalToReactiveMessageId PublishBridaNiaReactiveMigrationFailed = new TraditionalToReactiveMessageId("PublishBridaNiaReactiveMigrationFailed");
		public static readonly TraditionalToReactiveMessageId ConvertToReactive_Confirm = new TraditionalToReactiveMessageId("ConvertToReactive_Confirm");

		/// <summary>
		/// Matching is exact and case-sensitive. A null or unknown key falls through to the default
		/// case and returns null, so callers must check the result.
		/// </summary>
		public static TraditionalToReactiveMessageId Parse(string messageId)
			{
			switch (messageId)
				{
				case "TraditionalNotPreparedToReactive":
					return TraditionalNotPreparedToReactive;
				case "TraditionalEntitesPreparedToReactive":
					return TraditionalEntitesPreparedToReactive;
				case "TraditionalRolesPreparedToReactive":
					return TraditionalRolesPreparedToReactive;
				case "TraditionalProducersNotPreparedToReactive":
					return TraditionalProducersNotPreparedToReactive;
				case "SourceBlockNotFound":
					return SourceBlockNotFound;
				case "SourceScreenNotFound":
					return SourceScreenNotFound;
				case "MultipleOrNoScreenInClipboard":
					return MultipleOrNoScreenInClipboard;
				case "ModuleBridaNiaReactiveMigrationNotFound":
					return ModuleBridaNiaReactiveMigrationNotFound;
				case "ModuleBridaNiaReactiveMigrationOutdated":
					return ModuleBridaNiaReactiveMigrationOutdated;
				case "PublishBridaNiaReactiveMigrationFailed":
					return PublishBridaNiaReactiveMigrationFailed;
				case "ConvertToReactive_Confirm":
					return ConvertToReactive_Confirm;
				default:
					return null;
				}
			}
		}
}
