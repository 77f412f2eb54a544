/*
 * Models a data action flow that belongs to an interactive content node. Each flow holds a
 * nullable server request timeout, a fetch mode, a sequence of output parameters, one OnAfterFetch
 * event and a collection of view data dependencies. Public constructors build default children
 * under the write lock. Binary undo serialization and XML load/save move the same fields and child
 * collections in a fixed order, and merge copies the two plain properties from a matched foreign
 * flow. Verification checks that outputs are set and that enclosing blocks refresh the flow, while
 * collection changes recompute data dependencies and invalidate scope caches.
 */
namespace ServiceStudio.Model
{
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.UI.Mobile;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
    using WebBlock = ServiceStudio.Model.NRNodes.WebBlock;
    using static ServiceStudio.Model.Nodes;
    using static ServiceStudio.Model.NRNodes;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    public static partial class NRFlows
    {
        public sealed partial class DataScreenActionFlow : NRFlows.AbstractServerScreenActionFlow, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.Mobile.IDataAction, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IRefreshQueryTarget, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus, ServiceStudio.Model.Interfaces.IViewDataSource, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IServerAPIWithSignature, ServiceStudio.Model.Interfaces.IObjectWithOnAfterFetch, IViewDataSourceWithDependencies
        {
            /// <summary>
            /// Static caches of property descriptors shared by every instance; each is built on its
            /// first access and then returned unchanged.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Returns the dependency collection no matter which dependency is passed in, since
            /// that collection is the only one holding this child type.
            /// </summary>
            ISSCollection<ViewDataSourceDependency> IParent<ViewDataSourceDependency>.GetChildCollection(ViewDataSourceDependency child)
            {
                return ViewDataDependencies;
            }

            /// <summary>
            /// Maps a child kind to the metadata of the collection that stores it. Output
            /// parameters, OnAfterFetch and view data dependencies are handled here, and any other
            /// kind falls through to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == Variables.GenericOutputParameter.Kind.Instance)
                {
                    return OutputParametersCollectionMetadata;
                }

                if (kind == NREvents.OnAfterFetch.Kind.Instance)
                {
                    return OnAfterFetchCollectionMetadata;
                }

                if (kind == ViewDataSourceDependency.Kind.Instance)
                {
                    return ViewDataDependenciesCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #region Properties
            /// <summary>
            /// These static delegates read and write the backing fields directly, without going
            /// through the Timeout and Fetch property setters.
            /// </summary>
            static readonly Func<NRFlows.DataScreenActionFlow, int?> _timeoutGetter = obj => obj._timeout;
            static readonly Action<NRFlows.DataScreenActionFlow, int?> _timeoutSetter = (NRFlows.DataScreenActionFlow obj, int? val) => { obj._timeout = val; };
            static readonly Func<NRFlows.DataScreenActionFlow, BridaNia.Model.Implementation.Enumerations.DataSourceFetch> _fetchGetter = obj => obj._fetch;
            static readonly Action<NRFlows.DataScreenActionFlow, BridaNia.Model.Implementation.Enumerations.DataSourceFetch> _fetchSetter = (NRFlows.DataScreenActionFlow obj, BridaNia.Model.Implementation.Enumerations.DataSourceFetch val) => { obj._fetch = val; };

            /// <summary>
            /// Fetch mode a flow starts with and that the Fetch descriptor reports as its default.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.DataSourceFetch FetchDefaultValue
            {
                get
                {
                    return BridaNia.Model.Implementation.Enumerations.DataSourceFetch.AtStart;
                }
            }

            /// <summary>
            /// Metadata key for Timeout, used by the binary and XML serialization checks, by merge
            /// skipping and by property update events.
            /// </summary>
            public static readonly PropertyMetadata TimeoutPropertyMetadata = new PropertyMetadata
            (
                "Timeout",
                "Timeout",
                false,
                string.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );

            /// <summary>
            /// Editor descriptor for Timeout, shown as "Server Request Timeout". Its default-value
            /// lambda returns null, and GetStringRepresentationOverrideForProperty displays a null
            /// timeout as the module default.
            /// </summary>
            public static readonly NullableIntegerPropertyDescriptor<NRFlows.DataScreenActionFlow> TimeoutPropertyDescriptor = new NullableIntegerPropertyDescriptor<NRFlows.DataScreenActionFlow>(
                info: new PropertyDescriptorInfo(
                    PropertyType.Integer,
                    name: "Timeout",
                    "Server Request Timeout",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    true,
                    false,
                    (obj) => { return null; },
                    null
                    
                ),
                o => TimeoutPropertyMetadata,
                obj => obj.Timeout,
                (NRFlows.DataScreenActionFlow obj, int? val) => { obj.Timeout = val; }
            );
            /// <summary>
            /// Metadata key for Fetch. It carries the literal "DataSourceFetch.AtStart", the same
            /// member that FetchDefaultValue returns, where the Timeout metadata carries an empty
            /// string.
            /// </summary>
            public static readonly PropertyMetadata FetchPropertyMetadata = new PropertyMetadata
            (
                "Fetch",
                "Fetch",
                false,
                "DataSourceFetch.AtStart",
                true,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );

            /// <summary>
            /// Editor descriptor for Fetch. The default lambda casts the object to this flow type
            /// and reads FetchDefaultValue. The descriptor is tied to the ScreenDataDependencies
            /// model feature, which InnerAddModelFeaturesUsages also reports.
            /// </summary>
            public static readonly EnumPropertyDescriptor<NRFlows.DataScreenActionFlow, BridaNia.Model.Implementation.Enumerations.DataSourceFetch> FetchPropertyDescriptor = new EnumPropertyDescriptor<NRFlows.DataScreenActionFlow, BridaNia.Model.Implementation.Enumerations.DataSourceFetch>(
                info: new PropertyDescriptorInfo(
                    PropertyType.Enumeration,
                    name: "Fetch",
                    "Fetch",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (obj) => { return ((NRFlows.DataScreenActionFlow)obj).FetchDefaultValue; },
                    ModelFeatures.ScreenDataDependencies
                    
                ),
                o => FetchPropertyMetadata,
                obj => obj.Fetch,
                (NRFlows.DataScreenActionFlow obj, BridaNia.Model.Implementation.Enumerations.DataSourceFetch val) => { obj.Fetch = val; }
            );
            /// <summary>
            /// Assigns FetchDefaultValue only when Fetch currently equals AtStart, and leaves any
            /// other fetch mode unchanged.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Fetch == BridaNia.Model.Implementation.Enumerations.DataSourceFetch.AtStart)
                {
                    Fetch = FetchDefaultValue;
                }
            }

            #endregion	

            #region Constructor & OnAfterInit Methods
            /// <summary>
            /// Convenience constructor for a content node parent. It casts the node to the parent
            /// interface and forwards to the main constructor.
            /// </summary>
            public DataScreenActionFlow(NRNodes.AbstractWebInteractiveContentNode parent, string name) :
                this((IParent<NRFlows.DataScreenActionFlow>)parent, name)
            {
            }

            /// <summary>
            /// Creates one output parameter with a null name and this flow as its parent. The
            /// instance is not kept in a local variable.
            /// </summary>
            private void ExtraOnAfterInit()
            {
                new Variables.GenericOutputParameter(this, name: null);
            }

            /// <summary>
            /// Order matters here: base initialization runs first, then the OnAfterFetch event is
            /// created, then the default output parameter. A new flow therefore starts with one
            /// event and one output.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                new NREvents.OnAfterFetch(this);
                ExtraOnAfterInit();
            }

            #endregion

            #region Setup the root object
            /// <summary>
            /// Collections start empty before the write lock is taken, so the initialization steps
            /// never see null collections. The try/finally releases the lock even if OnAfterInit
            /// throws.
            /// </summary>
            public DataScreenActionFlow(IParent<DataScreenActionFlow> parent, string name) : base(parent.AsAbstractObject, name)
            {
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                _viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Same sequence as the public constructor, but with an explicit object key supplied by
            /// the caller.
            /// </summary>
            [ModelAPIConstructor]
            internal DataScreenActionFlow(IParent<DataScreenActionFlow> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                _viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor. It sets empty collections but runs neither default values nor
            /// OnAfterInit, so no OnAfterFetch event or output parameter is created.
            /// </summary>
            private DataScreenActionFlow(BridaNia.ObjectKeys.ObjectKey key) :
                base(key)
            {
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                _viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
            }

            #endregion

            #region Serialization
            /// <summary>
            /// Reads the fields in the same order that Serialize writes them: timeout, fetch,
            /// output parameters, OnAfterFetch, dependencies. Changing one side without the other
            /// shifts every later read.
            /// </summary>
            public DataScreenActionFlow(IUndoDeserializer reader) :
                base(reader)
            {
                _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                _viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
                // Collections are set to empty first so that a read yielding null can be detected
                // and replaced just below.
                reader.Read(out _timeout);
                reader.Read(out _fetch);
                reader.Read(out _outputParameters);
                // A null sequence from the reader is replaced with an empty one, so later
                // enumeration of OutputParameters needs no null check.
                if (_outputParameters == null)
                {
                    _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
                }

                // _onAfterFetch is kept exactly as read, with no default; InnerRefreshState
                // recreates a missing event on import or merge.
                reader.Read(out _onAfterFetch);
                reader.Read(out _viewDataDependencies);
                // A null dependency collection is normalized to empty, in the same way as the
                // output parameters.
                if (_viewDataDependencies == null)
                {
                    _viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
                }
            }

            /// <summary>
            /// Base fields are written first, then each property or collection that the writer says
            /// should be serialized, in the order the reader constructor expects.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(TimeoutPropertyMetadata))
                {
                    writer.Write(_timeout);
                }

                if (writer.ShouldSerialize(FetchPropertyMetadata))
                {
                    writer.Write(_fetch);
                }
                if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
                writer.Write(OutputParameters);
                if (writer.ShouldSerialize(OnAfterFetchCollectionMetadata))
                writer.Write(OnAfterFetch);
                if (writer.ShouldSerialize(ViewDataDependenciesCollectionMetadata))
                writer.Write(ViewDataDependencies);
            }

            /// <summary>
            /// Reads Timeout as a nullable integer and Fetch as an enum from the XML attributes,
            /// after the base class loads its own attributes.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _timeout = loader.GetNullableInteger(TimeoutPropertyMetadata);
                _fetch = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DataSourceFetch>(FetchPropertyMetadata);
            }

            /// <summary>
            /// Adds each attribute only when the saver reports it should be saved for this object.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, TimeoutPropertyMetadata))
                {
                    saver.AddAttribute(TimeoutPropertyMetadata, _timeout);
                }

                if (saver.ShouldSave(this, FetchPropertyMetadata))
                {
                    saver.AddAttribute(FetchPropertyMetadata, _fetch);
                }
            }

            /// <summary>
            /// Direct field accessors for the three child collections, bypassing the public
            /// properties in the same way as the timeout and fetch delegates.
            /// </summary>
            static readonly Func<DataScreenActionFlow, ISSSequence<Variables.GenericOutputParameter>> _outputParametersGetter = obj => obj._outputParameters;
            static readonly Action<DataScreenActionFlow, ISSSequence<Variables.GenericOutputParameter>> _outputParametersSetter = (DataScreenActionFlow obj, ISSSequence<Variables.GenericOutputParameter> val) => { obj._outputParameters = val; };
            static readonly Func<DataScreenActionFlow, NREvents.OnAfterFetch> _onAfterFetchGetter = obj => obj._onAfterFetch;
            static readonly Action<DataScreenActionFlow, NREvents.OnAfterFetch> _onAfterFetchSetter = (DataScreenActionFlow obj, NREvents.OnAfterFetch val) => { obj._onAfterFetch = val; };
            static readonly Func<DataScreenActionFlow, ISSCollection<ViewDataSourceDependency>> _viewDataDependenciesGetter = obj => obj._viewDataDependencies;
            static readonly Action<DataScreenActionFlow, ISSCollection<ViewDataSourceDependency>> _viewDataDependenciesSetter = (DataScreenActionFlow obj, ISSCollection<ViewDataSourceDependency> val) => { obj._viewDataDependencies = val; };
            /// <summary>
            /// Collection metadata for output parameters. It is indexed by
            /// CollectionIndex.OutputParameters and restricted to GenericOutputParameter kinds.
            /// </summary>
            public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(
                CollectionIndex.OutputParameters,
                "OutputParameters",
                false,
                false,
                true,
                false,
                true,
                true,
                false,
                null,
                "All",
                false,
                typeof(Variables.GenericOutputParameter.Kind),
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false);
            /// <summary>
            /// Collection metadata for the OnAfterFetch event, which is saved through SaveChild as
            /// a single child rather than a list.
            /// </summary>
            public static readonly CollectionMetadata OnAfterFetchCollectionMetadata = new CollectionMetadata(
                CollectionIndex.OnAfterFetch,
                "OnAfterFetch",
                false,
                false,
                true,
                true,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(NREvents.OnAfterFetch.Kind),
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false);
            /// <summary>
            /// Collection metadata for view data dependencies. It is the only collection of the
            /// three created with a null name.
            /// </summary>
            public static readonly CollectionMetadata ViewDataDependenciesCollectionMetadata = new CollectionMetadata(
                            CollectionIndex.ViewDataDependencies,
                            null,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            null,
                            "All",
                            false,
                            typeof(ViewDataSourceDependency.Kind),
                            false,
                            false,
                            false,
                            false,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false);

            /// <summary>
            /// Loads the children of each collection the loader accepts, after the base class loads
            /// its own children, in the same order SaveChildren writes them.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(OutputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, OutputParametersCollectionMetadata.Index);
                }

                if (loader.ShouldLoad(OnAfterFetchCollectionMetadata))
                {
                    loader.LoadChildren(this, OnAfterFetchCollectionMetadata.Index);
                }

                if (loader.ShouldLoad(ViewDataDependenciesCollectionMetadata))
                {
                    loader.LoadChildren(this, ViewDataDependenciesCollectionMetadata.Index);
                }
            }

            /// <summary>
            /// Saves output parameters as a list with their count, OnAfterFetch as one child, and
            /// the dependencies as a list.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
                }

                if (saver.ShouldSave(this, OnAfterFetchCollectionMetadata))
                {
                    saver.SaveChild(this, OnAfterFetchCollectionMetadata, OnAfterFetch);
                }

                if (saver.ShouldSave(this, ViewDataDependenciesCollectionMetadata))
                {
                    // Dependencies are written in ascending Key order, so the saved order does not
                    // depend on the order of the collection in memory.
                    saver.SaveChildren(this, ViewDataDependenciesCollectionMetadata, ViewDataDependencies.OrderBy(o => o.Key), ViewDataDependencies.Count);
                }
            }

            #endregion

            #region CallEventsForMergedProperties

            /// <summary>
            /// After a merge, raises a property update for Timeout and for Fetch only when the
            /// wasSet callback reports that property as set. For example, a merge that set only
            /// Fetch raises one update, for FetchPropertyMetadata.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(TimeoutPropertyMetadata))
                {
                    OnPropertyUpdate(TimeoutPropertyMetadata);
                }

                if (wasSet(FetchPropertyMetadata))
                {
                    OnPropertyUpdate(FetchPropertyMetadata);
                }
            }

            #endregion

            #region Merge

            /// <summary>
            /// Copies Timeout and Fetch from the matched foreign flow with SetReason.Merge. Each
            /// property the match tells it to skip is instead recorded in skippedProperties, so the
            /// caller knows it was not taken over.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The cast throws InvalidCastException if the matched foreign object is not a data
                // action flow.
                NRFlows.DataScreenActionFlow foreignDataScreenAction = (NRFlows.DataScreenActionFlow)Match.ForeignObject;
                if (Match.SkipProperty(TimeoutPropertyMetadata))
                {
                    skippedProperties.Add(TimeoutPropertyMetadata);
                }
                else
                {
                    SetTimeout(foreignDataScreenAction.Timeout, SetReason.Merge);
                }

                if (Match.SkipProperty(FetchPropertyMetadata))
                {
                    skippedProperties.Add(FetchPropertyMetadata);
                }
                else
                {
                    SetFetch(foreignDataScreenAction.Fetch, SetReason.Merge);
                }
            }

            #endregion
            #region Exclude from Scope

            /// <summary>
            /// Never excludes the flow at this level; the public ExcludeFromScope adds its own
            /// check on top of the base result.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            #endregion

            #region Scope

            /// <summary>
            /// Wraps the flow in its own scope entry type under the given parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new DataScreenActionFlowScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the cache type that holds this flow's top-level scope entries;
            /// InvalidateTopLevelScopeEntriesCachesOfPossibleReferers clears the caches on the
            /// parent.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new DataScreenActionFlowScopeCache(this);
            }

            #endregion
            #region InnerRefreshState

            /// <summary>
            /// For imported or merged objects the OnAfterFetch event may be missing, so it is
            /// recreated before the base refresh runs, and the base therefore always sees the
            /// event. Other refresh reasons leave a missing event missing.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (OnAfterFetch == null)
                    {
                        new NREvents.OnAfterFetch(this);
                    }
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            #endregion
            #region PropertyCollection

            /// <summary>
            /// Lists this type's own descriptors in a fixed order: Timeout, Fetch, then child
            /// wrappers for outputs, the event and the dependencies. PropertyCollection appends
            /// this list after the inherited name and description.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            TimeoutPropertyDescriptor,
                            FetchPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(OutputParametersCollectionMetadata.Index, "OutputParameters"), // OutputParameters
                            new ChildrenWrapperPropertyDescriptor(OnAfterFetchCollectionMetadata.Index, "OnAfterFetch"), // OnAfterFetch
                            new ChildrenWrapperPropertyDescriptor(ViewDataDependenciesCollectionMetadata.Index, "ViewDataDependencies"), // ViewDataDependencies
                        };
                    }

                    return specificProperties;
                }
            }

            /// <summary>
            /// Builds the full descriptor list once under a lock on the type. It holds the
            /// inherited name and description from AbstractScreenActionFlow, then the specific
            /// descriptors, reordered once by CustomizePropertiesOrder. Every call returns the same
            /// list instance.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(DataScreenActionFlow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                Flows.AbstractScreenActionFlow.NamePropertyDescriptor,
                                Flows.AbstractScreenActionFlow.DescriptionPropertyDescriptor,
                            };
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

            #endregion

            /// <summary>
            /// Reports the ScreenDataDependencies feature against the Fetch descriptor only when
            /// the current fetch value is one that gets saved in the model file.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (BaseXmlSerializer.ValueIsSavedInOml(_fetch))
                {
                    addUsage(ModelFeatures.ScreenDataDependencies, FetchPropertyDescriptor);
                }
            }

            /// <summary>
            /// Marks the flow as watchable without any further condition.
            /// </summary>
            bool IWatchable.IsIndeedWatchable
            {
                get
                {
                    return true;
                }
            }


            #region ExcludeFromScope

            /// <summary>
            /// Excludes the flow when the base class already does, and otherwise defers to the
            /// ShouldExcludeFromScope check for the given context.
            /// </summary>
            public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                if (base.ExcludeFromScope(context, propertyInEdition))
                {
                    return true;
                }

                return this.ShouldExcludeFromScope(context);
            }

            #endregion
            #region Verify

            /// <summary>
            /// Adds verification messages for outputs, web block refresh, splash screen server use
            /// and data dependencies, after the base class runs its own checks.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                // With no outputs, one NoOutputs message is added and the per-output checks are
                // skipped.
                if (OutputParameters.IsEmpty())
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidDataAction_NoOutputs, Name));
                }
                else
                {
                    // An output counts as set when a non-disabled referer is an expression bound
                    // to an assignment's variable property inside this flow. It also counts when a
                    // referer's parent is an argument set by a list action inside this flow. For
                    // example, an output "Total" assigned only in another flow still gets
                    // OutputMustBeSet with this flow's name and "Total".
                    foreach (Variables.GenericOutputParameter outputParameter in OutputParameters)
                    {
                        IEnumerable<AbstractExpression> referersThatSet = outputParameter.ReferersNotDisabled().OfType<AbstractExpression>();
                        IEnumerable<Argument> argumentsReferingTheVariable = outputParameter.ReferersNotDisabled().Select(r => r.GetParent()).OfType<Argument>();
                        if (!referersThatSet.Any(r =>
                        r.AssociatedProperty == Assignment.VariablePropertyDescriptor && r.IsOrIsInside(this)) && !argumentsReferingTheVariable.Any(r => r.IsBeingSetByAListAction() && r.IsOrIsInside(this)))
                        {
                            addMessage(new VerifyMessage(this, VerifyMessageId.InvalidDataAction_OutputMustBeSet, Name, outputParameter.Name));
                        }
                    }
                }

                // Applies only when the flow sits directly in a web block, which must refresh the
                // flow when its parameters change.
                WebBlock webBlock = Parent as WebBlock;
                if (webBlock != null)
                {
                    // Resolves the block's OnParametersChanged handler to a client screen action,
                    // or to null when there is no handler or its destination is not one.
                    NRFlows.AbstractClientScreenActionFlow abstractClientScreenActionFlow = webBlock.OnParametersChanged == null ? null : webBlock.OnParametersChanged.Destination as NRFlows.AbstractClientScreenActionFlow;

                    // Checks for a missing handler or a handler without a RefreshQuery node that
                    // targets this flow; either leaves the flow unrefreshed on parameter changes.
                    if (abstractClientScreenActionFlow == null || !abstractClientScreenActionFlow.Nodes.OfType<RefreshQuery>().Where(d => d.Target == this).Any())
                    {
                        // Warns only if some block input parameter has a non-disabled referer
                        // whose nearest enclosing data action is this flow. A block with input
                        // "Id" used inside this flow and no refresh in its handler gets
                        // DataActionMustBeRefreshed.
                        if (webBlock.InputParameters.Any(p => p.ReferersNotDisabled().Any(r => r.FindParent<DataScreenActionFlow>() == this)))
                        {
                            addMessage(new VerifyMessage(this, VerifyMessageId.DataActionMustBeRefreshed, DisplayName, AbstractActionFlowKind.DisplayName.ToLower(), webBlock.Name));
                        }
                    }
                }

                this.WarnIfAddsServerInteractionToSplashScreen(addMessage);
                this.VerifyDataDependencies(addMessage);
            }

            #endregion
            
            #region Scope Cache Invalidations

            /// <summary>
            /// Clears the top-level scope caches of the parent, whose entries can list this flow's
            /// outputs; it is called when the output parameter collection changes.
            /// </summary>
            public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                GetParent().InvalidateTopLevelScopeEntriesCaches();
            }

            #endregion

            #region IArgumentParametersProvider

            /// <summary>
            /// The flow offers no input parameters through this interface and always yields an
            /// empty sequence.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters { get { return Enumerable.Empty<IInputParameter>(); } }
            #endregion

            #region IInputOrReferenceParametersProvider

            /// <summary>
            /// Adding parameters through this interface is not allowed: MayAddNewParameter is
            /// false, the kind is null and AddNewParameter throws InvalidOperationException.
            /// </summary>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter { get { return false; } }
            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind { get { return null; } }
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                throw new InvalidOperationException();
            }

            #endregion

            #region IViewDataSourceWithDependencies
            /// <summary>
            /// True only for the OnDemand fetch mode; AtStart and any other value give false.
            /// </summary>
            bool IViewDataSourceWithDependencies.IsFetchOnDemand
            {
                get
                {
                    return Fetch == BridaNia.Model.Implementation.Enumerations.DataSourceFetch.OnDemand;
                }
            }
            #endregion

            /// <summary>
            /// Runs cache and dependency upkeep after any child collection changes, before the base
            /// handler runs.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // Output changes alter what callers can see in scope, so the parent's scope caches
                // are cleared.
                if (collection == OutputParametersCollectionMetadata)
                {
                    InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                }

                // Any collection change other than to the dependencies themselves recomputes this
                // flow's data source dependencies and invalidates the dependencies of its
                // referers.
                if (collection != ViewDataDependenciesCollectionMetadata)
                {
                    this.UpdateScreenDataSourceDependencies();
                    this.InvalidateReferersDataDependencies();
                }

                base.OnAfterCollectionUpdate(collection, reason);
            }

            /// <summary>
            /// Adding and removing a referer both run the base handling first and then the shared
            /// OnAfterRefererChanged step.
            /// </summary>
            internal override void OnAfterRefererAdded(IReferer referer)
            {
                base.OnAfterRefererAdded(referer);
                this.OnAfterRefererChanged(referer);
            }

            internal override void OnAfterRefererRemoved(IReferer referer)
            {
                base.OnAfterRefererRemoved(referer);
                this.OnAfterRefererChanged(referer);
            }

            /// <summary>
            /// Shows "(Module Default Timeout)" only for a Timeout that has no value. A set timeout
            /// and every other property use the base representation.
            /// </summary>
            public override string GetStringRepresentationOverrideForProperty(PropertyDescriptor property)
            {
                if (property == TimeoutPropertyDescriptor)
                {
                    if (!Timeout.HasValue)
                    {
                        return "(Module Default Timeout)";
                    }
                }

                return base.GetStringRepresentationOverrideForProperty(property);
            }
        }
    }
}
