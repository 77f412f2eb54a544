/*
 * Property whose value is held as an expression. It keeps a separate runtime type, reads the
 * stored value back as an IExpression, and turns off validation at both levels.
 */
using BridaNia.Model.Plugins;
using IExpressionProperty = BridaNia.Model.Plugins.Model.IExpressionProperty;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class ExpressionProperty<T> : Property<T>, IExpressionProperty
    {
        public ExpressionProperty(string name, string displayName, PropertyType runtimeType,
            string description = "", T defaultValue = default(T), bool mandatory = false, string group = "", bool shownInProperties = true, 
            bool affectsPreview = false, ModelFeature modelFeature = null) :
            base(name, displayName, description, defaultValue, mandatory, group, shownInProperties, false, affectsPreview, modelFeature)
        {
            RuntimeType = runtimeType;
        }

        /// <summary>
        /// Set only by the constructor; UnderlyingType always reports Expression whatever this
        /// holds.
        /// </summary>
        public PropertyType RuntimeType { get; private set; }

        public override PropertyType UnderlyingType
        {
            get { return PropertyType.Expression; }
        }

        /// <summary>
        /// The as cast gives null whenever the stored value is not an IExpression.
        /// </summary>
        public IExpression GetExpression(ICustomObject obj)
        {
            return InnerGetValue(obj) as IExpression;
        }

        /// <summary>
        /// Falls back to an empty string when there is no expression or its DisplayValue is null.
        /// </summary>
        public string GetExpressionValue(ICustomObject obj)
        {
            return GetExpression(obj)?.DisplayValue ?? string.Empty;
        }

        /// <summary>
        /// Passes the raw string to InnerSetValue.
        /// </summary>
        public void SetValue(ICustomObject obj, string value)
        {
            InnerSetValue(obj, value);
        }

        public override void ValidateValue(object value, ICustomObject parent, IValidationMessageCreator messageCreator)
        {
            // do nothing
        }

        /// <summary>
        /// Sealed, so subclasses cannot add typed validation through this hook either.
        /// </summary>
        protected sealed override void InnerValidateValue(T value, ICustomObject parent, IValidationMessageCreator messageCreator)
        {
            // Do nothing
        }
    }
}
