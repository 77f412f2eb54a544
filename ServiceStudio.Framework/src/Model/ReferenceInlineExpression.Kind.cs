/*
 * Defines the kind for a referenced inline expression widget. Its private constructor registers
 * the extended properties collection metadata and then loops over the properties listed per parent
 * kind, a list this kind leaves empty.
 */
using System.Collections.Generic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceInlineExpression : AbstractReferenceTopLevelWidget, IInlineExpression
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                private Kind()
                    : base("ReferenceInlineExpression", RenderKind.Web)
                {
                    RegisterExtendedPropertiesCollectionMetadata(ExtendedPropertiesCollectionMetadata, false);
                    // PropertiesPerParentKind yields nothing, so this loop registers no property
                    // unless the override below is changed to yield pairs.
                    foreach (Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata> prop in PropertiesPerParentKind)
                        Register(prop.Left, prop.Right, false, true);
                }

                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertiesPerParentKind {
                    get {
                        // yield break gives an empty sequence rather than null, so callers can
                        // enumerate it without a null check.
                        yield break;
                    }
                }
            }
        }
    }
}
