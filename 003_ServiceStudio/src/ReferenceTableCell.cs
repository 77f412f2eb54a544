using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio
{
    namespace Model
    {
        public static partial class WebWidgets
        {
            public sealed partial class ReferenceTableCell : AbstractReferenceCellWithColumnAndRowSpan, IWidgetSignature, ITableCell, ILegacyWidgetWithFormatting, IHtmlElementWidget, IObjectWithExtendedProperties, IAbstractServerWebWidget, IServerWidget, IObjectWithWidgets
            {
            }
        }
    }

    namespace Model
    {
        public static partial class WebWidgets
        {
            public sealed partial class ReferenceTableCell : AbstractReferenceCellWithColumnAndRowSpan, IWidgetSignature, ITableCell, ILegacyWidgetWithFormatting, IHtmlElementWidget, IObjectWithExtendedProperties, IAbstractServerWebWidget, IServerWidget, IObjectWithWidgets
            {
                /// <summary>
                /// Child collections this cell exposes to the model, in the order they are yielded:
                /// text resources first, then the widgets placed inside the cell, then extended
                /// properties. Code that walks a cell's children by collection sees them in this
                /// order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Text resources come from AbstractObject rather than from the cell base
                        // types, so a cell carries its own translatable text alongside its child
                        // widgets.
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        // Extended properties are listed last here, while the Table Records kind
                        // lists its extended properties before its rows.
                        yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    }
                }
            }
        }
    }
}
