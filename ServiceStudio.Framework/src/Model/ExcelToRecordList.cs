/*
 * Defines a flow node that reads an Excel file into a record list. It holds a name, a description,
 * a list type, file and sheet-name expressions, and a metadata sequence. The explicit interface
 * members expose the node through the model API and forward writes to the private Set methods.
 * Each Set method normalises the value, returns early if it is unchanged, takes the write lock,
 * records an undo entry while the old value is still stored, assigns the value, raises a property
 * update, and releases the lock in finally. A type change also moves referer registration between
 * types and keeps PreviousTypeValue in step with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Drawing.Imaging;
using System.IO;
using ServiceStudio;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.API;
using ServiceStudio.Expressions;
using BridaNia.Model;
using BridaNia.Model.Types;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model.API.V1;
using BridaNia.Communication;
using System.Diagnostics;
using BridaNia.MetaModel.ModelFeatures;
using static BridaNia.Model.Enumerations.CultureExtensions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Node that reads data from an Excel file and converts it into a record list.
        /// </summary>
        public sealed partial class ExcelToRecordList : AbstractNode, IExcelToRecordListNode, IObjectWithTypeProperty
        {
            private string _name;
            private string _description;
            /// <summary>
            /// Kept in step with referer registration: SetType adds this node as a referer of the
            /// new type and removes it from the old one.
            /// </summary>
            private ListType _type;
            /// <summary>
            /// Holds the type that was removed by reference replacement, so a broken type link can
            /// still be shown. While it is set, it is registered with the owning eSpace as a named
            /// reference.
            /// </summary>
            private PreviousValue _previousTypeValue;
            /// <summary>
            /// Starts as an empty sequence, so Metadata is not null until another sequence is
            /// assigned.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Cache for Properties, filled on the first read and never rebuilt for this instance.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region "Wrappers upgrade"

            /// <summary>
            /// Excel file to read.
            /// </summary>
            BridaNia.Model.IExpression IExcelToRecordListNode.FileContent { get { return File; } }
            void IExcelToRecordListNode.SetFileContent(string value) { SetFile(value); }

            /// <summary>
            /// Name of the worksheet to read.
            /// </summary>
            BridaNia.Model.IExpression IExcelToRecordListNode.SheetName { get { return SheetName; } }
            void IExcelToRecordListNode.SetSheetName(string value) { SetSheetName(value); }

            /// <summary>
            /// Implicit type argument defining the structure and primitive types of the resulting record list.
            /// </summary>
            IListType IExcelToRecordListNode.DataType
            {
                get { return Type; }
                // Assigns through Type, so an API write gets the same undo, referer and
                // previous-value handling as a direct edit.
                set { Type = this.TryCast<ListType>(value, "DataType"); }
            }

            /// <summary>
            /// Description of the Excel to record list operation.
            /// </summary>
            string IExcelToRecordListNode.Description
            {
                get { return Description; }
                set { Description = value; }
            }

            /// <summary>
            /// Name of the Excel to record list conversion node.
            /// </summary>
            string IExcelToRecordListNode.Name
            {
                get { return Name; }
                // Names set through the API go through SetName with PropertyChanged, so clashes
                // with other names are resolved before the name is stored.
                set { SetName(value); }
            }

            /// <summary>
            /// Action node to execute after reading the Excel file.
            /// </summary>
            BridaNia.Model.Logic.Nodes.IActionNode IExcelToRecordListNode.Target
            {
                get { return (BridaNia.Model.Logic.Nodes.IActionNode)GetTarget<Links.Sequence>(); }
                // The lambda builds a Sequence link from this node to the new target, for
                // SetTarget to use when it needs a link.
                set { SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value)); }
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors
            {
                get { return Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
            }
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors
            {
                get { return InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
            }
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                // The wrapper reads this.Metadata through a lambda each time, so it reflects the
                // current sequence even after the Metadata property is reassigned.
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
            }
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
            {
                // Falls back to an empty sequence when the node has no text resources, so callers
                // never receive null.
                get { return TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the model culture to a CultureInfo before delegating to the node's own
                // translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: calling Visit on the concrete type selects the visitor's
                // ExcelToRecordList overload.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get { return AbstractNodeKind<Nodes.ExcelToRecordList.Kind>.Instance; }
            }

            /// <summary>
            /// Set the name of this object.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Newlines are removed and the empty-string fix is applied before the comparison,
                // so a value that differs only in those respects changes nothing.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged)
                {
                    // Clash resolution runs only for PropertyChanged. Other reasons keep the name
                    // exactly as given after normalisation.
                    value = NameClash(this, value);
                }

                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Listeners get the old and new names before the field changes, unless the
                        // owning eSpace has turned this notification off.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);
                        // The undo entry is created before _name is overwritten, so it is created
                        // while the current name is still in place.
                        Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;

                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetDescription(string value, SetReason reason)
            {
                // Unlike the name, the description keeps its newlines and only has them
                // normalised.
                value = value.FixEmptyStringAndNormalizeNewLines();
                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;

                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetType(ListType value, SetReason reason)
            {
                if (_type != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The consequences of the type change are computed from the old and new
                        // types before anything is modified. They run only after the update
                        // notification below.
                        var actions = AbstractType.HandleTypeChange(this, _type, value);
                        var oldValue = _type;
                        Undo.Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = (ListType)value;
                        // Registration order: the new type gains this node as a referer before the
                        // old type loses it.
                        if (_type != null) _type.AddReferer(this);
                        if (oldValue != null) oldValue.RemoveReferer(this);

                        // When the type is cleared by reference replacement on a node that is not
                        // a zombie, the old type is remembered as PreviousTypeValue. The old type
                        // cannot be null here, because the new value is null and differed from it.
                        // Assigning a non-null type clears PreviousTypeValue. Clearing the type
                        // for any other reason leaves PreviousTypeValue as it was.
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                var referee = (IReferedByName)oldValue;
                                PreviousTypeValue = new PreviousValue(this, referee);
                            }
                        }
                        else
                            PreviousTypeValue = null;

                        OnPropertyUpdate(TypePropertyMetadata);

                        // Deferred type-change actions run last, after the field, the referers and
                        // the notification are all updated.
                        if (actions != null)
                            actions.Apply(a => a());
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
            {
                if (_previousTypeValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The eSpace named-reference registry tracks exactly the current previous
                        // value: the old value is unregistered before the new one is registered.
                        if (_previousTypeValue != null)
                            OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                        Undo.Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                        _previousTypeValue = value;
                        if (_previousTypeValue != null)
                            OwnerESpace.RegisterNamedReference(this, _previousTypeValue);

                        OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetFile(AbstractExpression value, SetReason reason)
            {
                if (_file != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _fileGetter, _fileSetter, FilePropertyDescriptor.PropertyCSharpType);
                        _file = value;

                        // Only the notification depends on SkipPropertyUpdate for the new
                        // expression. The field and the undo entry are updated either way.
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(FilePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetSheetName(AbstractExpression value, SetReason reason)
            {
                if (_sheetName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _sheetNameGetter, _sheetNameSetter, SheetNamePropertyDescriptor.PropertyCSharpType);
                        _sheetName = value;

                        // Follows the same rule as SetFile: the undo entry and assignment always
                        // happen, and only the notification depends on SkipPropertyUpdate.
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(SheetNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #region Properties

            public sealed override string Name
            {
                get
                {
                    return _name;
                }
            }

            /// <summary>
            /// Safe set method: Does not validate the new name (should only be used by name clash solver code path).
            /// </summary>
            public void SetName(string value)
            {
                // Passes PropertyChanged, so NameClash is applied to the value before it is
                // stored.
                this.SetName(value, SetReason.PropertyChanged);
            }

            public string Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    this.SetDescription(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Implicit type argument.
            /// </summary>
            public ListType Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    // A user edit passes PropertyChanged, so clearing the type here does not
                    // record a previous value.
                    this.SetType(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// When the property Type is set to null, this property shows which type it had before.
            /// The user should still be able to see broken links in the properties window, and this property enables this.
            /// </summary>
            public PreviousValue PreviousTypeValue
            {
                get
                {
                    return _previousTypeValue;
                }
                // The private setter confines assignment to this class, where SetType sets and
                // clears the value.
                private set
                {
                    this.SetPreviousTypeValue(value, SetReason.PropertyChanged);
                }
            }

            #endregion

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance from the base descriptors followed by this node's
                    // own. The type appears through its record-definition descriptor, not through
                    // TypePropertyDescriptor.
                    return this.properties ?? (this.properties = base.Properties
                        .Concat(new PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, TypeRecordDefinitionPropertyDescriptor, PreviousTypeValuePropertyDescriptor, FilePropertyDescriptor, SheetNamePropertyDescriptor }).ToArray());
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Resolves both TypePropertyDescriptor and TypeRecordDefinitionPropertyDescriptor
                // by name, although only the latter appears in Properties. Unknown names go to the
                // base.
                if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
                else if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
                else if (name == TypePropertyDescriptor.Name) return TypePropertyDescriptor;
                else if (name == TypeRecordDefinitionPropertyDescriptor.Name) return TypeRecordDefinitionPropertyDescriptor;
                else if (name == PreviousTypeValuePropertyDescriptor.Name) return PreviousTypeValuePropertyDescriptor;
                else if (name == FilePropertyDescriptor.Name) return FilePropertyDescriptor;
                else if (name == SheetNamePropertyDescriptor.Name) return SheetNamePropertyDescriptor;
                else return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // A description longer than 2000 characters adds a message. The type's record
                // definition is mandatory, and the file and sheet-name expressions get their own
                // descriptor validation.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
		TypeRecordDefinitionPropertyDescriptor.ValidateMandatory(this, addMessage);
                FilePropertyDescriptor.Validate(this, addMessage);
                SheetNamePropertyDescriptor.Validate(this, addMessage);
                
            }

            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
            {
                get { return TypePropertyDescriptor; }
            }
            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
            {
                get { return TypePropertyMetadata; }
            }
            AbstractType IObjectWithTypeProperty.Type
            {
                get { return Type; }
                // A type that is not a ListType throws InvalidCastException here. FilterValidType
                // returns null for such a type.
                set { Type = (ListType)value; }
            }

            public AbstractType FilterValidType(AbstractType type)
            {
                return type as ListType;
            }

			#region IModelObjectWithChildren

			[DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Intermediate objects may sit in metadata or anywhere below the links, and
                // objects with metadata only below the links. Any other type yields nothing.
                // Because this is an iterator, the type check runs only when the result is
                // enumerated.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return AbstractNode.LinksCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return AbstractNode.LinksCollectionMetadata; }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

			[DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Direct children only: intermediate objects appear directly in metadata, and
                // objects with metadata directly in links.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

			#endregion
            #region SSSequences
            /// <summary>
            /// This sequence is represented internally as a sequence, since it can change order within the object.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    // An undo entry is recorded only when a different sequence is assigned, and no
                    // property update is raised.
                    if (_metadata != value)
                    {
                        Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The cast requires the matched foreign object to be an ExcelToRecordList.
                ExcelToRecordList matchNode = (ExcelToRecordList)this.Match.ForeignObject;
                // The metadata order is merged with the matched node's order unless the match
                // skips that collection. A ChildMoved update is raised only when the merge changed
                // the order.
                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(matchNode.Metadata))
                {
                    this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved); 
                }
            }
            #endregion
            #region Children collections and properties
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Enumeration order is text resources, metadata and links, followed by the
                    // file and sheet-name expressions.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return FileCollectionMetadata;
                    yield return SheetNameCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                {
                    // Only metadata kinds are accepted in the metadata collection, and only if the
                    // kind's own IsAllowedIn rule permits this node.
                    return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == FilePropertyDescriptor.CollectionIndex)
                {
                    // The file and sheet-name collections accept expression kinds, each still
                    // subject to the kind's IsAllowedIn rule.
                    return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == SheetNamePropertyDescriptor.CollectionIndex)
                {
                    return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
                }
                else return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Metadata is returned as the stored sequence, while the file and sheet-name
                // expressions are wrapped into sequences on each call.
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata) return _metadata;
                else if (collectionIndex == FilePropertyDescriptor.CollectionIndex) return File.ToSSSequence();
                else if (collectionIndex == SheetNamePropertyDescriptor.CollectionIndex) return SheetName.ToSSSequence();
                else return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            #endregion
        }
    }
}
