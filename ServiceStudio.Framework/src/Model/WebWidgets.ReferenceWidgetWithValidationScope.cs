/*
 * Declares the scope cache and scope entry for top-level widgets that have both a parent edit
 * record and validation. This puts them one level below the parent-edit-record widget in the same
 * chain of cache and entry classes. The cache takes its owning widget and adds nothing to what the
 * parent-edit-record cache and its bases produce. The entry passes parent, context and owner up
 * the chain unchanged. As a result, scope resolution for these widgets matches that of the
 * parent-edit-record widget.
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
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.ExpressionParser;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation
        public abstract partial class AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation : AbstractReferenceTopLevelWidgetWithParentEditRecord, IAbstractTopLevelWidgetWithParentEditRecordAndValidation
        {
            #region Nested classes
            protected class AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeCache : AbstractReferenceTopLevelWidgetWithParentEditRecordScopeCache
            {
                /// <summary>
                /// Narrows the base owner field to this widget type; the cast depends on the base
                /// keeping the widget given to the constructor.
                /// </summary>
                private AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation Owner => (AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)owner;

                public AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeCache(AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // The base call runs the parent-edit-record cache, which calls the top-level
                    // widget cache, and that in turn calls the server widget cache, so all of
                    // their entries appear here.
                    base.AddEntries();
                }
            }

            protected class AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeEntry : AbstractReferenceTopLevelWidgetWithParentEditRecordScopeEntry
            {
                private AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation Owner => (AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)OwnerObject;

                /// <summary>
                /// Forwards the arguments unchanged, so an entry for this widget is built exactly
                /// like one for its parent-edit-record base.
                /// </summary>
                public AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation owner) :
                    base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
    }
}
