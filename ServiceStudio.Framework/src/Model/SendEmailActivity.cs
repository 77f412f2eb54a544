/*
 * Models a process-flow activity that sends an e-mail based on an email screen, with From, To, CC
 * and BCC expressions, a log-content flag and a collection of argument children. The nested Kind
 * supplies factory methods for the load, merge and add-in-parent paths, allows the node only under
 * a Process flow, and lists the property descriptor/metadata pairs and child collections the model
 * framework walks. The static constructor builds the getter/setter delegates, metadata and
 * descriptors in a fixed order, because later descriptors take earlier metadata and descriptors as
 * arguments. Instances come from four constructors: new-in-parent and API nodes initialize under a
 * write lock, key-built nodes stay bare for a loader, and undo nodes read fields back in the order
 * Serialize writes them. XML persistence splits each expression between attribute and
 * child-element handling, choosing one by the same loader or saver test on both sides.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Scope;

using NRNodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class SendEmailActivity : AbstractNamedProcessActivity, ISendEmailNode
        {
            // Kind, scope, properties and fields of the e-mail activity (ProcessNodes.SendEmailActivity.Properties.cs holds them beside members of another
            // generator: GetDataFromLoader, PropertyChanging/PropertyChanged setters, SetChildParentNoCheck/RemoveChild).
            #region Kind

            public sealed partial class Kind : AbstractNamedProcessActivityKind<SendEmailActivity.Kind>
            {
                /// <summary>
                /// Shared by every SendEmailActivity kind lookup; it is assigned once in the static
                /// constructor and never reassigned.
                /// </summary>
                private static readonly Icon _icon;

                /// <summary>
                /// Resolving the icon in the static constructor means the Icon getter returns one
                /// cached object instead of converting the path on each call.
                /// </summary>
                static Kind() { _icon = "ServiceStudio.Framework/Images/SendEmail.ico".ToIcon(); }

                public override string DisplayName => "Send Email";

                public override string TagName => "ProcessNodes.SendEmailActivity";

                public override Icon Icon => _icon;

                /// <summary>
                /// Used when a stored model is read: the key-only constructor skips SetName and
                /// InitializeDefaultValues, so the attributes loaded afterwards are the only source
                /// of field values.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new SendEmailActivity(key);
                }

                /// <summary>
                /// Merging follows the same key-only path as loading, so the merged node keeps the
                /// incoming key and gets no default values applied.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new SendEmailActivity(key);
                }

                /// <summary>
                /// Creates a new node under the given parent with a null name; the chosen
                /// constructor then runs name setting, default initialization and OnAfterInit under
                /// a write lock.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new SendEmailActivity(parent, null);
                }
                
                /// <summary>
                /// Both tests must pass: a parent whose kind is not exactly the Process kind is
                /// rejected even when the base check allows it, and a Process parent is still
                /// rejected if the base check fails.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                           && parentKind == Flows.Process.Kind.Instance;
                }

                public override int AllowedOutLinks => -1; // arbitrary number of links

                public override bool IsShownInESpaceTree => true;
                
                /// <summary>
                /// The two flags are combined with bitwise OR, so checks for either Emails or
                /// ExtensionApi match this kind.
                /// </summary>
                public override RuntimeKind RuntimeKind => RuntimeKind.Emails |
                                                           RuntimeKind.ExtensionApi;

                public override int HelpId => 17017;

                public override string DocName => "SendEmail";

                public override bool DocSummary => true;

                public override bool IsTopLevelScopeEntry => true;

                /// <summary>
                /// Default and navigation property both resolve to the same email screen
                /// descriptor, which is assigned in the outer class's static constructor before
                /// this getter can read it.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind => EmailScreenPropertyDescriptor;

                public sealed override PropertyDescriptor NavigationProperty => EmailScreenPropertyDescriptor;
                
                /// <summary>
                /// Combines two SoftwareUnitClass flags with bitwise OR; a test for either flag
                /// matches this kind.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Service | SoftwareUnitClass.PublicAPI;


                /// <summary>
                /// Lazily yields the descriptor/metadata pairs in a fixed order: position and
                /// disabled flag, the created/modified/merged audit fields, description, label,
                /// then this activity's own properties ending with the email screen. Each
                /// descriptor is cast to the base PropertyDescriptor so all pairs share one element
                /// type; reordering the yields changes the order consumers see.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);

                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);

                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LabelPropertyDescriptor, LabelPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)FromPropertyDescriptor, FromPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ToPropertyDescriptor, ToPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)CCPropertyDescriptor, CCPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)BCCPropertyDescriptor, BCCPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)StoreContentPropertyDescriptor, StoreContentPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)EmailScreenPropertyDescriptor, EmailScreenPropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields exactly one runtime property entry, with the name "ActivityId", the flag
                /// true and an empty third value.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Triplet.Create("ActivityId", true, "");
                    }
                }

                /// <summary>
                /// Lists three child collections in order; only ArgumentsCollectionMetadata is
                /// built in this class's static constructor, the links and metadata collections
                /// come from the base kind.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                    }
                }
            }
            #endregion

            #region Scope

            /// <summary>
            /// Scope entry for the activity that the scope tree shows under the "Locals" folder.
            /// </summary>
            private class SendEmailActivityScopeEntry : AbstractNamedProcessActivityScopeEntry
            {
                /// <summary>
                /// Hides the base Owner with a typed view; the cast throws InvalidCastException if
                /// OwnerObject is not a SendEmailActivity.
                /// </summary>
                private new SendEmailActivity Owner => (SendEmailActivity)OwnerObject;

                public SendEmailActivityScopeEntry(ScopeEntry parent, AbstractObject context, SendEmailActivity owner)
                    : base(parent, context, owner)
                {
                }

                public override string ScopeTreeFolder => "Locals";
            }

            private class SendEmailActivityScopeCache : AbstractNamedProcessActivityScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field; the only constructor takes a
                /// SendEmailActivity, so the cast holds for caches built here.
                /// </summary>
                private SendEmailActivity Owner => (SendEmailActivity)owner;

                public SendEmailActivityScopeCache(SendEmailActivity owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Adds no entries of its own; the activity's scope contents are exactly what the
                /// base cache adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            #endregion

            #region Properties

            /// <summary>
            /// Each public setter routes through its SetX method with SetReason.PropertyChanged,
            /// while getters read the backing field directly, so reads never pass through change
            /// handling.
            /// </summary>
            public string Name
            {
                get => _name;  
                set { SetName(value, SetReason.PropertyChanged); }
            }
            public AbstractExpression From
            {
                get => _from;  
                set { SetFrom(value, SetReason.PropertyChanged); }
            }
            public AbstractExpression To
            {
                get => _to;  
                set { SetTo(value, SetReason.PropertyChanged); }
            }
            public AbstractExpression CC
            {
                get => _cc;  
                set { SetCC(value, SetReason.PropertyChanged); }
            }
            public AbstractExpression BCC
            {
                get => _bcc;  
                set { SetBCC(value, SetReason.PropertyChanged); }
            }
            public bool StoreContent
            {
                get => _storeContent;  
                set { SetStoreContent(value, SetReason.PropertyChanged); }
            }
            public Nodes.EmailScreen EmailScreen
            {
                get => _emailScreen;  
                set { SetEmailScreen(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// Yields at most one string: the previous name recorded for the email screen
            /// reference, or nothing when no previous value is stored.
            /// </summary>
            public IEnumerable<string> PreviousPropertyValues
            {
                get
                {
                    if (PreviousEmailScreenValue is not null) yield return PreviousEmailScreenValue.PreviousName;
                }
            }
            #endregion

            #region Internal members 

            /// <summary>
            /// Starts as null; the new-node constructors replace it through SetName, the other
            /// paths through the loader or undo reader.
            /// </summary>
            private string _name = null;
            private ServiceStudio.Expressions.AbstractExpression _from;
            private ServiceStudio.Expressions.AbstractExpression _to;
            private ServiceStudio.Expressions.AbstractExpression _cc;
            private ServiceStudio.Expressions.AbstractExpression _bcc;
            private bool _storeContent;
            private Nodes.EmailScreen _emailScreen;

            /// <summary>
            /// Starts as an empty collection rather than null, and every constructor reassigns it
            /// the same way so Arguments can be enumerated and counted without null checks.
            /// </summary>
            private ISSCollection<ServiceStudio.Model.Argument> _arguments = Collections.EmptyCollection<ServiceStudio.Model.Argument>();
            #endregion
            #region Constructors

            /// <summary>
            /// These three overloads cast their typed parent to IParent&lt;AbstractNode&gt; so that
            /// all of them share the single initialization path of the general constructor.
            /// </summary>
            public SendEmailActivity(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            public SendEmailActivity(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            public SendEmailActivity(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) { }

            public SendEmailActivity(IParent<AbstractNode> parent, string name)
                : base(parent, name)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                // The write lock covers the whole initialization, and the finally block releases
                // it even if SetName, InitializeDefaultValues or OnAfterInit throws. The name is
                // set first, then defaults, and OnAfterInit runs last so it sees a fully
                // initialized node.
                EnterWriteLock();
                try
                {
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor used by the Kind's load and merge factories: no lock is taken
            /// and no defaults are applied, leaving fields to be filled by LoadPropertyAttributes
            /// and InnerLoadChildren.
            /// </summary>
            private SendEmailActivity(ObjectKey key)
                : base(key)
            {
                _arguments = Collections.EmptyCollection<Argument>();
            }

            /// <summary>
            /// This is only used by the API to create a new node
            /// </summary>
            [ModelAPIConstructor]
            internal SendEmailActivity(IParent<AbstractNode> parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                // Constructor reserved for model API creation: it takes an explicit key as well as
                // a parent and name, and repeats the locked name/defaults/OnAfterInit sequence of
                // the public constructor.
                _arguments = Collections.EmptyCollection<Argument>();
                EnterWriteLock();
                try
                {
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds a node from undo data by reading fields in the same order Serialize writes
            /// them; adding, removing or reordering a field on one side without the other shifts
            /// every later value into the wrong field.
            /// </summary>
            public SendEmailActivity(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                reader.Read(out _name);
                reader.Read(out _from);
                reader.Read(out _to);
                reader.Read(out _cc);
                reader.Read(out _bcc);
                reader.Read(out _storeContent);
                reader.Read(out _emailScreen);
                reader.Read(out _previousEmailScreenValue);
                reader.Read(out _arguments);
                // A null argument collection from the reader is replaced with an empty one,
                // keeping the non-null rule that the other constructors establish.
                if (_arguments == null)
                {
                    _arguments = Collections.EmptyCollection<Argument>();
                }
            }

            /// <summary>
            /// Writes base data first, then each field only when the writer wants that property or
            /// collection; the arguments are written through the Arguments property rather than the
            /// _arguments field.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
                if (writer.ShouldSerialize(FromPropertyMetadata)) { writer.Write(_from); }
                if (writer.ShouldSerialize(ToPropertyMetadata)) { writer.Write(_to); }
                if (writer.ShouldSerialize(CCPropertyMetadata)) { writer.Write(_cc); }
                if (writer.ShouldSerialize(BCCPropertyMetadata)) { writer.Write(_bcc); }
                if (writer.ShouldSerialize(StoreContentPropertyMetadata)) { writer.Write(_storeContent); }
                if (writer.ShouldSerialize(EmailScreenPropertyMetadata)) { writer.Write(_emailScreen); }
                if (writer.ShouldSerialize(PreviousEmailScreenValuePropertyMetadata)) { writer.Write(_previousEmailScreenValue); }
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) { writer.Write(Arguments); }
            }

            #endregion

            #region Loading and Saving (fields serialization)

            /// <summary>
            /// Name, log flag, email screen reference and its previous value are read as plain
            /// attributes. For each address expression the loader test decides where it lives: when
            /// it is not an element, the attribute string is passed to SetX through
            /// ExecuteDuringLoadOrImport; otherwise InnerLoadChildren loads it as a child element
            /// using the same test.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _storeContent = loader.GetBoolean(StoreContentPropertyMetadata);
                // The reference is loaded with this node as owner, and the previous value is read
                // separately on the next line so both halves of the by-name reference are
                // restored.
                _emailScreen = loader.LoadReference<Nodes.EmailScreen>(this, EmailScreenPropertyMetadata);
                _previousEmailScreenValue = loader.GetPreviousValue(PreviousEmailScreenValuePropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FromPropertyMetadata)) { ExecuteDuringLoadOrImport(() => SetFrom(loader.GetString(FromPropertyMetadata))); }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ToPropertyMetadata)) { ExecuteDuringLoadOrImport(() => SetTo(loader.GetString(ToPropertyMetadata))); }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(CCPropertyMetadata)) { ExecuteDuringLoadOrImport(() => SetCC(loader.GetString(CCPropertyMetadata))); }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(BCCPropertyMetadata)) { ExecuteDuringLoadOrImport(() => SetBCC(loader.GetString(BCCPropertyMetadata))); }
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes: base attributes first, then name, log flag and the
            /// email screen reference, which is saved together with the previous-value metadata.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, _name); }
                if (saver.ShouldSave(this, StoreContentPropertyMetadata)) { saver.AddAttribute(StoreContentPropertyMetadata, _storeContent); }
                if (saver.ShouldSave(this, EmailScreenPropertyMetadata)) { saver.SaveReference(this, EmailScreenPropertyMetadata, PreviousEmailScreenValuePropertyMetadata, _emailScreen == null ? (AbstractObject)null : _emailScreen); }
                // The previous value gets its own attribute only when a previous value exists and
                // no screen is set. For example, with _emailScreen null and a recorded previous
                // value, the attribute is written; with a screen set, it is not, even if a
                // previous value is held.
                if (saver.ShouldSave(this, PreviousEmailScreenValuePropertyMetadata) && _previousEmailScreenValue != null && _emailScreen == null) { saver.AddAttribute(PreviousEmailScreenValuePropertyMetadata, _previousEmailScreenValue); }
                // An address expression is written as an attribute only when the saver does not
                // store it as an element; otherwise SaveChildren writes it, so each expression
                // goes to one place.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(FromPropertyMetadata) && saver.ShouldSave(this, FromPropertyMetadata)) { saver.AddAttribute(FromPropertyMetadata, _from); }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(ToPropertyMetadata) && saver.ShouldSave(this, ToPropertyMetadata)) { saver.AddAttribute(ToPropertyMetadata, _to); }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(CCPropertyMetadata) && saver.ShouldSave(this, CCPropertyMetadata)) { saver.AddAttribute(CCPropertyMetadata, _cc); }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(BCCPropertyMetadata) && saver.ShouldSave(this, BCCPropertyMetadata)) { saver.AddAttribute(BCCPropertyMetadata, _bcc); }
            }

            /// <summary>
            /// Counterpart of the attribute loading: an address expression that the loader treats
            /// as an element is read from the child collection at its descriptor's index, and
            /// arguments are read when the loader asks for them.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(FromPropertyMetadata)) { loader.LoadChildren(this, FromPropertyDescriptor.CollectionIndex); }
                if (loader.LoadExpressionOrSQLExpressionAsElement(ToPropertyMetadata)) { loader.LoadChildren(this, ToPropertyDescriptor.CollectionIndex); }
                if (loader.LoadExpressionOrSQLExpressionAsElement(CCPropertyMetadata)) { loader.LoadChildren(this, CCPropertyDescriptor.CollectionIndex); }
                if (loader.LoadExpressionOrSQLExpressionAsElement(BCCPropertyMetadata)) { loader.LoadChildren(this, BCCPropertyDescriptor.CollectionIndex); }
                if (loader.ShouldLoad(ArgumentsCollectionMetadata)) { loader.LoadChildren(this, ArgumentsCollectionMetadata.CollectionIndex); }
            }

            /// <summary>
            /// Writes each address expression as a child element under the same test that
            /// LoadPropertyAttributes and SavePropertyAttributes use to skip it.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(FromPropertyMetadata) && saver.ShouldSave(this, FromPropertyMetadata)) { saver.SaveChild(FromPropertyMetadata, FromPropertyDescriptor.CollectionIndex, From); }
                if (saver.SaveExpressionOrSQLExpressionAsElement(ToPropertyMetadata) && saver.ShouldSave(this, ToPropertyMetadata)) { saver.SaveChild(ToPropertyMetadata, ToPropertyDescriptor.CollectionIndex, To); }
                if (saver.SaveExpressionOrSQLExpressionAsElement(CCPropertyMetadata) && saver.ShouldSave(this, CCPropertyMetadata)) { saver.SaveChild(CCPropertyMetadata, CCPropertyDescriptor.CollectionIndex, CC); }
                if (saver.SaveExpressionOrSQLExpressionAsElement(BCCPropertyMetadata) && saver.ShouldSave(this, BCCPropertyMetadata)) { saver.SaveChild(BCCPropertyMetadata, BCCPropertyDescriptor.CollectionIndex, BCC); }
                // Arguments are ordered by Key before saving, so the written order does not depend
                // on insertion order; the count is passed alongside the sequence.
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata)) { saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count); }
            }

            #endregion

            /// <summary>
            /// After base handling, only the email screen reference is redirected, and only when
            /// the current screen is the object being replaced.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (_emailScreen != null && previousObject == _emailScreen)
                {
                    // The as cast yields null when the new object is not an EmailScreen, so in
                    // that case the reference is cleared; SetReason.ReferenceReplaced tells
                    // SetEmailScreen this is not a user edit.
                    var value = newObject as Nodes.EmailScreen;
                    SetEmailScreen(value, SetReason.ReferenceReplaced);
                }
            }

            #region Metadata, Getters and Setters

            /// <summary>
            /// Order matters here: delegates and metadata are built before the descriptors, because
            /// each descriptor takes its metadata and the expression descriptors read their
            /// collection metadata index. The previous-value descriptor comes last because it takes
            /// EmailScreenPropertyDescriptor, which must already be assigned.
            /// </summary>
            static SendEmailActivity()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _storeContentGetter = obj => obj._storeContent;
                _storeContentSetter = (obj, val) => obj._storeContent = val;
                _emailScreenGetter = obj => obj._emailScreen;
                _emailScreenSetter = (obj, val) => obj._emailScreen = val;
                _previousEmailScreenValueGetter = obj => obj._previousEmailScreenValue;
                _previousEmailScreenValueSetter = (obj, val) => obj._previousEmailScreenValue = val;

                // The positional flags differ per property, so copy them with care; the second
                // string can differ from the first, as with StoreContent and LogContent, or
                // EmailScreen and Email.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
                FromPropertyMetadata = new PropertyMetadata("From", "From", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                ToPropertyMetadata = new PropertyMetadata("To", "To", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                CCPropertyMetadata = new PropertyMetadata("CC", "CC", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                BCCPropertyMetadata = new PropertyMetadata("BCC", "BCC", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // Declares the string "true" as the stored default for StoreContent, unlike the
                // empty default of the other properties.
                StoreContentPropertyMetadata = new PropertyMetadata("StoreContent", "LogContent", false, "true", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // Only this metadata passes a final lambda, which returns the EmailScreen kind
                // instance for the reference; the others pass null.
                EmailScreenPropertyMetadata = new PropertyMetadata("EmailScreen", "Email", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false,
                    obj => Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance);
                PreviousEmailScreenValuePropertyMetadata = new PropertyMetadata("PreviousEmailScreenValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

                _argumentsGetter = obj => obj._arguments;
                _argumentsSetter = (obj, val) => obj._arguments = val;
                // Arguments collection metadata uses Argument.Kind as its element kind and is the
                // only collection this class lists in Kind.Children.
                ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, false, false, false);

                _fromGetter = obj => obj._from;
                _fromSetter = (obj, val) => obj._from = val;
                _toGetter = obj => obj._to;
                _toSetter = (obj, val) => obj._to = val;
                _ccGetter = obj => obj._cc;
                _ccSetter = (obj, val) => obj._cc = val;
                _bccGetter = obj => obj._bcc;
                _bccSetter = (obj, val) => obj._bcc = val;

                // One collection per address field, each typed to AbstractExpressionKind, whose
                // indexes are handed to the expression descriptors and used by InnerLoadChildren
                // and SaveChildren.
                FromCollectionMetadata = new CollectionMetadata(CollectionIndex.From, "From", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                ToCollectionMetadata = new CollectionMetadata(CollectionIndex.To, "To", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                CCCollectionMetadata = new CollectionMetadata(CollectionIndex.CC, "CC", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                BCCCollectionMetadata = new CollectionMetadata(CollectionIndex.BCC, "BCC", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                // Accessor delegates for the descriptors read through the public properties.
                // setName calls SetName with only the value, while setStoreContent and
                // setEmailScreen go through the property setters, which pass
                // SetReason.PropertyChanged.
                Func<SendEmailActivity, string> getName = obj => obj.Name;
                Action<SendEmailActivity, string> setName = (obj, val) => obj.SetName(val);
                Func<SendEmailActivity, AbstractExpression> getFrom = obj => obj.From;
                Func<SendEmailActivity, AbstractExpression> getTo = obj => obj.To;
                Func<SendEmailActivity, AbstractExpression> getCC = obj => obj.CC;
                Func<SendEmailActivity, AbstractExpression> getBCC = obj => obj.BCC;
                Func<SendEmailActivity, bool> getStoreContent = obj => obj.StoreContent;
                Action<SendEmailActivity, bool> setStoreContent = (obj, val) => obj.StoreContent = val;
                Func<SendEmailActivity, Nodes.EmailScreen> getEmailScreen = obj => obj.EmailScreen;
                Action<SendEmailActivity, Nodes.EmailScreen> setEmailScreen = (obj, val) => obj.EmailScreen = val;
                Func<SendEmailActivity, PreviousValue> getPreviousEmailScreenValue = obj => obj.PreviousEmailScreenValue;
                Action<SendEmailActivity, PreviousValue> setPreviousEmailScreenValue = (obj, val) => obj.PreviousEmailScreenValue = val;

                NamePropertyDescriptor = new NamePropertyDescriptor<SendEmailActivity>(
                    new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => NamePropertyMetadata, getName, setName);
                // Expression descriptors receive a getter but a null setter, together with their
                // collection index and metadata.
                FromPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmailActivity>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "From", "From", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => FromPropertyMetadata, getFrom, null, null, FromCollectionMetadata.CollectionIndex, FromPropertyMetadata, false);
                ToPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmailActivity>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "To", "To", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => ToPropertyMetadata, getTo, null, null, ToCollectionMetadata.CollectionIndex, ToPropertyMetadata, false);
                CCPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmailActivity>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "CC", "Cc", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => CCPropertyMetadata, getCC, null, null, CCCollectionMetadata.CollectionIndex, CCPropertyMetadata, false);
                BCCPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmailActivity>(
                    new PropertyDescriptorInfo(PropertyType.Expression, "BCC", "Bcc", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => BCCPropertyMetadata, getBCC, null, null, BCCCollectionMetadata.CollectionIndex, BCCPropertyMetadata, false);
                // The default value shown for Log Content comes from StoreContentDefaultValue on
                // the node, read through a cast of the object passed in.
                StoreContentPropertyDescriptor = new BooleanPropertyDescriptor<SendEmailActivity>(
                    new PropertyDescriptorInfo(PropertyType.Boolean, "StoreContent", "Log Content", null, null, false, false, false, true, true, false, false, obj => ((SendEmailActivity)obj).StoreContentDefaultValue, null),
                    o => StoreContentPropertyMetadata, getStoreContent, setStoreContent);
                // The email screen descriptor receives both the screen accessors and the
                // previous-value accessors, and uses the same icon path as the Kind.
                EmailScreenPropertyDescriptor = new ReferedByNamePropertyDescriptor<SendEmailActivity, Nodes.EmailScreen>(
                    new PropertyDescriptorInfo(PropertyType.EmailScreen, "EmailScreen", "Email", "ServiceStudio.Framework/Images/SendEmail.ico", null, false, false, false, true, true, false, false, obj => null, null),
                    o => EmailScreenPropertyMetadata, getEmailScreen, setEmailScreen, getPreviousEmailScreenValue, setPreviousEmailScreenValue);
                // Links the previous-value descriptor back to EmailScreenPropertyDescriptor, which
                // is why it must be built after it.
                PreviousEmailScreenValuePropertyDescriptor = new PreviousValuePropertyDescriptor<SendEmailActivity>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousEmailScreenValue", "PreviousEmailScreenValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                    o => PreviousEmailScreenValuePropertyMetadata, getPreviousEmailScreenValue, EmailScreenPropertyDescriptor);
            }

            #region Name
            /// <summary>
            /// Per property, the metadata and descriptor are public statics and the raw field
            /// accessors are private; all are assigned only in the static constructor.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly NamePropertyDescriptor<SendEmailActivity> NamePropertyDescriptor;
            private readonly static Func<SendEmailActivity, string> _nameGetter;
            private static readonly Action<SendEmailActivity, string> _nameSetter;
            #endregion

            #region From
            public static readonly PropertyMetadata FromPropertyMetadata;
            public static readonly ExpressionPropertyDescriptor<SendEmailActivity> FromPropertyDescriptor;
            private readonly static Func<SendEmailActivity, AbstractExpression> _fromGetter;
            private static readonly Action<SendEmailActivity, AbstractExpression> _fromSetter;
            public static readonly CollectionMetadata FromCollectionMetadata;
            #endregion

            #region To
            public static readonly PropertyMetadata ToPropertyMetadata;
            public static readonly ExpressionPropertyDescriptor<SendEmailActivity> ToPropertyDescriptor;
            private readonly static Func<SendEmailActivity, AbstractExpression> _toGetter;
            private static readonly Action<SendEmailActivity, AbstractExpression> _toSetter;
            public static readonly CollectionMetadata ToCollectionMetadata;
            #endregion

            #region CC
            public static readonly PropertyMetadata CCPropertyMetadata;
            public static readonly ExpressionPropertyDescriptor<SendEmailActivity> CCPropertyDescriptor;
            private readonly static Func<SendEmailActivity, AbstractExpression> _ccGetter;
            private static readonly Action<SendEmailActivity, AbstractExpression> _ccSetter;
            public static readonly CollectionMetadata CCCollectionMetadata;
            #endregion

            #region BCC
            public static readonly PropertyMetadata BCCPropertyMetadata;
            public static readonly ExpressionPropertyDescriptor<SendEmailActivity> BCCPropertyDescriptor;
            private readonly static Func<SendEmailActivity, AbstractExpression> _bccGetter;
            private static readonly Action<SendEmailActivity, AbstractExpression> _bccSetter;
            public static readonly CollectionMetadata BCCCollectionMetadata;
            #endregion

            #region StoreContent
            public static readonly PropertyMetadata StoreContentPropertyMetadata;
            public static readonly BooleanPropertyDescriptor<SendEmailActivity> StoreContentPropertyDescriptor;
            private readonly static Func<SendEmailActivity, bool> _storeContentGetter;
            private static readonly Action<SendEmailActivity, bool> _storeContentSetter;
            #endregion

            #region EmailScreen
            public static readonly PropertyMetadata EmailScreenPropertyMetadata;
            public static readonly ReferedByNamePropertyDescriptor<SendEmailActivity, ServiceStudio.Model.Nodes.EmailScreen> EmailScreenPropertyDescriptor;
            private readonly static Func<SendEmailActivity, ServiceStudio.Model.Nodes.EmailScreen> _emailScreenGetter;
            private static readonly Action<SendEmailActivity, ServiceStudio.Model.Nodes.EmailScreen> _emailScreenSetter;
            private readonly static Func<SendEmailActivity, PreviousValue> _previousEmailScreenValueGetter;
            private static readonly Action<SendEmailActivity, PreviousValue> _previousEmailScreenValueSetter;
            public static readonly PropertyMetadata PreviousEmailScreenValuePropertyMetadata;
            public static readonly PreviousValuePropertyDescriptor<SendEmailActivity> PreviousEmailScreenValuePropertyDescriptor;
            #endregion

            #region Arguments
            public static readonly CollectionMetadata ArgumentsCollectionMetadata;
            private readonly static Func<SendEmailActivity, ISSCollection<Argument>> _argumentsGetter;
            private static readonly Action<SendEmailActivity, ISSCollection<Argument>> _argumentsSetter;
            #endregion

            #endregion

            /// <summary>
            /// A bool field starts false, so on a new node this always assigns
            /// StoreContentDefaultValue through the property setter; when StoreContent is already
            /// true it is left unchanged.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (!StoreContent) { StoreContent = StoreContentDefaultValue; }
            }
        }
    }
}
