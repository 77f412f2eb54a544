/*
 * Keeps this module's derived indexes: which objects refer to which, named references waiting to
 * be rebound, and verify caches with their hidden warnings. It also loads and saves these indexes
 * as separate OML fragments. While `oml.NeedsReferersRebuild` is set, referer updates are skipped
 * until `RebuildReferers` rebuilds both referer indexes from a full walk of the object tree.
 * `RebuildVerifyCaches` moves each cache's own hidden messages into `pendingHiddenWarnings` before
 * clearing the caches, and `TryPopPendingHiddenWarnings` hands them out one key at a time.
 * Byte-producing methods mark the calling thread in `ThreadsThatSkipSaveCachesUpdate` only for the
 * length of one serialization call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using System.Collections;
using BridaNia.Model.Concurrency;
using ServiceStudio.ServerCommunications;
using BridaNia.Model.Implementation;
using ServiceStudio.Import;
using System.IO;
using System.Xml.Serialization;
using BridaNia.Model.Implementation.Oml;
using BridaNia.FrameworkExtensions;
using System.Xml.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using System.Threading;
using BridaNia.MetaModel.CompoundKeys;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Verify;

using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Presenter;


namespace ServiceStudio.Model
{
	public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, IEspace
	{
		/// <summary>
		/// Hidden verify messages waiting to be picked up, keyed by object. Every access shown here
		/// happens inside the ESpace lock.
		/// </summary>
		private readonly Dictionary<ObjectKey, HashSet<VerifyMessage>> pendingHiddenWarnings = new Dictionary<ObjectKey, HashSet<VerifyMessage>>();
		/// <summary>
		/// Threads currently serializing while flagged to skip the save-cache update. The set is
		/// changed only under a lock on itself, because several threads can produce bytes at the
		/// same time.
		/// </summary>
		private readonly HashSet<Thread> ThreadsThatSkipSaveCachesUpdate = new HashSet<Thread>();

		/// <summary>
		/// Collects the objects the query needs, writes only those to a memory stream and returns
		/// the bytes. The saved set is also handed back through `savedObjects`. The thread marker
		/// is always added here, and the finally block removes it even when collecting or writing
		/// throws.
		/// </summary>
		public byte[] GetBytesForTestQuery(IQueryInstanceProvider query, out HashSet<AbstractObject> savedObjects)
		{
			lock (ThreadsThatSkipSaveCachesUpdate)
			{
				ThreadsThatSkipSaveCachesUpdate.Add(Thread.CurrentThread);
			}

			try
			{
				using (var stream = new MemoryStream())
				{
					savedObjects = GetObjectsToSave(query);
					WriteTo(stream, query, savedObjects);
					return stream.ToArray();
				}
			}
			finally
			{
				lock (ThreadsThatSkipSaveCachesUpdate)
				{
					ThreadsThatSkipSaveCachesUpdate.Remove(Thread.CurrentThread);
				}
			}
		}

		/// <summary>
		/// Serializes the whole ESpace, or what `saveMode` selects, into a byte array. The thread
		/// marker is added and removed only when `skipSaveCachesUpdate` is true, so a call with
		/// false leaves the set untouched.
		/// </summary>
		private byte[] InnerTryGetBytes(HashSet<Guid> filesInServer = null, SaveMode saveMode = SaveMode.Full, bool skipSaveCachesUpdate = false, TimeSpan? lockingTimeout = null)
		{
			try
			{
				if (skipSaveCachesUpdate)
				{
					lock (ThreadsThatSkipSaveCachesUpdate)
					{
						ThreadsThatSkipSaveCachesUpdate.Add(Thread.CurrentThread);
					}
				}

				using (var stream = new MemoryStream())
				{
					WriteTo(stream, filesInServer, saveMode, lockingTimeout: lockingTimeout);
					return stream.ToArray();
				}
			}
			finally
			{
				// Uses the same flag as the add, so the block removes only a marker this call
				// placed.
				if (skipSaveCachesUpdate)
				{
					lock (ThreadsThatSkipSaveCachesUpdate)
					{
						ThreadsThatSkipSaveCachesUpdate.Remove(Thread.CurrentThread);
					}
				}
			}
		}

		/// <summary>
		/// Creates the set for a key the first time it is needed. `MustBeTrue` asserts that the
		/// message was new, so adding the same message twice for one key fails that check.
		/// </summary>
		internal void AddPendingHiddenWarning(ObjectKey objectKey, VerifyMessage msg)
		{
			EnterLockESpace();
			try {
				HashSet<VerifyMessage> l;
				if (!pendingHiddenWarnings.TryGetValue(objectKey, out l)) {
					l = new HashSet<VerifyMessage>();
					pendingHiddenWarnings.Add(objectKey, l);
				}
				l.Add(msg).MustBeTrue();
			} finally {
				ExitLockESpace();
			}
		}

		/// <summary>
		/// Removes the key's entry and returns its set, so each batch of warnings is handed out
		/// once. A second call for the same key, or a key that was never added, yields an empty
		/// sequence.
		/// </summary>
		internal IEnumerable<VerifyMessage> TryPopPendingHiddenWarnings(ObjectKey objectKey)
		{
			EnterLockESpace ();
			try {
				HashSet<VerifyMessage> v;
				if (pendingHiddenWarnings.TryGetValue (objectKey, out v)) {
					pendingHiddenWarnings.Remove(objectKey);
					return v;
				}
				return Enumerable.Empty<VerifyMessage>();
			} finally {
				ExitLockESpace();
			}
		}

		internal void RefreshAllOutdatedCacheProperties()
		{
			// Takes one object at a time and removes it before refreshing. The loop re-tests
			// emptiness on every pass, so any object added to the collection during a refresh is
			// also handled within this call. Zombie objects are dropped without a refresh.
			while (!objectsWithOutdatedCacheProperties.IsEmpty()) {
				var toRefresh = objectsWithOutdatedCacheProperties.First();
                objectsWithOutdatedCacheProperties.Remove(toRefresh);
                if (!toRefresh.IsZombie)
                {
                    toRefresh.RefreshCacheProperties();
                }
            }
		}

		/// <summary>
		/// Does nothing when the key has no cache. A cache with no messages is not invalidated. For
		/// a cache that belongs to a property object, the parent cache is checked and invalidated
		/// by the same rule.
		/// </summary>
		internal void InvalidateVerifyCacheIfContainsMessages (ObjectKey objectKey)
		{
			var verifyCache = TryGetVerifyCache (objectKey);
			if (verifyCache == null) {
				return;
			}

			if (!verifyCache.Messages.IsEmpty()) {
				verifyCache.Invalidate(this);
			}

			if (verifyCache.BelongsToPropertyObject) {
				var parentVerifyCache = verifyCache.ParentCache;

				if (!parentVerifyCache.Messages.IsEmpty()) {
					parentVerifyCache.Invalidate(this);
				}
			}
		}

		/// <summary>
		/// Builds each `VerifyCache` from the "VerifyCaches" fragment. A cache is registered only
		/// when the OML does not need a full verify. Otherwise all caches are cleared afterwards,
		/// and `OnAfterLoad` runs only on the caches that were kept.
		/// </summary>
		private void LoadVerifyCaches (OmlLoader loader)
		{
			try {
				loader.LoadChildrenInSeparateFragment<VerifyCache> ("VerifyCaches", () => {
					var verifyCache = new VerifyCache (loader, VerifyCachesReaderWriterLock);
					if (!Oml.NeedsFullVerify) {
						EnterLockESpace();
						try {
							verifyCaches.Add (verifyCache.ObjectKey, verifyCache);
						} finally {
							ExitLockESpace();
						}
					}
					return verifyCache;
				});
			} catch {
				if (Oml.NeedsFullVerify == false) {
					throw;
				}
			}

			if (Oml.NeedsFullVerify)
			{
				EnterLockESpace();
				try {
					verifyCaches.Clear();
				} finally {
					ExitLockESpace();
				}
			}
			else
			{
				foreach (VerifyCache verifyCache in AllVerifyCaches) {
					verifyCache.OnAfterLoad(this);
				}
			}
		}

		/// <summary>
		/// Reads both referer indexes unless a rebuild is already pending. On any failure the
		/// exception is logged and the OML is flagged through `SetErrorOccurredDuringReferersLoad`
		/// instead of being rethrown.
		/// </summary>
		private void LoadReferers ()
		{
			if (!oml.NeedsReferersRebuild) {
				try {
					using (XElementReader reader = oml.GetFragmentXmlReader ("ReferersData")) {
						referersManager.Load (reader);
					}
					
					using (XElementReader reader = oml.GetFragmentXmlReader ("ReferersForCompilerData")) {
						referersForCompilerManager.Load (reader);
					}
					
				} catch (Exception exn) {
					this.GetGeneralLogger().LogException (exn);
					oml.SetErrorOccurredDuringReferersLoad ();
				}
			}
		}

		/// <summary>
		/// Clears both indexes, then records every non-system object that each `IReferer` refers
		/// to. The object-level index gets the pair of objects, and the compiler index gets the
		/// pair of owning compilation units. The work runs without change tracking, and the ESpace
		/// is marked modified afterwards.
		/// </summary>
		public void RebuildReferers()
		{
			DoWithoutTrackingChanges(() =>
			{
				referersManager.Clear();
				referersForCompilerManager.Clear();

				this.DoForSelfAndAllChildren(obj =>
				{
					IReferer referer = obj as IReferer;

					if (referer != null)
				{
					foreach (AbstractObject referee in referer.ReferedObjects)
					{
						if (!referee.AbstractObjectKind.IsSystemObject)
						{
							referersManager.AddReferer(referee, referer);
							referersForCompilerManager.AddReferer(referee.OwnerCompilationUnit, ((IObject)referer).AsAbstractObject.OwnerCompilationUnit);
						}
					}
				}
			});
			});

			SetModified();
		}

		/// <summary>
		/// Clears the rebind registrations and registers again every unbound reference name of each
		/// object that has them. Zombie objects are skipped by `RegisterNamedReference`.
		/// </summary>
		public void RebuildRebindData()
		{
			DoWithoutTrackingChanges(() =>
			{
				rebindManager.Clear();
				this.DoForSelfAndAllChildren((AbstractObject obj) =>
				{
					IObjectWithPropertiesReferedByName referencer = obj as IObjectWithPropertiesReferedByName;
					if (referencer != null)
					{
						foreach (string referenceName in referencer.UnboundReferencesNames)
						{
							RegisterNamedReference(referencer, referenceName);
						}
					}
				});
			});

			SetModified();
		}

		/// <summary>
		/// Any earlier pending warnings are discarded. Each existing cache's own hidden messages
		/// then become the new pending entry for its key, before the caches are cleared.
		/// </summary>
		public void RebuildVerifyCaches ()
		{
			EnterLockESpace();
			try {
				pendingHiddenWarnings.Clear();
				foreach (var kvp in verifyCaches) {
					pendingHiddenWarnings.Add(kvp.Key, kvp.Value.OwnHiddenMessages.LegacyToHashSet());
				}
				verifyCaches.Clear();
			} finally {
				ExitLockESpace();
			}
			// Runs outside the ESpace lock. Only objects that report `NeedsVerifyCache` get a new
			// cache.
			this.DoForSelfAndAllChildren((AbstractObject obj) =>
			{
				if (obj.NeedsVerifyCache)
				{
					obj.InitVerifyCache(false);
				}
			});
		}

		private void LoadSignature()
		{
			using (XElementReader reader = oml.GetFragmentXmlReader("Signature")) {
				signatureManager.Load(reader);
			}
		}

		private void SaveVerifyCaches (Saver saver)
		{
			// Only verified caches that have messages are written. Ordering by `ObjectKey` makes
			// the output order the same on every save.
			saver.SaveChildrenInSeparateFragment<VerifyCache>("VerifyCaches", AllVerifyCaches.Where (c => c.IsVerified && c.HasMessages).OrderBy(c => c.ObjectKey));
		}

		/// <summary>
		/// Writes to the same fragment names that `LoadReferers` reads.
		/// </summary>
		private void SaveReferers()
		{
			using(Oml.Writer writer = oml.GetFragmentXmlWriter("ReferersData"))
			{
				referersManager.Save(writer);
			}
			
			using(Oml.Writer writer = oml.GetFragmentXmlWriter("ReferersForCompilerData"))
			{
				referersForCompilerManager.Save(writer);
			}
		}

		private void SaveCompilationUnits()
		{
			using(Oml.Writer writer = oml.GetFragmentXmlWriter("CompilationUnits"))
			{
				compilationUnitsManager.Save(writer);
			}
		}

		private void SaveSoftwareUnits()
		{
			using (Oml.Writer writer = oml.GetFragmentXmlWriter("SoftwareUnits"))
			{
				softwareUnitsManager.Save(writer);
			}
		}

		private void SaveLicensedFeatures()
		{
			using (Oml.Writer writer = oml.GetFragmentXmlWriter("LicensedFeatures"))
			{
				licensedFeaturesManager.Save(writer);
			}
		}
		
		private void SaveSignature()
		{
			try {
				using (Oml.Writer writer = oml.GetFragmentXmlWriter("Signature"))
				{
					signatureManager.Save(writer);
				}
			}
			catch(Exception e) {
				// While feedback is being submitted, a signature save failure is only logged. In
				// every other case it propagates.
				if(Runtime.Instance.SubmittingFeedback)
					this.GetGeneralLogger().LogException(e);
				else
					throw;
			}
		}
		
		/// <summary>
		/// Registrations for zombie objects are ignored. `AndCheckNotEmpty` checks that the name is
		/// not empty before it is registered.
		/// </summary>
		public void RegisterNamedReference(IObjectWithPropertiesReferedByName obj, string referenceName)
		{
			if (!((IObject)obj).AsAbstractObject.IsZombie) {
				rebindManager.Register(obj, referenceName.AndCheckNotEmpty());
			}
		}
		
		/// <summary>
		/// Registers under the previous name held in the `PreviousValue`.
		/// </summary>
		public void RegisterNamedReference(IObjectWithPropertiesReferedByName obj, PreviousValue previousValue)
		{
		if (!((IObject)obj).AsAbstractObject.IsZombie) {
				RegisterNamedReference (obj, previousValue.PreviousName);
			}
		}

		public void UnregisterAllNamedReferences(IObjectWithPropertiesReferedByName obj)
		{
			if (!((IObject)obj).AsAbstractObject.IsZombie)
			{
				rebindManager.UnregisterAll(obj);
			}
		}

		public void UnregisterNamedReference(IObjectWithPropertiesReferedByName obj, string referenceName)
		{
			if (!((IObject)obj).AsAbstractObject.IsZombie) {
				rebindManager.Unregister(obj, referenceName);
			}
		}

		public void UnregisterNamedReference(IObjectWithPropertiesReferedByName obj, PreviousValue previousValue)
		{
			if (!((IObject)obj).AsAbstractObject.IsZombie) {
				UnregisterNamedReference(obj, previousValue.PreviousName);
			}
		}

		internal IEnumerable<CompoundKey> GetReferers(AbstractObject obj)
		{
			// The ESpace itself never has referers. This overload does not check
			// `NeedsReferersRebuild`, unlike the generic overload below.
			if (obj == this) {
				return Enumerable.Empty<CompoundKey>();
			}
			return referersManager.GetReferers (obj);
		}

		internal IEnumerable<CompoundKey> GetReferers<ObjectType> (AbstractObject obj) where ObjectType : IObject
		{
			if (obj == this || oml.NeedsReferersRebuild) {
				return Enumerable.Empty<CompoundKey>();
			}
			return referersManager.GetReferers<ObjectType> (obj);
		}

		/// <summary>
		/// This is a no-op while a rebuild is pending, because the rebuild recreates every pair.
		/// The asserts require that the object is not the ESpace and that both objects share the
		/// same ESpace. Both indexes are updated together, as in `RebuildReferers`.
		/// </summary>
		internal void AddReferer(AbstractObject obj, IReferer referer)
		{
			if (!oml.NeedsReferersRebuild) {
				obj.MustNotBe(this);
				obj.OwnerESpace.MustBe(((IObject)referer).AsAbstractObject.OwnerESpace);
				referersManager.AddReferer(obj, referer);
				referersForCompilerManager.AddReferer(obj.OwnerCompilationUnit, ((IObject)referer).AsAbstractObject.OwnerCompilationUnit);
			}
		}

		/// <summary>
		/// Mirrors `AddReferer`, removing the pair from both indexes.
		/// </summary>
		internal void RemoveReferer(AbstractObject obj, IReferer referer)
		{
			if (!oml.NeedsReferersRebuild) {
				obj.MustNotBe(this);
				referersManager.RemoveReferer(obj, referer);
				referersForCompilerManager.RemoveReferer(obj.OwnerCompilationUnit, ((IObject)referer).AsAbstractObject.OwnerCompilationUnit);
			}
		}

		/// <summary>
		/// Drops the deleted object from the referer index. If it holds named references, all of
		/// its rebind registrations are removed too.
		/// </summary>
		internal void OnDelete(AbstractObject obj)
		{
			obj.MustNotBe(this);
			referersManager.OnDelete(obj);
			if (obj is IObjectWithPropertiesReferedByName) {
				rebindManager.UnregisterAll((IObjectWithPropertiesReferedByName)obj);
			}
		}

		/// <summary>
		/// Objects that are not compilation units are ignored. The manager is created on first use.
		/// </summary>
		internal void RegisterCompilationUnit (AbstractObject obj)
		{
			if (obj.AbstractObjectKind.IsCompilationUnit) {
				if (compilationUnitsManager == null) {
					compilationUnitsManager = new CompilationUnitsManager ();
				}
				compilationUnitsManager.Add (obj);
			}
		}
	}
}
