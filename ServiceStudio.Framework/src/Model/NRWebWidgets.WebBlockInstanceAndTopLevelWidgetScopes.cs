/*
 * Nested partial classes of NRWebWidgets define how a web block instance widget reacts when its
 * source block, design mode or arguments change. They also define the scope entries and caches
 * that top-level widgets use to form a view hierarchy, and the kind that describes a placeholder
 * widget inside a custom widget. A WebBlockInstance resynchronizes its arguments when its source
 * block is set or when it is being deleted. When its design mode is set, it refreshes the previews
 * of its placeholder arguments. For data replacement, it offers the writable data source that its
 * argument expressions use most often.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using IWebBlock = ServiceStudio.Model.Interfaces.IWebBlock;

namespace ServiceStudio.Model
{
public static partial class NRWebWidgets {

#region Web Block
public sealed partial class WebBlockInstance :
    AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IClientWebBlockInstanceWidget,
    ServiceStudio.Model.Interfaces.IWidgetWithDesignMode,
    ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget,
    ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget,
    ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders,
    ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
{


    /// <summary>
    /// A null mode gets its own text, the two known modes map to fixed texts, and any other
    /// DesignMode value throws InvalidOperationException.
    /// </summary>
    string Interfaces.IWidgetWithDesignMode.TooltipForMode(DesignMode? mode) {
        if (mode == null) return "hide placeholders";
        switch (mode.Value) {
            case DesignMode.ShowAllWithFrame: return "Show all placeholders";
            case DesignMode.ShowDefault: return "Hide placeholders";
        }
        throw new InvalidOperationException("Unknown or invalid design mode: " + mode);
    }

    IBuiltinWidgetKind IBuiltinWidget.Kind {
        // Returns the shared singleton kind object, so every instance reports the same builtin
        // widget kind.
        get { return AbstractTopLevelWidgetKind<Kind>.Instance; }
    }

    // Virtual methods ----------------------------------------------------------------------------------------------
    internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, IImportAdditionalData> additionalDataGetter) {
        // The base refresh runs first, so the checks below see the state it has already refreshed.
        base.RefreshState(reason, wasSet, additionalDataGetter);

        // Arguments are resynchronized only when the source block was actually set in this
        // refresh; the sync runs as the callback of OnBlockInstanceSourceBlockChanged.
        if (wasSet(WebBlockInstance.SourceWebBlockPropertyMetadata)) {
            this.OnBlockInstanceSourceBlockChanged(() => {
                 ArgumentUtils.SynchronizeArguments<IClientPlaceholderWidget>(this);
            });
        }

        // Placeholder content depends on the design mode, so each placeholder argument has its
        // preview generation increased with a Self change type.
        if (wasSet(WebBlockInstance.DesignModePropertyMetadata)) {
            PlaceholderArguments.Apply(placeholder => placeholder.IncreasePreviewGeneration(ContentObjectChangeType.Self));
        }
    }

    internal override void InnerVerify(Action<VerifyMessage> addMessage) {
        base.InnerVerify(addMessage);
    }

    // Object events ---------------------------------------------------------------------------------

    protected override void OnStartingToDelete() {
        base.OnStartingToDelete();

        // The same argument resynchronization used for a source block change also runs when
        // deletion starts.
        this.OnBlockInstanceSourceBlockChanged(() => {
            ArgumentUtils.SynchronizeArguments<IClientPlaceholderWidget>(this);
        });
    }

    protected override void OnAfterChildUpdated(AbstractObject child) {
        base.OnAfterChildUpdated(child);

        // Only children in the Arguments collection trigger invalidation, and none happens while
        // the owning eSpace is upgrading; the empty set passed as the last argument starts the
        // walk with no blocks recorded.
        if (child.CollectionMetadata == ArgumentsCollectionMetadata && !OwnerESpace.IsUpgrading) {
            ServiceStudio.Model.CrossRuntime.WebBlockInstance.InvalidateSelfAndChildWebBlockInstancesDependentOnInputs(this, ((Argument)child).ToEnumerable(), new HashSet<IWebBlock>());
        }
    }

    /// <summary>
    /// Public entry point for the same argument synchronization that RefreshState and
    /// OnStartingToDelete run.
    /// </summary>
    public void SynchronizeArguments() {
        ArgumentUtils.SynchronizeArguments<IClientPlaceholderWidget>(this);
    }

    [System.Diagnostics.DebuggerNonUserCode]
    public string[] CssClasses {
        [System.Diagnostics.DebuggerNonUserCode]
        get { return EmptyArray<string>.Instance; }
    }

    protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
        base.InnerOnPropertyUpdate(metadata);

        // Scope entries of custom event handlers depend on the source block, so their top-level
        // scope caches are invalidated whenever it changes.
        if (metadata == SourceWebBlockPropertyMetadata) {
            CustomEventHandlers.Apply(x => x.InvalidateTopLevelScopeEntriesCaches());
        }
    }


public override Icon Icon {
        get {
            // The instance shows the icon of its source block and falls back to the base icon
            // while no block is chosen.
            if (SourceWebBlock != null) {
                return ((ServiceStudio.Model.Interfaces.IObject)SourceWebBlock).AsAbstractObject.Icon;
            }
            return base.Icon;
        }
}

    public override bool AllowsDropsToSetDefaultProperty()
    {
        // A drop can set the default property only while no source block has been assigned.
        return SourceWebBlock == null;
    }

    IEnumerable<IWidgetWithChildren> IWidgetWithPlaceholders.Placeholders => PlaceholderArguments;

    PropertyDescriptor IWebBlockInstanceWidget.SourceWebBlockPropertyDescriptor => WebBlockInstance.SourceWebBlockPropertyDescriptor;

    AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess  => AfterReplaceWidgets.ShowAfterData;
    ServiceStudio.PluginAPI.Model.UI.IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData => null;

    /// <summary>
    /// Replaceable-data support uses the data source that the most arguments refer to.
    /// </summary>
    IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource => GetMostUsedDataSource();
    private IWidgetDataSource GetMostUsedDataSource() {
        // Read-only sources are dropped, and equal sources are grouped and counted. For example,
        // arguments bound to A, A and B give A (count 2). Ties keep first-occurrence order because
        // GroupBy keeps that order and OrderByDescending is stable. The result is null when no
        // writable source exists.
        return GetDataSources(this)
                    .Where(source => source.ReadOnly == false)
                    .GroupBy(src => src)
                    .Select(n => new { count = n.Count(), widgetDataSource = n.Key })
                    .OrderByDescending(n => n.count)
                    .Select(group => group.widgetDataSource)
                    .FirstOrDefault();
    }

    private static IEnumerable<IWidgetDataSource> GetDataSources(WebBlockInstance widget) {
        // The iteration is lazy and yields one entry per argument whose value expression resolves
        // to a data source; other arguments are skipped.
        var expressions = widget.Arguments.Select(arg => arg.Value);
        foreach (AbstractExpression exp in expressions) { 
            var dataSource = ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource((IExpression)exp);

            if (dataSource != null) {
                yield return dataSource;
            }
        }
    }
}

#endregion

public abstract partial class AbstractReferenceTopLevelWidget :
    AbstractReferenceNRWebWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget
{
    /// <summary>
    /// Owner re-exposes OwnerObject cast to the reference top-level widget type, hiding the base
    /// member of the same name.
    /// </summary>
    protected class AbstractReferenceTopLevelWidgetScopeEntry : AbstractReferenceNRWebWidgetScopeEntry
    {
        new private AbstractReferenceTopLevelWidget Owner => (AbstractReferenceTopLevelWidget)this.OwnerObject;

        public AbstractReferenceTopLevelWidgetScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceTopLevelWidget owner)
            : base(parent, context, owner)
        {
        }
    }

    protected class AbstractReferenceTopLevelWidgetScopeCache : AbstractReferenceNRWebWidgetScopeCache
    {
        /// <summary>
        /// Owner casts the cache's owner field; AddEntries below adds nothing beyond the base
        /// entries.
        /// </summary>
        private AbstractReferenceTopLevelWidget Owner => (AbstractReferenceTopLevelWidget)this.owner;

        public AbstractReferenceTopLevelWidgetScopeCache(AbstractReferenceTopLevelWidget owner) : base(owner)
        {
        }

        protected override void AddEntries()
        {
            base.AddEntries();
        }
    }
}

public abstract partial class AbstractTopLevelWidget :
    AbstractNRWebWidget,
    BridaNia.Model.UI.IWidget,
    ServiceStudio.Model.Interfaces.IReferableWidget,
    ServiceStudio.Model.Interfaces.IObjectWithCustomScopeParent,
    ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget
{
#region Scope

    protected partial class AbstractTopLevelWidgetScopeEntry : AbstractNRWebWidgetScopeEntry, ServiceStudio.Model.Interfaces.IScopeEntryWithCustomParent
    {
        /// <summary>
        /// Typed view of OwnerObject; it fails with an invalid cast if the entry was built for
        /// another object type.
        /// </summary>
        private AbstractTopLevelWidget Owner => (AbstractTopLevelWidget)this.OwnerObject;

        public AbstractTopLevelWidgetScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractTopLevelWidget owner)
            : base(parent, context, owner)
        {
        }

        /// <summary>
        /// Filled on the first read of ViewChildren and not reset anywhere in this class, so later
        /// changes among sibling entries are not reflected by this entry.
        /// </summary>
        private ServiceStudio.Scope.ScopeEntry[] viewChildrenCache;

        public IEnumerable<ServiceStudio.Scope.ScopeEntry> ViewChildren
        {
            get
            {
                // View children are the sibling top-level entries under the same Parent whose
                // ViewParent is this entry, followed by this entry's own RuntimeProperty children.
                return this.viewChildrenCache ?? (this.viewChildrenCache = (from child in this.Parent.Children.OfType<AbstractTopLevelWidgetScopeEntry>() where child.ViewParent == this select (ServiceStudio.Scope.ScopeEntry)child).Concat(from child in this.Children where child is ServiceStudio.Scope.RuntimeProperty select child).ToArray());
            }
        }

        public ServiceStudio.Scope.ScopeEntry ViewParent
        {
            get
            {
                // The loop walks up the owner's widget ancestors, and the first ancestor that
                // Parent.Lookup resolves becomes the view parent. For example, a widget nested in
                // a container that has a scope entry attaches to that container's entry. If no
                // ancestor resolves, the scope Parent is used.
                for (var cur = OwnerObject.GetParent() as Interfaces.IWidget; cur != null; cur = cur.AsAbstractWidget.GetParent() as Interfaces.IWidget)
                {
                    var widget = cur as IReferedInScope;
                    var parent = this.Parent.Lookup(widget);
                    if (parent != null)
                        return parent;
                }
                return this.Parent;
            }
        }
    }

    protected class AbstractTopLevelWidgetScopeCache : AbstractNRWebWidgetScopeCache
    {
        /// <summary>
        /// Same pattern as the reference cache: a typed Owner, and an AddEntries that only
        /// delegates to the base.
        /// </summary>
        private AbstractTopLevelWidget Owner => (AbstractTopLevelWidget)this.owner;

        public AbstractTopLevelWidgetScopeCache(AbstractTopLevelWidget owner) : base(owner)
        {
        }

        protected override void AddEntries()
        {
            base.AddEntries();
        }
    }
#endregion
}

public sealed partial class CustomPlaceholderWidget :
    AbstractNRWebWidget,
    ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
    ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomPlaceholderWidget
{

#region Web Custom Placeholder

    public sealed new partial class Kind : AbstractNRWebWidgetKind<Kind>
    {
        /// <summary>
        /// The placeholder icon is loaded once in the static constructor and shared by all uses of
        /// the kind.
        /// </summary>
        private static readonly Icon _icon;
        static Kind() {
            _icon = "ServiceStudio.Framework/Images/PlaceholderArgument.ico".ToIcon();
        }

        public override string TagName => "NRWebWidgets.CustomPlaceholderWidget";
        public override string DisplayName => "CustomPlaceholderWidget";


        public override Icon Icon => _icon;
       
        /// <summary>
        /// Placeholder widgets are kept out of generated documentation.
        /// </summary>
        public override bool ExcludeFromAutoDoc => true;

        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new CustomPlaceholderWidget(key);

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new CustomPlaceholderWidget(key);

        /// <summary>
        /// At kind level, a placeholder may only sit under a CustomWidget kind, besides passing the
        /// base check.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) =>
            base.BaseIsAllowedInKind(parentKind) && parentKind is CustomWidget.Kind;
        public override bool AllowedInReactiveEmails => true;
        public override string DocName => "Placeholder";
        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.CustomWidgetPlaceholder;


        /// <summary>
        /// Exactly two properties are described: the custom style and the template name.
        /// </summary>
        public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
	    {
            
		    get
            {
                yield return Pair.Create((PropertyDescriptor)CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
   yield return Pair.Create((PropertyDescriptor) NRWebWidgets.CustomPlaceholderWidget.TemplateNamePropertyDescriptor, NRWebWidgets.CustomPlaceholderWidget.TemplateNamePropertyMetadata);
}
	    }
	    
	    /// <summary>
	    /// Placeholders expose no runtime properties.
	    /// </summary>
	    public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();
	    
        
        
        
        /// <summary>
        /// Children are stored in two collections: the metadata collection and the child widgets
        /// collection.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children {
            get
            {
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return NRWebWidgets.CustomPlaceholderWidget.ChildWidgetsCollectionMetadata;
                    
            }
        }

        public override bool IsAllowedIn(AbstractObject parent)
        {
            if(!base.IsAllowedIn(parent))
                return false;
            var customWidget = parent as CustomWidget;
            if(customWidget == null)
                return false;
            // Instance-level check. Suppose the descriptor declares 2 placeholders: with 1
            // existing, another is allowed, but with 2 existing it is rejected. A dummy descriptor
            // always allows it.
            return customWidget.ChildPlaceholders.Count() != customWidget.CustomWidgetDescriptor.Placeholders.Count() || customWidget.CustomWidgetDescriptor is DummyCustomWidgetDescriptor;
        }
    }

#endregion

}
}
}
