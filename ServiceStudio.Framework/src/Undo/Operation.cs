/*
 * Abstract base for undo and redo operations, plus the static gatekeeping that decides whether a
 * new operation is recorded with UndoManager. Each protected CreateAndAdd overload supplies the
 * owning eSpace id and a deleted check, then passes everything to one private method. That method
 * drops the operation when the eSpace is unloaded, change tracking is off, or an undo or redo is
 * in progress, and it throws in read-only mode. Cache invalidations take a separate path that
 * allows some cache types in read-only mode and also stops after a rollback.
 */
using System;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo.ObjectLookups;

namespace ServiceStudio.Undo
{
	public abstract class Operation : IDisposable
	{
        public virtual global::ServiceStudio.Undo.Operation GetInverse() => null;
		public abstract void Undo();
		public abstract void Redo();
		public abstract void Dispose();

		/// <summary>
		/// A null object returns true at once, so the null wasDeletedFunc passed by the Guid-only
		/// overloads is never called. Otherwise a new object with optimizeNewObj true gives false
		/// without calling wasDeletedFunc.
		/// </summary>
		private static bool ShouldCreateOperation(Guid ownerESpaceInstanceId, ITrackableObject obj, Func<bool> wasDeletedFunc, bool optimizeNewObj)
		{
			return (obj == null) ||
				((optimizeNewObj == false || !obj.New) && !wasDeletedFunc());
		}

		private static void CreateAndAdd(Guid ownerESpaceInstanceId, ITrackableObject obj, Func<bool> wasDeletedFunc, Func<Operation> operationConstructor, bool optimizeNewObj)
		{
			ESpace eSpace = ESpaceInstances.GetESpaceByInstanceId(ownerESpaceInstanceId);
			if (eSpace == null)
			{
				// An unloaded eSpace throws only in debug mode or under an attached debugger;
				// otherwise the operation is dropped without notice.
				if (Runtime.Instance.DebugMode || System.Diagnostics.Debugger.IsAttached)
					throw new InvalidOperationException("The eSpace was unloaded");

				return;
			}

			if (eSpace.ReadOnlyMode)
				throw new InvalidOperationException("The eSpace is in read only mode");

			if (!eSpace.TrackChanges)
				return;

			if (UndoManager.InsideUndoOrRedo)
				return;

			// The decision is handed to UndoManager.Add together with the constructor rather than
			// used here to return early.
			bool shouldCreateOperation = ShouldCreateOperation(ownerESpaceInstanceId, obj, wasDeletedFunc, optimizeNewObj);
			UndoManager.Add(operationConstructor, shouldCreateOperation, eSpace);
		}

		private static void CreateAndAddCacheFieldOperation(Guid ownerESpaceInstanceId, ITrackableObject obj, Func<bool> wasDeletedFunc, Func<InvalidateCacheOperation> operationConstructor)
		{
			ESpace eSpace = ESpaceInstances.GetESpaceByInstanceId(ownerESpaceInstanceId);
			if (eSpace == null)
			{
				if (Runtime.Instance.DebugMode || System.Diagnostics.Debugger.IsAttached)
					throw new InvalidOperationException("The eSpace was unloaded");

				return;
			}

			InvalidateCacheOperation cachedOperation = null;
			// In read-only mode the operation is built now to ask whether its cache type is
			// allowed. The instance is reused below, so the delegate runs at most once.
			if (eSpace.ReadOnlyMode)
			{
				cachedOperation = operationConstructor();

				if (!cachedOperation.IsAllowedInReadOnlyMode)
					throw new InvalidOperationException("The eSpace is in read only mode");
			}

			if (!eSpace.TrackChanges)
				return;

			// Last test is because when an operation is rolledback
			// all operations in the UndoForRoolback are redone and all cache operations checks if they need to be recreated
			// This in turn is only OK because all cache operations are done through this method and always create a new operation
			// No state checking should be done on this method or methods that call it
			if (UndoManager.InsideUndoOrRedo || UndoManager.WasRolledback)
				return;

			// Passing true means cache operations are never recorded for objects that are still
			// new.
			if(ShouldCreateOperation(ownerESpaceInstanceId, obj, wasDeletedFunc, true))
				UndoManager.Add(cachedOperation ?? operationConstructor(), eSpace);
		}

		protected static void CreateAndAdd(Guid ownerESpaceInstanceId, Func<Operation> operationConstructor)
		{
			CreateAndAdd(ownerESpaceInstanceId, null, null, operationConstructor, true);
		}

		protected static void CreateAndAdd(ITrackableObject obj, Func<Operation> operationConstructor, bool optimizeNewObj)
		{
			CreateAndAdd(obj.Id.OwnerESpaceInstanceId, obj, () => UndoManager.WasDeleted(obj, obj.Id.OwnerESpaceInstanceId), operationConstructor, optimizeNewObj);
		}

		protected static void CreateAndAdd(ITrackableObject obj, Func<Operation> operationConstructor)
		{
			CreateAndAdd(obj, operationConstructor, true);
		}

		protected static void CreateAndAdd(ExpressionElement obj, Func<Operation> operationConstructor)
		{
			// Elements with no OwnerExpression are skipped entirely, with no checks and no
			// exception.
			if (obj.OwnerExpression != null)
			{
				Guid ownerESpaceInstanceId = ((IObjectWithIdentifier)obj).Id.OwnerESpaceInstanceId;
				CreateAndAdd(ownerESpaceInstanceId, obj, () => UndoManager.WasDeleted(obj, ownerESpaceInstanceId), operationConstructor, true);
			}
		}

		protected static void CreateAndAddCacheFieldOperation(Guid ownerESpaceInstanceId, Func<InvalidateCacheOperation> operationConstructor)
		{
			CreateAndAddCacheFieldOperation(ownerESpaceInstanceId, null, null, operationConstructor);
		}

		protected static void CreateAndAddCacheFieldOperation(ITrackableObject obj, Func<InvalidateCacheOperation> operationConstructor)
		{
			CreateAndAddCacheFieldOperation(obj.Id.OwnerESpaceInstanceId, obj, () => UndoManager.WasDeleted(obj, obj.Id.OwnerESpaceInstanceId), operationConstructor);
		}

		/// <summary>
		/// By default the object lookup is ignored and the parameterless Undo and Redo are used.
		/// </summary>
		internal virtual void Undo(IUndoAndRedoObjectLookup objectLookup)
		{
			this.Undo();
		}

		internal virtual void Redo(IUndoAndRedoObjectLookup objectLookup)
		{
			this.Redo();
		}
	}
}
