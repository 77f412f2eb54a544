/*
 * Maps a model type, given as the generic argument, to the child-collection metadata of a
 * reference web flow under which elements of that type can appear: the screens collection, the web
 * blocks collection, the flow exception handler collection, or a mix of these. Each branch
 * compares the type argument for exact identity, so the answer depends on the precise type passed
 * and not on what it inherits or implements. When a branch yields more than one entry, the order
 * is screens, then blocks, then exception handlers. A type matching no branch is handed to
 * CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence yields nothing.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebFlow : AbstractObject, IScreenFlow, IReferenceWebFlow
    {
        /// <summary>
        /// Iterator method, so none of the body runs at the call itself: the type tests, and the
        /// fallback call at the end, run on the first MoveNext and run again for each new
        /// enumeration. Example: GetKnownHierarchyAcceptors&lt;IParameter&gt;() yields
        /// ReferenceWebScreensCollectionMetadata and then ReferenceWebBlocksCollectionMetadata, so
        /// Count() is 2.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetKnownHierarchyAcceptors<Type>()
        {
            // Exact type equality, not IsAssignableFrom: a class that implements one of the listed
            // interfaces but is not itself listed skips every branch and reaches the fallback. The
            // chain therefore names each supported type on its own, interfaces and concrete
            // classes alike.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                // Action signatures are found only inside reference web blocks, so this type gets
                // a single collection.
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractReferenceWebBlock))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStyleSheet))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                // Variables can sit under both screens and blocks. Screens are yielded first, and
                // every multi-collection branch below keeps that same order.
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IAction))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ICustomEvent))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ICustomEventsProvider))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ICustomObject))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDestination))
            {
                // Destinations are reachable only through the screens collection. The same holds
                // for IWebDestination, IWebDestinationWithUrl and IWebScreen further down.
                yield return ReferenceWebScreensCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExceptionHandler))
            {
                // Exception handlers are the one type here, along with
                // ReferenceFlowExceptionHandlingFlow, whose only acceptor is the exception handler
                // collection.
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IHtmlElementWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIfWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInlineExpressionWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                // Input and output parameters share the screens-plus-blocks answer with
                // IInputParameter, IParameter and the serializable input parameter class.
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParameter))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                // Change tracking spans every kind of child, so all three collections are yielded.
                // The naming and reference-element interfaces below get the same three-entry
                // result.
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                // A writable name can belong to a screen, a block or an exception handling flow,
                // so a caller walking these acceptors visits all three collections.
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IParameter))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IPlaceholderWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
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
            else if (typeof(Type) == typeof(IReferenceParameter))
            {
                // Reference parameters, unlike the general parameter interfaces above, are listed
                // only under blocks.
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceParametersProvider))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerPlaceholderWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerWebBlock))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                // Signature-visible, top-level and user-visible reference elements each yield all
                // three collections, matching IReferenceElement.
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
            else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                // Tree elements with a type hierarchy root are yielded from screens and blocks,
                // but not from the exception handler collection.
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebBlock))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebDestination))
            {
                // A web destination resolves to screens alone; blocks are not offered as acceptors
                // for it.
                yield return ReferenceWebScreensCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebDestinationWithUrl))
            {
                yield return ReferenceWebScreensCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebScreen))
            {
                // Web screens map only to the screens collection, while IWebBlock and the
                // block-related widgets map only to the blocks collection.
                yield return ReferenceWebScreensCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWidget))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceFlowExceptionHandlingFlow))
            {
                // The concrete exception handling flow class gets its own branch because the exact
                // comparison would not match it through IExceptionHandler.
                yield return FlowExceptionHandlerCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceWebBlock))
            {
                // The concrete ReferenceWebBlock needs its own branch next to
                // AbstractReferenceWebBlock, since an abstract base does not match a derived type
                // under exact comparison.
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                // The abstract input parameter is listed under both screens and blocks.
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.ReferenceGenericInputParameter))
            {
                // The generic input parameter yields blocks only, whereas the serializable input
                // parameter below yields screens and blocks.
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter))
            {
                yield return ReferenceWebScreensCollectionMetadata;
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
            {
                // The table interface is spelled with its full namespace, but the check is the
                // same exact comparison and yields blocks only.
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
            {
                // Web block instances, images and placeholders from the WebWidgets namespace are
                // all accepted only by the blocks collection.
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
            {
                yield return ReferenceWebBlocksCollectionMetadata;
            }
            else
            {
                // No branch matched, so no metadata is yielded. The unmatched type is passed on,
                // and if this call returns, enumeration ends with an empty sequence. Because the
                // method is an iterator, this call runs only when enumeration starts, not when the
                // method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
