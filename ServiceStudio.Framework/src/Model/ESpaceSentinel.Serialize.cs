/*
 * Builds sentinels in several ways: from a parent, from an object key during load, or from an undo
 * reader. It writes Metadata to the binary stream, loads it from XML, and creates the sentinel's
 * scope entry and top-level scope cache. Every constructor starts `_metadata` as an empty
 * sequence, so later code never sees it null.
 */
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
	public sealed partial class ESpaceSentinel {
		#region Constructors
		public ESpaceSentinel(ESpace parent) : this((IParent<ESpaceSentinel>)parent) {
		}

		/// <summary>
		/// OnAfterInit runs under the write lock, and the finally block releases the lock even if
		/// initialization throws.
		/// </summary>
		public ESpaceSentinel(IParent<ESpaceSentinel> parent) : base(parent.AsAbstractObject)
		{
		    _metadata = Collections.EmptySequence<AbstractMetadata>();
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
		/// The loader path skips OnAfterInit and the lock, and leaves Metadata empty for
		/// InitializeCollectionDuringLoad.
		/// </summary>
		private ESpaceSentinel(ObjectKey key) : base(key) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}
		#endregion Constructors
		
		#region Undo
		public ESpaceSentinel(IUndoDeserializer reader) : base(reader) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			// The reader may leave the field null, so the check below restores the empty sequence.
			reader.Read(out _metadata);
			if (_metadata == null) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
		}
		#endregion Undo
		
		#region Serialization
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
            // Metadata is written only when the writer opts into that collection. A reader must
            // then see the same decision to stay in step.
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
				writer.Write(Metadata);
			}
		}
		#endregion Serialization

		#region Deserialization
		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
            // Loads the Metadata children through the Metadata index, which
            // InitializeCollectionDuringLoad handles.
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
				loader.LoadChildren(this, (CollectionIndex)CollectionIndex.Metadata);
			}
		}
		
		#endregion Deserialization

		#region Scopes
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return new ESpaceSentinelScopeEntry(parent, context, this);
		}
		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new ESpaceSentinelScopeCache(this);
		}
				
		#region Scope cache
		private class ESpaceSentinelScopeCache : AbstractObjectScopeCache {
			private ESpaceSentinel Owner {
				get {
					return (ESpaceSentinel)owner;
				}
			}
			public ESpaceSentinelScopeCache(ESpaceSentinel owner) : base(owner)	{
			}

			/// <summary>
			/// Adds only the base entries, so the sentinel contributes no extra names to its scope.
			/// </summary>
			protected override void AddEntries()  {
				base.AddEntries();
			}
		}
		#endregion Scope cache
		#region Scope entry
		private class ESpaceSentinelScopeEntry : AbstractObjectScopeEntry {
			private ESpaceSentinel Owner {
				get {
					return (ESpaceSentinel)OwnerObject;
				}
			}

			public ESpaceSentinelScopeEntry(ScopeEntry parent, AbstractObject context, ESpaceSentinel owner) : base(parent, context, owner)
			{
			}
		}
		#endregion Scope entry
		#endregion Scopes
	}
}
