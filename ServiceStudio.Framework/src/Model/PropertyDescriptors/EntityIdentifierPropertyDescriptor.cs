/*
 * Picks an entity's identifier attribute. It accepts only attributes that are not the tenant id,
 * have a type, and have an underlying type of Integer, LongInteger, Text, Email, PhoneNumber or
 * URL. On a static entity, replacing a different, existing identifier that was auto-number shows a
 * StaticEntityAutoNumberLost message naming the old attribute. The base SetValue then stores the
 * value in every case, so the message warns but never blocks the change.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using System;

namespace ServiceStudio.Model.PropertyDescriptors {

    public class EntityIdentifierPropertyDescriptor<EntityType, AttributeType> : EntityAttributePropertyDescriptor<EntityType, AttributeType>
        where EntityType : AbstractEntity, IReferer
        where AttributeType : AbstractEntityAttribute {

        public EntityIdentifierPropertyDescriptor(PropertyDescriptorInfo info, Func<EntityType, PropertyMetadata> metadataGetter,
                                          Func<EntityType, AttributeType> propertyGetter, Action<EntityType, AttributeType> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter) {
        }

        protected override bool InnerIsValid(EntityType obj, AttributeType value) {
            // The null check on Type comes before any UnderlyingType read, and && keeps that
            // order.
            return !value.IsTenantIdAttribute && value.Type != null
                && (value.Type.UnderlyingType == TypeKind.Integer
                || value.Type.UnderlyingType == TypeKind.LongInteger
                || value.Type.UnderlyingType == TypeKind.Text
                || value.Type.UnderlyingType == TypeKind.Email
                || value.Type.UnderlyingType == TypeKind.PhoneNumber
                || value.Type.UnderlyingType == TypeKind.URL);
        }

        protected override CommandResult SetValue(EntityType obj, AttributeType propValue) {
            if (obj.IsStaticEntity) {
                var previousValue = GetValue(obj);

                // No need to run `IsAutoNumber` when the new value being set is the same PK as before.
                // This guarantees we only get the View model when the value really changes
                if (previousValue is not null && previousValue != propValue && previousValue.GetIsAutoNumber()) {
                    // The message is routed to the aggregator of the entity's own ESpace and names
                    // the previous identifier by its display name.
                    var aggregatorPresenter = Runtime.Instance.GetAggregator(obj.OwnerESpace);
                    Runtime.Instance.ShowMessage(aggregatorPresenter, ModelMessageId.StaticEntityAutoNumberLost, previousValue.DisplayName);
                }
            }

            return base.SetValue(obj, propValue);
        }

    }
}
