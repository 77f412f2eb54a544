/*
 * Declares the kind for the TableRecordsDataCell widget, whose only member overrides the property
 * metadata query to report nothing.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.RuntimeCommon;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using System.Collections.Generic;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Undo;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.Model;

    public static partial class WebWidgets
    {
        public sealed partial class TableRecordsDataCell : AbstractTableRecordsCell, ITableRecordsDataCell {

            #region Kind

            public sealed new partial class Kind : AbstractTableRecordsCellKind<Kind>
            {

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyMetadata()
                {
                    // The base implementation is not called, so this kind reports no property
                    // metadata at all and returns an empty sequence, not null.
                    yield break;
                }
            }

            #endregion

        }

    }
}
