/*
 * Lists the collection metadata for the EditRecord widget kind. There are three entries: the
 * metadata collection shared by non-reference widgets, the extended properties collection shared
 * by tables, and the EditRecord's own rows collection. The sequence is produced lazily and rebuilt
 * on every enumeration.
 */
using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;

using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Scope;

using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;


using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.Properties;
using ServiceStudio.DragDrop;

using ITemplateCustomWidget = BridaNia.Model.UI.Web.Widgets.IEditRecordWidget;
using ITemplateCustomWidgetSignature = BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {

        public sealed partial class EditRecord : AbstractSingleRecordTable<EditRecord, EditRecord.Kind, IEditRecord, IEditRecordSignature>, IEditRecord {
            public sealed partial class Kind : AbstractSingleRecordTableKind<Kind> {

                /// <summary>
                /// Overrides the base list rather than extending it, so any collection the kind
                /// supports must be yielded here; one left out is not reported for this kind.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsMetadata {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return AbstractTable.ExtendedPropertiesCollectionMetadata;

                        // The rows collection comes last, after the two shared collections, and is
                        // the only entry specific to EditRecord.
                        yield return WebWidgets.EditRecord.RowsCollectionMetadata;
                    }
                }
            }
        }
    }
}
