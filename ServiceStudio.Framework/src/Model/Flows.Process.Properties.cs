/*
 * Declares the static metadata tables, accessor delegates, property-editor descriptors and
 * per-instance backing fields for this part of the partial Process flow class. Each stored
 * property gets a PropertyMetadata entry, a pair of static delegates that read and write its
 * private field directly, and a typed descriptor whose lambdas go through the public property
 * instead. Child collections and the inbox detail expression get CollectionMetadata keyed by a
 * CollectionIndex value. Static fields initialise in textual order, which matters wherever one
 * metadata or descriptor object is passed by value into another. The instance fields at the end
 * hold the state that all of these read and write.
 */
namespace ServiceStudio.Model
{
    using System;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Expressions;
    using GoldParser;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Undo;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Processes;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Import;

    public static partial class Flows
    {
        public sealed partial class Process : AbstractFlowWithScope, ITriggerOwner
        {
            #region PropertyMetadata
            /// <summary>
            /// Each metadata entry is built from positional arguments: the first string is the
            /// property name, the second a separate name that differs for InboxDetail ("Detail")
            /// and EventProvider ("LaunchOnEntity"), and the fourth a string default, which is
            /// non-empty only for ExposeEntity ("false"). The boolean flags carry meaning by
            /// position alone, so swapping two of them compiles but changes behaviour.
            /// </summary>
            private static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            private static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, "", true, false, false, false, false, false, false, true, false, false, false, false, false, false, null); 
            private static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata("Label", "Label", true, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null); 
            private static readonly PropertyMetadata InboxDetailPropertyMetadata = new PropertyMetadata("InboxDetail", "Detail", false, "", true, false, false, false, false, false, false, true, false, false, false, false, false, false, null); 
            /// <summary>
            /// EventTrigger, PreviousEventProviderValue and Image pass an empty second name, unlike
            /// the other entries, which pass a non-empty one.
            /// </summary>
            private static readonly PropertyMetadata EventTriggerPropertyMetadata = new PropertyMetadata("EventTrigger", "", false, "", true, false, false, false, false, false, false, true, false, false, true, false, false, false, null);
            private static readonly PropertyMetadata EventProviderPropertyMetadata = new PropertyMetadata("EventProvider", "LaunchOnEntity", true, "", true, false, false, false, false, false, false, true, false, false, false, false, false, false, null); 
            private static readonly PropertyMetadata PreviousEventProviderValuePropertyMetadata = new PropertyMetadata("PreviousEventProviderValue", "", false, "", true, false, false, false, true, false, false, true, false, false, true, false, false, false, null); 
            private static readonly PropertyMetadata ExposeEntityPropertyMetadata = new PropertyMetadata("ExposeEntity", "ExposeEntity", false, "false", true, false, false, false, false, false, false, true, false, false, false, false, false, false, null); 
            private static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata("Image", "", false, "", false, false, false, true, false, false, false, true, false, false, false, false, false, false, null); 
            /// <summary>
            /// CreatedBy and the four LastModified/LastMerged entries share an identical flag
            /// pattern except the third argument, which is false for CreatedBy and true for the
            /// other four.
            /// </summary>
            private static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null); 
            private static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null); 
            private static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null); 
            private static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null); 
            private static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null); 
            private static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null); 
            private static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, "", true, false, false, false, false, false, false, false, false, false, false, false, true, false, null); 
            #endregion

            #region Properties Getters and Setters
            /// <summary>
            /// These getter/setter pairs touch the backing field directly and bypass the public
            /// properties and SetName. For example, _nameSetter assigns _name, while
            /// NamePropertyDescriptor below calls SetName, so anything SetName does is skipped when
            /// the delegate is used.
            /// </summary>
            private static readonly Func<Process, string> _nameGetter = (Process obj) => obj._name;
            private static readonly Action<Process, string> _nameSetter = (Process obj, String val) => obj._name = val;

            private static readonly Func<Process, string> _descriptionGetter = (Process obj) => obj._description;
            private static readonly Action<Process, string> _descriptionSetter = (Process obj, String val) => obj._description = val;

            private static readonly Func<Process, string> _labelGetter = (Process obj) => obj._label;
            private static readonly Action<Process, string> _labelSetter = (Process obj, String val) => obj._label = val;

            /// <summary>
            /// The enum type is written fully qualified here and in the descriptor below; the
            /// field, getter, setter and descriptor must all agree on this exact Trigger type.
            /// </summary>
            private static readonly Func<Process, BridaNia.Model.Implementation.Enumerations.Trigger> _eventTriggerGetter = (Process obj) => obj._eventTrigger;
            private static readonly Action<Process, BridaNia.Model.Implementation.Enumerations.Trigger> _eventTriggerSetter = (Process obj, BridaNia.Model.Implementation.Enumerations.Trigger val) => obj._eventTrigger = val;

            private static readonly Func<Process, AbstractEntity> _eventProviderGetter = (Process obj) => obj._eventProvider;
            private static readonly Action<Process, AbstractEntity> _eventProviderSetter = (Process obj, AbstractEntity val) => obj._eventProvider = val;

            private static readonly Func<Process, PreviousValue> _previousEventProviderValueGetter = (Process obj) => obj._previousEventProviderValue;
            private static readonly Action<Process, PreviousValue> _previousEventProviderValueSetter = (Process obj, PreviousValue val) => obj._previousEventProviderValue = val;

            private static readonly Func<Process, bool> _exposeEntityGetter = (Process obj) => obj._exposeEntity;
            private static readonly Action<Process, bool> _exposeEntitySetter = (Process obj, Boolean val) => obj._exposeEntity = val;

            /// <summary>
            /// The getter hands back the stored array reference itself, so a caller that edits the
            /// returned bytes changes this process's image in place.
            /// </summary>
            private static readonly Func<Process, byte[]> _imageGetter = (Process obj) => obj._image;
            private static readonly Action<Process, byte[]> _imageSetter = (Process obj, byte[] val) => obj._image = val;

            private static readonly Func<Process, string> _createdByGetter = (Process obj) => obj._createdBy;
            private static readonly Action<Process, string> _createdBySetter = (Process obj, String val) => obj._createdBy = val;

            private static readonly Func<Process, string> _lastModifiedByGetter = (Process obj) => obj._lastModifiedBy;
            private static readonly Action<Process, string> _lastModifiedBySetter = (Process obj, String val) => obj._lastModifiedBy = val;

            private static readonly Func<Process, DateTime> _lastModifiedDateGetter = (Process obj) => obj._lastModifiedDate;
            private static readonly Action<Process, DateTime> _lastModifiedDateSetter = (Process obj, DateTime val) => obj._lastModifiedDate = val;

            private static readonly Func<Process, string> _lastMergedByGetter = (Process obj) => obj._lastMergedBy;
            private static readonly Action<Process, string> _lastMergedBySetter = (Process obj, String val) => obj._lastMergedBy = val;

            private static readonly Func<Process, DateTime> _lastMergedDateGetter = (Process obj) => obj._lastMergedDate;
            private static readonly Action<Process, DateTime> _lastMergedDateSetter = (Process obj, DateTime val) => obj._lastMergedDate = val;

            private static readonly Func<Process, bool> _publicGetter = (Process obj) => obj._public;
            private static readonly Action<Process, bool> _publicSetter = (Process obj, Boolean val) => obj._public = val;

            private static readonly Func<Process, AbstractModelFolder> _folderGetter = (Process obj) => obj._folder;
            private static readonly Action<Process, AbstractModelFolder> _folderSetter = (Process obj, AbstractModelFolder val) => obj._folder = val;

            /// <summary>
            /// Input parameters, like outputs, are held as ISSSequence, while callbacks, actions
            /// and entities use ISSCollection. Each setter replaces the whole container reference
            /// rather than editing its contents.
            /// </summary>
            private static readonly Func<Process, ISSSequence<Variables.ProcessInput>> _inputParametersGetter = (Process obj) => obj._inputParameters;
            private static readonly Action<Process, ISSSequence<Variables.ProcessInput>> _inputParametersSetter = (Process obj, ISSSequence<Variables.ProcessInput> val) => obj._inputParameters = val;
            // The collection metadata below takes the flags of the siblings' collections of the same role (AbstractUserAction's
            // parameters, HumanActivity's callbacks/actions/detail, the module's entities): the flags first written here name another constructor.
            public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(Variables.ProcessInput.Kind), false, false, false, true, false, true, false, false, false, false);

            private static readonly Func<Process, ISSSequence<Variables.ProcessOutput>> _outputParametersGetter = (Process obj) => obj._outputParameters;
            private static readonly Action<Process, ISSSequence<Variables.ProcessOutput>> _outputParametersSetter = (Process obj, ISSSequence<Variables.ProcessOutput> val) => obj._outputParameters = val;
            /// <summary>
            /// The flags here match InputParametersCollectionMetadata except the one right after
            /// the Kind type, which is true for outputs and false for inputs; index, name and
            /// element kind also differ.
            /// </summary>
            public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OutputParameters, "OutputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(Variables.ProcessOutput.Kind), true, false, false, true, false, true, false, false, false, false);

            private static readonly Func<Process, ISSCollection<AbstractProcessCallback>> _processCallbacksGetter = (Process obj) => obj._processCallbacks;
            private static readonly Action<Process, ISSCollection<AbstractProcessCallback>> _processCallbacksSetter = (Process obj, ISSCollection<AbstractProcessCallback> val) => obj._processCallbacks = val;
            /// <summary>
            /// Callbacks and actions use abstract kind types (AbstractProcessCallbackKind,
            /// AbstractProcessActionKind) rather than a nested Kind, and their third flag differs:
            /// true here, false for actions.
            /// </summary>
            public static readonly CollectionMetadata ProcessCallbacksCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ProcessCallbacks, "ProcessCallbacks", true, false, false, false, true, true, false, null, "All", false, typeof(AbstractProcessCallbackKind), false, false, false, false, true, false, false, false, false, false);

            private static readonly Func<Process, ISSCollection<AbstractProcessAction>> _processActionsGetter = (Process obj) => obj._processActions;
            private static readonly Action<Process, ISSCollection<AbstractProcessAction>> _processActionsSetter = (Process obj, ISSCollection<AbstractProcessAction> val) => obj._processActions = val;
            public static readonly CollectionMetadata ProcessActionsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ProcessActions, "ProcessActions", false, false, false, false, true, true, false, null, "All", false, typeof(AbstractProcessActionKind), false, false, false, true, false, false, false, false, false, false);

            private static readonly Func<Process, ISSCollection<SyntheticEntity>> _processEntitiesGetter = (Process obj) => obj._processEntities;
            private static readonly Action<Process, ISSCollection<SyntheticEntity>> _processEntitiesSetter = (Process obj, ISSCollection<SyntheticEntity> val) => obj._processEntities = val;
            /// <summary>
            /// This entry uses the shorter constructor overload, and its collection name is the
            /// singular "ProcessEntity" even though the field is _processEntities. It is the only
            /// one here that fills the slot after the null-or-name position with "Entities" and
            /// uses "Data" instead of "All".
            /// </summary>
            public static readonly CollectionMetadata ProcessEntitiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ProcessEntities, "ProcessEntity", false, false, false, false, true, true, false, "Entities", "Data", false, typeof(SyntheticEntity.Kind));

            private static readonly Func<Process, AbstractExpression> _inboxDetailGetter = (Process obj) => obj._inboxDetail;
            private static readonly Action<Process, AbstractExpression> _inboxDetailSetter = (Process obj, AbstractExpression val) => obj._inboxDetail = val;
            /// <summary>
            /// InboxDetail is stored as a single AbstractExpression field yet also has collection
            /// metadata whose name "Detail" matches the second name in InboxDetailPropertyMetadata.
            /// Its Index is read eagerly by InboxDetailPropertyDescriptor, so this field must stay
            /// declared above that descriptor or the type initializer would dereference null.
            /// </summary>
            public static readonly CollectionMetadata InboxDetailCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InboxDetail, "Detail", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind));

            /// <summary>
            /// Descriptors fetch their metadata through (o) =&gt; lambdas that run only when
            /// called, so their position relative to the metadata fields does not matter. Arguments
            /// passed as plain values, as in the InboxDetail and EventProvider descriptors, are
            /// read during static initialisation and do depend on order.
            /// </summary>
            private static readonly NamePropertyDescriptor<Process> NamePropertyDescriptor = new NamePropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, null),
                (o) => NamePropertyMetadata,
                (Process obj) => obj.Name,
                (Process obj, string val) => obj.SetName(val));
            private static readonly DescriptionPropertyDescriptor<Process> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, false, false, null),
                (o) => DescriptionPropertyMetadata,
                (Process obj) => obj.Description,
                (Process obj, string val) => obj.Description = val);
            private static readonly StringPropertyDescriptor<Process> LabelPropertyDescriptor = new StringPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.Label, "Label", "Label", null, "End-User Information", false, false, false, true, true, false, false, null),
                (o) => LabelPropertyMetadata,
                (Process obj) => obj.Label,
                (Process obj, string val) => obj.Label = val);
            /// <summary>
            /// No setter delegate is supplied; instead the descriptor receives the InboxDetail
            /// collection index and the metadata object as values, linking edits of the detail
            /// expression to that index. Both fields are declared earlier and are therefore already
            /// initialised.
            /// </summary>
            private static readonly ExpressionPropertyDescriptor<Process> InboxDetailPropertyDescriptor = new ExpressionPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.RichDescription, "InboxDetail", "Detail", null, "End-User Information", false, false, false, true, true, false, false, null),
                (o) => InboxDetailPropertyMetadata,
                (Process obj) => obj.InboxDetail,
                null,
                null,
                InboxDetailCollectionMetadata.Index,
                InboxDetailPropertyMetadata,
                false);
            /// <summary>
            /// The default-value lambda casts the IObject to Process before reading
            /// EventTriggerDefaultValue, so invoking it with any other object type throws
            /// InvalidCastException.
            /// </summary>
            private static readonly EnumPropertyDescriptor<Process, BridaNia.Model.Implementation.Enumerations.Trigger> EventTriggerPropertyDescriptor = new EnumPropertyDescriptor<Process, BridaNia.Model.Implementation.Enumerations.Trigger>(
                new PropertyDescriptorInfo(PropertyType.Trigger, "EventTrigger", "Event Trigger", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((Process)obj).EventTriggerDefaultValue),
                (o) => EventTriggerPropertyMetadata,
                (Process obj) => obj.EventTrigger,
                (Process obj, BridaNia.Model.Implementation.Enumerations.Trigger val) => obj.EventTrigger = val);
            /// <summary>
            /// Besides its own accessors, this descriptor is handed both accessors of
            /// PreviousEventProviderValue and the EventTrigger descriptor instance. Static
            /// initialisers run top to bottom, so EventTriggerPropertyDescriptor must be declared
            /// above this line or null would be passed in.
            /// </summary>
            private static readonly EventProviderPropertyDescriptor<Process> EventProviderPropertyDescriptor = new EventProviderPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.LaunchOnEntity, "EventProvider", "Launch On", null, null, false, false, false, true, true, false, false, null),
                (o) => EventProviderPropertyMetadata,
                (Process obj) => obj.EventProvider,
                (Process obj, AbstractEntity val) => obj.EventProvider = val,
                (Process obj) => obj.PreviousEventProviderValue,
                (Process obj, PreviousValue val) => obj.PreviousEventProviderValue = val,
                EventTriggerPropertyDescriptor);
            /// <summary>
            /// This descriptor takes only a getter, no setter, and receives the EventProvider
            /// descriptor instance, so it too depends on declaration order. Its display label is
            /// the raw property name, unlike the spaced labels used elsewhere.
            /// </summary>
            private static readonly PreviousValuePropertyDescriptor<Process> PreviousEventProviderValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.PreviousEventProviderValue, "PreviousEventProviderValue", "PreviousEventProviderValue", null, null, true, false, false, false, false, false, false, null),
                (o) => PreviousEventProviderValuePropertyMetadata,
                (Process obj) => obj.PreviousEventProviderValue,
                EventProviderPropertyDescriptor);
            /// <summary>
            /// ExposeEntity is shown under the "Advanced" category with the label "Expose Process
            /// Entity"; its default comes from ExposeEntityDefaultValue through the same
            /// IObject-to-Process cast used for EventTrigger.
            /// </summary>
            private static readonly BooleanPropertyDescriptor<Process> ExposeEntityPropertyDescriptor = new BooleanPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.ExposeEntity, "ExposeEntity", "Expose Process Entity", null, "Advanced", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((Process)obj).ExposeEntityDefaultValue),
                (o) => ExposeEntityPropertyMetadata,
                (Process obj) => obj.ExposeEntity,
                (Process obj, Boolean val) => obj.ExposeEntity = val);
            /// <summary>
            /// The image is edited through an icon descriptor of PropertyType.ConditionIcon, with
            /// "Default Icon" and "Custom Icon" as the two choices it is given.
            /// </summary>
            private static readonly IconPropertyDescriptor<Process> ImagePropertyDescriptor = new IconPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.ConditionIcon, "Image", "Icon", null, null, false, false, false, true, true, false, false, null),
                (o) => ImagePropertyMetadata,
                (Process obj) => obj.Image,
                (Process obj, byte[] val) => obj.Image = val,
                "Default Icon",
                "Custom Icon");
            /// <summary>
            /// The audit descriptors for CreatedBy, LastModified and LastMerged, and the Folder
            /// descriptor, all pass the same PropertyDescriptorInfo flag pattern, which differs
            /// from the editable properties above in several positions.
            /// </summary>
            private static readonly StringPropertyDescriptor<Process> CreatedByPropertyDescriptor = new StringPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, null),
                (o) => CreatedByPropertyMetadata,
                (Process obj) => obj.CreatedBy,
                (Process obj, String val) => obj.CreatedBy = val); 
            private static readonly StringPropertyDescriptor<Process> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, null),
                (o) => LastModifiedByPropertyMetadata,
                (Process obj) => obj.LastModifiedBy,
                (Process obj, String val) => obj.LastModifiedBy = val); 
            private static readonly DateTimePropertyDescriptor<Process> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, null),
                (o) => LastModifiedDatePropertyMetadata,
                (Process obj) => obj.LastModifiedDate,
                (Process obj, DateTime val) => obj.LastModifiedDate = val); 
            private static readonly StringPropertyDescriptor<Process> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, null),
                (o) => LastMergedByPropertyMetadata,
                (Process obj) => obj.LastMergedBy,
                (Process obj, String val) => obj.LastMergedBy = val); 
            private static readonly DateTimePropertyDescriptor<Process> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, null),
                (o) => LastMergedDatePropertyMetadata,
                (Process obj) => obj.LastMergedDate,
                (Process obj, DateTime val) => obj.LastMergedDate = val); 
            /// <summary>
            /// Public has a constant default of false and is the only descriptor here that passes a
            /// ModelFeatures value (StrongDependency) into its PropertyDescriptorInfo.
            /// </summary>
            private static readonly BooleanPropertyDescriptor<Process> PublicPropertyDescriptor = new BooleanPropertyDescriptor<Process>(
                new PropertyDescriptorInfo(PropertyType.Public, "Public", "Public", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => false, ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency),
                (o) => PublicPropertyMetadata,
                (Process obj) => obj.Public,
                (Process obj, Boolean val) => obj.Public = val);
            /// <summary>
            /// Folder is typed as a model-object reference to an AbstractModelFolder; both
            /// accessors go through the public Folder property rather than _folder.
            /// </summary>
            private static readonly ModelObjectPropertyDescriptor<Process, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<Process, AbstractModelFolder>(
                new PropertyDescriptorInfo(PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, null),
                (o) => FolderPropertyMetadata,
                (Process obj) => obj.Folder,
                (Process obj, AbstractModelFolder val) => obj.Folder = val); 
            #endregion

            /// <summary>
            /// The five child containers start as empty instances from Collections rather than
            /// null, so reading them on a new Process needs no null check.
            /// </summary>
            private ISSSequence<Variables.ProcessInput> _inputParameters = Collections.EmptySequence<Variables.ProcessInput>();
            private ISSSequence<Variables.ProcessOutput> _outputParameters = Collections.EmptySequence<Variables.ProcessOutput>();
            private ISSCollection<AbstractProcessCallback> _processCallbacks = Collections.EmptyCollection<AbstractProcessCallback>();
            private ISSCollection<AbstractProcessAction> _processActions = Collections.EmptyCollection<AbstractProcessAction>();
            private ISSCollection<SyntheticEntity> _processEntities = Collections.EmptyCollection<SyntheticEntity>();
            /// <summary>
            /// The remaining fields start at CLR defaults: null for references and the image array,
            /// false for the booleans, DateTime.MinValue for both dates, and the zero value of the
            /// Trigger enum.
            /// </summary>
            private byte[] _image;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            private bool _public;
            private AbstractModelFolder _folder;
            private string _name;
            private string _description;
            private string _label;
            private AbstractExpression _inboxDetail;
            private BridaNia.Model.Implementation.Enumerations.Trigger _eventTrigger;
            private AbstractEntity _eventProvider;
            /// <summary>
            /// The previous event-provider value is written through the PreviousEventProviderValue
            /// property, whose setter the EventProvider descriptor is given; the PreviousValue
            /// descriptor itself only reads it.
            /// </summary>
            private PreviousValue _previousEventProviderValue;
            private bool _exposeEntity;

        }
    }
}
