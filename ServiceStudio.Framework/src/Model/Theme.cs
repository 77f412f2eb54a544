/*
 * Defines the Theme model element: its Kind, two conversions to reference kinds, scope helpers,
 * and the instance itself. The instance holds two single-slot style sheet children, a ThemeValues
 * collection, a Metadata sequence, two flow references and authorship fields. Each public setter
 * goes through a private Set method that takes the write lock, records an undo change using static
 * field delegates, updates referers and raises OnPropertyUpdate. A reference that breaks keeps its
 * name in a PreviousValue, which is registered in the owning ESpace; Rebind, import or merge
 * refresh, validation and XML save all read that name. Themes built with a parent run OnAfterInit,
 * which creates both style sheets and copies defaults from the ESpace's default theme; themes
 * created by the loader, merge or undo deserializer skip it.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using BridaNia.RuntimeCommon;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Presenter;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
    using GridType = BridaNia.Model.Implementation.Enumerations.GridType;
    using ModelFeature = BridaNia.MetaModel.ModelFeatures.ModelFeature;
    using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
    using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
    /// <summary>
    /// Represents a Theme in Service Studio.
    /// </summary>
    public sealed partial class Theme : AbstractTheme, BridaNia.Model.UI.ITheme, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IThemeSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.ITheme, BridaNia.Model.UI.IThemeSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Web.IWebTheme, BridaNia.Model.UI.Web.IWebThemeSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebTheme, BridaNia.Model.UI.Web.IWebThemeSignature>, ITopLevelReferenceableElement, IUserVisibleReferenceableElement, IReferenceableElement, IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithWritableName, IObjectWithDescription, IDownloadAndOpenTarget, IObjectWithChangeTracking, IReferer, IObjectWithWebStyleSheet, IObjectWithInvisibleWebStyleSheet, IParent<AbstractMetadata>, IParent<InvisibleWebStyleSheet>, IParent<ThemeValues>, IParent<WebStyleSheet>
    {
        /// <summary>
        /// Reentrancy flag for the grid block of RefreshState. It is true only while that block
        /// recomputes grid values, and the finally block there resets it, so a nested refresh
        /// started by those assignments returns at once.
        /// </summary>
        internal bool settingGridProperties;
        /// <summary>
        /// Starts as the shared empty read-only collection. AddChild swaps in a writable collection
        /// on the first child, and InitializeCollectionDuringLoad swaps in a sized one before
        /// loading, so the field is never null.
        /// </summary>
        private ISSCollection<ThemeValues> _themeValues = Collections.EmptyCollection<ThemeValues>();
        /// <summary>
        /// Same rule as the theme values, but as an ordered sequence: AddChild appends at the end,
        /// and RemoveChild passes the removed position on to OnAfterChildRemoved.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// The flow this theme refers to for error handling. Whenever SetErrorHandlingFlow stores a
        /// non-null flow, it registers this theme as a referer of that flow and unlinks the flow it
        /// replaced.
        /// </summary>
        private Flows.WebFlow _errorHandlingFlow;
        /// <summary>
        /// The remembered name of a lost error handling flow. SetErrorHandlingFlow clears it
        /// whenever it stores a non-null flow, and it is registered in the owning ESpace so that a
        /// rename can call Rebind.
        /// </summary>
        private PreviousValue _previousErrorHandlingFlowValue;
        /// <summary>
        /// The OnException handler reference. It follows the same referer and PreviousValue rules
        /// as the error handling flow, through SetOnExceptionHandler.
        /// </summary>
        private Flows.ServerFlowExceptionHandlingFlow _onExceptionHandler;
        /// <summary>
        /// Remembered name of a lost OnException handler. RefreshState may drop it when the ESpace
        /// does not use the theme error handler.
        /// </summary>
        private PreviousValue _previousOnExceptionHandlerValue;
        /// <summary>
        /// The authorship strings are passed through StringUtils.FixEmptyStringAndRemoveNewLines by
        /// their setters before being compared and stored. The loader and the undo deserializer
        /// assign them directly instead.
        /// </summary>
        private string _createdBy;
        private string _lastModifiedBy;
        /// <summary>
        /// The two DateTime fields are compared with DateTime inequality in their setters, so
        /// assigning an equal value leaves no undo record and raises no update.
        /// </summary>
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// The Public flag. InnerVerify uses it to require public images, web blocks, handler and
        /// base theme, and RefreshState invalidates referring themes when it changes.
        /// </summary>
        private bool _public;
        /// <summary>
        /// A single child slot, not a collection. The IParent&lt;WebStyleSheet&gt; AddChild checks
        /// that the slot is empty, and TryGetChildCollection wraps it in a sequence when a
        /// collection view is needed.
        /// </summary>
        private WebStyleSheet _styleSheet;
        /// <summary>
        /// A second single child slot, with the same rules as the visible style sheet.
        /// SetInvisibleStyleSheet and ComputeInvisibleStyleSheet write into the child held here.
        /// </summary>
        private InvisibleWebStyleSheet _invisibleStyleSheet;
        /// <summary>
        /// These getters read the raw fields. Operations.CreateChangeField gets them with the
        /// matching setters, so applying an undo record writes only the field and does not re-run
        /// the referer, PreviousValue or ESpace registration logic of the Set methods.
        /// </summary>
        private static readonly Func<Theme, Flows.WebFlow> _errorHandlingFlowGetter;
        private static readonly Func<Theme, PreviousValue> _previousErrorHandlingFlowValueGetter;
        private static readonly Func<Theme, Flows.ServerFlowExceptionHandlingFlow> _onExceptionHandlerGetter;
        private static readonly Func<Theme, PreviousValue> _previousOnExceptionHandlerValueGetter;
        private static readonly Func<Theme, string> _createdByGetter;
        private static readonly Func<Theme, string> _lastModifiedByGetter;
        private static readonly Func<Theme, DateTime> _lastModifiedDateGetter;
        private static readonly Func<Theme, string> _lastMergedByGetter;
        private static readonly Func<Theme, DateTime> _lastMergedDateGetter;
        private static readonly Func<Theme, bool> _publicGetter;
        private static readonly Func<Theme, WebStyleSheet> _styleSheetGetter;
        private static readonly Func<Theme, InvisibleWebStyleSheet> _invisibleStyleSheetGetter;
        private static readonly Func<Theme, ISSCollection<ThemeValues>> _themeValuesGetter;
        private static readonly Func<Theme, ISSSequence<AbstractMetadata>> _metadataGetter;
        /// <summary>
        /// Raw field setters paired with the getters above. They take no lock and raise no event;
        /// the Set methods and the child-slot properties own those steps.
        /// </summary>
        private static readonly Action<Theme, Flows.WebFlow> _errorHandlingFlowSetter;
        private static readonly Action<Theme, PreviousValue> _previousErrorHandlingFlowValueSetter;
        private static readonly Action<Theme, Flows.ServerFlowExceptionHandlingFlow> _onExceptionHandlerSetter;
        private static readonly Action<Theme, PreviousValue> _previousOnExceptionHandlerValueSetter;
        private static readonly Action<Theme, string> _createdBySetter;
        private static readonly Action<Theme, string> _lastModifiedBySetter;
        private static readonly Action<Theme, DateTime> _lastModifiedDateSetter;
        private static readonly Action<Theme, string> _lastMergedBySetter;
        private static readonly Action<Theme, DateTime> _lastMergedDateSetter;
        private static readonly Action<Theme, bool> _publicSetter;
        private static readonly Action<Theme, WebStyleSheet> _styleSheetSetter;
        private static readonly Action<Theme, InvisibleWebStyleSheet> _invisibleStyleSheetSetter;
        private static readonly Action<Theme, ISSCollection<ThemeValues>> _themeValuesSetter;
        private static readonly Action<Theme, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// One PropertyMetadata per property, created once in the static constructor. The same
        /// instances are passed to ShouldSerialize, ShouldSave, SkipProperty, wasSet and
        /// OnPropertyUpdate, so a property is recognised by these objects rather than by its name.
        /// </summary>
        public static readonly PropertyMetadata ErrorHandlingFlowPropertyMetadata;
        public static readonly PropertyMetadata PreviousErrorHandlingFlowValuePropertyMetadata;
        public static readonly PropertyMetadata OnExceptionHandlerPropertyMetadata;
        public static readonly PropertyMetadata PreviousOnExceptionHandlerValuePropertyMetadata;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata PublicPropertyMetadata;
        /// <summary>
        /// One CollectionMetadata per child collection. ChildCollections,
        /// GetChildCollectionMetadataForKind, the IParent members and the serializers all look
        /// collections up through these four.
        /// </summary>
        public static readonly CollectionMetadata StyleSheetCollectionMetadata;
        public static readonly CollectionMetadata InvisibleStyleSheetCollectionMetadata;
        public static readonly CollectionMetadata ThemeValuesCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// The descriptors used by the property lists, GetPropertyByName, validation and verify
        /// messages. Unlike the field delegates, they are built on delegates that call the public
        /// properties, so a write through a descriptor runs the full Set logic.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<Theme, Flows.WebFlow> ErrorHandlingFlowPropertyDescriptor;
        public static readonly PreviousValuePropertyDescriptor<Theme> PreviousErrorHandlingFlowValuePropertyDescriptor;
        public static readonly ThemeOnExceptionHandlerPropertyDescriptor OnExceptionHandlerPropertyDescriptor;
        public static readonly PreviousValuePropertyDescriptor<Theme> PreviousOnExceptionHandlerValuePropertyDescriptor;
        public static readonly StringPropertyDescriptor<Theme> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<Theme> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<Theme> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<Theme> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<Theme> LastMergedDatePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<Theme> PublicPropertyDescriptor;
        /// <summary>
        /// Per-instance cache for the Properties getter; it is filled on first read and reused
        /// afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared across all instances and built on first use by SpecificPropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Shared list of the descriptors taken from the base theme; PropertyCollection builds it
        /// once under the type lock.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared combined list of inherited and specific descriptors after
        /// CustomizePropertiesOrder has run; it is built once and then returned to every caller.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Kind descriptor for Theme: names, creation routes, where a theme may be nested, and the
        /// static property and child lists used by metadata-driven code.
        /// </summary>
        public sealed class Kind : AbstractThemeKind<Theme.Kind>
        {
            public override string TagName
            {
                get
                {
                    return "Theme";
                }
            }
            public override string DisplayName
            {
                get
                {
                    return "Theme";
                }
            }
            /// <summary>
            /// Loader creation goes through the private key-only constructor. That one does not run
            /// OnAfterInit, so no style sheets or base-theme defaults are made here; the loaded
            /// data supplies them, and InnerRefreshState adds missing style sheets after import or
            /// merge.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Theme(key);
            }
            /// <summary>
            /// Merge creation also uses the key-only constructor, so the merged instance starts
            /// with empty collections and takes its properties from MergeRegularProperties.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Theme(key);
            }
            /// <summary>
            /// Determines if a model element of this type can be directly nested inside the element corresponding to the
            /// <paramref name="parentKind" /> parameter's kind.
            /// </summary>
            /// <param name="parentKind">
            /// Kind of model element into which we want to determine if a model element of this kind can be directly
            /// nested into
            /// </param>
            /// <returns>
            /// Returns true if a model element of this type can be directly nested inside the element corresponding to the
            /// <paramref name="parentKind" /> parameter's kind and false if it cannot.
            /// </returns>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // A Theme can only be placed directly inside an ESpace, and it must also pass the
                // base check.
                return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractObjectKind<ESpace.Kind>.Instance);
            }
            
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                #pragma warning disable 612
                // If the base import cannot create the reference, the referer's top-level
                // reference is tried as a fallback.
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
                #pragma warning restore 612
            }
            /// <summary>
            /// The base additional data is set first, then the top-level referenceable extension
            /// adds its own. The cast holds because Theme implements ITopLevelReferenceableElement.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ImportExtensions.SetAdditionalData((ITopLevelReferenceableElement)self, additionalDataSetter, forReference);
            }
            /// <summary>
            /// RuntimeKind and the flags below are sealed here, so no further kind can change how a
            /// theme is treated at runtime or as a compilation and software unit.
            /// </summary>
            public sealed override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
            {
                get
                {
                    return BridaNia.MetaModel.Enumerations.RuntimeKind.Theme;
                }
            }
            /// <summary>
            /// A theme counts as its own compilation unit.
            /// </summary>
            public sealed override bool IsCompilationUnit
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// A theme also counts as a software unit, classed as Themes by SoftwareUnitClass
            /// below.
            /// </summary>
            public sealed override bool IsSoftwareUnit
            {
                get
                {
                    return true;
                }
            }
            public sealed override string DocName
            {
                get
                {
                    return "Theme";
                }
            }
            /// <summary>
            /// Requests a summary entry for this kind in the generated documentation.
            /// </summary>
            public sealed override bool DocSummary
            {
                get
                {
                    return true;
                }
            }
            public sealed override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.Themes;
                }
            }
            /// <summary>
            /// Static list of descriptor and metadata pairs for the kind. Inherited theme
            /// properties come first, then Public, the two flow references and the authorship
            /// fields. The two PreviousValue descriptors are not in this list, although the
            /// instance Properties getter includes them.
            /// </summary>
            public sealed override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MobilePropertyDescriptor, MobilePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BaseThemePropertyDescriptor, BaseThemePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseGridPropertyDescriptor, UseGridPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GridColumnsPropertyDescriptor, GridColumnsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ColumnWidthPropertyDescriptor, ColumnWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GutterWidthPropertyDescriptor, GutterWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GridWidthPropertyDescriptor, GridWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GutterPercentagePropertyDescriptor, GutterPercentagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MinWidthPropertyDescriptor, MinWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxWidthPropertyDescriptor, MaxWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NormalPageLayoutPropertyDescriptor, NormalPageLayoutPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InfoBalloonPageLayoutPropertyDescriptor, InfoBalloonPageLayoutPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PopupEditorPageLayoutPropertyDescriptor, PopupEditorPageLayoutPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EmailLayoutPropertyDescriptor, EmailLayoutPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HeaderWebBlockPropertyDescriptor, HeaderWebBlockPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MenuWebBlockPropertyDescriptor, MenuWebBlockPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FooterWebBlockPropertyDescriptor, FooterWebBlockPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TrueImagePropertyDescriptor, TrueImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FalseImagePropertyDescriptor, FalseImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InfoBalloonImagePropertyDescriptor, InfoBalloonImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ErrorHandlingFlowPropertyDescriptor, ErrorHandlingFlowPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OnExceptionHandlerPropertyDescriptor, OnExceptionHandlerPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }
            /// <summary>
            /// Themes declare no runtime properties, so an empty sequence is returned instead of
            /// null.
            /// </summary>
            public sealed override IEnumerable<Triplet<string, bool,string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string,bool,string>>();
                }
            }
            /// <summary>
            /// The four child collections of the kind, in the order style sheet, invisible style
            /// sheet, theme values, metadata. The instance-level ChildCollections adds
            /// TextResources in front of these.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return Theme.StyleSheetCollectionMetadata;
                    yield return Theme.InvisibleStyleSheetCollectionMetadata;
                    yield return Theme.ThemeValuesCollectionMetadata;
                    yield return Theme.MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// The theme goes into the referer's owning ESpace through the ESpace constructor,
            /// which runs OnAfterInit, so it gets both style sheets and the defaults copied from
            /// the default theme.
            /// </summary>
            public sealed override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
            {
                // The theme is created without a name. Naming is left to the caller.
                return new Theme(referer.OwnerESpace, null);
            }
        }

        /// <summary>
        /// Conversion that turns a Theme into a ReferenceTheme; the source and target are the
        /// singleton kinds of the two classes.
        /// </summary>
        public sealed class FromThemeToReferenceThemeConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<Theme.FromThemeToReferenceThemeConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get
                {
                    return AbstractThemeKind<Theme.Kind>.Instance;
                }
            }
            public override AbstractObjectKind TargetKind
            {
                get
                {
                    return AbstractThemeKind<ReferenceTheme.Kind>.Instance;
                }
            }
        }

        /// <summary>
        /// Conversion to the generic Reference kind. PerceivedTargetKind reports ReferenceTheme, so
        /// the result is presented as a reference theme even though its actual kind is Reference.
        /// </summary>
        public sealed class FromThemeToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<Theme.FromThemeToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get
                {
                    return AbstractThemeKind<Theme.Kind>.Instance;
                }
            }
            public override AbstractObjectKind TargetKind
            {
                get
                {
                    return AbstractObjectKind<Reference.Kind>.Instance;
                }
            }
            public override AbstractObjectKind PerceivedTargetKind
            {
                get
                {
                    return AbstractThemeKind<ReferenceTheme.Kind>.Instance;
                }
            }
        }

        /// <summary>
        /// Scope cache for a theme. AddEntries adds no entries beyond what the base adds.
        /// </summary>
        private class ThemeScopeCache : AbstractThemeScopeCache
        {
            /// <summary>
            /// Typed view of the base owner field; the cast holds because the only constructor
            /// takes a Theme.
            /// </summary>
            private Theme Owner
            {
                get
                {
                    return (Theme)owner;
                }
            }
            public ThemeScopeCache(Theme owner) : base(owner)
            {
            }
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for a theme, created by AsScopeEntry with the parent entry and the context
        /// object.
        /// </summary>
        private class ThemeScopeEntry : AbstractThemeScopeEntry
        {
            /// <summary>
            /// Typed view of OwnerObject; the constructor receives the Theme that becomes the
            /// owner.
            /// </summary>
            private Theme Owner
            {
                get
                {
                    return (Theme)OwnerObject;
                }
            }
            public ThemeScopeEntry(ScopeEntry parent, AbstractObject context, Theme owner) : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// The order matters: field delegates and metadata come first, then the property-level
        /// delegates and descriptors. PreviousErrorHandlingFlowValuePropertyDescriptor takes
        /// ErrorHandlingFlowPropertyDescriptor as an argument, so the main descriptor must already
        /// exist when the previous-value one is built, and the same holds for the OnException pair.
        /// </summary>
        static Theme()
        {
            _errorHandlingFlowGetter = (Theme obj) => {
                return obj._errorHandlingFlow;
            };
            _errorHandlingFlowSetter = (Theme obj, Flows.WebFlow val) => {
                obj._errorHandlingFlow = val;
            };
            _previousErrorHandlingFlowValueGetter = (Theme obj) => {
                return obj._previousErrorHandlingFlowValue;
            };
            _previousErrorHandlingFlowValueSetter = (Theme obj, PreviousValue val) => {
                obj._previousErrorHandlingFlowValue = val;
            };
            _onExceptionHandlerGetter = (Theme obj) => {
                return obj._onExceptionHandler;
            };
            _onExceptionHandlerSetter = (Theme obj, Flows.ServerFlowExceptionHandlingFlow val) => {
                obj._onExceptionHandler = val;
            };
            _previousOnExceptionHandlerValueGetter = (Theme obj) => {
                return obj._previousOnExceptionHandlerValue;
            };
            _previousOnExceptionHandlerValueSetter = (Theme obj, PreviousValue val) => {
                obj._previousOnExceptionHandlerValue = val;
            };
            _createdByGetter = (Theme obj) => {
                return obj._createdBy;
            };
            _createdBySetter = (Theme obj, string val) => {
                obj._createdBy = val;
            };
            _lastModifiedByGetter = (Theme obj) => {
                return obj._lastModifiedBy;
            };
            _lastModifiedBySetter = (Theme obj, string val) => {
                obj._lastModifiedBy = val;
            };
            _lastModifiedDateGetter = (Theme obj) => {
                return obj._lastModifiedDate;
            };
            _lastModifiedDateSetter = (Theme obj, DateTime val) => {
                obj._lastModifiedDate = val;
            };
            _lastMergedByGetter = (Theme obj) => {
                return obj._lastMergedBy;
            };
            _lastMergedBySetter = (Theme obj, string val) => {
                obj._lastMergedBy = val;
            };
            _lastMergedDateGetter = (Theme obj) => {
                return obj._lastMergedDate;
            };
            _lastMergedDateSetter = (Theme obj, DateTime val) => {
                obj._lastMergedDate = val;
            };
            _publicGetter = (Theme obj) => {
                return obj._public;
            };
            _publicSetter = (Theme obj, bool val) => {
                obj._public = val;
            };
            // The metadata constructors take long positional argument lists; a new property must
            // follow the same positions. The first string is the name that the serializers and
            // merge use for the property.
            ErrorHandlingFlowPropertyMetadata = new PropertyMetadata("ErrorHandlingFlow", "ErrorHandlingFlow", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            PreviousErrorHandlingFlowValuePropertyMetadata = new PropertyMetadata("PreviousErrorHandlingFlowValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            OnExceptionHandlerPropertyMetadata = new PropertyMetadata("OnExceptionHandler", "OnExceptionHandler", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            PreviousOnExceptionHandlerValuePropertyMetadata = new PropertyMetadata("PreviousOnExceptionHandlerValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            _styleSheetGetter = (Theme obj) => {
                return obj._styleSheet;
            };
            _styleSheetSetter = (Theme obj, WebStyleSheet val) => {
                obj._styleSheet = val;
            };
            _invisibleStyleSheetGetter = (Theme obj) => {
                return obj._invisibleStyleSheet;
            };
            _invisibleStyleSheetSetter = (Theme obj, InvisibleWebStyleSheet val) => {
                obj._invisibleStyleSheet = val;
            };
            _themeValuesGetter = (Theme obj) => {
                return obj._themeValues;
            };
            _themeValuesSetter = (Theme obj, ISSCollection<ThemeValues> val) => {
                obj._themeValues = val;
            };
            _metadataGetter = (Theme obj) => {
                return obj._metadata;
            };
            _metadataSetter = (Theme obj, ISSSequence<AbstractMetadata> val) => {
                obj._metadata = val;
            };
            // Collection metadata for the two style sheet slots and the two collections. The last
            // type argument names the child kind that each collection holds.
            StyleSheetCollectionMetadata = new CollectionMetadata(CollectionIndex.StyleSheet, "StyleSheet", false, false, true, true, false, true, false, null, "Interface", false, typeof(WebStyleSheet.Kind), false, false, false, false, false, false, false, false, false, false);
            InvisibleStyleSheetCollectionMetadata = new CollectionMetadata(CollectionIndex.InvisibleStyleSheet, "InvisibleStyleSheet", false, false, true, true, false, false, false, null, "Interface", false, typeof(InvisibleWebStyleSheet.Kind), false, false, false, false, false, false, false, false, false, false);
            ThemeValuesCollectionMetadata = new CollectionMetadata(CollectionIndex.ThemeValues, null, false, false, false, false, false, false, false, null, "All", false, typeof(ThemeValues.Kind), false, false, false, false, false, false, false, false, false, false);
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            // These local delegates call the public properties, not the fields. The descriptors
            // built from them therefore run the lock, undo, referer and PreviousValue steps of
            // each Set method when the property grid or another descriptor user writes a value.
            Func<Theme, Flows.WebFlow> errorHandlingFlowGetter = (Theme obj) => {
                return obj.ErrorHandlingFlow;
            };
            Action<Theme, Flows.WebFlow> errorHandlingFlowSetter = (Theme obj, Flows.WebFlow val) => {
                obj.ErrorHandlingFlow = val;
            };
            Func<Theme, PreviousValue> previousErrorHandlingFlowValueGetter = (Theme obj) => {
                return obj.PreviousErrorHandlingFlowValue;
            };
            Action<Theme, PreviousValue> previousErrorHandlingFlowValueSetter = (Theme obj, PreviousValue val) => {
                obj.PreviousErrorHandlingFlowValue = val;
            };
            Func<Theme, Flows.ServerFlowExceptionHandlingFlow> onExceptionHandlerGetter = (Theme obj) => {
                return obj.OnExceptionHandler;
            };
            Action<Theme, Flows.ServerFlowExceptionHandlingFlow> onExceptionHandlerSetter = (Theme obj, Flows.ServerFlowExceptionHandlingFlow val) => {
                obj.OnExceptionHandler = val;
            };
            Func<Theme, PreviousValue> previousOnExceptionHandlerValueGetter = (Theme obj) => {
                return obj.PreviousOnExceptionHandlerValue;
            };
            Action<Theme, PreviousValue> previousOnExceptionHandlerValueSetter = (Theme obj, PreviousValue val) => {
                obj.PreviousOnExceptionHandlerValue = val;
            };
            Func<Theme, string> createdByGetter = (Theme obj) => {
                return obj.CreatedBy;
            };
            Action<Theme, string> createdBySetter = (Theme obj, string val) => {
                obj.CreatedBy = val;
            };
            Func<Theme, string> lastModifiedByGetter = (Theme obj) => {
                return obj.LastModifiedBy;
            };
            Action<Theme, string> lastModifiedBySetter = (Theme obj, string val) => {
                obj.LastModifiedBy = val;
            };
            Func<Theme, DateTime> lastModifiedDateGetter = (Theme obj) => {
                return obj.LastModifiedDate;
            };
            Action<Theme, DateTime> lastModifiedDateSetter = (Theme obj, DateTime val) => {
                obj.LastModifiedDate = val;
            };
            Func<Theme, string> lastMergedByGetter = (Theme obj) => {
                return obj.LastMergedBy;
            };
            Action<Theme, string> lastMergedBySetter = (Theme obj, string val) => {
                obj.LastMergedBy = val;
            };
            Func<Theme, DateTime> lastMergedDateGetter = (Theme obj) => {
                return obj.LastMergedDate;
            };
            Action<Theme, DateTime> lastMergedDateSetter = (Theme obj, DateTime val) => {
                obj.LastMergedDate = val;
            };
            Func<Theme, bool> publicGetter = (Theme obj) => {
                return obj.Public;
            };
            Action<Theme, bool> publicSetter = (Theme obj, bool val) => {
                obj.Public = val;
            };
            // The error handling descriptor also receives the PreviousValue getter and setter, so
            // descriptor-level helpers such as GetValueByPreviousValue and
            // CoerceValueAndKeepPrevious can read and keep the remembered name. Its default-value
            // function returns null.
            ErrorHandlingFlowPropertyDescriptor = new ReferedByNamePropertyDescriptor<Theme, Flows.WebFlow>(new PropertyDescriptorInfo(PropertyType.ExternalObject, "ErrorHandlingFlow", "Exception Handling Flow", null, null, false, false, false, false, false, true, false, obj => null, null), o => ErrorHandlingFlowPropertyMetadata, errorHandlingFlowGetter, errorHandlingFlowSetter, previousErrorHandlingFlowValueGetter, previousErrorHandlingFlowValueSetter);
            // A previous-value descriptor is tied to the descriptor whose lost reference it
            // remembers; that is why this line comes after the error handling descriptor.
            PreviousErrorHandlingFlowValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Theme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousErrorHandlingFlowValue", "PreviousErrorHandlingFlowValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousErrorHandlingFlowValuePropertyMetadata, previousErrorHandlingFlowValueGetter, ErrorHandlingFlowPropertyDescriptor);
            // The OnException handler uses its own Theme-specific descriptor class but the same
            // six-part shape: info, metadata, value getter and setter, previous getter and setter.
            OnExceptionHandlerPropertyDescriptor = new ThemeOnExceptionHandlerPropertyDescriptor(new PropertyDescriptorInfo(PropertyType.ExternalObject, "OnExceptionHandler", "OnException Handler", null, null, false, false, false, true, true, true, false, obj => null, null), o => OnExceptionHandlerPropertyMetadata, onExceptionHandlerGetter, onExceptionHandlerSetter, previousOnExceptionHandlerValueGetter, previousOnExceptionHandlerValueSetter);
            PreviousOnExceptionHandlerValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Theme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousOnExceptionHandlerValue", "PreviousOnExceptionHandlerValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousOnExceptionHandlerValuePropertyMetadata, previousOnExceptionHandlerValueGetter, OnExceptionHandlerPropertyDescriptor);
            // The string descriptors default to null. The trailing false is passed to the
            // StringPropertyDescriptor constructor for each of the three authorship strings.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<Theme>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata, createdByGetter, createdBySetter, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Theme>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastModifiedByPropertyMetadata, lastModifiedByGetter, lastModifiedBySetter, false);
            // Date descriptors default to default(DateTime), which is the value a theme holds
            // until a date is loaded, merged or set.
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Theme>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastModifiedDatePropertyMetadata, lastModifiedDateGetter, lastModifiedDateSetter);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Theme>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata, lastMergedByGetter, lastMergedBySetter, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Theme>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastMergedDatePropertyMetadata, lastMergedDateGetter, lastMergedDateSetter);
            // Public defaults to false, so a new theme is private until the flag is set.
            PublicPropertyDescriptor = new BooleanPropertyDescriptor<Theme>(new PropertyDescriptorInfo(PropertyType.Boolean, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => false, null), o => PublicPropertyMetadata, publicGetter, publicSetter);
        }
        
        /// <summary>
        /// Creating constructor. It runs OnAfterInit inside the write lock, so the new style sheets
        /// and the values copied from the default theme become visible together.
        /// </summary>
        public Theme(IParent<Theme> parent, string name) : base(parent.AsAbstractObject, name)
        {
            _themeValues = Collections.EmptyCollection<ThemeValues>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The lock is taken before OnAfterInit and released in finally, so an exception during
            // initialisation still releases it.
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
        /// Creating constructor that also fixes the object key. Apart from the key, it follows the
        /// same steps as the name-only constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal Theme(IParent<Theme> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
        {
            _themeValues = Collections.EmptyCollection<ThemeValues>();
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
        /// Key-only constructor used by the Kind for loading and merging. It sets the collections
        /// to the shared empty ones and does nothing else, so the style sheets and properties come
        /// from the loaded or merged data.
        /// </summary>
        private Theme(ObjectKey key) : base(key)
        {
            _themeValues = Collections.EmptyCollection<ThemeValues>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        /// <summary>
        /// The values are read in the same order that Serialize writes them; changing one order
        /// without the other misreads every field after the change. A null collection is replaced
        /// by the shared empty one, so the code that follows never checks for null.
        /// </summary>
        public Theme(IUndoDeserializer reader) : base(reader)
        {
            _themeValues = Collections.EmptyCollection<ThemeValues>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Fields are read straight into storage, so no undo record, referer link or ESpace
            // registration is made while an undo snapshot is restored.
            reader.Read(out _errorHandlingFlow);
            reader.Read(out _previousErrorHandlingFlowValue);
            reader.Read(out _onExceptionHandler);
            reader.Read(out _previousOnExceptionHandlerValue);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _public);
            reader.Read(out _styleSheet);
            reader.Read(out _invisibleStyleSheet);
            // The reader can give a null collection here, so the replacement below runs after this
            // read.
            reader.Read(out _themeValues);
            if (_themeValues == null)
            {
                _themeValues = Collections.EmptyCollection<ThemeValues>();
            }
            reader.Read(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        /// <summary>
        /// The cast to IParent&lt;Theme&gt; chains to the name constructor, which runs OnAfterInit.
        /// </summary>
        public Theme(ESpace parent, string name): this((IParent<Theme>) parent, name) {}
        
        /// <summary>
        /// Extra code to execute inside the OnAfterInit method.
        /// </summary>
        private void ExtraOnAfterInit()        {
            // The base theme is the ESpace's default theme and may be null; with null, nothing
            // else is copied and the theme keeps its own defaults.
            BaseTheme = OwnerESpace.DefaultTheme;
            if (BaseTheme != null)
            {
                // Set the Image/Web Block properties based on the Base Theme
                foreach (PropertyDescriptor prop in this.Properties.Where(prop => ((prop.GetGroup(this) == "Web Blocks") || (prop.GetGroup(this) == "Images"))))
                {
                    // The value is read from the base theme with the same descriptor; for example,
                    // a header web block on the default theme becomes the header of the new theme.
                    prop.SetValue(this, prop.GetValue(BaseTheme));
                }
                // Mobile is copied from any AbstractTheme base, while the OnException handler
                // below is copied only when the base is a concrete Theme.
                Mobile = BaseTheme.Mobile;
                var isCastedToTheme = BaseTheme as Theme;
                if (isCastedToTheme != null)
                {
                    // Assigning through the property runs SetOnExceptionHandler, so this theme is
                    // added as a referer of the copied handler.
                    OnExceptionHandler = isCastedToTheme.OnExceptionHandler;
                }
            }
        }
        public override void OnAfterInit()
        {
			// The base initialisation runs first. The style sheets are created next, and
			// ExtraOnAfterInit runs after both.
			base.OnAfterInit();
			
            // Each style sheet registers itself with this theme through its constructor, so the
            // returned object is not kept.
            new WebStyleSheet(this);
            // The invisible style sheet is created after the visible one. ExtraOnAfterInit runs
            // only after both exist, because the property copies may trigger refresh code that
            // rebuilds the invisible style sheet when it is present.
            new InvisibleWebStyleSheet(this);
            ExtraOnAfterInit();
        }

        /// <summary>
        /// Returns the singleton kind for Theme; the override is sealed so the kind cannot be
        /// changed further.
        /// </summary>
        public sealed override AbstractThemeKind AbstractThemeKind
        {
            get
            {
                return AbstractThemeKind<Theme.Kind>.Instance;
            }
        }

        /// <summary>
        /// Assigns the error handling flow and keeps referer links, undo and the saved previous
        /// name consistent. The undo record is taken before the field changes, so undo restores the
        /// old flow. Setting the same instance again returns early and leaves no undo entry.
        /// </summary>
        private void SetErrorHandlingFlow(Flows.WebFlow value, SetReason reason)
        {
            // The comparison is by reference. Setting the flow that is already stored returns
            // here, before the lock is taken, with no undo entry and no event.
            if (_errorHandlingFlow != value)
            {
                // The write lock covers the field change, the referer updates and the
                // PreviousValue change together, so readers never see them half done.
                EnterWriteLock();
                try
                {
                    // The old flow is kept in a local because the field is overwritten below, and
                    // both the referer removal and the PreviousValue need the old object.
                    var previousFlow = _errorHandlingFlow;
                    // The undo record must be created before the assignment because it captures
                    // the current value through the getter.
                    Operations.CreateChangeField(this, _errorHandlingFlowGetter, _errorHandlingFlowSetter, ErrorHandlingFlowPropertyDescriptor.PropertyCSharpType);
                    _errorHandlingFlow = value;
                    // The new flow is linked before the old one is unlinked. If both are the same
                    // object, the early equality check has already returned.
                    if (_errorHandlingFlow != null)
                    {
                        _errorHandlingFlow.AddReferer(this);
                    }
                    if (previousFlow != null)
                    {
                        previousFlow.RemoveReferer(this);
                    }
                    // A null value keeps a PreviousValue only when the flow was lost through
                    // ReferenceReplaced on a live element. That PreviousValue lets a later object
                    // with the same name rebind here. A null set for any other reason, including
                    // Merge, leaves the previous value as it is.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            PreviousErrorHandlingFlowValue = new PreviousValue((IReferer)this, (IReferedByName)previousFlow);
                        }
                    }
                    else
                    {
                        // A real flow makes any remembered name out of date. Clearing it also
                        // unregisters the named reference in the owning ESpace.
                        PreviousErrorHandlingFlowValue = null;
                    }
                    // The update event is raised inside the lock, after the field, the referers
                    // and the PreviousValue have all changed.
                    OnPropertyUpdate(ErrorHandlingFlowPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Assigns the remembered name of a lost error handling flow. The old value is unregistered
        /// from the ESpace before the change and the new one is registered after it, so the ESpace
        /// holds only the current value.
        /// </summary>
        private void SetPreviousErrorHandlingFlowValue(PreviousValue value, SetReason reason)
        {
            // The comparison is by reference: passing the stored PreviousValue again returns here
            // with no undo entry and no registration change.
            if (_previousErrorHandlingFlowValue != value)
            {
                EnterWriteLock();
                try
                {
                    if (_previousErrorHandlingFlowValue != null)
                    {
                        // The old name is unregistered before it is replaced, so the ESpace never
                        // holds two names for this property at once.
                        OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousErrorHandlingFlowValue);
                    }
                    Operations.CreateChangeField(this, _previousErrorHandlingFlowValueGetter, _previousErrorHandlingFlowValueSetter, PreviousErrorHandlingFlowValuePropertyDescriptor.PropertyCSharpType);
                    _previousErrorHandlingFlowValue = value;
                    if (_previousErrorHandlingFlowValue != null)
                    {
                        OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousErrorHandlingFlowValue);
                    }
                    // The event follows the registration, so listeners see the new value already
                    // registered.
                    OnPropertyUpdate(PreviousErrorHandlingFlowValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Same rules as SetErrorHandlingFlow, applied to the OnException handler: undo first, link
        /// the new handler before unlinking the old one, and remember the name only on
        /// ReferenceReplaced.
        /// </summary>
        private void SetOnExceptionHandler(Flows.ServerFlowExceptionHandlingFlow value, SetReason reason)
        {
            // The comparison is by reference, as in SetErrorHandlingFlow: the same handler
            // instance returns here with nothing recorded.
            if (_onExceptionHandler != value)
            {
                EnterWriteLock();
                try
                {
                    // The old handler is captured before the assignment; it is needed for
                    // RemoveReferer and, on ReferenceReplaced, for the remembered name.
                    var previousHandler = _onExceptionHandler;
                    Operations.CreateChangeField(this, _onExceptionHandlerGetter, _onExceptionHandlerSetter, OnExceptionHandlerPropertyDescriptor.PropertyCSharpType);
                    _onExceptionHandler = value;
                    if (_onExceptionHandler != null)
                    {
                        _onExceptionHandler.AddReferer(this);
                    }
                    if (previousHandler != null)
                    {
                        previousHandler.RemoveReferer(this);
                    }
                    if (value == null)
                    {
                        // Outside ReferenceReplaced, or on a zombie theme, a null value leaves
                        // PreviousOnExceptionHandlerValue as it was.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            PreviousOnExceptionHandlerValue = new PreviousValue((IReferer)this, (IReferedByName)previousHandler);
                        }
                    }
                    else
                    {
                        // A real handler makes the remembered name out of date; the property
                        // setter also unregisters it from the ESpace.
                        PreviousOnExceptionHandlerValue = null;
                    }
                    // Raised last, inside the lock, once the field, the referers and the
                    // remembered name agree.
                    OnPropertyUpdate(OnExceptionHandlerPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Same rules as SetPreviousErrorHandlingFlowValue, applied to the OnException handler's
        /// remembered name.
        /// </summary>
        private void SetPreviousOnExceptionHandlerValue(PreviousValue value, SetReason reason)
        {
            if (_previousOnExceptionHandlerValue != value)
            {
                EnterWriteLock();
                try
                {
                    if (_previousOnExceptionHandlerValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousOnExceptionHandlerValue);
                    }
                    Operations.CreateChangeField(this, _previousOnExceptionHandlerValueGetter, _previousOnExceptionHandlerValueSetter, PreviousOnExceptionHandlerValuePropertyDescriptor.PropertyCSharpType);
                    _previousOnExceptionHandlerValue = value;
                    if (_previousOnExceptionHandlerValue != null)
                    {
                        OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousOnExceptionHandlerValue);
                    }
                    OnPropertyUpdate(PreviousOnExceptionHandlerValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// The value is normalised before the comparison. That way an input that normalises to the
        /// current value causes no undo entry and no update event.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // The normalised value is also what gets stored, so CreatedBy returns the normalised
            // string rather than the raw input.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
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
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            // Same normalise-then-compare rule as SetCreatedBy.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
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
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // DateTime inequality compares ticks only, so a value that differs only in
            // DateTimeKind counts as unchanged and is not stored.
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
        private void SetLastMergedBy(string value, SetReason reason)
        {
            // Same normalise-then-compare rule as the other authorship strings.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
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
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            // Same tick-based comparison as SetLastModifiedDate.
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
        private void SetPublic(bool value, SetReason reason)
        {
            // An equal flag returns here, so writing the same Public value produces no undo entry
            // and no RefreshState-driven invalidation.
            if (_public != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                    _public = value;
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Theme to where the exception error is delegated
        /// </summary>        
        public Flows.WebFlow ErrorHandlingFlow
        {
            get
            {
                return _errorHandlingFlow;
            }
            set
            {
                // Public writes use SetReason.PropertyChanged, so clearing the flow here never
                // creates a PreviousValue; only ReferenceReplaced does.
                SetErrorHandlingFlow(value, SetReason.PropertyChanged);
            }
        }
        
        public PreviousValue PreviousErrorHandlingFlowValue
        {
            get
            {
                return _previousErrorHandlingFlowValue;
            }
            // The setter is private, so only this class changes the remembered name, through its
            // setters, Rebind, merge and refresh.
            private set
            {
                SetPreviousErrorHandlingFlowValue(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Extended OnException handler
        /// </summary>        
        public Flows.ServerFlowExceptionHandlingFlow OnExceptionHandler
        {
            get
            {
                return _onExceptionHandler;
            }
            set
            {
                // The PropertyChanged reason means that clearing the handler by hand leaves no
                // remembered name behind.
                SetOnExceptionHandler(value, SetReason.PropertyChanged);
            }
        }
        
        public PreviousValue PreviousOnExceptionHandlerValue
        {
            get
            {
                return _previousOnExceptionHandlerValue;
            }
            // Private for the same reason as PreviousErrorHandlingFlowValue: only this class
            // changes it.
            private set
            {
                SetPreviousOnExceptionHandlerValue(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Records the original author of the element.
        /// </summary>        
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                // Routes through SetCreatedBy, so the stored value is the normalised one.
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Records the most recent author of this element.
        /// </summary>        
        public string LastModifiedBy
        {
            get
            {
                return _lastModifiedBy;
            }
            set
            {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Records the most recent date this element was saved.
        /// </summary>        
        public DateTime LastModifiedDate
        {
            get
            {
                return _lastModifiedDate;
            }
            set
            {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Records the user that merged this element.
        /// </summary>        
        public string LastMergedBy
        {
            get
            {
                return _lastMergedBy;
            }
            set
            {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Date of the merge that changed this element for the last time.
        /// </summary>        
        public DateTime LastMergedDate
        {
            get
            {
                return _lastMergedDate;
            }
            set
            {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Whether this theme is public.
        /// </summary>        
        public bool Public
        {
            get
            {
                return _public;
            }
            set
            {
                SetPublic(value, SetReason.PropertyChanged);
            }
        }
        /// <summary>
        /// Parent of a <see cref="Theme" />.
        /// </summary>
        public ESpace Parent
        {
            get
            {
                // The parent is read through GetParent and converted with As<ESpace>.
                return GetParent().As<ESpace>();
			}
        }
        /// <summary>
        /// Applies a parent dependent action to the target.
        /// </summary>
        /// <param name="action">Action.</param>
        
        public sealed override void Execute(ParentDependentAction action)
        {
            // The action receives the parent ESpace together with this theme.
            action.Execute(Parent, this);
        }
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the visitor's Theme overload is chosen at compile time.
            visitor.Visit(this);
        }
        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Same dispatch for the recursive visitor's enter step; its result decides how the
            // visit continues.
            return visitor.OnEnter(this);
        }
        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // The exit step pairs with CallOnEnterOfVisitor.
            visitor.OnExit(this);
        }
        
        /// <summary>
        /// The base list and the error-handling and authorship descriptors are joined once and
        /// cached per instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The joined list is materialised with ToArray, so later reads do not rerun Concat
                // over the base list.
                if (properties == null)
                {
                    // The base descriptors come first, then the ten Theme ones in the listed
                    // order, including the two PreviousValue descriptors that the Kind list omits.
                    properties = base.Properties.Concat(
                        new PropertyDescriptor[]
                        {
                            ErrorHandlingFlowPropertyDescriptor,
                            PreviousErrorHandlingFlowValuePropertyDescriptor,
                            OnExceptionHandlerPropertyDescriptor,
                            PreviousOnExceptionHandlerValuePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            PublicPropertyDescriptor
                        }
                    ).ToArray();
                }
                // Later reads return the cached array, so descriptors added to the base after the
                // first read would not appear here.
                return properties;
            }
        }
        /// <summary>
        /// Returns the <see cref="PropertyDescriptor" /> of the property with the specified name, or
        /// <code>null</code> if no property with the specified name was found.
        /// </summary>
        /// <param name="name">Name of the property whose descriptor is intended.</param>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Names are compared with string equality, which is ordinal and case-sensitive:
            // "Public" returns PublicPropertyDescriptor, while "public" falls through to the base
            // lookup.
            if (name == ErrorHandlingFlowPropertyDescriptor.Name)
            {
                return ErrorHandlingFlowPropertyDescriptor;
            }
            if (name == PreviousErrorHandlingFlowValuePropertyDescriptor.Name)
            {
                return PreviousErrorHandlingFlowValuePropertyDescriptor;
            }
            if (name == OnExceptionHandlerPropertyDescriptor.Name)
            {
                return OnExceptionHandlerPropertyDescriptor;
            }
            if (name == PreviousOnExceptionHandlerValuePropertyDescriptor.Name)
            {
                return PreviousOnExceptionHandlerValuePropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            if (name == PublicPropertyDescriptor.Name)
            {
                return PublicPropertyDescriptor;
            }
            // Any name that matches none of the ten Theme descriptors is looked up in the base.
            return base.GetPropertyByName(name);
        }
        
        /// <summary>
        /// Validates the properties without going deeper into the children and reports all the errors found.
        /// </summary>
        /// <param name="addMessage">Delegate to add messages.</param>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // Base validation runs first, so its messages come before the Theme ones.
            base.ValidateProperties(addMessage);
            // A remembered name with a visible property means the reference could not be resolved.
            // The flow must then be unset, and the error message shows the name used before.
            if ((PreviousErrorHandlingFlowValue != null) && PropertyIsUserVisible(ErrorHandlingFlowPropertyDescriptor))
            {
                // if there is PreviousErrorHandlingFlowValue it means that that is an InvalidReference
                DebugExtensions.MustNotBeSet(ErrorHandlingFlow);
                // The message shows the property's display name and the name used in the reference
                // before it broke.
                addMessage(new VerifyMessage(this, ErrorHandlingFlowPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, ErrorHandlingFlowPropertyDescriptor.GetDisplayName(this), PreviousErrorHandlingFlowValue.PreviousNameUsedInReference));
            }
            if ((PreviousOnExceptionHandlerValue != null) && PropertyIsUserVisible(OnExceptionHandlerPropertyDescriptor))
            {
                // if there is PreviousOnExceptionHandlerValue it means that that is an InvalidReference
                DebugExtensions.MustNotBeSet(OnExceptionHandler);
                // Same message shape for the OnException handler, with its own display name and
                // remembered name.
                addMessage(new VerifyMessage(this, OnExceptionHandlerPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, OnExceptionHandlerPropertyDescriptor.GetDisplayName(this), PreviousOnExceptionHandlerValue.PreviousNameUsedInReference));
            }
        }
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Each check is on the exact type argument. For example, WebStyleSheet yields only the
            // visible slot, AbstractStyleSheet yields both slots, and IIntermediateObject yields
            // all four collections.
            if (typeof(Type) == typeof(AbstractStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
            }
            else
            {
                // Any other type yields nothing and is passed to the ESpace element selector
                // check. Since this is an iterator, that check runs only when the result is
                // enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // The direct variant matches the method above except for IIntermediateObject, which
            // here yields both style sheets and Metadata but not ThemeValues.
            if (typeof(Type) == typeof(AbstractStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
            }
            else
            {
                // As above, this check runs only on enumeration, because the method is an
                // iterator.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        /// <summary>
        /// The private setter records undo but takes no lock and raises no event; the IParent
        /// AddChild and RemoveChild members wrap it and raise the collection updates.
        /// </summary>
        public WebStyleSheet StyleSheet
        {
            get{ return _styleSheet; }
            private set
            {
                if (_styleSheet != value)
                {
                    Operations.CreateChangeField(this,_styleSheetGetter,_styleSheetSetter);
                    _styleSheet = value;
                }
            }
        }
        /// <summary>
        /// Same rules as StyleSheet: undo is recorded here, and events come from the IParent
        /// members.
        /// </summary>
        public InvisibleWebStyleSheet InvisibleStyleSheet
        {
            get{ return _invisibleStyleSheet; }
            private set
            {
                if (_invisibleStyleSheet != value)
                {
                    Operations.CreateChangeField(this,_invisibleStyleSheetGetter,_invisibleStyleSheetSetter);
                    _invisibleStyleSheet = value;
                }
            }
        }
        /// <summary>
        /// Replaced through this setter when AddChild initialises a writable collection, so undo
        /// can put back the previous collection object.
        /// </summary>
        public ISSCollection<ThemeValues> ThemeValues
        {
            get{ return _themeValues; }
            private set
            {
                if (_themeValues != value)
                {
                    Operations.CreateChangeField(this,_themeValuesGetter,_themeValuesSetter);
                    _themeValues = value;
                }
            }
        }
        /// <summary>
        /// Replaced through this setter by the metadata AddChild when it initialises the sequence,
        /// with the same undo rule as ThemeValues.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get{ return _metadata; }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this,_metadataGetter,_metadataSetter);
                    _metadata = value;
                }
            }
        }
        T BridaNia.Model.UI.ITheme.CreateMetadata<T>(string name, string managedBy)
        {
            // The model factory creates the metadata with this theme as parent and name as given,
            // passing managedBy as the single extra constructor argument.
            return API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }
        
        /// <summary>
        /// The metadata order is merged from the foreign theme unless that collection is skipped. A
        /// move event is raised only when the order actually changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The foreign object of the match is cast to Theme; merge matches a theme only with a
            // theme.
            var foreignTheme = (Theme)Match.ForeignObject;
            if (MergeExtensions.SkipProperty(Match, CollectionIndex.Metadata) == false)
            {
                if (Metadata != null)
                {
                    // MergeOrderWith reports whether the order changed, so the ChildMoved event is
                    // raised only when it did.
                    if (Metadata.MergeOrderWith(foreignTheme.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }
        }
        void BridaNia.Model.UI.ITheme.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // The API culture enum is converted to a CultureInfo before it is passed to the
            // model's translation method.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }
        
        void BridaNia.Model.UI.ITheme.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            // Forwards the API call to CreateOrUpdateTranslationBehavior with the same id and
            // behavior.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        
        #region ISignature
        /// <summary>
        /// The signature members below forward to the class properties. Setters convert API values
        /// with ModelExtensions.TryCast, passing this theme, the value and the interface property's
        /// name.
        /// </summary>
        string BridaNia.Model.UI.IThemeSignature.CreatedBy
        {
            get
            {
                return CreatedBy;
            }
        }
        string BridaNia.Model.UI.IThemeSignature.LastMergedBy
        {
            get
            {
                return LastMergedBy;
            }
        }
        DateTime BridaNia.Model.UI.IThemeSignature.LastMergedDate
        {
            get
            {
                return LastMergedDate;
            }
        }
        string BridaNia.Model.UI.IThemeSignature.LastModifiedBy
        {
            get
            {
                return LastModifiedBy;
            }
        }
        DateTime BridaNia.Model.UI.IThemeSignature.LastModifiedDate
        {
            get
            {
                return LastModifiedDate;
            }
        }
        /// <summary>
        /// Reads return the model BaseTheme; writes cast the API value to AbstractTheme before
        /// assigning it.
        /// </summary>
        BridaNia.Model.UI.Web.IWebThemeSignature BridaNia.Model.UI.Web.IWebTheme.BaseTheme
        {
            get
            {
                return BaseTheme;
            }
            set
            {
                BaseTheme = API.V1.ModelExtensions.TryCast<AbstractTheme>(this, value, "BaseTheme");
            }
        }
        /// <summary>
        /// The API name Email maps to the model's EmailLayout; reads convert the block with
        /// As&lt;IWebBlockSignature&gt;.
        /// </summary>
        BridaNia.Model.UI.Web.IWebBlockSignature BridaNia.Model.UI.Web.IWebTheme.Email
        {
            get
            {
                return EmailLayout.As<BridaNia.Model.UI.Web.IWebBlockSignature>();
            }
            set
            {
                EmailLayout = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Email");
            }
        }
        /// <summary>
        /// The API name ExceptionHandlingFlow maps to ErrorHandlingFlow, so writes run
        /// SetErrorHandlingFlow with the PropertyChanged reason.
        /// </summary>
        BridaNia.Model.UI.Web.IWebFlow BridaNia.Model.UI.Web.IWebTheme.ExceptionHandlingFlow
        {
            get
            {
                return ErrorHandlingFlow;
            }
            set
            {
                ErrorHandlingFlow = API.V1.ModelExtensions.TryCast<Flows.WebFlow>(this, value, "ExceptionHandlingFlow");
            }
        }
        /// <summary>
        /// Images are cast to AbstractImage before assignment; the same holds for TrueImage and
        /// InfoBalloonImage.
        /// </summary>
        BridaNia.Model.UI.IImageSignature BridaNia.Model.UI.Web.IWebTheme.FalseImage
        {
            get
            {
                return FalseImage;
            }
            set
            {
                FalseImage = API.V1.ModelExtensions.TryCast<AbstractImage>(this, value, "FalseImage");
            }
        }
        /// <summary>
        /// The API's Footer maps to FooterWebBlock, cast to IServerWebBlock on write.
        /// </summary>
        BridaNia.Model.UI.Web.IWebBlockSignature BridaNia.Model.UI.Web.IWebTheme.Footer
        {
            get
            {
                return FooterWebBlock.As<BridaNia.Model.UI.Web.IWebBlockSignature>();
            }
            set
            {
                FooterWebBlock = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Footer");
            }
        }
        /// <summary>
        /// Header maps to HeaderWebBlock the same way.
        /// </summary>
        BridaNia.Model.UI.Web.IWebBlockSignature BridaNia.Model.UI.Web.IWebTheme.Header
        {
            get
            {
                return HeaderWebBlock.As<BridaNia.Model.UI.Web.IWebBlockSignature>();
            }
            set
            {
                HeaderWebBlock = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Header");
            }
        }
        /// <summary>
        /// The API's InfoBalloon is the model's InfoBalloonPageLayout.
        /// </summary>
        BridaNia.Model.UI.Web.IWebBlockSignature BridaNia.Model.UI.Web.IWebTheme.InfoBalloon
        {
            get
            {
                return InfoBalloonPageLayout.As<BridaNia.Model.UI.Web.IWebBlockSignature>();
            }
            set
            {
                InfoBalloonPageLayout = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "InfoBalloon");
            }
        }
        BridaNia.Model.UI.IImageSignature BridaNia.Model.UI.Web.IWebTheme.InfoBalloonImage
        {
            get
            {
                return InfoBalloonImage;
            }
            set
            {
                InfoBalloonImage = API.V1.ModelExtensions.TryCast<AbstractImage>(this, value, "InfoBalloonImage");
            }
        }
        /// <summary>
        /// The API's Layout is the model's NormalPageLayout, the layout that InnerVerify requires
        /// to have "Title" and "MainContent" placeholders.
        /// </summary>
        BridaNia.Model.UI.Web.IWebBlockSignature BridaNia.Model.UI.Web.IWebTheme.Layout
        {
            get
            {
                return NormalPageLayout.As<BridaNia.Model.UI.Web.IWebBlockSignature>();
            }
            set
            {
                NormalPageLayout = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Layout");
            }
        }
        /// <summary>
        /// Menu maps to MenuWebBlock; InnerVerify reports it unless it is a full menu.
        /// </summary>
        BridaNia.Model.UI.Web.IWebBlockSignature BridaNia.Model.UI.Web.IWebTheme.Menu
        {
            get
            {
                return MenuWebBlock.As<BridaNia.Model.UI.Web.IWebBlockSignature>();
            }
            set
            {
                MenuWebBlock = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Menu");
            }
        }
        /// <summary>
        /// Mobile passes straight through with no conversion.
        /// </summary>
        bool BridaNia.Model.UI.Web.IWebTheme.Mobile
        {
            get
            {
                return Mobile;
            }
            set
            {
                Mobile = value;
            }
        }
        /// <summary>
        /// Writes cast the API action to ServerFlowExceptionHandlingFlow and then run
        /// SetOnExceptionHandler.
        /// </summary>
        BridaNia.Model.UI.IOnExceptionAction BridaNia.Model.UI.Web.IWebTheme.OnExceptionHandler
        {
            get
            {
                return OnExceptionHandler;
            }
            set
            {
                OnExceptionHandler = API.V1.ModelExtensions.TryCast<Flows.ServerFlowExceptionHandlingFlow>(this, value, "OnExceptionHandler");
            }
        }
        /// <summary>
        /// The API's PopUpEditor is the model's PopupEditorPageLayout.
        /// </summary>
        BridaNia.Model.UI.Web.IWebBlockSignature BridaNia.Model.UI.Web.IWebTheme.PopUpEditor
        {
            get
            {
                return PopupEditorPageLayout.As<BridaNia.Model.UI.Web.IWebBlockSignature>();
            }
            set
            {
                PopupEditorPageLayout = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "PopUpEditor");
            }
        }
        BridaNia.Model.UI.IImageSignature BridaNia.Model.UI.Web.IWebTheme.TrueImage
        {
            get
            {
                return TrueImage;
            }
            set
            {
                TrueImage = API.V1.ModelExtensions.TryCast<AbstractImage>(this, value, "TrueImage");
            }
        }
        /// <summary>
        /// The read-only signature view exposes the same handler.
        /// </summary>
        BridaNia.Model.UI.IOnExceptionActionSignature BridaNia.Model.UI.Web.IWebThemeSignature.OnExceptionHandler
        {
            get
            {
                return OnExceptionHandler;
            }
        }
        
        /// <summary>
        /// Returns the CSS text of the visible style sheet, or null when that sheet has no CSS
        /// source.
        /// </summary>
        string BridaNia.Model.UI.IThemeSignature.StyleSheet
        {
            get
            {
                return StyleSheet.CssSource?.GetText();
            }
        }
        #endregion
        string BridaNia.Model.UI.ITheme.StyleSheet
        {
            get
            {
                // A style sheet without CSS source gives null, not an empty string.
                return StyleSheet.CssSource?.GetText();
            }
            set
            {
	            // The text goes into the existing style sheet child through SetCorrectCssSource;
	            // the child object itself is not replaced.
	            StyleSheet.SetCorrectCssSource(value);
            }
        }
    /// <summary>
    /// The single-line members below map API names to model names, for example Columns to
    /// GridColumns and GutterWidthPercentage to GutterPercentage.
    /// </summary>
    BridaNia.Model.UI.IThemeSignature BridaNia.Model.UI.ITheme.BaseTheme { get => BaseTheme; set => BaseTheme = API.V1.ModelExtensions.TryCast<AbstractTheme>(this, value, "BaseTheme"); }
    int BridaNia.Model.UI.ITheme.Columns { get => GridColumns; set => GridColumns = value; }
    int BridaNia.Model.UI.ITheme.ColumnWidth { get => ColumnWidth; set => ColumnWidth = value; }
    string BridaNia.Model.UI.ITheme.CreatedBy { get => CreatedBy; set => CreatedBy = value; }
    string BridaNia.Model.UI.ITheme.Description { get => Description; set => Description = value; }
    BridaNia.Model.IFolder BridaNia.Model.UI.ITheme.Folder { get => Folder.As<BridaNia.Model.IFolder>(); set => Folder = API.V1.ModelExtensions.TryCast<AbstractModelFolder>(this, value, "Folder"); }
    BridaNia.Model.UI.IBlockSignature BridaNia.Model.UI.ITheme.Footer { get => FooterWebBlock.As<BridaNia.Model.UI.IBlockSignature>(); set => FooterWebBlock = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Footer"); }
    /// <summary>
    /// The two GridType enums are converted by casting, so they must keep matching underlying
    /// values for each member.
    /// </summary>
    BridaNia.Model.Enumerations.GridType BridaNia.Model.UI.ITheme.GridType { get => (BridaNia.Model.Enumerations.GridType)UseGrid; set => UseGrid = (BridaNia.Model.Implementation.Enumerations.GridType)value; }
    int BridaNia.Model.UI.ITheme.GutterWidth { get => GutterWidth; set => GutterWidth = value; }
    int BridaNia.Model.UI.ITheme.GutterWidthPercentage { get => GutterPercentage; set => GutterPercentage = value; }
    BridaNia.Model.UI.IBlockSignature BridaNia.Model.UI.ITheme.Header { get => HeaderWebBlock.As<BridaNia.Model.UI.IBlockSignature>(); set => HeaderWebBlock = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Header"); }
    string BridaNia.Model.UI.ITheme.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
    DateTime BridaNia.Model.UI.ITheme.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }
    string BridaNia.Model.UI.ITheme.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }
    DateTime BridaNia.Model.UI.ITheme.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }
    BridaNia.Model.UI.IBlockSignature BridaNia.Model.UI.ITheme.Layout { get => NormalPageLayout.As<BridaNia.Model.UI.IBlockSignature>(); set => NormalPageLayout = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Layout"); }
    /// <summary>
    /// MaxWidth and MinWidth are nullable; RefreshState sets both to null whenever a grid type
    /// other than No is chosen.
    /// </summary>
    int? BridaNia.Model.UI.ITheme.MaxWidth { get => MaxWidth; set => MaxWidth = value; }
    BridaNia.Model.UI.IBlockSignature BridaNia.Model.UI.ITheme.Menu { get => MenuWebBlock.As<BridaNia.Model.UI.IBlockSignature>(); set => MenuWebBlock = API.V1.ModelExtensions.TryCast<Interfaces.IServerWebBlock>(this, value, "Menu"); }
    int? BridaNia.Model.UI.ITheme.MinWidth { get => MinWidth; set => MinWidth = value; }
    bool BridaNia.Model.UI.ITheme.Public { get => Public; set => Public = value; }
    IEnumerable<string> BridaNia.Model.UI.ITheme.TextResourcesIds { get => GetTextResourcesIds(); }
    /// <summary>
    /// A new wrapper is made on each read. It takes a getter lambda, so it reads the current
    /// Metadata sequence rather than a snapshot taken at this point.
    /// </summary>
    BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.ITheme.Metadata { get => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
    /// <summary>
    /// With no text resources, an empty sequence is returned instead of null.
    /// </summary>
    IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.ITheme.TextResources { get => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }

        /// <summary>
        /// TextResources comes from the base and is listed first, followed by the four Theme
        /// collections in the same order as the Kind's Children.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }
        /// <summary>
        /// A child kind is accepted only when it is the exact singleton kind for the collection and
        /// also passes its own IsAllowedIn check; Metadata accepts any kind derived from
        /// AbstractMetadataKind.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.StyleSheet:
                    return childKind == AbstractStyleSheetKind<WebStyleSheet.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.InvisibleStyleSheet:
                    return childKind == AbstractStyleSheetKind<InvisibleWebStyleSheet.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.ThemeValues:
                    return childKind == AbstractThemeValuesKind<ThemeValues.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        /// <summary>
        /// The single-child slots are returned wrapped in sequences built on each call;
        /// skipUnloadedObjects is passed on only to the base lookup.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.StyleSheet:
                    return Collections.ToSSSequence(_styleSheet);
                case CollectionIndex.InvisibleStyleSheet:
                    return Collections.ToSSSequence(_invisibleStyleSheet);
                case CollectionIndex.ThemeValues:
                    return _themeValues;
                case CollectionIndex.Metadata:
                    return _metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
        /// <summary>
        /// Prepares a collection for loading with room for the expected number of children. Any
        /// children already present must be system objects. They are copied into the new
        /// collection. For example, 5 expected children plus 2 existing ones gives a capacity of 7.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ThemeValues:
                {
                    // The feature flag chooses which assertion applies; under it, a collection
                    // that may hold system objects does not have to be read-only.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_themeValues.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_themeValues.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // An empty collection is simply replaced, so nothing needs to be copied.
                    if (Collections.IsEmpty(_themeValues))
                    {
                        _themeValues = Collections.CreateSSCollection<ThemeValues>(this, ThemeValuesCollectionMetadata, capacity);
                        return;
                    }
                    // Only system-structure children may exist before loading; anything else fails
                    // this assertion before the copy.
                    DebugExtensions.MustBeTrue(_themeValues.All(x => x.FromSystemStructure));
                    var loadedThemeValues = _themeValues;
                    _themeValues = Collections.CreateSSCollection<ThemeValues>(this, ThemeValuesCollectionMetadata, capacity + loadedThemeValues.Count);
                    ((C5.IExtensible<ThemeValues>)_themeValues).AddAll(loadedThemeValues);
                    return;
                }
                case CollectionIndex.Metadata:
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        return;
                    }
                    // Same check for metadata: existing entries must come from the system
                    // structure before they are copied.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    var loadedMetadata = _metadata;
                    // For example, capacity 3 and one existing system metadata entry give a new
                    // sequence sized for 4, with the existing entry kept first.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + loadedMetadata.Count);
                    ((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(loadedMetadata);
                    return;
                }
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    return;
            }
        }
        /// <summary>
        /// The single slots are empty when null, and the two collections use Collections.IsEmpty,
        /// so the shared empty collections count as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.StyleSheet:
                    return StyleSheet == null;
                case CollectionIndex.InvisibleStyleSheet:
                    return InvisibleStyleSheet == null;
                case CollectionIndex.ThemeValues:
                    return Collections.IsEmpty(this.ThemeValues);
                case CollectionIndex.Metadata:
                    return Collections.IsEmpty<AbstractMetadata>(this.Metadata);
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// The single style sheet slot must be empty when a child is added. A second WebStyleSheet
        /// fails this check.
        /// </summary>
        void IParent<WebStyleSheet>.AddChild(WebStyleSheet child, bool isLazyLoading)
        {
            // The slot is filled inside DoModelChangeAffectingScopeCaches. Then OnAfterChildAdded
            // runs, and the ChildCreated update is raised last, once the child is in place.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                DebugExtensions.MustNotBeSet(StyleSheet);
                StyleSheet = child;
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        /// <summary>
        /// A single slot has no position, so -1 is passed as the index. The ChildDeleted update is
        /// raised before OnAfterChildRemoved.
        /// </summary>
        void IParent<WebStyleSheet>.RemoveChild(WebStyleSheet child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // Removing from an empty slot fails this assertion before the slot is cleared.
                DebugExtensions.MustBeSet(StyleSheet);
                StyleSheet = null;
            });
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        /// <summary>
        /// A child update is passed on as a collection update with the original change metadata and
        /// owner, and then OnAfterChildUpdated runs.
        /// </summary>
        void IParent<WebStyleSheet>.OnChildUpdate(WebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<WebStyleSheet>.GetChildCollectionMetadata(WebStyleSheet child)
        {
            return StyleSheetCollectionMetadata;
        }
        /// <summary>
        /// Returns a one-element or empty sequence built from the slot, made on each call.
        /// </summary>
        ISSCollection<WebStyleSheet> IParent<WebStyleSheet>.GetChildCollection(WebStyleSheet child)
        {
            return Collections.ToSSSequence(StyleSheet);
        }

        /// <summary>
        /// Same single-slot rules as the visible style sheet, applied to the invisible one.
        /// </summary>
        void IParent<InvisibleWebStyleSheet>.AddChild(InvisibleWebStyleSheet child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                DebugExtensions.MustNotBeSet(InvisibleStyleSheet);
                InvisibleStyleSheet = child;
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        /// <summary>
        /// As with the visible sheet, -1 is passed because the slot has no position.
        /// </summary>
        void IParent<InvisibleWebStyleSheet>.RemoveChild(InvisibleWebStyleSheet child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                DebugExtensions.MustBeSet(InvisibleStyleSheet);
                InvisibleStyleSheet = null;
            });
            OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        void IParent<InvisibleWebStyleSheet>.OnChildUpdate(InvisibleWebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<InvisibleWebStyleSheet>.GetChildCollectionMetadata(InvisibleWebStyleSheet child)
        {
            return InvisibleStyleSheetCollectionMetadata;
        }
        ISSCollection<InvisibleWebStyleSheet> IParent<InvisibleWebStyleSheet>.GetChildCollection(InvisibleWebStyleSheet child)
        {
            return Collections.ToSSSequence(InvisibleStyleSheet);
        }

        void IParent<ThemeValues>.AddChild(ThemeValues child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Initialize replaces the shared empty read-only collection with a writable one on
                // the first add. The new collection goes through the setter, so undo can restore
                // the empty one.
                this.ThemeValues = Collections.Initialize(this.ThemeValues, this, ThemeValuesCollectionMetadata, null);
                // AndCheckResult checks that the collection's Add reported success for the child.
                DebugExtensions.AndCheckResult(((C5.ICollection<ThemeValues>)this.ThemeValues).Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        /// <summary>
        /// Theme values are unordered, so -1 is passed as the index.
        /// </summary>
        void IParent<ThemeValues>.RemoveChild(ThemeValues child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // The removal result is checked too; a child that is not in the collection fails
                // this check.
                DebugExtensions.AndCheckResult(((C5.ICollection<ThemeValues>)this.ThemeValues).Remove(child));
            });
            OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        void IParent<ThemeValues>.OnChildUpdate(ThemeValues child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<ThemeValues>.GetChildCollectionMetadata(ThemeValues child)
        {
            return ThemeValuesCollectionMetadata;
        }
        ISSCollection<ThemeValues> IParent<ThemeValues>.GetChildCollection(ThemeValues child)
        {
            return this.ThemeValues;
        }

        /// <summary>
        /// Add on the list appends, so metadata children keep the order in which they were added.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // As with ThemeValues, the first add swaps the shared empty sequence for a
                // writable one through the undo-recording setter.
                this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)this.Metadata).Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is read before removal because OnAfterChildRemoved needs the child's old
            // position. The unordered collections pass -1 instead.
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)this.Metadata).IndexOf(child));
            // RemoveAt uses the index read before the change, the same index then given to
            // OnAfterChildRemoved.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<AbstractMetadata>)this.Metadata).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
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
            return this.Metadata;
        }

        /// <summary>
        /// The kind is compared by identity with each singleton, with any AbstractMetadataKind
        /// going to Metadata; other kinds, such as text resources, go to the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractStyleSheetKind<WebStyleSheet.Kind>.Instance)
            {
                return StyleSheetCollectionMetadata;
            }
            if (kind == AbstractStyleSheetKind<InvisibleWebStyleSheet.Kind>.Instance)
            {
                return InvisibleStyleSheetCollectionMetadata;
            }
            if (kind == AbstractThemeValuesKind<ThemeValues.Kind>.Instance)
            {
                return ThemeValuesCollectionMetadata;
            }
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// The write order must match the read order in the IUndoDeserializer constructor. Each
        /// write is guarded by ShouldSerialize on the matching metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ErrorHandlingFlowPropertyMetadata))
            {
                // The cast picks the ISSSerializable overload, which writes the flow as a
                // serializable object.
                writer.Write((ISSSerializable)_errorHandlingFlow);
            }
            if (writer.ShouldSerialize(PreviousErrorHandlingFlowValuePropertyMetadata))
            {
                writer.Write(_previousErrorHandlingFlowValue);
            }
            if (writer.ShouldSerialize(OnExceptionHandlerPropertyMetadata))
            {
                writer.Write((ISSSerializable)_onExceptionHandler);
            }
            if (writer.ShouldSerialize(PreviousOnExceptionHandlerValuePropertyMetadata))
            {
                writer.Write(_previousOnExceptionHandlerValue);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(PublicPropertyMetadata))
            {
                writer.Write(_public);
            }
            if (writer.ShouldSerialize(StyleSheetCollectionMetadata))
            {
                // The style sheets are written as single objects; the two collections below use
                // the generic collection overload.
                writer.Write((ISSSerializable)StyleSheet);
            }
            if (writer.ShouldSerialize(InvisibleStyleSheetCollectionMetadata))
            {
                writer.Write((ISSSerializable)InvisibleStyleSheet);
            }
            if (writer.ShouldSerialize(ThemeValuesCollectionMetadata))
            {
                writer.Write<ThemeValues>(this.ThemeValues);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write<AbstractMetadata>(this.Metadata);
            }
        }
        /// <summary>
        /// Fields are assigned directly after the base attributes, so loading adds no undo record
        /// and raises no property update.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The loader resolves the reference itself, with this theme and the property metadata.
            _errorHandlingFlow = loader.LoadReference<Flows.WebFlow>(this, ErrorHandlingFlowPropertyMetadata);
            _previousErrorHandlingFlowValue = loader.GetPreviousValue(PreviousErrorHandlingFlowValuePropertyMetadata);
            _onExceptionHandler = loader.LoadReference<Flows.ServerFlowExceptionHandlingFlow>(this, OnExceptionHandlerPropertyMetadata);
            _previousOnExceptionHandlerValue = loader.GetPreviousValue(PreviousOnExceptionHandlerValuePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _public = loader.GetBoolean(PublicPropertyMetadata);
        }
        /// <summary>
        /// Base attributes are saved first. Each Theme attribute is then saved only when ShouldSave
        /// allows it for this theme.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, ErrorHandlingFlowPropertyMetadata))
            {
                // SaveReference also receives the previous-value metadata, so the reference and
                // its remembered name are written as a pair.
                saver.SaveReference(this, ErrorHandlingFlowPropertyMetadata, PreviousErrorHandlingFlowValuePropertyMetadata, _errorHandlingFlow);
            }
            // A remembered name is saved only while the reference is null. This matches the rule
            // that a set reference clears its PreviousValue.
            if (saver.ShouldSave(this, PreviousErrorHandlingFlowValuePropertyMetadata) && _previousErrorHandlingFlowValue != null && _errorHandlingFlow == null)
            {
                saver.AddAttribute(PreviousErrorHandlingFlowValuePropertyMetadata, _previousErrorHandlingFlowValue);
            }
            if (saver.ShouldSave(this, OnExceptionHandlerPropertyMetadata))
            {
                saver.SaveReference(this, OnExceptionHandlerPropertyMetadata, PreviousOnExceptionHandlerValuePropertyMetadata, _onExceptionHandler);
            }
            if (saver.ShouldSave(this, PreviousOnExceptionHandlerValuePropertyMetadata) && _previousOnExceptionHandlerValue != null && _onExceptionHandler == null)
            {
                saver.AddAttribute(PreviousOnExceptionHandlerValuePropertyMetadata, _previousOnExceptionHandlerValue);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if (saver.ShouldSave(this, PublicPropertyMetadata))
            {
                saver.AddAttribute(PublicPropertyMetadata, _public);
            }
        }
        /// <summary>
        /// Children are loaded in the same collection order as SaveChildren writes them, after the
        /// base children.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(StyleSheetCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.StyleSheet);
            }
            if (loader.ShouldLoad(InvisibleStyleSheetCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.InvisibleStyleSheet);
            }
            if (loader.ShouldLoad(ThemeValuesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ThemeValues);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }
        /// <summary>
        /// Base children are saved first, then the two style sheet slots, then the theme values and
        /// metadata.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, StyleSheetCollectionMetadata))
            {
                saver.SaveChild(this, StyleSheetCollectionMetadata, StyleSheet);
            }
            if (saver.ShouldSave(this, InvisibleStyleSheetCollectionMetadata))
            {
                saver.SaveChild(this, InvisibleStyleSheetCollectionMetadata, InvisibleStyleSheet);
            }
            if (saver.ShouldSave(this, ThemeValuesCollectionMetadata))
            {
                // Theme values are written sorted by Key, so the saved output does not depend on
                // the order they were added in. Metadata keeps its sequence order.
                saver.SaveChildren<ThemeValues>(this, ThemeValuesCollectionMetadata, this.ThemeValues.OrderBy(o => o.Key), this.ThemeValues.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                // Metadata is saved in sequence order, which is the order of adding unless a merge
                // reorders it.
                saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }
        /// <summary>
        /// Replaces references with ReferenceReplaced. A replacement of the wrong type becomes
        /// null, and the old name is remembered for rebinding.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            // The base replacement runs first. Each reference is checked on its own, so one
            // replacement can affect both the flow and the handler when they are the same object.
            base.ReplaceReferences(previousObject, newObject);
            if (_errorHandlingFlow != null && previousObject == _errorHandlingFlow)
            {
                // For example, if the replacement is not a WebFlow, the as-cast yields null, and
                // the setter stores a PreviousValue holding the old flow's name.
                var newFlow = newObject as Flows.WebFlow;
                SetErrorHandlingFlow(newFlow, SetReason.ReferenceReplaced);
            }
            if (_onExceptionHandler != null && previousObject == _onExceptionHandler)
            {
                var newHandler = newObject as Flows.ServerFlowExceptionHandlingFlow;
                SetOnExceptionHandler(newHandler, SetReason.ReferenceReplaced);
            }
        }
        /// <summary>
        /// Clears a reference to an object that is being removed. The fields are set directly, so
        /// no undo record, referer update or PreviousValue is produced.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            // Base cleanup runs first, then each reference that points at the removed object is
            // cleared.
            base.CleanupReferences(previousObject);
            if (_errorHandlingFlow != null && previousObject == _errorHandlingFlow)
            {
                _errorHandlingFlow = null;
            }
            if (_onExceptionHandler != null && previousObject == _onExceptionHandler)
            {
                _onExceptionHandler = null;
            }
        }
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // The base referred objects come first, followed by the flow and the handler when
                // set; the iterator builds the sequence only as it is read.
                foreach (AbstractObject referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }
                if (_errorHandlingFlow != null)
                {
                    yield return _errorHandlingFlow;
                }
                if (_onExceptionHandler != null)
                {
                    yield return _onExceptionHandler;
                }
            }
        }
        /// <summary>
        /// Tries to restore a broken reference when an object is renamed to the name remembered in
        /// a PreviousValue. Names are compared case-insensitively. An object of the wrong type, or
        /// one that fails the name-used-in-reference, validity or rebind check, makes the result
        /// false without changing anything. Each property is checked on its own, so one renamed
        /// object can restore both references.
        /// </summary>
        protected override bool Rebind(IReferedByName renamedObj)
        {
            // The base result is the starting value; any Theme check below that matches by name
            // but fails sets it to false.
            bool result = base.Rebind(renamedObj);
            // Both names come from the renamed object: its plain name for the first match, and the
            // name it would have in a reference from this theme for the stricter check.
            string nameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            string name = ((IObject)renamedObj).AsAbstractObject.Name;
            // For example, PreviousName "OnError" matches a flow renamed to "onerror", because the
            // comparison ignores case.
            if (PreviousErrorHandlingFlowValue != null && StringUtils.EqualsIgnoreCase(name, PreviousErrorHandlingFlowValue.PreviousName))
            {
                var flow = renamedObj as Flows.WebFlow;
                if (flow == null)
                {
                    // A matching name on an object of another type still fails the rebind and
                    // leaves the remembered name in place.
                    result = false;
                }
                else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousErrorHandlingFlowValue.PreviousNameUsedInReference) && ErrorHandlingFlowPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ErrorHandlingFlowPropertyDescriptor, renamedObj))
                {
                    // Assigning through the property runs SetErrorHandlingFlow, which links this
                    // theme as a referer of the flow.
                    ErrorHandlingFlow = flow;
                    PreviousErrorHandlingFlowValue = null;
                }
                else
                {
                    result = false;
                }
            }
            if (PreviousOnExceptionHandlerValue != null && StringUtils.EqualsIgnoreCase(name, PreviousOnExceptionHandlerValue.PreviousName))
            {
                // Same steps for the OnException handler, checked independently of the flow above.
                var handler = renamedObj as Flows.ServerFlowExceptionHandlingFlow;
                if (handler == null)
                {
                    result = false;
                }
                else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousOnExceptionHandlerValue.PreviousNameUsedInReference) && OnExceptionHandlerPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(OnExceptionHandlerPropertyDescriptor, renamedObj))
                {
                    // Assigning through the property links the handler and runs the normal setter
                    // steps.
                    OnExceptionHandler = handler;
                    PreviousOnExceptionHandlerValue = null;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// The remembered names of broken references are added to the base names.
        /// </summary>
        protected override IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                // The names of both broken references are added after the base names, error
                // handling first.
                return base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
            }
        }
        private IEnumerable<string> InnerUnboundReferencesNames
        {
            get
            {
                // Only the remembered PreviousName is given, not the name used in the reference.
                if (PreviousErrorHandlingFlowValue != null)
                {
                    yield return PreviousErrorHandlingFlowValue.PreviousName;
                }
                if (PreviousOnExceptionHandlerValue != null)
                {
                    yield return PreviousOnExceptionHandlerValue.PreviousName;
                }
            }
        }
        public bool HiddenWhenIndirectlyReferenced
        {
            get
            {
                // A theme stays visible when it is referenced only indirectly.
                return false;
            }
        }
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After a merge, each property flagged by wasSet raises its own update. The base
            // properties come first.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(ErrorHandlingFlowPropertyMetadata))
            {
                OnPropertyUpdate(ErrorHandlingFlowPropertyMetadata);
            }
            if (wasSet(PreviousErrorHandlingFlowValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousErrorHandlingFlowValuePropertyMetadata);
            }
            if (wasSet(OnExceptionHandlerPropertyMetadata))
            {
                OnPropertyUpdate(OnExceptionHandlerPropertyMetadata);
            }
            if (wasSet(PreviousOnExceptionHandlerValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousOnExceptionHandlerValuePropertyMetadata);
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
            if (wasSet(PublicPropertyMetadata))
            {
                OnPropertyUpdate(PublicPropertyMetadata);
            }
        }
        /// <summary>
        /// Previous values are merged before the references. A merged non-null reference then
        /// clears its PreviousValue in the setter, and does not have that change overwritten
        /// afterwards.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The foreign object of the match is read as a Theme for every property merged below.
            var foreignTheme = (Theme)Match.ForeignObject;
            // A skipped property is added to skippedProperties, so the caller knows it was not
            // merged.
            if (MergeExtensions.SkipProperty(Match, PreviousErrorHandlingFlowValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousErrorHandlingFlowValuePropertyMetadata);
            }
            else
            {
                // SetReason.Merge is passed, and the previous-value setter registers the new name
                // in this theme's ESpace.
                SetPreviousErrorHandlingFlowValue(foreignTheme.PreviousErrorHandlingFlowValue, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, PreviousOnExceptionHandlerValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousOnExceptionHandlerValuePropertyMetadata);
            }
            else
            {
                SetPreviousOnExceptionHandlerValue(foreignTheme.PreviousOnExceptionHandlerValue, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, ErrorHandlingFlowPropertyMetadata))
            {
                skippedProperties.Add(ErrorHandlingFlowPropertyMetadata);
            }
            else
            {
                var foreignFlow = foreignTheme.ErrorHandlingFlow;
                // A foreign flow is mapped to its local match. A match that is a zombie counts as
                // missing.
                var localFlow = foreignFlow == null ? null : (Flows.WebFlow)MatchTree.ForeignToLocal(foreignFlow);
                // For example, if the foreign flow's local match exists but is a zombie, it is
                // treated as missing, and the foreign flow's name is kept in the PreviousValue.
                if (localFlow != null && localFlow.IsZombie)
                {
                    localFlow = null;
                }
                // The Merge reason does not create a PreviousValue in the setter, so the foreign
                // name is kept here explicitly when the reference cannot be resolved locally.
                if (localFlow == null && foreignFlow != null)
                {
                    // This goes through the property setter, so the new name is registered in the
                    // ESpace before the reference setter runs.
                    PreviousErrorHandlingFlowValue = new PreviousValue((IReferer)this, (IReferedByName)foreignFlow);
                }
                // A non-null local flow clears the PreviousValue just set in SetErrorHandlingFlow;
                // a null one keeps it, because Merge does not touch it.
                SetErrorHandlingFlow(localFlow, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, OnExceptionHandlerPropertyMetadata))
            {
                skippedProperties.Add(OnExceptionHandlerPropertyMetadata);
            }
            else
            {
                var foreignHandler = foreignTheme.OnExceptionHandler;
                // The foreign handler is mapped to its local match in the same way as the flow.
                var localHandler = foreignHandler == null ? null : (Flows.ServerFlowExceptionHandlingFlow)MatchTree.ForeignToLocal(foreignHandler);
                if (localHandler != null && localHandler.IsZombie)
                {
                    localHandler = null;
                }
                if (localHandler == null && foreignHandler != null)
                {
                    // Kept before the setter runs, for the same reason as the error handling flow.
                    PreviousOnExceptionHandlerValue = new PreviousValue((IReferer)this, (IReferedByName)foreignHandler);
                }
                SetOnExceptionHandler(localHandler, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                // Authorship values are merged through their Set methods, so the strings are
                // normalised and each change is recorded for undo.
                SetCreatedBy(foreignTheme.CreatedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreignTheme.LastModifiedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreignTheme.LastModifiedDate, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreignTheme.LastMergedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreignTheme.LastMergedDate, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, PublicPropertyMetadata))
            {
                skippedProperties.Add(PublicPropertyMetadata);
            }
            else
            {
                // Public is merged last; RefreshState then invalidates referring themes if wasSet
                // reports it.
                SetPublic(foreignTheme.Public, SetReason.Merge);
            }
        }
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // A new scope entry is created on each call, tied to the parent entry and the context.
            return new ThemeScopeEntry(parent, context, this);
        }
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The scope cache is created here with this theme as its owner.
            return new ThemeScopeCache(this);
        }
        /// <summary>
        /// The style sheets are created before the base refresh so that it finds both children. A
        /// new WebStyleSheet or InvisibleWebStyleSheet attaches itself through its constructor.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Only import and merge create missing style sheets; other refresh reasons leave the
            // slots as they are.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (StyleSheet == null)
                {
                    new WebStyleSheet(this);
                }
                if (InvisibleStyleSheet == null)
                {
                    new InvisibleWebStyleSheet(this);
                }
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // After an import or merge, each remembered name is resolved again. A valid
                // current reference simply drops the name. An invalid or missing reference is
                // looked up by the remembered name. If that lookup finds nothing, the name is
                // registered in the ESpace so that a later rename can rebind it.
                if (PreviousErrorHandlingFlowValue != null && !IsZombie)
                {
                    // A set reference together with a remembered name can occur after import or
                    // merge, so validity decides which of the two is kept.
                    if (ErrorHandlingFlow != null)
                    {
                        if (ErrorHandlingFlowPropertyDescriptor.IsValid(this, ErrorHandlingFlow))
                        {
                            PreviousErrorHandlingFlowValue = null;
                        }
                        else
                        {
                            // This assignment runs the setter; if the lookup finds a flow, that
                            // setter clears the PreviousValue.
                            ErrorHandlingFlow = ErrorHandlingFlowPropertyDescriptor.GetValueByPreviousValue(this, PreviousErrorHandlingFlowValue);
                            if (ErrorHandlingFlow == null)
                            {
                                // When the lookup fails, the name is registered directly, because
                                // the null assignment did not run the previous-value setter.
                                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousErrorHandlingFlowValue);
                            }
                            else
                            {
                                PreviousErrorHandlingFlowValue = null;
                            }
                        }
                    }
                    else
                    {
                        // For example, a theme imported with no flow and the remembered name
                        // "HandleError" binds to a local flow named HandleError if one is found;
                        // otherwise the name is registered for a later rename.
                        ErrorHandlingFlow = ErrorHandlingFlowPropertyDescriptor.GetValueByPreviousValue(this, PreviousErrorHandlingFlowValue);
                        if (ErrorHandlingFlow == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousErrorHandlingFlowValue);
                        }
                        else
                        {
                            PreviousErrorHandlingFlowValue = null;
                        }
                    }
                }
                if (PreviousOnExceptionHandlerValue != null && !IsZombie)
                {
                    // Same resolution for the OnException handler, independent of the error
                    // handling flow.
                    if (OnExceptionHandler != null)
                    {
                        if (OnExceptionHandlerPropertyDescriptor.IsValid(this, OnExceptionHandler))
                        {
                            PreviousOnExceptionHandlerValue = null;
                        }
                        else
                        {
                            OnExceptionHandler = OnExceptionHandlerPropertyDescriptor.GetValueByPreviousValue(this, PreviousOnExceptionHandlerValue);
                            if (OnExceptionHandler == null)
                            {
                                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousOnExceptionHandlerValue);
                            }
                            else
                            {
                                PreviousOnExceptionHandlerValue = null;
                            }
                        }
                    }
                    else
                    {
                        // A handler found by the remembered name is assigned through the setter;
                        // no match leaves the name registered.
                        OnExceptionHandler = OnExceptionHandlerPropertyDescriptor.GetValueByPreviousValue(this, PreviousOnExceptionHandlerValue);
                        if (OnExceptionHandler == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousOnExceptionHandlerValue);
                        }
                        else
                        {
                            PreviousOnExceptionHandlerValue = null;
                        }
                    }
                }
            }
            // Coercion runs last, after the previous-name resolution above. It may null an invalid
            // value but keeps its name.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Both coercions run only for import and merge, after both references have been
                // resolved.
                ErrorHandlingFlowPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                OnExceptionHandlerPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once and shared; when called from PropertyCollection, this runs under the
                // type lock.
                if (specificProperties == null)
                {
                    // Public and the StyleSheet wrapper come first here, but
                    // CustomizePropertiesOrder later moves both. The four children appear as
                    // ChildrenWrapperPropertyDescriptor entries keyed by collection index.
                    specificProperties = new List<IPropertyDescriptor>()
                    {
                        PublicPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.StyleSheet, "StyleSheet"),
                        ErrorHandlingFlowPropertyDescriptor,
                        OnExceptionHandlerPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.InvisibleStyleSheet, "InvisibleStyleSheet"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ThemeValues, "ThemeValues"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }
        /// <summary>
        /// The inherited list and the combined list are built once and shared by all instances.
        /// Both are created under a lock on the type, so two threads do not build them at the same
        /// time.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the Theme type makes the first build happen once; later calls lock
                // only to read the cached list.
                lock (typeof(Theme))
                {
                    // These are the base theme descriptors, in the same order as the Kind's
                    // Properties list.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>()
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            MobilePropertyDescriptor,
                            BaseThemePropertyDescriptor,
                            UseGridPropertyDescriptor,
                            GridColumnsPropertyDescriptor,
                            ColumnWidthPropertyDescriptor,
                            GutterWidthPropertyDescriptor,
                            GridWidthPropertyDescriptor,
                            GutterPercentagePropertyDescriptor,
                            MinWidthPropertyDescriptor,
                            MaxWidthPropertyDescriptor,
                            NormalPageLayoutPropertyDescriptor,
                            InfoBalloonPageLayoutPropertyDescriptor,
                            PopupEditorPageLayoutPropertyDescriptor,
                            EmailLayoutPropertyDescriptor,
                            HeaderWebBlockPropertyDescriptor,
                            MenuWebBlockPropertyDescriptor,
                            FooterWebBlockPropertyDescriptor,
                            TrueImagePropertyDescriptor,
                            FalseImagePropertyDescriptor,
                            InfoBalloonImagePropertyDescriptor
                        };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The reordering runs once, on whichever instance builds the list first,
                        // and its result is shared by every theme.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        /// <summary>
        /// Base usages come first. The ThemeEditor and ElementsMetadata features are reported once
        /// each at most, from the kinds of the theme values and metadata entries.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (this.ThemeValues.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor, null);
            }
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        /// <summary>
        /// The explicit interface member returns the WebStyleSheet slot typed as
        /// AbstractStyleSheet.
        /// </summary>
        AbstractStyleSheet IObjectWithWebStyleSheet.StyleSheet
        {
            get
            {
                return StyleSheet;
            }
        }
        /// <summary>
        /// Same mapping for the invisible style sheet slot.
        /// </summary>
        AbstractStyleSheet IObjectWithInvisibleWebStyleSheet.InvisibleStyleSheet
        {
            get
            {
                return InvisibleStyleSheet;
            }
        }
        public override IEnumerable<AbstractThemeValues> ThemeStyleValues
        {
            get
            {
                // Theme values are exposed under their abstract type; the sequence is the live
                // collection, not a copy.
                return this.ThemeValues;
            }
        }
        /// <summary>
        /// Updates the first theme value whose name matches the property. If there is none, a new
        /// child is created, and its constructor adds it to ThemeValues.
        /// </summary>
        public override void AddOrUpdateThemeValue(ServiceStudio.Framework.Model.ThemeProperty prop, string value)
        {
            // The property's string form is the key. The comparison is ordinal and case-sensitive,
            // and only the first match is updated.
            string propertyName = prop.ToString();
            foreach (AbstractThemeValues themeValue in ThemeStyleValues)
            {
                if (themeValue.PropertyName == propertyName)
                {
                    // Writing through PropertyValue runs that child's own setter logic.
                    themeValue.PropertyValue = value;
                    return;
                }
            }
            // For example, a first call for a property with no matching entry creates one child,
            // and a second call for the same property finds it and only updates its value.
            var newThemeValue = new ThemeValues((IParent<ThemeValues>)this);
            newThemeValue.PropertyName = propertyName;
            newThemeValue.PropertyValue = value;
        }
        public override IEnumerable<AbstractThemeValues> GetThemeValuesByProps(HashSet<string> props)
        {
            // The filter is lazy: it reads the live ThemeValues when enumerated, and membership
            // uses the set's own comparer.
            return ThemeStyleValues.Where(themeValue => props.Contains(themeValue.PropertyName));
        }
        protected override void SetInvisibleStyleSheet(string value)
        {
            // The text is written into the existing invisible style sheet child; the slot is not
            // replaced.
            InvisibleStyleSheet.EffectiveValue = value;
        }
        /// <summary>
        /// A public theme must only point to public images, web blocks, OnException handler and
        /// base theme. A cyclic base theme chain is reported with the loop text. The normal layout
        /// needs the "Title" and "MainContent" placeholders; the other layouts need only
        /// "MainContent".
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            if (Public)
            {
                // Image properties are found by descriptor type, so any descriptor whose C# type
                // is assignable to AbstractImage is checked here.
                foreach (PropertyDescriptor imageProperty in Properties.Where(prop => typeof(AbstractImage).IsAssignableFrom(prop.PropertyCSharpType)))
                {
                    var image = (AbstractImage)imageProperty.GetValue(this);
                    if (image != null && !IsPublic(image))
                    {
                        addMessage(new VerifyMessage(this, new PropertyDescriptor[] { PublicPropertyDescriptor, imageProperty }, VerifyMessageId.InvalidPublic_ThemeImageNotPublic, Name, image.Name, imageProperty.GetDisplayName(this)));
                    }
                }
                // Web block properties are found the same way, by the descriptor's C# type.
                foreach (PropertyDescriptor webBlockProperty in Properties.Where(prop => typeof(IWebBlock).IsAssignableFrom(prop.PropertyCSharpType)))
                {
                    var webBlock = (IWebBlock)webBlockProperty.GetValue(this);
                    if (webBlock != null && !IsPublic(webBlock))
                    {
                        addMessage(new VerifyMessage(this, new PropertyDescriptor[] { PublicPropertyDescriptor, webBlockProperty }, VerifyMessageId.InvalidPublic_ThemeWebBlockNotPublic, Name, ((IObject)webBlock).AsAbstractObject.GetNameUsedInReference(this), webBlockProperty.GetDisplayName(this)));
                    }
                }
                // The handler's own Public flag is read directly, with no IsPublic helper.
                if (OnExceptionHandler != null && !OnExceptionHandler.Public)
                {
                    addMessage(new VerifyMessage(this, new PropertyDescriptor[] { PublicPropertyDescriptor, OnExceptionHandlerPropertyDescriptor }, VerifyMessageId.InvalidPublic_ThemeOnExceptionNotPublic, Name, OnExceptionHandler.GetNameUsedInReference(this), OnExceptionHandlerPropertyDescriptor.GetDisplayName(this)));
                }
                if (BaseTheme != null && !IsPublic(BaseTheme))
                {
                    addMessage(new VerifyMessage(this, new PropertyDescriptor[] { PublicPropertyDescriptor, BaseThemePropertyDescriptor }, VerifyMessageId.InvalidPublic_ThemeBaseThemeNotPublic, Name, BaseTheme.Name));
                }
            }
            // The loop search starts with null arguments; an empty result means the base theme
            // chain has no cycle.
            string baseThemeLoop = BaseThemeLoopSequence(null, null);
            if (!StringUtils.IsEmpty(baseThemeLoop))
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.RecursiveThemeHierarchy, baseThemeLoop));
            }
            // The normal layout is read through the descriptor with this theme viewed as
            // Interfaces.ITheme.
            IWebBlock layout = NormalPageLayoutPropertyDescriptor.GetValue((Interfaces.ITheme)this);
            if (layout != null && !ModelExtensions.HasPlaceholdersNamed(layout, new[] { "Title", "MainContent" }))
            {
                addMessage(new VerifyMessage(this, NormalPageLayoutPropertyDescriptor, VerifyMessageId.InvalidLayoutMissingPlacholdersListShowEdit, NormalPageLayoutPropertyDescriptor.GetDisplayName(this), Name));
            }
            // The three other layouts need only "MainContent"; for example, a popup layout with
            // that placeholder passes even when it has no "Title".
            foreach (LayoutWebBlockPropertyDescriptor<IServerWebBlock> layoutProperty in new LayoutWebBlockPropertyDescriptor<IServerWebBlock>[] { InfoBalloonPageLayoutPropertyDescriptor, PopupEditorPageLayoutPropertyDescriptor, EmailLayoutPropertyDescriptor })
            {
                layout = layoutProperty.GetValue((Interfaces.ITheme)this);
                if (layout != null && !ModelExtensions.HasPlaceholdersNamed(layout, new[] { "MainContent" }))
                {
                    addMessage(new VerifyMessage(this, layoutProperty, VerifyMessageId.InvalidLayoutMissingPlacholdersPopupsAndNormal, layoutProperty.GetDisplayName(this), Name));
                }
            }
            // A set menu block must be a full menu, otherwise its display name is reported.
            if (MenuWebBlock != null && !ServiceStudio.Commands.Menu.IsFullMenu(MenuWebBlock))
            {
                addMessage(new VerifyMessage(this, MenuWebBlockPropertyDescriptor, VerifyMessageId.InvalidMenu, ((IObject)MenuWebBlock).AsAbstractObject.GetDisplayNameUsedInReference(null)));
            }
        }
        /// <summary>
        /// Only Image, WebBlock and Theme carry a Public flag. Any other kind is treated as public,
        /// so it never triggers the not-public message.
        /// </summary>
        private bool IsPublic(AbstractImage image)
        {
            var imageElement = image as Image;
            return imageElement == null || imageElement.Public;
        }
        private bool IsPublic(IWebBlock webBlock)
        {
            var webBlockElement = webBlock as Nodes.WebBlock;
            return webBlockElement == null || webBlockElement.Public;
        }
        private bool IsPublic(AbstractTheme theme)
        {
            var themeElement = theme as Theme;
            return themeElement == null || themeElement.Public;
        }
        /// <summary>
        /// Reacts to properties changed by import, merge or undo. A change to Public invalidates
        /// the verification of themes that refer to this one.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(PublicPropertyMetadata))
            {
                // Each theme that refers to this one has its cached self-verification dropped, so
                // its public checks run again.
                ReferersOfType<Theme>().Apply(theme => theme.InvalidateSelfVerifyCache());
            }
            if (wasSet(OnExceptionHandlerPropertyMetadata))
            {
                // Dependent web flows have their verification cache dropped, since their error
                // handling depends on this handler.
                GetDependantWebFlows().Apply(flow => flow.InvalidateSelfVerifyCache());
                // The remembered OnException name is dropped when the ESpace does not use the
                // theme error handler, so no unresolved-name error is reported for it.
                if (PreviousOnExceptionHandlerValue != null && OnExceptionHandler == null && !OwnerESpace.UseThemeErrorHandler)
                {
                    PreviousOnExceptionHandlerValue = null;
                }
            }
            // A base theme change matters only when UseGrid is SameAsBaseTheme; any direct change
            // to a grid value always triggers recomputation.
            if (wasSet(ColumnWidthPropertyMetadata) || wasSet(GutterWidthPropertyMetadata) || wasSet(GridColumnsPropertyMetadata) || wasSet(GutterPercentagePropertyMetadata) || wasSet(MinWidthPropertyMetadata) || wasSet(MaxWidthPropertyMetadata) || wasSet(UseGridPropertyMetadata) || (wasSet(BaseThemePropertyMetadata) && UseGrid == GridType.SameAsBaseTheme))
            {
                // Guard against reentrancy. The grid assignments below can raise this refresh
                // again, and the nested call must return without recomputing.
                if (settingGridProperties)
                {
                    // Returning here ends RefreshState, which is safe because the grid block is
                    // its last step.
                    return;
                }
                settingGridProperties = true;
                try
                {
                    if (wasSet(UseGridPropertyMetadata))
                    {
                        // With no grid, the values form a single column: GridColumns 1,
                        // ColumnWidth 1, GutterWidth 0 and GridWidth 0. Any other grid type resets
                        // to the defaults and clears MinWidth and MaxWidth.
                        if (UseGrid == GridType.No)
                        {
                            GridColumns = 1;
                            GutterWidth = 0;
                            ColumnWidth = 1;
                            GridWidth = 0;
                        }
                        else
                        {
                            // For example, switching from No to another grid type restores the
                            // default columns, column width, gutter width and gutter percentage,
                            // and clears both width limits.
                            GridColumns = GridColumnsDefaultValue;
                            GutterWidth = GutterWidthDefaultValue;
                            ColumnWidth = ColumnWidthDefaultValue;
                            GutterPercentage = GutterPercentageDefaultValue;
                            MinWidth = null;
                            MaxWidth = null;
                        }
                    }
                    // Derived values are recomputed after the base values are set. The invisible
                    // style sheet is only rebuilt if it exists, because it may be missing before
                    // OnAfterInit has run.
                    ComputeGridProperties();
                    if (InvisibleStyleSheet != null)
                    {
                        ComputeInvisibleStyleSheet();
                    }
                    // Each web flow of the ESpace is told about the theme change after the grid
                    // and style sheet values are final.
                    OwnerESpace.WebFlows.Apply(flow => flow.OnThemeChanged());
                }
                finally
                {
                    // The flag is reset in finally, so an exception does not block every later
                    // grid refresh.
                    settingGridProperties = false;
                }
            }
        }
        /// <summary>
        /// Error handling counts as defined only when an OnException handler is set. The error
        /// handling flow does not count.
        /// </summary>
        public override bool HasErrorHandlingDefined
        {
            get
            {
                // A theme with only an error handling flow and no OnException handler reports
                // false here.
                return OnExceptionHandler != null;
            }
        }
        /// <summary>
        /// The moves depend on each other. The OnException handler is placed after the style sheet,
        /// so the style sheet must already have been moved after BaseTheme.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            // The base ordering runs first. Then Public is moved after Description, the StyleSheet
            // wrapper after BaseTheme, and the OnException handler after the StyleSheet wrapper,
            // giving Description, Public, …, BaseTheme, StyleSheet, OnExceptionHandler.
            base.CustomizePropertiesOrder(properties);
            IPropertyDescriptor styleSheetProperty = GetChildPropertyDescriptor(CollectionIndex.StyleSheet);
            CollectionsExtensions.MoveAfter<IPropertyDescriptor>(properties, PublicPropertyDescriptor, DescriptionPropertyDescriptor);
            CollectionsExtensions.MoveAfter<IPropertyDescriptor>(properties, styleSheetProperty, BaseThemePropertyDescriptor);
            CollectionsExtensions.MoveAfter<IPropertyDescriptor>(properties, OnExceptionHandlerPropertyDescriptor, styleSheetProperty);
        }
    }
}
