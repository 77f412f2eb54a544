/*
 * Builds view PropertyValue objects from raw values: overloads for object, string, bool and int,
 * one taking an explicit System.Type and one a plugin PropertyType, plus text normalization.
 */
using ServiceStudio.View;

internal interface IPropertyValueFactory
{
    string NormalizeText(string text);
    PropertyValue CreatePropertyValue(object value);
    PropertyValue CreatePropertyValue(string value);
    PropertyValue CreatePropertyValue(bool value);
    PropertyValue CreatePropertyValue(int value);
    PropertyValue CreatePropertyValue(
    object value, System.Type type);
    PropertyValue CreateTypedPropertyValue(object value, BridaNia.Model.Plugins.PropertyType propertyType);
    PropertyValue CreateTextPropertyValue(string text);
}
