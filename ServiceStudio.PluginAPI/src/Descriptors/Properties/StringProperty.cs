/*
 * Describes a plain text property whose choices come from an optional delegate and whose display
 * text is the value itself. It also carries a format string and a read-only flag.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class StringProperty : Property<string>
    {
        private readonly PredefinedValuesDelegate getPredefinedValues;

        /// <summary>
        /// How the value is shown, as the plugin gives it (e.g. "#default#"); null when not given.
        /// </summary>
        public readonly string FormatString;
        public readonly bool IsReadOnly;

        /// <summary>
        /// Defaults differ from Property&lt;T&gt;: the default value is an empty string rather than
        /// null. Description comes before mandatory and group, and defaultValue comes after group.
        /// </summary>
        public StringProperty(string name, string displayName, PredefinedValuesDelegate getPredefinedValues = null, string description = "", bool mandatory = false, string group = "", string defaultValue = "", bool shownInProperties = true, bool isPassword = false, bool affectsPreview = false, ModelFeature modelFeature = null, string formatString = null, bool isReadOnly = false) : base(name, displayName, description, defaultValue, mandatory, group, shownInProperties, isPassword, affectsPreview, modelFeature)
        {
            this.getPredefinedValues = getPredefinedValues;
            FormatString = formatString;
            IsReadOnly = isReadOnly;
        }

        public override PropertyType UnderlyingType => PropertyType.String;

        protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
        {
            // Without a delegate there are no choices of its own, since the base returns an empty
            // sequence; Property<T> still appends the extra handlers' choices.
            if (getPredefinedValues == null)
            {
                return base.InnerGetPredefinedValues(parent);
            }
            return getPredefinedValues(parent);
        }

        protected override string InnerGetStringRepresentation(ICustomObject obj, string propValue)
        {
            return propValue;
        }
    }
}
