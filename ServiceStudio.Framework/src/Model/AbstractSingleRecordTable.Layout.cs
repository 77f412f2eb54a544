using C5;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ModelEnum = BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Abstract Table Widget

        /// <summary>
        /// This widget is abstract, and defines the structure of:
        /// * Table Widget (Client Side)
        /// </summary>
        /// <seealso cref="WebWidgets"/>
        public abstract partial class AbstractSingleRecordTable : AbstractTable, IAbstractSingleRecordTable
        {
            #region Common to AbstractSingleRecordTable instances

            /// <summary>
            /// Layout of a widget: Two columns (default layout) or Region between caption and value containing the five regions (advanced layout)
            /// </summary>
            private WidgetLayout _layout;


            /// <summary>
            /// Layout of a widget: Two columns (default layout) or Region between caption and value containing the five regions (advanced layout)
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "Layout of a widget: Two columns (default layout) or Region between caption and value containing the five regions (advanced layout)",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public WidgetLayout Layout
            {
                // Layout gates CaptionWidth, ValueWidth and their effective values, so set Layout
                // first when applying several properties at once.
                get { return _layout; }
                set
                {
                    if (_layout != value)
                    {
                        this.WidgetWillChange();
                        _layout = value;
                        // Switching layout changes how the widths are laid out, so cached exact
                        // widths are invalidated; the stored caption and value widths are kept.
                        InvalidateExactWidths();
                        this.WidgetChanged();
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
