/*
 * Describes a theme property whose value is a web block referred to by name, and offers as
 * predefined choices only the blocks that Commands.Menu.IsFullMenu accepts. The three constructors
 * take getters and setters typed to ITheme, to AbstractTheme or to NewRuntime.AbstractTheme. The
 * last two wrap each delegate in a lambda that casts the incoming ITheme to that concrete theme
 * type before calling it.
 */
using System;

using ServiceStudio.Model.Interfaces;
using Commands = ServiceStudio.Commands;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using Model = ServiceStudio.Model;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class MenuWebBlockPropertyDescriptor<PropType>:ReferedByNamePropertyDescriptor<ServiceStudio.Model.Interfaces.ITheme, PropType> where PropType : class, ServiceStudio.Model.Interfaces.IWebBlock
    {
        public MenuWebBlockPropertyDescriptor(PropertyDescriptorInfo info, Func<ServiceStudio.Model.Interfaces.ITheme, PropertyMetadata> metadataGetter, Func<ServiceStudio.Model.Interfaces.ITheme, PropType> propertyGetter, Action<ServiceStudio.Model.Interfaces.ITheme, PropType> propertySetter, Func<ServiceStudio.Model.Interfaces.ITheme, PreviousValue> previousValueGetter, Action<ServiceStudio.Model.Interfaces.ITheme, PreviousValue> previousValueSetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        /// <summary>
        /// Each lambda casts the ITheme it receives, so using this descriptor on a theme that is
        /// not an AbstractTheme throws InvalidCastException on the first get or set.
        /// </summary>
        public MenuWebBlockPropertyDescriptor(PropertyDescriptorInfo info, Func<AbstractTheme, PropertyMetadata> metadataGetter, Func<AbstractTheme, PropType> propertyGetter, Action<AbstractTheme, PropType> propertySetter, Func<AbstractTheme, PreviousValue> previousValueGetter, Action<AbstractTheme, PreviousValue> previousValueSetter):
            base(info, (i) => { return metadataGetter((AbstractTheme)i); }, (i) => { return propertyGetter((AbstractTheme)i); }, (i, w) => { propertySetter((AbstractTheme)i, w); }, (i) => { return previousValueGetter((AbstractTheme)i); }, (i, pv) => { previousValueSetter((AbstractTheme)i, pv); }) {
        }

        public MenuWebBlockPropertyDescriptor(PropertyDescriptorInfo info, Func<ServiceStudio.Model.NewRuntime.AbstractTheme, PropertyMetadata> metadataGetter, Func<ServiceStudio.Model.NewRuntime.AbstractTheme, PropType> propertyGetter, Action<ServiceStudio.Model.NewRuntime.AbstractTheme, PropType> propertySetter, Func<ServiceStudio.Model.NewRuntime.AbstractTheme, PreviousValue> previousValueGetter, Action<ServiceStudio.Model.NewRuntime.AbstractTheme, PreviousValue> previousValueSetter):
            base(info, (i) => { return metadataGetter((ServiceStudio.Model.NewRuntime.AbstractTheme)i); }, (i) => { return propertyGetter((ServiceStudio.Model.NewRuntime.AbstractTheme)i); }, (i, w) => { propertySetter((ServiceStudio.Model.NewRuntime.AbstractTheme)i, w); }, (i) => { return previousValueGetter((ServiceStudio.Model.NewRuntime.AbstractTheme)i); }, (i, pv) => { previousValueSetter((ServiceStudio.Model.NewRuntime.AbstractTheme)i, pv); }) {
        }

        /// <summary>
        /// The theme is ignored here, and a block stays in the predefined list only when IsFullMenu
        /// returns true for it.
        /// </summary>
        protected override bool ExcludeFromPredefinedValues(ITheme obj, PropType value) {
            return !Commands.Menu.IsFullMenu(value);
        }
    }
}
