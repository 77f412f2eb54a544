/*
 * Gathers the base model object's default hooks and flags, merge helpers, model lock entry points
 * and a few helpers. Subclasses override the hooks for copying, reference refactoring,
 * find/replace, import fixes and model feature usage; the defaults do nothing or return neutral
 * values. Every lock method forwards to the owning ESpace. The write lock and exclusive operation
 * calls are skipped while IsLoading is true, but the ESpace lock pair is never skipped and picks
 * its mechanism from a feature flag. The static constructor creates the shared Logger and the set
 * of types an ESpace element selector may ask for, before any other use of the type.
 */
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.Observability;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Concurrency;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelEvents;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.ModelFeatures.ModelFeatures;
using FeaturesProvider = ServiceStudio.Common.FeatureManagement.FeaturesProvider;

namespace ServiceStudio.Model
{

    public abstract partial class AbstractObject : BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IComparable, ServiceStudio.Framework.Recorder.IRecordable, ILoggable, IObjectWithProxyForTelemetry, IObjectCommandTarget
    {
        /// <summary>
        /// The default has no type-specific descriptors. A new empty list is built on each read, so
        /// a caller can add to the result without touching shared state.
        /// </summary>
        protected virtual List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get { return Enumerable.Empty<IPropertyDescriptor>().ToList(); }
        }

        /// <summary>
        /// Single throws unless exactly one ChildrenWrapperPropertyDescriptor in PropertyCollection
        /// has this index. A caller must pass the index of a child collection that this object's
        /// PropertyCollection wraps once.
        /// </summary>
        protected IPropertyDescriptor GetChildPropertyDescriptor(CollectionIndex collectionIndex)
        {
            return PropertyCollection.OfType<ChildrenWrapperPropertyDescriptor>().Single(p => p.CollectionIndex == collectionIndex);
        }

        #region Import/Export/IXmlSerializable

        /// <summary>
        /// The default only hands this object to ModelEventsHandler.FixOnImport. The importer and
        /// the import target are not read at this level.
        /// </summary>
        internal virtual void FixOnImport(Importer importer, IImportTarget target)
        {
            ModelEventsHandler.FixOnImport(this);
        }

        #endregion

        #region ICopyableObject and ICopyTarget

        /// <summary>
        /// Any object may be copied by default; overrides can return false to keep a kind out of
        /// copy operations.
        /// </summary>
        public virtual bool CanBeCopied()
        {
            return true;
        }

        #endregion

        #region AbstractObject: Refactoring methods

        /// <summary>
        /// A no-op by default: a base object holds no references for a refactoring to swap from
        /// previousObject to newObject.
        /// </summary>
        public virtual void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
        }

        /// <summary>
        /// A no-op by default; overrides drop their own references to previousObject.
        /// </summary>
        public virtual void CleanupReferences(AbstractObject previousObject)
        {
        }

        //This function returns a list of objects that it refers only in RuntimeBehavior.
        //It is not the list of the references that an object might have.
        //ReferedObjects is a common function to all objects. It should only
        //be used when any object might need to have its references checked.
        public virtual IEnumerable<AbstractObject> ReferedObjects { get { yield break; } }

        /// <summary>
        /// The property argument is not examined here, so every property gets null.
        /// </summary>
        public virtual string GetStringRepresentationOverrideForProperty(PropertyDescriptor property)
        {
            // most of the objects do not have references to override. Only the ones that support FindReplace should override this one for their own properties
            return null;
        }

        #endregion

        #region Merge Methods

        /// <summary>
        /// Acts only for anonymous types and anonymous structure attributes, and only while
        /// MergeStep is not NotMerging. It registers this object in the parent's match tree through
        /// Match.Create, with null as the first argument. The parent must already be set at that
        /// point, because its MatchTree is read without a null check.
        /// </summary>
        private void HandleNewObjectDuringMerge()
        {
            if (this is IAnonymousType || this is AnonymousStructureAttribute)
            {
                if (MergeStep != MergeStep.NotMerging)
                {
                    var tree = parent.MatchTree;
                    Match.Create(null, tree, this);
                }
            }
        }

        /// <summary>
        /// The folder is passed by ref and cleared when its tree folder display name differs from
        /// the folder this object's kind maps to. For example, if the kind maps to one folder name
        /// and the given folder shows another, the caller gets null back. A null folder is left as
        /// it is.
        /// </summary>
        protected void ValidateFolderChange(ref AbstractModelFolder folder)
        {
            if (folder != null)
            {
                var folderName = AbstractObjectKind.GetESpaceTreeFolderForObject(this);
                if (folder.ESpaceTreeFolder.DisplayName() != folderName)
                {
                    folder = null;
                }
            }
        }

        /// <summary>
        /// The default lets the object's kind build the new instance for the target ESpace under
        /// the given key.
        /// </summary>
        internal virtual AbstractObject CreateInstanceOnMerge(ESpace targetOwnerESpace, ObjectKey key)
        {
            return AbstractObjectKind.CreateInstanceOnMerge(targetOwnerESpace, key);
        }

        #endregion

        /// <summary>
        /// A lazy iterator: Expressions is read, and each expression fetched by its metadata Index,
        /// only as the caller enumerates. ParsedExpression values are yielded directly.
        /// AbstractObjectExpression values are flattened by yielding everything their own
        /// GetParsedExpressions returns, which recurses through nested expressions. Any other
        /// expression type, including null, is skipped.
        /// </summary>
        public virtual IEnumerable<ParsedExpression> GetParsedExpressions()
        {
            var expressions = from expMetadata in Expressions select GetExpression(expMetadata.Index);
            foreach (var expression in expressions)
            {
                if (expression is ParsedExpression parsedExpression)
                {
                    yield return parsedExpression;
                }
                else if (expression is AbstractObjectExpression abstractObjectExpression)
                {
                    var children = abstractObjectExpression.GetParsedExpressions();
                    foreach (var childParsedExpression in children)
                    {
                        yield return childParsedExpression;
                    }
                }
            }
        }

        /// <summary>
        /// A no-op by default; overrides react to a single changed property.
        /// </summary>
        public virtual void OnPropertyChanged(IProperty changedProperty)
        {
        }

        /// <summary>
        /// Each predicate narrows a match on an entity interface by EntityKind: SERVER, STATIC or
        /// CLIENT. Both the signature and the full interface form are listed for each kind. Each
        /// predicate casts its argument to its key type, so passing an object that lacks that
        /// interface throws InvalidCastException.
        /// </summary>
        private static readonly Dictionary<Type, Predicate<IObjectSignature>> GetAllDescendantsOfTypeAdditionalRestrictions = new Dictionary<Type, Predicate<IObjectSignature>>
        {
            { typeof(BridaNia.Model.Data.IServerEntitySignature), o => ((BridaNia.Model.Data.IServerEntitySignature)o).EntityKind == BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.SERVER },
            { typeof(BridaNia.Model.Data.IServerEntity), o => ((BridaNia.Model.Data.IServerEntity)o).EntityKind == BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.SERVER },
            { typeof(BridaNia.Model.Data.IStaticEntitySignature), o => ((BridaNia.Model.Data.IStaticEntitySignature)o).EntityKind == BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.STATIC },
            { typeof(BridaNia.Model.Data.IStaticEntity), o => ((BridaNia.Model.Data.IStaticEntity)o).EntityKind == BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.STATIC },
            { typeof(BridaNia.Model.Data.IClientEntitySignature), o => ((BridaNia.Model.Data.IClientEntitySignature)o).EntityKind == BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.CLIENT },
            { typeof(BridaNia.Model.Data.IClientEntity), o => ((BridaNia.Model.Data.IClientEntity)o).EntityKind == BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.CLIENT }
        };

        #region Model Feature Usage

        /// <summary>
        /// Reports usages in a fixed order. First comes the kind's own model feature, with a null
        /// descriptor because it belongs to the object as a whole. Next comes the attachment
        /// feature when this object's type property refers to the system Attachment structure. Last
        /// come any usages a subclass adds in InnerAddModelFeaturesUsages.
        /// </summary>
        internal virtual void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            // Kinds with no model feature report nothing in this step.
            var modelFeature = AbstractObjectKind.ModelFeature;
            if (modelFeature != null)
            {
                addUsage(modelFeature, null);
            }

            // Check if the object defines a name for a type object embedded within it
            if (this is IObjectWithTypeProperty typedObject
                && typedObject.Type != null
                && !(this is AnonymousStructureAttribute)
                && !(this is ListType)
                && UsesSystemStructure(typedObject.Type, FixedKeys.Attachment))
            {
                // The usage is tied to the type property descriptor, so it points at the property
                // that brings in the attachment structure. Anonymous structure attributes and list
                // types are excluded by the condition above.
                addUsage(ReactiveEmailAttachments, typedObject.TypePropertyDescriptor.AsPropertyDescriptor);
            }

            InnerAddModelFeaturesUsages(addUsage);
        }

        /// <summary>
        /// Searches the type recursively for the given system structure key. Null gives false, and
        /// a direct key match gives true. A list is checked through its element type, so a list of
        /// attachments matches Attachment: the ListType step passes ElementType, whose key is
        /// equal. An anonymous structure matches when any attribute type matches. Any other type
        /// gives false.
        /// </summary>
        protected static bool UsesSystemStructure(AbstractType type, ObjectKey systemStructureKey)
        {
            if (type == null)
            {
                return false;
            }

            if (type.Key == systemStructureKey)
            {
                return true;
            }

            if (type is ListType listType)
            {
                return UsesSystemStructure(listType.ElementType, systemStructureKey);
            }

            if (type is AnonymousStructure anonymousStructure && anonymousStructure.GetAttributes().Any(attr => UsesSystemStructure(attr.AttributeType, systemStructureKey)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A no-op by default; subclasses report their extra usages through addUsage.
        /// </summary>
        protected virtual void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
        }

        #endregion

        /// <summary>
        /// The default defers to the collection's ExcludeFromSignature flag.
        /// </summary>
        public virtual bool ExcludeFromReference(CollectionMetadata collection)
        {
            return collection.ExcludeFromSignature;
        }

        #region ILoggable

        /// <summary>
        /// For example, an object named "A" yields (FullName: '&lt;runtime type&gt;'
        /// DisplayName:'…' Name:'A' Key:'…'), with each value quoted as shown.
        /// </summary>
        public string ToLogInfo()
        {
            return $"(FullName: '{GetType().FullName}' DisplayName:'{DisplayName}' Name:'{Name}' Key:'{Key}')";
        }

        #endregion

        #region ModelLocks

        /// <summary>
        /// Created once in the static constructor and shared by every subclass.
        /// </summary>
        protected static readonly Logger Logger;

        /// <summary>
        /// The types that an ESpace element selector may ask for (see CheckIfTypeIsInTypesForESpaceElementSelector).
        /// </summary>
        public static readonly HashSet<Type> TypesForESpaceElementSelector;

        /// <summary>
        /// Runs once, before the first use of AbstractObject. A HashSet&lt;Type&gt; matches by
        /// exact Type, so a derived type is found only if it is listed itself; entries listed twice
        /// collapse to one.
        /// </summary>
        static AbstractObject()
        {
            Logger = new Logger("30159110-c7d7-59e1-9022-0166c8349297", Runtime.Instance);
            TypesForESpaceElementSelector = new HashSet<Type>
            {
                typeof(AbstractNode), typeof(AbstractStructure), typeof(AbstractStructureAttribute), typeof(AbstractEntityIndex), typeof(AbstractEntityIndexAttribute),
                typeof(AbstractRole), typeof(EntityIdentifierType), typeof(AbstractAttribute), typeof(Nodes.WebEntry), typeof(Nodes.WebExternalSite),
                typeof(NRNodes.WebExternalSite), typeof(AbstractElementActionSignature), typeof(AbstractReferenceAction), typeof(WebReferenceMethod), typeof(AbstractWidget),
                typeof(Interfaces.ITopLevelReferenceableElement), typeof(Interfaces.IReferenceableElement), typeof(Interfaces.ITopLevelReferenceElement), typeof(Interfaces.IReferenceElement),
                typeof(Interfaces.ITopLevelReferenceElementParent), typeof(Interfaces.IObjectWithCalculatedName), typeof(Interfaces.IObjectWithWritableName), typeof(Interfaces.IObjectWithWritableLabel),
                typeof(Interfaces.IWatchable), typeof(Interfaces.IInputParameter), typeof(Interfaces.IInputParametersProvider), typeof(Interfaces.IInputParametersConsumer), typeof(Argument),
                typeof(Interfaces.IReferenceParameter), typeof(Interfaces.IReferenceParametersProvider), typeof(Interfaces.IReferenceParametersConsumer), typeof(ReferenceParameterArgument),
                typeof(Interfaces.IInputOrOutputParameter), typeof(Interfaces.ICustomEvent), typeof(Interfaces.ICustomEventsProvider), typeof(Interfaces.ICustomEventsConsumer), typeof(CustomEventHandler),
                typeof(Variables.AbstractOutputParameter), typeof(AbstractType), typeof(WebWidgets.AbstractWebBlockInstance), typeof(WebWidgets.WebBlockInstance), typeof(Interfaces.IWebBlockInstanceWidget),
                typeof(Interfaces.IServerWebBlockInstanceWidget), typeof(Nodes.WebBlock), typeof(NRNodes.WebBlock), typeof(Entity), typeof(MetaEntity), typeof(Interfaces.IIntermediateObject),
                typeof(Interfaces.IReferedByName), typeof(Interfaces.IIntermediateObjectWithCommands), typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent), typeof(WebWidgets.AbstractSubmitWidget),
                typeof(SMSPattern), typeof(Nodes.WebDestination), typeof(Nodes.SMSDestination), typeof(Nodes.AbstractExecuteAction), typeof(ScriptNodes.ExecuteScriptAction), typeof(Interfaces.IScreenFlow),
                typeof(Interfaces.IUserVisibleReferenceElement), typeof(Variables.SyntheticInputParameter), typeof(Interfaces.IHtmlElementWidget), typeof(Flows.AbstractProcessCallback),
                typeof(Flows.AbstractActivityCallback), typeof(Flows.AbstractActivityAction), typeof(AbstractProcessAction), typeof(AbstractActivityElementAction), typeof(Interfaces.INodeWithPermissions),
                typeof(AbstractEntity), typeof(AbstractNamedRecord), typeof(AbstractException), typeof(Nodes.AbstractQuery), typeof(Nodes.SimpleQuery), typeof(Nodes.AdvancedQuery), typeof(Nodes.Outcome),
                typeof(Nodes.AbstractGoToDestinationNode), typeof(Nodes.End), typeof(Nodes.Start), typeof(Nodes.If), typeof(Nodes.Assign), typeof(ProcessNodes.HumanActivity), typeof(ProcessNodes.WaitActivity),
                typeof(ProcessNodes.ConditionalStart), typeof(ProcessNodes.Start), typeof(ProcessNodes.AbstractNamedProcessActivity), typeof(AbstractReferenceableEntity), typeof(Links.Navigation),
                typeof(AbstractVariable), typeof(WebWidgets.AbstractReferenceWebBlockInstance), typeof(WebWidgets.ReferencePlaceholder), typeof(WebWidgets.ReferenceImage), typeof(NRWebWidgets.ReferenceCustomWidget),
                typeof(ReferenceWebFlow), typeof(WebWidgets.EditRecord), typeof(WebWidgets.ShowRecord), typeof(WebWidgets.ListRecords), typeof(WebWidgets.TableRecords), typeof(WebWidgets.ComboBox),
                typeof(WebWidgets.ListBox), typeof(WebWidgets.Image), typeof(Interfaces.ICompositeWidget), typeof(Interfaces.IObjectWithDestinationProperty), typeof(Variables.AbstractQueryParameter),
                typeof(Nodes.ErrorHandler), typeof(Nodes.DiagramEntity), typeof(Links.Relationship), typeof(Variables.AbstractGlobalVariable), typeof(Interfaces.IIfWidget), typeof(WebWidgets.Input),
                typeof(WebReferenceStructure), typeof(Interfaces.IDownloadAndOpenTarget), typeof(Interfaces.IObjectWithDefaultValue), typeof(Nodes.AjaxRefresh), typeof(Variables.AbstractInputParameter),
                typeof(Variables.ReferenceSerializableInputParameter), typeof(TutorialWidgets.SubTasksContainer), typeof(TutorialWidgets.SubTask), typeof(TutorialWidgets.List),
                typeof(TutorialWidgets.HighlightContainer), typeof(ScriptNodes.Validate), typeof(ScriptNodes.Pointer), typeof(ScriptNodes.Task), typeof(ScriptNodes.ExecuteTutorialBlock),
                typeof(AbstractStyleSheet), typeof(WebStyleSheet), typeof(ExtendedProperty), typeof(Interfaces.INodeWithFlowInNameUsedInReference), typeof(AbstractImage), typeof(AbstractTheme),
                typeof(Nodes.AbstractWebContentNode), typeof(Nodes.AbstractWebInteractiveContentNode), typeof(Nodes.AbstractSMSContentNode), typeof(NRNodes.AbstractWebContentNode),
                typeof(NRNodes.AbstractWebInteractiveContentNode), typeof(ReferenceTheme), typeof(Nodes.RecordListToExcel), typeof(Nodes.ExcelToRecordList), typeof(WebWidgets.Button),
                typeof(WebWidgets.InlineExpression), typeof(Interfaces.IInlineExpressionWidget), typeof(WebWidgets.AbstractSingleRecordTable), typeof(WebWidgets.Container), typeof(Nodes.RefreshQuery),
                typeof(WebWidgets.Link), typeof(WebWidgets.InputFilename), typeof(Interfaces.IWidgetWithVariables), typeof(Interfaces.IObjectWithLicensedCache), typeof(Interfaces.ITestableObject),
                typeof(TestNodes.DataAssert), typeof(TestNodes.ExecuteQuery), typeof(Nodes.Comment), typeof(Flows.AbstractUserAction), typeof(AbstractEntityAttribute), typeof(Nodes.WebScreen),
                typeof(NRNodes.WebScreen), typeof(Nodes.WaitForMessage), typeof(Nodes.QueueInteractiveSMS), typeof(Nodes.SMSScreen), typeof(Flows.AbstractScreenActionFlow), typeof(Flows.AbstractPreparationFlow),
                typeof(Nodes.Download), typeof(Interfaces.IObjectWithTypeProperty), typeof(TestFlows.AbstractTestCase), typeof(Interfaces.IObjectWithChangeTracking), typeof(WebWidgets.Placeholder),
                typeof(Interfaces.IPlaceholderWidget), typeof(Flows.WebScreenAction), typeof(NRFlows.ClientScreenActionFlow), typeof(ReferenceWebBlock), typeof(ScriptFlows.AbstractTutorial),
                typeof(Nodes.ForEach), typeof(WebReferenceStructureAttribute), typeof(Variables.WebReferenceGenericInputParameter), typeof(Interfaces.IObjectWithPropertiesReferedByName),
                typeof(AbstractQueryRecord), typeof(Interfaces.IObjectWithInheritedIsMultitenant), typeof(Interfaces.IValidationWidget), typeof(Interfaces.WebWidgetInterfaces.IAbstractTable),
                typeof(Nodes.AbstractDataSet), typeof(Nodes.DataSet), typeof(NRNodes.TriggerEvent), typeof(AbstractRecord), typeof(Interfaces.IRecordCompositeWidget), typeof(Interfaces.IRecordListCompositeWidget),
                typeof(Nodes.QueueBulkSMS), typeof(Interfaces.IObjectThatMayContainJavaScript), typeof(CustomProperty), typeof(Interfaces.ICustomObject), typeof(AttributeSort), typeof(Filter),
                typeof(DataSetOperations.AddSource), typeof(JoinCondition), typeof(WebWidgets.CustomWidget), typeof(Assignment), typeof(Interfaces.ITypeSuggestionsProvider), typeof(AttributeReference),
                typeof(Interfaces.IObjectWithTypeConversions), typeof(Interfaces.IReferableWidget), typeof(NRNodes.JavascriptNode), typeof(NREvents.AbstractClientSideEvent), typeof(ExtendedEvent),
                typeof(Interfaces.IWidget), typeof(NRWebWidgets.CustomWidget), typeof(Interfaces.ITreeElementWithTypeHierarchyRoot), typeof(Script), typeof(ReferenceAction),
                typeof(Variables.ReferenceGenericInputParameter), typeof(Variables.ReferenceGenericOutputParameter), typeof(ReferenceClientAction), typeof(ReferenceEntityIndex), typeof(Nodes.RaiseError),
                typeof(NRNodes.WebScreenDataSet), typeof(NRFlows.AbstractClientActionFlow), typeof(Nodes.JSONSerialize), typeof(Nodes.JSONDeserialize), typeof(AbstractResource), typeof(Interfaces.IAction),
                typeof(Flows.AbstractSystemAction), typeof(NREvents.AbstractLifecycleEvent), typeof(AbstractReferenceWebBlock), typeof(Nodes.Switch), typeof(ReferenceStructure),
                typeof(NewRuntime.ReferenceWebBlock), typeof(Interfaces.IWebBlock), typeof(Interfaces.IRecordType), typeof(NRFlows.DataScreenActionFlow), typeof(Interfaces.IObjectWithMetadata),
                typeof(Interfaces.ISignatureVisibleReferenceElement), typeof(Interfaces.IParameter), typeof(ReferenceImage), typeof(ReferenceResource), typeof(NewRuntime.AbstractTheme),
                typeof(Interfaces.IWebDestinationWithUrl), typeof(Interfaces.IExceptionHandler), typeof(AbstractConstantDBType), typeof(AbstractSerializableType), typeof(AbstractDatabaseType),
                typeof(Variables.SiteProperty), typeof(Variables.SessionVariable), typeof(AbstractURLSerializableType), typeof(MetaEntityAttribute), typeof(ReferenceEntity), typeof(ReferenceEntityAttribute),
                typeof(EntityAttribute), typeof(CustomEntityAttribute), typeof(Reference), typeof(Timer), typeof(Interfaces.IGlobalExecuteActionTarget), typeof(Role), typeof(SimpleQueryRecord),
                typeof(Variables.SimpleQueryParameter), typeof(Interfaces.ITableOperation), typeof(Interfaces.IDataSourceAttribute), typeof(Interfaces.IDataSource), typeof(DataSource), typeof(Locale),
                typeof(AbstractScript), typeof(Interfaces.ISMSDestination), typeof(Flows.Process), typeof(Interfaces.IDestination), typeof(Links.Condition), typeof(Interfaces.IExecutableWebDestinationWithNoOutputs),
                typeof(Interfaces.IViewDataSourceWithDataFetchStatus), typeof(Nodes.ApplicationPhone), typeof(Interfaces.ISMSDestinationWithUrl), typeof(Interfaces.IWebDestination), typeof(Links.Named),
                typeof(Interfaces.IExecuteActionTarget), typeof(Nodes.EmailScreen), typeof(Nodes.InteractiveSMS), typeof(Interfaces.IUserRaisableException), typeof(Interfaces.IAjaxRefreshTarget),
                typeof(Interfaces.IRefreshQueryTarget), typeof(ListType), typeof(WebBlockCustomEvent), typeof(NRNodes.EmailScreen), typeof(Interfaces.IWebScreen), typeof(Interfaces.IProcess),
                typeof(Interfaces.IExecutableWebDestination), typeof(Interfaces.IClientSideDestination), typeof(Interfaces.IServerPlaceholderWidget), typeof(Interfaces.IServerWebBlock),
                typeof(Interfaces.IClientPlaceholderWidget), typeof(Interfaces.IClientWebBlock), typeof(Interfaces.IExecuteScriptActionTarget), typeof(ScriptFlows.TutorialBlock), typeof(Flows.WebFlow),
                typeof(Flows.ServerFlowExceptionHandlingFlow), typeof(ReferenceFlowExceptionHandlingFlow), typeof(Interfaces.INonStubTestableAction), typeof(Variables.JSInputParameter),
                typeof(Variables.JSOutputParameter), typeof(Variables.ActivityOutput), typeof(Variables.ProcessInput), typeof(Variables.AdvancedQueryParameter), typeof(LocalizedImage),
                typeof(Flows.WebServiceMethod), typeof(Flows.AbstractCustomActionFlow), typeof(Flows.OnSkip), typeof(NRFlows.WebFlow), typeof(AbstractActionSignature), typeof(Nodes.AbstractContentNode),
                typeof(NRNodes.AbstractContentNode), typeof(ProcessNodes.AbstractProcessActivity), typeof(NewRuntime.ReferenceWebScreen), typeof(WebWidgetEvents.OnNotify)
            };
        }

        /// <summary>
        /// True only while the combined loading-or-importing flag is set and the importing flag is
        /// not. For example, with both flags true, IsLoading is false, so an import still takes the
        /// locks below. The setter writes only the combined flag.
        /// </summary>
        internal bool IsLoading {
            get => isLoadingOrImporting && !isImporting;
            // The eSpace loader marks the whole load with this (on at the start, off at the end).
            set => isLoadingOrImporting = value;
        }

        /// <summary>
        /// Unlike the lock methods below, this one is not skipped while loading. The feature flag
        /// is read again on each call: the new mechanism enters the ESpace's exclusive operation,
        /// and the other path enters the ModelObjectLockUtils lock with the "ESpace" name.
        /// </summary>
        internal void EnterLockESpace()
        {
            if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
            {
                OwnerESpace.EnterExclusiveOperation();
            }
            else
            {
                ModelObjectLockUtils.Enter(OwnerESpace, "ESpace");
            }
        }

        /// <summary>
        /// Releases whatever EnterLockESpace took, choosing the path from the same feature flag.
        /// </summary>
        internal void ExitLockESpace()
        {
            if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
            {
                OwnerESpace.ExitExclusiveOperation();
            }
            else
            {
                ModelObjectLockUtils.Exit(OwnerESpace, "ESpace");
            }
        }

        /// <summary>
        /// Skipped while loading. ExitWriteLock skips under the same test, so an Enter/Exit pair
        /// stays balanced only if IsLoading has the same value at both calls.
        /// </summary>
        internal virtual void EnterWriteLock()
        {
            if (!IsLoading)
            {
                OwnerESpace.EnterWriteLock();
            }
        }

        /// <summary>
        /// Releases the owning ESpace's write lock, except while loading, matching EnterWriteLock.
        /// </summary>
        internal virtual void ExitWriteLock()
        {
            if (!IsLoading)
            {
                OwnerESpace.ExitWriteLock();
            }
        }

        /// <summary>
        /// Skipped while loading; otherwise the call goes straight to the owning ESpace.
        /// </summary>
        internal virtual void EnterExclusiveOperation()
        {
            if (!IsLoading)
            {
                OwnerESpace.EnterExclusiveOperation();
            }
        }

        /// <summary>
        /// While loading, it reports success without acquiring anything. A caller that then calls
        /// ExitExclusiveOperation is still balanced, because that call is skipped under the same
        /// condition.
        /// </summary>
        internal virtual bool TryEnterExclusiveOperation()
        {
            if (IsLoading)
            {
                return true;
            }
            else
            {
                return OwnerESpace.TryEnterExclusiveOperation();
            }
        }

        /// <summary>
        /// Pairs with EnterExclusiveOperation or a successful TryEnterExclusiveOperation. It is
        /// skipped while loading.
        /// </summary>
        internal virtual void ExitExclusiveOperation()
        {
            if (!IsLoading)
            {
                OwnerESpace.ExitExclusiveOperation();
            }
        }

        #endregion

        /// <summary>
        /// Copies the child collection into an array inside an exclusive operation on the ESpace's
        /// collection iteration lock, then wraps that array as read-only. Later changes to the
        /// collection do not show in the result. A child that is not a TChild makes Cast throw
        /// InvalidCastException while the copy is being made.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<TChild> SafeGetChildCollection<TChild>(CollectionIndex collectionIndex)
            where TChild : Interfaces.IObject
        {
            return Array.AsReadOnly(OwnerESpace.ScopeModelCollectionIterationLock.DoExclusiveOperation(() => GetChildCollection(collectionIndex).AsAbstractObjectEnumerable.Cast<TChild>().ToArray()));
        }

        /// <summary>
        /// The default reports this object itself; overrides can substitute another object for
        /// telemetry.
        /// </summary>
        public virtual AbstractObject GetProxyObjectForTelemetry()
        {
            return this;
        }

        /// <summary>
        /// Built as the kind's tag name and the key joined by a colon.
        /// </summary>
        public string IdForTelemetry => $"{AbstractObjectKind.TagName}:{Key}";

        #region Convenience Properties

        /// <summary>
        /// The default comes from the object's kind.
        /// </summary>
        public virtual bool IsShownInESpaceDiffTree => AbstractObjectKind.IsShownInESpaceDiffTree;

        /// <summary>
        /// The object must be both writable and user visible to be deleted by the user.
        /// </summary>
        public virtual bool CanBeUserDeleted { get { return !IsReadOnly && IsUserVisible; } }

        /// <summary>
        /// Read-only when the kind is a system object, or when the parent is read-only. Since the
        /// parent's IsReadOnly checks its own parent in turn, a read-only ancestor makes every
        /// descendant read-only; a null parent counts as not read-only.
        /// </summary>
        public virtual bool IsReadOnly { get { return AbstractObjectKind.IsSystemObject || parent?.IsReadOnly == true; } }

        public virtual bool SkipValidation
        {
            get
            {
                // The checks short-circuit in order: system kind, parent asking its children to
                // skip, a skip-validation branch, then a disabled ancestor node.
                return AbstractObjectKind.IsSystemObject ||
                       parent?.SkipChildrenValidation == true ||
                       IsInsideSkipValidationBranch() ||
                       this.IsChildOfDisabledNode();
            }
        }

        /// <summary>
        /// The default matches SkipValidation, so through the parent check above, a skipped object
        /// also makes its direct children skip.
        /// </summary>
        public virtual bool SkipChildrenValidation
        {
            get { return this.SkipValidation; }
        }

        public virtual bool IsUserVisible { get { return true; } }

        /// <summary>
        /// Delegates to InnerIsUserVisibleInMerge.
        /// </summary>
        public virtual bool IsUserVisibleInMerge => InnerIsUserVisibleInMerge;

        /// <summary>
        /// A merge unit is either shown in the ESpace tree or a top-level reference element.
        /// </summary>
        public virtual bool IsMergeUnit => AbstractObjectKind.IsShownInESpaceTree || this is ITopLevelReferenceElement;

        /// <summary>
        /// Excluded when the owning collection is excluded from signatures or when the kind is
        /// stateless.
        /// </summary>
        public virtual bool ExcludeFromSignature => CollectionMetadata.ExcludeFromSignature || AbstractObjectKind.IsStatelessObject;

        /// <summary>
        /// Follows ExcludeFromSignature unless an override says otherwise.
        /// </summary>
        public virtual bool ExcludeFromCompatibilitySignature => ExcludeFromSignature;

        public virtual bool SkipNameClashing
        {
            get { return false; }
        }

        public virtual bool Requires1CP
        {
            get { return false; }
        }

        public virtual bool IsStackElement
        {
            get { return false; }
        }

        public virtual bool IgnoreCanMoveCheck
        {
            get { return false; }
        }
        /// <summary>
        /// Find applies only to user-visible objects whose kind is not a system object; by default
        /// replace is allowed wherever find is.
        /// </summary>
        public virtual bool SupportsFind => IsUserVisible && !AbstractObjectKind.IsSystemObject;
        public virtual bool SupportsReplace => SupportsFind;

        /// <summary>
        /// Static accessors to the private _textResources field, shared by all instances instead of
        /// being built per object.
        /// </summary>
        private static readonly Func<AbstractObject, TextResources> _textResourcesGetter = obj => obj._textResources;
        private static readonly Action<AbstractObject, TextResources> _textResourcesSetter = (obj, val) => obj._textResources = val;
        /// <summary>
        /// Metadata for the TextResources collection index, built once. Its many flags are
        /// positional constructor arguments, so their order must match the CollectionMetadata
        /// constructor.
        /// </summary>
        public static readonly CollectionMetadata TextResourcesCollectionMetadata = new CollectionMetadata(CollectionIndex.TextResources, null, false, false, false, true, false, false, false, null, "All", false, typeof(TextResources.Kind),
                                                                                                            false, false, false, false, false, false, false, true, false, false);

        public virtual int TextResourcesMaxLength => 0;

        /// <summary>
        /// The default is null: no aggregator scope entry.
        /// </summary>
        public virtual string ParentAggregatorScopeEntry => null;

        /// <summary>
        /// Inherited up the parent chain; an object with no parent is not a meta object.
        /// </summary>
        public virtual bool IsMetaObject => parent?.IsMetaObject == true;

        #endregion

        /// <summary>
        /// Forwards to the owning ESpace, so referers are rebuilt for the whole ESpace, not just
        /// this object.
        /// </summary>
        private void RebuildOwnerESpaceReferers() { OwnerESpace.RebuildReferers(); }

        /// <summary>
        /// Resolves the referer's compound key relative to this object through CompoundKeyResolver.
        /// </summary>
        private AbstractObject ResolveReferer(CompoundKey refererCompoundKey) { return CompoundKeyResolver.GetObject(refererCompoundKey, this); }
    }
}
