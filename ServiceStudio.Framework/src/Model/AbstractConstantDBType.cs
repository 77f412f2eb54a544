/*
 * An abstract database type for constant types that pins the database-type kind to the subclass's
 * constant kind and exposes its metadata through the IType interface. When its
 * compilation-interface hash is invalidated, it also invalidates that hash on constant DB input
 * parameters, activity outputs and process outputs that refer to it and whose Type is this object.
 */
using System;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using IType = BridaNia.Model.Types.IType;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Model;

namespace ServiceStudio.Model {
	public abstract class AbstractConstantDBType : AbstractDatabaseType
		, IType, IBasicType
		 {
		#region ScopeCache
		
		/// <summary>
		/// This cache adds no entries beyond those of the database-type scope cache.
		/// </summary>
		protected class AbstractConstantDBTypeScopeCache : AbstractDatabaseTypeScopeCache {
			
			private new AbstractConstantDBType Owner {
				get { return (AbstractConstantDBType)owner; }
			}
			
			public AbstractConstantDBTypeScopeCache(AbstractConstantDBType owner) : base(owner) {}
			
			protected override void AddEntries() {
				base.AddEntries();
			}
		}
		#endregion
		
		#region ScopeEntry

		protected class AbstractConstantDBTypeScopeEntry : AbstractDatabaseTypeScopeEntry {

			private new AbstractConstantDBType Owner {
				get { return (AbstractConstantDBType)OwnerObject; }
			}

			public AbstractConstantDBTypeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractConstantDBType owner)
				: base(parent, context, owner) { }
		}
		#endregion
		#region Interface implementations
		#region Explicitly implemented members

		#region BridaNia.Model.Types.IType

		ISequence<IMetadata> IType.Metadata {
			// A delegate reading Metadata is passed, and each element is exposed as IMetadata
			// unchanged.
			get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
		}
		/// <summary>
		/// The new metadata object gets this type as parent and no key, with managedBy passed as
		/// the only extra constructor argument.
		/// </summary>
		T IType.CreateMetadata<T>(string name, string managedBy) {
			return ModelFactory.Create<T>(
				parent: this,  
				key: null,  
				name: name,  
				new object[] { managedBy });
		}
		#endregion

		#endregion


		#endregion


		public abstract AbstractConstantDBTypeKind AbstractConstantDBTypeKind { get; }

		/// <summary>
		/// Sealed, so the database-type kind always comes from the subclass's
		/// AbstractConstantDBTypeKind.
		/// </summary>
		public sealed override AbstractDatabaseTypeKind AbstractDatabaseTypeKind {
			get { return AbstractConstantDBTypeKind; }
		}
		#region Static constructor

		static AbstractConstantDBType() {
		}
		#endregion
		#region Constructor

		protected AbstractConstantDBType(AbstractObject parent) : base(parent) {
			EnterWriteLock();
			try {
			}
			finally {
				ExitWriteLock();
			}
		}

		protected AbstractConstantDBType(ObjectKey key) : base(key) {
		}

		protected internal AbstractConstantDBType(AbstractObject parent, ObjectKey key) : base(parent, key) {
			EnterWriteLock();
			try {
			}
			finally {
				ExitWriteLock();
			}
		}

		protected AbstractConstantDBType(IUndoDeserializer reader) : base(reader) {
		}
		#endregion
		#region DependentsOnCompilationInterfaceHashInvalidated
		protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
			// The base invalidation runs first. Referers of each listed class are then filtered to
			// those whose Type is this object, so a referer of that class holding a different type
			// keeps its hash.
			base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
			ReferersOfType<Variables.AbstractConstantDBInputParameter>().Where(e => e.Type == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
			ReferersOfType<Variables.AbstractActivityOutput>().Where(e => e.Type == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
			ReferersOfType<Variables.AbstractProcessOutput>().Where(e => e.Type == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));			
		}
		#endregion
	}
}
