/*
 * Defines a query-execution node in the model. It holds a reference to a query, a max-records
 * expression, a reference to a type, custom-name settings, and collections of arguments and
 * metadata. The static constructor builds field accessors and property descriptors, each tied to a
 * PropertyMetadata that also keys binary serialization, XML load/save and merge for that property.
 * Binary undo data is read back in the same order Serialize writes it. XML splits values between
 * attributes and child elements, and merge copies values from a matched foreign node by
 * translating references into the local tree. The node also acts as an argument consumer whose
 * parameters come from the referenced query.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Diagnostics; using System.Linq; using System.Threading; using BridaNia.Model; using BridaNia.Model.Implementation; using BridaNia.Internal.Db; using BridaNia.MetaModel; using BridaNia.MetaModel.Enumerations; using BridaNia.ObjectKeys; 
using ServiceStudio.WeakReferences; using ServiceStudio.Serialization; using ServiceStudio.Undo; using ServiceStudio.Import; using ServiceStudio.Commands; using ServiceStudio.CopyPaste; using ServiceStudio.Merge; using ServiceStudio.Model; using ServiceStudio.Model.Interfaces; using ServiceStudio.Model.PropertyDescriptors; using ServiceStudio.Hashes; 
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
namespace ServiceStudio.Model {
    public static partial class TestNodes {
    /// <summary>
    /// Node for executing a query.
    /// </summary>
    public sealed partial class ExecuteQuery : AbstractNode,
        ServiceStudio.Model.Interfaces.IReferedInScope,
        ServiceStudio.Model.Interfaces.IReferedByName,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        BridaNia.Model.IObjectSignature,
        ServiceStudio.Model.Interfaces.IBreakpointable,
        ServiceStudio.Model.Interfaces.IWatchable,
        ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithCalculatedName,
        ServiceStudio.Model.Interfaces.IReferer, IInputParametersConsumer {
        /// <summary>
        /// Each delegate is assigned once in the static constructor. It reads or writes exactly one
        /// backing field directly, without going through the Set methods.
        /// </summary>
        private static readonly Func<ExecuteQuery, string> _nameGetter;
        private static readonly Func<ExecuteQuery, Nodes.AbstractQuery> _queryGetter;
        private static readonly Func<ExecuteQuery, AbstractType> _typeGetter;
        private static readonly Func<ExecuteQuery, string> _customNameGetter;
        private static readonly Func<ExecuteQuery, bool> _customNameIsSuffixGetter;
        private static readonly Func<ExecuteQuery, ISSCollection<Argument>> _argumentsGetter;
        private static readonly Func<ExecuteQuery, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Func<ExecuteQuery, Expressions.AbstractExpression> _maxRecordsGetter;
        private static readonly Action<ExecuteQuery, string> _nameSetter;
        private static readonly Action<ExecuteQuery, Nodes.AbstractQuery> _querySetter;
        private static readonly Action<ExecuteQuery, AbstractType> _typeSetter;
        private static readonly Action<ExecuteQuery, string> _customNameSetter;
        private static readonly Action<ExecuteQuery, bool> _customNameIsSuffixSetter;
        private static readonly Action<ExecuteQuery, ISSCollection<Argument>> _argumentsSetter;
        private static readonly Action<ExecuteQuery, ISSSequence<AbstractMetadata>> _metadataSetter;
        private static readonly Action<ExecuteQuery, Expressions.AbstractExpression> _maxRecordsSetter;
        /// <summary>
        /// Public descriptors, one per property, built in the static constructor. Each pairs a
        /// display and type description with a getter, an optional setter and the matching
        /// PropertyMetadata.
        /// </summary>
        public static readonly NamePropertyDescriptor<ExecuteQuery> NamePropertyDescriptor;
        public static readonly ExecuteQueryQueryPropertyDescriptor QueryPropertyDescriptor;
        public static readonly ExpressionPropertyDescriptor<ExecuteQuery> MaxRecordsPropertyDescriptor;
        public static readonly ModelObjectPropertyDescriptor<ExecuteQuery, AbstractType> TypePropertyDescriptor;
        public static readonly StringPropertyDescriptor<ExecuteQuery> CustomNamePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<ExecuteQuery> CustomNameIsSuffixPropertyDescriptor;
        /// <summary>
        /// Backing fields. Constructors, deserialization, XML loading and CleanupReferences write
        /// them directly, while regular edits and merges go through the Set methods.
        /// </summary>
        private string _name;
        private Nodes.AbstractQuery _query;
        private ServiceStudio.Expressions.AbstractExpression _maxRecords;
        private AbstractType _type;
        private string _customName;
        private bool _customNameIsSuffix;
        /// <summary>
        /// Both collections start empty rather than null, and every constructor resets them to
        /// empty again, so enumeration code never has to handle a null collection.
        /// </summary>
        private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();


        /// <summary>Defines the Name.</summary>
        /// <value>Name holds information about "Name" property.</value>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
            name: "Name",
            "Name",
            true,
            defaultValue: "",
            false,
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
            true,
            false,
            false,
            null            );
        /// <summary>
        /// Metadata for the Query reference. Serialize, SavePropertyAttributes,
        /// LoadPropertyAttributes and the merge code use this instance as the key deciding whether
        /// the value is written, read or copied.
        /// </summary>
        public static readonly PropertyMetadata QueryPropertyMetadata = new PropertyMetadata(
            name: "Query",
            "Query",
            false,
            defaultValue: "",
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
            null            );
        /// <summary>
        /// Metadata for the MaxRecords expression. Load and save use it both for the attribute form
        /// and for the child-element form of the expression.
        /// </summary>
        public static readonly PropertyMetadata MaxRecordsPropertyMetadata = new PropertyMetadata(
            name: "MaxRecords",
            "MaxRecords",
            false,
            defaultValue: "",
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
            null            );
        /// <summary>
        /// Metadata for the Type reference. Unlike Name and Query, its display string is empty.
        /// </summary>
        public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata(
            name: "Type",
            "",
            false,
            defaultValue: "",
            true,
            true,
            true,
            true,
            false,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            true,
            null            );
        /// <summary>
        /// Metadata for CustomName. It uses the same flag values as
        /// CustomNameIsSuffixPropertyMetadata below.
        /// </summary>
        public static readonly PropertyMetadata CustomNamePropertyMetadata = new PropertyMetadata(
            name: "CustomName",
            "",
            false,
            defaultValue: "",
            false,
            false,
            false,
            false,
            false,
            true,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            true,
            null            );
        /// <summary>
        /// Metadata for CustomNameIsSuffix. It is consulted by Serialize, SavePropertyAttributes
        /// and MergeRegularProperties.
        /// </summary>
        public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata = new PropertyMetadata(
            name: "CustomNameIsSuffix",
            "",
            false,
            defaultValue: "",
            false,
            false,
            false,
            false,
            false,
            true,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            true,
            null            );

        /// <summary>
        /// Describes the Arguments child collection with element kind Argument.Kind. Serialize,
        /// InnerLoadChildren and SaveChildren check it before touching the collection.
        /// </summary>
        public static readonly CollectionMetadata ArgumentsCollectionMetadata =
            new CollectionMetadata(
                CollectionIndex.Arguments,
                "Arguments",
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
                typeof(ServiceStudio.Model.Argument.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false            );

        /// <summary>
        /// Describes the Metadata child collection. Its name argument is null, unlike Arguments and
        /// MaxRecords.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata =
            new CollectionMetadata(
                CollectionIndex.Metadata,
                null,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(ServiceStudio.Model.AbstractMetadataKind),
                false,
                true,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false            );

        /// <summary>
        /// Describes the single-slot child collection that holds the MaxRecords expression when it
        /// is stored as an element rather than as an attribute.
        /// </summary>
        public static readonly CollectionMetadata MaxRecordsCollectionMetadata =
            new CollectionMetadata(
                CollectionIndex.MaxRecords,
                "MaxRecords",
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(ServiceStudio.Expressions.AbstractExpressionKind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false            );

        /// <summary>
        /// C# runs the static field initializers above before this body, so the metadata objects
        /// already exist when the descriptors below capture them in their lambdas.
        /// </summary>
        static ExecuteQuery()
        {
            #region Getters and setters
            _nameGetter = delegate(ExecuteQuery obj) { return obj._name; };
            _nameSetter = delegate(ExecuteQuery obj, string val) { obj._name = val; };

            _queryGetter = delegate(ExecuteQuery obj) { return obj._query; };
            _querySetter = delegate(ExecuteQuery obj, Nodes.AbstractQuery val) { obj._query = val; };

            _typeGetter = delegate(ExecuteQuery obj) { return obj._type; };
            _typeSetter = delegate(ExecuteQuery obj, AbstractType val) { obj._type = val; };

            _customNameGetter = delegate(ExecuteQuery obj) { return obj._customName; };
            _customNameSetter = delegate(ExecuteQuery obj, string val) { obj._customName = val; };

            _customNameIsSuffixGetter = delegate(ExecuteQuery obj) { return obj._customNameIsSuffix; };
            _customNameIsSuffixSetter = delegate(ExecuteQuery obj, bool val) { obj._customNameIsSuffix = val; };

            _argumentsGetter = delegate(ExecuteQuery obj) { return obj._arguments; };
            _argumentsSetter = delegate(ExecuteQuery obj, ISSCollection<Argument> val) { obj._arguments = val; };

            _metadataGetter = delegate(ExecuteQuery obj) { return obj._metadata; };
            _metadataSetter = delegate(ExecuteQuery obj, ISSSequence<AbstractMetadata> val) { obj._metadata = val; };

            _maxRecordsGetter = delegate(ExecuteQuery obj) { return obj._maxRecords; };
            _maxRecordsSetter = delegate(ExecuteQuery obj, ServiceStudio.Expressions.AbstractExpression val) { obj._maxRecords = val; };
            #endregion

        // Name is changed through SetName rather than a property setter, so descriptor edits
        // follow the same path as the constructors.
        NamePropertyDescriptor = new NamePropertyDescriptor<ExecuteQuery>(
            info: new PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Name, name: "Name", displayName: "Name", null, null, false, false, true, true, true, false, false, (obj) =>  { return null; }, modelFeature: null),
            o => NamePropertyMetadata,
            g => g.Name,
            (s, val) => s.SetName(val));

        // Query uses its own descriptor type. The same descriptor is returned as
        // ParametersProviderPropertyDescriptor for argument synchronization.
        QueryPropertyDescriptor = new ExecuteQueryQueryPropertyDescriptor(
            info: new PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.ModelObject, name: "Query", displayName: "Query", "ServiceStudio.Framework/Images/ExecuteSimpleQuery.ico", null, false, false, false, true, true, false, false, (obj) =>  { return null; }, modelFeature: null),
            o => QueryPropertyMetadata,
            g => g.Query,
            (s, val) => s.Query = val);

        // No getter/setter pair is passed for assignment. Instead the descriptor gets
        // CollectionIndex.MaxRecords, so the expression is treated as a child in that slot;
        // SaveChildren and InnerLoadChildren rely on this CollectionIndex.
        MaxRecordsPropertyDescriptor = new global::ServiceStudio.Model.ExpressionPropertyDescriptor<ExecuteQuery>(
                info: new PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Expression, name: "MaxRecords", displayName: "Max. Records", null, null, false, false, false, true, true, true, false, (obj) =>  { return null; }, modelFeature: null),
                o => MaxRecordsPropertyMetadata,
                g => g.MaxRecords, 
                null, 
                null, 
                CollectionIndex.MaxRecords, 
                MaxRecordsPropertyMetadata, 
                false);

        // The descriptor for the Type reference, read through g.Type and written through the Type
        // property.
        TypePropertyDescriptor = new ModelObjectPropertyDescriptor<ExecuteQuery, AbstractType>(
            info: new PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.ModelObject, name: "Type", displayName: "Type", null, null, true, false, true, false, false, true, false, (obj) =>  { return null; }, modelFeature: null),
            o => TypePropertyMetadata,
            g => g.Type,
            (s, val) => s.Type = val);

        // The trailing false is passed to the string descriptor for CustomName.
        CustomNamePropertyDescriptor = new StringPropertyDescriptor<ExecuteQuery>(
            info: new PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.String, name: "CustomName", displayName: "CustomName", null, null, false, false, false, false, false, true, false, (obj) =>  { return null; }, modelFeature: null),
            o => CustomNamePropertyMetadata,
            g => g.CustomName,
            (s, val) => s.CustomName = val,
            false);

        // This is the only descriptor here whose per-object lambda returns false instead of null.
        CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<ExecuteQuery>(
            info: new PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Boolean, name: "CustomNameIsSuffix", displayName: "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, (obj) =>  { return false; }, modelFeature: null),
            o => CustomNameIsSuffixPropertyMetadata,
            g => g.CustomNameIsSuffix,
            (s, val) => s.CustomNameIsSuffix = val);
        }

        /// <summary>
        /// The typed overloads only cast their parent to IParent&lt;AbstractNode&gt; and chain to
        /// the general constructor, so all of them share one initialization path.
        /// </summary>
        public ExecuteQuery(AbstractEntity parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name) {}        public ExecuteQuery(AbstractFlow parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name) {}        public ExecuteQuery(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name) {}        public ExecuteQuery(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name) : base(parent)
        {
                // The collections are reset before the lock is taken, so SetName and OnAfterInit
                // always see non-null collections.
                _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
                _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
                // SetName and OnAfterInit run under the write lock. The finally block releases the
                // lock even if either one throws.
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
        }

        /// <summary>
        /// A key-only constructor that takes no parent and no name. It neither calls SetName nor
        /// OnAfterInit and does not take the write lock.
        /// </summary>
        private ExecuteQuery(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
            _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
        }
        /// <summary>
        /// Same as the public parent/name constructor, but the object key is supplied by the caller
        /// instead of being created by the base class.
        /// </summary>
        [ModelAPIConstructor]
        internal ExecuteQuery(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key)
        {
            _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
            _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Rebuilds the node from undo data. The fields are read in the same order Serialize writes
        /// them: name, query, max records, type, custom name, suffix flag, arguments, metadata.
        /// Changing one side without the other shifts every later field.
        /// </summary>
        public ExecuteQuery(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
            _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
            _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _name);
            reader.Read(out _query);
            reader.Read(out _maxRecords);
            reader.Read(out _type);
            reader.Read(out _customName);
            reader.Read(out _customNameIsSuffix);
            reader.Read(out _arguments);
            // A stored null collection is replaced with the shared empty one, keeping the non-null
            // rule that the other constructors establish.
            if (_arguments == null) _arguments = global::ServiceStudio.Model.Collections.EmptyCollection<Argument>();
            reader.Read(out _metadata);
            if (_metadata == null) _metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Writes state after the base class. Name is written only for undo streams. Each remaining
        /// value is written only when the writer accepts its metadata, in the order the undo
        /// constructor reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ForUndo)
            {
                writer.Write(_name);
            }

            if (writer.ShouldSerialize(QueryPropertyMetadata))
            {
                writer.Write(_query);
            }
            if (writer.ShouldSerialize(MaxRecordsPropertyMetadata))
            {
                writer.Write(_maxRecords);
            }
            if (writer.ShouldSerialize(TypePropertyMetadata))
            {
                writer.Write(_type);
            }
            if (writer.ShouldSerialize(CustomNamePropertyMetadata))
            {
                writer.Write(_customName);
            }
            if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
            {
                writer.Write(_customNameIsSuffix);
            }
            if (writer.ShouldSerialize(ExecuteQuery.ArgumentsCollectionMetadata))
            {
                writer.Write(Arguments);
            }
            if (writer.ShouldSerialize(ExecuteQuery.MetadataCollectionMetadata))
            {
                // The cast passes Metadata to the same collection Write overload that Arguments
                // uses.
                writer.Write((ISSCollection<AbstractMetadata>)Metadata);
            }
            // For compilation hashing, the query's compilation hash is added, so a change inside
            // the referenced query also changes this node's hash. With no query set, Guid.Empty is
            // written instead.
            if (writer.ForCompilationHash)
            {
                writer.Write(Query == null ? Guid.Empty : Query.GetHash(HashType.Compilation).Value);
            }
        }

        /// <summary>
        /// Reads the references and scalar attributes from XML. Name is not read here, and
        /// Arguments and Metadata are loaded as children in InnerLoadChildren.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _query = loader.LoadReference<Nodes.AbstractQuery>(this, QueryPropertyMetadata);
            _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
            _customName = loader.GetString(CustomNamePropertyMetadata);
            _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            // When MaxRecords is not loaded as an element, its string attribute is parsed later
            // through ExecuteDuringLoadOrImport instead of during attribute reading.
            if (loader.LoadExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata) == false)
            {
                ExecuteDuringLoadOrImport(() => SetMaxRecords(loader.GetString(MaxRecordsPropertyMetadata)));
            }
        }

        /// <summary>
        /// Writes the attribute form of the properties. Each one is guarded by ShouldSave for its
        /// metadata.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Name is written as an attribute only for a document saver.
            if (saver.IsDocSaver)
            {
                saver.AddAttribute(NamePropertyMetadata, Name);
            }
            if (saver.ShouldSave(this, QueryPropertyMetadata))
            {
                saver.SaveReference(this, QueryPropertyMetadata, null, _query == null ? null : _query);
            }
            if (saver.ShouldSave(this, TypePropertyMetadata))
            {
                saver.SaveReference(this, TypePropertyMetadata, null, _type == null ? null : _type);
            }
            if (saver.ShouldSave(this, CustomNamePropertyMetadata))
            {
                saver.AddAttribute(CustomNamePropertyMetadata, _customName);
            }
            if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
            {
                saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
            }
            // MaxRecords goes out as an attribute only when expressions are not saved as elements.
            // SaveChildren uses the opposite test, so at most one of the two forms is written.
            if (saver.SaveExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata) == false && saver.ShouldSave(this, MaxRecordsPropertyMetadata))
            {
                saver.AddAttribute(MaxRecordsPropertyMetadata, _maxRecords);
            }
        }

        /// <summary>
        /// Mirrors SaveChildren: the MaxRecords element is read only when expressions are stored as
        /// elements, then Arguments and Metadata when the loader accepts their metadata.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata))
            {
                loader.LoadChildren(this, MaxRecordsPropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(ExecuteQuery.ArgumentsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Arguments);
            }
            if (loader.ShouldLoad(ExecuteQuery.MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Writes child elements. The MaxRecords expression is written here only in element mode,
        /// followed by the two collections.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata) && saver.ShouldSave(this, MaxRecordsPropertyMetadata))
            {
                saver.SaveChild(MaxRecordsPropertyMetadata, MaxRecordsPropertyDescriptor.CollectionIndex, MaxRecords);
            }
            if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
            {
                // Arguments are sorted by object key before saving. Repeated saves of the same set
                // therefore produce the same element order whatever the in-memory order is.
                saver.SaveChildren<Argument>(this, ExecuteQuery.ArgumentsCollectionMetadata, Arguments.OrderBy(o => ((AbstractObject)o).Key), Arguments.Count());
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                // Metadata is saved in its sequence order together with its count, without
                // sorting.
                saver.SaveChildren<AbstractMetadata>(this, ExecuteQuery.MetadataCollectionMetadata, (IEnumerable<AbstractMetadata>)Metadata, Metadata.Count);
            }
        }

        /// <summary>
        /// When an object this node refers to is replaced, the matching reference is repointed with
        /// SetReason.ReferenceReplaced.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_query != null && previousObject == _query)
            {
                // Because of the as-cast, a replacement of the wrong type becomes null. For
                // example, replacing the query with a non-query object clears Query instead of
                // throwing.
                var replacementObject = newObject as Nodes.AbstractQuery;

                SetQuery(replacementObject, SetReason.ReferenceReplaced);
            }
            if (_type != null && previousObject == _type)
            {
                var replacementObject = newObject as AbstractType;

                SetType(replacementObject, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears references to a removed object by writing the fields directly, bypassing SetQuery
        /// and SetType. The DebugExtensions.MustBeFalse call requires change tracking to be off
        /// when this runs.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_query != null && previousObject == _query)
            {
                _query = null;
            }
            if (_type != null && previousObject == _type)
            {
                _type = null;
            }
        }

        /// <summary>
        /// Yields the base class's references first, then the query and then the type. Null
        /// references are skipped, so an unset node adds nothing beyond the base items.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject item in base.ReferedObjects)
                {
                    yield return item;
                }
                if (_query != null) yield return _query;
                if (_type != null) yield return _type;
            }
        }
        /// <summary>
        /// The synchronization hooks carry no state. Before returns null, and After ignores
        /// whatever it receives.
        /// </summary>
        object IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.OnBeforeSynchronizeArguments()
        {
            return null;
        }
        void IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) { }

        /// <summary>
        /// Exposes the Arguments collection through the generic interface by casting each element.
        /// The cast succeeds because the elements are Argument instances created by
        /// CreateNewArgument.
        /// </summary>
        IEnumerable<IArgument<global::ServiceStudio.Model.Interfaces.IInputParameter>> IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.Arguments
        {
            get { return Arguments.Cast<IArgument<IInputParameter>>(); }
        }
        /// <summary>
        /// Parameters come from the referenced query, so this returns null while no query is set.
        /// </summary>
        IArgumentParametersProvider<global::ServiceStudio.Model.Interfaces.IInputParameter> IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.ParametersProvider
        {
            get { return Query; }
        }

        PropertyDescriptor IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.ParametersProviderPropertyDescriptor
        {
            get { return QueryPropertyDescriptor; }
        }

        PreviousValue IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.PreviousParametersProviderValue
        {
            get { return null; }
        }

        /// <summary>
        /// New arguments are always created with this node as their owner.
        /// </summary>
        IArgument<global::ServiceStudio.Model.Interfaces.IInputParameter> IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.CreateNewArgument()
        {
            return new ServiceStudio.Model.Argument(this);
        }
        /// <summary>
        /// The non-generic consumer interface exposes the same query as its parameters provider.
        /// </summary>
        IInputParametersProvider IInputParametersConsumer.ParametersProvider
        {
            get { return Query; }
        }

        /// <summary>
        /// After a merge, raises OnPropertyUpdate only for the properties the merge actually set,
        /// in declaration order, after the base class has raised its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(QueryPropertyMetadata))
            {
                OnPropertyUpdate(QueryPropertyMetadata);
            }
            if (wasSet(MaxRecordsPropertyMetadata))
            {
                OnPropertyUpdate(MaxRecordsPropertyMetadata);
            }
            if (wasSet(TypePropertyMetadata))
            {
                OnPropertyUpdate(TypePropertyMetadata);
            }
            if (wasSet(CustomNamePropertyMetadata))
            {
                OnPropertyUpdate(CustomNamePropertyMetadata);
            }
            if (wasSet(CustomNameIsSuffixPropertyMetadata))
            {
                OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            }
        }

        /// <summary>
        /// For each regular property, either records it in skippedProperties when the match says to
        /// skip it, or copies the foreign node's value through the matching Set method with
        /// SetReason.Merge.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            ExecuteQuery foreignObject = (ExecuteQuery)Match.ForeignObject;
            if (MergeExtensions.SkipProperty(Match, NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName(foreignObject.Name, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, QueryPropertyMetadata))
            {
                skippedProperties.Add(QueryPropertyMetadata);
            }
            else
            {
                var foreignValue = foreignObject.Query;
                // The foreign reference is translated to the local object matched with it. A null
                // foreign value stays null without a lookup.
                var result = foreignValue == null ? (Nodes.AbstractQuery)null : (Nodes.AbstractQuery)MatchTree.ForeignToLocal(foreignValue);
                // A translated target that is a zombie is dropped. For example, a query deleted on
                // the local side leaves Query null instead of pointing at a dead object.
                if (result != null && result.IsZombie)
                {
                    result = null;
                }
                SetQuery(result, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, TypePropertyMetadata))
            {
                skippedProperties.Add(TypePropertyMetadata);
            }
            else
            {
                var foreignValue = foreignObject.Type;
                // Type uses the same translate-then-drop-zombie rule as Query.
                var result = foreignValue == null ? (AbstractType)null : (AbstractType)MatchTree.ForeignToLocal(foreignValue);
                if (result != null && result.IsZombie)
                {
                    result = null;
                }
                SetType(result, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, CustomNamePropertyMetadata))
            {
                skippedProperties.Add(CustomNamePropertyMetadata);
            }
            else
            {
                SetCustomName(foreignObject.CustomName, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, CustomNameIsSuffixPropertyMetadata))
            {
                skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
            }
            else
            {
                SetCustomNameIsSuffix(foreignObject.CustomNameIsSuffix, SetReason.Merge);
            }
        }

        /// <summary>
        /// Merges the MaxRecords expression separately from the regular properties. References
        /// inside the foreign expression are translated to local objects while it is set.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            ExecuteQuery foreignObject = (ExecuteQuery)Match.ForeignObject;
            // Unlike the regular properties, the skip test here also receives the foreign
            // expression value.
            if (MergeExtensions.SkipProperty(Match, MaxRecordsPropertyMetadata, foreignObject?.MaxRecords))
            {
                skippedProperties.Add(MaxRecordsPropertyMetadata);
            }
            else
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, MaxRecordsPropertyDescriptor, foreignObject.MaxRecords, (obj) => MatchTree.ForeignToLocal(obj));
                if (foreignObject.MaxRecords != null)
                {
                    // The foreign expression's match record is reused and pointed at the new local
                    // expression, so later merge steps resolve it to this node's copy.
                    MaxRecords.Match = foreignObject.MaxRecords.Match;
                    MaxRecords.Match.LocalObject = MaxRecords;
                }
            }
        }

        /// <summary>
        /// Passes the visitor into MaxRecords only when it exists and has translation resources for
        /// the MaxRecords property.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            if (MaxRecords != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "MaxRecords", MaxRecords))
            {
                MaxRecords.ApplyToTextResources(action);
            }
        }
        /// <summary>
        /// This node is never excluded from scope, whatever the context or the property being
        /// edited.
        /// </summary>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            return false;
        }
    } /*ExecuteQuery*/
} /*TestNodes*/
} /*ServiceStudio.Model*/
