/*
 * Base for undo entries that set a boolean field on a verify message. Subclasses pass a getter and
 * a setter. ChangeValue changes the matching message if the object's cache is verified. If the
 * cache is not verified, it instead adds the held message to the hidden messages or removes it.
 */
using ServiceStudio.Model;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Linq;

namespace ServiceStudio.Undo
{
    internal abstract class VerifyMessageOperation : Operation
    {
        protected readonly ValueHolder<AbstractObject> obj;
        protected ValueHolder<VerifyMessage> msg;
        protected readonly Func<VerifyMessage, bool> fieldGetter;
        protected readonly Action<VerifyMessage, bool> fieldSetter;

        protected VerifyMessageOperation(AbstractObject obj, VerifyMessage msg, Func<VerifyMessage, bool> fieldGetter, Action<VerifyMessage, bool> fieldSetter)
        {
            this.obj = ValueHolderFactory<AbstractObject>.Create(obj);
            this.msg = ValueHolderFactory<VerifyMessage>.Create(msg);
            this.fieldGetter = fieldGetter;
            this.fieldSetter = fieldSetter;
        }

        protected void ChangeValue(bool newValue)
        {
            VerifyMessage holdedMessage = msg.GetValue();
            VerifyCache verifyCache = obj.GetValue().VerifyCache;

            if (verifyCache.IsVerified)
            {
                // Only a direct message that is == to the held one is changed; SingleOrDefault
                // throws if more than one matches and gives null if none does.
                VerifyMessage message = verifyCache.DirectMessages.SingleOrDefault(m => m == holdedMessage);
                if (message != null)
                    fieldSetter(message, newValue);
            }
            else
            {
                // For an unverified cache, true sets the field and then adds the message to the
                // hidden messages. False only removes it and leaves the field as it is.
                if (newValue)
                {
                    fieldSetter(holdedMessage, newValue);
                    verifyCache.InnerAddHiddenMessage(holdedMessage);
                }
                else
                    verifyCache.InnerRemoveHiddenMessage(holdedMessage);
            }
        }

        public override void Dispose()
        {
            //Nothing to do
        }
    }
}
