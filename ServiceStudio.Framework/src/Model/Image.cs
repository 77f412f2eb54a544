/*
 * Models an image element that lives directly under an ESpace. Besides the content, size, file
 * name and format kept in AbstractImage, it holds who created, last modified and last merged it,
 * when, and whether it is public, and it owns a collection of localized images and an ordered
 * sequence of metadata. Explicit interface members forward the BridaNia API to these properties,
 * so outside calls take the same setter path as edits. Edits to the audit and Public fields go
 * through private setters that normalize the value, record undo, take the write lock and raise an
 * update, while loading and deserialization write the fields directly. The nested Kind tells the
 * loader, merge, import and the create dialog how to build an image, and the rest of the class
 * handles serialization, merging, scope entries and the size check in verification.
 */
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Merge;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using System.IO;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ImageFormat = BridaNia.Model.UI.ImageFormat;

namespace ServiceStudio.Model {

    public sealed partial class Image :    AbstractImage,
                                   ITopLevelReferenceableElement,
                                   IShareable<BridaNia.Model.UI.IImage, BridaNia.Model.UI.IImageSignature>,
                                   BridaNia.Model.UI.IImage,
                                   ServiceStudio.PluginAPI.Model.IImage,
                                   IParent<LocalizedImage>,
                                   IParent<AbstractMetadata> {
        /// <summary>
        /// The limit is 1024 × 1024 = 1,048,576 bytes. InnerVerify compares Binary.Length against
        /// it and also passes it to Storage.GetFormatedBinaryLength to build the text shown in the
        /// verification message.
        /// </summary>
        private const int IMAGE_SIZE_LIMIT = 1024 * 1024; // chosen: the tree holds no value for this
        /// <summary>
        /// Backing fields for the audit and visibility properties. The public setters reach them
        /// only through the Set methods below. LoadPropertyAttributes, the deserializing
        /// constructor and the static getter and setter delegates write them directly, so those
        /// paths record no undo and raise no update.
        /// </summary>
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private bool _public;
        /// <summary>
        /// Starts as the shared empty placeholder rather than null. AddChild or
        /// InitializeCollectionDuringLoad replaces it with a real collection owned by this image.
        /// </summary>
        private ISSCollection<LocalizedImage> _localizedImages = Collections.EmptyCollection<LocalizedImage>();
        /// <summary>
        /// Same placeholder rule as the localized images, but as an ordered sequence. Positions
        /// matter here, as RemoveChild and MergeSequencesOrder show.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Per-instance cache for the Properties getter. It stays null until that getter is first
        /// read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so all images share them once built. specificProperties is
        /// filled on the first read of SpecificPropertyCollection. The other two are filled inside
        /// the lock taken by PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        #region BridaNia.Model.UI implementation

        /// <summary>
        /// The explicit interface members read and write through the public properties instead of
        /// the fields. An API write therefore gets the same normalization, undo step and update
        /// event as an edit in the designer.
        /// </summary>
        string BridaNia.Model.UI.IImage.CreatedBy {
            get {
                return CreatedBy;
            }
            set {
                CreatedBy = value;
            }
        }

        string BridaNia.Model.UI.IImage.Description {
            get {
                return Description;
            }
            set {
                Description = value;
            }
        }

        /// <summary>
        /// The getter casts the folder to the BridaNia interface type. The setter converts the
        /// incoming interface value back to AbstractModelFolder through TryCast, which receives
        /// this image and the property name "Folder".
        /// </summary>
        BridaNia.Model.IFolder BridaNia.Model.UI.IImage.Folder {
            get {
                return (BridaNia.Model.IFolder)Folder;
            }
            set {
                Folder = API.V1.ModelExtensions.TryCast<AbstractModelFolder>(this, value, "Folder");
            }
        }

        string BridaNia.Model.UI.IImage.LastMergedBy {
            get {
                return LastMergedBy;
            }
            set {
                LastMergedBy = value;
            }
        }

        DateTime BridaNia.Model.UI.IImage.LastMergedDate {
            get {
                return LastMergedDate;
            }
            set {
                LastMergedDate = value;
            }
        }

        string BridaNia.Model.UI.IImage.LastModifiedBy {
            get {
                return LastModifiedBy;
            }
            set {
                LastModifiedBy = value;
            }
        }

        DateTime BridaNia.Model.UI.IImage.LastModifiedDate {
            get {
                return LastModifiedDate;
            }
            set {
                LastModifiedDate = value;
            }
        }
        bool BridaNia.Model.UI.IImage.Public {
            get {
                return Public;
            }
            set {
                Public = value;
            }
        }

        /// <summary>
        /// Read-only. The ids come from GetTextResourcesIds each time the property is read, so
        /// nothing is cached here.
        /// </summary>
        IEnumerable<string> BridaNia.Model.UI.IImage.TextResourcesIds {
            get {
                return GetTextResourcesIds();
            }
        }
        /// <summary>
        /// OfType filters lazily. Each enumeration sees the collection as it is at that moment, and
        /// only items that implement the interface appear.
        /// </summary>
        IEnumerable<BridaNia.Model.UI.ILocalizedImage> BridaNia.Model.UI.IImage.LocalizedImages {
            get {
                return LocalizedImages.OfType<BridaNia.Model.UI.ILocalizedImage>();
            }
        }

        /// <summary>
        /// The wrapper gets a function rather than the sequence itself, so it reads Metadata when
        /// used. It therefore sees the real sequence that replaces the empty placeholder after the
        /// first add. The second lambda passes each element through unchanged.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IImage.Metadata {
            get {
                return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        /// <summary>
        /// When there are no text resources, the null-conditional chain falls back to an empty
        /// sequence. Callers can then enumerate without a null check.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IImage.TextResources {
            get { 
                return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); 
            }
        }

        /// <summary>
        /// The factory receives this image as the first argument and null as the second, along with
        /// the caller's name and managedBy. The image is the element the new metadata is created
        /// for.
        /// </summary>
        T BridaNia.Model.UI.IImage.CreateMetadata<T>(string name, string managedBy) {
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <summary>
        /// The API passes a culture enum value. It is turned into a CultureInfo first, so the
        /// class's own CreateOrUpdateTranslation, which works with CultureInfo, handles it.
        /// </summary>
        void BridaNia.Model.UI.IImage.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        /// <summary>
        /// Only renames the call: the behavior for the given text id is created or updated by
        /// CreateOrUpdateTranslationBehavior.
        /// </summary>
        void BridaNia.Model.UI.IImage.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        #region BridaNia.Model.UI.Signature implementation

        /// <summary>
        /// The signature members are a read-only view of the same fields that the IImage members
        /// read and write. A signature and a full image therefore report identical audit values.
        /// </summary>
        string BridaNia.Model.UI.IImageSignature.CreatedBy {
            get { return CreatedBy; }
        }

        string BridaNia.Model.UI.IImageSignature.LastMergedBy {
            get { return LastMergedBy; }
        }

        DateTime BridaNia.Model.UI.IImageSignature.LastMergedDate {
            get { return LastMergedDate; }
        }

        string BridaNia.Model.UI.IImageSignature.LastModifiedBy {
            get { return LastModifiedBy; }
        }

        DateTime BridaNia.Model.UI.IImageSignature.LastModifiedDate {
            get { return LastModifiedDate; }
        }

        /// <summary>
        /// As with the IImage member above, OfType is evaluated lazily and keeps only items that
        /// implement the signature interface.
        /// </summary>
        IEnumerable<BridaNia.Model.UI.ILocalizedImageSignature> BridaNia.Model.UI.IImageSignature.LocalizedImages {
            get { return LocalizedImages.OfType<BridaNia.Model.UI.ILocalizedImageSignature>(); }
        }

        /// <summary>
        /// Replaces the image content in place. The binary must not be null. When metadata is not
        /// supplied, it is read from the bytes and must describe a valid image.
        /// </summary>
        public void ChangeImage(byte[] binary, string originalPath, ImageMetadata metadata = null) {
            DebugExtensions.MustBeSet(binary, "Image binary cannot be null");

            if (metadata == null) {
                // Metadata is derived from the bytes only when the caller did not provide it. The
                // SetImageContent overload that takes a format and size skips this probe.
                metadata = Runtime.Instance.GetImageMetadata(binary, true);
                // Only probed metadata is checked for validity. Metadata supplied by the caller,
                // including the one SetImageContent builds from a format and size, is used as
                // given.
                DebugExtensions.MustBeTrue(metadata.IsValidImage, "Image format could not be determined");
            }

            // The binary is stored as the same array the caller passed; nothing here makes a copy.
            Binary = binary;
            // Keeps only the file name. For example, "C:\pics\logo.png" gives "logo.png".
            OriginalFilename = Path.GetFileName(originalPath);
            // The format comes from the metadata, not from the file extension. A renamed file
            // still records its real format.
            OriginalFormat = metadata.FormatExtension;
            // With caller-supplied metadata these are the caller's numbers, not measured from the
            // bytes. For example, SetImageContent with a width of 200 and a height of 100 stores
            // 200 and 100 whatever the binary holds.
            Width = metadata.Width;
            Height = metadata.Height;

            // The element is renamed after the file. For example, "logo.png" gives the name
            // "logo". The name changes every time the content is replaced.
            SetName(Path.GetFileNameWithoutExtension(OriginalFilename));
            // The runtime path depends on the content and format, so it is invalidated after they
            // change.
            InvalidateRuntimePath();
        }
        #endregion

        #region BridaNia.Model.UI.Retriever implementation

        /// <summary>
        /// Without a format or size, ChangeImage probes the bytes for metadata and requires them to
        /// form a valid image.
        /// </summary>
        void BridaNia.Model.UI.IImage.SetImageContent(byte[] binary, string originalPath) {
            ChangeImage(binary, originalPath);
        }

        /// <summary>
        /// The format, width and height are trusted. CreateImageMetadata turns them into metadata,
        /// so ChangeImage skips both the probe and the validity check.
        /// </summary>
        void BridaNia.Model.UI.IImage.SetImageContent(byte[] binary, string originalPath, ImageFormat format, int width, int height) {
            ChangeImage(binary, originalPath, CreateImageMetadata(format, width, height));
        }

        BridaNia.Model.UI.ILocalizedImage BridaNia.Model.UI.IImage.CreateLocalizedImage(BridaNia.Model.Data.ILocale locale, byte[] binary, string originalPath, BridaNia.Model.IKey key) {
            // The key is converted to this model's ObjectKey before the localized image is created
            // under this image.
            BridaNia.Model.UI.ILocalizedImage result = LocalizedImage.Create(this, binary, originalPath, ToObjectKey(key));
            // A null locale leaves the locale that Create assigned.
            if (locale != null)
                result.Locale = locale;

            // The new localized image is returned after its locale has been set, when one was
            // given.
            return result;
        }

        /// <summary>
        /// Maps by enum member name. Any format with no member of the same name in ImageFormats
        /// becomes Unknown, so this never throws.
        /// </summary>
        static ImageFormats Convert(ImageFormat format) {
            // Enum.TryParse with this overload compares names case-sensitively. The two enums must
            // spell matching members identically, or the value falls to Unknown.
            ImageFormats result;
            if (Enum.TryParse<ImageFormats>(format.ToString(), out result))
                return result;

            return ImageFormats.Unknown;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// IsValidImage is not set here. ChangeImage only checks validity for metadata it probes
        /// itself, so this object is accepted without that check.
        /// </summary>
        internal static ImageMetadata CreateImageMetadata(ImageFormat format, int width, int height) {
            // The extension is the lower-cased enum name. A format member named "Png" gives "png".
            // Format and extension therefore always come from the same value.
            return new ImageMetadata() { Format = Convert(format), FormatExtension = format.ToString().ToLower(), Width = width, Height = height };
        }
        #endregion

        #region ITopLevelReferenceableElement Members

        /// <summary>
        /// Every image shares the single Kind instance.
        /// </summary>
        public sealed override AbstractImageKind AbstractImageKind {
            get { return Kind.Instance; }
        }

        /// <summary>
        /// The Kind object holds the type-level rules for images: their names, how the loader and
        /// merge create them, where they may be placed, how import resolves references to them,
        /// which properties and child collections they declare, and how the create command builds a
        /// new one from a file.
        /// </summary>
        public sealed class Kind : AbstractImageKind<Image.Kind> {

            /// <summary>
            /// TagName, DisplayName and DocName all return the same text, "Image".
            /// </summary>
            public override string TagName {
                get { return "Image"; }
            }

            public override string DisplayName {
                get { return "Image"; }
            }

            /// <summary>
            /// The loader and merge both create an image through the private key-only constructor.
            /// Its properties and children are filled in afterwards by loading or merging.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new Image(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new Image(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Images may only be placed directly under an ESpace, on top of the base rules.
                return base.BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
                // If the base import finds no reference, this falls back to the top-level
                // reference lookup on the referer.
                return base.CreateReferenceOnImport(args) ?? ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                // The base data is set first, then the element's own additional data, for both
                // definitions and references.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public override RuntimeKind RuntimeKind {
                get { return RuntimeKind.Image; }
            }

            public override bool IsCompilationUnit {
                get { return true; }
            }

            public override string DocName {
                get { return "Image"; }
            }

            public override bool DocSummary {
                get { return true; }
            }

            public override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.Image; }
            }

            /// <summary>
            /// The pairs come in a fixed order: nine descriptors from AbstractImage, then the six
            /// declared in Image. Name is paired with NamePropertyMetadataDefault rather than a
            /// plain NamePropertyMetadata. The iterator builds new pairs on every enumeration.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.NamePropertyDescriptor, AbstractImage.NamePropertyMetadataDefault);
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.DescriptionPropertyDescriptor, AbstractImage.DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.WidthPropertyDescriptor, AbstractImage.WidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.HeightPropertyDescriptor, AbstractImage.HeightPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.RuntimePathPropertyDescriptor, AbstractImage.RuntimePathPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.OriginalFilenamePropertyDescriptor, AbstractImage.OriginalFilenamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.OriginalFormatPropertyDescriptor, AbstractImage.OriginalFormatPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.BinaryPropertyDescriptor, AbstractImage.BinaryPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractImage.FolderPropertyDescriptor, AbstractImage.FolderPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Image.PublicPropertyDescriptor, Image.PublicPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Image.CreatedByPropertyDescriptor, Image.CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Image.LastModifiedByPropertyDescriptor, Image.LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Image.LastModifiedDatePropertyDescriptor, Image.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Image.LastMergedByPropertyDescriptor, Image.LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)Image.LastMergedDatePropertyDescriptor, Image.LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// Declares one runtime property, built as the triplet ("URL", true, "Text").
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    yield return Triplet.Create("URL", true, "Text");
                }
            }

            /// <summary>
            /// The kind lists only the two collections Image declares. The instance's
            /// ChildCollections also includes the text resources collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return Image.LocalizedImagesCollectionMetadata;
                    yield return Image.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Asks the user for an image file and creates the image in the referer's ESpace. It
            /// returns null when the dialog is cancelled or the file cannot be read.
            /// </summary>
            public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter) {
                // The dialog title joins the create label and the display name with a space. A
                // label "New" gives "New Image".
                string header = LabelOverrideForCreateOperation + " " + DisplayName;
                // The dialog opens in the last folder used for opening images and filters for
                // image files.
                string file = Runtime.Instance.ShowOpenFileDialog(targetPresenter.Aggregator, header, Runtime.LastUsedFolder.OpenImage, null, Runtime.FileDialogFilter.Image);

                // An empty path means the dialog was dismissed.
                if (!file.IsEmpty()) {
                    // The same header is passed to the read, so the read uses the title the dialog
                    // showed.
                    byte[] binary = Runtime.Instance.ReadImageBinary(targetPresenter.Aggregator, header, file);
                    // ReadImageBinary returns null on failure. Nothing is created in that case.
                    if (binary != null) {
                        // The image is always created in the referer's owner ESpace, whatever the
                        // referer is. No metadata or key is passed, so Create probes the bytes and
                        // a new key is made.
                        Image image = Image.Create(referer.OwnerESpace, binary, file);

                        // The referer can be any object. The as-cast gives null for anything that
                        // is not a Theme, and those skip the Public step.
                        Theme paretTheme = referer as Theme;
                        // An image created from a public theme starts public, so the theme can
                        // expose it.
                        if (paretTheme != null && paretTheme.Public) {
                            // This goes through the Public setter, so the change is recorded for
                            // undo and raises an update on the new image.
                            image.Public = true;
                        }

                        return image;
                    }
                }
                // Reached when the dialog was dismissed or the bytes could not be read. No image
                // is created in either case.
                return null;
            }
        }

        /// <summary>
        /// Declares that an Image can be converted into a ReferenceImage. The base conversion class
        /// does the work; this class only names the source and target kinds.
        /// </summary>
        public sealed class FromImageToReferenceImageConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<Image.FromImageToReferenceImageConversion> {
            public override AbstractObjectKind SourceKind {
                get { return AbstractImageKind<Image.Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind {
                get { return AbstractImageKind<ReferenceImage.Kind>.Instance; }
            }
        }

        /// <summary>
        /// Declares that an Image can be converted into a generic Reference. The perceived target
        /// below is what users are shown.
        /// </summary>
        public sealed class FromImageToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<Image.FromImageToReferenceConversion> {

            public override AbstractObjectKind SourceKind {
                get {
                    return AbstractImageKind<Image.Kind>.Instance;
                }
            }

            public override AbstractObjectKind TargetKind {
                get {
                    return AbstractObjectKind<Reference.Kind>.Instance;
                }
            }

            /// <summary>
            /// The conversion really produces a generic Reference, but users see it as a
            /// ReferenceImage.
            /// </summary>
            public override AbstractObjectKind PerceivedTargetKind {
                get {
                    return AbstractImageKind<ReferenceImage.Kind>.Instance;
                }
            }
        }

        #endregion

        #region Properties

    #region Public

        /// <summary>
        /// Each public setter passes SetReason.PropertyChanged. Merge calls the same private
        /// setters with SetReason.Merge instead.
        /// </summary>
        public string CreatedBy {
            get {
                return _createdBy;
            }
            set {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }

        public string LastModifiedBy {
            get {
                return _lastModifiedBy;
            }
            set {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }

        public DateTime LastModifiedDate {
            get {
                return _lastModifiedDate;
            }
            set {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }

        public string LastMergedBy {
            get {
                return _lastMergedBy;
            }
            set {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }

        public DateTime LastMergedDate {
            get {
                return _lastMergedDate;
            }
            set {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }

        public bool Public {
            get {
                return _public;
            }
            set {
                SetPublic(value, SetReason.PropertyChanged);
            }
        }

    #endregion

        /// <summary>
        /// An explicit cast: a parent that is not an ESpace throws InvalidCastException, and a null
        /// parent gives null. Kind.IsAllowedInKind admits only ESpace parents.
        /// </summary>
        public ESpace Parent {
            get { return (ESpace)GetParent(); }
        }
        #endregion

        #region Methods

    #region Visitor
        // ==============================
        // Visitor patterns
        // ==============================

        public sealed override void Execute(ParentDependentAction action) {
            // The action receives the parent ESpace and this image, typed as Image.
            action.Execute<Image>(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            // The call binds to the Visit overload for Image, so the visitor handles this element
            // as an Image rather than as its base type.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            // The enter and exit hooks call the Image overloads. The result of OnEnter goes back
            // to the recursive traversal unchanged.
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        #endregion

    #region Properties

                // ==============================
                // Get and Set Properties
                // ==============================

        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // The descriptor list is built once and cached. Later calls return the same array.
                if (properties == null) {
                    // The six own descriptors are appended after the base ones in this order.
                    // PropertyCollection orders them differently, putting Public first and then
                    // moving it after Description.
                    properties = base.Properties.Concat(
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        PublicPropertyDescriptor
                    ).ToArray();
                }

                return properties;
            }
        }

        /// <summary>
        /// Matches this class's own properties first. Other names go to the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            // String equality here is ordinal and case-sensitive. A name such as "createdby"
            // matches none of these and is passed to the base class.
            if (name == CreatedByPropertyDescriptor.Name)
                return CreatedByPropertyDescriptor;

            if (name == LastModifiedByPropertyDescriptor.Name)
                return LastModifiedByPropertyDescriptor;

            if (name == LastModifiedDatePropertyDescriptor.Name)
                return LastModifiedDatePropertyDescriptor;

            if (name == LastMergedByPropertyDescriptor.Name)
                return LastMergedByPropertyDescriptor;

            if (name == LastMergedDatePropertyDescriptor.Name)
                return LastMergedDatePropertyDescriptor;

            if (name == PublicPropertyDescriptor.Name)
                return PublicPropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        // ==============================
        // Validation
        // ==============================
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            // Adds no property checks of its own. The only image-specific check, the size limit,
            // is in InnerVerify.
            base.ValidateProperties(addMessage);
        }

        // ==============================
        // Children
        // ==============================
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // This set includes collections that may hold such children at any depth.
            // GetCollectionsThatMayHaveChildrenOfTypeDirectly below lists only immediate children,
            // which is why its intermediate-object case omits LocalizedImages.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield return LocalizedImagesCollectionMetadata;
                yield break;
            }
            // IObjectWithMetadata, IReferenceableElement and LocalizedImage each map to
            // LocalizedImages alone. Metadata appears only in the IIntermediateObject case.
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return LocalizedImagesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return LocalizedImagesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(LocalizedImage)) {
                yield return LocalizedImagesCollectionMetadata;
                yield break;
            }
            // For any other type, no collection is yielded. The type is only checked against the
            // ESpace element selector.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Same branches as the method above, except that IIntermediateObject yields only the
            // metadata sequence.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return LocalizedImagesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return LocalizedImagesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(LocalizedImage)) {
                yield return LocalizedImagesCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        private void SetCreatedBy(string value, SetReason reason) {
            // The value is normalized before comparing. Input that normalizes to the current value
            // records no undo step and raises no update.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    // The undo entry is created before the field is written, so it captures the
                    // old value. Reordering these lines would make undo restore the new value.
                    Undo.Operations.CreateChangeField<
                        Image,
                        string>(                        this,
                        _createdByGetter,
                        _createdBySetter,
                        CreatedByPropertyDescriptor.PropertyCSharpType);

                    _createdBy = value;

                    // The update is raised inside the write lock. The lock is always released in
                    // finally, even if a listener throws.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same steps as SetCreatedBy: normalize the string, return early if unchanged, then under
        /// the write lock record undo, write the field and raise the update.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField<
                        Image,
                        string>(                        this,
                        _lastModifiedByGetter,
                        _lastModifiedBySetter,
                        LastModifiedByPropertyDescriptor.PropertyCSharpType);

                    _lastModifiedBy = value;

                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            // DateTime values are compared as-is, without normalization, unlike the string
            // setters.
            if (_lastModifiedDate != value) {
                // The write lock is taken only after a real change is known, so setting an equal
                // date takes no lock.
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField<
                        Image,
                        DateTime>(                        this,
                        _lastModifiedDateGetter,
                        _lastModifiedDateSetter,
                        LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                    _lastModifiedDate = value;

                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Normalized like the other string setters, so two inputs that normalize to the same text
        /// count as no change.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField<
                        Image,
                        string>(                        this,
                        _lastMergedByGetter,
                        _lastMergedBySetter,
                        LastMergedByPropertyDescriptor.PropertyCSharpType);

                    _lastMergedBy = value;

                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Compared without normalization, like the other date setter. A different DateTime value
        /// always produces an undo step and an update.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField<
                        Image,
                        DateTime>(                        this,
                        _lastMergedDateGetter,
                        _lastMergedDateSetter,
                        LastMergedDatePropertyDescriptor.PropertyCSharpType);

                    _lastMergedDate = value;

                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Setting the value the flag already holds, such as true when it is already true, returns
        /// before any lock, undo step or event.
        /// </summary>
        private void SetPublic(bool value, SetReason reason) {
            if (_public != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField<
                        Image,
                        bool>(                        this,
                        _publicGetter,
                        _publicSetter,
                        PublicPropertyDescriptor.PropertyCSharpType);

                    _public = value;

                    OnPropertyUpdate(PublicPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        // ==============================
        // Collection private fields
        // ==============================
        private static readonly Func<Image, ISSCollection<LocalizedImage>> _localizedImagesGetter = obj => obj._localizedImages;
        /// <summary>
        /// The undo entry gets this getter and setter pair, which read and write the collection
        /// field directly and do not go through the private property setter.
        /// </summary>
        private static readonly Action<Image, ISSCollection<LocalizedImage>> _localizedImagesSetter = (obj, val) => { obj._localizedImages = val; };
        // ==============================
        // Collection properties
        // ==============================
        public ISSCollection<LocalizedImage> LocalizedImages {
            // The constructors and the deserializer set this field to a non-null placeholder, and
            // the property setter is private, so outside code cannot replace the collection.
            get {
                return _localizedImages;
            }
            private set {
                // Compares collection references, not contents. Assigning the same instance again
                // records nothing.
                if (_localizedImages != value) {
                    // Only swaps in a different collection instance, such as the empty placeholder
                    // being replaced on first add. The swap is recorded for undo.
                    Undo.Operations.CreateChangeField<Image, ISSCollection<LocalizedImage>>(this, _localizedImagesGetter, _localizedImagesSetter);

                    _localizedImages = value;
                }
            }
        }

        // ==============================
        // Collection private fields
        // ==============================
        private static readonly Func<Image, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        /// <summary>
        /// Undo accessors for the metadata field, used the same way as the localized images pair.
        /// </summary>
        private static readonly Action<Image, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };
        // ==============================
        // Collection properties
        // ==============================
        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                // As with LocalizedImages, only a different sequence instance is swapped in and
                // recorded for undo.
                if (_metadata != value) {
                    Undo.Operations.CreateChangeField<Image, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);

                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// The base class merges its own sequences first. This override only adds the metadata
        /// order.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            // The match's foreign object is cast to Image, so merge must pair an image with
            // another image.
            Image foreignObject = (Image)Match.ForeignObject;
            // Reorders the metadata to match the foreign object only when the metadata collection
            // is not skipped and exists. A move event is raised only if the order actually
            // changed.
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata)) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        // ==============================
        // Child collections
        // ==============================
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            // The text resources collection comes from the base class. Callers get it first, then
            // the two collections Image declares.
            get {
                yield return TextResourcesCollectionMetadata;
                yield return LocalizedImagesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Localized images accept only the exact LocalizedImage kind. The metadata sequence
        /// accepts any kind derived from AbstractMetadataKind. Both cases also require the child
        /// kind to allow this image as its parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case CollectionIndex.LocalizedImages:
                    return childKind == AbstractLocalizedImageKind<LocalizedImage.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the fields as they are, placeholder or real. skipUnloadedObjects is only passed
        /// on for other collections.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case CollectionIndex.LocalizedImages:
                    return _localizedImages;
                case CollectionIndex.Metadata:
                    return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case CollectionIndex.LocalizedImages:
                    // Before loading, the collection must still be the read-only placeholder. When
                    // the feature flag is on, it may instead be a collection that is allowed to
                    // hold system objects.
                    DebugExtensions.MustBeTrue(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _localizedImages.IsReadOnly || collectionIndex.MayContainSystemObjects() : _localizedImages.IsReadOnly);
                    // Nothing loaded yet, so a collection sized for the incoming children is
                    // created.
                    if (_localizedImages.IsEmpty()) {
                        _localizedImages = Collections.CreateSSCollection<LocalizedImage>(this, LocalizedImagesCollectionMetadata, capacity);
                    } else {
                        // Items already present must all come from the system structure. They are
                        // kept, and the capacity grows by their count. For example, 3 loaded plus
                        // 2 system items gives 5.
                        DebugExtensions.MustBeTrue(_localizedImages.All(x => x.FromSystemStructure));
                        var systemCollection = _localizedImages;
                        _localizedImages = Collections.CreateSSCollection<LocalizedImage>(this, LocalizedImagesCollectionMetadata, capacity + systemCollection.Count);
                        _localizedImages.AddAll(systemCollection);
                    }
                    break;
                case CollectionIndex.Metadata:
                    DebugExtensions.MustBeTrue(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _metadata.IsReadOnly || collectionIndex.MayContainSystemObjects() : _metadata.IsReadOnly);
                    // Same placeholder rules as LocalizedImages. The metadata uses an ordered
                    // sequence instead of a collection.
                    if (_metadata.IsEmpty()) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    } else {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var systemCollection = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemCollection.Count);
                        _metadata.AddAll(systemCollection);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// The empty placeholder reports empty, so this is true both before any child is added and
        /// after every child is removed.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.LocalizedImages:
                    return LocalizedImages.IsEmpty();
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        void IParent<LocalizedImage>.AddChild(LocalizedImage child, bool isLazyLoading) {
            // The collection change runs inside the scope-cache wrapper, so cached scopes are
            // updated. Notifications are sent only after it completes.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Replaces the empty placeholder with a real collection before the first add.
                LocalizedImages = LocalizedImages.Initialize(this, LocalizedImagesCollectionMetadata);
                // Add must succeed. A duplicate child fails the check.
                DebugExtensions.AndCheckResult(LocalizedImages.Add(child));
            });
            // The after-add hook runs before the collection update event. RemoveChild raises its
            // events in the opposite order.
            OnAfterChildAdded(child);
            OnCollectionUpdate(LocalizedImagesCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<LocalizedImage>.RemoveChild(LocalizedImage child) {
            // LocalizedImages is an unordered collection, so no position is looked up. -1 is
            // passed as the index.
            int indexInParent = -1;
            // Removals always pass false as the lazy-loading flag. The removal must succeed, so
            // removing a child that is not in the collection fails the check.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => DebugExtensions.AndCheckResult(LocalizedImages.Remove(child)));
            OnCollectionUpdate(LocalizedImagesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a child is reported as an update of this collection, carrying the
        /// original metadata, its owner and the tracking flag, and then the after-update hook runs.
        /// </summary>
        void IParent<LocalizedImage>.OnChildUpdate(LocalizedImage child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(LocalizedImagesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The answer is the same for every child; the argument is not inspected.
        /// </summary>
        CollectionMetadata IParent<LocalizedImage>.GetChildCollectionMetadata(LocalizedImage child) {
            return LocalizedImagesCollectionMetadata;
        }
        
        ISSCollection<LocalizedImage> IParent<LocalizedImage>.GetChildCollection(LocalizedImage child) {
            return LocalizedImages;
        }

        /// <summary>
        /// Same steps as the localized image add, but on the metadata sequence, so a new child goes
        /// at the end of the current order.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                DebugExtensions.AndCheckResult(Metadata.Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // The index is taken before removal so that OnAfterChildRemoved gets the child's
            // former position. The child must be present.
            int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
            // Removal is by the position found above, not by searching for the child again.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Same forwarding as for localized images: a child update becomes a ChildUpdated event on
        /// the metadata collection.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }
        
        /// <summary>
        /// The ordered metadata sequence is returned through the collection interface.
        /// </summary>
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // Localized images are matched by exact kind. Any metadata kind goes to the metadata
            // sequence.
            if (kind == AbstractLocalizedImageKind<LocalizedImage.Kind>.Instance) return LocalizedImagesCollectionMetadata;
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #endregion

        #region Fields

        // ==============================
        // Property private fields
        // ==============================
        private static readonly Func<Image, string> _createdByGetter = obj => obj._createdBy;
        /// <summary>
        /// Each getter and setter pair reads or writes its backing field directly. The Set methods
        /// hand the pair to CreateChangeField, so undo can put the old value back without passing
        /// through the setters again.
        /// </summary>
        private static readonly Action<Image, string> _createdBySetter = (obj, val) => { obj._createdBy = val; };
        private static readonly Func<Image, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<Image, string> _lastModifiedBySetter = (obj, val) => { obj._lastModifiedBy = val; };
        private static readonly Func<Image, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<Image, DateTime> _lastModifiedDateSetter = (obj, val) => { obj._lastModifiedDate = val; };
        private static readonly Func<Image, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<Image, string> _lastMergedBySetter = (obj, val) => { obj._lastMergedBy = val; };
        private static readonly Func<Image, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<Image, DateTime> _lastMergedDateSetter = (obj, val) => { obj._lastMergedDate = val; };
        private static readonly Func<Image, bool> _publicGetter = obj => obj._public;
        private static readonly Action<Image, bool> _publicSetter = (obj, val) => { obj._public = val; };

        // ==============================
        // Metadata
        // ==============================
        public static readonly CollectionMetadata LocalizedImagesCollectionMetadata = new CollectionMetadata(CollectionIndex.LocalizedImages, "LocalizedImages", true, false, false, false, true, true, false, null, "All", false, typeof(LocalizedImage.Kind), false, false, false, false, false, false, false, false, false, false);
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        // ==============================
        // Property metadata
        // ==============================
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        /// <summary>
        /// These metadata objects, together with CreatedByPropertyMetadata, are the keys used
        /// throughout the class: ShouldSerialize, ShouldSave, SkipProperty, wasSet and
        /// OnPropertyUpdate all select properties by them.
        /// </summary>
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        // ==============================
        // Property descriptors
        // ==============================
        private static readonly Func<Image, PropertyMetadata> __CreatedByPropertyMetadata = o => CreatedByPropertyMetadata;
        /// <summary>
        /// Each function ignores the image it receives and returns the shared static metadata.
        /// </summary>
        private static readonly Func<Image, PropertyMetadata> __LastModifiedByPropertyMetadata = o => LastModifiedByPropertyMetadata;
        private static readonly Func<Image, PropertyMetadata> __LastModifiedDatePropertyMetadata = o => LastModifiedDatePropertyMetadata;
        private static readonly Func<Image, PropertyMetadata> __LastMergedByPropertyMetadata = o => LastMergedByPropertyMetadata;
        private static readonly Func<Image, PropertyMetadata> __LastMergedDatePropertyMetadata = o => LastMergedDatePropertyMetadata;
        private static readonly Func<Image, PropertyMetadata> __PublicPropertyMetadata = o => PublicPropertyMetadata;
        /// <summary>
        /// Each descriptor reads and writes through the public property, so edits made through a
        /// descriptor take the setter path with undo and events. Defaults are null for strings,
        /// default(DateTime) for dates and false for Public. Only Public is tied to the
        /// StrongDependency model feature.
        /// </summary>
        public static readonly StringPropertyDescriptor<Image> CreatedByPropertyDescriptor = new StringPropertyDescriptor<Image>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), __CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
        public static readonly StringPropertyDescriptor<Image> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Image>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), __LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
        public static readonly DateTimePropertyDescriptor<Image> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Image>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), __LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
        public static readonly StringPropertyDescriptor<Image> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Image>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), __LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
        public static readonly DateTimePropertyDescriptor<Image> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Image>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), __LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
        public static readonly BooleanPropertyDescriptor<Image> PublicPropertyDescriptor = new BooleanPropertyDescriptor<Image>(new PropertyDescriptorInfo(PropertyType.Public, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => false, global::ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency), __PublicPropertyMetadata, obj => obj.Public, (obj, val) => obj.Public = val);

        #endregion

        #region Constructors
        /// <summary>
        /// The public constructor goes through the IParent&lt;Image&gt; overload, which attaches
        /// the image to the ESpace.
        /// </summary>
        public Image(ESpace parent, string name, int width, int height, string originalFilename, string originalFormat, byte[] binary)
            : this((IParent<Image>)parent, name, width, height, originalFilename, originalFormat, binary) {
        }

        /// <summary>
        /// The placeholders are set again here even though the field initializers already set them.
        /// OnAfterInit runs inside the write lock, which is released in finally even if it throws.
        /// </summary>
        public Image(IParent<Image> parent, string name, int width, int height, string originalFilename, string originalFormat, byte[] binary)
            : base(parent.AsAbstractObject, name, width, height, originalFilename, originalFormat, binary) {
            _localizedImages = Collections.EmptyCollection<LocalizedImage>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates the image with a given key; a null key lets a new one be made.
        /// </summary>
        internal Image(IParent<Image> parent, ObjectKey key, string name, int width, int height, string originalFilename, string originalFormat, byte[] binary)
            : base(parent.AsAbstractObject, key, name, width, height, originalFilename, originalFormat, binary) {
            // Same setup as the public constructor, but the base receives the given key.
            _localizedImages = Collections.EmptyCollection<LocalizedImage>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by the loader and by merge. The child collections start as empty placeholders and
        /// are replaced when children arrive.
        /// </summary>
        private Image(ObjectKey key)
            : base(key) {
            // Neither OnAfterInit nor the write lock is used here. Loading or merging fills in the
            // rest of the object afterwards.
            _localizedImages = Collections.EmptyCollection<LocalizedImage>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        // Deserialization
        public Image(IUndoDeserializer reader)
            : base(reader) {
            _localizedImages = Collections.EmptyCollection<LocalizedImage>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The base class reads its own data first, then these fields are read one after
            // another in this fixed order. Reordering them would shift every later value.
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _public);
            reader.Read(out _localizedImages);
            // A null collection read back is turned into the empty placeholder, so the collections
            // are never null.
            if (_localizedImages == null) _localizedImages = Collections.EmptyCollection<LocalizedImage>();
            reader.Read(out _metadata);
            if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion

        #region Methods

    #region Serialize

        private void ExtraSerialize(IBinarySerializer writer) {
            // Only the compilation interface hash includes whether localized images exist. Their
            // presence then affects that hash, but their content does not.
            if (writer.ForCompilationInterfaceHash) {
                // Writes true when there are no localized images and false otherwise.
                writer.Write(LocalizedImages.IsEmpty());
            }
        }

        /// <summary>
        /// Each field and collection is written only if the writer asks for its metadata. The
        /// compilation interface flag from ExtraSerialize comes last, after both collections.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);

            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(PublicPropertyMetadata))
                writer.Write(_public);
            if (writer.ShouldSerialize(LocalizedImagesCollectionMetadata))
                writer.Write(LocalizedImages);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(Metadata);

            ExtraSerialize(writer);

        }

        /// <summary>
        /// Fields are assigned directly, so loading records no undo and raises no property updates.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            // Attributes missing from the file load as the loader's defaults for each metadata.
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _public = loader.GetBoolean(PublicPropertyMetadata);
        }

        /// <summary>
        /// Only attributes the saver selects for this image are written, each under its own
        /// metadata.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            if (saver.ShouldSave(this, PublicPropertyMetadata))
                saver.AddAttribute(PublicPropertyMetadata, _public);
        }

        /// <summary>
        /// Base children load first, then localized images, then metadata, each only if the loader
        /// asks for that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(LocalizedImagesCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.LocalizedImages);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            // Localized images are an unordered collection, so they are saved sorted by key to get
            // the same order every time. Metadata is saved in its sequence order.
            if (saver.ShouldSave(this, LocalizedImagesCollectionMetadata))
                saver.SaveChildren(this, LocalizedImagesCollectionMetadata, LocalizedImages.OrderBy(o => o.Key), LocalizedImages.Count);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
        #endregion

        /// <summary>
        /// The value is fixed at true for every image.
        /// </summary>
        public bool HiddenWhenIndirectlyReferenced { get { return true; } }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            // Raises update events only for properties the merge actually set.
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(PublicPropertyMetadata)) OnPropertyUpdate(PublicPropertyMetadata);
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);

            // The cast requires the merge partner to be an Image. Every non-skipped property is
            // copied through its private setter.
            Image foreignObject = (Image)Match.ForeignObject;
            // Skipped properties are collected so the caller knows which values were not taken
            // from the foreign object. The others are set with SetReason.Merge, which still
            // records undo.
            if (Match.SkipProperty(CreatedByPropertyMetadata)) { skippedProperties.Add(CreatedByPropertyMetadata); } else { SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) { skippedProperties.Add(LastModifiedByPropertyMetadata); } else { SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) { skippedProperties.Add(LastModifiedDatePropertyMetadata); } else { SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge); }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) { skippedProperties.Add(LastMergedByPropertyMetadata); } else { SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) { skippedProperties.Add(LastMergedDatePropertyMetadata); } else { SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge); }
            if (Match.SkipProperty(PublicPropertyMetadata)) { skippedProperties.Add(PublicPropertyMetadata); } else { SetPublic(foreignObject.Public, SetReason.Merge); }
        }

        /// <summary>
        /// An image is never excluded from scope, whatever the context or the property being
        /// edited.
        /// </summary>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            return false;
        }
        #endregion

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            // Each call builds a new scope entry for this image under the given parent and
            // context.
            return new ImageScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ImageScopeCache(this);
        }

        /// <summary>
        /// Adds no entries beyond those of AbstractImageScopeCache.
        /// </summary>
        private class ImageScopeCache : AbstractImageScopeCache {
            public ImageScopeCache(Image owner) : base(owner) { }
            private Image Owner { get { return (Image)owner; } }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class ImageScopeEntry : AbstractImageScopeEntry {
            public ImageScopeEntry(ScopeEntry parent, AbstractObject context, Image owner) : base(parent, context, owner) { }
            private Image Owner { get { return (Image)OwnerObject; } }
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Built on first read and kept for all images. Public is listed first here;
                // CustomizePropertiesOrder later moves it after Description in the combined list.
                // The two wrapper entries expose the child collections as properties.
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>() {
                    PublicPropertyDescriptor,
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.LocalizedImages, "LocalizedImages"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                });
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // The lists are shared by all images. They are built lazily under a type-wide lock
                // so that only one thread fills them.
                lock (typeof(Image)) {
                    if (inheritedProperties == null) inheritedProperties = new List<IPropertyDescriptor>() {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        WidthPropertyDescriptor,
                        HeightPropertyDescriptor,
                        RuntimePathPropertyDescriptor,
                        OriginalFilenamePropertyDescriptor,
                        OriginalFormatPropertyDescriptor,
                        BinaryPropertyDescriptor
                    };

                    // The combined list is the eight inherited descriptors followed by the
                    // specific ones, so inherited properties come first before any reordering.
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();

                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        // The order is customized once, when the list is built. The cached list
                        // keeps that order afterwards.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // Changing the localized images collection clears each localized image's cached
            // verification result.
            if (metadata == LocalizedImagesCollectionMetadata) {
                this.GetDirectChildrenOfType<LocalizedImage>().Apply(o => o.InvalidateSelfVerifyCache());
            }
        }
        protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            // The ElementsMetadata usage is added if any metadata's kind has no feature or a
            // feature other than ElementsMetadata.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }


        /// <summary>
        /// Creates an image from bytes. Name, file name and format come from the path and the
        /// metadata. The binary must not be null.
        /// </summary>
        public static Image Create(ESpace parent, byte[] binary, string originalPath, ImageMetadata metadata = null, ObjectKey key = null) {
            // The file name is taken from the path before the null check. For example,
            // "D:\art\banner.jpg" gives "banner.jpg", and the element name becomes "banner".
            string originalFilename = Path.GetFileName(originalPath);
            DebugExtensions.MustBeSet(binary, "Image binary cannot be null");

            if (metadata == null) {
                // Unlike ChangeImage, the path is also passed when probing the metadata.
                metadata = Runtime.Instance.GetImageMetadata(binary, originalPath, true);
                DebugExtensions.MustBeTrue(metadata.IsValidImage, "Image format could not be determined");
            } 

            // The key, possibly null, is passed to the internal constructor. Width, height and
            // format extension come from the metadata, whether probed or supplied.
            return new Image(parent, key, Path.GetFileNameWithoutExtension(originalFilename), metadata.Width, metadata.Height, originalFilename, metadata.FormatExtension, binary);
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // A change to Public clears the cached verification of every referring theme.
            if (wasSet(PublicPropertyMetadata)) {
                this.ReferersOfType<Theme>().Apply(theme => theme.InvalidateSelfVerifyCache());
            }
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            // The size limit only produces a message for ESpaces on the new runtime. Older
            // runtimes accept any size.
            if (Binary.Length > IMAGE_SIZE_LIMIT && OwnerESpace.IsNewRuntime) {
                // The message carries the image name and the formatted size limit, not the actual
                // size of the binary.
                addMessage(new VerifyMessage(this, VerifyMessageId.ImageTooBig, new string[] { Name, Storage.GetFormatedBinaryLength(IMAGE_SIZE_LIMIT) }));
            }
        }

        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) {
            base.CustomizePropertiesOrder(properties);
            // Public is shown right after Description in the property listing.
            properties.MoveAfter(PublicPropertyDescriptor, DescriptionPropertyDescriptor);
        }

        /// <summary>
        /// The expression name is the element name unchanged.
        /// </summary>
        public override string NameForExpression {
            get { return Name; }
        }

        internal override void AddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
            base.AddModelFeaturesUsages(addUsage);
            // AddStrongDependencyUsageIfNeeded decides whether the Public property adds a strong
            // dependency usage. Public is the only descriptor here tied to that feature.
            this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
        }

        internal override bool PropertyIsReadOnly(PropertyDescriptors.PropertyDescriptor prop) {
            // Properties with strong dependencies are read-only here, except in library ESpaces.
            return base.PropertyIsReadOnly(prop) || (prop.IsReadOnlyInPropertiesWithStrongDependencies(this) && !OwnerESpace.IsLibraryEspace);
        }
    }
}
