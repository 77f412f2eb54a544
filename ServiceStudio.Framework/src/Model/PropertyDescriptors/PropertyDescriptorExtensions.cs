/*
 * Extension helpers for property descriptors. They tell style properties (theme class or extended
 * style) apart from other properties, pair a descriptor with its metadata, and match objects
 * against a recorded previous name. For custom widgets of either widget family, they find the
 * first custom property that is a style property and return it wrapped as a descriptor.
 */
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using NRWebWidgetInterfaces = ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using WebWidgetInterfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model.PropertyDescriptors {
    public static class PropertyDescriptorExtensions {
        /// <summary>
        /// A null descriptor yields false rather than throwing.
        /// </summary>
        public static bool IsStylePropertyDescriptor(this PropertyDescriptor prop) => prop != null && prop.PropertyType.IsStyleProperty();

        public static bool IsStyleProperty(this PropertyType propType) => propType.IsOneOf(PropertyType.ThemeClass, PropertyType.ExtendedStyle);

        /// <summary>
        /// The descriptor paired with the metadata of its property, as kinds list their properties.
        /// </summary>
        public static Pair<PropertyDescriptor, PropertyMetadata> Pair(this PropertyDescriptor prop, PropertyMetadata metadata) =>
            BridaNia.RuntimeCommon.Pair.Create(prop, metadata);

        /// <summary>
        /// Whether the object is the one a previous value recorded: model names compare without case.
        /// </summary>
        public static bool IsMatchingPreviousValue(this IReferedByName referedObj, PreviousValue previousValue) =>
            previousValue != null && referedObj.AsAbstractObject.Name.EqualsIgnoreCase(previousValue.PreviousName);

        /// <summary>
        /// The cast to ICustomObject throws InvalidCastException for a widget that does not
        /// implement it. Both widget families share GetStyleProperty through that cast.
        /// </summary>
        public static PropertyDescriptor GetCustomWidgetStyleProperty(this WebWidgetInterfaces.ICustomWidget widget) => ((ICustomObject)widget).GetStyleProperty();

        public static PropertyDescriptor GetCustomWidgetStyleProperty(this NRWebWidgetInterfaces.ICustomWidget widget) => ((ICustomObject)widget).GetStyleProperty();

        private static PropertyDescriptor GetStyleProperty(this ICustomObject customObj) {
            // Only the first style property found is used. Custom properties after it are ignored,
            // even if they are style properties too.
            var styleProp = customObj.GetCustomProperties().FirstOrDefault(p => p.PropertyType.IsStyleProperty());

            // Returns null when the custom object has no style property. Otherwise it wraps that
            // property with its effective-value descriptor.
            return styleProp == null
                       ? null
                       : new CustomPropertyWrapperPropertyDescriptor((CustomProperty) styleProp, styleProp.EffectiveValuePropertyDescriptor);
        }
    }
}
