using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        [SuppressMessage("Microsoft.MSInternal", "CA913:AvoidImplementingInternalExtensionInterfaces", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible", Justification = "Generated code.")]
        public sealed partial class HumanActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IHumanActivityNode, ServiceStudio.Model.API.V1.ITriggerWithFiltersOwner {

            /// <summary>
            /// Kind is declared with new, so it hides the inherited Kind. Code that reaches it
            /// through the base type gets the base kind instead.
            /// </summary>
            [Kind(true)]
            public new sealed partial class Kind : AbstractNamedProcessActivityKind<HumanActivity.Kind> {
            }

            private partial class HumanActivityScopeEntry : AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeEntry {

                #region Scope

                /// <summary>
                /// ActivityId is listed by RuntimeProperties but is never yielded here, so it does
                /// not appear among these scope members.
                /// </summary>
                public override IEnumerable<ScopeEntry> GetScopeMembers() {
                    // The type of ClosedBy is resolved lazily through typeFun on each use, because
                    // it depends on the context. ClosedInstant and Skipped have fixed type kinds.
                    yield return new RuntimeProperty(owner: this, context: context, name: "ClosedBy", isLocal: true, typeFun: () => Owner.GetClosedByType(context));
                    yield return new RuntimeProperty(owner: this, context: context, name: "ClosedInstant", isLocal: true, typeKind: BridaNia.RuntimeCommon.TypeKind.DateTime);
                    // Skipped is added to the scope only when
                    // Owner.ExcludeSkippedFromScope(context) is false, so a later step can
                    // reference it only then. RuntimeProperties still lists Skipped
                    // unconditionally, so the two lists can disagree for a given context.
                    if (!(Owner.ExcludeSkippedFromScope(context))) {
                        yield return new RuntimeProperty(owner: this, context: context, name: "Skipped", isLocal: true, typeKind: BridaNia.RuntimeCommon.TypeKind.Boolean);
                    }
                    yield break;
                }

                #endregion
            }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA913:AvoidImplementingInternalExtensionInterfaces", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible", Justification = "Generated code.")]
        public sealed partial class SendEmailActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.ISendEmailNode, ServiceStudio.Model.Interfaces.IReferedInScope {

            /// <summary>
            /// This Kind also hides the inherited Kind; lookups made through the base type will not
            /// see it.
            /// </summary>
            [Kind(true)]
            public new sealed partial class Kind : AbstractNamedProcessActivityKind<SendEmailActivity.Kind> {

                /// <summary>
                /// The child collections of a send-e-mail step are links, metadata and the step's
                /// own arguments.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsMetadata() {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return SendEmailActivity.ArgumentsCollectionMetadata;
                    yield break;
                }

                /// <summary>
                /// This step produces a single output, SentMailAddress, typed as Text with its flag
                /// false. The first element of the tuple is the string "true", not a boolean.
                /// </summary>
                protected override IEnumerable<Tuple<string, BridaNia.RuntimeCommon.Triplet<string, bool, string>>> OutputParameters() {
                    yield return Tuple.Create("true", BridaNia.RuntimeCommon.Triplet.Create("SentMailAddress", false, "Text"));
                    yield break;
                }
            }
        }
    }
}
