/*
 * Declares which collections the Kind for ReferenceCustomPlaceholderWidget exposes: a single child
 * widgets collection.
 */
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceServerWebWidget, ICustomPlaceholderWidget
        {
            public sealed partial class Kind : AbstractReferenceServerWebWidgetKind<Kind>
            {

                /// <summary>
                /// This overrides the base kind's Collections and never calls base.Collections. Its
                /// iterator yields exactly one item, ChildWidgetsCollectionMetadata, on every
                /// enumeration.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }
        }
    }
}
