/*
 * Models a timer element of a module (ESpace) for the editor. It holds the timer's name, schedule,
 * timeout, priority, multi-tenant flag, audit fields, a folder reference and a reference to the
 * action it runs, and it owns three child collections: timer actions, arguments and metadata.
 * Every property write goes through a private Set* mutator, which takes the write lock, records a
 * change field, stores the value and raises a property update; the public setters and the explicit
 * ITimer members all lead there. Static PropertyMetadata and descriptor objects drive generic
 * editing, binary (undo) serialization, XML load/save and merge. The name is built from the
 * referenced action plus the CustomName/CustomNameIsSuffix pair, and RefreshName,
 * RefreshNameCacheProperties and InnerRefreshState keep those parts in step using reentrancy
 * flags. When the action reference is lost, PreviousActionValue keeps its old name so that Rebind
 * or a later import/merge refresh can reconnect it.
 */
using System;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Processes;
using ScopeEntry = ServiceStudio.Scope.ScopeEntry;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.DragDrop;
using StringExtensions = BridaNia.RuntimeCommon.StringUtils;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public sealed partial class Timer : AbstractObject, global::BridaNia.Model.Logic.ITimer, IWatchable, IObjectWithExtendedActions, IObjectWithChangeTracking,
        IObjectWithInheritedIsMultitenant, IObjectWithDescription, IObjectWithWritableName, IObjectWithCalculatedName,
        IObjectWithPropertiesReferedByName, IReferer, IObjectWithModelFolder,
        IParent<AbstractTimerAction>, IParent<Argument>, IParent<AbstractMetadata>,
        IInputParametersConsumer, IArgumentParametersConsumer<IInputParameter>
    {
        /// <summary>
        /// Reentrancy guard, true while RefreshNameCacheProperties or the null-action branch of
        /// InnerRefreshState rewrites CustomName and CustomNameIsSuffix. While it is set,
        /// RefreshName, TryCalculateNameWhileLoading and nested RefreshNameCacheProperties calls
        /// return without touching the name, so the name is never rebuilt from a half-updated pair.
        /// </summary>
        private bool settingName;
        /// <summary>
        /// Only RefreshName raises this flag, around its SetName call, and resets it in a finally
        /// block. Any RefreshName call that arrives during that SetName, for example through
        /// property-update handling, returns at once instead of recursing.
        /// </summary>
        private bool refreshingName; // set while the name is being refreshed
        /// <summary>
        /// InnerRefreshState raises this flag around its RefreshName call when CustomName or
        /// CustomNameIsSuffix was set. RefreshNameCacheProperties checks it so that the freshly
        /// built name is not split straight back into the two fields that produced it.
        /// </summary>
        private bool settingNameCacheProperties; // set while the name-dependent cached properties are refreshed
        /// <summary>
        /// Each of the three child fields starts as a shared empty placeholder. It is swapped for a
        /// real collection either by Collections.Initialize on the first AddChild or by
        /// InitializeCollectionDuringLoad, and the swap goes through the private setters or the
        /// load path.
        /// </summary>
        private ISSCollection<AbstractTimerAction> _timerActions = Collections.EmptyCollection<AbstractTimerAction>();
        private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
        /// <summary>
        /// This is a sequence rather than a collection, so its order matters: SaveChildren writes
        /// it in order, merge reconciles its order, and RemoveChild works by index.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private string _description;
        /// <summary>
        /// The action the timer runs. SetAction keeps the referenced object's referer list in step
        /// with this field, and ReplaceReferences and CleanupReferences update it when that object
        /// is replaced or goes away.
        /// </summary>
        private IGlobalExecuteActionTarget _action;
        /// <summary>
        /// A name-based record of an action reference that could not be resolved. While it is
        /// non-null it is registered with the owning ESpace as a named reference, it supplies the
        /// name prefix when no action is bound, and it is cleared once a real action is bound
        /// again.
        /// </summary>
        private PreviousValue _previousActionValue;
        private string _schedule;
        /// <summary>
        /// Nullable so that a missing value can be told apart from 0. InitializeDefaultValues fills
        /// in 20, and ValidateProperties reports null as missing and flags values below 0.
        /// </summary>
        private int? _timeout;
        private Priority _priority;
        /// <summary>
        /// Unset means the timer follows the owning ESpace. EffectiveIsMultitenant,
        /// AddModelFeaturesUsages and PropertyIsUserVisible all resolve Unset against
        /// OwnerESpace.IsMultitenant.
        /// </summary>
        private BooleanWithInheritance _isMultitenant;
        /// <summary>
        /// CustomName and _customNameIsSuffix together define Name. When the flag is true, Name is
        /// the action-derived prefix followed by CustomName; when it is false, Name is CustomName
        /// alone. For example, prefix "Sync" with CustomName "Daily" and the flag true gives
        /// "SyncDaily".
        /// </summary>
        private string _customName;
        private bool _customNameIsSuffix;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private AbstractModelFolder _folder;
        /// <summary>
        /// Cached name. It is null until computed by OnAfterLoad, TryCalculateNameWhileLoading or
        /// SetName, and the Name getter fills it lazily.
        /// </summary>
        private string _name;
        /// <summary>
        /// Per-instance cache of the descriptor array. It is built on the first read of Properties
        /// and never rebuilt.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so a single copy serves every Timer instance. They are
        /// built lazily by SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region ITimer

        /// <summary>
        /// Explicit ITimer members adapt the public API types to this model. Getters cast or
        /// forward, and setters go through the public properties or SetName, so API writes still
        /// pass the Set* mutators with their change tracking and events. The Action setter converts
        /// the API value with TryCast and passes the property name "Action" along with it.
        /// </summary>
        BridaNia.Model.Logic.IActionSignature global::BridaNia.Model.Logic.ITimer.Action
        {
            get {
                return (BridaNia.Model.Logic.IActionSignature)Action;
            }
            set {
                Action = this.TryCast<IGlobalExecuteActionTarget>(value, "Action");
            }
        }

        string global::BridaNia.Model.Logic.ITimer.CreatedBy
        {
            get {
                return CreatedBy;
            }
            set {
                CreatedBy = value;
            }
        }

        string global::BridaNia.Model.Logic.ITimer.Description
        {
            get {
                return Description;
            }
            set {
                Description = value;
            }
        }

        /// <summary>
        /// The Folder setter converts the API folder with TryCast before assigning it through the
        /// public Folder setter.
        /// </summary>
        BridaNia.Model.IFolder global::BridaNia.Model.Logic.ITimer.Folder
        {
            get {
                return (BridaNia.Model.IFolder)Folder;
            }
            set {
                Folder = this.TryCast<AbstractModelFolder>(value, "Folder");
            }
        }

        /// <summary>
        /// The casts between the API and implementation BooleanWithInheritance enumerations convert
        /// by underlying numeric value, so both enumerations must list matching values for the
        /// mapping to hold.
        /// </summary>
        BridaNia.Model.Enumerations.BooleanWithInheritance global::BridaNia.Model.Logic.ITimer.IsMultiTenant
        {
            get {
                return (BridaNia.Model.Enumerations.BooleanWithInheritance)IsMultitenant;
            }
            set {
                IsMultitenant = (BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance)value;
            }
        }

        string global::BridaNia.Model.Logic.ITimer.LastMergedBy
        {
            get {
                return LastMergedBy;
            }
            set {
                LastMergedBy = value;
            }
        }

        DateTime global::BridaNia.Model.Logic.ITimer.LastMergedDate
        {
            get {
                return LastMergedDate;
            }
            set {
                LastMergedDate = value;
            }
        }

        string global::BridaNia.Model.Logic.ITimer.LastModifiedBy
        {
            get {
                return LastModifiedBy;
            }
            set {
                LastModifiedBy = value;
            }
        }

        DateTime global::BridaNia.Model.Logic.ITimer.LastModifiedDate
        {
            get {
                return LastModifiedDate;
            }
            set {
                LastModifiedDate = value;
            }
        }

        /// <summary>
        /// The API name setter uses SetName(value), which takes the PropertyChanged path, so the
        /// requested name can be changed by clash resolution before it is stored.
        /// </summary>
        string global::BridaNia.Model.Logic.ITimer.Name
        {
            get {
                return Name;
            }
            set {
                SetName(value);
            }
        }

        /// <summary>
        /// Priority is converted in the same way as IsMultiTenant, by underlying enum value, in
        /// both directions.
        /// </summary>
        BridaNia.Model.Enumerations.Priority global::BridaNia.Model.Logic.ITimer.Priority
        {
            get {
                return (BridaNia.Model.Enumerations.Priority)Priority;
            }
            set {
                Priority = (BridaNia.Model.Implementation.Enumerations.Priority)value;
            }
        }

        string global::BridaNia.Model.Logic.ITimer.Schedule
        {
            get {
                return Schedule;
            }
            set {
                Schedule = value;
            }
        }

        IEnumerable<string> global::BridaNia.Model.Logic.ITimer.TextResourcesIds
        {
            get {
                return GetTextResourcesIds();
            }
        }

        /// <summary>
        /// TimeoutInMinutes maps directly onto Timeout. The descriptor's display text "Timeout in
        /// Minutes" names the same unit.
        /// </summary>
        int? global::BridaNia.Model.Logic.ITimer.TimeoutInMinutes
        {
            get {
                return Timeout;
            }
            set {
                Timeout = value;
            }
        }

        /// <summary>
        /// OfType filters rather than casts, so any argument that does not implement the API
        /// IArgument interface is skipped instead of raising an exception.
        /// </summary>
        IEnumerable<BridaNia.Model.IArgument> global::BridaNia.Model.Logic.ITimer.Arguments
        {
            get {
                return Arguments.OfType<BridaNia.Model.IArgument>();
            }
        }

        /// <summary>
        /// A lambda is passed rather than the sequence object itself, so the wrapper can read
        /// whichever Metadata sequence is current when it evaluates it, even after the empty
        /// placeholder has been replaced.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> global::BridaNia.Model.Logic.ITimer.Metadata
        {
            get {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                    () => Metadata,
                    c => c
                    );
            }
        }

        IEnumerable<BridaNia.Model.ITextResource> global::BridaNia.Model.Logic.ITimer.TextResources
        {
            get {
                // If no text-resource container exists, an empty sequence is returned instead of
                // null.
                return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        BridaNia.Model.Logic.IActionSignature global::BridaNia.Model.Logic.ITimer.WakeTimerAction
        {
            get {
                // Returns the first WakeTimer among the timer actions, or null if there is none.
                // OnAfterInit creates one for each timer built through the public or model-API
                // constructors.
                return TimerActions.OfType<TimerActions.WakeTimer>().FirstOrDefault();
            }
        }

        T global::BridaNia.Model.Logic.ITimer.CreateMetadata<T>(string name, string managedBy)
        {
            // The metadata is created with this timer as parent, null for the second factory
            // argument, and the caller's name and managedBy values.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        void global::BridaNia.Model.Logic.ITimer.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // The API culture enumeration is converted to a CultureInfo before the shared
            // translation logic is called.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void global::BridaNia.Model.Logic.ITimer.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion ITimer

        #region Properties

        #region Kind

        /// <summary>
        /// Describes the Timer kind to the framework: tag and display names, icon, placement under
        /// the "Timers" folder of the "Processes" tab, the single allowed parent kind, the runtime
        /// kind, the ordered property and child-collection metadata, and the factories used by the
        /// loader and by merge.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>
        {
            private static readonly Icon _icon;

            /// <summary>
            /// The icon is loaded once in the static constructor and shared by every use of the
            /// kind.
            /// </summary>
            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Timer.ico");
            }

            public override string TagName
            {
                get {
                    return "Timer";
                }
            }

            public override string DisplayName
            {
                get {
                    return "Timer";
                }
            }

            public override Icon Icon
            {
                get
                {
                    return _icon;
                }
            }

            /// <summary>
            /// Both factory methods use the private key-only constructor. That constructor skips
            /// SetName, default values and OnAfterInit, so loaded or merged timers take their
            /// values from the loader or the merge and do not get an extra WakeTimer.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Timer(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Timer(key);
            }

            protected override string ESpaceTreeFolder
            {
                get
                {
                    return "Timers";
                }
            }

            public override string ESpaceTreeTab
            {
                get
                {
                    return "Processes";
                }
            }

            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ESpaceTreeTab;
            }

            /// <summary>
            /// Besides the base checks, only the ESpace kind is accepted as a parent, which is why
            /// Timer.Parent can cast GetParent() to ESpace.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }

            public override bool IsShownInESpaceTree
            {
                get {
                    return true;
                }
            }

            public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
            {
                get {
                    return BridaNia.MetaModel.Enumerations.RuntimeKind.Timer;
                }
            }

            public override bool IsCompilationUnit
            {
                get {
                    return true;
                }
            }

            public override int PropertyHelpId
            {
                get {
                    return 13001;
                }
            }

            public override int HelpId
            {
                get {
                    return 17113;
                }
            }

            public override bool IsSoftwareUnit
            {
                get {
                    return true;
                }
            }

            public override string DocName
            {
                get {
                    return "Timer";
                }
            }

            public override bool DocSummary
            {
                get {
                    return true;
                }
            }

            /// <summary>
            /// The Action descriptor is both the default property and the navigation property for
            /// the kind.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind
            {
                get {
                    return ActionPropertyDescriptor;
                }
            }

            public sealed override PropertyDescriptor NavigationProperty
            {
                get {
                    return ActionPropertyDescriptor;
                }
            }
            
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get {
                    return SoftwareUnitClass.ServerActionsAndFlows;
                }
            }

            /// <summary>
            /// The kind exposes fifteen property pairs, in editing order. PreviousActionValue is
            /// left out here, although the instance Properties list includes it.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)ActionPropertyDescriptor, ActionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)SchedulePropertyDescriptor, SchedulePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)TimeoutPropertyDescriptor, TimeoutPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)PriorityPropertyDescriptor, PriorityPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IsMultitenantPropertyDescriptor, IsMultitenantPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }

            /// <summary>
            /// Each triplet holds a runtime property name, a flag and a type name.
            /// TimerScopeEntry.GetRuntimeProperties yields the same three entries with matching
            /// flags and TypeKind values, so the two lists must be changed together.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Triplet.Create("Schedule", false, "Text");
                    yield return BridaNia.RuntimeCommon.Triplet.Create("LastRun", true, "DateTime");
                    yield return BridaNia.RuntimeCommon.Triplet.Create("NextRun", true, "DateTime");
                }
            }

            /// <summary>
            /// Child collections in the order timer actions, arguments, metadata. This is the same
            /// order as ChildCollections below, minus the text resources.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return TimerActionsCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        #endregion Kind

        #region ESpace

        public override AbstractObjectKind AbstractObjectKind
        {
            get {
                // Every Timer reports the single shared Kind instance.
                return AbstractObjectKind<Kind>.Instance;
            }
        }

        #endregion ESpace
        #endregion Properties

        #region Metadata

        /// <summary>
        /// These metadata objects are static and shared by all timers. The same instances are
        /// handed to serialization (ShouldSerialize, ShouldSave), merge (SkipProperty, wasSet) and
        /// refresh checks, so each property must keep exactly one metadata object.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Unlike the other entries, Action metadata ends with a callback that yields the
        /// UserAction kind for any object, rather than null.
        /// </summary>
        public static readonly PropertyMetadata ActionPropertyMetadata = new PropertyMetadata("Action", "Action", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, obj => Flows.AbstractUserActionKind<Flows.UserAction.Kind>.Instance);
        public static readonly PropertyMetadata PreviousActionValuePropertyMetadata = new PropertyMetadata("PreviousActionValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata SchedulePropertyMetadata = new PropertyMetadata("Schedule", "Schedule", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// The textual default "20" agrees with TimeoutDefaultValue, which InitializeDefaultValues
        /// applies.
        /// </summary>
        public static readonly PropertyMetadata TimeoutPropertyMetadata = new PropertyMetadata("Timeout", "Timeout", true, "20", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PriorityPropertyMetadata = new PropertyMetadata("Priority", "Priority", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata IsMultitenantPropertyMetadata = new PropertyMetadata("IsMultitenant", "IsMultitenant", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

        /// <summary>
        /// The collection metadata ties each child collection to its CollectionIndex and to the
        /// kind of its children. Metadata is the only one created with a null name.
        /// </summary>
        public static readonly CollectionMetadata TimerActionsCollectionMetadata = new CollectionMetadata(CollectionIndex.TimerActions, "TimerActions", false, false, false, false, true, true, false, null, "All", false, typeof(AbstractTimerActionKind), false, false, false, false, false, false, false, false, false, false);
        public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, false, false, false);
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Each descriptor combines display information, a metadata selector, a getter and a
        /// setter. The Name setter calls SetName(val), so edits made through the descriptor go
        /// through clash resolution.
        /// </summary>
        public static readonly NamePropertyDescriptor<Timer> NamePropertyDescriptor = new NamePropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, true, true, true, false, false, obj => null, null),
            o => NamePropertyMetadata,
            obj => obj.Name,
            (obj, val) => obj.SetName(val));

        public static readonly DescriptionPropertyDescriptor<Timer> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
            o => DescriptionPropertyMetadata,
            obj => obj.Description,
            (obj, val) => obj.Description = val);

        /// <summary>
        /// Besides the Action getter and setter, the descriptor gets accessors for
        /// PreviousActionValue. Its later GetValueByPreviousValue and CoerceValueAndKeepPrevious
        /// calls work with that pair.
        /// </summary>
        public static readonly ExecuteActionTargetPropertyDescriptor<Timer, IGlobalExecuteActionTarget> ActionPropertyDescriptor = new ExecuteActionTargetPropertyDescriptor<Timer, IGlobalExecuteActionTarget>(
            new PropertyDescriptorInfo(PropertyType.Reference, "Action", "Action", "ServiceStudio.Framework/Images/Action.ico", null, false, false, false, true, true, false, false, obj => null, null),
            o => ActionPropertyMetadata,
            obj => obj.Action,
            (obj, val) => obj.Action = val,
            obj => obj.PreviousActionValue,
            (obj, val) => obj.PreviousActionValue = val);

        /// <summary>
        /// Static field initializers run in textual order, so ActionPropertyDescriptor must stay
        /// declared above this field; otherwise null would be passed here.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<Timer> PreviousActionValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousActionValue", "PreviousActionValue", null, null, true, false, false, false, false, false, false, obj => null, null),
            o => PreviousActionValuePropertyMetadata,
            obj => obj.PreviousActionValue,
            ActionPropertyDescriptor);

        public static readonly TimerSchedulePropertyDescriptor SchedulePropertyDescriptor = new TimerSchedulePropertyDescriptor(
            new PropertyDescriptorInfo(PropertyType.TimerSchedule, "Schedule", "Schedule", null, null, false, false, false, true, true, true, false, obj => null, null),
            o => SchedulePropertyMetadata,
            obj => obj.Schedule,
            (obj, val) => obj.Schedule = val);

        /// <summary>
        /// Timeout and Priority take their defaults from instance properties through a cast of the
        /// object to Timer, so these descriptors only work with Timer objects.
        /// </summary>
        public static readonly NullableIntegerPropertyDescriptor<Timer> TimeoutPropertyDescriptor = new NullableIntegerPropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.Integer, "Timeout", "Timeout in Minutes", null, "Advanced", false, false, false, true, true, false, false, obj => ((Timer)obj).TimeoutDefaultValue, null),
            o => TimeoutPropertyMetadata,
            obj => obj.Timeout,
            (obj, val) => obj.Timeout = val);

        public static readonly EnumPropertyDescriptor<Timer, BridaNia.Model.Implementation.Enumerations.Priority> PriorityPropertyDescriptor = new EnumPropertyDescriptor<Timer, BridaNia.Model.Implementation.Enumerations.Priority>(
            new PropertyDescriptorInfo(PropertyType.Enum, "Priority", "Priority", null, "Advanced", false, false, false, true, true, false, false, obj => ((Timer)obj).PriorityDefaultValue, null),
            o => PriorityPropertyMetadata,
            obj => obj.Priority,
            (obj, val) => obj.Priority = val);

        public static readonly EnumPropertyDescriptor<Timer, BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance> IsMultitenantPropertyDescriptor = new EnumPropertyDescriptor<Timer, BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance>(
            new PropertyDescriptorInfo(PropertyType.Enum, "IsMultitenant", "Is Multi-tenant", null, "Advanced", false, false, false, true, true, false, false, obj => ((Timer)obj).IsMultitenantDefaultValue, null),
            o => IsMultitenantPropertyMetadata,
            obj => obj.IsMultitenant,
            (obj, val) => obj.IsMultitenant = val);

        public static readonly StringPropertyDescriptor<Timer> CustomNamePropertyDescriptor = new StringPropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.Text, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => CustomNamePropertyMetadata,
            obj => obj.CustomName,
            (obj, val) => obj.CustomName = val,
            false);

        /// <summary>
        /// The default value for CustomNameIsSuffix is false, so a plain CustomName is what the
        /// descriptor treats as default.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<Timer> CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, obj => false, null),
            o => CustomNameIsSuffixPropertyMetadata,
            obj => obj.CustomNameIsSuffix,
            (obj, val) => obj.CustomNameIsSuffix = val);

        public static readonly StringPropertyDescriptor<Timer> CreatedByPropertyDescriptor = new StringPropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => CreatedByPropertyMetadata,
            obj => obj.CreatedBy,
            (obj, val) => obj.CreatedBy = val,
            false);

        public static readonly StringPropertyDescriptor<Timer> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastModifiedByPropertyMetadata,
            obj => obj.LastModifiedBy,
            (obj, val) => obj.LastModifiedBy = val,
            false);

        /// <summary>
        /// Both date descriptors use default(DateTime) as their default value.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<Timer> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastModifiedDatePropertyMetadata,
            obj => obj.LastModifiedDate,
            (obj, val) => obj.LastModifiedDate = val);

        public static readonly StringPropertyDescriptor<Timer> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastMergedByPropertyMetadata,
            obj => obj.LastMergedBy,
            (obj, val) => obj.LastMergedBy = val,
            false);

        public static readonly DateTimePropertyDescriptor<Timer> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Timer>(
            new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastMergedDatePropertyMetadata,
            obj => obj.LastMergedDate,
            (obj, val) => obj.LastMergedDate = val);

        public static readonly ModelObjectPropertyDescriptor<Timer, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<Timer, AbstractModelFolder>(
            new PropertyDescriptorInfo(PropertyType.Reference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => FolderPropertyMetadata,
            obj => obj.Folder,
            (obj, val) => obj.Folder = val);

        #endregion Metadata

        #region Model

        #region Pseudoconstructor

        #region Constructors

        /// <summary>
        /// The ESpace parent is cast to IParent&lt;Timer&gt; and passed to the general constructor.
        /// An ESpace that did not implement that interface would fail here with an
        /// InvalidCastException.
        /// </summary>
        public Timer(ESpace parent, string name) :
            this((IParent<Timer>)parent, name)
        {
        }

        #endregion Constructors

        #region Default values

        /// <summary>
        /// Fills only values that are still unset, so values set earlier are kept. A new timer gets
        /// Timeout 20 and Priority Average. IsMultitenant is left as Unset because its default is
        /// also Unset, and SetIsMultitenant ignores a value equal to the current one.
        /// </summary>
        void InitializeDefaultValues()
        {
            if (!Timeout.HasValue)
            {
                Timeout = TimeoutDefaultValue;
            }

            if (Priority == BridaNia.Model.Implementation.Enumerations.Priority.Unset)
            {
                Priority = PriorityDefaultValue;
            }

            if (IsMultitenant == BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Unset)
            {
                IsMultitenant = IsMultitenantDefaultValue;
            }
        }

        #endregion Default values

        #endregion Pseudoconstructor

        #region Attributes

        #region Getters & Setters

        #region Name

        /// <summary>
        /// Serialization guarantees that Name is loaded before any element that makes
        /// use of the object is loaded (cyclic dependencies excepted). However, any code
        /// executed during Undo.InTransaction may use the name. To ensure all objects
        /// have a name, CalculateName is called at the end of serialization for all
        /// loaded objects.
        /// </summary>

        public sealed override String Name
        {
            get {
                // If the name is not cached yet, the getter first tries the quiet load-time
                // calculation, which raises no events. When that is not possible, RefreshName
                // builds the name through SetName. If both are blocked by the reentrancy flags,
                // null is returned.
                if (_name == null && !TryCalculateNameWhileLoading())
                    RefreshName();

                return _name;
            }
        }

        public void SetName(string value)
        {
            // The public one-argument form always uses SetReason.PropertyChanged, so NameClash may
            // change the requested name.
            SetName(value, SetReason.PropertyChanged);
        }


        #endregion Name

        #region Description

        /// <summary>
        /// Each public setter below hands the value to its private Set* mutator with
        /// SetReason.PropertyChanged. Among those mutators, only SetName (clash resolution) and
        /// SetFolder (folder validation) act on that reason.
        /// </summary>
        public string Description
        {
            get {
                return _description;
            }
            set
            {
                SetDescription(value, SetReason.PropertyChanged);
            }
        }

        #endregion Description

        #region Action

        public IGlobalExecuteActionTarget Action
        {
            get {
                return _action;
            }
            set
            {
                SetAction(value, SetReason.PropertyChanged);
            }
        }

        #endregion Action

        #region PreviousActionValue

        /// <summary>
        /// The setter is private, so only this class changes the previous value: Rebind,
        /// InnerRefreshState, merge and SetAction.
        /// </summary>
        public PreviousValue PreviousActionValue
        {
            get {
                return _previousActionValue;
            }
            private set
            {
                SetPreviousActionValue(value, SetReason.PropertyChanged);
            }
        }

        #endregion PreviousActionValue

        #region Schedule

        public string Schedule
        {
            get {
                return _schedule;
            }
            set
            {
                SetSchedule(value, SetReason.PropertyChanged);
            }
        }

        #endregion Schedule

        #region Timeout

        /// <summary>
        /// Null is accepted here; ValidateProperties reports a null Timeout as missing.
        /// </summary>
        public int? Timeout
        {
            get {
                return _timeout;
            }
            set
            {
                SetTimeout(value, SetReason.PropertyChanged);
            }
        }

        #endregion Timeout

        #region Priority

        public BridaNia.Model.Implementation.Enumerations.Priority Priority
        {
            get {
                return _priority;
            }
            set
            {
                SetPriority(value, SetReason.PropertyChanged);
            }
        }

        #endregion Priority

        #region IsMultitenant

        public BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance IsMultitenant
        {
            get {
                return _isMultitenant;
            }
            set
            {
                SetIsMultitenant(value, SetReason.PropertyChanged);
            }
        }

        #endregion IsMultitenant

        #region CustomName

        /// <summary>
        /// Changing CustomName or CustomNameIsSuffix does not rebuild Name by itself.
        /// InnerRefreshState does that when it sees either property in wasSet.
        /// </summary>
        public string CustomName
        {
            get {
                return _customName;
            }
            set
            {
                SetCustomName(value, SetReason.PropertyChanged);
            }
        }

        #endregion CustomName

        #region CustomNameIsSuffix

        public bool CustomNameIsSuffix
        {
            get {
                return _customNameIsSuffix;
            }
            set
            {
                SetCustomNameIsSuffix(value, SetReason.PropertyChanged);
            }
        }

        #endregion CustomNameIsSuffix

        #region CreatedBy

        public string CreatedBy
        {
            get {
                return _createdBy;
            }
            set
            {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion CreatedBy

        #region LastModifiedBy

        public string LastModifiedBy
        {
            get {
                return _lastModifiedBy;
            }
            set
            {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion LastModifiedBy

        #region LastModifiedDate

        public DateTime LastModifiedDate
        {
            get {
                return _lastModifiedDate;
            }
            set
            {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }

        #endregion LastModifiedDate

        #region LastMergedBy

        public string LastMergedBy
        {
            get {
                return _lastMergedBy;
            }
            set
            {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }

        #endregion LastMergedBy

        #region LastMergedDate

        public DateTime LastMergedDate
        {
            get {
                return _lastMergedDate;
            }
            set
            {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }

        #endregion LastMergedDate

        #region Folder

        public AbstractModelFolder Folder
        {
            get {
                return _folder;
            }
            set
            {
                SetFolder(value, SetReason.PropertyChanged);
            }
        }

        #endregion Folder
        #endregion Getters & Setters

        #region Properties

        #region RequiresEnterprise

        public override Boolean Requires1CP
        {
            get {
                return true;
            }
        }

        #endregion RequiresEnterprise

        #region IsStackElement

        public override Boolean IsStackElement
        {
            get {
                return true;
            }
        }

        #endregion IsStackElement

        #region ParentAggregatorScopeEntry

        /// <summary>
        /// "Timers" matches the "Timers." prefix that GetNameUsedInReference puts in front of the
        /// name.
        /// </summary>
        public override string ParentAggregatorScopeEntry
        {
            get
            {
                return "Timers";
            }
        }

        #endregion ParentAggregatorScopeEntry

        #endregion Properties

        #endregion Attributes

        #region API
        #region Go-to

        public ESpace Parent
        {
            get {
                // The cast relies on Kind.IsAllowedInKind accepting only ESpace parents.
                return (ESpace)GetParent();
            }
        }

        #endregion Go-to
        #endregion API

        #region Operations

        #region Execute

        public sealed override void Execute(ParentDependentAction action)
        {
            // The action receives both the parent ESpace and this timer.
            action.Execute(Parent, this);
        }

        #endregion Execute

        #region Visitor

        /// <summary>
        /// The three visitor members are double-dispatch hooks: each passes this Timer, statically
        /// typed, to the visitor's matching overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion Visitor


        #region Properties

        #region Collection

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance. The base descriptors come first, followed by the
                // sixteen timer descriptors, including PreviousActionValue, which the Kind's
                // property list leaves out.
                if (properties == null)
                {
                    properties = base.Properties.Concat(
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        ActionPropertyDescriptor,
                        PreviousActionValuePropertyDescriptor,
                        SchedulePropertyDescriptor,
                        TimeoutPropertyDescriptor,
                        PriorityPropertyDescriptor,
                        IsMultitenantPropertyDescriptor,
                        CustomNamePropertyDescriptor,
                        CustomNameIsSuffixPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        FolderPropertyDescriptor
                        ).ToArray();
                }
                return properties;
            }
        }

        #endregion Collection

        #region Mapping

        public override PropertyDescriptor GetPropertyByName(String name)
        {
            // Names are checked one by one, in the same order as Properties, against each
            // descriptor's Name. A name that matches none of them falls through to the base
            // lookup.
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;

            if (name == DescriptionPropertyDescriptor.Name)
                return DescriptionPropertyDescriptor;

            if (name == ActionPropertyDescriptor.Name)
                return ActionPropertyDescriptor;

            if (name == PreviousActionValuePropertyDescriptor.Name)
                return PreviousActionValuePropertyDescriptor;

            if (name == SchedulePropertyDescriptor.Name)
                return SchedulePropertyDescriptor;

            if (name == TimeoutPropertyDescriptor.Name)
                return TimeoutPropertyDescriptor;

            if (name == PriorityPropertyDescriptor.Name)
                return PriorityPropertyDescriptor;

            if (name == IsMultitenantPropertyDescriptor.Name)
                return IsMultitenantPropertyDescriptor;

            if (name == CustomNamePropertyDescriptor.Name)
                return CustomNamePropertyDescriptor;

            if (name == CustomNameIsSuffixPropertyDescriptor.Name)
                return CustomNameIsSuffixPropertyDescriptor;

            if (name == CreatedByPropertyDescriptor.Name)
                return CreatedByPropertyDescriptor;

            if (name == LastModifiedByPropertyDescriptor.Name)
                return LastModifiedByPropertyDescriptor;

            if (name == LastModifiedDatePropertyDescriptor.Name)
                return LastModifiedDatePropertyDescriptor;

            if (name == LastMergedByPropertyDescriptor.Name)
                return LastMergedByPropertyDescriptor;

            if (name == LastMergedDatePropertyDescriptor.Name)
                return LastMergedDatePropertyDescriptor;

            if (name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        #endregion Mapping

        #region Validations

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // The base rules run first. After them, the description is limited to 2000 characters,
            // Action and Timeout are mandatory, and Timeout must not fall below 0.
            base.ValidateProperties(addMessage);

            // length
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);

            // mandatory
            ActionPropertyDescriptor.ValidateMandatory(this, addMessage);
            TimeoutPropertyDescriptor.ValidateMandatory(this, addMessage);

            // min value
            TimeoutPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
        }

        #endregion Validations
        #endregion Properties

        #region Children

        #region Descendants

        /// <summary>
        /// Maps a requested type to the child collections under which objects of that type may
        /// appear at any depth. The typeof checks compare exact types, so a type not listed (even a
        /// subtype of one that is) reaches the final call and this method yields no collection for
        /// it. AbstractVariable, for example, appears only in this deep version, under timer
        /// actions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Argument))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IAction))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IExecuteActionTarget))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IGlobalExecuteActionTarget))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputParameter))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            // Intermediate objects may appear in all three collections at depth, while only
            // arguments and metadata hold them directly (see the Directly variant).
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return TimerActionsCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return ArgumentsCollectionMetadata;
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IParameter))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
            {
                yield return ArgumentsCollectionMetadata;
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWatchable))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            // Reached only for unlisted types. The call is made for its own effect; this iterator
            // still yields nothing.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same mapping as above, but limited to immediate children. For example,
        /// IObjectWithPropertiesReferedByName maps here only to Arguments, whereas the deep version
        /// also returns TimerActions.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Argument))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IAction))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IExecuteActionTarget))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IGlobalExecuteActionTarget))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return TimerActionsCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return TimerActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
            {
                yield return ArgumentsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion Descendants

        #region Getters & Setters

        public ISSCollection<AbstractTimerAction> TimerActions
        {
            get {
                return _timerActions;
            }
            private set
            {
                // The collection object is replaced only when a different instance is assigned.
                // The change field is recorded before the swap, so replacing a placeholder with a
                // real collection is tracked like any other field change.
                if (_timerActions != value)
                {
                    Operations.CreateChangeField<Timer, ISSCollection<AbstractTimerAction>>(this,
                                                                obj => obj._timerActions,
                                                                (obj, val) => obj._timerActions = val);
                    _timerActions = value;
                }
            }
        }

        public ISSCollection<Argument> Arguments
        {
            get {
                return _arguments;
            }
            private set
            {
                if (_arguments != value)
                {
                    Operations.CreateChangeField<Timer, ISSCollection<Argument>>(this,
                                                                obj => obj._arguments,
                                                                (obj, val) => obj._arguments = val);
                    _arguments = value;
                }
            }
        }

        public ISSSequence<AbstractMetadata> Metadata
        {
            get {
                return _metadata;
            }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField<Timer, ISSSequence<AbstractMetadata>>(this,
                                                                obj => obj._metadata,
                                                                (obj, val) => obj._metadata = val);
                    _metadata = value;
                }
            }
        }
        #endregion Getters & Setters

        #region Merge

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // Match.ForeignObject is the other side of the merge and is expected to be a Timer;
            // any other type makes this cast throw.
            var foreignTimer = (Timer)Match.ForeignObject;

            // Metadata is the only ordered sequence here, so it alone has its order merged.
            // ChildMoved is reported only when MergeOrderWith reports that the order actually
            // changed.
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignTimer.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        #endregion Merge

        #region Parent

        #region Collections

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get {
                // The base TextResourcesCollectionMetadata comes first, followed by the timer's
                // own three collections.
                yield return TextResourcesCollectionMetadata;
                yield return TimerActionsCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        #endregion Collections

        #region State

        public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Timer actions accept any AbstractTimerActionKind and metadata any
            // AbstractMetadataKind, while arguments accept exactly the Argument kind. In every
            // case the kind must also pass IsAllowedIn(this).
            switch (collectionIndex)
            {
                case CollectionIndex.TimerActions:
                    return childKind is AbstractTimerActionKind && childKind.IsAllowedIn(this);

                case CollectionIndex.Arguments:
                    return childKind == AbstractObjectKind<Argument.Kind>.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
        {
            // Returns the raw fields, which may still be the empty placeholders.
            // skipUnloadedObjects only matters for collections handled by the base class.
            switch (collectionIndex)
            {
                case CollectionIndex.TimerActions:
                    return _timerActions;

                case CollectionIndex.Arguments:
                    return _arguments;

                case CollectionIndex.Metadata:
                    return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Load-time setup for each collection. First it asserts that the current collection is
            // still the read-only placeholder, or, when the feature flag is on, that the index may
            // hold system objects. An empty collection is then replaced by one sized to capacity.
            // A non-empty one must hold only system-structure objects, which are copied into a new
            // collection of capacity plus their count; for example, 2 system actions and a
            // capacity of 3 give a collection sized 5 that already holds those 2.
            switch (collectionIndex)
            {
                case CollectionIndex.TimerActions:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _timerActions.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_timerActions.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_timerActions.IsEmpty())
                    {
                        _timerActions = Collections.CreateSSCollection<AbstractTimerAction>(this, TimerActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        _timerActions.All(x => x.FromSystemStructure).MustBeTrue();
                        var oldCollectionValue = _timerActions;
                        _timerActions = Collections.CreateSSCollection<AbstractTimerAction>(this, TimerActionsCollectionMetadata, capacity + oldCollectionValue.Count);
                        _timerActions.AddAll(oldCollectionValue);
                    }
                    return;
                // Same steps as for TimerActions, applied to the arguments collection.
                case CollectionIndex.Arguments:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _arguments.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_arguments.IsEmpty())
                    {
                        _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                    }
                    else
                    {
                        _arguments.All(x => x.FromSystemStructure).MustBeTrue();
                        var oldCollectionValue = _arguments;
                        _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + oldCollectionValue.Count);
                        _arguments.AddAll(oldCollectionValue);
                    }
                    return;
                // Same steps again, but a sequence is created, so the carried-over system objects
                // keep their order ahead of the loaded ones.
                case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        var oldCollectionValue = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollectionValue.Count);
                        _metadata.AddAll(oldCollectionValue);
                    }
                    return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // Placeholders count as empty, so this works before any child has been added.
            switch (collectionIndex)
            {
                case CollectionIndex.TimerActions:
                    return TimerActions.IsEmpty();
                case CollectionIndex.Arguments:
                    return Arguments.IsEmpty();
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion State

        #region Commands

        void IParent<AbstractTimerAction>.AddChild(AbstractTimerAction child, Boolean isLazyLoading)
        {
            // Inside the scope-cache-affecting change block, the collection is first made real
            // (Collections.Initialize replaces the placeholder through the tracked setter), and
            // then the child is added with the result checked. The notifications run after the
            // block, in the order child-added then collection-updated. isLazyLoading is passed
            // through unchanged.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                TimerActions = Collections.Initialize(TimerActions, this, TimerActionsCollectionMetadata);
                TimerActions.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(TimerActionsCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<AbstractTimerAction>.RemoveChild(AbstractTimerAction child)
        {
            // Timer actions and arguments are unordered collections, so OnAfterChildRemoved
            // receives -1 here. The Metadata variant passes the real position. Removal notifies in
            // the reverse order of AddChild: collection update first, then the after-removed hook.
            var indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
            {
                TimerActions.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(TimerActionsCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractTimerAction>.OnChildUpdate(AbstractTimerAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            // A child's own change is reported as a ChildUpdated update of its collection,
            // carrying the original metadata, its owner and the change-tracking flag upward.
            OnCollectionUpdate(TimerActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractTimerAction>.GetChildCollectionMetadata(AbstractTimerAction child)
        {
            return TimerActionsCollectionMetadata;
        }

        ISSCollection<AbstractTimerAction> IParent<AbstractTimerAction>.GetChildCollection(AbstractTimerAction child)
        {
            return TimerActions;
        }

        void IParent<Argument>.AddChild(Argument child, Boolean isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Arguments = Collections.Initialize(Arguments, this, ArgumentsCollectionMetadata);
                Arguments.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<Argument>.RemoveChild(Argument child)
        {
            var indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
            {
                Arguments.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
        {
            return ArgumentsCollectionMetadata;
        }

        ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
        {
            return Arguments;
        }

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, Boolean isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The position is looked up and checked before removal, because the sequence removes
            // by index and OnAfterChildRemoved needs that same index.
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
            {
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        #endregion Commands

        #region Children Structure

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Follows AcceptsKindInCollection (subtypes for actions and metadata, the exact kind
            // for arguments) but without the IsAllowedIn check. Kinds not matched are left to the
            // base.
            if (kind is AbstractTimerActionKind)
            {
                return TimerActionsCollectionMetadata;
            }
            if (kind == AbstractObjectKind<Argument.Kind>.Instance)
            {
                return ArgumentsCollectionMetadata;
            }
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion Children Structure

        #endregion Parent
        #endregion Children

        #region Defaults

        /// <summary>
        /// Default timeout, applied by InitializeDefaultValues; it matches the "20" text in
        /// TimeoutPropertyMetadata.
        /// </summary>
        public int? TimeoutDefaultValue
        {
            get {
                return 20;
            }
        }

        public BridaNia.Model.Implementation.Enumerations.Priority PriorityDefaultValue
        {
            get {
                return BridaNia.Model.Implementation.Enumerations.Priority.Average;
            }
        }

        /// <summary>
        /// The default is Unset, which makes a new timer follow the owning ESpace's multi-tenant
        /// setting.
        /// </summary>
        public BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance IsMultitenantDefaultValue
        {
            get {
                return BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Unset;
            }
        }

        #endregion Defaults
        #endregion Operations
        #endregion Model

        #region Model

        #region Pseudoconstructor

        #region Constructors

        public Timer(IParent<Timer> parent, string name) : base(parent.AsAbstractObject)
        {
            // The placeholders are assigned again before anything else, because SetName and
            // OnAfterInit may read the collections. The write lock covers naming, defaults and the
            // creation of the WakeTimer child, and the finally block releases it even if one of
            // these steps throws. The name is set before the defaults and before OnAfterInit adds
            // the child.
            _timerActions = Collections.EmptyCollection<AbstractTimerAction>();
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Used by the model API to create a timer with a given key. It runs the same
        /// initialization sequence as the public constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal Timer(IParent<Timer> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key)
        {
            _timerActions = Collections.EmptyCollection<AbstractTimerAction>();
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor for the loader and merge factories. It sets up nothing but the
        /// empty placeholders and leaves every value to be filled in afterwards.
        /// </summary>
        private Timer(ObjectKey key) :
            base(key)
        {
            _timerActions = Collections.EmptyCollection<AbstractTimerAction>();
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion Constructors

        #endregion Pseudoconstructor

        #region Serialization

        #region Simple attributes

        public Timer(IUndoDeserializer reader)
            : base(reader)
        {
            _timerActions = Collections.EmptyCollection<AbstractTimerAction>();
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Fields are read in exactly the order Serialize writes them: name, the fifteen
            // property fields, then the three collections. Adding a field means inserting it at
            // the same position in both methods.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _action);
            reader.Read(out _previousActionValue);
            reader.Read(out _schedule);
            reader.Read(out _timeout);
            reader.Read(out _priority);
            reader.Read(out _isMultitenant);
            reader.Read(out _customName);
            reader.Read(out _customNameIsSuffix);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _folder);
            reader.Read(out _timerActions);
            // A collection read back as null is replaced by a placeholder, because the rest of the
            // class expects these fields to be non-null.
            if (_timerActions == null)
                _timerActions = Collections.EmptyCollection<AbstractTimerAction>();
            reader.Read(out _arguments);
            if (_arguments == null)
                _arguments = Collections.EmptyCollection<Argument>();
            reader.Read(out _metadata);
            if (_metadata == null)
                _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion Simple attributes

        #region Collections

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The name is written only for undo. For other writers it is not stored here and is
            // rebuilt from CustomName and the action. Every other field is written only if the
            // writer accepts its metadata.
            if (writer.ForUndo)
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
            {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(ActionPropertyMetadata))
            {
                writer.Write(_action);
            }
            if (writer.ShouldSerialize(PreviousActionValuePropertyMetadata))
            {
                writer.Write(_previousActionValue);
            }
            if (writer.ShouldSerialize(SchedulePropertyMetadata))
            {
                writer.Write(_schedule);
            }
            if (writer.ShouldSerialize(TimeoutPropertyMetadata))
            {
                writer.Write(_timeout);
            }
            if (writer.ShouldSerialize(PriorityPropertyMetadata))
            {
                writer.Write(_priority);
            }
            if (writer.ShouldSerialize(IsMultitenantPropertyMetadata))
            {
                writer.Write(_isMultitenant);
            }
            if (writer.ShouldSerialize(CustomNamePropertyMetadata))
            {
                writer.Write(_customName);
            }
            if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
            {
                writer.Write(_customNameIsSuffix);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata))
            {
                writer.Write(_folder);
            }
            if (writer.ShouldSerialize(TimerActionsCollectionMetadata))
            {
                // Collections are written through their properties, so placeholders are written
                // too.
                writer.Write(TimerActions);
            }
            if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
            {
                writer.Write(Arguments);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }
        #endregion Collections

        #region Properties

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // Fields are assigned directly, bypassing the Set* mutators, so no change fields or
            // property updates are produced during load. Name is not read here; OnAfterLoad
            // calculates it afterwards.
            base.LoadPropertyAttributes(loader);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _action = loader.LoadReference<IGlobalExecuteActionTarget>(this, ActionPropertyMetadata);
            _previousActionValue = loader.GetPreviousValue(PreviousActionValuePropertyMetadata);
            _schedule = loader.GetString(SchedulePropertyMetadata);
            _timeout = loader.GetNullableInteger(TimeoutPropertyMetadata);
            _priority = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.Priority>(PriorityPropertyMetadata);
            _isMultitenant = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance>(IsMultitenantPropertyMetadata);
            _customName = loader.GetString(CustomNamePropertyMetadata);
            _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The Name attribute is added only for documentation savers; ordinary saves rely on
            // CustomName and CustomNameIsSuffix.
            if (saver.IsDocSaver)
            {
                saver.AddAttribute(NamePropertyMetadata, Name);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, ActionPropertyMetadata))
            {
                // The action is saved as a reference together with the previous-value metadata, so
                // that a missing target can be written in the previous-value form.
                saver.SaveReference(this, ActionPropertyMetadata, PreviousActionValuePropertyMetadata, _action == null ? null : _action.AsAbstractObject);
            }

            if (saver.ShouldSave(this, PreviousActionValuePropertyMetadata))
            {
                // The previous value is written separately only when no action is bound, which
                // avoids saving both a live reference and a stale name.
                if (_previousActionValue != null && _action == null) {
                    saver.AddAttribute(PreviousActionValuePropertyMetadata, _previousActionValue);
                }
            }
            if (saver.ShouldSave(this, SchedulePropertyMetadata))
            {
                saver.AddAttribute(SchedulePropertyMetadata, _schedule);
            }
            if (saver.ShouldSave(this, TimeoutPropertyMetadata))
            {
                saver.AddAttribute(TimeoutPropertyMetadata, _timeout);
            }
            if (saver.ShouldSave(this, PriorityPropertyMetadata))
            {
                saver.AddAttribute(PriorityPropertyMetadata, _priority);
            }
            if (saver.ShouldSave(this, IsMultitenantPropertyMetadata))
            {
                saver.AddAttribute(IsMultitenantPropertyMetadata, _isMultitenant);
            }
            if (saver.ShouldSave(this, CustomNamePropertyMetadata))
            {
                saver.AddAttribute(CustomNamePropertyMetadata, _customName);
            }
            if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
            {
                saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if (saver.ShouldSave(this, FolderPropertyMetadata))
            {
                // The folder reference is saved without any previous-value metadata.
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
            }
        }

        #endregion Properties

        #region Children

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Collections load in the same order in which SaveChildren writes them: timer actions,
            // arguments, metadata.
            if (loader.ShouldLoad(TimerActionsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.TimerActions);
            }
            if (loader.ShouldLoad(ArgumentsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Arguments);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, TimerActionsCollectionMetadata))
            {
                // Timer actions and arguments are unordered, so they are sorted by Key to make the
                // saved output stable. Metadata is saved in its own sequence order.
                saver.SaveChildren(this, TimerActionsCollectionMetadata, TimerActions.OrderBy(o => o.Key), TimerActions.Count);
            }
            if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
            {
                saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        #endregion Children

        #region Graph

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // If the new object is not an IGlobalExecuteActionTarget, the "as" cast gives null.
            // SetAction with null and ReferenceReplaced then records the old target as
            // PreviousActionValue, unless this timer is a zombie.
            if (_action != null && previousObject == _action.AsAbstractObject)
            {
                var action = newObject as IGlobalExecuteActionTarget;
                SetAction(action, SetReason.ReferenceReplaced);
            }
            if (_folder != null && previousObject == _folder)
            {
                // The folder is handled the same way, but a null result is simply stored, with no
                // previous-value record.
                var folder = newObject as AbstractModelFolder;
                SetFolder(folder, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Unlike ReplaceReferences, this clears the fields directly: no change field, no
            // property update and no RemoveReferer call.
            if (_action != null && previousObject == _action.AsAbstractObject)
            {
                _action = null;
            }
            if (_folder != null && previousObject == _folder)
            {
                _folder = null;
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get {
                foreach (var referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }
                // Yields the base references first, then the action and the folder when they are
                // set. This matches the references handled by ReplaceReferences and
                // CleanupReferences.
                if (_action != null)
                {
                    yield return _action.AsAbstractObject;
                }
                if (_folder != null)
                {
                    yield return _folder;
                }
            }
        }

        #endregion Graph

        #endregion Serialization

        #region Interfaces

        #region IArgumentParametersConsumer

        /// <summary>
        /// No state is captured before argument synchronization, and the matching after-hook
        /// ignores the null it receives.
        /// </summary>
        object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
        {
            return null;
        }

        void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
        {
        }

        IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
        {
            get
            {
                // Cast, not OfType, so every argument must implement IArgument<IInputParameter>,
                // or enumeration throws.
                return Arguments.Cast<IArgument<IInputParameter>>();
            }
        }

        IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
        {
            get
            {
                // The bound action supplies the input parameters that the Arguments collection
                // mirrors. InnerRefreshState resynchronizes them through ArgumentUtils after
                // Action changes.
                return Action;
            }
        }

        PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
        {
            get
            {
                return ActionPropertyDescriptor;
            }
        }

        PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
        {
            get
            {
                return PreviousActionValue;
            }
        }

        IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
        {
            // The new argument is constructed with this timer as its parent.
            return new Argument(this);
        }
        #endregion IArgumentParametersConsumer

        #region IInputParametersConsumer

        IInputParametersProvider IInputParametersConsumer.ParametersProvider
        {
            get
            {
                // Same provider as the generic consumer interface: the current Action, which may
                // be null.
                return Action;
            }
        }
        #endregion IInputParametersConsumer

        #region IPropertiesReferedByName

        /// <summary>
        /// When a IGlobalExecuteActionTarget (a server action to be executed by a Timer) is renamed/moved/is deleted:
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            // The method returns false when the renamed object matches the lost action's name but
            // cannot be bound, and true when nothing matched or binding succeeded. Both the
            // object's plain name and the name it would have in a reference from this timer are
            // read up front.
            bool dependenciesSucessfullyUpdated = true;
            var _nameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            var _name = ((IObject)renamedObj).AsAbstractObject.Name;

            // The first match is a case-insensitive comparison against the stored plain name. For
            // example, a previous name "SendReport" matches a renamed object called "sendreport".
            if (PreviousActionValue != null
                    && _name.EqualsIgnoreCase(PreviousActionValue.PreviousName))
            {
                // An object that matches by name but is not an executable action target cannot be
                // bound, so the method reports failure.
                var actionToBeExecutedObj = renamedObj as IGlobalExecuteActionTarget;

                if (actionToBeExecutedObj == null)
                {
                    dependenciesSucessfullyUpdated = false;
                }
                else if (_nameUsedInReference.EqualsIgnoreCase(PreviousActionValue.PreviousNameUsedInReference)
                        && ActionPropertyDescriptor.IsValid(this, renamedObj)
                        && IsValidValueForPropertyRebind(ActionPropertyDescriptor, renamedObj))
                {
                    // Binding takes place only when the reference name also matches and the
                    // descriptor and rebind rules accept the object. Setting Action to a non-null
                    // value also clears the previous value in SetAction; the explicit reset below
                    // covers the case where Action was already this object.
                    Action = actionToBeExecutedObj;
                    PreviousActionValue = null;
                }
                else
                {
                    dependenciesSucessfullyUpdated = false;
                }
            }
            return dependenciesSucessfullyUpdated;
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                // At most one name is yielded, and only while the action is unresolved.
                if (PreviousActionValue != null)
                {
                    yield return PreviousActionValue.PreviousName;
                }
            }
        }
        #endregion IPropertiesReferedByName

        #region IObjectWithWritableName

        bool IObjectWithWritableName.NameIsOptional
        {
            get
            {
                // A timer must always have a name.
                return false;
            }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {
                return NamePropertyDescriptor;
            }
        }

        #endregion IObjectWithWritableName

        #region IObjectWithModelFolder

        BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
        {
            get
            {
                return FolderPropertyMetadata;
            }
        }

        #endregion IObjectWithModelFolder

        #region IObjectWithDescription

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get
            {
                return DescriptionPropertyMetadata;
            }
        }

        string IObjectWithDescription.CompleteDescription
        {
            get
            {
                return Description;
            }
        }

        #endregion IObjectWithDescription

        #endregion Interfaces

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After a merge, an update is raised for each property the merge actually set, in
            // declaration order. This happens after all values are in place, so handlers see the
            // merged state as a whole.
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }

            if (wasSet(DescriptionPropertyMetadata))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }

            if (wasSet(ActionPropertyMetadata))
            {
                OnPropertyUpdate(ActionPropertyMetadata);
            }

            if (wasSet(PreviousActionValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousActionValuePropertyMetadata);
            }

            if (wasSet(SchedulePropertyMetadata))
            {
                OnPropertyUpdate(SchedulePropertyMetadata);
            }

            if (wasSet(TimeoutPropertyMetadata))
            {
                OnPropertyUpdate(TimeoutPropertyMetadata);
            }

            if (wasSet(PriorityPropertyMetadata))
            {
                OnPropertyUpdate(PriorityPropertyMetadata);
            }

            if (wasSet(IsMultitenantPropertyMetadata))
            {
                OnPropertyUpdate(IsMultitenantPropertyMetadata);
            }

            if (wasSet(CustomNamePropertyMetadata))
            {
                OnPropertyUpdate(CustomNamePropertyMetadata);
            }

            if (wasSet(CustomNameIsSuffixPropertyMetadata))
            {
                OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            }

            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }

            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }

            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }

            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }

            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }

            if (wasSet(FolderPropertyMetadata))
            {
                OnPropertyUpdate(FolderPropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The foreign timer is the matched object from the other side of the merge.
            var foreignTimer = (Timer)Match.ForeignObject;

            // PreviousActionValue is merged first, so the Action block below can still replace it
            // when the foreign action has no local counterpart.
            if (Match.SkipProperty(PreviousActionValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousActionValuePropertyMetadata);
            }
            else
            {
                SetPreviousActionValue(foreignTimer.PreviousActionValue, SetReason.Merge);
            }

            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                // SetReason.Merge skips clash resolution, so the foreign name is stored as it is.
                SetName(foreignTimer.Name, SetReason.Merge);
            }

            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(foreignTimer.Description, SetReason.Merge);
            }

            if (Match.SkipProperty(ActionPropertyMetadata))
            {
                skippedProperties.Add(ActionPropertyMetadata);
            }
            else
            {
                var foreignValue = foreignTimer.Action;
                // The foreign action is translated to its local counterpart. A counterpart that is
                // a zombie counts as missing.
                var localValue = foreignValue == null ? null : (IGlobalExecuteActionTarget)MatchTree.ForeignToLocal(foreignValue.AsAbstractObject);
                if (localValue != null && localValue.AsAbstractObject.IsZombie)
                {
                    localValue = null;
                }

                // When the foreign side had an action but no usable local one exists, a previous
                // value built from the foreign object keeps its name. SetAction(null) with the
                // Merge reason then leaves that previous value in place.
                if (localValue == null && foreignValue != null)
                {
                    PreviousActionValue = new PreviousValue(this, foreignValue);
                }
                SetAction(localValue, SetReason.Merge);
            }

            if (Match.SkipProperty(SchedulePropertyMetadata))
            {
                skippedProperties.Add(SchedulePropertyMetadata);
            }
            else
            {
                SetSchedule(foreignTimer.Schedule, SetReason.Merge);
            }

            if (Match.SkipProperty(TimeoutPropertyMetadata))
            {
                skippedProperties.Add(TimeoutPropertyMetadata);
            }
            else
            {
                SetTimeout(foreignTimer.Timeout, SetReason.Merge);
            }

            if (Match.SkipProperty(PriorityPropertyMetadata))
            {
                skippedProperties.Add(PriorityPropertyMetadata);
            }
            else
            {
                SetPriority(foreignTimer.Priority, SetReason.Merge);
            }

            if (Match.SkipProperty(IsMultitenantPropertyMetadata))
            {
                skippedProperties.Add(IsMultitenantPropertyMetadata);
            }
            else
            {
                SetIsMultitenant(foreignTimer.IsMultitenant, SetReason.Merge);
            }

            if (Match.SkipProperty(CustomNamePropertyMetadata))
            {
                skippedProperties.Add(CustomNamePropertyMetadata);
            }
            else
            {
                SetCustomName(foreignTimer.CustomName, SetReason.Merge);
            }

            if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata))
            {
                skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
            }
            else
            {
                SetCustomNameIsSuffix(foreignTimer.CustomNameIsSuffix, SetReason.Merge);
            }

            if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(foreignTimer.CreatedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreignTimer.LastModifiedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreignTimer.LastModifiedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreignTimer.LastMergedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreignTimer.LastMergedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                var foreignValue = foreignTimer.Folder;
                // The folder is translated the same way as the action, but an unmatched folder
                // just becomes null, with no previous value.
                var localValue = foreignValue == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignValue);
                if (localValue != null && localValue.IsZombie)
                {
                    localValue = null;
                }

                SetFolder(localValue, SetReason.Merge);
            }
        }

        #endregion Merge

        #region Scopes

        protected sealed override Boolean InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // The timer itself is never excluded at this level. Context-based exclusion happens in
            // the public ExcludeFromScope override.
            return false;
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new TimerScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new TimerScopeCache(this);
        }

        /// <summary>
        /// Top-level scope cache for a timer. It adds no entries beyond those of the base class.
        /// </summary>
        private class TimerScopeCache : AbstractObjectScopeCache
        {
            private new Timer Owner
            {
                get {
                    return (Timer)owner;
                }
            }

            public TimerScopeCache(Timer owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for a timer. Its children are the base entries followed by the three runtime
        /// properties.
        /// </summary>
        private class TimerScopeEntry : AbstractObjectScopeEntry
        {
            private new Timer Owner
            {
                get {
                    return (Timer)OwnerObject;
                }
            }

            public TimerScopeEntry(ScopeEntry parent, AbstractObject context, Timer owner)
                : base(parent, context, owner)
            {
            }

            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return base.GetChildren().Concat(GetRuntimeProperties());
            }

            private IEnumerable<ScopeEntry> GetRuntimeProperties()
            {
                // These entries mirror Kind.RuntimeProperties (same names, flags and types), so
                // the two lists must change together.
                yield return new RuntimeProperty(this, context, "Schedule", false, BridaNia.RuntimeCommon.TypeKind.Text);
                yield return new RuntimeProperty(this, context, "LastRun", true, BridaNia.RuntimeCommon.TypeKind.DateTime);
                yield return new RuntimeProperty(this, context, "NextRun", true, BridaNia.RuntimeCommon.TypeKind.DateTime);
            }
        }

        #endregion Scopes

        #region Cache

        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            // After load the name is calculated straight from CustomName, the suffix flag and the
            // prefix, without SetName, so loading raises no name-change events and applies no
            // clash resolution.
            _name = CalculateName();
        }

        internal void RefreshName()
        {
            // Rebuilds the name from the current CustomName and CustomNameIsSuffix.
            RefreshName(CustomName, CustomNameIsSuffix);
        }

        void RefreshName(string customName, bool customNameIsSuffix)
        {
            // Skipped while the name or its cached parts are already being written. The SetName
            // calls use the PropertyChanged path, so clash resolution applies. SetName then splits
            // the result back into its parts; if clash handling altered the name, the altered tail
            // becomes the new CustomName. Example: prefix "SyncData", CustomName "Nightly" and the
            // suffix flag true give SetName("SyncDataNightly").
            if (!settingName && !refreshingName)
            {
                refreshingName = true;
                try
                {
                    if (customNameIsSuffix)
                    {
                        SetName(GetNamePrefix() + customName);
                    }
                    else
                    {
                        SetName(customName);
                    }
                }
                finally
                {
                    refreshingName = false;
                }
            }
        }

        private string CalculateName()
        {
            // A null prefix joins as an empty string, so a suffix-style name with no prefix is
            // just CustomName. A null CustomName in plain mode gives a null name, which the Name
            // getter treats as not yet calculated.
            if (!CustomNameIsSuffix)
            {
                return CustomName;
            }
            return GetNamePrefix() + CustomName;
        }

        private bool TryCalculateNameWhileLoading()
        {
            // Works only while the owning ESpace is loading, the feature flag is on and no name
            // write is in progress. It returns true only when a non-null name was produced, and
            // the Name getter falls back to RefreshName when it returns false.
            if (!settingName && !refreshingName && OwnerESpace.IsLoading
                && FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
            {
                _name = CalculateName();
                return _name != null;
            }
            return false;
        }

        private void RefreshNameCacheProperties()
        {
            // Splits the stored name back into CustomName and the suffix flag. settingName is held
            // meanwhile, so the property writes cannot trigger a rebuild of the name.
            if (!settingName && !settingNameCacheProperties)
            {
                settingName = true;
                try
                {
                    var namePrefix = GetNamePrefix();
                    // A name beginning with a non-empty prefix is stored as a suffix. For example,
                    // prefix "Sync" and name "SyncOrders" give CustomNameIsSuffix true and
                    // CustomName "Orders".
                    if (!namePrefix.IsEmpty() && !_name.IsEmpty() && _name.StartsWith(namePrefix))
                    {
                        CustomNameIsSuffix = true;
                        CustomName = _name.Substring(namePrefix.Length);
                    }
                    else
                    {
                        // Otherwise the whole name becomes the plain CustomName. If an action is
                        // bound and that name is a default name, the timer is renamed to the
                        // action's base name. The nested SetName's own split returns at once,
                        // because settingName is still true.
                        CustomNameIsSuffix = false;
                        CustomName = _name;
                        if (Action != null && !CustomName.IsEmpty() && IsDefaultName(CustomName))
                        {
                            SetName(Action.GetBaseNameForCalculatedName(this));
                        }
                    }
                }
                finally
                {
                    settingName = false;
                }
            }
        }

        string IObjectWithCalculatedName.NamePrefix
        {
            get {
                return GetNamePrefix();
            }
        }

        private string GetNamePrefix()
        {
            // The prefix comes from the bound action, or from the previous value when no action is
            // bound.
            return GetNamePrefix(Action, PreviousActionValue, AbstractObjectKind);
        }

        private static string GetNamePrefix(IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
        {
            string namePrefix;
            // With an action, the prefix is the action's base name for this kind; without one, it
            // is the previous reference name, or null. A non-empty prefix is then adjusted to the
            // kind's extended-name setting and name limit and trimmed. For example, "  Sync "
            // becomes "Sync" if it already fits those rules.
            if (nameProvider == null)
            {
                namePrefix = previousValue == null ? null : previousValue.PreviousNameUsedInReference;
            }
            else
            {
                namePrefix = nameProvider.GetBaseNameForCalculatedName(kind);
            }

            if (!namePrefix.IsEmpty())
            {
                namePrefix = namePrefix.FixName(kind.HasExtendedName, kind.NameLimit).Trim();
            }
            return namePrefix;
        }

        internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            base.OnReferedObjectNameChangeWhenLoaded(referedObject);
            // When the bound action is renamed, the name is rebuilt so that a suffix-style name
            // follows the new prefix.
            if (referedObject == Action)
            {
                RefreshName();
            }
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
        {
            // Imported objects rebuild their name at the start of the refresh.
            if (reason == RefreshReason.ImportedObject)
            {
                RefreshName();
            }
            // When setting both properties, insert a flag so that the actual name calculation is done after both properties are set
            if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
            {
                // When CustomName or CustomNameIsSuffix changed, the name is rebuilt with
                // settingNameCacheProperties raised, so the new name is not split straight back.
                // The flag's earlier value is restored rather than false, so an outer caller that
                // had raised it keeps it.
                var settingNameCacheProperties = this.settingNameCacheProperties;
                this.settingNameCacheProperties = true;
                RefreshName();
                this.settingNameCacheProperties = settingNameCacheProperties;
            }
            if (wasSet(ActionPropertyMetadata))
            {
                if (Action != null)
                {
                    // A newly bound action renames the timer to the action's base name only when
                    // the timer has a plain name that is empty or a default name. Otherwise the
                    // name is rebuilt, which changes only suffix-style names.
                    if (!CustomNameIsSuffix && (CustomName.IsEmpty() || IsDefaultName(CustomName)))
                    {
                        SetName(Action.GetBaseNameForCalculatedName(this));
                    }
                    else
                    {
                        RefreshName();
                    }
                }
                else
                {
                    // With the action cleared, the current name is frozen as a plain CustomName,
                    // so it no longer depends on a prefix. settingName stops these writes from
                    // triggering a rebuild.
                    if (!settingName)
                    {
                        settingName = true;
                        try
                        {
                            CustomNameIsSuffix = false;
                            CustomName = Name;
                        }
                        finally
                        {
                            settingName = false;
                        }
                    }
                }
            }
            if (wasSet(NamePropertyMetadata))
            {
                // A changed name is split back into its cached parts.
                RefreshNameCacheProperties();
            }

            // The base refresh runs after the name handling and before the arguments are
            // resynchronized with the action's parameters.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(ActionPropertyMetadata))
            {
                ArgumentUtils.SynchronizeArguments<IInputParameter>(this);
            }

            // After an import or merge, an unresolved action is resolved where possible. A valid
            // bound action simply drops the previous value. Otherwise the action is looked up from
            // the previous value: on success the previous value is cleared, and on failure the
            // previous value is registered as a named reference so a later rename can rebind it.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (PreviousActionValue != null && !IsZombie)
                {
                    if (Action != null)
                    {
                        if (ActionPropertyDescriptor.IsValid(this, Action))
                        {
                            PreviousActionValue = null;
                        }
                        else
                        {
                            Action = ActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousActionValue);
                            if (Action == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousActionValue);
                            }
                            else
                            {
                                PreviousActionValue = null;
                            }
                        }
                    }
                    else
                    {
                        Action = ActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousActionValue);
                        if (Action == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousActionValue);
                        }
                        else
                        {
                            PreviousActionValue = null;
                        }
                    }
                }
            }

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Finally, after import or merge, the action and folder values are coerced,
                // keeping previous values where the descriptors support them.
                ActionPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion Cache

        #region Folder

        public override AbstractObject CustomViewParent
        {
            get
            {
                return Folder;
            }
        }

        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            // Prefixes the folder's display name with a backslash. For example, folder "Jobs" and
            // a base display name "Cleanup" give "Jobs\Cleanup".
            if (Folder != null)
            {
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            }
            return base.GetDisplayNameUsedInReference(referer);
        }

        #endregion Folder

        #region Name Dependents

        protected override void ForEachNameDependentChildren(Action<AbstractObject> action)
        {
            // Timer actions are visited before the base name-dependent children.
            if (!TimerActions.IsEmpty())
            {
                foreach (var timerAction in TimerActions)
                {
                    action(timerAction);
                }
            }
            base.ForEachNameDependentChildren(action);
        }

        #endregion Name Dependents

        #region Mutators

        #region Properties

        #region Name

        private void SetName(string value, SetReason reason)
        {
            // Blank values are normalized and newlines removed. Clash resolution is applied only
            // to PropertyChanged writes; merge and other reasons store the value unchanged.
            value = StringExtensions.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
            {
                // When the value is changed, we need to avoid any name clash
                // When the value is calculated, the new value is applied as is, without changes
                value = NameClash(this, value);
            }
            // Even an unchanged name re-splits the cached parts, so CustomName stays in step after
            // a prefix change.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // The before-change hook receives the old name through the Name getter,
                        // which may calculate it lazily if _name is still null.
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    Operations.CreateChangeField<Timer, String>(this,
                                                                obj => obj._name,
                                                                (obj, val) => obj._name = val,
                                                                NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // The parts are split before the update is raised, so listeners see CustomName
                    // and the suffix flag matching the new name.
                    RefreshNameCacheProperties();
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            else
            {
                RefreshNameCacheProperties();
            }
        }

        #endregion Name

        private void SetDescription(string value, SetReason reason)
        {
            // Unlike the other text setters, the description keeps its line breaks; they are
            // normalized rather than removed.
            value = StringExtensions.FixEmptyStringAndNormalizeNewLines(value);
            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, String>(this,
                                                                obj => obj._description,
                                                                (obj, val) => obj._description = val,
                                                                DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetAction(IGlobalExecuteActionTarget value, SetReason reason)
        {
            if (_action != value)
            {
                EnterWriteLock();
                try
                {
                    // The old target is kept so its referer entry can be removed after the new
                    // target registers this timer as a referer.
                    var previousReferedObject = _action;
                    Operations.CreateChangeField<Timer, IGlobalExecuteActionTarget>(this,
                                                                                    obj => obj._action,
                                                                                    (obj, val) => obj._action = val,
                                                                                    ActionPropertyDescriptor.PropertyCSharpType);
                    _action = value;
                    if (_action != null)
                    {
                        _action.AsAbstractObject.AddReferer(this);
                    }

                    if (previousReferedObject != null)
                    {
                        previousReferedObject.AsAbstractObject.RemoveReferer(this);
                    }

                    // A reference that was replaced by nothing (and the timer is not a zombie)
                    // leaves a previous value built from the old target. Any non-null action
                    // clears it. A null set for any other reason leaves the previous value as it
                    // was.
                    if (value == null && reason == SetReason.ReferenceReplaced && !IsZombie)
                    {
                        PreviousActionValue = new PreviousValue(this, previousReferedObject);
                    }
                    else if (value != null)
                    {
                        PreviousActionValue = null;
                    }
                    OnPropertyUpdate(ActionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetPreviousActionValue(PreviousValue value, SetReason reason)
        {
            if (_previousActionValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The registration with the owning ESpace follows the field: the old value is
                    // unregistered before the swap and the new value registered after it.
                    if (_previousActionValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousActionValue);
                    }
                    Operations.CreateChangeField<Timer, PreviousValue>(this,
                                                                       obj => obj._previousActionValue,
                                                                       (obj, val) => obj._previousActionValue = val,
                                                                       PreviousActionValuePropertyDescriptor.PropertyCSharpType);
                    _previousActionValue = value;
                    if (_previousActionValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousActionValue);
                    }
                    OnPropertyUpdate(PreviousActionValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetSchedule(string value, SetReason reason)
        {
            // Schedule text is normalized and stripped of newlines before it is compared and
            // stored.
            value = StringExtensions.FixEmptyStringAndRemoveNewLines(value);
            if (_schedule != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, String>(this,
                                                                obj => obj._schedule,
                                                                (obj, val) => obj._schedule = val,
                                                                SchedulePropertyDescriptor.PropertyCSharpType);
                    _schedule = value;
                    OnPropertyUpdate(SchedulePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetTimeout(int? value, SetReason reason)
        {
            // No range check happens here; the minimum of 0 and the mandatory rule are enforced
            // only by ValidateProperties.
            if (_timeout != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, Int32?>(this,
                                                                obj => obj._timeout,
                                                                (obj, val) => obj._timeout = val,
                                                                TimeoutPropertyDescriptor.PropertyCSharpType);
                    _timeout = value;
                    OnPropertyUpdate(TimeoutPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetPriority(BridaNia.Model.Implementation.Enumerations.Priority value, SetReason reason)
        {
            // Priority, IsMultitenant, CustomNameIsSuffix and both dates are value types, so the
            // inequality test compares values and writing the current value again does nothing.
            if (_priority != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, BridaNia.Model.Implementation.Enumerations.Priority>(this,
                                                                obj => obj._priority,
                                                                (obj, val) => obj._priority = val,
                                                                PriorityPropertyDescriptor.PropertyCSharpType);
                    _priority = value;
                    OnPropertyUpdate(PriorityPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetIsMultitenant(BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance value, SetReason reason)
        {
            if (_isMultitenant != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance>(this,
                                                                obj => obj._isMultitenant,
                                                                (obj, val) => obj._isMultitenant = val,
                                                                IsMultitenantPropertyDescriptor.PropertyCSharpType);
                    _isMultitenant = value;
                    OnPropertyUpdate(IsMultitenantPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCustomName(string value, SetReason reason)
        {
            // Changing CustomName only stores it. InnerRefreshState sees the property in wasSet
            // and rebuilds Name.
            value = StringExtensions.FixEmptyStringAndRemoveNewLines(value);
            if (_customName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, String>(this,
                                                                obj => obj._customName,
                                                                (obj, val) => obj._customName = val,
                                                                CustomNamePropertyDescriptor.PropertyCSharpType);
                    _customName = value;
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCustomNameIsSuffix(bool value, SetReason reason)
        {
            if (_customNameIsSuffix != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, Boolean>(this,
                                                                obj => obj._customNameIsSuffix,
                                                                (obj, val) => obj._customNameIsSuffix = val,
                                                                CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                    _customNameIsSuffix = value;
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCreatedBy(string value, SetReason reason)
        {
            // Like the other audit strings, CreatedBy is normalized and stripped of newlines
            // before comparison.
            value = StringExtensions.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, String>(this,
                                                                obj => obj._createdBy,
                                                                (obj, val) => obj._createdBy = val,
                                                                CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringExtensions.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, String>(this,
                                                                obj => obj._lastModifiedBy,
                                                                (obj, val) => obj._lastModifiedBy = val,
                                                                LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, DateTime>(this,
                                                                obj => obj._lastModifiedDate,
                                                                (obj, val) => obj._lastModifiedDate = val,
                                                                LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringExtensions.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, String>(this,
                                                                obj => obj._lastMergedBy,
                                                                (obj, val) => obj._lastMergedBy = val,
                                                                LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<Timer, DateTime>(this,
                                                                obj => obj._lastMergedDate,
                                                                (obj, val) => obj._lastMergedDate = val,
                                                                LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (_folder != value)
            {
                EnterWriteLock();
                try
                {
                    // Only user edits are validated, and ValidateFolderChange may replace the
                    // value through ref. This check runs after the inequality test, so it applies
                    // only when the requested folder differs from the current one.
                    if (reason == SetReason.PropertyChanged)
                    {
                        ValidateFolderChange(ref value);
                    }

                    var previousReferedObject = _folder;
                    Operations.CreateChangeField<Timer, AbstractModelFolder>(this,
                                                                obj => obj._folder,
                                                                (obj, val) => obj._folder = val,
                                                                FolderPropertyDescriptor.PropertyCSharpType);
                    // Folder referer bookkeeping matches SetAction's: the new folder gains this
                    // timer as a referer before the old folder loses it.
                    _folder = value;
                    if (_folder != null)
                    {
                        _folder.AddReferer(this);
                    }

                    if (previousReferedObject != null)
                    {
                        previousReferedObject.RemoveReferer(this);
                    }

                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion Properties

        #endregion Mutators

        #region Model Features

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Static and built once for all timers. It adds wrappers for the child
                // collections: Arguments right after Action, TimerActions and Metadata at the end.
                // PreviousActionValue is not included.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>()
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        ActionPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
                        SchedulePropertyDescriptor,
                        TimeoutPropertyDescriptor,
                        PriorityPropertyDescriptor,
                        IsMultitenantPropertyDescriptor,
                        CustomNamePropertyDescriptor,
                        CustomNameIsSuffixPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        FolderPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.TimerActions, "TimerActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The combined list is built under a lock on the Timer type. inheritedProperties
                // is created empty here, so the result is the specific list reordered by
                // CustomizePropertiesOrder. It is built once and shared by every instance.
                lock (typeof(Timer))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);

                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            // Called when a metadata is updated that affects context but not necessarily the
            // object in which it is defined.
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // A name change invalidates the compilation-interface hashes of the timer's direct
            // action-signature children, such as the WakeTimer.
            if (metadata == NamePropertyMetadata)
            {
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // The ElementsMetadata feature counts as used when any metadata child's kind has no
            // model feature, or has a different one.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        public override void OnAfterInit()
        {
            base.OnAfterInit();

            // The child is created with this timer as parent, and the constructed object itself is
            // not kept. Only the public and model-API constructors call OnAfterInit, so loaded or
            // merged timers get their WakeTimer from their data.
            new TimerActions.WakeTimer(this);  // Always have a WakeTimer action added
        }

        #endregion Model Features

        #region Validations

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // Only an explicit Yes is reported, in an editable timer of an isolated module. Unset
            // is not reported here, even when the ESpace is multi-tenant.
            if (!IsReadOnly && OwnerESpace.IsInIsolated && IsMultitenant == BooleanWithInheritance.Yes)
            {
                addMessage(new VerifyMessage(this, IsMultitenantPropertyDescriptor, VerifyMessageId.IsolatedModuleCannotUseMultitenant,
                    IsMultitenantPropertyDescriptor.DisplayName, IsMultitenantPropertyDescriptor.GetStringRepresentation(this, IsMultitenant, false)));
            }
        }

        #endregion Validations

        #region Usage

        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);
            // The condition is the same as EffectiveIsMultitenant: an explicit Yes, or Unset in a
            // multi-tenant ESpace, counts as using the MultiTenant feature.
            if(IsMultitenant == BooleanWithInheritance.Yes ||
               (IsMultitenant == BooleanWithInheritance.Unset && OwnerESpace.IsMultitenant))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.MultiTenant, IsMultitenantPropertyDescriptor);
            }
        }

        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            // The multi-tenant property is shown when the feature can be used in the module's
            // server. Otherwise it is shown only while the timer is effectively multi-tenant, so a
            // value in use stays editable.
            if (prop == IsMultitenantPropertyDescriptor)
            {
                // If Multitenant is feature is enable, Timers must show the property to user.
                if (ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServer(ServiceStudio.ModelFeatures.ModelFeatures.MultiTenant, OwnerESpace))
                {
                    return true;
                }
                // If multitenant is set to true, only hide it if is not used in scope anymore (ex: if is in a table.
                if (IsMultitenant == BooleanWithInheritance.Yes ||
                    (IsMultitenant == BooleanWithInheritance.Unset && OwnerESpace.IsMultitenant))

                {
                    return true;
                }
                return false;
            }
            else return base.PropertyIsUserVisible(prop);
        }

        #endregion Usage
        #endregion Model

        #region API

        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            // Invalidates the top-level scope caches of the whole owning ESpace rather than of
            // individual referers.
            OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
        }

        public override string GetNameUsedInReference(AbstractObject referer)
        {
            // References use the "Timers." prefix. For example, a timer named "Cleanup" is
            // referenced as "Timers.Cleanup".
            return "Timers." + Name;
        }

        public bool IsIndeedWatchable
        {
            get
            {
                return true;
            }
        }

        public bool EffectiveIsMultitenant
        {
            get
            {
                // Unset follows the owning ESpace; otherwise only Yes gives true. So No, or any
                // other value, gives false.
                return IsMultitenant == BooleanWithInheritance.Unset ? OwnerESpace.IsMultitenant : IsMultitenant == BooleanWithInheritance.Yes;
            }
        }

        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // Timers are left out of scope in screen and client-side contexts, besides whatever
            // the base excludes.
            return context.IsInsideScreenOrClientSideContext() || base.ExcludeFromScope(context, propertyInEdition);
        }
        #endregion API
    }
}
