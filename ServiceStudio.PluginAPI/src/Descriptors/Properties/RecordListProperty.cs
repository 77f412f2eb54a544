/*
 * Describes a property that takes an expression yielding a record list. It is shown by the
 * expression's display text and rejected when it points at the owning object or at a widget.
 */
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Properties
{
    public class RecordListProperty : Property<IExpression>
    {
        public RecordListProperty(string name, string displayName, string description = "", bool mandatory = false, string group = "", bool shownInProperties = true, bool affectsPreview = false, ModelFeature modelFeature = null) : base(name, displayName, description, null, mandatory, group, shownInProperties, false, affectsPreview, modelFeature) { }

        public override PropertyType UnderlyingType => PropertyType.SourceRecordList;

        protected override string InnerGetStringRepresentation(ICustomObject obj, IExpression propValue)
        {
            // A missing expression shows as an empty string rather than null.
            if (propValue == null)
                return string.Empty;
            return propValue.DisplayValue;
        }
        /// <summary>
        /// Stores the raw string as the value, bypassing the typed setter.
        /// </summary>
        public void SetValue(ICustomObject obj, string value)
        {
            InnerSetValue(obj, value);
        }

        protected override void InnerValidateValue(IExpression value, ICustomObject parent, IValidationMessageCreator messageCreator)
        {
            if (value != null)
            {
                IModelObject referencedElement = value.GetReferencedObject();
                // Reference equality with the parent, or any IWidget target, adds the
                // invalid-usage message; a null referenced object passes both tests.
                if (ReferenceEquals(referencedElement, parent) || referencedElement is IWidget)
                {
                    messageCreator.CreateInvalidPropertyUsageValidationMessage();
                }
            }
            base.InnerValidateValue(value, parent, messageCreator);
        }
    }
}
