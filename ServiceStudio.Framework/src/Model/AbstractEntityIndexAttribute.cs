/// <summary>AbstractEntityIndexAttribute model object</summary>
namespace ServiceStudio.Model
{
  using BridaNia.Model.Implementation;
  using BridaNia.ObjectKeys;
  using BridaNia.RuntimeCommon;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using System;

  public abstract partial class AbstractEntityIndexAttribute : AbstractObject, ServiceStudio.Model.Interfaces.IIntermediateObject
  {
        /// <summary>
        /// Returns the entity attribute this entry points at; AbstractEntityIndex verification
        /// reads its type and length, and skips the entry when that type is null.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractEntityAttribute GetAttribute();
        /// <summary>
        /// Both the object kind and the intermediate object kind below return this value, so the
        /// two always agree.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractEntityIndexAttributeKind AbstractEntityIndexAttributeKind { get; }
    /// <summary>
    /// The flag is ignored; the answer is true in every case.
    /// </summary>
    bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) { return true; }

    protected override ServiceStudio.Hashes.MergeId InnerGetMergeId()
    {
      // The merge id is this entry's position among its parent's index entries, so reordering or
      // deleting earlier entries changes the id of later ones. An entry not found among them gives
      // an index of -1.
      int index = GetParent().GetAllChildrenOfType<AbstractEntityIndexAttribute>().IndexOf(this);
      // The id pairs the object with its position; for example, the third entry under an index
      // gets position 2.
      return new ServiceStudio.Hashes.MergeId(this, index);
    }

    #region Specific

    #region Properties

    #region AbstractObjectKind

    /// <summary>
    /// Sealed here, so subclasses choose their kind only through AbstractEntityIndexAttributeKind.
    /// </summary>
    public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractEntityIndexAttributeKind; } }
    IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind { get { return AbstractEntityIndexAttributeKind; } }

    #endregion

    /// <summary>
    /// Entries are hidden from the user; their properties still show through the owning index,
    /// since ContributesWithProperties always returns true.
    /// </summary>
    public override bool IsUserVisible { get { return false; } }
    #endregion

    #endregion

    #region Constructors

    static AbstractEntityIndexAttribute()
    {
    }

    protected AbstractEntityIndexAttribute(AbstractObject parent)
        : base(parent)
    {
      EnterWriteLock();
      try
      {
      }
      finally
      {
        ExitWriteLock();
      }
    }

    protected AbstractEntityIndexAttribute(ObjectKey key)
        : base(key)
    {
    }

    /// <summary>
    /// No fields of its own are read here; a field added to this class must be read here in the
    /// same order it is written when serialized.
    /// </summary>
    protected AbstractEntityIndexAttribute(IUndoDeserializer reader)
      : base(reader)
    {
    }

    #endregion

    #region Scope

    protected class AbstractEntityIndexAttributeScopeCache : ServiceStudio.Scope.AbstractObjectScopeCache
    {
      /// <summary>
      /// Narrows the base owner to this type; the constructor only accepts this type, so the cast
      /// holds.
      /// </summary>
      private new AbstractEntityIndexAttribute Owner { get { return (AbstractEntityIndexAttribute)base.owner; } }

      public AbstractEntityIndexAttributeScopeCache(AbstractEntityIndexAttribute owner)
        : base(owner)
      {
      }

      /// <summary>
      /// Adds no scope entries beyond those of the base cache.
      /// </summary>
      protected override void AddEntries()
      {
        base.AddEntries();
      }

    }

    /// <summary>
    /// Adds nothing to the base scope entry beyond the typed owner.
    /// </summary>
    protected class AbstractEntityIndexAttributeScopeEntry : ServiceStudio.Scope.AbstractObjectScopeEntry
    {
      private new AbstractEntityIndexAttribute Owner { get { return (AbstractEntityIndexAttribute)base.OwnerObject; } }

      public AbstractEntityIndexAttributeScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractEntityIndexAttribute owner)
        : base(parent, context, owner)
      {
      }
    }

    #endregion
  }
}
