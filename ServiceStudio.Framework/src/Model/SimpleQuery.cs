/*
 * Models a query node that returns records from entities or structures, and owns five child
 * collections: parameters, records, conditions, order items and arguments. Each collection has a
 * backing field, a pair of static accessor delegates and a CollectionMetadata instance. The
 * metadata drives binary serialization, XML load and save, the property descriptor lists and the
 * mapping from a child kind to its collection. Every constructor starts the collections empty, and
 * the parent-taking constructors then run OnAfterInit under the write lock. The query acts as its
 * own parameter provider for its arguments. Adding a parameter through that interface is bracketed
 * by the skipAutoJoins flag and ends with AddAutoJoin, while record, parameter and type changes
 * refresh condition caches or expression bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using System.Collections;
using static BridaNia.RuntimeCommon.CollectionsExtensions;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Represents a query that returns 0 or more records of an entity or a structure.
        /// </summary>
        public sealed partial class SimpleQuery :
            AbstractQuery, IInputParametersProvider, IArgumentParametersConsumer<IInputParameter>, IParent<Argument>, IInputParametersConsumer
        {
            /// <summary>
            /// Within this file, only BeforeAddNewIInputParameter and AfterAddNewIInputParameter
            /// touch this flag, and it is true only between those two calls. Their MustBeFalse and
            /// MustBeTrue checks enforce that pairing, so a second add started before the first
            /// finishes fails the check. The field is internal, so other code in the assembly can
            /// read it.
            /// </summary>
            internal bool skipAutoJoins;
            /// <summary>
            /// These three lists are static, so all SimpleQuery instances share them. Each is built
            /// on first access by the property getters below and reused afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Creation

            /// <summary>
            /// The cast to IParent&lt;AbstractNode&gt; selects the general constructor, so the
            /// entity, flow and web-content overloads all share one initialization path.
            /// </summary>
            public SimpleQuery(AbstractEntity parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public SimpleQuery(AbstractFlow parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public SimpleQuery(NRNodes.AbstractWebInteractiveContentNode parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// The collections are set to empty sequences before OnAfterInit runs, so any logic
            /// inside it sees empty collections rather than null fields. The write lock is held for
            /// the whole of OnAfterInit, and the finally block releases it even if OnAfterInit
            /// throws.
            /// </summary>
            public SimpleQuery(IParent<AbstractNode> parent, string name)
                : base(parent, name)
            {
                _queryParameters = global::ServiceStudio.Model.Collections.EmptySequence<Variables.SimpleQueryParameter>();
                _queryRecords = global::ServiceStudio.Model.Collections.EmptySequence<SimpleQueryRecord>();
                _queryConditions = global::ServiceStudio.Model.Collections.EmptySequence<QueryCondition>();
                _queryOrderItems = global::ServiceStudio.Model.Collections.EmptySequence<AbstractQueryOrderItem>();
                _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This key-only constructor sets the five collections to empty and does nothing else.
            /// Unlike the public constructors, it neither takes the write lock nor calls
            /// OnAfterInit.
            /// </summary>
            private SimpleQuery(ObjectKey key) : base(key)
            {
                _queryParameters = global::ServiceStudio.Model.Collections.EmptySequence<Variables.SimpleQueryParameter>();
                _queryRecords = global::ServiceStudio.Model.Collections.EmptySequence<SimpleQueryRecord>();
                _queryConditions = global::ServiceStudio.Model.Collections.EmptySequence<QueryCondition>();
                _queryOrderItems = global::ServiceStudio.Model.Collections.EmptySequence<AbstractQueryOrderItem>();
                _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
            }

            /// <summary>
            /// This does the same work as the parent-and-name constructor, but the caller supplies
            /// the object key instead of leaving the base to assign one.
            /// </summary>
            [ModelAPIConstructor]
            internal SimpleQuery(IParent<AbstractNode> parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                _queryParameters = global::ServiceStudio.Model.Collections.EmptySequence<Variables.SimpleQueryParameter>();
                _queryRecords = global::ServiceStudio.Model.Collections.EmptySequence<SimpleQueryRecord>();
                _queryConditions = global::ServiceStudio.Model.Collections.EmptySequence<QueryCondition>();
                _queryOrderItems = global::ServiceStudio.Model.Collections.EmptySequence<AbstractQueryOrderItem>();
                _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #endregion

            #region Arguments

            #region FieldAccessors

            /// <summary>
            /// Each getter and setter pair reads or replaces one backing field on the given
            /// instance. This gives code that holds only the static delegates access to a
            /// collection without knowing the field.
            /// </summary>
            private static Func<SimpleQuery, ISSSequence<Variables.SimpleQueryParameter>> _queryParametersGetter = obj => obj._queryParameters;
            private static Action<SimpleQuery, ISSSequence<Variables.SimpleQueryParameter>> _queryParametersSetter = (obj, val) => { obj._queryParameters = val; };

            private static Func<SimpleQuery, ISSSequence<SimpleQueryRecord>> _queryRecordsGetter = obj => obj._queryRecords;
            private static Action<SimpleQuery, ISSSequence<SimpleQueryRecord>> _queryRecordsSetter = (obj, val) => { obj._queryRecords = val; };

            private static Func<SimpleQuery, ISSSequence<QueryCondition>> _queryConditionsGetter = obj => obj._queryConditions;
            private static Action<SimpleQuery, ISSSequence<QueryCondition>> _queryConditionsSetter = (obj, val) => { obj._queryConditions = val; };

            private static Func<SimpleQuery, ISSSequence<AbstractQueryOrderItem>> _queryOrderItemsGetter = obj => obj._queryOrderItems;
            private static Action<SimpleQuery, ISSSequence<AbstractQueryOrderItem>> _queryOrderItemsSetter = (obj, val) => { obj._queryOrderItems = val; };

            private static Func<SimpleQuery, ISSCollection<Argument>> _argumentsGetter = obj => obj._arguments;
            private static Action<SimpleQuery, ISSCollection<Argument>> _argumentsSetter = (obj, val) => { obj._arguments = val; };

            #endregion
            #region CollectionMetadata
            /// <summary>
            /// Each metadata object binds a collection index, a persisted name, a display label and
            /// the child Kind type. The persisted names can differ from the property names:
            /// QueryParameters is stored as "InputParameters", QueryRecords as "OutputStructure"
            /// and QueryOrderItems as "OrderBy". These instances are compared by reference in the
            /// serializers, the update hooks and GetChildCollectionMetadataForKind, so a new
            /// instance would not match.
            /// </summary>
            public static readonly CollectionMetadata QueryParametersCollectionMetadata = new CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)99, "InputParameters", false, false, true, false, false, false, false, "Parameters", "All", false, typeof(ServiceStudio.Model.Variables.SimpleQueryParameter.Kind), false, false, false, true, false, false, false, false, false, false);
            public static readonly CollectionMetadata QueryRecordsCollectionMetadata = new CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)98, "OutputStructure", false, false, true, false, false, false, false, "Entities / Structures", "All", false, typeof(ServiceStudio.Model.SimpleQueryRecord.Kind), false, false, false, true, false, false, false, false, false, false);
            public static readonly CollectionMetadata QueryConditionsCollectionMetadata = new CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)100, "Conditions", false, false, true, false, false, false, false, "Conditions", "All", false, typeof(ServiceStudio.Model.QueryCondition.Kind), false, false, false, false, false, false, false, false, false, false);
            public static readonly CollectionMetadata QueryOrderItemsCollectionMetadata = new CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)101, "OrderBy", false, false, true, false, false, false, false, "Order By", "All", false, typeof(ServiceStudio.Model.AbstractQueryOrderItemKind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Arguments is the only collection here declared with a null display label. Its flags
            /// also differ from the other four.
            /// </summary>
            public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)80, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.Argument.Kind), false, false, false, false, false, false, false, false, false, false);
            #endregion

            #region Persistency

            /// <summary>
            /// This is the undo deserialization constructor. The reads must happen in the same
            /// order that Serialize writes: parameters, records, conditions, order items, then
            /// arguments. Each collection gets an empty default first.
            /// </summary>
            public SimpleQuery(IUndoDeserializer reader)
                : base(reader)
            {
                _queryParameters = global::ServiceStudio.Model.Collections.EmptySequence<Variables.SimpleQueryParameter>();
                _queryRecords = global::ServiceStudio.Model.Collections.EmptySequence<SimpleQueryRecord>();
                _queryConditions = global::ServiceStudio.Model.Collections.EmptySequence<QueryCondition>();
                _queryOrderItems = global::ServiceStudio.Model.Collections.EmptySequence<AbstractQueryOrderItem>();
                _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();

             reader.Read(out _queryParameters);
             // If the reader yields null for a collection, an empty one replaces it. This keeps
             // the invariant that the collection fields are never null after construction, and the
             // same check follows each of the five reads.
             if (_queryParameters == null)
             {
               _queryParameters = global::ServiceStudio.Model.Collections.EmptySequence<Variables.SimpleQueryParameter>();
             }

             reader.Read(out _queryRecords);
             if (_queryRecords == null)
             {
               _queryRecords = global::ServiceStudio.Model.Collections.EmptySequence<SimpleQueryRecord>();
             }

             reader.Read(out _queryConditions);
             if (_queryConditions == null)
             {
               _queryConditions = global::ServiceStudio.Model.Collections.EmptySequence<QueryCondition>();
             }

             reader.Read(out _queryOrderItems);
             if (_queryOrderItems == null)
             {
               _queryOrderItems = global::ServiceStudio.Model.Collections.EmptySequence<AbstractQueryOrderItem>();
             }
             reader.Read(out _arguments);
             if (_arguments == null)
             {
               _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
             }
            }

            /// <summary>
            /// The base state is written first, then each collection in the fixed order the
            /// deserializing constructor reads them. A collection is written only when
            /// writer.ShouldSerialize accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
            base.Serialize(writer);
                if (writer.ShouldSerialize(QueryParametersCollectionMetadata))
                {
                    writer.Write(QueryParameters);
                }
                if (writer.ShouldSerialize(QueryRecordsCollectionMetadata))
                {
                    writer.Write(QueryRecords);
                }
                if (writer.ShouldSerialize(QueryConditionsCollectionMetadata))
                {
                    writer.Write(QueryConditions);
                }
                if (writer.ShouldSerialize(QueryOrderItemsCollectionMetadata))
                {
                    writer.Write(QueryOrderItems);
                }
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
                {
                    writer.Write(Arguments);
                }
            }
            #endregion

            #region XmlSerializerVisitor

            /// <summary>
            /// After the base children are loaded, each collection is loaded into this node by its
            /// CollectionIndex. The loader's ShouldLoad check on the matching metadata decides
            /// whether each one is loaded.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
            base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(QueryParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.QueryParameters);
                }
                if (loader.ShouldLoad(QueryRecordsCollectionMetadata))
                {
                    loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.QueryRecords);
                }
                if (loader.ShouldLoad(QueryConditionsCollectionMetadata))
                {
                    loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.QueryConditions);
                }
                if (loader.ShouldLoad(QueryOrderItemsCollectionMetadata))
                {
                    loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.QueryOrderItems);
                }
                if (loader.ShouldLoad(ArgumentsCollectionMetadata))
                {
                    loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.Arguments);
                }
            }

            /// <summary>
            /// Each collection is passed to the saver with its metadata and element count, and only
            /// when ShouldSave accepts it. The four sequences are saved in their stored order.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
            base.SaveChildren(saver);
                if (saver.ShouldSave(this, QueryParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, QueryParametersCollectionMetadata, QueryParameters, QueryParameters.Count);
                }
                if (saver.ShouldSave(this, QueryRecordsCollectionMetadata))
                {
                    saver.SaveChildren(this, QueryRecordsCollectionMetadata, QueryRecords, QueryRecords.Count);
                }
                if (saver.ShouldSave(this, QueryConditionsCollectionMetadata))
                {
                    saver.SaveChildren(this, QueryConditionsCollectionMetadata, QueryConditions, QueryConditions.Count);
                }
                if (saver.ShouldSave(this, QueryOrderItemsCollectionMetadata))
                {
                    saver.SaveChildren(this, QueryOrderItemsCollectionMetadata, QueryOrderItems, QueryOrderItems.Count);
                }
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
                {
                    // Only the arguments are sorted before saving, by Key. For example, arguments
                    // with keys B, A and C are written as A, B, C, whatever order the collection
                    // holds them in.
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                }

            }
            #endregion

            #region MetaModel

            /// <summary>
            /// The list holds one children-wrapper descriptor per collection, using the same
            /// indices as the CollectionMetadata fields above. The descriptors use the C# property
            /// names rather than the persisted collection names.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                         {
                         new ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)99,"QueryParameters"),
                         new ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)98,"QueryRecords"),
                         new ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)100,"QueryConditions"),
                         new ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)101,"QueryOrderItems"),
                         new ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)(ushort)80,"Arguments")
                };
                    }

                    return specificProperties;
                }
            }

            /// <summary>
            /// Gets the list of properties that can be managed by a SimpleQuery,
            /// including not only SimpleQuery properties but also the inherited
            /// ones.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                // The combined list starts with the six inherited descriptors (name, description,
                // timeout, cache, max records and test max records), followed by the five specific
                // ones. CustomizePropertiesOrder then reorders it, and the result is built once
                // and shared by every instance.
                get
                {
                    lock (typeof(SimpleQuery)) // can't protect on inheritedProperties because it has a nested lock on propertyCollection
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                                                      {
                                                          NamePropertyDescriptor,
                                                          DescriptionPropertyDescriptor,
                                                          TimeoutPropertyDescriptor,
                                                          CachePropertyDescriptor,
                                                          MaxRecordsPropertyDescriptor,
                                                          TestMaxRecordsPropertyDescriptor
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

            /// <summary>
            /// After the base handling runs, any change to the records collection invalidates the
            /// self-verify cache of each condition's expression. Updates to the other collections
            /// fall through with only the base behaviour.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                
                base.OnAfterCollectionUpdate(collection, reason);


                if (collection == QueryRecordsCollectionMetadata)
                {
                    // A condition whose Condition expression is null is skipped inside
                    // RefreshQueryConditionExpression.
                    QueryConditions.Apply(c => { RefreshQueryConditionExpression(c.Condition); });
                }
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // Only a ChildMoved update in the parameters collection triggers this step;
                // additions, deletions and updates elsewhere do not. Every ParsedExpression that
                // refers to this query is then rebound with null.
                if (reason == UpdateReason.ChildMoved && collection == QueryParametersCollectionMetadata)
                {
                    ReferersOfType<ParsedExpression>().Apply(expr => { expr.Rebind(null); });
                }
            }

            void RefreshQueryConditionExpression(AbstractExpression expression)
            {
              if (expression != null)
              {
                expression.InvalidateSelfVerifyCache();
              }
            }

            #endregion

            #region ITrackableObject

            /// <summary>
            /// The removal runs inside DoModelChangeAffectingScopeCaches, and its result goes
            /// through AndCheckResult. After that, listeners are notified with ChildDeleted, and
            /// then OnAfterChildRemoved runs. The old position passed is -1 because no index is
            /// looked up for the removed argument.
            /// </summary>
            void IParent<Argument>.RemoveChild(Argument child)
            {
                var oldPosition = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Arguments.Remove(child).AndCheckResult());
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, oldPosition);
            }

            /// <summary>
            /// Forwards a change inside an argument as a ChildUpdated notification on the arguments
            /// collection. The original change metadata, its owner and the ignore-tracking flag are
            /// passed through unchanged.
            /// </summary>
            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Any Argument child maps to the arguments collection, whichever argument is passed.
            /// GetChildCollection below likewise returns Arguments for any argument.
            /// </summary>
            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
                return ArgumentsCollectionMetadata;
            }

            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
                return Arguments;
            }

            /// <summary>
            /// Parameters, records, conditions and arguments are matched by reference against their
            /// singleton Kind instances. Order items are matched with a type test, so any
            /// AbstractQueryOrderItemKind instance maps to the order-by collection. Kinds that
            /// match none of these are left to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == Variables.AbstractQueryParameterKind<Variables.SimpleQueryParameter.Kind>.Instance)
                {
                    return QueryParametersCollectionMetadata;
                }
                else if (kind == AbstractQueryRecordKind<SimpleQueryRecord.Kind>.Instance)
                {
                    return QueryRecordsCollectionMetadata;
                }
                else if (kind == AbstractObjectKind<QueryCondition.Kind>.Instance)
                {
                    return QueryConditionsCollectionMetadata;
                }
                else if (kind is AbstractQueryOrderItemKind)
                {
                    return QueryOrderItemsCollectionMetadata;
                }
                else if (kind == AbstractObjectKind<Argument.Kind>.Instance)
                {
                    return ArgumentsCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }
            #endregion

            #region IArgumentParametersConsumer
            /// <summary>
            /// No state is captured before argument synchronization, and the matching
            /// OnAfterSynchronizeArguments ignores the value it receives.
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
            {
                return null;
            }

            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
            {
            }

            /// <summary>
            /// The arguments are exposed through a lazy Cast. An element that does not implement
            /// IArgument&lt;IInputParameter&gt; raises InvalidCastException during enumeration, not
            /// when this getter is called.
            /// </summary>
            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
            {
                get { return this.Arguments.Cast<IArgument<IInputParameter>>(); }
            }

            /// <summary>
            /// The query supplies the parameters for its own arguments, so the consumer and the
            /// provider are the same object.
            /// </summary>
            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
            {
                get { return this; }
            }

            /// <summary>
            /// No property descriptor or previous value is reported for the provider, because the
            /// provider is the query itself rather than a settable property.
            /// </summary>
            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor => null;

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue => null;

            /// <summary>
            /// Each new argument is created with this query as its parent.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
            {
                return new Argument(this);
            }
            #endregion

            #region IInputParametersConsumer
            IInputParametersProvider IInputParametersConsumer.ParametersProvider
            {
                get { return this; }
            }

            /// <summary>
            /// The provider's parameters are the query parameters, viewed through the
            /// IInputParameter interface.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
            {
                get { return this.QueryParameters.Cast<IInputParameter>(); }
            }

            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
            {
                get
                {
                    // Adding a parameter is allowed only when the query is not read-only and its
                    // kind allows importing the simple query parameter kind. The import check is
                    // given a callback that always returns null additional data.
                    return (!this.IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, ServiceStudio.Model.Variables.AbstractQueryParameterKind<ServiceStudio.Model.Variables.SimpleQueryParameter.Kind>.Instance, _ => null));
                }
            }

            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
            {
                get { return ServiceStudio.Model.Variables.AbstractQueryParameterKind<ServiceStudio.Model.Variables.SimpleQueryParameter.Kind>.Instance; }
            }

            /// <summary>
            /// This is the first half of the bracket around parameter creation. It asserts that no
            /// add is already in progress, then sets the flag.
            /// </summary>
            private void BeforeAddNewIInputParameter()
            {
                skipAutoJoins.MustBeFalse();
                this.skipAutoJoins = true;
            }

            /// <summary>
            /// This is the second half of the bracket. It asserts the flag is still set and clears
            /// it before calling AddAutoJoin for the new parameter, so AddAutoJoin runs with
            /// skipAutoJoins false.
            /// </summary>
            private void AfterAddNewIInputParameter(Variables.SimpleQueryParameter param)
            {
                this.skipAutoJoins.MustBeTrue();
                this.skipAutoJoins = false;
                this.AddAutoJoin(param);
            }

            /// <summary>
            /// Creation is bracketed by BeforeAddNewIInputParameter and AfterAddNewIInputParameter.
            /// The parameter is built with this query as its parent and its type is assigned before
            /// the auto join is added.
            /// </summary>
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }

                BeforeAddNewIInputParameter();
                Variables.SimpleQueryParameter param = new Variables.SimpleQueryParameter(this, name);
                // The as cast gives the parameter a null type when the given type is null or is
                // not an AbstractDatabaseType. No exception is thrown in that case.
                param.Type = type as AbstractDatabaseType;
                AfterAddNewIInputParameter(param);
            
                return param;
            }
            #endregion

            #region IQueryScopeProvider

            /// <summary>
            /// A simple query is never excluded from scope, whatever the context or the property
            /// being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Scope lookups see this query through a SimpleQueryScopeEntry that holds the parent
            /// entry, the context and the query.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new SimpleQueryScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new SimpleQueryScopeCache(this);
            }

            /// <summary>
            /// This second cache holds the top-level scope entries seen from inside the query. It
            /// is created on first read and dropped by InvalidateExtraTopLevelScopeEntriesCaches,
            /// so the next read after invalidation builds a fresh InsideQueryScopeCache.
            /// </summary>
            ScopeCache topLevelScopeEntriesInsideQueryCache;

            public ScopeCache TopLevelScopeEntriesInsideQueryCache
            {
                get
                {
                    if (this.topLevelScopeEntriesInsideQueryCache == null)
                    {
                        this.topLevelScopeEntriesInsideQueryCache = new InsideQueryScopeCache(this);
                    }

                    return this.topLevelScopeEntriesInsideQueryCache;
                }
            }

            /// <summary>
            /// Invalidation cascades in three steps: the base caches, then the inside-query cache,
            /// then the top-level scope caches of each condition.
            /// </summary>
            protected override void InvalidateExtraTopLevelScopeEntriesCaches()
            {
                base.InvalidateExtraTopLevelScopeEntriesCaches();

                this.topLevelScopeEntriesInsideQueryCache = null;

                this.QueryConditions.Apply(qc => { qc.InvalidateTopLevelScopeEntriesCaches(); });
            }

            #endregion

            #region IRecordsProvider

            /// <summary>
            /// Records exposes the query records as AbstractQueryRecord. The Cast is evaluated
            /// lazily on each enumeration.
            /// </summary>
            public sealed override IEnumerable<AbstractQueryRecord> Records
            {
                get
                {
                    return this.QueryRecords.Cast<AbstractQueryRecord>();
                }
            }
            #endregion

            #region IQueryParametersProvider

            /// <summary>
            /// Returns the query parameters cast to IQueryParameter. It is the same collection the
            /// parameter provider exposes as IInputParameter.
            /// </summary>
            public sealed override IEnumerable<ServiceStudio.Model.Interfaces.IQueryParameter> GetQueryParameters()
            {
                return QueryParameters.Cast<ServiceStudio.Model.Interfaces.IQueryParameter>();
            }

            #endregion

            #region IProcedureCallTarget

            /// <summary>
            /// Provides all arguments that belong to this abstract procedure call.
            /// </summary>
            public sealed override ISSCollection<Argument> GetArguments()
            {
                // This is the same collection that IParent<Argument>.GetChildCollection returns.
                return this.Arguments;
            }

            #endregion         

            #region DragDrop and Cloning/Copy-Paste
            /// <summary>
            /// After the base refresh, if wasSet reports that the Type property was set during this
            /// refresh, each condition re-runs CheckJoinCondition. No other property change
            /// triggers that step.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(TypePropertyMetadata))
                {
                    QueryConditions.Apply(c => { c.CheckJoinCondition(); });
                }
            }
            #endregion
            #endregion
        }
    }
}
