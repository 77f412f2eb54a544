/*
 * Defines the stored state, property metadata and persistence of a node that points at a refresh
 * target through a Target reference. Alongside the reference it holds a PreviousTargetValue,
 * integer MaxRecords and StartIndex expressions, and Arguments and Metadata child collections. The
 * static constructor builds the field accessors, metadata objects and property descriptors that
 * the binary, XML, merge and validation code below all key on. Undo state is written by Serialize
 * and read back in the same order by the reader constructor. XML splits each expression between
 * attribute and child-element paths. Target and PreviousTargetValue work as a pair: when the
 * reference is lost during a merge, the previous value keeps its name, and Rebind can later
 * restore the reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.ModelFeatures;
using NRNodes = global::ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class RefreshQuery : AbstractNode, IRefreshDataNode, IInputParametersConsumer, IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// Field-level accessors bypass the public properties. The descriptors built at the end
            /// of the static constructor use property-level lambdas instead.
            /// </summary>
            private static readonly Func<RefreshQuery, IRefreshQueryTarget> _targetGetter;
            private static readonly Func<RefreshQuery, PreviousValue> _previousTargetValueGetter;
            private static readonly Func<RefreshQuery, ISSCollection<Argument>> _argumentsGetter;
            private static readonly Func<RefreshQuery, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Func<RefreshQuery, AbstractExpression> _maxRecordsGetter;
            private static readonly Func<RefreshQuery, AbstractExpression> _startIndexGetter;
            private static readonly Action<RefreshQuery, IRefreshQueryTarget> _targetSetter;
            private static readonly Action<RefreshQuery, PreviousValue> _previousTargetValueSetter;
            private static readonly Action<RefreshQuery, ISSCollection<Argument>> _argumentsSetter;
            private static readonly Action<RefreshQuery, ISSSequence<AbstractMetadata>> _metadataSetter;
            private static readonly Action<RefreshQuery, AbstractExpression> _maxRecordsSetter;
            private static readonly Action<RefreshQuery, AbstractExpression> _startIndexSetter;
            /// <summary>
            /// Metadata instances are compared by reference throughout this file, in
            /// ShouldSerialize, ShouldSave, SkipProperty and wasSet calls, so each property must
            /// use exactly one of them.
            /// </summary>
            public static readonly PropertyMetadata TargetPropertyMetadata;
            public static readonly PropertyMetadata PreviousTargetValuePropertyMetadata;
            public static readonly PropertyMetadata MaxRecordsPropertyMetadata;
            public static readonly PropertyMetadata StartIndexPropertyMetadata;
            public static readonly CollectionMetadata ArgumentsCollectionMetadata;
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            public static readonly CollectionMetadata MaxRecordsCollectionMetadata;
            public static readonly CollectionMetadata StartIndexCollectionMetadata;
            /// <summary>
            /// Descriptors are matched by reference in GetRequiredExpressionTypes. They also supply
            /// the CollectionIndex used when expressions are loaded and saved as child elements.
            /// </summary>
            public static readonly RefreshQueryTargetPropertyDescriptor TargetPropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<RefreshQuery> PreviousTargetValuePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<RefreshQuery> MaxRecordsPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<RefreshQuery> StartIndexPropertyDescriptor;
            #region Initializers
            /// <summary>
            /// Requires an Integer type in the owner's eSpace for both MaxRecords and StartIndex.
            /// Any other expression property falls through to the base rule.
            /// </summary>
            public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                // The descriptor is compared by identity with the static descriptor fields, so a
                // different descriptor instance for the same property name would reach the base
                // case.
                return exprProperty.AsPropertyDescriptor switch
                {
                    var prop when prop == MaxRecordsPropertyDescriptor =>
                        new RequiredTypes(OwnerESpace, TypeKind.Integer),

                    var prop when prop == StartIndexPropertyDescriptor =>
                        new RequiredTypes(OwnerESpace, TypeKind.Integer),

                    _ =>
                        base.GetRequiredExpressionTypes(exprProperty)
                };
            }

            #endregion
            #region Static Initialization
            static RefreshQuery()
            {
                // Field accessors are assigned before the metadata that sits beside them, and all
                // of it is set before the descriptors that reference the metadata through lambdas.
                _targetGetter = obj => obj._target;
                _targetSetter = (obj, val) => obj._target = val;
                _previousTargetValueGetter = obj => obj._previousTargetValue;
                _previousTargetValueSetter = (obj, val) => obj._previousTargetValue = val;

                // Each PropertyMetadata takes the property name, a second name, an empty string
                // and a row of positional flags. The second name is "Query" for Target and empty
                // for PreviousTargetValue. The PreviousTargetValue row differs from the other
                // three in a few positions.
                TargetPropertyMetadata = new PropertyMetadata("Target", "Query", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                PreviousTargetValuePropertyMetadata = new PropertyMetadata("PreviousTargetValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                MaxRecordsPropertyMetadata = new PropertyMetadata("MaxRecords", "MaxRecords", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                StartIndexPropertyMetadata = new PropertyMetadata("StartIndex", "StartIndex", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                _argumentsGetter = obj => obj._arguments;
                _argumentsSetter = (obj, val) => obj._arguments = val;
                _metadataGetter = obj => obj._metadata;
                _metadataSetter = (obj, val) => obj._metadata = val;

                // Arguments declares Argument.Kind as its kind type. Metadata has no name here and
                // declares AbstractMetadataKind as its kind type.
                ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, false, false, false);
                MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

                _maxRecordsGetter = obj => obj._maxRecords;
                _maxRecordsSetter = (obj, val) => obj._maxRecords = val;
                _startIndexGetter = obj => obj._startIndex;
                _startIndexSetter = (obj, val) => obj._startIndex = val;

                // The expression slots also carry CollectionMetadata, keyed by
                // CollectionIndex.MaxRecords and CollectionIndex.StartIndex, so they can be stored
                // as child collections when saved as elements.
                MaxRecordsCollectionMetadata = new CollectionMetadata(CollectionIndex.MaxRecords, "MaxRecords", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                StartIndexCollectionMetadata = new CollectionMetadata(CollectionIndex.StartIndex, "StartIndex", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                // These go through the public properties rather than the fields. Descriptor reads
                // and writes therefore run whatever logic the property accessors carry.
                Func<RefreshQuery, IRefreshQueryTarget> targetGetter = obj => obj.Target;
                Action<RefreshQuery, IRefreshQueryTarget> targetSetter = (obj, val) => obj.Target = val;
                Func<RefreshQuery, PreviousValue> previousTargetValueGetter = obj => obj.PreviousTargetValue;
                Action<RefreshQuery, PreviousValue> previousTargetValueSetter = (obj, val) => obj.PreviousTargetValue = val;
                Func<RefreshQuery, AbstractExpression> maxRecordsGetter = obj => obj.MaxRecords;
                Func<RefreshQuery, AbstractExpression> startIndexGetter = obj => obj.StartIndex;

                // The Target descriptor gets both the previous-value getter and setter, so it can
                // manage PreviousTargetValue together with the reference.
                TargetPropertyDescriptor = new RefreshQueryTargetPropertyDescriptor(
                    new PropertyDescriptorInfo(PropertyType.RefreshQueryTarget, "Target", "Data Source", "ServiceStudio.Framework/Images/RefreshSimpleQuery.ico", null, false, false, false, true, true, false, false, obj => null, null),
                    o => TargetPropertyMetadata, targetGetter, targetSetter, previousTargetValueGetter, previousTargetValueSetter);
                // The previous-value descriptor is tied back to TargetPropertyDescriptor, which
                // makes it the companion of that particular reference.
                PreviousTargetValuePropertyDescriptor = new PreviousValuePropertyDescriptor<RefreshQuery>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTargetValue", "PreviousTargetValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                    o => PreviousTargetValuePropertyMetadata, previousTargetValueGetter, TargetPropertyDescriptor);
                // Expression descriptors get only a getter, with null for the next two arguments.
                // Writes go through AbstractExpression.SetExpression, as in the merge code below.
                MaxRecordsPropertyDescriptor = new ExpressionPropertyDescriptor<RefreshQuery>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "MaxRecords", "Max. Records", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => MaxRecordsPropertyMetadata, maxRecordsGetter, null, null, CollectionIndex.MaxRecords, MaxRecordsPropertyMetadata, false);
                // Unlike MaxRecords, StartIndex passes the AggregateStartIndex model feature as
                // the last PropertyDescriptorInfo argument.
                StartIndexPropertyDescriptor = new ExpressionPropertyDescriptor<RefreshQuery>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "StartIndex", "Start Index", null, null, false, false, false, true, true, true, false, obj => null, ServiceStudio.ModelFeatures.ModelFeatures.AggregateStartIndex),
                    o => StartIndexPropertyMetadata, startIndexGetter, null, null, CollectionIndex.StartIndex, StartIndexPropertyMetadata, false);
            }
            #endregion
            #region Constructors

            /// <summary>
            /// The typed-parent overloads all funnel into the IParent&lt;AbstractNode&gt;
            /// constructor through an `as` cast.
            /// </summary>
            public RefreshQuery(AbstractEntity parent) : this(parent as IParent<AbstractNode>) { }
            public RefreshQuery(AbstractFlow parent) : this(parent as IParent<AbstractNode>) { }
            public RefreshQuery(NRNodes.AbstractWebInteractiveContentNode parent) : this(parent as IParent<AbstractNode>) { }
            public RefreshQuery(IParent<AbstractNode> parent) : base(parent)
            {
                // Collections start as empty instances rather than null, so members like
                // Arguments.Count and Metadata.Count do not need null checks.
                this._arguments = Collections.EmptyCollection<Argument>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                var @this = this;
                // OnAfterInit runs under the node's write lock. The finally block releases the
                // lock even if initialization throws.
                @this.EnterWriteLock();
                try
                {
                    @this.OnAfterInit();
                }
                finally
                {
                    @this.ExitWriteLock();
                }
            }

            /// <summary>
            /// This key-only constructor sets the empty collections but does not call OnAfterInit,
            /// unlike the constructors that receive a parent.
            /// </summary>
            private RefreshQuery(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                this._arguments = Collections.EmptyCollection<Argument>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            [ModelAPIConstructorAttribute]
            internal RefreshQuery(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                this._arguments = Collections.EmptyCollection<Argument>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                var @this = this;
                @this.EnterWriteLock();
                try
                {
                    @this.OnAfterInit();
                }
                finally
                {
                    @this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Restores undo state read back from the stream written by Serialize.
            /// </summary>
            public RefreshQuery(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                this._arguments = Collections.EmptyCollection<Argument>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                IBinaryDeserializer @this = reader;
                // The read order must match the write order in Serialize: target, previous value,
                // MaxRecords, StartIndex, Arguments, then Metadata. Reordering either side shifts
                // every later field.
                @this.Read(out _target);
                IBinaryDeserializer args = reader;
                args.Read(out _previousTargetValue);
                IBinaryDeserializer args1 = reader;
                args1.Read(out _maxRecords);
                IBinaryDeserializer args2 = reader;
                args2.Read(out _startIndex);
                IBinaryDeserializer args3 = reader;
                args3.Read(out _arguments);
                // A null collection read from the stream is replaced with an empty one, so later
                // code can rely on both collections being non-null.
                if (_arguments == null)
                {
                    this._arguments = Collections.EmptyCollection<Argument>();
                }
                IBinaryDeserializer args4 = reader;
                args4.Read(out _metadata);
                if (_metadata == null)
                {
                    this._metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
            #endregion

            #region Serialization / Deserialization
            /// <summary>
            /// Writes the base state first, then each property and collection in a fixed order.
            /// Each one is written only when the writer accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(TargetPropertyMetadata))
                {
                    writer.Write(_target!);
                }
                if (writer.ShouldSerialize(PreviousTargetValuePropertyMetadata))
                {
                    writer.Write(_previousTargetValue);
                }
                if (writer.ShouldSerialize(MaxRecordsPropertyMetadata))
                {
                    writer.Write(_maxRecords!);
                }
                if (writer.ShouldSerialize(StartIndexPropertyMetadata))
                {
                    writer.Write(_startIndex!);
                }
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
                {
                    // The collections are written through the Arguments and Metadata properties,
                    // while the scalar values use the backing fields directly.
                    writer.Write(Arguments);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write(Metadata);
                }
            }

            /// <summary>
            /// Reads XML attributes. Target is resolved as a reference and the previous value is
            /// taken from its own attribute.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _target = loader.LoadReference<IRefreshQueryTarget>(this, TargetPropertyMetadata);
                _previousTargetValue = loader.GetPreviousValue(PreviousTargetValuePropertyMetadata);
                // When an expression is stored as a child element, InnerLoadChildren loads it
                // instead. Otherwise its string attribute is parsed by SetMaxRecords, deferred
                // through ExecuteDuringLoadOrImport.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() =>
                    {
                        SetMaxRecords(loader.GetString(MaxRecordsPropertyMetadata));
                    });
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() =>
                    {
                        SetStartIndex(loader.GetString(StartIndexPropertyMetadata));
                    });
                }
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes. Expressions saved as elements are skipped here and
            /// written by SaveChildren.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, TargetPropertyMetadata))
                {
                    // The previous-value metadata is passed together with the reference, so the
                    // saver can handle both as one reference.
                    saver.SaveReference(this, TargetPropertyMetadata, PreviousTargetValuePropertyMetadata, _target?.AsAbstractObject);
                }
                // A previous value is saved as its own attribute only while Target is unbound.
                // Once the reference resolves, the name it keeps is not written.
                if (saver.ShouldSave(this, PreviousTargetValuePropertyMetadata) && _previousTargetValue != null && _target == null)
                {
                    saver.AddAttribute(PreviousTargetValuePropertyMetadata, _previousTargetValue);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata) && saver.ShouldSave(this, MaxRecordsPropertyMetadata))
                {
                    saver.AddAttribute(MaxRecordsPropertyMetadata, _maxRecords);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata))
                {
                    saver.AddAttribute(StartIndexPropertyMetadata, _startIndex);
                }
            }

            /// <summary>
            /// Loads child elements after the base. Expressions are loaded here only when
            /// LoadExpressionOrSQLExpressionAsElement reports element form, which complements the
            /// check in LoadPropertyAttributes.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata))
                {
                    loader.LoadChildren(this, MaxRecordsPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata))
                {
                    loader.LoadChildren(this, StartIndexPropertyDescriptor.CollectionIndex);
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

            /// <summary>
            /// Each expression is saved as a child only in element form and only when ShouldSave
            /// allows it. This is the inverse of the attribute path in SavePropertyAttributes.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata) && saver.ShouldSave(this, MaxRecordsPropertyMetadata))
                {
                    saver.SaveChild(MaxRecordsPropertyMetadata, MaxRecordsPropertyDescriptor.CollectionIndex, MaxRecords);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata))
                {
                    saver.SaveChild(StartIndexPropertyMetadata, StartIndexPropertyDescriptor.CollectionIndex, StartIndex);
                }
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
                {
                    // Arguments are written sorted by Key, so the saved order does not depend on
                    // their order in the collection. Metadata keeps its sequence order.
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                }
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            /// <summary>
            /// When the object being replaced is the current target, the replacement goes through
            /// SetTarget with ReferenceReplaced. A replacement that is not an IRefreshQueryTarget
            /// turns into null through the `as` cast.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (_target != null && previousObject == _target.AsAbstractObject)
                {
                    var newValue = newObject as IRefreshQueryTarget;
                    SetTarget(newValue, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Unlike ReplaceReferences, this clears the field directly without going through
            /// SetTarget. It first calls MustBeFalse on the owner eSpace's TrackChanges value.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                this.OwnerESpace.TrackChanges.MustBeFalse();

                if (_target != null && previousObject == _target.AsAbstractObject)
                {
                    _target = null;
                }
            }

            /// <summary>
            /// Yields the base references first, then the target only when it is bound. An unbound
            /// node contributes nothing of its own.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var element in base.ReferedObjects)
                    {
                        yield return element;
                    }
                    if (_target != null)
                        yield return _target.AsAbstractObject;
                }
            }

            /// <summary>
            /// Argument synchronization keeps no state here: the before hook returns null and the
            /// after hook ignores what it receives.
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
            {
                // No-op
                return null;
            }

            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
            {
                // No-op
            }

            /// <summary>
            /// The consumer interface exposes Arguments, Target as the parameter provider, and the
            /// Target descriptor and previous value. Argument synchronization can then compare
            /// arguments with the target's parameters.
            /// </summary>
            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments => Arguments.Cast<IArgument<IInputParameter>>();
            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider => Target;
            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor => TargetPropertyDescriptor;
            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue => PreviousTargetValue;
            /// <summary>
            /// New arguments are constructed with this node as their parent.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() => new Argument(this);

            IInputParametersProvider IInputParametersConsumer.ParametersProvider => Target;

            /// <summary>
            /// Tries to rebind Target after renamedObj is renamed. It returns true when there is
            /// nothing to rebind, meaning no previous value or a different name. For example, with
            /// PreviousName "Items", an object named "items" matches case-insensitively.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                var succeeds = true;
                string nameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                string refName = ((IObject)renamedObj).AsAbstractObject.Name;
                if (PreviousTargetValue != null && StringUtils.EqualsIgnoreCase(refName,PreviousTargetValue.PreviousName))
                {
                    // A matching name on an object that is not a refresh target fails the rebind
                    // rather than being skipped.
                    if (renamedObj is not IRefreshQueryTarget specificValue)
                        succeeds = false;
                    else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousTargetValue.PreviousNameUsedInReference) &&
                        TargetPropertyDescriptor.IsValid(this, renamedObj) &&
                        IsValidValueForPropertyRebind(TargetPropertyDescriptor, renamedObj))
                    {
                        // Binding clears PreviousTargetValue, which also removes the name from
                        // UnboundReferencesNames.
                        Target = specificValue;
                        PreviousTargetValue = null;
                    }
                    else
                        succeeds = false;
                }
                return succeeds;
            }

            /// <summary>
            /// Yields at most one name: the previous target name while a previous value is held.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (PreviousTargetValue != null)
                        yield return PreviousTargetValue.PreviousName;
                }
            }
            #endregion

            #region Events
            /// <summary>
            /// Raises a property update for each of the four properties that the merge set. The
            /// Arguments and Metadata collections are not announced here.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(RefreshQuery.TargetPropertyMetadata))
                {
                    this.OnPropertyUpdate(RefreshQuery.TargetPropertyMetadata);
                }
                if (wasSet(RefreshQuery.PreviousTargetValuePropertyMetadata))
                {
                    this.OnPropertyUpdate(RefreshQuery.PreviousTargetValuePropertyMetadata);
                }
                if (wasSet(RefreshQuery.MaxRecordsPropertyMetadata))
                {
                    this.OnPropertyUpdate(RefreshQuery.MaxRecordsPropertyMetadata);
                }
                if (wasSet(RefreshQuery.StartIndexPropertyMetadata))
                {
                    this.OnPropertyUpdate(RefreshQuery.StartIndexPropertyMetadata);
                }
            }
            #endregion

            #region Merge
            /// <summary>
            /// The previous value is merged before Target. A foreign target with no live local
            /// match creates a new PreviousValue, and setting the previous value afterwards would
            /// overwrite it.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignObject = (Nodes.RefreshQuery)Match.ForeignObject!;
                if (Match.SkipProperty(RefreshQuery.PreviousTargetValuePropertyMetadata))
                {
                    skippedProperties.Add(RefreshQuery.PreviousTargetValuePropertyMetadata);
                }
                else
                {
                    SetPreviousTargetValue(foreignObject.PreviousTargetValue, SetReason.Merge);
                }
                if (Match.SkipProperty(RefreshQuery.TargetPropertyMetadata))
                {
                    skippedProperties.Add(RefreshQuery.TargetPropertyMetadata);
                }
                else
                {
                    var foreignRef = foreignObject.Target;
                    // Maps the foreign target to its local match. A local match that is a zombie
                    // counts as no match.
                    IRefreshQueryTarget? localRef = foreignRef == null ? null : (IRefreshQueryTarget)MatchTree.ForeignToLocal(foreignRef.AsAbstractObject);
                    if (localRef != null && localRef.AsAbstractObject.IsZombie)
                        localRef = null;
                    // When the foreign side is bound but has no usable local counterpart, its name
                    // is kept as a PreviousValue so Rebind can restore it later. Target is then
                    // set to null.
                    if (localRef == null && foreignRef != null)
                    {
                        IReferedByName referedByName = (IReferedByName)foreignRef;
                        PreviousTargetValue = new PreviousValue(this, referedByName);
                    }
                    SetTarget(localRef, SetReason.Merge);
                }
            }

            /// <summary>
            /// Each expression is either recorded as skipped or rebuilt locally from the foreign
            /// one. SetExpression maps objects referenced inside the expression through
            /// MatchTree.ForeignToLocal.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var foreignObject = (Nodes.RefreshQuery)Match.ForeignObject!;
                if (Match.SkipProperty(RefreshQuery.MaxRecordsPropertyMetadata, foreignObject?.MaxRecords))
                {
                    skippedProperties.Add(RefreshQuery.MaxRecordsPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, MaxRecordsPropertyDescriptor, foreignObject.MaxRecords, obj => MatchTree.ForeignToLocal(obj));
                    // After rebuilding, the foreign expression's Match is reused and pointed at
                    // the new local expression. This keeps later merge steps on the matched pair.
                    if (foreignObject.MaxRecords != null)
                    {
                        // Match new expression to ForeignObject Expression
                        this.MaxRecords.Match = foreignObject.MaxRecords.Match;
                        this.MaxRecords.Match.LocalObject = this.MaxRecords;
                    }
                }
                if (Match.SkipProperty(RefreshQuery.StartIndexPropertyMetadata, foreignObject?.StartIndex))
                {
                    skippedProperties.Add(RefreshQuery.StartIndexPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, foreignObject.StartIndex, obj => MatchTree.ForeignToLocal(obj));
                    if (foreignObject.StartIndex != null)
                    {
                        // Match new expression to ForeignObject Expression
                        this.StartIndex.Match = foreignObject.StartIndex.Match;
                        this.StartIndex.Match.LocalObject = this.StartIndex;
                    }
                }
            }
            #endregion

            #region ApplyFunctions
            /// <summary>
            /// Text resources are visited for an expression only when it is set and the object kind
            /// reports translation resources for that property name.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (MaxRecords != null
                    && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "MaxRecords", MaxRecords))
                {
                    MaxRecords.ApplyToTextResources(action);
                }
                if (StartIndex != null
                    && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "StartIndex", StartIndex))
                {
                    StartIndex.ApplyToTextResources(action);
                }
            }
            #endregion
            #region Misc
            /// <summary>
            /// Scope lookups for this node use the RefreshQuery-specific scope entry and top-level
            /// scope cache types.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new RefreshQuery.RefreshQueryScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new RefreshQuery.RefreshQueryScopeCache(this);
            }
            #endregion
        }
    }
}
