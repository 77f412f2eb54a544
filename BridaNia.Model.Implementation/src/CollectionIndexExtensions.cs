/*
 * Converts CollectionIndex values to and from enum names, local key values and object keys, and
 * maps between local collections and their reference counterparts. Name lookup uses a dictionary
 * filled once in the static constructor from every enum value. GetLocalCollectionIndex and
 * GetReferenceCollectionIndex pair each reference collection with a local one, pass a fixed set of
 * kinds through unchanged, and throw InvalidOperationException for anything else. ToObjectKey goes
 * through ToLocalKeyValue, so keys are built from the collection's local key value.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;

namespace BridaNia.Model.Implementation {
    /// <summary>
    /// Declaration of extension methods for class enumTypes.CollectionIndex
    /// </summary>
    public static class CollectionIndexExtensions {

        /// <summary>
        /// HashTable to maintain a collection of string to CollectionIndex
        /// </summary>
        private static readonly IDictionary<String, CollectionIndex> mapStringCollectionIndex;

        /// <summary>
        /// Static constructor
        /// </summary>
        static CollectionIndexExtensions() {
            // Keys are the enum member names exactly as ToString returns them, so lookups are
            // case-sensitive.
            mapStringCollectionIndex = new Dictionary<string, CollectionIndex>();
            foreach (CollectionIndex enumValue in Enum.GetValues(typeof(CollectionIndex))) {
                mapStringCollectionIndex.Add(enumValue.ToString(), enumValue);
            }
        }
       /// <summary>
       /// Convert Class string to CollectionIndex
       /// </summary>
        public static CollectionIndex ToCollectionIndex(this String name)
        {            
            // An unknown name makes the dictionary indexer throw KeyNotFoundException, and a null
            // name throws ArgumentNullException; there is no fallback value.
            return mapStringCollectionIndex[name];
        }

        /// <summary>
        /// Builds a key from the collection's local key value alone, with no parent key.
        /// </summary>
        public static ObjectKey ToObjectKey(this CollectionIndex value) {
            return value.ToLocalKeyValue().ToObjectKey();
        }

        /// <summary>
        /// Same conversion as the overload above, but the key is built under the given parent key.
        /// </summary>
        public static ObjectKey ToObjectKey(this CollectionIndex value, ObjectKey parentKey) {
            return value.ToLocalKeyValue().ToObjectKey(parentKey);
        }

        /// <summary>
        /// Three reference collections share one local collection, NodesShownInESpaceTree, so this
        /// direction needs no tag name, while GetReferenceCollectionIndex needs one to split it
        /// back.
        /// </summary>
        public static CollectionIndex GetLocalCollectionIndex(this CollectionIndex referenceCollectionIndex) {
            switch (referenceCollectionIndex) {
                case CollectionIndex.ReferenceActivities:
                case CollectionIndex.ReferenceWebBlocks:
                case CollectionIndex.ReferenceWebScreens:
                    return CollectionIndex.NodesShownInESpaceTree;
                case CollectionIndex.ReferenceActions:
                    return CollectionIndex.UserActions;
                case CollectionIndex.ReferenceClientActions:
                    return CollectionIndex.ClientActionFlows;
                case CollectionIndex.ReferenceWebFlows:
                    return CollectionIndex.WebFlows;
                case CollectionIndex.ReferenceNRWebFlows:
                    return CollectionIndex.NRWebFlows;
                case CollectionIndex.ReferenceEntities:
                    return CollectionIndex.Entities;
                case CollectionIndex.ReferenceStructures:
                    return CollectionIndex.Structures;
                case CollectionIndex.ReferenceProcesses:
                    return CollectionIndex.Processes;
                case CollectionIndex.ReferenceRoles:
                    return CollectionIndex.Roles;
                case CollectionIndex.ReferenceImages:
                    return CollectionIndex.Images;
                case CollectionIndex.ReferenceScripts:
                    return CollectionIndex.Scripts;
                case CollectionIndex.ReferenceResources:
                    return CollectionIndex.Resources;
                case CollectionIndex.ReferenceThemes:
                    return CollectionIndex.Themes;
                case CollectionIndex.NRReferenceThemes:
                    return CollectionIndex.NRThemes;
                case CollectionIndex.ReferenceServiceAPIMethods:
                    return CollectionIndex.ServiceAPIMethods;
                case CollectionIndex.ReferenceFolders:
                    return CollectionIndex.Folders;
                case CollectionIndex.ReferenceDatabaseViews:
                    return CollectionIndex.DatabaseViews;
                // These kinds have no separate reference collection and map to themselves.
                case CollectionIndex.IdentifierType:
                case CollectionIndex.AnonymousStructures:
                case CollectionIndex.Attributes:
                case CollectionIndex.ListTypes:
                case CollectionIndex.ChildWidgets:
                case CollectionIndex.StyleSheet:
                case CollectionIndex.CustomEvents:
                case CollectionIndex.ReferenceParameters:
                case CollectionIndex.FlowExceptionHandler:
                    return referenceCollectionIndex;
                default:
                    // Any collection not listed throws, including ones GetReferenceCollectionIndex
                    // accepts, such as ProcessEntities or CustomStructures.
                    throw new InvalidOperationException(Strings.TryingToGetLocalCollectionForUnknownType + referenceCollectionIndex.ToString());
            }
        }

        /// <summary>
        /// Several local collections collapse into one reference collection, so the mapping is not
        /// one-to-one: CustomEntities gives ReferenceEntities, which GetLocalCollectionIndex turns
        /// into Entities rather than CustomEntities. objectTagName is read only for
        /// NodesShownInESpaceTree.
        /// </summary>
        public static CollectionIndex GetReferenceCollectionIndex(this CollectionIndex localCollectionIndex, String objectTagName) {
            switch (localCollectionIndex) {
                // ProcessEntities, Entities and CustomEntities all lead to ReferenceEntities.
                case CollectionIndex.ProcessEntities:
                case CollectionIndex.Entities:
                    return CollectionIndex.ReferenceEntities;
                case CollectionIndex.CustomEntities:
                    return CollectionIndex.ReferenceEntities;
                case CollectionIndex.CustomStructures:
                case CollectionIndex.Structures:
                    return CollectionIndex.ReferenceStructures;
                case CollectionIndex.WebReferenceStructures:
                    return CollectionIndex.ReferenceStructures;
                case CollectionIndex.NodesShownInESpaceTree:
                    // The tree collection holds several object kinds, so the tag name picks the
                    // reference collection: a screen tag gives ReferenceWebScreens and a web block
                    // tag gives ReferenceWebBlocks. Any other tag throws, even though the
                    // collection itself is known.
                    if (objectTagName == ESpace.ActivityTagName ||
                        objectTagName == ESpace.ExceptionTagName ||
                        objectTagName == ESpace.BusinessComponentTagName ||
                        objectTagName == ESpace.TimerActivityTagName ||
                        objectTagName == ESpace.WidgetTagName) {
                        return CollectionIndex.ReferenceActivities;
                    } else if (objectTagName == ESpace.WebBlockTagName) {
                        return CollectionIndex.ReferenceWebBlocks;
                    } else if (objectTagName == ESpace.ScreenTagName ||
                               objectTagName == ESpace.SubscreenTagName ||
                               objectTagName == ESpace.EntryScreenTagName) {
                        return CollectionIndex.ReferenceWebScreens;
                    } else {
                        throw new InvalidOperationException(Strings.TryingToGetReferenceCollectionForUnknownType + localCollectionIndex.ToString());
                    }
                case CollectionIndex.WebFlows:
                    return CollectionIndex.ReferenceWebFlows;
                case CollectionIndex.NRWebFlows:
                    return CollectionIndex.ReferenceNRWebFlows;
                case CollectionIndex.UserActions:
                    return CollectionIndex.ReferenceActions;
                case CollectionIndex.ClientActionFlows:
                    return CollectionIndex.ReferenceClientActions;
                case CollectionIndex.Processes:
                    return CollectionIndex.ReferenceProcesses;
                case CollectionIndex.Roles:
                    return CollectionIndex.ReferenceRoles;
                case CollectionIndex.Images:
                    return CollectionIndex.ReferenceImages;
                case CollectionIndex.Scripts:
                    return CollectionIndex.ReferenceScripts;
                case CollectionIndex.Resources:
                    return CollectionIndex.ReferenceResources;
                case CollectionIndex.Themes:
                    return CollectionIndex.ReferenceThemes;
                case CollectionIndex.NRThemes:
                    return CollectionIndex.NRReferenceThemes;
                case CollectionIndex.ServiceAPIMethods:
                    return CollectionIndex.ReferenceServiceAPIMethods;
                case CollectionIndex.Folders:
                    return CollectionIndex.ReferenceFolders;
                case CollectionIndex.DatabaseViews:
                    return CollectionIndex.ReferenceDatabaseViews;
                // Same pass-through set as in GetLocalCollectionIndex except ChildWidgets, which
                // reaches the default case here and throws.
                case CollectionIndex.IdentifierType:
                case CollectionIndex.AnonymousStructures:
                case CollectionIndex.Attributes:
                case CollectionIndex.ListTypes:
                case CollectionIndex.StyleSheet:
                case CollectionIndex.CustomEvents:
                case CollectionIndex.ReferenceParameters:
                case CollectionIndex.FlowExceptionHandler:
                    return localCollectionIndex;
                default:
                    throw new InvalidOperationException(Strings.TryingToGetReferenceCollectionForUnknownType + localCollectionIndex.ToString());
            }
        }

        /// <summary>
        /// Explicit cast between the two types; ToObjectKey relies on the conversion in the other
        /// direction below.
        /// </summary>
        public static CollectionIndex ToCollectionIndex(this LocalKeyValue localKeyValue) {
            return (CollectionIndex)localKeyValue;
        }

        public static LocalKeyValue ToLocalKeyValue(this CollectionIndex collectionIndex) {
            return (LocalKeyValue)collectionIndex;
        }
    }
}
