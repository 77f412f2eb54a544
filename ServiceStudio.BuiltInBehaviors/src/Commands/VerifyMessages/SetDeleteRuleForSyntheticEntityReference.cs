/*
 * Quick fix for the message about an attribute that references a synthetic entity. It sets the
 * attribute's delete rule to Ignore and returns a result that selects the delete rule property, so
 * the changed value is shown.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Commands.VerifyMessages;

[Command(InteractionType.VerifyMessageContextMenu, DisplayName = "Set Delete Rule to 'Ignore'")]
public sealed class SetDeleteRuleForSyntheticEntityReference : VerifyMessageCommand<SetDeleteRuleForSyntheticEntityReference, AbstractEntityAttribute>
{
    protected override ServiceStudio.Verify.VerifyMessageId VerifyMessageId => ServiceStudio.Verify.VerifyMessageId.InvalidAttribute_BadReferenceToSyntheticEntity;

    protected override CommandResult InnerExecute(AbstractEntityAttribute obj)
    {
        obj.DeleteRule = DeleteRule.Ignore;
        return CommandResult.Select(obj, AbstractEntityAttribute.DeleteRulePropertyDescriptor);
    }
}
