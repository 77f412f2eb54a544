/*
 * Picks a syntax validator for a property from its PropertyTypeForSyntax. JavaScript test and
 * action implementation properties share the JavaScript validator, and JSON properties get the
 * JSON validator.
 */
namespace ServiceStudio.Presenter.LanguageValidators
{
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.MetaModel.Enumerations;

    public static class LanguageValidatorHelper
    {
        public static ILanguageValidator? GetDefaultValidator(PropertyDescriptor? property)
        {
            if (property is null)
                return null;

            PropertyType propertyType = property.PropertyTypeForSyntax;

            switch (propertyType)
            {
                case PropertyType.JavascriptTest:
                case PropertyType.ActionImplementation:
                    return JavaScriptValidator.Instance;

                case PropertyType.JSON:
                    return JsonValidator.Instance;

                // A null property, or any other property type, returns null, which means no syntax
                // check applies.
                default:
                    return null;
            }
        }
    }
}
