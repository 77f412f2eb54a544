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
            /// Converts this node into a reference of the same kind, ReferenceHumanActivity.
            /// </summary>
            public sealed class FromHumanActivityToReferenceHumanActivityConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromHumanActivityToReferenceHumanActivityConversion>
            {
                public override AbstractObjectKind SourceKind => ProcessNodes.HumanActivity.Kind.Instance;
                public override AbstractObjectKind TargetKind => ReferenceHumanActivity.Kind.Instance;
            }

            /// <summary>
            /// Converts into the parent process reference while still presenting itself as a
            /// ReferenceHumanActivity.
            /// </summary>
            public sealed class FromHumanActivityToReferenceProcessConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<FromHumanActivityToReferenceProcessConversion>
            {
                public override AbstractObjectKind SourceKind => ProcessNodes.HumanActivity.Kind.Instance;
                public override AbstractObjectKind TargetKind => ReferenceProcess.Kind.Instance;
                public override AbstractObjectKind PerceivedTargetKind => ReferenceHumanActivity.Kind.Instance;
            }

            /// <summary>
            /// Converts into a general Reference that is perceived as a ReferenceHumanActivity.
            /// </summary>
            public sealed class FromHumanActivityToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromHumanActivityToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind => ProcessNodes.HumanActivity.Kind.Instance;
                public override AbstractObjectKind TargetKind => Reference.Kind.Instance;
                public override AbstractObjectKind PerceivedTargetKind => ReferenceHumanActivity.Kind.Instance;
            }

            /// <summary>
            /// Static description of the node type: its editable properties, runtime values, child
            /// collections and icon.
            /// </summary>
            public sealed partial class Kind : AbstractNamedProcessActivityKind<HumanActivity.Kind>
            {
                /// <summary>
                /// Order of this list sets the order in which the editable properties are
                /// enumerated for the kind. PreviousEventProviderValue and
                /// PreviousActivityScreenValue have descriptors below but are not listed here.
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

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Each triplet is name, a flag, and a type name; ClosedBy and ActivityId
                        // carry an empty type name, and their types come from elsewhere
                        // (ClosedBy's from GetClosedByType in the scope entry).
                        yield return Triplet.Create<string, bool, string>("ClosedBy", true, "");
                        yield return Triplet.Create<string, bool, string>("ClosedInstant", true, "DateTime");
                        yield return Triplet.Create<string, bool, string>("Skipped", true, "Boolean");
                        // ActivityId is listed as a runtime property of the kind, but the scope
                        // entry never yields it, so it cannot be referenced from expressions
                        // through this node's scope.
                        yield return Triplet.Create<string, bool, string>("ActivityId", true, "");
                    }
                }

                /// <summary>
                /// Child collections owned by the node; the last six are declared in this class,
                /// the first two are inherited.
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
                /// The icon is loaded once, when the Kind type is first initialised, and shared by
                /// every instance.
                /// </summary>
                static Kind() { _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ProcessHumanActivity.ico"); }
            }
            #endregion

            #region Scope
            /// <summary>
            /// Scope cache for this node: the inherited named-activity entries plus the node's
            /// output parameters.
            /// </summary>
            class HumanActivityScopeCache : AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeCache
            {
                /// <summary>
                /// The base stores the owner untyped; this shadow only casts it, and it throws if
                /// the cache was built for another node type.
                /// </summary>
                private new HumanActivity Owner { get { return (HumanActivity)owner; } }

                public HumanActivityScopeCache(HumanActivity owner) : base(owner) { }

                protected override void AddEntries()
                {
                    // The base entries are added first; the output parameters are layered on top
                    // of them.
                    base.AddEntries();

                    // Output parameters are added to the cache unless the base class asks to skip
                    // that collection, so the cache and the scope entry stay consistent about
                    // which collection they expose.
                    if (!AvoidEntry(HumanActivity.ActivityOutputParametersCollectionMetadata))
                    {
                        Owner.ActivityOutputParameters.Apply(obj => Add(obj));
                    }
                }
            }


            /// <summary>
            /// Scope entry used when expressions look inside this node: inherited children, the
            /// runtime properties, and the visible output parameters.
            /// </summary>
            partial class HumanActivityScopeEntry : AbstractNamedProcessActivityScopeEntry
            {
                private new HumanActivity Owner { get { return (HumanActivity)OwnerObject; } }

                public HumanActivityScopeEntry(ScopeEntry parent, AbstractObject context, HumanActivity owner) : base(parent, context, owner) { }

                /// <summary>
                /// Runtime properties are appended after the inherited children, so inherited
                /// entries come first when the list is enumerated.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return Enumerable.Concat(base.GetChildren(), GetRuntimeProperties());
                }

                IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // The ClosedBy type is resolved lazily through a delegate, so it reflects the
                    // context at the time the type is asked for rather than when the entry is
                    // built.
                    yield return new RuntimeProperty(this, context, "ClosedBy", true, () => Owner.GetClosedByType(context));

                    yield return new RuntimeProperty(this, context, "ClosedInstant", true, TypeKind.DateTime);

                    // Skipped is offered only when the owner says it should not be excluded for
                    // this context; ClosedBy and ClosedInstant are always offered.
                    if (!Owner.ExcludeSkippedFromScope(context))
                    {
                        yield return new RuntimeProperty(this, context, "Skipped", true, TypeKind.Boolean);
                    }
                }

                /// <summary>
                /// Output parameters appear here as extra children, separate from the runtime
                /// properties, and only those that VisibleScopeEntries returns for this context.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetExtraChildren()
                {
                    return Owner.ActivityOutputParameters.VisibleScopeEntries(this, context);
                }
            }
            #endregion

            #region Properties

            #region Name

            /// <summary>
            /// Name is written through SetName rather than the setter, so any logic in SetName runs
            /// on every write made through this metadata.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).Name,
                WriteFunc = (o, val) => ((HumanActivity)o).SetName(val),
                SanitizeFunc = o => null
            };
            public static readonly PropertyDescriptors.PropertyDescriptor NamePropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, string>("Name", NamePropertyMetadata);
            #endregion

            #region User

            /// <summary>
            /// Writes go through an expression conversion that targets an Object-typed expression;
            /// InboxLabel, DueDate and ActivationInstant use the same wrapper with Text and
            /// DateTime.
            /// </summary>
            public static readonly PropertyMetadata UserPropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).User,
                WriteFunc = new PropertyWriteWithExpressionConversion<AbstractNamedProcessActivity>((o, val) => ((HumanActivity)o).User = val, TypeKind.Object),
                SanitizeFunc = o => null
            };
            public static readonly PropertyDescriptors.PropertyDescriptor UserPropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, ServiceStudio.Expressions.AbstractExpression>("User", UserPropertyMetadata);
            #endregion

            #region EventTrigger

            public static readonly PropertyMetadata EventTriggerPropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).EventTrigger,
                WriteFunc = (o, val) => ((HumanActivity)o).EventTrigger = val,
                SanitizeFunc = o => null
            };
            /// <summary>
            /// The default value comes from the instance's EventTriggerDefaultValue, so it can
            /// differ per node; the field itself starts at Trigger.Never.
            /// </summary>
            public static readonly PropertyDescriptors.PropertyDescriptor EventTriggerPropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, Trigger>("EventTrigger", EventTriggerPropertyMetadata, (o) => ((HumanActivity)o).EventTriggerDefaultValue);
            #endregion

            #region EventProvider

            public static readonly PropertyMetadata EventProviderPropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).EventProvider,
                WriteFunc = (o, val) => ((HumanActivity)o).EventProvider = val,
                SanitizeFunc = o => null
            };
            public static readonly PropertyDescriptors.PropertyDescriptor EventProviderPropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, AbstractEntity>("EventProvider", EventProviderPropertyMetadata);
            #endregion

            #region PreviousEventProviderValue

            public static readonly PropertyMetadata PreviousEventProviderValuePropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).PreviousEventProviderValue,
                WriteFunc = (o, val) => ((HumanActivity)o).PreviousEventProviderValue = val,
                SanitizeFunc = o => null
            };
            /// <summary>
            /// Holds the provider that was set before the current one; it has a descriptor but is
            /// absent from the Kind's property list.
            /// </summary>
            public static readonly PropertyDescriptors.PropertyDescriptor PreviousEventProviderValueDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, PreviousValue>("PreviousEventProviderValue", PreviousEventProviderValuePropertyMetadata);
            #endregion

            #region ActivityScreen

            public static readonly PropertyMetadata ActivityScreenPropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).ActivityScreen,
                WriteFunc = (o, val) => ((HumanActivity)o).ActivityScreen = val,
                SanitizeFunc = o => null
            };
            public static readonly PropertyDescriptors.PropertyDescriptor ActivityScreenPropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, Model.Interfaces.IWebScreen>("ActivityScreen", ActivityScreenPropertyMetadata);
            #endregion

            #region PreviousActivityScreenValue

            public static readonly PropertyMetadata PreviousActivityScreenValuePropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).PreviousActivityScreenValue,
                WriteFunc = (o, val) => ((HumanActivity)o).PreviousActivityScreenValue = val,
                SanitizeFunc = o => null
            };
            /// <summary>
            /// Same pattern as PreviousEventProviderValue, for the activity screen.
            /// </summary>
            public static readonly PropertyDescriptors.PropertyDescriptor PreviousActivityScreenValueDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, PreviousValue>("PreviousActivityScreenValue", PreviousActivityScreenValuePropertyMetadata);
            #endregion

            #region InboxLabel

            public static readonly PropertyMetadata InboxLabelPropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).InboxLabel,
                WriteFunc = new PropertyWriteWithExpressionConversion<AbstractNamedProcessActivity>((o, val) => ((HumanActivity)o).InboxLabel = val, TypeKind.Text),
                SanitizeFunc = o => null
            };
            public static readonly PropertyDescriptors.PropertyDescriptor InboxLabelPropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, ServiceStudio.Expressions.AbstractExpression>("InboxLabel", InboxLabelPropertyMetadata);
            #endregion

            #region InboxInstructions

            /// <summary>
            /// Instructions are a plain string, not an expression, so they are written directly
            /// without conversion.
            /// </summary>
            public static readonly PropertyMetadata InboxInstructionsPropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).InboxInstructions,
                WriteFunc = (o, val) => ((HumanActivity)o).InboxInstructions = val,
                SanitizeFunc = o => null
            };
            public static readonly PropertyDescriptors.PropertyDescriptor InboxInstructionsPropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, string>("InboxInstructions", InboxInstructionsPropertyMetadata);
            #endregion

            #region DueDate

            public static readonly PropertyMetadata DueDatePropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).DueDate,
                WriteFunc = new PropertyWriteWithExpressionConversion<AbstractNamedProcessActivity>((o, val) => ((HumanActivity)o).DueDate = val, TypeKind.DateTime),
                SanitizeFunc = o => null
            };
            public static readonly PropertyDescriptors.PropertyDescriptor DueDatePropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, ServiceStudio.Expressions.AbstractExpression>("DueDate", DueDatePropertyMetadata);
            #endregion

            #region Skippable

            public static readonly PropertyMetadata SkippablePropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).Skippable,
                WriteFunc = (o, val) => ((HumanActivity)o).Skippable = val,
                SanitizeFunc = o => null
            };
            /// <summary>
            /// The default comes from SkippableDefaultValue on the instance, while the field itself
            /// starts as false.
            /// </summary>
            public static readonly PropertyDescriptors.PropertyDescriptor SkippablePropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, bool>("Skippable", SkippablePropertyMetadata, (o) => ((HumanActivity)o).SkippableDefaultValue);
            #endregion

            #region ActivationInstant

            public static readonly PropertyMetadata ActivationInstantPropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).ActivationInstant,
                WriteFunc = new PropertyWriteWithExpressionConversion<AbstractNamedProcessActivity>((o, val) => ((HumanActivity)o).ActivationInstant = val, TypeKind.DateTime),
                SanitizeFunc = o => null
            };
            public static readonly PropertyDescriptors.PropertyDescriptor ActivationInstantPropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, ServiceStudio.Expressions.AbstractExpression>("ActivationInstant", ActivationInstantPropertyMetadata);
            #endregion

            #region Public

            public static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata()
            {
                ReadFunc = o => ((HumanActivity)o).Public,
                WriteFunc = (o, val) => ((HumanActivity)o).Public = val,
                SanitizeFunc = o => null
            };
            /// <summary>
            /// Public defaults to false for every instance.
            /// </summary>
            public static readonly PropertyDescriptors.PropertyDescriptor PublicPropertyDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, bool>("Public", PublicPropertyMetadata, (o) => false);
            #endregion
            #endregion

            #region Fields

            string _name = "";
            BridaNia.Model.Implementation.Enumerations.Trigger _eventTrigger = BridaNia.Model.Implementation.Enumerations.Trigger.Never;
            AbstractEntity _eventProvider = null;
            /// <summary>
            /// Unlike the other reference fields this one has no explicit initialiser; it still
            /// starts as null by default.
            /// </summary>
            PreviousValue _previousEventProviderValue;
            Model.Interfaces.IWebScreen _activityScreen = null;
            PreviousValue _previousActivityScreenValue = null;
            Expressions.AbstractExpression _user;
            string _inboxInstructions = null;
            Expressions.AbstractExpression _inboxLabel;
            Expressions.AbstractExpression _dueDate;
            Expressions.AbstractExpression _activationInstant;
            bool _skippable = false;
            bool _public = false;

            /// <summary>
            /// Output parameters form an ordered sequence, while the other child collections are
            /// unordered collections.
            /// </summary>
            ISSSequence<Variables.ActivityOutput> _activityOutputParameters;

            ISSCollection<Flows.AbstractActivityCallback> _activityCallbacks;

            ISSCollection<AbstractActivityElementAction> _activityActions;

            ISSCollection<Model.Permission> _permissions;

            ISSCollection<EventFilter> _eventFilters;

            ISSCollection<Argument> _arguments;

            #endregion

            #region Collections

            /// <summary>
            /// RuntimeName differs from the member name (OutputParameters rather than
            /// ActivityOutputParameters); keep it as is when renaming the member.
            /// </summary>
            public static readonly CollectionMetadata ActivityOutputParametersCollectionMetadata = new CollectionMetadata()
            {
                ReadFunc = o => ((HumanActivity)o)._activityOutputParameters,
                WriteFunc = (o, val) => ((HumanActivity)o)._activityOutputParameters = val,
                RuntimeName = "OutputParameters"
            };
            public static readonly CollectionExportDescriptor ActivityOutputParametersCollectionDescriptor = CollectionExportDescriptor.NewVariablesDescriptor<HumanActivity, Variables.ActivityOutput>(o => ((HumanActivity)o).ActivityOutputParameters, metadata: ActivityOutputParametersCollectionMetadata);
            public static readonly CollectionMetadata ActivityCallbacksCollectionMetadata = new CollectionMetadata()
            {
                ReadFunc = o => ((HumanActivity)o)._activityCallbacks,
                WriteFunc = (o, val) => ((HumanActivity)o)._activityCallbacks = val,
                RuntimeName = "Callbacks"
            };
            /// <summary>
            /// Callbacks and actions are exported with precedence descriptors that include the key
            /// map component.
            /// </summary>
            public static readonly CollectionExportDescriptor ActivityCallbacksCollectionDescriptor = CollectionExportDescriptor.NewPrecedenceDescriptor<HumanActivity, Flows.AbstractActivityCallback>(o => ((HumanActivity)o).ActivityCallbacks, metadata: ActivityCallbacksCollectionMetadata, includeKeyMapComponent: true);
            /// <summary>
            /// The runtime name for actions is UITransitions, not the member name.
            /// </summary>
            public static readonly CollectionMetadata ActivityActionsCollectionMetadata = new CollectionMetadata()
            {
                ReadFunc = o => ((HumanActivity)o)._activityActions,
                WriteFunc = (o, val) => ((HumanActivity)o)._activityActions = val,
                RuntimeName = "UITransitions"
            };
            public static readonly CollectionExportDescriptor ActivityActionsCollectionDescriptor = CollectionExportDescriptor.NewPrecedenceDescriptor<HumanActivity, AbstractActivityElementAction>(o => ((HumanActivity)o).ActivityActions, metadata: ActivityActionsCollectionMetadata, includeKeyMapComponent: true);
            public static readonly CollectionMetadata PermissionsCollectionMetadata = new CollectionMetadata()
            {
                ReadFunc = o => ((HumanActivity)o)._permissions,
                WriteFunc = (o, val) => ((HumanActivity)o)._permissions = val,
                RuntimeName = "Permissions"
            };
            public static readonly CollectionExportDescriptor PermissionsCollectionDescriptor = CollectionExportDescriptor.NewPermissionsDescriptor<HumanActivity>(o => ((HumanActivity)o).Permissions, metadata: PermissionsCollectionMetadata);
            public static readonly CollectionMetadata EventFiltersCollectionMetadata = new CollectionMetadata()
            {
                ReadFunc = o => ((HumanActivity)o)._eventFilters,
                WriteFunc = (o, val) => ((HumanActivity)o)._eventFilters = val,
                RuntimeName = "EventFilters"
            };
            /// <summary>
            /// An event filter passes verification only if it has an attribute, that attribute is
            /// an identifier attribute, and it has a value; a null attribute or null value fails.
            /// </summary>
            public static readonly CollectionExportDescriptor EventFiltersCollectionDescriptor = CollectionExportDescriptor.NewKeyFilters<HumanActivity, EventFilter>(o => ((HumanActivity)o).EventFilters, verifyFilters: i => i.Attribute != null && i.Attribute.IsIdentifierAttribute && i.Value != null, metadata: EventFiltersCollectionMetadata);
            public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata()
            {
                ReadFunc = o => ((HumanActivity)o)._arguments,
                WriteFunc = (o, val) => ((HumanActivity)o)._arguments = val,
                RuntimeName = "Arguments"
            };
            public static readonly CollectionExportDescriptor ArgumentsCollectionDescriptor = CollectionExportDescriptor.NewParameterDescriptor<HumanActivity, Argument>(o => ((HumanActivity)o).Arguments, metadata: ArgumentsCollectionMetadata);
            #endregion
        }
    }
}
