using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using C5;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using static ServiceStudio.Model.WebWidgetEvents;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Runtime.CompilerServices;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractTopLevelWidgetWithParentEditRecordAndValidation: AbstractTopLevelWidgetWithParentEditRecord, IWidgetThatCanSubmit, IWidgetWithParentEditRecordAndValidation, IAbstractTopLevelWidgetWithParentEditRecordAndValidation
        {
            /// <summary>
            /// Adds no scope entries beyond the parent-edit-record widget's cache.
            /// </summary>
            protected class AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache: AbstractTopLevelWidgetWithParentEditRecord.AbstractTopLevelWidgetWithParentEditRecordScopeCache
            {
                private AbstractTopLevelWidgetWithParentEditRecordAndValidation Owner { get { return (AbstractTopLevelWidgetWithParentEditRecordAndValidation) owner; } }
                public AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache(AbstractTopLevelWidgetWithParentEditRecordAndValidation owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Scope entry for widgets that can validate; it adds "Valid" and "ValidationMessage"
            /// after the inherited entries, including "Id".
            /// </summary>
            protected partial class AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry : AbstractTopLevelWidgetWithParentEditRecord.AbstractTopLevelWidgetWithParentEditRecordScopeEntry
            {
                private AbstractTopLevelWidgetWithParentEditRecordAndValidation Owner { get { return (AbstractTopLevelWidgetWithParentEditRecordAndValidation)OwnerObject; } }
                public AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTopLevelWidgetWithParentEditRecordAndValidation owner): base(parent, context, owner)
                {
                }
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Boolean runtime property for the widget's validation result; the flag is
                    // false here, unlike "Id".
                    yield return new RuntimeProperty(this, context, "Valid", false, TypeKind.Boolean);
                    yield return new RuntimeProperty(this, context, "ValidationMessage", false, TypeKind.Text);
                }
            }
            #region Metadata
            #region Structure Metadata
            #endregion
            #region Properties Metadata
            #endregion
            #region References Metadata
            #endregion
            #region Collections Metadata
            #endregion
            #region All AA_Metadata Metadata
            #endregion
            #endregion
            #region Fields
            /// <summary>
            /// Holds the single change event; it has no property metadata, so it is set only
            /// through the property or Internal_SetOnChange.
            /// </summary>
            private WebWidgetEvents.OnChange _onChange;
            #endregion
            #region Constructors
            /// <summary>
            /// Does not call InitializeProperties again; the base constructor already runs the
            /// virtual override.
            /// </summary>
            public AbstractTopLevelWidgetWithParentEditRecordAndValidation(IObjectKey key):
                base(key)
            {
            }
            #endregion
            #region Properties
            #endregion
            #region Methods
            protected override void InitializeProperties()
            {
                base.InitializeProperties();
                #region Load from Xml
                #endregion
                #region Load from Context
                #endregion
            }
            /// <summary>
            /// The debug check asserts that OnChange is still unset, so only one change event is
            /// attached per widget.
            /// </summary>
            protected void Internal_SetOnChange(WebWidgetEvents.OnChange child)
            {
                DebugExtensions.MustNotBeSet(OnChange);
                OnChange = child;
            }
            #endregion
        }
    }
}
