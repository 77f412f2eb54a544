/*
 * Model-reference property that points to an image, reports its underlying type as ImageReference
 * and allows an element selector.
 */
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.PluginAPI.Model;
using System.Collections.Generic;
using BridaNia.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class ImageReferenceProperty : ModelReferenceProperty<IImageSignature>
    {
        /// <summary>
        /// Display text used for the empty choice.
        /// </summary>
        public const string NoneDisplayValue = "(None)";

        /// <summary>
        /// All arguments after the name and display name are passed on unchanged to
        /// ModelReferenceProperty; the default image may be null.
        /// </summary>
        public ImageReferenceProperty(string name, string displayName, IImageSignature defaultValue = null,
            string description = "", bool mandatory = false, string group = "", bool shownInProperties = true, bool affectsPreview = false, ModelFeature modelFeature = null)
            : base(name, displayName, defaultValue, description, mandatory, group, shownInProperties, affectsPreview, modelFeature) { }

        private static readonly PredefinedValue NonePredefinedValue = new PredefinedValue(null, NoneDisplayValue);

        private IEnumerable<PredefinedValue> ToEnumerable(PredefinedValue predValue)
        {
            yield return predValue;
        }

        /// <summary>
        /// Answers true for every instance.
        /// </summary>
        public override bool AllowsElementSelector { get { return true; } }
        public override PropertyType UnderlyingType { get { return PropertyType.ImageReference; } }
    }
}
