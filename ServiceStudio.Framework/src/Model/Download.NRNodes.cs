/*
 * Models a download step in a logic flow: a terminal node that holds two expressions, the file
 * content and the file name, each kept in its own child collection slot. The static constructor
 * builds the metadata, descriptors and field delegates that every instance shares. Instance
 * members dispatch on the collection index or the descriptor, checking Content first, then
 * Filename, and otherwise deferring to the base node. This dispatch covers child collections,
 * adding and removing expressions, type checks, validation, binary and XML serialization, merge
 * and translation. Every change to a value goes through SetContent or SetFilename, which take the
 * write lock, record an undo change and raise the property update.
 */
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Nodes;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using System;
using System.Diagnostics;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class Download : AbstractTerminalNode, IDownloadNode
        {
            /// <summary>
            /// Backing fields for the two expressions. Null means the slot is empty, which
            /// ChildCollectionIsEmpty reports and TryGetChildCollection turns into an empty
            /// sequence.
            /// </summary>
            private AbstractExpression _content;
            private AbstractExpression _filename;
            /// <summary>
            /// These static delegates read and write the backing fields directly, not through
            /// SetContent or SetFilename. They are handed to Operations.CreateChangeField on every
            /// change.
            /// </summary>
            private static readonly Func<Download, AbstractExpression> _contentGetter;
            private static readonly Func<Download, AbstractExpression> _filenameGetter;
            private static readonly Action<Download, AbstractExpression> _contentSetter;
            private static readonly Action<Download, AbstractExpression> _filenameSetter;
            /// <summary>
            /// Shared metadata for both properties, used as the key for serialization checks,
            /// property-update events, merge skipping and undo records.
            /// </summary>
            public static readonly PropertyMetadata ContentPropertyMetadata;
            public static readonly PropertyMetadata FilenamePropertyMetadata;
            /// <summary>
            /// Collection metadata binds each expression to its CollectionIndex slot;
            /// ChildCollections, Expressions and GetExpressionCollectionId return these objects.
            /// </summary>
            public static readonly CollectionMetadata ContentCollectionMetadata;
            public static readonly CollectionMetadata FilenameCollectionMetadata;
            /// <summary>
            /// Descriptors through which property lookup, validation, expression typing and
            /// AddExpression or RemoveExpression dispatch identify each property.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<Download> ContentPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<Download> FilenamePropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the full descriptor list, filled on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The three static lists are filled lazily and then shared by all download nodes.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Initialization

            /// <summary>
            /// Statements run in order, and the descriptors below receive the metadata objects as
            /// argument values. For that reason the metadata must be assigned first, or the
            /// descriptors would hold null.
            /// </summary>
            static Download()
            {
                // Content and Filename share the same flags and differ only in name and collection
                // index, 204 and 205. Those indexes must match the ones passed to the property
                // descriptors below.
                ContentPropertyMetadata = new PropertyMetadata("Content", "FileContent", false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                FilenamePropertyMetadata = new PropertyMetadata("Filename", "FileName", false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                // Each lambda captures nothing but its argument, so a single delegate per field
                // serves every instance.
                _contentGetter = obj => obj._content;
                _contentSetter = (obj, val) => obj._content = val;
                _filenameGetter = obj => obj._filename;
                _filenameSetter = (obj, val) => obj._filename = val;

                // The collection indexes give the child slots that hold each expression;
                // AcceptsKindInCollection, TryGetChildCollection and GetExpression all route
                // through them.
                ContentCollectionMetadata = new CollectionMetadata(CollectionIndex.Content, "FileContent",
                    false, false, false, true, false, false, false, null, null, false,
                    typeof(AbstractExpressionKind),
                    false, false, false, false, false, false, false, false, false, false);
                FilenameCollectionMetadata = new CollectionMetadata(CollectionIndex.Filename, "FileName",
                    false, false, false, true, false, false, false, null, null, false,
                    typeof(AbstractExpressionKind),
                    false, false, false, false, false, false, false, false, false, false);

                // Unlike the raw getters above, these accessors read through the public Content
                // and Filename properties; the descriptors use them to fetch the current
                // expression.
                Func<Download, AbstractExpression> contentAccessor = obj => obj.Content;
                Func<Download, AbstractExpression> filenameAccessor = obj => obj.Filename;

                // The content descriptor takes the Expression property type, its display label,
                // the metadata and CollectionIndex.Content. The filename descriptor is built the
                // same way with its own values.
                ContentPropertyDescriptor = new ExpressionPropertyDescriptor<Download>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Content", "File Content", null, null,
                        false, false, false, true, true, false, false, obj => null, null),
                    o => ContentPropertyMetadata, contentAccessor, null, null, CollectionIndex.Content, ContentPropertyMetadata, false);
                FilenamePropertyDescriptor = new ExpressionPropertyDescriptor<Download>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Filename", "File Name", null, null,
                        false, false, false, true, true, false, false, obj => null, null),
                    o => FilenamePropertyMetadata, filenameAccessor, null, null, CollectionIndex.Filename, FilenamePropertyMetadata, false);
            }

            /// <summary>
            /// The three typed constructors only cast their parent to IParent&lt;AbstractNode&gt;,
            /// so entity, flow and web-content parents all go through the same initialising
            /// constructor.
            /// </summary>
            public Download(AbstractEntity parent) : this((IParent<AbstractNode>)parent)
            {
            }

            public Download(AbstractFlow parent) : this((IParent<AbstractNode>)parent)
            {
            }

            public Download(AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>)parent)
            {
            }

            /// <summary>
            /// OnAfterInit runs under the write lock so the freshly built node is not observed
            /// half-initialised.
            /// </summary>
            public Download(IParent<AbstractNode> parent) : base(parent)
            {
                // The try/finally releases the write lock even if OnAfterInit throws, so a failed
                // construction does not leave the node locked.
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
            /// This constructor takes only a key and runs no OnAfterInit, so the object is created
            /// bare, with no parent attached.
            /// </summary>
            private Download(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Model API constructor that also takes an explicit object key. It runs the same
            /// locked OnAfterInit sequence as the parent-only constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal Download(IParent<AbstractNode> parent, ObjectKey key) : base(parent, key)
            {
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
            /// The read order must match Serialize: the base fields first, then Content, then
            /// Filename. Serialize can omit a field through ShouldSerialize, so the undo writer is
            /// assumed to always write both.
            /// </summary>
            public Download(IUndoDeserializer reader) : base(reader)
            {
                ((IBinaryDeserializer)reader).Read<AbstractExpression>(out _content);
                ((IBinaryDeserializer)reader).Read<AbstractExpression>(out _filename);
            }

            /// <summary>
            /// Every download node returns the same shared Instance of its kind, so kind
            /// comparisons between nodes hold.
            /// </summary>
            public sealed override Nodes.AbstractTerminalNodeKind AbstractTerminalNodeKind
            {
                get { return Nodes.AbstractTerminalNodeKind<Kind>.Instance; }
            }

            #endregion

            #region Visitors

            /// <summary>
            /// Double dispatch: the visitor's Visit overload for this concrete type handles the
            /// node.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Recursive visitors get typed enter and exit callbacks. The value returned from
            /// OnEnter goes back to the caller, which decides how the traversal continues.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Property Descriptors

            /// <summary>
            /// The list holds the base descriptors followed by Content and Filename. Because it is
            /// cached per instance, it is built at most once per node.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The concatenation is built once and cached. Later changes to base.Properties
                    // are not picked up.
                    if (properties == null)
                    {
                        // ToArray materialises the concatenation, so later enumerations do not
                        // rerun base.Properties.
                        properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties,
                            new PropertyDescriptor[] { ContentPropertyDescriptor, FilenamePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Names are compared with ==, which is ordinal and case-sensitive. For example,
            /// "Content" returns ContentPropertyDescriptor, while "content" falls through to the
            /// base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == ContentPropertyDescriptor.Name)
                {
                    return ContentPropertyDescriptor;
                }
                if (name == FilenamePropertyDescriptor.Name)
                {
                    return FilenamePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Base messages are reported first, then those for Content, then those for Filename,
            /// so addMessage receives them in that order.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                ContentPropertyDescriptor.Validate(this, addMessage);
                FilenamePropertyDescriptor.Validate(this, addMessage);
            }

            /// <summary>
            /// Lazily creates the static two-item list of Content then Filename. Unlike
            /// PropertyCollection, this getter takes no lock of its own.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>() { ContentPropertyDescriptor, FilenamePropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock is on the type because the cached lists are shared by every
                    // instance; without it two threads could build them at once.
                    lock (typeof(Download))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // inheritedProperties is always empty here, so the list ends up
                            // holding only the specific descriptors, in the order set by
                            // CustomizePropertiesOrder.
                            propertyCollection.AddRange(inheritedProperties);
                            // Reading SpecificPropertyCollection here fills its static list if it
                            // is still empty. CustomizePropertiesOrder may then reorder the
                            // combined list in place.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion

            #region Loading

            /// <summary>
            /// Because this is an iterator, none of its body runs until the result is enumerated;
            /// that includes the CheckIfTypeIsInTypesForESpaceElementSelector call. For any type
            /// other than the two checked here, the check is called and the sequence is empty.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Intermediate objects can sit in the metadata collection directly and under links
                // indirectly. The expression slots never hold them.
                if(typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                else if(typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            

            /// <summary>
            /// Counts only direct children: intermediate objects sit directly in the metadata
            /// collection, and objects with metadata in the links collection. Every other type
            /// yields nothing after the check.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if(typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                else if(typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Order: text resources, metadata and links first, then the content and filename
            /// expression slots. Walks over the children follow this order.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return ContentCollectionMetadata;
                    yield return FilenameCollectionMetadata;
                }
            }

            /// <summary>
            /// Both expression slots accept any expression kind that reports itself allowed in this
            /// node. Every other collection index is decided by the base node.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
                {
                    if (collectionIndex == ContentPropertyDescriptor.CollectionIndex)
                    {
                        return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                    }
                    if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex)
                    {
                        return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                    }
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
                {
                    if (collectionIndex == ContentPropertyDescriptor.CollectionIndex)
                    {
                        // A null expression yields an empty sequence, matching
                        // ChildCollectionIsEmpty.
                        return Content.ToSSSequence();
                    }
                    if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex)
                    {
                        return Filename.ToSSSequence();
                    }
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }

            /// <summary>
            /// An expression slot holds at most one child, so it is empty exactly when its field is
            /// null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
                {
                    if (collectionIndex == ContentPropertyDescriptor.CollectionIndex)
                    {
                        return Content == null;
                    }
                    if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex)
                    {
                        return Filename == null;
                    }
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
        
            #endregion
        
            #region Properties
        
            /// <summary>
            /// Read-only view of the field; changes go through SetContent or the expression add and
            /// remove paths.
            /// </summary>
            public AbstractExpression Content
            {
                get { return _content; }
            }

            /// <summary>
            /// Public entry that takes expression text. It passes the text with
            /// ContentPropertyDescriptor to AbstractExpression.SetExpression, which builds and
            /// stores the expression.
            /// </summary>
            public void SetContent(string value)
            {
                AbstractExpression.SetExpression(this, ContentPropertyDescriptor, value);
            }

            private void SetContent(AbstractExpression value, SetReason reason)
            {
                // The comparison is by reference, so assigning the same expression object records
                // no undo step and raises no update event.
                if (!ReferenceEquals(_content, value))
                {
                    // The write lock covers the undo record, the assignment and the notification,
                    // so other threads never see the field change without its undo entry.
                    EnterWriteLock();
                    try
                    {
                        // The undo record is created before the field is written, so the getter
                        // captures the old value for restore.
                        Operations.CreateChangeField<Download, AbstractExpression>(this, _contentGetter, _contentSetter, ContentPropertyDescriptor.PropertyCSharpType);
                        _content = value;
                        // Depending on SkipPropertyUpdate, the value may be stored without raising
                        // a property-change notification.
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(ContentPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
        
            /// <summary>
            /// Filename mirrors Content: a read-only view over _filename, changed only through
            /// SetFilename.
            /// </summary>
            public AbstractExpression Filename
            {
                get { return _filename; }
            }
        
            public void SetFilename(string value)
            {
                AbstractExpression.SetExpression(this, FilenamePropertyDescriptor, value);
            }

            /// <summary>
            /// Same sequence as the private SetContent, applied to the filename field and its
            /// metadata.
            /// </summary>
            private void SetFilename(AbstractExpression value, SetReason reason)
            {
                if (!ReferenceEquals(_filename, value))
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo record is captured before the field is overwritten, so it holds
                        // the previous filename.
                        Operations.CreateChangeField<Download, AbstractExpression>(this, _filenameGetter, _filenameSetter, FilenamePropertyDescriptor.PropertyCSharpType);
                        _filename = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(FilenamePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region IDownloadNode Implementation

            /// <summary>
            /// Explicit IFlowNode member that forwards to CreateOrUpdateTranslationBehavior with
            /// the same id and behavior.
            /// </summary>
            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Both connector views filter the node's outgoing or incoming links down to those
            /// exposed as IActionConnector.
            /// </summary>
            IEnumerable<IActionConnector> IActionNode.Connectors => Links.OfV1Type<IActionConnector>();

            IEnumerable<IActionConnector> IActionNode.IncomingConnectors => InLinks.OfV1Type<IActionConnector>();

            /// <summary>
            /// The interface's file content and file name map directly onto Content and Filename
            /// and are null when the slot is empty. Their setters go through the text-based public
            /// setters.
            /// </summary>
            BridaNia.Model.IExpression IDownloadNode.FileContent => Content;

            void IDownloadNode.SetFileContent(string value) => SetContent(value);

            BridaNia.Model.IExpression IDownloadNode.FileName => Filename;

            void IDownloadNode.SetFileName(string value) => SetFilename(value);

            /// <summary>
            /// This node has no MIME type or save-to-disk option, so the getters return fixed
            /// values and the setters ignore their input.
            /// </summary>
            BridaNia.Model.IExpression IDownloadNode.MimeType => null;

            void IDownloadNode.SetMimeType(string value) { }

            bool IDownloadNode.SaveToDisk { get => false; set { } }

            #endregion
        
            #region Expressions
            
            /// <summary>
            /// Lists only the two expression slots, content first. This matches the last two
            /// entries of ChildCollections.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> Expressions
            {
                get
                {
                    yield return ContentCollectionMetadata;
                    yield return FilenameCollectionMetadata;
                }
            }
        
            /// <summary>
            /// Resolves an expression slot by collection index. For example,
            /// CollectionIndex.Filename returns Filename, and any other index is resolved by the
            /// base node.
            /// </summary>
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == ContentPropertyDescriptor.CollectionIndex)
                {
                    return Content;
                }
                if (expressionIndex == FilenamePropertyDescriptor.CollectionIndex)
                {
                    return Filename;
                }
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// The slot is chosen from the child's own associated property, not from a collection
            /// index passed in by the caller.
            /// </summary>
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == ContentPropertyDescriptor)
                {
                    // A new expression child may only be added into an empty slot; removing the
                    // old one must come first.
                    Content.MustNotBeSet();
                    // The undo and update logic lives in SetContent, so adding a child is undoable
                    // like any other edit.
                    SetContent(child, SetReason.PropertyChanged);
                    // The after-added hook runs only once the field holds the new child.
                    OnAfterChildAdded(child);
                    return;
                }
                if (property == FilenamePropertyDescriptor)
                {
                    Filename.MustNotBeSet();
                    SetFilename(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// Dispatches on the child's associated property, as in AddExpression. The removed
            /// child is not compared with the stored one; only a check that the slot is set comes
            /// first.
            /// </summary>
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == ContentPropertyDescriptor)
                {
                    // Removal needs an existing expression; clearing it back to null frees the
                    // slot for a later AddExpression.
                    Content.MustBeSet();
                    SetContent(null, SetReason.PropertyChanged);
                    return;
                }
                if (property == FilenamePropertyDescriptor)
                {
                    Filename.MustBeSet();
                    SetFilename(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Maps an expression back to the collection that holds it, again by its associated
            /// property.
            /// </summary>
            protected sealed override ServiceStudio.Model.CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == ContentPropertyDescriptor)
                {
                    return ContentCollectionMetadata;
                }
                if (property == FilenamePropertyDescriptor)
                {
                    return FilenameCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }
        
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
                // The required types are computed on each call from OwnerESpace, not cached.
                RequiredTypes resultingTypes;
                if (property == ContentPropertyDescriptor)
                {
                    // The content must evaluate to binary data and the file name to text. These
                    // types drive expression type checking.
                    resultingTypes = new RequiredTypes(
                        OwnerESpace
                        , BridaNia.RuntimeCommon.TypeKind.BinaryData
                    );

                }
                else if (property == FilenamePropertyDescriptor)
                {
                    resultingTypes = new RequiredTypes(
                        OwnerESpace
                        , BridaNia.RuntimeCommon.TypeKind.Text
                    );

                }
                else
                {
                    resultingTypes = base.GetRequiredExpressionTypes(exprProperty);
                }
                return resultingTypes;
            }

            /// <summary>
            /// Mandatory checks are delegated to the matching descriptor. Each property's messages
            /// are added separately, so a node missing both can report two.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, System.Action<VerifyMessage> addMessage)
            {
                PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
                if (property == ContentPropertyDescriptor)
                {
                    ContentPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                if (property == FilenamePropertyDescriptor)
                {
                    FilenamePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            #endregion

            #region Serialization

            /// <summary>
            /// Base fields are written first, then Content, then Filename, each only when the
            /// writer reports that it should serialize that metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(ContentPropertyMetadata))
                {
                    writer.Write((ISSSerializable)_content);
                }
                if (writer.ShouldSerialize(FilenamePropertyMetadata))
                {
                    writer.Write((ISSSerializable)_filename);
                }
            }

            /// <summary>
            /// Each property is loaded from exactly one form: when the loader says it comes as an
            /// element, this method skips it and InnerLoadChildren reads it instead.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ContentPropertyMetadata))
                {
                    // Attribute values are parsed as expression text, and this is deferred to load
                    // or import execution.
                    ExecuteDuringLoadOrImport(() => SetContent(loader.GetString(ContentPropertyMetadata)));
                }
                // The lambda captures loader and reads the filename string only when the deferred
                // action runs.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetFilename(loader.GetString(FilenamePropertyMetadata)));
                }
            }

            /// <summary>
            /// Attributes carry the expression as a value on the node's own element; SaveChildren
            /// covers the element form.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // Attribute and child-element saving are exclusive per property: SaveChildren
                // writes the element form only when this condition's first half is true, so a
                // value is never written twice.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(ContentPropertyMetadata) && saver.ShouldSave(this, ContentPropertyMetadata))
                {
                    saver.AddAttribute(ContentPropertyMetadata, _content);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata) && saver.ShouldSave(this, FilenamePropertyMetadata))
                {
                    saver.AddAttribute(FilenamePropertyMetadata, _filename);
                }
            }

            /// <summary>
            /// Base children are loaded first, then each expression slot is filled by loading child
            /// objects into its collection index.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // This is the mirror image of the attribute check in LoadPropertyAttributes, and
                // the two must stay in step with how SaveChildren decided to write the value.
                if (loader.LoadExpressionOrSQLExpressionAsElement(ContentPropertyMetadata))
                {
                    loader.LoadChildren(this, ContentPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata))
                {
                    loader.LoadChildren(this, FilenamePropertyDescriptor.CollectionIndex);
                }
            }

            /// <summary>
            /// Writes the element form only when both the element check and ShouldSave pass,
            /// mirroring the attribute test in SavePropertyAttributes.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(ContentPropertyMetadata) && saver.ShouldSave(this, ContentPropertyMetadata))
                {
                    saver.SaveChild(ContentPropertyMetadata, ContentPropertyDescriptor.CollectionIndex, Content);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata) && saver.ShouldSave(this, FilenamePropertyMetadata))
                {
                    saver.SaveChild(FilenamePropertyMetadata, FilenamePropertyDescriptor.CollectionIndex, Filename);
                }
            }

            #endregion

            #region Merge

            /// <summary>
            /// After a merge, an update event is raised for each property that wasSet reports,
            /// content before filename. Base properties are handled first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(ContentPropertyMetadata))
                {
                    OnPropertyUpdate(ContentPropertyMetadata);
                }
                // Only a value stored as a plain attribute is read here; a value saved as a child
                // element is loaded later by InnerLoadChildren, so each property comes from
                // exactly one of the two paths.
                if (wasSet(FilenamePropertyMetadata))
                {
                    OnPropertyUpdate(FilenamePropertyMetadata);
                }
            }

            /// <summary>
            /// Each expression is either skipped, in which case its metadata is added to
            /// skippedProperties, or replaced by a local rebuild of the foreign expression.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                // Match.ForeignObject is taken to be a Download, because merging only pairs
                // objects of the same kind; a different kind would throw here.
                var foreign = (Download)Match.ForeignObject;
                // When a property is skipped, the caller learns of it through skippedProperties
                // and the local value is kept unchanged.
                if (MergeExtensions.SkipProperty(Match, ContentPropertyMetadata, foreign?.Content))
                {
                    // The skipped metadata is recorded so the caller can tell that the local
                    // content was left unmerged.
                    skippedProperties.Add(ContentPropertyMetadata);
                }
                else
                {
                    // The foreign expression is rebuilt locally, with each foreign object it
                    // refers to mapped to its local counterpart; the match record is then
                    // re-pointed to the new local expression so later merge steps find it.
                    AbstractExpression.SetExpression(this, ContentPropertyDescriptor, foreign.Content, obj => MatchTree.ForeignToLocal(obj));
                    // A null foreign expression clears the local one, so there is no match record
                    // left to reattach.
                    if (foreign.Content != null)
                    {
                        // The foreign expression's match record moves to the rebuilt local
                        // expression, and its LocalObject is pointed at it.
                        Content.Match = foreign.Content.Match;
                        Content.Match.LocalObject = Content;
                    }
                }
                // The filename goes through the same skip-or-rebuild choice as the content.
                if (MergeExtensions.SkipProperty(Match, FilenamePropertyMetadata, foreign?.Filename))
                {
                    skippedProperties.Add(FilenamePropertyMetadata);
                    // Returning here is only correct while Filename is the last merged property;
                    // any property added after it would be skipped too.
                    return;
                }
                // Object references inside the foreign filename are mapped to local objects
                // through MatchTree.ForeignToLocal while the expression is rebuilt.
                AbstractExpression.SetExpression(this, FilenamePropertyDescriptor, foreign.Filename, obj => MatchTree.ForeignToLocal(obj));
                if (foreign.Filename != null)
                {
                    Filename.Match = foreign.Filename.Match;
                    Filename.Match.LocalObject = Filename;
                }
            }

            #endregion

            #region Text Resources

            /// <summary>
            /// Base resources are visited first, then Content, then Filename, each only when it is
            /// set.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                // Translation visits an expression only when the kind reports translatable
                // resources for that property name; the names "Content" and "Filename" must match
                // the metadata names.
                if (Content != null && AbstractObjectKind.HasTranslationResources(this, default(TextResourceType), "Content", Content))
                {
                    Content.ApplyToTextResources(action);
                }
                if (Filename != null && AbstractObjectKind.HasTranslationResources(this, default(TextResourceType), "Filename", Filename))
                {
                    Filename.ApplyToTextResources(action);
                }
            }

            #endregion

            #region Scope

            /// <summary>
            /// Each call builds a new DownloadScopeEntry with the given parent and context; no
            /// entry is cached here.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new DownloadScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level cache is a DownloadScopeCache owned by this node, and its root entry
            /// comes from AsScopeEntry.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new DownloadScopeCache(this);
            }

            #endregion
        
        }
    }
}
