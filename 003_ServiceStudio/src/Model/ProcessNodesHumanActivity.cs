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

                /// <summary>
                /// The order of these pairs is the order the kind exposes its properties in. The
                /// node and base-activity entries come first, then the activity's own ones. Adding
                /// or moving an entry changes that order for every consumer of this sequence.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> PropertiesDescriptorsMetadata() {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);
                    // Name, Public, User and the properties after them are referenced unqualified,
                    // so they resolve to members visible from HumanActivity rather than to
                    // AbstractNode or AbstractProcessActivity.
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.DescriptionPropertyDescriptor, AbstractNamedProcessActivity.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.LabelPropertyDescriptor, AbstractNamedProcessActivity.LabelPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(UserPropertyDescriptor, UserPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(EventTriggerPropertyDescriptor, EventTriggerPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(EventProviderPropertyDescriptor, EventProviderPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ActivityScreenPropertyDescriptor, ActivityScreenPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(InboxLabelPropertyDescriptor, InboxLabelPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(InboxInstructionsPropertyDescriptor, InboxInstructionsPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(DueDatePropertyDescriptor, DueDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SkippablePropertyDescriptor, SkippablePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ActivationInstantPropertyDescriptor, ActivationInstantPropertyMetadata);
                    yield break;
                }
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
