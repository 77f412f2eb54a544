using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public static class MessageDefinitionExtensions
    {
        /// <summary>
        /// The same message with another help topic: a copy, since a message definition does not
        /// change once built (definitions from GetMessage may be shared).
        /// </summary>
        public static MessageDefinition WithHelpRef(this MessageDefinition message, int helpRef)
        {
            return new MessageDefinition(message.Id, message.Type, message.Message, message.Detail, message.ModelFeature, message.Description,
                message.Footer, message.ExtraInfo, helpRef, message.Submitable, message.Buttons, message.DefaultButton, message.CancelButton,
                message.RequiresLUV, message.InContextDetail);
        }
    }
}
