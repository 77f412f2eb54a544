/*
 * Models a read-only mirror of a screen from another module, placed only under a ReferenceWebFlow,
 * with fourteen scalar properties and one child collection of input parameters. Values arrive
 * through the constructors, the XML load passes, the undo deserializer or a merge. Each property
 * write goes through a private Set method that normalizes the value, compares it, takes the write
 * lock, records an undo change through static getter/setter delegates, assigns the field and
 * raises an update event. State leaves through Serialize for binary streams and the Save methods
 * for XML. The nested Kind supplies the tag, icon, placement rule and property metadata.
 */
using static global::ServiceStudio.Model.Variables;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using URLStructure = BridaNia.Model.Implementation.Enumerations.URLStructure;

namespace ServiceStudio.Model.NewRuntime
{
    public sealed partial class ReferenceWebScreen : AbstractObject, BridaNia.Model.UI.IScreenSignature, BridaNia.Model.UI.Mobile.IMobileScreenSignature, IServerScreenFlowNode, IWebScreenWithCustomURL, IReferenceWebScreen, IEventHandlerTarget, IModelObjectWithName,
                                             ServiceStudio.Model.Interfaces.IWebScreen, ServiceStudio.PluginAPI.Model.UI.IWebScreen,
                                             global::ServiceStudio.PluginAPI.Model.UI.IContentNode, IDraggableModelObject<global::ServiceStudio.PluginAPI.Model.UI.IContentNode>, IObjectWithCustomizableIcon, IInputParametersProvider, ITopLevelReferenceElement, IObjectWithWritableName, IObjectWithDescription, IObjectWithInputParameters,
                                             IParent<ReferenceSerializableInputParameter>,
                                             IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>,
                                             IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>
    {
        /// <summary>
        /// Backing field for Name. The XML load and the undo deserializer assign it directly, so
        /// values arriving that way skip newline stripping and the clash check that SetName
        /// applies.
        /// </summary>
        private string _name;
        private string _description;
        /// <summary>
        /// Raw icon bytes, which may be null. Unlike the other scalar fields, this one is saved and
        /// loaded as an XML element rather than an attribute.
        /// </summary>
        private byte[] _image;
        private string _pageName;
        /// <summary>
        /// Stored as the implementation-side enum. The mobile signature casts it to the other
        /// URLStructure enum, so the two enums have to keep matching underlying values.
        /// </summary>
        private URLStructure _urlStructure;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Key of the screen this reference mirrors. It is loaded in the critical attribute pass
        /// and is checked as mandatory in ValidateProperties.
        /// </summary>
        private ObjectKey _originalKey;
        private string _originalName;
        /// <summary>
        /// Both signature hashes are plain Guid values compared by value in their setters. Their
        /// descriptors report default(Guid) as the default.
        /// </summary>
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;
        /// <summary>
        /// Starts as an empty read-only sequence. Every constructor assigns it again, and it
        /// becomes a writable sequence only in InitializeCollectionDuringLoad or when the first
        /// child is added.
        /// </summary>
        private ISSSequence<ReferenceSerializableInputParameter> _inputParameters = Collections.EmptySequence<ReferenceSerializableInputParameter>();
        /// <summary>
        /// The static getters let Operations.CreateChangeField read a field's current value without
        /// a reference to the instance being captured in each record.
        /// </summary>
        private static readonly Func<ReferenceWebScreen, string> _nameGetter;
        private static readonly Func<ReferenceWebScreen, string> _descriptionGetter;
        private static readonly Func<ReferenceWebScreen, byte[]> _imageGetter;
        private static readonly Func<ReferenceWebScreen, string> _pageNameGetter;
        private static readonly Func<ReferenceWebScreen, URLStructure> _urlStructureGetter;
        private static readonly Func<ReferenceWebScreen, string> _createdByGetter;
        private static readonly Func<ReferenceWebScreen, string> _lastModifiedByGetter;
        private static readonly Func<ReferenceWebScreen, DateTime> _lastModifiedDateGetter;
        private static readonly Func<ReferenceWebScreen, string> _lastMergedByGetter;
        private static readonly Func<ReferenceWebScreen, DateTime> _lastMergedDateGetter;
        private static readonly Func<ReferenceWebScreen, ObjectKey> _originalKeyGetter;
        private static readonly Func<ReferenceWebScreen, string> _originalNameGetter;
        private static readonly Func<ReferenceWebScreen, Guid> _fullSignatureHashGetter;
        private static readonly Func<ReferenceWebScreen, Guid> _compatibilitySignatureHashGetter;
        private static readonly Func<ReferenceWebScreen, ISSSequence<ReferenceSerializableInputParameter>> _inputParametersGetter;
        /// <summary>
        /// The static setters assign fields directly, with no lock, normalization or event. This
        /// lets a recorded change write a value back without running the Set methods again.
        /// </summary>
        private static readonly Action<ReferenceWebScreen, string> _nameSetter;
        private static readonly Action<ReferenceWebScreen, string> _descriptionSetter;
        private static readonly Action<ReferenceWebScreen, byte[]> _imageSetter;
        private static readonly Action<ReferenceWebScreen, string> _pageNameSetter;
        private static readonly Action<ReferenceWebScreen, URLStructure> _urlStructureSetter;
        private static readonly Action<ReferenceWebScreen, string> _createdBySetter;
        private static readonly Action<ReferenceWebScreen, string> _lastModifiedBySetter;
        private static readonly Action<ReferenceWebScreen, DateTime> _lastModifiedDateSetter;
        private static readonly Action<ReferenceWebScreen, string> _lastMergedBySetter;
        private static readonly Action<ReferenceWebScreen, DateTime> _lastMergedDateSetter;
        private static readonly Action<ReferenceWebScreen, ObjectKey> _originalKeySetter;
        private static readonly Action<ReferenceWebScreen, string> _originalNameSetter;
        private static readonly Action<ReferenceWebScreen, Guid> _fullSignatureHashSetter;
        private static readonly Action<ReferenceWebScreen, Guid> _compatibilitySignatureHashSetter;
        private static readonly Action<ReferenceWebScreen, ISSSequence<ReferenceSerializableInputParameter>> _inputParametersSetter;
        /// <summary>
        /// Per-instance cache for the Properties list, filled on the first read and reused after
        /// that.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared by all instances. It is filled lazily in SpecificPropertyCollection, which
        /// PropertyCollection reads inside its type lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Always set to an empty list, so it adds no entries to propertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared ordered property list returned by PropertyCollection. It is built once, under a
        /// lock on the type.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region Kind class

        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            /// <summary>
            /// Filled once by the static constructor and shared by every object of this kind that
            /// is not in a reactive module.
            /// </summary>
            private static readonly Icon _icon;
            /// <summary>
            /// The tag name and DocName differ only by the namespace prefix. Keep them in step if
            /// either changes.
            /// </summary>
            public override string TagName { get { return "NewRuntime.ReferenceWebScreen"; } }

            /// <summary>
            /// The shown label is the generic word Screen, so reference screens and owned screens
            /// carry the same display name.
            /// </summary>
            public override string DisplayName { get { return "Screen"; } }

            /// <summary>
            /// The runtime runs this before the first use of Kind, so _icon is set before Icon or
            /// GetIconForObject can read it.
            /// </summary>
            static Kind()
            {
                _icon = "ServiceStudio.Framework/Images/Screen_Mobile.ico".ToIcon();
            }

            public override Icon Icon { get { return _icon; } }

            /// <summary>
            /// Loader and merge both create the object through the private key constructor. All
            /// scalar fields stay at their defaults until the load passes or the merge fill them.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceWebScreen(key);
            }

            /// <summary>
            /// Identical to the loader factory. Any extra setup added to one path has to be added
            /// to the other as well, or merged and loaded objects will differ.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceWebScreen(key);
            }

            /// <summary>
            /// The tab is fixed. GetESpaceTreeTabForObject ignores its argument and returns this
            /// same value for every object.
            /// </summary>
            public override string ESpaceTreeTab { get { return "Interface"; } }

            public override string GetESpaceTreeTabForObject(AbstractObject obj) { return ESpaceTreeTab; }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // This screen is allowed only directly under a ReferenceWebFlow, in addition to
                // the base rules.
                return base.BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ReferenceWebFlow.Kind>.Instance;
            }

            public override bool IsShownInESpaceTree { get { return true; } }

            /// <summary>
            /// Runtime kind, software unit class and model feature are fixed per kind and do not
            /// depend on any instance state.
            /// </summary>
            public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind { get { return BridaNia.MetaModel.Enumerations.RuntimeKind.ReferenceWebScreen; } }

            public override bool StoresTextResources { get { return false; } }

            public override string DocName { get { return "ReferenceWebScreen"; } }

            public override bool DocSummary { get { return true; } }

            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature { get { return ModelFeatures.ModelFeatures.PublicNRScreens; } }

            public override bool IsTopLevelReferenceElement { get { return true; } }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.NRWebScreen; }
            }

            /// <summary>
            /// Yields descriptor/metadata pairs in the same order as the instance Properties list,
            /// GetPropertyByName and Serialize. Because this is an iterator, each enumeration
            /// rebuilds the sequence.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PageNamePropertyDescriptor, PageNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(URLStructurePropertyDescriptor, URLStructurePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            /// <summary>
            /// This kind declares no runtime properties, so callers always receive an empty
            /// sequence.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// Input parameters are the only child collection declared at kind level, matching
            /// ChildCollections on the instance.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ReferenceWebScreen.InputParametersCollectionMetadata; // All children
                }
            }
            
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The base lookup is tried first. If it returns null, the top-level reference on
                // the referer is resolved by its original identifier.
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// The base data is set first, and then the ITopLevelReferenceElement part adds its
            /// own. The cast succeeds because every object this kind creates is a
            /// ReferenceWebScreen.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);

                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            #region Icon

            public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
            {
                // The icon depends on whether the enclosing reference is reactive. FindParent must
                // therefore find a Reference ancestor.
                if (sourceObject.FindParent<Reference>().IsReactiveEspace)
                {
                    // In a reactive referenced module the WebScreen icon is returned. It is built
                    // on each call rather than cached like _icon.
                    return "ServiceStudio.Framework/Images/WebScreen.ico".ToIcon();
                }

                // Every other case falls back to the cached mobile screen icon from the static
                // constructor.
                return Icon;
            }

            #endregion
        }

        #endregion

        #region Conversion classes

        /// <summary>
        /// Converts this screen to the Reference that owns it. PerceivedTargetKind still reports
        /// this screen kind while TargetKind is Reference.
        /// </summary>
        public sealed class FromReferenceWebScreenToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceWebScreenToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractObjectKind<Kind>.Instance; } }

            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }

            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractObjectKind<Kind>.Instance; } }
        }

        /// <summary>
        /// Converts this screen to its parent ReferenceWebFlow. As in the Reference conversion,
        /// PerceivedTargetKind stays the screen kind.
        /// </summary>
        public sealed class FromReferenceWebScreenToReferenceWebFlowConversion : FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceWebScreenToReferenceWebFlowConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractObjectKind<Kind>.Instance; } }

            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<ReferenceWebFlow.Kind>.Instance; } }

            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractObjectKind<Kind>.Instance; } }
        }

        #endregion

        #region IScreenSignature

        /// <summary>
        /// The explicit IScreenSignature members only forward to the public properties. No value is
        /// copied or recomputed here.
        /// </summary>
        string BridaNia.Model.UI.IScreenSignature.CreatedBy { get { return CreatedBy; } }

        string BridaNia.Model.UI.IScreenSignature.Description { get { return Description; } }

        /// <summary>
        /// The signature's Icon is the raw Image byte array, not the Icon object used for the tree.
        /// </summary>
        byte[] BridaNia.Model.UI.IScreenSignature.Icon { get { return Image; } }

        string BridaNia.Model.UI.IScreenSignature.LastMergedBy { get { return LastMergedBy; } }

        DateTime BridaNia.Model.UI.IScreenSignature.LastMergedDate { get { return LastMergedDate; } }

        string BridaNia.Model.UI.IScreenSignature.LastModifiedBy { get { return LastModifiedBy; } }

        DateTime BridaNia.Model.UI.IScreenSignature.LastModifiedDate { get { return LastModifiedDate; } }

        /// <summary>
        /// Writes through this interface reach SetName with PropertyChanged, so they get newline
        /// stripping and clash renaming like any user edit.
        /// </summary>
        string BridaNia.Model.UI.IScreenSignature.Name
        {
            get { return Name; }
            set { SetName(value); }
        }

        /// <summary>
        /// OfType skips any parameter that does not implement the signature interface. The result
        /// is lazy and reflects the collection at the moment it is enumerated.
        /// </summary>
        IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.UI.IScreenSignature.InputParameters
        {
            get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); }
        }

        string BridaNia.Model.UI.Mobile.IMobileScreenSignature.PageName { get { return PageName; } }

        /// <summary>
        /// Direct enum cast between the implementation and model URLStructure types. It works only
        /// while both enums share underlying values.
        /// </summary>
        BridaNia.Model.Enumerations.URLStructure BridaNia.Model.UI.Mobile.IMobileScreenSignature.URLStructure { get { return (BridaNia.Model.Enumerations.URLStructure)URLStructure; } }

        #endregion
        
        #region Properties

        /// <summary>
        /// Deletion is allowed even though IsReadOnly is true. The two flags are independent for
        /// this element.
        /// </summary>
        public override bool CanBeUserDeleted { get { return true; } }

        public sealed override AbstractObjectKind AbstractObjectKind { get { return Kind.Instance; } }

        public override bool IsReadOnly { get { return true; } }

        /// <summary>
        /// Direct cast of GetParent(). A parent of any type other than ReferenceWebFlow raises
        /// InvalidCastException here.
        /// </summary>
        public new ReferenceWebFlow Parent { get { return (ReferenceWebFlow)GetParent(); } }

        /// <summary>
        /// Passes the typed parent first and this screen second.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) { action.Execute(Parent, this); }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The list is built once on first access and cached in properties. Its order
                // matches Kind.Properties.
                return properties ?? (properties = base.Properties.Concat(
                                                            NamePropertyDescriptor,
                                                            DescriptionPropertyDescriptor,
                                                            ImagePropertyDescriptor,
                                                            PageNamePropertyDescriptor,
                                                            URLStructurePropertyDescriptor,
                                                            CreatedByPropertyDescriptor,
                                                            LastModifiedByPropertyDescriptor,
                                                            LastModifiedDatePropertyDescriptor,
                                                            LastMergedByPropertyDescriptor,
                                                            LastMergedDatePropertyDescriptor,
                                                            OriginalKeyPropertyDescriptor,
                                                            OriginalNamePropertyDescriptor,
                                                            FullSignatureHashPropertyDescriptor,
                                                            CompatibilitySignatureHashPropertyDescriptor
                                                        ).ToArray());
            }
        }

        /// <summary>
        /// Linear check of the fourteen property names in declaration order. Any other name,
        /// including the names of inherited properties, falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)                        { return NamePropertyDescriptor; }
            if (name == DescriptionPropertyDescriptor.Name)                 { return DescriptionPropertyDescriptor; }
            if (name == ImagePropertyDescriptor.Name)                       { return ImagePropertyDescriptor; }
            if (name == PageNamePropertyDescriptor.Name)                    { return PageNamePropertyDescriptor; }
            if (name == URLStructurePropertyDescriptor.Name)                { return URLStructurePropertyDescriptor; }
            if (name == CreatedByPropertyDescriptor.Name)                   { return CreatedByPropertyDescriptor; }
            if (name == LastModifiedByPropertyDescriptor.Name)              { return LastModifiedByPropertyDescriptor; }
            if (name == LastModifiedDatePropertyDescriptor.Name)            { return LastModifiedDatePropertyDescriptor; }
            if (name == LastMergedByPropertyDescriptor.Name)                { return LastMergedByPropertyDescriptor; }
            if (name == LastMergedDatePropertyDescriptor.Name)              { return LastMergedDatePropertyDescriptor; }
            if (name == OriginalKeyPropertyDescriptor.Name)                 { return OriginalKeyPropertyDescriptor; }
            if (name == OriginalNamePropertyDescriptor.Name)                { return OriginalNamePropertyDescriptor; }
            if (name == FullSignatureHashPropertyDescriptor.Name)           { return FullSignatureHashPropertyDescriptor; }
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name)  { return CompatibilitySignatureHashPropertyDescriptor; }

            return base.GetPropertyByName(name);
        }

        #endregion

        #region Merge

        /// <summary>
        /// Copies each property from the matching foreign object unless the match says to skip it.
        /// A skipped property is recorded in skippedProperties instead, so every property ends up
        /// either copied or recorded.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The foreign object is cast directly. A merge match with any other type throws here,
            // before any property is touched.
            ReferenceWebScreen sourceObject = (ReferenceWebScreen)Match.ForeignObject;

            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                // SetReason.Merge means NameClash is not called. The incoming name is stored
                // exactly as given, even if a sibling already uses it.
                SetName(sourceObject.Name, SetReason.Merge);
            }

            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(sourceObject.Description, SetReason.Merge);
            }

            if (Match.SkipProperty(ImagePropertyMetadata))
            {
                skippedProperties.Add(ImagePropertyMetadata);
            }
            else
            {
                // SetImage compares array references, so a merge that brings a new array always
                // records a change, even when the bytes are equal.
                SetImage(sourceObject.Image, SetReason.Merge);
            }

            if (Match.SkipProperty(PageNamePropertyMetadata))
            {
                skippedProperties.Add(PageNamePropertyMetadata);
            }
            else
            {
                SetPageName(sourceObject.PageName, SetReason.Merge);
            }

            if (Match.SkipProperty(URLStructurePropertyMetadata))
            {
                skippedProperties.Add(URLStructurePropertyMetadata);
            }
            else
            {
                SetURLStructure(sourceObject.URLStructure, SetReason.Merge);
            }

            if (Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                SetCreatedBy(sourceObject.CreatedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(sourceObject.LastModifiedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(sourceObject.LastModifiedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(sourceObject.LastMergedBy, SetReason.Merge);
            }

            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(sourceObject.LastMergedDate, SetReason.Merge);
            }

            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            }
            else
            {
                // OriginalKey is copied like any other property. When it is skipped, the local key
                // stays as it is.
                SetOriginalKey(sourceObject.OriginalKey, SetReason.Merge);
            }

            if (Match.SkipProperty(OriginalNamePropertyMetadata))
            {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            }
            else
            {
                SetOriginalName(sourceObject.OriginalName, SetReason.Merge);
            }

            if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
            {
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            }
            else
            {
                SetFullSignatureHash(sourceObject.FullSignatureHash, SetReason.Merge);
            }

            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
            {
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            }
            else
            {
                SetCompatibilitySignatureHash(sourceObject.CompatibilitySignatureHash, SetReason.Merge);
            }
        }

        #endregion

        #region AsScopeEntry

        /// <summary>
        /// A new scope entry is built on every call. It carries the parent entry and context
        /// supplied by the caller.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceWebScreenScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Called by the base to build the cache of top-level scope entries. The cache adds this
        /// screen's input parameters.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceWebScreenScopeCache(this);
        }

        /// <summary>
        /// Adds input parameters to the base scope entries so that expressions inside this screen's
        /// scope can resolve them by name.
        /// </summary>
        private class ReferenceWebScreenScopeCache : AbstractObjectScopeCache
        {
            private ReferenceWebScreen Owner { get { return (ReferenceWebScreen)owner; } }

            public ReferenceWebScreenScopeCache(ReferenceWebScreen owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();

                // Input parameters join the scope unless the cache is told to skip that
                // collection.
                if (!AvoidEntry(InputParametersCollectionMetadata))
                {
                    // Each parameter is added on its own, in collection order.
                    Owner.InputParameters.Apply(obj => Add(obj));
                }
            }
        }

        /// <summary>
        /// Adds no behavior of its own; Owner only gives typed access to the screen.
        /// </summary>
        private class ReferenceWebScreenScopeEntry : AbstractObjectScopeEntry
        {
            private ReferenceWebScreen Owner { get { return (ReferenceWebScreen)OwnerObject; } }

            public ReferenceWebScreenScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebScreen owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion

        #region Refresh State

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Import fix-ups run before the base refresh, so the base sees the imported state.
            if (reason == RefreshReason.ImportedObject)
            {
                // Runs only for ImportedObject. Other refresh reasons go straight to the base.
                ImportExtensions.RefreshStateAfterImport(this, additionalDataGetter);
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        #endregion

        #region Last Update control

        /// <summary>
        /// Base handling runs first. Only a reorder of input parameters triggers the extra
        /// rebinding below.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
            {
                // Expressions bind input parameters by position, so a reorder from a merge makes
                // every referring ParsedExpression rebind.
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            }
        }

        /// <summary>
        /// Raises one update event for each property the predicate reports as set, in the same
        /// order as the merge list. Properties that were not set raise nothing.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata))
            {
                // Name is checked first, so handlers for the name update run before those for the
                // other properties.
                OnPropertyUpdate(NamePropertyMetadata);
            }

            if (wasSet(DescriptionPropertyMetadata))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }

            if (wasSet(ImagePropertyMetadata))
            {
                OnPropertyUpdate(ImagePropertyMetadata);
            }

            if (wasSet(PageNamePropertyMetadata))
            {
                OnPropertyUpdate(PageNamePropertyMetadata);
            }

            if (wasSet(URLStructurePropertyMetadata))
            {
                OnPropertyUpdate(URLStructurePropertyMetadata);
            }
            
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }

            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }

            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }

            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }

            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }

            if (wasSet(OriginalKeyPropertyMetadata))
            {
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }

            if (wasSet(OriginalNamePropertyMetadata))
            {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }

            if (wasSet(FullSignatureHashPropertyMetadata))
            {
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            }

            if (wasSet(CompatibilitySignatureHashPropertyMetadata))
            {
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            }
        }

        #endregion
        
        #region Name - Private Setter

        private void SetName(string value, SetReason reason)
        {
            // Newlines are stripped before the clash check and before the comparison. A value that
            // differs only in line breaks therefore counts as unchanged.
            value = value.FixEmptyStringAndRemoveNewLines();

            // Only edits made through the public setter get renamed to avoid a clash. Merge and
            // undo keep the incoming name exactly as given.
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }

            // The comparison uses the value after normalization and clash renaming. The stored
            // name can therefore differ from the argument, and a repeat of the same request is
            // then a no-op.
            if (_name != value)
            {
                // The lock is taken only when a change will happen. The finally block releases it
                // even if the callback, the undo record or the event throws.
                EnterWriteLock();

                try
                {
                    // The before-name-change callback gets the old Name, because _name has not
                    // been assigned yet.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // The undo record is created before the field changes, so it captures the old
                    // value. Moving it below the assignment would record the new value instead.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                    _name = value;

                    // The update event fires while the write lock is still held and after the
                    // field already has the new value.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Description - Private Setter

        private void SetDescription(string value, SetReason reason)
        {
            // Unlike Name, the description keeps line breaks and only normalizes them, so
            // multi-line text survives.
            value = value.FixEmptyStringAndNormalizeNewLines();

            // No clash check applies, so any two screens may share the same description.
            if (_description != value)
            {
                EnterWriteLock();

                try
                {
                    // Same order as SetName: the undo record first, then the assignment, then the
                    // event.
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                    _description = value;

                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Image - Private Setter

        private void SetImage(byte[] value, SetReason reason)
        {
            // This compares array references, not contents. A different array with identical bytes
            // still produces an undo entry and an update event.
            if (_image != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);

                    // A null array is accepted and stored. Whatever ShouldSave decides then
                    // controls whether the element is written.
                    _image = value;

                    OnPropertyUpdate(ImagePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Page Name - Private Setter

        /// <summary>
        /// Page name line breaks are removed entirely, as for Name, but no clash renaming applies.
        /// </summary>
        private void SetPageName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_pageName != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _pageNameGetter, _pageNameSetter, PageNamePropertyDescriptor.PropertyCSharpType);

                    _pageName = value;

                    OnPropertyUpdate(PageNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region URL Structure - Private Setter

        /// <summary>
        /// Enum compared by value. The reason argument is not used by this setter.
        /// </summary>
        private void SetURLStructure(BridaNia.Model.Implementation.Enumerations.URLStructure value, SetReason reason)
        {
            if (_urlStructure != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _urlStructureGetter, _urlStructureSetter, URLStructurePropertyDescriptor.PropertyCSharpType);

                    _urlStructure = value;

                    OnPropertyUpdate(URLStructurePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Created By - Private Setter

        /// <summary>
        /// Like the other single-line text properties, CreatedBy has its newlines removed before
        /// the comparison.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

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

        #endregion

        #region Last Modified By - Private Setter

        /// <summary>
        /// Same normalize, compare, lock, record, assign and notify sequence as SetCreatedBy.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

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

        #endregion

        #region Last Modified Date - Private Setter

        /// <summary>
        /// DateTime equality compares ticks only. Two values that differ only in DateTimeKind count
        /// as equal, so no change is recorded.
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

        #endregion

        #region Last Merged By - Private Setter

        /// <summary>
        /// Single-line text, normalized the same way as LastModifiedBy.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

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

        #endregion

        #region Last Merged Date - Private Setter

        /// <summary>
        /// Same tick-based comparison as SetLastModifiedDate.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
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

        #endregion

        #region Original Key - Private Setter

        /// <summary>
        /// No normalization is applied. The key is compared with the type's != operator and stored
        /// as given.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            if (_originalKey != value)
            {
                EnterWriteLock();
                
                try
                {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);

                    _originalKey = value;

                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Original Name - Private Setter

        /// <summary>
        /// The original name is normalized like Name but never renamed for clashes, whatever the
        /// reason.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_originalName != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);

                    _originalName = value;

                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Full Signature Hash - Private Setter

        /// <summary>
        /// Guid compared by value. Assigning the current hash again does nothing.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);

                    _fullSignatureHash = value;

                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Compatibility Signature Hash - Private Setter

        /// <summary>
        /// Same pattern as SetFullSignatureHash, with its own delegates and metadata.
        /// </summary>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);

                    _compatibilitySignatureHash = value;

                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Public API

        /// <summary>
        /// Name has no property setter. All writes go through SetName, so normalization and clash
        /// handling cannot be bypassed from outside.
        /// </summary>
        public sealed override string Name { get { return _name; } }

        /// <summary>
        /// The public entry point always uses PropertyChanged, the only reason that triggers
        /// NameClash.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Every public setter routes through its private Set method with PropertyChanged. That
        /// reason changes behavior only for Name, which is the only setter that checks it.
        /// </summary>
        public string Description { get { return _description; } set { SetDescription(value, SetReason.PropertyChanged); } }
        public byte[] Image { get { return _image; } set { SetImage(value, SetReason.PropertyChanged); } }
        public string PageName { get { return _pageName; } set { SetPageName(value, SetReason.PropertyChanged); } }
        public URLStructure URLStructure { get { return _urlStructure; } set { SetURLStructure(value, SetReason.PropertyChanged); } }
        public string CreatedBy { get { return _createdBy; } set { SetCreatedBy(value, SetReason.PropertyChanged); } }
        public string LastModifiedBy { get { return _lastModifiedBy; } set { SetLastModifiedBy(value, SetReason.PropertyChanged); } }
        public DateTime LastModifiedDate { get { return _lastModifiedDate; } set { SetLastModifiedDate(value, SetReason.PropertyChanged); } }
        public string LastMergedBy { get { return _lastMergedBy; } set { SetLastMergedBy(value, SetReason.PropertyChanged); } }
        public DateTime LastMergedDate { get { return _lastMergedDate; } set { SetLastMergedDate(value, SetReason.PropertyChanged); } }
        public ObjectKey OriginalKey { get { return _originalKey; } set { SetOriginalKey(value, SetReason.PropertyChanged); } }
        public string OriginalName { get { return _originalName; } set { SetOriginalName(value, SetReason.PropertyChanged); } }
        public Guid FullSignatureHash { get { return _fullSignatureHash; } set { SetFullSignatureHash(value, SetReason.PropertyChanged); } }
        public Guid CompatibilitySignatureHash { get { return _compatibilitySignatureHash; } set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); } }

        #endregion

        #region ReferenceWebScreen

        /// <summary>
        /// Static field initializers, including the property metadata and descriptors, run before
        /// this body. The delegates exist before any instance can call CreateChangeField.
        /// </summary>
        static ReferenceWebScreen()
        {
            _nameGetter = obj => obj._name;
            _nameSetter = (obj, val) => obj._name = val;
            _descriptionGetter = obj => obj._description;
            _descriptionSetter = (obj, val) => obj._description = val;
            _imageGetter = obj => obj._image;
            _imageSetter = (obj, val) => obj._image = val;
            _pageNameGetter = obj => obj._pageName;
            _pageNameSetter = (obj, val) => obj._pageName = val;
            _urlStructureGetter = obj => obj._urlStructure;
            _urlStructureSetter = (obj, val) => obj._urlStructure = val;
            _createdByGetter = obj => obj._createdBy;
            _createdBySetter = (obj, val) => obj._createdBy = val;
            _lastModifiedByGetter = obj => obj._lastModifiedBy;
            _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            _lastMergedByGetter = obj => obj._lastMergedBy;
            _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            _lastMergedDateGetter = obj => obj._lastMergedDate;
            _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            _originalKeyGetter = obj => obj._originalKey;
            _originalKeySetter = (obj, val) => obj._originalKey = val;
            _originalNameGetter = obj => obj._originalName;
            _originalNameSetter = (obj, val) => obj._originalName = val;
            _fullSignatureHashGetter = obj => obj._fullSignatureHash;
            _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
            _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
            _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;
            // The collection delegates back the private InputParameters setter, so swapping the
            // sequence can be recorded like a scalar change.
            _inputParametersGetter = obj => obj._inputParameters;
            _inputParametersSetter = (obj, val) => obj._inputParameters = val;
        }

        private void InitializeDefaultValues()
        {
            // Default is replaced by URLStructureDefaultValue. That value is also Default, so
            // today this assignment leaves the field unchanged.
            if (URLStructure == BridaNia.Model.Implementation.Enumerations.URLStructure.Default)
            {
                URLStructure = URLStructureDefaultValue;
            }
        }

        #region Constructors

        /// <summary>
        /// Typed convenience overload that forwards to the general constructor.
        /// </summary>
        public ReferenceWebScreen(ReferenceWebFlow parent, string name, ObjectKey originalKey)
            : this((IParent<ReferenceWebScreen>)parent, name, originalKey)
        {
        }

        /// <summary>
        /// Order matters. The base constructor attaches to the parent, SetName applies clash
        /// renaming against siblings, and OnAfterInit runs last, after name and key are set.
        /// </summary>
        public ReferenceWebScreen(ServiceStudio.Model.Interfaces.IParent<ReferenceWebScreen> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            // Reassigned even though the field initializer already set it, so the collection is
            // empty however the base constructor behaved.
            _inputParameters = Collections.EmptySequence<ReferenceSerializableInputParameter>();
            EnterWriteLock();
            try
            {
                // SetName takes the write lock again inside the lock taken just above.
                SetName(name);
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by the Kind factories. It leaves every scalar field at its default for the
        /// loader or the merge to fill.
        /// </summary>
        private ReferenceWebScreen(ObjectKey key)
            : base(key)
        {
            // This starts as an empty read-only sequence until loading or AddChild replaces it.
            _inputParameters = Collections.EmptySequence<ReferenceSerializableInputParameter>();
        }

        public ReferenceWebScreen(IUndoDeserializer reader)
            : base(reader)
        {
            _inputParameters = Collections.EmptySequence<ReferenceSerializableInputParameter>();

            // Fields are read in the same order Serialize writes them: name, description, image,
            // page name, URL structure, the five authorship values, original key and name, the two
            // hashes, then input parameters. Reordering either side without the other shifts every
            // later field.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _image);
            reader.Read(out _pageName);
            reader.Read(out _urlStructure);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);

            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);

            // Reading the parameters replaces the empty sequence set above, so a null result is
            // swapped back for an empty one below. Later code calls IsEmpty and Count on this
            // collection without a null check.
            reader.Read(out _inputParameters);

            if (_inputParameters == null)
            {
                _inputParameters = Collections.EmptySequence<ReferenceSerializableInputParameter>();
            }
        }
        #endregion

        #region Save

        /// <summary>
        /// The base writes its fields first. Each property is then written only if the writer asks
        /// for it, in the same order the undo constructor reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) { writer.Write(_description); }
            if (writer.ShouldSerialize(ImagePropertyMetadata)) { writer.Write(_image); }
            if (writer.ShouldSerialize(PageNamePropertyMetadata)) { writer.Write(_pageName); }
            if (writer.ShouldSerialize(URLStructurePropertyMetadata)) { writer.Write(_urlStructure); }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) { writer.Write(_createdBy); }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) { writer.Write(_lastModifiedBy); }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) { writer.Write(_lastModifiedDate); }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) { writer.Write(_lastMergedBy); }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) { writer.Write(_lastMergedDate); }
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) { writer.Write(_originalKey); }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) { writer.Write(_originalName); }
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) { writer.Write(_fullSignatureHash); }
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) { writer.Write(_compatibilitySignatureHash); }
            // The whole input parameter sequence is written as one value after the scalar fields.
            if (writer.ShouldSerialize(InputParametersCollectionMetadata)) { writer.Write(InputParameters); }
            // The parent flow's name is written only when building a compilation hash. Renaming
            // the parent therefore changes the hash, while the undo stream is left unchanged.
            if(writer.ForCompilationHash)
            {
                writer.Write(GetParent().Name);
            }
        }

        #endregion

        #region Load

        /// <summary>
        /// Image and OriginalKey are not read here. The image comes from LoadPropertyElements and
        /// the key from LoadCriticalPropertyAttributes. Values are stored raw, with no newline
        /// normalization.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _pageName = loader.GetString(PageNamePropertyMetadata);

            // The loader returns the enum directly. It is not compared against
            // URLStructureDefaultValue here.
            _urlStructure = loader.GetEnum<URLStructure>(URLStructurePropertyMetadata);

            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }

        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);

            // OriginalKey is read in the critical pass, apart from the other attributes.
            // ValidateProperties treats it as mandatory.
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        #endregion

        #region Save

        /// <summary>
        /// Writes the same attributes that LoadPropertyAttributes and
        /// LoadCriticalPropertyAttributes read, each guarded by the saver's ShouldSave.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, _name); }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) { saver.AddAttribute(DescriptionPropertyMetadata, _description); }
            if (saver.ShouldSave(this, PageNamePropertyMetadata)) { saver.AddAttribute(PageNamePropertyMetadata, _pageName); }

            if (saver.ShouldSave(this, URLStructurePropertyMetadata)) { saver.AddAttribute(URLStructurePropertyMetadata, _urlStructure); }

            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) { saver.AddAttribute(CreatedByPropertyMetadata, _createdBy); }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) { saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy); }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) { saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate); }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) { saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy); }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) { saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate); }
            // OriginalKey is the only attribute saved with the extra true argument.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) { saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true); }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) { saver.AddAttribute(OriginalNamePropertyMetadata, _originalName); }
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) { saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash); }
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) { saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash); }
        }

        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);

            // The image is stored as an element, not an attribute, so it is loaded here and saved
            // in SavePropertyElements.
            _image = loader.GetElementBinary(ImagePropertyMetadata);
        }

        /// <summary>
        /// The only element saved is the image, matching LoadPropertyElements.
        /// </summary>
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);

            if (saver.ShouldSave(this, ImagePropertyMetadata)) { saver.AddElement(ImagePropertyMetadata, _image); }
        }

        /// <summary>
        /// Children are loaded only when the loader agrees, into the InputParameters index that
        /// InitializeCollectionDuringLoad handles.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(InputParametersCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.InputParameters); }
        }

        /// <summary>
        /// The count is passed along with the sequence when the children are saved.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, InputParametersCollectionMetadata)) { saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count); }
        }

        #endregion

        #region Parameters Provider

        /// <summary>
        /// Cast is lazy and returns the same parameters typed as the model interface.
        /// </summary>
        IEnumerable<ServiceStudio.Model.Interfaces.IInputParameter> IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.Parameters
        {
            get { return InputParameters.Cast<ServiceStudio.Model.Interfaces.IInputParameter>(); }
        }

        bool IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.MayAddNewParameter
        {
            get
            {
                // IsReadOnly is always true, so this is always false and the AllowImportOf check
                // is never evaluated.
                return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance, tagName => null);
            }
        }

        /// <summary>
        /// Reports the parameter kind even though MayAddNewParameter never allows adding one.
        /// </summary>
        AbstractObjectKind IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersKind
        {
            get { return AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance; }
        }

        ServiceStudio.Model.Interfaces.IInputParameter IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            // AddNewParameter always throws. Callers should check MayAddNewParameter first, which
            // is always false.
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }

        #endregion

        /// <summary>
        /// This properties can be overridden by a UI Flow screen element.
        /// </summary>
        public bool Hidden
        {
            get { return false; }
            // Hidden is always false, and setting it always throws InvalidOperationException.
            set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Always true for this element; no instance state affects it.
        /// </summary>
        public bool IsFrequentDestination { get { return true; } }

        /// <summary>
        /// Set by callers. A null list means no reference is unavailable.
        /// </summary>
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        public Boolean Unavailable
        {
            get
            {
                // Null and empty both count as available.
                return UnavailableReferences != null && UnavailableReferences.IsEmpty() == false;
            }
        }

        /// <summary>
        /// This property always returns <c>false</c> for mobile screen references.
        /// This means that a mobile screen reference will never overriden the original screen's
        /// "Hidden When Indirectly Referenced" property on a screen reference.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced
        {
            get
            {
                return false;
            }
        }

        #region Collections

        /// <summary>
        /// The private setter records an undo change only when the sequence reference differs. It
        /// raises no event, so callers fire OnCollectionUpdate themselves.
        /// </summary>
        public ISSSequence<ReferenceSerializableInputParameter> InputParameters { get { return _inputParameters; } private set { if (_inputParameters != value) { Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter); _inputParameters = value; } } }

        #region Merge

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // Direct cast of the foreign object, as in MergeRegularProperties.
            var sourceNode = (ReferenceWebScreen)Match.ForeignObject;

            // Reordering is skipped when the collection is excluded from the merge. An update
            // event fires only when MergeOrderWith reports a change.
            if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(sourceNode.InputParameters))
            {
                // ChildMoved is the reason InnerOnAfterCollectionUpdate checks before rebinding
                // the expressions that refer to this screen.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        #endregion

        /// <summary>
        /// Exactly one child collection exists, matching Kind.Children.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return InputParametersCollectionMetadata;
            }
        }

        /// <summary>
        /// Only the ReferenceSerializableInputParameter kind is accepted in InputParameters, and it
        /// must also agree to live under this screen. Other indexes are decided by the base.
        /// </summary>
        public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    return childKind == AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// The field is returned directly. Every constructor and the deserializer keep it non-null,
        /// and skipUnloadedObjects plays no part for this index.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.InputParameters: return _inputParameters;
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                // Both branches assert before the sequence is replaced. A failed assertion stops
                // the load for this collection.
                case CollectionIndex.InputParameters:
                    // The flag only relaxes the check. A collection that may hold system objects
                    // need not be read-only at this point.
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        (_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    else
                    {
                        // Without the feature flag, the collection must still be read-only when
                        // loading starts.
                        _inputParameters.IsReadOnly.MustBeTrue();
                    }

                    // The empty sequence from the constructor cannot be added to, so a real
                    // sequence is created here with the capacity the loader expects.
                    if (_inputParameters.IsEmpty())
                    {
                        _inputParameters = Collections.CreateSSSequence<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                    }
                    else
                    {
                        _inputParameters.All(x => x.FromSystemStructure).MustBeTrue();

                        // Entries already in the collection must all come from the system
                        // structure, as the check above requires. They are copied into the new
                        // sequence so loading does not drop them. Capacity is the loaded count
                        // plus the existing ones, for example 3 loaded plus 2 existing gives 5.
                        var temp = _inputParameters;
                        _inputParameters = Collections.CreateSSSequence<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + temp.Count);
                        _inputParameters.AddAll(temp);
                    }

                    // Returns early, so the base never sees the InputParameters index.
                    return;
            }

            // Any other collection index is handled by the base.
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                // Delegates to the sequence, which the constructors keep non-null.
                case CollectionIndex.InputParameters: return InputParameters.IsEmpty();
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Order: the change is wrapped so scope caches see it, the after-add hook runs next, and
        /// the ChildCreated event is raised last. isLazyLoading is passed through unchanged.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.AddChild(ReferenceSerializableInputParameter child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                delegate
                {
                    // Initialize replaces the empty sequence from the constructor before the first
                    // Add. The assignment goes through the InputParameters setter so the swap is
                    // recorded for undo.
                    InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                    // AndCheckResult rejects an Add that reports failure, so a rejected child
                    // never reaches the hook or the event.
                    InputParameters.Add(child).AndCheckResult();
                });

            // Runs outside the scope-cache wrapper, after the child is already in the sequence.
            OnAfterChildAdded(child);

            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<ReferenceSerializableInputParameter>.RemoveChild(ReferenceSerializableInputParameter child)
        {
            var indexInParent = InputParameters.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                // The index is found before the removal and handed to OnAfterChildRemoved, because
                // the child no longer has a position once it is gone. AndCheckResult rejects a
                // child that is not in the collection.
                InputParameters.RemoveAt(indexInParent);
            });

            // On removal the update event fires before the after-remove hook, the reverse of
            // AddChild, where the hook runs before the event.
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a parameter is reported as ChildUpdated on the collection. The original
        /// metadata, owner and tracking flag are passed along unchanged.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.OnChildUpdate(ReferenceSerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every parameter child lives in the same collection, so the argument is not examined.
        /// </summary>
        CollectionMetadata IParent<ReferenceSerializableInputParameter>.GetChildCollectionMetadata(ReferenceSerializableInputParameter child) { return InputParametersCollectionMetadata; }

        /// <summary>
        /// Returns the live sequence, not a copy.
        /// </summary>
        ISSCollection<ReferenceSerializableInputParameter> IParent<ReferenceSerializableInputParameter>.GetChildCollection(ReferenceSerializableInputParameter child) { return InputParameters; }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Each supported child type maps only to the input parameters collection. Any other
            // type falls through to the check below and yields nothing.
            if (typeof(Type) == typeof(AbstractVariable)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IInputOrOutputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IReferedByName)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IReferenceElement)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IWatchable)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractInputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ReferenceSerializableInputParameter)) { yield return InputParametersCollectionMetadata; yield break; }

            // Unmatched types reach this call, and the iterator then ends with no result.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractVariable)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IInputOrOutputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IReferedByName)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IReferenceElement)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IWatchable)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(AbstractInputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ReferenceSerializableInputParameter)) { yield return InputParametersCollectionMetadata; yield break; }

            // Unmatched types are handled here the same way as in the non-direct variant.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #region Kind

        /// <summary>
        /// Maps only the input parameter kind to a collection. Every other kind is decided by the
        /// base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance) { return InputParametersCollectionMetadata; }

            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region CollectionMetadata

        /// <summary>
        /// This is the only child collection, and it holds only ReferenceSerializableInputParameter
        /// kinds.
        /// </summary>
        public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(ReferenceSerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);

        #endregion
        #endregion

        #endregion

        #region Properties definition

        #region Name

        /// <summary>
        /// Positional metadata flags. Compare with another property's metadata before changing any
        /// of them, since each position has its own meaning.
        /// </summary>
        private static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);

        /// <summary>
        /// The descriptor's setter calls the public SetName, so property-grid edits get clash
        /// renaming like code edits.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceWebScreen, string> NamePropertyDescriptor =
            new NamePropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                o => o.Name,
                (o, val) => o.SetName(val));

        #endregion

        #region Description

        private static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// The setter goes through the Description property, which normalizes newlines rather than
        /// removing them.
        /// </summary>
        public static readonly DescriptionPropertyDescriptor<ReferenceWebScreen> DescriptionPropertyDescriptor =
            new DescriptionPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata,
                o => o.Description,
                (o, val) => o.Description = val);

        #endregion

        #region Image

        private static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata("Image", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);

        /// <summary>
        /// The icon descriptor carries the default and custom labels and writes through the Image
        /// property, which compares array references.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceWebScreen, byte[]> ImagePropertyDescriptor =
            new IconPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, false, false, false, obj => null, null),
                o => ImagePropertyMetadata,
                o => o.Image,
                (o, val) => o.Image = val,
                "Default Icon", "Custom Icon");

        #endregion

        #region Page Name

        private static readonly PropertyMetadata PageNamePropertyMetadata = new PropertyMetadata("PageName", "PageName", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);

        public static readonly PropertyDescriptor<ReferenceWebScreen, string> PageNamePropertyDescriptor =
            new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "PageName", "Page Name", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => PageNamePropertyMetadata,
                o => o.PageName,
                (o, val) => o.PageName = val, false);

        #endregion

        #region URL Structure

        /// <summary>
        /// An instance property that returns a constant. It also serves as the default that the
        /// URLStructure descriptor reports.
        /// </summary>
        public URLStructure URLStructureDefaultValue
        {
            get { return URLStructure.Default; }
        }

        private static readonly PropertyMetadata URLStructurePropertyMetadata = new PropertyMetadata("URLStructure", "URLStructure", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);

        /// <summary>
        /// The default-value lambda casts its argument to ReferenceWebScreen to read
        /// URLStructureDefaultValue.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceWebScreen, URLStructure> URLStructurePropertyDescriptor =
            new EnumPropertyDescriptor<ReferenceWebScreen, URLStructure>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TextComplexEnumeration, "URLStructure", "URL Structure", null, null, false, false, false, true, false, false, false, obj => ((ReferenceWebScreen)obj).URLStructureDefaultValue, null),
                o => URLStructurePropertyMetadata,
                o => o.URLStructure,
                (o, val) => o.URLStructure = val);

        #endregion

        #region Created By

        private static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyDescriptor<ReferenceWebScreen, string> CreatedByPropertyDescriptor =
            new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata,
                o => o.CreatedBy,
                (o, val) => o.CreatedBy = val, false);

        #endregion

        #region Last Modified By

        private static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyDescriptor<ReferenceWebScreen, string> LastModifiedByPropertyDescriptor =
            new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata,
                o => o.LastModifiedBy,
                (o, val) => o.LastModifiedBy = val, false);

        #endregion

        #region Last Modified Date

        private static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Reports default(DateTime) as the default value, the same as LastMergedDate.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceWebScreen, DateTime> LastModifiedDatePropertyDescriptor =
            new DateTimePropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata,
                o => o.LastModifiedDate,
                (o, val) => o.LastModifiedDate = val);

        #endregion

        #region Last Merged By

        private static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyDescriptor<ReferenceWebScreen, string> LastMergedByPropertyDescriptor =
            new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata,
                o => o.LastMergedBy,
                (o, val) => o.LastMergedBy = val, false);

        #endregion

        #region Last Merged Date

        private static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyDescriptor<ReferenceWebScreen, DateTime> LastMergedDatePropertyDescriptor =
            new DateTimePropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata,
                o => o.LastMergedDate,
                (o, val) => o.LastMergedDate = val);

        #endregion

        #region Original Key

        private static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);

        /// <summary>
        /// Plain descriptor with no normalization. Its setter runs through SetOriginalKey.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceWebScreen, ObjectKey> OriginalKeyPropertyDescriptor =
            new PropertyDescriptor<ReferenceWebScreen, ObjectKey>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => OriginalKeyPropertyMetadata,
                o => o.OriginalKey,
                (o, val) => o.OriginalKey = val);

        #endregion

        #region Original Name

        private static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);

        public static readonly PropertyDescriptor<ReferenceWebScreen, string> OriginalNamePropertyDescriptor =
            new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => OriginalNamePropertyMetadata,
                o => o.OriginalName,
                (o, val) => o.OriginalName = val, false);

        #endregion

        #region Full Signature Hash

        private static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Both hash descriptors report default(Guid) as their default.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceWebScreen, Guid> FullSignatureHashPropertyDescriptor =
            new PropertyDescriptor<ReferenceWebScreen, Guid>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => FullSignatureHashPropertyMetadata,
                o => o.FullSignatureHash,
                (o, val) => o.FullSignatureHash = val);

        #endregion

        #region Compatibility Signature Hash

        private static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

        public static readonly PropertyDescriptor<ReferenceWebScreen, Guid> CompatibilitySignatureHashPropertyDescriptor =
            new PropertyDescriptor<ReferenceWebScreen, Guid>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => CompatibilitySignatureHashPropertyMetadata,
                o => o.CompatibilitySignatureHash,
                (o, val) => o.CompatibilitySignatureHash = val);

        #endregion

        #region IObjectWithWritableName

        /// <summary>
        /// The name is required for this element.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional => false;

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

        #endregion

        #region IObjectWithDescription

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

        /// <summary>
        /// The complete description is the stored description, with nothing appended.
        /// </summary>
        string IObjectWithDescription.CompleteDescription => Description;

        #endregion

        #region IObjectWithIdentifier

        /// <summary>
        /// Fifteen entries: the fourteen scalar descriptors plus a wrapper for the input parameter
        /// collection. The list is built once and shared by all instances.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>()
                {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        ImagePropertyDescriptor,
                        PageNamePropertyDescriptor,
                        URLStructurePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters")
                });
            }
        }
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock is taken on the type, so every instance shares one lazily built list.
                // inheritedProperties is always empty here, so the list ends up holding only the
                // specific properties, reordered by CustomizePropertiesOrder.
                lock (typeof(ReferenceWebScreen))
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

        #endregion

        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
        {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

            // When the interface hash changes, handlers that point at this screen drop their
            // cached verify results. Go-to nodes whose destination is this screen drop their
            // compilation interface hash.
            this.ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => o.InvalidateSelfVerifyCache());
            // Only go-to nodes whose destination is this screen are invalidated. Other referers of
            // that type keep their hashes.
            this.ReferersOfType<AbstractGoToDestinationNode>().Where(e => e.GetDestination() == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // The description is limited to 2000 characters. Longer text produces a verify message
            // rather than an exception.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            // A missing OriginalKey produces a verify message through addMessage.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// Exposes the same Image descriptor used in the property lists.
        /// </summary>
        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;
        #endregion

        #region IScreenFlowNode

        /// <summary>
        /// A reference screen owns no widgets, so this and Widgets return empty sequences.
        /// </summary>
        IEnumerable<ServiceStudio.Model.Interfaces.IWidget> ServiceStudio.Model.Interfaces.IWebScreen.AllWidgets => Enumerable.Empty<ServiceStudio.Model.Interfaces.IWidget>();

        #endregion

        #region IModelObjectWithName

        string IModelObjectWithName.Name
        {
            get { return Name; }
            set { SetName(value); }
        }

        #endregion

        #region IWebScreen implementation

        /// <summary>
        /// Resolved through the kind on every read. It follows the reactive-module check and so
        /// needs a Reference ancestor.
        /// </summary>
        public override Icon Icon { get { return AbstractObjectKind.GetIconForObject(this); } }

        /// <summary>
        /// Plugin callers receive the image file of whichever icon the kind chose.
        /// </summary>
        string ServiceStudio.PluginAPI.Model.UI.IWebScreen.Icon { get { return Icon.ImageFile; } }

        /// <summary>
        /// Each of these style and theme members throws NotSupportedException, so callers must not
        /// read them on a reference screen.
        /// </summary>
        public IEnumerable<string> ApplicableCssClasses
        {
            get { throw new NotSupportedException(); }
        }

        public global::ServiceStudio.PluginAPI.Model.UI.ITheme ThemeBeingUsed
        {
            get { throw new NotSupportedException(); }
        }

        public GridType GridType
        {
            get { throw new NotSupportedException(); }
        }

        public string StyleSheet
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Returns an empty sequence rather than throwing, unlike the style members above.
        /// </summary>
        public IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> Widgets
        {
            get { return Enumerable.Empty<ServiceStudio.PluginAPI.Model.UI.IWidget>(); }
        }

        #endregion

        #region Verify

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // A reactive-module screen reference is reported as invalid when the owning module is
            // a mobile one.
            if (OwnerESpace.IsMobileEspace && this.FindParent<Reference>().IsReactiveEspace)
            {
                // The message carries DisplayName so the user can tell which reference is
                // affected.
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidReferenceInMobileType, DisplayName));
            }
        }
        #endregion

        #region IDraggableModelObject (Required by the PluginAPI)
        /// <summary>
        /// This method always throws <c>NotSupportedException</c> since a mobile screen reference does not support creation of Custom Widgets.
        /// </summary>
        public ICustomWidget CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method always throws <c>NotSupportedException</c> since a mobile screen reference does not support creation of widgets.
        /// </summary>
        public WidgetType CreateWidget<WidgetType>() where WidgetType : ServiceStudio.PluginAPI.Model.UI.IWidget
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method always throws <c>NotSupportedException</c> since a mobile screen reference does not support creation of widgets.
        /// </summary>
        public ServiceStudio.PluginAPI.Model.UI.IWidget GetChildAtIndex(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Parameter creation throws, matching AddNewParameter and the read-only state.
        /// </summary>
        public ServiceStudio.PluginAPI.Model.IInputParameter CreateInputParameter(string name, ServiceStudio.PluginAPI.Model.IType type, bool isMandatory)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
