/*
 * Gives the model's keyed collections and keyed sequences an owning object and the owner's
 * collection metadata. Either setter rebuilds the collection identifier from the two values, so
 * they can be assigned in either order. A single-item read-only sequence adapter reports no owner
 * or metadata and refuses assignments.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using System;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Clone;

namespace ServiceStudio.Model
{
	public static partial class Collections
	{
		#region Private Classes

		private partial class SSCollection<Type> : KeyedCollection<Type>, ISSCollection<Type> where Type : IObject
		{
			private AbstractObject parent;
			private CollectionMetadata parentCollectionMetadata;

			/// <summary>
			/// Once both the owner and its collection are known, the collection takes their identifier.
			/// </summary>
			public AbstractObject Parent
			{
				get { return parent; }
				// Setting null here leaves collectionId unchanged, because Reidentify writes only
				// when both values are present.
				set { parent = value; Reidentify(); }
			}

			public CollectionMetadata ParentCollectionMetadata
			{
				get { return parentCollectionMetadata; }
				set { parentCollectionMetadata = value; Reidentify(); }
			}

			private void Reidentify()
			{
				// For example, setting Parent first changes nothing, and setting
				// ParentCollectionMetadata afterwards creates the identifier from both values.
				if (parent != null && parentCollectionMetadata != null)
					collectionId = CollectionIdentifier.Create(parent, parentCollectionMetadata);
			}
		}

		private partial class SSSequence<Type> : KeyedSequence<Type>, ISSSequence<Type> where Type : IObject
		{
			private AbstractObject parent;
			private CollectionMetadata parentCollectionMetadata;

			/// <summary>
			/// Once both the owner and its collection are known, the collection takes their identifier.
			/// </summary>
			public AbstractObject Parent
			{
				get { return parent; }
				set { parent = value; Reidentify(); }
			}

			public CollectionMetadata ParentCollectionMetadata
			{
				get { return parentCollectionMetadata; }
				set { parentCollectionMetadata = value; Reidentify(); }
			}

			private void Reidentify()
			{
				// This follows the same rule as the collection class: the identifier is written
				// only once both parts are known.
				if (parent != null && parentCollectionMetadata != null)
					collectionId = CollectionIdentifier.Create(parent, parentCollectionMetadata);
			}
		}

		#region SingletonToReadOnlyReadOnlyCollectionAdapter

		private partial class SingletonToReadOnlySSSequenceAdapter<Type> : ISSSequence<Type> where Type : IObject
		{
			/// <summary>
			/// A single item stands in no owner's collection.
			/// </summary>
			AbstractObject ISSCollection.Parent
			{
				get { return null; }
				// Any assignment through the interface throws, even null, because the adapter
				// cannot belong to an owner.
				set { throw new C5.ReadOnlyCollectionException(); }
			}

			CollectionMetadata ISSCollection.ParentCollectionMetadata
			{
				get { return null; }
				set { throw new C5.ReadOnlyCollectionException(); }
			}
		}

		#endregion
		#endregion
	}
}
