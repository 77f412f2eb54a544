/*
 * Offers a context-menu fix for the verify message about an invalid optional property value. The
 * fix sets the property to null and then selects the object and that property, under the label
 * "Set <property> to (None)".
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands;

[Command(InteractionType.ContextMenu)]
public class DeleteInvalidOptionalPropertyValue : VerifyMessageCommand<DeleteInvalidOptionalPropertyValue, AbstractObject>
{
    protected override VerifyMessageId VerifyMessageId =>
        VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious;

    protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, string[] parameters, IPresenter targetPresenter)
    {
        // Null is the value that the "(None)" wording of the display name refers to.
        prop.SetValue(obj, null);
        return CommandResult.Select(obj, prop);
    }

    protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop)
    {
        return "Set " + prop.GetDisplayName(obj) + " to (None)";
    }
}
