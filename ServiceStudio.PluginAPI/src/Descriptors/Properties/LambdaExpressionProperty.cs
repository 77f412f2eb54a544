/*
 * Holds an expression-valued property that depends on another property and can require its
 * expression to point at a model object.
 */
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class LambdaExpressionProperty : Property<IExpression>
    {
        public LambdaExpressionProperty(string name, string displayName, Property dependency, IExpression defaultValue = null, string description = "", bool mandatory = false, string group = "", bool shownInProperties = true, bool affectsPreview = false, BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature = null, bool allowFreeText = true) : base(name, displayName, description, defaultValue, mandatory, group, shownInProperties, false, affectsPreview, modelFeature)
        {
            this.Dependency = dependency;
            this.AllowFreeText = allowFreeText;
        }

        public bool AllowFreeText { get; private set; }

        public override PropertyType UnderlyingType => PropertyType.LambdaExpression;

        /// <summary>
        /// Stores a raw string as the value, bypassing the typed IExpression setter.
        /// </summary>
        public void SetValue(ICustomObject obj, string value)
        {
            this.InnerSetValue(obj, value);
        }

        public override void ValidateValue(object value, ICustomObject parent, IValidationMessageCreator messageCreator)
        {
            // When free text is not allowed, an IExpression that references no object raises the
            // Invalid Expression error, with its caption looked up by that key; a value that is
            // not an expression skips this check because the as-cast yields null.
            if (!AllowFreeText)
            {
                var expression = value as IExpression;
                if (expression != null && expression.GetReferencedObject() == null)
                {
                    var core = "Invalid Expression";
                    string caption = DescriptorsConstants.VerifyMessage.Errors[core];
                    messageCreator.CreateErrorMessage(core, caption, null);
                }
            }

            // Base validation runs whether or not the error above was raised.
            base.ValidateValue(value, parent, messageCreator);
        }
    }
}
