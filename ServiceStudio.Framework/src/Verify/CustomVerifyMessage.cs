/*
 * A verification message that also carries a help URL. Each constructor checks that message and
 * detail are non-empty and stores the URL. It then writes a trace log entry, keyed by the object's
 * identifier, that records every constructor argument. The two constructors differ only in whether
 * the base message is tied to a property descriptor.
 */
using ServiceStudio.Common.Observability;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Verify
{
    public class CustomVerifyMessage : VerifyMessage
    {
        /// <summary>
        /// Unlike message and detail, this is stored without any check, so it may be null or empty.
        /// </summary>
        private readonly string helpUrl;

        public CustomVerifyMessage(IObject obj, VerifyMessageId messageId, string message, string detail, string helpUrl)
            : base(obj, messageId, message, detail)
        {
            // Message and detail must be non-empty; this check runs after the base constructor has
            // already used them.
            message.AndCheckNotEmpty();
            detail.AndCheckNotEmpty();
            this.helpUrl = helpUrl;
            LogCustomVerifyMessageInformation(obj, messageId, message, detail, helpUrl);

        }

        /// <summary>
        /// Same steps as the first constructor, but the property descriptor is also passed to the
        /// base.
        /// </summary>
        public CustomVerifyMessage(IObject obj, PropertyDescriptor property, VerifyMessageId messageId, string message,
            string detail, string helpUrl)
            : base(obj, property, messageId, message, detail)
        {
            message.AndCheckNotEmpty();
            detail.AndCheckNotEmpty();
            this.helpUrl = helpUrl;
            LogCustomVerifyMessageInformation(obj, messageId, message, detail, helpUrl);
        }
        
        private void LogCustomVerifyMessageInformation(IObject obj, VerifyMessageId messageId,
            string message, string detail, string helpUrl)
        {
            // The cast assumes every verified object also has an identifier. The parameter list is
            // built only when the logger calls the delegate.
            VerifyMessageLogger.Log(LogLevel.Trace, $"CustomVerifyMessage Constructor ({((ServiceStudio.WeakReferences.IObjectWithIdentifier)obj).Id})",
                () =>
                {
                    // Each constructor argument is recorded under its parameter name.
                    var parameters = new TelemetryParameters();
                    parameters.Add("obj", obj);
                    parameters.Add("verifyMessageId", messageId);
                    parameters.Add("message", message);
                    parameters.Add("detail", detail);
                    parameters.Add("helpUrl", helpUrl);

                    return parameters;
                }
            );
        }

        /// <summary>
        /// Read-only, since it is set once by either constructor.
        /// </summary>
        public string HelpUrl => this.helpUrl;
    }
}
