/*
 * Gives the if branch widget's kind its property list, which holds only the custom style property
 * declared on AbstractWidget.
 */
namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class IfBranch
        {
            public sealed partial class Kind : AbstractSMSWidgetKind<SMSWidgets.IfBranch.Kind>
            {
                /// <summary>
                /// An iterator yielding a single pair, so the branch lists no property of its own
                /// beyond the style one.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyMetadata {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
}
