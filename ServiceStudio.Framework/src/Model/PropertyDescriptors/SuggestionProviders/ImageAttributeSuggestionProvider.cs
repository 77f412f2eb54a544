using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.PropertyDescriptors.SuggestionProviders {
    /// <summary>
    /// This is the suggestion provider for the Image Widget's Attribute property in Service Studio's Properties Panel.
    /// This class is used in order to filter which property should be shown whenever the user wants to link an image to an attribute
    /// of a bigger entity. This class can also be expanded and used to provide actual name suggestions in Service Studio.
    /// </summary>
    public sealed class ImageAttributeSuggestionProvider :
        AutoRegistrySuggestionProvider<ImageAttributeSuggestionProvider, WebWidgets.Image, PropertyDescriptor> {
        protected override bool AppliesTo(WebWidgets.Image obj, PropertyDescriptor prop) {
            // This should apply to our Image Widget's Attribute Property
            return prop == WebWidgets.Image.AttributePropertyDescriptor;
        }

        /// <summary>
        /// No values are added beyond the filtered default suggestions.
        /// </summary>
        protected override bool HasExtraPredefinedValues(WebWidgets.Image obj, PropertyDescriptor prop) {
            return false;
        }

        protected override IEnumerable<PropertyDescriptor.PredefinedValue>
            GetPredefinedValues(WebWidgets.Image obj, PropertyDescriptor prop, System.Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions) {

            // Non-attribute values pass through unchanged; only entity attributes whose underlying
            // type is text are kept.
            return getDefaultSuggestions().Where(pv => pv.Object is not AbstractEntityAttribute aea || aea.AttributeType.UnderlyingType == TypeKind.Text);
        }
    }
}
