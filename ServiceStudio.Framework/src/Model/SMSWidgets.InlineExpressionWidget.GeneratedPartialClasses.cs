/*
 * Lists, for the inline expression widget kind, the properties it carries, each paired with its
 * metadata: the style property declared on AbstractWidget first, then the name, value and example
 * properties declared on the inline expression itself.
 */
namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class InlineExpression
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<SMSWidgets.InlineExpression.Kind>
            {
                /// <summary>
                /// As an iterator, each enumeration yields the same four pairs afresh and in this
                /// fixed order, so code that relies on position sees custom style first and example
                /// last.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyMetadata {
                    get {
                        // Casts the style descriptor to the base descriptor type so that it fits
                        // the pair's declared first type.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)SMSWidgets.InlineExpression.NamePropertyDescriptor, SMSWidgets.InlineExpression.NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)SMSWidgets.InlineExpression.ValuePropertyDescriptor, SMSWidgets.InlineExpression.ValuePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)SMSWidgets.InlineExpression.ExamplePropertyDescriptor, SMSWidgets.InlineExpression.ExamplePropertyMetadata);
                    }
                }
            }
        }
    }
}
