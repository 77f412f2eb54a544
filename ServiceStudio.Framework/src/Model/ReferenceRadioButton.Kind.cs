/*
 * Declares which properties the reference radio button kind exposes, as descriptor and metadata
 * pairs returned by an overridden getter. Each pair is built by calling WithMetadata on a
 * descriptor with its matching metadata, so the base kind receives both together.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceRadioButton
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordKind<WebWidgets.ReferenceRadioButton.Kind>
            {
                /// <summary>
                /// Written as an iterator, so every enumeration reruns the body and calls
                /// WithMetadata anew; pairs come out in the order listed.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Custom style uses the descriptor and metadata shared on AbstractWidget,
                        // while every later entry uses members of ReferenceRadioButton.
                        yield return AbstractWidget.CustomStylePropertyDescriptor.WithMetadata(AbstractWidget.CustomStylePropertyMetadata);
                        yield return WebWidgets.ReferenceRadioButton.WidthPropertyDescriptor.WithMetadata(WebWidgets.ReferenceRadioButton.WidthPropertyMetadata);
                        yield return WebWidgets.ReferenceRadioButton.MarginLeftPropertyDescriptor.WithMetadata(WebWidgets.ReferenceRadioButton.MarginLeftPropertyMetadata);
                        yield return WebWidgets.ReferenceRadioButton.MarginTopPropertyDescriptor.WithMetadata(WebWidgets.ReferenceRadioButton.MarginTopPropertyMetadata);
                        yield return WebWidgets.ReferenceRadioButton.EffectiveWidthPropertyDescriptor.WithMetadata(WebWidgets.ReferenceRadioButton.EffectiveWidthPropertyMetadata);
                        yield return WebWidgets.ReferenceRadioButton.EffectiveMarginLeftPropertyDescriptor.WithMetadata(WebWidgets.ReferenceRadioButton.EffectiveMarginLeftPropertyMetadata);
                    }
                }
            }
        }
    }
}
