/*
 * Models a read-only reference to a web screen that lives under a reference web flow. It holds a
 * name, a description, an HTTP security setting, icon bytes, audit fields, the original key and
 * name, two signature hashes, and an ordered sequence of reference input parameters. The static
 * constructor builds field accessor delegates, property and collection metadata, and property
 * descriptors once for the type. Every per-property setter follows the same path: normalise the
 * value, compare it with the field, take the write lock, record the change through
 * Operations.CreateChangeField, assign the field and raise OnPropertyUpdate. The same fields are
 * also written and read by binary undo serialization, XML attribute, element and child loading and
 * saving, and merge copying from a matched foreign object. The input parameters are attached
 * through IParent and exposed to scope lookup through a dedicated scope cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {

    public sealed partial class ReferenceWebScreen : AbstractObject,
        BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IScreenSignature, BridaNia.Model.UI.IUIFlowNodeSignature,
        BridaNia.Model.UI.Web.IWebScreenSignature, BridaNia.Model.UI.Web.IWebFlowNodeSignature,
        IServerScreenFlowNode, IScreenFlowNode, IObject, ITrackableObject, ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget, IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        IWebScreen, IWebDestinationWithUrl, IDestinationWithUrl, IDestination, IInputParametersProvider, IReferedByName, IWebDestination,
        INodeWithFlowInNameUsedInReference, ITopLevelReferenceElement, IUserVisibleReferenceElement, IReferenceElement, ISignatureVisibleReferenceElement,
        IObjectWithWritableOriginalName, IObjectWithOriginalName, IReadOnlyObjectWithMutableName, IObjectWithWritableName, IObjectWithDescription,
        IObjectWithChangeTracking, IObjectWithCustomizableIcon, IReferenceWebScreen,
        IParent<ReferenceSerializableInputParameter>, IArgumentParametersProvider<IInputParameter>, IInputOrReferenceParametersProvider<IInputParameter> {
        /// <summary>
        /// Per-instance cache of the base descriptors followed by this type's own descriptors. The
        /// Properties getter fills it on first read and returns the same array after that.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These static lists are shared by every ReferenceWebScreen. specificProperties holds this
        /// type's descriptors plus the input-parameters wrapper. PropertyCollection creates
        /// inheritedProperties as an empty list, and propertyCollection is the ordered union of the
        /// two, built under the type lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// Describes the object type as a whole rather than one instance. It covers the tag name,
        /// display name and icon, which parent kind may hold it, which properties and child
        /// collections the model knows about, and how the loader, merge and import paths create or
        /// resolve instances.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind> {
            /// <summary>
            /// The icon is read once for the type and returned by every Kind.Icon call. The
            /// instance Icon property derives its effective icon from it and the custom Image
            /// bytes.
            /// </summary>
            private static readonly Icon icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebScreen.ico");
            public override string TagName { get { return "ReferenceWebScreen"; } }
            public override string DisplayName { get { return "Web Screen"; } }
            public override Icon Icon { get { return icon; } }
            /// <summary>
            /// Both factory paths use the private key-only constructor. Loaded and merged instances
            /// therefore start with default field values and an empty input-parameter sequence, and
            /// receive their data from the Load methods or the merge methods further down.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ReferenceWebScreen(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ReferenceWebScreen(key);
            }
            public override string ESpaceTreeTab { get { return "Interface"; } }
            public override string GetESpaceTreeTabForObject(AbstractObject obj) { return ESpaceTreeTab; }
            /// <summary>
            /// Both conditions must hold: the base rules must accept the parent kind, and that kind
            /// must be exactly the ReferenceWebFlow kind instance. A screen reference placed under
            /// any other parent kind is rejected.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) { return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ReferenceWebFlow.Kind>.Instance; }
            public override bool IsShownInESpaceTree { get { return true; } }
            public override RuntimeKind RuntimeKind { get { return RuntimeKind.Service; } }
            public override int PropertyHelpId { get { return 4011; } }
            public override int HelpId { get { return 17069; } }
            public override bool StoresTextResources { get { return false; } }
            public override string DocName { get { return "WebScreenReference"; } }
            public override bool DocSummary { get { return true; } }
            public override bool IsTopLevelReferenceElement { get { return true; } }
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Screen | SoftwareUnitClass.WebScreen | SoftwareUnitClass.ReferenceScreen; } }

            /// <summary>
            /// Yields the 13 own properties with their metadata, in the same order as
            /// ownPropertyDescriptors. Because this is an iterator, the pairs are rebuilt on each
            /// enumeration. The input parameters are not listed here; they are reported through
            /// Children.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HTTPSecurityPropertyDescriptor, HTTPSecurityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }
            /// <summary>
            /// No runtime properties are declared for this kind, so the returned sequence is always
            /// empty.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
            /// <summary>
            /// The only child collection this kind declares is the input parameters one, and it is
            /// the same metadata instance used by every collection member of the object.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children { get { yield return InputParametersCollectionMetadata; } }

            /// <summary>
            /// Base import resolution is tried first. Only when it yields null does the referring
            /// object look up a top-level reference or reference element by the original
            /// identifier, using the same importer.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }
            /// <summary>
            /// The base additional data is set first. The ITopLevelReferenceElement extension then
            /// adds its own data through the same setter and forReference flag.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }
        /// <summary>
        /// Conversion from this screen kind to the enclosing ReferenceWebFlow kind.
        /// PerceivedTargetKind still returns the screen's own kind, unlike TargetKind.
        /// </summary>
        public sealed class FromReferenceWebScreenToReferenceWebFlowConversion : FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceWebScreenToReferenceWebFlowConversion> {
            public override AbstractObjectKind SourceKind { get { return AbstractObjectKind<ReferenceWebScreen.Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<ReferenceWebFlow.Kind>.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractObjectKind<ReferenceWebScreen.Kind>.Instance; } }
        }
        /// <summary>
        /// Same shape as the flow conversion above, but targets the generic Reference kind while
        /// keeping the screen kind as the perceived target.
        /// </summary>
        public sealed class FromReferenceWebScreenToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceWebScreenToReferenceConversion> {
            public override AbstractObjectKind SourceKind { get { return AbstractObjectKind<ReferenceWebScreen.Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractObjectKind<ReferenceWebScreen.Kind>.Instance; } }
        }

        /// <summary>
        /// Scope cache built for this screen as a top-level scope. After the base entries it adds
        /// every current input parameter, unless AvoidEntry excludes the input parameters
        /// collection.
        /// </summary>
        private class ReferenceWebScreenScopeCache : AbstractObjectScopeCache {
            private ReferenceWebScreen Owner { get { return (ReferenceWebScreen)owner; } }
            public ReferenceWebScreenScopeCache(ReferenceWebScreen owner) : base(owner) { }
            /// <summary>
            /// This is called when the cache is filled. Entries reflect the InputParameters
            /// sequence at that moment, which is why AddChild and RemoveChild run inside
            /// DoModelChangeAffectingScopeCaches.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
                if (!AvoidEntry(InputParametersCollectionMetadata)) {
                    Owner.InputParameters.Apply(obj => Add(obj));
                }
            }
        }
        /// <summary>
        /// Scope entry that wraps this screen when it appears inside another scope. It adds nothing
        /// beyond the base entry except a typed Owner accessor.
        /// </summary>
        private class ReferenceWebScreenScopeEntry : AbstractObjectScopeEntry {
            private ReferenceWebScreen Owner { get { return (ReferenceWebScreen)OwnerObject; } }
            public ReferenceWebScreenScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebScreen owner) : base(parent, context, owner) { }
        }

        /// <summary>
        /// Backing fields for the 13 own properties. Outside the undo constructor, the Load methods
        /// and the static delegates, they are changed through the private Set methods, so that
        /// change recording and update notifications happen.
        /// </summary>
        private string _name;
        private string _description;
        private HTTPSecurityWithCertificatesAndInheritance _httpSecurity;
        private byte[] _image;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private BridaNia.ObjectKeys.ObjectKey _originalKey;
        private string _originalName;
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;
        /// <summary>
        /// Starts as an empty sequence rather than null, so readers such as ChildCollectionIsEmpty
        /// or Serialize can enumerate it before any child exists. AddChild and
        /// InitializeCollectionDuringLoad replace it before children are stored.
        /// </summary>
        private ISSSequence<ReferenceSerializableInputParameter> _inputParameters = Collections.EmptySequence<ReferenceSerializableInputParameter>();
        /// <summary>
        /// Cache for the effective icon, where Icon.Empty means not yet computed.
        /// InnerOnPropertyUpdate resets it whenever Image changes, so the next Icon read recomputes
        /// it from the new bytes.
        /// </summary>
        private Icon icon = Icon.Empty;

        /// <summary>
        /// Getter and setter pairs for each private field. The Set methods hand them to
        /// Operations.CreateChangeField, which can then read and restore the specific field.
        /// </summary>
        private static readonly Func<ReferenceWebScreen, string> _nameGetter;
        private static readonly Action<ReferenceWebScreen, string> _nameSetter;
        private static readonly Func<ReferenceWebScreen, string> _descriptionGetter;
        private static readonly Action<ReferenceWebScreen, string> _descriptionSetter;
        private static readonly Func<ReferenceWebScreen, HTTPSecurityWithCertificatesAndInheritance> _httpSecurityGetter;
        private static readonly Action<ReferenceWebScreen, HTTPSecurityWithCertificatesAndInheritance> _httpSecuritySetter;
        private static readonly Func<ReferenceWebScreen, byte[]> _imageGetter;
        private static readonly Action<ReferenceWebScreen, byte[]> _imageSetter;
        private static readonly Func<ReferenceWebScreen, string> _createdByGetter;
        private static readonly Action<ReferenceWebScreen, string> _createdBySetter;
        private static readonly Func<ReferenceWebScreen, string> _lastModifiedByGetter;
        private static readonly Action<ReferenceWebScreen, string> _lastModifiedBySetter;
        private static readonly Func<ReferenceWebScreen, DateTime> _lastModifiedDateGetter;
        private static readonly Action<ReferenceWebScreen, DateTime> _lastModifiedDateSetter;
        private static readonly Func<ReferenceWebScreen, string> _lastMergedByGetter;
        private static readonly Action<ReferenceWebScreen, string> _lastMergedBySetter;
        private static readonly Func<ReferenceWebScreen, DateTime> _lastMergedDateGetter;
        private static readonly Action<ReferenceWebScreen, DateTime> _lastMergedDateSetter;
        private static readonly Func<ReferenceWebScreen, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter;
        private static readonly Action<ReferenceWebScreen, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter;
        private static readonly Func<ReferenceWebScreen, string> _originalNameGetter;
        private static readonly Action<ReferenceWebScreen, string> _originalNameSetter;
        private static readonly Func<ReferenceWebScreen, Guid> _fullSignatureHashGetter;
        private static readonly Action<ReferenceWebScreen, Guid> _fullSignatureHashSetter;
        private static readonly Func<ReferenceWebScreen, Guid> _compatibilitySignatureHashGetter;
        private static readonly Action<ReferenceWebScreen, Guid> _compatibilitySignatureHashSetter;
        private static readonly Func<ReferenceWebScreen, ISSSequence<ReferenceSerializableInputParameter>> _inputParametersGetter;
        private static readonly Action<ReferenceWebScreen, ISSSequence<ReferenceSerializableInputParameter>> _inputParametersSetter;

        /// <summary>
        /// Public metadata objects identify each property in serialization, XML saving, merge skip
        /// checks, update notifications and validation. The code compares them by reference, as in
        /// InnerOnPropertyUpdate and InnerOnAfterCollectionUpdate.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly PropertyMetadata HTTPSecurityPropertyMetadata;
        public static readonly PropertyMetadata ImagePropertyMetadata;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
        public static readonly PropertyMetadata OriginalNamePropertyMetadata;
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata;
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata;
        public static readonly CollectionMetadata InputParametersCollectionMetadata;

        /// <summary>
        /// Descriptors expose each property by name, with typed getter and setter lambdas and
        /// display information. Descriptors of the same type differ only in the info and lambdas
        /// they are given.
        /// </summary>
        public static readonly NamePropertyDescriptor<ReferenceWebScreen> NamePropertyDescriptor;
        public static readonly DescriptionPropertyDescriptor<ReferenceWebScreen> DescriptionPropertyDescriptor;
        public static readonly EnumPropertyDescriptor<ReferenceWebScreen, HTTPSecurityWithCertificatesAndInheritance> HTTPSecurityPropertyDescriptor;
        public static readonly IconPropertyDescriptor<ReferenceWebScreen> ImagePropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceWebScreen> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceWebScreen> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<ReferenceWebScreen> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceWebScreen> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<ReferenceWebScreen> LastMergedDatePropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceWebScreen, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceWebScreen> OriginalNamePropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceWebScreen, Guid> FullSignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceWebScreen, Guid> CompatibilitySignatureHashPropertyDescriptor;

        /// <summary>
        /// Own descriptors in declaration order. Properties appends them after the base
        /// descriptors, and GetPropertyByName scans them before falling back to the base lookup.
        /// </summary>
        private static readonly PropertyDescriptors.PropertyDescriptor[] ownPropertyDescriptors;

        /// <summary>
        /// Types for which GetCollectionsForChildType answers with the input parameters collection.
        /// Contains compares Type objects for equality, so a subtype or interface that is not
        /// listed here does not match, even if it is implemented by a parameter.
        /// </summary>
        private static readonly System.Type[] inputParametersChildTypes = {
            typeof(AbstractVariable),
            typeof(IInputOrOutputParameter),
            typeof(IInputParameter),
            typeof(IObjectWithDefaultValue),
            typeof(IObjectWithPropertiesReferedByName),
            typeof(IObjectWithTypeProperty),
            typeof(IObjectWithWritableName),
            typeof(IParameter),
            typeof(IReferedByName),
            typeof(IReferenceElement),
            typeof(ISignatureVisibleReferenceElement),
            typeof(ITreeElementWithTypeHierarchyRoot),
            typeof(IUserVisibleReferenceElement),
            typeof(IWatchable),
            typeof(AbstractInputParameter),
            typeof(ReferenceSerializableInputParameter),
        };

        /// <summary>
        /// Runs once per type, before first use. It builds the delegates, then the metadata, then
        /// the descriptors, then ownPropertyDescriptors. The array at the end reads the descriptor
        /// fields immediately, so it must stay after them or it would hold nulls. The metadata
        /// lambdas inside the descriptors read their fields lazily.
        /// </summary>
        static ReferenceWebScreen() {
            _nameGetter = obj => obj._name;
            _nameSetter = (obj, val) => obj._name = val;
            _descriptionGetter = obj => obj._description;
            _descriptionSetter = (obj, val) => obj._description = val;
            _httpSecurityGetter = obj => obj._httpSecurity;
            _httpSecuritySetter = (obj, val) => obj._httpSecurity = val;
            _imageGetter = obj => obj._image;
            _imageSetter = (obj, val) => obj._image = val;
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

            // Positional arguments, where the first string is the property name. The second string
            // repeats it, except for Image and the two signature hashes, which pass an empty
            // string. The remaining flags are interpreted by PropertyMetadata itself.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
            DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            HTTPSecurityPropertyMetadata = new PropertyMetadata("HTTPSecurity", "HTTPSecurity", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            ImagePropertyMetadata = new PropertyMetadata("Image", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
            OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, true, false, false, false, true, false, false, null);
            FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

            // The input-parameter delegates sit next to the collection metadata. They are used by
            // the private InputParameters setter, whose CreateChangeField call takes no CSharp
            // type argument.
            _inputParametersGetter = obj => obj._inputParameters;
            _inputParametersSetter = (obj, val) => obj._inputParameters = val;
            // Ties CollectionIndex.InputParameters to the ReferenceSerializableInputParameter
            // kind. This instance is the one every collection member returns, and the one every
            // collection notification in this class is raised with.
            InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(ReferenceSerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);

            // Every descriptor's setter lambda goes through the public member, so edits made
            // through a descriptor get the same normalisation, locking, change recording and
            // notification as direct calls. Name has no public setter, so this one calls SetName.
            NamePropertyDescriptor = new NamePropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
            DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata, obj => obj.Description, (obj, val) => obj.Description = val);
            // The default-value lambda casts the object and returns HTTPSecurityDefaultValue, the
            // enum's default member. The descriptor is grouped under "Advanced" and shown as "HTTP
            // Security".
            HTTPSecurityPropertyDescriptor = new EnumPropertyDescriptor<ReferenceWebScreen, HTTPSecurityWithCertificatesAndInheritance>(
                new PropertyDescriptorInfo(PropertyType.HTTPSecurity, "HTTPSecurity", "HTTP Security", null, "Advanced", false, false, false, true, true, false, false, obj => ((ReferenceWebScreen)obj).HTTPSecurityDefaultValue, null),
                o => HTTPSecurityPropertyMetadata, obj => obj.HTTPSecurity, (obj, val) => obj.HTTPSecurity = val);
            // The property is Image, but it is displayed as "Icon". The two extra strings label
            // the default and custom icon choices for the IconPropertyDescriptor.
            ImagePropertyDescriptor = new IconPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, false, false, false, obj => null, null),
                o => ImagePropertyMetadata, obj => obj.Image, (obj, val) => obj.Image = val, "Default Icon", "Custom Icon");
            // The audit descriptors for created-by and last-modified or last-merged by and date
            // share one pattern. Their default lambdas return null for strings and
            // default(DateTime) for dates.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
            // OriginalKey uses the generic PropertyDescriptor with ObjectKey as the value type.
            // ValidateProperties makes this the one property checked as mandatory.
            OriginalKeyPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceWebScreen, BridaNia.ObjectKeys.ObjectKey>(
                new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => OriginalKeyPropertyMetadata, obj => obj.OriginalKey, (obj, val) => obj.OriginalKey = val);
            OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceWebScreen>(
                new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => OriginalNamePropertyMetadata, obj => obj.OriginalName, (obj, val) => obj.OriginalName = val, false);
            // Both signature hashes are plain Guid descriptors whose default is default(Guid).
            FullSignatureHashPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceWebScreen, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => FullSignatureHashPropertyMetadata, obj => obj.FullSignatureHash, (obj, val) => obj.FullSignatureHash = val);
            CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceWebScreen, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => CompatibilitySignatureHashPropertyMetadata, obj => obj.CompatibilitySignatureHash, (obj, val) => obj.CompatibilitySignatureHash = val);

            // This order must match Kind.Properties and SpecificPropertyCollection if the listings
            // are meant to agree. Property lookup and the Properties array follow this array.
            ownPropertyDescriptors = new PropertyDescriptors.PropertyDescriptor[] {
                NamePropertyDescriptor,
                DescriptionPropertyDescriptor,
                HTTPSecurityPropertyDescriptor,
                ImagePropertyDescriptor,
                CreatedByPropertyDescriptor,
                LastModifiedByPropertyDescriptor,
                LastModifiedDatePropertyDescriptor,
                LastMergedByPropertyDescriptor,
                LastMergedDatePropertyDescriptor,
                OriginalKeyPropertyDescriptor,
                OriginalNamePropertyDescriptor,
                FullSignatureHashPropertyDescriptor,
                CompatibilitySignatureHashPropertyDescriptor,
            };
        }

        /// <summary>
        /// Typed convenience overload. It only casts the flow to IParent&lt;ReferenceWebScreen&gt;
        /// and forwards to the general constructor.
        /// </summary>
        public ReferenceWebScreen(ReferenceWebFlow parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((IParent<ReferenceWebScreen>)parent, name, originalKey) {
        }

        /// <summary>
        /// The object is attached under the parent by the base constructor. Name, OriginalKey and
        /// OnAfterInit then run under one write lock, so no reader sees a half-initialised screen.
        /// The finally block releases the lock even if SetName or OnAfterInit throws.
        /// </summary>
        public ReferenceWebScreen(ServiceStudio.Model.Interfaces.IParent<ReferenceWebScreen> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
                // This goes through the public SetName with SetReason.PropertyChanged, so
                // normalisation applies. Name-clash resolution depends on whether that reason is
                // the enum default.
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
        /// Used only by Kind's loader and merge factories. It sets nothing beyond the key, leaving
        /// the fields for the Load or Merge methods.
        /// </summary>
        private ReferenceWebScreen(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
        }

        /// <summary>
        /// Rebuilds the object from undo data. The fields are read in the same order that Serialize
        /// writes them, so adding a field means inserting it at the same position in both places.
        /// </summary>
        public ReferenceWebScreen(IUndoDeserializer reader) : base(reader) {
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _httpSecurity);
            reader.Read(out _image);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
            reader.Read(out _inputParameters);
            // An undo record can carry a null sequence. Replacing it with an empty sequence keeps
            // the invariant that InputParameters can be enumerated without a null check.
            if (_inputParameters == null) {
                _inputParameters = Collections.EmptySequence<ReferenceSerializableInputParameter>();
            }
        }

        /// <summary>
        /// Explicit IScreenSignature members map the signature view onto this object's own
        /// properties. Icon returns the raw Image bytes.
        /// </summary>
        string BridaNia.Model.UI.IScreenSignature.CreatedBy { get { return CreatedBy; } }
        string BridaNia.Model.UI.IScreenSignature.Description { get { return Description; } }
        byte[] BridaNia.Model.UI.IScreenSignature.Icon { get { return this.Image; } }
        string BridaNia.Model.UI.IScreenSignature.LastMergedBy { get { return LastMergedBy; } }
        DateTime BridaNia.Model.UI.IScreenSignature.LastMergedDate { get { return LastMergedDate; } }
        string BridaNia.Model.UI.IScreenSignature.LastModifiedBy { get { return LastModifiedBy; } }
        DateTime BridaNia.Model.UI.IScreenSignature.LastModifiedDate { get { return LastModifiedDate; } }
        /// <summary>
        /// The signature's Name setter goes through SetName, so normalisation and change recording
        /// apply here as well.
        /// </summary>
        string BridaNia.Model.UI.IScreenSignature.Name {
            get { return Name; }
            set { SetName(value); }
        }
        /// <summary>
        /// OfType silently skips any parameter that does not implement IInputParameterSignature, so
        /// the count can be lower than InputParameters.Count.
        /// </summary>
        IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.UI.IScreenSignature.InputParameters {
            get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); }
        }
        /// <summary>
        /// Converts between the two HTTPSecurityWithCertificatesAndInheritance enum types by their
        /// underlying numeric value, not by member name.
        /// </summary>
        BridaNia.Model.Enumerations.HTTPSecurityWithCertificatesAndInheritance BridaNia.Model.UI.Web.IWebScreenSignature.HTTPSecurity {
            get { return (BridaNia.Model.Enumerations.HTTPSecurityWithCertificatesAndInheritance)HTTPSecurity; }
        }

        public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }

        /// <summary>
        /// Strings are normalised first, and the name-clash check runs only for the default
        /// SetReason. The comparison uses the adjusted value, so setting the same name twice does
        /// nothing the second time: no lock, no undo record and no notification.
        /// </summary>
        private void SetName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // NameClash can return a different name than the one requested when it conflicts with
            // another object. Merge passes SetReason.Merge, so that path applies the foreign name
            // without this adjustment unless Merge is the default.
            if (reason == default(SetReason)) {
                value = NameClash(this, value);
            }

            if (_name != value) {
                EnterWriteLock();
                try {
                    // The before-change callback gets the current Name and the new value before
                    // the field changes. The OwnerESpace flag can suppress it for the whole
                    // eSpace.
                    if (!OwnerESpace.SkipOnBeforeNameChange) {
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // CreateChangeField is given the getter and setter before the assignment, so
                    // it sees the old value still in the field.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Unlike the name, the description keeps line breaks and only has them normalised, so
        /// multi-line text survives. No clash handling applies.
        /// </summary>
        private void SetDescription(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            if (_description != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Enums compare by value, so assigning the current security level is a no-op with no
        /// notification.
        /// </summary>
        private void SetHTTPSecurity(HTTPSecurityWithCertificatesAndInheritance value, SetReason reason) {
            if (_httpSecurity != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _httpSecurityGetter, _httpSecuritySetter, HTTPSecurityPropertyDescriptor.PropertyCSharpType);
                    _httpSecurity = value;
                    OnPropertyUpdate(HTTPSecurityPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Arrays compare by reference. Assigning a new array with identical bytes still counts as
        /// a change, records undo and resets the cached icon through InnerOnPropertyUpdate.
        /// </summary>
        private void SetImage(byte[] value, SetReason reason) {
            if (_image != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    OnPropertyUpdate(ImagePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// The by-fields use the same single-line normalisation as the name, but skip the clash
        /// check.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        private void SetLastModifiedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// DateTime equality compares ticks only. Two values with equal ticks but a different Kind
        /// count as equal, and no change is recorded.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            if (_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        private void SetLastMergedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Uses ObjectKey's != operator, which is reference inequality unless ObjectKey overloads
        /// it.
        /// </summary>
        private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason) {
            if (_originalKey != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        private void SetOriginalName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_originalName != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Guid compares by value. Both hash setters skip recording when the same hash is written
        /// again.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason) {
            if (_fullSignatureHash != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason) {
            if (_compatibilitySignatureHash != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only here. All writes go through SetName, which the descriptor, the signature
        /// interface and the merge path also use.
        /// </summary>
        public sealed override string Name { get { return _name; } }

        public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }

        public string Description {
            get { return _description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }
        public HTTPSecurityWithCertificatesAndInheritance HTTPSecurity {
            get { return _httpSecurity; }
            set { SetHTTPSecurity(value, SetReason.PropertyChanged); }
        }
        public byte[] Image {
            get { return _image; }
            set { SetImage(value, SetReason.PropertyChanged); }
        }
        public string CreatedBy {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }
        public string LastModifiedBy {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }
        public DateTime LastModifiedDate {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }
        public string LastMergedBy {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }
        public DateTime LastMergedDate {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }
        public BridaNia.ObjectKeys.ObjectKey OriginalKey {
            get { return _originalKey; }
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }
        public string OriginalName {
            get { return _originalName; }
            set { SetOriginalName(value, SetReason.PropertyChanged); }
        }
        public Guid FullSignatureHash {
            get { return _fullSignatureHash; }
            set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
        }
        public Guid CompatibilitySignatureHash {
            get { return _compatibilitySignatureHash; }
            set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The object itself is read-only, yet the user may still delete it as a whole.
        /// </summary>
        public override bool CanBeUserDeleted { get { return true; } }
        public override bool IsReadOnly { get { return true; } }

        /// <summary>
        /// Kind.IsAllowedInKind admits only a ReferenceWebFlow parent kind, and this cast relies on
        /// that.
        /// </summary>
        public ReferenceWebFlow Parent { get { return (ReferenceWebFlow)GetParent(); } }

        /// <summary>
        /// Passes both the typed parent and this screen, so the action can dispatch on the concrete
        /// parent and child pair.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute<ReferenceWebScreen>(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Computed once per instance and stored. Descriptors added to base.Properties after the
        /// first read would not appear here.
        /// </summary>
        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = CollectionsExtensions.Concat(base.Properties, ownPropertyDescriptors).ToArray();
                }
                return properties;
            }
        }
        /// <summary>
        /// A linear scan of the 13 own descriptors by exact, case-sensitive name comes first. An
        /// own descriptor therefore shadows any base descriptor with the same name, and unknown
        /// names go to the base lookup.
        /// </summary>
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            foreach (var descriptor in ownPropertyDescriptors) {
                if (name == descriptor.Name) {
                    return descriptor;
                }
            }
            return base.GetPropertyByName(name);
        }
        /// <summary>
        /// Besides the base checks, it reports descriptions longer than 2000 characters and a
        /// missing OriginalKey.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        PropertyDescriptors.PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor { get { return ImagePropertyDescriptor; } }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            return GetCollectionsForChildType(typeof(Type));
        }
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            return GetCollectionsForChildType(typeof(Type));
        }
        /// <summary>
        /// For a listed type it yields the input parameters collection and stops. For any other
        /// type it yields nothing and calls the eSpace element-selector type check.
        /// </summary>
        private static IEnumerable<CollectionMetadata> GetCollectionsForChildType(System.Type childType) {
            if (inputParametersChildTypes.Contains(childType)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // Because this is an iterator, this check runs only when the result is enumerated, not
            // when the method is called.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(childType);
        }

        /// <summary>
        /// The private setter records undo but raises no notification. Callers such as AddChild
        /// raise the collection update themselves.
        /// </summary>
        public ISSSequence<ReferenceSerializableInputParameter> InputParameters {
            get { return _inputParameters; }
            private set {
                if (_inputParameters != value) {
                    Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                    _inputParameters = value;
                }
            }
        }

        /// <summary>
        /// Reorders this object's parameters to match the foreign object's order, unless merge
        /// skips the collection. ChildMoved is raised only when MergeOrderWith reports that the
        /// order changed.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            ReferenceWebScreen other = (ReferenceWebScreen)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(other.InputParameters)) {
                // This ChildMoved notification reaches InnerOnAfterCollectionUpdate, which rebinds
                // expressions that refer to this screen, since their arguments are matched against
                // the new parameter order.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return InputParametersCollectionMetadata;
            }
        }
        /// <summary>
        /// The input parameters collection accepts only the reference serializable input-parameter
        /// kind, and only when that kind itself allows this screen as its parent. Other collections
        /// are left to the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == CollectionIndex.InputParameters) {
                return childKind == AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        /// <summary>
        /// Returns the live field, not a copy, for the input parameters index. The
        /// skipUnloadedObjects flag is only passed on to the base for other indices.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if (collectionIndex == CollectionIndex.InputParameters) {
                return _inputParameters;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        /// <summary>
        /// Prepares the input parameters sequence before children are read. The debug checks expect
        /// the placeholder to still be read-only, or, with the feature flag on, to possibly hold
        /// system objects already.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if (collectionIndex == CollectionIndex.InputParameters) {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                } else {
                    DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                }
                // Common case: nothing is preloaded, so the placeholder is swapped for a fresh
                // sequence sized for the number of children the loader announced.
                if (Collections.IsEmpty<ReferenceSerializableInputParameter>(_inputParameters)) {
                    _inputParameters = Collections.CreateSSSequence<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                    return;
                }
                // Anything already present must be system-structure parameters. They are copied
                // first into a sequence sized capacity plus their count. For example, 2 system
                // parameters and 3 announced children give room for 5, with the system ones at
                // positions 0 and 1.
                DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                ISSSequence<ReferenceSerializableInputParameter> systemParameters = _inputParameters;
                _inputParameters = Collections.CreateSSSequence<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + systemParameters.Count);
                _inputParameters.AddAll(systemParameters);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        /// <summary>
        /// Reads through InputParameters, so the empty placeholder and an initialised but empty
        /// sequence both count as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if (collectionIndex == CollectionIndex.InputParameters) {
                return Collections.IsEmpty<ReferenceSerializableInputParameter>(InputParameters);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// The initial sequence is read-only, as the load path asserts, so it goes through
        /// Collections.Initialize before Add. Both steps run inside the scope-cache change wrapper,
        /// and Add's result is asserted to be true.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.AddChild(ReferenceSerializableInputParameter child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                InputParameters = Collections.Initialize<ReferenceSerializableInputParameter>(InputParameters, this, InputParametersCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<ReferenceSerializableInputParameter>)InputParameters).Add(child));
            });
            // Notifications come after the change wrapper has finished: first the per-child hook,
            // then the collection update with ChildCreated.
            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        /// <summary>
        /// The index is taken before removal, so OnAfterChildRemoved receives the position the
        /// child had. The order is the reverse of AddChild: the collection update comes first, then
        /// the per-child hook.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.RemoveChild(ReferenceSerializableInputParameter child) {
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<ReferenceSerializableInputParameter>)InputParameters).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<ReferenceSerializableInputParameter>)InputParameters).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        /// <summary>
        /// A change inside a parameter is raised as a ChildUpdated update on this screen's
        /// collection, passing on the original metadata, owner and change-tracking flag.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.OnChildUpdate(ReferenceSerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        /// <summary>
        /// This object has a single child collection, so the child argument is not consulted.
        /// </summary>
        CollectionMetadata IParent<ReferenceSerializableInputParameter>.GetChildCollectionMetadata(ReferenceSerializableInputParameter child) {
            return InputParametersCollectionMetadata;
        }
        ISSCollection<ReferenceSerializableInputParameter> IParent<ReferenceSerializableInputParameter>.GetChildCollection(ReferenceSerializableInputParameter child) {
            return InputParameters;
        }
        /// <summary>
        /// Maps the input-parameter kind to its collection. Any other kind is resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind == AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance) {
                return InputParametersCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// This is the enum's default member, which the HTTPSecurity descriptor reports as its
        /// default value.
        /// </summary>
        public HTTPSecurityWithCertificatesAndInheritance HTTPSecurityDefaultValue {
            get { return default(HTTPSecurityWithCertificatesAndInheritance); }
        }

        private void InitializeDefaultValues() {
            if (HTTPSecurity == default(HTTPSecurityWithCertificatesAndInheritance)) {
                HTTPSecurity = HTTPSecurityDefaultValue;
            }
        }

        /// <summary>
        /// Writes each field only when the writer asks for it. The write order matches the undo
        /// constructor's read order. The HTTPSecurity enum is boxed as Enum so the writer gets its
        /// type.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(HTTPSecurityPropertyMetadata)) {
                writer.Write((Enum)_httpSecurity);
            }
            if (writer.ShouldSerialize(ImagePropertyMetadata)) {
                writer.Write(_image);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) {
                writer.Write(_originalKey);
            }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) {
                writer.Write(_originalName);
            }
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) {
                writer.Write(_fullSignatureHash);
            }
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) {
                writer.Write(_compatibilitySignatureHash);
            }
            if (writer.ShouldSerialize(InputParametersCollectionMetadata)) {
                writer.Write<ReferenceSerializableInputParameter>(InputParameters);
            }
        }
        /// <summary>
        /// Loads the simple attributes. Image is absent because it is stored as an element
        /// (LoadPropertyElements), and OriginalKey is absent because it is read earlier in
        /// LoadCriticalPropertyAttributes.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _httpSecurity = loader.GetEnum<HTTPSecurityWithCertificatesAndInheritance>(HTTPSecurityPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }
        /// <summary>
        /// The original key is loaded in this separate critical pass rather than with the other
        /// attributes.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }
        /// <summary>
        /// Mirrors LoadPropertyAttributes. Each attribute is saved only when the saver allows it
        /// for this object, and Image is left out because SavePropertyElements writes it.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, HTTPSecurityPropertyMetadata)) {
                saver.AddAttribute(HTTPSecurityPropertyMetadata, (Enum)_httpSecurity);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) {
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) {
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            }
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) {
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            }
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) {
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
            }
        }
        /// <summary>
        /// The icon bytes travel as a binary element rather than an attribute.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader) {
            base.LoadPropertyElements(loader);
            _image = loader.GetElementBinary(ImagePropertyMetadata);
        }
        public override void SavePropertyElements(IXmlSerializer saver) {
            base.SavePropertyElements(saver);
            if (saver.ShouldSave(this, ImagePropertyMetadata)) {
                saver.AddElement(ImagePropertyMetadata, _image);
            }
        }
        /// <summary>
        /// Children are loaded only when the loader opts into the input parameters collection. They
        /// arrive through IParent.AddChild, after InitializeCollectionDuringLoad has sized the
        /// sequence.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(InputParametersCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            }
        }
        /// <summary>
        /// Passes the current count so the saver knows the number of children it is writing, and
        /// InitializeCollectionDuringLoad gets the matching capacity when the file is read back.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, InputParametersCollectionMetadata)) {
                saver.SaveChildren<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
            }
        }

        /// <summary>
        /// Cast, unlike OfType, does not drop elements: every parameter is expected to be an
        /// IInputParameter.
        /// </summary>
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters {
            get { return InputParameters.Cast<IInputParameter>(); }
        }
        /// <summary>
        /// IsReadOnly is overridden to true and the class is sealed, so this is always false, and
        /// AllowImportOf is never evaluated.
        /// </summary>
        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter {
            get {
                return !IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance, tagName => null);
            }
        }
        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind {
            get { return AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance; }
        }
        /// <summary>
        /// Parameters cannot be added through this interface; every call throws
        /// InvalidOperationException.
        /// </summary>
        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) {
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }

        /// <summary>
        /// The screen is unavailable exactly when this list is non-null and non-empty. Null and an
        /// empty list both mean it is available.
        /// </summary>
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        public bool Unavailable {
            get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); }
        }

        /// <summary>
        /// This top-level reference element is never hidden when referenced indirectly.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced { get { return false; } }

        /// <summary>
        /// Expressions that refer to this screen are rebound only after a parameter move.
        /// Additions, deletions and updates do not trigger it here.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            if (collection == InputParametersCollectionMetadata && reason == UpdateReason.ChildMoved) {
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            }
        }

        /// <summary>
        /// After a merge, raises an update for each own property the merge reports as set. The
        /// input parameters collection is not covered here; MergeSequencesOrder handles its order.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(DescriptionPropertyMetadata)) {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if (wasSet(HTTPSecurityPropertyMetadata)) {
                OnPropertyUpdate(HTTPSecurityPropertyMetadata);
            }
            if (wasSet(ImagePropertyMetadata)) {
                OnPropertyUpdate(ImagePropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata)) {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata)) {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata)) {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata)) {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata)) {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(OriginalKeyPropertyMetadata)) {
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            if (wasSet(OriginalNamePropertyMetadata)) {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if (wasSet(FullSignatureHashPropertyMetadata)) {
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            }
            if (wasSet(CompatibilitySignatureHashPropertyMetadata)) {
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            }
        }
        /// <summary>
        /// For each of the 13 properties, it either records the property as skipped or copies the
        /// foreign value through the matching Set method with SetReason.Merge. Equal values
        /// therefore cause no undo record and no notification.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            ReferenceWebScreen other = (ReferenceWebScreen)Match.ForeignObject;
            if (Match.SkipProperty(NamePropertyMetadata)) {
                skippedProperties.Add(NamePropertyMetadata);
            } else {
                // Merge reuses SetName's normalisation and lock. Whether the clash check runs
                // depends on Merge not being the default reason.
                this.SetName(other.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                skippedProperties.Add(DescriptionPropertyMetadata);
            } else {
                this.SetDescription(other.Description, SetReason.Merge);
            }
            if (Match.SkipProperty(HTTPSecurityPropertyMetadata)) {
                skippedProperties.Add(HTTPSecurityPropertyMetadata);
            } else {
                this.SetHTTPSecurity(other.HTTPSecurity, SetReason.Merge);
            }
            if (Match.SkipProperty(ImagePropertyMetadata)) {
                skippedProperties.Add(ImagePropertyMetadata);
            } else {
                this.SetImage(other.Image, SetReason.Merge);
            }
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            } else {
                this.SetCreatedBy(other.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            } else {
                this.SetLastModifiedBy(other.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            } else {
                this.SetLastModifiedDate(other.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            } else {
                this.SetLastMergedBy(other.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            } else {
                this.SetLastMergedDate(other.LastMergedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalKeyPropertyMetadata)) {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            } else {
                this.SetOriginalKey(other.OriginalKey, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalNamePropertyMetadata)) {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            } else {
                this.SetOriginalName(other.OriginalName, SetReason.Merge);
            }
            if (Match.SkipProperty(FullSignatureHashPropertyMetadata)) {
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            } else {
                this.SetFullSignatureHash(other.FullSignatureHash, SetReason.Merge);
            }
            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata)) {
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            } else {
                this.SetCompatibilitySignatureHash(other.CompatibilitySignatureHash, SetReason.Merge);
            }
        }

        /// <summary>
        /// Each call creates a new entry with the given parent and context; nothing is cached here.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new ReferenceWebScreenScopeEntry(parent, context, this);
        }
        /// <summary>
        /// Supplies the cache whose AddEntries exposes the input parameters.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ReferenceWebScreenScopeCache(this);
        }

        /// <summary>
        /// After an import, this reference element's own state is refreshed from the additional
        /// data before the base refresh runs.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (reason == RefreshReason.ImportedObject)
            {
                this.RefreshStateAfterImport(additionalDataGetter);
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        /// <summary>
        /// A name is required, which matches Kind declaring Name among its properties and SetName
        /// normalising every value.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional { get { return false; } }
        PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
            get { return DescriptionPropertyMetadata; }
        }
        /// <summary>
        /// The complete description is just Description; nothing is appended.
        /// </summary>
        string IObjectWithDescription.CompleteDescription {
            get { return Description; }
        }

        /// <summary>
        /// Built lazily and shared statically by all instances. It lists the 13 descriptors and
        /// then a wrapper that exposes the input parameters collection as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor> {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        HTTPSecurityPropertyDescriptor,
                        ImagePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                    };
                }
                return specificProperties;
            }
        }
        /// <summary>
        /// The lock on the type object serialises the first build, so concurrent readers get one
        /// list. inheritedProperties is empty here, so the result is the specific properties
        /// reordered by CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(ReferenceWebScreen)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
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
        /// Runs the base invalidation first, then flags two kinds of dependants whose validity
        /// depends on this screen's compilation interface.
        /// </summary>
        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

            // verify whole handler if its Screen Handler changed
            this.ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => o.InvalidateSelfVerifyCache());
            // invalidate whole go to destination node if its destination changed
            this.ReferersOfType<AbstractGoToDestinationNode>().Where(e => e.GetDestination() == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
        }
        /// <summary>
        /// Reads as not hidden; any attempt to set it throws InvalidOperationException.
        /// </summary>
        public bool Hidden { get { return false; } set { throw new InvalidOperationException(); } }

        /// <summary>
        /// The name shown to a referer is computed by the shared screen-flow helper, which takes
        /// both this screen and the referring object.
        /// </summary>
        public override string GetNameUsedInReference(AbstractObject referer) {
            return AbstractScreenFlow.GetNameUsedInReference(this, referer);
        }
        public override string GetDisplayNameUsedInReference(AbstractObject referer) {
            return AbstractScreenFlow.GetDisplayNameUsedInReference((IReferedByName)this, referer);
        }
        /// <summary>
        /// Always reported as a frequent destination.
        /// </summary>
        public bool IsFrequentDestination { get { return true; } }

        /// <summary>
        /// Computed from the kind icon and the Image bytes, then kept in the icon field. A later
        /// read reuses the cached value until Image changes.
        /// </summary>
        public override Icon Icon {
            get {
                return this.GetEffectiveIcon(base.Icon, ref icon);
            }
        }
        /// <summary>
        /// Clears the icon cache only for Image updates, so the next Icon read rebuilds it from the
        /// new bytes.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
            base.InnerOnPropertyUpdate(metadata);

            if (metadata == ImagePropertyMetadata) {
                icon = Icon.Empty;
            }
        }
        /// <summary>
        /// Applies the base ordering first, then repositions the OriginalName descriptor relative
        /// to Name through MoveAfter.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) {
            base.CustomizePropertiesOrder(properties);

            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }
        /// <summary>
        /// A reference screen carries no widgets, so this sequence is always empty.
        /// </summary>
        IEnumerable<IWidget> IWebScreen.AllWidgets {
            get {
                return Enumerable.Empty<IWidget>();
            }
        }
    }
}
