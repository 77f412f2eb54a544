using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Xml.Schema;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model {
    public static partial class Links {

        /// <summary>
        /// Otherwise derives from AbstractSwitchLink rather than AbstractLink, so its Kind builds
        /// on AbstractSwitchLinkKind.
        /// </summary>
        public sealed partial class Otherwise : AbstractSwitchLink, IConnector, global::BridaNia.Model.IObject, IObjectSignature, IActionConnector, IProcessConnector {
            public sealed partial class Kind : AbstractSwitchLinkKind<Kind> {
                /// <summary>
                /// Casting to PropertyDescriptor lets every pair share the element type
                /// Pair&lt;PropertyDescriptor, PropertyMetadata&gt;.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> LinkPropertyMetadata { 
                    get {
                        // Yields only the target node; unlike the other link kinds, this one does
                        // not override LinkCollectionMetadata, so it adds no metadata collection
                        // here.
                        yield return Pair.Create((PropertyDescriptor) TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                    } 
                }
            }
        }

        public sealed partial class Relationship : AbstractLink, IConnector, global::BridaNia.Model.IObject, IObjectSignature, IActionConnector, IProcessConnector, IReferer {
            public sealed partial class Kind : AbstractLinkKind<Kind> {

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> LinkPropertyMetadata { 
                    get {
                        yield return Pair.Create((PropertyDescriptor) TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                        // Relationship is the only kind here that also carries an attribute,
                        // yielded after the target node, so consumers iterating this sequence see
                        // the target first.
                        yield return Pair.Create((PropertyDescriptor) AttributePropertyDescriptor   , AttributePropertyMetadata);
                    } 
                }
            }
        }

        public sealed partial class Sequence : AbstractLink, IConnector, global::BridaNia.Model.IObject, IObjectSignature, IActionConnector, IProcessConnector {
            public sealed partial class Kind : AbstractLinkKind<Kind> {

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> LinkPropertyMetadata { 
                    get {
                        yield return Pair.Create((PropertyDescriptor) TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                    } 
                }
            }
        }

        /// <summary>
        /// True keeps the same metadata as Sequence: one metadata collection and the target node.
        /// </summary>
        public sealed partial class True : AbstractLink, IConnector, global::BridaNia.Model.IObject, IObjectSignature, IActionConnector, IProcessConnector {
            public sealed partial class Kind : AbstractLinkKind<Kind> {

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> LinkPropertyMetadata { 
                    get {
                        yield return Pair.Create((PropertyDescriptor) TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                    } 
                }
            }
        }
    }
}
