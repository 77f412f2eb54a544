/*
 * Gives AbstractCell its scope types: a scope cache that adds no entries beyond those of
 * AbstractServerWebWidget, and a scope entry whose children are the base children followed by one
 * runtime property named "Id" of integer kind. Each type exposes its owner as an AbstractCell by
 * casting the untyped owner reference it inherits. The scope types of AbstractCellWithColumnSpan
 * and AbstractCellWithColumnAndRowSpan derive from these two and add nothing, so every cell of
 * those kinds shows the same "Id" child in scope.
 */
using System.Collections.Generic;
using System.Linq;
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
using TypeKind = BridaNia.RuntimeCommon.TypeKind;

using WebWidgets = ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCell : AbstractServerWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAjaxRefreshTarget, ServiceStudio.Model.Interfaces.IReferableWidget, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
			#region Inner Types

            // Scope cache for a cell; it exists as the derivation point for the column-span and
            // row-span cell caches.
            protected class AbstractCellScopeCache : AbstractServerWebWidget.AbstractServerWebWidgetScopeCache
            {
                /// <summary>
                /// The cast holds only while the inherited owner is the AbstractCell passed to the
                /// constructor; any other object would throw InvalidCastException here.
                /// </summary>
                private AbstractCell Owner { get { return (AbstractCell) owner; } }

                public AbstractCellScopeCache(AbstractCell owner) : base(owner)
                {
                }

                /// <summary>
                /// Only delegates, so a cell's cache holds exactly the entries its server web
                /// widget base adds; derived cell caches override this again and also just call
                /// base.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            // Scope entry for a cell; it is what appends the cell's runtime properties below the
            // inherited children.
            protected class AbstractCellScopeEntry : AbstractServerWebWidget.AbstractServerWebWidgetScopeEntry
            {
                private AbstractCell Owner { get { return (AbstractCell) OwnerObject; } }

                /// <summary>
                /// All three arguments go unchanged to the base entry, which keeps parent, context
                /// and owner for later child lookups.
                /// </summary>
                public AbstractCellScopeEntry(ScopeEntry parent, AbstractObject context, AbstractCell owner)
                    : base(parent, context, owner)
                {
                }
            
                /// <summary>
                /// Concat is lazy, so base children come first and the runtime properties after
                /// them, and both sequences are re-enumerated on every call rather than stored.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // A new RuntimeProperty is created on each enumeration, with this entry as
                    // parent and the same context, so callers never share one instance between two
                    // enumerations.
                    yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Integer);
                }    
            }
			
			#endregion
        }
    }
} // End of namespace ServiceStudio.Model
