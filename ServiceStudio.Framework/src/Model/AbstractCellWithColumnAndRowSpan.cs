/*
 * Holds the scope cache and scope entry of AbstractCellWithColumnAndRowSpan, the third level of
 * the chain AbstractCell, AbstractCellWithColumnSpan, AbstractCellWithColumnAndRowSpan. Neither
 * type adds scope content: the cache's AddEntries only calls base, and the entry does not override
 * GetChildren, so its children are the widget's base children followed by the single "Id" runtime
 * property that AbstractCellScopeEntry appends. Their role is to give this widget kind its own
 * typed Owner and its own derivation point for further cell kinds.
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
        public abstract partial class AbstractCellWithColumnAndRowSpan : WebWidgets.AbstractCellWithColumnSpan, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnAndRowSpan, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
        {
			#region Inner Types

            // Derives from the column-span cache, so building entries runs through the
            // column-span, cell and server web widget caches in turn, ending with no additions of
            // its own.
            protected class AbstractCellWithColumnAndRowSpanScopeCache : WebWidgets.AbstractCellWithColumnSpan.AbstractCellWithColumnSpanScopeCache
            {
                /// <summary>
                /// Narrows the inherited owner to this widget kind; the constructor is the only
                /// place shown that supplies the owner, and it already takes this type.
                /// </summary>
                private AbstractCellWithColumnAndRowSpan Owner { get { return (AbstractCellWithColumnAndRowSpan) owner; } }

                /// <summary>
                /// Passes the owner up unchanged; the cast in Owner relies on the base keeping this
                /// same object.
                /// </summary>
                public AbstractCellWithColumnAndRowSpanScopeCache(AbstractCellWithColumnAndRowSpan owner) : base(owner)
                {
                }

                /// <summary>
                /// Only calls base, so the entries equal those of the column-span cache, which in
                /// turn equal those of the plain cell cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            // Inherits GetChildren from AbstractCellScopeEntry through the column-span entry, so
            // its children end with the "Id" runtime property of integer kind.
            protected class AbstractCellWithColumnAndRowSpanScopeEntry : WebWidgets.AbstractCellWithColumnSpan.AbstractCellWithColumnSpanScopeEntry
            {
                /// <summary>
                /// Reads OwnerObject from the base entry and casts it; a different owner type would
                /// throw InvalidCastException.
                /// </summary>
                private AbstractCellWithColumnAndRowSpan Owner { get { return (AbstractCellWithColumnAndRowSpan) OwnerObject; } }

                /// <summary>
                /// Forwards parent, context and owner untouched so the base entry chain can resolve
                /// children against the same context.
                /// </summary>
                public AbstractCellWithColumnAndRowSpanScopeEntry(ScopeEntry parent, AbstractObject context, AbstractCellWithColumnAndRowSpan owner)
                    : base(parent, context, owner)
                {
                }
            }
			
			#endregion
        }
    }
} // End of namespace ServiceStudio.Model
