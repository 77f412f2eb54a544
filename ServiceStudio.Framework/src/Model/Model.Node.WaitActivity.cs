/*
 * Describes a process wait activity for the model: its kind metadata, its conversions into
 * references, and how it shows up in expression scope. Kind lists the persisted properties, the
 * runtime properties, the child collections and the icon. Three conversion classes pair the wait
 * activity kind as source with different reference kinds as targets. The scope cache registers the
 * activity's output parameters. The scope entry exposes runtime properties and visible output
 * parameters as children beneath the activity.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.ReferenceWaitActivity;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using TriggerKind = BridaNia.Model.Implementation.Enumerations.Trigger;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        public sealed partial class WaitActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IWaitNode {
            public sealed partial class Kind : AbstractNamedProcessActivityKind<WaitActivity.Kind> {
                public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return global::BridaNia.Model.Implementation.SoftwareUnitClass.ProcessWait; } }
                /// <summary>
                /// Each yielded pair couples a property descriptor with its metadata; the list
                /// mixes common node properties with wait-specific ones such as EventTrigger,
                /// EventProvider, Timeout and Skippable.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                        yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create(PublicPropertyDescriptor, PublicPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EventTriggerPropertyDescriptor, EventTriggerPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EventProviderPropertyDescriptor, EventProviderPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TimeoutPropertyDescriptor, TimeoutPropertyMetadata);
                        yield return Pair.Create(SkippablePropertyDescriptor, SkippablePropertyMetadata);
                    }
                }
                /// <summary>
                /// Each triplet holds a name, a flag and a type name; ActivityId carries an empty
                /// type name, and the scope entry below exposes only the first three of these
                /// names.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        yield return Triplet.Create("ClosedInstant", true, "DateTime");
                        yield return Triplet.Create("Expired", true, "Boolean");
                        yield return Triplet.Create("Skipped", true, "Boolean");
                        yield return Triplet.Create("ActivityId", true, "");
                    }
                }
                /// <summary>
                /// Child collections the kind declares; links come from the AbstractNode base,
                /// while the rest hold metadata, output parameters, callbacks, actions and event
                /// filters.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return ActivityOutputParametersCollectionMetadata;
                        yield return ActivityCallbacksCollectionMetadata;
                        yield return ActivityActionsCollectionMetadata;
                        yield return EventFiltersCollectionMetadata;
                    }
                }
                /// <summary>
                /// The static constructor runs once, before the Kind type is first used, so the
                /// icon field is filled before anything reads it.
                /// </summary>
                static Kind() {
                    _icon = "ServiceStudio.Framework/Images/ProcessWait.ico".ToIcon();
                }
            }

            /// <summary>
            /// Converts a wait activity into a reference wait activity, so the source and target
            /// kinds map one to one.
            /// </summary>
            public sealed class FromWaitActivityToReferenceWaitActivityConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromWaitActivityToReferenceWaitActivityConversion> {
                public override AbstractObjectKind SourceKind { get { return AbstractNamedProcessActivityKind<WaitActivity.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractReferenceActivityKind<ReferenceWaitActivity.Kind>.Instance; } }
            }

            /// <summary>
            /// Here the produced kind (a reference process) differs from the kind reported as
            /// perceived (a reference wait activity), so callers reading PerceivedTargetKind see
            /// the activity reference rather than its process parent.
            /// </summary>
            public sealed class FromWaitActivityToReferenceProcessConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<FromWaitActivityToReferenceProcessConversion> {
                public override AbstractObjectKind SourceKind { get { return AbstractNamedProcessActivityKind<WaitActivity.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<ReferenceProcess.Kind>.Instance; } }
                public override AbstractObjectKind PerceivedTargetKind { get { return AbstractReferenceActivityKind<ReferenceWaitActivity.Kind>.Instance; } }
            }

            /// <summary>
            /// Targets a plain Reference kind but, like the process conversion, reports a reference
            /// wait activity as the perceived target.
            /// </summary>
            public sealed class FromWaitActivityToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromWaitActivityToReferenceConversion> {
                public override AbstractObjectKind SourceKind { get { return AbstractNamedProcessActivityKind<WaitActivity.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }
                public override AbstractObjectKind PerceivedTargetKind { get { return AbstractReferenceActivityKind<ReferenceWaitActivity.Kind>.Instance; } }
            }

            #region Scope

            private partial class WaitActivityScopeCache : AbstractNamedProcessActivityScopeCache {
                /// <summary>
                /// The cast holds because the constructor accepts only a WaitActivity as owner.
                /// </summary>
                private WaitActivity Owner { get { return (WaitActivity)owner; } }

                public WaitActivityScopeCache(WaitActivity owner) : base(owner) {
                }

                /// <summary>
                /// Base entries are added first, then output parameters, so the cache holds
                /// inherited entries plus this activity's parameters.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                    // AvoidEntry lets the base cache skip the whole output-parameter collection;
                    // when it returns true, no parameter is added.
                    if (!AvoidEntry(ActivityOutputParametersCollectionMetadata)) {
                        // Each output parameter is added as its own entry rather than the
                        // collection as a whole.
                        Owner.ActivityOutputParameters.Apply(obj => Add(obj));
                    }
                }
            }

            private partial class WaitActivityScopeEntry : AbstractNamedProcessActivityScopeEntry {
                private WaitActivity Owner { get { return (WaitActivity)OwnerObject; } }

                /// <summary>
                /// Concat keeps the result lazy, so the runtime properties are built only when the
                /// children are enumerated, after the base children.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren() {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                /// <summary>
                /// ActivityId is absent here even though Kind lists it among runtime properties;
                /// the entries have DateTime or Boolean types, matching the type names in Kind.
                /// </summary>
                IEnumerable<ScopeEntry> GetRuntimeProperties() {
                    yield return new RuntimeProperty(this, context, "ClosedInstant", true, TypeKind.DateTime);
                    yield return new RuntimeProperty(this, context, "Expired", true, TypeKind.Boolean);
                    // The check runs each time the sequence is enumerated, so Skipped appears or
                    // vanishes depending on the current context; for example, when
                    // ExcludeSkippedFromScope returns true, only ClosedInstant and Expired are
                    // yielded.
                    if (!Owner.ExcludeSkippedFromScope(context)) {
                        yield return new RuntimeProperty(this, context, "Skipped", true, TypeKind.Boolean);
                    }
                }

                /// <summary>
                /// Extra children are output parameters filtered by VisibleScopeEntries for this
                /// entry and context, separate from the runtime properties returned by GetChildren.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetExtraChildren() {
                    return Owner.ActivityOutputParameters.VisibleScopeEntries(this, context);
                }
            }

            #endregion Scope
        }
    }
}
