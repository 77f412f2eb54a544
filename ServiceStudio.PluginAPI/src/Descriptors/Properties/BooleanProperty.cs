/*
 * Boolean property for custom objects that offers two fixed choices labeled Yes and No and reports
 * its underlying type as Boolean.
 */
using System.Collections.Generic;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class BooleanProperty : Property<bool>
    {
        /// <summary>
        /// Shared by all instances and returned unchanged for any parent object.
        /// </summary>
        private static readonly IEnumerable<PredefinedValue> PredefinedValues =
            new[] { new PredefinedValue(true, "Yes"), new PredefinedValue(false, "No") };

        public BooleanProperty(string name, string displayName,
            string description = "", bool mandatory = false, string group = "", bool defaultValue = false, bool shownInProperties = true, 
            bool affectsPreview = false, ModelFeature modelFeature = null
            )
            : base(name, displayName, description, defaultValue, mandatory, group, shownInProperties, false, affectsPreview, modelFeature) { }


        public override PropertyType UnderlyingType { get { return PropertyType.Boolean; } }

        protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
        {
            return PredefinedValues;
        }

        /// <summary>
        /// bool.ToString gives "True" or "False", not the Yes/No labels used for the predefined
        /// values.
        /// </summary>
        protected override string InnerGetStringRepresentation(ICustomObject obj, bool propValue)
        {
            return propValue.ToString();
        }   
    }
}
