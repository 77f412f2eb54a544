/*
 * Exposes a getter and an optional setter delegate as a property descriptor over AbstractObject,
 * so a value that is not stored on any model object can still be shown and edited as a property.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class AdhocPropertyDescriptor<PropType> : PropertyDescriptor<AbstractObject, PropType>
    {
        /// <summary>
        /// Both lambdas ignore the object argument, so any target reads and writes through the same
        /// captured delegates; a missing setter makes writes do nothing and is also passed to
        /// PropertyDescriptorInfo as a flag.
        /// </summary>
        public AdhocPropertyDescriptor(string propertyName, PropertyType propertyType, System.Func<PropType> propertyGetter, System.Action<PropType> propertySetter = null)
            : base(new PropertyDescriptorInfo(propertyType, propertyName, propertyName, null, null, propertySetter == null, false, false, true, true, false, false, null, null), null, a => propertyGetter.Invoke(), (o, val) => propertySetter?.Invoke(val))
        {
        }
    }
}
