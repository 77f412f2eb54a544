/*
 * Models an attribute whose parent is either a SystemStructure or a Structure, and ties it into
 * the model framework. Constructors either run OnAfterInit under the object's write lock or, when
 * only a key is given, leave setup to the loader or merge. Explicit interface members adapt the
 * plugin-facing API to the internal Metadata, TextResources and translation members. The nested
 * Kind supplies the tag name, the property list, the allowed parent kinds and instance creation
 * from loading, merging or a referring Structure. The conversion class pairs this kind with the
 * ReferenceStructureAttribute kind.
 */
namespace ServiceStudio.Model;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using ServiceStudio.Framework.Commands;

// StructureAttribute
public sealed class StructureAttribute : AbstractReferenceableStructureAttribute,
    IStructureAttribute,
    ITreeElementWithTypeHierarchyRoot,
    IObjectWithIdentifier,
    ISSSerializable,
    ITrackableObject,
    IXmlSerializable,
    ICommandTarget,
    IImportTarget,
    IPasteTarget,
    IDropTarget,
    IDraggableObject,
    IDraggableType,
    ICustomCommandTarget,
    IObjectCommandTarget, global::BridaNia.Model.Types.IAttribute {

    /// <summary>
    /// Both typed constructors cast the parent to IParent&lt;StructureAttribute&gt; and forward to
    /// the general constructor, so callers can pass only the two parent kinds that
    /// Kind.IsAllowedInKind accepts.
    /// </summary>
    public StructureAttribute(SystemStructure parent, string name) : this((IParent<StructureAttribute>) parent, name) { }
    public StructureAttribute(Structure parent, string name) : this((IParent<StructureAttribute>) parent, name) { }

    /// <summary>
    /// OnAfterInit runs while the write lock is held, and the finally block releases the lock even
    /// if OnAfterInit throws; the null-forgiving operator only silences the compiler and does not
    /// check AsAbstractObject.
    /// </summary>
    public StructureAttribute(IParent<StructureAttribute> parent, string name) : base(parent.AsAbstractObject!, name) {
        EnterWriteLock();
        try {
            OnAfterInit();
        } finally {
            ExitWriteLock();
        }
    }

    /// <summary>
    /// Key-only constructor used by Kind for loading and merging; unlike the other constructors it
    /// neither takes the write lock nor calls OnAfterInit.
    /// </summary>
    private StructureAttribute(ObjectKey key) : base(key) {}

    /// <summary>
    /// Model API entry point that takes an explicit ObjectKey instead of a generated one, with the
    /// same lock and OnAfterInit sequence as the public constructor.
    /// </summary>
    [ModelAPIConstructor]
    internal StructureAttribute(IParent<StructureAttribute> parent, ObjectKey key, string name) : base(parent.AsAbstractObject!, key, name) {
        EnterWriteLock();
        try {
            OnAfterInit();
        } finally {
            ExitWriteLock();
        }
    }

    /// <summary>
    /// Builds a new wrapper on each access; the delegate reads Metadata lazily and the identity
    /// conversion c =&gt; c exposes each AbstractMetadata as IMetadata.
    /// </summary>
    ISequence<IMetadata> global::BridaNia.Model.Types.IAttribute.Metadata =>
        new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

    /// <summary>
    /// Passes null as the second factory argument and managedBy as the only extra constructor
    /// argument.
    /// </summary>
    T global::BridaNia.Model.Types.IAttribute.CreateMetadata<T>(string name, string managedBy) =>
        ModelFactory.Create<T>(this, null, name, new object[] { managedBy });

    /// <summary>
    /// Yields an empty sequence rather than null when either TextResources or its Resources is
    /// null.
    /// </summary>
    IEnumerable<ITextResource> IStructureAttribute.TextResources {
        get {
            IEnumerable<ITextResource>? resources = TextResources?.Resources;
            return resources ?? Enumerable.Empty<ITextResource>();
        }
    }

    /// <summary>
    /// Converts the API Culture to a CultureInfo before calling the internal overload.
    /// </summary>
    void IStructureAttribute.CreateOrUpdateTranslation(Culture culture, string id, string value) =>
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

    void IStructureAttribute.SetTranslationBehavior(string id, TranslationBehavior behavior) =>
        CreateOrUpdateTranslationBehavior(id, behavior);

    public sealed override AbstractReferenceableStructureAttributeKind AbstractReferenceableStructureAttributeKind =>
        AbstractReferenceableStructureAttributeKind<Kind>.Instance;

    /// <summary>
    /// Casts the stored parent, so a parent that does not implement
    /// IParent&lt;StructureAttribute&gt; throws InvalidCastException here.
    /// </summary>
    public IParent<StructureAttribute> Parent => (IParent<StructureAttribute>) GetParent();

    /// <summary>
    /// Hands the typed parent together with this attribute to the action.
    /// </summary>
    public sealed override void Execute(ParentDependentAction action) =>
        action.Execute(Parent, this);

    [DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

    #region Undo
    public StructureAttribute(IUndoDeserializer reader) : base(reader) { }
    #endregion

    /// <summary>
    /// Returns the given type unchanged, so every type passes this filter.
    /// </summary>
    public AbstractType FilterValidType(AbstractType type) => type;

    /// <summary>
    /// Only IIntermediateObject yields the metadata collection; for any other type the iterator
    /// yields nothing. Because this is an iterator, the selector check runs only when the result is
    /// enumerated, not when the method is called.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        if (typeof(Type) == typeof(IIntermediateObject)) {
            yield return AbstractReferenceableStructureAttribute.MetadataCollectionMetadata;
            yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        if (typeof(Type) == typeof(IIntermediateObject)) {
            yield return AbstractReferenceableStructureAttribute.MetadataCollectionMetadata;
            yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// Lists a fixed five collections in this order: text resources, metadata, length, decimals and
    /// default value.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> ChildCollections {
        get {
            yield return TextResourcesCollectionMetadata;
            yield return AbstractReferenceableStructureAttribute.MetadataCollectionMetadata;
            yield return AbstractAttribute.LengthCollectionMetadata;
            yield return AbstractAttribute.DecimalsCollectionMetadata;
            yield return AbstractAttribute.DefaultValueCollectionMetadata;
        }
    }

    #region Scope

    public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new StructureAttributeScopeEntry(parent, context, this);


    /// <summary>
    /// Builds the cache of scope entries that this attribute contributes at top level.
    /// </summary>
    protected override ScopeCache CreateTopLevelScopeEntriesCache() => new StructureAttributeScopeCache(this);

    /// <summary>
    /// Adds no entries beyond those of the base cache; the override only calls base.AddEntries.
    /// </summary>
    private sealed class StructureAttributeScopeCache : AbstractReferenceableStructureAttributeScopeCache {
        private StructureAttribute Owner => (StructureAttribute) owner;
        public StructureAttributeScopeCache(StructureAttribute owner) : base(owner) { }
        protected override void AddEntries() {
            base.AddEntries();
        }
    }

    private sealed class StructureAttributeScopeEntry : AbstractReferenceableStructureAttributeScopeEntry {
        private StructureAttribute Owner => (StructureAttribute) OwnerObject;

        public StructureAttributeScopeEntry(ScopeEntry parent, AbstractObject context, StructureAttribute owner) : base(parent, context, owner) { }
    }

    #endregion

    #region Producible
    /// <summary>
    /// This attribute never counts as screen data.
    /// </summary>
    public bool IsScreenData => false;
    #endregion

    /// <summary>
    /// An attribute from a system structure skips name-clash checks, and the two properties below
    /// also skip its own validation and its children's validation.
    /// </summary>
    public override bool SkipNameClashing => FromSystemStructure || base.SkipNameClashing;

    public override bool SkipValidation => FromSystemStructure || base.SkipValidation;

    public override bool SkipChildrenValidation => FromSystemStructure || base.SkipChildrenValidation;

    /// <summary>
    /// Ad hoc children of this attribute cannot be dragged.
    /// </summary>
    protected override bool IsAdhocChildrenDraggable => false;

    /// <summary>
    /// After the base checks, reports InvalidAttribute_ObjectRecord against the Type property when
    /// the type is an anonymous structure that has an attribute of object type. The message
    /// arguments are the parent's display name and this attribute's name.
    /// </summary>
    internal override void InnerVerify(Action<VerifyMessage> addMessage) {
        base.InnerVerify(addMessage);
        if (Type is AnonymousStructure anonymousStructure && AnonymousStructure.HasAttributeOfObjectType(anonymousStructure)) {
            addMessage(new VerifyMessage(this, AbstractStructureAttribute.TypePropertyDescriptor, VerifyMessageId.InvalidAttribute_ObjectRecord,
                new[] { PluginExtensions.AsAbstractObject((IModelObject) Parent).DisplayName, Name }));
        }
    }

    /// <summary>
    /// After the base handling, increments the child-collections view generation.
    /// </summary>
    protected override void OnTypeChanged(RefreshReason reason) {
        base.OnTypeChanged(reason);
        IncreaseChildCollectionsViewGeneration();
    }

    /// <summary>
    /// Describes the element kind: its serialized tag name, display name, property list, child
    /// collections and how instances are created.
    /// </summary>
    public sealed class Kind : AbstractReferenceableStructureAttributeKind<Kind> {
        public override string TagName => "StructureAttribute";
        public override string DisplayName => "Structure Attribute";

        /// <summary>
        /// Loading and merging both go through the private key-only constructor, so no OnAfterInit
        /// call happens on these paths.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new StructureAttribute(key);
        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new StructureAttribute(key);

        /// <summary>
        /// Besides the base check, the parent kind must be SystemStructure or Structure; any other
        /// parent kind is rejected.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) =>
            BaseIsAllowedInKind(parentKind) && (parentKind == AbstractStructureKind<SystemStructure.Kind>.Instance || parentKind == AbstractReferenceableStructureKind<Structure.Kind>.Instance);

        public override bool IsSoftwareUnit => true;

        public override bool DocSummary => true;

        public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.StructureAttribute;

        /// <summary>
        /// Property order: description, name, label, type, length, decimals, mandatory, default
        /// value and name in JSON, followed by the created-by and last-modified and last-merged
        /// audit fields.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
            get {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DescriptionPropertyDescriptor, AbstractAttribute.DescriptionPropertyMetadataDefault);
                yield return Pair.Create(AbstractStructureAttribute.NamePropertyDescriptor, AbstractStructureAttribute.NamePropertyMetadata);
                yield return Pair.Create(AbstractStructureAttribute.LabelPropertyDescriptor, AbstractStructureAttribute.LabelPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStructureAttribute.TypePropertyDescriptor, AbstractStructureAttribute.TypePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.LengthPropertyDescriptor, AbstractAttribute.LengthPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DecimalsPropertyDescriptor, AbstractAttribute.DecimalsPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.IsMandatoryPropertyDescriptor, AbstractAttribute.IsMandatoryPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DefaultValuePropertyDescriptor, AbstractAttribute.DefaultValuePropertyMetadata);
                yield return Pair.Create(AbstractStructureAttribute.NameInJSONPropertyDescriptor, AbstractStructureAttribute.NameInJSONPropertyMetadata);

                yield return Pair.Create(AbstractReferenceableStructureAttribute.CreatedByPropertyDescriptor, AbstractReferenceableStructureAttribute.CreatedByPropertyMetadata);
                yield return Pair.Create(AbstractReferenceableStructureAttribute.LastModifiedByPropertyDescriptor, AbstractReferenceableStructureAttribute.LastModifiedByPropertyMetadata);
                yield return Pair.Create(AbstractReferenceableStructureAttribute.LastModifiedDatePropertyDescriptor, AbstractReferenceableStructureAttribute.LastModifiedDatePropertyMetadata);
                yield return Pair.Create(AbstractReferenceableStructureAttribute.LastMergedByPropertyDescriptor, AbstractReferenceableStructureAttribute.LastMergedByPropertyMetadata);
                yield return Pair.Create(AbstractReferenceableStructureAttribute.LastMergedDatePropertyDescriptor, AbstractReferenceableStructureAttribute.LastMergedDatePropertyMetadata);
            }
        }

        /// <summary>
        /// This kind declares no runtime properties.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties =>
            Enumerable.Empty<Triplet<string, bool, string>>();

        /// <summary>
        /// The kind declares only the metadata collection as children, while an instance's
        /// ChildCollections lists five.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children {
            get {
                yield return AbstractReferenceableStructureAttribute.MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Only a Structure referer produces a new attribute, built with a null name; any other
        /// referer, including a SystemStructure, yields null.
        /// </summary>
        public override AbstractObject? CreateInstanceFromReferer(AbstractObject referer,
            IPresenter targetPresenter) {
            return referer switch { Structure structure => new StructureAttribute(structure, (string) null!), _ => null };
        }
    }

    /// <summary>
    /// Pairs this attribute kind as the source with the ReferenceStructureAttribute kind as the
    /// target of the referenceable-to-reference conversion.
    /// </summary>
    public sealed class FromStructureAttributeToReferenceStructureAttributeConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromStructureAttributeToReferenceStructureAttributeConversion> {
        public override AbstractObjectKind SourceKind => AbstractReferenceableStructureAttributeKind<Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractStructureAttributeKind<ReferenceStructureAttribute.Kind>.Instance;
    }
}
