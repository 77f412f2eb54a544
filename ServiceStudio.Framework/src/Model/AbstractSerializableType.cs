/*
 * An abstract model type for serializable types that bridges the type-kind hierarchy and passes
 * compilation-interface hash invalidation on to the elements that use the type. When this type's
 * compilation-interface hash is invalidated, the base dependents are handled first. Then the same
 * hash is invalidated on serializable input and output parameters, meta-entity attributes and
 * structure attributes whose Type is this type. Constructors that receive a parent wrap an empty
 * body in the write lock. The nested scope cache and entry add nothing beyond their base types.
 */
using System;
using System.Linq;
using System.ComponentModel.Design;

using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Hashes;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.Interfaces;


using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.Internal.Db;


namespace ServiceStudio.Model
{
    public  abstract partial class AbstractSerializableType : AbstractType,
			ITypeSignature
	{
        public abstract AbstractSerializableTypeKind AbstractSerializableTypeKind { get; }

        /// <summary>
        /// Sealed, so the base kind always equals the serializable kind that the subclass supplies.
        /// </summary>
        public sealed override AbstractTypeKind AbstractTypeKind
        {
            get { return AbstractSerializableTypeKind; }
        }

        #region Constructors

		static AbstractSerializableType()
		{
		}

		protected AbstractSerializableType(AbstractObject parent) : base(parent)
		{
			// Try/finally makes sure the write lock is released even if the body throws.
			EnterWriteLock();
			try
			{
			}
			finally
			{
				ExitWriteLock();
			}
		}

		protected AbstractSerializableType(ObjectKey key) : base(key)
		{
		}

	    protected internal AbstractSerializableType(AbstractObject parent, ObjectKey key) : base(parent, key)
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

		protected AbstractSerializableType(IUndoDeserializer reader) : base(reader)
		{
		}

        #endregion

	    /// <summary>
	    /// The base dependents are invalidated first, and then each referer whose Type compares
	    /// equal (==) to this type. A referer that points at this type through some other property
	    /// is left alone. For example, an output parameter declared with this type is invalidated,
	    /// but a structure attribute of another type is not.
	    /// </summary>
	    protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
	    {
		    base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

				ReferersOfType<AbstractSerializableInputParameter>().Where(e => (e.Type == this)).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
				ReferersOfType<AbstractSerializableOutputParameter>().Where(e => (e.Type == this)).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
				ReferersOfType<MetaEntityAttribute>().Where(e => (e.Type == this)).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
				ReferersOfType<AbstractStructureAttribute>().Where(e => (e.Type == this)).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
			}


#region Scope Management

		protected class AbstractSerializableTypeScopeCache : AbstractTypeScopeCache
		{
			/// <summary>
			/// Casts the base owner field to the concrete type and throws if the cache belongs to
			/// another kind of object.
			/// </summary>
			AbstractSerializableType Owner { get { return (AbstractSerializableType) owner; } }

			public AbstractSerializableTypeScopeCache(AbstractSerializableType owner) : base(owner) { }

			protected override void AddEntries()
			{
				base.AddEntries();
			}

		}

		protected class AbstractSerializableTypeScopeEntry : AbstractTypeScopeEntry
		{
			AbstractSerializableType Owner { get { return (AbstractSerializableType) OwnerObject; } }

			public AbstractSerializableTypeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSerializableType owner) : base(parent, context, owner) { }

		}


#endregion
    }
}
