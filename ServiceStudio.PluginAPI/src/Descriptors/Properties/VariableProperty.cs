/*
 * Describes a property that names a variable and lists the property types it accepts. The stored
 * value can be a string or an expression, and no validation runs on it.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class VariableProperty : Property<string>
    {
        public VariableProperty(string name, string displayName, IEnumerable<PropertyType> supportedTypes, string description = "", bool mandatory = false, string group = "", bool shownInProperties = true, bool affectsPreview = false, ModelFeature modelFeature = null) : base(name, displayName, description, null, mandatory, group, shownInProperties, false, affectsPreview, modelFeature)
        {
            this.SupportedTypes = supportedTypes;
        }

        public override PropertyType UnderlyingType => PropertyType.Variable;

        public IEnumerable<PropertyType> SupportedTypes { get; private set; }

        protected override string InnerGetStringRepresentation(ICustomObject obj, string propValue)
        {
            return propValue;
        }

        /// <summary>
        /// Returns null when the stored value is not an IExpression, such as a plain string.
        /// </summary>
        public IExpression GetExpression(ICustomObject obj)
        {
            return this.InnerGetValue(obj) as IExpression;
        }

        /// <summary>
        /// Overriding the base here skips its cast to string, which would throw for a stored
        /// expression; the sealed inner method keeps subclasses from adding checks.
        /// </summary>
        public override void ValidateValue(object value, ICustomObject parent, IValidationMessageCreator messageCreator) { }
        protected sealed override void InnerValidateValue(string value, ICustomObject parent, IValidationMessageCreator messageCreator) { }
    }
}
