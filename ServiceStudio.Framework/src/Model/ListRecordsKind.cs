/*
 * Lists the collections that a list records widget keeps as children in its kind's metadata. The
 * single member is an iterator with no stored state, so each enumeration yields the same three
 * entries in the same order.
 */
using BridaNia.Model.Expressions;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace ServiceStudio.Model{
public static partial class WebWidgets {

public sealed partial class ListRecords : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidget , ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget {

    
    
    public sealed partial class Kind : AbstractTopLevelWidgetKind<ListRecords.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind {

        /// <summary>
        /// Starts with the shared metadata collection from the non-reference widget base; the other
        /// two entries are declared on ListRecords itself, with child widgets placed before
        /// extended properties.
        /// </summary>
        internal static IEnumerable<CollectionMetadata> ChildRelatedWidgetsCollectionMetadata {
            get {
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return ListRecords.ChildWidgetsCollectionMetadata;
                yield return ListRecords.ExtendedPropertiesCollectionMetadata;
            }
        }

    }

}

}
}
