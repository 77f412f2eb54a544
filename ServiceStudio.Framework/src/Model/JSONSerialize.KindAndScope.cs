/*
 * Describes the JSON serialize flow node to the model framework through a nested Kind, and makes
 * its output visible to expressions through a scope cache and scope entry. The Kind creates node
 * instances when a model is loaded, when merging, or when a node is added under a parent. It also
 * supplies the icons, help topic ids, the ordered list of editable properties, the child
 * collections for links and metadata, and one runtime output named JSON of type Text. The node is
 * accepted only where the parent kind is an action flow kind. The scope entry lists the node under
 * the Locals folder and adds the same JSON text value as a child, so the Kind and the scope entry
 * declare that output in two places.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Implementation.Enumerations;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class JSONSerialize : AbstractNode, IJSONSerializeNode, IReferedInScope, IReferedByName, IBreakpointable, IWatchable, IObjectWithDescription, IObjectWithWritableName {
            public sealed partial class Kind : AbstractNodeKind<Nodes.JSONSerialize.Kind> {
                /// <summary>
                /// Loaded once in the static constructor and shared by every node of this kind,
                /// unlike the client-side icon in GetIconForObject, which is converted on each
                /// call.
                /// </summary>
                private static readonly Icon _icon;
                static Kind() {
                    _icon = "ServiceStudio.Framework/Images/SerializeJSON.ico".ToIcon();
                }

                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }

                public override bool IsAdvanced {
                    get {
                        return true;
                    }
                }

                /// <summary>
                /// The loader and merge paths build the node from its key alone, while
                /// CreateInstanceInParent builds it from a parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new JSONSerialize(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new JSONSerialize(key);
                }

                /// <summary>
                /// The string cast gives the null a type, so the call binds to the constructor
                /// overload that takes a parent and a string name.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new Nodes.JSONSerialize(parent, (string)null);
                }

                /// <summary>
                /// Both checks must pass: for example, a parent kind that the base rules allow but
                /// that is not an action flow kind is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind;
                }

                public override int PropertyHelpId {
                    get {
                        return (int) PropertyTopicsMap.StatementsProperties.Node.JSONSerialize;
                    }
                }

                public override int HelpId {
                    get {
                        return (int) TopicsMap.StatementsTopics.Node.JSONSerialize;
                    }
                }

                public override bool IsSoftwareUnit {
                    get {
                        return true;
                    }
                }

                public override string DocName {
                    get {
                        return "JSONSerialize";
                    }
                }

                public override bool IsTopLevelScopeEntry {
                    get {
                        return true;
                    }
                }

                /// <summary>
                /// The Record property is the one treated as the kind's default among those listed
                /// in Properties.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind => RecordPropertyDescriptor;

                public override SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return SoftwareUnitClass.JSONSerializeNode;
                    }
                }

                /// <summary>
                /// Yielded lazily in a fixed order: the shared position and disabled properties
                /// come first, then name, description and the node's own settings.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, (PropertyMetadata) XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, (PropertyMetadata)YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, (PropertyMetadata)IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.JSONSerialize.NamePropertyDescriptor, Nodes.JSONSerialize.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.JSONSerialize.DescriptionPropertyDescriptor, Nodes.JSONSerialize.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.JSONSerialize.RecordPropertyDescriptor, Nodes.JSONSerialize.RecordPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.JSONSerialize.SendDefaultValuePropertyDescriptor, Nodes.JSONSerialize.SendDefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.JSONSerialize.DateFormatPropertyDescriptor, Nodes.JSONSerialize.DateFormatPropertyMetadata);
                    }
                }

                /// <summary>
                /// The single runtime value, given as name, flag and type name. Its name, flag and
                /// type should stay the same as the RuntimeProperty created in
                /// JSONSerializeScopeEntry.
                /// </summary>
                public override IEnumerable<Triplet<String, bool, String>> RuntimeProperties {
                    get {
                        yield return Triplet.Create("JSON", false, "Text");
                    }
                }

                /// <summary>
                /// Links come before metadata in the child collections.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Any object inside client side gets the client variant of the icon, and all other
                /// objects use the base icon.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) {
                    if (sourceObject.IsInsideClientSide) {
                        return "ServiceStudio.Framework/Images/SerializeJSONclient.ico".ToIcon();
                    }
                    return base.GetIconForObject(sourceObject);
                }
            }

            /// <summary>
            /// Adds no entries of its own, because AddEntries only calls the base.
            /// </summary>
            private class JSONSerializeScopeCache : AbstractNodeScopeCache {
                private Nodes.JSONSerialize Owner => (Nodes.JSONSerialize) owner;

                public JSONSerializeScopeCache(Nodes.JSONSerialize owner)
                    : base(owner) {
                }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private partial class JSONSerializeScopeEntry : AbstractNodeScopeEntry {
                private Nodes.JSONSerialize Owner => (Nodes.JSONSerialize) OwnerObject;

                public JSONSerializeScopeEntry(ScopeEntry parent, AbstractObject context, Nodes.JSONSerialize owner)
                    : base(parent, context, owner) {
                }

                /// <summary>
                /// Places the node's scope entries under the Locals folder of the scope tree.
                /// </summary>
                public override string ScopeTreeFolder => "Locals";

                /// <summary>
                /// The base children come first and the JSON runtime property comes after them,
                /// since Concat keeps that order.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren() {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties() {
                    // Reads as a Text value, and its false flag matches the one in the Kind's
                    // RuntimeProperties triplet.
                    yield return new RuntimeProperty(this, context, "JSON", false, TypeKind.Text);
                }
            }
        }
    }
}
