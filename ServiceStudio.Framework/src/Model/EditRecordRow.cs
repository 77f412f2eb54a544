using BridaNia.Model.Implementation.Keys;


using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using BridaNia.Model;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EditRecordRow : AbstractSingleRecordRow, IEditRecordRow
        {
        }
    }
}
