/*
 * Models a read-only referenced UI flow that is a top-level reference element and a screen flow.
 * Its availability depends on a list of unavailable reference keys. Its reference display name is
 * prefixed with its folder. Each child collection accepts a single kind. A name change during
 * refresh invalidates the compilation-interface hashes of its blocks, and the Hidden state decides
 * both deletion and visibility.
 */
using System;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.NewRuntime {

	public sealed partial class ReferenceWebFlow : ITopLevelReferenceElement, IScreenFlow {

		#region Inherited Properties/Collections/References from ReferenceWebFlow

		public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
		public bool? PendingHiddenStatus { get; set; }
		/// <summary>
		/// Null and empty lists both mean available; only a non-empty list marks the flow as
		/// unavailable.
		/// </summary>
		public bool Unavailable => UnavailableReferences != null && !UnavailableReferences.IsEmpty();

		#endregion

		public override string GetDisplayNameUsedInReference(AbstractObject referer) {
			// With a folder, the folder name and the base name are joined by a backslash, e.g.
			// folder "A" and name "B" give "A\B"; without one, the base name alone is used.
			return (Folder != null) ? $"{Folder.DisplayName}\\{base.GetDisplayNameUsedInReference(referer)}" : base.GetDisplayNameUsedInReference(referer);
		}

		internal override void InnerVerify(Action<VerifyMessage> addMessage) {
			base.InnerVerify(addMessage);
		}

		#region Object and Class Metadata

		public override bool IsReadOnly { get { return true; } }

		public override bool SupportsFind {
			get {
				return false;
			}
		}

		#endregion

		public override AbstractObject CustomViewParent { get { return Folder; } }

		/// <summary>
		/// Each known collection accepts exactly one kind singleton, compared by reference, and
		/// only if that kind allows this flow as parent; other indices go to the base.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			switch(collectionIndex) {
				case CollectionIndex.ReferenceWebScreens:
					return ReferenceEquals(childKind, AbstractObjectKind<ReferenceWebScreen.Kind>.Instance) && childKind.IsAllowedIn(this);
				case CollectionIndex.ReferenceWebBlocks:
					return ReferenceEquals(childKind, AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance) && childKind.IsAllowedIn(this);
				case CollectionIndex.FlowExceptionHandler:
					return ReferenceEquals(childKind, AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>.Instance) && childKind.IsAllowedIn(this);
				default:
					return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}

		#region Refresh

		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			// Base refresh runs first; then, only if Name was set in this refresh, each reference
			// block drops its compilation-interface hash.
			base.RefreshState(reason, wasSet, additionalDataGetter);
			if(wasSet(NamePropertyMetadata)) {
				ReferenceWebBlocks.Apply((block) => block.InvalidateHashes(HashType.CompilationInterface));
			}
		}
		#endregion

		#region HiddenWhenIndirectlyReferenced

		bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced => true;
		#endregion

		/// <summary>
		/// Deletion and visibility both follow the Hidden state of the top-level reference element,
		/// so a hidden flow can be neither deleted nor seen by the user.
		/// </summary>
		public override bool CanBeUserDeleted => !((ITopLevelReferenceElement)this).Hidden;
		public override bool IsUserVisible => !((ITopLevelReferenceElement)this).Hidden;
	}
}
