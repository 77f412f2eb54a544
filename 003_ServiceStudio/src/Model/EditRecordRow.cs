using BridaNia.Model.Implementation.Keys;


using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Parents;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Converters;
using ServiceStudio.CustomControls;
using ServiceStudio.ErrorManagement;
using ServiceStudio.Services;
using ServiceStudio.Import;
using ServiceStudio.Refactor;
using ServiceStudio.Commands;
using ServiceStudio.TimerJobs;
using BridaNia.RuntimeCommon.WebWidgets;
using ServiceStudio.Catalogs.VisualCatalog;
using ServiceStudio.Catalogs.VisualCatalog.CatalogItems.Catalogs;
using ServiceStudio.Catalogs.VisualCatalog.CatalogItems.Catalogs.WebWidgets;
using ServiceStudio.Extensibility;
using ServiceStudio.Extensibility.PropertyRenderers;
using ServiceStudio.HtmlSupport.Converters;
using ServiceStudio.Logging;
using BridaNia.Model;
using ServiceStudio.Common;
using ServiceStudio.VersionControl;
using ServiceStudio.Snapshotting;
using ServiceStudio.DragDrop;
using ServiceStudio.Repository;
using ServiceStudio.VersionControl.NewVersionController;
using ServiceStudio.TypeControllers;
using ServiceStudio.Analytics;
using ServiceStudio.Model.Optimizations;
using ServiceStudio.FileLocking;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EditRecordRow : AbstractSingleRecordRow, IEditRecordRow
        {
        }
    }
}
