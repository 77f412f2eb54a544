/*
 * Links the cell kind hierarchy. Each column-span subclass supplies an
 * AbstractCellWithColumnSpanKind, and that value is also returned as the cell's AbstractCellKind,
 * so code that asks for the more general kind gets the subclass's answer.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Model.HtmlModel;
using IWidget = BridaNia.Model.UI.IWidget;
using BridaNia.Model.UI.Web.Widgets;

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
            public abstract AbstractCellWithColumnSpanKind AbstractCellWithColumnSpanKind { get; }

            /// <summary>
            /// Returns the column-span kind without changing it.
            /// </summary>
            public sealed override AbstractCellKind AbstractCellKind => AbstractCellWithColumnSpanKind;
            #endregion
        }
    }
}
