namespace ServiceStudio.Plugin.DataManipulationSmartAssistant
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using BridaNia.Internal.Db;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using System.Collections.Concurrent;

    /// <summary>
    /// A message identifier whose equality and hash depend only on the id string, so separate
    /// instances with the same id compare equal.
    /// </summary>
    public sealed class PluginMessageId: MessageId
    {
        private readonly string messageId;

        /// <summary>
        /// Gets the message ID without the class name prefix.
        /// </summary>
        public String Id { get { return this.messageId; } }

        private PluginMessageId(string messageId)
        {
            this.messageId = messageId;
        }

        /// <summary>
        /// Returns a string that represents the current message ID.
        /// </summary>
        /// <returns>A string that represents the current message ID.</returns>
        public override String ToString()
        {
            // For example, DataModelTooLarge prints as "PluginMessageId.DataModelTooLarge".
            return "PluginMessageId." + this.messageId;
        }

        /// <summary>
        /// Calculates the hash code of the message base ID.
        /// </summary>
        /// <returns>An hash code for the message base ID.</returns>
        public override Int32 GetHashCode()
        {
            return this.messageId.GetHashCode();
        }

        /// <summary>
        /// Determines whether this instance of PluginMessageId and a specified object, which must also be a PluginMessageId,
        /// have the same base id.
        /// </summary>
        /// <param name="obj">An object to compare to this instance.</param>
        /// <returns>true if obj.Id equals the base id of this instance; otherwise, false.</returns>
        public override Boolean Equals(Object obj)
        {
            var messageId = obj as PluginMessageId;
            return (messageId != null && this.messageId == messageId.messageId);
        }

        #pragma warning disable
        #region Private Members
        String MessageId.IdInResourceBaseName { get { return messageId; } }
        /// <summary>
        /// The resource base name must match the embedded resources file, or message text lookups
        /// will fail.
        /// </summary>
        String MessageId.ResourcesBaseName { get { return "ServiceStudio.Plugin.DataManipulationSmartAssistant.CodeGeneration.Generated.PluginMessageIdResources.Generated"; } }
        #endregion
        #pragma warning restore

        #region Class Messages
        public static readonly PluginMessageId DataModelTooLarge = new PluginMessageId ("DataModelTooLarge");
        public static readonly PluginMessageId NoSuggestionsForSingleWordSentence = new PluginMessageId ("NoSuggestionsForSingleWordSentence");
        #endregion

        /// <summary>
        /// This method returns the instance of the PluginMessageId to the given message id.
        /// </summary>
        /// <param name="messageId">Message id.</param>
        /// <returns>The instance of the PluginMessageId to the given message id.</returns> 
        public static PluginMessageId Parse(string messageId)
        {
            // An id with no known case gives null, not an exception, so callers must check the
            // result.
            switch (messageId) {
            case "DataModelTooLarge":
                return DataModelTooLarge;
            case "NoSuggestionsForSingleWordSentence":
                return NoSuggestionsForSingleWordSentence;
            default:
                return null;
            }
        }
    }
}
