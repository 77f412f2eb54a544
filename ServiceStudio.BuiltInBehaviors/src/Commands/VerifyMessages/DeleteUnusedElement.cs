/*
 * Generic context-menu delete for the family of unused-element messages. Any object flagged by one
 * of the listed message ids can be removed through the message-level InnerExecute. The command
 * uses the delete shortcuts and a label built from the object's kind.
 */
using System.Collections.Generic;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    [Command(InteractionType.ContextMenu, Icon = "ServiceStudio.Common/Images/Delete.ico")]
    public sealed class DeleteUnusedElement : VerifyMessageCommand<DeleteUnusedElement, AbstractObject>
    {
        public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
        {
            return mappings.DeleteShortcutKey;
        }

        public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
        {
            return mappings.DeleteAlternativeShortcutKey;
        }

        /// <summary>
        /// The object type is AbstractObject, so this id list is what scopes the command. Adding an
        /// id makes the delete option appear for that message.
        /// </summary>
        protected override IEnumerable<VerifyMessageId> VerifyMessageIds
        {
            get
            {
                yield return VerifyMessageId.UnusedElement;
                yield return VerifyMessageId.UnusedLink;
                yield return VerifyMessageId.UnusedArgument;
                yield return VerifyMessageId.UnusedCustomStructure;
                yield return VerifyMessageId.UnusedReferenceParameterArgument;
                yield return VerifyMessageId.UnusedOutcomeLink;
                yield return VerifyMessageId.UnusedAction;
                yield return VerifyMessageId.UnusedOnSkip;
                yield return VerifyMessageId.UnusedPlaceholderArgument;
                yield return VerifyMessageId.UnusedUserAction;
                yield return VerifyMessageId.UnusedScreenData;
                yield return VerifyMessageId.UnusedOnNotify;
                yield return VerifyMessageId.UnusedEventHandler;
                yield return VerifyMessageId.UnusedResource;
            }
        }

        protected override string GetDisplayName(AbstractObject obj)
        {
            // Example: 'Delete ' followed by whatever display name the object's kind returns for
            // it.
            return "Delete " + obj.AbstractObjectKind.GetDisplayName(obj);
        }

        protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter) 
        {
            // GetObject resolves the message's target and Delete removes it from the model.
            // Returning null asks for no new selection.
            GetObject(target).Delete();
            return null;
        }
    }
}
