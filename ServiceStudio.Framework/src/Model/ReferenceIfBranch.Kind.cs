/*
 * Gives the kind for a referenced If branch a per-parent-kind property list that holds only the
 * custom style property.
 */
using static global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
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
        public sealed partial class ReferenceIfBranch : AbstractReferenceServerWebWidget, WebWidgetInterfaces.IIfBranch
        {
    
            public sealed partial class Kind : AbstractReferenceServerWebWidgetKind<Kind>
            {

                /// <summary>
                /// Overrides the base list with a single yielded pair, so any loop over this
                /// property, like the ones in the sibling kinds' constructors, sees only custom
                /// style.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertiesPerParentKind {
                    get {
                        // The cast types the pair with the base descriptor class, so it fits the
                        // enumerable's element type.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
}
