/*
 * Models a custom event declared on a web block that owns two child collections, input parameters
 * and metadata, and wires them into the model's loading, saving, undo, merge, name scoping and
 * verification paths. Both collections start as a shared empty read-only sequence. AddChild swaps
 * in an owned writable sequence through a property setter that records undo, while XML load sizes
 * the collections in InitializeCollectionDuringLoad by assigning the fields directly. The nested
 * Kind creates instances and limits parents to the two block kinds. Changes to input parameters
 * reset handler scope caches, and moving a parameter also rebinds referring expressions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using IInputParametersProvider = ServiceStudio.Model.Interfaces.IInputParametersProvider;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using Variables = ServiceStudio.Model.Variables;
using Nodes = ServiceStudio.Model.Nodes;

using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    public sealed partial class WebBlockCustomEvent : AbstractCustomEvent, IBlockEvent, IAction, IInputParametersProvider, ICustomEvent,
                                              IClientSideActionDestination,
                                              IExecutableWebDestination, IExecutableWebDestinationWithNoOutputs,
                                              IReferenceableElement, IUserVisibleReferenceableElement,
                                              IEventHandlerTarget, IModelObjectWithName,
                                              IParent<Variables.GenericInputParameter>, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Holds the event's input parameters. It begins as the shared empty sequence, and
        /// TryGetChildCollection hands this field out as it is, so callers may receive the
        /// placeholder. AddChild replaces it through the InputParameters setter, and loading
        /// replaces it directly, before any child is stored.
        /// </summary>
        private ISSSequence<Variables.GenericInputParameter> _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
        /// <summary>
        /// Follows the same lifecycle as the input parameter field, for metadata children: the
        /// shared empty placeholder first, then an owned writable sequence once a child is added or
        /// loading sizes it.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static, so one list serves every instance. It is built on the first read of
        /// SpecificPropertyCollection, with one children-wrapper descriptor per collection.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static cache of the name, description and mandatory descriptors, filled once inside the
        /// type lock that PropertyCollection takes.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static combined list of inherited descriptors followed by specific ones. It is reordered
        /// once by CustomizePropertiesOrder and then returned unchanged to every caller.
        /// </summary>
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Static accessors let the undo system read and restore the private collection fields
        /// without reflection.
        /// </summary>
        private static readonly Func<WebBlockCustomEvent, ISSSequence<Variables.GenericInputParameter>>
            _inputParametersGetter = (obj => obj._inputParameters);

        /// <summary>
        /// Undo calls this to restore a captured sequence. It writes the field directly rather than
        /// through the InputParameters setter, so restoring does not create another undo entry.
        /// </summary>
        private static readonly
            Action<WebBlockCustomEvent, ISSSequence<Variables.GenericInputParameter>> _inputParametersSetter =
                                                                                           ((obj, val) =>
                                                                                               obj._inputParameters =
                                                                                                   val);

        /// <summary>
        /// Metadata counterpart of the accessors above, handed to the undo entry that the Metadata
        /// setter creates.
        /// </summary>
        private static readonly Func<WebBlockCustomEvent, ISSSequence<AbstractMetadata>> _metadataGetter =
            (obj => obj._metadata);

        private static readonly Action<WebBlockCustomEvent, ISSSequence<AbstractMetadata>> _metadataSetter =
            ((obj, val) => obj._metadata = val);

        /// <summary>
        /// Collection index 85 identifies input parameters everywhere in this class: loading, child
        /// lookup, property descriptors and merge. Changing it here alone breaks those paths.
        /// </summary>
        public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(
            CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false,
            typeof(Variables.GenericInputParameter.Kind), false, false, false, true, false, true, false, false, false,
            false);

        /// <summary>
        /// Collection index 398 identifies the metadata collection; it has no XML name, unlike the
        /// input parameters collection.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
            CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false,
            typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Every instance reports the same singleton of the nested Kind, which supplies the tag
        /// name, display name, properties and child collections shared by all block events.
        /// </summary>
        public sealed override AbstractCustomEventKind AbstractCustomEventKind
        {
            get { return AbstractCustomEventKind<Kind>.Instance; }
        }

        /// <summary>
        /// A direct cast of the untyped parent, so a non-null parent that does not implement
        /// IParent&lt;WebBlockCustomEvent&gt; raises InvalidCastException. Kind.IsAllowedInKind
        /// admits only the two block kinds as parents.
        /// </summary>
        public new IParent<WebBlockCustomEvent> Parent
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return (IParent<WebBlockCustomEvent>)GetParent(); }
        }

        /// <summary>
        /// Double dispatch: the action receives the typed parent and this event, so it runs the
        /// code meant for this concrete type without a type test.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<WebBlockCustomEvent>(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Recursive visitors get an enter call, whose VisitorResult is returned to the base
        /// traversal, and a matching exit call below.
        /// </summary>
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

        /// <summary>
        /// The explicit IBlockEvent members only forward to this class's own members, so plugin
        /// callers read and change the same state as the rest of the model.
        /// </summary>
        string IBlockEvent.Description
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return Description; }
            [DebuggerHidden]
            [DebuggerStepThrough]
            set { Description = value; }
        }

        bool IBlockEvent.IsMandatory
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return IsMandatory; }
            [DebuggerHidden]
            [DebuggerStepThrough]
            set { IsMandatory = value; }
        }

        /// <summary>
        /// Renames go through SetName. IModelObjectWithName.Name further down ignores writes, so
        /// renaming must use this path or SetName directly.
        /// </summary>
        string IBlockEvent.Name
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return Name; }
            [DebuggerHidden]
            [DebuggerStepThrough]
            set { SetName(value); }
        }

        IEnumerable<string> IBlockEvent.TextResourcesIds
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return GetTextResourcesIds(); }
        }

        ISequence<BridaNia.Model.IInputParameter> IBlockEvent.InputParameters
        {
            // The wrapper reads InputParameters through a delegate each time, so it follows later
            // replacement of the sequence.
            get { return new SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.GenericInputParameter>(() => InputParameters, c => c); }
        }

        /// <summary>
        /// Like the input parameter view, this builds a new wrapper on each read that pulls
        /// Metadata through a delegate. The identity projection compiles because each
        /// AbstractMetadata converts to IMetadata.
        /// </summary>
        ISequence<IMetadata> IBlockEvent.Metadata
        {
            get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }

        /// <summary>
        /// A null TextResources object yields an empty sequence rather than null, so callers can
        /// enumerate without a check.
        /// </summary>
        IEnumerable<ITextResource> IBlockEvent.TextResources
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
        }

        /// <summary>
        /// Unlike AddNewParameter, this path takes a caller key, converted with ToObjectKey, and
        /// does not check MayAddNewParameter or read-only state before creating the parameter under
        /// this event.
        /// </summary>
        BridaNia.Model.IInputParameter IBlockEvent.CreateInputParameter(string name, IKey key)
            => new Variables.GenericInputParameter((IParent<Variables.GenericInputParameter>)this, ToObjectKey(key), name);

        /// <summary>
        /// The model factory builds the requested metadata type with this event as parent, plus the
        /// given name and managed-by value.
        /// </summary>
        T IBlockEvent.CreateMetadata<T>(string name, string managedBy)
            => API.ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// The plugin culture is converted to a CultureInfo before the translation is stored under
        /// the given id.
        /// </summary>
        void IBlockEvent.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IBlockEvent.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// The signature interface is a read-only view over the same name, description and
        /// mandatory values that IBlockEvent exposes for writing.
        /// </summary>
        string IBlockEventSignature.Description
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return Description; }
        }

        bool IBlockEventSignature.IsMandatory
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return IsMandatory; }
        }

        string IBlockEventSignature.Name
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return Name; }
        }

        /// <summary>
        /// OfType filters instead of casting, so any parameter that does not implement
        /// IInputParameterSignature is left out of the signature rather than raising an error.
        /// </summary>
        IEnumerable<IInputParameterSignature> IBlockEventSignature.InputParameters
        {
            [DebuggerHidden]
            [DebuggerStepThrough]
            get { return InputParameters.OfType<IInputParameterSignature>(); }
        }

        /// <summary>
        /// Describes the event type itself: tag, display and document names, allowed parents,
        /// editable properties, child collections, and how instances are created on load, on merge
        /// or from a referer.
        /// </summary>
        public new sealed class Kind : AbstractCustomEventKind<Kind>
        {
            public override string TagName
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get { return "WebBlockCustomEvent"; }
            }

            public override string DisplayName
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get { return "Event"; }
            }

            /// <summary>
            /// Load and merge both use the private key-only constructor. It sets the placeholders
            /// but neither takes the write lock nor runs OnAfterInit; the collections are filled
            /// later through InitializeCollectionDuringLoad.
            /// </summary>
            [DebuggerHidden]
            [DebuggerStepThrough]
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new WebBlockCustomEvent(key);
            }

            [DebuggerHidden]
            [DebuggerStepThrough]
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new WebBlockCustomEvent(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // A block event may live only directly under a rendering or non-rendering block.
                return BaseIsAllowedInKind(parentKind) &&
                       (parentKind == (AbstractObjectKind)Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance || parentKind == (AbstractObjectKind)NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebBlock.Kind>.Instance);
            }

            /// <summary>
            /// Each block event counts as its own software unit, of the WebBlockEvent class
            /// returned further down.
            /// </summary>
            public override bool IsSoftwareUnit
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get { return true; }
            }

            public override string DocName
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get { return "WebBlockEvent"; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get { return SoftwareUnitClass.WebBlockEvent; }
            }

            /// <summary>
            /// Yields descriptor and metadata pairs for name, description and mandatory, in that
            /// order. PropertyCollection starts with the same three descriptors.
            /// </summary>
            public override IEnumerable<Pair<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>
                Properties
            {
                [DebuggerHidden]
                [DebuggerNonUserCode]
                get
                {
                    yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(
                                                NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(
                                                DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(
                                                IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                }
            }

            /// <summary>
            /// This kind declares no runtime properties, so an empty sequence is returned instead
            /// of null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                [DebuggerHidden]
                [DebuggerNonUserCode]
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Kind-level children are input parameters followed by metadata. The instance's
            /// ChildCollections puts text resources in front of these two.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                [DebuggerHidden]
                [DebuggerNonUserCode]
                get
                {
                    yield return InputParametersCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// The new event takes the kind's DefaultName as its initial name.
            /// </summary>
            public override AbstractObject CreateInstanceFromReferer(AbstractObject referer,
                                                                     IPresenter targetPresenter)
            {
                // Events created from a referer are attached to the nearest ancestor, or the
                // referer itself, that can own block events.
                return new WebBlockCustomEvent(referer.FindParentOrSelf<IParent<WebBlockCustomEvent>>(), DefaultName);
            }
        }

        /// <summary>
        /// Names only the source and target kinds, from block event to reference block event. The
        /// conversion work itself comes from the generic base.
        /// </summary>
        public sealed class FromWebBlockCustomEventToReferenceWebBlockCustomEventConversion
            : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<
                FromWebBlockCustomEventToReferenceWebBlockCustomEventConversion>
        {

            public override AbstractObjectKind SourceKind
            {
                get { return AbstractCustomEventKind<Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractCustomEventKind<ReferenceWebBlockCustomEvent.Kind>.Instance; }
            }
        }

        /// <summary>
        /// Builds the top-level name scope for this event: base entries first, then each input
        /// parameter, so names looked up in this scope resolve to the event's parameters.
        /// </summary>
        private class WebBlockCustomEventScopeCache : AbstractCustomEventScopeCache
        {
            /// <summary>
            /// Casts the owner stored by the base. In this class the cache is constructed only by
            /// CreateTopLevelScopeEntriesCache with this event, so the cast holds.
            /// </summary>
            private new WebBlockCustomEvent Owner
            {
                [DebuggerNonUserCode]
                [DebuggerHidden]
                get { return (WebBlockCustomEvent)owner; }
            }

            public WebBlockCustomEventScopeCache(WebBlockCustomEvent owner) : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
                if (!AvoidEntry(InputParametersCollectionMetadata))
                {
                    // Input parameters are added to the name scope unless the cache is told to
                    // skip that collection.
                    Owner.InputParameters.Apply(obj => Add((IReferedInScope)obj));
                }
            }
        }

        /// <summary>
        /// Scope entry for this event inside a parent scope. Over the base entry it adds only a
        /// typed owner.
        /// </summary>
        private class WebBlockCustomEventScopeEntry : AbstractCustomEventScopeEntry
        {
            private new WebBlockCustomEvent Owner
            {
                [DebuggerNonUserCode]
                [DebuggerHidden]
                get { return (WebBlockCustomEvent)OwnerObject; }
            }

            public WebBlockCustomEventScopeEntry(ScopeEntry parent, AbstractObject context, WebBlockCustomEvent owner) : base(parent, context, owner)
            { }
        }

        /// <summary>
        /// The two block-typed overloads only cast and chain to the generic parent constructor, so
        /// all three end in the same initialization.
        /// </summary>
        public WebBlockCustomEvent(Nodes.WebBlock parent, string name) : this((IParent<WebBlockCustomEvent>)parent, name)
        {}

        public WebBlockCustomEvent(NRNodes.WebBlock parent, string name) : this((IParent<WebBlockCustomEvent>)parent, name)
        {}

        /// <summary>
        /// Hands the parent object and the name to the base, then resets both collections to the
        /// shared empty placeholders before initialization runs.
        /// </summary>
        public WebBlockCustomEvent(IParent<WebBlockCustomEvent> parent, string name) : base(parent.AsAbstractObject, name)
        {
            _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The write lock covers only OnAfterInit. The finally block releases it even if
            // initialization throws, so a failure does not leave the lock held.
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
        /// Model API construction with a caller-chosen key (IBlock.CreateEvent); otherwise the same
        /// initialization as the public parent constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal WebBlockCustomEvent(IParent<WebBlockCustomEvent> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
        {
            _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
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
        /// Collections start as shared empty sequences; they become writable only through
        /// Initialize or InitializeCollectionDuringLoad.
        /// </summary>
        private WebBlockCustomEvent(ObjectKey key) : base(key)
        {
            _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Rebuilds an event from the undo stream. The base reads its own state first, so it must
        /// consume exactly what base.Serialize wrote, or the two collection reads below will not
        /// line up.
        /// </summary>
        public WebBlockCustomEvent(IUndoDeserializer reader) : base(reader)
        {
            _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The undo stream is read in the same order Serialize writes it: input parameters
            // first, then metadata.
            reader.Read(out _inputParameters);
            // A null read, for example when the collection was not serialized, falls back to the
            // empty sequence so later code never sees null.
            if (_inputParameters == null)
            {
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            }
            reader.Read(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Counterpart of the IUndoDeserializer constructor: base state first, then input
        /// parameters, then metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each collection is written only when the writer asks for it, so the reader must
            // tolerate a missing entry.
            if (writer.ShouldSerialize(InputParametersCollectionMetadata))
            {
                writer.Write(InputParameters);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }

        /// <summary>
        /// Base collections load first, then input parameters and metadata. Each loads only when
        /// the loader selects its collection metadata.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(InputParametersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Input parameters are saved before metadata; the loader reads them in the same order.
            if (saver.ShouldSave(this, InputParametersCollectionMetadata))
            {
                saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters,
                                   InputParameters.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata,
                                   Metadata.Count);
            }
        }

        /// <summary>
        /// Cast converts each parameter to this interface's IInputParameter and throws
        /// InvalidCastException if an element does not implement it.
        /// </summary>
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
        {
            get { return InputParameters.Cast<IInputParameter>(); }
        }

        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            get
            {
                // New parameters are allowed only on an editable event whose kind rules accept a
                // generic input parameter.
                return !IsReadOnly
                       &&
                       AbstractObjectKind.AllowImportOf(this,
                                                        Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.
                                                            Instance, tagName => null);
            }
        }

        /// <summary>
        /// The kind for new parameters. It is the same singleton that AcceptsKindInCollection and
        /// GetChildCollectionMetadataForKind compare by reference.
        /// </summary>
        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
        {
            get { return Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance; }
        }

        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            // The same check as MayAddNewParameter is repeated here so direct callers cannot add
            // to a read-only event.
            if (!((IInputOrReferenceParametersProvider<IInputParameter>) this).MayAddNewParameter)
            {
                throw new InvalidOperationException("Cannot add parameters because the object is readonly");
            }
            // The parameter attaches itself to this event through the constructor; the type is set
            // afterwards.
            return new Variables.GenericInputParameter(this, name) { Type = type };
        }

        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            // Moving a parameter changes parameter order, so every parsed expression that refers
            // to this event is rebound from scratch; a plain add, delete or update does not
            // trigger this.
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
            {
                ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            }
        }

        /// <summary>
        /// Returns a new entry on each call, bound to the given parent scope and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new WebBlockCustomEventScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The base calls this when it needs the cached top-level scope. The returned cache adds
        /// the input parameters after the base entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new WebBlockCustomEventScopeCache(this);
        }

        /// <summary>
        /// Tells searches which collections to walk for children of a given type. Only input
        /// parameters and metadata can be returned by this override.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Each type check returns the collections that may hold that type at any depth. An
            // unlisted type falls through to the selector check and yields nothing.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // Intermediate objects can appear directly in metadata or nested inside input
            // parameters, so both collections are returned here.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same table as GetCollectionsThatMayHaveChildrenOfType except for IIntermediateObject,
        /// which here maps to metadata only. A new child type has to be added to both methods for
        /// the two lookups to agree.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // Unlike the recursive version, only metadata holds intermediate objects as direct
            // children.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            [DebuggerHidden]
            [DebuggerNonUserCode]
            get
            {
                // Text resources from the base come first, ahead of this event's own collections.
                yield return TextResourcesCollectionMetadata;

                yield return InputParametersCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Decides whether a child kind may be placed in the given collection. Indexes other than
        /// input parameters and metadata go to the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    {
                        // Only the exact generic input parameter kind is accepted in input
                        // parameters; metadata accepts any metadata kind. Both still need the
                        // kind's own permission.
                        return ReferenceEquals(childKind, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance) && 
                               childKind.IsAllowedIn(this);
                    }
                case CollectionIndex.Metadata:
                    {
                        return childKind is AbstractMetadataKind && 
                               childKind.IsAllowedIn(this);
                    }

                default:
                    {
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                    }
            }
        }

        /// <summary>
        /// Returns the raw fields, so an untouched collection comes back as the shared placeholder
        /// rather than an owned sequence. skipUnloadedObjects is only passed on to the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) 
        {
            switch (collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    {
                        return _inputParameters;
                    }
                case CollectionIndex.Metadata:
                    {
                        return _metadata;
                    }

                default:
                    {
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                    }
            }
        }

        /// <summary>
        /// Load-time sizing, called with a capacity before children are attached. It assigns the
        /// fields directly, so unlike the property setters it records no undo entry. Other
        /// collection indexes go to the base.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) 
        {
            switch (collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    {
                        // When the feature flag is off, the collection must still be the read-only
                        // empty placeholder set by the constructor; when on, it may also be a
                        // collection that holds system objects.
                        if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // An empty collection is replaced outright by a writable sequence sized to
                        // the loaded child count.
                        if (_inputParameters.IsEmpty())
                        {
                            _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(
                                this, InputParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Any items already present when the collection is first loaded must
                            // be system-structure objects; they are kept and the loaded children
                            // are appended after them.
                            DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                            // The old sequence is copied into a new one sized for both parts, so
                            // with 2 system parameters and a load capacity of 5 the new sequence
                            // is created with room for 7.
                            var oldCollection = _inputParameters;
                            _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(
                                this, InputParametersCollectionMetadata, capacity + oldCollection.Count);
                            _inputParameters.AddAll(oldCollection);
                        }
                        return;
                    }
                case CollectionIndex.Metadata:
                    {
                        if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        if (_metadata.IsEmpty())
                        {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(
                                this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Same rule as for input parameters: pre-existing metadata must come
                            // from the system structure and is kept ahead of the loaded items.
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            var oldCollection = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(
                                this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                            _metadata.AddAll(oldCollection);
                        }
                        return;
                    }


                default:
                    {
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                    }

            }
        }

        /// <summary>
        /// Reads through the properties. The shared placeholder reports empty, and so does an owned
        /// sequence emptied by removals, because removal never puts the placeholder back.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    {
                        return InputParameters.IsEmpty();
                    }
                case CollectionIndex.Metadata:
                    {
                        return Metadata.IsEmpty();
                    }

                default:
                    {
                        return base.ChildCollectionIsEmpty(collectionIndex);
                    }
            }
        }

        void IParent<Variables.GenericInputParameter>.AddChild(Variables.GenericInputParameter child, bool isLazyLoading)
        {
            // The change runs inside the scope-cache wrapper so cached name scopes see the new
            // parameter; the lazy-loading flag is passed through unchanged.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize turns the shared read-only empty sequence into a writable one owned
                // by this event before the first add; without it Add would act on the placeholder.
                InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                // Add must succeed; a duplicate or rejected child fails the debug check.
                DebugExtensions.AndCheckResult(InputParameters.Add(child));
            });
            // Child-added notification comes before the collection update event, matching the
            // order used for metadata.
            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<Variables.GenericInputParameter>.RemoveChild(Variables.GenericInputParameter child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the position the
            // child had.
            var indexInParent = DebugExtensions.AndCheckResult(InputParameters.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // After the last child is removed the owned sequence stays in place; the field
                // does not return to the shared placeholder.
                InputParameters.RemoveAt(indexInParent);
            });
            // On removal the collection update is raised before the child-removed notification,
            // the reverse of the add order.
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A child's own change is reported as a ChildUpdated update of the input parameter
        /// collection. The original change metadata, its owner and the change-tracking flag are
        /// passed along, and then OnAfterChildUpdated runs.
        /// </summary>
        void IParent<Variables.GenericInputParameter>.OnChildUpdate(Variables.GenericInputParameter child, global::ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every GenericInputParameter child belongs to input parameters, so the child argument is
        /// not inspected.
        /// </summary>
        CollectionMetadata IParent<Variables.GenericInputParameter>.GetChildCollectionMetadata(Variables.GenericInputParameter child)
        {
            return InputParametersCollectionMetadata;
        }

        ISSCollection<Variables.GenericInputParameter> IParent<Variables.GenericInputParameter>.GetChildCollection(Variables.GenericInputParameter child)
        {
            return InputParameters;
        }

        /// <summary>
        /// Follows the same steps as the input parameter add: turn the placeholder into an owned
        /// sequence, add the child inside the scope-cache wrapper, then send the child-added
        /// notification before the ChildCreated update.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                DebugExtensions.AndCheckResult(Metadata.Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Mirrors input parameter removal: find the index first, remove inside the wrapper, raise
        /// the ChildDeleted update, then send child-removed with the old index. For example,
        /// removing the second of three items reports index 1.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            var indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Same forwarding as the input parameter update, applied to the metadata collection.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, global::ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Input parameters are matched by exact kind instance, while metadata is matched by
            // kind type.
            if (ReferenceEquals(kind, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance))
            {
                return InputParametersCollectionMetadata;
            }
            // A metadata kind of any subtype maps to metadata. A parameter kind other than the
            // generic input parameter singleton falls through to the base.
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// The current sequence, which may be the shared placeholder. The private setter means only
        /// this class can replace it.
        /// </summary>
        public ISSSequence<Variables.GenericInputParameter> InputParameters
        {
            get { return _inputParameters; }
            private set
            {
                // Only a different instance is recorded; assigning the same sequence creates no
                // undo entry.
                if (!ReferenceEquals(_inputParameters, value))
                {
                    // The undo operation is created before the field changes so it can capture the
                    // previous sequence through the getter and restore it through the setter.
                    Undo.Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                    _inputParameters = value;
                }
            }
        }

        /// <summary>
        /// Same undo-recording setter as InputParameters, using the metadata accessors.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // A direct cast, so the matched foreign object must be a WebBlockCustomEvent or this
            // throws InvalidCastException.
            var foreignObject = (WebBlockCustomEvent)Match.ForeignObject;

            // Merge reorders each collection to match the foreign version, skipping properties the
            // match excludes. A changed order raises a ChildMoved update, which rebinds dependent
            // expressions.
            if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null
                && InputParameters.MergeOrderWith(foreignObject.InputParameters))
            {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
            // Metadata is reordered independently of input parameters, so one merge can raise two
            // ChildMoved updates, one per collection.
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null
                && Metadata.MergeOrderWith(foreignObject.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        /// <summary>
        /// PropertyCollection reads this inside its type lock the first time it builds the combined
        /// list. Each descriptor wraps one child collection, identified by its numeric collection
        /// index and named after the matching property.
        /// </summary>
        protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                    {
					    new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
						    (BridaNia.Model.Implementation.CollectionIndex)(ushort)85, nameof(InputParameters))
                        , new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
                            (BridaNia.Model.Implementation.CollectionIndex)(ushort)398, nameof(Metadata))
                    };
                }
                return specificProperties;
            }
        }

        protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Property lists are built lazily under a lock on the type so concurrent callers
                // build them only once.
                lock (typeof(WebBlockCustomEvent))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            NamePropertyDescriptor
                            , DescriptionPropertyDescriptor
                            , IsMandatoryPropertyDescriptor
                        };
                    }

                    if (propertyCollection == null)
                    {
                        // With three inherited descriptors and two specific ones, the list holds
                        // five entries before CustomizePropertiesOrder adjusts their order.
                        propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Inherited properties come before specific ones, and the final order is
                        // then adjusted by the customization hook.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
        {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
            // Handlers that use this event either as their event or as their handler are
            // re-verified when its interface hash changes.
            ReferersOfType<CustomEventHandler>().Where(e => e.Event == this).Apply(o => o.InvalidateSelfVerifyCache());
            // The two passes are separate, so a handler that matches both tests is invalidated
            // twice.
            ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => o.InvalidateSelfVerifyCache());
        }

        /// <summary>
        /// Adding or removing a referer can change whether InnerVerify reports the not-triggered
        /// warning, so this event's own verify cache is cleared.
        /// </summary>
        protected override void InvalidateDependentsOnRefererAddedOrRemoved()
        {
            base.InvalidateDependentsOnRefererAddedOrRemoved();

            InvalidateSelfVerifyCache();
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, Model.PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Any metadata item whose kind is not tied to the elements-metadata feature, including
            // kinds with no feature, marks that feature as used.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        /// <summary>
        /// Tells the base which collection holds this event's inputs, namely the input parameter
        /// collection.
        /// </summary>
        protected override CollectionMetadata InputCollectionMetadata
        {
            [DebuggerHidden]
            [DebuggerNonUserCode]
            get { return InputParametersCollectionMetadata; }
        }

        protected override Icon InnerGetIcon()
        {
            // Events inside client-side code get a separate icon.
            if (IsInsideClientSide)
            {
                return "ServiceStudio.Framework/Images/WebBlockEventClient.ico".ToIcon();
            }
            return "ServiceStudio.Framework/Images/WebBlockEvent.ico".ToIcon();
        }

        /// <summary>
        /// Unlike InnerOnAfterCollectionUpdate, which acts only on moves, this resets handler
        /// caches for every update reason on input parameters.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // Changes to input parameters reset the scope caches of handlers, since handlers see
            // the parameters by name.
            if (collection == InputParametersCollectionMetadata)
            {
                // Handlers are selected among all referers by type alone, without checking whether
                // this event is their event or their handler.
                Referers.OfType<CustomEventHandler>().Apply(handler => handler.InvalidateTopLevelScopeEntriesCaches());
            }
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // An event that nothing triggers gets a warning naming the parent block and the event.
            if (!Referers.Any(r => r is IObjectThatTriggersEvent))
            {
                // Base messages are added first, so this warning follows any that the base
                // reports. The message arguments are the parent's name, then the event's name.
                var maybeParentName = GetParent().Name;
                addMessage(new VerifyMessage(this, VerifyMessageId.WebBlock_CustomEventNotTriggered, maybeParentName, Name));
            }
        }

        /// <summary>
        /// Through IAction, the inputs are the input parameters and the outputs are always an empty
        /// sequence.
        /// </summary>
        IEnumerable<Variables.AbstractInputParameter> IAction.InputParameters
        {
            get { return InputParameters; }
        }

        IEnumerable<Variables.AbstractOutputParameter> IAction.OutputParameters
        {
            get { return Enumerable.Empty<Variables.AbstractOutputParameter>(); }
        }

        string IModelObjectWithName.Name
        {
            get { return Name; }
            // Renaming through this interface is ignored; use SetName instead.
            set { }
        }

        /// <summary>
        /// Always reported as a frequent destination.
        /// </summary>
        public bool IsFrequentDestination { get { return true; } }


        /// <summary>
        /// Exposes the same input parameter collection metadata under this interface.
        /// </summary>
        CollectionMetadata IExecutableWebDestinationWithNoOutputs.InputParametersCollectionMetadata
        {
            get { return InputParametersCollectionMetadata; }
        }

        /// <summary>
        /// A block event has no outputs, so output members return null and adding an output always
        /// throws.
        /// </summary>
        CollectionMetadata IExecutableWebDestination.OutputParametersCollectionMetadata { get { return null; } }

        IEnumerable<Variables.AbstractGenericOutputParameter> IExecutableWebDestination.OutputParameters
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Throws on every call, without a message, whatever the name and type.
        /// </summary>
        IInputOrOutputParameter IExecutableWebDestination.AddNewOutputParameter(string name, AbstractType type)
        {
            throw new InvalidOperationException();
        }
    }
}
