/*
 * Validates an entity attribute picked for one of the entity's own properties, with the entity as
 * the root of the predefined values and no editors shown. The rule depends on the descriptor's
 * Name. Label and OrderBy accept an attribute whose type casts implicitly to Text without a cast
 * error, IsActive needs exactly the Boolean type, and any other name throws.
 */
using ServiceStudio.Model.Interfaces;
using System;

namespace ServiceStudio.Model.PropertyDescriptors {

    public class EntityAttributePropertyDescriptor<EntityType, AttributeType> : ModelObjectPropertyDescriptor<EntityType, AttributeType>
        where EntityType : AbstractEntity, IReferer
        where AttributeType : AbstractEntityAttribute {

        public EntityAttributePropertyDescriptor(PropertyDescriptorInfo info, Func<EntityType, PropertyMetadata> metadataGetter,
                                         Func<EntityType, AttributeType> propertyGetter, Action<EntityType, AttributeType> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter) {
        }

        public override AbstractObject GetPredefinedValuesRoot(EntityType obj) {
            return obj;
        }

        public override bool ShowEditors(IObject obj) {
            return false;
        }

        protected override bool InnerIsValid(EntityType obj, AttributeType value) {
            if (Name == "Label" || Name == "OrderBy") {
                return AbstractType.ImplicitCasting(BasicTypes.GetTextType(obj.OwnerESpace), value.Type) != TypeCastResult.CastError;
            }
            else if (Name == "IsActive") {
                return value.Type == BasicTypes.GetBooleanType(obj.OwnerESpace);
            }
            // Reached only when the descriptor carries a property name that neither branch above
            // handles.
            throw new InvalidOperationException();
        }
    }
}
