/*
 * Describes a byte-array icon property for objects with a customizable icon. Instead of the bytes,
 * it shows one of two labels, chosen by whether the object's Image is empty. Predefined values
 * exist only for ESpace objects: they are the non-empty images of its CustomClients, each named
 * after its client and previewed with that client's default icon. Null converts to the model
 * whatever the base accepts, and predefined values are always shown with icons.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public sealed class IconPropertyDescriptor<ObjectType> : PropertyDescriptor<ObjectType, byte[]>, IIconPropertyDescriptor
        where ObjectType : IObjectWithCustomizableIcon
    {
        public IconPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, byte[]> propertyGetter, Action<ObjectType, byte[]> propertySetter,
            string emptyIconValue = "Default Icon", string withIconValue = "Custom Icon")
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
            // These two labels are the whole text representation of the property.
            EmptyIconValue = emptyIconValue;
            WithIconValue = withIconValue;
        }

        public string EmptyIconValue { get; }

        public string WithIconValue { get; }

        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        protected override string InnerGetStringRepresentation(ObjectType obj, byte[] propValue,
            global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            // Reads obj.Image rather than propValue, so the label reflects the object's current
            // image whatever value is passed in.
            if (CollectionsExtensions.IsEmpty(obj.Image))
            {
                return EmptyIconValue;
            }
            else
            {
                return WithIconValue;
            }
        }

        protected override Icon GetIconForValue(byte[] propValue)
        {
            return new Icon(propValue, base.GetIconForValue(propValue));
        }

        protected override bool CanConvertToModel(ObjectType obj, object propValue)
        {
            // Null is accepted before consulting the base conversion check.
            return propValue == null || base.CanConvertToModel(obj, propValue);
        }

        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj)
        {
            return true;
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(
            ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // Offers the non-empty images of other providers as presets, labelled with the owner's
            // name; the preview icon falls back to the owner's default icon (GetIconForValue).
            foreach (var otherObj1 in GetOtherIconProviders(obj))
            {
                var iconOfOwner = ((IObject)otherObj1).AsAbstractObject;
                yield return new PredefinedValue(iconOfOwner.Name, GetIconForValue(otherObj1.Image, otherObj1), otherObj1.Image);
            }
        }

        private IEnumerable<IObjectWithCustomizableIcon> GetOtherIconProviders(ObjectType obj)
        {
            // The cast goes through object because the generic ObjectType cannot be cast straight
            // to the ESpace class.
            if (obj is ESpace)
            {
                // Clients with an empty image are dropped, so every preset carries image bytes.
                return ((ESpace)(object)obj).CustomClients.Cast<IObjectWithCustomizableIcon>()
                    .Where(otherObj => !CollectionsExtensions.IsEmpty(otherObj.Image));
            }
            else
            {
                return Enumerable.Empty<IObjectWithCustomizableIcon>();
            }
        }

        public override bool ShowIconsOnPredefinedValues(IObject obj)
        {
            return true;
        }

        public PropertyDescriptor AsPropertyDescriptor => this;

        private Icon GetIconForValue(byte[] propValue, IObjectWithCustomizableIcon obj)
        {
            // we want the owner defaultIcon, since it is just a preview image of the icon values.
            return new Icon(propValue, ((IObject)obj).AsAbstractObject.DefaultIcon);
        }
    }
}
