/*
 * Ties the row-span cell's kind to the column-span cell's kind, so a subclass defines one kind
 * value that serves both levels.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using IWidget = BridaNia.Model.UI.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnAndRowSpan
        {
            #region Abstract

            public abstract AbstractCellWithColumnAndRowSpanKind AbstractCellWithColumnAndRowSpanKind { get; }

            /// <summary>
            /// Sealed, so subclasses cannot override the column-span kind separately. It always
            /// returns the row-span kind, read as a column-span kind.
            /// </summary>
            public sealed override AbstractCellWithColumnSpanKind AbstractCellWithColumnSpanKind => AbstractCellWithColumnAndRowSpanKind;
            #endregion
        }
    }
}
