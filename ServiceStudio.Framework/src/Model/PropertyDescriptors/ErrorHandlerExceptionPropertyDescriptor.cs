/*
 * Describes the exception an error handler catches, reusing the base text but padding dropdown
 * entries by how deep each exception sits in its CustomViewParent chain, and listing those entries
 * without icons.
 */
using static global::ServiceStudio.Model.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Only the text and the icon setting are overridden here; everything else comes from the base
    /// model-object descriptor.
    /// </summary>
    public class ErrorHandlerExceptionPropertyDescriptor : ModelObjectPropertyDescriptor<ErrorHandler, AbstractException>
    {
        public ErrorHandlerExceptionPropertyDescriptor(PropertyDescriptorInfo info, Func<ErrorHandler, PropertyMetadata> metadataGetter,
                                                       Func<ErrorHandler, AbstractException> propertyGetter, Action<ErrorHandler, AbstractException> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override string InnerGetStringRepresentation(ErrorHandler obj, AbstractException propValue, global::ServiceStudio.PluginAPI.Model.IContext context,
            bool forPredefinedValue, bool withExtraInfo)
        {
            // The base text is built first, and padding is added only for predefined values, so
            // the property's own displayed value stays unindented.
            string result = base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
            if (forPredefinedValue)
            {
                // Indents each handler in the dropdown by its nesting depth: three spaces for each
                // CustomViewParent level, capped at nine spaces for three or more levels.
                if (propValue.CustomViewParent != null)
                {
                    if (propValue.CustomViewParent.CustomViewParent == null)
                    {
                        result = "   " + result;
                    }
                    else if (propValue.CustomViewParent.CustomViewParent.CustomViewParent == null)
                    {
                        result = "      " + result;
                    }
                    else
                    {

                        result = "         " + result;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Icons are switched off for every object, so the dropdown shows only the indented names.
        /// </summary>
        public override bool ShowIconsOnPredefinedValues(IObject obj)
        {
            return false;
        }
    }
}
