/*
 * Models a system-defined exception that may only sit directly under an ESpace and whose one child
 * collection holds metadata. Through the explicit IException members, callers read that metadata
 * as a sequence and create new metadata with this object as parent. Visitors reach it by double
 * dispatch through Accept, OnEnter and OnExit. Scope lookup goes through nested entry and cache
 * types that add nothing beyond their bases. The nested Kind gives the static description: names,
 * construction from a key when loading or merging, the ESpace-only parent rule and the Folder
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{

  public sealed class SystemException : AbstractSystemException, BridaNia.Model.Logic.IException
  {
    /// <summary>
    /// Each read builds a new wrapper around a lambda rather than a copy, so the sequence follows
    /// the current Metadata collection; the second lambda hands each element back unchanged.
    /// </summary>
    BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.IException.Metadata 
    { get { return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); } }

    /// <summary>
    /// The new metadata gets this exception as its parent; name and managedBy are forwarded as
    /// given, with null for the argument between them.
    /// </summary>
    T BridaNia.Model.Logic.IException.CreateMetadata<T>( string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }
    #region Auto Generated (Do not modify brackets start here)

    public sealed override AbstractSystemExceptionKind AbstractSystemExceptionKind
    {
      // Every instance returns the same shared Kind singleton, so comparisons against
      // Kind.Instance hold for all SystemException objects.
      get { return ServiceStudio.Model.SystemException.Kind.Instance; }
    }

    /// <summary>
    /// Parent space of this <see cref="SystemException" /> object.
    /// </summary>
    public ESpace Parent
    {
      // The explicit cast fits Kind.IsAllowedInKind, which admits only ESpace parents; a parent of
      // another type would make the cast throw InvalidCastException.
      get { return (ESpace)GetParent(); }
    }

    #endregion

    #region ParentDependentAction stubs (Do not modify brackets start here)

    /// <exception cref="InvalidOperationException">Cannot execute on System Objects</exception>
    /// <param name="action">The action that will not be called.</param>
    public sealed override void Execute( ParentDependentAction action )
    {
      // This always throws, whatever the action, so any code that runs parent-dependent actions
      // must skip system objects.
      throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)

    [System.Diagnostics.DebuggerNonUserCode()]
    public sealed override void Accept( Visitor visitor )
    {
      visitor.Visit( this );
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)

    [System.Diagnostics.DebuggerNonUserCode()]
    protected sealed override VisitorResult CallOnEnterOfVisitor( RecursiveVisitor visitor )
    {
      return visitor.OnEnter( this );
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)

    [System.Diagnostics.DebuggerNonUserCode()]
    protected sealed override void CallOnExitOfVisitor( RecursiveVisitor visitor )
    {
      visitor.OnExit( this );
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)

    [System.Diagnostics.DebuggerNonUserCode()]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
    {
      // Only IIntermediateObject maps to a collection, and the metadata collection is the only one
      // yielded. For any other type nothing is yielded, and because this is an iterator, the type
      // check below runs only once enumeration starts.
      if ( typeof( Type ) == typeof(IIntermediateObject) )
      {
        yield return MetadataCollectionMetadata;
        yield break;
      }
      CheckIfTypeIsInTypesForESpaceElementSelector( typeof( Type ) );
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)

    [System.Diagnostics.DebuggerNonUserCode()]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
    {
      // Same rule as the indirect query: IIntermediateObject yields just the metadata collection,
      // and other types yield nothing after the check.
      if ( typeof( Type ) == typeof( IIntermediateObject ) )
      {
        yield return MetadataCollectionMetadata;
        yield break;
      }
      CheckIfTypeIsInTypesForESpaceElementSelector( typeof( Type ) );
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)

    public sealed override IEnumerable<CollectionMetadata> ChildCollections
    {
      get
      {
        // The metadata collection is the only child collection, matching Kind.Children.
        yield return MetadataCollectionMetadata;
      }
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)

    /// <summary>
    /// Primitive constructor for <see cref="SystemException" />, taking only the essential parameters.
    /// </summary>
    /// <param name="key">The handle of the SystemException object.</param>
    private SystemException( BridaNia.ObjectKeys.ObjectKey key ):
      base( key )
    {
    }

    /// <summary>
    /// Initializing constructors with editable name (SystemException and Name specific)
    /// </summary>
    /// <param name="parent" >The Parent of the SystemException object.</param>
    /// <param name="key"   >The handle of the SystemException object.</param>
    internal SystemException( ESpace parent, BridaNia.ObjectKeys.ObjectKey key ):
      base( parent, key )
    {
      // OnAfterInit runs under the write lock, and the finally block releases the lock even if
      // OnAfterInit throws.
      EnterWriteLock();
      try
      {
        OnAfterInit();
      }
      finally
      {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Load constructor for <see cref="SystemException" />, taking a undo deserializer to which reads the properties of this object (including properties from this object's class and parent classes).
    /// </summary>
    /// <param name="reader" >The assembler of the SystemException object.</param>
    public SystemException( ServiceStudio.Undo.IUndoDeserializer reader ) :
      base( reader )
    {
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)
    
    /// <summary>
    /// The entry links this exception into the given parent scope entry and context.
    /// </summary>
    public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry( ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
    {
      return new SystemExceptionScopeEntry(parent, context, this);
    }

    /// <summary>
    /// Cache for top-level scope entries; it adds nothing beyond the base entries.
    /// </summary>
    private class SystemExceptionScopeCache: AbstractSystemExceptionScopeCache
    {
      private SystemException Owner { get { return (SystemException)owner; } }

      public SystemExceptionScopeCache(SystemException owner) : base(owner) { }
      
      protected override void AddEntries()
      {
        // Keeps all base entries; new scope entries for this type belong after this call.
        base.AddEntries();
      }
    }
    
    private class SystemExceptionScopeEntry: AbstractSystemExceptionScopeEntry
    {
      private SystemException Owner { get { return (SystemException)OwnerObject; } }

      public SystemExceptionScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SystemException owner) : base(parent, context, owner)
      {
      }
    }
    
    /// <summary>
    /// Gives this object's top-level scope entries the SystemException-specific cache.
    /// </summary>
    protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
    {
      return new SystemExceptionScopeCache(this);
    }
    
    #endregion

    #region Auto Generated (Do not modify brackets start here)

    /// <summary>
    /// Initializing constructor for <see cref="SystemException" />, creating object with given parent and given name.
    /// </summary>
    /// <param name="parent">The Parent of the SystemException object.</param>
    /// <param name="key">The handle of the SystemException object.</param>
    /// <param name="name" >The name of the SystemException object.</param>
    internal SystemException( ESpace parent, BridaNia.ObjectKeys.ObjectKey key, string name ):
      base( parent, key, name )
    {
    }

    #endregion

    #region Auto Generated (Do not modify brackets start here)

    /// <summary>
    /// Static type of <see cref="SystemException" />
    /// </summary>
    public sealed class Kind : AbstractSystemExceptionKind<SystemException.Kind>
    {
    #region Auto Generated (Do not modify brackets start here)

      /// <summary>
      /// TagName, DisplayName and DocName all return the same literal, so renaming the type means
      /// changing all three.
      /// </summary>
      public override string TagName { get { return "SystemException"; } }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      public override string DisplayName { get { return "SystemException"; } }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      /// <summary>
      /// Instances are left out of generated documentation.
      /// </summary>
      public override bool ExcludeFromAutoDoc { get { return true; } }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader( BridaNia.ObjectKeys.ObjectKey key )
      {
        // Loading uses the key-only constructor, which skips the locked OnAfterInit step that the
        // parent-and-key constructor performs.
        return new ServiceStudio.Model.SystemException( key );
      }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge( BridaNia.ObjectKeys.ObjectKey key )
      {
        // Merging builds the object the same way as loading, from its key alone.
        return new ServiceStudio.Model.SystemException( key );
      }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      public override bool IsAllowedInKind( ServiceStudio.Model.AbstractObjectKind parentKind )
      {
        // Both checks must pass: for example, a parentKind that passes BaseIsAllowedInKind but is
        // not ESpace.Kind.Instance gives false.
        return BaseIsAllowedInKind( parentKind ) && parentKind == ServiceStudio.Model.ESpace.Kind.Instance;
      }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      /// <summary>
      /// Marks instances as system objects; Execute above rejects parent-dependent actions on them.
      /// </summary>
      public override bool IsSystemObject { get { return true; } }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      public override string DocName { get { return "SystemException"; } }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
      {
        // Ties the kind to the SystemException software unit class.
        get { return BridaNia.Model.Implementation.SoftwareUnitClass.SystemException; }
      }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
      {
        get
        {
          // Folder is the only property this kind reports, paired with its metadata.
          yield return BridaNia.RuntimeCommon.Pair.Create( (ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata );
        }
      }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string,bool,string>> RuntimeProperties
      {
        get
        {
          // No runtime properties; an empty sequence is returned rather than null, so callers can
          // enumerate it directly.
          return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
        }
      }
    #endregion

    #region Auto Generated (Do not modify brackets start here)

      public override IEnumerable<CollectionMetadata> Children
      {
        get
        {
          // Mirrors the instance-level ChildCollections, so the kind and its objects report the
          // same single metadata collection.
          yield return MetadataCollectionMetadata;
        }
      }
    #endregion
    }
    #endregion
  }
}
