/*
 * Base for undo operations that invalidate a cache entry identified by an eSpace instance, an
 * object key and a cache type. Undo and Redo both call the same ChangeValue. Equality and hashing
 * over those three keys let two invalidations of the same entry compare equal.
 */
using System;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Undo
{

	public abstract class InvalidateCacheOperation : Operation
	{
		protected readonly Guid eSpaceInstanceId;
		protected readonly ObjectKey objKey;
		protected readonly Operations.CacheType cacheType; 
		public Operations.CacheType CacheType { get { return this.cacheType; } }

		protected InvalidateCacheOperation(Guid eSpaceInstanceId, ObjectKey objKey, Operations.CacheType cacheType)
		{
			this.eSpaceInstanceId = eSpaceInstanceId;
			this.objKey = objKey;
			this.cacheType = cacheType;
		}

		/// <summary>
		/// Undo and Redo both call this, so an implementation must give the right result whichever
		/// direction it is replayed in.
		/// </summary>
		protected abstract void ChangeValue();

		public sealed override void Undo()
		{
			this.ChangeValue();
		}

		public sealed override void Redo()
		{
			this.ChangeValue();
		}

		/// <summary>
		/// Only the two view-generation cache types may be registered while the eSpace is
		/// read-only.
		/// </summary>
		public bool IsAllowedInReadOnlyMode
		{
			get { return this.cacheType == Operations.CacheType.ViewGeneration || this.cacheType == Operations.CacheType.ChildCollectionsViewGeneration; }
		}
		
		/// <summary>
		/// Returning false by default means no operation merges another into itself unless a
		/// subclass overrides this.
		/// </summary>
		public virtual bool Combine(InvalidateCacheOperation other)
		{
			return false;
		}

		public virtual bool OnlyRegisterOnce
		{
			get { return true; }
		}

		public override void Dispose() { }

		public override bool Equals(object obj)
		{
			InvalidateCacheOperation other = obj as InvalidateCacheOperation;

			return other != null
				&& this.eSpaceInstanceId == other.eSpaceInstanceId
				&& this.objKey == other.objKey
				&& this.cacheType == other.cacheType;
		}

		/// <summary>
		/// XOR of the three hashes keeps equal operations on equal hashes, as Equals requires.
		/// </summary>
		public override int GetHashCode()
		{
			return this.eSpaceInstanceId.GetHashCode() ^ this.objKey.GetHashCode() ^ this.cacheType.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("Invalidate {0} Cache {1}", this.cacheType.ToString(), this.objKey);
		}
	}
}
