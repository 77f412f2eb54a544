/*
 * Adapts a verification message to the model API's validation message interface. Id, text, details
 * and hidden state are read from the wrapped message on every access. The runtime message type is
 * folded into three validation types, and that derived type decides whether the hidden flag may be
 * set.
 */
using BridaNia.Model;
using ServiceStudio.Model;
using ServiceStudio.Verify;

namespace ServiceStudio.Framework.ModelAPI.V1
{
    public class ValidationMessage : IValidationMessage
    {
        private readonly VerifyMessage msg;

        internal ValidationMessage(VerifyMessage msg)
        {
            this.msg = msg;
        }

        public string Id
        {
            get { return msg.Id; }
        }

        public ValidationMessageType Type
        {
            get
            {
                return ConvertMessageType(msg.Type);
            }
        }

        public string Message
        {
            get { return msg.MessageDefinition.Message; }
        }

        public string Detail
        {
            get { return msg.MessageDefinition.Detail; }
        }

        public string InContextDetail
        {
            get { return msg.MessageDefinition.InContextDetail; }
        }

        public bool Hidden
        {
            get { return msg.IsHidden; }
            set 
            {
                // A request to hide a message whose converted type is Verification is ignored
                // without any error. Setting Hidden to false is always applied.
                if (value && Type == ValidationMessageType.Verification)
                    return; //it should only be possible to make validation messages hidden
                msg.IsHidden = value;
            }
        }
        public IObjectSignature Owner
        {
            // Owner is null when the message names no object or when the lookup finds none.
            get { return msg.ObjectIdentifier?.TryGetAbstractObject(); }
        }

        /// <summary>
        /// Warning, Information and any unlisted type all end up as Verification, so none of them
        /// can be hidden through the Hidden setter.
        /// </summary>
        private static ValidationMessageType ConvertMessageType(BridaNia.RuntimeCommon.MessageType type)
        {
            switch (type)
            {
                case BridaNia.RuntimeCommon.MessageType.BugReport:
                case BridaNia.RuntimeCommon.MessageType.Fatal:
                    return ValidationMessageType.BugReport;

                case BridaNia.RuntimeCommon.MessageType.Error:
                case BridaNia.RuntimeCommon.MessageType.Exception:
                case BridaNia.RuntimeCommon.MessageType.Critical:
                    return ValidationMessageType.Error;

                case BridaNia.RuntimeCommon.MessageType.Warning:
                case BridaNia.RuntimeCommon.MessageType.Information:
                    return ValidationMessageType.Verification;

                default:
                    return ValidationMessageType.Verification;
            }
        }

        /// <summary>
        /// Returns the wrapped message's own text, so it matches how that message formats itself
        /// elsewhere.
        /// </summary>
        public override string ToString()
        {
            return msg.ToString();
        }
    }
}
