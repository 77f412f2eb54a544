/*
 * Supplies the scope cache and scope entry for abstract top-level widgets, derived from the server
 * web widget versions. The cache is built from its owning widget, and its entry list is whatever
 * the server widget base produces. The entry forwards parent, context and owner to the base
 * without changes. The cache and entry classes for the parent-edit-record widget and the web block
 * instance derive from these two classes.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.ExpressionParser;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractReferenceTopLevelWidget
        public abstract partial class AbstractReferenceTopLevelWidget : AbstractReferenceServerWebWidget, IAbstractTopLevelWidget
        {
            #region Nested classes
            protected class AbstractReferenceTopLevelWidgetScopeCache : AbstractReferenceServerWebWidgetScopeCache
            {
                /// <summary>
                /// Re-exposes the base owner field as the top-level widget type; the cast relies on
                /// the base storing the widget passed to the constructor.
                /// </summary>
                private AbstractReferenceTopLevelWidget Owner => (AbstractReferenceTopLevelWidget)owner;

                public AbstractReferenceTopLevelWidgetScopeCache(AbstractReferenceTopLevelWidget owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // Derived caches call this method through their own base calls, so anything
                    // added here would reach every top-level widget subtype.
                    base.AddEntries();
                }
            }

            protected class AbstractReferenceTopLevelWidgetScopeEntry : AbstractReferenceServerWebWidgetScopeEntry
            {
                private AbstractReferenceTopLevelWidget Owner => (AbstractReferenceTopLevelWidget)OwnerObject;

                /// <summary>
                /// Passes all three arguments on unchanged; scope entry behaviour comes entirely
                /// from the server web widget entry.
                /// </summary>
                public AbstractReferenceTopLevelWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceTopLevelWidget owner) :
                    base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
    }
}
