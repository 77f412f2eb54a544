/*
 * Extends the top-level web widget with a parent edit record reference and Visible and Enabled
 * expressions. Construction runs InitializeProperties, which loads the base properties and then
 * reads Visible and Enabled from the widget's own key. The parent edit record is added to
 * References after the base references, and the previous parent edit record value feeds
 * PlaceholderPreviousNames. Scope entries add a runtime "Id" property after the base children.
 * Visibility and enable change notifications run the base handling first, then fire this class's
 * own events.
 */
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
        public abstract partial class AbstractTopLevelWidgetWithParentEditRecord: AbstractTopLevelWidget, IWidgetWithParentEditRecord, IAbstractTopLevelWidgetWithParentEditRecord
        {
            /// <summary>
            /// Adds no scope entries of its own; Owner only casts the base owner field to this
            /// widget type.
            /// </summary>
            protected class AbstractTopLevelWidgetWithParentEditRecordScopeCache: AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
            {
                private AbstractTopLevelWidgetWithParentEditRecord Owner { get { return (AbstractTopLevelWidgetWithParentEditRecord) owner; } }
                public AbstractTopLevelWidgetWithParentEditRecordScopeCache(AbstractTopLevelWidgetWithParentEditRecord owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            protected class AbstractTopLevelWidgetWithParentEditRecordScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
                private AbstractTopLevelWidgetWithParentEditRecord Owner { get { return (AbstractTopLevelWidgetWithParentEditRecord)OwnerObject; } }
                public AbstractTopLevelWidgetWithParentEditRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTopLevelWidgetWithParentEditRecord owner): base(parent, context, owner)
                {
                }
                /// <summary>
                /// The base children come first, followed by the runtime properties; Concat is
                /// lazy, so nothing here runs until the sequence is enumerated.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Exposes exactly one runtime property, named "Id" and typed as Text, bound to
                    // this entry and its context.
                    yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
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
            /// <summary>
            /// Yields two entries, Visible first and then Enabled; callers that walk collection
            /// metadata see them in that order.
            /// </summary>
            public static IEnumerable<CollectionMetadata> AllCollectionProperties
            {
                get
                {
                    yield return VisibleCollectionMetadata;
                    yield return EnabledCollectionMetadata;
                }
            }
            #endregion
            #region All AA_Metadata Metadata
            public override IEnumerable<AbstractObject> References
            {
                get
                {
                    foreach (var reference in base.References)
                    {
                        yield return reference;
                    }
                    // The parent edit record is yielded only when it is set, so References never
                    // contains a null for it; it is yielded as its AbstractObject view.
                    if (_parentEditRecord != null)
                    {
                        yield return _parentEditRecord.AsAbstractObject;
                    }
                }
            }
            #endregion
            #endregion
            #region Constructors
            public AbstractTopLevelWidgetWithParentEditRecord(IObjectKey key):
                base(key)
            {
                // InitializeProperties is virtual, so an override in a subclass runs here, before
                // that subclass's constructor body has run.
                InitializeProperties();
            }
            #endregion
            #region Properties
            public IValidationWidget ParentEditRecord
            {
                get
                {
                    return _parentEditRecord;
                }
                set
                {
                    SetProperty(ref _parentEditRecord, value);
                }
            }
            public AbstractExpression Visible
            {
                get
                {
                    return _visible;
                }
                set
                {
                    SetProperty(ref _visible, value);
                }
            }
            public AbstractExpression Enabled
            {
                get
                {
                    return _enabled;
                }
                set
                {
                    SetProperty(ref _enabled, value);
                }
            }
            #endregion
            #region Methods
            /// <summary>
            /// Base properties load first, then Visible and Enabled are read through the
            /// widget's own key.
            /// </summary>
            protected override void InitializeProperties()
            {
                base.InitializeProperties();
                #region Load from Xml
                // Visible and Enabled are both read from this single loader, which is the
                // widget's own key.
                var loader = Key;
                SetVisible(loader.GetString(VisiblePropertyMetadata));
                SetEnabled(loader.GetString(EnabledPropertyMetadata));
                #endregion
                #region Load from Context
                #endregion
            }
            #region ExtendedProperties Node
            // ExtendedProperties
            protected void Internal_AddExtendedProperties(ExtendedProperty child)
            {
                // Collections.Initialize receives the current ExtendedProperties on every add, so
                // the collection can be created on the first child and reused after that.
                ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
            }
            protected void Internal_RemoveExtendedProperties(AbstractObject item, int indexInParent)
            {
                // Removal is by position only, so indexInParent must still match the child's
                // current place in ExtendedProperties.
                ExtendedProperties.RemoveAt(indexInParent);
            }
            public void OverrideDefaultValuesFromSystemStructure(AbstractTopLevelWidgetWithParentEditRecord systemStructureWidget)
            {
                // Only the other widget's extended properties flagged FromSystemStructure are
                // passed to MergeNodes, together with this widget's own collection.
                ExtendedProperty.MergeNodes(systemStructureWidget.ExtendedProperties.Where(x => x.FromSystemStructure), ExtendedProperties);
            }
            #endregion
            public event WidgetVisibilityChangedEventHandler WidgetVisibilityChanged;
            public override void RaiseWidgetVisibilityChanged()
            {
                base.RaiseWidgetVisibilityChanged();
                // The null check means raising with no subscribers does only the base handling;
                // the base always runs before subscribers are told.
                if(WidgetVisibilityChanged != null)
                WidgetVisibilityChanged.Invoke(this);
            }
            public event WidgetEnableChangedEventHandler WidgetEnableChanged;
            public override void RaiseWidgetEnableChanged()
            {
                base.RaiseWidgetEnableChanged();
                // Same order as visibility: base handling first, then this class's subscribers, if
                // any.
                if(WidgetEnableChanged != null)
                WidgetEnableChanged.Invoke(this);
            }
            public IEnumerable<string> PlaceholderPreviousNames
            {
                get
                {
                    // Yields at most one name, the previous parent edit record's PreviousName;
                    // with no previous value the sequence is empty.
                    if(PreviousParentEditRecordValue != null)
                    {
                        yield return PreviousParentEditRecordValue.PreviousName;
                    }
                    yield break;
                }
            }
            protected override void AddAllExtendedProperties(ExtendedProperty ep)
            {
                base.AddAllExtendedProperties(ep);
                // Runs after the base has added ep, so the self-verification cache of ep is
                // cleared once the property is in place.
                ep.InvalidateSelfVerifyCache();
            }
            #endregion
        }
    }
}
