/*
 * Defines the kind for the referenced email web block instance widget: its constructor hands the
 * kind name and web render kind to the base, then registers every pair from
 * PropertiesPerParentKind.
 */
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
        public sealed partial class ReferenceEmailWebBlockInstance : AbstractReferenceWebBlockInstance, IEmailWebBlockInstance
        {
            public sealed partial class Kind : AbstractReferenceWebBlockInstanceKind<Kind>
            {
                public Kind()
                    : base("ReferenceEmailWebBlockInstance", RenderKind.Web)
                {
                    // PropertiesPerParentKind is not overridden in this part, so the pairs come
                    // from the base kind; each one is registered with false then true.
                    foreach (Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata> prop in PropertiesPerParentKind)
                        Register(prop.Left, prop.Right, false, true);
                }
            }
        }
    }
}
