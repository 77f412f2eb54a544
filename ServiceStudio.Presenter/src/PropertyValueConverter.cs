/*
 * Turns arbitrary values into PropertyValue records, each tagged with a PropertyValueKind and
 * carrying its payload in valueText, valueBoolean or valueNumber. CreateTypedPropertyValue picks
 * the kind from a declared plugin property type and routes expression values through
 * SerializeString, which parses their preview text according to the expression's underlying type.
 * The CreatePropertyValue overloads pick the kind from the runtime .NET type instead. Every route
 * ends in the small Serialize helpers, and unmatched cases fall back to text. Image values also
 * have their bytes handed to the injected byte-array converter, the only state the class holds.
 */
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.View;
using System;
using PropertyType = BridaNia.Model.Plugins.PropertyType;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;

internal class PropertyValueConverter : IPropertyValueFactory
{
    private readonly IByteArrayConverter _propertyBinarySaver;

    public PropertyValueConverter(IByteArrayConverter propertySaver)
    {
        _propertyBinarySaver = propertySaver;
    }

    /// <summary>
    /// Lower-cases only the first character, culture-invariantly, so "Width" becomes "width"; input
    /// that StringUtils.IsEmpty rejects yields an empty string.
    /// </summary>
    public string NormalizeText(string name)
    {
        if (StringUtils.IsEmpty(name))
        {
            return string.Empty;
        }
        return name.Substring(0, 1).ToLowerInvariant() + name.Substring(1);
    }

    public PropertyValue CreateTypedPropertyValue(object value, PropertyType valueType)
    {
        // The switch runs on the converted enumeration value; cases that break instead of
        // returning drop to the empty-text result at the end.
        switch (valueType.AsPropertyType())
        {
            case BridaNia.MetaModel.Enumerations.PropertyType.Boolean:
                // Null maps to false, 0 or empty text; the casts assume any non-null value already
                // has the matching CLR type.
                return SerializeBool((value != null) && ((bool)value));
            case BridaNia.MetaModel.Enumerations.PropertyType.Integer:
                return SerializeInt((value == null) ? 0 : ((int)value));
            case BridaNia.MetaModel.Enumerations.PropertyType.Text:
            case BridaNia.MetaModel.Enumerations.PropertyType.PhoneNumber:
                return SerializeText((value == null) ? string.Empty : ((string)value));
            case BridaNia.MetaModel.Enumerations.PropertyType.Expression:
            case BridaNia.MetaModel.Enumerations.PropertyType.Condition:
                {
                    if (value is AbstractExpression abstractExpressionValue)
                    {
                        // A typed expression's preview text is parsed by its underlying type kind;
                        // an untyped one falls back to its display name as plain text.
                        if (abstractExpressionValue.Type != null)
                        {
                            return SerializeString(abstractExpressionValue.TryGetPreviewText(true), abstractExpressionValue.Type.UnderlyingType);
                        }
                        return SerializeString(abstractExpressionValue.DisplayName, TypeKind.Text);
                    }
                    else if (value is string stringValue)
                    {
                        return SerializeText(stringValue);
                    }
                    // Any other value, including null, leaves the switch and becomes empty text.
                    break;
                }
            case BridaNia.MetaModel.Enumerations.PropertyType.Enumeration:
                return new PropertyValue
                {
                    valueKind = PropertyValueKind.Enumeration,
                    valueText = (value?.GetType().IsValueType == true || value is string) ? value.ToString() : ""
                };
            case BridaNia.MetaModel.Enumerations.PropertyType.Image:
                {
                    // Compared against the original declared type, because the switch ran on the
                    // converted value; a mismatch breaks to the empty-text fallback.
                    if (valueType == PropertyType.Image)
                    {
                        string imageBinaryPath = null;
                        // Without binary content the result is still a FilePath kind, but with a
                        // null valueText. With content, the bytes are both turned into the path
                        // text and stored against the image object.
                        if (value is AbstractImage imageValue && imageValue.Binary != null)
                        {
                            imageBinaryPath = _propertyBinarySaver.ToStringFromBytes(imageValue.Binary);
                            _propertyBinarySaver.StoreBytes(imageValue, imageValue.Binary);
                        }
                        return new PropertyValue { valueKind = PropertyValueKind.FilePath, valueText = imageBinaryPath };
                    }

                    break;
                }
            case BridaNia.MetaModel.Enumerations.PropertyType.Guid:
                // The value argument is ignored; the result is always an empty GuidValue.
                return new PropertyValue { valueKind = PropertyValueKind.GuidValue, valueText = "" };
            case BridaNia.MetaModel.Enumerations.PropertyType.ScreenTemplateContent:
                // Carries only the kind, with no payload from the value argument.
                return new PropertyValue { valueKind = PropertyValueKind.ScreenTemplateContent };
        }
        return SerializeText("");
    }

    /// <summary>
    /// Failed parses keep the TryParse default of 0, so the text "abc" under Integer yields Number
    /// 0 rather than an error.
    /// </summary>
    private PropertyValue SerializeString(string value, TypeKind typeKind)
    {
        if (value == null)
        {
            return SerializeText("");
        }

        switch (typeKind)
        {
            case TypeKind.Boolean:
                {
                    // True only when the text matches the looked-up resource string, ignoring
                    // case; any other text is false.
                    bool newValueBool = StringUtils.EqualsIgnoreCase(value, StringResources.LookupString(185594));
                    return SerializeBool(newValueBool);
                }
            case TypeKind.Integer:
                {
                    int.TryParse(value, out int newValueInt);
                    return SerializeInt(newValueInt);
                }
            case TypeKind.Date:
            case TypeKind.Long:
                {
                    long.TryParse(value, out long newValueLong);
                    return SerializeLong(newValueLong);
                }
            // DateTime text is parsed as a double and stored as a plain Number, while Date shares
            // the long path above.
            case TypeKind.DateTime:
                {
                    double.TryParse(value, out double newValueNumber);
                    return SerializeDouble(newValueNumber);
                }
            default: return SerializeText(value);
        }
    }

    public PropertyValue CreatePropertyValue(object value)
    {
        // Null has no type, so it takes the TypeCode.Empty path and becomes empty text.
        return CreatePropertyValue(value, value?.GetType());
    }

    public PropertyValue CreatePropertyValue(object value, Type type)
    {
        // Only Boolean, Int32, Int64 and Double get typed kinds; other type codes, such as String
        // or Decimal, go through ToString() as text.
        System.TypeCode typeCode = type != null ? System.Type.GetTypeCode(type) : TypeCode.Empty;

        switch (typeCode)
        {
            case TypeCode.Boolean:
                return SerializeBool((value != null) && ((bool)value));
            case TypeCode.Int32:
                return SerializeInt((value == null) ? 0 : ((int)value));
            case TypeCode.Int64:
                return SerializeLong((value == null) ? 0 : ((long)value));
            case TypeCode.Double:
                return SerializeDouble((value == null) ? 0 : (double)value);
            default:
                return SerializeText((value != null) ? value.ToString() : string.Empty);
        }
    }

    public PropertyValue CreatePropertyValue(string value)
    {
        return SerializeText(value);
    }

    public PropertyValue CreatePropertyValue(bool value)
    {
        return SerializeBool(value);
    }

    public PropertyValue CreatePropertyValue(int value)
    {
        return SerializeInt(value);
    }

    /// <summary>
    /// Unlike CreatePropertyValue(string), this tags the text as a WidgetExpression rather than
    /// plain Text.
    /// </summary>
    public PropertyValue CreateTextPropertyValue(string value)
    {
        return new PropertyValue
        {
            valueKind = PropertyValueKind.WidgetExpression,
            valueText = value
        };
    }

    private static PropertyValue SerializeText(string value)
    {
        return new PropertyValue
        {
            valueKind = PropertyValueKind.Text,
            valueText = value
        };
    }

    private static PropertyValue SerializeBool(bool value)
    {
        return new PropertyValue
        {
            valueKind = PropertyValueKind.Boolean,
            valueBoolean = value
        };
    }

    private static PropertyValue SerializeInt(int value)
    {
        return new PropertyValue
        {
            valueKind = PropertyValueKind.Number,
            valueNumber = value
        };
    }

    /// <summary>
    /// Int, long and double all share the Number kind, so the kind alone does not tell which
    /// numeric type produced the value.
    /// </summary>
    private static PropertyValue SerializeLong(long value)
    {
        return new PropertyValue
        {
            valueKind = PropertyValueKind.Number,
            valueNumber = value
        };
    }

    /// <summary>
    /// Stores the DateTime's ToBinary() encoding, which also keeps its Kind, as the number.
    /// </summary>
    private static PropertyValue SerializeDateTime(DateTime value)
    {
        return new PropertyValue
        {
            valueKind = PropertyValueKind.DateTime,
            valueNumber = value.ToBinary()
        };
    }

    private static PropertyValue SerializeDouble(double value)
    {
        return new PropertyValue
        {
            valueKind = PropertyValueKind.Number,
            valueNumber = value
        };
    }
}
