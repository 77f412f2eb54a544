/*
 * Declares, for the Activity process node, the metadata reported by its nested Kind: the
 * collections it owns, its design-time properties each paired with their metadata, and its runtime
 * properties given as a name, a flag and a type name. A nested scope entry then exposes a runtime
 * property as a child scope entry. The three Kind sequences are private static iterators, so each
 * enumeration rebuilds its sequence lazily from the static metadata fields. A consumer always sees
 * the entries in the yield order shown here.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        public sealed partial class Activity : ProcessNodes.AbstractNamedProcessActivity, IFlowNode, IProcessNode, IAutomaticActivityNode, INodeWithFlow, IInputParametersProvider {
            public sealed partial class Kind : ProcessNodes.AbstractNamedProcessActivityKind<Activity.Kind> {
                /// <summary>
                /// Lists the links and metadata collections that other nodes share, then the output
                /// parameters and flow collections that Activity defines itself.
                /// </summary>
                private static IEnumerable<CollectionMetadata> Collections {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
                        yield return ProcessNodes.Activity.ActivityOutputParametersCollectionMetadata;
                        yield return ProcessNodes.Activity.FlowCollectionMetadata;
                        yield break;
                    }
                }

                /// <summary>
                /// Runs from the most general base to the most specific type. It starts with
                /// AbstractNode position and disabled state, then the change-tracking fields of
                /// AbstractProcessActivity, then the description and label of
                /// AbstractNamedProcessActivity. It ends with the members defined on Activity. Each
                /// Pair must join a descriptor with the metadata of the same property, because the
                /// types alone cannot catch a mismatch.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.CreatedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastModifiedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastModifiedDatePropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastMergedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastMergedDatePropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractNamedProcessActivity.DescriptionPropertyDescriptor, ProcessNodes.AbstractNamedProcessActivity.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractNamedProcessActivity.LabelPropertyDescriptor, ProcessNodes.AbstractNamedProcessActivity.LabelPropertyMetadata);
                        // Name is taken from Activity's own descriptor and not from a base class,
                        // so it sits after the inherited entries.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.Activity.NamePropertyDescriptor, ProcessNodes.Activity.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.Activity.ActivationInstantPropertyDescriptor, ProcessNodes.Activity.ActivationInstantPropertyMetadata);
                        yield break;
                    }
                }

                /// <summary>
                /// Each triplet holds a runtime property name, a boolean flag and a type name given
                /// as a string. Both entries here set the flag to true.
                /// </summary>
                private static IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        yield return Triplet.Create<string, bool, string>("ClosedInstant", true, "DateTime");
                        yield return Triplet.Create<string, bool, string>("ActivityId", true, "");
                        yield break;
                    }
                }
            }

            private partial class ActivityScopeEntry : ProcessNodes.AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeEntry {
                /// <summary>
                /// Builds a RuntimeProperty for ClosedInstant, with this entry as its parent and
                /// the shared context. Its flag and TypeKind.DateTime match the ClosedInstant
                /// triplet in Kind.RuntimeProperties. ActivityId from that list gets no child here.
                /// </summary>
                public override IEnumerable<ScopeEntry> Children {
                    get {
                        // A new RuntimeProperty object is constructed on every enumeration, so
                        // callers cannot rely on reference identity across enumerations.
                        yield return new RuntimeProperty((ScopeEntry)this, this.context, "ClosedInstant", true, TypeKind.DateTime);
                        yield break;
                    }
                }
            }
        }
    }
}
