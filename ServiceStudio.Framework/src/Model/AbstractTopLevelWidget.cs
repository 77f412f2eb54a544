/*
 * Provides the scope cache and scope entry base types that top-level web widgets share, derived
 * from the server web widget versions. The cache adds no entries beyond its base. The entry adds a
 * virtual AllEntries sequence that is empty by default, which derived entries may override. The
 * table scope cache and entry in this document derive from these types, so anything added here
 * reaches each table widget's scope.
 */
using C5;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Templates;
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
        #region Abstract Top-Level Widget
        /// <summary>
        /// This widget is abstract and provides some of the properties
        /// necessary for all widgets that act as top-level widgets
        /// </summary>
        /// <seealso cref="WebWidgets"/>
        public abstract partial class AbstractTopLevelWidget : AbstractServerWebWidget, IAbstractTopLevelWidget
        {
            #region Common to AbstractTopLevelWidget instances
            #endregion

            #region Common to AbstractTopLevelWidget and its children
            protected class AbstractTopLevelWidgetScopeCache : AbstractServerWebWidgetScopeCache
            {
                private AbstractTopLevelWidget Owner { get { return (AbstractTopLevelWidget)owner; } }

                public AbstractTopLevelWidgetScopeCache(AbstractTopLevelWidget owner) : base(owner)
                {
                }

                /// <summary>
                /// Delegates to the server web widget cache; the table cache in turn calls this
                /// from its own AddEntries, which adds nothing more.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractTopLevelWidgetScopeEntry : AbstractServerWebWidgetScopeEntry
            {
        /// <summary>
        /// Returns an empty sequence, never null, so callers can loop over it without a check;
        /// since it is virtual, a subclass entry can return real entries instead.
        /// </summary>
        public virtual global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Scope.ScopeEntry> AllEntries => global::System.Linq.Enumerable.Empty<global::ServiceStudio.Scope.ScopeEntry>();
                private AbstractTopLevelWidget Owner { get { return (AbstractTopLevelWidget)OwnerObject; } }

                /// <summary>
                /// The arguments pass unchanged to the server web widget entry;
                /// AbstractTableScopeEntry chains through this constructor and then adds a runtime
                /// Id property in its own GetChildren.
                /// </summary>
                public AbstractTopLevelWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTopLevelWidget owner) : base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
    }
}
