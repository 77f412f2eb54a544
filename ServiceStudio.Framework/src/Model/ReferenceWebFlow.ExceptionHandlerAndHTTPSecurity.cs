/*
 * Lets a reference web flow act as the parent of at most one exception-handling flow, which it
 * keeps in the FlowExceptionHandler property and shows through IParent as a collection of one.
 * Adding and removing change that slot inside OwnerESpace.DoModelChangeAffectingScopeCaches and
 * then send a collection update under FlowExceptionHandlerCollectionMetadata, with the child hook
 * before the update on add and after it on remove. Child updates are forwarded to the same
 * metadata. GetChildCollectionMetadataForKind maps screen, block and exception-handler kinds to
 * their collection metadata. The default HTTP security of a flow comes from
 * ServerSettingsConstants.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using BridaNia.Model.UI;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebFlow : AbstractObject,
                                                            IWebFlowSignature,
                                                            IReferenceWebFlow,
                                                            IParent<ReferenceFlowExceptionHandlingFlow>,
                                                            IParent<ReferenceWebScreen>,
                                                            IParent<ReferenceWebBlock>
    {
        /// <summary>
        /// Because the handler is one slot rather than a list, the current value is checked with
        /// MustNotBeSet before it is assigned, so a second handler cannot silently replace the
        /// first; isLazyLoading is passed straight through to the scope-cache wrapper.
        /// </summary>
        void IParent<ReferenceFlowExceptionHandlingFlow>.AddChild(ReferenceFlowExceptionHandlingFlow child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                this.FlowExceptionHandler.MustNotBeSet();

                this.FlowExceptionHandler = child;
            });
            // The child hook runs before the ChildCreated update; the two nulls say no nested
            // property change caused this update.
            OnAfterChildAdded(child);

            OnCollectionUpdate(FlowExceptionHandlerCollectionMetadata,
                                UpdateReason.ChildCreated,
                                null,
                                null);
        }

        void IParent<ReferenceFlowExceptionHandlingFlow>.RemoveChild(ReferenceFlowExceptionHandlingFlow child)
        {
            // Stays -1 because a single slot has no list position; this value is what
            // OnAfterChildRemoved receives.
            int positionInList = -1;
            // Removal always passes false for the lazy-loading flag, unlike AddChild, which
            // forwards its argument.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                false, delegate
                {
                    this.FlowExceptionHandler.MustBeSet();
                    this.FlowExceptionHandler = null;
                });

            // On removal the ChildDeleted update is sent before the child hook, the reverse of the
            // order in AddChild.
            OnCollectionUpdate(FlowExceptionHandlerCollectionMetadata,
                                UpdateReason.ChildDeleted,
                                null,
                                null);

            OnAfterChildRemoved(child, positionInList);
        }

        void IParent<ReferenceFlowExceptionHandlingFlow>.OnChildUpdate(ReferenceFlowExceptionHandlingFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Re-reports the child's change as ChildUpdated on the handler collection, keeping the
            // original metadata and owner so observers can see where the change began.
            OnCollectionUpdate(FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceFlowExceptionHandlingFlow>.GetChildCollectionMetadata(ReferenceFlowExceptionHandlingFlow child)
        {
            // The child argument is not used, so every handler maps to the same metadata.
            return FlowExceptionHandlerCollectionMetadata;
        }

        ISSCollection<ReferenceFlowExceptionHandlingFlow> IParent<ReferenceFlowExceptionHandlingFlow>.GetChildCollection(ReferenceFlowExceptionHandlingFlow child)
        {
            // Wraps the single property value as a collection view so it can be walked like any
            // other child collection.
            return FlowExceptionHandler.ToSSSequence();
        }


        /// <summary>
        /// Each test compares the kind with one kind class's singleton Instance, and the first
        /// match wins; any other kind falls back to the base mapping.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractObjectKind<ReferenceWebScreen.Kind>.Instance)
            {
                return ReferenceWebScreensCollectionMetadata;
            }
            else if (kind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance)
            {
                return ReferenceWebBlocksCollectionMetadata;
            }
            else if (kind == AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>.Instance)
            {
                return FlowExceptionHandlerCollectionMetadata;
            }
            else
            {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }

        public HTTPSecurityWithCertificates HTTPSecurityDefaultValue
        {
            // Always returns the constant, HTTPSecurityWithCertificates.None.
            get { return ServerSettingsConstants.FlowRequestHTTPSecurityDefaultValue; }
        }
    }

    /// <summary>
    /// Defaults of server settings that model elements start from.
    /// </summary>
    internal static class ServerSettingsConstants
    {
        // The HTTP security a flow starts with: the enum's zero value, as Flows.WebFlow gives (Flows.WebFlow.CollectionsAndConstructors.cs).
        // chosen: the tree holds no value for this
        internal const HTTPSecurityWithCertificates FlowRequestHTTPSecurityDefaultValue = HTTPSecurityWithCertificates.None;
    }
}
