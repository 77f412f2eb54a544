/*
 * Models one "order by attribute" entry of a simple query: a sort direction, the query record the
 * entry belongs to, and the entity attribute to sort on. Every public setter goes through a
 * private Set method. Under the write lock, that method records an undo field change, swaps the
 * field, moves referer back-links from the old referenced object to the new one, and raises a
 * property update. If a reference replacement removes the attribute, its name is kept as a
 * previous value and registered with the owning ESpace, so the attribute can be rebound by name
 * later. Setting a real attribute drops that name, and a null query record deletes the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using R5 = BridaNia.Model.Implementation;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Model
{
    public sealed partial class QueryOrderByAttribute : AbstractQueryOrderItem, IObjectWithPropertiesReferedByName
    {
        /// <summary>
        /// Lazily built cache of this instance's property descriptors, filled on the first read of
        /// Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        private R5.Enumerations.Sort _sort;
        private SimpleQueryRecord _queryRecord;
        private AbstractEntityAttribute _attribute;
        /// <summary>
        /// Holds the name of an attribute that could not be resolved, so the entry can still
        /// display it and rebind to a matching attribute later.
        /// </summary>
        private PreviousValue _previousAttributeValue;

        /// <summary>
        /// Getter/setter pairs handed to Undo.Operations.CreateChangeField; they touch the raw
        /// field directly, so undo and redo bypass the Set methods and their referer and
        /// registration side effects.
        /// </summary>
        private static readonly Func<QueryOrderByAttribute, R5.Enumerations.Sort> _sortGetter = obj => obj._sort;
        private static readonly Action<QueryOrderByAttribute, R5.Enumerations.Sort> _sortSetter = (obj, val) => obj._sort = val;
        private static readonly Func<QueryOrderByAttribute, SimpleQueryRecord> _queryRecordGetter = obj => obj._queryRecord;
        private static readonly Action<QueryOrderByAttribute, SimpleQueryRecord> _queryRecordSetter = (obj, val) => obj._queryRecord = val;
        private static readonly Func<QueryOrderByAttribute, AbstractEntityAttribute> _attributeGetter = obj => obj._attribute;
        private static readonly Action<QueryOrderByAttribute, AbstractEntityAttribute> _attributeSetter = (obj, val) => obj._attribute = val;
        private static readonly Func<QueryOrderByAttribute, PreviousValue> _previousAttributeValueGetter = obj => obj._previousAttributeValue;
        private static readonly Action<QueryOrderByAttribute, PreviousValue> _previousAttributeValueSetter = (obj, val) => obj._previousAttributeValue = val;

        public sealed override AbstractQueryOrderItemKind AbstractQueryOrderItemKind
        {
            get
            {
                return QueryOrderByAttribute.Kind.Instance;
            }
        }

        /// <summary>
        /// Returns without an undo entry or event when the value is unchanged. The undo record is
        /// taken before the assignment, while the getter still returns the old value.
        /// </summary>
        private void SetSort(R5.Enumerations.Sort value, SetReason reason)
        {
            if (_sort != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField(this, _sortGetter, _sortSetter, SortPropertyDescriptor.PropertyCSharpType);
                    _sort = value;
                    OnPropertyUpdate(SortPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Compares by reference. A new record gets this entry as referer before the old one drops
        /// it, so the entry is never missing from the new record's referers while it is being
        /// swapped.
        /// </summary>
        private void SetQueryRecord(SimpleQueryRecord value, SetReason reason)
        {
            if (!ReferenceEquals(_queryRecord, value))
            {
                EnterWriteLock();
                try
                {
                    SimpleQueryRecord oldValue = _queryRecord;
                    Undo.Operations.CreateChangeField(this, _queryRecordGetter, _queryRecordSetter, QueryRecordPropertyDescriptor.PropertyCSharpType);
                    _queryRecord = value;
                    if (_queryRecord != null)
                    {
                        _queryRecord.AddReferer(this);
                    }
                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(QueryRecordPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            // Runs outside the change check and the lock, so assigning null deletes the entry even
            // if the record was already null. This includes a ReplaceReferences whose new object
            // is not a SimpleQueryRecord.
            if (value == null)
                this.Delete();
        }
        /// <summary>
        /// Same lock, undo and referer steps as SetQueryRecord, plus upkeep of the remembered
        /// previous name.
        /// </summary>
        private void SetAttribute(AbstractEntityAttribute value, SetReason reason)
        {
            if (!ReferenceEquals(_attribute, value))
            {
                EnterWriteLock();
                try
                {
                    AbstractEntityAttribute oldValue = _attribute;
                    Undo.Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
                    _attribute = value;
                    if (_attribute != null)
                    {
                        _attribute.AddReferer(this);
                    }
                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }
                    if (value == null)
                    {
                        // Only a reference replacement on a live object keeps the old name; a user
                        // clearing the attribute does not. Example: attribute "Name" is replaced
                        // by null, so PreviousAttributeValue holds "Name" and the entry still
                        // displays "Record.Name".
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            IReferedByName nameRef = oldValue;
                            PreviousAttributeValue = new PreviousValue(this, nameRef);
                        }
                    }
                    else
                    {
                        // A resolved attribute makes any remembered name obsolete, so it is
                        // cleared here.
                        PreviousAttributeValue = null;
                    }
                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Unregisters the old previous value before the new one is registered, so the ESpace's
        /// named-reference registration follows the field through every change, undo included.
        /// </summary>
        private void SetPreviousAttributeValue(PreviousValue value, SetReason reason)
        {
            if (!ReferenceEquals(_previousAttributeValue, value))
            {
                EnterWriteLock();
                try
                {
                    if (_previousAttributeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousAttributeValue);
                    }
                    Undo.Operations.CreateChangeField(this, _previousAttributeValueGetter, _previousAttributeValueSetter, PreviousAttributeValuePropertyDescriptor.PropertyCSharpType);
                    _previousAttributeValue = value;
                    if (_previousAttributeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousAttributeValue);
                    }
                    OnPropertyUpdate(PreviousAttributeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public R5.Enumerations.Sort Sort
        {
            get
            {
                return _sort;
            }
            set
            {
                SetSort(value, SetReason.PropertyChanged);
            }
        }

        public SimpleQueryRecord QueryRecord
        {
            get
            {
                return _queryRecord;
            }
            set
            {
                SetQueryRecord(value, SetReason.PropertyChanged);
            }
        }
        public AbstractEntityAttribute Attribute
        {
            get
            {
                return _attribute;
            }
            set
            {
                SetAttribute(value, SetReason.PropertyChanged);
            }
        }
        public PreviousValue PreviousAttributeValue
        {
            get
            {
                return _previousAttributeValue;
            }
            // Private because the previous name is only set from inside the class: by attribute
            // replacement, merge, rebind and refresh.
            private set
            {
                SetPreviousAttributeValue(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// Examples: record "Customer" with attribute "Name" gives "Customer.Name". With no
        /// attribute but previous name "Age" it gives "Customer.Age", and with neither it gives
        /// "Customer.&lt;new&gt;". QueryRecord must be non-null.
        /// </summary>
        public sealed override string DisplayName { get { return (QueryRecord.DisplayName + ".") + (this.Attribute != null ? this.Attribute.Name : this.PreviousAttributeValue != null ? this.PreviousAttributeValue.PreviousName : "<new>"); } }
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Base descriptors come first, then this class's four, copied into an array once per
        /// instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                    properties = base.Properties.Concat(new PropertyDescriptor[] { SortPropertyDescriptor, QueryRecordPropertyDescriptor, AttributePropertyDescriptor, PreviousAttributeValuePropertyDescriptor }).ToArray();
                return properties;
            }
        }

        /// <summary>
        /// Checks this class's four names first and falls back to the base lookup for anything
        /// else.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == SortPropertyDescriptor.Name)
            {
                return SortPropertyDescriptor;
            }
            if (name == QueryRecordPropertyDescriptor.Name)
            {
                return QueryRecordPropertyDescriptor;
            }
            if (name == AttributePropertyDescriptor.Name)
            {
                return AttributePropertyDescriptor;
            }
            if (name == PreviousAttributeValuePropertyDescriptor.Name)
            {
                return PreviousAttributeValuePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }


        /// <summary>
        /// Only the query record and the attribute are mandatory; Sort and the previous value get
        /// no check here.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            QueryRecordPropertyDescriptor.ValidateMandatory(this, addMessage);
            AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// Iterator, so the body runs only when the result is enumerated. Only IIntermediateObject
        /// children live here, in the metadata collection. Any other type goes through the selector
        /// check and yields nothing.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {

                yield return MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {

                yield return MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Text resources are listed before metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {

                yield return TextResourcesCollectionMetadata;

                yield return MetadataCollectionMetadata;

            }
        }

        public R5.Enumerations.Sort SortDefaultValue
        {
            get
            {
                return global::BridaNia.Model.Implementation.Enumerations.Sort.Ascending;
            }
        }

        private void InitializeDefaultValues()
        {
            if (Sort == global::BridaNia.Model.Implementation.Enumerations.Sort.Ascending) Sort = SortDefaultValue;
        }
        /// <summary>
        /// Typed overload for a SimpleQuery parent, forwarded to the general constructor.
        /// </summary>
        public QueryOrderByAttribute(Nodes.SimpleQuery parent, SimpleQueryRecord queryRecord) : this((IParent<AbstractQueryOrderItem>)parent, queryRecord)
        {
        }

        /// <summary>
        /// Assigns the query record through the property setter inside the lock, so the referer
        /// link and undo entry are made as for any edit. Defaults and OnAfterInit follow once the
        /// record is in place.
        /// </summary>
        [ModelAPIConstructor]
        public QueryOrderByAttribute(IParent<AbstractQueryOrderItem> parent, SimpleQueryRecord queryRecord) : base(parent)
        {
            EnterWriteLock();
            try
            {
                QueryRecord = queryRecord.AndCheckNotNull();


                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Bare instance used by the Kind's loader and merge factories; its fields are filled in
        /// afterwards by LoadPropertyAttributes or by merging.
        /// </summary>
        private QueryOrderByAttribute(ObjectKey key) : base(key) { }
    }
}
