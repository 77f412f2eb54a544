/*
 * Describes how the human activity node appears to the model framework and to expression scope.
 * Three conversion classes pair the activity's kind with reference kinds. The nested Kind lists,
 * in fixed order, the activity's property descriptors, its runtime properties, its child
 * collections and its icon. A scope cache and a scope entry expose the activity's output
 * parameters and the runtime properties ClosedBy, ClosedInstant and Skipped to expressions that
 * use the node. The fields at the end hold the per-instance state behind those properties, and
 * each child collection starts out as an empty collection.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Scope;

using System.Linq;

using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class HumanActivity : AbstractNamedProcessActivity, IHumanActivityNode, IShareable<IHumanActivityNode, IHumanActivityNodeSignature>, ServiceStudio.Model.API.V1.ITriggerWithFiltersOwner, ServiceStudio.Model.Interfaces.IEventConsumer
        {
            #region Kind
            /// <summary>
            /// Converts a human activity into a reference human activity by naming the source and
            /// target kinds for the generic base conversion.
            /// </summary>
            public sealed class FromHumanActivityToReferenceHumanActivityConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromHumanActivityToReferenceHumanActivityConversion>
            {
                public override AbstractObjectKind SourceKind => ProcessNodes.HumanActivity.Kind.Instance;
                public override AbstractObjectKind TargetKind => ReferenceHumanActivity.Kind.Instance;
            }

            /// <summary>
            /// Here TargetKind and PerceivedTargetKind differ. The target is the reference process
            /// kind, while the perceived target is the reference human activity kind.
            /// </summary>
            public sealed class FromHumanActivityToReferenceProcessConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<FromHumanActivityToReferenceProcessConversion>
            {
                public override AbstractObjectKind SourceKind => ProcessNodes.HumanActivity.Kind.Instance;
                public override AbstractObjectKind TargetKind => ReferenceProcess.Kind.Instance;
                public override AbstractObjectKind PerceivedTargetKind => ReferenceHumanActivity.Kind.Instance;
            }

            /// <summary>
            /// The target is the plain Reference kind, while PerceivedTargetKind still reports the
            /// reference human activity kind.
            /// </summary>
            public sealed class FromHumanActivityToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromHumanActivityToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind => ProcessNodes.HumanActivity.Kind.Instance;
                public override AbstractObjectKind TargetKind => Reference.Kind.Instance;
                public override AbstractObjectKind PerceivedTargetKind => ReferenceHumanActivity.Kind.Instance;
            }

            public sealed partial class Kind : AbstractNamedProcessActivityKind<HumanActivity.Kind>
            {
                /// <summary>
                /// Each enumeration yields the pairs again, lazily and in the fixed order written
                /// here. Entries qualified with AbstractProcessActivity or
                /// AbstractNamedProcessActivity come from those base classes; the rest are the
                /// activity's own.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.DescriptionPropertyDescriptor, AbstractNamedProcessActivity.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.LabelPropertyDescriptor, AbstractNamedProcessActivity.LabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UserPropertyDescriptor, UserPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EventTriggerPropertyDescriptor, EventTriggerPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EventProviderPropertyDescriptor, EventProviderPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ActivityScreenPropertyDescriptor, ActivityScreenPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InboxLabelPropertyDescriptor, InboxLabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(InboxInstructionsPropertyDescriptor, InboxInstructionsPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DueDatePropertyDescriptor, DueDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SkippablePropertyDescriptor, SkippablePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ActivationInstantPropertyDescriptor, ActivationInstantPropertyMetadata);
                    }
                }

                /// <summary>
                /// Each triplet holds a name, a flag and a type name. ClosedBy and ActivityId carry
                /// an empty type name, and ClosedInstant and Skipped name DateTime and Boolean.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create<string, bool, string>("ClosedBy", true, "");
                        yield return Triplet.Create<string, bool, string>("ClosedInstant", true, "DateTime");
                        yield return Triplet.Create<string, bool, string>("Skipped", true, "Boolean");
                        yield return Triplet.Create<string, bool, string>("ActivityId", true, "");
                    }
                }

                /// <summary>
                /// Lists the metadata of every child collection, starting with the links and
                /// metadata collections from the base node types and then the collections the
                /// activity itself owns.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return AbstractProcessActivity.MetadataCollectionMetadata;
                        yield return HumanActivity.ActivityOutputParametersCollectionMetadata;
                        yield return HumanActivity.ActivityCallbacksCollectionMetadata;
                        yield return HumanActivity.ActivityActionsCollectionMetadata;
                        yield return HumanActivity.PermissionsCollectionMetadata;
                        yield return HumanActivity.EventFiltersCollectionMetadata;
                        yield return HumanActivity.ArgumentsCollectionMetadata;
                    }
                }


                /// <summary>
                /// The static constructor loads the icon once, before the Kind type is first used.
                /// </summary>
                static Kind() { _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ProcessHumanActivity.ico"); }
            }
            #endregion

            #region Scope
            /// <summary>
            /// Caches the scope entries that a human activity contributes, adding its output
            /// parameters to the entries the named-activity base already supplies.
            /// </summary>
            class HumanActivityScopeCache : AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeCache
            {
                /// <summary>
                /// Casts the base owner field to HumanActivity; the constructor accepts only a
                /// HumanActivity, so the cast holds.
                /// </summary>
                private new HumanActivity Owner { get { return (HumanActivity)owner; } }

                public HumanActivityScopeCache(HumanActivity owner) : base(owner) { }

                /// <summary>
                /// Base entries are added first, so the output parameters come after them.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();

                    // When AvoidEntry reports the output-parameters collection, none of its items
                    // are added to the cache.
                    if (!AvoidEntry(HumanActivity.ActivityOutputParametersCollectionMetadata))
                    {
                        // Adds each output parameter as its own cache entry, in sequence order.
                        Owner.ActivityOutputParameters.Apply(obj => Add(obj));
                    }
                }
            }


            partial class HumanActivityScopeEntry : AbstractNamedProcessActivityScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject to HumanActivity; the constructor takes a HumanActivity as
                /// owner.
                /// </summary>
                private new HumanActivity Owner { get { return (HumanActivity)OwnerObject; } }

                public HumanActivityScopeEntry(ScopeEntry parent, AbstractObject context, HumanActivity owner) : base(parent, context, owner) { }

                /// <summary>
                /// The children are the base entry's children followed by the runtime properties,
                /// all produced lazily.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return Enumerable.Concat(base.GetChildren(), GetRuntimeProperties());
                }

                /// <summary>
                /// Yields ClosedBy and ClosedInstant every time and Skipped only under a condition.
                /// ActivityId, which Kind lists among the runtime properties, is not yielded here.
                /// </summary>
                IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // The type of ClosedBy is passed as a delegate, so it is worked out from the
                    // current context only when it is asked for, not when the entry is built.
                    yield return new RuntimeProperty(this, context, "ClosedBy", true, () => Owner.GetClosedByType(context));

                    yield return new RuntimeProperty(this, context, "ClosedInstant", true, TypeKind.DateTime);

                    // Skipped stays out of the scope when the owner reports that it should be
                    // excluded for this context.
                    if (!Owner.ExcludeSkippedFromScope(context))
                    {
                        yield return new RuntimeProperty(this, context, "Skipped", true, TypeKind.Boolean);
                    }
                }

                /// <summary>
                /// Extra children are the output parameters that are visible from this entry and
                /// context.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetExtraChildren()
                {
                    return Owner.ActivityOutputParameters.VisibleScopeEntries(this, context);
                }
            }
            #endregion

            #region Properties

            #region Name
            #endregion

            #region User
            #endregion

            #region EventTrigger
            #endregion

            #region EventProvider
            #endregion

            #region PreviousEventProviderValue
            #endregion

            #region ActivityScreen
            #endregion

            #region PreviousActivityScreenValue
            #endregion

            #region InboxLabel
            #endregion

            #region InboxInstructions
            #endregion

            #region DueDate
            #endregion

            #region Skippable
            #endregion

            #region ActivationInstant
            /// <summary>
            /// Describes the Public flag as a boolean property. The two lambdas read and write the
            /// field through the Public property, and the setter casts the incoming value to bool.
            /// The other lambdas return the metadata and a constant false.
            /// </summary>
            public static readonly PropertyDescriptors.PropertyDescriptor PublicPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<HumanActivity>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Bool, "Public", "Public", null, null, false, false, false, true, true, false, false, (o) => false, null), (o) => PublicPropertyMetadata, (obj) => obj.Public, (obj, val) => obj.Public = (bool)val);
            #endregion

            #region Public
            #endregion
            #endregion

            #region Fields

            /// <summary>
            /// Backing fields for the activity's properties, each with the default a new activity
            /// starts with.
            /// </summary>
            string _name = "";
            /// <summary>
            /// New activities have the event trigger set to Never until it is changed.
            /// </summary>
            BridaNia.Model.Implementation.Enumerations.Trigger _eventTrigger = BridaNia.Model.Implementation.Enumerations.Trigger.Never;
            AbstractEntity _eventProvider = null;
            /// <summary>
            /// The previous-value fields hold earlier values of the event provider and the activity
            /// screen.
            /// </summary>
            PreviousValue _previousEventProviderValue;
            Model.Interfaces.IWebScreen _activityScreen = null;
            PreviousValue _previousActivityScreenValue = null;
            /// <summary>
            /// The expressions for user, inbox label, due date and activation instant have no
            /// initializer, so they start as null.
            /// </summary>
            Expressions.AbstractExpression _user;
            string _inboxInstructions = null;
            Expressions.AbstractExpression _inboxLabel;
            Expressions.AbstractExpression _dueDate;
            Expressions.AbstractExpression _activationInstant;
            /// <summary>
            /// Skippable and Public both start as false.
            /// </summary>
            bool _skippable = false;
            bool _public = false;

            /// <summary>
            /// Output parameters form an ordered sequence and start empty. They are the items the
            /// scope cache and scope entry expose.
            /// </summary>
            ISSSequence<Variables.ActivityOutput> _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();

            /// <summary>
            /// The remaining children are unordered collections, and each one starts as an empty
            /// collection.
            /// </summary>
            ISSCollection<Flows.AbstractActivityCallback> _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();

            ISSCollection<AbstractActivityElementAction> _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();

            ISSCollection<Model.Permission> _permissions = Collections.EmptyCollection<Model.Permission>();

            /// <summary>
            /// Event filters and arguments are child collections listed in Kind.Children, so a new
            /// activity starts with none of them.
            /// </summary>
            ISSCollection<EventFilter> _eventFilters = Collections.EmptyCollection<EventFilter>();

            ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();

            #endregion

        }
    }
}
