/*
 * Lets an optional integer property take null, an empty string, an int or a numeric string. Null
 * and the empty string both mean no value. Ints go through the base conversion, and any other
 * string must parse as an integer with the shared integer format provider. CanConvertToModel
 * screens the input before ConvertToModel converts it. The min and max checks skip an unset value
 * and pass a set one to IntegerPropertyValidator.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Verify;
using System;
using System.Globalization;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class NullableIntegerPropertyDescriptor<ObjectType> : PropertyDescriptor<ObjectType, int?>
        where ObjectType : AbstractObject
    {
        public NullableIntegerPropertyDescriptor(PropertyDescriptorInfo info,
                                                Func<ObjectType, PropertyMetadata> metadataGetter,
                                                Func<ObjectType, int?> propertyGetter,
                                                Action<ObjectType, int?> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override bool CanConvertToModel(ObjectType obj, object propValue)
        {
            // Both null and the empty string are accepted because ConvertToModel maps them to
            // null, meaning the property is unset.
            if (propValue == null || propValue.Equals(string.Empty))
            {
                return true;
            }

            // A boxed int? that holds a value boxes as a plain int, and one without a value boxes
            // as null, which the check above already catches.
            if ((propValue is int) || (propValue is int?))
            {
                return true;
            }

            string value = propValue as string;
            // Any other type, such as a boxed long, is rejected. Under NumberStyles.Integer, " -12
            // " parses, but "12.5" and "1,000" do not.
            return value != null && Int32.TryParse(value, NumberStyles.Integer, Constants.IntegerFormatProvider, out int result);
        }

        /// <summary>
        /// Expects input that CanConvertToModel accepted. A non-numeric string would make
        /// Int32.Parse throw.
        /// </summary>
        protected override int? ConvertToModel(ObjectType obj, object propValue)
        {
            if ((propValue is int) || (propValue is int?))
            {
                return base.ConvertToModel(obj, propValue);
            }

            if (propValue == null || propValue.Equals(string.Empty))
            {
                return null;
            }

            // This Parse overload uses NumberStyles.Integer, the same style CanConvertToModel
            // checked with, so any string accepted there parses here.
            return Int32.Parse((string)propValue, Constants.IntegerFormatProvider);
        }        

        public void ValidateMinValue(ObjectType obj, int minValue, Action<VerifyMessage> addMessage)
        {
            // An unset value is never reported as out of range.
            int? value = GetValue(obj);
            if (value.HasValue)
            {
                IntegerPropertyValidator.ValidateMinValue(obj, this, minValue, value.Value, addMessage);
            }
        }

        public void ValidateMaxValue(ObjectType obj, int minValue, Action<VerifyMessage> addMessage)
        {
            int? value = GetValue(obj);
            if (value.HasValue)
            {
                IntegerPropertyValidator.ValidateMaxValue(obj, this, minValue, value.Value, addMessage);
            }
        }

        public override bool HasInlineEditing
        {
            get
            {
                return true;
            }
        }
    }
}
