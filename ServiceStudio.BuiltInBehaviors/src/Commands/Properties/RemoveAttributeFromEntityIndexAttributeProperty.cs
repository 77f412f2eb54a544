/*
 * Property suggestion that clears the attribute of an entity index entry. It applies only when the
 * property is the very AttributePropertyDescriptor instance, compared by reference. Executing it
 * sets that property to null through the descriptor and returns no result to select or open.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Properties;

namespace ServiceStudio.Commands.Properties
{
    [Command(InteractionType.PropertySuggestions, Icon = "ServiceStudio.Common/Images/Delete.ico", DisplayName = @"Remove from Index")]
    public sealed class RemoveAttributeFromEntityIndexAttributeProperty : PropertyCommand<RemoveAttributeFromEntityIndexAttributeProperty, EntityIndexAttribute>
    {
        protected override bool InnerAppliesTo(EntityIndexAttribute obj, PropertyDescriptor prop)
        {
            return ReferenceEquals(prop, EntityIndexAttribute.AttributePropertyDescriptor);
        }

        protected override CommandResult InnerExecute(EntityIndexAttribute obj, PropertyDescriptor prop, IPresenter targetPresenter)
        {
            prop.SetValue(obj, (object)null);
            return null;
        }
    }
}
