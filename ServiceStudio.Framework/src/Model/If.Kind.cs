/*
 * Lists the metadata collections reported by the If widget kind, overriding Collections from
 * AbstractTopLevelWidgetKind with an iterator that yields two existing metadata objects. Unlike
 * the EmailLink kind's override, this one yields no child widget, click or extended property
 * collections.
 */
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using IWidget = BridaNia.Model.UI.IWidget;
using IWidgetSignature = BridaNia.Model.UI.IWidgetSignature;
using IWebWidget = BridaNia.Model.UI.Web.Widgets.IWebWidget;
using IWebWidgetSignature = BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature;
using IIfWidget = BridaNia.Model.UI.Web.Widgets.IIfWidget;
using IIfWidgetSignature = BridaNia.Model.UI.Web.Widgets.IIfWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class If : AbstractTopLevelWidget
        {
            public new sealed partial class Kind : AbstractTopLevelWidgetKind<If.Kind>
            {
                /// <summary>
                /// Callers enumerating the result see the two entries in the order of the yield
                /// statements below.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> Collections()
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    // The branches metadata always comes second, after the shared metadata entry.
                    yield return BranchesCollectionMetadata;
                }
            }
        }
    }
}
