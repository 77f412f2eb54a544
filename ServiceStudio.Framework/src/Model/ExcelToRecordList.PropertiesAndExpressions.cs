/*
 * Defines the ExcelToRecordList flow node's model plumbing: two expression slots, File (file
 * content) and SheetName, a Metadata child collection, and the Name, Description, Type and
 * PreviousTypeValue properties. Static PropertyMetadata, CollectionMetadata and property
 * descriptors describe each member to the generic model code, and the overrides below route work
 * to the right field by comparing against those descriptors. Every constructor first sets
 * _metadata to an empty sequence, and the Metadata load path swaps in a real, sized sequence
 * later. Persistence has two paths: Serialize paired with the IUndoDeserializer constructor, which
 * must keep the same field order, and LoadPropertyAttributes paired with SavePropertyAttributes
 * for the attribute-based format.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using global::ServiceStudio.Commands;
    using global::ServiceStudio.ExpressionParser;
    using global::ServiceStudio.Expressions;
    using global::ServiceStudio.Import;
    using global::ServiceStudio.Model.Interfaces;
    using global::ServiceStudio.Model.PropertyDescriptors;
    using global::ServiceStudio.Serialization;
    using global::ServiceStudio.Undo;
    using global::ServiceStudio.UserSettings;
    using global::ServiceStudio.Verify;
    using global::BridaNia.MetaModel.Enumerations;
    using global::BridaNia.Model;
    using global::BridaNia.Model.Implementation;
    using global::BridaNia.Model.Implementation.Keys;
    using global::BridaNia.Model.Logic.Nodes;
    using global::BridaNia.ObjectKeys;
    using global::BridaNia.RuntimeCommon;
    using global::ServiceStudio.CrashAPI;
    using NRNodes = BridaNia.Model.Logic.Nodes;
    using global::BridaNia.SOAP.Introspection;

    public static partial class Nodes
    {
        public sealed partial class ExcelToRecordList : AbstractNode,
            IActionNode,
            IExcelToRecordListNode, IParent<AbstractMetadata>
        {
            // The metadata collection and the previous type names (ExcelToRecordList.ActionFlowTraversal.cs holds them beside members of another
            // generator).
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Yields at most one name. When PreviousTypeValue is set, its PreviousName is
            /// returned; when it is null, the sequence is empty.
            /// </summary>
            public override IEnumerable<string> GetPreviousNames() {
                if (PreviousTypeValue != null) {
                    yield return PreviousTypeValue.PreviousName;
                }
            }

            /// <summary>
            /// The expression children are held directly in these fields, and null means the slot
            /// is unset. ChildCollectionIsEmpty and the MustBeSet/MustNotBeSet checks in
            /// AddExpression and RemoveExpression rely on that null.
            /// </summary>
            private AbstractExpression _file;
            private AbstractExpression _sheetName;
            /// <summary>
            /// Lists the collection metadata of both expression slots, always in the order File,
            /// then SheetName.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return FileCollectionMetadata;
                    yield return SheetNameCollectionMetadata;
                }
            }

            /// <summary>
            /// For Metadata, _metadata is replaced with a sequence sized for the incoming load. Any
            /// other collection index goes to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        // With the feature flag off, _metadata must still be read-only at this
                        // point. With it on, a collection index that may hold system objects is
                        // also accepted.
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        // When nothing is held yet, a fresh sequence of exactly the given capacity
                        // replaces the empty one.
                        if (Collections.IsEmpty(_metadata))
                        {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Items that are already present must all come from the system
                            // structure. They are kept by copying them into a larger sequence
                            // ahead of the items about to be loaded, e.g. capacity 3 with 2
                            // existing items gives a sequence of capacity 5 that starts with the
                            // 2.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            ISSSequence<AbstractMetadata> previousValue = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousValue.Count);
                            _metadata.AddAll(previousValue);
                        }

                        break;

                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Metadata emptiness is checked through Collections.IsEmpty, while the two expression
            /// slots count as empty only when their field is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        return Collections.IsEmpty(Metadata);
                    case CollectionIndex.File:
                        return File == null;
                    case CollectionIndex.SheetName:
                        return SheetName == null;
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Metadata is reassigned from Collections.Initialize before the add, so the child goes
            /// into the sequence that call returns rather than the empty one set in the
            /// constructors. Both steps run inside DoModelChangeAffectingScopeCaches.
            /// OnAfterChildAdded runs before the ChildCreated collection update is raised.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                        Metadata.Add(child).AndCheckResult();
                    });

                OnAfterChildAdded(child);

                OnCollectionUpdate(MetadataCollectionMetadata, reason: UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs the position
                // the child held. AndCheckResult checks the IndexOf result, so the child must
                // already be in Metadata.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                    {
                        Metadata.RemoveAt(indexInParent);
                    });

                // The order here is the reverse of AddChild: the ChildDeleted update is raised
                // first, then the after-removed hook.
                OnCollectionUpdate(MetadataCollectionMetadata, reason: UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes the original change metadata, its owner and the change-tracking flag on
            /// unchanged with a ChildUpdated reason, then runs the after-updated hook.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, global::ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child is ignored, because every AbstractMetadata child lives in the single
            /// Metadata collection.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            /// <summary>
            /// Returns the current Metadata sequence whatever the child is, in line with
            /// GetChildCollectionMetadata.
            /// </summary>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            /// <summary>
            /// Any AbstractMetadataKind maps to the Metadata collection, and every other kind is
            /// left to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }

            /// <summary>
            /// Returns the stored expression, or null when unset. Writes go through SetFile and
            /// never through this property.
            /// </summary>
            public AbstractExpression File
            {
                get
                {
                    return _file;
                }
            }

            /// <summary>
            /// The text and FilePropertyDescriptor are handed to AbstractExpression.SetExpression.
            /// The overload that takes an AbstractExpression and a SetReason is the one
            /// AddExpression and RemoveExpression use.
            /// </summary>
            public void SetFile(string value)
            {
                AbstractExpression.SetExpression(this, FilePropertyDescriptor, value);
            }

            public AbstractExpression SheetName
            {
                get
                {
                    return _sheetName;
                }
            }

            /// <summary>
            /// Same route as SetFile, but with SheetNamePropertyDescriptor.
            /// </summary>
            public void SetSheetName(string value)
            {
                AbstractExpression.SetExpression(this, SheetNamePropertyDescriptor, value);
            }

            /// <summary>
            /// Matches on the descriptors' CollectionIndex values, which are CollectionIndex.File
            /// and CollectionIndex.SheetName. Any other index is resolved by the base class.
            /// </summary>
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == FilePropertyDescriptor.CollectionIndex)
                {
                    return File;
                }

                if (expressionIndex == SheetNamePropertyDescriptor.CollectionIndex)
                {
                    return SheetName;
                }

                return base.GetExpression(expressionIndex);
            }

            protected override sealed void AddExpression(AbstractExpression child)
            {
                // The slot is chosen from the child's associated property descriptor, compared by
                // reference against this class's static descriptors.
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == FilePropertyDescriptor)
                {
                    // The slot must be empty, so adding a second File expression trips the check
                    // before the first one is replaced.
                    File.MustNotBeSet();
                    SetFile(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                if (property == SheetNamePropertyDescriptor)
                {
                    SheetName.MustNotBeSet();
                    SetSheetName(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                // Expressions for properties this class does not declare are handled by the base
                // class.
                base.AddExpression(child);
            }

            protected override sealed void RemoveExpression(AbstractExpression child)
            {
                // Mirrors AddExpression: the slot must hold an expression, and it is cleared by
                // setting it to null with a PropertyChanged reason.
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == FilePropertyDescriptor)
                {
                    File.MustBeSet();
                    SetFile((AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }

                if (property == SheetNamePropertyDescriptor)
                {
                    SheetName.MustBeSet();
                    SetSheetName((AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }

                base.RemoveExpression(child);
            }

            /// <summary>
            /// Gives back the CollectionMetadata that Expressions lists for the same slot, so
            /// lookup by child and enumeration agree.
            /// </summary>
            protected override sealed CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == FilePropertyDescriptor)
                {
                    return FileCollectionMetadata;
                }

                if (property == SheetNamePropertyDescriptor)
                {
                    return SheetNameCollectionMetadata;
                }

                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// File Content accepts an expression of Binary Data type and Sheet Name
            /// accepts Text; any other property falls back to the base rules.
            /// </summary>
            public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes result;

                PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
                if (property == FilePropertyDescriptor)
                {
                    result = new RequiredTypes(OwnerESpace, TypeKind.BinaryData);
                }
                else if (property == SheetNamePropertyDescriptor)
                {
                    result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else
                {
                    result = base.GetRequiredExpressionTypes(exprProperty);
                }

                return result;
            }

            /// <summary>
            /// Only File is checked for a mandatory value here. A missing SheetName is left to the
            /// base class rules.
            /// </summary>
            public override sealed void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == FilePropertyDescriptor)
                {
                    FilePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }

            /// <summary>
            /// Each static getter/setter pair reads or writes one backing field directly, bypassing
            /// SetName and the other setters along with any notification they raise.
            /// </summary>
            private static Func<ExcelToRecordList, string> _nameGetter = obj => obj._name;
            private static Action<ExcelToRecordList, string> _nameSetter = (obj, val) => obj._name = val;
            private static Func<ExcelToRecordList, string> _descriptionGetter = obj => obj._description;
            private static Action<ExcelToRecordList, string> _descriptionSetter = (obj, val) => obj._description = val;
            private static Func<ExcelToRecordList, ListType> _typeGetter = obj => obj._type;
            private static Action<ExcelToRecordList, ListType> _typeSetter = (obj, val) => obj._type = val;
            private static Func<ExcelToRecordList, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;
            private static Action<ExcelToRecordList, PreviousValue> _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;
            /// <summary>
            /// The first argument is the property name and the second is a separate name, which
            /// differs for Type ("RecordDefinition") and File ("FileContent"). The remaining flags
            /// are positional, and this metadata is what ShouldSerialize, ShouldSave and the loader
            /// calls below receive.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name"
               , "Name"
               , true
               , defaultValue: string.Empty
               , false
               , false
               , false
               , false
               , false
               , true
               , false
               , false
               , false
               , false
               , false
               , true
               , false
               , false);
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description"
               , "Description"
               , true
               , defaultValue: string.Empty
               , true
               , false
               , false
               , false
               , true
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false);
            public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type"
               , "RecordDefinition"
               , false
               , defaultValue: string.Empty
               , true
               , true
               , true
               , true
               , false
               , true
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false);
            /// <summary>
            /// PreviousTypeValue has an empty second name. SavePropertyAttributes passes it
            /// alongside TypePropertyMetadata to SaveReference.
            /// </summary>
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue"
               , ""
               , false
               , defaultValue: string.Empty
               , true
               , false
               , false
               , false
               , true
               , false
               , true
               , false
               , false
               , false
               , false
               , false
               , false
               , true);
            /// <summary>
            /// File and SheetName metadata serve both as attribute keys in the load and save
            /// methods and as the expression metadata handed to their descriptors.
            /// </summary>
            public static readonly PropertyMetadata FilePropertyMetadata = new PropertyMetadata("File"
               , "FileContent"
               , false
               , defaultValue: string.Empty
               , true
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false);
            public static readonly PropertyMetadata SheetNamePropertyMetadata = new PropertyMetadata("SheetName"
               , "SheetName"
               , false
               , defaultValue: string.Empty
               , true
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false
               , false);
            /// <summary>
            /// Direct field accessors for the Metadata collection and both expression slots,
            /// following the same pattern as the pairs above.
            /// </summary>
            private static Func<ExcelToRecordList, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static Action<ExcelToRecordList, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            private static Func<ExcelToRecordList, AbstractExpression> _fileGetter = obj => obj._file;
            private static Action<ExcelToRecordList, AbstractExpression> _fileSetter = (obj, val) => obj._file = val;
            private static Func<ExcelToRecordList, AbstractExpression> _sheetNameGetter = obj => obj._sheetName;
            private static Action<ExcelToRecordList, AbstractExpression> _sheetNameSetter = (obj, val) => obj._sheetName = val;
            /// <summary>
            /// The collection index, CollectionIndex.File, equals the FilePropertyDescriptor's
            /// index, which is how GetExpression and GetExpressionCollectionId find the File slot.
            /// Its children are of AbstractExpressionKind.
            /// </summary>
            public static readonly CollectionMetadata FileCollectionMetadata = new CollectionMetadata(
                	CollectionIndex.File,
                	"FileContent",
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
                	typeof(AbstractExpressionKind),
                	false,
                	false,
                	false,
                	false,
                	false,
                	false,
                	false,
                	false,
                	false);
            /// <summary>
            /// Counterpart of FileCollectionMetadata for the SheetName slot, keyed by
            /// CollectionIndex.SheetName.
            /// </summary>
            public static readonly CollectionMetadata SheetNameCollectionMetadata = new CollectionMetadata(
                	CollectionIndex.SheetName,
                	"SheetName",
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
                	typeof(AbstractExpressionKind),
                	false,
                	false,
                	false,
                	false,
                	false,
                	false,
                	false,
                	false,
                	false);
            /// <summary>
            /// Name writes go through SetName, while Description assigns the property.
            /// </summary>
            public static readonly NamePropertyDescriptor<ExcelToRecordList> NamePropertyDescriptor = new NamePropertyDescriptor<ExcelToRecordList>(new PropertyDescriptorInfo(PropertyType.Title, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
            public static readonly DescriptionPropertyDescriptor<ExcelToRecordList> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ExcelToRecordList>(new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null), o => DescriptionPropertyMetadata, obj => obj.Description, (obj, val) => obj.Description = val);
            /// <summary>
            /// Type and TypeRecordDefinition share the same metadata, getters, setters and
            /// PreviousTypeValue accessors, so either one edits the same _type field.
            /// </summary>
            public static readonly TypePropertyDescriptor<ExcelToRecordList, ListType> TypePropertyDescriptor = new TypePropertyDescriptor<ExcelToRecordList, ListType>(new PropertyDescriptorInfo(PropertyType.Reference, "Type", "Record Definition", null, null, false, false, false, true, true, false, false, obj => null), o => TypePropertyMetadata, obj => obj.Type, (obj, val) => obj.Type = val, obj => obj.PreviousTypeValue, (obj, val) => obj.PreviousTypeValue = val);
            public static readonly TypeRecordDefinitionPropertyDescriptor<ExcelToRecordList, ListType> TypeRecordDefinitionPropertyDescriptor = new TypeRecordDefinitionPropertyDescriptor<ExcelToRecordList, ListType>(TypePropertyDescriptor, new PropertyDescriptorInfo(PropertyType.Reference, "TypeRecordDefinition", "Record Definition", null, null, false, false, false, true, true, false, false, obj => null), o => TypePropertyMetadata, obj => obj.Type, (obj, val) => obj.Type = val, obj => obj.PreviousTypeValue, (obj, val) => obj.PreviousTypeValue = val, true);
            /// <summary>
            /// The previous-value descriptor is tied to TypePropertyDescriptor, the property whose
            /// earlier value it records.
            /// </summary>
            public static readonly PreviousValuePropertyDescriptor<ExcelToRecordList> PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ExcelToRecordList>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null), o => PreviousTypeValuePropertyMetadata, obj => obj.PreviousTypeValue, TypePropertyDescriptor);
            /// <summary>
            /// The expression descriptors pass null for both accessor delegates after the getter.
            /// Their values are changed through SetFile and SetSheetName, and they are located by
            /// CollectionIndex.File and CollectionIndex.SheetName.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<ExcelToRecordList> FilePropertyDescriptor = new ExpressionPropertyDescriptor<ExcelToRecordList>(new PropertyDescriptorInfo(PropertyType.Condition, "File", "File Content", null, null, false, false, false, true, true, false, false, obj => null), o => FilePropertyMetadata, obj => obj.File, null, null, CollectionIndex.File, FilePropertyMetadata, false);
            public static readonly ExpressionPropertyDescriptor<ExcelToRecordList> SheetNamePropertyDescriptor = new ExpressionPropertyDescriptor<ExcelToRecordList>(new PropertyDescriptorInfo(PropertyType.Condition, "SheetName", "Sheet Name", null, null, false, false, false, true, true, true, false, obj => null), o => SheetNamePropertyMetadata, obj => obj.SheetName, null, null, CollectionIndex.SheetName, SheetNamePropertyMetadata, false);

            /// <summary>
            /// The typed-parent constructors only cast the parent to IParent&lt;AbstractNode&gt;
            /// and delegate to the general constructor.
            /// </summary>
            public ExcelToRecordList(AbstractEntity parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public ExcelToRecordList(AbstractFlow parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public ExcelToRecordList(AbstractWebInteractiveContentNode parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// _metadata is set to an empty sequence before anything else, so later code never sees
            /// it null. The name and OnAfterInit run under the write lock, and the finally block
            /// releases the lock even if either one throws.
            /// </summary>
            public ExcelToRecordList(IParent<AbstractNode> parent, string name)
                : base(parent)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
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
            /// Key-only construction sets no name, runs no OnAfterInit and takes no lock. It only
            /// prepares the empty Metadata sequence.
            /// </summary>
            private ExcelToRecordList(ObjectKey key) : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Same steps as the general constructor, but keeps the given ObjectKey instead of
            /// leaving key handling to the parent-only base constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal ExcelToRecordList(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                    SetName(name);
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Fields are read in the same order Serialize writes them: name, description, type,
            /// previous type value, file, sheet name, metadata. Reordering either side breaks
            /// restoring from undo data.
            /// </summary>
            public ExcelToRecordList(IUndoDeserializer reader)
                : base(reader)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
                reader.Read(out _file);
                reader.Read(out _sheetName);
                reader.Read(out _metadata);

                // A null read for the collection is replaced with an empty sequence, keeping the
                // never-null rule set by the other constructors.
                if(_metadata == null) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            /// <summary>
            /// The base data is written first, then each field only when the writer accepts its
            /// metadata. Unlike the other fields, Metadata is written through its property.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(TypePropertyMetadata)) {
                    writer.Write(_type);
                }
                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) {
                    writer.Write(_previousTypeValue);
                }
                if (writer.ShouldSerialize(FilePropertyMetadata)) {
                    writer.Write(_file);
                }
                if (writer.ShouldSerialize(SheetNamePropertyMetadata)) {
                    writer.Write(_sheetName);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    writer.Write(Metadata);
                }
            }

            /// <summary>
            /// Plain properties are read straight into their fields, so no setter logic runs during
            /// load. Type is resolved as a reference with this node as context.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _type = loader.LoadReference<ListType>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
                // When the loader did not load the expression as an element, the attribute text is
                // applied through SetFile, deferred by ExecuteDuringLoadOrImport.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FilePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetFile(loader.GetString(FilePropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(SheetNamePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetSheetName(loader.GetString(SheetNamePropertyMetadata)));
                }
            }

            /// <summary>
            /// Type is saved as a reference together with the previous-value metadata. The separate
            /// PreviousTypeValue attribute is written only when a previous value exists and _type
            /// is null, e.g. a type that no longer resolves still leaves its earlier value in the
            /// file.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
                if (saver.ShouldSave(this, TypePropertyMetadata))
                {
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
                }
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null)
                {
                    if (_type == null)
                    {
                        saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                    }
                }
                // Element form is tried first, and the attribute is written only if that did not
                // happen and ShouldSave approves. SheetName follows the same rule below.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(FilePropertyMetadata))
                {
                    if (saver.ShouldSave(this, FilePropertyMetadata))
                    {
                        saver.AddAttribute(FilePropertyMetadata, _file);
                    }
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(SheetNamePropertyMetadata))
                {
                    if (saver.ShouldSave(this, SheetNamePropertyMetadata))
                    {
                        saver.AddAttribute(SheetNamePropertyMetadata, _sheetName);
                    }
                }
            }
        }
    }
}
