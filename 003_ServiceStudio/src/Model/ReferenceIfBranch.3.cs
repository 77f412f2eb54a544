using System.Collections.Generic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Reference branch of a conditional; it holds child widgets rather than further branches.
        /// </summary>
        public sealed partial class ReferenceIfBranch : AbstractReferenceServerWebWidget, IIfBranch
        {
    
            public sealed partial class Kind : AbstractReferenceServerWebWidgetKind<Kind>
            {
                private Kind()
                    : base("ReferenceIfBranch", RenderKind.Web)
                {
                    // The child widgets collection is registered first, then the custom style
                    // property, which keeps the same order as the other kinds here.
                    RegisterChildWidgetsCollectionMetadata(ChildWidgetsCollectionMetadata, false);
                    foreach (Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata> prop in PropertiesPerParentKind)
                        Register(prop.Left, prop.Right, false, true);
                }

                /// <summary>
                /// Kept in step with the constructor: the only collection listed is the one
                /// registered above.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsOnKind() {
                    yield return ChildWidgetsCollectionMetadata;
                }

                /// <summary>
                /// Only the custom style property is declared. Layout properties are not included,
                /// unlike on the image.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertiesPerParentKind {
                    get {
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
}
