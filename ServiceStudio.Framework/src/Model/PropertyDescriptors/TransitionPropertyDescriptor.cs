/*
 * Describes an enum property for a transition type and narrows the transition choices offered to
 * the user. When the object's destination is the module's PreviousScreen, the base enum list is
 * returned in full. Otherwise, the entry whose text matches the Previous transition's display name
 * is dropped. Reading and writing the value go through the delegates passed to the base
 * constructor.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    using ServiceStudio.Model.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model.Implementation.Enumerations;

    public class TransitionPropertyDescriptor<ObjectType> : EnumPropertyDescriptor<ObjectType, BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance>
        where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
    {
        public TransitionPropertyDescriptor(PropertyDescriptorInfo info,
                                            Func<ObjectType, PropertyMetadata> metadataGetter,
                                            Func<ObjectType, BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance> propertyGetter,
                                            Action<ObjectType, BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        /// <summary>
        /// True only when the object has a destination property pointing at the module's
        /// PreviousScreen.
        /// </summary>
        private bool IsTargetDestinationPreviousScreen(ObjectType obj)
        {
            // Objects without a destination property fall through to false, so they are never
            // offered the Previous choice.
            if (obj is IObjectWithDestinationProperty)
            {
                var objectWithDestination = ((IObjectWithDestinationProperty)obj);
                // The destination is read through the property's own descriptor, so it arrives as
                // a plain object and is compared with PreviousScreen by reference.
                object destination = objectWithDestination.DestinationProperty.AsPropertyDescriptor.GetValue(obj);
                if(destination == obj.AsAbstractObject.OwnerESpace.PreviousScreen)
                {
                    return true;
                }
            }

            return false;
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            var predefinedValues = base.GetPredefinedValuesIgnoringProviders(obj, context);
            if(IsTargetDestinationPreviousScreen(obj))
            {
                return predefinedValues;                
            }
            // The Previous transition is offered only for links going to the previous screen;
            // matching is by display name.
            return predefinedValues.Where(t => t.StringRepresentation != TransitionTypeWithInheritance.Previous.DisplayName());
        }
    }
}
