using System.Collections.Generic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Reference image widget. It carries extended properties plus style, margin and effective
        /// layout properties.
        /// </summary>
        public sealed partial class ReferenceImage : AbstractReferenceTopLevelWidget, IImage
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                private Kind()
                    : base("ReferenceImage", RenderKind.Web)
                {
                    // Extended properties are registered before the property loop runs, the same
                    // order CollectionsOnKind uses.
                    RegisterExtendedPropertiesCollectionMetadata(ExtendedPropertiesCollectionMetadata, false);
                    foreach (Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata> prop in PropertiesPerParentKind)
                        Register(prop.Left, prop.Right, false, true);
                }

                /// <summary>
                /// Registration follows the yield order below, from the custom style through the
                /// effective left margin, five pairs in total.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertiesPerParentKind {
                    get {
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        // These margin and effective-size descriptors are referenced without the
                        // AbstractWidget prefix, so they resolve through this kind's inheritance
                        // chain.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }
            }
        }
    }
}
