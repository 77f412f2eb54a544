using System;
using C5;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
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
        #region AbstractSubmitWidget
        public abstract partial class AbstractSubmitWidget : AbstractTopLevelWidgetWithParentEditRecord, INonReferenceSubmitWidget, IHtmlElementWidget
        {
            #region AbstractSubmitWidget members

            // Serializable properties

            /// <summary>
            /// The name of the widget.
            /// </summary>
            protected string _name;

            /// <summary>
            /// This property specifies whether this submit widget is the default one.
            /// 
            /// In case it's the default, pressing ENTER while having focus on the form will execute the action.
            /// Only one submit widget in a form can be the default.
            /// </summary>
            protected bool _isDefault;

            // Auxiliar methods
            /// <summary>
            /// Scope cache for submit widgets; it adds no entries beyond those of its base.
            /// </summary>
            protected class AbstractSubmitWidgetScopeCache : AbstractTopLevelWidgetWithParentEditRecordScopeCache
            {
                private AbstractSubmitWidget Owner { get { return (AbstractSubmitWidget)owner; } }

                public AbstractSubmitWidgetScopeCache(AbstractSubmitWidget owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for submit widgets; it adds no children beyond its base.
            /// </summary>
            protected class AbstractSubmitWidgetScopeEntry : AbstractTopLevelWidgetWithParentEditRecordScopeEntry
            {
                private AbstractSubmitWidget Owner { get { return (AbstractSubmitWidget)OwnerObject; } }

                public AbstractSubmitWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSubmitWidget owner) : base(parent, context, owner)
                {
                }
            }

            #endregion
        }
        #endregion
    }
}
