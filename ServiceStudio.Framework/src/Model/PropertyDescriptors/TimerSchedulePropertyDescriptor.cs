/*
 * Describes a timer's string schedule property; it stores and reads values through the given
 * getter and setter, and only changes how one value is displayed.
 */
using System;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public sealed class TimerSchedulePropertyDescriptor : PropertyDescriptor<Timer, string>
    {
        public TimerSchedulePropertyDescriptor(PropertyDescriptorInfo info, Func<Timer, PropertyMetadata> metadataGetter,
            Func<Timer, string> propertyGetter, Action<Timer, string> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        #region Overrides of PropertyDescriptor<Timer,string>

        // Override the StringRepresentation to enable the display of property values with spaces in capited letters.
        protected override string InnerGetStringRepresentation(Timer obj, string propValue, global::ServiceStudio.PluginAPI.Model.IContext context,
            bool forPredefinedValue, bool withExtraInfo)
        {
            // Exact, case-sensitive string comparison, so only this spelling is rewritten; the
            // value held on the timer is left as it is.
            if (propValue == "WhenPublished")
            {
                return "When Published";
            }

            // Every other value, null included, gets the base class text unchanged.
            return base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        #endregion
    }
}
