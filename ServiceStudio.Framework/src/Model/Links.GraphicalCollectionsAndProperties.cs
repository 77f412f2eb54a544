/*
 * Each link kind's nested Kind class lists, through two iterator properties, the metadata
 * collections and the property descriptor and metadata pairs it exposes under the names
 * GraphicalCollections and GraphicalProperties. Every Kind yields the same shared AbstractLink
 * metadata collection, and every property list starts with the shared target node pair. Navigation
 * then adds Status, Named adds Name, and Condition adds Index and Label. Cycle and False list only
 * the target node, and Otherwise supplies GraphicalCollections alone. The values are read from
 * static fields each time a sequence is enumerated, so nothing is cached between enumerations.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        #region Classes

        #region Link

        #region Navigation
        public sealed partial class Navigation : AbstractLink, IActionConnector, IProcessConnector
        {

            #region Kind

            public sealed partial class Kind : AbstractLinkKind<Navigation.Kind> {
                /// <summary>
                /// A one-element iterator: each enumeration yields the shared metadata collection
                /// from AbstractLink and nothing else.
                /// </summary>
                public IEnumerable<CollectionMetadata> GraphicalCollections {
                get {                    
                    yield return AbstractLink.MetadataCollectionMetadata; 
                }
                }

                /// <summary>
                /// Yields two pairs, target node first and status second, and callers see them in
                /// that order.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GraphicalProperties {
                get {                    
                    // The explicit type arguments make the pair exactly Pair<PropertyDescriptor,
                    // PropertyMetadata>, the sequence's element type, whatever the static type of
                    // the descriptor field is. A generic class type is not variant, so a pair
                    // inferred from a more derived descriptor type would not convert.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata); 
                    // Status is the only Navigation-specific entry; its descriptor and metadata
                    // fields are declared on Navigation itself.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StatusPropertyDescriptor, StatusPropertyMetadata);
                }
                }
                
            }
            #endregion Kind            
            
            #region Properties

        #endregion
        }
        #endregion

        #region Named
        public sealed partial class Named : AbstractLink, IActionConnector, IProcessConnector, IDecisionConnector, ServiceStudio.Model.Interfaces.IReferedByName, IObjectWithWritableName
        {

            #region Kind

            public sealed partial class Kind : AbstractLinkKind<Named.Kind> {
                /// <summary>
                /// Same single shared metadata collection as the other link kinds.
                /// </summary>
                public IEnumerable<CollectionMetadata> GraphicalCollections {
                get {                    
                    yield return AbstractLink.MetadataCollectionMetadata; 
                }
                }

                /// <summary>
                /// Target node comes first, then the link's own name, so two pairs are yielded per
                /// enumeration.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GraphicalProperties {
                get {                    
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata); 
                    // Uses the Named fields below; because this is an iterator, they are read when
                    // enumeration reaches this line rather than when the property is accessed.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                }
                }
                
            }
            #endregion Kind            
            
            #region Properties
            /// <summary>
            /// Uses the shared Name identifier rather than a per-kind one, so this name matches
            /// other objects that are referred to by name.
            /// </summary>
            // assigned in the static constructor (Model.Links.cs)
            public static readonly PropertyDescriptors.NamePropertyDescriptor<Named> NamePropertyDescriptor;
            /// <summary>
            /// The metadata half of the Name pair yielded by Named.Kind.GraphicalProperties, stored
            /// alongside the shared-identifier descriptor.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;

        #endregion
        }
        #endregion

        #region Cycle
        public sealed partial class Cycle : AbstractLink, IActionConnector, IProcessConnector
        {

            #region Kind

            public sealed partial class Kind : AbstractLinkKind<Cycle.Kind> {
                /// <summary>
                /// Cycle exposes the same single metadata collection as every other kind.
                /// </summary>
                public IEnumerable<CollectionMetadata> GraphicalCollections {
                get {                    
                    yield return AbstractLink.MetadataCollectionMetadata; 
                }
                }

                /// <summary>
                /// Cycle adds nothing of its own, so only the target node pair is yielded.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GraphicalProperties {
                get {                    
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata); 
                }
                }
                
            }
            #endregion Kind            
            
            #region Properties
            #endregion
        }
        #endregion

        #region False
        public sealed partial class False : AbstractLink, IActionConnector, IProcessConnector
        {

            #region Kind

            public sealed partial class Kind : AbstractLinkKind<False.Kind> {
                /// <summary>
                /// False exposes the same single metadata collection as every other kind.
                /// </summary>
                public IEnumerable<CollectionMetadata> GraphicalCollections {
                get {                    
                    yield return AbstractLink.MetadataCollectionMetadata; 
                }
                }

                /// <summary>
                /// Like Cycle, False yields only the target node pair.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GraphicalProperties {
                get {                    
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata); 
                }
                }
                
            }
            #endregion Kind            
            
            #region Properties

            #endregion
        }
        #endregion
        #endregion Link

        #region SwitchLink

        #region Condition
        public sealed partial class Condition : AbstractSwitchLink, IActionConnector, IProcessConnector, IObjectWithWritableLabel
        {

            #region Kind

            public sealed partial class Kind : AbstractSwitchLinkKind<Condition.Kind> {
                /// <summary>
                /// Condition is a switch link, but its collection list still comes from
                /// AbstractLink.
                /// </summary>
                public IEnumerable<CollectionMetadata> GraphicalCollections {
                get {                    
                    yield return AbstractLink.MetadataCollectionMetadata; 
                }
                }

                /// <summary>
                /// Three pairs are yielded in this order: target node, index and label.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GraphicalProperties {
                get {                    
                    // Type arguments are spelled out for the same reason as in Navigation, fixing
                    // the pair's type to the sequence's element type.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata); 
                    // Here the pair's types are inferred from the Index fields, so those fields
                    // must already have the sequence's element types for the yield to compile.
                    yield return Pair.Create(IndexPropertyDescriptor, IndexPropertyMetadata); 
                    // The label pair matches the writable label interface that Condition
                    // implements.
                    yield return Pair.Create(LabelPropertyDescriptor, LabelPropertyMetadata);
                }
                }
                
            }
            #endregion Kind            
           }
        #endregion

        #region Otherwise
        public sealed partial class Otherwise : AbstractSwitchLink, IActionConnector, IProcessConnector
        {

            #region Kind

            public sealed partial class Kind : AbstractSwitchLinkKind<Otherwise.Kind> {
                /// <summary>
                /// Otherwise yields the shared metadata collection and, unlike the other kinds,
                /// pairs it with no GraphicalProperties sequence.
                /// </summary>
                public IEnumerable<CollectionMetadata> GraphicalCollections {
                get {                    
                    yield return AbstractLink.MetadataCollectionMetadata; 
                }
                }
                
            }
            #endregion Kind            
            
            #region Properties

            #endregion
        }
        #endregion
        #endregion SwitchLink

        #endregion

    }
}
