using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common.CSCustomAttributes;
using ServiceStudio.InternalCrashAPI;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Interfaces.LegacyInterfaces;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.TableSchema;
using ServiceStudio.Model.Utils;
using ServiceStudio.ProcessTools;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Undo;
using ServiceStudio.Model.NonUi.WebWidgets.WebWidget.AbstractIconImage.Model.Views;
using ServiceStudio.Model.NonUi.Fields.WebWidgetField;
using ServiceStudio.Model.NonUi.Fields.WebWidgetField.ConstantField;
using ServiceStudio.Model.NonUi.Fields.WebWidgetField.FilterField;
using ServiceStudio.Model.NonUi.Fields.Fields;
using ServiceStudio.Model.NonUi.Fields.Exceptions;
using ServiceStudio.Model.NonUi.Fields.FieldExtraProperties;
using ServiceStudio.Undo.Exceptions;
using ServiceStudio.Undo.Operations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces.DataModelInterfaces;
using ServiceStudio.Model.Interfaces.NonUiInterfaces;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces.NonUiWebWidgetInterfaces;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces.WebWidgetFieldInterfaces;
using IWidget = BridaNia.Model.UI.IWidget;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Commands.FactoryModel;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnSpan
        {
            #region Abstract

            /// <summary>
            /// Sealed, so every subclass reports its own kind through
            /// AbstractCellWithColumnSpanKind instead.
            /// </summary>
            public sealed override AbstractCellKind AbstractCellKind => AbstractCellWithColumnSpanKind;
            #endregion
        }
    }
}
