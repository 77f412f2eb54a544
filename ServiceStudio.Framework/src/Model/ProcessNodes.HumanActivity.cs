/*
 * Declares the static accessor and metadata tables for the HumanActivity process node, split over
 * three partial declarations of the same class. Pairs of static delegates read and write each
 * private backing field. PropertyMetadata and CollectionMetadata instances describe every scalar
 * property and child collection. Property descriptors then bind a property name, a metadata lookup
 * and instance getters and setters together. Some descriptors take other descriptors as
 * constructor arguments, so the order of the static initializers matters. Expression-valued
 * properties appear twice: once as PropertyMetadata and once as CollectionMetadata, joined by the
 * same CollectionIndex value.
 */
using System;

using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation.Keys;

using BridaNia.Model.Implementation;

using ServiceStudio.Import;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;



namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class HumanActivity : AbstractNamedProcessActivity
        {
            /// <summary>
            /// Each getter and setter pair gives other code delegate access to one private backing
            /// field without reflection. Being static, one delegate instance is shared by every
            /// HumanActivity. The getter returns the field exactly as stored, and the setter writes
            /// the field directly, so neither runs any code the public property of the same name
            /// may add.
            /// </summary>
            private static readonly Func<HumanActivity, string> _nameGetter = (obj => obj._name);
        
            /// <summary>
            /// Writes the raw value without any null or empty check, so callers that need
            /// validation must do it before invoking this delegate.
            /// </summary>
            private static readonly Action<HumanActivity, string> _nameSetter = ((obj, val) => obj._name = val);

            /// <summary>
            /// Reads the stored Trigger enum value. EventTriggerPropertyDescriptor below reads and
            /// writes through the public EventTrigger property instead of these delegates.
            /// </summary>
            private static readonly Func<HumanActivity, BridaNia.Model.Implementation.Enumerations.Trigger> _eventTriggerGetter = (obj => obj._eventTrigger);
        
            private static readonly Action<HumanActivity, BridaNia.Model.Implementation.Enumerations.Trigger> _eventTriggerSetter = ((obj, val) => obj._eventTrigger = val);

            /// <summary>
            /// The event provider reference has its own accessor pair, separate from the
            /// PreviousEventProviderValue pair below. That lets the current reference and its saved
            /// previous value be read or written independently.
            /// </summary>
            private static readonly Func<HumanActivity, AbstractEntity> _eventProviderGetter = (obj => obj._eventProvider);
        
            private static readonly Action<HumanActivity, AbstractEntity> _eventProviderSetter = ((obj, val) => obj._eventProvider = val);

            /// <summary>
            /// Holds the PreviousValue companion of the event provider reference. The same
            /// current-plus-previous pattern repeats for the activity screen.
            /// </summary>
            private static readonly Func<HumanActivity, PreviousValue> _previousEventProviderValueGetter = (obj => obj._previousEventProviderValue);
        
            private static readonly Action<HumanActivity, PreviousValue> _previousEventProviderValueSetter = ((obj, val) => obj._previousEventProviderValue = val);

            /// <summary>
            /// Typed as the IWebScreen interface rather than a concrete screen class, so any
            /// implementation can be stored through this setter.
            /// </summary>
            private static readonly Func<HumanActivity, ServiceStudio.Model.Interfaces.IWebScreen> _activityScreenGetter = (obj => obj._activityScreen);
        
            private static readonly Action<HumanActivity, ServiceStudio.Model.Interfaces.IWebScreen> _activityScreenSetter = ((obj, val) => obj._activityScreen = val);

            /// <summary>
            /// Companion PreviousValue slot for the activity screen, matched with
            /// ActivityScreenPropertyDescriptor's previous-value getter and setter.
            /// </summary>
            private static readonly Func<HumanActivity, PreviousValue> _previousActivityScreenValueGetter = (obj => obj._previousActivityScreenValue);
        
            private static readonly Action<HumanActivity, PreviousValue> _previousActivityScreenValueSetter = ((obj, val) => obj._previousActivityScreenValue = val);

            /// <summary>
            /// Plain string field. Unlike InboxLabel, DueDate and User, the instructions are stored
            /// as text and not as an expression.
            /// </summary>
            private static readonly Func<HumanActivity, string> _inboxInstructionsGetter = (obj => obj._inboxInstructions);
        
            private static readonly Action<HumanActivity, string> _inboxInstructionsSetter = ((obj, val) => obj._inboxInstructions = val);

            /// <summary>
            /// The Skippable and Public flags are plain bools, so an unset instance holds false,
            /// the default for a bool field.
            /// </summary>
            private static readonly Func<HumanActivity, bool> _skippableGetter = (obj => obj._skippable);
        
            private static readonly Action<HumanActivity, bool> _skippableSetter = ((obj, val) => obj._skippable = val);

            private static readonly Func<HumanActivity, bool> _publicGetter = (obj => obj._public);
        
            private static readonly Action<HumanActivity, bool> _publicSetter = ((obj, val) => obj._public = val);

            /// <summary>
            /// Each PropertyMetadata takes the property's code name, a second name and a fixed row
            /// of positional flags. The second name often differs from the code name, for example
            /// ActivityScreen is paired with Destination and EventProvider with EventEntity, so
            /// renaming one does not rename the other.
            /// </summary>
            public static readonly PropertyMetadata DueDatePropertyMetadata = new PropertyMetadata("DueDate", "DueDate", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false);

            /// <summary>
            /// The second name Instructions is also the display name that
            /// InboxInstructionsPropertyDescriptor shows.
            /// </summary>
            public static readonly PropertyMetadata InboxInstructionsPropertyMetadata = new PropertyMetadata("InboxInstructions", "Instructions", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// InboxLabel pairs with Detail here, the same name used by
            /// InboxLabelCollectionMetadata and by the descriptor's display name, so all three must
            /// change together.
            /// </summary>
            public static readonly PropertyMetadata InboxLabelPropertyMetadata = new PropertyMetadata("InboxLabel", "Detail", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Both PreviousValue metadata entries use an empty second name. Their flag rows differ
            /// from the ordinary properties in the same positions, and they share that pattern only
            /// with each other.
            /// </summary>
            public static readonly PropertyMetadata PreviousActivityScreenValuePropertyMetadata = new PropertyMetadata("PreviousActivityScreenValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);

            public static readonly PropertyMetadata ActivityScreenPropertyMetadata = new PropertyMetadata("ActivityScreen", "Destination", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false);

            public static readonly PropertyMetadata PreviousEventProviderValuePropertyMetadata = new PropertyMetadata("PreviousEventProviderValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);

            public static readonly PropertyMetadata EventProviderPropertyMetadata = new PropertyMetadata("EventProvider", "EventEntity", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false);

            /// <summary>
            /// EventTrigger shares its last-position flag with the two PreviousValue entries, and
            /// no other ordinary property sets it.
            /// </summary>
            public static readonly PropertyMetadata EventTriggerPropertyMetadata = new PropertyMetadata("EventTrigger", "Event", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true);

            public static readonly PropertyMetadata UserPropertyMetadata = new PropertyMetadata("User", "User", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false);

            /// <summary>
            /// Name has a flag row unlike every other entry in this table, so copying it for a new
            /// property would not copy a typical property's settings.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false);

            /// <summary>
            /// This is the only PropertyMetadata here whose fourth argument is non-empty text. The
            /// value "false" matches the default a bool Skippable field has, and
            /// SkippablePropertyDescriptor supplies SkippableDefaultValue as its default.
            /// </summary>
            public static readonly PropertyMetadata SkippablePropertyMetadata = new PropertyMetadata("Skippable", "AllowSkip", true, "false", true, true, false, true, false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// ActivationInstant is paired with StartDate, matching both its collection name and
            /// its Start Date display name.
            /// </summary>
            public static readonly PropertyMetadata ActivationInstantPropertyMetadata = new PropertyMetadata("ActivationInstant", "StartDate", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false);

            public static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false);

            /// <summary>
            /// Output parameters live in an ISSSequence, while callbacks, actions, permissions,
            /// filters and arguments use ISSCollection. Code working on this member must use the
            /// sequence type's API.
            /// </summary>
            private static readonly Func<HumanActivity, ISSSequence<Variables.ActivityOutput>> _activityOutputParametersGetter = (obj => obj._activityOutputParameters);

            private static readonly Action<HumanActivity, ISSSequence<Variables.ActivityOutput>> _activityOutputParametersSetter = ((obj, val) => obj._activityOutputParameters = val);

            private static readonly Func<HumanActivity, ISSCollection<Flows.AbstractActivityCallback>> _activityCallbacksGetter = (obj => obj._activityCallbacks);

            private static readonly Action<HumanActivity, ISSCollection<Flows.AbstractActivityCallback>> _activityCallbacksSetter = ((obj, val) => obj._activityCallbacks = val);

            private static readonly Func<HumanActivity, ISSCollection<AbstractActivityElementAction>> _activityActionsGetter = (obj => obj._activityActions);

            private static readonly Action<HumanActivity, ISSCollection<AbstractActivityElementAction>> _activityActionsSetter = ((obj, val) => obj._activityActions = val);

            private static readonly Func<HumanActivity, ISSCollection<Permission>> _permissionsGetter = (obj => obj._permissions);

            private static readonly Action<HumanActivity, ISSCollection<Permission>> _permissionsSetter = ((obj, val) => obj._permissions = val);

            private static readonly Func<HumanActivity, ISSCollection<EventFilter>> _eventFiltersGetter = (obj => obj._eventFilters);

            private static readonly Action<HumanActivity, ISSCollection<EventFilter>> _eventFiltersSetter = ((obj, val) => obj._eventFilters = val);

            private static readonly Func<HumanActivity, ISSCollection<Argument>> _argumentsGetter = (obj => obj._arguments);

            private static readonly Action<HumanActivity, ISSCollection<Argument>> _argumentsSetter = ((obj, val) => obj._arguments = val);

            /// <summary>
            /// Each CollectionMetadata is keyed by a CollectionIndex value, has a collection name,
            /// and names the kind type of its elements. The list-valued collections pass "All" in
            /// the eleventh position, where the single-expression slots in the next part pass null.
            /// </summary>
            public static readonly CollectionMetadata ActivityOutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivityOutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ActivityOutput.Kind), true, false, false, false, false, true, false, false, false, false);

            /// <summary>
            /// Callbacks are typed by AbstractActivityCallbackKind from Flows, so element kinds
            /// come from that hierarchy and not from a kind nested in the element class.
            /// </summary>
            public static readonly CollectionMetadata ActivityCallbacksCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivityCallbacks, "Callbacks", true, false, false, false, true, true, false, null, "All", false, typeof(Flows.AbstractActivityCallbackKind), false, false, false, false, true, false, false, false, false, false);

            /// <summary>
            /// ActivityActions is declared with an all-false flag tail, unlike the other list
            /// collections here.
            /// </summary>
            public static readonly CollectionMetadata ActivityActionsCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivityActions, "ActivityActions", false, false, false, false, true, true, false, null, "All", false, typeof(AbstractActivityElementActionKind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Permissions and EventFilters pass false in the early positions where
            /// OutputParameters, Callbacks and ActivityActions pass true. This groups the
            /// collections into two flag patterns.
            /// </summary>
            public static readonly CollectionMetadata PermissionsCollectionMetadata = new CollectionMetadata(CollectionIndex.Permissions, "Permissions", true, false, false, false, false, false, false, null, "All", false, typeof(Permission.Kind), false, false, false, false, true, false, true, false, false, false);

            public static readonly CollectionMetadata EventFiltersCollectionMetadata = new CollectionMetadata(CollectionIndex.EventFilters, "EventFilters", false, false, false, false, false, false, false, null, "All", false, typeof(EventFilter.Kind), false, false, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Arguments are typed by Argument.Kind, following the nested Kind pattern that
            /// Permission and EventFilter also use.
            /// </summary>
            public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, true, false, false, false, false, false);
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class HumanActivity
        {
            /// <summary>
            /// The User, InboxLabel, DueDate and ActivationInstant fields each hold one
            /// AbstractExpression rather than a list. Their accessor pairs still follow the same
            /// shape as the scalar fields.
            /// </summary>
            private static readonly Func<HumanActivity, ServiceStudio.Expressions.AbstractExpression> _userGetter = (obj => obj._user);
        
            /// <summary>
            /// Assigning replaces the whole expression object. Nothing here detaches or disposes
            /// the expression it overwrites.
            /// </summary>
            private static readonly Action<HumanActivity, ServiceStudio.Expressions.AbstractExpression> _userSetter = ((obj, val) => obj._user = val);

            private static readonly Func<HumanActivity, ServiceStudio.Expressions.AbstractExpression> _inboxLabelGetter = (obj => obj._inboxLabel);
        
            private static readonly Action<HumanActivity, ServiceStudio.Expressions.AbstractExpression> _inboxLabelSetter = ((obj, val) => obj._inboxLabel = val);

            private static readonly Func<HumanActivity, ServiceStudio.Expressions.AbstractExpression> _dueDateGetter = (obj => obj._dueDate);
        
            private static readonly Action<HumanActivity, ServiceStudio.Expressions.AbstractExpression> _dueDateSetter = ((obj, val) => obj._dueDate = val);

            private static readonly Func<HumanActivity, ServiceStudio.Expressions.AbstractExpression> _activationInstantGetter = (obj => obj._activationInstant);
        
            private static readonly Action<HumanActivity, ServiceStudio.Expressions.AbstractExpression> _activationInstantSetter = ((obj, val) => obj._activationInstant = val);

            /// <summary>
            /// Describes the User expression slot as a collection keyed by CollectionIndex.User.
            /// This is the same index UserPropertyDescriptor passes, so the two describe one child
            /// expression.
            /// </summary>
            public static readonly CollectionMetadata UserCollectionMetadata = new CollectionMetadata(CollectionIndex.User, "User", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);

            /// <summary>
            /// The collection name is Detail, not InboxLabel, which matches the InboxLabel
            /// PropertyMetadata's second name.
            /// </summary>
            public static readonly CollectionMetadata InboxLabelCollectionMetadata = new CollectionMetadata(CollectionIndex.InboxLabel, "Detail", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// DueDate and ActivationInstant share the same flag pattern as User. InboxLabel
            /// differs at one later position.
            /// </summary>
            public static readonly CollectionMetadata DueDateCollectionMetadata = new CollectionMetadata(CollectionIndex.DueDate, "DueDate", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);

            public static readonly CollectionMetadata ActivationInstantCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivationInstant, "StartDate", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class HumanActivity
        {
            /// <summary>
            /// Writes go through obj.SetName instead of assigning a property, so any logic in
            /// SetName runs when this descriptor sets the name. The default-value lambda returns
            /// null, so no default is offered.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<HumanActivity> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (obj =>  null )), (o => NamePropertyMetadata), (obj => obj.Name), ((obj, val) => obj.SetName(val)));

            /// <summary>
            /// Expression descriptors pass a getter but null for both following slots. Instead they
            /// identify the expression by CollectionIndex.User and pass UserPropertyMetadata
            /// directly. This lets the descriptor be matched with UserCollectionMetadata.
            /// </summary>
            public static readonly global::ServiceStudio.Model.ExpressionPropertyDescriptor<HumanActivity> UserPropertyDescriptor = new ExpressionPropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Expression, "User", "User", null, null, false, false, false, true, true, true, false, (obj =>  null )), (o => UserPropertyMetadata), (obj => obj.User), null, null, CollectionIndex.User, UserPropertyMetadata, false);

            /// <summary>
            /// Its default comes from the instance's EventTriggerDefaultValue, after casting obj to
            /// HumanActivity. This descriptor must be declared before
            /// EventProviderPropertyDescriptor, because its value is passed there as an argument.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<HumanActivity, BridaNia.Model.Implementation.Enumerations.Trigger> EventTriggerPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<HumanActivity, BridaNia.Model.Implementation.Enumerations.Trigger>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PD_Enum_ActivityTrigger, "EventTrigger", "Event Trigger", null, null, false, false, false, false, false, false, false, (obj =>  ((HumanActivity)obj).EventTriggerDefaultValue )), (o => EventTriggerPropertyMetadata), (obj => obj.EventTrigger), ((obj, val) => obj.EventTrigger = val));

            /// <summary>
            /// Receives accessors for both the current provider and its PreviousValue, plus
            /// EventTriggerPropertyDescriptor. Field initializers within one part run in textual
            /// order, so moving the trigger descriptor below this line would pass null.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EventProviderPropertyDescriptor<HumanActivity> EventProviderPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EventProviderPropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.ReferedByName, "EventProvider", "Close On", null, null, false, false, false, true, true, true, false, (obj =>  null )), (o => EventProviderPropertyMetadata), (obj => obj.EventProvider), ((obj, val) => obj.EventProvider = val), (obj => obj.PreviousEventProviderValue), ((obj, val) => obj.PreviousEventProviderValue = val), EventTriggerPropertyDescriptor);

            /// <summary>
            /// Takes only a getter, plus EventProviderPropertyDescriptor as its linked descriptor.
            /// The same ordering rule applies: the linked descriptor must be initialized first.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<HumanActivity> PreviousEventProviderValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousEventProviderValue", "PreviousEventProviderValue", null, null, true, false, false, false, false, false, false, (obj =>  null )), (o => PreviousEventProviderValuePropertyMetadata), (obj => obj.PreviousEventProviderValue), EventProviderPropertyDescriptor);

            /// <summary>
            /// Follows the same current-plus-previous accessor pattern as the event provider but
            /// passes no linked descriptor. It is the only descriptor here that supplies an icon
            /// path.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<HumanActivity, ServiceStudio.Model.Interfaces.IWebScreen> ActivityScreenPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<HumanActivity, ServiceStudio.Model.Interfaces.IWebScreen>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.ReferedByName, "ActivityScreen", "Destination", "ServiceStudio.Framework/Images/WebScreen.ico", null, false, false, false, true, true, true, false, (obj =>  null )), (o => ActivityScreenPropertyMetadata), (obj => obj.ActivityScreen), ((obj, val) => obj.ActivityScreen = val), (obj => obj.PreviousActivityScreenValue), ((obj, val) => obj.PreviousActivityScreenValue = val));

            /// <summary>
            /// Linked back to ActivityScreenPropertyDescriptor, which must stay declared above it
            /// for the reference to be non-null.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<HumanActivity> PreviousActivityScreenValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousActivityScreenValue", "PreviousActivityScreenValue", null, null, true, false, false, false, false, false, false, (obj =>  null )), (o => PreviousActivityScreenValuePropertyMetadata), (obj => obj.PreviousActivityScreenValue), ActivityScreenPropertyDescriptor);

            /// <summary>
            /// The category string End-User Information groups Detail, Instructions and Due Date
            /// together. A property moved to another group needs this argument changed.
            /// </summary>
            public static readonly global::ServiceStudio.Model.ExpressionPropertyDescriptor<HumanActivity> InboxLabelPropertyDescriptor = new ExpressionPropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Expression, "InboxLabel", "Detail", null, "End-User Information", false, false, false, true, true, true, false, (obj =>  null )), (o => InboxLabelPropertyMetadata), (obj => obj.InboxLabel), null, null, CollectionIndex.InboxLabel, InboxLabelPropertyMetadata, false);

            /// <summary>
            /// Unlike the expression descriptors, the string descriptor has a real setter through
            /// the InboxInstructions property and ends with one extra false argument.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<HumanActivity> InboxInstructionsPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.String, "InboxInstructions", "Instructions", null, "End-User Information", false, false, false, true, true, true, false, (obj =>  null )), (o => InboxInstructionsPropertyMetadata), (obj => obj.InboxInstructions), ((obj, val) => obj.InboxInstructions = val), false);

            public static readonly global::ServiceStudio.Model.ExpressionPropertyDescriptor<HumanActivity> DueDatePropertyDescriptor = new ExpressionPropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Expression, "DueDate", "Due Date", null, "End-User Information", false, false, false, true, true, true, false, (obj =>  null )), (o => DueDatePropertyMetadata), (obj => obj.DueDate), null, null, CollectionIndex.DueDate, DueDatePropertyMetadata, false);

            /// <summary>
            /// Placed under Advanced with Start Date. The default value comes from the instance's
            /// SkippableDefaultValue instead of null, as with the event trigger.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<HumanActivity> SkippablePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Boolean, "Skippable", "Allow Skip", null, "Advanced", false, false, false, true, true, false, false, (obj =>  ((HumanActivity)obj).SkippableDefaultValue )), (o => SkippablePropertyMetadata), (obj => obj.Skippable), ((obj, val) => obj.Skippable = val));

            /// <summary>
            /// Shown as Start Date, while its CollectionIndex and metadata still use the
            /// ActivationInstant name. Both the ActivationInstant metadata and its collection use
            /// the StartDate name.
            /// </summary>
            public static readonly global::ServiceStudio.Model.ExpressionPropertyDescriptor<HumanActivity> ActivationInstantPropertyDescriptor = new ExpressionPropertyDescriptor<HumanActivity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Expression, "ActivationInstant", "Start Date", null, "Advanced", false, false, false, true, true, true, false, (obj =>  null )), (o => ActivationInstantPropertyMetadata), (obj => obj.ActivationInstant), null, null, CollectionIndex.ActivationInstant, ActivationInstantPropertyMetadata, false);
        }
    }
}
