namespace BridaNia.RuntimeCommon {

    public static class MessageTypeExtensions {

        /// <summary>
        /// The tools' message type for a message type: errors, warnings and successes keep their
        /// kind, everything else is information.
        /// </summary>
        public static HEMessageType ToHEMessageType(this MessageType type) {
            switch (type) {
                case MessageType.Error: return HEMessageType.Error;
                case MessageType.Warning: return HEMessageType.Warning;
                case MessageType.Success: return HEMessageType.OK;
                default: return HEMessageType.Info;
            }
        }
    }
}
