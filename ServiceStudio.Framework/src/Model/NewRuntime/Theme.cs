/*
 * Models a theme element that lives directly under an ESpace. It holds six audit and visibility
 * fields of its own (CreatedBy, LastModifiedBy, LastModifiedDate, LastMergedBy, LastMergedDate and
 * Public) and four child slots: one web style sheet, one invisible style sheet, an unordered
 * ThemeValues collection and an ordered Metadata sequence. New themes start with empty placeholder
 * collections; OnAfterInit then creates both style sheets and copies the web block and image
 * properties from the module's default theme. Field setters and child add or remove calls take the
 * same route each time: undo record, assignment, then a property or collection update event.
 * Binary undo data, XML load and save, and merge each copy the same six fields and four children.
 * RefreshState recomputes grid values and clears verify caches of affected email screens and
 * referring themes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using C5;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using System.Diagnostics;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.Merge;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using ServiceStudio.Model.PropertyDescriptors;
using global::ServiceStudio.UserSettings;
using global::ServiceStudio.Import;
using static BridaNia.Model.Enumerations.CultureExtensions;


namespace ServiceStudio.Model.NewRuntime
{
    public sealed partial class Theme : AbstractTheme, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, BridaNia.Model.UI.ITheme, BridaNia.Model.UI.Mobile.IMobileTheme, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractMetadata>, ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.InvisibleWebStyleSheet>, ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.ThemeValues>, ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebStyleSheet>
    {
        // Set while the grid properties are being assigned, so the updates they raise don't re-enter.
        internal bool settingGridProperties;

        /// <summary>
        /// Cache for the Properties getter, built on the first read and reused afterwards. It
        /// belongs to each instance, so every Theme builds its own array once, and later changes to
        /// base.Properties are not seen after that first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Cache for SpecificPropertyCollection, filled on the first read. It is normally filled
        /// from inside PropertyCollection, which holds the type-wide lock while it reads it.
        /// </summary>
        private List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Cache for the fifteen inherited descriptors that PropertyCollection lists first. It is
        /// built under the lock on typeof(Theme) and never rebuilt for this instance.
        /// </summary>
        private List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Final merged list: the inherited descriptors, then the specific ones, then reordered by
        /// CustomizePropertiesOrder. Once built, the same list instance is returned on every later
        /// read of PropertyCollection.
        /// </summary>
        private List<IPropertyDescriptor> propertyCollection;
        #region Private Members

        /// <summary>
        /// Public constructor for a new theme. The collection fields are set to placeholders before
        /// OnAfterInit, so code reached from it (the style sheet constructors and the Properties
        /// loop in ExtraOnAfterInit) never reads null from ThemeValues or Metadata.
        /// </summary>
        public Theme(ServiceStudio.Model.Interfaces.IParent<Theme> parent, string name) : base(parent.AsAbstractObject, name)
        {
            this._themeValues = Collections.EmptyCollection<ThemeValues>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            // The write lock covers the whole of OnAfterInit, including child creation and copying
            // from the base theme. The finally block releases it even if OnAfterInit throws
            // partway.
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
        /// Constructor used by the model API when the object key is already known. It runs the same
        /// placeholder setup and locked OnAfterInit as the name-only constructor, so a theme made
        /// either way starts with both style sheets.
        /// </summary>
        [ModelAPIConstructor]
        internal Theme(ServiceStudio.Model.Interfaces.IParent<Theme> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
        {
            this._themeValues = Collections.EmptyCollection<ThemeValues>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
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
        /// Empty read-only placeholders stand in until loading or the first add replaces them, so
        /// the collection getters never return null.
        /// </summary>
        private Theme(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            this._themeValues = Collections.EmptyCollection<ThemeValues>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion

        #region Public Methods

        // ?? This expresion always returns false
        public bool HiddenWhenIndirectlyReferenced => false;

        #endregion

        #region ITheme Members

        /// <summary>
        /// The setter narrows the interface value to AbstractTheme with TryCast and passes the
        /// property name. Whatever TryCast does with a value of another type happens before
        /// BaseTheme is assigned.
        /// </summary>
        BridaNia.Model.UI.IThemeSignature BridaNia.Model.UI.ITheme.BaseTheme
        {
            get { return BaseTheme; }
            set { BaseTheme = this.TryCast<AbstractTheme>(value, nameof(BaseTheme)); }
        }

        /// <summary>
        /// The interface calls this value Columns, but the model stores it as GridColumns.
        /// Assigning it through the interface goes through the same GridColumns setter that the
        /// grid refresh in RefreshState reacts to.
        /// </summary>
        int BridaNia.Model.UI.ITheme.Columns
        {
            get { return GridColumns; }
            set { GridColumns = value; }
        }

        int BridaNia.Model.UI.ITheme.ColumnWidth
        {
            get { return ColumnWidth; }
            set { ColumnWidth = value; }
        }

        /// <summary>
        /// Explicit implementations expose the same CreatedBy value to ITheme (read and write) and
        /// to IThemeSignature (read only). Writes therefore still pass through SetCreatedBy and its
        /// normalisation.
        /// </summary>
        string BridaNia.Model.UI.ITheme.CreatedBy
        {
            get { return CreatedBy; }
            set { CreatedBy = value; }
        }

        string BridaNia.Model.UI.IThemeSignature.CreatedBy
        {
            get { return this.CreatedBy; }
        }

        string BridaNia.Model.UI.ITheme.Description
        {
            get { return Description; }
            set { Description = value; }
        }

        /// <summary>
        /// The getter uses a direct cast to IFolder, so a folder that does not implement it throws
        /// InvalidCastException. The setter narrows the other way with TryCast to
        /// AbstractModelFolder.
        /// </summary>
        BridaNia.Model.IFolder BridaNia.Model.UI.ITheme.Folder
        {
            get { return (BridaNia.Model.IFolder)Folder; }
            set { Folder = this.TryCast<AbstractModelFolder>(value, nameof(Folder)); }
        }

        /// <summary>
        /// Footer maps to FooterWebBlock. The getter's direct cast throws InvalidCastException if
        /// the stored block does not implement IBlockSignature, and the setter passes the literal
        /// "Footer" to TryCast instead of nameof.
        /// </summary>
        BridaNia.Model.UI.IBlockSignature BridaNia.Model.UI.ITheme.Footer
        {
            get { return (BridaNia.Model.UI.IBlockSignature)FooterWebBlock; }
            set { FooterWebBlock = this.TryCast<Interfaces.IClientWebBlock>(value, "Footer"); }
        }

        /// <summary>
        /// The two GridType enums are converted by plain casts, which map members by their
        /// underlying number. Both enums must keep the same numeric values for each grid mode, or
        /// values silently change meaning in this conversion.
        /// </summary>
        BridaNia.Model.Enumerations.GridType BridaNia.Model.UI.ITheme.GridType
        {
            get { return (BridaNia.Model.Enumerations.GridType)UseGrid; }
            set { UseGrid = (BridaNia.Model.Implementation.Enumerations.GridType)value; }
        }

        /// <summary>
        /// GutterWidth and GutterPercentage are separate grid inputs. Both are among the values
        /// whose change makes RefreshState recompute the grid.
        /// </summary>
        int BridaNia.Model.UI.ITheme.GutterWidth
        {
            get { return GutterWidth; }
            set { GutterWidth = value; }
        }

        /// <summary>
        /// The interface calls this GutterWidthPercentage, but the model field is GutterPercentage.
        /// Turning the grid on in RefreshState resets it to GutterPercentageDefaultValue.
        /// </summary>
        int BridaNia.Model.UI.ITheme.GutterWidthPercentage
        {
            get { return GutterPercentage; }
            set { GutterPercentage = value; }
        }

        BridaNia.Model.UI.IBlockSignature BridaNia.Model.UI.ITheme.Header
        {
            get { return (BridaNia.Model.UI.IBlockSignature)HeaderWebBlock; }
            set { HeaderWebBlock = this.TryCast<Interfaces.IClientWebBlock>(value, "Header"); }
        }

        /// <summary>
        /// LastMergedBy is exposed both writable through ITheme and read-only through
        /// IThemeSignature. Writes are normalised by SetLastMergedBy before they are compared.
        /// </summary>
        string BridaNia.Model.UI.ITheme.LastMergedBy
        {
            get { return LastMergedBy; }
            set { LastMergedBy = value; }
        }

        string BridaNia.Model.UI.IThemeSignature.LastMergedBy
        {
            get { return this.LastMergedBy; }
        }

        /// <summary>
        /// The merge date is a plain DateTime passed straight through to the setter, with no
        /// normalisation or Kind conversion.
        /// </summary>
        DateTime BridaNia.Model.UI.ITheme.LastMergedDate
        {
            get { return LastMergedDate; }
            set { LastMergedDate = value; }
        }

        DateTime BridaNia.Model.UI.IThemeSignature.LastMergedDate
        {
            get { return this.LastMergedDate; }
        }

        /// <summary>
        /// Writes through ITheme reach SetLastModifiedBy, which strips newlines and fixes empty
        /// strings before comparing with the stored value.
        /// </summary>
        string BridaNia.Model.UI.ITheme.LastModifiedBy
        {
            get { return LastModifiedBy; }
            set { LastModifiedBy = value; }
        }

        string BridaNia.Model.UI.IThemeSignature.LastModifiedBy
        {
            get { return this.LastModifiedBy; }
        }

        DateTime BridaNia.Model.UI.ITheme.LastModifiedDate
        {
            get { return LastModifiedDate; }
            set { LastModifiedDate = value; }
        }

        /// <summary>
        /// Read-only signature view of the same modification date that ITheme can also write.
        /// </summary>
        DateTime BridaNia.Model.UI.IThemeSignature.LastModifiedDate
        {
            get { return LastModifiedDate; }
        }

        /// <summary>
        /// Layout maps to NormalPageLayout. The getter casts directly to IBlockSignature, and the
        /// setter narrows to IClientWebBlock with TryCast.
        /// </summary>
        BridaNia.Model.UI.IBlockSignature BridaNia.Model.UI.ITheme.Layout
        {
            get { return (BridaNia.Model.UI.IBlockSignature)this.NormalPageLayout; }
            set { NormalPageLayout = this.TryCast<Interfaces.IClientWebBlock>(value, "Layout"); }
        }

        /// <summary>
        /// MaxWidth is nullable. RefreshState sets both MinWidth and MaxWidth back to null when the
        /// grid is turned on.
        /// </summary>
        int? BridaNia.Model.UI.ITheme.MaxWidth
        {
            get { return this.MaxWidth; }
            set { MaxWidth = value; }
        }

        /// <summary>
        /// Menu maps to MenuWebBlock. It is cast the same way as Header, Footer and Layout.
        /// </summary>
        BridaNia.Model.UI.IBlockSignature BridaNia.Model.UI.ITheme.Menu
        {
            get { return (BridaNia.Model.UI.IBlockSignature)MenuWebBlock; }
            set { MenuWebBlock = this.TryCast<Interfaces.IClientWebBlock>(value, "Menu"); }
        }

        int? BridaNia.Model.UI.ITheme.MinWidth
        {
            get { return MinWidth; }
            set { MinWidth = value; }
        }

        /// <summary>
        /// Public writes go through SetPublic. A change to Public is handled separately in
        /// RefreshState, where it clears the verify caches of themes that refer to this one.
        /// </summary>
        bool BridaNia.Model.UI.ITheme.Public
        {
            get { return Public; }
            set { Public = value; }
        }

        /// <summary>
        /// StyleSheet itself is dereferenced without a check, so this relies on OnAfterInit or
        /// InnerRefreshState having created the web style sheet first.
        /// </summary>
        string BridaNia.Model.UI.IThemeSignature.StyleSheet
        {
            get
            {
                // CssSource may be null, and then null is returned instead of text.
                return this.StyleSheet.CssSource?.GetText();
            }
        }

        /// <summary>
        /// Reading returns the CSS text, or null when there is no CssSource. Writing hands the raw
        /// text to SetCorrectCssSource on the web style sheet, so this setter also needs StyleSheet
        /// to be set.
        /// </summary>
        string BridaNia.Model.UI.ITheme.StyleSheet
        {
            get
            {
                return this.StyleSheet.CssSource?.GetText();
            }
            set
            {
                this.StyleSheet.SetCorrectCssSource(value);
            }
        }

        /// <summary>
        /// Delegates to GetTextResourcesIds. The collection of ids comes entirely from that helper.
        /// </summary>
        IEnumerable<string> BridaNia.Model.UI.ITheme.TextResourcesIds
        {
            get
            {
                return this.GetTextResourcesIds();
            }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.ITheme.Metadata
        {
            // This wraps the live Metadata getter, so callers always see the current sequence even
            // after Initialize replaces the placeholder.
            get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
        }

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.ITheme.TextResources
        {
            // TextResources may be null, and then an empty list is returned.
            get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
        }

        /// <summary>
        /// Creates a metadata object of type T through the model factory, passing this theme, a
        /// null second argument, the name and managedBy, and returns what the factory returns.
        /// </summary>
        T BridaNia.Model.UI.ITheme.CreateMetadata<T>(string name, string managedBy)
        {
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <summary>
        /// The interface culture enum is converted with ToCultureInfo, brought in by the static
        /// using of CultureExtensions, before the CultureInfo-based overload is called.
        /// </summary>
        void BridaNia.Model.UI.ITheme.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        /// <summary>
        /// Interface name and model name differ: SetTranslationBehavior forwards to
        /// CreateOrUpdateTranslationBehavior with the same id and behavior.
        /// </summary>
        void BridaNia.Model.UI.ITheme.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        #region IMobileTheme Members

        /// <summary>
        /// The mobile interface members use the same backing properties as the ITheme ones. A block
        /// set through the web view is therefore what the mobile view returns, cast to the mobile
        /// signature type.
        /// </summary>
        BridaNia.Model.UI.Mobile.IMobileThemeSignature BridaNia.Model.UI.Mobile.IMobileTheme.BaseTheme
        {
            get { return BaseTheme; }
            set { BaseTheme = this.TryCast<AbstractTheme>(value, nameof(BaseTheme)); }
        }

        /// <summary>
        /// A direct cast to IMobileBlockSignature throws InvalidCastException if the stored footer
        /// block does not implement that interface.
        /// </summary>
        BridaNia.Model.UI.Mobile.IMobileBlockSignature BridaNia.Model.UI.Mobile.IMobileTheme.Footer
        {
            get { return (BridaNia.Model.UI.Mobile.IMobileBlockSignature)FooterWebBlock; }
            set { FooterWebBlock = this.TryCast<Interfaces.IClientWebBlock>(value, "Footer"); }
        }

        BridaNia.Model.UI.Mobile.IMobileBlockSignature BridaNia.Model.UI.Mobile.IMobileTheme.Header
        {
            get { return (BridaNia.Model.UI.Mobile.IMobileBlockSignature)HeaderWebBlock; }
            set { HeaderWebBlock = this.TryCast<Interfaces.IClientWebBlock>(value, "Header"); }
        }

        BridaNia.Model.UI.Mobile.IMobileBlockSignature BridaNia.Model.UI.Mobile.IMobileTheme.Layout
        {
            get { return (BridaNia.Model.UI.Mobile.IMobileBlockSignature)NormalPageLayout; }
            set { NormalPageLayout = this.TryCast<Interfaces.IClientWebBlock>(value, "Layout"); }
        }

        BridaNia.Model.UI.Mobile.IMobileBlockSignature BridaNia.Model.UI.Mobile.IMobileTheme.Menu
        {
            get { return (BridaNia.Model.UI.Mobile.IMobileBlockSignature)MenuWebBlock; }
            set { MenuWebBlock = this.TryCast<Interfaces.IClientWebBlock>(value, "Menu"); }
        }

        #endregion

        #region Model

        #region Element Sub-types

        /// <summary>
        /// Describes the theme kind to the metamodel: its tag and display names, how bare instances
        /// are made for loading and merging, which parent kind may hold it, and the ordered
        /// property and child collection lists.
        /// </summary>
        public sealed class Kind : AbstractThemeKind<Kind>
        {
            public override string TagName
            {
                get { return "NewRuntime.Theme"; }
            }

            public override string DisplayName
            {
                get { return "Theme"; }
            }

            /// <summary>
            /// Uses the private key-only constructor, which does not call OnAfterInit. Loaded
            /// themes therefore get no automatic style sheets or base-theme copying, and the loader
            /// supplies all fields and children.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new Theme(key);
            }

            /// <summary>
            /// Merge also creates a bare instance without style sheets. InnerRefreshState with
            /// MergedObject recreates any style sheet that the merge did not bring.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new Theme(key);
            }

            /// <summary>
            /// A theme can only be placed directly under a module, the ESpace kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both conditions must hold: the base check and an exact match against the ESpace
                // kind singleton, so any other parent kind is refused even if the base would allow
                // it.
                return this.BaseIsAllowedInKind(parentKind)
                    && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }

            /// <summary>
            /// If the base conversion finds nothing, this falls back to a top-level reference or
            /// reference element from the referer.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The null-coalescing operator means the referer lookup runs only when the base
                // conversion returns null.
                return base.CreateReferenceOnImport(args)
                    ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }
            /// <summary>
            /// The base data is set first, then the theme, viewed as a top-level referenceable
            /// element, adds its own data through the same setter and forReference flag.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((Interfaces.ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            /// <summary>
            /// Marks the kind as a runtime theme that is both a compilation unit and a software
            /// unit of class Theme. It has summary documentation under the name "Theme".
            /// </summary>
            public override RuntimeKind RuntimeKind => RuntimeKind.Theme;
            public override bool IsCompilationUnit => true;
            public override bool IsSoftwareUnit => true;
            public override string DocName => "Theme";
            public override bool DocSummary => true;
            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Theme;

            /// <summary>
            /// The yield order is the order in which consumers of the kind see properties. The
            /// first fifteen follow the same order as the inherited list in PropertyCollection, and
            /// the six own properties come last.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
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
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HeaderWebBlockPropertyDescriptor, HeaderWebBlockPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MenuWebBlockPropertyDescriptor, MenuWebBlockPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FooterWebBlockPropertyDescriptor, FooterWebBlockPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// Themes declare no runtime properties, so this is always an empty sequence.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            /// <summary>
            /// Lists the four child collections in declaration order. Unlike the instance's
            /// ChildCollections, it has no TextResources entry.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return StyleSheetCollectionMetadata;
                    yield return InvisibleStyleSheetCollectionMetadata;
                    yield return ThemeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        #endregion Element Sub-types

        /// <summary>
        /// Returns the shared kind singleton, so kind identity comparisons elsewhere (such as in
        /// AcceptsKindInCollection) work by reference.
        /// </summary>
        public sealed override AbstractThemeKind AbstractThemeKind
        {
            get { return AbstractThemeKind<Theme.Kind>.Instance; }
        }

        #region Properties

        #region Unmanaged


        /// <summary>
        /// All the unmanaged setters follow the same pattern. The value is normalised first, so
        /// empty strings and newlines are handled before comparing. Nothing is done if the value is
        /// unchanged. Otherwise an undo record is created under the write lock before the field
        /// changes. The reason argument is not used in the body.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Normalising before the comparison means that values differing only by newlines, or
            // by the empty-string handling, count as unchanged and create no undo record.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (this._createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo record is created before the assignment because it captures the old
                    // value through the getter.
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                    // The field is written only after the undo record exists, and still inside the
                    // lock, so undo can restore the previous value.
                    this._createdBy = value;

                    // The update is raised while the write lock is still held, before
                    // ExitWriteLock in the finally block.
                    this.OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Same steps as SetCreatedBy, applied to the LastModifiedBy field with its own getter,
        /// setter and metadata.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (this._lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                    this._lastModifiedBy = value;

                    this.OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// DateTime values get no normalisation. The != operator compares ticks only, so two values
        /// with equal ticks but different DateTimeKind count as equal and nothing is recorded.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {

            if (this._lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                    this._lastModifiedDate = value;

                    this.OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Same steps as SetCreatedBy for LastMergedBy. Merge calls this with SetReason.Merge, so
        /// merged values are normalised too.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (this._lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                    this._lastMergedBy = value;

                    this.OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Same tick-only comparison as SetLastModifiedDate, so changing only the DateTimeKind of
        /// the merge date is ignored.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {

            if (this._lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                    this._lastMergedDate = value;

                    this.OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// A bool needs no normalisation. Toggling it creates one undo record and one property
        /// update.
        /// </summary>
        private void SetPublic(bool value, SetReason reason)
        {

            if (this._public != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);

                    this._public = value;

                    this.OnPropertyUpdate(PublicPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #region CreatedBy
        /// <summary>
        /// Public setters always pass SetReason.PropertyChanged. MergeRegularProperties calls the
        /// private setters directly with SetReason.Merge instead.
        /// </summary>
        public string CreatedBy
        {
            get { return this._createdBy; }

            set
            {
                this.SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region LastModifiedBy
        public string LastModifiedBy
        {
            get { return this._lastModifiedBy; }

            set
            {
                this.SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region LastModifiedDate
        /// <summary>
        /// Before a value is loaded or set, the getter returns default(DateTime), which is also the
        /// default that the descriptor reports.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get { return this._lastModifiedDate; }

            set
            {
                this.SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region LastMergedBy
        public string LastMergedBy
        {
            get { return this._lastMergedBy; }

            set
            {
                this.SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region LastMergedDate
        public DateTime LastMergedDate
        {
            get { return this._lastMergedDate; }

            set
            {
                this.SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Reads return the raw field. Writes go through SetPublic, so even the interface path
        /// creates an undo record.
        /// </summary>
        public bool Public
        {
            get { return this._public; }

            set
            {
                this.SetPublic(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #endregion

        #region Model

        /// <summary>
        /// The parent is always an ESpace, because Kind only allows themes there.
        /// </summary>
        public ESpace Parent
        {
            // A direct cast, so it throws InvalidCastException if GetParent returns anything other
            // than an ESpace.
            get { return (ESpace)this.GetParent(); }
        }

        /// <summary>
        /// The action receives the parent ESpace and this theme. It depends on Parent being an
        /// ESpace.
        /// </summary>
        public override sealed void Execute(ParentDependentAction action)
        {
            action.Execute(this.Parent, this);
        }

        /// <summary>
        /// Double dispatch: the visitor's Theme overload is chosen at compile time by the static
        /// type of this.
        /// </summary>
        [DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Recursive visitors get typed enter and exit callbacks. The VisitorResult from OnEnter is
        /// returned to the caller that walks the tree.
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

        #endregion

        #endregion

        #region Element

        #region Properties

        /// <summary>
        /// The base descriptors come first, followed by the six own ones. ToArray fixes the result,
        /// so later reads return the same array without running the concatenation again.
        /// </summary>
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (this.properties == null)
                {
                    this.properties = base.Properties.Concat(
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        PublicPropertyDescriptor
                    ).ToArray();
                }
                return this.properties;
            }
        }

        /// <summary>
        /// Own properties are matched first by exact, case-sensitive string equality on Name. Any
        /// other name falls through to the base lookup.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {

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
            return base.GetPropertyByName(name);
        }
        #endregion Properties

        /// <summary>
        /// Themes add no property validation of their own. Only the base checks report messages
        /// here.
        /// </summary>
        protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

        }

        #region Children

        /// <summary>
        /// Lists which child collections can hold, at any depth, objects of the requested type. An
        /// unknown type goes through CheckIfTypeIsInTypesForESpaceElementSelector.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {

            // The type tests compare exact types, so a subtype passed as Type does not match a
            // broader branch. For example, WebStyleSheet matches only its own branch and yields
            // just the StyleSheet collection.
            if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
            }

            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }

            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;

            }

            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }

            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }

            else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
            }

            else
            {
                // An unmatched type yields nothing after this check. Because the method is an
                // iterator, the check runs only when the result is enumerated, not when the method
                // is called.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Same as above, but only for direct children. IIntermediateObject does not include
        /// ThemeValues here.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {

            // The direct variant differs from the deep one only for IIntermediateObject, where
            // ThemeValues is left out. All other branches yield the same collections.
            if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }

            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
            }

            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }

            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }

            else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
            }

            else
            {
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// The private setter records undo and assigns, without a lock or an update event. The
        /// IParent add and remove methods call it inside DoModelChangeAffectingScopeCaches and
        /// raise the collection update themselves.
        /// </summary>
        public WebStyleSheet StyleSheet
        {
            get { return this._styleSheet; }
            private set
            {
                if (_styleSheet != value)
                {
                    Operations.CreateChangeField(this, _styleSheetGetter, _styleSheetSetter);

                    this._styleSheet = value;
                }
            }
        }

        /// <summary>
        /// Same single-child pattern as StyleSheet, used only by the invisible style sheet's
        /// IParent methods.
        /// </summary>
        public InvisibleWebStyleSheet InvisibleStyleSheet
        {
            get { return this._invisibleStyleSheet; }
            private set
            {
                if (_invisibleStyleSheet != value)
                {
                    Operations.CreateChangeField(this, _invisibleStyleSheetGetter, _invisibleStyleSheetSetter);

                    this._invisibleStyleSheet = value;
                }
            }
        }

        /// <summary>
        /// Replacing the whole collection creates an undo record, so undoing the first add can
        /// bring back the placeholder that Initialize swapped out.
        /// </summary>
        public ISSCollection<ThemeValues> ThemeValues
        {
            get { return this._themeValues; }
            private set
            {
                if (_themeValues != value)
                {
                    Operations.CreateChangeField(this, _themeValuesGetter, _themeValuesSetter);

                    this._themeValues = value;
                }
            }
        }

        /// <summary>
        /// The whole sequence is swapped only when Initialize returns a new one. Ordinary adds and
        /// removes change it in place.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return this._metadata; }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);

                    this._metadata = value;
                }
            }
        }

        /// <summary>
        /// Only Metadata is a sequence with an order to merge. ThemeValues is an unordered
        /// collection. An update event is raised only if the merge actually moved something.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The matched foreign object is cast to Theme, since merge matches a theme only with a
            // theme.
            Theme foreignObject = (Theme)this.Match.ForeignObject;
            // The && order matters: a skipped Metadata collection is never merged, and
            // MergeOrderWith runs only on a non-null sequence. Its bool result decides whether an
            // update is raised.
            if (!this.Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(foreignObject.Metadata))
            {
                this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// TextResources comes first and is held by the base class. The other four are this theme's
        /// own collections, in the same order as Kind.Children.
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
        /// Each collection accepts exactly one kind, except Metadata, which accepts any metadata
        /// kind. The kind must also be allowed in this parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {

                case CollectionIndex.StyleSheet:
                    // The kind is compared by reference with the WebStyleSheet kind singleton, and
                    // IsAllowedIn must also agree. A kind that passes only one of the two checks
                    // is refused.
                    return childKind == AbstractStyleSheetKind<WebStyleSheet.Kind>.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.InvisibleStyleSheet:
                    return childKind == AbstractStyleSheetKind<InvisibleWebStyleSheet.Kind>.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.ThemeValues:
                    return childKind == AbstractThemeValuesKind<ThemeValues.Kind>.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.Metadata:
                    // Metadata uses an is test, so any AbstractMetadataKind subtype is accepted,
                    // not just one singleton.
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }


        /// <summary>
        /// The single style sheets are wrapped as sequences through ToSSSequence. The two real
        /// collections are returned as they are. skipUnloadedObjects only matters for collections
        /// handled by the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.StyleSheet:
                    return this._styleSheet.ToSSSequence();
                case CollectionIndex.InvisibleStyleSheet:
                    return this._invisibleStyleSheet.ToSSSequence();
                case CollectionIndex.ThemeValues:
                    return this._themeValues;
                case CollectionIndex.Metadata:
                    return this._metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// During load, a collection may only already hold objects that came from the system
        /// structure. Those are carried over into a new collection sized for the loaded items plus
        /// the existing ones. For example, capacity 5 with 2 system items gives room for 7.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ThemeValues:
                    {
                        // When the feature flag is off, the collection must still be the read-only
                        // empty placeholder. When it is on, it may also be a collection that holds
                        // system objects.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            this._themeValues.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (this._themeValues.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        // With no system objects present, a new collection is made with exactly
                        // the loader's capacity. For example, capacity 5 gives room for 5.
                        if (this._themeValues.IsEmpty())
                        {
                            this._themeValues = Collections.CreateSSCollection<ThemeValues>(this, ThemeValuesCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Only system objects may be present before the loaded children are
                            // added. Anything else would be duplicated by the load.
                            this._themeValues.All(x => x.FromSystemStructure).MustBeTrue();

                            var tmp = this._themeValues;
                            // The old collection is kept in tmp only long enough to size and fill
                            // the new one. The system items are copied back before the loader adds
                            // its children.
                            this._themeValues = Collections.CreateSSCollection<ThemeValues>(this, ThemeValuesCollectionMetadata, capacity + tmp.Count);
                            this._themeValues.AddAll(tmp);
                        }
                        return;
                    }
                case CollectionIndex.Metadata:
                    {
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            this._metadata.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (this._metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        // Same rules as ThemeValues: the sequence is either the empty placeholder
                        // or holds only system objects.
                        if (this._metadata.IsEmpty())
                        {
                            this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            this._metadata.All(x => x.FromSystemStructure).MustBeTrue();

                            var tmp = this._metadata;
                            this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + tmp.Count);
                            // AddAll puts the system objects into the new sequence before anything
                            // else, so they come first in the sequence order.
                            this._metadata.AddAll(tmp);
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
        /// For the single style sheets, empty means null. The two collections are never null thanks
        /// to the placeholders, so IsEmpty can be called on them directly.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.StyleSheet:
                    return this.StyleSheet == null;
                case CollectionIndex.InvisibleStyleSheet:
                    return this.InvisibleStyleSheet == null;
                case CollectionIndex.ThemeValues:
                    return this.ThemeValues.IsEmpty();
                case CollectionIndex.Metadata:
                    return this.Metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Called when a WebStyleSheet attaches itself, for example from its constructor in
        /// OnAfterInit. The assignment happens inside DoModelChangeAffectingScopeCaches, and then
        /// the child-added and collection-created notifications follow.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebStyleSheet>.AddChild(global::ServiceStudio.Model.WebStyleSheet child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // A theme holds at most one style sheet. Adding a second one while one is set
                // fails this check.
                this.StyleSheet.MustNotBeSet();
                this.StyleSheet = child;
            });

            this.OnAfterChildAdded(child);

                    this.OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removal clears the single slot inside DoModelChangeAffectingScopeCaches with false for
        /// lazy loading. The deletion update is raised before OnAfterChildRemoved, which is the
        /// reverse of the add order.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebStyleSheet>.RemoveChild(global::ServiceStudio.Model.WebStyleSheet child)
        {
            // The style sheet is a single child, not a list, so no index exists and -1 is
            // reported.
            int indexInParent = -1;

            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Removing when no style sheet is set fails this check before the slot is cleared.
                this.StyleSheet.MustBeSet();
                this.StyleSheet = null;
            });

            this.OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildDeleted);

                    this.OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside the style sheet is reported as a ChildUpdated on this theme's StyleSheet
        /// collection, passing on the original change metadata, its owner and the change-tracking
        /// flag.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebStyleSheet>.OnChildUpdate(global::ServiceStudio.Model.WebStyleSheet child, Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                    this.OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebStyleSheet>.GetChildCollectionMetadata(global::ServiceStudio.Model.WebStyleSheet child)
        {
            return StyleSheetCollectionMetadata;
        }

        /// <summary>
        /// Returns the single style sheet wrapped as a sequence, which matches what
        /// TryGetChildCollection returns for the same index.
        /// </summary>
        ISSCollection<global::ServiceStudio.Model.WebStyleSheet> ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebStyleSheet>.GetChildCollection(global::ServiceStudio.Model.WebStyleSheet child)
        {
                    return this.StyleSheet.ToSSSequence();
        }

        /// <summary>
        /// Same single-child add as the web style sheet, but for the InvisibleStyleSheet slot and
        /// its own collection metadata.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.InvisibleWebStyleSheet>.AddChild(global::ServiceStudio.Model.InvisibleWebStyleSheet child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // At most one invisible style sheet is allowed. Adding another while one is set
                // fails this check.
                this.InvisibleStyleSheet.MustNotBeSet();
                this.InvisibleStyleSheet = child;
            });

            this.OnAfterChildAdded(child);

                    this.OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Same steps as removing the web style sheet: clear the slot, raise ChildDeleted, then
        /// report the removal with index -1.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.InvisibleWebStyleSheet>.RemoveChild(global::ServiceStudio.Model.InvisibleWebStyleSheet child)
        {
            int indexInParent = -1;

            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                this.InvisibleStyleSheet.MustBeSet();
                this.InvisibleStyleSheet = null;
            });

            this.OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildDeleted);

                    this.OnAfterChildRemoved(child, indexInParent);
        }

        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.InvisibleWebStyleSheet>.OnChildUpdate(global::ServiceStudio.Model.InvisibleWebStyleSheet child, Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                    this.OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.InvisibleWebStyleSheet>.GetChildCollectionMetadata(global::ServiceStudio.Model.InvisibleWebStyleSheet child)
        {
            return InvisibleStyleSheetCollectionMetadata;
        }

        ISSCollection<global::ServiceStudio.Model.InvisibleWebStyleSheet> ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.InvisibleWebStyleSheet>.GetChildCollection(global::ServiceStudio.Model.InvisibleWebStyleSheet child)
        {
                    return this.InvisibleStyleSheet.ToSSSequence();
        }

        /// <summary>
        /// Adding a theme value replaces the placeholder on first use, adds the child, and then
        /// notifies in the same order as the style sheets: child added, then collection created.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.ThemeValues>.AddChild(global::ServiceStudio.Model.ThemeValues child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize swaps the shared empty placeholder for a real collection on the first
                // add.
                this.ThemeValues = this.ThemeValues.Initialize(this, ThemeValuesCollectionMetadata);
                // Add returns a result that AndCheckResult checks, so an add the collection
                // refuses does not pass without notice.
                this.ThemeValues.Add(child).AndCheckResult();
            });

            this.OnAfterChildAdded(child);

            this.OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildCreated);
        }

        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.ThemeValues>.RemoveChild(global::ServiceStudio.Model.ThemeValues child)
        {
            // ThemeValues is unordered, so no index is reported and -1 is used.
            int indexInParent = -1;

            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
				        // Remove's result is checked, so removing a theme value that is not in the
				        // collection does not pass without notice.
				        this.ThemeValues.Remove(child).AndCheckResult();
            });

            this.OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildDeleted);

                    this.OnAfterChildRemoved(child, indexInParent);
        }

        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.ThemeValues>.OnChildUpdate(global::ServiceStudio.Model.ThemeValues child, Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                    this.OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.ThemeValues>.GetChildCollectionMetadata(global::ServiceStudio.Model.ThemeValues child)
        {
            return ThemeValuesCollectionMetadata;
        }

        ISSCollection<global::ServiceStudio.Model.ThemeValues> ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.ThemeValues>.GetChildCollection(global::ServiceStudio.Model.ThemeValues child)
        {
            return this.ThemeValues;
        }

        /// <summary>
        /// Same placeholder-then-add pattern as ThemeValues, but into the ordered Metadata
        /// sequence.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractMetadata>.AddChild(global::ServiceStudio.Model.AbstractMetadata child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize swaps the shared empty placeholder for a real sequence on the first
                // add.
                this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
                this.Metadata.Add(child).AndCheckResult();
            });

            this.OnAfterChildAdded(child);

            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractMetadata>.RemoveChild(global::ServiceStudio.Model.AbstractMetadata child)
        {
            // The index is read before removal so it can be reported to OnAfterChildRemoved.
            // AndCheckResult fails if the child is not in the sequence.
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();

            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
				        // The index read before this lambda is used here, so the removal targets
				        // exactly the position that is later reported to OnAfterChildRemoved.
				        this.Metadata.RemoveAt(indexInParent);
            });

            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

                    this.OnAfterChildRemoved(child, indexInParent);
        }

        void ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractMetadata>.OnChildUpdate(global::ServiceStudio.Model.AbstractMetadata child, Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                    this.OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractMetadata>.GetChildCollectionMetadata(global::ServiceStudio.Model.AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<global::ServiceStudio.Model.AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractMetadata>.GetChildCollection(global::ServiceStudio.Model.AbstractMetadata child)
        {
            return this.Metadata;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Maps a child kind to its collection. The three exact kind checks come before the is test
        /// for metadata, and the checks are disjoint. Any other kind goes to the base.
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

        #endregion

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// The order here matters. The two style sheets are created before ExtraOnAfterInit,
        /// because the constructors attach themselves to this theme through the IParent AddChild
        /// methods.
        /// </summary>
        public override void OnAfterInit()
        {
            // The base initialization runs before the style sheets are created, so base state is
            // ready when their constructors call back into AddChild.
            base.OnAfterInit();
            new WebStyleSheet(this);
            new InvisibleWebStyleSheet(this);
            this.ExtraOnAfterInit();
        }

        /// <summary>
        /// Convenience constructor: the explicit cast to IParent&lt;Theme&gt; selects the main
        /// constructor, so the ESpace must implement that interface.
        /// </summary>
        public Theme(ESpace parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.NewRuntime.Theme>)parent, name)
        {
        }

        #endregion

        #region Serialization

        /// <summary>
        /// The read order must match the write order in Serialize field for field. Reordering
        /// either side breaks undo data.
        /// </summary>
        public Theme(IUndoDeserializer reader) : base(reader)
        {
            // Placeholders are set first so that a throw in the reads below still leaves no null
            // collection. The reads then overwrite them.
            this._themeValues = Collections.EmptyCollection<ThemeValues>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();

            // The undo reader is used as an IBinaryDeserializer, so the reader passed in must be
            // one.
            var deserializer = (IBinaryDeserializer)reader;
            deserializer.Read(out this._createdBy);
            deserializer.Read(out this._lastModifiedBy);
            deserializer.Read(out this._lastModifiedDate);
            deserializer.Read(out this._lastMergedBy);
            deserializer.Read(out this._lastMergedDate);
            deserializer.Read(out this._public);
            // Children are read as typed references in the same order Serialize writes them: web
            // style sheet, invisible style sheet, theme values, metadata.
            deserializer.Read<WebStyleSheet>(out this._styleSheet);
            deserializer.Read<InvisibleWebStyleSheet>(out this._invisibleStyleSheet);
            deserializer.Read<ISSCollection<ThemeValues>>(out this._themeValues);
            // An absent collection comes back as null and is replaced with the shared empty
            // placeholder, so later code never sees null.
            if (this._themeValues == null)
            {
                this._themeValues = Collections.EmptyCollection<ThemeValues>();
            }
            deserializer.Read<ISSSequence<AbstractMetadata>>(out this._metadata);
            if (this._metadata == null)
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Each field and child is written only when the writer asks for it through
        /// ShouldSerialize, after the base fields, in the order the undo constructor reads them
        /// back.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(this._createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(this._lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(this._lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(this._lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(this._lastMergedDate);
            }
            if (writer.ShouldSerialize(PublicPropertyMetadata))
            {
                writer.Write(this._public);
            }
            if (writer.ShouldSerialize(StyleSheetCollectionMetadata))
            {
                // The style sheets are written as ISSSerializable single objects. The two
                // collections use the typed generic Write overloads.
                writer.Write((ISSSerializable)this.StyleSheet);
            }
            if (writer.ShouldSerialize(InvisibleStyleSheetCollectionMetadata))
            {
                writer.Write((ISSSerializable)this.InvisibleStyleSheet);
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
        /// Fields are assigned directly, bypassing the setters, so loading creates no undo records,
        /// applies no string normalisation and raises no property updates.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            this._createdBy = loader.GetString(CreatedByPropertyMetadata);
            this._lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            this._lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            this._lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            this._lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            this._public = loader.GetBoolean(PublicPropertyMetadata);
        }

        /// <summary>
        /// Each own field becomes an XML attribute only if ShouldSave agrees, so unsaved fields
        /// fall back to whatever the loader returns for a missing attribute.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, this._createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, this._lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, this._lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, this._lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, this._lastMergedDate);
            }
            if (saver.ShouldSave(this, PublicPropertyMetadata))
            {
                saver.AddAttribute(PublicPropertyMetadata, this._public);
            }
        }

        /// <summary>
        /// Child collections load after the base children, in the fixed order web style sheet,
        /// invisible style sheet, theme values, metadata. Each is guarded by ShouldLoad.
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
        /// Children are saved in the same order they are loaded, after the base children. Each is
        /// guarded by ShouldSave.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, StyleSheetCollectionMetadata))
            {
                saver.SaveChild(this, StyleSheetCollectionMetadata, this.StyleSheet);
            }
            if (saver.ShouldSave(this, InvisibleStyleSheetCollectionMetadata))
            {
                saver.SaveChild(this, InvisibleStyleSheetCollectionMetadata, this.InvisibleStyleSheet);
            }
            if (saver.ShouldSave(this, ThemeValuesCollectionMetadata))
            {
                // Theme values are saved in Key order so the saved file does not depend on the
                // order in memory. Metadata keeps its sequence order.
                saver.SaveChildren<ThemeValues>(this, ThemeValuesCollectionMetadata, this.ThemeValues.OrderBy(o => o.Key), this.ThemeValues.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                // Metadata is written in its sequence order, with its Count given as the expected
                // number of items.
                saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }
        #endregion

        #region Merge

        /// <summary>
        /// After a merge, one property update is raised for each own property that the merge
        /// actually set, in the same order as MergeRegularProperties.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(CreatedByPropertyMetadata))
            {
                this.OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                this.OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                this.OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                this.OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                this.OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(PublicPropertyMetadata))
            {
                this.OnPropertyUpdate(PublicPropertyMetadata);
            }
        }

        /// <summary>
        /// For each own property, either its metadata is recorded in skippedProperties or the
        /// foreign value is copied through the private setter. The setter still normalises,
        /// compares, records undo and raises an update only on a real change.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The matched foreign object is cast to Theme, the same as in MergeSequencesOrder.
            Theme foreignObject = (Theme)this.Match.ForeignObject;

            if (this.Match.SkipProperty(CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                this.SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
            }

            if (this.Match.SkipProperty(LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                this.SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
            }

            if (this.Match.SkipProperty(LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                this.SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
            }

            if (this.Match.SkipProperty(LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                this.SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
            }

            if (this.Match.SkipProperty(LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                this.SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
            }

            if (this.Match.SkipProperty(PublicPropertyMetadata))
            {
                skippedProperties.Add(PublicPropertyMetadata);
            }
            else
            {
                this.SetPublic(foreignObject.Public, SetReason.Merge);
            }
        }

        #endregion

        #region Extra Code


        /// <summary>
        /// Runs last in OnAfterInit, under the constructor's write lock, after both style sheets
        /// exist.
        /// </summary>
        private void ExtraOnAfterInit()
        {
            // The module's default theme becomes the base theme. If there is none, BaseTheme is
            // null and nothing below is copied.
            BaseTheme = OwnerESpace.DefaultThemeNewRuntime;

            //Copy theme properties with supplied values
            if (BaseTheme != null)
            {
                // Web Blocks and Images properties are copied from the default base theme so a new
                // theme starts with the same layout blocks and images. Other properties keep their
                // own defaults.
                foreach (var prop in Properties.Where(prop => prop.GetGroup(this) == "Web Blocks" || prop.GetGroup(this) == "Images"))
                {
                    // Each selected descriptor reads the base theme's value and writes it to this
                    // theme through the descriptor's setter, so the normal setters run. The group
                    // names must match exactly, including case.
                    prop.SetValue(this, prop.GetValue(BaseTheme));
                }

            }


        }

        #endregion

        #region Properties

        #region CreatedBy
        /// <summary>
        /// Null until loaded or set. The descriptor's default for CreatedBy is also null.
        /// </summary>
        private string _createdBy;
        /// <summary>
        /// These static delegates let CreateChangeField read and restore the raw field for undo
        /// without going through the public setter, its normalisation or its events.
        /// </summary>
        private readonly static Func<Theme, string> _createdByGetter = (Theme obj) => { return obj._createdBy; };
        private readonly static Action<Theme, string> _createdBySetter = (Theme obj, string val) => { obj._createdBy = val; };
        #endregion

        #region LastModifiedBy
        private string _lastModifiedBy;
        private readonly static Func<Theme, string> _lastModifiedByGetter = (Theme obj) => { return obj._lastModifiedBy; };
        private readonly static Action<Theme, string> _lastModifiedBySetter = (Theme obj, string val) => { obj._lastModifiedBy = val; };
        #endregion

        #region LastModifiedDate
        private DateTime _lastModifiedDate;
        private readonly static Func<Theme, DateTime> _lastModifiedDateGetter = (Theme obj) => { return obj._lastModifiedDate; };
        private readonly static Action<Theme, DateTime> _lastModifiedDateSetter = (Theme obj, DateTime val) => { obj._lastModifiedDate = val; };
        #endregion

        #region LastMergedBy
        private string _lastMergedBy;
        private readonly static Func<Theme, string> _lastMergedByGetter = (Theme obj) => { return obj._lastMergedBy; };
        private readonly static Action<Theme, string> _lastMergedBySetter = (Theme obj, string val) => { obj._lastMergedBy = val; };
        #endregion

        #region LastMergedDate
        private DateTime _lastMergedDate;
        private readonly static Func<Theme, DateTime> _lastMergedDateGetter = (Theme obj) => { return obj._lastMergedDate; };
        private readonly static Action<Theme, DateTime> _lastMergedDateSetter = (Theme obj, DateTime val) => { obj._lastMergedDate = val; };
        #endregion

        #region Public
        /// <summary>
        /// Defaults to false, which matches the descriptor's default lambda for Public.
        /// </summary>
        private bool _public;
        private readonly static Func<Theme, bool> _publicGetter = (Theme obj) => { return obj._public; };
        private readonly static Action<Theme, bool> _publicSetter = (Theme obj, bool val) => { obj._public = val; };
        #endregion

        #region Children

        #region StyleSheet
        /// <summary>
        /// Holds the single web style sheet. It is null only until OnAfterInit or InnerRefreshState
        /// creates one, or after RemoveChild clears it.
        /// </summary>
        private WebStyleSheet _styleSheet;
        private readonly static Func<Theme, WebStyleSheet> _styleSheetGetter = (Theme obj) => { return obj._styleSheet; };
        private readonly static Action<Theme, WebStyleSheet> _styleSheetSetter = (Theme obj, WebStyleSheet val) => { obj._styleSheet = val; };
        #endregion

        #region InvisibleStyleSheet
        private InvisibleWebStyleSheet _invisibleStyleSheet;
        private readonly static Func<Theme, InvisibleWebStyleSheet> _invisibleStyleSheetGetter = (Theme obj) => { return obj._invisibleStyleSheet; };
        private readonly static Action<Theme, InvisibleWebStyleSheet> _invisibleStyleSheetSetter = (Theme obj, InvisibleWebStyleSheet val) => { obj._invisibleStyleSheet = val; };
        #endregion

        #region ThemeValues
        /// <summary>
        /// The initializer and every constructor set the same placeholder, so the field is never
        /// null after construction.
        /// </summary>
        private ISSCollection<ThemeValues> _themeValues = Collections.EmptyCollection<ThemeValues>();
        private readonly static Func<Theme, ISSCollection<ThemeValues>> _themeValuesGetter =
            (Theme obj) => { return obj._themeValues; };
        private readonly static Action<Theme, ISSCollection<ThemeValues>> _themeValuesSetter =
            (Theme obj, ISSCollection<ThemeValues> val) => { obj._themeValues = val; };
        #endregion

        #region Metadata
        /// <summary>
        /// Placeholder sequence, replaced by Initialize on the first add or by
        /// InitializeCollectionDuringLoad.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private readonly static Func<Theme, ISSSequence<AbstractMetadata>> _metadataGetter =
            (Theme obj) => { return obj._metadata; };
        private readonly static Action<Theme, ISSSequence<AbstractMetadata>> _metadataSetter =
            (Theme obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };
        #endregion

        #endregion

        #region PropertiesMetadata

        #region CreatedBy
        /// <summary>
        /// Arguments are positional. CreatedBy differs from the four other audit properties only in
        /// its third argument, which is false where theirs is true.
        /// </summary>
        public readonly static PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
            "CreatedBy",
            "CreatedBy",
            false,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,  //is not a references
            false,  //it is not null
            false,
            true
            );
        #endregion

        #region LastModifiedBy
        public readonly static PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
            "LastModifiedBy",
            "LastModifiedBy",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,  //is not a references
            false,  //it is not null
            false,
            true
            );
        #endregion

        #region LastModifiedDate
        public readonly static PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
            "LastModifiedDate",
            "LastModifiedDate",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,  //is not a references
            false,  //it is not null
            false,
            true
            );
        #endregion

        #region LastMergedBy
        public readonly static PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
            "LastMergedBy",
            "LastMergedBy",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,  //is not a references
            false,  //it is not null
            false,
            true
            );
        #endregion

        #region LastMergedDate
        public readonly static PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
            "LastMergedDate",
            "LastMergedDate",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,  //is not a references
            false,  //it is not null
            false,
            true
            );
        #endregion

        #region Public
        /// <summary>
        /// Public's metadata differs from the audit properties in several positional flags,
        /// including the last one, which is false here.
        /// </summary>
        public readonly static PropertyMetadata PublicPropertyMetadata = new PropertyMetadata(
            "Public",
            "Public",
            true,
            string.Empty,
            true,
            false,
            false,
            false,
            false,
            false,
            true,
            false,
            false,
            false,
            false,  //is not a references
            false,  //it is not null
            false,
            false
            );
        #endregion


        #endregion

        #region CollectionsMetadata

        #region StyleSheet
        /// <summary>
        /// Typed to the WebStyleSheet kind. It differs from InvisibleStyleSheetCollectionMetadata
        /// only in its sixth boolean argument.
        /// </summary>
        public readonly static CollectionMetadata StyleSheetCollectionMetadata =
    new CollectionMetadata(
        CollectionIndex.StyleSheet,
        "StyleSheet",
        false,
        false,
        true,
        true,
        false,
        true,
        false,
        null,
        "Interface",
        false,
        typeof(global::ServiceStudio.Model.WebStyleSheet.Kind),
        false,
        false,
        false,
        false,
        false,
        false,   //is not a references
        false,  //it is not null
        false,  //grouped children may have relationship
        false  //is not reference based
        );
        #endregion

        #region InvisibleStyleSheet
        public readonly static CollectionMetadata InvisibleStyleSheetCollectionMetadata =
    new CollectionMetadata(
        CollectionIndex.InvisibleStyleSheet,
        "InvisibleStyleSheet",
        false,
        false,
        true,
        true,
        false,
        false,
        false,
        null,
        "Interface",
        false,
        typeof(global::ServiceStudio.Model.InvisibleWebStyleSheet.Kind),
        false,
        false,
        false,
        false,
        false,
        false,   //is not a references
        false,  //it is not null
        false,  //grouped children may have relationship
        false  //is not reference based
        );
        #endregion

        #region ThemeValues
        /// <summary>
        /// No name string is given here, unlike the style sheet entries, and the group argument is
        /// "All".
        /// </summary>
        public readonly static CollectionMetadata ThemeValuesCollectionMetadata =
    new CollectionMetadata(
        CollectionIndex.ThemeValues,
        null,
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
        typeof(global::ServiceStudio.Model.ThemeValues.Kind),
        false,
        false,
        false,
        false,
        false,
        false,   //is not a references
        false,  //it is not null
        false,  //grouped children may have relationship
        false  //is not reference based
        );
        #endregion

        #region Metadata
        /// <summary>
        /// Typed to AbstractMetadataKind, matching the is AbstractMetadataKind tests in
        /// AcceptsKindInCollection and GetChildCollectionMetadataForKind.
        /// </summary>
        public readonly static CollectionMetadata MetadataCollectionMetadata =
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
        typeof(global::ServiceStudio.Model.AbstractMetadataKind),
        false,
        true,
        false,
        false,
        true,
        false,   //is not a references
        false,  //it is not null
        false,  //grouped children may have relationship
        false  //is not reference based
        );
        #endregion

        #endregion Collections

        #region PropertyDescriptors

        #region CreatedBy
        /// <summary>
        /// The descriptor reads and writes through the public CreatedBy property, so edits made
        /// through descriptors get normalisation, undo and update events. Its default value is
        /// null.
        /// </summary>
        public readonly static PropertyDescriptors.StringPropertyDescriptor<Theme> CreatedByPropertyDescriptor =
            new PropertyDescriptors.StringPropertyDescriptor<Theme>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy,
                    "CreatedBy",
                    "Created By",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    (obj) => { return null; },
                    modelFeature: null
                ),
                (obj) => { return CreatedByPropertyMetadata; },
                (Theme obj) => { return obj.CreatedBy; },
                (Theme obj, string val) => { obj.CreatedBy = val; }
            );

        #endregion
        #region LastModifiedBy
        public readonly static PropertyDescriptors.StringPropertyDescriptor<Theme> LastModifiedByPropertyDescriptor =
            new PropertyDescriptors.StringPropertyDescriptor<Theme>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy,
                    "LastModifiedBy",
                    "Last Modified By",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    (obj) => { return null; },
                    modelFeature: null
                ),
                (obj) => { return LastModifiedByPropertyMetadata; },
                (Theme obj) => { return obj.LastModifiedBy; },
                (Theme obj, string val) => { obj.LastModifiedBy = val; }
            );

        #endregion
        #region LastModifiedDate
        /// <summary>
        /// DateTime descriptor with default(DateTime) as its default, going through the
        /// LastModifiedDate property and so through SetLastModifiedDate.
        /// </summary>
        public readonly static PropertyDescriptors.DateTimePropertyDescriptor<Theme> LastModifiedDatePropertyDescriptor =
            new PropertyDescriptors.DateTimePropertyDescriptor<Theme>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate,
                    "LastModifiedDate",
                    "Last Modified Date",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    (obj) => { return default(DateTime); },
                    modelFeature: null
                ),
                (obj) => { return LastModifiedDatePropertyMetadata; },
                (Theme obj) => { return obj.LastModifiedDate; },
                (Theme obj, DateTime val) => { obj.LastModifiedDate = val; }
            );

        #endregion
        #region LastMergedBy
        public readonly static PropertyDescriptors.StringPropertyDescriptor<Theme> LastMergedByPropertyDescriptor =
            new PropertyDescriptors.StringPropertyDescriptor<Theme>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy,
                    "LastMergedBy",
                    "Last Merged By",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    (obj) => { return null; },
                    modelFeature: null
                ),
                (obj) => { return LastMergedByPropertyMetadata; },
                (Theme obj) => { return obj.LastMergedBy; },
                (Theme obj, string val) => { obj.LastMergedBy = val; }
            );

        #endregion
        #region LastMergedDate
        public readonly static PropertyDescriptors.DateTimePropertyDescriptor<Theme> LastMergedDatePropertyDescriptor =
            new PropertyDescriptors.DateTimePropertyDescriptor<Theme>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate,
                    "LastMergedDate",
                    "Last Merged Date",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    (obj) => { return default(DateTime); },
                    modelFeature: null
                ),
                (obj) => { return LastMergedDatePropertyMetadata; },
                (Theme obj) => { return obj.LastMergedDate; },
                (Theme obj, DateTime val) => { obj.LastMergedDate = val; }
            );

        #endregion
        #region Public
        /// <summary>
        /// Public's descriptor is linked to the StrongDependency model feature.
        /// AddModelFeaturesUsages and PropertyIsReadOnly both act on this descriptor.
        /// </summary>
        public readonly static PropertyDescriptors.BooleanPropertyDescriptor<Theme> PublicPropertyDescriptor =
            new PropertyDescriptors.BooleanPropertyDescriptor<Theme>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.ThemePublic,
                    "Public",
                    "Public",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (obj) => { return false; },
                    modelFeature: ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency
                ),
                (obj) => { return PublicPropertyMetadata; },
                (Theme obj) => { return obj.Public; },
                (Theme obj, bool val) => { obj.Public = val; }
            );
        #endregion

        #endregion PropertyDescriptors

        #endregion

        #region Import

        /// <summary>
        /// Import conversion that turns a Theme source into a ReferenceTheme target.
        /// </summary>
        public sealed class FromThemeToReferenceThemeConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromThemeToReferenceThemeConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractThemeKind<Theme.Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractThemeKind<ReferenceTheme.Kind>.Instance;
        }

        /// <summary>
        /// Import conversion to a generic Reference whose perceived target kind is still
        /// ReferenceTheme.
        /// </summary>
        public sealed class FromThemeToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromThemeToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractThemeKind<Theme.Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractObjectKind<Reference.Kind>.Instance;
            public override AbstractObjectKind PerceivedTargetKind => AbstractThemeKind<ReferenceTheme.Kind>.Instance;
        }

        #endregion

        #region Scope

        /// <summary>
        /// Scope entry for a theme. Owner casts the stored owner object back to Theme. Everything
        /// else comes from the base class.
        /// </summary>
        private class ThemeScopeEntry : AbstractThemeScopeEntry
        {
            private Theme Owner { get { return (Theme)this.OwnerObject; } }

            public ThemeScopeEntry(ScopeEntry parent, AbstractObject context, Theme owner)
                : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Top-level scope cache for a theme. It adds no entries beyond those of the base class.
        /// </summary>
        private class ThemeScopeCache : AbstractThemeScopeCache
        {
            private Theme Owner { get { return (Theme)this.owner; } }

            public ThemeScopeCache(Theme owner)
                : base(owner)
            {
            }
            protected override void AddEntries()
            {
                base.AddEntries();
                //none
            }
        }

        /// <summary>
        /// A new entry is made on each call, tied to the given parent entry and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ThemeScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Creates the cache object only. When its entries are filled is decided by the base cache.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ThemeScopeCache(this);
        }

        #endregion

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Imported or merged themes may arrive without style sheets. Both are recreated here
            // so StyleSheet and InvisibleStyleSheet are set before the base refresh runs, since
            // other code such as ITheme.StyleSheet dereferences them.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (this.StyleSheet == null)
                {
                    new WebStyleSheet(this);
                }
                if (this.InvisibleStyleSheet == null)
                {
                    new InvisibleWebStyleSheet(this);
                }
            }
            // The base refresh runs only after any missing style sheets have been recreated.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        #region Ordering

        /// <summary>
        /// Own descriptors and child wrappers, built once. Public and the StyleSheet wrapper come
        /// first because CustomizePropertiesOrder moves them.
        /// </summary>
        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (this.specificProperties == null)
                {
                    this.specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
                        PublicPropertyDescriptor, //custom order dependency
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.StyleSheet, "StyleSheet"), //custom order dependency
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
                return this.specificProperties;
            }
        }

        /// <summary>
        /// Worked order: 15 inherited descriptors, then Public at index 15 and the StyleSheet
        /// wrapper at 16. If the base ordering leaves them in place, the list then begins Name,
        /// Description, Public, BaseTheme, StyleSheet, UseGrid.
        /// </summary>
        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Takes a lock on the Theme type so concurrent callers don't build the property
                // lists twice. The cached lists are reused after the first call.
                lock (typeof(Theme))
                {
                    if (this.inheritedProperties == null)
                    {
                        this.inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            BaseThemePropertyDescriptor, //custom order dependency
                            UseGridPropertyDescriptor,
                            GridColumnsPropertyDescriptor,
                            ColumnWidthPropertyDescriptor,
                            GutterWidthPropertyDescriptor,
                            GridWidthPropertyDescriptor,
                            GutterPercentagePropertyDescriptor,
                            MinWidthPropertyDescriptor,
                            MaxWidthPropertyDescriptor,
                            NormalPageLayoutPropertyDescriptor,
                            HeaderWebBlockPropertyDescriptor,
                            MenuWebBlockPropertyDescriptor,
                            FooterWebBlockPropertyDescriptor
                        };
                    }

                    if (this.propertyCollection == null)
                    {
                        this.propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        this.propertyCollection.AddRange(this.inheritedProperties);
                        this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                        // The reordering runs once, on the freshly merged list, before the list is
                        // cached.
                        this.CustomizePropertiesOrder(this.propertyCollection);
                    }
                    return this.propertyCollection;
                }
            }
        }

        #endregion

        #region LicensePlate

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // A usage is added if any item's kind has no model feature or a feature other than
            // ThemeEditor. If every item's kind is ThemeEditor, nothing is added. The Metadata
            // check below works the same way with ElementsMetadata.
            if (ThemeValues.Any(c => c.AbstractObjectKind.ModelFeature is null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor))
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor, null);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature is null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
        #endregion

        #region Interface Impl
        /// <summary>
        /// Explicit interface views return the same objects typed as AbstractStyleSheet.
        /// </summary>
        AbstractStyleSheet Interfaces.IObjectWithWebStyleSheet.StyleSheet
        {
            get { return this.StyleSheet; }
        }

        AbstractStyleSheet Interfaces.IObjectWithInvisibleWebStyleSheet.InvisibleStyleSheet
        {
            get { return this.InvisibleStyleSheet; }
        }

        /// <summary>
        /// Exposes the ThemeValues collection itself, typed as AbstractThemeValues, with no copy.
        /// </summary>
        public override IEnumerable<AbstractThemeValues> ThemeStyleValues
        {
            get { return ThemeValues; }
        }

        /// <summary>
        /// Updates the first theme value whose PropertyName matches. If none matches, a new
        /// ThemeValues is created; its constructor attaches it to this theme through the IParent
        /// add path.
        /// </summary>
        public override void AddOrUpdateThemeValue(ServiceStudio.Framework.Model.ThemeProperty prop, string value)
        {
            // The lookup key is the text from prop.ToString(). Matching uses ordinal string
            // equality, so a stored PropertyName that differs only in case counts as a different
            // entry.
            string propertyName = prop.ToString();

            foreach (var themeValue in ThemeStyleValues)
            {
                if (themeValue.PropertyName == propertyName)
                {
                    themeValue.PropertyValue = value;
                    return;
                }
            }
            // If nothing matched, a new ThemeValues is created. Name and value are then set after
            // the child has already joined ThemeValues, each through its own setter.
            var newThemeValue = new ThemeValues(this);
            newThemeValue.PropertyName = propertyName;
            newThemeValue.PropertyValue = value;
        }

        /// <summary>
        /// The filter is lazy: props is read only when the result is enumerated, so later changes
        /// to the set affect the outcome.
        /// </summary>
        public override IEnumerable<AbstractThemeValues> GetThemeValuesByProps(System.Collections.Generic.HashSet<string> props)
        {
            return ThemeStyleValues.Where(themeValue => props.Contains(themeValue.PropertyName));
        }

        /// <summary>
        /// Writes the effective value of the invisible style sheet, so that style sheet must
        /// already exist.
        /// </summary>
        protected override void SetInvisibleStyleSheet(string value)
        {
            this.InvisibleStyleSheet.EffectiveValue = value;
        }

        #endregion

        #region Verify

        /// <summary>
        /// Reports a loop in the base theme chain. A public theme also gets a message for each web
        /// block property that refers to a non-public WebBlock, and for a base theme that is a
        /// non-public Theme.
        /// </summary>
        internal override void InnerVerify(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // BaseThemeLoopSequence returns an empty string when the base chain has no loop. Any
            // other text is reported as the message argument.
            string themeHierachy = this.BaseThemeLoopSequence(null);
            if (!themeHierachy.IsEmpty())
            {
                addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.RecursiveThemeHierarchy, themeHierachy));
            }

            if (Public)
            {
                // Web block properties are found by checking whether each descriptor's C# type is
                // assignable to IWebBlock, so no list of block property names is kept here.
                foreach (var prop in Properties.Where(prop => typeof(ServiceStudio.Model.Interfaces.IWebBlock).IsAssignableFrom(prop.PropertyCSharpType)))
                {
                    var referedObject = (Interfaces.IWebBlock)prop.GetValue(this);
                    if (referedObject != null && !IsPublic(referedObject))
                    {
                        // The message points at both the Public descriptor and the offending block
                        // property, and names the block as it is seen from this theme.
                        addMessage(new ServiceStudio.Verify.VerifyMessage(this, new[] { PublicPropertyDescriptor, prop }, ServiceStudio.Verify.VerifyMessageId.InvalidPublic_ThemeWebBlockNotPublic, Name, referedObject.AsAbstractObject.GetNameUsedInReference(this), prop.GetDisplayName(this)));
                    }
                }

                // Only a Theme base theme is checked. Other AbstractTheme kinds never raise this
                // message.
                if (BaseTheme is Theme baseTheme && !baseTheme.Public)
                {
                    var message = new ServiceStudio.Verify.VerifyMessage(this, BaseThemePropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.InvalidPublic_ThemeBaseThemeNotPublic, DisplayName, baseTheme.DisplayName);

                    addMessage(message);
                }

            }
        }

        /// <summary>
        /// Only a WebBlock has a Public flag. Every other IWebBlock kind counts as public.
        /// </summary>
        private bool IsPublic(Interfaces.IWebBlock webBlock)
        {
            return !(webBlock is NRNodes.WebBlock nrWebBlock) || nrWebBlock.Public;
        }
        #endregion

        #region Refresh

        /// <summary>
        /// Recomputes grid settings when a grid input changes, or when the base theme changes while
        /// UseGrid is NotSet, since the grid is then taken from the base theme. The
        /// settingGridProperties flag stops re-entry, because the assignments below raise further
        /// refreshes that would land here again.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Stays true unless the change was to Public, Name or Description. Only a true value
            // leads to email screen invalidation at the end.
            bool refreshProcess = true;

            // The base refresh always runs first, including during the nested call that returns
            // early below.
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // Example: changing BaseTheme while UseGrid is Yes does not enter this branch. With
            // UseGrid NotSet the grid comes from the base theme, so it is recomputed.
            if (wasSet(ColumnWidthPropertyMetadata) || wasSet(GutterWidthPropertyMetadata) || wasSet(GridColumnsPropertyMetadata) ||
                wasSet(GutterPercentagePropertyMetadata) || wasSet(MinWidthPropertyMetadata) || wasSet(MaxWidthPropertyMetadata) ||
                wasSet(UseGridPropertyMetadata) || (wasSet(BaseThemePropertyMetadata) && UseGrid == GridType.NotSet))
            {
                if (this.settingGridProperties)
                {
                    // A nested refresh caused by the grid assignments below must not recompute
                    // again. It also skips the Public and email-screen handling further down for
                    // that nested call.
                    return;
                }
                this.settingGridProperties = true;
                try
                {
                    // Toggling UseGrid resets the dependent values so the grid stays consistent.
                    // Turning it off gives a single column with zero gutter and zero width.
                    // Turning it on restores the defaults and clears MinWidth and MaxWidth.
                    if (wasSet(UseGridPropertyMetadata))
                    {
                        if (UseGrid == GridType.No) //grid was changed to off
                        {
                            // These are the grid-off values: one column, no gutter, column width 1
                            // and grid width 0.
                            GridColumns = 1;
                            GutterWidth = 0;
                            ColumnWidth = 1;
                            GridWidth = 0;
                        }
                        else
                        {   //grid was changed to on
                            GridColumns = GridColumnsDefaultValue;
                            GutterWidth = GutterWidthDefaultValue;
                            ColumnWidth = ColumnWidthDefaultValue;
                            GutterPercentage = GutterPercentageDefaultValue;
                            MinWidth = null;
                            MaxWidth = null;
                        }
                    }
                    // This must run after the reset above so the computed values use the new
                    // inputs.
                    ComputeGridProperties();
                    // InvisibleStyleSheet can be null here, for example before OnAfterInit or
                    // InnerRefreshState has created it.
                    if (InvisibleStyleSheet != null)
                    {
                        ComputeInvisibleStyleSheet(); //because of the grid properties, the invisible css needs to be updated!
                    }

                    // Every web flow in the module is told the theme changed, because screens
                    // built on it depend on the grid values.
                    OwnerESpace.NRWebFlows.Apply(flow => flow.OnThemeChanged());
                }
                finally
                {
                    // The finally block clears the flag even if computing or notifying throws, so
                    // later refreshes are not blocked.
                    this.settingGridProperties = false;
                }
            }

            // Changing Public only affects the verification of themes that refer to this one, so
            // their verify caches are cleared and email screens are left alone. Name or
            // Description changes also skip email screen invalidation.
            if (wasSet(PublicPropertyMetadata))
            {
                refreshProcess = false;
                // Themes that refer to this one may use it as a public base, so their own verify
                // results go stale.
                this.ReferersOfType<Theme>().Apply(t => t.InvalidateSelfVerifyCache());
            }
            else if (wasSet(NamePropertyMetadata) || wasSet(DescriptionPropertyMetadata))
            {
                refreshProcess = false;
            }

            // Any other refresh reason may change how email screens render with this theme, so
            // their verify caches are cleared.
            if (refreshProcess)
                InvalidateAffectedEmailScreens();
        }

        /// <summary>
        /// The base order is applied first, then Public is placed after Description and the
        /// StyleSheet wrapper after BaseTheme. The entries marked custom order dependency must stay
        /// in the lists for these moves to find them.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            // The StyleSheet child wrapper is looked up by collection index, because the list
            // holds the wrapper object rather than the style sheet itself.
            var stylesheetProp = GetChildPropertyDescriptor(CollectionIndex.StyleSheet);
            // Public is placed right after Description.
            properties.MoveAfter(PublicPropertyDescriptor, DescriptionPropertyDescriptor);
            // The StyleSheet entry is placed right after BaseTheme.
            properties.MoveAfter(stylesheetProp, BaseThemePropertyDescriptor);
        }

        /// <summary>
        /// Every change in any child collection, such as a theme value added or a style sheet
        /// updated, invalidates the affected email screens.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            InvalidateAffectedEmailScreens();
        }

        /// <summary>
        /// Goes from the affected web flows to their EmailScreen nodes and clears each one's verify
        /// cache. No screen is rebuilt here.
        /// </summary>
        private void InvalidateAffectedEmailScreens()
        {
            GetAllAffectedWebFlows()
                .SelectMany(f => f.Nodes.OfType<NRNodes.EmailScreen>())
                .Apply(m => m.InvalidateSelfVerifyCache());
        }

        #endregion

        #region Concurrency

        /// <summary>
        /// On top of the base usages, a StrongDependency usage for Public is added when
        /// AddStrongDependencyUsageIfNeeded decides it is needed.
        /// </summary>
        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);
            this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
        }

        /// <summary>
        /// Example: in a library module a strong-dependency property is read-only only if
        /// base.PropertyIsReadOnly says so. Elsewhere, the strong-dependency flag alone makes it
        /// read-only.
        /// </summary>
        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // Properties marked read-only under strong dependencies stay editable in library
            // modules.
            return base.PropertyIsReadOnly(prop) || (prop.IsReadOnlyInPropertiesWithStrongDependencies(this) && !OwnerESpace.IsLibraryEspace);
        }
        #endregion
    }
}
