/*
 * Caches four hashes for one model object: general, compilation, compilation interface and
 * debugger. GetHash fills each one lazily through HashExtensions.RefreshHash. HashType values are
 * used as bit flags, so invalidation and validity checks take a combined mask and test each kind
 * with Includes. CheckHashesToInvalidate turns a metadata change into such a mask and passes it to
 * the owner. Load and Save move some of the hashes to and from the serializer.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using BridaNia.MetaModel;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Hashes
{
	internal sealed class HashAggregator
	{
		#region Dictionaries

		/// <summary>
		/// Maps each single hash kind to the field that stores it; any other value, such as a
		/// combined mask, is absent and makes InnerGetHash throw.
		/// </summary>
		private static Dictionary<HashType, Func<HashAggregator, Hash>> hashGetters = new Dictionary<HashType, Func<HashAggregator, Hash>>(5)
		{
			{HashType.General, aggr => aggr.generalHash},
			{HashType.Compilation, aggr => aggr.compilationHash},
			{HashType.CompilationInterface, aggr => aggr.compilationInterfaceHash},
			{HashType.Debugger, aggr => aggr.debuggerHash}
		};

		private static Dictionary<HashType, Action<HashAggregator, Hash>> hashSetters = new Dictionary<HashType, Action<HashAggregator, Hash>>(5)
		{
			{HashType.General, (aggr, hash) => aggr.generalHash = hash},
			{HashType.Compilation, (aggr, hash) => aggr.compilationHash = hash},
			{HashType.CompilationInterface, (aggr, hash) => aggr.compilationInterfaceHash = hash},
			{HashType.Debugger, (aggr, hash) => aggr.debuggerHash = hash},
		};
		#endregion

		#region Constants
		private static readonly Func<AbstractObject, MergeId> defaultMergeIdSelector = obj => obj.GetMergeId();
		#endregion
		#region Fields
		private Hash generalHash;
		private Hash compilationHash;
		private Hash compilationInterfaceHash;
		private Hash debuggerHash;
		#endregion

		/// <summary>
		/// Reads the cached field for a single kind without refreshing it; an unmapped kind throws
		/// InvalidOperationException.
		/// </summary>
		private Hash InnerGetHash(HashType hashType)
		{
			Func<HashAggregator, Hash> getter;
			if (!hashGetters.TryGetValue(hashType, out getter))
			{
				throw new InvalidOperationException("Invalid Hash Type " + hashType.ToString());
			}

			return getter(this);
		}

		private void InnerSetHash(HashType hashType, Hash hash)
		{
			Action<HashAggregator, Hash> setter;
			if (!hashSetters.TryGetValue(hashType, out setter))
			{
				throw new InvalidOperationException("Invalid Hash Type " + hashType.ToString());
			}
			setter(this, hash);
		}
		
		/// <summary>
		/// All four hashes start as Hash.InvalidHash, so AreAllInvalid holds for any mask right
		/// after construction.
		/// </summary>
		public HashAggregator(AbstractObject obj)
		{
			generalHash = Hash.InvalidHash;
			compilationHash = Hash.InvalidHash;
			compilationInterfaceHash = Hash.InvalidHash;
			debuggerHash = Hash.InvalidHash;
		}

		/// <summary>
		/// Resets each field whose flag is in the mask; for example, General|Compilation clears
		/// those two and leaves CompilationInterface and Debugger untouched.
		/// </summary>
		public void InnerInvalidateHashes(HashType hashesToInvalidate)
		{
			InnerInvalidateHash(hashesToInvalidate, HashType.General, ref generalHash);
			InnerInvalidateHash(hashesToInvalidate, HashType.Compilation, ref compilationHash);
			InnerInvalidateHash(hashesToInvalidate, HashType.CompilationInterface, ref compilationInterfaceHash);
			InnerInvalidateHash(hashesToInvalidate, HashType.Debugger, ref debuggerHash);
		}

		/// <summary>
		/// Returns false at the first included kind whose hash is not InvalidHash, and ignores
		/// kinds outside the mask, so a mask holding none of the four flags yields true.
		/// </summary>
		public bool AreAllInvalid(HashType hashesToTest)
		{
			if(Includes(hashesToTest, HashType.General) && generalHash != Hash.InvalidHash) return false;
			if(Includes(hashesToTest, HashType.Compilation) && compilationHash != Hash.InvalidHash) return false;
			if(Includes(hashesToTest, HashType.CompilationInterface) && compilationInterfaceHash != Hash.InvalidHash) return false;
			if(Includes(hashesToTest, HashType.Debugger) && debuggerHash != Hash.InvalidHash) return false;

			return true;
		}

		private void InnerInvalidateHash(HashType hashesToInvalidate, HashType hashType, ref Hash hash)
		{
			if (Includes(hashesToInvalidate, hashType))
			{
				hash = Hash.InvalidHash;
			}
		}

		/// <summary>
		/// True only when every bit of hashToTest is set in hashes: with hashes = General|Debugger,
		/// testing General is true and testing General|Compilation is false.
		/// </summary>
		public static bool Includes(HashType hashes, HashType hashToTest)
		{
			return (hashes & hashToTest) == hashToTest;
		}

		#region GetHash

		/// <summary>
		/// Rebuilds the cached hash when NeedsRefresh says so. RefreshHash gets the current value,
		/// the merge-id selector and a callback that asks other objects for their hash of the same
		/// kind. The result is asserted valid and stored for later calls.
		/// </summary>
		public Hash GetHash(AbstractObject owner, HashType hashType)
		{
			var currentHash = InnerGetHash(hashType);
			if (currentHash.NeedsRefresh())
			{
				currentHash = HashExtensions.RefreshHash(owner, currentHash, hashType, defaultMergeIdSelector, obj => obj.GetHash(hashType));
				currentHash.IsValid.MustBeTrue();
				InnerSetHash(hashType, currentHash);
			}
			return currentHash;
		}

		/// <summary>
		/// Reports false whenever HashExtensions.FullRefresh is set, whatever the cached value, and
		/// never triggers a refresh.
		/// </summary>
		public bool HashIsValid(HashType hashType)
		{
			return !HashExtensions.FullRefresh
			       && InnerGetHash(hashType).IsValid;
		}
		
		#endregion

		private void SetHash(HashType hashType, Hash value)
		{
			InnerSetHash(hashType, value);
		}
		
		private void Save(AbstractObject owner, IXmlSerializer saver, IPropertyMetadata property, HashType hashType)
		{
			saver.AddAttribute(property, GetHash(owner, hashType));
		}

		/// <summary>
		/// Restores only the general and debugger hashes, each gated by the owner's flag; the other
		/// kinds keep their current value.
		/// </summary>
		public void Load(AbstractObject owner, IObjectAttributeReader loader)
		{
			if (owner.ShouldSaveGeneralHash)
			{
				SetHash(HashType.General, loader.GetHash(FrameworkConstants.Properties.GeneralHash));
			}

			if (owner.ShouldSaveDebuggerHash)
			{
				SetHash(HashType.Debugger, loader.GetHash(FrameworkConstants.Properties.DebuggerHash));
			}
		}
		
		/// <summary>
		/// The serializer decides for each kind whether it is written. Each written value comes
		/// from GetHash, so saving may recompute it. The compilation interface hash is not written
		/// here.
		/// </summary>
		public void Save(AbstractObject owner, IXmlSerializer saver)
		{
			if (saver.ShouldSerializeHash(HashType.General, owner))
			{
				saver.AddAttribute(FrameworkConstants.Properties.GeneralHash, GetHash(owner, HashType.General));
			}
			if (saver.ShouldSerializeHash(HashType.Debugger, owner))
			{
				saver.AddAttribute(FrameworkConstants.Properties.DebuggerHash, GetHash(owner, HashType.Debugger));
			}
			if (saver.ShouldSerializeHash(HashType.Compilation, owner))
			{
				saver.AddAttribute(FrameworkConstants.Properties.CompilationHash, GetHash(owner, HashType.Compilation));
			}
		}

		/// <summary>
		/// Stores both values as given, without a refresh or validity check.
		/// </summary>
		public void SetCompilationHashes(Hash compilationHash, Hash compilationInterfaceHash)
		{
			SetHash(HashType.Compilation, compilationHash);
			SetHash(HashType.CompilationInterface, compilationInterfaceHash);
		}
		
		/// <summary>
		/// Builds one mask of the kinds whose metadata filter accepts the change, then invalidates
		/// them through the owner in a single call. For example, if only the General and Debugger
		/// filters match, the owner gets General|Debugger. The owner is not called when no filter
		/// matches.
		/// </summary>
		public void CheckHashesToInvalidate(ServiceStudio.Model.Metadata metadata, AbstractObject metadataOwner, ServiceStudio.Model.Metadata originalChangeMetadataForChildUpdatedReason, AbstractObject originalChangeMetadataOwnerForChildUpdatedReason)
		{
			HashType hashes = HashType.None;

			InnerOnUpdate(ref hashes, HashType.General, metadata, metadataOwner, originalChangeMetadataForChildUpdatedReason, originalChangeMetadataOwnerForChildUpdatedReason);
			InnerOnUpdate(ref hashes, HashType.Compilation, metadata, metadataOwner, originalChangeMetadataForChildUpdatedReason, originalChangeMetadataOwnerForChildUpdatedReason);
			InnerOnUpdate(ref hashes, HashType.CompilationInterface, metadata, metadataOwner, originalChangeMetadataForChildUpdatedReason, originalChangeMetadataOwnerForChildUpdatedReason);
			InnerOnUpdate(ref hashes, HashType.Debugger, metadata, metadataOwner, originalChangeMetadataForChildUpdatedReason, originalChangeMetadataOwnerForChildUpdatedReason);

			if (hashes != HashType.None)
			{
				metadataOwner.InvalidateHashes(hashes, false);
			}
		}

		private void InnerOnUpdate(ref HashType hashes, HashType hashToTest, ServiceStudio.Model.Metadata metadata, AbstractObject metadataOwner, ServiceStudio.Model.Metadata originalChangeMetadataForChildUpdatedReason, AbstractObject originalChangeMetadataOwnerForChildUpdatedReason)
		{
			// The filter is chosen per kind by HashExtensions; a match adds that kind's flag to
			// the accumulated mask.
			if (HashExtensions.GetMetadataFilter(hashToTest)(metadata, metadataOwner, originalChangeMetadataForChildUpdatedReason, originalChangeMetadataOwnerForChildUpdatedReason))
			{
				hashes |= hashToTest;
			}
		}
	}
}
