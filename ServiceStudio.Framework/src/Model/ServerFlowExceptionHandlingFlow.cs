/*
 * Describes the server-side exception handling flow element to the modelling framework. Two
 * private scope classes tie scope tracking to this flow, and a nested Kind lists the property
 * descriptors and child collections the element exposes. Three import conversion classes pair this
 * element's kind with the reference kinds it can be turned into. The scope cache and scope entry
 * both reach the flow through owner values held by their base classes, casting them back to this
 * type. Kind's lists are produced as iterators, so each enumeration yields its fixed sequence
 * anew, while the conversions only declare kinds and inherit the rest.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model {
    
    public static partial class Flows {
        
        /// <summary>
        /// Settings for the Server Exception Handling Flow.
        /// </summary>
        public sealed partial class ServerFlowExceptionHandlingFlow : AbstractServerExceptionHandlingFlow, BridaNia.Model.UI.IOnExceptionAction, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IOnExceptionActionSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IOnExceptionAction, BridaNia.Model.UI.IOnExceptionActionSignature>, BridaNia.Model.IShareable, ITopLevelReferenceableElement, IUserVisibleReferenceableElement, IReferenceableElement, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithWritableName, IObjectWithDescription, IDownloadAndOpenTarget, IObjectWithChangeTracking, IReferedByName, IServerExceptionHandler, IExceptionHandler {
            
            #region Types
            
            /// <summary>
            /// Defines the main cache for tracking <see cref="ServerFlowExceptionHandlingFlow"/>.
            /// </summary>
            private class ServerFlowExceptionHandlingFlowScopeCache : Flows.AbstractServerExceptionHandlingFlow.AbstractServerExceptionHandlingFlowScopeCache {
                
                /// <summary>
                /// Typed view of the owner held by the base cache. The explicit cast throws
                /// InvalidCastException if that owner is some other object type, and gives null
                /// when the owner is null.
                /// </summary>
                private Flows.ServerFlowExceptionHandlingFlow Owner {
                    get {
                        return ((Flows.ServerFlowExceptionHandlingFlow)(owner));
                    }
                }
                
                /// <summary>
                /// Passes the flow to the base cache. Nothing is stored in this class, so the owner
                /// field that Owner casts comes from the base class.
                /// </summary>
                public ServerFlowExceptionHandlingFlowScopeCache(Flows.ServerFlowExceptionHandlingFlow owner) : 
                        base(owner) {
                }
                
                /// <summary>
                /// Adds no entries of its own, so the cache holds only what the base AddEntries
                /// registers. Dropping the base call would leave it without those entries.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Base entry for building up the scope tree of <see cref="ServerFlowExceptionHandlingFlow"/>.
            /// </summary>
            private class ServerFlowExceptionHandlingFlowScopeEntry : Flows.AbstractServerExceptionHandlingFlow.AbstractServerExceptionHandlingFlowScopeEntry {
                
                /// <summary>
                /// Same cast pattern as the cache, but over OwnerObject from the base entry. An
                /// entry whose owner object is not a ServerFlowExceptionHandlingFlow makes this
                /// getter throw.
                /// </summary>
                private Flows.ServerFlowExceptionHandlingFlow Owner {
                    get {
                        return ((Flows.ServerFlowExceptionHandlingFlow)(OwnerObject));
                    }
                }
                
                /// <summary>
                /// The parent entry, context object and owning flow are forwarded unchanged to the
                /// base entry, which is how each new entry hangs under its parent in the scope
                /// tree.
                /// </summary>
                public ServerFlowExceptionHandlingFlowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Flows.ServerFlowExceptionHandlingFlow owner) : 
                        base(parent, context, owner) {
                }
            }
            #endregion
            
            #region Kind
            
            /// <summary>
            /// Object Kind instance of a <see cref="ServerFlowExceptionHandlingFlow"/>.
            /// </summary>
            public sealed partial class Kind : Flows.AbstractServerExceptionHandlingFlowKind<Flows.ServerFlowExceptionHandlingFlow.Kind> {
                
                /// <summary>
                /// Property descriptors and respective Meta-data for <see cref="ServerFlowExceptionHandlingFlow"/>.
                /// 
                /// </summary>
                public override System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    // Yields nine descriptor/metadata pairs. The inherited ones come first, in
                    // order from AbstractFlow down to AbstractExceptionHandlingFlow, followed by
                    // Public, the only property this class declares itself. Because this is an
                    // iterator, nothing runs until the sequence is enumerated, and each
                    // enumeration restarts from the first pair. A new property appears only if its
                    // own yield is added here.
                    get {
                        /* Defined in AbstractFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        /* Defined in AbstractActionFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        /* Defined in AbstractActionFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        /* Defined in AbstractActionFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        /* Defined in AbstractActionFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        /* Defined in AbstractActionFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                        /* Defined in AbstractExceptionHandlingFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractExceptionHandlingFlow.NamePropertyDescriptor, Flows.AbstractExceptionHandlingFlow.NamePropertyMetadata);
                        /* Defined in AbstractExceptionHandlingFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractExceptionHandlingFlow.DescriptionPropertyDescriptor, Flows.AbstractExceptionHandlingFlow.DescriptionPropertyMetadata);
                        /* Defined in ServerFlowExceptionHandlingFlow */
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.ServerFlowExceptionHandlingFlow.PublicPropertyDescriptor, Flows.ServerFlowExceptionHandlingFlow.PublicPropertyMetadata);
                    }
                }
                
                /// <summary>
                /// Runtime visible properties defined in this instance of <see cref="ServerFlowExceptionHandlingFlow"/>.
                /// 
                /// </summary>
                public override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    // Declares that the element exposes no runtime-visible properties. Callers get
                    // an empty sequence rather than null, so they can enumerate it without a null
                    // check.
                    get {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                
                /// <summary>
                /// Collection of all direct child elements for <see cref="ServerFlowExceptionHandlingFlow" />.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    // Lists four child collections: nodes shown in the eSpace tree, nodes not
                    // shown there, metadata, and local variables from
                    // AbstractStandaloneActionFlow. Unlike Properties, none of these is declared
                    // in this class, so children come entirely from the base flow types.
                    get {
                        /* Defined in AbstractFlow */
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        /* Defined in AbstractFlow */
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        /* Defined in AbstractFlow */
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        /* Defined in AbstractStandaloneActionFlow */
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    }
                }
            }
            #endregion
            
            #region Import Conversion
            
            /// <summary>
            /// Conversion class representing a Flow Conversion from <see cref="ServerFlowExceptionHandlingFlow"/> to <see cref="ReferenceFlowExceptionHandlingFlow"/>.
            /// </summary>
            public sealed class FromServerFlowExceptionHandlingFlowToReferenceFlowExceptionHandlingFlowConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromServerFlowExceptionHandlingFlowToReferenceFlowExceptionHandlingFlowConversion> {
                
                /// <summary>
                /// Object Kind identifier from <see cref="Kind" />.
                /// </summary>
                public override AbstractObjectKind SourceKind {
                    // Resolves to the Instance exposed by the server exception handling kind
                    // closed over this class's nested Kind. Because each closed generic type has
                    // its own statics, the instance returned is the one tied to this element's
                    // Kind.
                    get {
                        return AbstractServerExceptionHandlingFlowKind<Kind>.Instance;
                    }
                }
                
                /// <summary>
                /// Object Kind identifier from <see cref="ReferenceFlowExceptionHandlingFlow.Kind" />.
                /// </summary>
                public override AbstractObjectKind TargetKind {
                    // Direct conversion, targeting the reference exception-handling flow kind
                    // itself. No separate perceived kind is declared in this class.
                    get {
                        return AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Conversion class representing a Parent Conversion from <see cref="ServerFlowExceptionHandlingFlow"/> to <see cref="ReferenceWebFlow"/>.
            /// </summary>
            public sealed class FromServerFlowExceptionHandlingFlowToReferenceWebFlowConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<FromServerFlowExceptionHandlingFlowToReferenceWebFlowConversion> {
                
                /// <summary>
                /// Object Kind identifier from <see cref="Kind" />.
                /// </summary>
                public override AbstractObjectKind SourceKind {
                    // Same source kind as the direct flow conversion above, so both conversions
                    // start from the same element kind.
                    get {
                        return AbstractServerExceptionHandlingFlowKind<Kind>.Instance;
                    }
                }
                
                /// <summary>
                /// Object Kind identifier from <see cref="ReferenceWebFlow.Kind" />.
                /// </summary>
                public override AbstractObjectKind TargetKind {
                    // The parent conversion targets the reference web flow kind.
                    // PerceivedTargetKind below instead reports the reference exception-handling
                    // flow kind, the same kind the direct conversion targets.
                    get {
                        return AbstractObjectKind<ReferenceWebFlow.Kind>.Instance;
                    }
                }
                
                /// <summary>
                /// Perceived Object Kind identifier from <see cref="ReferenceFlowExceptionHandlingFlow.Kind" />.
                /// </summary>
                public override AbstractObjectKind PerceivedTargetKind {
                    // Returns a different kind from TargetKind here: the reference
                    // exception-handling flow kind rather than the web flow kind.
                    get {
                        return AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Conversion class representing a Conversion from <see cref="ServerFlowExceptionHandlingFlow"/> to <see cref="Reference"/>.
            /// </summary>
            public sealed class FromServerFlowExceptionHandlingFlowToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromServerFlowExceptionHandlingFlowToReferenceConversion> {
                
                /// <summary>
                /// Object Kind identifier from <see cref="Kind" />.
                /// </summary>
                public override AbstractObjectKind SourceKind {
                    // Source kind again matches the other two conversions, so all three apply to
                    // the same element kind.
                    get {
                        return AbstractServerExceptionHandlingFlowKind<Kind>.Instance;
                    }
                }
                
                /// <summary>
                /// Object Kind identifier from <see cref="Reference.Kind" />.
                /// </summary>
                public override AbstractObjectKind TargetKind {
                    // Targets the generic Reference kind, reached through AbstractObjectKind
                    // rather than through a flow-specific kind class.
                    get {
                        return AbstractObjectKind<Reference.Kind>.Instance;
                    }
                }
                
                /// <summary>
                /// Perceived Object Kind identifier from <see cref="ReferenceFlowExceptionHandlingFlow.Kind" />.
                /// </summary>
                public override AbstractObjectKind PerceivedTargetKind {
                    // As in the parent conversion, the perceived kind stays the reference
                    // exception-handling flow kind. All three conversions therefore share that
                    // kind, either as their target or as their perceived target.
                    get {
                        return AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>.Instance;
                    }
                }
            }
            #endregion
        }
    }
}
