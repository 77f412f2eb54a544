/*
 * Scope caches for content nodes are built here. Each cache level (content node, web content node,
 * web interactive content node) first runs its base's AddEntries or AddExtraEntries and then adds
 * its own members: local variables, widgets and the owner itself; then input parameters, data
 * actions and data sets. AvoidEntry can drop a whole collection. The scope entry classes follow
 * the same chain but only pass parent, context and owner upward. WebScreenDataSet widens cache
 * invalidation to its parent and changes how two query properties appear.
 */
#nullable disable
namespace ServiceStudio.Model
{
  using ServiceStudio;
  using ServiceStudio.Commands;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.Import;
  using ServiceStudio.Model.PropertyDescriptors;
  using ServiceStudio.Scope;
  using ServiceStudio.PluginAPI.Commands;
  using ServiceStudio.PluginAPI.Model.UI;
  using ServiceStudio.Hashes;
  using ServiceStudio.Undo;
  using BridaNia.RuntimeCommon;
  using BridaNia.ObjectKeys;
  using C5;
  using System.Linq;

  #region Nodes
  public static partial class NRNodes
  {
    #region Classes
    #region WebScreenDataSet
    public sealed partial class WebScreenDataSet : Nodes.AbstractDataSet
    {
      #region Methods
      /// <summary>
      /// The base invalidation runs first. Then the parent's own top-level scope caches are cleared
      /// too, so entries cached at the parent's level are rebuilt rather than kept stale.
      /// </summary>
      public override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
      {
        base.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
        GetParent().InvalidateTopLevelScopeEntriesCaches();
      }

      /// <summary>
      /// Properties are matched by descriptor reference. Only the Timeout descriptor gets a new
      /// label; every other property keeps the base display name.
      /// </summary>
      internal override string GetPropertyDisplayNameOverride(PropertyDescriptor prop)
      {
        if (prop == Nodes.AbstractQuery.TimeoutPropertyDescriptor)
        {
          return "Server Request Timeout";
        }
        return base.GetPropertyDisplayNameOverride(prop);
      }

      /// <summary>
      /// The Cache property is hidden for this data set. Visibility of all other properties is
      /// still decided by the base class.
      /// </summary>
      internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
      {
        if (prop == Nodes.AbstractQuery.CachePropertyDescriptor)
        {
          return false;
        }
        return base.PropertyIsUserVisible(prop);
      }
      #endregion
    }
    #endregion

    #region AbstractContentNode
    public abstract partial class AbstractContentNode
    {
      #region Caches
      /// <summary>
      /// Collects the named items a content node exposes to its scope. Subclasses extend it by
      /// overriding AddEntries and AddExtraEntries and calling the base first.
      /// </summary>
      protected class AbstractContentNodeScopeCache : AbstractNodeScopeCache
      {
        #region Properties
        /// <summary>
        /// The constructor takes only an AbstractContentNode, so this cast of the base owner field
        /// holds for caches built through it.
        /// </summary>
        private AbstractContentNode Owner { get { return (AbstractContentNode) owner; } }
        #endregion

        #region Constructors
        public AbstractContentNodeScopeCache(AbstractContentNode owner)
          : base(owner)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Base entries are added before local variables. When AvoidEntry matches the
        /// local-variables metadata, the whole collection is skipped, not single items.
        /// </summary>
        protected override void AddEntries()
        {
          base.AddEntries();

          if (!AvoidEntry(LocalVariablesCollectionMetadata))
            ((ISSCollection<Variables.LocalVariable>)Owner.LocalVariables).Apply(obj => Add(obj));
        }

        /// <summary>
        /// After the base extra entries, every widget that implements IReferedInScope is added.
        /// Then the owner node is added too, but only if it implements that interface itself.
        /// </summary>
        protected override void AddExtraEntries()
        {
          base.AddExtraEntries();

          Owner.AllWidgets.OfType<ServiceStudio.Model.Interfaces.IReferedInScope>().Apply(widget => Add(widget));

          if (Owner is ServiceStudio.Model.Interfaces.IReferedInScope referedInScope)
            Add(referedInScope);
        }
        #endregion
      }
      #endregion

      #region ScopeEntry
      /// <summary>
      /// Adds no behaviour; it only fixes the owner type for the entry that represents a content
      /// node in scope.
      /// </summary>
      protected class AbstractContentNodeScopeEntry : AbstractNodeScopeEntry
      {
        #region Properties
        private AbstractContentNode Owner { get { return (AbstractContentNode) OwnerObject; } }
        #endregion

        #region Constructors
        public AbstractContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractContentNode owner)
          : base(parent, context, owner)
        {
        }
        #endregion
      }
      #endregion
    }
    #endregion

    #region AbstractWebContentNode
    public abstract partial class AbstractWebContentNode
    {
      #region Caches
      protected class AbstractWebContentNodeScopeCache : AbstractContentNode.AbstractContentNodeScopeCache
      {
        #region Properties
        private AbstractWebContentNode Owner { get { return (AbstractWebContentNode) owner; } }
        #endregion

        #region Constructors
        public AbstractWebContentNodeScopeCache(AbstractWebContentNode owner)
          : base(owner)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only delegates, so a web content node's entries are exactly those of a content node.
        /// </summary>
        protected override void AddEntries()
        {
          base.AddEntries();
        }
        #endregion
      }
      #endregion

      #region ScopeEntry
      protected class AbstractWebContentNodeScopeEntry : AbstractContentNode.AbstractContentNodeScopeEntry
      {
        #region Properties
        private AbstractWebContentNode Owner { get { return (AbstractWebContentNode) OwnerObject; } }
        #endregion

        #region Constructors
        public AbstractWebContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractWebContentNode owner)
          : base(parent, context, owner)
        {
        }
        #endregion
      }
      #endregion
    }
    #endregion

    #region AbstractWebInteractiveContentNode
    public abstract partial class AbstractWebInteractiveContentNode
    {
      #region Caches
      protected class AbstractWebInteractiveContentNodeScopeCache : AbstractWebContentNode.AbstractWebContentNodeScopeCache
      {
        #region Properties
        private AbstractWebInteractiveContentNode Owner { get { return (AbstractWebInteractiveContentNode) owner; } }
        #endregion

        #region Constructors
        public AbstractWebInteractiveContentNodeScopeCache(AbstractWebInteractiveContentNode owner)
          : base(owner)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// The resulting order is local variables, then input parameters, then data actions. Each
        /// collection is skipped on its own when AvoidEntry matches its metadata.
        /// </summary>
        protected override void AddEntries()
        {
          base.AddEntries();

          if (!AvoidEntry(InputParametersCollectionMetadata))
            ((ISSCollection<Variables.SerializableInputParameter>)Owner.InputParameters).Apply(obj => Add(obj));

          if (!AvoidEntry(DataActionsCollectionMetadata))
            Owner.DataActions.Apply(obj => Add(obj));
        }

        /// <summary>
        /// Data sets are added after the widgets and owner from the base. None of them are checked
        /// against AvoidEntry.
        /// </summary>
        protected override void AddExtraEntries()
        {
          base.AddExtraEntries();

          Owner.DataSets.Apply(ds => Add(ds));
        }
        #endregion
      }
      #endregion

      #region ScopeEntry
      /// <summary>
      /// Like the other entry classes, it only narrows the owner type and forwards its arguments.
      /// </summary>
      protected class AbstractWebInteractiveContentNodeScopeEntry : AbstractWebContentNode.AbstractWebContentNodeScopeEntry
      {
        #region Properties
        private AbstractWebInteractiveContentNode Owner { get { return (AbstractWebInteractiveContentNode) OwnerObject; } }
        #endregion

        #region Constructors
        public AbstractWebInteractiveContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractWebInteractiveContentNode owner)
          : base(parent, context, owner)
        {
        }
        #endregion
      }
      #endregion
    }
    #endregion
    #endregion
  }
  #endregion
}
