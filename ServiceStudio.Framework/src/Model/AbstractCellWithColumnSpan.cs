/*
 * Holds the scope cache and scope entry of AbstractCellWithColumnSpan, the middle level between
 * AbstractCell and AbstractCellWithColumnAndRowSpan. The cache derives from AbstractCellScopeCache
 * and its AddEntries only calls base, and the entry derives from AbstractCellScopeEntry without
 * overriding GetChildren, so scope content is exactly what a plain cell gets: the base children
 * plus the "Id" integer runtime property. The row-span types derive from these two, so anything
 * added here would also appear for row-span cells.
 */
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation.Enumerations;
using SkiaSharp;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Scope;

using WebWidgets = ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnSpan : WebWidgets.AbstractCell, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
        {
			#region Inner Types

            /// <summary>
            /// Sits between the plain cell cache and the row-span cache, so its AddEntries is
            /// called as part of the row-span cache's chain.
            /// </summary>
            protected class AbstractCellWithColumnSpanScopeCache : WebWidgets.AbstractCell.AbstractCellScopeCache
            {
                /// <summary>
                /// Casts the inherited owner to this widget kind; it holds while the owner is the
                /// object given to the constructor.
                /// </summary>
                private AbstractCellWithColumnSpan Owner { get { return (AbstractCellWithColumnSpan) owner; } }

                /// <summary>
                /// Hands the owner straight to the cell cache constructor.
                /// </summary>
                public AbstractCellWithColumnSpanScopeCache(AbstractCellWithColumnSpan owner) : base(owner)
                {
                }

                /// <summary>
                /// Only calls base; an entry added here would be inherited by the row-span cache
                /// too, since that cache calls base as well.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Without its own GetChildren, this entry lists the same children as a plain cell
            /// entry, ending with "Id".
            /// </summary>
            protected class AbstractCellWithColumnSpanScopeEntry : WebWidgets.AbstractCell.AbstractCellScopeEntry
            {
                /// <summary>
                /// Casts the base entry's OwnerObject; any other owner type would throw
                /// InvalidCastException.
                /// </summary>
                private AbstractCellWithColumnSpan Owner { get { return (AbstractCellWithColumnSpan) OwnerObject; } }

                /// <summary>
                /// Forwards parent, context and owner to the cell entry unchanged.
                /// </summary>
                public AbstractCellWithColumnSpanScopeEntry(ScopeEntry parent, AbstractObject context, AbstractCellWithColumnSpan owner)
                    : base(parent, context, owner)
                {
                }
            }
			
			#endregion
        }
    }
} // End of namespace ServiceStudio.Model
