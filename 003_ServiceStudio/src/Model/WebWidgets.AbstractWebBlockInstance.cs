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
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractWebBlockInstance: AbstractTopLevelWidget, IServerWebBlockInstanceWidget, IWebBlockInstanceWidget, IAbstractWebBlockInstance
        {
            /// <summary>
            /// Block instances reuse the top-level widget cache without extra entries.
            /// </summary>
            protected class AbstractWebBlockInstanceScopeCache: AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
            {
                private AbstractWebBlockInstance Owner { get { return (AbstractWebBlockInstance) owner; } }
                public AbstractWebBlockInstanceScopeCache(AbstractWebBlockInstance owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Expression scope for a block instance: "Id", plus runtime properties supplied by the
            /// source block.
            /// </summary>
            protected partial class AbstractWebBlockInstanceScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
                private AbstractWebBlockInstance Owner { get { return (AbstractWebBlockInstance)OwnerObject; } }
                public AbstractWebBlockInstanceScopeEntry(ScopeEntry parent, AbstractObject context, AbstractWebBlockInstance owner): base(parent, context, owner)
                {
                }
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
                }
                /// <summary>
                /// Extra children depend on the source block; with no source block set, only the
                /// base extra children are returned.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetExtraChildren()
                {
                    IEnumerable<ScopeEntry> result = base.GetExtraChildren();
                    if (Owner.SourceWebBlock != null)
                    {
                        // Only the source block's custom runtime properties that are visible for
                        // this entry and context are added.
                        result = result.Concat(Owner.SourceWebBlock.CustomRuntimeProperties.VisibleScopeEntries(this, context));
                        // "Valid" is exposed only when the source block has validation behavior,
                        // so expressions on other blocks cannot see it.
                        if (Owner.SourceWebBlock.HasValidationBehavior) result = result.Concat(new ScopeEntry[] {Owner.SourceWebBlock.ValidRuntimeProperty.AsScopeEntry(this, context)});
                    }
                    return result;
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
            #region Constructors
            public AbstractWebBlockInstance(IObjectKey key):
                base(key)
            {
                // Called from the constructor, so the virtual override runs before any subclass
                // constructor body.
                InitializeProperties();
            }
            #endregion
            #region Methods
            #endregion
        }
    }
}
