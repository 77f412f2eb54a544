/*
 * Describes which metadata collections the EmailLink kind reports, by overriding Collections from
 * AbstractTopLevelWidgetKind. The override is an iterator that yields four metadata objects in a
 * fixed order. Each object comes from an existing member rather than being created here.
 */
using System.Collections.Generic;
using System.IO;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using IWidget = BridaNia.Model.UI.IWidget;
using IWidgetKind = ServiceStudio.PluginAPI.Model.UI.IWidgetKind;
using IWidgetSignature = BridaNia.Model.UI.IWidgetSignature;
using IWebWidget = BridaNia.Model.UI.Web.Widgets.IWebWidget;
using IWebWidgetSignature = BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EmailLink : AbstractTopLevelWidget
        {
            public new sealed partial class Kind : AbstractTopLevelWidgetKind<EmailLink.Kind>
            {
                /// <summary>
                /// The four entries are produced lazily in the order of the yield statements, so
                /// reordering these lines changes the order every caller sees when it enumerates
                /// the result.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> Collections()
                {
                    // The metadata collection is taken from AbstractNonReferenceWidget rather than
                    // from this kind's own members.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }
        }
    }
}
