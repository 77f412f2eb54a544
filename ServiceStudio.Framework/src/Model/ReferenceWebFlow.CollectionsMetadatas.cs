/*
 * Declares which child collections and properties a ReferenceWebFlow exposes, as lazily built
 * sequences of metadata objects. The nested Kind class yields the three child collections
 * (screens, blocks, exception handler) and fifteen property descriptor/metadata pairs, while the
 * outer class offers the same collection list statically plus a variant filtered by a requested
 * element type. That filtered variant maps each known type to the collections that can hold such
 * elements. A private iterator adds the flow's folder, when one is set, after the children
 * returned by the base class. Nothing here keeps state beyond reading the static metadata and the
 * `_folder` field.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;



namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebFlow : AbstractObject, BridaNia.Model.UI.Web.IWebFlowSignature, IPassiveTopLevelReferenceElement, ITopLevelReferenceElementParent, IObjectWithDescription, ISignatureVisibleReferenceElement, IObjectWithWritableOriginalName, IObjectWithOriginalName, IObjectWithWritableName, IObjectWithChangeTracking, IScreenFlow, IReferenceWebFlow, IObjectWithModelFolder, IReferer
    {
        public sealed partial class Kind : AbstractObjectKind<ReferenceWebFlow.Kind>
        {
            /// <summary>
            /// Yields the same three collections, in the same order, as the static outer
            /// `GetCollectionsMetadatas`, so a collection added to one list has to be added to the
            /// other to keep them in step.
            /// </summary>
            internal IEnumerable<CollectionMetadata> GetCollectionsMetadatas()
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }

            /// <summary>
            /// Pairs each property's descriptor with its metadata so a caller gets both from one
            /// sequence. There are fifteen pairs, from Name through Folder, and the descriptor and
            /// metadata in a pair always name the same property.
            /// </summary>
            internal IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadatas()
            {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HTTPSecurityPropertyDescriptor, HTTPSecurityPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IntegratedAuthenticationPropertyDescriptor, IntegratedAuthenticationPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InternalAccessPropertyDescriptor, InternalAccessPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
            }
        }

        /// <summary>
        /// Static counterpart of `Kind.GetCollectionsMetadatas`: screens first, then blocks, then
        /// the exception handler.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetCollectionsMetadatas()
        {
            yield return ReferenceWebScreensCollectionMetadata;
            yield return ReferenceWebBlocksCollectionMetadata;
            yield return FlowExceptionHandlerCollectionMetadata;
        }

        /// <summary>
        /// The type parameter is called `Type`, so `typeof(Type)` here means the type argument and
        /// not `System.Type`. Being an iterator, the body runs only once the result is enumerated,
        /// so neither the matching nor the check in the final branch happens at call time.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetCollectionsMetadatasByInterface<Type>()
        {
            // Matches by exact type equality, not by assignability, and the first equal branch
            // wins. A type derived from a listed one, but not listed itself, falls through to the
            // final branch. For example, `GetCollectionsMetadatasByInterface<IWebScreen>()` yields
            // only the screens collection.
            if (typeof(Type) == typeof(AbstractReferenceWebBlock))
            {
                // Both `AbstractReferenceWebBlock` and `ReferenceWebBlock` map only to the blocks
                // collection, so neither screens nor the exception handler are returned for block
                // types.
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ICustomEventsProvider))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDestination))
            {
                yield return ReferenceWebScreensCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExceptionHandler))
            {
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                // Input parameters are offered by screens and blocks but not by the exception
                // handler, so this yields two of the three collections.
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                // Interfaces that every kind of child element carries, such as change tracking,
                // naming and reference visibility, yield all three collections in the standard
                // order.
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceParametersProvider))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerWebBlock))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITopLevelReferenceElement))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebBlock))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebDestination))
            {
                // Every destination-style type (`IDestination`, `IWebDestination`,
                // `IWebDestinationWithUrl`, `IWebScreen`) leads only to the screens collection.
                yield return ReferenceWebScreensCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebDestinationWithUrl))
            {
                yield return ReferenceWebScreensCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebScreen))
            {
                yield return ReferenceWebScreensCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceFlowExceptionHandlingFlow))
            {
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceWebBlock))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else
            {
                // For a type matched by no branch, the check is called and nothing is yielded, so,
                // if the check returns, the caller sees an empty sequence.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Returns the children from the base class's `GetChildren`. Because of `base.`, any
        /// override of `GetChildren` in this class is bypassed. The folder comes last, after every
        /// child.
        /// </summary>
        private IEnumerable<AbstractObject> GetChildObjectsAndFolder()
        {
            foreach (AbstractObject child in base.GetChildren())
            {
                yield return child;
            }
            // A flow with no folder adds nothing, so this method never yields a null from
            // `_folder`. Nothing here checks for a folder that also appears among the children,
            // which would make it appear twice.
            if (_folder != null)
            {
                yield return _folder;
            }
        }
    }
}
