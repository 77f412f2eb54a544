using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using System;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Clone;

namespace ServiceStudio.Model
{
	public static partial class Collections
	{
		#region Private Classes

		/// <summary>
		/// Keyed collection of model objects, exposed through the ISSCollection interface.
		/// </summary>
		private partial class SSCollection<Type> : KeyedCollection<Type>, ISSCollection<Type> where Type : IObject
		{
		}

		/// <summary>
		/// Ordered keyed sequence of model objects, exposed through the ISSSequence interface.
		/// </summary>
		private partial class SSSequence<Type> : KeyedSequence<Type>, ISSSequence<Type> where Type : IObject
		{
		}

		#region SingletonToReadOnlyReadOnlyCollectionAdapter

		private partial class SingletonToReadOnlySSSequenceAdapter<Type> : ISSSequence<Type> where Type : IObject
		{
		}

		#endregion
		#endregion
	}
}
