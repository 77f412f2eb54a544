/*
 * Describes the decision-outcome node's kind: its saved tag, display name, icon, how instances are
 * built on load, merge or insertion into a parent, where it may be placed, and which properties
 * and child collections it exposes. Two scope helpers follow that add nothing beyond the
 * terminal-node base behavior, so an outcome's scope matches any other terminal node's.
 */
using System.Linq;
using System.Collections.Generic;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class Outcome : AbstractTerminalNode, IDecisionOutcomeNode, IObjectWithPropertiesReferedByName, IReferer {
            /// <summary>
            /// Kind for a named branch of a decision; as a terminal node it ends its path within
            /// the decision.
            /// </summary>
            public sealed partial class Kind : AbstractTerminalNodeKind<Nodes.Outcome.Kind> {
                /// <summary>
                /// Loaded once in the static constructor, so every read of Icon returns this same
                /// instance rather than decoding the image again.
                /// </summary>
                private static readonly Icon _icon;
                static Kind() {
                    _icon = "ServiceStudio.Framework/Images/ProcessDecisionOutcome.ico".ToIcon();
                }

                /// <summary>
                /// TagName is the persisted tag for this kind, so changing it affects how saved
                /// content is read.
                /// </summary>
                public override string TagName {
                    get {
                        return "Nodes.Outcome";
                    }
                }

                /// <summary>
                /// Shown to users, while TagName and DocName carry different strings for saving and
                /// documentation.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "Decision Outcome";
                    }
                }

                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }

                /// <summary>
                /// Loading and merging both rebuild the outcome around an existing key, so its
                /// identity stays the same as in the source content.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new Nodes.Outcome(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new Nodes.Outcome(key);
                }

                /// <summary>
                /// Unlike the two key-based paths, this one builds the outcome from its parent and
                /// passes no key in.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new Nodes.Outcome(parent);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // The parent must be the decision action kind itself, compared by instance, so
                    // subclasses of that kind or other flow kinds do not qualify.
                    return BaseIsAllowedInKind(parentKind) && parentKind == Flows.AbstractActivityNodeActionKind<Flows.Decision.Kind>.Instance;
                }

                /// <summary>
                /// Marks the outcome as a software unit; SoftwareUnitClass below gives its class as
                /// a decision outcome node.
                /// </summary>
                public override bool IsSoftwareUnit {
                    get {
                        return true;
                    }
                }

                /// <summary>
                /// DocName is "Outcome", which differs from the display name "Decision Outcome".
                /// </summary>
                public override string DocName {
                    get {
                        return "Outcome";
                    }
                }

                /// <summary>
                /// Navigating from an outcome follows its link target.
                /// </summary>
                public sealed override PropertyDescriptor NavigationProperty => LinkOutcomePropertyDescriptor;

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.DecisionOutcomeNode;

                /// <summary>
                /// Yields four descriptor and metadata pairs in a fixed order: the X and Y
                /// position, the disabled flag, and then the link to the outcome's target. The
                /// first three casts turn the typed metadata into plain PropertyMetadata to fit the
                /// pair type.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, (PropertyMetadata) XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, (PropertyMetadata)YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, (PropertyMetadata)IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.Outcome.LinkOutcomePropertyDescriptor, Nodes.Outcome.LinkOutcomePropertyMetadata);
                    }
                }

                /// <summary>
                /// Adds nothing to scope at run time, unlike JSONSerialize.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                /// Holds only links and metadata.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// AddEntries only calls the base, so this cache contributes no outcome-specific names
            /// to scope.
            /// </summary>
            private class OutcomeScopeCache : AbstractTerminalNodeScopeCache {
                private Nodes.Outcome Owner => (Nodes.Outcome) owner;

                /// <summary>
                /// The owner is passed straight to the base cache; the Owner property only casts it
                /// back to Outcome.
                /// </summary>
                public OutcomeScopeCache(Nodes.Outcome owner)
                    : base(owner) {
                }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Just forwards its parent entry, context and owner to the terminal-node entry. Its
            /// Owner property casts OwnerObject back to Outcome, which matches the owner type the
            /// constructor accepts.
            /// </summary>
            private class OutcomeScopeEntry : AbstractTerminalNodeScopeEntry {
                private Nodes.Outcome Owner => (Nodes.Outcome) OwnerObject;

                public OutcomeScopeEntry(ScopeEntry parent, AbstractObject context, Nodes.Outcome owner)
                    : base(parent, context, owner) {
                }
            }
        }
    }
}
