/*
 * Narrows the screens a picker offers for an eSpace's default screen, on top of the rules of the
 * base DestinationPropertyDescriptor. For an ESpace owner it also hides the current splash screen,
 * web external sites and reference web screens.
 */
using System;

using ServiceStudio.Model.Interfaces;

using NRNodes = ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.NewRuntime;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Default screen choice for an eSpace; the chosen splash screen, external sites and reference
    /// screens are excluded from the picker.
    /// </summary>
    public class DefaultScreenPropertyDescriptor<ObjectType, PropType>: DestinationPropertyDescriptor<ObjectType, PropType>
        where ObjectType: AbstractObject, IObjectWithDestinationProperty
        where PropType : class, IDestination
    {
        public DefaultScreenPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, PropType> propertyGetter, Action<ObjectType, PropType> propertySetter, Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter) : base (info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        public override bool ExcludeFromPicker(IObject obj, IObject value)
        {
            // The base exclusion is combined with OR, so anything the base hides stays hidden, and
            // the screen already set as splash screen is not offered here.
            if (obj is ESpace esp)
                return base.ExcludeFromPicker(obj, value) || esp.SplashScreen == value || value is NRNodes.WebExternalSite || value is ReferenceWebScreen;

            // Owners that are not an ESpace get only the base rule.
            return base.ExcludeFromPicker(obj, value);
        }
    }
}
