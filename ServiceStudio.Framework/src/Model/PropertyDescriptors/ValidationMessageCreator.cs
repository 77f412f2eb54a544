/*
 * Builds verification messages for one model object, and optionally one of its properties, for
 * plugins through IValidationMessageCreator. Each Create method builds a message with the object,
 * the descriptor when there is one, a message id and text parameters. It passes the message to a
 * wrapped callback, which drops messages that the object's verify cache already holds. The integer
 * range checks hand the same wrapped callback to IntegerPropertyValidator, so their messages are
 * filtered the same way.
 */
using System.Linq;
using System;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.PropertyDescriptors{
    public partial class ValidationMessageCreator : IValidationMessageCreator{
        private AbstractObject obj;
        private PropertyDescriptor descriptor;
        private Action<VerifyMessage> addMessage;

        /// <summary>
        /// Creates the instance without a descriptor. The methods that read descriptor.Name or
        /// GetDisplayName need the other constructor, because here they would throw
        /// NullReferenceException.
        /// </summary>
        public ValidationMessageCreator(AbstractObject obj, Action<VerifyMessage> addMessageFunc) : this(obj, null, addMessageFunc) {}

        public ValidationMessageCreator(AbstractObject obj, PropertyDescriptor descriptor, Action<VerifyMessage> addMessageFunc){
            this.obj = obj;
            this.descriptor = descriptor;

            // A message counts as a duplicate when its id, object identifier and parameter
            // sequence all match a cached message. When a descriptor is set, the cached message's
            // property names must also contain the descriptor's name. Without a descriptor, the
            // property is not compared.
            this.addMessage = v => {
                if (!obj.VerifyCache.Messages.Any(msg => msg.MessageId == v.MessageId
                                                      && msg.ObjectIdentifier == v.ObjectIdentifier
                                                      && msg.MessageParameters.SequenceEqual(v.MessageParameters)
                                                      && (descriptor == null || msg.PropertyNames.Contains(descriptor.Name))))
                    addMessageFunc(v);
            };
        }

        public void CreateErrorMessage(string message, string detail, string helpUrl) {
            // With no descriptor, the message is attached to the object only. Otherwise it is also
            // tied to the property.
            if (descriptor == null){
                this.addMessage(new CustomVerifyMessage(this.obj, VerifyMessageId.CustomObjectError, message, detail, helpUrl));
                return;
            }

            this.addMessage(new CustomVerifyMessage(this.obj, descriptor, VerifyMessageId.CustomObjectError, message, detail, helpUrl));
        }

        public void CreateWarningMessage(string message, string detail, string helpUrl) {
            if (descriptor == null){
                this.addMessage(new CustomVerifyMessage(this.obj, VerifyMessageId.CustomObjectWarning, message, detail, helpUrl));
                return;
            }

            this.addMessage(new CustomVerifyMessage(this.obj, descriptor, VerifyMessageId.CustomObjectWarning, message, detail, helpUrl));
        }


        public void CreateIntegerMinValueValidationMessage(int actualValue, int minValue){
            IntegerPropertyValidator.ValidateMinValue(this.obj, this.descriptor, minValue, actualValue, this.addMessage);
        }

        public void CreateIntegerMaxValueValidationMessage(int actualValue, int maxValue){
            IntegerPropertyValidator.ValidateMaxValue(this.obj, this.descriptor, maxValue, actualValue, this.addMessage);
        }

        public void CreateCssSelectorValidationMessage(string invalidStyleName){
            addMessage(new(this.obj, this.descriptor, VerifyMessageId.InvalidCSSStyle, invalidStyleName, this.descriptor.GetDisplayName(this.obj)));
        }


        public void CreateInvalidPropertyUsageValidationMessage(){
            addMessage(new(this.obj, this.descriptor, VerifyMessageId.InvalidPropertyValue_WrongWidgetUse, this.descriptor.GetDisplayName(this.obj)));
        }

        public void CreateInvalidTypesMessage(TypeKind expectedType, IType actualType) {
            // The type kind is mapped to the eSpace's basic type, then reported through the IType
            // overload.
            this.CreateInvalidTypesMessage(this.obj.OwnerESpace.GetBasicTypeForUnderlyingType(expectedType.AsTypeKind()), actualType);
        }

        public void CreateInvalidTypesMessage(IType expectedType, IType actualType) {
            // A null expected or actual type is shown as an empty display name instead of
            // throwing.
            var expectedTypeDisplayName = expectedType == null ? string.Empty : expectedType.AsAbstractType().DisplayName;
            var actualTypeDisplayName = actualType == null ? string.Empty : actualType.AsAbstractType().DisplayName;
            this.addMessage(new(this.obj, this.descriptor, VerifyMessageId.ExpressionInvalidVariableType, expectedTypeDisplayName, actualTypeDisplayName));
        }

        public void CreateMandatoryMessageCoherenceSuggestion(string widgetName, string entityName, string attributeName){
            addMessage(new(this.obj, this.descriptor, VerifyMessageId.InputMandatoryMismatch, widgetName, entityName, attributeName));
        }

        public void CreateMaxLengthCoherenceSuggestion(string widgetName, int maxLength, string entityName, string attributeName, int attrLength){
            // The lengths are turned into strings because message parameters are strings. The
            // parameter order is widget name, max length, entity, attribute, attribute length.
            addMessage(new(this.obj, this.descriptor, VerifyMessageId.InputMaxLengthMismatch_Input, widgetName, maxLength.ToString(), entityName,
                            attributeName, attrLength.ToString()));
        }

        public void CreateWidgetWithoutContentWarning(string widgetName) {
            // This message and the error below are attached to the object only, never to the
            // descriptor. They differ only in message id.
            addMessage(new(this.obj, VerifyMessageId.MissingWidgetContent, widgetName));
        }

        public void CreateWidgetWithoutContentError(string widgetName) {
            addMessage(new(this.obj, VerifyMessageId.NoWidgetContent, widgetName));
        }

        public void CreateIsMandatoryPropertyMessage() {
            // The parameters are the descriptor's internal name and the object's name, not display
            // names.
            addMessage(new(this.obj, this.descriptor, VerifyMessageId.InvalidPropertyValue_Units, this.descriptor.Name, this.obj.Name));
        }
    }
}
