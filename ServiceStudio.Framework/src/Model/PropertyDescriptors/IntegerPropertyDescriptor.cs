/*
 * Describes an int property with inline editing. It accepts ints, enums, and strings that parse as
 * integers under Constants.IntegerFormatProvider. Min and max checks are handed to
 * IntegerPropertyValidator with the current value.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using System;
using System.Globalization;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class IntegerPropertyDescriptor<ObjectType> : PropertyDescriptor<ObjectType, int> where ObjectType : AbstractObject
    {
        public IntegerPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, int> propertyGetter, Action<ObjectType, int> propertySetter)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override bool CanConvertToModel(ObjectType obj, object propValue)
        {
            // This check mirrors ConvertToModel. A string passes only if it parses with
            // NumberStyles.Integer and the same provider used by int.Parse below, so " 42 " is
            // accepted and "4.2" is rejected.
            return propValue is int ||
                (propValue is Enum) ||
                (propValue is string str && int.TryParse(str, NumberStyles.Integer, Constants.IntegerFormatProvider, out _));
        }

        protected override int ConvertToModel(ObjectType obj, object propValue)
        {
            if (propValue is int)
                return base.ConvertToModel(obj, propValue);
            if (propValue is Enum)
                return base.ConvertToModel(obj, (int)propValue);
            // Reached only for strings that CanConvertToModel already accepted.
            return int.Parse((string)propValue, Constants.IntegerFormatProvider);
        }

        public void ValidateMinValue(ObjectType obj, int minValue, Action<VerifyMessage> addMessage)
        {
            IntegerPropertyValidator.ValidateMinValue(obj, this, minValue, this.GetValue(obj), addMessage);
        }

        public void ValidateMaxValue(ObjectType obj, int minValue, Action<VerifyMessage> addMessage)
        {
            IntegerPropertyValidator.ValidateMaxValue(obj, this, minValue, this.GetValue(obj), addMessage);
        }

        public override bool HasInlineEditing => true;
    }
}
