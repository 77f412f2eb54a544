/*
 * Defines the kind for a referenced If widget. Its private constructor first registers the
 * branches collection metadata and then registers each property listed per parent kind. Here that
 * list is only the custom style property.
 */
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
        public sealed partial class ReferenceIf : AbstractReferenceTopLevelWidget, IIf
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                private Kind()
                    : base("ReferenceIf", RenderKind.Web)
                {
                    // The branches metadata is registered before the loop, so it is in place
                    // before any property registration.
                    RegisterBranchesCollectionMetadata(BranchesCollectionMetadata, false);
                    foreach (Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata> prop in PropertiesPerParentKind)
                        Register(prop.Left, prop.Right, false, true);
                }

                /// <summary>
                /// This is an iterator, so each enumeration runs the getter again and yields one
                /// pair; the constructor loop therefore registers exactly one property.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertiesPerParentKind {
                    get {
                        // The cast makes Pair.Create infer the base descriptor type, so the pair
                        // matches the declared element type.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
}
