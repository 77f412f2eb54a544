/*
 * Narrows the screens a picker offers for an eSpace's splash screen, on top of the rules of the
 * base DestinationPropertyDescriptor. For an ESpace owner it also hides the current default
 * screen, web external sites and reference web screens.
 */
using System;

using ServiceStudio.Model.Interfaces;

using NRNodes = ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.NewRuntime;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Splash screen choice for an eSpace; the chosen default screen, external sites and reference
    /// screens are excluded, keeping the two screens distinct.
    /// </summary>
    public class SplashScreenPropertyDescriptor<ObjectType, PropType>: DestinationPropertyDescriptor<ObjectType, PropType>
        where ObjectType: AbstractObject, IObjectWithDestinationProperty
        where PropType : class, IDestination
    {
        public SplashScreenPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, PropType> propertyGetter, Action<ObjectType, PropType> propertySetter, Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter) : base (info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        public override bool ExcludeFromPicker(IObject obj, IObject value)
        {
            // The base exclusion is combined with OR, so anything the base hides stays hidden, and
            // the screen already set as default screen is not offered as splash screen.
            if (obj is ESpace esp)
                return base.ExcludeFromPicker(obj, value) || esp.DefaultScreen == value || value is NRNodes.WebExternalSite || value is ReferenceWebScreen;

            // Any other owner uses the base exclusion alone.
            return base.ExcludeFromPicker(obj, value);
        }
    }
}
