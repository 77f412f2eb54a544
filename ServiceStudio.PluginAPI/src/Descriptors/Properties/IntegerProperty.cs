/*
 * Declares an optional whole-number property whose value, when set, must lie in an inclusive
 * range. Verification reports at most one range message per value. The text form uses invariant
 * digits, with an empty string for an unset value.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    /// <summary>
    /// Whole-number property limited to [MinValue, MaxValue]; a value outside the range is
    /// reported when the object is verified.
    /// </summary>
    public class IntegerProperty : Property<int?>
    {
        /// <summary>
        /// Inclusive bounds; the defaults int.MinValue and int.MaxValue let every int pass.
        /// </summary>
        public readonly int MinValue;
        public readonly int MaxValue;

        public IntegerProperty(string name, string displayName, string description = "", bool mandatory = false, string group = "",
            int? defaultValue = null, int minValue = int.MinValue, int maxValue = int.MaxValue, bool shownInProperties = true,
            bool affectsPreview = false, ModelFeature modelFeature = null)
            : base(name, displayName, description, defaultValue, mandatory, group, shownInProperties, false, affectsPreview, modelFeature)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public override PropertyType UnderlyingType => PropertyType.Integer;

        protected override void InnerValidateValue(int? value, ICustomObject parent, IValidationMessageCreator messageCreator)
        {
            // An unset value (null) leaves the host's default in force and is not checked.
            if (value == null)
            {
                return;
            }
            // The minimum is tested first, so a value gets one message at most: with range [1,
            // 10], 0 gets the minimum message and 11 the maximum one.
            if (value < MinValue)
            {
                messageCreator.CreateIntegerMinValueValidationMessage(value.Value, MinValue);
            }
            else if (value > MaxValue)
            {
                messageCreator.CreateIntegerMaxValueValidationMessage(value.Value, MaxValue);
            }
        }

        protected override string InnerGetStringRepresentation(ICustomObject obj, int? propValue)
        {
            // Invariant culture keeps the digits and minus sign free of the user's locale, so -5
            // always gives "-5".
            return propValue?.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "";
        }
    }
}
