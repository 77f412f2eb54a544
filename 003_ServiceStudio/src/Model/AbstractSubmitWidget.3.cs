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
            /// Resets properties to their default values.
            /// </summary>
            public override void ResetToDefault()
            {
                // The base reset runs first, then this class puts its own fields back to the
                // defaults declared in their property metadata.
                base.ResetToDefault();
                _name = (string)NamePropertyMetadata.DefaultValue;
                _isDefault = (bool)IsDefaultPropertyMetadata.DefaultValue;
            }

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

            /// <summary>
            /// Function usages are collected only from the widget's event relations; the base
            /// implementation is not called.
            /// </summary>
            public override void AddFunctionUsageInExpression(IExpressionFunction expressionFunction)
            {
                foreach (global::BridaNia.Model.Plugins.AbstractEvent aEvent in this.EventRelations)
                {
                    aEvent.AddFunctionUsageInExpression(expressionFunction);
                }
            }

            protected override void SetDefaultCaption()
            {
                // The plain default caption; RefreshDefaultCaption treats "Submit" and "Submit1"
                // as untouched defaults.
                this.Caption = "Submit";
            }

            /// <summary>
            /// Renames the caption along with the widget only while the caption still holds the old
            /// default built from OldName, so a caption the user edited is kept.
            /// </summary>
            protected override void RefreshDefaultCaption()
            {
                var currentCaption = this.Caption;
                // A caption of "Submit" or "Submit1" counts as still generic and is never
                // rewritten here.
                bool hasDefaultCaption = currentCaption == "Submit" || currentCaption == "Submit1";

                // Rebuilds the default caption for the old name, e.g. OldName "Save" gives
                // "Submit" plus a space and the formatted name; an empty OldName gives just
                // "Submit".
                var oldWidgetName = "Submit" + (OldName.Length > 0 ? " " + Util.FormatObjectName(OldName) : "");
                bool hadDefaultCaption = currentCaption == oldWidgetName;
                    
                // Only a caption equal to the old name's default and not already generic is
                // replaced, so user captions survive renames.
                if (!hasDefaultCaption && hadDefaultCaption)
                {
                    // The new caption follows the same pattern as the old one, using the current
                    // Name, and becomes just "Submit" when Name is empty.
                    var caption = "Submit" + (Name.Length > 0 ? " " + Util.FormatObjectName(Name) : "");
                    this.Caption = caption;
                }
            }
            #endregion
        }
        #endregion
    }
}
