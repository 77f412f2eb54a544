/*
 * Turns an entity's Label, Is Active or Order By property suggestion into a new mandatory local
 * attribute of matching type. InnerAppliesTo limits the command to those three property
 * descriptors. InnerExecute then picks the name and basic type, creates the attribute on the
 * entity, stores it as that property's value and selects it.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.Properties {

  ///<summary>
  /// Create local attribute for special entity properties
  ///</summary>
  [Command(InteractionType.PropertySuggestions, Icon = "ServiceStudio.Framework/Images/EntityAttribute.ico")]
  public sealed class CreateAttributeFromEntityProperty : PropertyCommand<CreateAttributeFromEntityProperty, Entity> {

    protected override bool InnerAppliesTo(Entity obj, PropertyDescriptor prop) {
      // Descriptors are compared by reference, so only these three shared static instances
      // qualify.
      return prop == AbstractReferenceableEntity.LabelPropertyDescriptor ||
             prop == AbstractReferenceableEntity.IsActivePropertyDescriptor ||
             prop == AbstractReferenceableEntity.OrderByPropertyDescriptor;
    }

    protected override CommandResult InnerExecute(Entity obj, PropertyDescriptor prop, IPresenter targetPresenter) {
      string attrName;
      AbstractDatabaseType type;

      ESpace ownerESpace = obj.OwnerESpace;
      if (prop == AbstractReferenceableEntity.LabelPropertyDescriptor) {
        attrName = "Label";
        type = BasicTypes.GetTextType(ownerESpace);
      } else if (prop == AbstractReferenceableEntity.IsActivePropertyDescriptor) {
        attrName = "Is_Active";
        type = BasicTypes.GetBooleanType(ownerESpace);
      } else {
        attrName = "Order";
        type = BasicTypes.GetIntegerType(ownerESpace);
      }

      EntityAttribute attr = new EntityAttribute(obj, attrName) {
        Type = type,
        IsMandatory = true
      };

      // Stores the new attribute as the property's value, so the entity's Label, Is Active or
      // Order By now refers to it.
      prop.SetValue(obj, attr);

      return CommandResult.SelectNew(attr);
    }

    protected override string GetDisplayName(Entity obj, PropertyDescriptor prop) {
      // The same text is returned for all three properties, because only the attribute kind's
      // display name is used.
      return "New " + AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance.DisplayName;
    }
  }
}
