/*
 * Reports which child collections a reference if-branch widget exposes, as metadata for generic
 * walks over the model tree. The untyped property lists the text resources collection and then the
 * widgets collection. The typed method answers per requested element type, yielding only the
 * widgets collection for the types it names. Both members are iterator blocks, so nothing runs
 * until a caller enumerates them, and each enumeration starts over.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.UI.Mobile.Widgets;
namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceIfBranch: 
                                    AbstractReferenceNRWebWidget
                             
                    , BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature
        {
            
        // Children of child nodes

        
        /// <summary>
        /// Children of the Widgets collection
        /// </summary>
        public static IEnumerable<CollectionMetadata> ChildWidgetsCollectionsMetadata
        {
            // Each enumeration yields the same two entries in a fixed order, so a consumer relying
            // on position sees text resources first.
            get
                {
                    // This entry is a static member of AbstractObject rather than of this class.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    // The widgets collection comes last, so a caller taking only the first entry
                    // gets text resources instead.
                    yield return ChildWidgetsCollectionMetadata;
                    
                }
        }


        /// <summary>
        /// Children of the Widgets collection
        /// </summary>
        public static IEnumerable<CollectionMetadata> ChildWidgetsCollectionsMetadataForType<Type>() where Type : ISSSerializable
        {
                    // Matching uses exact type equality, so a type that merely derives from or
                    // implements a listed type falls through to the final branch. For example, a
                    // concrete widget class implementing IWidget does not match the IWidget case.
                    if (typeof(Type) == typeof(AbstractWidget))
                    {
                        // Each matching branch yields only the widgets collection entry. Text
                        // resources are never yielded here, unlike in the untyped property.
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IClientPlaceholderWidget))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.ICustomObject))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IIfWidget))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IReferedByName))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IReferenceElement))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IUserVisibleReferenceElement))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IWatchable))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(Interfaces.IWidget))
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget))
                    {
                        // This is the only concrete class in the list, so other concrete reference
                        // widget classes reach the final branch.
                        yield return ChildWidgetsCollectionMetadata;
                    }

                    else
                    {
                        // For any unlisted type, the sequence ends empty after this call. Because
                        // the method is lazy, the call runs when enumeration begins, not when the
                        // method is invoked.
                        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    }
        }



        }



    }
}
