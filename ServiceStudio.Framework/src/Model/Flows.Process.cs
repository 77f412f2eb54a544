/*
 * Implements the process flow: a flow with scope whose explicit interface members expose its own
 * properties, parameters, nodes and callbacks as the external model API and signature interfaces,
 * mostly as direct pass-throughs or filtered views. It also keeps an optional synthetic process
 * entity in step with the process. When the entity is exposed, RefreshState creates it with four
 * fixed attributes plus one attribute per input parameter, renames it with the process and mirrors
 * its Public flag, and updates to the entity collection remove or reorder attributes to match the
 * inputs. As an event consumer it keeps a mandatory event-generated input at index 0. Process
 * actions are resynchronized after initialization and whenever a child moves, and the cached icon
 * is reset when the image property changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NameClashing;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        [XmlSerializeElement]
        [Index(CollectionIndex.Processes)]
        public sealed partial class Process : AbstractFlowWithScope, BridaNia.Model.Processes.IProcess,
            ServiceStudio.Model.Interfaces.IProcess, IEventConsumer
        {
            /// <summary>
            /// Built on the first read of LaunchOn by the ?? assignment and stored here, so later
            /// reads return the same trigger wrapper for this process.
            /// </summary>
            private API.V1.ProcessTrigger launchOnWrapper;
            private Icon icon; // cached effective icon (see GetEffectiveIcon)
            /// <summary>
            /// Fixed local key passed every time RefreshImplicitEventInput has to create the
            /// event-generated input.
            /// </summary>
            private const LocalKeyValue ImplicitEventInputKey = (LocalKeyValue) 364;

            IProcessTrigger BridaNia.Model.Processes.IProcess.LaunchOn
            {
                get { return launchOnWrapper ?? (launchOnWrapper = new API.V1.ProcessTrigger(this)); }
            }

            #region IFlow

            /// <summary>
            /// The IFlow members below forward straight to the process's own properties, and their
            /// setters write through to them.
            /// </summary>
            String BridaNia.Model.IFlow.CreatedBy
            {
                get { return CreatedBy; }
                set { CreatedBy = value; }
            }

            String BridaNia.Model.IFlow.Description
            {
                get { return Description; }
                set { Description = value; }
            }

            String BridaNia.Model.IFlow.LastMergedBy
            {
                get { return LastMergedBy; }
                set { LastMergedBy = value; }
            }

            DateTime BridaNia.Model.IFlow.LastMergedDate
            {
                get { return LastMergedDate; }
                set { LastMergedDate = value; }
            }

            String BridaNia.Model.IFlow.LastModifiedBy
            {
                get { return LastModifiedBy; }
                set { LastModifiedBy = value; }
            }

            DateTime BridaNia.Model.IFlow.LastModifiedDate
            {
                get { return LastModifiedDate; }
                set { LastModifiedDate = value; }
            }

            IEnumerable<string> BridaNia.Model.IFlow.TextResourcesIds
            {
                get { return GetTextResourcesIds(); }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlow.Metadata
            {
                get
                {
                    // A fresh wrapper is built on every read. It receives a delegate that returns
                    // Metadata, not the collection itself, and an identity conversion c => c.
                    return
                        new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlow.TextResources
            {
                get
                {
                    // When TextResources is null the result is an empty sequence, never null.
                    return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IFlow.CreateMetadata<T>(String name, string managedBy)
            {
                // The metadata is created with this process as its owner and a null key.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture,
                String id, String value)
            {
                // Converts the enumeration culture to a CultureInfo, then calls the instance
                // overload that takes one.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlow.SetTranslationBehavior(String id,
                BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region IProcess API

            IExpression BridaNia.Model.Processes.IProcess.Detail
            {
                // The API's Detail is the process's inbox detail expression.
                get { return InboxDetail; }
            }

            void BridaNia.Model.Processes.IProcess.SetDetail(String value)
            {
                SetInboxDetail(value);
            }

            bool BridaNia.Model.Processes.IProcess.ExposeProcessEntity
            {
                get { return ExposeEntity; }
                set { ExposeEntity = value; }
            }

            BridaNia.Model.IFolder BridaNia.Model.Processes.IProcess.Folder
            {
                get { return (BridaNia.Model.IFolder) Folder; }
                // The setter converts the incoming folder with TryCast to AbstractModelFolder and
                // passes "Folder" as the property name. The getter just casts back.
                set { Folder = API.V1.ModelExtensions.TryCast<AbstractModelFolder>(this, value, "Folder"); }
            }

            byte[] BridaNia.Model.Processes.IProcess.Icon
            {
                // The API's Icon maps to the raw Image bytes, not to the cached Icon property
                // further down.
                get { return Image; }
                set { Image = value; }
            }

            String BridaNia.Model.Processes.IProcess.Label
            {
                get { return Label; }
                set { Label = value; }
            }

            bool BridaNia.Model.Processes.IProcess.Public
            {
                get { return Public; }
                set { Public = value; }
            }

            ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Processes.IProcess.InputParameters
            {
                get
                {
                    // Same pattern as Metadata: a new wrapper on each read, given a delegate for
                    // InputParameters.
                    return new SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.ProcessInput>(
                        () => InputParameters, c => c);
                }
            }

            IEnumerable<IProcessNode> BridaNia.Model.Processes.IProcess.Nodes
            {
                // Only nodes that implement IProcessNode are exposed; any other entries in Nodes
                // are filtered out.
                get { return Nodes.OfType<IProcessNode>(); }
            }

            ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Processes.IProcess.OutputParameters
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IOutputParameter, Variables.ProcessOutput>(
                        () => OutputParameters, c => c);
                }
            }

            ICallback BridaNia.Model.Processes.IProcess.OnActivityClose
            {
                // Each callback getter returns the first callback of its concrete type, or null
                // when none exists. If several of one type exist, only the first is visible
                // through these getters.
                get { return ProcessCallbacks.OfType<OnActivityClose>().FirstOrDefault(); }
            }

            ICallback BridaNia.Model.Processes.IProcess.OnActivityOpen
            {
                get { return ProcessCallbacks.OfType<OnActivityOpen>().FirstOrDefault(); }
            }

            ICallback BridaNia.Model.Processes.IProcess.OnActivityReady
            {
                get { return ProcessCallbacks.OfType<OnActivityReady>().FirstOrDefault(); }
            }

            ICallback BridaNia.Model.Processes.IProcess.OnActivitySkip
            {
                get { return ProcessCallbacks.OfType<OnActivitySkip>().FirstOrDefault(); }
            }

            ICallback BridaNia.Model.Processes.IProcess.OnActivityStart
            {
                get { return ProcessCallbacks.OfType<OnActivityStart>().FirstOrDefault(); }
            }

            ICallback BridaNia.Model.Processes.IProcess.OnProcessStart
            {
                get { return ProcessCallbacks.OfType<OnProcessStart>().FirstOrDefault(); }
            }

            IEnumerable<BridaNia.Model.Types.IRecordType> BridaNia.Model.Processes.IProcess.ProcessEntities
            {
                get { return ProcessEntities.OfType<BridaNia.Model.Types.IRecordType>(); }
            }

            BridaNia.Model.IInputParameter BridaNia.Model.Processes.IProcess.CreateInputParameter(String name,
                BridaNia.Model.IKey key)
            {
                // ToObjectKey converts the API key into a model key. The new input is constructed
                // with this process as its owner.
                return new Variables.ProcessInput(this, ToObjectKey(key), name);
            }

            T BridaNia.Model.Processes.IProcess.CreateNode<T>(String name, BridaNia.Model.IKey key)
            {
                // Nodes created through the API are placed by AtDefaultPosition before being
                // returned.
                return ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            }

            ICallback BridaNia.Model.Processes.IProcess.CreateOnActivityClose()
            {
                // Each Create callback method constructs a new instance owned by this process
                // instead of returning an existing one.
                return new OnActivityClose(this);
            }

            ICallback BridaNia.Model.Processes.IProcess.CreateOnActivityOpen()
            {
                return new OnActivityOpen(this);
            }

            ICallback BridaNia.Model.Processes.IProcess.CreateOnActivityReady()
            {
                return new OnActivityReady(this);
            }

            ICallback BridaNia.Model.Processes.IProcess.CreateOnActivitySkip()
            {
                return new OnActivitySkip(this);
            }

            ICallback BridaNia.Model.Processes.IProcess.CreateOnActivityStart()
            {
                return new OnActivityStart(this);
            }

            ICallback BridaNia.Model.Processes.IProcess.CreateOnProcessStart()
            {
                return new OnProcessStart(this);
            }

            BridaNia.Model.IOutputParameter BridaNia.Model.Processes.IProcess.CreateOutputParameter(String name,
                BridaNia.Model.IKey key)
            {
                return new Variables.ProcessOutput(this, ToObjectKey(key), name);
            }

            #endregion

            #region IProcessSignature

            /// <summary>
            /// The signature members below are read-only views of the same properties that the
            /// IFlow and IProcess members expose.
            /// </summary>
            string BridaNia.Model.Processes.IProcessSignature.CreatedBy
            {
                get { return CreatedBy; }
            }

            string BridaNia.Model.Processes.IProcessSignature.Description
            {
                get { return Description; }
            }

            bool BridaNia.Model.Processes.IProcessSignature.ExposeProcessEntity
            {
                get { return ExposeEntity; }
            }

            BridaNia.Model.IFolderSignature BridaNia.Model.Processes.IProcessSignature.Folder
            {
                get { return Folder; }
            }

            byte[] BridaNia.Model.Processes.IProcessSignature.Icon
            {
                get { return Image; }
            }

            string BridaNia.Model.Processes.IProcessSignature.Label
            {
                get { return Label; }
            }

            string BridaNia.Model.Processes.IProcessSignature.LastMergedBy
            {
                get { return LastMergedBy; }
            }

            DateTime BridaNia.Model.Processes.IProcessSignature.LastMergedDate
            {
                get { return LastMergedDate; }
            }

            string BridaNia.Model.Processes.IProcessSignature.LastModifiedBy
            {
                get { return LastModifiedBy; }
            }

            DateTime BridaNia.Model.Processes.IProcessSignature.LastModifiedDate
            {
                get { return LastModifiedDate; }
            }

            IEnumerable<BridaNia.Model.IInputParameterSignature>
                BridaNia.Model.Processes.IProcessSignature.InputParameters
            {
                // OfType skips elements that do not implement the signature interface instead of
                // throwing. The Cast used in the Interfaces.IProcess views further down throws on
                // such an element.
                get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); }
            }

            IEnumerable<BridaNia.Model.IOutputParameterSignature>
                BridaNia.Model.Processes.IProcessSignature.OutputParameters
            {
                get { return OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>(); }
            }

            IActionSignature BridaNia.Model.Processes.IProcessSignature.LaunchProcessAction
            {
                // The launch action is the first LaunchProcess among ProcessActions, or null if
                // there is none. That list is kept current by RefreshProcessActions.
                get { return ProcessActions.OfType<ProcessActions.LaunchProcess>().FirstOrDefault(); }
            }

            #endregion

            #region IFlowSignature

            string BridaNia.Model.IFlowSignature.Name
            {
                get { return Name; }
                // Writes go through SetName rather than assigning the Name property directly.
                set { SetName(value); }
            }

            #endregion

            #region Abstract Members

            public override AbstractNodeKind GetStandardStartNodeKind()
            {
                // Processes begin at the Start activity kind and end at the End activity kind.
                // Both are taken from shared singleton kind instances.
                return ProcessNodes.AbstractProcessActivityKind<ProcessNodes.Start.Kind>.Instance;
            }

            public override AbstractNodeKind GetStandardTerminalNodeKind()
            {
                return ProcessNodes.AbstractProcessActivityKind<ProcessNodes.End.Kind>.Instance;
            }

            /// <summary>
            /// Adds two process checks after the base ones. An event provider is valid only if it
            /// both exposes process events and allows event triggers; failing either adds
            /// InvalidProcessEntity with the process and provider names. A missing InboxDetail is
            /// reported only when there is no provider or the provider's GetLabel returns null. So
            /// a process with no detail passes if its provider has a label.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                if (EventProvider != null)
                {
                    if (!EventProvider.ExposeProcessEvents || !EventProvider.AllowEventTriggers)
                    {
                        addMessage(new VerifyMessage(this, EventProviderPropertyDescriptor,
                            VerifyMessageId.InvalidProcessEntity, new[]{DisplayName, EventProvider.Name}));
                    }
                }

                if (InboxDetail == null)
                {
                    if (EventProvider == null || EventProvider.GetLabel() == null)
                    {
                        addMessage(new VerifyMessage(this, InboxDetailPropertyDescriptor,
                            VerifyMessageId.ProcessMissingInboxDetail, new[] {DisplayName}));
                    }
                }
            }

            IEnumerable<Variables.AbstractProcessInput> ServiceStudio.Model.Interfaces.IProcess.InputParameters
            {
                // Cast throws if an element is not an AbstractProcessInput, where OfType would
                // silently skip it.
                get { return InputParameters.Cast<Variables.AbstractProcessInput>(); }
            }

            IEnumerable<Variables.AbstractProcessOutput> ServiceStudio.Model.Interfaces.IProcess.OutputParameters
            {
                get { return OutputParameters.Cast<Variables.AbstractProcessOutput>(); }
            }

            #endregion

            #region Additional Methods

            [Obsolete("Just a method to alert us that we need to implement this, when a model element that causes this to happen appears in the beta releases", false)]
            public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                return;
            }

            public override void OnAfterInit()
            {
                base.OnAfterInit();
                // Synchronizes process actions once initialization has finished, so the action
                // list matches the process from the start.
                RefreshProcessActions();
            }

            /// <summary>
            /// The first four attributes of the first process entity are the fixed ones, so input i
            /// belongs at attribute index i + 4. For example, with inputs A, B and attributes [4
            /// fixed, B, A], step i = 0 sees B at index 4 and moves A there; step i = 1 then finds
            /// B already in place. Slots past the end of the attribute list are skipped. First
            /// throws if no attribute has the input's name, or if there is no process entity.
            /// </summary>
            public void ReorderEntityAttributes()
            {
                for (int inputIndex = 0; inputIndex < InputParameters.Count; inputIndex++)
                {
                    // checks if the input parameter is in the right place in the auto generated entity, if it is not, re-order it.
                    if ((ProcessEntities.First().Attributes.Count > (inputIndex + 4)) &&
                        (InputParameters[inputIndex].Name != ProcessEntities.First().Attributes[inputIndex + 4].Name))
                    {
                        ProcessEntities.First()
                            .Attributes
                            .First(att => att.Name == InputParameters[inputIndex].Name)
                            .MoveToNewAbsoluteIndex(inputIndex + 4);
                    }
                }
            }

            public void RemoveUnusedEntityAttributes()
            {
                // Collects every attribute of the first entity that is neither a fixed name from
                // ProcessInputHandler nor the name of some input parameter. Deletion happens in a
                // second loop, so the attribute collection is not modified while it is being
                // enumerated.
                var attributesToDelete = new List<EntityAttribute>();
                foreach (EntityAttribute att in ProcessEntities.First()
                    .Attributes.Where(att => !AutoRegistryType<ProcessInputHandler>.Instance
                        .GetFixedProcessEntityAttributeNames().Contains(att.Name)))
                {
                    if (InputParameters.FirstOrDefault(inp => inp.Name == att.Name) == null)
                    {
                        attributesToDelete.Add(att);
                    }
                }

                foreach (EntityAttribute att in attributesToDelete)
                {
                    att.Delete();
                }
            }

            private void SynchronizeEntityAttributes()
            {
                // Acts only when the attribute count differs from four plus the number of inputs.
                // A count that matches is treated as in sync, without comparing names.
                if (ProcessEntities.First().Attributes.Count != 4 + InputParameters.Count)
                {
                    // Ensure an attribute for each input parameter.
                    foreach (Variables.ProcessInput inputParameter in InputParameters)
                    {
                        inputParameter.GetSyntheticEntityAttribute();
                    }

                    // Runs after the per-input step, so attributes left over from removed inputs
                    // are deleted last.
                    RemoveUnusedEntityAttributes();
                }
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // The steps below are independent checks on wasSet, so one refresh can run several
                // of them in order.
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(EventProviderPropertyMetadata))
                {
                    // Start nodes are redrawn when the event provider changes.
                    ModelExtensions.GetDirectChildrenOfType<ProcessNodes.Start>(this).Apply(
                        start => { start.ForceViewRefresh(); });
                }

                if (wasSet(NamePropertyMetadata) && ExposeEntity && ProcessEntities.Count > 0)
                {
                    // Renaming the process renames the exposed entity to "Process_" plus the new
                    // name; a process named Order gives Process_Order.
                    ProcessEntities.First().SetName("Process_" + Name);
                }

                if (wasSet(PublicPropertyMetadata) && ExposeEntity && ProcessEntities.Count > 0)
                {
                    // The entity's Public flag is written only when it differs from the process's
                    // flag.
                    if (Public && !ProcessEntities.First().Public)
                    {
                        ProcessEntities.First().Public = true;
                    }
                    else if (!Public && ProcessEntities.First().Public)
                    {
                        ProcessEntities.First().Public = false;
                    }
                }

                if (wasSet(ExposeEntityPropertyMetadata))
                {
                    if (ExposeEntity)
                    {
                        if (ProcessEntities.Count == 0)
                        {
                            // When this flag is checked we know this flow was deserialized.
                            // Add missing auto generated entities because they were not serialized if flag was unchecked.
                            SyntheticEntity entity = new SyntheticEntity(this, "Process_" + Name, false) {Public = Public};
                            // The identifier attribute Process_Id gets the ProcessId type resolved
                            // in the owning module, with delete rule Ignore.
                            var attribute = new EntityAttribute(entity, "Process_Id")
                            {
                                Type = (AbstractDatabaseType) ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ProcessId,
                                    OwnerESpace),
                                DeleteRule = BridaNia.Model.Implementation.Enumerations.DeleteRule.Ignore
                            };
                            entity.Identifier = attribute;
                            var labelAttribute = new EntityAttribute(entity, "Label")
                            {
                                Type = OwnerESpace.GetTextType()
                            };
                            // The Label attribute is text with length 200. The Is_Suspended and
                            // Created attributes below are boolean and date-time.
                            labelAttribute.SetLength("200");
                            var isSuspendedAttribute = new EntityAttribute(entity, "Is_Suspended")
                            {
                                Type = OwnerESpace.GetBooleanType()
                            };
                            var createdAttribute = new EntityAttribute(entity, "Created")
                            {
                                Type = OwnerESpace.GetDateTimeType()
                            };
                            // These four attributes are the fixed slots that
                            // ReorderEntityAttributes offsets by 4. With two inputs the count is
                            // 4, not 6, so each input's attribute is ensured; with no inputs 4
                            // equals 4 and nothing more happens.
                            SynchronizeEntityAttributes();
                        }
                    }
                    else
                    {
                        // Process Entity should be hidden
                        if (!ExposeEntity)
                        {
                            if (ProcessEntities.Count > 0)
                            {
                                // Hiding deletes only the first entry in ProcessEntities.
                                ProcessEntities.First().Delete();
                            }
                        }
                    }
                }

                if (wasSet(PublicPropertyMetadata))
                {
                    // When Public changes, the cached verification of public human activities,
                    // wait activities and conditional starts is cleared. Only direct children are
                    // affected, and their verification is then recomputed against the new value.
                    ModelExtensions.GetDirectChildrenOfType<ProcessNodes.HumanActivity>(this).Where(act => act.Public)
                        .Apply(act => { act.InvalidateSelfVerifyCache(); });
                    ModelExtensions.GetDirectChildrenOfType<ProcessNodes.WaitActivity>(this).Where(act => act.Public)
                        .Apply(act => { act.InvalidateSelfVerifyCache(); });
                    ModelExtensions.GetDirectChildrenOfType<ProcessNodes.ConditionalStart>(this).Where(act => act.Public)
                        .Apply(act => { act.InvalidateSelfVerifyCache(); });
                }
            }

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);
                // Entity upkeep runs only for changes to the ProcessEntities collection while the
                // entity is exposed and present. A deletion removes unmatched attributes, and a
                // move reorders them.
                if (collection.Index == CollectionIndex.ProcessEntities && ExposeEntity &&
                    !ProcessEntities.IsEmpty())
                {
                    if (reason == UpdateReason.ChildDeleted)
                    {
                        RemoveUnusedEntityAttributes();
                    }
                    else if (reason == UpdateReason.ChildMoved)
                    {
                        ReorderEntityAttributes();
                    }
                }
                // Separately, a child move in any collection resynchronizes process actions.
                if (reason == UpdateReason.ChildMoved)
                {
                    RefreshProcessActions();
                }
            }

            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
            {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);
                // Only a rename of a referenced Entity redraws Start nodes. Other referenced
                // objects get just the base handling.
                if (referedObject is Entity)
                {
                    ModelExtensions.GetDirectChildrenOfType<ProcessNodes.Start>(this).Apply(
                        start => { start.ForceViewRefresh(); });
                }
            }

            public void RefreshProcessActions()
            {
                // Called after initialization and after child moves. The synchronization logic
                // itself lives in AbstractProcessAction.
                AbstractProcessAction.SynchronizeProcessActions(this);
            }

            #endregion

            #region Event provider

            public IEnumerable<BridaNia.Model.Implementation.Enumerations.Trigger> AllowedEventTriggers
            {
                // Only the Online trigger is allowed, returned as a one-element sequence.
                get { return BridaNia.Model.Implementation.Enumerations.Trigger.Online.ToEnumerable(); }
            }

            public void RefreshImplicitEventInput()
            {
                // SingleOrDefault gives null when no input is event-generated and throws if
                // several are.
                Variables.ProcessInput eventVariable =
                    InputParameters.SingleOrDefault(input => input.IsEventGenerated);

                // SynchronizeEventVariable receives the current event input, a factory and a type
                // setter. The factory makes a mandatory input with the fixed implicit key and
                // moves it to index 0, which ReorderEntityAttributes maps to attribute index 4.
                // The setter assigns the type through a cast to ProcessInput.
                this.SynchronizeEventVariable(eventVariable, name =>
                {
                    Variables.ProcessInput parameter =
                        Variables.ProcessInput.CreateProcessInput(this, ImplicitEventInputKey, name);
                    parameter.IsMandatory = true;
                    parameter.MoveToNewAbsoluteIndex(0);
                    return parameter;
                }, (variable, type) => ((Variables.ProcessInput) variable).Type = type);
            }

            private AbstractType GetProcessIdType(AbstractObject context)
            {
                // Resolves the ProcessId type against the owning module. In the static overload
                // the result depends only on the module passed in.
                return GetProcessIdType(context, OwnerESpace);
            }

            public static AbstractType GetProcessIdType(AbstractObject context, ESpace eSpace)
            {
                return ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ProcessId, eSpace);
            }

            bool IEventConsumer.RequiresImplicitEventInput
            {
                // Always true, so this process always requests an implicit event input.
                get { return true; }
            }

            #endregion

            #region IObjectWithCustomizableIcon Members

            public override Icon Icon
            {
                // The cache field is passed by ref, so GetEffectiveIcon can read and update it,
                // starting from base.Icon.
                get { return this.GetEffectiveIcon(base.Icon, ref icon); }
            }

            #endregion

            protected override void ForEachNameUsedInReferenceDependentChildren(Action<AbstractObject> action)
            {
                base.ForEachNameUsedInReferenceDependentChildren(action);
                // Besides the base children, every activity element action anywhere below the
                // process is passed to action, not just direct children.
                ModelExtensions.GetAllChildrenOfType<AbstractActivityElementAction>(this)
                    .Apply(obj => action(obj));
            }

            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                base.CustomizePropertiesOrder(properties);
                // Places the event provider property before Label, after the base ordering has
                // been applied.
                properties.MoveBefore(EventProviderPropertyDescriptor, LabelPropertyDescriptor);
            }

            /// <summary>
            /// Customize the children shown on the UI.
            /// </summary>
            /// <param name="groupByOwner">Indicates if we want a single folder or a grouping by owner folder</param>
            /// <param name="folderName">Name of the folder that should contain return the children (only for grouped by owner)</param>
            public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context)
            {
                // Only the Database folder shows children, namely the process entities. Any other
                // folder name gives none, and groupByOwner and context do not affect the result.
                if (folderName == "Database")
                {
                    return ProcessEntities;
                }

                return Enumerable.Empty<AbstractObject>();
            }

            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
            {
                base.InnerOnPropertyUpdate(metadata);

                if (metadata == ImagePropertyMetadata)
                {
                    // Resetting the cache when Image changes keeps the Icon getter from returning
                    // a value built from the old image.
                    this.icon = Model.Icon.Empty;
                }
            }

            internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.AddModelFeaturesUsages(addUsage);
                // Records Public as a strong-dependency usage when needed. PropertyIsReadOnly then
                // consults such dependencies.
                this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
            }

            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                // A property is read-only if either the strong-dependency check or the base rule
                // says so.
                return prop.IsReadOnlyInPropertiesWithStrongDependencies(this) || base.PropertyIsReadOnly(prop);
            }

            #region Stuff you should never need to mess with

            public sealed override AbstractFlowWithScopeKind AbstractFlowWithScopeKind
            {
                // Returns the shared singleton kind for this flow type.
                get { return Flows.AbstractFlowWithScopeKind<Kind>.Instance; }
            }

            #endregion
        }
    }
}
