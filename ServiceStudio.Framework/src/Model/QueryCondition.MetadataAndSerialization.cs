/*
 * Gives QueryCondition its model plumbing: property metadata and descriptors, change-tracked
 * setters, binary and XML persistence, reference bookkeeping, merge support, and two child
 * collections, the Metadata sequence and the single Condition expression. Each Set* method ignores
 * a value equal to the stored one, takes the write lock, calls Operations.CreateChangeField with
 * that field's getter/setter pair before assigning, and then raises OnPropertyUpdate with the
 * field's PropertyMetadata. The four SimpleQueryRecord setters also register this object as a
 * referer of the new record and unregister it from the old one. The static PropertyMetadata
 * objects are the shared keys that binary serialization, XML save and load, merge skipping and
 * change notifications all look up, so a new property needs an entry in each of those methods.
 * Merge code copies values from the matched foreign object (Match.ForeignObject) into the local
 * one through the same setters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Expressions;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Undo;
using C5;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    public sealed partial class QueryCondition : IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Per-instance cache for Properties; it stays null until that getter first runs, then
        /// holds the materialized array of base descriptors followed by this type's own
        /// descriptors.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// Static lists shared by every QueryCondition: specificProperties and propertyCollection
        /// are built once on first access and then reused, and inheritedProperties is only ever
        /// assigned an empty list in this class.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Getter/setter pairs, one per tracked field, handed to Operations.CreateChangeField so it
        /// can read and write the private backing field from outside the instance; each Set* method
        /// must pass the pair that names its own field.
        /// </summary>
        private static readonly Func<QueryCondition, AbstractExpression> _conditionGetter = obj => obj._condition;
        private static readonly Action<QueryCondition, AbstractExpression> _conditionSetter = (obj, val) => obj._condition = val;
        private static readonly Func<QueryCondition, JoinType> _joinTypeGetter = obj => obj._joinType;
        private static readonly Action<QueryCondition, JoinType> _joinTypeSetter = (obj, val) => obj._joinType = val;
        private static readonly Func<QueryCondition, JoinType> _previousJoinTypeGetter = obj => obj._previousJoinType;
        private static readonly Action<QueryCondition, JoinType> _previousJoinTypeSetter = (obj, val) => obj._previousJoinType = val;
        private static readonly Func<QueryCondition, SimpleQueryRecord> _leftTableGetter = obj => obj._leftTable;
        private static readonly Action<QueryCondition, SimpleQueryRecord> _leftTableSetter = (obj, val) => obj._leftTable = val;
        private static readonly Func<QueryCondition, SimpleQueryRecord> _previousLeftTableGetter = obj => obj._previousLeftTable;
        private static readonly Action<QueryCondition, SimpleQueryRecord> _previousLeftTableSetter = (obj, val) => obj._previousLeftTable = val;
        private static readonly Func<QueryCondition, SimpleQueryRecord> _rightTableGetter = obj => obj._rightTable;
        private static readonly Action<QueryCondition, SimpleQueryRecord> _rightTableSetter = (obj, val) => obj._rightTable = val;
        private static readonly Func<QueryCondition, SimpleQueryRecord> _previousRightTableGetter = obj => obj._previousRightTable;
        private static readonly Action<QueryCondition, SimpleQueryRecord> _previousRightTableSetter = (obj, val) => obj._previousRightTable = val;
        private static readonly Func<QueryCondition, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<QueryCondition, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        private static readonly Func<QueryCondition, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<QueryCondition, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        private static readonly Func<QueryCondition, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<QueryCondition, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        private static readonly Func<QueryCondition, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<QueryCondition, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        private static readonly Func<QueryCondition, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<QueryCondition, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        private static readonly Func<QueryCondition, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<QueryCondition, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// One metadata entry per stored property, used as the key in ShouldSerialize, ShouldSave,
        /// the loader reads, Match.SkipProperty, wasSet and OnPropertyUpdate. The first string is
        /// the property name; LeftTable and RightTable give LeftEntity and RightEntity as their
        /// second name, and the three Previous* entries give an empty one. The boolean arguments
        /// are positional, so their order must match the PropertyMetadata constructor.
        /// </summary>
        public static readonly PropertyMetadata ConditionPropertyMetadata = new PropertyMetadata("Condition", "Condition", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata JoinTypePropertyMetadata = new PropertyMetadata("JoinType", "JoinType", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousJoinTypePropertyMetadata = new PropertyMetadata("PreviousJoinType", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata LeftTablePropertyMetadata = new PropertyMetadata("LeftTable", "LeftEntity", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata PreviousLeftTablePropertyMetadata = new PropertyMetadata("PreviousLeftTable", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata RightTablePropertyMetadata = new PropertyMetadata("RightTable", "RightEntity", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata PreviousRightTablePropertyMetadata = new PropertyMetadata("PreviousRightTable", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Collection metadata for the two child collections. Metadata takes AbstractMetadataKind
        /// children; Condition takes AbstractExpressionKind children and shares
        /// CollectionIndex.Condition with ConditionPropertyDescriptor, which is why the collection
        /// lookups below can compare against either one.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        public static readonly CollectionMetadata ConditionCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Condition, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// Descriptor for the Condition expression. It is given no setter delegate, so in this
        /// class the expression changes through SetCondition(string), AddExpression,
        /// RemoveExpression and merge rather than through a descriptor write.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<QueryCondition> ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<QueryCondition>(
            new PropertyDescriptorInfo(PropertyType.Condition, "Condition", "Condition", "ServiceStudio.Framework/Images/QueryCondition.ico", null, false, false, false, true, true, false, false, obj => null, null),
            o => ConditionPropertyMetadata, obj => obj.Condition, null, null, BridaNia.Model.Implementation.CollectionIndex.Condition, ConditionPropertyMetadata, false);

        /// <summary>
        /// Its default comes from JoinTypeDefaultValue, which is JoinType.None, and writes go
        /// through the public JoinType setter, so they are change-tracked and raise an update.
        /// </summary>
        public static readonly EnumPropertyDescriptor<QueryCondition, JoinType> JoinTypePropertyDescriptor = new EnumPropertyDescriptor<QueryCondition, JoinType>(
            new PropertyDescriptorInfo(PropertyType.JoinType, "JoinType", "Join Type", null, null, false, false, false, true, true, false, false, obj => ((QueryCondition)obj).JoinTypeDefaultValue, null),
            o => JoinTypePropertyMetadata, obj => obj.JoinType, (obj, val) => obj.JoinType = val);

        /// <summary>
        /// Given no setter delegate; the value changes only inside this class through the private
        /// setter, from CheckJoinCondition, RefreshState and merge.
        /// </summary>
        public static readonly EnumPropertyDescriptor<QueryCondition, JoinType> PreviousJoinTypePropertyDescriptor = new EnumPropertyDescriptor<QueryCondition, JoinType>(
            new PropertyDescriptorInfo(PropertyType.JoinType, "PreviousJoinType", "Previous Join Type", null, null, true, false, true, false, false, false, false, obj => ((QueryCondition)obj).PreviousJoinTypeDefaultValue, null),
            o => PreviousJoinTypePropertyMetadata, obj => obj.PreviousJoinType, null);

        /// <summary>
        /// The four table descriptors write through the private property setters, so a descriptor
        /// write still runs the AddReferer/RemoveReferer bookkeeping of the matching Set* method.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<QueryCondition, SimpleQueryRecord> LeftTablePropertyDescriptor = new ModelObjectPropertyDescriptor<QueryCondition, SimpleQueryRecord>(
            new PropertyDescriptorInfo(PropertyType.Table, "LeftTable", "LeftTable", null, null, true, false, true, false, false, true, false, obj => null, null),
            o => LeftTablePropertyMetadata, obj => obj.LeftTable, (obj, val) => obj.LeftTable = val);

        public static readonly ModelObjectPropertyDescriptor<QueryCondition, SimpleQueryRecord> PreviousLeftTablePropertyDescriptor = new ModelObjectPropertyDescriptor<QueryCondition, SimpleQueryRecord>(
            new PropertyDescriptorInfo(PropertyType.Table, "PreviousLeftTable", "PreviousLeftTable", null, null, true, false, true, false, false, true, false, obj => null, null),
            o => PreviousLeftTablePropertyMetadata, obj => obj.PreviousLeftTable, (obj, val) => obj.PreviousLeftTable = val);

        public static readonly ModelObjectPropertyDescriptor<QueryCondition, SimpleQueryRecord> RightTablePropertyDescriptor = new ModelObjectPropertyDescriptor<QueryCondition, SimpleQueryRecord>(
            new PropertyDescriptorInfo(PropertyType.Table, "RightTable", "RightTable", null, null, true, false, true, false, false, true, false, obj => null, null),
            o => RightTablePropertyMetadata, obj => obj.RightTable, (obj, val) => obj.RightTable = val);

        public static readonly ModelObjectPropertyDescriptor<QueryCondition, SimpleQueryRecord> PreviousRightTablePropertyDescriptor = new ModelObjectPropertyDescriptor<QueryCondition, SimpleQueryRecord>(
            new PropertyDescriptorInfo(PropertyType.Table, "PreviousRightTable", "PreviousRightTable", null, null, true, false, true, false, false, true, false, obj => null, null),
            o => PreviousRightTablePropertyMetadata, obj => obj.PreviousRightTable, (obj, val) => obj.PreviousRightTable = val);

        public static readonly StringPropertyDescriptor<QueryCondition> CreatedByPropertyDescriptor = new StringPropertyDescriptor<QueryCondition>(
            new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);

        public static readonly StringPropertyDescriptor<QueryCondition> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<QueryCondition>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);

        public static readonly DateTimePropertyDescriptor<QueryCondition> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<QueryCondition>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);

        public static readonly StringPropertyDescriptor<QueryCondition> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<QueryCondition>(
            new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);

        public static readonly DateTimePropertyDescriptor<QueryCondition> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<QueryCondition>(
            new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);

        /// <summary>
        /// Overload for the usual parent type; the cast throws InvalidCastException if the query
        /// does not implement IParent&lt;QueryCondition&gt;, and a null query fails when the other
        /// constructor reads parent.AsAbstractObject.
        /// </summary>
        public QueryCondition(Nodes.SimpleQuery parent) : this((IParent<QueryCondition>)parent)
        {
        }

        /// <summary>
        /// Creates a new condition attached to parent. _metadata is reset to the empty sequence
        /// before OnAfterInit, so initialization code sees a usable collection, and OnAfterInit
        /// runs under the write lock, which the finally block releases even if it throws.
        /// </summary>
        public QueryCondition(IParent<QueryCondition> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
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
        /// Bare instance used by Kind.CreateInstanceFromLoader and Kind.CreateInstanceOnMerge; it
        /// skips OnAfterInit, and its fields stay at their defaults until the loader or merge code
        /// fills them.
        /// </summary>
        private QueryCondition(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Restores state from an undo stream. After the base constructor consumes its part, fields
        /// are read in the same order Serialize writes them, so a field added, removed or moved
        /// there must change here in the same way.
        /// </summary>
        public QueryCondition(IUndoDeserializer reader) : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            var deserializer = (IBinaryDeserializer)reader;
            deserializer.Read<AbstractExpression>(out _condition);
            deserializer.Read<JoinType>(out _joinType);
            deserializer.Read<JoinType>(out _previousJoinType);
            deserializer.Read<SimpleQueryRecord>(out _leftTable);
            deserializer.Read<SimpleQueryRecord>(out _previousLeftTable);
            deserializer.Read<SimpleQueryRecord>(out _rightTable);
            deserializer.Read<SimpleQueryRecord>(out _previousRightTable);
            deserializer.Read(out _createdBy);
            deserializer.Read(out _lastModifiedBy);
            deserializer.Read(out _lastModifiedDate);
            deserializer.Read(out _lastMergedBy);
            deserializer.Read(out _lastMergedDate);
            deserializer.Read<ISSSequence<AbstractMetadata>>(out _metadata);
            // A null sequence from the stream is replaced by the empty one so Metadata, AddChild
            // and InitializeCollectionDuringLoad can use it without a null check.
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Every instance reports the one shared Kind.Instance.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return Kind.Instance; }
        }

        /// <summary>
        /// Backing field of Condition; written by SetCondition(AbstractExpression) and by the undo
        /// constructor.
        /// </summary>
        private AbstractExpression _condition;

        /// <summary>
        /// Change-tracked write of the Condition expression. The inequality check keeps a repeated
        /// value from creating a change record; CreateChangeField runs before the assignment, while
        /// the getter still returns the old expression. Unlike the other setters, the update
        /// notification is skipped when SkipPropertyUpdate(value) returns true.
        /// </summary>
        private void SetCondition(AbstractExpression value, SetReason reason)
        {
            if (_condition != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
                    _condition = value;
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(ConditionPropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Kind of join; JoinType.None means the condition is not treated as a join by Icon,
        /// DisplayName, property visibility and CheckJoinCondition.
        /// </summary>
        private JoinType _joinType;

        public JoinType JoinType
        {
            get { return _joinType; }
            set { SetJoinType(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same compare, lock, record and notify sequence as SetCondition without the
        /// SkipPropertyUpdate test; used by the public setter and by merge with SetReason.Merge.
        /// </summary>
        private void SetJoinType(JoinType value, SetReason reason)
        {
            if (_joinType != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _joinTypeGetter, _joinTypeSetter, JoinTypePropertyDescriptor.PropertyCSharpType);
                    _joinType = value;
                    OnPropertyUpdate(JoinTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The join kind the condition had when it last stopped being a join, so CheckJoinCondition
        /// can restore it when the condition becomes a join again.
        /// </summary>
        private JoinType _previousJoinType;
        public JoinType PreviousJoinType
        {
            get { return _previousJoinType; }
            private set { SetPreviousJoinType(value, SetReason.PropertyChanged); }
        }

        private void SetPreviousJoinType(JoinType value, SetReason reason)
        {
            if (_previousJoinType != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _previousJoinTypeGetter, _previousJoinTypeSetter, PreviousJoinTypePropertyDescriptor.PropertyCSharpType);
                    _previousJoinType = value;
                    OnPropertyUpdate(PreviousJoinTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Destination record of the join (dstRecord in CheckJoinCondition); null when the
        /// condition is not a join.
        /// </summary>
        private SimpleQueryRecord _leftTable;
        public SimpleQueryRecord LeftTable
        {
            get { return _leftTable; }
            private set { SetLeftTable(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Change-tracked write of LeftTable that keeps referer links in step. The old record is
        /// captured before the field is overwritten, the new one gets AddReferer before the old one
        /// gets RemoveReferer, and a null on either side skips that call. Example: moving from
        /// record A to record B calls B.AddReferer(this) then A.RemoveReferer(this); setting null
        /// only calls A.RemoveReferer(this).
        /// </summary>
        private void SetLeftTable(SimpleQueryRecord value, SetReason reason)
        {
            if (_leftTable != value)
            {
                EnterWriteLock();
                try
                {
                    SimpleQueryRecord oldReferee1 = _leftTable;
                    Operations.CreateChangeField(this, _leftTableGetter, _leftTableSetter, LeftTablePropertyDescriptor.PropertyCSharpType);
                    _leftTable = value;
                    if (_leftTable != null)
                    {
                        _leftTable.AddReferer(this);
                    }

                    if (oldReferee1 != null)
                    {
                        oldReferee1.RemoveReferer(this);
                    }

                    OnPropertyUpdate(LeftTablePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Left table before its last change, kept so a later join can detect that the tables
        /// swapped sides and mirror Left and Right.
        /// </summary>
        private SimpleQueryRecord _previousLeftTable;
        public SimpleQueryRecord PreviousLeftTable
        {
            get { return _previousLeftTable; }
            private set { SetPreviousLeftTable(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same referer bookkeeping as SetLeftTable, so a record held only in a Previous* slot
        /// still has this condition registered as a referer.
        /// </summary>
        private void SetPreviousLeftTable(SimpleQueryRecord value, SetReason reason)
        {
            if (_previousLeftTable != value)
            {
                EnterWriteLock();
                try
                {
                    SimpleQueryRecord oldReferee1 = _previousLeftTable;
                    Operations.CreateChangeField(this, _previousLeftTableGetter, _previousLeftTableSetter, PreviousLeftTablePropertyDescriptor.PropertyCSharpType);
                    _previousLeftTable = value;
                    if (_previousLeftTable != null)
                    {
                        _previousLeftTable.AddReferer(this);
                    }

                    if (oldReferee1 != null)
                    {
                        oldReferee1.RemoveReferer(this);
                    }

                    OnPropertyUpdate(PreviousLeftTablePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Source record of the join (sourceRecord in CheckJoinCondition); null when the condition
        /// is not a join.
        /// </summary>
        private SimpleQueryRecord _rightTable;
        public SimpleQueryRecord RightTable
        {
            get { return _rightTable; }
            private set { SetRightTable(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same referer handling as SetLeftTable, for the right slot.
        /// </summary>
        private void SetRightTable(SimpleQueryRecord value, SetReason reason)
        {
            if (_rightTable != value)
            {
                EnterWriteLock();
                try
                {
                    SimpleQueryRecord oldReferee1 = _rightTable;
                    Operations.CreateChangeField(this, _rightTableGetter, _rightTableSetter, RightTablePropertyDescriptor.PropertyCSharpType);
                    _rightTable = value;
                    if (_rightTable != null)
                    {
                        _rightTable.AddReferer(this);
                    }

                    if (oldReferee1 != null)
                    {
                        oldReferee1.RemoveReferer(this);
                    }

                    OnPropertyUpdate(RightTablePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Right table before its last change, used with PreviousLeftTable to detect swapped sides.
        /// </summary>
        private SimpleQueryRecord _previousRightTable;
        public SimpleQueryRecord PreviousRightTable
        {
            get { return _previousRightTable; }
            private set { SetPreviousRightTable(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same referer handling as SetPreviousLeftTable, for the right slot.
        /// </summary>
        private void SetPreviousRightTable(SimpleQueryRecord value, SetReason reason)
        {
            if (_previousRightTable != value)
            {
                EnterWriteLock();
                try
                {
                    SimpleQueryRecord oldReferee1 = _previousRightTable;
                    Operations.CreateChangeField(this, _previousRightTableGetter, _previousRightTableSetter, PreviousRightTablePropertyDescriptor.PropertyCSharpType);
                    _previousRightTable = value;
                    if (_previousRightTable != null)
                    {
                        _previousRightTable.AddReferer(this);
                    }

                    if (oldReferee1 != null)
                    {
                        oldReferee1.RemoveReferer(this);
                    }

                    OnPropertyUpdate(PreviousRightTablePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private string _createdBy;
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The value is normalized with FixEmptyStringAndRemoveNewLines before the comparison, so
        /// an input that normalizes to the stored string records no change and raises no update,
        /// and values written through here are stored in normalized form.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private string _lastModifiedBy;
        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same normalization and comparison as SetCreatedBy.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private DateTime _lastModifiedDate;
        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// DateTime values are compared with !=, which looks only at ticks, so two values that
        /// differ only in DateTimeKind count as equal and create no change record.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private string _lastMergedBy;
        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        private void SetLastMergedBy(string value, SetReason reason)
        {
            // Same normalization as SetCreatedBy before comparing.
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private DateTime _lastMergedDate;
        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            // Tick-only comparison, as in SetLastModifiedDate.
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Both flags are fixed: a condition is not a merge unit on its own and does not support
        /// Find.
        /// </summary>
        public override bool IsMergeUnit
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsFind
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Typed parent; the cast throws InvalidCastException if the parent is not a SimpleQuery,
        /// the only parent kind that Kind.IsAllowedInKind accepts.
        /// </summary>
        public new Nodes.SimpleQuery Parent
        {
            get { return (Nodes.SimpleQuery)GetParent(); }
        }

        /// <summary>
        /// Hands the action both the parent query and this condition.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute((Nodes.SimpleQuery)Parent, this);
        }

        /// <summary>
        /// Visitor double dispatch: each override calls the visitor member for QueryCondition, so
        /// visitors handle this type without type tests.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The explicit cast selects the QueryCondition overload of OnEnter at compile time;
            // CallOnExitOfVisitor does the same for OnExit.
            return visitor.OnEnter((QueryCondition)this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit((QueryCondition)this);
        }

        /// <summary>
        /// Built lazily as base descriptors followed by the twelve own descriptors in a fixed
        /// order, and materialized with ToArray so later enumerations do not re-run Concat; the
        /// per-instance cache is assigned only here and is not rebuilt.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]{ConditionPropertyDescriptor, JoinTypePropertyDescriptor,PreviousJoinTypePropertyDescriptor,LeftTablePropertyDescriptor,PreviousLeftTablePropertyDescriptor,RightTablePropertyDescriptor,PreviousRightTablePropertyDescriptor,CreatedByPropertyDescriptor,LastModifiedByPropertyDescriptor,LastModifiedDatePropertyDescriptor,LastMergedByPropertyDescriptor,LastMergedDatePropertyDescriptor}).ToArray();
                }
                return properties;
            }

        }

        /// <summary>
        /// Matches the name against each own descriptor's Name with ordinal, case-sensitive string
        /// equality, and passes any other name, including null, to the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ConditionPropertyDescriptor.Name)
            {
                return ConditionPropertyDescriptor;
            }
            else if (name == JoinTypePropertyDescriptor.Name)
            {
                return JoinTypePropertyDescriptor;
            }
            else if (name == PreviousJoinTypePropertyDescriptor.Name)
            {
                return PreviousJoinTypePropertyDescriptor;
            }
            else if (name == LeftTablePropertyDescriptor.Name)
            {
                return LeftTablePropertyDescriptor;
            }
            else if (name == PreviousLeftTablePropertyDescriptor.Name)
            {
                return PreviousLeftTablePropertyDescriptor;
            }
            else if (name == RightTablePropertyDescriptor.Name)
            {
                return RightTablePropertyDescriptor;
            }
            else if (name == PreviousRightTablePropertyDescriptor.Name)
            {
                return PreviousRightTablePropertyDescriptor;
            }
            else if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            else if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            else if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            else if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            else if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            else
            {
                return base.GetPropertyByName(name);
            }
        }

        /// <summary>
        /// Only the Condition descriptor adds its own validation on top of the base checks.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            ConditionPropertyDescriptor.Validate(this, addMessage);
        }

        /// <summary>
        /// Iterator method, so nothing runs until it is enumerated. For IIntermediateObject it
        /// yields only the Metadata collection; for any other type it yields nothing, after calling
        /// CheckIfTypeIsInTypesForESpaceElementSelector with that type during enumeration.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same result as GetCollectionsThatMayHaveChildrenOfType, for direct children.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #region metadata collection
        /// <summary>
        /// Starts as the empty sequence; AddChild swaps in a real one through
        /// Collections.Initialize, and InitializeCollectionDuringLoad replaces it during load.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// The private setter records the change but takes no lock and raises no collection update;
        /// AddChild raises the update itself after adding.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Reorders the local Metadata to follow the matched foreign object's order unless the
        /// merge skips this collection, and raises a ChildMoved update only when MergeOrderWith
        /// returns true.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The object paired with this one by the merge; the cast assumes it is also a
            // QueryCondition.
            var matchedSelf = (QueryCondition)Match.ForeignObject;
            if ((!Match.SkipProperty(MetadataCollectionMetadata.Index)) && Metadata != null)
            {
                if (Metadata.MergeOrderWith(matchedSelf.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }

        #endregion //metadata collection

        /// <summary>
        /// Fixed order: the base TextResources collection, then Metadata, then Condition.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return QueryCondition.MetadataCollectionMetadata;
                yield return QueryCondition.ConditionCollectionMetadata;
            }
        }

        /// <summary>
        /// Metadata accepts AbstractMetadataKind and the Condition index accepts
        /// AbstractExpressionKind, each only when childKind.IsAllowedIn(this) also agrees; other
        /// indices go to base.
        /// </summary>
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == QueryCondition.MetadataCollectionMetadata.Index)
            {
                return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
            }
            else if (collectionIndex == QueryCondition.ConditionPropertyDescriptor.CollectionIndex)
            {
                return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
            }
            else
            {
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the live Metadata sequence, or for the Condition index the single Condition
        /// wrapped as a sequence by Collections.ToSSSequence; other indices go to base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == QueryCondition.MetadataCollectionMetadata.Index)
            {
                return _metadata;
            }
            else if (collectionIndex == QueryCondition.ConditionPropertyDescriptor.CollectionIndex)
            {
                return Collections.ToSSSequence(Condition);
            }
            else
            {
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Prepares Metadata to receive capacity loaded children. Without the feature flag the
        /// current sequence must be read-only; with it, a writable sequence is also accepted when
        /// the index may contain system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == QueryCondition.MetadataCollectionMetadata.Index)
            {
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }

                // An empty sequence is replaced by a new one of the given capacity. A non-empty
                // one may hold only system-structure items, which are copied first into a sequence
                // sized for both. Example: 2 system items and capacity 3 give a new sequence of
                // capacity 5 that starts with those 2.
                if (_metadata.IsEmpty())
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, QueryCondition.MetadataCollectionMetadata, capacity);
                else
                {
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    // In this case we must create a new collection because it will contain both system items and new items
                    ISSSequence<AbstractMetadata> oldCollection = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, QueryCondition.MetadataCollectionMetadata, capacity + oldCollection.Count);
                    _metadata.AddAll(oldCollection);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        /// <summary>
        /// Checks if child collection with the specified collection index is empty on a collection that exists or not.
        /// </summary>
        /// <param name="collectionIndex"></param>
        /// <returns>false if child collection is non-empty, true if it is empty or not initialized.</returns>
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            // Condition counts as empty when the expression is null; Metadata uses IsEmpty on the
            // current sequence.
            if (collectionIndex == QueryCondition.MetadataCollectionMetadata.Index)
            {
                return Metadata.IsEmpty();
            }
            else if (collectionIndex == QueryCondition.ConditionPropertyDescriptor.CollectionIndex)
            {
                return Condition == null;
            }
            else
            {
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        #region IParent<AbstractMetadata> Members
        /// <summary>
        /// Adds a metadata child. Collections.Initialize runs through the Metadata setter, so
        /// swapping the empty sequence for a real one is change-recorded, and both steps run inside
        /// DoModelChangeAffectingScopeCaches with the isLazyLoading flag; OnAfterChildAdded and
        /// then the ChildCreated update run after that block.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, QueryCondition.MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(QueryCondition.MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is taken before removal because OnAfterChildRemoved needs the child's old
        /// position. Notification order is the reverse of AddChild: the ChildDeleted update first,
        /// then OnAfterChildRemoved.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(QueryCondition.MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as a ChildUpdated collection update carrying the original
        /// change data, then calls OnAfterChildUpdated.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(QueryCondition.MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every AbstractMetadata child lives in Metadata, so this method and GetChildCollection
        /// below ignore the child argument.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
        #endregion //IParent<AbstractMetadata> Members

        /// <summary>
        /// Any AbstractMetadataKind maps to Metadata; other kinds go to base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            else
                return base.GetChildCollectionMetadataForKind(kind);
        }
        #region Expression
        /// <summary>
        /// Read-only accessor; the expression is replaced through SetCondition(string),
        /// AddExpression, RemoveExpression or merge.
        /// </summary>
        public AbstractExpression Condition
        {
            get
            {
                return _condition;
            }
        }

        /// <summary>
        /// Sets the condition from source text; AbstractExpression.SetExpression builds the
        /// expression for ConditionPropertyDescriptor. CreateJoinCondition and the attribute load
        /// path both use it.
        /// </summary>
        public void SetCondition(string value)
        {
            AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
        }

        /// <summary>
        /// Both defaults are JoinType.None, the value that means no join throughout this class.
        /// </summary>
        public JoinType JoinTypeDefaultValue => JoinType.None;

        public JoinType PreviousJoinTypeDefaultValue => JoinType.None;

        /// <summary>
        /// Condition is the only expression slot this type adds.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return ConditionCollectionMetadata;
            }
        }

        public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
        {
            if (expressionIndex == ConditionPropertyDescriptor.CollectionIndex)
            {
                return Condition;
            }
            return base.GetExpression(expressionIndex);
        }

        /// <summary>
        /// Accepts a new Condition expression only into an empty slot (MustNotBeSet), so replacing
        /// it takes a RemoveExpression first; the child is stored through the tracked setter and
        /// then OnAfterChildAdded runs. Expressions for other properties go to base.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
            {
                Condition.MustNotBeSet();
                SetCondition(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else
            {
                base.AddExpression(child);
            }
        }

        /// <summary>
        /// Clears the slot after asserting it holds an expression; unlike AddExpression, no
        /// OnAfterChild* call is made here.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
            {
                Condition.MustBeSet();
                SetCondition(null, SetReason.PropertyChanged);
            }
            else
            {
                base.RemoveExpression(child);
            }
        }

        /// <summary>
        /// Maps the Condition expression to its collection metadata; other expressions go to base.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
            {
                return ConditionCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// Condition must be Boolean in the owning eSpace; ValidateExpressionExtra adds the
        /// matching check on the parsed expression.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            RequiredTypes requiredTypes;

            if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
            {
                requiredTypes = new RequiredTypes(OwnerESpace, TypeKind.Boolean);
            }
            else
            {
                requiredTypes = base.GetRequiredExpressionTypes(exprProperty);
            }
            return requiredTypes;
        }

        /// <summary>
        /// Mandatory-value messages for Condition come from its descriptor; other properties go to
        /// base.
        /// </summary>
        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
            if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
            {
                ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
            }
            else
            {
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Writes base state, then each field the writer accepts through ShouldSerialize, in the
        /// order the undo constructor reads them; enums are written as Enum, records as
        /// ISSSerializable, and Metadata last.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ConditionPropertyMetadata))
                writer.Write((ISSSerializable)_condition);
            if (writer.ShouldSerialize(JoinTypePropertyMetadata))
                writer.Write((Enum)_joinType);
            if (writer.ShouldSerialize(PreviousJoinTypePropertyMetadata))
                writer.Write((Enum)_previousJoinType);
            if (writer.ShouldSerialize(LeftTablePropertyMetadata))
                writer.Write((ISSSerializable)_leftTable);
            if (writer.ShouldSerialize(PreviousLeftTablePropertyMetadata))
                writer.Write((ISSSerializable)_previousLeftTable);
            if (writer.ShouldSerialize(RightTablePropertyMetadata))
                writer.Write((ISSSerializable)_rightTable);
            if (writer.ShouldSerialize(PreviousRightTablePropertyMetadata))
                writer.Write((ISSSerializable)_previousRightTable);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write<AbstractMetadata>(Metadata);
        }

        /// <summary>
        /// Reads attributes straight into the fields, bypassing the Set* methods, so this method
        /// makes no change record, update notification or AddReferer call. Condition comes last:
        /// when it is not stored as a child element, its attribute text is parsed through
        /// SetCondition inside ExecuteDuringLoadOrImport; otherwise InnerLoadChildren loads it.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            var simpleReader = (IObjectSimpleAttributeReader)loader;
            _joinType = simpleReader.GetEnum<JoinType>(JoinTypePropertyMetadata);
            _previousJoinType = simpleReader.GetEnum<JoinType>(PreviousJoinTypePropertyMetadata);
            _leftTable = loader.LoadReference<SimpleQueryRecord>(this, LeftTablePropertyMetadata);
            _previousLeftTable = loader.LoadReference<SimpleQueryRecord>(this, PreviousLeftTablePropertyMetadata);
            _rightTable = loader.LoadReference<SimpleQueryRecord>(this, RightTablePropertyMetadata);
            _previousRightTable = loader.LoadReference<SimpleQueryRecord>(this, PreviousRightTablePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
            {
                ExecuteDuringLoadOrImport(() => SetCondition(loader.GetString(ConditionPropertyMetadata)));
            }
        }

        /// <summary>
        /// Mirror of LoadPropertyAttributes: each value is written only when ShouldSave agrees, and
        /// the Condition attribute only when the saver does not store expressions as elements, so a
        /// condition is saved in at most one form.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, JoinTypePropertyMetadata))
                saver.AddAttribute(JoinTypePropertyMetadata, (Enum)_joinType);
            if (saver.ShouldSave(this, PreviousJoinTypePropertyMetadata))
                saver.AddAttribute(PreviousJoinTypePropertyMetadata, (Enum)_previousJoinType);
            if (saver.ShouldSave(this, LeftTablePropertyMetadata))
                saver.SaveReference(this, LeftTablePropertyMetadata, null, _leftTable);
            if (saver.ShouldSave(this, PreviousLeftTablePropertyMetadata))
                saver.SaveReference(this, PreviousLeftTablePropertyMetadata, null, _previousLeftTable);
            if (saver.ShouldSave(this, RightTablePropertyMetadata))
                saver.SaveReference(this, RightTablePropertyMetadata, null, _rightTable);
            if (saver.ShouldSave(this, PreviousRightTablePropertyMetadata))
                saver.SaveReference(this, PreviousRightTablePropertyMetadata, null, _previousRightTable);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
                saver.AddAttribute(ConditionPropertyMetadata, _condition);
        }

        /// <summary>
        /// Loads Condition as a child element only in element mode, the counterpart of the
        /// attribute path, then Metadata children when the loader asks for them.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
            {
                loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, MetadataCollectionMetadata.Index);
            }
        }

        /// <summary>
        /// Element-mode counterpart of SavePropertyAttributes: Condition is saved as a child only
        /// when element mode and ShouldSave both hold, and Metadata is saved with its current
        /// count.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
            {
                saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        #endregion

        #region References
        /// <summary>
        /// Retargets every table slot that points to previousObject. Each slot is checked on its
        /// own, so a record held in both LeftTable and PreviousLeftTable is replaced in both; the
        /// as-cast turns a newObject that is not a SimpleQueryRecord into null, which clears the
        /// slot. The Set* calls keep referer links and change records.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_leftTable != null && previousObject == _leftTable)
                SetLeftTable(newObject as SimpleQueryRecord, SetReason.ReferenceReplaced);
            if (_previousLeftTable != null && previousObject == _previousLeftTable)
                SetPreviousLeftTable(newObject as SimpleQueryRecord, SetReason.ReferenceReplaced);
            if (_rightTable != null && previousObject == _rightTable)
                SetRightTable(newObject as SimpleQueryRecord, SetReason.ReferenceReplaced);
            if (_previousRightTable != null && previousObject == _previousRightTable)
                SetPreviousRightTable(newObject as SimpleQueryRecord, SetReason.ReferenceReplaced);
        }

        /// <summary>
        /// Requires change tracking to be off, then nulls matching slots directly, with no change
        /// record and no RemoveReferer call, unlike ReplaceReferences.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_leftTable != null && previousObject == _leftTable)
                _leftTable = null;
            if (_previousLeftTable != null && previousObject == _previousLeftTable)
                _previousLeftTable = null;
            if (_rightTable != null && previousObject == _rightTable)
                _rightTable = null;
            if (_previousRightTable != null && previousObject == _previousRightTable)
                _previousRightTable = null;
        }

        /// <summary>
        /// Base references first, then each non-null table slot in fixed order; a record held in
        /// two slots is yielded twice.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject referedObject in base.ReferedObjects)
                    yield return referedObject;
                if (_leftTable != null)
                    yield return _leftTable;
                if (_previousLeftTable != null)
                    yield return _previousLeftTable;
                if (_rightTable != null)
                    yield return _rightTable;
                if (_previousRightTable != null)
                    yield return _previousRightTable;
            }
        }
        #endregion

        #region Merge
        /// <summary>
        /// After a merge, raises an update for each property that wasSet reports, including
        /// Condition, which MergeRegularProperties leaves to MergeExpressionsAndSQLExpressions.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(ConditionPropertyMetadata))
                OnPropertyUpdate(ConditionPropertyMetadata);
            if (wasSet(JoinTypePropertyMetadata))
                OnPropertyUpdate(JoinTypePropertyMetadata);
            if (wasSet(PreviousJoinTypePropertyMetadata))
                OnPropertyUpdate(PreviousJoinTypePropertyMetadata);
            if (wasSet(LeftTablePropertyMetadata))
                OnPropertyUpdate(LeftTablePropertyMetadata);
            if (wasSet(PreviousLeftTablePropertyMetadata))
                OnPropertyUpdate(PreviousLeftTablePropertyMetadata);
            if (wasSet(RightTablePropertyMetadata))
                OnPropertyUpdate(RightTablePropertyMetadata);
            if (wasSet(PreviousRightTablePropertyMetadata))
                OnPropertyUpdate(PreviousRightTablePropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata))
                OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata))
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata))
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata))
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata))
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
        }

        /// <summary>
        /// Maps a record from the foreign model to its local match; a null input or a null result
        /// gives null, and a zombie local record also gives null, so a merged slot never points at
        /// a zombie record.
        /// </summary>
        private SimpleQueryRecord ForeignToLocalRecord(SimpleQueryRecord foreignRecord)
        {
            var localRecord = foreignRecord == null ? null : (SimpleQueryRecord)MatchTree.ForeignToLocal(foreignRecord);
            return localRecord != null && localRecord.IsZombie ? null : localRecord;
        }

        /// <summary>
        /// For each non-expression property, either adds its metadata to skippedProperties when
        /// Match.SkipProperty says so, or copies the matched foreign value through its Set* method
        /// with SetReason.Merge. Table references are first translated to local records by
        /// ForeignToLocalRecord.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var matchedSelf = (QueryCondition)Match.ForeignObject;

            if (Match.SkipProperty(JoinTypePropertyMetadata))
                skippedProperties.Add(JoinTypePropertyMetadata);
            else
                SetJoinType(matchedSelf.JoinType, SetReason.Merge);

            if (Match.SkipProperty(PreviousJoinTypePropertyMetadata))
                skippedProperties.Add(PreviousJoinTypePropertyMetadata);
            else
                SetPreviousJoinType(matchedSelf.PreviousJoinType, SetReason.Merge);

            if (Match.SkipProperty(LeftTablePropertyMetadata))
                skippedProperties.Add(LeftTablePropertyMetadata);
            else
                SetLeftTable(ForeignToLocalRecord(matchedSelf.LeftTable), SetReason.Merge);

            if (Match.SkipProperty(PreviousLeftTablePropertyMetadata))
                skippedProperties.Add(PreviousLeftTablePropertyMetadata);
            else
                SetPreviousLeftTable(ForeignToLocalRecord(matchedSelf.PreviousLeftTable), SetReason.Merge);

            if (Match.SkipProperty(RightTablePropertyMetadata))
                skippedProperties.Add(RightTablePropertyMetadata);
            else
                SetRightTable(ForeignToLocalRecord(matchedSelf.RightTable), SetReason.Merge);

            if (Match.SkipProperty(PreviousRightTablePropertyMetadata))
                skippedProperties.Add(PreviousRightTablePropertyMetadata);
            else
                SetPreviousRightTable(ForeignToLocalRecord(matchedSelf.PreviousRightTable), SetReason.Merge);

            if (Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                SetCreatedBy(matchedSelf.CreatedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                SetLastModifiedBy(matchedSelf.LastModifiedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                SetLastModifiedDate(matchedSelf.LastModifiedDate, SetReason.Merge);

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                SetLastMergedBy(matchedSelf.LastMergedBy, SetReason.Merge);

            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                SetLastMergedDate(matchedSelf.LastMergedDate, SetReason.Merge);
        }

        /// <summary>
        /// Merges Condition. The skip test also receives the foreign expression, and a null
        /// matchedSelf passes null there; otherwise SetExpression copies the foreign expression,
        /// mapping its references to local objects with MatchTree.ForeignToLocal.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var matchedSelf = (QueryCondition)Match.ForeignObject;
            if (Match.SkipProperty(ConditionPropertyMetadata, matchedSelf?.Condition))
            {
                skippedProperties.Add(ConditionPropertyMetadata);
                return;
            }
            AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, matchedSelf.Condition, obj => MatchTree.ForeignToLocal(obj));
            // Only when the foreign side has a Condition does the local Condition take over its
            // Match, with that Match's LocalObject pointed back at the local expression.
            if (matchedSelf.Condition != null)
            {
                Condition.Match = matchedSelf.Condition.Match;
                Condition.Match.LocalObject = Condition;
            }
        }
        #endregion

        /// <summary>
        /// Visits Condition's text resources only when it exists and the kind reports translation
        /// resources for the "Condition" property.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            if (Condition != null && AbstractObjectKind.HasTranslationResources(this, default(TextResourceType), "Condition", Condition))
            {
                Condition.ApplyToTextResources(action);
            }
        }

        /// <summary>
        /// After an import or a merge, each of the four table slots goes through
        /// CoerceValueAndKeepPrevious; other refresh reasons leave them as they are.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                LeftTablePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                PreviousLeftTablePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                RightTablePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                PreviousRightTablePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /// <summary>
        /// Static list built on first access: the twelve descriptors plus a wrapper that exposes
        /// Metadata as children. It has no lock of its own; PropertyCollection calls it inside its
        /// lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        ConditionPropertyDescriptor,
                        JoinTypePropertyDescriptor,
                        PreviousJoinTypePropertyDescriptor,
                        LeftTablePropertyDescriptor,
                        PreviousLeftTablePropertyDescriptor,
                        RightTablePropertyDescriptor,
                        PreviousRightTablePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.Index, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Built once under a lock on the QueryCondition type object, so concurrent first calls do
        /// not build it twice. inheritedProperties is always empty here, so the result is the
        /// specific descriptors reordered by CustomizePropertiesOrder, and every instance then gets
        /// the same list object.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(QueryCondition))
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

        /// <summary>
        /// Reports ElementsMetadata once when any metadata child's kind has no model feature or a
        /// feature other than ElementsMetadata; an empty Metadata reports nothing. Example:
        /// children whose features are ElementsMetadata and null report it, because of the null
        /// one.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
    }
}
